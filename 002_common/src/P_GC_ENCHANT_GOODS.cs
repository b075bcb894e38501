// -- P_GC_ENCHANT_GOODS
public class P_GC_ENCHANT_GOODS : PACKET_BASE 
{
    public int enchantType;
    public USER_ITEM_GOODS userItemInfo = new USER_ITEM_GOODS();
    /// <summary>
    /// Fixed at twenty entries, unlike the counted list in the character enchant reply; all twenty
    /// are read every time, 160 bytes in total.
    /// </summary>
    public long[] seq_list = new long[ 20 ];
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_ENCHANT_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          offset = userItemInfo.Decoding(buffer, offset);
          for( int i = 0; i < 20; i++)
          {
            seq_list[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
          offset = walletInfo.Decoding(buffer, offset);
          // enchantType is read last, after the wallet, although it is declared first.
          enchantType = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
         return offset;
    }
}
