/*
 * Has no payload. Decoding reads only the base header and returns the offset where it ends.
 */
using UnityEngine;

public class P_GC_SELECT_TELEPORT_CITY : PACKET_GAME_BASE
{

	public P_GC_SELECT_TELEPORT_CITY() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		return offset;
	}
}
