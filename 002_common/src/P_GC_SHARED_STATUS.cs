/*
 * Decodes a fixed 65-byte raw status field and then a 32-bit loop type. The bytes come first on
 * the wire, despite the order in which the fields are declared.
 */
using System;
using UnityEngine;

public class P_GC_SHARED_STATUS : PACKET_GAME_BASE
{
    public int loopType;    public byte[] status = new byte[65];
    
	public P_GC_SHARED_STATUS() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		Buffer.BlockCopy(buffer , offset , this.status , 0 , this.status.Length);
		offset += status.Length;
		
		loopType = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
}
