/// <summary>
/// Holds one stat buff: an index, a value, a time window and string keys.
/// </summary>
public class CHARACTER_STAT_BUFF_INFO
{
    public int index;
    public int stat_value;
    public string start_time;
    public string end_time;
    public string stat_string_key;
    public string time_string_key;
}
