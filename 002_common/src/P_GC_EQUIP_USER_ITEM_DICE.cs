// -- P_GC_EQUIP_USER_ITEM_DICE
public class P_GC_EQUIP_USER_ITEM_DICE : PACKET_BASE 
{
    public USER_ITEM_DICE userItemInfo = new USER_ITEM_DICE();
    /// <summary>
    /// A second dice record, decoded straight after the first with the same type as userItemInfo.
    /// </summary>
    public USER_ITEM_DICE userItemSecondDiceInfo = new USER_ITEM_DICE();

    public P_GC_EQUIP_USER_ITEM_DICE() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // Call order alone decides which dice lands in which field; swapping these two calls
          // would swap them.
          offset = userItemInfo.Decoding(buffer, offset);
          offset = userItemSecondDiceInfo.Decoding(buffer, offset);
         return offset;
    }
}
