/*
 * Decodes a tournament match table summary: two 4-byte ints and a 1-byte flag after the header,
 * nine bytes in all, read with no padding between them.
 */
using System;

public class P_GC_TOURNAMENT_MATCHTABLE_INFO : PACKET_BASE {
	public int	groupCount;
	public int	playernumInGroup;
	public bool	isPlayingGame;
    
    public P_GC_TOURNAMENT_MATCHTABLE_INFO () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        groupCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		playernumInGroup = BitConverter.ToInt32(buffer, offset);
		offset += 4;

		isPlayingGame = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(Boolean);

        return offset;
    }
}
