/// <summary>
/// Decodes a guild cooperation reward reply: the header, a guild info record, then three mail
/// records read in order.
/// </summary>
public class P_GC_REWARD_GUILD_COOP : PACKET_BASE {
	public USER_GUILD_INFO	userGuildInfo = new USER_GUILD_INFO();
    public USER_MAIL_INFO[] userMailInfo = new USER_MAIL_INFO[3];

    public P_GC_REWARD_GUILD_COOP () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        offset = userGuildInfo.Decoding(buffer, offset);

        // The loop bound is the array length, so three mail records are read; each decode
        // allocates fresh USER_MAIL_INFO instances.
        for(int loop = 0 ; loop < userMailInfo.Length  ; loop++)
        {
            userMailInfo[loop] = new USER_MAIL_INFO();
            offset = userMailInfo[loop].Decoding(buffer, offset);    
        }

        return offset;
    }
}
