/*
 * Decodes a 4-byte count followed by 20 character records. All 20 are always read, whatever
 * maxCount holds, so the buffer must contain every slot.
 */
using System;

public class P_GC_USER_ITEM_CHARACTER_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_CHARACTER[] itemlList = new USER_ITEM_CHARACTER[20];

	public P_GC_USER_ITEM_CHARACTER_LIST()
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
			this.itemlList[i] = new USER_ITEM_CHARACTER();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
