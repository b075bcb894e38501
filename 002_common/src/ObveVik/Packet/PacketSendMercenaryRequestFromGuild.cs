/*
 * A guild request for mercenary requests received from a guild.
 */
namespace ObveVik.Packet
{
	public class PacketSendMercenaryRequestFromGuild : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendMercenaryRequestFromGuild() : base()
		{
			_SendType = SendType.MercenaryRequestFromGuild;
		}
	}
}
