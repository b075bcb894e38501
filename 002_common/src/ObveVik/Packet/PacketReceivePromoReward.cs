/*
 * A promotion-reward reply that adds no fields or parsing beyond its base.
 */
namespace ObveVik.Packet
{
	public class PacketReceivePromoReward : BasePromotionReceivePacket
	{
		public PacketReceivePromoReward() : base()
		{
		}
	}
}
