/*
 * Guild reply for banishing a member, adding nothing to its base class.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveGuildBanish : BaseGuildReceivePacket
	{
		public PacketReceiveGuildBanish() : base()
		{
		}
	}
}
