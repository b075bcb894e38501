/*
 * SkillCard pairs a player's owned skill card record (USER_ITEM_SKILL) with its ITEM_SKILLCARD
 * definition and exposes both through read-only accessors. Create looks up the definition by the
 * record's id and returns null when none is found, so callers must check the result.
 * SetUserItemSkillVaule overwrites the owned record field by field. The static inventory helpers
 * repeat Character's logic over the skill card inventory table and capacity.
 */
using System;
using GodLib;

public class SkillCard
{
    // Star levels of a card; the star objects are named by GetStarString (2star .. 6star).
    public enum eStar
    {
        star02 = 2,
        star06 = 6,
        /// <summary>
        /// End is one past the highest star value.
        /// </summary>
        End = 7,
    }

    /// <summary>
    /// Set only through Create or SetSkillCardInfo; properties that read the definition depend on
    /// it being set.
    /// </summary>
    ITEM_SKILLCARD _skillCardInfo;
    USER_ITEM_SKILL _userItemSkill;

    public ITEM_SKILLCARD skillCardInfo 
    { 
        get { return _skillCardInfo; }
    }
    public USER_ITEM_SKILL UserItemSkill
    {
        get { return _userItemSkill; }
    }

    public long seq { get { return _userItemSkill.seq; } }
    public int iteminfo_skill_ID { get { return _userItemSkill.iteminfo_skill_ID; } }
    public int enchant_exp { get { return _userItemSkill.enchant_exp; } }
    public int enchant_ability_id { get { return _userItemSkill.enchantAbilityID; } }
    public int enchant_count { get { return _userItemSkill.enchantCount; } }
    public int enchant_material_bonus_group { get { return _skillCardInfo.enchantMaterialBonusGroup; } }
    public int enchant_material_bonus_multiply { get { return _skillCardInfo.enchantMaterialBonusMultiply; } }
    public int max_enchant_count { get { return _skillCardInfo.maxEnchantCount; } }
    public int breakthrough { get { return _skillCardInfo.breakthrough; } }

    public long limittime { get { return _userItemSkill.limittime; } }
    public bool isLock	 { get { return _userItemSkill.locked; } set { _userItemSkill.locked = value; } }

    /// <summary>
    /// Copies each field into the existing record instead of replacing it. _skillCardInfo is left
    /// as is, even if iteminfo_skill_ID changes.
    /// </summary>
    public void SetUserItemSkillVaule(USER_ITEM_SKILL skill)
    {
        _userItemSkill.enchant_exp = skill.enchant_exp;
        _userItemSkill.enchantAbilityID = skill.enchantAbilityID;
        _userItemSkill.enchantCount = skill.enchantCount;
        _userItemSkill.iteminfo_skill_ID = skill.iteminfo_skill_ID;
        _userItemSkill.limittime = skill.limittime;
        _userItemSkill.locked = skill.locked;
        _userItemSkill.seq = skill.seq;
    }

    public void SetSkillCardInfo(ITEM_SKILLCARD skillCardInfo)
    {
        this._skillCardInfo = skillCardInfo;
    }

    /// <summary>
    /// Unlike Character.Create, a missing definition makes this return null rather than a
    /// half-built object. The log message reads the id through the record that was just assigned.
    /// </summary>
    public static SkillCard Create(USER_ITEM_SKILL skillcardData) 
    {
        SkillCard skillcard = new SkillCard();
        skillcard._userItemSkill = skillcardData;       

        ITEM_SKILLCARD skillCardInfo = null;
        if(!DataManager.instance.GetItemInfo(skillcardData.iteminfo_skill_ID, out skillCardInfo) )
        {
            MLog.LogCritical("not Found this SkillCard ID: " + skillcard.iteminfo_skill_ID);
            return null;
        }

        skillcard.SetSkillCardInfo(skillCardInfo);

		return skillcard;
	}


    public static Define.ITEM_TYPE _buyInvenPriceType
    {
        get { return (Define.ITEM_TYPE)DataManager.instance._skillCardInventoryInfoList[0].sell_ItemType; }
    }

    /// <summary>
    /// Returns the price on the row after the one matching the current capacity. Gives -1 when the
    /// capacity matches no row or is already on the last row.
    /// </summary>
    public static long _buyInvenPrice
    {
        get
        {
            int curMaxInven = GameGlobal.Instance().InventoryCount.max_skillcard;
            int idx = DataManager.instance._skillCardInventoryInfoList.FindIndex(x => x.max_inventory == curMaxInven);
            if (idx == -1) return -1;
            if (idx + 1 == DataManager.instance._skillCardInventoryInfoList.Count) return -1;
            return DataManager.instance._skillCardInventoryInfoList[idx + 1].sell_ItemValue;
        }
    }

    /// <summary>
    /// Same as _buyInvenPrice's lookup, but at the last row it returns the current capacity rather
    /// than -1.
    /// </summary>
    public static int GetNextLevelInventoryCount()
    {
        int curMaxInven = GameGlobal.Instance().InventoryCount.max_skillcard;
        int idx = DataManager.instance._skillCardInventoryInfoList.FindIndex(x => x.max_inventory == curMaxInven);
        if (idx == -1) return -1;
        if (idx + 1 == DataManager.instance._skillCardInventoryInfoList.Count)
            return DataManager.instance._skillCardInventoryInfoList[idx].max_inventory;
        return DataManager.instance._skillCardInventoryInfoList[idx + 1].max_inventory;
    }
    
    public static bool IsMaxLevelInventory()
    {
        if (GameGlobal.Instance().InventoryCount.max_skillcard >= GetMaxLevelInventory())
            return true;

        return false;
    }

    /// <summary>
    /// Requires at least one row in the skill card inventory table.
    /// </summary>
    public static int GetMaxLevelInventory()
    {
        int lastIdx = DataManager.instance._skillCardInventoryInfoList.Count;
        return DataManager.instance._skillCardInventoryInfoList[lastIdx - 1].max_inventory;
    }

    public static string GetStarString(int level)    
    {
        // Example: level 3 gives "3star", and level 8 is clamped to "6star".
        return String.Format("{0}star", Math.Min(level, 6)); //6성 까지만 있다.
    }
}
