/*
 * Decodes exactly five 32-bit charm IDs into refreshCharmList, a fixed 20-byte payload after the
 * base header with no count prefix.
 */
using System;
using UnityEngine;

public class P_GC_REFRESH_SELECT_CHARM : PACKET_GAME_BASE
{
    public int[] refreshCharmList = new int[5];

	public P_GC_REFRESH_SELECT_CHARM() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		for(int i = 0 ; i < 5 ; ++i)
		{
            this.refreshCharmList[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		return offset;
	}
}
