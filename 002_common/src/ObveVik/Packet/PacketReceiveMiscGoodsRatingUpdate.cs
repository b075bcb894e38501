/*
 * Misc reply that, after the base parse, reads goodsType and rating from the item node into its
 * existing item.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscGoodsRatingUpdate : BaseMiscReceivePacket
	{
		public GoodsRatingItem item = new GoodsRatingItem();

		public PacketReceiveMiscGoodsRatingUpdate() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			// This node is used as is, with no check that it exists.
			JSONNode node = root["item"];
			item.goodsType = node["goodsType"].AsInt;
			item.rating = node["rating"].AsFloat;
		}
	}
}
