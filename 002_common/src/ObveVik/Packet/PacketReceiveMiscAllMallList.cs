/*
 * Misc reply that reads two independent arrays after the base parse. The mallList array fills
 * MALL_INFO entries, then the lobbyMallInfoList array fills LOBBY_MALL_INFO entries, each element
 * parsing itself.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class PacketReceiveMiscAllMallList : BaseMiscReceivePacket
	{
		public List<MALL_INFO> mallList = new List<MALL_INFO>();
		public List<LOBBY_MALL_INFO> lobbyMallInfoList = new List<LOBBY_MALL_INFO>();

		public PacketReceiveMiscAllMallList() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			JSONArray mallListArray = root["mallList"].AsArray;
			foreach (JSONNode node in mallListArray)
			{
				MALL_INFO info = new MALL_INFO();
				info.ParseJson(node);
				mallList.Add(info);
			}

			// This second array is read separately, so its count need not match mallList.
			JSONArray lobbyMallInfoListArray = root["lobbyMallInfoList"].AsArray;
			foreach (JSONNode node in lobbyMallInfoListArray)
			{
				LOBBY_MALL_INFO info = new LOBBY_MALL_INFO();
				info.ParseJson(node);
				lobbyMallInfoList.Add(info);
			}
		}
	}
}
