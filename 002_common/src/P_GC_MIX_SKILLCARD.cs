// -- P_GC_MIX_SKILLCARD
public class P_GC_MIX_SKILLCARD : PACKET_BASE 
{
    /// <summary>
    /// Six 8-byte values are read first, before the resulting skill record and the wallet.
    /// </summary>
    public long[] mixUserItemSeq = new long[ 6 ];
    public USER_ITEM_SKILL userItemInfo = new USER_ITEM_SKILL();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_MIX_SKILLCARD() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          // A fixed 48 bytes (6 × 8) is consumed here, so the skill record always starts 48 bytes
          // past the header.
          for( int i = 0; i < 6; i++)
          {
            mixUserItemSeq[i] = System.BitConverter.ToInt64(buffer, offset);
            offset += 8;
          }
        
          offset = userItemInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
