/*
 * Decodes one 4-byte refresh type after the header and returns the offset 4 bytes past it.
 */
using System;

public class P_GC_REFRESH_WEB_DATA : PACKET_BASE
{
	public int webRefreshType;

	public P_GC_REFRESH_WEB_DATA()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.webRefreshType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		return offset;
	}
}
