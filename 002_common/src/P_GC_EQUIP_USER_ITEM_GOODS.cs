// -- P_GC_EQUIP_USER_ITEM_GOODS
public class P_GC_EQUIP_USER_ITEM_GOODS : PACKET_BASE 
{
    /// <summary>
    /// Four 8-byte values read back to back, so the payload after the header is always 32 bytes and
    /// the returned offset is the header end plus 32.
    /// </summary>
    public long[] userItemSeq = new long[ 4 ];

    public P_GC_EQUIP_USER_ITEM_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          for( int i = 0; i < 4; i++)
          {
            userItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
         return offset;
    }
}
