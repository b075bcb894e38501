/*
 * Character wraps a player's owned character record (USER_ITEM_CHARACTER) and its item definition,
 * and derives level, prices, skill and ability values from DataManager tables on every read
 * instead of caching them. Level comes from stored exp through ExpToLevel, and most other values
 * are indexed by that level and by grade. The static helpers cover the character inventory upgrade
 * table, the stat widgets shown for a character, and grade tiers. GetAbility stacks the table
 * value, an event buff and the equipped title buff. Create must be used to build instances,
 * because it fills both records that the instance properties read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GodLib;

[Serializable]
public class Character
{
    /// <summary>
    /// The position of each entry is the index that GetAbility(int index, ...) expects, so there
    /// are 11 valid indices (0..10) and reordering the array changes which stat each index returns.
    /// </summary>
    public static Define.ABILITY_TYPE[] _arrCharacterAbility = new Define.ABILITY_TYPE[] { Define.ABILITY_TYPE.ABILITY_START_MONEY_BONUS, Define.ABILITY_TYPE.ABILITY_PRISON_DISCOUNT, Define.ABILITY_TYPE.ABILITY_MINI_BATTLE_REWARD_INCREASE, Define.ABILITY_TYPE.ABILITY_TAX_DISCOUNT, Define.ABILITY_TYPE.ABILITY_RESORT_TOLL_INCREASE, Define.ABILITY_TYPE.ABILITY_DEAL_TOLL_INCREASE, Define.ABILITY_TYPE.ABILITY_TOLL_DISCOUNT, Define.ABILITY_TYPE.ABILITY_LP_POINT_INCREASE_MAP, Define.ABILITY_TYPE.ABILITY_LOAN_INCREASE,
                                                                                                                Define.ABILITY_TYPE.ABILITY_COLOR_MONOPOLY_TOLL_INCREASE, Define.ABILITY_TYPE.ABILITY_GOLDENCOW_TOLL_INCREASE };
    /// <summary>
    /// Finds the inventory table row whose max_inventory equals the current capacity and returns
    /// the price on the following row. Example: with rows of 50, 60 and 70, a capacity of 60 gives
    /// the price on the 70 row, while a capacity of 70 or 55 gives -1.
    /// </summary>
    public static long _buyInvenPrice
    {
        get
        {
            int curMaxInven = GameGlobal.Instance().InventoryCount.max_character;
            int idx = DataManager.instance._characterInventoryInfoList.FindIndex(x => x.max_inventory == curMaxInven);
            if (idx == -1) return -1;
            if (idx + 1 == DataManager.instance._characterInventoryInfoList.Count) return -1;
            return DataManager.instance._characterInventoryInfoList[idx + 1].sell_ItemValue;
        }
    }
    public static Define.ITEM_TYPE _buyInvenPriceType
    {
        // Only the first table row is read, so every upgrade step is reported with that row's
        // currency.
        get { return (Define.ITEM_TYPE)DataManager.instance._characterInventoryInfoList[0].sell_ItemType; }
    }
    /// <summary>
    /// Uses the same row lookup as _buyInvenPrice, but at the last row it returns the current row's
    /// capacity instead of -1. It returns -1 only when the current capacity matches no row.
    /// </summary>
    public static int GetNextLevelInventoryCount()
    {
        int curMaxInven = GameGlobal.Instance().InventoryCount.max_character;
        int idx = DataManager.instance._characterInventoryInfoList.FindIndex(x => x.max_inventory == curMaxInven);
        if (idx == -1) return -1;
        if (idx + 1 == DataManager.instance._characterInventoryInfoList.Count)
            return DataManager.instance._characterInventoryInfoList[idx].max_inventory;
        return DataManager.instance._characterInventoryInfoList[idx + 1].max_inventory;
    }

    public static bool IsMaxLevelInventory()
    {
        if (GameGlobal.Instance().InventoryCount.max_character >= GetMaxLevelInventory())
            return true;

        return false;
    }

    /// <summary>
    /// Reads the last row, so the inventory table must hold at least one row or the index becomes
    /// -1.
    /// </summary>
    public static int GetMaxLevelInventory()
    {
        int lastIdx = DataManager.instance._characterInventoryInfoList.Count;
        return DataManager.instance._characterInventoryInfoList[lastIdx - 1].max_inventory;
    }

    /// <summary>
    /// 캐릭터 레벨 정보로 statasetInfo 수정.
    /// </summary>
    public static void SetStatInfo(List<CHARACTER_ABILITY> list, CharacterStatInfo[] statInfos, CharacterStatInfo statInfoMap, int charLevel)
    {
        // The map widget is hidden up front and is only shown again if a positive
        // LP_POINT_INCREASE_MAP ability is found. charLevel is 1-based because abilityValue is
        // indexed with charLevel - 1.
        statInfoMap._go.SetActive(false);
        int infoIdx = 0;
        bool existAbilityMap = false;
        for (int i = 0; i < list.Count; ++i)
        {
            string statname = StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)list[i].abilityType);

            int value = list[i].abilityValue[charLevel - 1];

            // Abilities with a zero or negative value at this level take no slot, and once six
            // regular slots are filled any further abilities are dropped.
            if (value <= 0) continue;
            if (infoIdx >= 6) continue;

            // The map ability shows in its own widget with the map name formatted into the ability
            // label, and slot 5 is hidden to make room for it.
            if (list[i].abilityType == (int)Define.ABILITY_TYPE.ABILITY_LP_POINT_INCREASE_MAP)
            {
                statInfoMap._go.SetActive(true);
                statInfos[5]._go.SetActive(false);

                statname = string.Format(statname, StringManager.Instance().GetStringMap(list[i].abilityTypeValue));
                statInfoMap.SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), null);
                existAbilityMap = true;
            }
            else
            {
                statInfos[infoIdx].gameObject.SetActive(true);
                statInfos[infoIdx].SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX));
                ++infoIdx;
            }
        }


        // Hides every regular slot that was not filled, starting at the first unused index.
        for (int i = infoIdx; i < statInfos.Length; ++i)
            statInfos[i].transform.gameObject.SetActive(false);

        // Slot 5 is hidden again because the else branch may have filled it after the map branch
        // hid it. With no map ability and exactly six list entries, slot 5 is forced visible even
        // if the loop above hid it.
        if (existAbilityMap)
            statInfos[5]._go.SetActive(false);
        else if (list.Count == 6)
            statInfos[5]._go.SetActive(true);
    }

    /// <summary>
    /// Works like the level-based overload but takes the level from character._level, and fills a
    /// second widget set (statUpgradeInfos) in step with statInfos. When isEnchantResult is true,
    /// each slot's SetVal gets the matching goEnchantPlusStats object, whose index is aligned with
    /// infoIdx. The trailing hide loop touches statInfos only.
    /// </summary>
    public static void SetStatInfo(List<CHARACTER_ABILITY> list, CharacterStatInfo[] statInfos, CharacterStatInfo statInfoMap, Character character, bool isEnchantResult, CharacterStatInfo[] statUpgradeInfos, CharacterStatInfo statUpgradeInfoMap, GameObject[] goEnchantPlusStats, GameObject goEnchantPlusStatMap)
    {
        statInfoMap._go.SetActive(false);
        int infoIdx = 0;
        bool existAbilityMap = false;

        for (int i = 0; i < list.Count; ++i)
        {
            string statname = StringManager.Instance().GetAbilityName((Define.ABILITY_TYPE)list[i].abilityType);

            int value = list[i].abilityValue[character._level - 1];

            if (value <= 0) continue;
            if (infoIdx >= 6) continue;

            if (list[i].abilityType == (int)Define.ABILITY_TYPE.ABILITY_LP_POINT_INCREASE_MAP)
            {
                statInfoMap._go.SetActive(true);
                statInfos[5]._go.SetActive(false);
                statname = string.Format(statname, StringManager.Instance().GetStringMap(list[i].abilityTypeValue));
                statInfoMap.SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), null);
                if (isEnchantResult)
                    statUpgradeInfoMap.SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), goEnchantPlusStatMap);
                else
                    statUpgradeInfoMap.SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), null);
                existAbilityMap = true;
            }
            else
            {
                statInfos[infoIdx].transform.gameObject.SetActive(true);
                statInfos[infoIdx].SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), null);
                statUpgradeInfos[infoIdx].transform.gameObject.SetActive(true);
                if (isEnchantResult)
                    statUpgradeInfos[infoIdx].SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), goEnchantPlusStats[infoIdx]);
                else
                    statUpgradeInfos[infoIdx].SetVal(statname, value, DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHARACTER_STAT_MAX), null);
                ++infoIdx;
            }
        }

        for (int i = infoIdx; i < statInfos.Length; ++i)
            statInfos[i].transform.gameObject.SetActive(false);

        if (existAbilityMap)
        {
            statInfos[5]._go.SetActive(false);
            statUpgradeInfos[5]._go.SetActive(false);
        }
    }

	/// <summary>
	/// These accessors read straight through to userItemCharacter, so they reflect any change made
	/// to that record.
	/// </summary>
	public long seq         { get { return userItemCharacter.seq; } }
	public int  iteminfo_char_ID { get { return userItemCharacter.iteminfo_char_ID; } }
    public Define.CHARACTER_GRADE_TYPE grade     { get { return (Define.CHARACTER_GRADE_TYPE)userItemCharacter.grade; } }
	public long _exp      	 { get { return userItemCharacter.exp; } }
    /// <summary>
    /// Star count is grade + 2, so grade value 0 shows 2 stars.
    /// </summary>
    public int _star         { get { return userItemCharacter.grade + 2; } }

    public static Define.ITEM_TYPE _enchantPriceType { get { return (Define.ITEM_TYPE)DataManager.instance._characterdataInfo.enchant_pricetype; } }
    public long _sellPrice       { get { return _levelInfo.sell_ItemValue; } }
    public long _enchantExp      { get { return _levelInfo.enchantexp; } }
    /// <summary>
    /// Example: an enchant_pricevalue of 10 and an _enchantExp of 30 give a price of 300.
    /// </summary>
    public long _enchantPrice    { get { return DataManager.instance._characterdataInfo.enchant_pricevalue * _enchantExp; } }
	public long _evolvePrice     { get { return DataManager.instance._charEnchantInfoList[(int)grade].smelt_ItemValue; } }
    public Define.ITEM_TYPE _evolvePriceType    { get { return (Define.ITEM_TYPE)DataManager.instance._charEnchantInfoList[(int)grade].smelt_ItemType; } }
    public ITEM_CHARACTER charaterInfo;
	public bool         isNew;
    public USER_ITEM_CHARACTER userItemCharacter;
    /// <summary>
    /// Stays -1 unless Create copies the record's limittime.
    /// </summary>
    public long limittime = -1;

    /// <summary>
    /// Recomputed from exp on every read, so it follows exp changes without any refresh.
    /// </summary>
    public int _level       { get { return ExpToLevel(iteminfo_char_ID, grade, _exp); } }
    public int _skillID
    {
        get
        {
            return GetCharacterSkillID(iteminfo_char_ID, (int)grade);
        }
    }

    /// <summary>
    /// Returns -1 when DataManager has no skill entry for this id and grade. The default grade of
    /// -1 is passed on unchanged to the lookup.
    /// </summary>
    public static int GetCharacterSkillID(int id, int grade = -1)
    {
        var skill = DataManager.instance.GetCharacterSkillInfo(id, grade);
        if (skill == null) return -1;

        return skill.skillID;
    }

    public bool _hasSkill
    {
        get
        {
            // A positive hidden_card counts as having a skill even when no skill id is found.
            if (userItemCharacter.hidden_card > 0) return true;
            return _skillID > 0;
        }
    }
    public bool _canUseSkill
    {
        get
        {
            return CanUseSkill(iteminfo_char_ID, (int)grade);
        }
    }
    
    /// <summary>
    /// True exactly when a skill entry exists for the id and grade; the entry's contents are not
    /// checked.
    /// </summary>
    public static bool CanUseSkill(int id, int grade)
    {
        var skill = DataManager.instance.GetCharacterSkillInfo(id, grade);
        if (skill == null) return false;

        return true;
    }

    [Obsolete("Use _level instead")]
	public long enchant_value
    {
        get { return _level; }
    }
    
    /// <summary>
    /// Indexes the level map by the definition's levelIndex, then by the 0-based level, then by
    /// grade. Any exception during the lookup is logged and null is returned. For example, when
    /// ExpToLevel fails and gives level 0, the index is -1.
    /// </summary>
    CHARACTER_LEVEL _levelInfo
    {
        get
        {
            CHARACTER_LEVEL charLevel = null;
            try
            {
                charLevel = DataManager.instance._characterLevelMap[charaterInfo.levelIndex][_level - 1].levelInfo[userItemCharacter.grade];
            }
            catch (Exception e) 
            {
                util.Unused(e);
                MLog.LogError(string.Format("CHARACTER_LEVEL get failed. {0}:{1}:{2}", this.charaterInfo.levelIndex, this._level, this.userItemCharacter.grade)); 
            }
            return charLevel;
        }
    }
	
	public bool _isPlus { get { return charaterInfo.plus_flag == 0 ? false : true; } }

	/// <summary>
	/// The character is returned even when the definition lookup fails. The failure is only logged,
	/// and charaterInfo then holds whatever GetItemInfo wrote to the out parameter.
	/// </summary>
	public static Character Create(USER_ITEM_CHARACTER characterData, bool isNew = false)
	{
		Character character = new Character ();
		character.userItemCharacter = characterData;       
        character.limittime = characterData.limittime;
        character.isNew = isNew;

        if (!DataManager.instance.GetItemInfo(characterData.iteminfo_char_ID, out character.charaterInfo))
            MLog.LogCritical("Character.Create failed ID :" + characterData.iteminfo_char_ID);
		return character;
	}

    public bool isLock
    {
        get { return userItemCharacter.locked; }
        // Writes directly into the owned record, so the lock state lives in userItemCharacter.
        set { userItemCharacter.locked = value; }
    }
    
    public static bool IsHighGrade(Define.CHARACTER_GRADE_TYPE grade)
    {
        // High grades are the seven enum members 6 through 12, listed explicitly.
        bool bIsHighGrade = grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8
            || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_9 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12;
        return bIsHighGrade;
    }
    
    public static bool Is6Star(Define.CHARACTER_GRADE_TYPE grade)
    {
        // Compares the enum's integer value against 7, rather than listing members as IsHighGrade
        // does.
        return (int)grade >= 7;
    }
    public static bool IsGoldGrade(Define.CHARACTER_GRADE_TYPE grade)
    {
        // Each of the gold, platinum and diamond tiers matches two grade members, four apart
        // (6/10, 7/11, 8/12).
        return grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_6 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_10;
    }
    public static bool IsPlatinumGrade(Define.CHARACTER_GRADE_TYPE grade)
    {
        return grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_7 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_11;
    }
    public static bool IsDiamondGrade(Define.CHARACTER_GRADE_TYPE grade)
    {
        return grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_8 || grade == Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_12;
    }
    public int GetAbility(int index) { return GetAbility(index, userItemCharacter.iteminfo_char_ID, (Define.CHARACTER_GRADE_TYPE)userItemCharacter.grade, userItemCharacter.exp); }
    /// <summary>
    /// The base value comes from the table at the level derived from exp. Example: a base of 10, an
    /// event buff of 2 and a matching title entry of 5 give 17, while ignoreCharacterTitleBuff
    /// returns 12.
    /// </summary>
    public static int GetAbility(int index, int charID, Define.CHARACTER_GRADE_TYPE grade, long exp, bool ignoreCharacterTitleBuff = false)
    {
        var type = _arrCharacterAbility[index];
        var ability = DataManager.instance.GetCharacterAbilityValue(type, (int)grade, ExpToLevel(charID, grade, exp), charID);

        // 이벤트 스텟 버프
        int buff = 0;
        // The event buff is only added when the stat has a positive base value, so stats the
        // character lacks stay at zero.
        if (ability > 0)
            buff = DataManager.instance.GetCharacterEventStatBuff(charID, TimeManager.GetCurrntUTCTime());
        int total = ability + buff;
        int totalWithTitle = total;
        if (!ignoreCharacterTitleBuff)
        {
            if (GameGlobal.Instance().EquipInfo.titleID > 0)
            {
                var titleInfo = DataManager.instance.GetCharacterTitleInfo(GameGlobal.Instance().EquipInfo.titleID);
                // Only the first three title ability entries are checked. The first entry matching
                // this stat or ABILITY_ALL_CHAR_STAT is added once, then the loop stops.
                for (int i = 0; i < 3; ++i)
                {
                    if ((int)type == titleInfo.titleAbilityInfo[i].abilityType || titleInfo.titleAbilityInfo[i].abilityType == (int)Define.ABILITY_TYPE.ABILITY_ALL_CHAR_STAT)
                    {
                        totalWithTitle = total + titleInfo.titleAbilityInfo[i].abilityValue;
                        break;
                    }
                }
            }
        }
        return totalWithTitle;
    }

    /// <summary>
    /// Same stacking as the index overload, but the stat is passed directly instead of looked up in
    /// _arrCharacterAbility.
    /// </summary>
    public static int GetAbility(Define.ABILITY_TYPE type, int charID, Define.CHARACTER_GRADE_TYPE grade, long exp, bool ignoreCharacterTitleBuff = false)
    {
        var ability = DataManager.instance.GetCharacterAbilityValue(type, (int)grade, ExpToLevel(charID, grade, exp), charID);

        // 이벤트 스텟 버프
        int buff = 0;
        if (ability > 0)
            buff = DataManager.instance.GetCharacterEventStatBuff(charID, TimeManager.GetCurrntUTCTime());
        int total = ability + buff;
        int totalWithTitle = total;
        if (!ignoreCharacterTitleBuff)
        {
            if (GameGlobal.Instance().EquipInfo.titleID > 0)
            {
                var titleInfo = DataManager.instance.GetCharacterTitleInfo(GameGlobal.Instance().EquipInfo.titleID);
                // There is no break, so each matching entry replaces totalWithTitle. Example:
                // entries of +3 for this stat and +5 for all stats give total + 5.
                for (int i = 0; i < 3; ++i)
                {
                    if ((int)type == titleInfo.titleAbilityInfo[i].abilityType || titleInfo.titleAbilityInfo[i].abilityType == (int)Define.ABILITY_TYPE.ABILITY_ALL_CHAR_STAT)
                    {
                        totalWithTitle = total + titleInfo.titleAbilityInfo[i].abilityValue;
                    }
                }
            }
        }
        return totalWithTitle;
    }
    

    /// <summary>
    /// Returns the exp threshold for entering the level, with levels at or above the grade cap
    /// clamped to the cap. Level 0 needs no table lookup and gives 0.
    /// </summary>
    public static long LevelToExpMin(int itemInfoID, Define.CHARACTER_GRADE_TYPE grade, int level)
    {
        if (level == 0) return 0;

        int maxLevel = MaxLevel(grade);
        if (level >= maxLevel) // max value
            return DataManager.instance.GetCharacterLevel(itemInfoID, grade, maxLevel).exp;

        return DataManager.instance.GetCharacterLevel(itemInfoID, grade, level).exp;
    }
    public static long LevelToExpMax(int itemInfoID, Define.CHARACTER_GRADE_TYPE grade, int level)
    {
        int maxLevel = MaxLevel(grade);
        if (level >= maxLevel) // max value
            return DataManager.instance.GetCharacterLevel(itemInfoID, grade, maxLevel).exp;

        // The level's upper bound is one below the next level's threshold. Example: thresholds of
        // 100 and 250 for levels 3 and 4 give a range of 100..249 for level 3.
        return DataManager.instance.GetCharacterLevel(itemInfoID, grade, level + 1).exp - 1;
    }

    public static int ExpToLevel(int itemInfoID, Define.CHARACTER_GRADE_TYPE grade, long exp)
    {
        if ((int)grade < 0) return 0;
        // Exp at or beyond the cap threshold returns the cap level without a table scan.
        if (MaxExp(itemInfoID, grade) <= exp) return MaxLevel(grade);

        var levelInfoList = DataManager.instance.GetCharacterLevelInfoList(itemInfoID);
        // Scans consecutive rows for the pair whose thresholds bracket exp and returns the 1-based
        // level. Example: thresholds of 0, 100 and 250 with an exp of 120 match i = 2.
        for (int i = 1; i < levelInfoList.Count; ++i)
        {
            long exp_cur = levelInfoList[i - 1].levelInfo[(int)grade].exp;
            long exp_next = levelInfoList[i].levelInfo[(int)grade].exp;
            if (exp_cur <= exp && exp < exp_next)
                return i;
        }
        // Reached when no row pair brackets exp, for example when exp is below the first
        // threshold. Callers then get level 0.
        MLog.LogError(string.Format("character level is 0. id:{0}, exp:{1}", itemInfoID, exp));
        return 0;
    }

    public static Define.CHARACTER_GRADE_TYPE MaxGrade()
    {
        // Returns the index of the first row marked inactive, and falls back to
        // CHARACTER_GRADE_TYPE_BEGIN when every row is active.
        for (int i = 0; i < DataManager.instance._charEnchantInfoList.Count; ++i)
        {
            if (DataManager.instance._charEnchantInfoList[i].active == 0)
                return (Define.CHARACTER_GRADE_TYPE)i;
        }

        return Define.CHARACTER_GRADE_TYPE.CHARACTER_GRADE_TYPE_BEGIN;
    }

    public static int MaxLevel(Define.CHARACTER_GRADE_TYPE grade)
    {
        return DataManager.instance._charEnchantInfoList[(int)grade].limitLevel;
    }
    public static long MaxExp(int itemInfoID, Define.CHARACTER_GRADE_TYPE grade)
    {
        int maxLevel = MaxLevel(grade);
        var levelInfoList = DataManager.instance.GetCharacterLevelInfoList(itemInfoID);
        // maxLevel is 1-based, so row maxLevel - 1 holds the exp needed to reach the cap.
        return levelInfoList[maxLevel - 1].levelInfo[(int)grade].exp;
    }
}
