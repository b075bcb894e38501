/*
 * Reads a server-to-client message listing charm activations. After the base header come an active
 * count, an entry count, and that many charm/block ID pairs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_ACTIVE_CHARM : PACKET_GAME_BASE
{
    public int charmActiveCount;    public List<ActiveData> activeCharmList = new List<ActiveData>();

	public P_GC_ACTIVE_CHARM() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		charmActiveCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// The loop runs on this second count, not on charmActiveCount. Each entry takes 8 bytes,
		// so 3 entries consume 24 bytes after the two counts.
		int _activeCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		for(int i = 0 ; i < _activeCount ; ++i)
		{
		    ActiveData data = new ActiveData();
		    data.charmID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.blockID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    activeCharmList.Add(data);
		}
		
		return offset;
	}
	
	public class ActiveData
	{
		public int charmID;    public int blockID;

		public ActiveData() { 

		}
	}
}
