/// <summary>
/// A mission's completion condition: the log type and its argument, kept as long, int and text
/// so each log type can read the form it needs.
/// </summary>
public class MissionKeyValue
{
	public Define.MISSION_LOG_TYPE key;
	public long value;
	public int iValue;
	public string sValue;
}
