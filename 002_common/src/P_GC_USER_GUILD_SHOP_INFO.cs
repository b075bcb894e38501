/// <summary>
/// Decodes guild shop info: five shop records followed by one other-item record for guild coin.
/// </summary>
public class P_GC_USER_GUILD_SHOP_INFO : PACKET_BASE {
    public USER_GUILD_SHOP[] userGuildShop = new USER_GUILD_SHOP[5];
	public USER_ITEM_OTHER	guildCoinInfo = new USER_ITEM_OTHER();

    public P_GC_USER_GUILD_SHOP_INFO () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        // The five shop records are read by array length; the coin record after them decodes into
        // the existing instance and is not replaced.
        for(int loop = 0 ; loop < userGuildShop.Length ; loop++)
        {
            userGuildShop[loop] = new USER_GUILD_SHOP();
            offset = userGuildShop[loop].Decoding(buffer, offset);    
        }
        
        offset = guildCoinInfo.Decoding(buffer, offset);

        return offset;
    }
}
