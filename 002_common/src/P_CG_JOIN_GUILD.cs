/*
 * Serializes a guild join request: the header, guildSeq and guildeventSeq as 8 bytes each, then
 * bypass as a single byte, for a 17-byte body.
 */
using System;
using System.IO;

public class P_CG_JOIN_GUILD : PACKET_BASE
{
	public long guildSeq;
	public long guildeventSeq;
	public bool bypass;
	public P_CG_JOIN_GUILD()
	{
		this.type = 10144;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.guildSeq), 0, 8);
		memoryStream.Write(BitConverter.GetBytes(this.guildeventSeq), 0, 8);
		// BitConverter.GetBytes on a bool yields one byte, 1 for true and 0 for false.
		memoryStream.Write(BitConverter.GetBytes(this.bypass), 0, 1);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
