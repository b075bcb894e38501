/*
 * Decodes end-of-game results: a success flag, a fixed 61-byte guild name field, then four result
 * records followed by four mission records.
 */
using System;
using UnityEngine;

public class P_GC_GAME_END : PACKET_GAME_BASE
{
    public bool roomInitPlaySuccess;    public byte[] loseGuildName = new byte[61];    public BATTLE_RESULT_PLAYER_INFO[] playResultInfoList = new BATTLE_RESULT_PLAYER_INFO[4];     public USER_INGAME_MISSION_INFO[] playMissionInfoList = new USER_INGAME_MISSION_INFO[4]; 
    
	public P_GC_GAME_END() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		roomInitPlaySuccess = System.BitConverter.ToBoolean(buffer,offset);	
        offset += sizeof(bool);
		
		// The name is copied as raw bytes with no text decoding. The offset always moves the full
		// 61 bytes, however long the name is.
		Buffer.BlockCopy(buffer , offset , this.loseGuildName , 0 , this.loseGuildName.Length);
		offset += loseGuildName.Length;
		
		// Every slot gets a new record, and all four results are read before any mission info.
		for(int i = 0 ; i < 4 ; ++i)
		{ 
		    playResultInfoList[i] = new BATTLE_RESULT_PLAYER_INFO();
            offset = playResultInfoList[i].Decoding(buffer , offset);
        }
		
		for(int i = 0 ; i < 4 ; ++i)
		{ 
		    playMissionInfoList[i] = new USER_INGAME_MISSION_INFO();
            offset = playMissionInfoList[i].Decoding(buffer , offset);
        }
		
		return offset;
	}
}
