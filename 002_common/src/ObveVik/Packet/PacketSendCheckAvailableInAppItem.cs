/*
 * A billing request that checks whether a mall item, given by mallSeq, is available to the user.
 */
namespace ObveVik.Packet
{
	public class PacketSendCheckAvailableInAppItem : BaseBillingSendPacket
	{
		public long userKey;
		public long mallSeq;

		public PacketSendCheckAvailableInAppItem() : base()
		{
			_SendType = SendType.CheckAvailableInAppItem;
		}
	}
}
