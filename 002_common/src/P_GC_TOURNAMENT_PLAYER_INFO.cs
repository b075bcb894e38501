/*
 * Decodes a player's tournament status: index, applied flag, group, stage and match result, packed
 * as 4 + 1 + 4 + 4 + 4 = 17 bytes with no padding after the flag.
 */
using System;

public class P_GC_TOURNAMENT_PLAYER_INFO : PACKET_BASE {
	public int	tindex;
	public bool	isApplyed;
	public int	group;
	public int	stage;
	public int	matchResult;

	public P_GC_TOURNAMENT_PLAYER_INFO () {
		// tindex reads -1 until Decoding overwrites it, so an undecoded packet differs from one
		// holding index zero.
		tindex = -1;
	}
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        tindex = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		isApplyed = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(Boolean);

		group = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		stage = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		matchResult = BitConverter.ToInt32(buffer, offset);
		offset += 4;

        return offset;
    }
}
