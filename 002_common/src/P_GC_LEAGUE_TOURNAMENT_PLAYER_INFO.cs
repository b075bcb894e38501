/*
 * Decodes a 25-byte body: an Int32 index, a one-byte flag, then five Int32 values.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO : PACKET_BASE
{
	public int tindex;
	public bool isApplyed;
	public int group;
	public int stage;
	public int matchResult;
	public int rankLadderGrade;
	public int rankLadderGroupIndex;

	public P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO() : base()
	{
		// tindex stays -1 until Decoding overwrites it.
		tindex = -1;
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		tindex = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		// The flag takes one byte, so group sits at +5 and the following Int32 reads are not
		// 4-byte aligned. BitConverter accepts any offset.
		isApplyed = BitConverter.ToBoolean(buffer, offset);		offset += sizeof(Boolean);
		group = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		stage = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		matchResult = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		rankLadderGrade = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		rankLadderGroupIndex = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		
		return offset;
	}
}
