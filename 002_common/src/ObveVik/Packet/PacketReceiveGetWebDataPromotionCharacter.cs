/*
 * Billing reply that runs the base parse, then builds one PromotionCharacterInfo per element of
 * the array under the lstItem key.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGetWebDataPromotionCharacter : BaseBillingReceivePacket
	{
		/// <summary>
		/// Filled from the JSON key lstItem, without the leading underscore the field name has.
		/// </summary>
		public List<PromotionCharacterInfo> _lstItem = new List<PromotionCharacterInfo>();

		public PacketReceiveGetWebDataPromotionCharacter() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				PromotionCharacterInfo info = new PromotionCharacterInfo();
				info.ParseJson(node);
				_lstItem.Add(info);
			}
		}
	}
}
