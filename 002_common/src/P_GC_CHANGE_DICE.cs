/*
 * Carries a dice change in both directions. Decoding reads enableSecond, changeDiceId and a
 * one-byte flag after the base header, and Encoding writes the same fields in the same order.
 */
using System;
using System.IO;
using UnityEngine;

public class P_GC_CHANGE_DICE : PACKET_GAME_BASE
{
    public int enableSecond;    public int changeDiceId;    public bool isChangeSecondDice;
    
	public P_GC_CHANGE_DICE() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		enableSecond = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		changeDiceId = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		isChangeSecondDice = System.BitConverter.ToBoolean(buffer,offset);	
        offset += sizeof(bool);
		
		
		return offset;
	}
	
	public override byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = null;
		
		buffer = base.Encoding();
		stream.Write(buffer, 0, buffer.Length);
		
		
		// This order must match Decoding. The payload is 4+4+1 = 9 bytes.
		stream.Write(BitConverter.GetBytes(this.enableSecond), 0 , sizeof(int));
		
		stream.Write(BitConverter.GetBytes(changeDiceId), 0, sizeof(int));
		
		stream.Write(BitConverter.GetBytes(this.isChangeSecondDice), 0 , sizeof(bool));
		
		
		// The header was first written with the old size. size now becomes the full stream length
		// (header plus 9), and the header is encoded again and written over the start of the
		// stream.
		this.size = (int)stream.Length;
		
		//size 계산 완료 한번 더 size위치에 씀
		buffer = base.Encoding();
		
		stream.Seek(0, SeekOrigin.Begin);
		stream.Write(buffer , 0 , buffer.Length);
		
		return stream.ToArray();
	}
}
