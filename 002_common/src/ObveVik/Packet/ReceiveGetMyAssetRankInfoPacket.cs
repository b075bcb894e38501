/*
 * Reply with the user's asset rank for last and current week: after the base parse, two WeekMyInfo
 * objects each parse their own sub-node, then lastRankName is read as a string and thisWeekTime
 * and nextWeekTime as longs.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetMyAssetRankInfoPacket : BaseFriendReceivePacket
	{
		public WeekMyInfo lastWeekMyInfo = new WeekMyInfo();
		public WeekMyInfo curWeekMyInfo = new WeekMyInfo();
		public string lastRankName = string.Empty;
		public long thisWeekTime;
		public long nextWeekTime;

		public ReceiveGetMyAssetRankInfoPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			lastWeekMyInfo.ParseJson(root["lastWeekMyInfo"]);
			curWeekMyInfo.ParseJson(root["curWeekMyInfo"]);
			lastRankName = root["lastRankName"].Value;
			thisWeekTime = root["thisWeekTime"].AsLong;
			nextWeekTime = root["nextWeekTime"].AsLong;
		}
	}
}
