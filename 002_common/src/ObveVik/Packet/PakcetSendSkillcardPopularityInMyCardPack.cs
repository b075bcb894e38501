/*
 * Request carrying one typeID, tagged in its constructor with the SkillcardPopularityInMyCardPack
 * send type.
 */
namespace ObveVik.Packet
{
	public class PakcetSendSkillcardPopularityInMyCardPack : BaseMiscSendPacket
	{
		public int typeID;

		public PakcetSendSkillcardPopularityInMyCardPack() : base()
		{
			_SendType = SendType.SkillcardPopularityInMyCardPack;
		}
	}
}
