// -- P_GC_BUY_ITEM_DICE
public class P_GC_BUY_ITEM_DICE : PACKET_BASE 
{
    /// <summary>
    /// Two item records come first: the dice itself, then a USER_ITEM_OTHER record held in
    /// userItemInfo_DiceDust.
    /// </summary>
    public USER_ITEM_DICE userItemInfo_Dice = new USER_ITEM_DICE();
    public USER_ITEM_OTHER userItemInfo_DiceDust = new USER_ITEM_OTHER();
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_BUY_ITEM_DICE() {}

    /// <summary>
    /// No scalar fields. The result is the header offset advanced by four nested Decoding calls, in
    /// the order dice, dust, wallet, mail.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo_Dice.Decoding(buffer, offset);
          offset = userItemInfo_DiceDust.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
          offset = userMailInfo.Decoding(buffer, offset);
         return offset;
    }
}
