/// <summary>
/// What a member gives to donate to the guild shop (DataManager._guildShopDonate): donate_value of
/// the item donate_itemType / donate_itemInfoID, for rewardInfo and addDonatePoint.
/// </summary>
public class GUILD_SHOP_DONATE_INFO
{
    public Define.ITEM_TYPE donate_itemType;
    public int donate_itemInfoID;
    public long donate_value;
    public REWARD_ITEM_INFO rewardInfo = new REWARD_ITEM_INFO();
    public long addDonatePoint;
}
