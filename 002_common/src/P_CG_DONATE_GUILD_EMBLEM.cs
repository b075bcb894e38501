/*
 * Serializes a guild-emblem donation request with emblemID followed by userItemSeq. The header is
 * then encoded again over offset 0, using the final size.
 */
using System.IO;
using System;

public class P_CG_DONATE_GUILD_EMBLEM : PACKET_BASE
{
	public int emblemID;
	public long userItemSeq;

	public P_CG_DONATE_GUILD_EMBLEM() {
		type = (int)TYPE.CG_DONATE_GUILD_EMBLEM;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);

		stream.Write(BitConverter.GetBytes(emblemID), 0, 4);
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);
	
		
		// The total is the header plus 4 + 8 = 12 payload bytes.
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
