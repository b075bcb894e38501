/*
 * A misc request for the list of a user's skill-card rating points, keyed by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscSkillCardRatingUserPointList : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendMiscSkillCardRatingUserPointList() : base()
		{
			_SendType = SendType.MiscSkillCardRatingUserPointList;
		}
	}
}
