/*
 * Decodes a guild emblem charge reply: the header, an 8-byte charge point, then item and
 * reward-mail records decoded in sequence, each returning the offset just past itself.
 */
using System;

public class P_GC_CHARGE_GUILD_EMBLEM : PACKET_BASE {
	public long	charge_point;
	
	public USER_ITEM_OTHER	userItemInfo = new USER_ITEM_OTHER();
	public USER_MAIL_INFO	rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_CHARGE_GUILD_EMBLEM () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.charge_point = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        
        offset = userItemInfo.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);

        return offset;
    }
}
