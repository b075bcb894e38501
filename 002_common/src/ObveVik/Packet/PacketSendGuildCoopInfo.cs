/*
 * A guild request carrying only guildSeq; its constructor sets SendType.GuildOpRankPoint.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildCoopInfo : BaseGuildSendPacket
	{
		public long guildSeq;

		public PacketSendGuildCoopInfo() : base()
		{
			_SendType = SendType.GuildOpRankPoint;
		}
	}
}
