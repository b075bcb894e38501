// -- P_GC_UNLOCK_CHARACTER_TITLE
public class P_GC_UNLOCK_CHARACTER_TITLE : PACKET_BASE 
{
	public USER_TITLE userTitle = new USER_TITLE();

	public P_GC_UNLOCK_CHARACTER_TITLE() {}

	public override int  Decoding(byte[] buffer, int startOffset)
	{
		 int offset = startOffset;
		 // Equal to offset at this point; the title record that follows is the whole payload.
		 offset = base.Decoding(buffer, startOffset);
		 offset = userTitle.Decoding(buffer, offset);
		return offset;
	}
}
