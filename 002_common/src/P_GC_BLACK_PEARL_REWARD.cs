/*
 * Decodes a reply of the base header followed by one 8-byte value, and returns the offset just
 * past it.
 */
using UnityEngine;

public class P_GC_BLACK_PEARL_REWARD : PACKET_BASE 
{
    public long blackpearl_value;

	public P_GC_BLACK_PEARL_REWARD() {}

	public override int Decoding (byte[] buffer, int startOffset) {
		int offset = startOffset;

		offset = base.Decoding (buffer, offset);	
	
		blackpearl_value = System.BitConverter.ToInt64( buffer , offset );
		offset += 8;

        return offset;
	}
}
