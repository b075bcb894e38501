/*
 * Reads two Int32 values, step and cause type, 8 bytes after the game-packet header. Until
 * Decoding runs, step is 0.
 */
using System;

public class P_GC_MOVE_BACKWARD : PACKET_GAME_BASE
{
	public Int32 step;
	public Int32 causeType;
	
	public P_GC_MOVE_BACKWARD() : base()
	{
		step = 0;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;

		offset = base.Decoding(buffer, offset);
		
		step = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		causeType = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);

		return offset;
	}
}
