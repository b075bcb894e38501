/*
 * A guild request that writes the guild's about text for the given user and guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildAboutWrite : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;
		public string about;

		public PacketSendGuildAboutWrite() : base()
		{
			_SendType = SendType.GuildAboutWrite;
		}
	}
}
