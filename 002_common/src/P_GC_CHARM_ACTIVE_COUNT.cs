/*
 * Decodes per-player charm activation data: a count, then for each entry a 64-bit player ID, an
 * active state and an active count.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_CHARM_ACTIVE_COUNT : PACKET_GAME_BASE
{
    public List<CountData> countDataList = new List<CountData>();

	public P_GC_CHARM_ACTIVE_COUNT() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		// Each entry is 8+4+4 = 16 bytes, so a count of 4 ends the list 64 bytes after the count
		// field. A count of zero leaves the list empty.
		int _listCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		for(int i = 0 ; i < _listCount ; ++i)
		{
		    CountData data = new CountData();
		    data.playerID = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		    data.activeState = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.activeCount = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    countDataList.Add(data);
		}
		
		return offset;
	}
	
	public class CountData
	{
		public long playerID;    public int activeState;    public int activeCount;

		public CountData() { 

		}
	}
}
