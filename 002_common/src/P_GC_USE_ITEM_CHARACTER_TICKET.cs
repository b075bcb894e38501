// -- P_GC_USE_ITEM_CHARACTER_TICKET
public class P_GC_USE_ITEM_CHARACTER_TICKET : PACKET_BASE 
{
    /// <summary>
    /// Read first as a 4-byte integer, followed by the 8-byte reward_dust.
    /// </summary>
    public int createResult;
    public long reward_dust;
    public USER_ITEM_OTHER otherItemInfo = new USER_ITEM_OTHER();
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();

    public P_GC_USE_ITEM_CHARACTER_TICKET() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // The 12 bytes of createResult and reward_dust come before both records, and the
          // USER_ITEM_OTHER record is decoded before the character record.
          createResult = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          reward_dust = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          offset = otherItemInfo.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
         return offset;
    }
}
