// -- P_GC_BUY_WALLET_MALL
public class P_GC_BUY_WALLET_MALL : PACKET_BASE 
{
    public long mallSeq;
    public int productID;
    public WALLET_INFO walletInfo = new WALLET_INFO();
    /// <summary>
    /// A single mail record, decoded between the wallet and the mall info.
    /// </summary>
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();
    public USER_MALL_INFO userMallInfo = new USER_MALL_INFO();

    public P_GC_BUY_WALLET_MALL() {}

    /// <summary>
    /// Reads the header, mallSeq (8 bytes) and productID (4 bytes), then the wallet, mail and mall
    /// info. Each nested Decoding returns the offset where the next starts, and the result is the
    /// offset after the mall info.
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
          offset = userMailInfo.Decoding(buffer, offset);
          offset = userMallInfo.Decoding(buffer, offset);
         return offset;
    }
}
