/*
 * Guild reply that runs the base parse, then turns each element of the array under the info key
 * into a GuildMercenaryUserInfo.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildMercenaryInfoList : BaseGuildReceivePacket
	{
		public List<GuildMercenaryUserInfo> mercenaryUserInfoList = new List<GuildMercenaryUserInfo>();

		public PacketReceiveGuildMercenaryInfoList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			// The JSON key is info, not the field name mercenaryUserInfoList.
			JSONArray array = root["info"].AsArray;
			foreach (JSONNode node in array)
			{
				GuildMercenaryUserInfo info = new GuildMercenaryUserInfo();
				info.ParseJson(node);
				mercenaryUserInfoList.Add(info);
			}
		}
	}
}
