/*
 * A billing request asking for a user's billing info by userKey.
 */
namespace ObveVik.Packet
{
	public class PacketSendGetUserBillingInfo : BaseBillingSendPacket
	{
		public long userKey;

		public PacketSendGetUserBillingInfo() : base()
		{
			_SendType = SendType.GetUserBillingInfo;
		}
	}
}
