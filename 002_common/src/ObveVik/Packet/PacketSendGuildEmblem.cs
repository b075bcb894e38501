/*
 * A guild request for a guild's emblem, identified only by guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildEmblem : BaseGuildSendPacket
	{
		public long guildSeq;

		public PacketSendGuildEmblem() : base()
		{
			_SendType = SendType.GuildEmblem;
		}
	}
}
