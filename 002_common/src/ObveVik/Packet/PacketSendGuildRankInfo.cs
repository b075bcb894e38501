/*
 * A guild request for rank info, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildRankInfo : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildRankInfo() : base()
		{
			_SendType = SendType.GuildRankInfo;
		}
	}
}
