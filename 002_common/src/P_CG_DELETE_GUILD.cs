/*
 * Serializes a guild deletion request: the header followed by guildSeq as 8 bytes.
 */
using System;
using System.IO;

public class P_CG_DELETE_GUILD : PACKET_BASE
{
	public long guildSeq;
	public P_CG_DELETE_GUILD()
	{
		this.type = 10146;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.guildSeq), 0, 8);
		// size becomes header length + 8. The header is encoded again with it and written over
		// offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
