/// <summary>
/// Decodes three character item records and then one minigame record. Each nested Decoding starts
/// where the previous one stopped.
/// </summary>
public class P_GC_MINIGAME_START : PACKET_BASE
{
	public USER_ITEM_CHARACTER[] userItemCharacter = new USER_ITEM_CHARACTER[3];
	public USER_MINIGAME_INFO userMiniGameInfo = new USER_MINIGAME_INFO();

	public P_GC_MINIGAME_START() : base()
	{
		// The records are created once here and reused, so each Decoding fills existing objects
		// instead of allocating new ones.
		for (int i = 0; i < 3; ++i)
			userItemCharacter[i] = new USER_ITEM_CHARACTER();	
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		for (int i = 0; i < 3; ++i)
			offset = userItemCharacter[i].Decoding(buffer, offset);
		
		offset = userMiniGameInfo.Decoding(buffer, offset);
		
		return offset;		
	}
}
