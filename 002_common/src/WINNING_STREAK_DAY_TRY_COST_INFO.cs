/// <summary>
/// The cost of a winning-streak try by retry count; an item type of -1 means no such cost.
/// </summary>
public class WINNING_STREAK_DAY_TRY_COST_INFO
{
    public int costItemType1;
    public long costItemValue1;
    public int costItemType2;
    public long costItemValue2;
}
