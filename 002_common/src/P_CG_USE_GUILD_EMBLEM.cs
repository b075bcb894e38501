/*
 * Serializes a guild-emblem use request of emblemID and level, each a 4-byte int. The header is
 * encoded again once size holds the total.
 */
using System.IO;
using System;

public class P_CG_USE_GUILD_EMBLEM : PACKET_BASE
{
	public int emblemID;
	public int level;

	public P_CG_USE_GUILD_EMBLEM() {
		type = (int)TYPE.CG_USE_GUILD_EMBLEM;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
	
		stream.Write(BitConverter.GetBytes(emblemID), 0, 4);
		stream.Write(BitConverter.GetBytes(level), 0, 4);
	
		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
