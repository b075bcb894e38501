/*
 * Decodes a fixed table of 16 ranking entries. Each entry is 32 bytes: seven Int32 values and one
 * Single. That makes the body 512 bytes past the header.
 */
using System;

public class P_GC_INTERLEAGUE_NEW_NATION_RANKING : PACKET_BASE
{
	public common.dto.interleague_nation_ranking[] data = new common.dto.interleague_nation_ranking[16];

	public P_GC_INTERLEAGUE_NEW_NATION_RANKING() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		for (int i = 0; i < 16; ++i)
		{
			// A new entry object is created on every pass, so earlier array contents are replaced,
			// not updated.
			data[i] = new common.dto.interleague_nation_ranking();
			data[i].rank = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
			data[i].league_id = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
			data[i].nation = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
			data[i].game_count = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
			data[i].total_win = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
			data[i].total_lose = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
			// win_rate is a 4-byte float read in the same byte order as the integers. Entry i
			// starts 32*i bytes past the header; for example, entry 3 starts at +96.
			data[i].win_rate = BitConverter.ToSingle(buffer, offset);				offset += sizeof(Single);
			data[i].fluctuation = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		}

		return offset;
	}
}
