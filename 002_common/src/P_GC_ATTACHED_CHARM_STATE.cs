/*
 * Decodes a count-prefixed list of 32-bit charm IDs into activationCharmList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_ATTACHED_CHARM_STATE : PACKET_GAME_BASE
{
    public List<int> activationCharmList = new List<int>(); 

	public P_GC_ATTACHED_CHARM_STATE() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		// The count is kept only as a local. Entries are appended at 4 bytes each, so a count of 5
		// advances the offset by 20.
		int _listCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		for(int i = 0 ; i < _listCount ; ++i)
		{
		    int data = new int();
		    data = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    this.activationCharmList.Add(data);
		}
		
		return offset;
	}
}
