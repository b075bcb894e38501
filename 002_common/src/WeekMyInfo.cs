using SimpleJSON;

/// <summary>
/// The player's own place in a weekly ranking.
/// </summary>
public class WeekMyInfo
{
	public int rank;
	public long rankpoint;

	public void ParseJson(JSONNode node)
	{
		rank = node["rank"].AsInt;
		rankpoint = node["rankpoint"].AsLong;
	}
}
