// -- P_GC_BUY_BANNER_MALL
public class P_GC_BUY_BANNER_MALL : PACKET_BASE 
{
    /// <summary>
    /// Read first after the base header as an 8-byte integer in the machine's byte order; productID
    /// follows at offset + 8.
    /// </summary>
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// Always six slots, and Decoding replaces each slot with a new USER_MAIL_INFO, so earlier
    /// contents never carry over.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[ 6 ];
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_BANNER_MALL() {}

    /// <summary>
    /// Returns the offset just past userMallInfo, so a caller can keep parsing the same buffer from
    /// there.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          for( int i = 0; i < 6; i++)
          {
            userMailInfo[i] = new USER_MAIL_INFO();
            offset = userMailInfo[i].Decoding(buffer, offset);
          }
        
          offset = userMallInfo.Decoding(buffer, offset);
         return offset;
    }
}
