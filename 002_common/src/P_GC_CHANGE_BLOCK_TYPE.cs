/*
 * Decodes a batch of block type changes: a count, then for each entry a 32-bit block ID and a
 * 32-bit new type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_CHANGE_BLOCK_TYPE : PACKET_GAME_BASE
{
    public int changeCount;    public List<ChangeBlock> blockList = new List<ChangeBlock>();

	public P_GC_CHANGE_BLOCK_TYPE() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		changeCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// changeCount is both stored and used as the loop bound. Each entry is 8 bytes, so 4
		// changes take 32 bytes after the count.
		for(int i = 0 ; i < changeCount ; ++i)
		{
		    ChangeBlock data = new ChangeBlock();
		    data.blockID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.blockType = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    blockList.Add(data);
		}
		
		return offset;
	}
	
	public class ChangeBlock
	{
		public int blockID;    public int blockType;

		public ChangeBlock() { 

		}
	}
}
