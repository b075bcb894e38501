/*
 * Guild reply that passes its lstItem list and key to the shared ParseGuildInfoList helper after
 * the base parse.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildInfo : BaseGuildReceivePacket
	{
		public List<GuildInfo> lstItem = new List<GuildInfo>();

		public PacketReceiveGuildInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			ParseGuildInfoList(lstItem, root, "lstItem");
		}
	}
}
