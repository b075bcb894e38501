/*
 * Builds skillMixHottimeList from the reply's skillMixHottimeList array, creating one
 * SKILLCARD_MIX_HOTTIME_INFO per element and letting it parse itself.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveSkillMixHottime : BaseMiscReceivePacket
	{
		public List<SKILLCARD_MIX_HOTTIME_INFO> skillMixHottimeList = new List<SKILLCARD_MIX_HOTTIME_INFO>();

		public PacketReceiveSkillMixHottime() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["skillMixHottimeList"].AsArray;
			foreach (JSONNode node in array)
			{
				SKILLCARD_MIX_HOTTIME_INFO info = new SKILLCARD_MIX_HOTTIME_INFO();
				info.ParseJson(node);
				// Entries are appended in array order without clearing the earlier entries.
				skillMixHottimeList.Add(info);
			}
		}
	}
}
