/*
 * Decodes one 32-bit selected card index after the base header and returns the offset 4 bytes
 * further on.
 */
using System;
using UnityEngine;

public class P_GC_DRAW_SELECT_CARD : PACKET_GAME_BASE
{
    public int selectCardIdx;
    
	public P_GC_DRAW_SELECT_CARD() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		selectCardIdx = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
}
