/*
 * Decodes a 4-byte count and then 20 point mail records. Each slot is read regardless of maxCount,
 * so the buffer must contain all 20.
 */
using System;

public class P_GC_USER_SPOINT_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_MAIL_SPOINT_INFO[] mailList = new USER_MAIL_SPOINT_INFO[20];

	public P_GC_USER_SPOINT_LIST()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);
		this.maxCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		for (int i = 0; i < 20; i++)
		{
			this.mailList[i] = new USER_MAIL_SPOINT_INFO();
			offset = this.mailList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
