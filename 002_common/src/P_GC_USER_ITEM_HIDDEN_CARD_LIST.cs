/*
 * Decodes a 4-byte count and then 20 hidden card records. All 20 slots are read whatever maxCount
 * says, so unused ones must still be sent.
 */
using System;

public class P_GC_USER_ITEM_HIDDEN_CARD_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_HIDDEN_CARD[] itemlList = new USER_HIDDEN_CARD[20];

	public P_GC_USER_ITEM_HIDDEN_CARD_LIST()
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
			this.itemlList[i] = new USER_HIDDEN_CARD();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
