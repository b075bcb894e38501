/// <summary>
/// Decodes a body holding one month stamp record, with the offset returned by that record's
/// Decoding.
/// </summary>
public class P_GC_USE_TIME_STAMP_NORMAL : PACKET_BASE
{
	public USER_MONTH_STAMP_INFO userMonthStampInfo = new USER_MONTH_STAMP_INFO();


	public P_GC_USE_TIME_STAMP_NORMAL() : base()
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
