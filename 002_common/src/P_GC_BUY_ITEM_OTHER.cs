using System;

public class P_GC_BUY_ITEM_OTHER : PACKET_BASE
{
	public int productID;

	public int createResult;

	public USER_ITEM_OTHER userItemInfo = new USER_ITEM_OTHER();

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public USER_CHARGE_INFO userChargeInfo = new USER_CHARGE_INFO();

	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_BUY_ITEM_OTHER()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// The two ints precede the four nested records, which must be decoded in this order.
		this.productID = BitConverter.ToInt32(buffer, num);
		num += 4;
		this.createResult = BitConverter.ToInt32(buffer, num);
		num += 4;
		num = this.userItemInfo.Decoding(buffer, num);
		num = this.walletInfo.Decoding(buffer, num);
		num = this.userChargeInfo.Decoding(buffer, num);
		num = this.userMailInfo.Decoding(buffer, num);
		return num;
	}
}
