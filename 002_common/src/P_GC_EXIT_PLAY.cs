/*
 * Decodes a player leaving the game: a 64-bit user ID, then a battle result record and a mission
 * info record, each parsed by its own Decoding.
 */
using System;
using UnityEngine;

public class P_GC_EXIT_PLAY : PACKET_GAME_BASE
{
    public long userId;    public BATTLE_RESULT_PLAYER_INFO playResult = new BATTLE_RESULT_PLAYER_INFO();    public USER_INGAME_MISSION_INFO playMissionInfo = new USER_INGAME_MISSION_INFO();
    
	public P_GC_EXIT_PLAY() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		userId = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		// These are the instances created along with the packet. Each Decoding returns the offset
		// where the next read begins.
		offset = playResult.Decoding(buffer , offset);
		
		offset = playMissionInfo.Decoding(buffer , offset);
		
		
		return offset;
	}
}
