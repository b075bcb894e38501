/// <summary>
/// Decodes a reply holding guild info and wallet info: after the base header, each nested record
/// decodes itself in place and returns the offset where the next one begins.
/// </summary>
public class P_GC_BUY_GUILD_PLAY_COUNT : PACKET_BASE {
	public USER_GUILD_INFO	userGuildInfo = new USER_GUILD_INFO();
    public WALLET_INFO		walletInfo = new WALLET_INFO();

    public P_GC_BUY_GUILD_PLAY_COUNT () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        offset = userGuildInfo.Decoding(buffer, offset);
        offset = walletInfo.Decoding(buffer, offset);

        return offset;
    }
}
