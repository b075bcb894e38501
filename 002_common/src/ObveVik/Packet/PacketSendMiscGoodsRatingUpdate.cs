/*
 * A misc request that updates a user's float rating for a goods type.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscGoodsRatingUpdate : BaseMiscSendPacket
	{
		public long userKey;
		public int goodsType;
		public float userRating;

		public PacketSendMiscGoodsRatingUpdate() : base()
		{
			_SendType = SendType.MiscGoodsRatingUpdate;
		}
	}
}
