/*
 * Reply with the user's rank for last and current week: after the base parse, two WeekMyInfo
 * objects each parse their own sub-node, then thisWeekTime and nextWeekTime are read as longs.
 */
using SimpleJSON;

namespace ObveVik.Packet
{
	public class ReceiveGetMyRankInfoPacket : BaseFriendReceivePacket
	{
		public WeekMyInfo lastWeekMyInfo = new WeekMyInfo();
		public WeekMyInfo curWeekMyInfo = new WeekMyInfo();
		public long thisWeekTime;
		public long nextWeekTime;

		public ReceiveGetMyRankInfoPacket() : base()
		{
		}

		public override void JsonToPacket(JSONNode root)
		{
			base.JsonToPacket(root);
			lastWeekMyInfo.ParseJson(root["lastWeekMyInfo"]);
			curWeekMyInfo.ParseJson(root["curWeekMyInfo"]);
			thisWeekTime = root["thisWeekTime"].AsLong;
			nextWeekTime = root["nextWeekTime"].AsLong;
		}
	}
}
