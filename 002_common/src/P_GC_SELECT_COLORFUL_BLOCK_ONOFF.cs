/*
 * Has no fields of its own. Decoding stops after the base header, and Encoding emits only a header
 * whose size is recomputed.
 */
using System.IO;
using UnityEngine;

public class P_GC_SELECT_COLORFUL_BLOCK_ONOFF : PACKET_GAME_BASE
{
    
	public P_GC_SELECT_COLORFUL_BLOCK_ONOFF() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		return offset;
	}
	
	public override byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = null;
		
		buffer = base.Encoding();
		stream.Write(buffer, 0, buffer.Length);
		
		
		
		
		this.size = (int)stream.Length;
		
		//size 계산 완료 한번 더 size위치에 씀
		buffer = base.Encoding();
		
		stream.Seek(0, SeekOrigin.Begin);
		stream.Write(buffer , 0 , buffer.Length);
		
		return stream.ToArray();
	}
}
