/*
 * A misc request for item probability info, given by item type, type id and a 64-bit count.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscGetItemProbabilityInfo : BaseMiscSendPacket
	{
		public int itemType;
		public int itemTypeID;
		public long itemCount;

		public PacketSendMiscGetItemProbabilityInfo() : base()
		{
			_SendType = SendType.MiscGetItemProbabilityInfo;
		}
	}
}
