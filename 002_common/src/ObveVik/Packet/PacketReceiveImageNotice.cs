/*
 * Atom reply for an image notice, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveImageNotice : BaseAtomReceivePacket
	{
		public PacketReceiveImageNotice() : base()
		{
		}
	}
}
