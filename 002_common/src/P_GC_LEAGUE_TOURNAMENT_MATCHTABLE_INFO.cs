/*
 * Decodes a 17-byte body: four Int32 group and ladder values followed by a one-byte playing flag.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO : PACKET_BASE
{
	public int rankLadderGroup;
	public int rankLadderGroupIndex;
	public int groupCount;
	public int playernumInGroup;
	public bool isPlayingGame;

	public P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		rankLadderGroup = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		rankLadderGroupIndex = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		groupCount = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		playernumInGroup = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);
		// The flag is read at +16 and adds one byte, not four. Any field appended later would
		// start at +17, with no padding.
		isPlayingGame = BitConverter.ToBoolean(buffer, offset);				offset += sizeof(Boolean);
		
		return offset;
	}
}
