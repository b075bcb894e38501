/*
 * A promotion update request carrying sys, uid, clientSecret and three integers: type, value and
 * value2.
 */
namespace ObveVik.Packet
{
	public class PacketSendPromoUpdate : BasePromotionSendPacket
	{
		public string sys;
		public string uid;
		public string clientSecret;
		public int type;
		public int value;
		public int value2;

		public PacketSendPromoUpdate() : base()
		{
			_SendType = SendType.promotionupdate;
		}
	}
}
