/*
 * Guild reply that fills its preconstructed GuildWeekRankInfo in place from the info node after
 * the base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildSchedule : BaseGuildReceivePacket
	{
		public GuildWeekRankInfo info = new GuildWeekRankInfo();

		public PacketReceiveGuildSchedule() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			info.ParseJson(root["info"]);
		}
	}
}
