/*
 * A guild request for last week's rankers that has no fields of its own.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildLastWeekRanker : BaseGuildSendPacket
	{
		public PacketSendGuildLastWeekRanker() : base()
		{
			_SendType = SendType.GuildLastWeekRanker;
		}
	}
}
