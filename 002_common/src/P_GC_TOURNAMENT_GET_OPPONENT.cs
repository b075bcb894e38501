/*
 * Decodes a reply naming a tournament opponent: one 8-byte seq after the base header, so the
 * returned offset is 8 bytes further on.
 */
using System;

public class P_GC_TOURNAMENT_GET_OPPONENT : PACKET_BASE {
	public long		opponentSeq;

    public P_GC_TOURNAMENT_GET_OPPONENT () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        opponentSeq = BitConverter.ToInt64(buffer, offset);
		offset += 8;

        return offset;
    }
}
