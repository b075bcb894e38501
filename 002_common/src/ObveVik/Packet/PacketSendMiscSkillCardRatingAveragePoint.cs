/*
 * A misc request for the average skill-card rating of a typeSeason, with no user key.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscSkillCardRatingAveragePoint : BaseMiscSendPacket
	{
		public string typeSeason;

		public PacketSendMiscSkillCardRatingAveragePoint() : base()
		{
			_SendType = SendType.MiscSkillCardRatingAveragePoint;
		}
	}
}
