/// <summary>
/// One level of the guild shop (DataManager._guildShopLevel, level 1 at index 0): the shop exp at
/// which the level starts and how many shop donations a member may make a day at this level.
/// </summary>
public class GUILD_SHOP_LEVEL_INFO
{
    public int level;
    public long limitExp;
    public int limitDonateCount;
}
