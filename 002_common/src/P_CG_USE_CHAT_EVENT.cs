/*
 * Serializes a chat event use request: the header, then chateventIndex as 4 bytes.
 */
using System;
using System.IO;

public class P_CG_USE_CHAT_EVENT : PACKET_BASE
{
	public int chateventIndex;
	public P_CG_USE_CHAT_EVENT()
	{
		this.type = 10136;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.chateventIndex), 0, 4);
		// size is header length + 4 before the header is encoded again and written at offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
