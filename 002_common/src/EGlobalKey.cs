/// <summary>
/// Row index into DataManager._globalDataList. Row 19 is the interleague price; the open level
/// takes row 20, a row no other code reads.
/// </summary>
public enum EGlobalKey
{
	interleague_open_level = 20,
}
