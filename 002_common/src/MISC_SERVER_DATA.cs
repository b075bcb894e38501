/// <summary>
/// Indices 0 to 5: item type, info and value for two reward groups.
/// </summary>
public enum MISC_SERVER_DATA {
	SkillCardRating_Reward_ItemType = 0,
	SkillCardRating_Reward_ItemInfo,
	SkillCardRating_Reward_ItemValue,
	GoodsRating_Reward_ItemType,
	GoodsRating_Reward_ItemInfo,
	GoodsRating_Reward_ItemValue,
};
