/*
 * Encodes and decodes a packet whose body is one 4-byte level. Encoding writes a placeholder
 * header, appends the level, and sets size to the total length (the header plus 4). It then seeks
 * back to the start and rewrites the header with that size.
 */
using System;
using System.IO;

public class P_GC_USER_LEVEL_UP : PACKET_BASE
{
	public int level;

	public P_GC_USER_LEVEL_UP()
	{
	}

	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.level), 0, 4);
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek((long)0, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		this.level = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}
