using UnityEngine;
using System;
using System.IO;

/// <summary>
/// The player's winning-streak run (GC_USER_WINNING_STREAK_INFO), 25 bytes: four ints, one long
/// and one bool byte. state holds a Define.USER_WINNING_STREAK_STATE value.
/// </summary>
public class USER_WINNING_STREAK_INFO {

	public int state;
	public int winning_streak_count;
	public int retry_count;
	public long retry_free_limit_time;
	public bool isNew;

	//--------------------
	public USER_WINNING_STREAK_INFO ()
	{
		state = 0;
		winning_streak_count = 0;
		retry_count = 0;
		retry_free_limit_time = 0;
		isNew = false;
	}

	/// <summary>
	/// Returns startOffset plus 25.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int startPosition = startOffset;
		state = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		winning_streak_count = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		retry_count = BitConverter.ToInt32(buffer, startPosition);
		startPosition += sizeof(int);
		retry_free_limit_time = BitConverter.ToInt64(buffer, startPosition);
		startPosition += sizeof(long);
		isNew = BitConverter.ToBoolean(buffer, startPosition);
		startPosition += sizeof(bool);

		return startPosition;
	}
}
