/*
 * A misc request for the list of a user's goods rating points.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscGoodsRatingUserPointList : BaseMiscSendPacket
	{
		public long userKey;

		public PacketSendMiscGoodsRatingUserPointList() : base()
		{
			_SendType = SendType.MiscGoodsRatingUserPointList;
		}
	}
}
