using SimpleJSON;

/// <summary>
/// One post on the guild board.
/// </summary>
public class GuildBoardInfo
{
	public long userKey;
	public long dateTime;
	public string comment;

	public void ParseJson(JSONNode node)
	{
		userKey = node["userKey"].AsLong;
		dateTime = node["dateTime"].AsLong;
		comment = node["comment"].Value;
	}
}
