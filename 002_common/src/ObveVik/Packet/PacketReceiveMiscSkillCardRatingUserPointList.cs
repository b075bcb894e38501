/*
 * Builds lstItem from the reply's lstItem array, making one new rating entry per element with
 * typeSeason as text and rating as a float.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscSkillCardRatingUserPointList : BaseMiscReceivePacket
	{
		public List<SkillCardRatingItem> lstItem = new List<SkillCardRatingItem>();

		public PacketReceiveMiscSkillCardRatingUserPointList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				SkillCardRatingItem item = new SkillCardRatingItem();
				item.typeSeason = node["typeSeason"].Value;
				item.rating = node["rating"].AsFloat;
				// Entries are appended without clearing the list, so a repeated parse adds to the
				// earlier entries.
				lstItem.Add(item);
			}
		}
	}
}
