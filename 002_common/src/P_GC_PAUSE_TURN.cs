/*
 * Reads one byte as a flag from a game-packet body. Before Decoding runs, the flag is false.
 */
using System;

public class P_GC_PAUSE_TURN : PACKET_GAME_BASE
{
	public bool bIs;

	public P_GC_PAUSE_TURN() : base()
	{
		bIs = false;
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;

		offset = base.Decoding(buffer, offset);
		
	    bIs = BitConverter.ToBoolean(buffer, offset);                   offset += sizeof(Boolean);
	
		return offset;
	}

}
