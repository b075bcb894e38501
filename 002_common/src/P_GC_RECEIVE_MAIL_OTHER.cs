/*
 * Decodes a mail result for one item: the header, an 8-byte mail sequence, a 1-byte flag, a 4-byte
 * creation result, then one item record starting 13 bytes past the header.
 */
using System;

public class P_GC_RECEIVE_MAIL_OTHER : PACKET_BASE
{
	public long mailSeq;

	public bool isInventory;

	public int createResult;

	public USER_ITEM_OTHER userItemInfo = new USER_ITEM_OTHER();

	public P_GC_RECEIVE_MAIL_OTHER()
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
		offset = this.userItemInfo.Decoding(buffer, offset);
		return offset;
	}
}
