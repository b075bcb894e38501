/*
 * Decodes a 32-bit block ID and an 8-byte double buff value after the base header, 12 bytes of
 * payload in total.
 */
using System;
using UnityEngine;

public class P_GC_SET_BOOST_BUFF : PACKET_GAME_BASE
{
    public int blockID;    public double buffValue;

	public P_GC_SET_BOOST_BUFF() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		blockID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		buffValue = System.BitConverter.ToDouble(buffer,offset);	
        offset += sizeof(double);
		
		return offset;
	}
}
