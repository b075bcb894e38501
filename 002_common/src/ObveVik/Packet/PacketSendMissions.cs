/*
 * A mission request with no fields, tagged SendType.missions.
 */
namespace ObveVik.Packet
{
	public class PacketSendMissions : BaseMissionSendPacket
	{
		public PacketSendMissions() : base()
		{
			_SendType = SendType.missions;
		}
	}
}
