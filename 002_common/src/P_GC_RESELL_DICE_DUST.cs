// -- P_GC_RESELL_DICE_DUST
public class P_GC_RESELL_DICE_DUST : PACKET_BASE 
{
    public USER_ITEM_OTHER userItemInfo = new USER_ITEM_OTHER();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_RESELL_DICE_DUST() {}

    /// <summary>
    /// Decodes a USER_ITEM_OTHER record and then the wallet, and returns the offset past the
    /// wallet; no scalar fields are read directly.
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
