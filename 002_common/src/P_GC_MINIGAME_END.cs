/*
 * Reads an Int32 final step, then a nested mail record. That record's Decoding sets the offset the
 * method returns.
 */
using System;

public class P_GC_MINIGAME_END : PACKET_BASE
{
	public int finalStep;
	public USER_MAIL_INFO userMailInfo_finalReward = new USER_MAIL_INFO();		

	public P_GC_MINIGAME_END() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		finalStep = BitConverter.ToInt32(buffer, offset);	offset += sizeof(Int32);
		
		offset = userMailInfo_finalReward.Decoding(buffer, offset);

		return offset;		
	}
}
