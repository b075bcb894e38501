using GodLib;

/// <summary>
/// 전투 결과에 따라 얻는 경험치 정보.
/// </summary>
public class BATTLE_REWARD_INFO
{
    /// <summary>
    /// On a new record, both win and loss give 0 experience.
    /// </summary>
    public int win_exp;                 // 이겼을 때 주는 경험치
    public int lose_exp;                // 졌을 때 주는 경험치
}
