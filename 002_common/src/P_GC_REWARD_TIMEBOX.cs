/*
 * Decodes a time box reward: header, a 4-byte slot number, the equipped time box record, one
 * reward mail and three bonus mail records, in that fixed order.
 */
using System;

public class P_GC_REWARD_TIMEBOX : PACKET_BASE {
    public int		slotNo;
	public USER_EQUIP_TIMEBOX	userEquipTimeBox = new USER_EQUIP_TIMEBOX();
	public USER_MAIL_INFO		rewardMailInfo = new USER_MAIL_INFO();
	public USER_MAIL_INFO[]		bonusRewardMailInfo = new USER_MAIL_INFO[3];

    public P_GC_REWARD_TIMEBOX () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
		
		this.slotNo = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        
        offset = userEquipTimeBox.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);
        
        // The number of bonus mails follows the array size of three; fresh instances replace any
        // left from an earlier decode.
        for(int loop = 0 ; loop < bonusRewardMailInfo.Length  ; loop++)
        {
            bonusRewardMailInfo[loop] = new USER_MAIL_INFO();
            offset = bonusRewardMailInfo[loop].Decoding(buffer, offset);    
        }
        
        return offset;
    }
}
