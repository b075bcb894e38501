// Start item alerts of ingame_main.ShowStartItemAlert (its itemIdx): 4 plays INGAME_START_ITEM_INSTANCES_CITY_CONQUERED.
public enum GOODS_INFLUENCE_TYPE
{
	GIT_AUTO_BUILDING_UPGRADE = 4,	// 광역시
}
