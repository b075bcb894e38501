/*
 * Reads an Int32 count and then 20 nested story records, always 20 whatever the count holds.
 */
using System;

public class P_GC_STORYMODE_LIST : PACKET_BASE
{
	public int maxCount = 0;
	public USER_STORYMODE_INFO[] substoryList = new USER_STORYMODE_INFO[20];

	public P_GC_STORYMODE_LIST() : base()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		
		offset = base.Decoding(buffer, offset);
		maxCount = BitConverter.ToInt32(buffer, offset);			offset += sizeof(Int32);

		for (int i = 0; i < 20; i++)
		{
			// A new record is created for every slot on each Decoding.
			substoryList[i] = new USER_STORYMODE_INFO();
			offset = substoryList[i].Decoding(buffer, offset);		
		}
		return offset;
	}
}
