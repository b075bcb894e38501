/*
 * A guild request for guild stamp info, keyed by userKey and guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildStampInfo : BaseGuildSendPacket
	{
		public long userKey;
		public long guildSeq;

		public PacketSendGuildStampInfo() : base()
		{
			_SendType = SendType.GuildStampInfo;
		}
	}
}
