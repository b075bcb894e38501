/*
 * Decodes a character purchase result: the header, a 4-byte product id, exactly ten character
 * records, then wallet, ticket and mail records. The offset returned by each reader is passed on
 * to the next.
 */
using System;

public class P_GC_BUY_ITEM_CHARACTER : PACKET_BASE
{
	public int productID;

	public USER_ITEM_CHARACTER[] userItemInfo = new USER_ITEM_CHARACTER[10];

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public USER_BUY_TICKET_INFO ticketInfo = new USER_BUY_TICKET_INFO();

	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_BUY_ITEM_CHARACTER()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.productID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// All ten slots are read whether or not they are filled, so the buffer must hold ten full
		// records.
		for (int i = 0; i < 10; i++)
		{
			this.userItemInfo[i] = new USER_ITEM_CHARACTER();
			offset = this.userItemInfo[i].Decoding(buffer, offset);
		}
		offset = this.walletInfo.Decoding(buffer, offset);
		offset = this.ticketInfo.Decoding(buffer, offset);
		offset = this.userMailInfo.Decoding(buffer, offset);
		return offset;
	}
}
