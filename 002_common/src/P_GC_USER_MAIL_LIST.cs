using System;

public class P_GC_USER_MAIL_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_MAIL_INFO[] mailList = new USER_MAIL_INFO[20];

	public P_GC_USER_MAIL_LIST()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = startOffset;
		num = base.Decoding(buffer, num);
		// Twenty records always follow this count, whatever its value, so the record size fixes
		// the packet length.
		this.maxCount = BitConverter.ToInt32(buffer, num);
		num += 4;
		for (int i = 0; i < 20; i++)
		{
			this.mailList[i] = new USER_MAIL_INFO();
			num = this.mailList[i].Decoding(buffer, num);
		}
		return num;
	}
}
