/*
 * Reads a single one-byte flag from the body; any nonzero byte means true.
 */
using System;

public class P_GC_MINIGAME_PAUSE : PACKET_BASE
{
	public bool isPause;

	public P_GC_MINIGAME_PAUSE() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		isPause = BitConverter.ToBoolean(buffer, offset);		offset += sizeof(Boolean);
		
		return offset;		
	}
}
