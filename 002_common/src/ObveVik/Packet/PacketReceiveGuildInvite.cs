/*
 * Guild reply for a guild invite, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildInvite : BaseGuildReceivePacket
	{
		public PacketReceiveGuildInvite() : base()
		{
		}
	}
}
