/// <summary>
/// A packet with no body, so decoding reads only the header and returns the offset just after it.
/// </summary>
public class P_GC_CONTINUOUS_LOSE_REWARD : PACKET_BASE
{
	public P_GC_CONTINUOUS_LOSE_REWARD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		return offset;
	}
}
