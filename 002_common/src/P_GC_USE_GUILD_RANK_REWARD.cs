/*
 * Decodes three rank reward mail records and then one more mail record. Each decoder picks up at
 * the offset the one before it returned.
 */
using UnityEngine;

public class P_GC_USE_GUILD_RANK_REWARD : PACKET_BASE
{
	public USER_MAIL_INFO[] userMailInfo_rank = new USER_MAIL_INFO[3]; 		// (주간길드랭킹)각 주간길드랭킹(1~3위) 보상 정보
	public USER_MAIL_INFO userMailInfo_mvp = new USER_MAIL_INFO();				// (주간길드랭킹)길드원 기부금 보상 정보(길드원1위)

	public P_GC_USE_GUILD_RANK_REWARD(){}
	
	public override int Decoding (byte[] buffer, int startOffset )
	{
		int offset = startOffset;
		
		offset = base.Decoding (buffer, offset);
		
		for(int i = 0; i < 3; i++)
		{
			// Each rank slot gets a new object here, replacing whatever the array held before.
			userMailInfo_rank[i] = new USER_MAIL_INFO();	offset = userMailInfo_rank[i].Decoding (buffer, offset);
		}
		
		offset = userMailInfo_mvp.Decoding (buffer, offset);
		
        return offset;
    }
}
