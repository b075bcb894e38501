/*
 * Fills a user profile from a flat byte record read at a given offset; the class has no writer.
 * Fixed-size text buffers of 61 and 513 bytes sit among the numeric fields with no padding, so the
 * numbers after the first buffer start off 4- and 8-byte boundaries. Decoding returns the position
 * after the last field it read, so a caller can keep reading from the same buffer.
 */
using UnityEngine;
using System;

public class USER_INFO {
	public int gameDBNo; //int
	public long accountSeq;
	public byte[] nickName = new byte[61];
	public byte[] snsPicURL = new byte[513];
	public int serverID;
	public int IAPType;
	public long logintime;
	public long logouttime;
	public bool boast_reject_flag;
	public bool spoint_reject_flag;
	public bool picture_reject_flag;
	public int sex;
	public long exp;
	public int mcc;
	public int rankhonorIndex;
	public long guildSeq;
	public byte[] guildName = new byte[61];
	public int guildCoopGrade;
	public int detail_info_type;
	public bool friend_search_flag;
	
	public int tournament1stCount;
	public int tournament2ndCount;
	public int tournament4thCount;
	public int tournament8thCount;
	
	public long guildJoinTime;
	
	public int storymodeClearIndex;
	//--------------------
	public USER_INFO ()
	{
		// The -1 sentinels, the detail type of 1 and the true search flag hold only until Decoding
		// runs, because Decoding overwrites each of these fields from the buffer.
		gameDBNo = -1;
		accountSeq = -1;
		rankhonorIndex = -1;
		guildSeq = -1;
		detail_info_type = 1;
		friend_search_flag = true;
	}
	/// <summary>
	/// Reads 735 bytes and returns startOffset plus 735. For example, nickName is copied from
	/// startOffset+12 to +72 and snsPicURL from +73 to +585, and the three reject flags take one
	/// byte each at +610 to +612.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		gameDBNo = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int); 
		accountSeq = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long); 
		// The name bytes are copied raw at the full 61-byte length; nothing here trims them or
		// decodes them as text.
		Buffer.BlockCopy(buffer, startPosition, nickName, 0, nickName.Length);
		startPosition += nickName.Length;
		Buffer.BlockCopy(buffer, startPosition, snsPicURL, 0, snsPicURL.Length);
		startPosition += snsPicURL.Length;
		serverID = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		IAPType= BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		logintime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		logouttime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		boast_reject_flag = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		spoint_reject_flag = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		picture_reject_flag = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		sex = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		exp = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		mcc = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		rankhonorIndex = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		guildSeq = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		Buffer.BlockCopy(buffer, startPosition, guildName, 0, guildName.Length);
		startPosition += guildName.Length;
		guildCoopGrade = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		detail_info_type = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);		
		// This one-byte flag at +710 reads as true for any nonzero byte. The four tournament
		// counts follow immediately, starting at +711.
		friend_search_flag = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);
		
		tournament1stCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		tournament2ndCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		tournament4thCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		tournament8thCount = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		
		guildJoinTime = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);

		return startPosition;
	}

}
