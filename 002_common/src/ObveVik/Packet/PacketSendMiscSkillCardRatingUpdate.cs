/*
 * A misc request that updates a user's skill-card rating for the given typeSeason string.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscSkillCardRatingUpdate : BaseMiscSendPacket
	{
		public long userKey;
		public string typeSeason;
		public float userRating;

		public PacketSendMiscSkillCardRatingUpdate() : base()
		{
			_SendType = SendType.MiscSkillCardRatingUpdate;
		}
	}
}
