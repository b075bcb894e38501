/*
 * Guild reply that runs the base parse, then has ParseGuildInfoList fill a GuildInfo list from the
 * lstGuildInfo key.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildLastWeekRanker : BaseGuildReceivePacket
	{
		public List<GuildInfo> lstGuildInfo = new List<GuildInfo>();

		public PacketReceiveGuildLastWeekRanker() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			ParseGuildInfoList(lstGuildInfo, root, "lstGuildInfo");
		}
	}
}
