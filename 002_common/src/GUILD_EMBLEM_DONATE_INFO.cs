/// <summary>
/// What a member gives to donate to a guild emblem (DataManager._guildEmblemDonateMap[emblemID]):
/// donate_ItemValue of the item donate_itemType / donate_itemInfoID, for rewardInfo and
/// addDonatePoint.
/// </summary>
public class GUILD_EMBLEM_DONATE_INFO
{
    public Define.ITEM_TYPE donate_itemType;
    public int donate_itemInfoID;
    public long donate_ItemValue;
    public REWARD_ITEM_INFO rewardInfo = new REWARD_ITEM_INFO();
    public long addDonatePoint;
}
