/*
 * Fills a shared interleague_info object from a fixed 36-byte body: two Int32 values, three Int64
 * times, then one Int32.
 */
using System;

public class P_GC_INTERLEAGUE_INFO : PACKET_BASE
{
	public common.dto.interleague_info data = new common.dto.interleague_info();
		
	public P_GC_INTERLEAGUE_INFO() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		
		// Fields are read by wire position, not by name. The Int64 values start 8 bytes past the
		// header, so inserting a read before them shifts every later field.
		data.id = BitConverter.ToInt32(buffer, offset);					offset += sizeof(Int32);
		data.state = BitConverter.ToInt32(buffer, offset);				offset += sizeof(Int32);
		data.start_time = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		data.end_time = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		data.calc_time = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		data.calc_period = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);

		return offset;
	}
}
