/*
 * Decodes a 4-byte count and then 20 dice records. The loop ignores maxCount and reads every slot,
 * so unused slots must still be present.
 */
using System;

public class P_GC_USER_ITEM_DICE_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_DICE[] itemlList = new USER_ITEM_DICE[20];

	public P_GC_USER_ITEM_DICE_LIST()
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
			this.itemlList[i] = new USER_ITEM_DICE();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
