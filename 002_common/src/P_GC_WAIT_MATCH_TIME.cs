/*
 * Reads a single Int32 wait time, 4 bytes, from the body after the header.
 */
using System; 

public class P_GC_WAIT_MATCH_TIME : PACKET_BASE
{
	public int waitMatchTiemSec = 0;//단위 초

	public P_GC_WAIT_MATCH_TIME() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
	
		waitMatchTiemSec = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);

		return offset;
	}
}
