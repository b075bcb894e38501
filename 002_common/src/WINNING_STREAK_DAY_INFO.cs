/// <summary>
/// One day of the winning-streak channel: the map played, the bonus abilities and the recommended
/// characters shown for it, and the hour offset at which the day's channel closes.
/// </summary>
public class WINNING_STREAK_DAY_INFO
{
    public int mapID;
    public WINNING_STREAK_BUFF_ABILITY_INFO[] buffAbilityList;
    public int[] buffCharacterList;
    public int closeHourOffset;
}
