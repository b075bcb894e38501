/*
 * Decodes an Int32 index, an Int64 time limit and two Int32 mission values (20 bytes), then a
 * nested today-map record.
 */
using System;

public class P_GC_TODAY_MAP_INFO : PACKET_BASE
{
	public int dayMapIndex;
	public long limitDayMapTime;
	public int dayMapMissionMaxCount;
	public int dayMapMissionValue;
	public USER_TODAYMAP_INFO userTodayMapInfo = new USER_TODAYMAP_INFO();

	public P_GC_TODAY_MAP_INFO() : base()
	{
	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = startOffset;
		offset = base.Decoding(buffer, offset);

		dayMapIndex = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		// The Int64 occupies +4 to +11. The mission values therefore sit at +12 and +16, and the
		// nested record starts at +20.
		limitDayMapTime = BitConverter.ToInt64(buffer, offset);		offset += sizeof(Int64);
		dayMapMissionMaxCount = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);
		dayMapMissionValue = BitConverter.ToInt32(buffer, offset);		offset += sizeof(Int32);

		offset = userTodayMapInfo.Decoding(buffer, offset);
		return offset;
	}
}
