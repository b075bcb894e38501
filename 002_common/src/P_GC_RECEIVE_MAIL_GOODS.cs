/*
 * Decodes a goods mail result: the header, an 8-byte mail sequence, a 1-byte flag, two 4-byte ids,
 * then ten goods records.
 */
using System;

public class P_GC_RECEIVE_MAIL_GOODS : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public int minRateGoodsId;

	public int lowestGoodsId;

	public USER_ITEM_GOODS[] userItemInfo = new USER_ITEM_GOODS[10];

	public P_GC_RECEIVE_MAIL_GOODS()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.mailSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		this.isInventory = BitConverter.ToBoolean(buffer, offset);
		offset++;
		this.minRateGoodsId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.lowestGoodsId = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// The records begin 17 bytes after the header (8 + 1 + 4 + 4), and all ten are read even
		// if some are empty.
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_GOODS();
			offset = this.userItemInfo[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
