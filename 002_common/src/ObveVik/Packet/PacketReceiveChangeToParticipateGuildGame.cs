/*
 * Guild reply for changing guild game participation, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveChangeToParticipateGuildGame : BaseGuildReceivePacket
	{
		public PacketReceiveChangeToParticipateGuildGame() : base()
		{
		}
	}
}
