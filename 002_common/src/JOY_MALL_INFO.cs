/// <summary>
/// One joy mall product sold at a single price, with up to three rewards (the hot deal and the
/// package popup). displayResource names a ticket image under Sprite/icon_group/img_shop; when it
/// is empty the first reward is shown as a character or skill card.
/// </summary>
public class JOY_MALL_INFO
{
    public int productID = -1;
    public string nameIndex = string.Empty;
    public string displayResource = string.Empty;
    public int vipGrade = -1;

    /// <summary>
    /// Three reward slots; a slot with reward_iteminfoID 0 or less is unused.
    /// </summary>
    public REWARD_ITEM_INFO[] rewardItemInfo = new REWARD_ITEM_INFO[3];

    public int sell_ItemType = -1;
    public long sell_value = -1;

    public JOY_MALL_INFO()
    {
        for (int i = 0; i < rewardItemInfo.Length; i++)
            rewardItemInfo[i] = new REWARD_ITEM_INFO();
    }
}
