// -- P_GC_ENCHANT_CHARACTER
public class P_GC_ENCHANT_CHARACTER : PACKET_BASE 
{
    /// <summary>
    /// Holds the length read from the buffer, which sizes seq_list on each decode.
    /// </summary>
    public int seq_count;
    public int titleID;
    public int enchantType;
    /// <summary>
    /// Has no initializer, so it stays null until Decoding runs and is then sized to seq_count.
    /// </summary>
    public long[] seq_list;
    public USER_ITEM_CHARACTER userItemInfo = new USER_ITEM_CHARACTER();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_ENCHANT_CHARACTER() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // Nested records come before the scalars here: the character item, the wallet, then
          // titleID, enchantType and the counted list.
          offset = userItemInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
          titleID = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          enchantType = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          seq_count = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          seq_list = new long[seq_count];
          // Example: a seq_count of 3 consumes 4 bytes for the count plus 24 for the list. A count
          // of 0 yields an empty array and reads nothing more.
          for( int i = 0; i < seq_count; i++)
          {
            seq_list[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
         return offset;
    }
}
