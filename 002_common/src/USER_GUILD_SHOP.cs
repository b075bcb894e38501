/*
 * Serializes one long and three ints into a 20-byte record and reads that layout back from a
 * buffer, returning the offset just past it.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_GUILD_SHOP {

	public long seq;
	public int level;
	public int productID;
	public int count;

	//--------------------	
	public USER_GUILD_SHOP ()
	{

		// These assignments set the same zero values a new instance would hold anyway.
		seq = 0;
		level = 0;
		productID= 0;
		count =0;

	}
	
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(seq), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(level), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(productID), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(count), 0, sizeof(int));
		
		return memoryStream.ToArray();
	}
	
	/// <summary>
	/// For startOffset 0, seq fills bytes 0 to 7, level 8 to 11, productID 12 to 15 and count 16 to
	/// 19, and 20 is returned.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		seq = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		level = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		productID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		count = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		
		return startPosition;
	}
}
