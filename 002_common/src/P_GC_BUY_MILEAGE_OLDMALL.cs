// -- P_GC_BUY_MILEAGE_OLDMALL
public class P_GC_BUY_MILEAGE_OLDMALL : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// Three mail slots, each replaced with a new instance on decode.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[ 3 ];
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_MILEAGE_OLDMALL() {}

    /// <summary>
    /// Layout is header, 8-byte mallSeq, 4-byte productID, wallet, three mail records, then mall
    /// info. This is the joy-mall order, unlike P_GC_BUY_MILEAGE_MALL, which has one mail record
    /// and a trailing rewardID.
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
          for( int i = 0; i < 3; i++)
          {
            userMailInfo[i] = new USER_MAIL_INFO();
            offset = userMailInfo[i].Decoding(buffer, offset);
          }
        
          offset = userMallInfo.Decoding(buffer, offset);
         return offset;
    }
}
