/*
 * Misc reply that runs the base parse, then builds one ITEM_GET_INFO per element of the
 * itemGetInfoList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscItemGetInfo : BaseMiscReceivePacket
	{
		public List<ITEM_GET_INFO> itemGetInfoList = new List<ITEM_GET_INFO>();

		public PacketReceiveMiscItemGetInfo() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["itemGetInfoList"].AsArray;
			foreach (JSONNode node in array)
			{
				// A new object per element parses itself and is appended, keeping array order.
				ITEM_GET_INFO info = new ITEM_GET_INFO();
				info.ParseJson(node);
				itemGetInfoList.Add(info);
			}
		}
	}
}
