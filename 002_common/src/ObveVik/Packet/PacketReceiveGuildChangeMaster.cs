/*
 * Guild reply for changing the guild master, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildChangeMaster : BaseGuildReceivePacket
	{
		public PacketReceiveGuildChangeMaster() : base()
		{
		}
	}
}
