/*
 * Decodes a tournament apply result: one byte after the header, read as true when nonzero, then
 * the offset advances by one.
 */
using System;

public class P_GC_TOURNAMENT_APPLY : PACKET_BASE {
	public bool		result;

    public P_GC_TOURNAMENT_APPLY () { }
    
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        
        offset = base.Decoding(buffer, offset);
        
        result = BitConverter.ToBoolean(buffer, offset);
		offset += sizeof(Boolean);

        return offset;
    }
}
