/*
 * Reads a single Int64 account sequence, 8 bytes, from the body after the header.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT : PACKET_BASE
{
	public long accountSeq;
		
	public P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		accountSeq = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);

		return offset;
	}
}
