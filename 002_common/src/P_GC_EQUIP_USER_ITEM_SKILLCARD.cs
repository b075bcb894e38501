// -- P_GC_EQUIP_USER_ITEM_SKILLCARD
public class P_GC_EQUIP_USER_ITEM_SKILLCARD : PACKET_BASE 
{
	public int index;

	public P_GC_EQUIP_USER_ITEM_SKILLCARD() {}

	public override int  Decoding(byte[] buffer, int startOffset)
	{
		 int offset = startOffset;
		 offset = base.Decoding(buffer, offset);
		 // The whole payload is one 4-byte index read after the header, and the returned offset is
		 // four bytes past it.
		 index = System.BitConverter.ToInt32(buffer, offset);
		 offset += 4;
		 
		return offset;
	}
}
