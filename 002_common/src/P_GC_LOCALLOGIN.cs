/*
 * Decodes a 4-byte count followed by exactly 20 login mission records. The loop reads all 20
 * whatever missionCount says, so the buffer must hold every slot.
 */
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
		int offset = base.Decoding(buffer, startOffset);
		this.missionCount = BitConverter.ToInt32(buffer, offset);
		offset += 4;
		for (int i = 0; i < 20; i++)
		{
			this.missions[i] = new USER_MISSION_LOCALLOGIN_INFO();
			offset = this.missions[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
