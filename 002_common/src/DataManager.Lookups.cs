public partial class DataManager : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Looks up the tier row and builds a display price from it. An unknown tier gives an empty
    /// string. The SDK market is checked first, then the China build flag, then the UI language,
    /// and the first match wins. Numeric columns go through TryParse and are formatted with "N0" in
    /// the ResourceManager culture: grouped digits, no decimals. For example, priceYen "1200" shows
    /// as "￥1,200" in a culture that uses comma grouping.
    /// </summary>
    public string GetPriceTierString(int tier) {
        if (!_priceTierMap.ContainsKey(tier)) {
            return string.Empty;
        }
        PRICE_TIER priceTier = _priceTierMap[tier];
        // Every path inside this branch returns, so the Market.AppStore build never reaches the
        // MyCard or general checks further down.
        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.AppStore) {
            if (BuildSetting._isChina) {
                int price = 0;
                // TryParse leaves price at 0 when the text is not an integer, so a bad cell shows
                // as "0元" rather than throwing.
                int.TryParse(priceTier.priceRMB, out price);
                return string.Format("{0}元", price.ToString("N0", ResourceManager.GetCultureInfo()));
            }
            // In this market the Korean price comes from the priceApple column. The general branch
            // below reads priceWon instead.
            if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN) {
                int price = 0;
                int.TryParse(priceTier.priceApple, out price);
                return string.Format("￦{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
            }
            if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE) {
                int price = 0;
                int.TryParse(priceTier.priceYen, out price);
                return string.Format("￥{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
            }
            // The && short-circuits, so GetMCC is only called when the language is Taiwan. Its
            // result is compared as an exact string.
            if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN && DradevoController.instance.GetMCC() == "454") {
                int price = 0;
                int.TryParse(priceTier.priceHK, out price);
                return string.Format("HK＄{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
            }
            // The dollar fallback inserts priceDollar text as stored, without parsing, so any
            // decimals in the table are kept as written.
            return string.Format("＄{0}", priceTier.priceDollar);
        }
        // For this market the number goes in as the first argument of the "MyCardDisplay" special
        // string. The surrounding wording and currency come from that string table, not from this
        // code.
        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.MyCard) {
            int price = 0;
            int.TryParse(priceTier.priceNTD, out price);
            return StringManager.Instance().GetSpecialString("MyCardDisplay", price.ToString("N0", ResourceManager.GetCultureInfo()), null, null, null);
        }
        // Outside the two named markets, the same ladder is repeated: China, Korean, Japanese,
        // Taiwan with the MCC check, then dollars. Only the Korean column differs from the branch
        // above.
        if (BuildSetting._isChina) {
            int price = 0;
            int.TryParse(priceTier.priceRMB, out price);
            return string.Format("{0}元", price.ToString("N0", ResourceManager.GetCultureInfo()));
        }
        if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_KOREAN) {
            int price = 0;
            int.TryParse(priceTier.priceWon, out price);
            return string.Format("￦{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
        }
        if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE) {
            int price = 0;
            int.TryParse(priceTier.priceYen, out price);
            return string.Format("￥{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
        }
        if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN && DradevoController.instance.GetMCC() == "454") {
            int price = 0;
            int.TryParse(priceTier.priceHK, out price);
            return string.Format("HK＄{0}", price.ToString("N0", ResourceManager.GetCultureInfo()));
        }
        return string.Format("＄{0}", priceTier.priceDollar);
    }
    /// <summary>
    /// Starts from the tier price of the package's displayPrice, read through the shared instance.
    /// If util marks the package as sub-dollar and returns pricing info, the text is replaced with
    /// "＄" plus that info's _displayPrice. When the info is null, the tier string is kept.
    /// </summary>
    public string GetPriceTierString(IAP_PACKAGE_INFO ipaPackageInfo) {
        string priceText = instance.GetPriceTierString(ipaPackageInfo.displayPrice);
        if (util.IsSubDollarPriceProduct(ipaPackageInfo)) {
            SUB_DOLLAR_PRICING_INFO.SUB_PRICING_INFO subPricingInfo = util.GetSubDollarPriceInfo(ipaPackageInfo);
            if (subPricingInfo != null) {
                priceText = string.Format("＄{0}", subPricingInfo._displayPrice);
            }
        }
        return priceText;
    }
    /// <summary>
    /// Returns the tier's price as an integer only for the MyCard market (priceNTD) or a China
    /// build (priceRMB). Every other build gets 0. A missing tier or unparseable text also gives 0,
    /// so callers cannot tell these cases apart from the value alone.
    /// </summary>
    public int GetPriceTier_MyCardPoint(int tier) {
        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.MyCard) {
            if (!_priceTierMap.ContainsKey(tier)) {
                return 0;
            }
            PRICE_TIER priceTier = _priceTierMap[tier];
            int point = 0;
            int.TryParse(priceTier.priceNTD, out point);
            return point;
        }
        if (BuildSetting._isChina) {
            if (!_priceTierMap.ContainsKey(tier)) {
                return 0;
            }
            PRICE_TIER priceTier = _priceTierMap[tier];
            int point = 0;
            int.TryParse(priceTier.priceRMB, out point);
            return point;
        }
        return 0;
    }
    /// <summary>
    /// Clamps the level into the range 1 to util.GetUserMaxLevel() and returns limitExp from the
    /// list. Level n is stored at index n-1. For example, level 0 becomes 1 and reads index 0, and
    /// level 999 with a max of 50 reads index 49. The list must hold at least maxLevel entries.
    /// Before loading finishes, it returns 0.
    /// </summary>
    public long UserLevelToExp(int level) {
        if (!isLoad) {
            return 0L;
        }
        if (level <= 0) {
            level = 1;
        }
        int maxLevel = util.GetUserMaxLevel();
        if (level > maxLevel) {
            level = maxLevel;
        }
        return _userLevelInfoList[level - 1].limitExp;
    }
    /// <summary>
    /// Before the data is loaded, every exp maps to level 1. After that, the conversion is left
    /// entirely to util.GetUserLevel.
    /// </summary>
    public int ExpToUserLevel(long exp) {
        if (!isLoad) {
            return 1;
        }
        return util.GetUserLevel(exp);
    }
    /// <summary>
    /// Reports any difference between the two derived levels, so a drop in level also returns true.
    /// It is always false before loading.
    /// </summary>
    public bool CheckUserLevelUp(long beforeExp, long afterExp) {
        if (!isLoad) {
            return false;
        }
        if (ExpToUserLevel(beforeExp) != ExpToUserLevel(afterExp)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans the whole list and keeps the last index whose limitVipExp is at or below vipExp. With
    /// ascending thresholds, that is the highest tier reached. For example, thresholds 0, 100, 500
    /// and exp 300 give index 1. Exp below every threshold still returns index 0, so the list must
    /// not be empty. Negative exp returns null.
    /// </summary>
    public VIP_INFO ExpToVipInfo(long vipExp) {
        if (!isLoad) {
            return null;
        }
        if (vipExp < 0L) {
            return null;
        }
        int vipIndex = 0;
        for (int i = 0; i < _vipInfoList.Count; i++) {
            if (vipExp >= _vipInfoList[i].limitVipExp) {
                vipIndex = i;
            }
        }
        return _vipInfoList[vipIndex];
    }
    public BUFF_INFO GetBuffInfo(BUFF_TYPE buffType) {
        if (!_buffInfoMap.ContainsKey((int)buffType)) {
            return null;
        }
        // Hands back a new BUFF_INFO built from the stored entry, rather than the map's own
        // object.
        BUFF_INFO buffInfo = new BUFF_INFO(_buffInfoMap[(int)buffType]);
        return buffInfo;
    }
    public MAP_BASE_INFO GetMapBaseInfo(int mapID) {
        // Linear scan that returns the first entry with a matching id, or null when none matches.
        for (int i = 0; i < _mapBaseInfoList.Count; i++) {
            if (mapID == _mapBaseInfoList[i].id) {
                return _mapBaseInfoList[i];
            }
        }
        return null;
    }
    public MAP_LOGIC_INFO GetMapLogicInfo(int mapID) {
        if (!_mapLogicInfoMap.ContainsKey(mapID)) {
            return null;
        }
        return _mapLogicInfoMap[mapID];
    }
    public BLOCK_TOLL_INFO GetBlockTollInfo(int tollID) {
        if (!_blockTollInfoMap.ContainsKey(tollID)) {
            return null;
        }
        return _blockTollInfoMap[tollID];
    }
    public MINI_BATTLE_SETTING_INFO GetMiniBattleSettingInfo(int miniBattleType) {
        if (!_miniBattleSettingInfoMap.ContainsKey(miniBattleType)) {
            return null;
        }
        return _miniBattleSettingInfoMap[miniBattleType];
    }
    /// <summary>
    /// The level is 1-based, so levelIndex = level-1 must be below 40, and grade must be below the
    /// item's abilityInfo length. Inside those bounds, it finds the first ability in that grade
    /// with a matching abilityType and returns its value at levelIndex. It returns -1 when the
    /// item, grade or level is out of range or the type is absent.
    /// </summary>
    public int GetCharacterAbilityValue(Define.ABILITY_TYPE type, int grade, long level, int itemInfoId) {
        long levelIndex = level - 1L;
        if (_characterAbilityMap.ContainsKey(itemInfoId) && _characterAbilityMap[itemInfoId].abilityInfo.Length > grade && 40L > levelIndex) {
            for (int i = 0; i < 11; i++) {
                CHARACTER_ABILITY ability = _characterAbilityMap[itemInfoId].abilityInfo[grade].ability.Find(x => x.abilityType == (int)type);
                if (ability != null) {
                    return ability.abilityValue[levelIndex];
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Uses the same item, grade and level bounds as GetCharacterAbilityValue. It returns the
    /// stored list itself, so changes a caller makes to it change the loaded table.
    /// </summary>
    public System.Collections.Generic.List<CHARACTER_ABILITY> GetCharacterAbilityList(int itemInfoId, int grade, long level) {
        long levelIndex = level - 1L;
        if (_characterAbilityMap.ContainsKey(itemInfoId) && _characterAbilityMap[itemInfoId].abilityInfo.Length > grade && 40L > levelIndex) {
            return _characterAbilityMap[itemInfoId].abilityInfo[grade].ability;
        }
        return null;
    }
    /// <summary>
    /// Resolves the dice through GetItemInfo, then uses its abilityIndex as the key into
    /// _diceAbilityMap. enchantValue is used directly as the index into abilityValue and must be
    /// below 10. Only the first four ability rows are compared against the requested type. Any miss
    /// returns -1.
    /// </summary>
    public int GetDiceAbilityIdx(int itemInfoId, long enchantValue, Define.ABILITY_TYPE type) {
        ITEM_DICE itemDice;
        if (!GetItemInfo(itemInfoId, out itemDice)) {
            return -1;
        }
        if (_diceAbilityMap.ContainsKey(itemDice.abilityIndex)) {
            if (enchantValue >= 10L) {
                return -1;
            }
            DICE_ABILITY_INFO diceAbilityInfo = _diceAbilityMap[itemDice.abilityIndex];
            for (int i = 0; i < 4; i++) {
                if (diceAbilityInfo.abilityInfo[i].abilityType == (int)type) {
                    return diceAbilityInfo.abilityInfo[i].abilityValue[enchantValue];
                }
            }
        }
        return -1;
    }
    public EMOTION_INFO GetCharacterEmotionInfo(int itemInfoId, EMOTION_TYPE emotionType) {
        if (_characterEmotionMap.ContainsKey(itemInfoId)) {
            CHARACTER_EMOTION_INFO emotionInfo = _characterEmotionMap[itemInfoId];
            // The emotion type's numeric value is the index into emotionInfos.
            return emotionInfo.emotionInfos[(int)emotionType];
        }
        return null;
    }
    /// <summary>
    /// Rank takes priority over score. A positive rank returns the first row, in dictionary
    /// enumeration order, where rank_min ≤ rank ≤ rank_max, both inclusive. Otherwise only rows
    /// with rank_min == -1 are treated as score bands, and score_max == -1 means the band has no
    /// upper limit. For example, with bands [0,999] and [1000,-1], score 1500 picks the second
    /// band. If nothing matches, an error is logged and null is returned.
    /// </summary>
    public RANK_REWARD_INFO GetContainsRankRewardInfo(long score, long rank) {
        System.Collections.Generic.Dictionary<int, RANK_REWARD_INFO> rewardInfoMap = _rankRewardInfoMap;
        RANK_REWARD_INFO result = null;
        if (rank > 0L) {
            result = LinqEx.FirstOrDefault<RANK_REWARD_INFO>(rewardInfoMap.Values, x => x.rank_min <= rank && !(x.rank_max < rank));
            if (result != null) {
                return result;
            }
        }
        // Clamps a negative score to 0, so it falls into the band that starts at 0.
        score = System.Math.Max(score, 0L);
        foreach (RANK_REWARD_INFO rewardInfo in rewardInfoMap.Values) {
            if (rewardInfo.rank_min != -1) {
                continue;
            }
            long scoreMax = rewardInfo.score_max == -1L ? long.MaxValue : rewardInfo.score_max;
            if (rewardInfo.score_min <= score && score <= scoreMax) {
                result = rewardInfo;
                break;
            }
        }
        if (result == null) {
            GodLib.MLog.LogError("resultValue == null");
            return null;
        }
        return result;
    }
    /// <summary>
    /// Inclusive range test on both ends. The first matching row in dictionary enumeration order is
    /// returned, or null when the rank fits no row.
    /// </summary>
    public RANK_REWARD_ASSET_INFO GetRankRewardAssetInfo(int rank) {
        foreach (RANK_REWARD_ASSET_INFO assetInfo in _rankRewardAssetInfoMap.Values) {
            if (assetInfo.rank_min <= rank && rank <= assetInfo.rank_max) {
                return assetInfo;
            }
        }
        return null;
    }
    /// <summary>
    /// Rows are grouped by grade. Within the grade, Find returns the first row with rankMin ≤ rank
    /// ≤ rankMax. A missing grade or no matching row both give null.
    /// </summary>
    public RANK_REWARD_INFO_LADDER_GROUP GetGroupRankRewardInfo(int grade, int rank) {
        System.Collections.Generic.List<RANK_REWARD_INFO_LADDER_GROUP> rewardList;
        if (!_groupRankRewardInfoMap.TryGetValue(grade, out rewardList)) {
            return null;
        }
        return rewardList.Find(x => x.rankMin <= rank && !(rank > x.rankMax));
    }
    public System.Collections.Generic.List<string> GetPreLoadDataList(PRELOAD_DATA_TYPE type) {
        // Indexes the array by the enum's numeric value with no range check. The returned list is
        // the stored one, not a copy.
        return _preloadDataList[(int)type];
    }
    /// <summary>
    /// Splits a script such as "Damage(10, 2)Heal(5)" into calls. Each pass takes the text up to
    /// and including the next ")" and splits it on commas, parentheses and spaces, dropping empty
    /// pieces. The first piece is the name and the rest are args, giving {Damage, [10, 2]} and then
    /// {Heal, [5]}. Text after the last ")" is ignored. Results are appended to the caller's list,
    /// which is not cleared.
    /// </summary>
    public void parseScriptString(string strScript, ref System.Collections.Generic.List<SKILL_SCRIPT> resScriptList) {
        string[] separators = new string[]{",", "(", ")", " "};
        while (strScript.Length != 0) {
            int closeIndex = strScript.IndexOf(")");
            if (closeIndex == -1) {
                break;
            }
            string token = strScript.Substring(0, closeIndex + 1);
            string[] parts = token.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
            SKILL_SCRIPT script = new SKILL_SCRIPT();
            script.name = parts[0];
            script.args = new string[parts.Length - 1];
            for (int i = 0; i < parts.Length - 1; i++) {
                script.args[i] = parts[i + 1];
            }
            resScriptList.Add(script);
            if (strScript.Length == closeIndex) {
                break;
            }
            // Continues after the consumed ")". The loop stops once the remaining text is empty or
            // holds no further ")".
            strScript = strScript.Substring(closeIndex + 1);
        }
    }
    /// <summary>
    /// Splitting on parentheses and spaces turns "(1,5),(2,3,4)" into "1,5", "," and "2,3,4". Lone
    /// "," groups are skipped. Each remaining group is split on commas: the first value is the
    /// type, and an optional second and third become value and value2. The example yields type 1
    /// with value 5, and type 2 with values 3 and 4. An empty input adds nothing. Non-numeric text
    /// makes Convert.ToInt32 throw.
    /// </summary>
    public void parseSkillUseRestricton(string strUseRestriction, ref System.Collections.Generic.List<SKILL_USE_RESTRICTION> resScriptList) {
        if (strUseRestriction != string.Empty) {
            string[] groupSeparators = new string[]{"(", ")", " "};
            string[] groups = strUseRestriction.Split(groupSeparators, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < groups.Length; i++) {
                if (groups[i] != ",") {
                    string[] valueSeparators = new string[]{",", " "};
                    string[] values = groups[i].Split(valueSeparators, System.StringSplitOptions.RemoveEmptyEntries);
                    SKILL_USE_RESTRICTION restriction = new SKILL_USE_RESTRICTION();
                    restriction.type = (SKILL_USE_RESTRICTIONS_TYPE)System.Convert.ToInt32(values[0]);
                    if (values.Length == 2) {
                        restriction.value = System.Convert.ToInt32(values[1]);
                    } else if (values.Length == 3) {
                        restriction.value = System.Convert.ToInt32(values[1]);
                        restriction.value2 = System.Convert.ToInt32(values[2]);
                    }
                    resScriptList.Add(restriction);
                }
            }
        }
    }
    /// <summary>
    /// Returns 0 when the dice has no dust entry.
    /// </summary>
    public int GetDiceDustItemInfoID(int itemInfoID_Dice) {
        if (!_diceEnchantDiceDustMap.ContainsKey(itemInfoID_Dice)) {
            return 0;
        }
        return _diceEnchantDiceDustMap[itemInfoID_Dice].itemInfoID_Dust;
    }
    public DICE_ENCHANT_INFO GetDiceEnchantInfo(int itemInfoID_Dice) {
        if (!_diceEnchantInfoMap.ContainsKey(itemInfoID_Dice)) {
            return null;
        }
        return _diceEnchantInfoMap[itemInfoID_Dice];
    }
    /// <summary>
    /// Needs both a dust entry and enchant info for the dice. grade is a 0-based index into
    /// sell_value, and grade+1 must lie within [enchantValueMin, enchantValueMax]. For example,
    /// with min 1 and max 9, grades 0 to 8 return a cost and grade 9 returns 0.
    /// </summary>
    public long GetDiceEnchantDustNeedValue(int itemInfoID_Dice, int grade) {
        if (!_diceEnchantDiceDustMap.ContainsKey(itemInfoID_Dice)) {
            return 0L;
        }
        DICE_ENCHANT_INFO enchantInfo = GetDiceEnchantInfo(itemInfoID_Dice);
        if (enchantInfo == null) {
            return 0L;
        }
        if (grade + 1 < enchantInfo.enchantValueMin || grade + 1 > enchantInfo.enchantValueMax) {
            return 0L;
        }
        return _diceEnchantDiceDustMap[itemInfoID_Dice].sell_value[grade];
    }
    /// <summary>
    /// Same checks as the dust cost, but the amount is read from the gold map's sell_value.
    /// </summary>
    public long GetDiceEnchantGoldNeedValue(int itemInfoID_Dice, int grade) {
        if (!_diceEnchantGoldMap.ContainsKey(itemInfoID_Dice)) {
            return 0L;
        }
        DICE_ENCHANT_INFO enchantInfo = GetDiceEnchantInfo(itemInfoID_Dice);
        if (enchantInfo == null) {
            return 0L;
        }
        if (grade + 1 < enchantInfo.enchantValueMin || grade + 1 > enchantInfo.enchantValueMax) {
            return 0L;
        }
        return _diceEnchantGoldMap[itemInfoID_Dice].sell_value[grade];
    }
    /// <summary>
    /// Reverse lookup that scans every entry. If several dice share the dust id, the last one in
    /// enumeration order wins. It returns 0 when none match.
    /// </summary>
    public int GetDiceDustOwnerDiceInfoID(int itemInfoID_DiceDust) {
        int ownerItemInfoID = 0;
        foreach (DICE_ENCHANT_DICE_DUST diceDust in _diceEnchantDiceDustMap.Values) {
            if (diceDust.itemInfoID_Dust == itemInfoID_DiceDust) {
                ownerItemInfoID = diceDust.itemInfoID;
            }
        }
        return ownerItemInfoID;
    }
    public void GetDiceAbility(int abilityIndex, int rowIndex, int itemInfoId, long grade, out int outAbilityType, out long outAbilityValue) {
        // The outputs are set before the lookup, so a missing abilityIndex leaves callers with
        // type -1 and value 0, besides the logged error.
        outAbilityType = -1;
        outAbilityValue = 0L;
        if (!_diceAbilityMap.ContainsKey(abilityIndex)) {
            GodLib.MLog.LogError("Not Found GetDiceAbility abilityIndex:" + abilityIndex);
            return;
        }
        // rowIndex and grade index the arrays directly, with no range checks here.
        outAbilityType = _diceAbilityMap[abilityIndex].abilityInfo[rowIndex].abilityType;
        outAbilityValue = _diceAbilityMap[abilityIndex].abilityInfo[rowIndex].abilityValue[grade];
    }
    public int GetDiceAbilityCount(int itemInfoId, long grade) {
        // The map is keyed by abilityIndex, as in GetDiceAbility, so the dice's ability index is
        // looked up from its item info first.
        ITEM_DICE itemDice;
        if (!GetItemInfo(itemInfoId, out itemDice) || !_diceAbilityMap.ContainsKey(itemDice.abilityIndex)) {
            return 0;
        }
        int count = 0;
        // Counts only rows whose abilityType is non-negative and whose value at this grade is
        // positive. Empty slots and abilities that have no effect yet at this grade are therefore
        // not counted.
        for (int i = 0; i < _diceAbilityMap[itemDice.abilityIndex].abilityInfo.Length; i++) {
            DICE_ABILITY diceAbility = _diceAbilityMap[itemDice.abilityIndex].abilityInfo[i];
            if (diceAbility.abilityType < 0) {
                continue;
            }
            if (diceAbility.abilityValue[grade] <= 0) {
                continue;
            }
            count++;
        }
        return count;
    }
    public System.Collections.Generic.List<DICE_REWARD_INFO> GetDiceTreasureRewardItem(int rewardIndex) {
        // The map indexer throws KeyNotFoundException for an unknown rewardIndex.
        System.Collections.Generic.List<DICE_REWARD_INFO> rewardInfoList = _diceRewardInfoIndexMap[rewardIndex];
        System.Collections.Generic.List<DICE_REWARD_INFO> result = new System.Collections.Generic.List<DICE_REWARD_INFO>();
        // Copies at most the first four rewards into a new list. For example, six entries give the
        // first four, and two entries give both.
        for (int count = rewardInfoList.Count > 4 ? 4 : rewardInfoList.Count, i = 0; i < count; i++) {
            result.Add(rewardInfoList[i]);
        }
        return result;
    }
    public ITEM_CHANNEL_TICKET GetChannelTicketItem(int itemID) {
        if (!_itemChannelTicketMap.ContainsKey(itemID)) {
            return null;
        }
        return _itemChannelTicketMap[itemID];
    }
    public int GetChannelTicketItemID(long joyValue) {
        // Returns the itemInfoID of the first ticket whose joyValue matches exactly, or 0 when
        // none does.
        foreach (System.Collections.Generic.KeyValuePair<int, ITEM_CHANNEL_TICKET> pair in _itemChannelTicketMap) {
            if (pair.Value.joyValue == joyValue) {
                return pair.Value.itemInfoID;
            }
        }
        return 0;
    }
    public string GetChannelTicketItemNameIndex(int item_info_id) {
        // Searches ticket values by itemInfoID rather than by the map key, and returns an empty
        // string when none matches.
        foreach (System.Collections.Generic.KeyValuePair<int, ITEM_CHANNEL_TICKET> pair in _itemChannelTicketMap) {
            if (pair.Value.itemInfoID == item_info_id) {
                return pair.Value.nameIndex;
            }
        }
        return string.Empty;
    }
    public TUTORIAL_INFO GetTutorial(int tutorialIndex) {
        if (!_tutorialList.ContainsKey(tutorialIndex)) {
            return null;
        }
        return _tutorialList[tutorialIndex];
    }
    public TUTORIAL_INFO GetTutorial(string name) {
        // Linear scan by configFileName using case-sensitive ordinal Equals. The first match is
        // returned.
        foreach (TUTORIAL_INFO tutorialInfo in _tutorialList.Values) {
            if (tutorialInfo.configFileName.Equals(name)) {
                return tutorialInfo;
            }
        }
        return null;
    }
    public int GetMonthStampListCount(int monthIndex) {
        // monthIndex is 0-based while the map is keyed by 1-based month, so index 0 reads key 1.
        // GetMonthStampInfo below takes the key directly.
        int month = monthIndex + 1;
        if (!_monthstampMap.ContainsKey(month)) {
            return 0;
        }
        return _monthstampMap[month].Count;
    }
    public MONTH_STAMP_INFO GetMonthStampInfo(int month, int dayIndex) {
        if (!_monthstampMap.ContainsKey(month)) {
            return null;
        }
        // Rejects a day past the end of the month's list, returning null instead of indexing.
        if (dayIndex >= _monthstampMap[month].Count) {
            return null;
        }
        return _monthstampMap[month][dayIndex];
    }
    public COMEBACK_STAMP_INFO GetComebackStampInfo(int dayIndex) {
        // Returns null for a day beyond the end of the comeback list.
        if (dayIndex >= _comebackStampList.Count) {
            return null;
        }
        return _comebackStampList[dayIndex];
    }
    public HONOR_REWARD GetHonorReward(int rankHonorIdx) {
        if (_honorRewardMap.ContainsKey(rankHonorIdx)) {
            return _honorRewardMap[rankHonorIdx];
        }
        return null;
    }
    public CHARACTER_TAIL_EFFECT GetCharacterTailEffect(int gradeIdx) {
        if (_characterTailEffectMap.ContainsKey(gradeIdx)) {
            return _characterTailEffectMap[gradeIdx];
        }
        return null;
    }
    public DICE_EFFECT GetDiceEffect(int diceItemID) {
        if (_diceEffectMap.ContainsKey(diceItemID)) {
            return _diceEffectMap[diceItemID];
        }
        return null;
    }
    public int GetBattleReward(int palyType, bool win) {
        if (win) {
            // The map indexer throws for a play type with no grade row. The win or lose flag picks
            // which exp field is returned.
            return _channelGradeInfoMap[palyType].win_exp;
        }
        return _channelGradeInfoMap[palyType].lose_exp;
    }
    public SNS_REWARD_INFO GetSnsRewardInfo(SNS_REWARD_TYPE type) {
        if (_snsRewardInfoList == null) {
            return null;
        }
        if (_snsRewardInfoList.Count == 0) {
            return null;
        }
        // The enum's numeric value is the list index. A list that is missing, empty or too short
        // gives null. For example, with Count 3, type 3 fails because 3 < 4.
        if (_snsRewardInfoList.Count < (int)type + 1) {
            return null;
        }
        return _snsRewardInfoList[(int)type];
    }
    public CONTINUOUS_LOSE_REWARD GetContinuousLoseReward(int loseCount) {
        // Any positive count returns the same single shared object, and zero or negative returns
        // null. The count does not change which reward is used.
        if (0 < loseCount) {
            return _continuousLoseReward;
        }
        return null;
    }
    public EVENT_GET_SKILL_CARD_INFO GetEventSkillCardInfo(int eventID, int skillID) {
        // Two-level lookup by event and then by skill. Both keys must exist, otherwise the result
        // is null.
        if (_eventGetSkillCardInfoMapMap.ContainsKey(eventID) && _eventGetSkillCardInfoMapMap[eventID].ContainsKey(skillID)) {
            return _eventGetSkillCardInfoMapMap[eventID][skillID];
        }
        return null;
    }
    /// <summary>
    /// Takes the first row in the list for this prob id whose dropItemID matches. The play type's
    /// category from PlayTypeHelper decides which of the five per-tier drop infos supplies the
    /// grade. A null category moves on to the next matching row. It returns -1 when the prob id is
    /// missing, no row matches, or the drop type is not one of the five cases.
    /// </summary>
    public int GetEventDropItemGrade(int probID, int itemID, Define.PLAY_TYPE playType) {
        if (!_eventDropItemProbInfoListMap.ContainsKey(probID)) {
            return -1;
        }
        System.Collections.Generic.List<EVENT_DROP_ITEM_PROB_INFO> probInfoList = _eventDropItemProbInfoListMap[probID];
        for (int count = probInfoList.Count, i = 0; i < count; i++) {
            if (probInfoList[i].dropItemID == itemID) {
                PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(playType, false);
                if (category == null) {
                    continue;
                }
                switch (category.dropType) {
                case PlayTypeHelper.PlayTypeCategory.DropType.Rookie:
                    return probInfoList[i].dropItemInfoInRookie.grade;
                case PlayTypeHelper.PlayTypeCategory.DropType.Pro:
                    return probInfoList[i].dropItemInfoInPro.grade;
                case PlayTypeHelper.PlayTypeCategory.DropType.Master:
                    return probInfoList[i].dropItemInfoInMaster.grade;
                case PlayTypeHelper.PlayTypeCategory.DropType.Grand:
                    return probInfoList[i].dropItemInfoInGrand.grade;
                case PlayTypeHelper.PlayTypeCategory.DropType.Universe:
                    return probInfoList[i].dropItemInfoInUniverse.grade;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Uses the same row search and category check as GetEventDropItemGrade. Every drop type
    /// returns the same itemType field, but the category must still be non-null and one of the five
    /// cases, otherwise the result is -1.
    /// </summary>
    public int GetEventDropItemType(int probID, int itemID, Define.PLAY_TYPE playType) {
        if (!_eventDropItemProbInfoListMap.ContainsKey(probID)) {
            return -1;
        }
        System.Collections.Generic.List<EVENT_DROP_ITEM_PROB_INFO> probInfoList = _eventDropItemProbInfoListMap[probID];
        for (int count = probInfoList.Count, i = 0; i < count; i++) {
            if (probInfoList[i].dropItemID == itemID) {
                PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory(playType, false);
                if (category == null) {
                    continue;
                }
                switch (category.dropType) {
                case PlayTypeHelper.PlayTypeCategory.DropType.Rookie:
                    return probInfoList[i].itemType;
                case PlayTypeHelper.PlayTypeCategory.DropType.Pro:
                    return probInfoList[i].itemType;
                case PlayTypeHelper.PlayTypeCategory.DropType.Master:
                    return probInfoList[i].itemType;
                case PlayTypeHelper.PlayTypeCategory.DropType.Grand:
                    return probInfoList[i].itemType;
                case PlayTypeHelper.PlayTypeCategory.DropType.Universe:
                    return probInfoList[i].itemType;
                }
            }
        }
        return -1;
    }
    private void GetStringToUTCTimeSecond(string str, ref long outValue) {
        // The text "-1" is kept as -1 without parsing.
        if (str.Equals("-1")) {
            outValue = -1L;
            return;
        }
        // DateTime.Parse uses the current culture. The components are then rebuilt with Kind set
        // to Utc, so the written clock time is taken as UTC whatever the device's time zone.
        // Milliseconds are dropped: 10:30:15.500 becomes 10:30:15 UTC before TimeManager.ToUTCTime
        // converts it.
        System.DateTime parsed = System.DateTime.Parse(str);
        System.DateTime utcTime = new System.DateTime(parsed.Year, parsed.Month, parsed.Day, parsed.Hour, parsed.Minute, parsed.Second, System.DateTimeKind.Utc);
        outValue = TimeManager.ToUTCTime(utcTime);
    }
    /// <summary>
    /// Reads fixed-width records until PeekChar reports the end. Each record is a 32-byte index,
    /// two Int64 times, two Int32 values, three 32-byte strings, a 128-byte resource string, the
    /// reward block, a 32-byte season and ten parts blocks. The read order must match the file
    /// layout exactly, since one wrong width shifts every later field. The list is cleared first,
    /// so reloading replaces rather than appends.
    /// </summary>
    private void LoadCompleteItemNoLimitInfo() {
        _completeItemNoLimitInfoList.Clear();
        UnityEngine.TextAsset textAsset = ResourceManager.Load<UnityEngine.TextAsset>(_dir + "completeItem_nolimit");
        System.IO.Stream stream = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        while (reader.PeekChar() != -1) {
            COMPLETE_ITEM_INFO data = new COMPLETE_ITEM_INFO();
            data.index = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.startTime = reader.ReadInt64();
            data.startEnd = reader.ReadInt64();
            data.limitCount = reader.ReadInt32();
            data.isConsumed = reader.ReadInt32();
            data.nameIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.nameIndex2 = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.messageIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.displayResource = Utility.ByteToString(reader.ReadBytes(128), -1);
            data.rewardInfo.Decoding(reader);
            data.season = Utility.ByteToString(reader.ReadBytes(32), -1);
            for (int i = 0; i < 10; i++) {
                data.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                data.partsInfo[i].Decoding(reader);
            }
            // Duplicate indexes are logged and skipped, so the first record with a given index is
            // the one kept.
            if (!_completeItemNoLimitInfoList.Exists(x => x.index == data.index)) {
                _completeItemNoLimitInfoList.Add(data);
            } else {
                GodLib.MLog.LogError("error LoadCompleteNoLimitInfo: key: " + data.index);
            }
        }
        stream.Dispose();
    }
    /// <summary>
    /// Same record shape as the no-limit file, except that the start and end times are stored as
    /// 64-byte text. These are converted through GetStringToUTCTimeSecond, so "-1" stays -1. The
    /// file has no index field, so a key is built after the whole record is read.
    /// </summary>
    private void LoadCompleteItemLimitInfo() {
        _completeItemLimitInfoList.Clear();
        UnityEngine.TextAsset textAsset = ResourceManager.Load<UnityEngine.TextAsset>(_dir + "completeItem_limit");
        System.IO.Stream stream = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        while (reader.PeekChar() != -1) {
            COMPLETE_ITEM_INFO data = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64), -1), ref data.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64), -1), ref data.startEnd);
            data.limitCount = reader.ReadInt32();
            data.isConsumed = reader.ReadInt32();
            data.nameIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.nameIndex2 = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.messageIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.displayResource = Utility.ByteToString(reader.ReadBytes(128), -1);
            data.rewardInfo.Decoding(reader);
            data.season = Utility.ByteToString(reader.ReadBytes(32), -1);
            for (int i = 0; i < 10; i++) {
                data.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                data.partsInfo[i].Decoding(reader);
            }
            // The key joins startTime with the reward type and item id, each padded to at least
            // two digits. For example, startTime 1000, type 3 and id 7 give "10000307". Two
            // records with the same start and reward collide and the later one is dropped.
            data.index = string.Format("{0}{1:D2}{2:D2}", data.startTime, data.rewardInfo.reward_ItemType, data.rewardInfo.reward_iteminfoID);
            if (!_completeItemLimitInfoList.Exists(x => x.index == data.index)) {
                _completeItemLimitInfoList.Add(data);
            } else {
                GodLib.MLog.LogError("error LoadCompleteLimitInfo: key: " + data.index);
            }
        }
        stream.Dispose();
    }
    /// <summary>
    /// Reads the same layout as the limited file, but into the VIP list.
    /// </summary>
    private void LoadCompleteItemLimitVipInfo() {
        _completeItemLimitVipInfoList.Clear();
        UnityEngine.TextAsset textAsset = ResourceManager.Load<UnityEngine.TextAsset>(_dir + "completeItem_limit_vip");
        System.IO.Stream stream = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        while (reader.PeekChar() != -1) {
            COMPLETE_ITEM_INFO data = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64), -1), ref data.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64), -1), ref data.startEnd);
            data.limitCount = reader.ReadInt32();
            data.isConsumed = reader.ReadInt32();
            data.nameIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.nameIndex2 = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.messageIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
            data.displayResource = Utility.ByteToString(reader.ReadBytes(128), -1);
            data.rewardInfo.Decoding(reader);
            data.season = Utility.ByteToString(reader.ReadBytes(32), -1);
            for (int i = 0; i < 10; i++) {
                data.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                data.partsInfo[i].Decoding(reader);
            }
            // Uses the same key scheme as the limited list, with "vip" appended. Duplicate checks
            // apply only within this list.
            data.index = string.Format("{0}{1:D2}{2:D2}vip", data.startTime, data.rewardInfo.reward_ItemType, data.rewardInfo.reward_iteminfoID);
            if (!_completeItemLimitVipInfoList.Exists(x => x.index == data.index)) {
                _completeItemLimitVipInfoList.Add(data);
            } else {
                GodLib.MLog.LogError("error LoadCompleteLimitInfo: key: " + data.index);
            }
        }
        stream.Dispose();
    }
}
