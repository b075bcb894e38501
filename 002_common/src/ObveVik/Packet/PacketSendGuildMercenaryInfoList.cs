/*
 * A guild request for the mercenary info list of a guild, keyed only by guildSeq.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildMercenaryInfoList : BaseGuildSendPacket
	{
		public long guildSeq;

		public PacketSendGuildMercenaryInfoList() : base()
		{
			_SendType = SendType.GuildMercenaryInfoList;
		}
	}
}
