/*
 * Guild reply whose one extra field, guild_op_rank_point, is read as a long after the base parse.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildCoopInfo : BaseGuildReceivePacket
	{
		public long guild_op_rank_point;

		public PacketReceiveGuildCoopInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			guild_op_rank_point = root["guild_op_rank_point"].AsLong;
		}
	}
}
