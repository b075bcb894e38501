/*
 * Guild reply for delegating the guild master, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildMasterDelegation : BaseGuildReceivePacket
	{
		public PacketReceiveGuildMasterDelegation() : base()
		{
		}
	}
}
