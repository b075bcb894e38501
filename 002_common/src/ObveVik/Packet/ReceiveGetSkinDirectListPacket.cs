/*
 * Guild-service reply listing skin IDs: after the base parse, each element of the lstSkinID array
 * is read as an int and appended to lstSkinID in array order.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class ReceiveGetSkinDirectListPacket : BaseGuildReceivePacket
	{
		public List<int> lstSkinID = new List<int>();

		public ReceiveGetSkinDirectListPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstSkinID"].AsArray;
			foreach (JSONNode node in array)
			{
				lstSkinID.Add(node.AsInt);
			}
		}
	}
}
