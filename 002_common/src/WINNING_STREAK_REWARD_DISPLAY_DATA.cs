/// <summary>
/// One line of a winning-streak reward list: the item sprite and the string key of its text.
/// </summary>
public class WINNING_STREAK_REWARD_DISPLAY_DATA
{
    public string item_type_res_path;
    public string item_desc_key;
}
