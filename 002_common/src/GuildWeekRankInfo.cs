using SimpleJSON;

/// <summary>
/// The guild week schedule: this week's match window, the next week's start, up to four match
/// rounds (offsets in seconds from thisWeekStartTime, [start, end], -1 when there is no such
/// round), the reward delay and the current rank names.
/// </summary>
public class GuildWeekRankInfo
{
	public long thisWeekStartTime;
	public long thisWeekEndTime;
	public long nextWeekStartTime;
	public long[,] matchableSeconds = new long[4, 2];
	public int rewardHour;
	public string curRankName;
	public long curOpRankName;
	public long nextOpRankName;

	public void ParseJson(JSONNode node)
	{
		thisWeekStartTime = node["thisWeekStartTime"].AsLong;
		thisWeekEndTime = node["thisWeekEndTime"].AsLong;
		nextWeekStartTime = node["nextWeekStartTime"].AsLong;
		rewardHour = node["rewardHour"].AsInt;
		curRankName = node["curRankName"].Value;
		curOpRankName = node["curOpRankName"].AsLong;
		nextOpRankName = node["nextOpRankName"].AsLong;

		JSONArray arr = node["matchableSeconds"].AsArray;
		for (int i = 0; i < matchableSeconds.GetLength(0); ++i)
		{
			bool hasRound = arr != null && i < arr.Count;
			matchableSeconds[i, 0] = hasRound ? arr[i][0].AsLong : -1;
			matchableSeconds[i, 1] = hasRound ? arr[i][1].AsLong : -1;
		}
	}
}
