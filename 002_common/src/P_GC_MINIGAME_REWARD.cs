/*
 * Reads an Int32 step followed by one nested mail record, the same layout as the minigame end
 * packet.
 */
using System;

public class P_GC_MINIGAME_REWARD : PACKET_BASE
{
	public int step;
	public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_MINIGAME_REWARD() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		step = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		
		offset = userMailInfo.Decoding(buffer, offset);
		return offset;		
	}
}
