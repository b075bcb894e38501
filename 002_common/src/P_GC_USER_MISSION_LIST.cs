/*
 * Decodes 20 mission records right after the header, then the next mission type and sequence that
 * follow them. Here the records come first, unlike the list packets that put a count before their
 * records.
 */
using System;

public class P_GC_USER_MISSION_LIST : PACKET_BASE
{
	public int nextMissionType;

	public long nextMissionSeq;

	public USER_MISSION_INFO[] missionInfo = new USER_MISSION_INFO[20];

	public P_GC_USER_MISSION_LIST()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		for (int i = 0; i < 20; i++)
		{
			this.missionInfo[i] = new USER_MISSION_INFO();
			offset = this.missionInfo[i].Decoding(buffer, offset);
		}
		this.nextMissionType = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		this.nextMissionSeq = (long)BitConverter.ToInt32(buffer, offset);
		offset += 8;
		return offset;
	}
}
