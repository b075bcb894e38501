// -- P_GC_USE_FREE_CHARGE
public class P_GC_USE_FREE_CHARGE : PACKET_BASE 
{
    public USER_CHARGE_INFO chargeInfo = new USER_CHARGE_INFO();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_USE_FREE_CHARGE() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // Charge info comes before the wallet here, the reverse of P_GC_BUY_GIFT_MALL, where the
          // wallet is read first.
          offset = chargeInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
