/// <summary>
/// Decodes a tournament reward reply made of five mail records in a row after the header; each
/// decode fills every slot with a new instance.
/// </summary>
public class P_GC_TOURNAMENT_REWARD : PACKET_BASE {
	public USER_MAIL_INFO[]	rewardMailInfo = new USER_MAIL_INFO [5];

    public P_GC_TOURNAMENT_REWARD () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);

        for(int loop = 0 ; loop < rewardMailInfo.Length  ; loop++)
        {
            rewardMailInfo[loop] = new USER_MAIL_INFO();
            offset = rewardMailInfo[loop].Decoding(buffer, offset);    
        }    
        
        return offset;
    }
}
