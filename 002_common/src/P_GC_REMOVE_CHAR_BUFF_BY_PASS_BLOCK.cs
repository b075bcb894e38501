/*
 * Decodes one 32-bit block ID after the base header and returns the offset 4 bytes further on.
 */
using System;
using UnityEngine;

public class P_GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK : PACKET_GAME_BASE
{
    public int blockID;

	public P_GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		blockID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		return offset;
	}
}
