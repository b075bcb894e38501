/*
 * A guild request for guild info, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildInfo : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildInfo() : base()
		{
			_SendType = SendType.GuildInfo;
		}
	}
}
