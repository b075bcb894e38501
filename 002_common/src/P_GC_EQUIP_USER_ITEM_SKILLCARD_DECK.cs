// -- P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK
public class P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK : PACKET_BASE 
{
    public int index;
    /// <summary>
    /// Nine slots, read as 8-byte values after the 4-byte index.
    /// </summary>
    public long[] userItemSeq = new long[ 9 ];

    public P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // The payload size is fixed at 4 + 9 × 8 = 76 bytes after the header.
          index = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          for( int i = 0; i < 9; i++)
          {
            userItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
         return offset;
    }
}
