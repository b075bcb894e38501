/*
 * Guild reply for cancelling a mercenary request, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveCancelMercenaryRequest : BaseGuildReceivePacket
	{
		public PacketReceiveCancelMercenaryRequest() : base()
		{
		}
	}
}
