/*
 * Guild reply that runs the base parse, then builds one GuildMercenaryUserInfo per element of the
 * requestMercenaryList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryRequestFromGuild : BaseGuildReceivePacket
	{
		public List<GuildMercenaryUserInfo> requestMercenaryList = new List<GuildMercenaryUserInfo>();

		public PacketReceiveMercenaryRequestFromGuild() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["requestMercenaryList"].AsArray;
			foreach (JSONNode node in array)
			{
				// A fresh object per element parses itself and is appended, so the list keeps
				// reply order and grows across calls.
				GuildMercenaryUserInfo info = new GuildMercenaryUserInfo();
				info.ParseJson(node);
				requestMercenaryList.Add(info);
			}
		}
	}
}
