/*
 * Encodes and decodes a body of eight Int32 group values, 32 bytes after the header. Encoding
 * writes the header twice so that the header carries the final length.
 */
using System;

public class P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO : PACKET_BASE
{
	public int[] rankLadderGroup = new int[8];
	public bool[] rankLadderisPlayingGame = new bool[7];
		
	public P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO() : base()
	{
	}

	public override byte[] Encoding()
	{
		System.IO.MemoryStream s = new System.IO.MemoryStream();
		
		// This first header only reserves space, since size is set only after the body is written.
		byte[] b = base.Encoding();
        s.Write(b, 0, b.Length);
	
		for (int i = 0; i < 8; i++)
		{
            s.Write(BitConverter.GetBytes(rankLadderGroup[i]), 0, sizeof(Int32));
		}
	
		//반드시 추가해줘야 함
		size = (int)s.Length;
		// The header is re-encoded with the new size and written over the start. This works only
		// while base.Encoding returns the same byte count both times. With an H-byte header, size
		// becomes H + 32.
		b = base.Encoding();
        s.Seek(0, System.IO.SeekOrigin.Begin);
        s.Write(b, 0, b.Length);
	
		return s.ToArray();
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		for (int i = 0; i < 8; i++)
		{
			rankLadderGroup[i] = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		}
		
		return offset;
	}
}
