/*
 * Guild reply for a mercenary reward, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveMercenaryReward : BaseGuildReceivePacket
	{
		public PacketReceiveMercenaryReward() : base()
		{
		}
	}
}
