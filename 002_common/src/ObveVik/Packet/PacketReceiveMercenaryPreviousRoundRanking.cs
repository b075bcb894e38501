/*
 * Guild reply that runs the base parse, then builds one GuildMercenaryUserRankInfo per element of
 * the mercenaryRankInfoList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryPreviousRoundRanking : BaseGuildReceivePacket
	{
		public List<GuildMercenaryUserRankInfo> mercenaryRankInfoList = new List<GuildMercenaryUserRankInfo>();

		public PacketReceiveMercenaryPreviousRoundRanking() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["mercenaryRankInfoList"].AsArray;
			foreach (JSONNode node in array)
			{
				// Each element gets a new object that parses itself, and the list keeps array
				// order and only grows.
				GuildMercenaryUserRankInfo info = new GuildMercenaryUserRankInfo();
				info.ParseJson(node);
				mercenaryRankInfoList.Add(info);
			}
		}
	}
}
