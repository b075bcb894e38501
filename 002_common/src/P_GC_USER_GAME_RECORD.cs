/// <summary>
/// Decodes the header followed by one game record and returns the offset just past that record.
/// </summary>
public class P_GC_USER_GAME_RECORD : PACKET_BASE
{
	public USER_GAME_RECORD usergamerecord = new USER_GAME_RECORD();

	public P_GC_USER_GAME_RECORD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		offset = this.usergamerecord.Decoding(buffer, offset);
		return offset;
	}
}
