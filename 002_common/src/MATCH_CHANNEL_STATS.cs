/*
 * Packs three ints into a 12-byte record and reads them back in the same order, returning the
 * offset after the last int so callers can continue reading.
 */
using UnityEngine;
using System;
using System.IO;

public class MATCH_CHANNEL_STATS {
	public int playType;
	public int mapID;
	public int count;
	//--------------------
	public MATCH_CHANNEL_STATS ()
	{
	}
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(playType), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(mapID), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(count), 0, sizeof(int));
		return memoryStream.ToArray();
	}
	
	/// <summary>
	/// For startOffset 0, the fields sit at bytes 0, 4 and 8, and the return value is 12.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		playType = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		mapID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		count = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		
		return startPosition;
	}
}
