/*
 * Guild reply that runs the base parse, then builds one GuildUserInfo per element of the lstItem
 * array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildUserRankList : BaseGuildReceivePacket
	{
		public List<GuildUserInfo> lstItem = new List<GuildUserInfo>();

		public PacketReceiveGuildUserRankList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// Entries are appended in the order the reply lists them.
				GuildUserInfo info = new GuildUserInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}
		}
	}
}
