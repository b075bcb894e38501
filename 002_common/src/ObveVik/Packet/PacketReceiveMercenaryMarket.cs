/*
 * Guild reply that runs the base parse, then turns each element of the MercenaryMarket array into
 * a GuildMercenaryUserInfo.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryMarket : BaseGuildReceivePacket
	{
		public List<GuildMercenaryUserInfo> mercenaryUserInfoList = new List<GuildMercenaryUserInfo>();

		public PacketReceiveMercenaryMarket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			// The key is MercenaryMarket, which differs from the field name mercenaryUserInfoList.
			JSONArray array = root["MercenaryMarket"].AsArray;
			foreach (JSONNode node in array)
			{
				GuildMercenaryUserInfo info = new GuildMercenaryUserInfo();
				info.ParseJson(node);
				mercenaryUserInfoList.Add(info);
			}
		}
	}
}
