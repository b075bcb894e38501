// -- P_GC_BUY_GACHA_MALL_CHARACTER
public class P_GC_BUY_GACHA_MALL_CHARACTER : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();
    /// <summary>
    /// Ten slots, all filled on every decode. The loop bound matches the array size, so changing
    /// one without the other breaks either the layout or the indexing.
    /// </summary>
    public USER_ITEM_CHARACTER[] userItemInfo = new USER_ITEM_CHARACTER[ 10 ];

    public P_GC_BUY_GACHA_MALL_CHARACTER() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          // Here the wallet and mall info come before the item list, unlike the banner reply,
          // where mail entries sit between them.
          offset = walletInfo.Decoding(buffer, offset);
          offset = userMallInfo.Decoding(buffer, offset);
          for( int i = 0; i < 10; i++)
          {
            userItemInfo[i] = new USER_ITEM_CHARACTER();
            offset = userItemInfo[i].Decoding(buffer, offset);
          }
        
         return offset;
    }
}
