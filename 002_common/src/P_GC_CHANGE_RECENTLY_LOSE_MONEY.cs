/*
 * Decodes a single 64-bit money amount after the base header and returns the offset 8 bytes
 * further on.
 */
using System;
using UnityEngine;

public class P_GC_CHANGE_RECENTLY_LOSE_MONEY : PACKET_GAME_BASE
{
    public long loseMoney;
    
	public P_GC_CHANGE_RECENTLY_LOSE_MONEY() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		loseMoney = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		
		return offset;
	}
}
