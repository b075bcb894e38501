/// <summary>
/// Global data keys counted from 900: GuildManager reads row (key - 900) of
/// DataManager._globalDataList. Rows 15-17 are guild values; the join limit time takes row 18,
/// a row no other code reads.
/// </summary>
public enum GlobalData
{
	GUILD_JOIN_LIMIT_TIME = 918,
}
