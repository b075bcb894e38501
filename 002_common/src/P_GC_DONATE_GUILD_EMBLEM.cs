/*
 * Decodes a guild emblem donation reply: header, a 4-byte emblem ID, two 8-byte values, then item
 * and reward-mail records, with one offset carried through every read.
 */
using System;

public class P_GC_DONATE_GUILD_EMBLEM : PACKET_BASE {
	public int emblemID;
	public long	emblemExp;
	public long	donate_point;
	
	public USER_ITEM_OTHER	userItemInfo = new USER_ITEM_OTHER();
	public USER_MAIL_INFO	rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_DONATE_GUILD_EMBLEM () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        this.emblemID = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        this.emblemExp = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        this.donate_point = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        
        // The fixed part before the nested records is 20 bytes: 4 for emblemID plus 8 each for
        // emblemExp and donate_point.
        offset = userItemInfo.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);

        return offset;
    }
}
