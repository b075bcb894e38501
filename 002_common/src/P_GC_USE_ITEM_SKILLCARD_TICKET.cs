// -- P_GC_USE_ITEM_SKILLCARD_TICKET
public class P_GC_USE_ITEM_SKILLCARD_TICKET : PACKET_BASE 
{
    public USER_ITEM_OTHER otherItemInfo = new USER_ITEM_OTHER();
    public USER_ITEM_SKILL skillItemInfo = new USER_ITEM_SKILL();
    public USER_BUY_TICKET_INFO ticketInfo = new USER_BUY_TICKET_INFO();

    public P_GC_USE_ITEM_SKILLCARD_TICKET() {}

    /// <summary>
    /// Decodes three records in order (an other-item record, a skill record and the ticket info),
    /// each starting where the previous Decoding left off; the offset after the ticket info is
    /// returned.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = otherItemInfo.Decoding(buffer, offset);
          offset = skillItemInfo.Decoding(buffer, offset);
          offset = ticketInfo.Decoding(buffer, offset);
         return offset;
    }
}
