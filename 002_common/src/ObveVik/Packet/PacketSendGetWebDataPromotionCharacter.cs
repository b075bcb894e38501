/*
 * A billing request for web-data promotion character info, keyed only by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGetWebDataPromotionCharacter : BaseBillingSendPacket
	{
		public long userKey;

		public PacketSendGetWebDataPromotionCharacter() : base()
		{
			_SendType = SendType.GetWebDataPromotionCharacter;
		}
	}
}
