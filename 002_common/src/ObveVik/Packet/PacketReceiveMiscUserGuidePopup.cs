/*
 * Turns the userGuidePopupList array into USER_GUIDE_POPUP objects, each of which fills itself
 * through ParseJson.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscUserGuidePopup : BaseMiscReceivePacket
	{
		public List<USER_GUIDE_POPUP> userGuidePopupList = new List<USER_GUIDE_POPUP>();

		public PacketReceiveMiscUserGuidePopup() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["userGuidePopupList"].AsArray;
			// The list keeps the JSON array order, and nothing is cleared first, so repeated calls
			// append.
			foreach (JSONNode node in array)
			{
				USER_GUIDE_POPUP info = new USER_GUIDE_POPUP();
				info.ParseJson(node);
				userGuidePopupList.Add(info);
			}
		}
	}
}
