/// <summary>
/// The reward box shown for a winning count: its string key, its sprite and its box effect
/// (uiBonusType 0 shows none, N shows effect N).
/// </summary>
public class WINNING_STREAK_DAY_REWARD_INFO
{
    public string titleStringIndex;
    public string displayResource;
    public int uiBonusType;
}
