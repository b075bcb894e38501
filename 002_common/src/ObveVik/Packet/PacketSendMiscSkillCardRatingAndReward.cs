/*
 * A misc request that submits a user's float skill-card rating for a typeSeason string and asks
 * for the reward.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscSkillCardRatingAndReward : BaseMiscSendPacket
	{
		public long userKey;
		public string typeSeason;
		public float userRating;

		public PacketSendMiscSkillCardRatingAndReward() : base()
		{
			_SendType = SendType.MiscSkillCardRatingAndReward;
		}
	}
}
