/// <summary>
/// Decodes a mail record, then wallet data. The wire order is the reverse of the field
/// declarations, so swapping the calls would misread both.
/// </summary>
public class P_GC_SKILLMIX_MILEAGE_REWARD : PACKET_BASE
{
    public WALLET_INFO walletInfo = new WALLET_INFO();
    public USER_MAIL_INFO rewardMailInfo = new USER_MAIL_INFO();

    public P_GC_SKILLMIX_MILEAGE_REWARD() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
        int offset = startOffset;
        offset = base.Decoding(buffer, offset);
        offset = rewardMailInfo.Decoding(buffer, offset);
        offset = walletInfo.Decoding(buffer, offset);
        return offset;
    }
}
