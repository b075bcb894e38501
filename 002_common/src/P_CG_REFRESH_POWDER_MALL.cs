/*
 * Serializes a powder mall refresh request: the header, then isDayChanged as one byte.
 */
using System;
using System.IO;

public class P_CG_REFRESH_POWDER_MALL : PACKET_BASE
{
	public bool isDayChanged;
	public P_CG_REFRESH_POWDER_MALL()
	{
		this.type = 10151;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.isDayChanged), 0, 1);
		// The body is a single byte, so size is header length + 1 once the header is rewritten.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
