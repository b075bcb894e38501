/*
 * Decodes exactly five 32-bit charm IDs into selectCharmList. The array size fixes the payload at
 * 20 bytes after the base header.
 */
using System;
using UnityEngine;

public class P_GC_SELECT_CHARM_BLOCK : PACKET_GAME_BASE
{
    public int[] selectCharmList = new int[5];

	public P_GC_SELECT_CHARM_BLOCK() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		for(int i = 0 ; i < 5 ; ++i)
		{
            this.selectCharmList[i] = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		}
		
		return offset;
	}
}
