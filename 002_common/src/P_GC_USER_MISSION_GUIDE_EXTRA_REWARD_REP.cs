/// <summary>
/// Decodes one extra reward record after the header, first replacing the field with a fresh record
/// so the decode starts on a new object.
/// </summary>
public class P_GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP : PACKET_BASE
{
	public USER_MISSION_GUIDE_EXTRA_REWARD rewardInfo = new USER_MISSION_GUIDE_EXTRA_REWARD();

	public P_GC_USER_MISSION_GUIDE_EXTRA_REWARD_REP()
	{
	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int offset = base.Decoding(buffer, startOffset);
		this.rewardInfo = new USER_MISSION_GUIDE_EXTRA_REWARD();
		offset = this.rewardInfo.Decoding(buffer, offset);
		return offset;
	}
}
