/*
 * Decodes a packet whose body is a single USER_WINNING_STREAK_INFO, read right after the base
 * header.
 */
using UnityEngine;

public class P_GC_USER_WINNING_STREAK_INFO : PACKET_BASE
{
    public USER_WINNING_STREAK_INFO userWinningStreakInfo = new USER_WINNING_STREAK_INFO();
    
    public P_GC_USER_WINNING_STREAK_INFO () 
	{

	}

	public override int Decoding (byte[] buffer, int startOffset)
    {
        int offset = startOffset;
        // Each Decoding returns the next unread offset, so the base runs first and its result is
        // where the body read starts.
        offset = base.Decoding(buffer, offset);

        offset = userWinningStreakInfo.Decoding(buffer, offset);
        
        return offset;
	}
}
