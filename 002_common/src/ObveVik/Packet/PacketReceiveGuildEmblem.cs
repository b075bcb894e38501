/*
 * Guild reply that fills its preconstructed emblem info in place from the info node after the base
 * parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildEmblem : BaseGuildReceivePacket
	{
		public GuildEmblemInfo info = new GuildEmblemInfo();

		public PacketReceiveGuildEmblem() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			info.ParseJson(root["info"]);
		}
	}
}
