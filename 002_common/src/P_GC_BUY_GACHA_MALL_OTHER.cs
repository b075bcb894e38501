// -- P_GC_BUY_GACHA_MALL_OTHER
public class P_GC_BUY_GACHA_MALL_OTHER : PACKET_BASE 
{
	public long mallSeq;
	public int productID;
	public WALLET_INFO walletInfo = new WALLET_INFO();
	public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();
	/// <summary>
	/// A single item record rather than an array, unlike the other gacha replies here; it is
	/// decoded last, after the mall info.
	/// </summary>
	public USER_ITEM_OTHER userItemInfo = new USER_ITEM_OTHER();

	public P_GC_BUY_GACHA_MALL_OTHER() {}

	public override int  Decoding(byte[] buffer, int startOffset)
	{
		 int offset = startOffset;
		 offset = base.Decoding(buffer, offset);
		 // The 8-byte mallSeq and the 4-byte productID come first, so the nested records start 12
		 // bytes past the header.
		 mallSeq = System.BitConverter.ToInt64(buffer, offset);
		 offset += 8;
		 
		 productID = System.BitConverter.ToInt32(buffer, offset);
		 offset += 4;
		 
		 offset = walletInfo.Decoding(buffer, offset);
		 offset = userMallInfo.Decoding(buffer, offset);
		 offset = userItemInfo.Decoding(buffer, offset);
		return offset;
	}
}
