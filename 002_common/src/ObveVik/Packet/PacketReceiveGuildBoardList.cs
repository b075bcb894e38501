/*
 * Guild reply that runs the base parse, then turns each element of the lstItem array into a
 * GuildBoardInfo.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildBoardList : BaseGuildReceivePacket
	{
		public List<GuildBoardInfo> lstItem = new List<GuildBoardInfo>();

		public PacketReceiveGuildBoardList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// A new object per element parses itself and is appended, so array order is kept.
				GuildBoardInfo info = new GuildBoardInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}
		}
	}
}
