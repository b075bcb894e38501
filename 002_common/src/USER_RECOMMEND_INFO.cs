/*
 * Reads two longs, 16 bytes, at the given offset and returns the offset just past them.
 */
using UnityEngine;
using System;


public class USER_RECOMMEND_INFO {
	public long account_Seq;
	public long exp;
	
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		account_Seq = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		exp = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		
		return startPosition;
	}

}
