/*
 * A guild reply for a sent mercenary request, with nothing beyond its base.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveSendToMercenaryRequest : BaseGuildReceivePacket
	{
		public PacketReceiveSendToMercenaryRequest() : base()
		{
		}
	}
}
