// Slot counts of the skill card, goods and resell packets (the callers fill arrays of these sizes).
public enum GLOBALCONST
{
	MAX_INPUT_MIX_SLOT = 6,			// GUISkillMix, GUISkillMixMileage
	MAX_EQUIP_SKILL_SLOT = 9,		// GUISkillEquip
	MAX_RESELL_SLOT = 10,			// GUIGoodsSell
	MAX_ENCHANT_SKILL_SLOT = 20,	// GUIgoodsEnchant
}
