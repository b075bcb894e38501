/*
 * Decodes one 8-byte integer into joy after the header and returns the offset 8 bytes past it.
 */
using System;

public class P_GC_USE_EMERGENCY_CHARGE : PACKET_BASE
{
	public long joy;

	public P_GC_USE_EMERGENCY_CHARGE()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.joy = BitConverter.ToInt64(buffer, offset);
		offset += 8;
		return offset;
	}
}
