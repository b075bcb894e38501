/// <summary>
/// Decodes a body holding one month stamp record, the same layout as the other stamp packets.
/// </summary>
public class P_GC_USE_TIME_STAMP_NEWBE : PACKET_BASE
{
	public USER_MONTH_STAMP_INFO userMonthStampInfo = new USER_MONTH_STAMP_INFO();


	public P_GC_USE_TIME_STAMP_NEWBE() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		offset = userMonthStampInfo.Decoding(buffer, offset);
		return offset;
	}
}
