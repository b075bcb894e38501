/*
 * A guild request for guild history, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildHistory : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildHistory() : base()
		{
			_SendType = SendType.GuildHistory;
		}
	}
}
