using System;

public class P_GC_BUY_ITEM_SKILLCARD : PACKET_BASE
{
	public int productID;

	public USER_ITEM_SKILL[] userItemInfo = new USER_ITEM_SKILL[10];

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public USER_BUY_TICKET_INFO ticketInfo = new USER_BUY_TICKET_INFO();

	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_BUY_ITEM_SKILLCARD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// The order is the product id, 10 skill records, then wallet, ticket and mail records.
		this.productID = BitConverter.ToInt32(buffer, num);
		num += 4;
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_SKILL();
			num = this.userItemInfo[i].Decoding(buffer, num);
		}
		num = this.walletInfo.Decoding(buffer, num);
		num = this.ticketInfo.Decoding(buffer, num);
		num = this.userMailInfo.Decoding(buffer, num);
		return num;
	}
}
