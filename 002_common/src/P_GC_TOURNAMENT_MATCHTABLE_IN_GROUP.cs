/*
 * Decodes one group of a tournament match table: the group number, eight player records, then the
 * player count and begin stage.
 */
using System;

public class P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP : PACKET_BASE {
	public int	group;
	public int	playernumInGroup;
	public int	beginStage;
	public USER_TOURNAMENT_PLAYER_INFO[]	players = new USER_TOURNAMENT_PLAYER_INFO[8];
    
    public P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        group = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		// Eight records are always read, matching the array size, before playernumInGroup; the
		// wire order differs from the field declaration order, so the reads must stay in this
		// sequence.
		for ( int i = 0 ; i < players.Length ; ++i ) {
			players[i] = new USER_TOURNAMENT_PLAYER_INFO();
			offset = players[i].Decoding(buffer, offset);
		}

		playernumInGroup = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		beginStage = BitConverter.ToInt32(buffer, offset);
		offset += 4;

        return offset;
    }
}
