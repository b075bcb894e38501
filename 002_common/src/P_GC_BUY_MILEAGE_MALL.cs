// -- P_GC_BUY_MILEAGE_MALL
public class P_GC_BUY_MILEAGE_MALL : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public int rewardID;// 보상 ID
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_MILEAGE_MALL() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          mallSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          // A single mail record here, not an array as in P_GC_BUY_MILEAGE_OLDMALL.
          offset = userMailInfo.Decoding(buffer, offset);
          offset = userMallInfo.Decoding(buffer, offset);
            
          // rewardID is declared beside productID but read last, after userMallInfo. It must stay
          // at the end to match the wire order, and the returned offset includes its 4 bytes.
          rewardID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
         return offset;
    }
}
