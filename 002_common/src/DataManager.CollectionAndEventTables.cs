/*
 * Reads the game's fixed-width binary data tables from TextAsset resources into DataManager's
 * lists and dictionaries, and answers lookups against them. The tables cover completion and
 * collection items, character tickets, map abilities, event stat buffs, the powder mall,
 * recommendation rewards, boast alerts and guild team and co-op rewards. Most loaders clear their
 * target collection, load the bytes through ResourceManager and wrap them in a BinaryReader. They
 * then decode records until PeekChar reports the end of the stream. Getters only read what the
 * loaders stored, so a table's loader must run before its getters return anything useful.
 */
using UnityEngine;
using GodLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;



public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Loads the character completion table. Each record is laid out as two 64-byte time strings,
    /// two Int32 values, three 32-byte strings, a 128-byte resource name, a reward block, a 32-byte
    /// season string and ten parts blocks. The reads must stay in exactly this order, because one
    /// wrong width shifts every later field and record.
    /// </summary>
    private void LoadCompleteItemLimitCharacterInfo()
    {
        _completeItemLimitCharacterInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "completeItem_limit_char");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        // BinaryReader.PeekChar returns -1 once no bytes remain, so the loop decodes whole records
        // until the asset is used up.
        while (br.PeekChar() != -1)
        {
            COMPLETE_ITEM_INFO info = new COMPLETE_ITEM_INFO();
            // Both time strings are converted into the info fields by GetStringToUTCTimeSecond,
            // which writes through the ref argument.
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startEnd);
            info.limitCount = br.ReadInt32();
            info.isConsumed = br.ReadInt32();
            info.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            info.nameIndex2 = Utility.ByteToString(br.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(br.ReadBytes(32));
            info.displayResource = Utility.ByteToString(br.ReadBytes(128));
            // The reward block and each parts block read their own bytes from the same reader, so
            // they advance the stream between the surrounding fixed-width reads.
            info.rewardInfo.Decoding(br);
            info.season = Utility.ByteToString(br.ReadBytes(32));

            // The ten parts slots are filled in place in info.partsInfo, each with a freshly
            // created MAKE_ITEM_PARTS_INFO.
            for (int i = 0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(br);
            }

            // The key joins the start time, the reward item type and the reward item id, with the
            // two ids padded to at least two digits, plus a table suffix. For example, start time
            // 1000, type 3 and id 7 give "10000307char". The suffix keeps keys from different
            // tables apart.
            info.index = string.Format("{0}{1:D2}{2:D2}char", info.startTime, info.rewardInfo.reward_ItemType, info.rewardInfo.reward_iteminfoID);
            // The Exists check scans the whole list, so the first record with a given key is kept
            // and any later duplicate is only logged and dropped.
            if (!_completeItemLimitCharacterInfoList.Exists((COMPLETE_ITEM_INFO x) => { return x.index == info.index; }))
            {
                _completeItemLimitCharacterInfoList.Add(info);
            }
            else
            {
                MLog.LogError("error LoadCompleteItemLimitCharacterInfo: key: " + info.index);
            }
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Loads the skill card completion table. It uses the same record layout and duplicate handling
    /// as the character table, with keys ending in "skill".
    /// </summary>
    private void LoadCompleteItemLimitSkillCardInfo()
    {
        _completeItemLimitSkillCardInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "completeItem_limit_skill");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            COMPLETE_ITEM_INFO info = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startEnd);
            info.limitCount = br.ReadInt32();
            info.isConsumed = br.ReadInt32();
            info.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            info.nameIndex2 = Utility.ByteToString(br.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(br.ReadBytes(32));
            info.displayResource = Utility.ByteToString(br.ReadBytes(128));
            info.rewardInfo.Decoding(br);
            info.season = Utility.ByteToString(br.ReadBytes(32));

            for (int i = 0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(br);
            }

            info.index = string.Format("{0}{1:D2}{2:D2}skill", info.startTime, info.rewardInfo.reward_ItemType, info.rewardInfo.reward_iteminfoID);
            if (!_completeItemLimitSkillCardInfoList.Exists((COMPLETE_ITEM_INFO x) => { return x.index == info.index; }))
            {
                _completeItemLimitSkillCardInfoList.Add(info);
            }
            else
            {
                MLog.LogError("error LoadCompleteItemLimitSkillCardInfo: key: " + info.index);
            }
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Loads the season completion table. It uses the same record layout as the other completion
    /// tables, with keys ending in "season".
    /// </summary>
    private void LoadCompleteItemLimitSeasonInfo()
    {
        _completeItemLimitSeasonInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "completeItem_limit_season");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            COMPLETE_ITEM_INFO info = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startEnd);
            info.limitCount = br.ReadInt32();
            info.isConsumed = br.ReadInt32();
            info.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            info.nameIndex2 = Utility.ByteToString(br.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(br.ReadBytes(32));
            info.displayResource = Utility.ByteToString(br.ReadBytes(128));
            info.rewardInfo.Decoding(br);
            info.season = Utility.ByteToString(br.ReadBytes(32));

            for (int i = 0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(br);
            }

            info.index = string.Format("{0}{1:D2}{2:D2}season", info.startTime, info.rewardInfo.reward_ItemType, info.rewardInfo.reward_iteminfoID);
            if (!_completeItemLimitSeasonInfoList.Exists((COMPLETE_ITEM_INFO x) => { return x.index == info.index; }))
            {
                _completeItemLimitSeasonInfoList.Add(info);
            }
            else
            {
                MLog.LogError("error LoadCompleteItemLimitSeasonInfo: key: " + info.index);
            }
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Loads the collection item table into _collectItemInfoList. It has the same layout as the
    /// completion tables, with keys ending in "collect".
    /// </summary>
    private void LoadCollectItemInfo()
    {
        _collectItemInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "collectItem_limit");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            COMPLETE_ITEM_INFO info = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startTime);		// 開始日時
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startEnd);		// 終了日時
            info.limitCount = br.ReadInt32();															// 所持数限界数
            info.isConsumed = br.ReadInt32();															// 消費できるかどうか  1:消費できる	0:消費できない
            info.nameIndex = Utility.ByteToString(br.ReadBytes(32));									// 表題
            info.nameIndex2 = Utility.ByteToString(br.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(br.ReadBytes(32));									// 解説文
            info.displayResource = Utility.ByteToString(br.ReadBytes(128));						// リソース
            info.rewardInfo.Decoding(br);                                                               // 報酬情報
            info.season = Utility.ByteToString(br.ReadBytes(32));                                       // シーズン情報

            for (int i = 0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(br);
            }

            info.index = string.Format("{0}{1:D2}{2:D2}collect", info.startTime, info.rewardInfo.reward_ItemType, info.rewardInfo.reward_iteminfoID);
            if (!_collectItemInfoList.Exists((COMPLETE_ITEM_INFO x) => { return x.index == info.index; }))
            {
                _collectItemInfoList.Add(info);
            }
            else
            {
                MLog.LogError("error LoadCollectItemInfo: key: " + info.index);
            }

            // Collection entries are expected to have isConsumed 0. A record with 1 is still added
            // above and is only reported here.
            if (info.isConsumed == 1)
            {
                MLog.LogError("error LoadCollectItemInfo: isConsumed: 1 collect is consume is 0");
            }
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Loads the skill card edition table into _completeSkillCardEdition, with keys ending in
    /// "skilledition". Once all records are read, the list is reordered by startEnd.
    /// </summary>
    private void LoadCollectSkillCardEditionInfo()
    {
        _completeSkillCardEdition.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "skillcard_edition");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            COMPLETE_ITEM_INFO info = new COMPLETE_ITEM_INFO();
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(br.ReadBytes(64)), ref info.startEnd);
            info.limitCount = br.ReadInt32();
            info.isConsumed = br.ReadInt32();
            info.nameIndex = Utility.ByteToString(br.ReadBytes(32));
            info.nameIndex2 = Utility.ByteToString(br.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(br.ReadBytes(32));
            info.displayResource = Utility.ByteToString(br.ReadBytes(128));
            info.rewardInfo.Decoding(br);                                                               // 報酬情報
            info.season = Utility.ByteToString(br.ReadBytes(32));                                       // シーズン情報

            for (int i = 0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(br);
                
                // A parts entry whose itemValue is above 1 only triggers a warning. The record is
                // still loaded.
                if (info.partsInfo[i].itemValue > 1)
                {
                    MLog.LogWarning("=====================\n[DataManager::LoadCollectSkillCardEditionInfo] PartsInfo ItemValue is great > 1 \n========================");
                }
            }

            info.index = string.Format("{0}{1:D2}{2:D2}skilledition", info.startTime, info.rewardInfo.reward_ItemType, info.rewardInfo.reward_iteminfoID);
            if (!_completeSkillCardEdition.Exists((COMPLETE_ITEM_INFO x) => { return x.index == info.index; }))
            {
                _completeSkillCardEdition.Add(info);
            }
            else
            {
                MLog.LogError("error LoadCollectItemInfo: key: " + info.index);
            }
        }

        // sort by end time
        _completeSkillCardEdition.Sort((COMPLETE_ITEM_INFO lhs, COMPLETE_ITEM_INFO rhs) => { return lhs.startEnd.CompareTo(rhs.startEnd); });

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }


    /// <summary>
    /// Runs every completion and collection loader in turn. Each one clears and refills only its
    /// own list, so calling this again rebuilds all of them.
    /// </summary>
    private void LoadCompleteItemInfo()
    {
        LoadCompleteItemNoLimitInfo();
        LoadCompleteItemLimitInfo();
        LoadCompleteItemLimitVipInfo();
        LoadCompleteItemLimitCharacterInfo();
        LoadCompleteItemLimitSkillCardInfo();
        LoadCompleteItemLimitSeasonInfo();
        LoadCollectItemInfo();
        LoadCollectSkillCardEditionInfo();
    }

    /// <summary>
    /// Loads character ticket details keyed by index. Each record is an Int32 index followed by two
    /// 512-byte strings of semicolon-separated integers. For example, the text "3;5;9" becomes the
    /// list 3, 5, 9.
    /// </summary>
    private void LoadCharacterTicketDetail()
    {
        _mapTicketDetail_Character.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "Client/TicketDetail_Character");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            TICKET_DETAIL_CHAR_INFO data = new TICKET_DETAIL_CHAR_INFO();
            data.index = br.ReadInt32();

            string containsID = Utility.ByteToString(br.ReadBytes(512));
            string[] idstrs = containsID.Split(';');
            // int.Parse throws a FormatException on any piece that is not a number. That includes
            // the single empty piece produced when the decoded text is empty or ends with ';'.
            for (int i = 0; i < idstrs.Length; ++i)
            {
                data.lstTicketContainsID.Add(int.Parse(idstrs[i]));
            }

            string charGrades = Utility.ByteToString(br.ReadBytes(512));
            string[] gradestrs = charGrades.Split(';');
            for (int i = 0; i < gradestrs.Length; ++i)
            {
                data.lstCharGrades.Add(int.Parse(gradestrs[i]));
            }

            // Dictionary.Add throws an ArgumentException if two records share an index.
            _mapTicketDetail_Character.Add(data.index, data);
        }
        
        br = null;
    }

    /// <summary>
    /// Loads the map ability tables numbered 1 to 17, one asset per ability type, and stores each
    /// file's records as a list keyed by that number.
    /// </summary>
    private void LoadMapAbilityMap()
    {
        _mapAbilityInfoMap.Clear();
        const int kMaxMapAbilityType = 18; // 1 ~ 17
        // With the bound of 18 and a start of 1, the loop reads map_ability_1 through
        // map_ability_17. A type of 0 or 18 never gets a table.
        for (int i = 1; i < kMaxMapAbilityType; ++i)
        { 
            TextAsset asset = ResourceManager.Load<TextAsset>(string.Format(_dir + "map_ability_{0}", i));
            Stream mem = new MemoryStream(asset.bytes);
            BinaryReader br = new BinaryReader(mem);

            List<MAP_ABILITY_INFO> infoList = new List<MAP_ABILITY_INFO>();          
            while (br.PeekChar() != -1)
            {
                MAP_ABILITY_INFO data = new MAP_ABILITY_INFO();
                data.conditionType = br.ReadInt32();
                data.conditionValue1 = br.ReadInt32();
                data.conditionValue2 = br.ReadInt32();
                string scriptStr = Utility.ByteToString(br.ReadBytes(128));
                // The 128-byte script text is handed to parseScriptString, which fills
                // data.scriptList through the ref argument.
                parseScriptString(scriptStr, ref data.scriptList);
                data.nameIndex = Utility.ByteToString(br.ReadBytes(32));
                data.descIndex = Utility.ByteToString(br.ReadBytes(32));
                data.iconName = Utility.ByteToString(br.ReadBytes(128));
                infoList.Add(data);
            }
            _mapAbilityInfoMap.Add(i, infoList);
            br = null;
        }      
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy, so any change a caller makes to it
    /// changes the cached table. Returns null for any type that was never loaded.
    /// </summary>
    public List<MAP_ABILITY_INFO> GetMapAbilityInfoList(int abilityType)
    {
        if(_mapAbilityInfoMap.ContainsKey(abilityType))
        {
            return _mapAbilityInfoMap[abilityType];
        }
        return null;
    }

    // --------------------------------------------------------
    // event
    private void LoadEventBuffCharacter(string path, Dictionary<int, EVENT_CHARACTER_STAT_BUFF_INFO> infoMap)
    {
        infoMap.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(path);
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            EVENT_CHARACTER_STAT_BUFF_INFO data = new EVENT_CHARACTER_STAT_BUFF_INFO();
            data.index = br.ReadInt32();
            data.stat_value = br.ReadInt32();
            data.start_time = Utility.ByteToString(br.ReadBytes(64));
            data.end_time = Utility.ByteToString(br.ReadBytes(64));
            data.stat_string_key = Utility.ByteToString(br.ReadBytes(32));
            data.time_string_key = Utility.ByteToString(br.ReadBytes(32));

            infoMap.Add(data.index, data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Returns the stat bonus for item_id while its event is running, and 0 when the item has no
    /// entry or the time falls outside the event.
    /// </summary>
    public int GetCharacterEventStatBuff(int item_id, long current_time)
    {
        if (!_mapCharacterStatBuffInfoMap.ContainsKey(item_id))
        {
            return 0;
        }

        // The stored times stay as strings and are converted with TimeManager.ToUTCTime on every
        // call, so a lookup costs two conversions.
        long start_time = TimeManager.ToUTCTime(_mapCharacterStatBuffInfoMap[item_id].start_time);
        long end_time = TimeManager.ToUTCTime(_mapCharacterStatBuffInfoMap[item_id].end_time);
        // The window includes the start and excludes the end. With start 100 and end 200, a
        // current time of 100 counts and 200 does not.
        if (start_time <= current_time && current_time < end_time)
        {
            return _mapCharacterStatBuffInfoMap[item_id].stat_value;
        }

        return 0;
    }

    /// <summary>
    /// Fills the given grade buff map. Each record is three Int32 values (index, grade and stat),
    /// two 64-byte time strings and three 32-byte string keys.
    /// </summary>
    private void LoadEventBuffDice(string path, Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO> infoMap)
    {
        infoMap.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(path);
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            EVENT_GRADE_STAT_BUFF_INFO data = new EVENT_GRADE_STAT_BUFF_INFO();
            data.index = br.ReadInt32();
            data.grade = br.ReadInt32();
            data.stat_value = br.ReadInt32();
            data.start_time = Utility.ByteToString(br.ReadBytes(64));
            data.end_time = Utility.ByteToString(br.ReadBytes(64));
            data.stat_string_key_1 = Utility.ByteToString(br.ReadBytes(32));
            data.stat_string_key_2 = Utility.ByteToString(br.ReadBytes(32));
            data.color_string_key = Utility.ByteToString(br.ReadBytes(32));

            infoMap.Add(data.index, data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Returns the dice stat bonus only when the time falls inside the half-open window and the
    /// caller's grade is at least the entry's grade. For example, with an entry grade of 3, grade 5
    /// gets stat_value and grade 2 gets 0.
    /// </summary>
    public int GetDiceEventStatBuff(int item_id, int grade, long current_time)
    {
        if (!_mapDiceStatBuffInfoMap.ContainsKey(item_id))
        {
            return 0;
        }

        long start_time = TimeManager.ToUTCTime(_mapDiceStatBuffInfoMap[item_id].start_time);
        long end_time = TimeManager.ToUTCTime(_mapDiceStatBuffInfoMap[item_id].end_time);
        if (start_time <= current_time && current_time < end_time)
        {
            if (_mapDiceStatBuffInfoMap[item_id].grade <= grade)
            {
                return _mapDiceStatBuffInfoMap[item_id].stat_value;
            }
        }

        return 0;
    }

    /// <summary>
    /// Reads the same record layout as LoadEventBuffDice into the given map.
    /// </summary>
    private void LoadEventBuffGoods(string path, Dictionary<int, EVENT_GRADE_STAT_BUFF_INFO> infoMap)
    {
        infoMap.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(path);
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            EVENT_GRADE_STAT_BUFF_INFO data = new EVENT_GRADE_STAT_BUFF_INFO();
            data.index = br.ReadInt32();
            data.grade = br.ReadInt32();
            data.stat_value = br.ReadInt32();
            data.start_time = Utility.ByteToString(br.ReadBytes(64));
            data.end_time = Utility.ByteToString(br.ReadBytes(64));
            data.stat_string_key_1 = Utility.ByteToString(br.ReadBytes(32));
            data.stat_string_key_2 = Utility.ByteToString(br.ReadBytes(32));
            data.color_string_key = Utility.ByteToString(br.ReadBytes(32));

            infoMap.Add(data.index, data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Returns the whole goods buff entry, not only its value, or null when there is no entry, the
    /// time is outside the event or the star count is below the entry's grade.
    /// </summary>
    public EVENT_GRADE_STAT_BUFF_INFO GetGoodsEventStatBuff(int item_id, int star, long current_time)
    {
        if (!_mapGoodsStatBuffInfoMap.ContainsKey(item_id))
        {
            return null;
        }

        // The times are read through DataManager.instance, while the grade check and the returned
        // entry below use this object's map.
        long start_time = TimeManager.ToUTCTime(DataManager.instance._mapGoodsStatBuffInfoMap[item_id].start_time);
        long end_time = TimeManager.ToUTCTime(DataManager.instance._mapGoodsStatBuffInfoMap[item_id].end_time);

        // Unlike the character and dice checks, this window includes both ends, so a current time
        // equal to the end still qualifies.
        if (end_time < current_time || current_time < start_time)
        { return null; }

        if (_mapGoodsStatBuffInfoMap[item_id].grade <= star)
        {
            return _mapGoodsStatBuffInfoMap[item_id];
        }

        return null;
    }

    // --------------------------------------------------------
    // ==== 이하, 파우더 꾸러미 ====
    private void LoadPowderMallInfo()
    {
        LoadPowderMallRefresh();
        LoadPowderMallSlotInfo();
        LoadPowderMallItemProbInfo();
    }

    /// <summary>
    /// Loads the refresh cost table. Each record is three Int32 values and an Int64 item value,
    /// kept in file order.
    /// </summary>
    private void LoadPowderMallRefresh()
    {
        _powderMallRefreshInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "PowderMallRefresh");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            POWDER_MALL_REFRESH_INFO data = new POWDER_MALL_REFRESH_INFO();

            data.refreshCount = br.ReadInt32();
            data.itemType = br.ReadInt32();
            data.itemInfoID = br.ReadInt32();
            data.itemValue = br.ReadInt64();

            _powderMallRefreshInfoList.Add(data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Loads the powder mall slot table. Each record is six Int32 fields and an Int64 sell value,
    /// kept in file order.
    /// </summary>
    private void LoadPowderMallSlotInfo()
    {
        _powderMallSlotInfoList.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "PowderMallSlotInfo");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            POWDER_MALL_SLOT_INFO data = new POWDER_MALL_SLOT_INFO();

            data.slotIndex = br.ReadInt32();
            data.probIndex = br.ReadInt32();
            data.vipSlogFlag = br.ReadInt32();
            data.freeSlotFlag = br.ReadInt32();
            data.sellItemType = br.ReadInt32();
            data.sellItemInfoID = br.ReadInt32();
            data.sellItemValue = br.ReadInt64();

            _powderMallSlotInfoList.Add(data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Always loads table 0, then the table named by each slot's probIndex. For example, slots with
    /// probIndex 2, 2 and 5 load the files ending _0, _2 and _5, each only once.
    /// </summary>
    private void LoadPowderMallItemProbInfo()
    {
        _powderMallItemProbMap.Clear();
        LoadPowderMallItemProb(0);

        for (int i = 0; i < _powderMallSlotInfoList.Count; i++)
        { 
            LoadPowderMallItemProb(_powderMallSlotInfoList[i].probIndex);
        }
    }

    /// <summary>
    /// Loads PowderMallItemProb_&lt;prob_index&gt; into _powderMallItemProbMap under prob_index.
    /// Each record is two Int32 values, a reward block, two Int32 values and an Int64.
    /// </summary>
    private void LoadPowderMallItemProb(int prob_index)
    {
        // 만약, 아이템 확률 인덱스를 중복해서 체크하는 경우에 대비해, 이미 로딩한 건 다시 로딩하지 않는다.
        if (_powderMallItemProbMap.ContainsKey(prob_index)) { return; }

        TextAsset asset = ResourceManager.Load<TextAsset>(string.Format(_dir + "PowderMallItemProb_{0}", prob_index));
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);
        List<POWDER_MALL_ITEM_INFO> infoList = new List<POWDER_MALL_ITEM_INFO>();

        while (br.PeekChar() != -1)
        {
            POWDER_MALL_ITEM_INFO data = new POWDER_MALL_ITEM_INFO();

            data.itemIndex = br.ReadInt32();
            data.prob = br.ReadInt32();

            data.rewardItemInfo = new REWARD_ITEM_INFO();
            data.rewardItemInfo.Decoding(br);

            data.sellItemType = br.ReadInt32();
            data.sellItemInfoID = br.ReadInt32();
            data.sellItemValue = br.ReadInt64();

            infoList.Add(data);
        }

        _powderMallItemProbMap[prob_index] = infoList;

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Refresh counts at or beyond the last entry's refreshCount get the last entry. Any lower
    /// count needs an exact refreshCount match, and Find returns the type's default when none
    /// matches. Last throws an InvalidOperationException if the table is empty.
    /// </summary>
    public POWDER_MALL_REFRESH_INFO GetPowderMallRefreshInfo(int refresh_count)
    {
        if (_powderMallRefreshInfoList.Last().refreshCount <= refresh_count)
        { return _powderMallRefreshInfoList.Last(); }

        return _powderMallRefreshInfoList.Find((POWDER_MALL_REFRESH_INFO x) => { return x.refreshCount == refresh_count; });
    }

    /// <summary>
    /// Looks up an item by its itemIndex inside one probability table. A missing table is logged
    /// and gives null. A missing item inside a loaded table gives null from Find without a log.
    /// </summary>
    public POWDER_MALL_ITEM_INFO GetPowderMallItemInfo(int prob_index, int item_index)
    {
        if (_powderMallItemProbMap.ContainsKey(prob_index))
        {
            return _powderMallItemProbMap[prob_index].Find((POWDER_MALL_ITEM_INFO x) => { return x.itemIndex == item_index; });
        }
        MLog.LogError("[DataManager]GetPowderMallItemInfo fail: " + prob_index);
        return null;
    }

    /// <summary>
    /// The caller passes a zero-based slot number, while the table stores one-based slotIndex
    /// values. For example, slot_index 0 finds the entry with slotIndex 1.
    /// </summary>
    public POWDER_MALL_SLOT_INFO GetPowderMallSlotInfo(int slot_index)
    {
        return _powderMallSlotInfoList.Find((POWDER_MALL_SLOT_INFO x) => { return x.slotIndex == slot_index + 1;});
    }


    // ==== 이하, 추천상품 ====
    private void LoadRecommendData()
    {
        LoadRecommendInfoData();
        LoadRecommendInfoRewardData();
    }

    private void LoadRecommendInfoData()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "recommend_info");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        // Each record overwrites _recommend_info, so only the last record in the file is kept.
        while (br.PeekChar() != -1)
        {
            RECOMMEND_INFO data = new RECOMMEND_INFO();
            data.limit_level = br.ReadInt32();
            data.recommend_limit_level = br.ReadInt32();
            data.recommendMax = br.ReadInt32();
            data.rewardItemInfo = new REWARD_ITEM_INFO();
            data.rewardItemInfo.Decoding(br);
            _recommend_info = data;
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Appends achievement reward records in file order to _recommend_achieve_info_list. The list
    /// is not cleared first.
    /// </summary>
    private void LoadRecommendInfoRewardData()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "recommend_reward_achieve");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            RECOMMEND_ACHIEVE_INFO data = new RECOMMEND_ACHIEVE_INFO();
            data.index = br.ReadInt32();
            data.achieve_level = br.ReadInt32();
            data.achieve_limit_value = br.ReadInt32();
            data.rewardItemInfo = new REWARD_ITEM_INFO();
            data.rewardItemInfo.Decoding(br);
            _recommend_achieve_info_list.Add(data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    public RECOMMEND_INFO GetRecommendInfo()
    {
        return _recommend_info;
    }

    /// <summary>
    /// The loop compares find_index with the list position, not with a record's index field. It
    /// returns the entry at that position, or null for a negative index or one past the end.
    /// </summary>
    public RECOMMEND_ACHIEVE_INFO GetRecommendAchieveInfo(int find_index)
    {
        for(int i = 0; i < _recommend_achieve_info_list.Count; i++ )
        {
            if(find_index == i)
            {
                return _recommend_achieve_info_list[i];
            }
        }

        return null;
    }

    // ------------------------------------
    // boast
    private void LoadBoastDataInfo()
    {
        _boastDataInfoMap.Clear();
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "boastAlert");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        while (br.PeekChar() != -1)
        {
            BOAST_DATA_INFO data = new BOAST_DATA_INFO();
            data.index = br.ReadInt32();
            data.pivot_value = br.ReadInt32();
            data.boast_string_key = Utility.ByteToString(br.ReadBytes(32));

            _boastDataInfoMap.Add(data.index, data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    public BOAST_DATA_INFO GetBoastDataInfo(int index)
    {
        if(_boastDataInfoMap.ContainsKey(index))
        {
            return _boastDataInfoMap[index];
        }
        return null;
    }

    // ------------------------------------
    // guild_team_play
    private void LoadGuildTeamPlayBonusPoint()
    {
        TextAsset asset = ResourceManager.Load<TextAsset>(_dir + "guild_team_point");
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        // Each record replaces _guild_team_bonus_point, so the last record in the file wins.
        while (br.PeekChar() != -1)
        {
            GUILD_TEAM_PLAY_BONUS_POINT data = new GUILD_TEAM_PLAY_BONUS_POINT();

            data.bonus_point_percent = br.ReadInt32();
            _guild_team_bonus_point = data;
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Returns 0 when no bonus record has been loaded.
    /// </summary>
    public int GetGuildTeamPlayBonusPoint()
    {
        if(_guild_team_bonus_point != null)
        {
            return _guild_team_bonus_point.bonus_point_percent;
        }
        return 0;
    }

    /// <summary>
    /// Loads the guild co-op reward tiers. When thisWeekTime is non-zero, it prefers a file whose
    /// name ends with that week's date as eight year-month-day digits, and otherwise falls back to
    /// the default rankreward_coop table.
    /// </summary>
    public void LoadGuildCoopRewardInfo(long thisWeekTime = 0)
    {
        _guild_coop_reward_info_list.Clear();
        TextAsset asset = null;
        if (thisWeekTime != 0)
        {
            DateTime thisWeekDateTime = TimeManager.ToCSharpTime(thisWeekTime);
            string thisWeekFile = string.Format(_dir + "rankreward_coop_{0}", thisWeekDateTime.ToString("yyyyMMdd"));
            // Checking with ResourceManager.Has first means a missing dated file leaves asset
            // null, which selects the fallback below.
            if (ResourceManager.Has(thisWeekFile))
            {
                asset = ResourceManager.Load<TextAsset>(thisWeekFile);
            }
        }
        if (asset == null)
        {
            asset = ResourceManager.Load<TextAsset>(_dir + "rankreward_coop");
        }
        Stream mem = new MemoryStream(asset.bytes);
        BinaryReader br = new BinaryReader(mem);

        // Each tier is an Int64 limit, three reward blocks, two Int32 ability values, a 128-byte
        // display string and a 32-byte message. The tiers are kept in file order, which the step
        // lookups below depend on.
        while (br.PeekChar() != -1)
        {
            COOP_REWARD_INFO_GUILD data = new COOP_REWARD_INFO_GUILD();
            data.limitvalue = br.ReadInt64();
            for (int i = 0; i < 3; i++)
            {
                REWARD_ITEM_INFO rewardData = new REWARD_ITEM_INFO();
                rewardData.Decoding(br);
                data.reward[i] = rewardData;
            }
            data.abilityType = br.ReadInt32();
            data.abilityValue = br.ReadInt32();
            data.abilityDisplay = Utility.ByteToString(br.ReadBytes(128));
            data.strMessage = Utility.ByteToString(br.ReadBytes(32));
            _guild_coop_reward_info_list.Add(data);
        }

        mem.Dispose();
        asset = null;
        mem = null;
        br = null;
    }

    /// <summary>
    /// Returns the one-based position of the first tier whose limit is above coop_point, and 5 when
    /// no limit is. For example, with limits 100, 300 and 600, a point total of 250 gives 2 and 700
    /// gives 5.
    /// </summary>
    public long GetGuildCoopStep(long coop_point)
    {
        for(int i = 0; i < _guild_coop_reward_info_list.Count(); i++)
        {
            if(coop_point < _guild_coop_reward_info_list[i].limitvalue)
            {
                return i + 1;
            }
        }

        return 5;
    }

    /// <summary>
    /// Scans from the last tier down and returns the one-based position of the highest tier whose
    /// limit coop_point has reached, or -1 below every limit. For example, with limits 100, 300 and
    /// 600, a total of 250 gives 1.
    /// </summary>
    public long GetGuildCoopRewardableStep(long coop_point)
    {
        for (int i = _guild_coop_reward_info_list.Count() - 1; i >= 0; i--)
        {
            if (coop_point >= _guild_coop_reward_info_list[i].limitvalue)
            {
                return i + 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Expects a one-based step, so step 1 reads the first tier. A step of 0 or a step past the
    /// tier count throws an ArgumentOutOfRangeException.
    /// </summary>
    public long GetGuildCoopPoint(long coop_step)
    {
        return _guild_coop_reward_info_list[(int)coop_step -1].limitvalue;
    }
}
