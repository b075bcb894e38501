/*
 * Decodes a mail result for enchant materials: the header, an 8-byte mail sequence, a 1-byte flag,
 * a 4-byte creation result, then ten item records beginning 13 bytes past the header.
 */
using System;

public class P_GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public int createResult;

	public USER_ITEM_OTHER[] userItemInfo = new USER_ITEM_OTHER[10];

	public P_GC_RECEIVE_MAIL_SKILLENCHANT_MATERIAL()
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
		this.createResult = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// All ten records are read regardless of how many are actually used.
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_OTHER();
			offset = this.userItemInfo[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
