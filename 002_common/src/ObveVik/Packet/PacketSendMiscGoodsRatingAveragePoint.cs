/*
 * A misc request for the average rating of one goods type, with no user key.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscGoodsRatingAveragePoint : BaseMiscSendPacket
	{
		public int goodsType;

		public PacketSendMiscGoodsRatingAveragePoint() : base()
		{
			_SendType = SendType.MiscGoodsRatingAveragePoint;
		}
	}
}
