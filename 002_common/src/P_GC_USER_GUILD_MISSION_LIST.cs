/*
 * Reads 20 mission records, always 20, followed by an Int64 next-mission sequence.
 */
using System;

public class P_GC_USER_GUILD_MISSION_LIST : PACKET_BASE
{	
	public long nextMissionSeq;
	public USER_MISSION_INFO[] missionInfo = new USER_MISSION_INFO[20];

	public P_GC_USER_GUILD_MISSION_LIST() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);

		for (int i = 0; i < 20; ++i)
		{
			missionInfo[i] = new USER_MISSION_INFO();
			offset = missionInfo[i].Decoding(buffer, offset);
		}

		// The sequence comes after the list, so its position depends on every mission record's
		// length.
		nextMissionSeq = BitConverter.ToInt64(buffer, offset);			offset += sizeof(Int64);
		return offset;
	}
}
