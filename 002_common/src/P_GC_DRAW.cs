/*
 * Decodes exactly four 64-bit player IDs after the base header. No count is sent, so the payload
 * is always 32 bytes.
 */
using System;
using UnityEngine;

public class P_GC_DRAW : PACKET_GAME_BASE
{
    public long[] drawPlayerIDList = new long[4];
    
	public P_GC_DRAW() 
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
		
		
		return offset;
	}
}
