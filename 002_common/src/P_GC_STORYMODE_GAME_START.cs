/*
 * Decodes a story-mode game start. The body holds a result code, four records of each of four
 * per-player types, the money and multiplier values, and one Int32 per player slot. Each of those
 * last values is stored against that slot's account sequence.
 */
using System.Collections.Generic;
using System;

public class P_GC_STORYMODE_GAME_START : PACKET_BASE
{
	public enum Result
	{
		RC_SUCCESS			= 0x00,
		RC_ERROR			= 0x01,
	}
	
	/// <summary>
	/// Kept as a raw Int32 because Decoding never converts it to the Result enum. Compare it with
	/// (int)Result.RC_SUCCESS.
	/// </summary>
	public int result;
	
	public long startMoney = 0;
	public long gameMoney = 0;
	public int multiplyValue = 0;

	public USER_INFO[] userInfo = new USER_INFO[4];
	public USER_EQUIP_INFO[] equipInfo = new USER_EQUIP_INFO[4];
	public USER_PLAY_INFO[] playInfo = new USER_PLAY_INFO[4];
	public USER_GAME_RECORD[] gameRecordInfo = new USER_GAME_RECORD[4];

	public Dictionary<long, int> mapStoryModeAiUserSeq = new Dictionary<long, int>();

	public P_GC_STORYMODE_GAME_START() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		result = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);

		// Records are grouped by type on the wire: all four user records first, then all four
		// equip records, and so on.
		for (int i = 0; i < 4; ++i)
		{
			userInfo[i] = new USER_INFO();
			offset = userInfo[i].Decoding(buffer, offset);
		}

		for (int i = 0; i < 4; ++i)	
		{
			equipInfo[i] = new USER_EQUIP_INFO();
			offset = equipInfo[i].Decoding(buffer, offset);		
		}
	

		for (int i = 0; i < 4; ++i)
		{
			playInfo[i] = new USER_PLAY_INFO();
			offset = playInfo[i].Decoding(buffer, offset);		
		}

		for (int i = 0; i < 4; ++i)	
		{
			gameRecordInfo[i] = new USER_GAME_RECORD();

			offset = gameRecordInfo[i].Decoding(buffer, offset);		
		}

		startMoney = BitConverter.ToInt64(buffer, offset);		offset += sizeof(Int64);
		gameMoney = BitConverter.ToInt64(buffer, offset);		offset += sizeof(Int64);
		multiplyValue = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		for (int i = 0; i < 4; ++i)
		{
			// A slot whose accountSeq is 0 is skipped, but its 4 bytes are still consumed so later
			// slots stay in place. Add throws if two slots share a nonzero accountSeq or the key
			// is already in the dictionary.
			if ( userInfo[i].accountSeq != 0 )
			{
				mapStoryModeAiUserSeq.Add(userInfo[i].accountSeq, BitConverter.ToInt32(buffer, offset));
			}
			offset += 4;
		}

		return offset;
	}
}
