/*
 * Reads or writes one 32-bit block ID after the base header. Encoding produces exactly the layout
 * that Decoding consumes.
 */
using System;
using System.IO;
using UnityEngine;

public class P_GC_REFRESH_MULTIPLE_VALUE : PACKET_GAME_BASE
{
    public int blockID;
    
	public P_GC_REFRESH_MULTIPLE_VALUE() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		blockID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
	
	public override byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = null;
		
		buffer = base.Encoding();
		stream.Write(buffer, 0, buffer.Length);
		
		
		stream.Write(BitConverter.GetBytes(this.blockID), 0, sizeof(int));
		
		
		// size becomes the header length plus 4. The header is then encoded again and written over
		// the first copy at the start of the stream.
		this.size = (int)stream.Length;
		
		//size 계산 완료 한번 더 size위치에 씀
		buffer = base.Encoding();
		
		stream.Seek(0, SeekOrigin.Begin);
		stream.Write(buffer , 0 , buffer.Length);
		
		return stream.ToArray();
	}
}
