/*
 * Decodes one 8-byte double after the base header and returns the offset just past it.
 */
using System;
using UnityEngine;

public class P_GC_DELAY_TIME : PACKET_GAME_BASE
{
    public double time;
    
	public P_GC_DELAY_TIME() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		time = System.BitConverter.ToDouble(buffer,offset);	
        offset += sizeof(double);
		
		
		return offset;
	}
}
