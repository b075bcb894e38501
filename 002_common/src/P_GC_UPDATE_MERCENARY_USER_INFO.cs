/// <summary>
/// Decodes a user record followed by a mercenary record. Each nested Decoding continues from the
/// offset the previous one returned.
/// </summary>
public class P_GC_UPDATE_MERCENARY_USER_INFO : PACKET_BASE
{
	public USER_INFO userInfo = new USER_INFO();
	public USER_MERCENARY_INFO userMecenaryInfo = new USER_MERCENARY_INFO();

	public P_GC_UPDATE_MERCENARY_USER_INFO() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		offset = userInfo.Decoding(buffer, offset);
		offset = userMecenaryInfo.Decoding(buffer, offset);
		return offset;
	}
}
