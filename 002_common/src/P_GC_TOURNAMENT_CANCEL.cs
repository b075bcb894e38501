/*
 * Decodes a tournament cancel reply holding a single 4-byte tournament ID, so the returned offset
 * is four bytes past the header.
 */
using System;

public class P_GC_TOURNAMENT_CANCEL : PACKET_BASE {
	public int	tournamentID;

    public P_GC_TOURNAMENT_CANCEL () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        tournamentID = BitConverter.ToInt32(buffer, offset);
		offset += 4;

        return offset;
    }
}
