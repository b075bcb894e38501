/*
 * Guild reply for dismissing a mercenary contract, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveDismissMercenaryContract : BaseGuildReceivePacket
	{
		public PacketReceiveDismissMercenaryContract() : base()
		{
		}
	}
}
