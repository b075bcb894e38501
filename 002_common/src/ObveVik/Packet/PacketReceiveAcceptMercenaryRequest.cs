/*
 * Guild reply for accepting a mercenary request, with no fields beyond its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveAcceptMercenaryRequest : BaseGuildReceivePacket
	{
		public PacketReceiveAcceptMercenaryRequest() : base()
		{
		}
	}
}
