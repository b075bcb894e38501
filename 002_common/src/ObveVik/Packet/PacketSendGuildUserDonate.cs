/*
 * A guild request recording a user's donation to a guild, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildUserDonate : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildUserDonate() : base()
		{
			_SendType = SendType.GuildUserDonate;
		}
	}
}
