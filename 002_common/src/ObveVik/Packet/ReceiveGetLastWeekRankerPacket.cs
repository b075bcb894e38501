/*
 * Reply holding two UserInfo lists read after the base parse; each element of the
 * lstLastWeekSeasonRanker and lstLastWeekAssetRanker arrays becomes a new UserInfo filled by its
 * own ParseJson and appended in array order.
 */
using SimpleJSON;
using System.Collections.Generic;

namespace ObveVik.Packet
{
	public class ReceiveGetLastWeekRankerPacket : BaseFriendReceivePacket
	{
		public List<UserInfo> lstLastWeekSeasonRanker = new List<UserInfo>();
		public List<UserInfo> lstLastWeekAssetRanker = new List<UserInfo>();

		public ReceiveGetLastWeekRankerPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			// Both lists are only appended to and never cleared, so parsing a second reply into
			// the same instance keeps the first reply's entries.
			JSONArray lstLastWeekSeasonRankerArray = root["lstLastWeekSeasonRanker"].AsArray;
			foreach (JSONNode node in lstLastWeekSeasonRankerArray)
			{
				UserInfo info = new UserInfo();
				info.ParseJson(node);
				lstLastWeekSeasonRanker.Add(info);
			}

			JSONArray lstLastWeekAssetRankerArray = root["lstLastWeekAssetRanker"].AsArray;
			foreach (JSONNode node in lstLastWeekAssetRankerArray)
			{
				UserInfo info = new UserInfo();
				info.ParseJson(node);
				lstLastWeekAssetRanker.Add(info);
			}
		}
	}
}
