/*
 * Reads one Int32 score, 4 bytes, from the body after the header.
 */
using System;

public class P_GC_MINIGAME_SCORE : PACKET_BASE
{
	public int score = 0;
	
	public P_GC_MINIGAME_SCORE():base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		
		score = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		
		return offset;		
	}	
}
