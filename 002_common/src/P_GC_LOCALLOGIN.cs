using System;

public class P_GC_LOCALLOGIN : PACKET_BASE
{
	public int missionCount;
	public USER_MISSION_LOCALLOGIN_INFO[] missions = new USER_MISSION_LOCALLOGIN_INFO[20];

	public P_GC_LOCALLOGIN()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int num = base.Decoding(buffer, startOffset);
		// Twenty missions are decoded whatever this count is.
		this.missionCount = BitConverter.ToInt32(buffer, num);
		num += 4;
		for (int i = 0; i < 20; i++)
		{
			this.missions[i] = new USER_MISSION_LOCALLOGIN_INFO();
			num = this.missions[i].Decoding(buffer, num);
		}
		return num;
	}
}
