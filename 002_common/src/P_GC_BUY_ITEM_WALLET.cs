/*
 * Decodes a wallet purchase result: the header, a 4-byte product id, then wallet, charge and mail
 * records in that order. The returned offset is the end of the mail record.
 */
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
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.productID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		offset = this.walletInfo.Decoding(buffer, offset);
		offset = this.userChargeInfo.Decoding(buffer, offset);
		offset = this.userMailInfo.Decoding(buffer, offset);
		return offset;
	}
}
