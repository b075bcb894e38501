/*
 * Misc reply that runs the base parse, then builds a GoodsRatingItem for each element of the
 * lstItem array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscGoodsRatingUserPointList : BaseMiscReceivePacket
	{
		public List<GoodsRatingItem> lstItem = new List<GoodsRatingItem>();

		public PacketReceiveMiscGoodsRatingUserPointList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// Fields are copied inline here rather than through a ParseJson call: goodsType as
				// an int and rating as a float.
				GoodsRatingItem item = new GoodsRatingItem();
				item.goodsType = node["goodsType"].AsInt;
				item.rating = node["rating"].AsFloat;
				lstItem.Add(item);
			}
		}
	}
}
