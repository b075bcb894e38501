// -- P_GC_REWARD_DICE
public class P_GC_REWARD_DICE : PACKET_BASE 
{
    public USER_ITEM_DICE userItemDice = new USER_ITEM_DICE();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_REWARD_DICE() {}

    /// <summary>
    /// Decodes a dice record and then one mail record after the header; the offset returned is the
    /// one reported by the mail record's Decoding.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemDice.Decoding(buffer, offset);
          offset = userMailInfo.Decoding(buffer, offset);
         return offset;
    }
}
