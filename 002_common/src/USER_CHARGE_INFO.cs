/*
 * Holds a set of 64-bit limit times and 32-bit use counts and converts them to and from one flat
 * byte record. Encoding and Decoding walk the same field sequence, which also matches the
 * declaration order. A record written by one can therefore be read by the other on a machine with
 * the same byte order.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_CHARGE_INFO {
	public long limitchargetime_free;

	public long limitchargetime_shield;
	public long limitchargetime_daily;
	public int usecount_shield;

	public long limitchargetime_gift;
	public int usecount_gift;
	
	public long limitchargetime_beginner;
	public int usecount_beginner;
	
	public long limitchargetime_sns_skill;
	
	public long limitchargetime_sns_result;

	public long limitchargetime_sns_rank;
	
	public long limitchargetime_emergency;
	public int usecount_emergency;
	
	public long limitchargetime_recovery;
	public int usecount_recovery;
	
	public long limitchargetime_sns_character;

	public long limitchargetime_sns_goods;
	//--------------------
	public USER_CHARGE_INFO ()
	{
	}
	
	/// <summary>
	/// The output is 116 bytes: twelve 8-byte times and five 4-byte counts, written back to back
	/// with no padding. Each int placed between two longs leaves the later longs at offsets that
	/// are not multiples of eight.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(limitchargetime_free), 0, sizeof(long));
		
		memoryStream.Write(BitConverter.GetBytes(limitchargetime_shield), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(limitchargetime_daily), 0, sizeof(long));
		// usecount_shield sits at bytes 24 to 27, after the three leading longs, so the gift time
		// starts at byte 28.
		memoryStream.Write(BitConverter.GetBytes(usecount_shield), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_gift), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(usecount_gift), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_beginner), 0, sizeof(long));

		memoryStream.Write(BitConverter.GetBytes(usecount_beginner), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_sns_skill), 0, sizeof(long));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_sns_result), 0, sizeof(long));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_sns_rank), 0, sizeof(long));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_emergency), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(usecount_emergency), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_recovery), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(usecount_recovery), 0, sizeof(int));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_sns_character), 0, sizeof(long));

		memoryStream.Write(BitConverter.GetBytes(limitchargetime_sns_goods), 0, sizeof(long));
		
		
		return memoryStream.ToArray();
	}
	
	/// <summary>
	/// Reads the 116-byte layout from startOffset and returns startOffset plus 116. If fewer bytes
	/// remain after the offset, BitConverter throws partway through, and the fields read before
	/// that point are already overwritten.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		limitchargetime_free = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_shield = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_daily = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		// Adding or moving a field needs the same change here and in Encoding at the same
		// position, because nothing in the record names or tags the fields.
		usecount_shield = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limitchargetime_gift = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		usecount_gift = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limitchargetime_beginner = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		usecount_beginner = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limitchargetime_sns_skill = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_sns_result = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_sns_rank = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_emergency = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		usecount_emergency = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limitchargetime_recovery = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		usecount_recovery = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		limitchargetime_sns_character = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		limitchargetime_sns_goods = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		
		return startPosition;
	}
}
