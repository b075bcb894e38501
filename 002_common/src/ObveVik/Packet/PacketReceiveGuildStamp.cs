/*
 * Guild reply for a guild stamp, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildStamp : BaseGuildReceivePacket
	{
		public PacketReceiveGuildStamp() : base()
		{
		}
	}
}
