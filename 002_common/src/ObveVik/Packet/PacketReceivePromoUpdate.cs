/*
 * A promotion-update reply with no fields or parsing of its own.
 */
namespace ObveVik.Packet
{
	public class PacketReceivePromoUpdate : BasePromotionReceivePacket
	{
		public PacketReceivePromoUpdate() : base()
		{
		}
	}
}
