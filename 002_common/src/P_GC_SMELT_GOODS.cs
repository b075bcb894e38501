// -- P_GC_SMELT_GOODS
public class P_GC_SMELT_GOODS : PACKET_BASE 
{
    /// <summary>
    /// Two 8-byte values read back to back right after the header, 16 bytes in all.
    /// </summary>
    public long smeltGoodsSeq;
    public long smeltGoodsSeq_fixed;
    public USER_ITEM_GOODS userItemInfo = new USER_ITEM_GOODS();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_SMELT_GOODS() {}

    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          smeltGoodsSeq = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          smeltGoodsSeq_fixed = System.BitConverter.ToInt64(buffer, offset);
          offset += 8;
            
          // The goods record starts 16 bytes past the header and the wallet follows it; the offset
          // after the wallet is returned.
          offset = userItemInfo.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
