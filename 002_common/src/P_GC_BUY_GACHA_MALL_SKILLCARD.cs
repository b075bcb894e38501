// -- P_GC_BUY_GACHA_MALL_SKILLCARD
public class P_GC_BUY_GACHA_MALL_SKILLCARD : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();
    /// <summary>
    /// Ten skill-card records, each allocated again on every decode.
    /// </summary>
    public USER_ITEM_SKILL[] userItemInfo = new USER_ITEM_SKILL[ 10 ];

    public P_GC_BUY_GACHA_MALL_SKILLCARD() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          // Same order as the character gacha reply: wallet, mall info, then ten records. Each
          // nested Decoding returns the offset where the next one begins.
          offset = walletInfo.Decoding(buffer, offset);
          offset = userMallInfo.Decoding(buffer, offset);
          for( int i = 0; i < 10; i++)
          {
            userItemInfo[i] = new USER_ITEM_SKILL();
            offset = userItemInfo[i].Decoding(buffer, offset);
          }
        
         // The returned offset lies just past the last of the ten records.
         return offset;
    }
}
