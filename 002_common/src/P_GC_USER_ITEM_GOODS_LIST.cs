/*
 * Decodes a 4-byte count and then 20 goods records. Every slot is decoded regardless of maxCount,
 * so the buffer must carry all 20.
 */
using System;

public class P_GC_USER_ITEM_GOODS_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_GOODS[] itemlList = new USER_ITEM_GOODS[20];

	public P_GC_USER_ITEM_GOODS_LIST()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.maxCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		for (int i = 0; i < 20; i++)
		{
			this.itemlList[i] = new USER_ITEM_GOODS();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
