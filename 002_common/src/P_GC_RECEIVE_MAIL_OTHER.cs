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
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// createResult comes between the flag and the item record, so the fields must be read in
		// this order.
		this.mailSeq = BitConverter.ToInt64(buffer, num);
		num += 8;
		this.isInventory = BitConverter.ToBoolean(buffer, num);
		num++;
		this.createResult = BitConverter.ToInt32(buffer, num);
		num += 4;
		num = this.userItemInfo.Decoding(buffer, num);
		return num;
	}
}
