/*
 * Builds the game's static tables from binary TextAssets under Data/ and answers guild lookups
 * against them. A lazily created singleton that survives scene loads holds the tables. LoadData
 * runs every loader once, in a fixed order, and sets isLoad only after the last loader returns.
 * Each loader reads one file of fixed-layout records until BinaryReader.PeekChar reports the end,
 * so the field order and byte widths in the code are the file format. Some loaders open further
 * files named from rows an earlier loader stored, and the Get methods only read the filled
 * collections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using GodLib;

public partial class DataManager : MonoBehaviour {
    /// <summary>
    /// LoadData sets this only after every loader has returned. If one throws, it stays false, and
    /// the next LoadData call starts over from the first loader.
    /// </summary>
    public bool isLoad = false;

    /// <summary>
    /// The first access with no live instance builds a container object that is kept across scene
    /// loads and adds a DataManager to it. Unity runs Awake inside AddComponent, so the component
    /// is already under ControllerBase when the getter returns.
    /// </summary>
    public static DataManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "DataManagerContainer";
                DontDestroyOnLoad(go);
                _instance = go.AddComponent(typeof(DataManager)) as DataManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Puts this component under a shared ControllerBase object, creating that object and marking
    /// it to survive scene loads when none exists. It then resets the object's local position,
    /// scale and rotation to identity.
    /// </summary>
    void Awake()
    {
        GameObject baseObj = GameObject.Find("ControllerBase");
        if (baseObj == null)
        {
            baseObj = new GameObject("ControllerBase");
            DontDestroyOnLoad(baseObj);
        }
        baseObj.transform.localPosition = Vector3.zero;
        baseObj.transform.localScale = Vector3.one;
        baseObj.transform.localRotation = Quaternion.identity;
        transform.parent = baseObj.transform;
    }

    /// <summary>
    /// Clears the static reference at quit, so any access to instance after that point builds a new
    /// container.
    /// </summary>
    void OnApplicationQuit()
    {
        _instance = null;
    }

    /// <summary>
    /// Folder prefix for every resource path below. For example, guildinfo is read as
    /// Data/guildinfo.
    /// </summary>
    public string _dir
    {
        get
        {
            return "Data/";
        }
    }

    /// <summary>
    /// Runs every loader in sequence, and the order is a dependency: LoadGuildEmblemLevelInfo walks
    /// the emblem list that LoadGuildEmblem fills, so the two must keep this order. A call after a
    /// successful run only logs and returns. After a failure, the loaders shown here clear or
    /// rebuild their collections first, so a rerun does not add to leftover rows.
    /// </summary>
    public void LoadData()
    {
        if (isLoad)
        {
            MLog.Log("Data already Loaded");
            return;
        }

        MLog.Log("Data Setting Start");

        LoadWebServerData();
        LoadGlobalData();

        LoadVipInfoList();

        LoadGuildCreateInfo();
        LoadGuildStampInfo();
        LoadGuildStampLevelInfo();
        LoadRankRewardGuildInfo();
        LoadGuildCommonReward();
        LoadGuildShopInfoBuff();
        LoadGuildShopInfoNormal();
        LoadGuildLevelSetting();
        LoadGuildEmblem();
        LoadGuildEmblemLevelInfo();
        LoadGuildShopLevel();
        LoadShopCategoryList();
        LoadPriceTier();
        LoadShopinfo();
        LoadShopPackageList();
        LoadIAPList();
        LoadIAPPackageList();

		LoadIAPSubscriptionInfoMap();
        LoadReviewPackageList();

        LoadItemGoodsTicket();
        LoadItemGoods();
        LoadEquipGoodsInfo();
        LoadGoodsInventoryInfo();
        LoadGoodsDataInfo();

        LoadItemCharacter();
        LoadItemDice();
        LoadItemSkillcard();
        LoadItemCharacterTicket();
        LoadItemSkillcardTicket();
        LoadItemInstance();
        LoadItemDiceDust();
        LoadItemDiceDustTicket();
        LoadItemSkillCardMix();
        LoadItemSkillCardInventoryInfo();
        LoadItemDayPass();
        LoadItemDayPassExtend();
        LoadItemPackage();
        LoadItemChangeNickName();  
        LoadItemChannelTicket();          
        LoadItemRandomBox();
        LoadItemSelectionBox();

        LoadDiceEnchant();
        LoadDiceEnchantGold();
        LoadDiceEnchantDiceDust();

        LoadSKillMixProb();
        LoadCharacterData();
        LoadCharacterEnchantInfo();
        LoadCharacterMixInfo();
        LoadCharacterInventoryInfo();
        LoadChannelGradeInfo();
        LoadChannelOpenInfo();
        LoadUserLevelInfo();

        LoadBuyTicketInfo();

        LoadContinuousLoseReward();
        LoadBlackPearlInfo();
        LoadWinningStreakInfo();
        LoadFreeChargeInfo();
        LoadDailyRewardInfo();

        LoadAppReviewRewardInfo();

        LoadBeginnerChargeInfo();
        LoadJoyShieldInfo();

        LoadCreateSceneCharacterinfo();

		LoadBuffInfo();
		
		LoadMapSkinBGMInfo();
        LoadMapBaseInfo();
        LoadMapLogicInfo();
        LoadBlockTollInfo();
        LoadMiniBattleSettingInfo();
		LoadMapDisplayInfo();
		LoadEventDropItemSettingInfo();

        LoadRankInfo();
        LoadRankInfoLadder();
        LoadRankRewardAssetInfo();
        LoadRankRewardLadderInfo();
        LoadGroupRankInfo();
        LoadGroupRankNewbieInfo();
        LoadGroupRankRewardInfo();

        LoadGiftPointRewardInfo();

        LoadTutorialList();

        LoadMonthStampList();

        LoadComeBackUserInfo();
        LoadNormalTimeUserInfo();
        LoadSingleNpcMap();
        LoadSNSRewardInfo();
        LoadChatEventInfo();

        LoadCharacterTitleInfo();
        LoadCharacterSkillInfo();

        LoadDropRewardInfo();
        LoadDropRewardRepeatInfo();
        LoadDropRewardAccrueInfo();

        LoadUiDefine();

        LoadMatchingTipInfoList();
        LoadTitleTipInfoList();

        LoadCharacterGachaInfoList();
        LoadSkillGachaInfoList();

        LoadVipRewardsList();

        LoadJoymall();
        LoadMileageOldMallList();
        LoadMileageMallList();
        LoadMileageMallProbList();
        LoadTopazMallList();

        LoadGachaMallList();
        LoadWalletMallList();
        LoadRecommendMallList();

        LoadCharacterEyesList();

        LoadPreloadDataInfo();
        LoadChannelTicketDisplayInfo();
        LoadSkillCardOptionInfo();
        LoadCharacterBookInfo();
        LoadSkillCardBookInfo();
        LoadGoodsBookInfo();
        LoadIapPackageCondition();
        LoadHonorReward();
        LoadCharacterTailEffect();
        LoadDiceEffect();
        LoadDayBuffEvent();
        LoadNationFlagSetting();
        LoadTicketDetail();

        LoadJoyGradeDisplayInfo();
        LoadIapStartPackageInfo();
        LoadIapPopupStoreInfo();

        LoadCharPortraitReverse();
        LoadUrl();
        LoadCompleteItemInfo();
        LoadCharacterTicketDetail();
        LoadMapAbilityMap();

        // These three loaders take their file path and destination map as arguments instead of
        // fixing them inside the loader.
        LoadEventBuffCharacter(_dir + "EventBuff_Character", _mapCharacterStatBuffInfoMap);
        LoadEventBuffDice(_dir + "EventBuff_Dice", _mapDiceStatBuffInfoMap);
        LoadEventBuffGoods(_dir + "EventBuff_Goods", _mapGoodsStatBuffInfoMap);

        LoadPowderMallInfo();

        LoadRecommendData();

        LoadRankSeasonTitleInfo();
        LoadBoastDataInfo();

        LoadGuildTeamPlayBonusPoint();
        LoadPingLatencyInfo();
        LoadGuildCoopRewardInfo();
        LoadGuildCoopStepDisplayInfoList();
        LoadItemGetPlaceInfo();
        LoadItemGetInfo();
        LoadItemCraftInfo();

        LoadHottime_daily();
        LoadRankInfo_Guild();
        LoadContentLevelLimit();

        LoadWeeklySaleDisplayInfo();
        LoadAdvertisingInfo();
        LoadUrgentLockInfoList();
        LoadItemTimeBox();
        LoadTimeBoxGrade();
        LoadTimeGiftPointProb();
        LoadTimeGiftPointInfo();
        LoadTimeBoxRewardList();
        LoadBannerMallDisplayOrderList();

        LoadCharacterGachaDetail();
        LoadSkillCardGachaDetail();
        LoadGoodsGachaDetail();
        LoadDropItemSetting();
        LoadGoodsSmeltText();
        LoadMakeItemInfo();

        LoadMinigame();

        LoadSkillEnchantAbility();
        LoadSkillEnchantInfo();
        LoadSkillEnchantMaterialGroup();
        LoadSkillEnchantMaterial();
        LoadSkillEnchantAbilityList();

        LoadItemSkillEnchantTicket();
        LoadObserverEmoticonInfo();

        LoadSubDollarPricingInfo();
        LoadCharmData();
        LoadCharSpecialAbilityData();
        LoadCharHiddenCardChangePrice();
        LoadDicePrefabData();

        LoadTestModeSkillCardInfo();
        LoadTestModeCharacterBanInfo();
        LoadTestModeDiceBanInfo();
        LoadTestModeGoodsBanInfo();

        LoadSkillCardMixMileageData();
        LoadSkillCardMixMileageProbData();

        LoadTarotData();
        LoadQuestData();
        LoadStoryMode();
        LoadStoryModeEquip();
        LoadMainStoryData();
        LoadStoryModeScriptListData();
        LoadStoryModeScriptData();
        LoadStoryScriptCharScaleListData();

        LoadHallofFameReward();
        LoadHallofFameData();
        LoadDialogue();

        LoadGuideMissionExtraReward();

        LoadPopupStoreData();

        LoadMatchingJoy();

        LoadMercenaryContributeList();

        LoadMissionCvalException();

        LoadMycardPack();
        LoadMycardPackNewInfo();

        LoadCustomEventInfo();
        LoadCustomEventRewardInfo();
        
        LoadCharExpLimit();
        LoadBuffSlotData();
        
        LoadEndTimeInfo();
        LoadLeagueTournamentCommonInfo();
        LoadLeagueTournamentTimeInfo();
        LoadLeagueTournamentRewardInfo();
        LoadLeagueTournamentApplyInfo();
        
        LoadNotchMarginList();
        LoadInterleagueRewardInfo();

        LoadInterleagueClientInfo();

        LoadGuildSkin();

        LoadGoodsTranscendInfo();
        LoadGoodsTranscendChangeInfo();
        LoadGoodsTranscendConsumeRate();
        LoadGoodsTranscendFixConsumeRate();
        LoadGoodsTranscendAbilityInfo();
        LoadGoodsTranscendAbilityProb();

        LoadCharacterEvolveItem();

        LoadTodaySkillCardInfo();

        LoadSiege();
        LoadMapColorfulProbData();
        LoadGoodsIngameEffect();

        // Reached only when no loader threw, and it is what makes later LoadData calls return
        // early.
        isLoad = true;

        MLog.Log("***********data load complete");
    }

    /// <summary>
    /// Reads key/value string pairs from WebServerData/MiscServerData. Each record is two
    /// fixed-width fields of UIHangul2006.BYTE_BUFFER bytes, key first, so a record takes twice
    /// that many bytes.
    /// </summary>
    void LoadWebServerData()
    {
        _mapMiscServerData.Clear();

		// The asset's bytes are wrapped in a MemoryStream so the BinaryReader works on the whole
		// file in memory.
		TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "WebServerData/MiscServerData");
        Stream s = new MemoryStream(binFile.bytes);
        BinaryReader br = new BinaryReader(s);

        // PeekChar returns -1 at the end of the stream without advancing, and every record loop in
        // this file stops that way.
        while (br.PeekChar() != -1)
        {
            string first = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);
            string second = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);

            _mapMiscServerData.Add(first, second);
        }

        br = null;
    }

    /// <summary>
    /// Each record is a single Int64 with no key read alongside it, so a value is identified only
    /// by its position in _globalDataList.
    /// </summary>
    void LoadGlobalData()
    {
        _globalDataList.Clear();

		TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "globaldata");
        Stream s = new MemoryStream(binFile.bytes);


        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GLOBAL_DATA_INFO info = new GLOBAL_DATA_INFO();

            info.value = br.ReadInt64();

            _globalDataList.Add(info);
        }


        br = null;

    }

    /// <summary>
    /// Keeps one record only: each pass overwrites _guildCreateInfo, so the last record in
    /// guildinfo wins and an empty file leaves it null.
    /// </summary>
    void LoadGuildCreateInfo()
    {
        _guildCreateInfo = null;

		TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guildinfo");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_CREATE_INFO info = new GUILD_CREATE_INFO();

            info.limituserlevel = br.ReadInt32();
            info.usercountMax = br.ReadInt32();
            info.itemType = br.ReadInt32();
            info.iteminfo_value = br.ReadInt64();
            // Decoding takes the same reader in the middle of a record. Here and below, the fields
            // after a Decoding call are read from wherever it leaves the stream, so its layout is
            // part of each record's layout.
            info.rewardItemInfo.Decoding(br);

            _guildCreateInfo = info;
        }
        br = null;
    }

    /// <summary>
    /// Rows of guildstamp, each a member count followed by a reward block, appended in file order.
    /// </summary>
    void LoadGuildStampInfo()
    {
        _guildStampInfoList.Clear();

		TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guildstamp");
        Stream s = new MemoryStream(binFile.bytes);


        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_STAMP_INFO info = new GUILD_STAMP_INFO();

            info.memberCount = br.ReadInt32();
            info.rewardItemInfo.Decoding(br);

            _guildStampInfoList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Rows of guildstamp_level, each a level followed by a reward block, kept in file order. The
    /// level field is stored but not used to place the row.
    /// </summary>
    void LoadGuildStampLevelInfo()
    {
        _guildStampLevelInfoList.Clear();

		TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guildstamp_level");
        Stream s = new MemoryStream(binFile.bytes);


        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_STAMP_LEVEL_INFO info = new GUILD_STAMP_LEVEL_INFO();

            info.level = br.ReadInt32();
            info.rewardItem.Decoding(br);

            _guildStampLevelInfoList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Linear search by id. Returns the first matching row, or the element type's default when no
    /// row matches.
    /// </summary>
    public RANK_REWARD_GUILD_INFO GetRankRewardGuildInfo(int id)
    {
        return _rankRewardGuildInfoList.Find((x) => { return x.id == id; });
    }

    /// <summary>
    /// A nonzero thisWeekTime picks a week-specific table. It is converted with
    /// TimeManager.ToCSharpTime and formatted as yyyyMMdd, giving rankreward_guild_ followed by an
    /// eight-digit date. If that resource is absent, or the argument is 0 as in LoadData, the plain
    /// rankreward_guild file is read instead. The list is cleared first either way, so a later call
    /// replaces the earlier table.
    /// </summary>
    public void LoadRankRewardGuildInfo(long thisWeekTime = 0)
    {
        _rankRewardGuildInfoList.Clear();

        TextAsset binFile = null;
        if(0 != thisWeekTime)
        {
            DateTime thisWeekDt = TimeManager.ToCSharpTime(thisWeekTime);
            string resBin = string.Format(_dir + "rankreward_guild_{0}", thisWeekDt.ToString("yyyyMMdd"));
            // Has is checked before loading, so a missing week file falls back to the default
            // table instead of being loaded.
            if (ResourceManager.Has(resBin))
            {
                binFile = ResourceManager.Load<TextAsset>(resBin);
            }
        }

        if(null == binFile)
        {
            binFile = ResourceManager.Load<TextAsset>(_dir + "rankreward_guild");
        }
        
        Stream s = new MemoryStream(binFile.bytes);
        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            RANK_REWARD_GUILD_INFO info = new RANK_REWARD_GUILD_INFO();

            info.id = br.ReadInt32();
            info.rank_min = br.ReadInt32();
            info.rank_max = br.ReadInt32();
            info.scoreMin = br.ReadInt64();
            info.scoreMax = br.ReadInt64();

            // Exactly three reward blocks per row, followed by the MVP block. The count is fixed
            // by the format and is not stored in the file.
            for (int i = 0; i < 3; ++i)
            {
                info.rewardItemInfo[i].Decoding(br);
            }

            info.rewardItemInfoMvp.Decoding(br);
            // String fields are fixed-width: LENGTH_STRING_INDEX bytes for a string index and
            // LENGTH_RESOURCE bytes for a resource name.
            info.rankStringIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);
            info.grade = br.ReadInt32();
            _rankRewardGuildInfoList.Add(info);
        }
        br = null;
    }
    /// <summary>
    /// Reads guild_emblem and, for each row, opens that emblem's buff file before appending the
    /// row. Both collections are cleared here because LoadGuildEmblemBuff only writes into the buff
    /// map and never clears it.
    /// </summary>
    void LoadGuildEmblem()
    {
        _guildEmblemList.Clear();
        _guildEmblemBuffMap.Clear();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_emblem");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_EMBLEM_INFO info = new GUILD_EMBLEM_INFO();

            info.emblemID = br.ReadInt32();
            info.nameStringIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.descStringIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.iconResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);
            info.activePoint = br.ReadInt64();
            info.activeTime = br.ReadInt64();

            // A repeated emblemID appends a second row to the list but replaces the buff list
            // stored for that ID.
            LoadGuildEmblemBuff(info.emblemID);
            _guildEmblemList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Loads guild_emblem_{emblemID}_buff into a new list in file order and stores it under
    /// emblemID with the indexer, so a second call for the same ID replaces the first. Each row is
    /// six Int32 fields followed by a fixed-width name index.
    /// </summary>
    void LoadGuildEmblemBuff(int emblemID)
    {
        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + string.Format("guild_emblem_{0}_buff", emblemID));
        Stream s = new MemoryStream(binFile.bytes);
        BinaryReader br = new BinaryReader(s);

        List<GUILD_EMBLEM_BUFF_INFO> infoList = new List<GUILD_EMBLEM_BUFF_INFO>();

        while (br.PeekChar() != -1)
        {
            GUILD_EMBLEM_BUFF_INFO info = new GUILD_EMBLEM_BUFF_INFO();
            info.level = br.ReadInt32();
            info.sysbuffID = br.ReadInt32();
            info.sysbuffValue = br.ReadInt32();
            info.abilityType = br.ReadInt32();
            info.abilityValue = br.ReadInt32();
            info.abilityCondition = br.ReadInt32();
            info.buffNameIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);

            infoList.Add(info);
        }

        _guildEmblemBuffMap[emblemID] = infoList;
    }

    /// <summary>
    /// Per emblem of _guildEmblemList (so after LoadGuildEmblem): its level and charge-preset files
    /// guild_emblem_{id}_level and guild_emblem_{id}_charge, rows in order, and its row of
    /// guild_emblem_donate.
    /// </summary>
    void LoadGuildEmblemLevelInfo()
    {
        _guildEmblemLevelMap.Clear();
        _guildEmblemChargeMap.Clear();
        _guildEmblemDonateMap.Clear();

        for (int i = 0; i < _guildEmblemList.Count; ++i)
        {
            int emblemID = _guildEmblemList[i].emblemID;

            TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + string.Format("guild_emblem_{0}_level", emblemID));
            BinaryReader br = new BinaryReader(new MemoryStream(binFile.bytes));
            List<GUILD_EMBLEM_LEVEL_INFO> levelList = new List<GUILD_EMBLEM_LEVEL_INFO>();
            // Rows stay in file order because GetGuildEmblemLevelInfo reads level N at index N-1.
            // The level field inside each row is not used to place the row.
            while (br.PeekChar() != -1)
            {
                GUILD_EMBLEM_LEVEL_INFO info = new GUILD_EMBLEM_LEVEL_INFO();
                info.level = br.ReadInt32();
                info.limitExp = br.ReadInt64();
                info.limitCharge = br.ReadInt64();
                info.activeTime = br.ReadInt32();
                info.limitChargeCount = br.ReadInt32();
                info.limitDonateCount = br.ReadInt32();
                levelList.Add(info);
            }
            _guildEmblemLevelMap[emblemID] = levelList;

            binFile = ResourceManager.Load<TextAsset>(_dir + string.Format("guild_emblem_{0}_charge", emblemID));
            br = new BinaryReader(new MemoryStream(binFile.bytes));
            List<GUILD_EMBLEM_CHARGE_INFO> chargeList = new List<GUILD_EMBLEM_CHARGE_INFO>();
            while (br.PeekChar() != -1)
            {
                GUILD_EMBLEM_CHARGE_INFO info = new GUILD_EMBLEM_CHARGE_INFO();
                info.addCharge = br.ReadInt64();
                // Here the charge item is read as three separate fields rather than through
                // Decoding, so its layout is an Int32 type, an Int32 ID, then an Int64 value.
                info.chargeItemInfo.itemType = (Define.ITEM_TYPE)br.ReadInt32();
                info.chargeItemInfo.itemInfoID = br.ReadInt32();
                info.chargeItemInfo.itemValue = br.ReadInt64();
                info.rewardInfo.Decoding(br);
                info.addDonatePoint = br.ReadInt64();
                chargeList.Add(info);
            }
            _guildEmblemChargeMap[emblemID] = chargeList;
            br = null;
        }

        // One donate file serves all emblems, and each row starts with its emblemID. Rows are
        // stored with the indexer, so a repeated ID keeps its last row. IDs that are not in
        // _guildEmblemList are stored as well.
        TextAsset donateFile = ResourceManager.Load<TextAsset>(_dir + "guild_emblem_donate");
        BinaryReader donateReader = new BinaryReader(new MemoryStream(donateFile.bytes));
        while (donateReader.PeekChar() != -1)
        {
            int emblemID = donateReader.ReadInt32();
            GUILD_EMBLEM_DONATE_INFO info = new GUILD_EMBLEM_DONATE_INFO();
            info.donate_itemType = (Define.ITEM_TYPE)donateReader.ReadInt32();
            info.donate_itemInfoID = donateReader.ReadInt32();
            info.donate_ItemValue = donateReader.ReadInt64();
            info.rewardInfo.Decoding(donateReader);
            info.addDonatePoint = donateReader.ReadInt64();
            _guildEmblemDonateMap[emblemID] = info;
        }
        donateReader = null;
    }

    /// <summary>
    /// The level reached with this exp: the number of level rows whose limitExp it has reached
    /// (rows rise from level 1). For example, limits 0, 100 and 300 with exp 150 give level 2.
    /// </summary>
    public int GetGuildEmblemLevel(int emblemID, long exp)
    {
        // An unknown emblem gives 0, the same result as exp below the first row's limitExp.
        if (!_guildEmblemLevelMap.ContainsKey(emblemID))
            return 0;

        return _guildEmblemLevelMap[emblemID].FindAll(x => x.limitExp <= exp).Count;
    }

    /// <summary>
    /// level is 1-based and read by position, as in GetGuildEmblemBuffInfo; 0 and levels past the
    /// list return null.
    /// </summary>
    public GUILD_EMBLEM_LEVEL_INFO GetGuildEmblemLevelInfo(int emblemID, int level = 1)
    {
        // Unlike GetGuildEmblemBuffInfo, this rejects negative levels as well as 0.
        if (level <= 0)
            return null;

        if (!_guildEmblemLevelMap.ContainsKey(emblemID))
            return null;

        if (_guildEmblemLevelMap[emblemID].Count < level)
            return null;

        // With three rows, level 3 reads index 2, while level 4 was already turned away by the
        // count check.
        return _guildEmblemLevelMap[emblemID][level - 1];
    }

    /// <summary>
    /// guild_shop_level (rows in level order), the single-record guild_shop_donate (the last
    /// record wins) and guild_shop_info (each row names its shop level).
    /// </summary>
    void LoadGuildShopLevel()
    {
        // New collections are built rather than cleared, so a reference taken from the old ones
        // before a reload keeps the old data.
        _guildShopLevel = new List<GUILD_SHOP_LEVEL_INFO>();
        _guildShopDonate = new GUILD_SHOP_DONATE_INFO();
        _guildShopInfoMap = new Dictionary<int, List<GUILD_SHOP_INFO>>();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_shop_level");
        BinaryReader br = new BinaryReader(new MemoryStream(binFile.bytes));
        while (br.PeekChar() != -1)
        {
            GUILD_SHOP_LEVEL_INFO info = new GUILD_SHOP_LEVEL_INFO();
            info.level = br.ReadInt32();
            info.limitExp = br.ReadInt64();
            info.limitDonateCount = br.ReadInt32();
            _guildShopLevel.Add(info);
        }

        binFile = ResourceManager.Load<TextAsset>(_dir + "guild_shop_donate");
        br = new BinaryReader(new MemoryStream(binFile.bytes));
        // Every record writes into the same object. An empty file leaves a freshly constructed
        // GUILD_SHOP_DONATE_INFO with its default field values.
        while (br.PeekChar() != -1)
        {
            _guildShopDonate.donate_itemType = (Define.ITEM_TYPE)br.ReadInt32();
            _guildShopDonate.donate_itemInfoID = br.ReadInt32();
            _guildShopDonate.donate_value = br.ReadInt64();
            _guildShopDonate.rewardInfo.Decoding(br);
            _guildShopDonate.addDonatePoint = br.ReadInt64();
        }

        binFile = ResourceManager.Load<TextAsset>(_dir + "guild_shop_info");
        br = new BinaryReader(new MemoryStream(binFile.bytes));
        // Rows are grouped by the shopLevel that leads each record, and within a group they keep
        // file order. displayOrder is stored but not used for sorting here. For example, rows (1,
        // product 10), (2, product 11), (1, product 12) give {1: [10, 12], 2: [11]}.
        while (br.PeekChar() != -1)
        {
            int shopLevel = br.ReadInt32();
            GUILD_SHOP_INFO info = new GUILD_SHOP_INFO();
            info.productID = br.ReadInt32();
            info.displayOrder = br.ReadInt32();
            if (!_guildShopInfoMap.ContainsKey(shopLevel))
            {
                _guildShopInfoMap.Add(shopLevel, new List<GUILD_SHOP_INFO>());
            }
            _guildShopInfoMap[shopLevel].Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Reads the buff row for a 1-based level by position, so guild_emblem_{id}_buff must hold one
    /// row per level starting at level 1. Level 0, an unknown emblem or a level past the list gives
    /// null. Only 0 is screened: a negative level passes the count check and the indexer throws
    /// ArgumentOutOfRangeException, so callers must pass 0 or more.
    /// </summary>
    public GUILD_EMBLEM_BUFF_INFO GetGuildEmblemBuffInfo(int level, int emblemID)
    {
        if (level == 0)
            return null;

        if (!_guildEmblemBuffMap.ContainsKey(emblemID))
            return null;

        if (_guildEmblemBuffMap[emblemID].Count < level)
            return null;

        return _guildEmblemBuffMap[emblemID][level  - 1];
    }

    /// <summary>
    /// Rows of guild_common_reward in file order, and the list is replaced rather than cleared.
    /// Each row holds a type, then Int64 exp, guild point and emblem charge point, then the donate
    /// item's type, ID and Int64 value, then a reward block.
    /// </summary>
    void LoadGuildCommonReward()
    {
        _guildCommonRewardList = new List<GUILD_COMMON_REWARD>();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_common_reward");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_COMMON_REWARD info = new GUILD_COMMON_REWARD();

            info.type = br.ReadInt32();
            info.exp = br.ReadInt64();
            info.guildPoint = br.ReadInt64();
            info.emblemChargePoint = br.ReadInt64();
            info.donate_ItemType = br.ReadInt32();
            info.donate_ItemID = br.ReadInt32();
            info.donate_ItemValue = br.ReadInt64();
            info.rewardItem.Decoding(br);

            _guildCommonRewardList.Add(info);
        }

        br = null;
    }
    /// <summary>
    /// Reads guild_shop_info_buff first and only then loads one buff_index file per row.
    /// LoadGuildShopBuffIndex adds into the map created at the top of this method, so it must run
    /// after that line.
    /// </summary>
    void LoadGuildShopInfoBuff()
    {
        _guildShopInfoBuffList = new List<GUILD_SHOP_INFO_BUFF>();
        _guildShopBuffIndexMap = new Dictionary<int, List<GUILD_SHOP_BUFF_INDEX>>();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_shop_info_buff");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_SHOP_INFO_BUFF info = new GUILD_SHOP_INFO_BUFF();

            info.id = br.ReadInt32();
            info.useItemType = br.ReadInt32();
            info.useItemID = br.ReadInt32();
            info.useItemValue = br.ReadInt64();
            info.useCount = br.ReadInt32();
            info.buffIndex = br.ReadInt32();
            info.displayOrder = br.ReadInt32();

            info.nameStringIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.descStringIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            _guildShopInfoBuffList.Add(info);
        }

        br = null;

        // Dictionary.Add in LoadGuildShopBuffIndex needs each buffIndex to differ across rows. A
        // repeated index throws ArgumentException, which propagates out of LoadData.
        for (int i = 0; i < _guildShopInfoBuffList.Count; ++i)
        {
            LoadGuildShopBuffIndex(_guildShopInfoBuffList[i].buffIndex);
        }
    }

    /// <summary>
    /// The file name is buff_index_ followed by the index in decimal, so index 7 reads
    /// Data/buff_index_7. Rows are six Int32 fields, level first, kept in file order.
    /// </summary>
    void LoadGuildShopBuffIndex(int index)
    {
        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "buff_index_" + index);
        Stream s = new MemoryStream(binFile.bytes);
        BinaryReader br = new BinaryReader(s);
        List<GUILD_SHOP_BUFF_INDEX> buffList = new List<GUILD_SHOP_BUFF_INDEX>();
        while (br.PeekChar() != -1)
        {
            GUILD_SHOP_BUFF_INDEX buff = new GUILD_SHOP_BUFF_INDEX();
            buff.level = br.ReadInt32();
            buff.sys_Buff_ID = br.ReadInt32();
            buff.sys_Value = br.ReadInt32();
            buff.ability_Type = br.ReadInt32();
            buff.ability_Value = br.ReadInt32();
            buff.ability_Condition = br.ReadInt32();
            buffList.Add(buff);
        }
        _guildShopBuffIndexMap.Add(index, buffList);
        br = null;
    }

    /// <summary>
    /// start_time and end_time are kept as the strings read from the file, each from a
    /// LENGTH_STRING_INDEX-wide field, and nothing here parses them.
    /// </summary>
    void LoadGuildShopInfoNormal()
    {
        _guildShopInfoNormalList = new List<GUILD_SHOP_INFO_NORMAL>();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_shop_info_normal");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_SHOP_INFO_NORMAL info = new GUILD_SHOP_INFO_NORMAL();

            info.id = br.ReadInt32();
            info.useItemType = br.ReadInt32();
            info.useItemID = br.ReadInt32();
            info.useItemValue = br.ReadInt64();
            info.openLevel = br.ReadInt32();
            info.displayOrder = br.ReadInt32();
            info.rewardItem.Decoding(br);
            info.start_time = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.end_time = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);


            _guildShopInfoNormalList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Each level row holds an Int32 level and an Int64 exp, then ten icon entries. Each entry is a
    /// resource-width field followed by a string-index-width field.
    /// </summary>
    void LoadGuildLevelSetting()
    {
        _guildLevelSettingList = new List<GUILD_LEVEL_SETTING_INFO>();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "guild_level_setting");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            GUILD_LEVEL_SETTING_INFO info = new GUILD_LEVEL_SETTING_INFO();

            info.level = br.ReadInt32();
            info.exp = br.ReadInt64();

            // The count of ten is fixed by the format; the file does not store it.
            for (int i = 0; i < 10; ++i)
            {
                info.guildLevelIcon[i].icon_Resource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);
                info.guildLevelIcon[i].level_String = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            }

            _guildLevelSettingList.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// Scans from the last row back and returns the level of the first row whose exp threshold is
    /// met, so rows must be sorted by rising exp. For example, with rows (1, 0), (2, 100), (3, 300)
    /// and exp 150, row 3 fails at 300 and row 2 passes at 100, giving 2. An empty list, or exp
    /// below every threshold, gives 1, unlike GetGuildEmblemLevel, which gives 0.
    /// </summary>
    public int GetGuildLevel(long exp)
    {
        int level = 1;

        for (int p = _guildLevelSettingList.Count - 1; p >= 0; -- p)
        {
            if (_guildLevelSettingList[p].exp <= exp)
            {
                level = _guildLevelSettingList[p].level;
                break;
            }
        }

        return level;
    }

    /// <summary>
    /// Returns the last row's level, so the table must end with its highest level. An empty list
    /// makes the index -1, which throws ArgumentOutOfRangeException.
    /// </summary>
    public int GetMaxGuildLevel()
    {
        return _guildLevelSettingList[_guildLevelSettingList.Count - 1].level;
    }

    /// <summary>
    /// Shop_List rows, added under their productID. Layout: IDs and limits as Int32, an Int64 sell
    /// value, mileage type and Int64 value, reward and bonus blocks, two display Int32 fields, then
    /// three fixed-width strings.
    /// </summary>
    void LoadShopinfo()
    {
        _shopInfoMap.Clear();
        
        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "Shop_List");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            SHOP_INFO info = new SHOP_INFO();
            info.productID = br.ReadInt32();
            info.saleType = br.ReadInt32();
            info.canPresent = br.ReadInt32();
            info.limitLevel = br.ReadInt32();
            info.limitVIPGrade = br.ReadInt32();
            info.sell_ItemType = br.ReadInt32();
            info.sell_value = br.ReadInt64();

            info.mileage_type = br.ReadInt32();
            info.mileage_value = br.ReadInt64();

            info.rewardItemInfo.Decoding(br);
            info.bonusItemInfo.Decoding(br);

            info.displayOrder = br.ReadInt32();
            info.displayBonus = br.ReadInt32();

            info.nameIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.itemDescIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            _shopInfoMap.Add(info.productID, info);
        }
        br = null;
    }

    /// <summary>
    /// Shop_Package_List rows share Shop_List's leading fields but have no mileage fields or bonus
    /// block. They end with beforePrice as an Int64 and two resource-width names.
    /// </summary>
    void LoadShopPackageList()
    {
        _shopPackageInfoMap.Clear();
        
        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "Shop_Package_List");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            SHOP_PACKAGE_INFO info = new SHOP_PACKAGE_INFO();
            info.productID = br.ReadInt32();
            info.saleType = br.ReadInt32();
            info.canPresent = br.ReadInt32();
            info.limitLevel = br.ReadInt32();
            info.limitVIPGrade = br.ReadInt32();
            info.sell_ItemType = br.ReadInt32();
            info.sell_value = br.ReadInt64();
            info.rewardItemInfo.Decoding(br);

            info.displayOrder = br.ReadInt32();
            info.displayBonus = br.ReadInt32();

            info.nameIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.itemDescIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            info.beforePrice = br.ReadInt64();
            info.iconTitle = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);
            info.bannerImage = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            _shopPackageInfoMap.Add(info.productID, info);
        }
        br = null;
    }

    /// <summary>
    /// Each row is an Int32 ID, a 32-byte scene name and an Int32 flag where any nonzero value
    /// means hidden. Rows are appended in file order.
    /// </summary>
    void LoadShopCategoryList()
    {
        _shopCategoryMap.Clear();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "Shop_Category");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            SHOP_CATEGORY info = new SHOP_CATEGORY();

            info.ID = br.ReadInt32();
            info.sceneName = Utility.ByteToString(br.ReadBytes(32), -1);
            info.isHide = br.ReadInt32() == 0 ? false : true;

            _shopCategoryMap.Add(info);
        }

        br = null;
    }

    /// <summary>
    /// IAP_List rows carry three store product IDs, each a BYTE_BUFFER-wide field. Each row ends
    /// with twelve VIP bonus blocks and five probOpenID values.
    /// </summary>
    void LoadIAPList()
    {
        _iapInfoMap.Clear();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "IAP_List");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            IAP_INFO info = new IAP_INFO();
            info.productID = br.ReadInt32();
            info.saleType = br.ReadInt32();
            info.canPresent = br.ReadInt32();
            info.limitLevel = br.ReadInt32();
            info.vip_exp = br.ReadInt32();
            info.rewardItemInfo.Decoding(br);
            info.bonusItemInfo.Decoding(br);

            info.displayOrder = br.ReadInt32();
            info.displayPrice = br.ReadInt32();
            info.productID_Google = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);
            info.productID_Apple = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);
            info.productID_OneMarket = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);

            info.nameIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.itemDescIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            // The twelve VIP bonus blocks come after the display strings, one Decoding call each,
            // and the count is fixed by the format.
            for(int i =0; i< 12; i++)
            {
                info.bonusVipItemInfo[i].Decoding(br);
            }

            for (int i = 0; i < 5; ++i)
            {
                info.probOpenID[i] = br.ReadInt32();
            }

            // The filter runs only after the whole record is read. A rejected row has still
            // consumed its bytes, so the next record starts in the right place; rejected rows are
            // just not stored.
            if (util.IsEnableIAPInfo(info))
            {
                _iapInfoMap.Add(info.productID, info);
            }
        }

        br = null;
    }

    /// <summary>
    /// IAP_Package_List rows are read like IAP_List rows, but mall fields follow first_buy and
    /// freeInstanceItem, and there are no bonus or VIP blocks. beforePrice is an Int32 here, while
    /// Shop_Package_List stores it as an Int64.
    /// </summary>
    void LoadIAPPackageList()
    {
        iapPackageMap.Clear();

        TextAsset binFile = ResourceManager.Load<TextAsset>(_dir + "IAP_Package_List");
        Stream s = new MemoryStream(binFile.bytes);

        BinaryReader br = new BinaryReader(s);

        while (br.PeekChar() != -1)
        {
            IAP_PACKAGE_INFO info = new IAP_PACKAGE_INFO();
            info.productID = br.ReadInt32();
            info.saleType = br.ReadInt32();
            info.canPresent = br.ReadInt32();
            info.first_buy = br.ReadInt32();
            info.freeInstanceItem = br.ReadInt32();
            info.mallSeq = br.ReadInt64();
            info.mallType = br.ReadInt32();
            info.mallIndex = br.ReadInt32();
            info.mallProductID = br.ReadInt32();

            info.vip_exp = br.ReadInt32();
            info.rewardItemInfo.Decoding(br);

            info.displayOrder = br.ReadInt32();
            info.beforePrice = br.ReadInt32();
            info.displayPrice = br.ReadInt32();
            info.productID_Google = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);
            info.productID_Apple = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);
            info.productID_OneMarket = Utility.ByteToString(br.ReadBytes(UIHangul2006.BYTE_BUFFER), -1);

            info.nameIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.itemDescIndex = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.displayResource = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            info.user_vip = br.ReadInt32();
            info.packageTitle = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_STRING_INDEX), -1);
            info.iconTitle = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);
            info.bannerImage = Utility.ByteToString(br.ReadBytes(UIHangul2006.LENGTH_RESOURCE), -1);

            // As in LoadIAPList, util.IsEnableIAPPackageInfo decides only after the full record is
            // consumed, and only accepted rows go into iapPackageMap.
            if (util.IsEnableIAPPackageInfo(info))
            {
                iapPackageMap.Add(info.productID, info);
            }
        }

        br = null;
    }
}
