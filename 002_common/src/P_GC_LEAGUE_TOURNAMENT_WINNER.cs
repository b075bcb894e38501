/*
 * Decodes an Int32 grade followed by a fixed array of 512 Int64 account sequences, 4,100 bytes
 * past the header.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_WINNER : PACKET_BASE
{
	public int rankLadderGrade;
	public long[] accountSeq = new long[512];

	public P_GC_LEAGUE_TOURNAMENT_WINNER() : base()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		

		rankLadderGrade = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);


	

		// All 512 slots are read every time, since the body has no count field.
		for (int i = 0; i < 512; ++i)
		{
			accountSeq[i] = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		}

		return offset;
	}
}
