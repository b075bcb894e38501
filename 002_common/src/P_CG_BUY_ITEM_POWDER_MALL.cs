/*
 * Serializes a powder mall item purchase. After the header come slotIndex, probIndex and itemIndex
 * as three 4-byte ints, so the body is 12 bytes.
 */
using System;
using System.IO;

public class P_CG_BUY_ITEM_POWDER_MALL : PACKET_BASE
{
	public int slotIndex;
	public int probIndex;
	public int itemIndex;
	public P_CG_BUY_ITEM_POWDER_MALL()
	{
		this.type = 10153;
	}
	public override byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] array = base.Encoding();
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Write(BitConverter.GetBytes(this.slotIndex), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.probIndex), 0, 4);
		memoryStream.Write(BitConverter.GetBytes(this.itemIndex), 0, 4);
		// The size set here includes the header. The second base.Encoding call carries it and
		// overwrites the first header at offset 0.
		this.size = (int)memoryStream.Length;
		array = base.Encoding();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		memoryStream.Write(array, 0, array.Length);
		return memoryStream.ToArray();
	}
}
