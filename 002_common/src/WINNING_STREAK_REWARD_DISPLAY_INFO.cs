using System.Collections.Generic;

/// <summary>
/// The reward list shown for a winning count. Only the first reward_count lines of
/// display_data_list are shown.
/// </summary>
public class WINNING_STREAK_REWARD_DISPLAY_INFO
{
    public int winning_count;
    public int reward_count;
    public List<WINNING_STREAK_REWARD_DISPLAY_DATA> display_data_list = new List<WINNING_STREAK_REWARD_DISPLAY_DATA>();
}
