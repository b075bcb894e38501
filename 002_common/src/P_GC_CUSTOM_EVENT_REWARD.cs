/// <summary>
/// Decodes the header followed by one custom event record and returns the offset just past that
/// record.
/// </summary>
public class P_GC_CUSTOM_EVENT_REWARD : PACKET_BASE
{
	public USER_CUSTOM_EVENT_INFO customEventInfo = new USER_CUSTOM_EVENT_INFO();

	public P_GC_CUSTOM_EVENT_REWARD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		offset = this.customEventInfo.Decoding(buffer, offset);
		return offset;
	}
}
