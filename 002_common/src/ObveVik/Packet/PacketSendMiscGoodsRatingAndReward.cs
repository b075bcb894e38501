/*
 * A misc request that submits a user's float rating for a goods type and asks for the reward.
 */
namespace ObveVik.Packet
{
	public class PacketSendMiscGoodsRatingAndReward : BaseMiscSendPacket
	{
		public long userKey;
		public int goodsType;
		public float userRating;

		public PacketSendMiscGoodsRatingAndReward() : base()
		{
			_SendType = SendType.MiscGoodsRatingAndReward;
		}
	}
}
