// -- P_GC_BUY_RECOMMEND_MALL
public class P_GC_BUY_RECOMMEND_MALL : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// Six mail slots between the wallet and the mall info; this layout matches the topaz and
    /// banner replies.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[ 6 ];
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_RECOMMEND_MALL() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          // Each iteration advances offset by whatever the mail record's Decoding returns, so the
          // loop needs no knowledge of the record size. All six records are read every time.
          for( int i = 0; i < 6; i++)
          {
            userMailInfo[i] = new USER_MAIL_INFO();
            offset = userMailInfo[i].Decoding(buffer, offset);
          }
        
          offset = userMallInfo.Decoding(buffer, offset);
         return offset;
    }
}
