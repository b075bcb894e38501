/*
 * Loads fixed-layout binary tables from TextAssets under _dir into DataManager fields, and offers
 * a few lookups over them. Each loader wraps the asset bytes in a BinaryReader and reads records
 * in a row while PeekChar reports more data. List and map loaders usually clear their field first.
 * Single-object loaders keep only the last record read. The public getters only read state that
 * the loaders fill, so the loaders must run first. HasNewCardInMyCardPack needs both
 * LoadMycardPackNewInfo and LoadMycardPack to have run, and LoadMycardPack calls
 * LoadMycardPackInfo for every pack it reads.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;
using System.Linq;

using GodLib;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Reads "mycard_pack_new" as back-to-back 4-byte skill card IDs, one MYCARD_PACK_NEW_INFO
    /// each, replacing the earlier list; HasNewCardInMyCardPack checks pack cards against this
    /// list.
    /// </summary>
    private void LoadMycardPackNewInfo()
    {
        _mycardPackInfoNewList.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "mycard_pack_new");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);
        // Every loader below uses this loop shape, so a file's length must be a whole multiple of
        // its record size, or the last read throws EndOfStreamException.
        while (reader.PeekChar() != -1)
        {
            MYCARD_PACK_NEW_INFO data = new MYCARD_PACK_NEW_INFO();
            data.skillcardId = reader.ReadInt32();

            _mycardPackInfoNewList.Add(data);
        }
        reader = null;
    }

    // 스킬카드 팩 안에 신규 카드가 있는지 확인
    public bool HasNewCardInMyCardPack(int mycardPackID)
    {
        // Returns false for a pack ID absent from the map. Otherwise it checks each card of the
        // pack against the new-card list and returns true on the first hit. Cost is pack size
        // times new-list size, since FindIndex scans linearly.
        Dictionary<int, MYCARD_PACK_INFO> packinfoDic = null;
        if( !_mycardPackInfoMap.TryGetValue(mycardPackID, out packinfoDic) )
        {
            return false;
        }

        foreach(KeyValuePair<int, MYCARD_PACK_INFO> item in packinfoDic)
        {
            int skillCardID = item.Value.skillcardId;
            if (_mycardPackInfoNewList.FindIndex(x => x.skillcardId == skillCardID) != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each 80-byte record (4+4+8+32+32) becomes one MYCARD_PACK, and its card list is loaded at
    /// once from a per-pack file. Because of this, _mycardPackList and _mycardPackInfoMap are
    /// rebuilt together and are cleared together above.
    /// </summary>
    private void LoadMycardPack()
    {
        _mycardPackList.Clear();
        _mycardPackInfoMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "mycard_pack");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);
        while (reader.PeekChar() != -1)
        {
            MYCARD_PACK data = new MYCARD_PACK();
            data.id = reader.ReadInt32();
            data.use_itemType = reader.ReadInt32();
            data.use_itemValue = reader.ReadInt64();
            data.btnStrnIndex1 = Utility.ByteToString(reader.ReadBytes(32));
            data.btnStrnIndex2 = Utility.ByteToString(reader.ReadBytes(32));

            _mycardPackList.Add(data);

            // A pack ID repeated in "mycard_pack" makes the Add in LoadMycardPackInfo throw
            // ArgumentException, because the outer map is keyed by pack ID.
            LoadMycardPackInfo(data.id);
        }
        reader = null;
    }

    /// <summary>
    /// The file name is built from the pack ID, so ID 3 opens "mycard_pack_info_3". Each 4-byte
    /// record is a skill card ID and becomes a key of the inner dictionary, so a card listed twice
    /// in one pack throws ArgumentException.
    /// </summary>
    private void LoadMycardPackInfo(int probID)
    {
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + ("mycard_pack_info_" + probID.ToString()));
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        Dictionary<int, MYCARD_PACK_INFO> pckSkillInfoMap = new Dictionary<int, MYCARD_PACK_INFO>();
        while (reader.PeekChar() != -1)
        {
            MYCARD_PACK_INFO data = new MYCARD_PACK_INFO();
            data.skillcardId = reader.ReadInt32();
            pckSkillInfoMap.Add(data.skillcardId, data);
        }

        _mycardPackInfoMap.Add(probID, pckSkillInfoMap);
        reader = null;
    }

    // 이벤트 정보 로드
    private void LoadCustomEventInfo()
    {
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "customevent");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        // One CUSTOM_EVENT is created, and each 236-byte record (4+4+3×64+4+32) overwrites its
        // fields. Only the last record in the file is kept, and an empty file leaves the fields at
        // their defaults.
        _customEventInfo = new CUSTOM_EVENT();
        while (reader.PeekChar() != -1)
        {
            _customEventInfo.index = reader.ReadInt32();
            _customEventInfo.active = reader.ReadInt32();
            _customEventInfo.startTime = Utility.ByteToString(reader.ReadBytes(64));
            _customEventInfo.endTime = Utility.ByteToString(reader.ReadBytes(64));
            _customEventInfo.popupTime = Utility.ByteToString(reader.ReadBytes(64));
            _customEventInfo.mapID = reader.ReadInt32();
            _customEventInfo.mapStr = Utility.ByteToString(reader.ReadBytes(32));
        }

        reader = null;
    }

    // 이벤트 보상 정보 로드
    private void LoadCustomEventRewardInfo()
    {
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "customevent_reward_1");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        // The list is replaced rather than cleared, so a caller still holding the old list keeps
        // the old rows.
        _lstCustomEventReward = new List<CUSTOM_EVENT_REWARD>();
        while (reader.PeekChar() != -1)
        {
            CUSTOM_EVENT_REWARD data = new CUSTOM_EVENT_REWARD();
            data.winCount = reader.ReadInt32();
            data.rewardType = reader.ReadInt32();
            data.nameStr = Utility.ByteToString(reader.ReadBytes(32));

            // Each reward carries as many 80-byte item blocks (4+4+8+32+32) as rewardItem's fixed
            // length. A record is therefore 40 bytes plus that many blocks. The array comes from
            // CUSTOM_EVENT_REWARD itself and is only filled here.
            for (int i = 0; i < data.rewardItem.Length; i++)
            {
                data.rewardItem[i] = new REWARD_ITEM_INFO();
                data.rewardItem[i].reward_ItemType = reader.ReadInt32();
                data.rewardItem[i].reward_iteminfoID = reader.ReadInt32();
                data.rewardItem[i].reward_iteminfo_value = reader.ReadInt64();
                data.rewardItem[i].nameIndex = Utility.ByteToString(reader.ReadBytes(32));
                data.rewardItem[i].messageIndex = Utility.ByteToString(reader.ReadBytes(32));
            }

            _lstCustomEventReward.Add(data);
        }

        reader = null;
    }

    // 이벤트 타입별 이벤트 시간 로드
    private void LoadEndTimeInfo()
    {
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "Endtime");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        _endTimeInfoList.Clear();

        while (reader.PeekChar() != -1)
        {
            END_TIME_INFO data = new END_TIME_INFO();
            data.endTimeType = reader.ReadInt32();
            string endTimeStr = Utility.ByteToString(reader.ReadBytes(32));
            // The 32-byte text time is converted once, at load, through TimeManager.ToUTCTime, so
            // GetEndTime returns the stored value without parsing again.
            data.endTime = TimeManager.ToUTCTime(endTimeStr);

            _endTimeInfoList.Add(data);
        }

        reader = null;
    }

    /// <summary>
    /// Returns the endTime of the first row whose type matches, or -1 when no row has that type.
    /// The list is scanned twice, once by Exists and once by Find.
    /// </summary>
    public long GetEndTime(Define.ENDTIME_TYPE endTimeType)
    {

        if (!_endTimeInfoList.Exists(x => x.endTimeType == (int)endTimeType))
        {
            return -1L;
        }

        return _endTimeInfoList.Find(x => x.endTimeType == (int)endTimeType).endTime;
    }

    // 명예의 전당 우승 보상 로드
    private void LoadHallofFameReward()
    {
        // As with the custom event, each 80-byte record overwrites the same object, so the last
        // record in "HallofFame_Reward" is the one kept.
        _hallofFameReward = new REWARD_ITEM_INFO();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "HallofFame_Reward");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            _hallofFameReward.reward_ItemType = reader.ReadInt32();
            _hallofFameReward.reward_iteminfoID = reader.ReadInt32();
            _hallofFameReward.reward_iteminfo_value = reader.ReadInt64();
            _hallofFameReward.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
            _hallofFameReward.messageIndex = Utility.ByteToString(reader.ReadBytes(32));
        }

        reader = null;
    }

    private void LoadHallofFameData()
    {
        _hallofFameList.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "HallofFame");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        List<HALL_OF_FAME_DATA> hallOfFameList = new List<HALL_OF_FAME_DATA>();
        while (reader.PeekChar() != -1)
        {
            // Each record is 1072 bytes: 4 + 32 + 8 + 4, plus eight 128-byte link strings.
            HALL_OF_FAME_DATA data = new HALL_OF_FAME_DATA();
            data.id = reader.ReadInt32();
            data.tournamentName = Utility.ByteToString(reader.ReadBytes(32));
            data.winnerSeq = reader.ReadInt64();
            data.replayType = reader.ReadInt32();
            data.link_kr = Utility.ByteToString(reader.ReadBytes(128));
            data.link_en = Utility.ByteToString(reader.ReadBytes(128));
            data.link_jp = Utility.ByteToString(reader.ReadBytes(128));
            data.link_cs = Utility.ByteToString(reader.ReadBytes(128));
            data.link_ct = Utility.ByteToString(reader.ReadBytes(128));
            data.link_fr = Utility.ByteToString(reader.ReadBytes(128));
            data.link_de = Utility.ByteToString(reader.ReadBytes(128));
            data.link_vt = Utility.ByteToString(reader.ReadBytes(128));

            hallOfFameList.Add(data);
        }

        // Rows are copied to the field in reverse, so the last record in the file ends up first.
        // With file order A, B, C the list becomes C, B, A.
        for (int i = (hallOfFameList.Count - 1); i >= 0; i--)
        {
            _hallofFameList.Add(hallOfFameList[i]);
        }

        reader = null;
    }

    private void LoadGuideMissionExtraReward()
    {
        _lstMissionGuideExtraReward.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "Phase_Reward");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            // Each 32-byte record (4+8+4+4+8) becomes one MISSION_GUIDE_EXTRA_REWARD, appended in
            // file order.
            MISSION_GUIDE_EXTRA_REWARD data = new MISSION_GUIDE_EXTRA_REWARD();
            data.id = reader.ReadInt32();
            data.missionSeq = reader.ReadInt64();
            data.rewardItemType = reader.ReadInt32();
            data.rewardItemID = reader.ReadInt32();
            data.rewardItemValue = reader.ReadInt64();
            _lstMissionGuideExtraReward.Add(data);
        }
        reader = null;
    }

    private void LoadCharExpLimit()
    {
        _charExpLimitList.Clear();

        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "Char_Exp_Limit");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        // Rows are 12 bytes of three ints, kept in file order. Order matters because
        // GetCharLimitExpInfo returns the first match.
        while (reader.PeekChar() != -1)
        {
            CHARACTER_EXP_LIMIT data = new CHARACTER_EXP_LIMIT();
            data.charGrade = reader.ReadInt32();
            data.materialGrade = reader.ReadInt32();
            data.expRate = reader.ReadInt32();

            _charExpLimitList.Add(data);
        }

        reader = null;
    }

    /// <summary>
    /// Matches on charGrade alone, not materialGrade. Returns the first such row in file order, or
    /// null when none matches.
    /// </summary>
    public CHARACTER_EXP_LIMIT GetCharLimitExpInfo(int enchantCharGrade)
    {
        for (int i = 0; i < _charExpLimitList.Count; i++)
        {
            if (_charExpLimitList[i].charGrade == enchantCharGrade)
            {
                return _charExpLimitList[i];
            }
        }

        return null;
    }

    private void LoadBuffSlotData()
    {
        _mapBuffSlotDataList.Clear();

        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "map_buff_slot");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            MAP_BUFF_SLOT_DATA data = new MAP_BUFF_SLOT_DATA();
            data._id = reader.ReadInt32();
            data._group = reader.ReadInt32();
            data._buffSlotScript = Utility.ByteToString(reader.ReadBytes(128));
            // Only the resource name is trimmed; the 128-byte script string is stored as
            // ByteToString returns it.
            data._buffSlotResourceName = Utility.ByteToString(reader.ReadBytes(64)).Trim();

            _mapBuffSlotDataList.Add(data);
        }

        reader = null;
    }

    public MAP_BUFF_SLOT_DATA GetBuffSlotData(int id)
    {
        // List.Find gives the first row with this ID, or the type's default value when no row has
        // it.
        return _mapBuffSlotDataList.Find(x => x._id == id);
    }

    // 졸리몬 리그 대회 공통 정보 로드
    private void LoadLeagueTournamentCommonInfo()
    {
        // Like the other single-object tables, the common info is replaced and then overwritten by
        // each 124-byte record (4+8+8+3×32), so the last record wins.
        _leagueTournamentCommonInfo = new LEAGUE_TOURNAMENT_COMMON_INFO();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "league_tnm_common_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            _leagueTournamentCommonInfo.mapID = reader.ReadInt32();
            _leagueTournamentCommonInfo.ownedJoy = reader.ReadInt64();
            _leagueTournamentCommonInfo.ingameJoy = reader.ReadInt64();
            _leagueTournamentCommonInfo.tournamentName = Utility.ByteToString(reader.ReadBytes(32));
            _leagueTournamentCommonInfo.tournamentDesc = Utility.ByteToString(reader.ReadBytes(32));
            _leagueTournamentCommonInfo.tournamentRule = Utility.ByteToString(reader.ReadBytes(32));
        }

        reader = null;
    }

    // 졸리몬 리그 대회 일정 로드
    private void LoadLeagueTournamentTimeInfo()
    {
        _leagueTournamentTimeInfoList.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "league_tnm_time_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            LEAGUE_TOURNAMENT_TIME_INFO data = new LEAGUE_TOURNAMENT_TIME_INFO();
            data.userCount = reader.ReadInt32();
            data.matchingWaitTime = reader.ReadInt32();
            data.startWeek = reader.ReadInt32();
            data.registStartTime = reader.ReadInt64();
            data.registEndTime = reader.ReadInt64();
            data.matchStartTime = reader.ReadInt64();

            // Stage times are filled from the highest index down, so the first start/end pair in a
            // record lands in the last slot. With length 3, the file's pairs go to indexes 2, 1
            // and 0. stageEndTime is indexed by stageStartTime's length, so both arrays come
            // pre-sized from the constructor.
            for (int i = (data.stageStartTime.Length - 1); i >= 0; i--)
            {
                data.stageStartTime[i] = reader.ReadInt64();
                data.stageEndTime[i] = reader.ReadInt64();
            }

            data.matchEndTime = reader.ReadInt64();
            data.resultGuideStartTime = reader.ReadInt64();
            data.resultGuideEndTime = reader.ReadInt64();

            _leagueTournamentTimeInfoList.Add(data);
        }

        reader = null;
    }

    // 졸리몬 리그 대회 보상 정보 로드
    private void LoadLeagueTournamentRewardInfo()
    {
        _leagueTournamentRewardMap.Clear();

        // i runs from 1 to 8, but the guard below skips 8. So files league_tnm_reward_1 through
        // league_tnm_reward_7 are read, and the map holds keys 1 to 7.
        for (int i = 1; i < 9; ++i)
        {
            if (i + 1 > 8)
            {
                continue;
            }

            _leagueTournamentRewardMap[i] = new LEAGUE_TOURNAMENT_REWARD_INFO();

            TextAsset resource = ResourceManager.Load<TextAsset>(_dir + string.Format("league_tnm_reward_{0}", i));
            Stream s = new MemoryStream(resource.bytes);
            BinaryReader reader = new BinaryReader(s);

            while (reader.PeekChar() != -1)
            {
                // One pass reads six tiers of five items each, 30 items in all. The first tier in
                // the file goes under key 5 and the last under key 0. Each pass reassigns the tier
                // lists, so if a file holds more than one 30-item block, only the last block
                // remains.
                for (int j = 5; j >= 0; --j)
                {
                    _leagueTournamentRewardMap[i].rewardItemInfoMap[j] = new List<REWARD_ITEM_INFO>();
                    for (int k = 0; k < 5; ++k)
                    {
                        REWARD_ITEM_INFO rewardItemInfo = new REWARD_ITEM_INFO();
                        // Decoding advances the shared reader by one item, so the item layout
                        // defined in REWARD_ITEM_INFO sets the stride through this file.
                        rewardItemInfo.Decoding(reader);
                        _leagueTournamentRewardMap[i].rewardItemInfoMap[j].Add(rewardItemInfo);
                    }
                }                    
            }
        }
    }

    private void LoadLeagueTournamentApplyInfo()
    {
        _leagueTournamentApplyMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "league_tnm_apply_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            LEAGUE_TOURNAMENT_APPLY_INFO data = new LEAGUE_TOURNAMENT_APPLY_INFO();
            data.ladderGrade = reader.ReadInt32();
            data.itemType = reader.ReadInt32();
            data.itemInfo = reader.ReadInt32();
            data.itemValue = reader.ReadInt64();
            data.nameIndex= Utility.ByteToString(reader.ReadBytes(32));
            data.messageIndex = Utility.ByteToString(reader.ReadBytes(32));

            // Keyed by ladderGrade; a grade that appears twice makes Add throw ArgumentException.
            _leagueTournamentApplyMap.Add(data.ladderGrade, data);
        }

        reader = null;
    }

    /// <summary>
    /// Two files with the same layout fill two lists: world rank rewards first, then personal rank
    /// rewards. The same locals are reused for the second file.
    /// </summary>
    private void LoadInterleagueRewardInfo()
    {
        _lstInterleagueWorldRankRewardInfo.Clear();
        _lstInterleaguePerosonRewardInfo.Clear();

        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "inter_wolrd_rank_reward");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            INTERLEAGUE_RANK_REWARD_INFO data = new INTERLEAGUE_RANK_REWARD_INFO();
            data.minRank = reader.ReadInt32();
            data.maxRank = reader.ReadInt32();
            // rewardItemInfo is decoded in place and never assigned here, so
            // INTERLEAGUE_RANK_REWARD_INFO must create it in its constructor.
            data.rewardItemInfo.Decoding(reader);

            _lstInterleagueWorldRankRewardInfo.Add(data);
        }

        reader = null;

        resource = ResourceManager.Load<TextAsset>(_dir + "inter_person_rank_reward");
        s = new MemoryStream(resource.bytes);
        reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            INTERLEAGUE_RANK_REWARD_INFO data = new INTERLEAGUE_RANK_REWARD_INFO();
            data.minRank = reader.ReadInt32();
            data.maxRank = reader.ReadInt32();
            data.rewardItemInfo.Decoding(reader);

            _lstInterleaguePerosonRewardInfo.Add(data);
        }

        reader = null;
    }

    /// <summary>
    /// Picks the world or personal list, then returns every row whose inclusive range [minRank,
    /// maxRank] contains rank. For example, with rows [1,3] and [4,10], rank 4 returns the [4,10]
    /// row. When nothing matches, rows marked -1/-1 are returned as the fallback, or an empty list
    /// if there are none. Overlapping ranges yield several rows.
    /// </summary>
    public List<INTERLEAGUE_RANK_REWARD_INFO> GetInterLeagueReward(int rank, bool isWorld)
    {
        List<INTERLEAGUE_RANK_REWARD_INFO> retList = null;
        List<INTERLEAGUE_RANK_REWARD_INFO> rankList = (isWorld == true) ? _lstInterleagueWorldRankRewardInfo : _lstInterleaguePerosonRewardInfo;

        retList = rankList.Where(x => x.minRank <= rank && x.maxRank >= rank).ToList();

        if (retList.Count == 0)
        {
            retList = rankList.Where(x => x.minRank == -1 && x.maxRank == -1).ToList();
        }

        return retList;
    }

    private void LoadInterleagueClientInfo()
    {
        _lstInterleagueClientInfo.Clear();

        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "inter_client_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            INTERLEAGUE_CLIENT_INFO data = new INTERLEAGUE_CLIENT_INFO();
            data.interID = reader.ReadInt32();
            data.stringIndex = Utility.ByteToString(reader.ReadBytes(32));

            _lstInterleagueClientInfo.Add(data);
        }

        reader = null;
    }

    private void LoadGuildSkin()
    {
	    // guild skin data
        _dicGuildSkinInfo.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "guild_skin");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GUILD_SKIN_INFO data = new GUILD_SKIN_INFO();
            data.id = reader.ReadInt32();
            data.group = reader.ReadInt32();
            data.displayOrder = reader.ReadInt32();
            data.skinName = Utility.ByteToString(reader.ReadBytes(32));
            data.skinDesc = Utility.ByteToString(reader.ReadBytes(32));
            data.skinMap = Utility.ByteToString(reader.ReadBytes(128));
            data.icon = Utility.ByteToString(reader.ReadBytes(128));

            // Keyed by skin ID; a repeated ID makes Add throw ArgumentException.
            _dicGuildSkinInfo.Add(data.id, data);
        }

        reader = null;

	    // guild skin ability data
        resource = ResourceManager.Load<TextAsset>(_dir + "guild_skin_buff");
        s = new MemoryStream(resource.bytes);
        reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GUILD_SKIN_ABILITY_INFO data = new GUILD_SKIN_ABILITY_INFO();
            data.skinID = reader.ReadInt32();
            data.abilityType = reader.ReadInt32();
            data.abilityValue = reader.ReadInt32();
            data.abilityNameIndex = Utility.ByteToString(reader.ReadBytes(32));

            if (_dicGuildSkinInfo.ContainsKey(data.skinID) == true)
            {
                // skinAbilityInfoList is appended to here, never created, so GUILD_SKIN_INFO must
                // supply the list.
                _dicGuildSkinInfo[data.skinID].skinAbilityInfoList.Add(data);
            }
            else
            {
                MLog.LogError("[LoadGuildSkin] skin id [" + data.skinID + "] do not exist");
            }
        }

        reader = null;
    }

    /// <summary>
    /// Sums abilityValue over the skin's ability rows of the requested type, returning 0 when none
    /// match. For example, two type-2 rows worth 5 and 10 give 15. The skin is looked up through
    /// the static instance and its Get helper.
    /// </summary>
    public int GetGuildSkinAbilityValue(int skinId, int abilityType)
    {
        int retValue = 0;
        GUILD_SKIN_INFO guildSkinInfo = instance._dicGuildSkinInfo.Get(skinId);
 
        for (int i = 0; i < guildSkinInfo.skinAbilityInfoList.Count; i++)
        {
            if (guildSkinInfo.skinAbilityInfoList[i].abilityType == abilityType)
            {
                retValue += guildSkinInfo.skinAbilityInfoList[i].abilityValue;
            }
        }

        return retValue;
    }

    private void LoadGoodsTranscendInfo()
    {
        _goodsTranscendMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GOODS_TRANSCEND data = new GOODS_TRANSCEND();
            // Each record is 48 bytes: 4 + 8 + 4, plus two item triples of 4 + 4 + 8. It is keyed
            // by grade, so a duplicate grade throws.
            data.grade = reader.ReadInt32();      
            data.request_rate = reader.ReadInt64();
            data.increase_probability = reader.ReadInt32();
            data.normal_enchant_item_type = reader.ReadInt32();
            data.normal_enchant_item_info = reader.ReadInt32();
            data.normal_enchant_item_value = reader.ReadInt64();
            data.advance_enchant_item_type = reader.ReadInt32();
            data.advance_enchant_item_info = reader.ReadInt32();
            data.advance_enchant_item_value = reader.ReadInt64();

            _goodsTranscendMap.Add(data.grade, data);
        }
        
        reader = null;
    }

    private void LoadGoodsTranscendChangeInfo()
    {
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_change_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            // A new object replaces the field for each 12-byte record, so the last record wins.
            // The field is not reset first, so an empty file leaves the earlier value in place.
            _goodsTranscendChange = new GOODS_TRANSCEND_CHANGE();
            _goodsTranscendChange.item_type = reader.ReadInt32();
            _goodsTranscendChange.item_id = reader.ReadInt32();
            _goodsTranscendChange.item_value = reader.ReadInt32();

        }
    }

    private void LoadGoodsTranscendConsumeRate()
    {
        // Records are 8 bytes of grade and rate, keyed by grade, so a duplicate grade makes Add
        // throw.
        _goodsTranscendConsumeMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_cons_rate");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GOODS_TRANSCEND_CONSUME data = new GOODS_TRANSCEND_CONSUME();
            data.grade = reader.ReadInt32();
            data.request_rate = reader.ReadInt32();

            _goodsTranscendConsumeMap.Add(data.grade, data);
        }
    }

    private void LoadGoodsTranscendFixConsumeRate()
    {
        // Same 8-byte layout, keyed by item_id instead of grade; duplicate IDs throw.
        _goodsTranscendFixConsumeMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_fixed_cons_rate");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GOODS_TRANSCEND_FIXED_CONSUME data = new GOODS_TRANSCEND_FIXED_CONSUME();
            data.item_id = reader.ReadInt32();
            data.request_rate = reader.ReadInt32();

            _goodsTranscendFixConsumeMap.Add(data.item_id, data);
        }
    }

    private void LoadGoodsTranscendAbilityInfo()
    {
        // Records are 88 bytes, six ints plus two 32-byte strings, keyed by ability_id.
        _goodsTranscendAbilityMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_ability_info");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            GOODS_TRANSCEND_ABILITY data = new GOODS_TRANSCEND_ABILITY();
            data.ability_id = reader.ReadInt32();
            data.ability_type = reader.ReadInt32();
            data.ability_value1 = reader.ReadInt32();
            data.ability_value2 = reader.ReadInt32();
            data.ability_value3 = reader.ReadInt32();
            data.ability_rare_grade = reader.ReadInt32();
            data.ability_Name = Utility.ByteToString(reader.ReadBytes(32));
            data.ability_Desc = Utility.ByteToString(reader.ReadBytes(32));

            _goodsTranscendAbilityMap.Add(data.ability_id, data);
        }
    }

    private void LoadGoodsTranscendAbilityProb()
    {
        _goodsTranscendAbiltyProbMap.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "transcend_ability_prob");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            // Each record is a 4-byte key followed by a 128-byte semicolon list of ability IDs, so
            // "3;7;12" becomes [3, 7, 12]. Each piece must parse as an integer, or Convert.ToInt32
            // throws FormatException. A repeated key throws from Add.
            int prob = reader.ReadInt32();
            string id = Utility.ByteToString(reader.ReadBytes(128));
            string[] ids = id.Split(';');

            List<int> indexList = new List<int>();

            for (int i = 0; i < ids.Length; i++)
            {
                indexList.Add(System.Convert.ToInt32(ids[i]));
            }

            _goodsTranscendAbiltyProbMap.Add(prob, indexList);
        }
    }

    private void LoadCharacterEvolveItem()
    {
        // Rows are 12 bytes (character ID, current grade, evolve item ID), kept in file order.
        _lstCharacterEvolveItem.Clear();

        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "Character_evolve");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            CHARACTER_EVOLVE_INFO data = new CHARACTER_EVOLVE_INFO();
            data.characterId = reader.ReadInt32();
            data.currentGrade = reader.ReadInt32();
            data.evolveItemId = reader.ReadInt32();

            _lstCharacterEvolveItem.Add(data);
        }
    }

    /// <summary>
    /// Returns the evolve item of the first row matching both character and grade, or -1 when no
    /// row matches.
    /// </summary>
    public int GetCharacterEvolveItem(int charId, int grade)
    { 
        for (int i = 0; i < _lstCharacterEvolveItem.Count; i++)
	    {
            if (_lstCharacterEvolveItem[i].characterId == charId && _lstCharacterEvolveItem[i].currentGrade == grade)
            {
                return _lstCharacterEvolveItem[i].evolveItemId;
            }
	    }

        return -1; 
    }
    
    private void LoadTodaySkillCardInfo()
    {
        _mapTodaySkillCardInfo.Clear();
        TextAsset resource = ResourceManager.Load<TextAsset>(_dir + "day_skill_setting");
        Stream s = new MemoryStream(resource.bytes);
        BinaryReader reader = new BinaryReader(s);

        while (reader.PeekChar() != -1)
        {
            TODAY_SKILL_CARD_INFO data = new TODAY_SKILL_CARD_INFO();
            data.dayIndex = reader.ReadInt32();
            data.onOff = reader.ReadInt32();
            // Indexes 0 to 2 are written, so TODAY_SKILL_CARD_INFO must create skillCardIndex with
            // at least three elements.
            data.skillCardIndex[0] = reader.ReadInt32();
            data.skillCardIndex[1] = reader.ReadInt32();
            data.skillCardIndex[2] = reader.ReadInt32();

            _mapTodaySkillCardInfo.Add(data.dayIndex, data);  // 요일 인덱스 ( 0 : 일요일 ~ 6 : 토요일 )
        }

        reader = null;
    }

    public TODAY_SKILL_CARD_INFO GetTodaySkillCardInfo(int daySkillSettingIndex)
    {
        // A missing key gives null instead of the KeyNotFoundException the indexer would throw.
        if (!_mapTodaySkillCardInfo.ContainsKey(daySkillSettingIndex))
        {
            return null;
        }

        return _mapTodaySkillCardInfo[daySkillSettingIndex];
    }
}
