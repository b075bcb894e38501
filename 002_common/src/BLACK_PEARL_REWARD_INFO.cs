using GodLib;

/// <summary>
/// 블랙진주 지급 정보.
/// </summary>
public class BLACK_PEARL_REWARD_INFO
{
    public int index;                           // 인덱스
    public long limitBlackPearlValue;           // 제한
    public REWARD_ITEM_INFO rewardItemInfo;     // 보상 정보

    /// <summary>
    /// rewardItemInfo is created here, so it is never null on a new record.
    /// </summary>
    public BLACK_PEARL_REWARD_INFO()
    {
        index = 0;
        limitBlackPearlValue = 0;
        rewardItemInfo = new REWARD_ITEM_INFO();
    }
}
