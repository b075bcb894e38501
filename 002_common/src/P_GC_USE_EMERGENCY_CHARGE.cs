using System;

public class P_GC_USE_EMERGENCY_CHARGE : PACKET_BASE
{
	public long joy;

	public P_GC_USE_EMERGENCY_CHARGE()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// An 8-byte value follows the header, so the offset advances by 8, not 4.
		this.joy = BitConverter.ToInt64(buffer, num);
		num += 8;
		return num;
	}
}
