/*
 * A guild request that writes the guild notice text for a user and a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildNoticeWrite : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public string notice;

		public PacketSendGuildNoticeWrite() : base()
		{
			_SendType = SendType.GuildNoticeWrite;
		}
	}
}
