// -- P_GC_ENCHANT_DICE
public class P_GC_ENCHANT_DICE : PACKET_BASE 
{
    public USER_ITEM_DICE userItemInfo = new USER_ITEM_DICE();
    public USER_ITEM_OTHER otherItemInfo = new USER_ITEM_OTHER();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_ENCHANT_DICE() {}

    /// <summary>
    /// Decodes three nested records in order (the dice item, a USER_ITEM_OTHER record, then the
    /// wallet) and returns the offset past the wallet.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
          offset = otherItemInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
