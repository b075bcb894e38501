/*
 * Decodes the result of taking a character from mail: the header, an 8-byte mail sequence, a
 * 1-byte flag, then ten character records, which start 9 bytes past the header.
 */
using System;

public class P_GC_RECEIVE_MAIL_CHARACTER : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public USER_ITEM_CHARACTER[] userItemInfo = new USER_ITEM_CHARACTER[10];

	public P_GC_RECEIVE_MAIL_CHARACTER()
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
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_CHARACTER();
			offset = this.userItemInfo[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
