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
		int num = startOffset;
		num = base.Decoding(buffer, num);
		this.productID = BitConverter.ToInt32(buffer, num);
		num += 4;
		// The nickname is a raw 61-byte field, so the offset advances by 61 and any following data
		// is not aligned.
		Buffer.BlockCopy(buffer, num, this.nickName, 0, (int)this.nickName.Length);
		num += (int)this.nickName.Length;
		num = this.walletInfo.Decoding(buffer, num);
		num = this.otherItemInfo.Decoding(buffer, num);
		return num;
	}
}
