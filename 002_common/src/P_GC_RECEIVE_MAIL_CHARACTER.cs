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
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// Layout is an 8-byte sequence, a 1-byte flag, then 10 records, with no padding after the
		// flag.
		this.mailSeq = BitConverter.ToInt64(buffer, num);
		num += 8;
		this.isInventory = BitConverter.ToBoolean(buffer, num);
		num++;
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_CHARACTER();
			num = this.userItemInfo[i].Decoding(buffer, num);
		}
		return num;
	}
}
