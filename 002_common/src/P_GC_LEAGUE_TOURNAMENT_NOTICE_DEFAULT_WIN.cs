/*
 * Decodes a 9-byte body: two Int32 values, state and stage, followed by a one-byte flag.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN : PACKET_BASE
{
	public int state;
	public int stage;
	public bool haveDefaultWin;
		
	public P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
	
		state = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);
		stage = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);
		// Any nonzero byte decodes as true.
		haveDefaultWin = BitConverter.ToBoolean(buffer, offset);	offset += sizeof(Boolean);
		return offset;
	}
}
