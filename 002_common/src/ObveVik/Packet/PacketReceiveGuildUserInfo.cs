/*
 * Guild reply that runs the base parse, then creates item from the item node only when that node
 * is present.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildUserInfo : BaseGuildReceivePacket
	{
		/// <summary>
		/// Stays null when the reply has no item node.
		/// </summary>
		public GuildUserInfo item;

		public PacketReceiveGuildUserInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONNode node = root["item"];
			if (node != null)
			{
				item = new GuildUserInfo();
				item.ParseJson(node);
			}
		}
	}
}
