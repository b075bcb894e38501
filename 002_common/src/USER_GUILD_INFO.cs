/*
 * Converts guild-related values to and from a 45-byte record. Its order differs from the field
 * declarations: the five reward flags are written right after the two leading longs, ahead of
 * guildPlayCount.
 */
using UnityEngine;
using System;
using System.IO;

public class USER_GUILD_INFO {
	public long op_rankname;
	public long guild_point;
	public int guildPlayCount;
	public long chargePlayTime;
	public long guildgameAbsenceTime;
	public int guildSkinID;
	public bool[] op_reward = new bool[5];	
	
	public byte[] Encoding()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(BitConverter.GetBytes(op_rankname), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(guild_point), 0, sizeof(long));
		// The loop count is fixed at 5 rather than op_reward.Length, so the array must keep at
		// least five entries. Each flag takes one byte.
		for(int i =0;i<5;i++) 
			memoryStream.Write(BitConverter.GetBytes(op_reward[i]), 0, sizeof(bool));
		memoryStream.Write(BitConverter.GetBytes(guildPlayCount), 0, sizeof(int));
		memoryStream.Write(BitConverter.GetBytes(chargePlayTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(guildgameAbsenceTime), 0, sizeof(long));
		memoryStream.Write(BitConverter.GetBytes(guildSkinID), 0, sizeof(int));
		
		return memoryStream.ToArray();
	}
	
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		op_rankname = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		guild_point = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		// A flag reads as true for any nonzero byte. The flags occupy bytes 16 to 20 after
		// startOffset, which puts guildPlayCount at 21.
		for(int i =0;i<5;i++) {
			op_reward[i] = BitConverter.ToBoolean(buffer, startPosition);
			startPosition += sizeof(bool);
		}
		guildPlayCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		chargePlayTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		guildgameAbsenceTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		guildSkinID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		return startPosition;
	}
}
