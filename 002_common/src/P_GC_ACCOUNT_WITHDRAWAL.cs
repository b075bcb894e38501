/*
 * Decodes a server-to-client packet that carries one success flag, read from the single byte after
 * the header.
 */
using System;

public class P_GC_ACCOUNT_WITHDRAWAL : PACKET_BASE
{
	public bool success;

	public P_GC_ACCOUNT_WITHDRAWAL()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.success = BitConverter.ToBoolean(buffer, offset);
		offset++;
		return offset;
	}
}
