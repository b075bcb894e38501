/*
 * A guild request for the list of user info in a guild, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUserInfoList : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildUserInfoList() : base()
		{
			_SendType = SendType.GuildUserInfoList;
		}
	}
}
