/*
 * Guild reply for writing the guild about text, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildAboutWrite : BaseGuildReceivePacket
	{
		public PacketReceiveGuildAboutWrite() : base()
		{
		}
	}
}
