/*
 * A guild request for one user's mercenary info within a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildMercenaryInfo : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildMercenaryInfo() : base()
		{
			_SendType = SendType.GuildMercenaryInfo;
		}
	}
}
