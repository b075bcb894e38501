/// <summary>
/// Decodes exactly 20 extra reward records straight after the header, with no count field,
/// replacing every slot on each decode.
/// </summary>
public class P_GC_USER_MISSION_GUIDE_EXTRA_REWARD : PACKET_BASE
{
	public USER_MISSION_GUIDE_EXTRA_REWARD[] rewardInfo = new USER_MISSION_GUIDE_EXTRA_REWARD[20];

	public P_GC_USER_MISSION_GUIDE_EXTRA_REWARD()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		for (int i = 0; i < 20; i++)
		{
			this.rewardInfo[i] = new USER_MISSION_GUIDE_EXTRA_REWARD();
			offset = this.rewardInfo[i].Decoding(buffer, offset);
		}
		return offset;
	}
}
