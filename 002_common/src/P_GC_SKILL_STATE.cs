/*
 * Decodes seven Int32 values into two arrays, four and then three, taking 28 bytes after the
 * game-packet header.
 */
using System;

public class P_GC_SKILL_STATE : PACKET_GAME_BASE
{
	public Int32[] useRestriction = new Int32[4];
	public Int32[] useProbability = new Int32[3];
	
	public P_GC_SKILL_STATE():base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		
		for(int i = 0; i < 4; ++i)
		{
			useRestriction[i] = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		}
		
		for(int i = 0; i < 3; ++i)
		{
			// useProbability[0] starts at +16, right after the four restriction values.
			useProbability[i] = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		}
		
		return offset;		
	}		
}
