/*
 * Atom reply for a banner, with no fields or parsing beyond its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveBanner : BaseAtomReceivePacket
	{
		public PacketReceiveBanner() : base()
		{
		}
	}
}
