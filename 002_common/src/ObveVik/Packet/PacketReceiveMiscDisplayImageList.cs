/*
 * Misc reply that runs the base parse, then builds one MISC_DISPLAY_IMAGE_INFO per element of the
 * imageInfoList array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscDisplayImageList : BaseMiscReceivePacket
	{
		public List<MISC_DISPLAY_IMAGE_INFO> imageInfoList = new List<MISC_DISPLAY_IMAGE_INFO>();

		public PacketReceiveMiscDisplayImageList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["imageInfoList"].AsArray;
			foreach (JSONNode node in array)
			{
				// Each element parses into a new object that is appended in array order.
				MISC_DISPLAY_IMAGE_INFO info = new MISC_DISPLAY_IMAGE_INFO();
				info.ParseJson(node);
				imageInfoList.Add(info);
			}
		}
	}
}
