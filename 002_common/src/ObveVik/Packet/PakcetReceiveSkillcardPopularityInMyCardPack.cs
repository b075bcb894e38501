/*
 * Parses the reply's lst array into MISC_MYCARD_PACK_RANK_INFO entries after the base parsing,
 * with each entry filling itself via ParseJson.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PakcetReceiveSkillcardPopularityInMyCardPack : BaseMiscReceivePacket
	{
		public List<MISC_MYCARD_PACK_RANK_INFO> lst = new List<MISC_MYCARD_PACK_RANK_INFO>();

		public PakcetReceiveSkillcardPopularityInMyCardPack() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lst"].AsArray;
			foreach (JSONNode node in array)
			{
				MISC_MYCARD_PACK_RANK_INFO info = new MISC_MYCARD_PACK_RANK_INFO();
				info.ParseJson(node);
				// Entries are appended in array order without clearing any earlier entries, so
				// parsing twice doubles the list.
				lst.Add(info);
			}
		}
	}
}
