/*
 * Guild reply for changing the guild flag, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildChangeFlag : BaseGuildReceivePacket
	{
		public PacketReceiveGuildChangeFlag() : base()
		{
		}
	}
}
