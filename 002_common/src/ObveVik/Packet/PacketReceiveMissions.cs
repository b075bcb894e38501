/*
 * Parses a mission reply in two steps. Each lstItem element becomes a MissionInfo, and then the
 * guildMissionTimeInfo object is parsed into the preallocated field.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMissions : BaseMissionReceivePacket
	{
		public List<MissionInfo> lstItem = new List<MissionInfo>();
		public GuildMissionTimeInfo guildMissionTimeInfo = new GuildMissionTimeInfo();

		public PacketReceiveMissions() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray array = root["lstItem"].AsArray;
			foreach (JSONNode node in array)
			{
				MissionInfo info = new MissionInfo();
				info.ParseJson(node);
				lstItem.Add(info);
			}

			// This is parsed into the instance created with the packet rather than into a new one.
			guildMissionTimeInfo.ParseJson(root["guildMissionTimeInfo"]);
		}
	}
}
