/*
 * Decodes an item purchase result: the header, a product id and a creation result as two 4-byte
 * integers, then item, wallet, charge and mail records read back to back.
 */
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
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.productID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.createResult = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// This read starts 8 bytes past the end of the header, after the two integers.
		offset = this.userItemInfo.Decoding(buffer, offset);
		offset = this.walletInfo.Decoding(buffer, offset);
		offset = this.userChargeInfo.Decoding(buffer, offset);
		offset = this.userMailInfo.Decoding(buffer, offset);
		return offset;
	}
}
