// -- P_GC_UNLOCK_CHARACTER_HIDDEN_CARD
public class P_GC_UNLOCK_CHARACTER_HIDDEN_CARD : PACKET_BASE 
{
	public USER_HIDDEN_CARD userhiddenCard = new USER_HIDDEN_CARD();

	public P_GC_UNLOCK_CHARACTER_HIDDEN_CARD() {}

	public override int  Decoding(byte[] buffer, int startOffset)
	{
		 int offset = startOffset;
		 // startOffset equals offset here, so this matches the usual pattern; the card record that
		 // follows is the entire payload.
		 offset = base.Decoding(buffer, startOffset);
		 offset = userhiddenCard.Decoding(buffer, offset);
		return offset;
	}
}
