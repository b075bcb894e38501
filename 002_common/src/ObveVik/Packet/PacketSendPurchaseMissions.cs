/*
 * A mission request for purchase missions that has no fields, tagged purchase_missions2.
 */
namespace ObveVik.Packet
{
	public class PacketSendPurchaseMissions : BaseMissionSendPacket
	{
		public PacketSendPurchaseMissions() : base()
		{
			_SendType = SendType.purchase_missions2;
		}
	}
}
