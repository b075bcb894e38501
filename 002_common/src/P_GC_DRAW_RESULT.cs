/*
 * Decodes four 64-bit player IDs followed by four 32-bit card numbers, a fixed 48-byte payload
 * after the base header.
 */
using System;
using UnityEngine;

public class P_GC_DRAW_RESULT : PACKET_GAME_BASE
{
    public long[] drawPlayerIDList = new long[4];    public int[] drawCardNumList = new int[4];
    
	public P_GC_DRAW_RESULT() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		for(int i = 0 ; i < 4 ; ++i)
		{
            this.drawPlayerIDList[i] = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		}
		
		// The card numbers are a separate run after all four IDs, not interleaved with them.
		for(int i = 0 ; i < 4 ; ++i)
		{
            this.drawCardNumList[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		
		return offset;
	}
}
