/*
 * Decodes two one-byte booleans after the base header: the on flag first, then byApplicationPause.
 */
using System;
using UnityEngine;

public class P_GC_AUTO_PLAY : PACKET_GAME_BASE
{
    public bool on;    public bool byApplicationPause;
    
	public P_GC_AUTO_PLAY() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		// BitConverter.ToBoolean treats any nonzero byte as true.
		on = System.BitConverter.ToBoolean(buffer,offset);	
        offset += sizeof(bool);
		
		byApplicationPause = System.BitConverter.ToBoolean(buffer,offset);	
        offset += sizeof(bool);
		
		
		return offset;
	}
}
