// -- P_GC_EQUIP_CHARACTER_TITLE
public class P_GC_EQUIP_CHARACTER_TITLE : PACKET_BASE 
{
	public int titleID;

	public P_GC_EQUIP_CHARACTER_TITLE() {}

	public override int  Decoding(byte[] buffer, int startOffset)
	{
		 int offset = startOffset;
		 offset = base.Decoding(buffer, offset);
		 // The only payload after the header is a 4-byte titleID, so the returned offset is the
		 // header end plus 4.
		 titleID = System.BitConverter.ToInt32(buffer, offset);
		 offset += 4;
		 
		return offset;
	}
}
