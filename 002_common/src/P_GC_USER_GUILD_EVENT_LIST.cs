/*
 * Decodes a 4-byte count and exactly 20 guild event records. Every slot is read and replaced
 * regardless of maxCount, so the buffer must hold all 20.
 */
using System;

public class P_GC_USER_GUILD_EVENT_LIST : PACKET_BASE
{
	public int maxCount;
	public USER_GUILD_EVENT_INFO[] itemlList = new USER_GUILD_EVENT_INFO[20];

	public P_GC_USER_GUILD_EVENT_LIST()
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
			this.itemlList[i] = new USER_GUILD_EVENT_INFO();
			offset = this.itemlList[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
