/// <summary>
/// Decodes the header followed by one equipped time box record and returns the offset just past
/// that record.
/// </summary>
public class P_GC_USER_TIMEBOX_INFO : PACKET_BASE
{
	public USER_EQUIP_TIMEBOX userEquipTimeBox = new USER_EQUIP_TIMEBOX();

	public P_GC_USER_TIMEBOX_INFO()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		offset = this.userEquipTimeBox.Decoding(buffer, offset);
		return offset;
	}
}
