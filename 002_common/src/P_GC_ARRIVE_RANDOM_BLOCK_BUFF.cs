/*
 * Decodes two 32-bit integers after the base header, a random block ID and its current buff value,
 * and returns the offset 8 bytes further on.
 */
using System;
using UnityEngine;

public class P_GC_ARRIVE_RANDOM_BLOCK_BUFF : PACKET_GAME_BASE
{
    public int randomBlockId;    public int currentBuffValue;

	public P_GC_ARRIVE_RANDOM_BLOCK_BUFF() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		randomBlockId = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		currentBuffValue = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		return offset;
	}
}
