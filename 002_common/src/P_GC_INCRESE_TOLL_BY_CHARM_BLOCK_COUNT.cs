/*
 * Decodes four 64-bit player IDs followed by four 32-bit apply counts, a fixed 48-byte payload
 * with no count prefix.
 */
using System;
using UnityEngine;

public class P_GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT : PACKET_GAME_BASE
{
    public long[] applyPlayerID = new long[4];    public int[] applyCount = new int[4];
    
	public P_GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		for(int i = 0 ; i < 4 ; ++i)
		{
            this.applyPlayerID[i] = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		}
		
		// The counts are a separate run after all four IDs, so the two arrays must be read in this
		// order.
		for(int i = 0 ; i < 4 ; ++i)
		{
            this.applyCount[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		
		return offset;
	}
}
