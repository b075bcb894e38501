/*
 * Decodes one charm ID and then one block ID after the base header. Each is a 32-bit integer read
 * in BitConverter's host byte order.
 */
using System;
using UnityEngine;

public class P_GC_ATTACH_CHARM_TO_BLOCK : PACKET_GAME_BASE
{
    public int charmID;    public int blockID;

	public P_GC_ATTACH_CHARM_TO_BLOCK() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		charmID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		blockID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		return offset;
	}
}
