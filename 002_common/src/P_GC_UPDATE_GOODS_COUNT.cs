/*
 * Reads and writes one goods update: a 64-bit target player ID and three 32-bit values (goods ID,
 * slot index and active count), in the same order both ways.
 */
using System;
using System.IO;
using UnityEngine;

public class P_GC_UPDATE_GOODS_COUNT : PACKET_GAME_BASE
{
    public long targetPlayerID;    public int goodsID;    public int slotIdx;    public int activeCount;
    
	public P_GC_UPDATE_GOODS_COUNT() 
	{ 

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		
		targetPlayerID = System.BitConverter.ToInt64(buffer,offset);	
        offset += sizeof(long);
		
		goodsID = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		slotIdx = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		activeCount = System.BitConverter.ToInt32(buffer,offset);	
        offset += sizeof(int);
		
		
		return offset;
	}
	
	public override byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		
		byte[] buffer = null;
		
		buffer = base.Encoding();
		stream.Write(buffer, 0, buffer.Length);
		
		
		// The payload is 8+4+4+4 = 20 bytes. Any field reordered here must also be reordered in
		// Decoding.
		stream.Write(BitConverter.GetBytes(targetPlayerID), 0, sizeof(long));
		
		stream.Write(BitConverter.GetBytes(goodsID), 0, sizeof(int));
		
		stream.Write(BitConverter.GetBytes(slotIdx), 0, sizeof(int));
		
		stream.Write(BitConverter.GetBytes(activeCount), 0, sizeof(int));
		
		
		// size is set only after all fields are in the stream, so the header encoded next carries
		// the header length plus 20.
		this.size = (int)stream.Length;
		
		//size 计算完成一次 覆盖size位置
		buffer = base.Encoding();
		
		stream.Seek(0, SeekOrigin.Begin);
		stream.Write(buffer, 0, buffer.Length);
		
		return stream.ToArray();
	}
}
