// -- P_GC_SMELT_CHARACTER_MATERIAL
public class P_GC_SMELT_CHARACTER_MATERIAL : PACKET_BASE 
{
    public long materialSeq;
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();

    public P_GC_SMELT_CHARACTER_MATERIAL() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
          // materialSeq is read after the character record, although it is declared before it. It
          // is the last 8 bytes, so the returned offset includes them.
          materialSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
         return offset;
    }
}
