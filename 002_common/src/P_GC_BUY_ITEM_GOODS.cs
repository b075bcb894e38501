// -- P_GC_BUY_ITEM_GOODS
public class P_GC_BUY_ITEM_GOODS : PACKET_BASE 
{
    public int productID;
    /// <summary>
    /// Ten slots, decoded right after productID and before the wallet, unlike the mall replies that
    /// read the wallet first.
    /// </summary>
    public USER_ITEM_GOODS[] userItemInfo = new USER_ITEM_GOODS[ 10 ];
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_BUY_ITEM_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          // Each pass allocates a new USER_ITEM_GOODS, so the array holds no nulls once the loop
          // completes.
          for( int i = 0; i < 10; i++)
          {
            userItemInfo[i] = new USER_ITEM_GOODS();
            offset = userItemInfo[i].Decoding(buffer, offset);
          }
        
          offset = walletInfo.Decoding(buffer, offset);
          offset = userMailInfo.Decoding(buffer, offset);
         return offset;
    }
}
