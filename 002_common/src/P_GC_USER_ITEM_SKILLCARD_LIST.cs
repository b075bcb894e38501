/*
 * Decodes a 4-byte count followed by 20 skill records. All 20 slots are decoded no matter what
 * maxCount is, so a shorter buffer makes the reads throw.
 */
using System;

public class P_GC_USER_ITEM_SKILLCARD_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_ITEM_SKILL[] itemlList = new USER_ITEM_SKILL[20];

	public P_GC_USER_ITEM_SKILLCARD_LIST()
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
			this.itemlList[i] = new USER_ITEM_SKILL();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
