/*
 * Guild reply that runs the base parse, then builds one GuildHistoryInfo per element of the
 * lstItem array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildHistory : BaseGuildReceivePacket
	{
		public List<GuildHistoryInfo> lstItem = new List<GuildHistoryInfo>();

		public PacketReceiveGuildHistory() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// Each entry parses its own node and is appended in the order received.
				GuildHistoryInfo info = new GuildHistoryInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}
		}
	}
}
