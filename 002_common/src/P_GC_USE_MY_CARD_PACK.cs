/// <summary>
/// Decodes wallet data followed by one skill item record. Each nested Decoding starts where the
/// previous one stopped.
/// </summary>
public class P_GC_USE_MY_CARD_PACK : PACKET_BASE
{
	public WALLET_INFO walletInfo = new WALLET_INFO();
	public USER_ITEM_SKILL skillcard = new USER_ITEM_SKILL();

	public P_GC_USE_MY_CARD_PACK() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		offset = walletInfo.Decoding(buffer, offset);
		offset = skillcard.Decoding(buffer, offset);
		return offset;
	}
}
