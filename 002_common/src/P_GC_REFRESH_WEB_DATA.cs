using System;

public class P_GC_REFRESH_WEB_DATA : PACKET_BASE
{
	public int webRefreshType;

	public P_GC_REFRESH_WEB_DATA()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// A single 4-byte int follows the header.
		this.webRefreshType = BitConverter.ToInt32(buffer, num);
		num += 4;
		return num;
	}
}
