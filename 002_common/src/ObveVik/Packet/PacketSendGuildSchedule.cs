/*
 * A guild request for the guild schedule, keyed only by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGuildSchedule : BaseGuildSendPacket
	{
		public long userKey;

		public PacketSendGuildSchedule() : base()
		{
			_SendType = SendType.GuildSchedule;
		}
	}
}
