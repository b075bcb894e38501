/*
 * Decodes one 32-bit emotion type after the base header and returns the offset 4 bytes past it.
 */
using System;
using UnityEngine;

public class P_GC_EMOTICON : PACKET_GAME_BASE
{
    public int emotionType;
    
	public P_GC_EMOTICON() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		emotionType = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
}
