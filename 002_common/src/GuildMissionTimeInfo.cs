using SimpleJSON;

/// <summary>
/// When the current daily and weekly guild missions end (UTC seconds).
/// </summary>
public class GuildMissionTimeInfo
{
	public long guild_mission_daily_endtime;
	public long guild_mission_weekly_endtime;

	public void ParseJson(JSONNode node)
	{
		guild_mission_daily_endtime = node["guild_mission_daily_endtime"].AsLong;
		guild_mission_weekly_endtime = node["guild_mission_weekly_endtime"].AsLong;
	}
}
