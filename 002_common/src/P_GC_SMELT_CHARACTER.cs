// -- P_GC_SMELT_CHARACTER
public class P_GC_SMELT_CHARACTER : PACKET_BASE 
{
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_SMELT_CHARACTER() {}

    /// <summary>
    /// Decodes the character item record and then the wallet. Each call takes the offset the
    /// previous one returned, so their order fixes the wire layout.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
