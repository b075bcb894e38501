/// <summary>
/// Decodes a body holding one month stamp record. It returns wherever that record's Decoding stops.
/// </summary>
public class P_GC_USE_TIME_STAMP_COMEBACK : PACKET_BASE
{
	public USER_MONTH_STAMP_INFO userMonthStampInfo = new USER_MONTH_STAMP_INFO();


	public P_GC_USE_TIME_STAMP_COMEBACK() : base()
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
