/*
 * Guild reply that runs the base parse, then builds one GuildStampInfo per element of the lstItem
 * array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildStampInfo : BaseGuildReceivePacket
	{
		public List<GuildStampInfo> lstItem = new List<GuildStampInfo>();

		public PacketReceiveGuildStampInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// A fresh object per element parses itself and is appended in order.
				GuildStampInfo info = new GuildStampInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}
		}
	}
}
