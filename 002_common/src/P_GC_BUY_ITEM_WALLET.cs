using System;

public class P_GC_BUY_ITEM_WALLET : PACKET_BASE
{
	public int productID;

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public USER_CHARGE_INFO userChargeInfo = new USER_CHARGE_INFO();

	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_BUY_ITEM_WALLET()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// The product id is followed by the wallet, charge and mail records in this order.
		this.productID = BitConverter.ToInt32(buffer, num);
		num += 4;
		num = this.walletInfo.Decoding(buffer, num);
		num = this.userChargeInfo.Decoding(buffer, num);
		num = this.userMailInfo.Decoding(buffer, num);
		return num;
	}
}
