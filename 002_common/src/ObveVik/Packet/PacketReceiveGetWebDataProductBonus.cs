/*
 * Misc reply that runs the base parse, then builds one PRODUCT_BONUS_INFO per element of the
 * bonusList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGetWebDataProductBonus : BaseMiscReceivePacket
	{
		/// <summary>
		/// JsonToPacket only appends here, keeping the array order of the reply.
		/// </summary>
		public List<PRODUCT_BONUS_INFO> bonusList = new List<PRODUCT_BONUS_INFO>();

		public PacketReceiveGetWebDataProductBonus() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["bonusList"].AsArray;
			foreach (JSONNode node in array)
			{
				PRODUCT_BONUS_INFO info = new PRODUCT_BONUS_INFO();
				info.ParseJson(node);
				bonusList.Add(info);
			}
		}
	}
}
