/*
 * Misc reply that runs the base parse, then turns each element of the bonusList array into a
 * USER_BONUS_INFO.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGetUserProductBonusList : BaseMiscReceivePacket
	{
		public List<USER_BONUS_INFO> bonusList = new List<USER_BONUS_INFO>();

		public PacketReceiveGetUserProductBonusList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["bonusList"].AsArray;
			foreach (JSONNode node in array)
			{
				// Each element gets a fresh object that parses itself, and entries are added in
				// array order.
				USER_BONUS_INFO info = new USER_BONUS_INFO();
				info.ParseJson(node);
				bonusList.Add(info);
			}
		}
	}
}
