/*
 * A guild request for the guild stamp, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildStamp : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildStamp() : base()
		{
			_SendType = SendType.GuildStamp;
		}
	}
}
