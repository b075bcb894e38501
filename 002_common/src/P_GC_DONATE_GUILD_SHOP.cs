/*
 * Decodes a guild shop donation reply: after the header come shop exp and donation point, 8 bytes
 * each, then item and reward-mail records decoded back to back.
 */
using System;

public class P_GC_DONATE_GUILD_SHOP : PACKET_BASE {
	public long	shopExp;
	public long	donate_Point;
	
	public USER_ITEM_OTHER	userItemOther = new USER_ITEM_OTHER();
	public USER_MAIL_INFO	rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_DONATE_GUILD_SHOP () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.shopExp = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.donate_Point = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        
        // The nested records start 16 bytes past the header.
        offset = userItemOther.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);

        return offset;
    }
}
