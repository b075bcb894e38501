// -- P_GC_BUY_GIFT_MALL
public class P_GC_BUY_GIFT_MALL : PACKET_BASE 
{
    /// <summary>
    /// Unlike the other mall replies, this one starts with an 8-byte resetTime instead of mallSeq.
    /// </summary>
    public long resetTime;
    public int vipGrade;// 구매 시점의 vip등급
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_CHARGE_INFO userChargeInfo = new USER_CHARGE_INFO();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_BUY_GIFT_MALL() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // Layout after the header is resetTime (8 bytes), vipGrade (4) and productID (4), so the
          // wallet begins 16 bytes in.
          resetTime = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
        
          vipGrade = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          productID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = walletInfo.Decoding(buffer, offset);
          // Charge info sits between the wallet and the single mail record; reordering these calls
          // would shift every later read.
          offset = userChargeInfo.Decoding(buffer, offset);
          offset = userMailInfo.Decoding(buffer, offset);
         return offset;
    }
}
