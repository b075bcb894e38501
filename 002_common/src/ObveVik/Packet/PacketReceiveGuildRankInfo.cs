/*
 * Guild reply that fills its preconstructed GuildRankInfo in place from the info node after the
 * base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildRankInfo : BaseGuildReceivePacket
	{
		public GuildRankInfo info = new GuildRankInfo();

		public PacketReceiveGuildRankInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			info.ParseJson(root["info"]);
		}
	}
}
