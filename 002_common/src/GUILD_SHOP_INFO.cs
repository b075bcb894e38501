/// <summary>
/// One product of the guild shop at a shop level (DataManager._guildShopInfoMap[level]); the list
/// is shown by displayOrder, equipped products first.
/// </summary>
public class GUILD_SHOP_INFO
{
    public int productID;
    public int displayOrder;
}
