// -- P_GC_BUY_GACHA_MALL_GOODS
public class P_GC_BUY_GACHA_MALL_GOODS : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    /// <summary>
    /// minRateGoodsId and lowestGoodsId are read as two consecutive 4-byte integers right after
    /// productID.
    /// </summary>
    public int minRateGoodsId;
    public int lowestGoodsId;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();
    public USER_ITEM_GOODS[] userItemInfo = new USER_ITEM_GOODS[ 10 ];

    public P_GC_BUY_GACHA_MALL_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          // For example, if the header ends at offset 10, mallSeq spans 10–17, productID 18–21,
          // minRateGoodsId 22–25 and lowestGoodsId 26–29, so walletInfo starts at 30.
          minRateGoodsId = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          lowestGoodsId = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          offset = userMallInfo.Decoding(buffer, offset);
          // Each of the ten goods entries is allocated fresh and decoded in sequence, so ten
          // entries are always consumed whatever they contain.
          for( int i = 0; i < 10; i++)
          {
            userItemInfo[i] = new USER_ITEM_GOODS();
            offset = userItemInfo[i].Decoding(buffer, offset);
          }
        
         return offset;
    }
}
