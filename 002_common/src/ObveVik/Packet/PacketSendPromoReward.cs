/*
 * A promotion request for a reward, carrying sys, clientSecret, account, uid and mcc as
 * caller-filled fields.
 */
namespace ObveVik.Packet
{
	public class PacketSendPromoReward : BasePromotionSendPacket
	{
		public string sys;
		public string clientSecret;
		public long account;
		public string uid;
		public string mcc;

		public PacketSendPromoReward() : base()
		{
			_SendType = SendType.promotionreward;
		}
	}
}
