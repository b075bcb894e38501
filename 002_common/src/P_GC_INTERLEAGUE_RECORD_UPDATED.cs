/// <summary>
/// Decodes a body holding a single interleague record. It returns whatever offset that record's
/// Decoding reaches.
/// </summary>
public class P_GC_INTERLEAGUE_RECORD_UPDATED : PACKET_BASE
{
	public USER_INTER_LEAGUE_DATA _interleague_data = new USER_INTER_LEAGUE_DATA();

	public P_GC_INTERLEAGUE_RECORD_UPDATED() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		offset = _interleague_data.Decoding(buffer, offset);

		return offset;
	}
}
