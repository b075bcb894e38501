/*
 * Decodes a count-prefixed list of charm/block ID pairs. The count is read into a local, and each
 * pair is appended to detachDataList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_DETACH_CHARM : PACKET_GAME_BASE
{
    public List<DetachData> detachDataList = new List<DetachData>();

	public P_GC_DETACH_CHARM() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		int _listCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// Each pair is two 32-bit integers, 8 bytes, so 3 pairs advance the offset by 24.
		for(int i = 0 ; i < _listCount ; ++i)
		{
		    DetachData data = new DetachData();
		    data.charmID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.blockID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    detachDataList.Add(data);
		}
		
		return offset;
	}
	
	public class DetachData
	{
		public int charmID;    public int blockID;

		public DetachData() { 

		}
	}
}
