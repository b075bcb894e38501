/*
 * Decodes the reply to a nickname-change purchase: the header, a 4-byte product id, a fixed
 * 61-byte raw nickname, then wallet and item records, with each reader starting where the previous
 * one ended.
 */
using System;

public class P_GC_BUY_ITEM_CHANGE_NICKNAME : PACKET_BASE
{
	public int productID;

	public byte[] nickName = new byte[61];

	public WALLET_INFO walletInfo = new WALLET_INFO();

	public USER_ITEM_OTHER otherItemInfo = new USER_ITEM_OTHER();

	public P_GC_BUY_ITEM_CHANGE_NICKNAME()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.productID = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// The nickname is copied as raw bytes, and no text decoding is done here.
		Buffer.BlockCopy(buffer, offset, this.nickName, 0, this.nickName.Length);
		offset += this.nickName.Length;
		offset = this.walletInfo.Decoding(buffer, offset);
		offset = this.otherItemInfo.Decoding(buffer, offset);
		return offset;
	}
}
