/*
 * Decodes a group match table: three Int32 values, eight nested player records, then two more
 * Int32 values.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP : PACKET_BASE
{
	public int rankLadderGroup;
	public int rankLadderGroupIndex;
	public int group;
	public int playernumInGroup;
	public int beginStage;
	public USER_TOURNAMENT_PLAYER_INFO[] players = new USER_TOURNAMENT_PLAYER_INFO[8];
		
	public P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		rankLadderGroup = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		rankLadderGroupIndex = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		group = BitConverter.ToInt32(buffer, offset);						offset += sizeof(Int32);
		
		// All eight slots are read every time. The body length is therefore fixed by
		// USER_TOURNAMENT_PLAYER_INFO's own layout.
		for (int i = 0; i < players.Length; ++i)
		{
			players[i] = new USER_TOURNAMENT_PLAYER_INFO();
			offset = players[i].Decoding(buffer, offset);
		}
		
		// These two values come after the player records on the wire. Their position relies on
		// each record's Decoding returning the right offset.
		playernumInGroup = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);
		beginStage = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		
		return offset;
	}
}
