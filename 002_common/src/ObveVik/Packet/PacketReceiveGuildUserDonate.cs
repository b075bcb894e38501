/*
 * Guild reply that fills its preconstructed GuildUserDonateInfo in place from the info node after
 * the base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildUserDonate : BaseGuildReceivePacket
	{
		public GuildUserDonateInfo info = new GuildUserDonateInfo();

		public PacketReceiveGuildUserDonate() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			info.ParseJson(root["info"]);
		}
	}
}
