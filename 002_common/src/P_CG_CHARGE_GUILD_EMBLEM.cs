/*
 * Serializes a guild-emblem charge request: one 64-bit userItemSeq after the base header. Size is
 * set to the full length, and the header is then encoded again over offset 0.
 */
using System.IO;
using System;

public class P_CG_CHARGE_GUILD_EMBLEM : PACKET_BASE
{
	public long userItemSeq;

	public P_CG_CHARGE_GUILD_EMBLEM() {
		type = (int)TYPE.CG_CHARGE_GUILD_EMBLEM;	
	}

    public override byte[] Encoding()
    {
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = base.Encoding();
		stream.Write (buffer, 0, buffer.Length);
	
		stream.Write(BitConverter.GetBytes(userItemSeq), 0, 8);

		
		size = (int)stream.Length;
		
		buffer = base.Encoding();
		stream.Seek(0, SeekOrigin.Begin);
        stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
    }
}
