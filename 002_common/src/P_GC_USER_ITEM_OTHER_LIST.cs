/*
 * Decodes a 4-byte count followed by 20 item records. The loop reads every slot regardless of
 * maxCount, so the buffer must hold all of them.
 */
using System;

public class P_GC_USER_ITEM_OTHER_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_OTHER[] itemlList = new USER_ITEM_OTHER[20];

	public P_GC_USER_ITEM_OTHER_LIST()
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
			this.itemlList[i] = new USER_ITEM_OTHER();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
