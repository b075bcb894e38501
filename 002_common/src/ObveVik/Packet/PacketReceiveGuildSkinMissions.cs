/*
 * Mission reply that runs the base parse, then builds one MissionInfo per element of the lstItem
 * array.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveGuildSkinMissions : BaseMissionReceivePacket
	{
		public List<MissionInfo> lstItem = new List<MissionInfo>();

		public PacketReceiveGuildSkinMissions() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				// Each MissionInfo parses its own node and is appended, keeping array order.
				MissionInfo info = new MissionInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}
		}
	}
}
