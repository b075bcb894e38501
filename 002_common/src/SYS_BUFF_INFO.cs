/*
 * Reads two consecutive ints, eight bytes, from a buffer at the given offset and returns the
 * position after them; the class has no writer.
 */
using UnityEngine;
using System;


public class SYS_BUFF_INFO {
	public int buffType;
	public int buffValue;   
	//-----------------
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		buffType = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		buffValue = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		
		return startPosition;
	}


}
