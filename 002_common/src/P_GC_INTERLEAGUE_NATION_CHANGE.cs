/// <summary>
/// Decodes an interleague record followed by wallet data. Each nested Decoding picks up at the
/// offset the previous one returned.
/// </summary>
public class P_GC_INTERLEAGUE_NATION_CHANGE : PACKET_BASE
{
	public USER_INTER_LEAGUE_DATA _interleague_data = new USER_INTER_LEAGUE_DATA();
    public WALLET_INFO walletInfo = new WALLET_INFO();

    public P_GC_INTERLEAGUE_NATION_CHANGE() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		offset = _interleague_data.Decoding(buffer, offset);
        offset = walletInfo.Decoding(buffer, offset);

        return offset;
	}
}
