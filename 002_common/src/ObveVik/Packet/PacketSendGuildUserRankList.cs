/*
 * A guild request for the user rank list within a guild, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUserRankList : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildUserRankList() : base()
		{
			_SendType = SendType.GuildUserRankList;
		}
	}
}
