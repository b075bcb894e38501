/*
 * Guild reply that runs the base parse, then reads the lstMissionSeq array into a list of long
 * values, one per element.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGetGuildSkinMissionReward : BaseGuildReceivePacket
	{
		/// <summary>
		/// Starts empty, and JsonToPacket only appends, so entries build up across repeated calls.
		/// </summary>
		public List<long> lstMissionSeq = new List<long>();

		public PacketReceiveGetGuildSkinMissionReward() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstMissionSeq"].AsArray;
			foreach (JSONNode node in array)
			{
				lstMissionSeq.Add(node.AsLong);
			}
		}
	}
}
