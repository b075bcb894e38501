using System;

public class P_GC_UPDATE_USER_MISSION : PACKET_BASE
{
	public int optionValue;

	public USER_MISSION_INFO userMissionInfo = new USER_MISSION_INFO();

	public P_GC_UPDATE_USER_MISSION()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = base.Decoding(buffer, startOffset);
		num = this.userMissionInfo.Decoding(buffer, num);
		this.optionValue = BitConverter.ToInt32(buffer, num);
		num += 4;
		// The copy must follow userMissionInfo.Decoding, or that call could overwrite
		// option_value.
		this.userMissionInfo.option_value = this.optionValue;
		return num;
	}
}
