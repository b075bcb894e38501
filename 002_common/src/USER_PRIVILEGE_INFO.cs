/*
 * Converts counters, times, flags and three fixed int arrays to and from a 324-byte record.
 * Encoding and Decoding share one field sequence. Both hardcode the array lengths 31, 30 and 3, so
 * each array must hold at least that many entries, and any extra entries are neither written nor
 * read. Decoding returns the position after the record, so reads can be chained.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_PRIVILEGE_INFO {
	public int dropreward_repeat_value;
	public int dropreward_accrue_value;

	public long daypass_limitTime;
	public long daypass_receivetime;
	public int  daypass_iteminfoID;
	public long vip_exp;
	public bool firstBuyIAP;
	public bool secondBuyIAP;
	public bool freeInstanceItemIAP;
	public long startPackageLimitTime;
	/// <summary>
	/// Each element is written as a 4-byte int, so this array adds 124 bytes to the record.
	/// </summary>
	public int[] tutorial = new int[31];
	public bool app_review;
	public int[] chatevent = new int[30];
	public long blackpearl_value;
	public long vip_privilege_limittime;
	public int[] vip_privilege = new int[3];
	public int  purchase_mission;
	//--------------------
	public USER_PRIVILEGE_INFO ()
	{
	}
	
	/// <summary>
	/// Layout with startOffset 0: a 47-byte scalar header (two ints, two longs, an int, a long,
	/// three one-byte flags, a long), then tutorial at 47 to 170, a one-byte flag at 171 and
	/// chatevent at 172 to 291. Two longs follow, then vip_privilege at 308 to 319 and
	/// purchase_mission at 320 to 323.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(dropreward_repeat_value), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(dropreward_accrue_value), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(daypass_limitTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(daypass_receivetime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(daypass_iteminfoID), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(vip_exp), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(firstBuyIAP), 0, sizeof(bool));
		memoryStream.Write(BitConverter.GetBytes(secondBuyIAP), 0, sizeof(bool));
		memoryStream.Write(BitConverter.GetBytes(freeInstanceItemIAP), 0, sizeof(bool));
		memoryStream.Write(BitConverter.GetBytes(startPackageLimitTime), 0, sizeof(long));
		for(int i =0;i<31;i++)
			memoryStream.Write(BitConverter.GetBytes(tutorial[i]), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(app_review), 0, sizeof(bool));
		for(int i =0;i<30;i++)
			memoryStream.Write(BitConverter.GetBytes(chatevent[i]), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(blackpearl_value), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(vip_privilege_limittime), 0, sizeof(long));
		for(int i =0;i<3;i++)
		memoryStream.Write(BitConverter.GetBytes(vip_privilege[i]), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(purchase_mission), 0, sizeof(int));
		
		return memoryStream.ToArray();
	}
	
	/// <summary>
	/// Reads the same sequence from startOffset and returns startOffset plus 324. A buffer that
	/// ends early makes BitConverter throw after earlier fields have already been overwritten.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		dropreward_repeat_value = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		dropreward_accrue_value = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		daypass_limitTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		daypass_receivetime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		daypass_iteminfoID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		vip_exp = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		firstBuyIAP = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		secondBuyIAP = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		freeInstanceItemIAP = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		startPackageLimitTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		// The arrays are filled in place rather than replaced, so references already held to them
		// see the decoded values.
		for(int i =0;i<31;i++) {
			tutorial[i] = BitConverter.ToInt32(buffer, startPosition);
			startPosition += sizeof(int);
		}
		// This flag, like the three earlier ones, reads as true for any nonzero byte.
		app_review = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		
		for(int i =0;i<30;i++) {
			chatevent[i] = BitConverter.ToInt32(buffer, startPosition);
			startPosition += sizeof(int);
		}
		
		blackpearl_value = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		vip_privilege_limittime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		
		for(int i =0;i<3;i++) {
			vip_privilege[i] = BitConverter.ToInt32(buffer, startPosition);
			startPosition += sizeof(int);
		}
		
		purchase_mission = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		
		return startPosition;
	}
}
