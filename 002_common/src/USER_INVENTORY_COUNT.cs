/*
 * Packs three capacity ints into a 12-byte record and reads them back in the same order, with
 * Decoding returning the offset after the third.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_INVENTORY_COUNT {
	public int max_character;
	public int max_skillcard;
	public int max_goods;
	//--------------------
	public USER_INVENTORY_COUNT ()
	{
		
	}
	
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(max_character), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(max_skillcard), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(max_goods), 0, sizeof(int));
		return memoryStream.ToArray();
	}
	/// <summary>
	/// Reading at startOffset 8 takes bytes 8 to 19 and returns 20. A buffer with fewer bytes than
	/// that makes BitConverter throw.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		max_character = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		max_skillcard = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		max_goods = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		
		return startPosition;
	}
}
