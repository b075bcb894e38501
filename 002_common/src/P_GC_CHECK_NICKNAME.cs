/*
 * Decodes one flag after the header, and BitConverter.ToBoolean treats any nonzero byte as true.
 */
using System;

public class P_GC_CHECK_NICKNAME : PACKET_BASE
{
	public bool overlap;

	public P_GC_CHECK_NICKNAME()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.overlap = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}
