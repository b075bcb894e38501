/*
 * Parses the average-point reply into item: typeSeason is taken as raw string text and rating is
 * parsed as a float.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscSkillCardRatingAveragePoint : BaseMiscReceivePacket
	{
		public SkillCardRatingItem item = new SkillCardRatingItem();

		public PacketReceiveMiscSkillCardRatingAveragePoint() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONNode node = root["item"];
			item.typeSeason = node["typeSeason"].Value;
			item.rating = node["rating"].AsFloat;
		}
	}
}
