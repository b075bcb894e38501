/*
 * Decodes a list of charm attachments after the base header: a count, then for each entry a block
 * ID, a 64-bit owner ID and a charm ID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_ATTACHED_CHARM_BLOCK_LIST : PACKET_GAME_BASE
{
    public int attachCount;    public List<AttachData> attachBlockList = new List<AttachData>();

	public P_GC_ATTACHED_CHARM_BLOCK_LIST() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		attachCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// attachCount drives the loop directly, so a zero or negative count reads nothing. Each
		// entry is 4+8+4 = 16 bytes, so 2 entries advance the offset by 32.
		for(int i = 0 ; i < attachCount ; ++i)
		{
		    AttachData data = new AttachData();
		    data.blockID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.charmOwnerID = System.BitConverter.ToInt64(buffer,offset);	
            offset += sizeof(long);
		    data.charmID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    attachBlockList.Add(data);
		}
		
		return offset;
	}
	
	public class AttachData
	{
		public int blockID;    public long charmOwnerID;    public int charmID;

		public AttachData() { 

		}
	}
}
