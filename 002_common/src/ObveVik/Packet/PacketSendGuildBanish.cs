/*
 * A guild request to banish banUserKey from guildSeq, sent on behalf of userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildBanish : BaseGuildSendPacket
	{
		public long userKey;
		public long banUserKey;
		public long guildSeq;

		public PacketSendGuildBanish() : base()
		{
			_SendType = SendType.GuildBanish;
		}
	}
}
