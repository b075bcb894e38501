/*
 * Decodes dropped items: a count, then for each item a block ID, a probability ID and an item ID,
 * each a 32-bit integer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class P_GC_DROP_ITEM : PACKET_GAME_BASE
{
    public int itemCount;    public List<DropItem> itemList = new List<DropItem>();

	public P_GC_DROP_ITEM() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		itemCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		// itemCount bounds the loop directly. Each item is 12 bytes, so 2 items advance the offset
		// by 24, and a non-positive count reads nothing.
		for(int i = 0 ; i < itemCount ; ++i)
		{
		    DropItem data = new DropItem();
		    data.blockID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.probID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    data.itemID = System.BitConverter.ToInt32(buffer,offset);	
            offset += sizeof(int);
		    itemList.Add(data);
		}
		
		return offset;
	}
	
	public class DropItem
	{
		public int blockID;    public int probID;    public int itemID;

		public DropItem() { 

		}
	}
}
