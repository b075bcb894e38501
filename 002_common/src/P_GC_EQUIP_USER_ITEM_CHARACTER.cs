// -- P_GC_EQUIP_USER_ITEM_CHARACTER
public class P_GC_EQUIP_USER_ITEM_CHARACTER : PACKET_BASE 
{
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();

    public P_GC_EQUIP_USER_ITEM_CHARACTER() {}

    /// <summary>
    /// The payload is one character item record, and the return value is the offset its Decoding
    /// reports after the header.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
         return offset;
    }
}
