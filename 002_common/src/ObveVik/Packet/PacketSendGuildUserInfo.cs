/*
 * A guild request for one user's guild info, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUserInfo : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildUserInfo() : base()
		{
			_SendType = SendType.GuildUserInfo;
		}
	}
}
