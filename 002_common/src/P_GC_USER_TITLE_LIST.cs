/*
 * Decodes a 4-byte count followed by 20 title records. All slots are read whatever maxCount holds,
 * so the buffer must carry every one.
 */
using System;

public class P_GC_USER_TITLE_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_TITLE[] itemList = new USER_TITLE[20];

	public P_GC_USER_TITLE_LIST()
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
			this.itemList[i] = new USER_TITLE();
			offset = this.itemList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
