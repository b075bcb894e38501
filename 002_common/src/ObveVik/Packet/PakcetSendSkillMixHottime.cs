/*
 * Request carrying a userKey, tagged with the MiscSkillMixHottime send type.
 */
namespace ObveVik.Packet
{
	public class PakcetSendSkillMixHottime : BaseMiscSendPacket
	{
		public long userKey;

		public PakcetSendSkillMixHottime() : base()
		{
			_SendType = SendType.MiscSkillMixHottime;
		}
	}
}
