/*
 * A guild reply to removal from the mercenary market that adds nothing to its base.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveRemoveFromMercenaryMarket : BaseGuildReceivePacket
	{
		public PacketReceiveRemoveFromMercenaryMarket() : base()
		{
		}
	}
}
