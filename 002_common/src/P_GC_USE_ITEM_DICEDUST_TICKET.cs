// -- P_GC_USE_ITEM_DICEDUST_TICKET
public class P_GC_USE_ITEM_DICEDUST_TICKET : PACKET_BASE 
{
    public int createResult;
    public USER_ITEM_OTHER userItemOther_DiceDustTicket = new USER_ITEM_OTHER();
    public USER_ITEM_OTHER userItemOther_DiceDust = new USER_ITEM_OTHER();

    public P_GC_USE_ITEM_DICEDUST_TICKET() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // The two USER_ITEM_OTHER records share a type, so only call order tells them apart: the
          // ticket record is read first and the dust record second.
          offset = userItemOther_DiceDustTicket.Decoding(buffer, offset);
          offset = userItemOther_DiceDust.Decoding(buffer, offset);
         return offset;
    }
}
