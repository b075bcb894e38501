/*
 * Decodes a 4-byte count followed by 20 mall records. All slots are read and replaced whatever
 * maxCount says, so the buffer must contain every one.
 */
using System;

public class P_GC_USER_MALL_INFO_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_MALL_INFO[] mallInfoList = new USER_MALL_INFO[20];

	public P_GC_USER_MALL_INFO_LIST()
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
			this.mallInfoList[i] = new USER_MALL_INFO();
			offset = this.mallInfoList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
