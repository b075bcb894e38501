/*
 * Guild reply for adding to the mercenary market, with no fields beyond its base.
 */
namespace ObveVik.Packet
{
	public class PacketReceiveAddToMercenaryMarket : BaseGuildReceivePacket
	{
		public PacketReceiveAddToMercenaryMarket() : base()
		{
		}
	}
}
