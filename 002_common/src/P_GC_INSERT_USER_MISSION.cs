/*
 * Decodes a mission record and the 4-byte option value that follows it, then copies that value
 * into the record's option_value.
 */
using System;

public class P_GC_INSERT_USER_MISSION : PACKET_BASE
{
	public int optionValue;

	public USER_MISSION_INFO userMissionInfo = new USER_MISSION_INFO();

	public P_GC_INSERT_USER_MISSION()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		offset = this.userMissionInfo.Decoding(buffer, offset);
		this.optionValue = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		// This overwrites whatever the record's own decoding left in that field.
		this.userMissionInfo.option_value = this.optionValue;
		return offset;
	}
}
