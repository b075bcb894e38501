/*
 * Decodes a guild shop purchase reply by threading one offset through the buffer: header, shop
 * type, item and shop records, a normal ID, then mail info.
 */
using System;

public class P_GC_BUY_GUILD_SHOP : PACKET_BASE {
	public int	guildShopType;
	public int	guildShopNormalID;
	
	public USER_ITEM_OTHER	userItemInfo = new USER_ITEM_OTHER();
	public USER_GUILD_SHOP	userGuildShop = new USER_GUILD_SHOP();
	public USER_MAIL_INFO	userMailInfo = new USER_MAIL_INFO();

    public P_GC_BUY_GUILD_SHOP () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.guildShopType = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        offset = userItemInfo.Decoding(buffer, offset);        
        offset = userGuildShop.Decoding(buffer, offset);

        // guildShopNormalID comes after the two nested records on the wire even though it is
        // declared beside guildShopType, so the reads must keep this sequence.
        this.guildShopNormalID = BitConverter.ToInt32(buffer, offset);
        offset += 4;

        offset = userMailInfo.Decoding(buffer, offset);

        return offset;
    }
}
