// -- P_GC_BUY_GOODS_INVENTORY
public class P_GC_BUY_GOODS_INVENTORY : PACKET_BASE 
{
    public int max_inventory;
    public USER_INVENTORY_COUNT inventoryCount = new USER_INVENTORY_COUNT();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_BUY_GOODS_INVENTORY() {}

    /// <summary>
    /// Same layout as the character and skill-card inventory replies: base header, 4-byte
    /// max_inventory, inventory counts, then wallet, with each nested Decoding returning where the
    /// next field begins.
    /// </summary>
    public override int  Decoding(byte[] buffer, int startOffset)
    {
          int offset = startOffset;
          offset = base.Decoding(buffer, offset);
          max_inventory = System.BitConverter.ToInt32(buffer, offset);
          offset += 4;
            
          offset = inventoryCount.Decoding(buffer, offset);
          offset = walletInfo.Decoding(buffer, offset);
         return offset;
    }
}
