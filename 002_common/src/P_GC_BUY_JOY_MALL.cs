// -- P_GC_BUY_JOY_MALL
public class P_GC_BUY_JOY_MALL : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// Three mail slots here, not six as in the banner, recommend and topaz replies; the loop bound
    /// below must match.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[ 3 ];
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_JOY_MALL() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // mallSeq (8 bytes) and productID (4 bytes) come before the wallet, so a header ending
          // at 10 puts the wallet at 22.
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          for( int i = 0; i < 3; i++)
          {
            userMailInfo[i] = new USER_MAIL_INFO();
            offset = userMailInfo[i].Decoding(buffer, offset);
          }
        
          // Mall info is read last, after all three mail records, and its end is the returned
          // offset.
          offset = userMallInfo.Decoding(buffer, offset);
         return offset;
    }
}
