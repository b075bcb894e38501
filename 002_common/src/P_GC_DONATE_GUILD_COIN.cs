/*
 * Decodes a guild coin donation reply: header, guild exp and donation point as 8-byte values, a
 * 4-byte donation count, then item and reward-mail records.
 */
using System;

public class P_GC_DONATE_GUILD_COIN : PACKET_BASE {
	public long	guildExp;
	public long	donate_Point;
	public int	donate_Count;
	
	public USER_ITEM_OTHER	userItemOther = new USER_ITEM_OTHER();
	public USER_MAIL_INFO	rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_DONATE_GUILD_COIN () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.guildExp = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.donate_Point = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.donate_Count = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        // The nested records begin 20 bytes past the header (8 + 8 + 4).
        offset = userItemOther.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);

        return offset;
    }
}
