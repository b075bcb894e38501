/*
 * Decodes a chat message: a team flag, a fixed 129-byte raw text field, then a 32-bit loop type.
 */
using System;
using UnityEngine;

public class P_GC_INGAME_CHAT : PACKET_GAME_BASE
{
    public bool isSameTeam;    public int loopType;    public byte[] chat = new byte[129];
    
	public P_GC_INGAME_CHAT() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		isSameTeam = System.BitConverter.ToBoolean(buffer,offset);	
        offset += sizeof(bool);
		
		// On the wire the chat bytes come before loopType, the reverse of the order in which the
		// fields are declared.
		Buffer.BlockCopy(buffer , offset , this.chat , 0 , this.chat.Length);
		offset += chat.Length;
		
		loopType = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
}
