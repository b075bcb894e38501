/*
 * Loads binary data tables for crafting, hot-time events, guild ranking, content level limits,
 * advertising rewards, time boxes, drop rewards, item making and skill enchanting into DataManager
 * fields, and offers lookups over them. Each loader loads a TextAsset from _dir through
 * ResourceManager.Load, wraps its bytes in a BinaryReader, and reads fixed-layout records until
 * PeekChar reports the end. Text fields are fixed-width byte blocks turned into strings by
 * Utility.ByteToString, so every read must match the file layout byte for byte. Loaders that build
 * a dictionary or list clear it first, while single-row tables overwrite one settings object, so
 * the last record wins. Item-making data must load in order: the two info lists register detail
 * indices, and their per-index files are read afterwards.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using GodLib;
using System;
using System.Linq;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Starts as a fresh instance, so readers get a default object before LoadRankInfo_Guild runs
    /// or when its file has no records.
    /// </summary>
    public RANK_INFO_GUILD _rank_info_guild = new RANK_INFO_GUILD();

    /// <summary>
    /// Takes limitvalue from the last reward row, so the list must be ordered by rising threshold.
    /// An empty list makes the index -1, which the indexer rejects with an exception.
    /// </summary>
    public long GetGuildMAXCoopPoint()
    {
        return _guild_coop_reward_info_list[_guild_coop_reward_info_list.Count() - 1].limitvalue;
    }


    /// <summary>
    /// coop_step is 1-based: step 1 reads index 0. Step 0, a negative step or a step past the end
    /// returns null instead of throwing.
    /// </summary>
    public COOP_REWARD_INFO_GUILD GetGuildCoopReward(long coop_step)
    {
        int index = (int)coop_step - 1;
        if (index < 0 || _guild_coop_reward_info_list.Count() <= index)
        {
            return null;
        }

        return _guild_coop_reward_info_list[index];
    }

    /// <summary>
    /// Unlike GetGuildCoopReward, grade is a 0-based index and accepts only 0 to 4. The list must
    /// therefore hold at least five rows. A negative abilityType in a row means that grade has no
    /// buff, and the method returns false. On any false return the outputs stay -1 and 0.
    /// </summary>
    public bool GetGuildCoopBuffInfo(int grade, out int abilityType, out int abilityValue)
    {
        abilityType = -1;
        abilityValue = 0;

        if (grade < 0 || 5 <= grade )
        {
            return false;
        }

        if (_guild_coop_reward_info_list[grade].abilityType < 0)
        {
            return false;
        }

        abilityType = _guild_coop_reward_info_list[grade].abilityType;
        abilityValue = _guild_coop_reward_info_list[grade].abilityValue;

        return true;
    }

    /// <summary>
    /// Each record is 488 bytes: a 4-byte id, a 64-byte end time text, a 128-byte resource, a
    /// 4-byte order, a 128-byte mail resource and five 32-byte text fields. A repeated itemInfoID
    /// is logged and skipped, so the first row with that id is the one kept.
    /// </summary>
    private void LoadItemCraftInfo()
    {
        _item_craft_map.Clear();
        
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_Craft");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        // PeekChar returns -1 only when no further character can be read, which ends the loop at
        // the end of the table.
        while (reader.PeekChar() != -1)
        {
            ITEM_CRAFT craft = new ITEM_CRAFT();
            craft.itemInfoID = reader.ReadInt32();
            
            string endTimerStr = Utility.ByteToString(reader.ReadBytes(64));
            // The literal "-1" marks a craft entry with no end time.
            if(endTimerStr.Equals("-1"))
            {
                craft.endTime = -1;
            }
            else
            {
                long outendtime;
                if (long.TryParse(endTimerStr, out outendtime))
                {
                    craft.endTime = -1;
                }
                else
                {
                    // Text that does not parse as a whole number is treated as a date and
                    // converted by GetStringToUTCTimeSecond, which writes straight into
                    // craft.endTime through ref.
                    GetStringToUTCTimeSecond(endTimerStr, ref craft.endTime);
                }
            }
            craft.displayResource = Utility.ByteToString(reader.ReadBytes(128));
            craft.displayOrder = reader.ReadInt32();
            craft.mail_DisplayResource = Utility.ByteToString(reader.ReadBytes(128));
            craft.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
            craft.mail_NameStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            craft.nameStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            craft.itemGetPlaceInfoID = Utility.ByteToString(reader.ReadBytes(32));
            craft.itemGetPlaceInfoDesc = Utility.ByteToString(reader.ReadBytes(32));
            
            if (!_item_craft_map.ContainsKey(craft.itemInfoID))
            {
                _item_craft_map.Add(craft.itemInfoID, craft);
            }
            else
            {
                string logMsg = string.Format("LoadItemCraftInfo key duplicated: iteminfoID:{0}", craft.itemInfoID);
                MLog.LogError(logMsg);
            }
        }
        stream.Dispose();
        bytes = null;
        stream = null;
        reader = null;
    }

    /// <summary>
    /// Returns null for an id that was not in the Item_Craft table.
    /// </summary>
    public ITEM_CRAFT GetItemCraftInfo(int itemInfoID)
    {
        if(_item_craft_map.ContainsKey(itemInfoID))
        {
            return _item_craft_map[itemInfoID];
        }
        
        return null;
    }

    /// <summary>
    /// Each 180-byte record holds three ints, a 32-byte string index, a 128-byte image path and two
    /// hour ints.
    /// </summary>
    private void LoadHottime_daily()
    {
        _hottime_Setting_list.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + string.Format("Hottime_Settings"));
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            HOTTIME_SETTING hottime = new HOTTIME_SETTING();
            hottime.id = reader.ReadInt32();
            hottime.type = reader.ReadInt32();
            hottime.value = reader.ReadInt32();
            hottime.stringIndex = Utility.ByteToString(reader.ReadBytes(32));
            hottime.imagePath = Utility.ByteToString(reader.ReadBytes(128));
            hottime.startHour = reader.ReadInt32();
            hottime.endHour = reader.ReadInt32();

            // Each row's value is passed to LoadEventDropItemSettingInfo while the table is read,
            // before the row is added to the list.
            LoadEventDropItemSettingInfo(hottime.value);

            _hottime_Setting_list.Add(hottime);
        }

        stream.Dispose();
        bytes = null;
        stream = null;
        reader = null;

    }

    /// <summary>
    /// Returns false as soon as any loaded row has the HT_EVENT_NONE type. An empty list has no
    /// such row, so it yields true.
    /// </summary>
    public bool IsActiveHotTime()
    {
        if(_hottime_Setting_list.Exists(x => x.type == (int)Define.HOTTIME_EVENT_TYPE.HT_EVENT_NONE))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Every record replaces _rank_info_guild, so only the last record in the file takes effect. An
    /// empty file leaves the previous object in place.
    /// </summary>
    private void LoadRankInfo_Guild()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "rankinfo_guild");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
			RANK_INFO_GUILD rankInfo = new RANK_INFO_GUILD();

			rankInfo.weekCycle = reader.ReadInt32();
			rankInfo.startWeeak = reader.ReadInt32();

			rankInfo.startHour = reader.ReadInt32();
			rankInfo.playHour = reader.ReadInt32();
			rankInfo.rewardHour = reader.ReadInt32();

			// The number of second pairs read comes from the first dimension of matchableSeconds,
			// so the file layout must match the array size declared in RANK_INFO_GUILD.
			for (int i = 0; i < rankInfo.matchableSeconds.GetLength(0); ++i)
            {
				rankInfo.matchableSeconds[i, 0] = reader.ReadInt32();
				rankInfo.matchableSeconds[i, 1] = reader.ReadInt32();
			}

			rankInfo.limitPlayCount = reader.ReadInt32();
			rankInfo.coopStartWeek = reader.ReadInt32();
			rankInfo.coopStartHour = reader.ReadInt32();
			rankInfo.chargePlayCountTime = reader.ReadInt64();
			rankInfo.sellPlayCount = reader.ReadInt32();
			rankInfo.sellItemType = reader.ReadInt32();
			rankInfo.sellItemValue = reader.ReadInt64();

			rankInfo.mapDisplayStartMin = reader.ReadInt32();
			rankInfo.mapDisplayEndMin = reader.ReadInt32();

			_rank_info_guild = rankInfo;
		}

		stream.Dispose();
		bytes = null;
		stream = null;
		reader = null;
	}
    
    /// <summary>
    /// Each record is a 32-byte enum name followed by 44 bytes: active, limitLevel, a 32-byte
    /// string index and a tutorial flag. A second row for the same enum member makes Dictionary.Add
    /// throw.
    /// </summary>
    private void LoadContentLevelLimit()
    {
        _contentLevelLimitInfoMap.Clear();
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "content_level_limit");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            // This start value is only a placeholder. The loop below reassigns it, and typeFlag
            // decides whether the final value is used.
            Define.CONTENT_LEVEL_LIMIT cpType = Define.CONTENT_LEVEL_LIMIT.LL_CRAFT;
            
            bool typeFlag = false;
            string key = Utility.ByteToString(reader.ReadBytes(32));

            
            // The key in the file must equal an enum member's name exactly. The search covers
            // LL_CRAFT up to, but not including, CONVENT_LEVEL_LIMIT_END.
            for (int i = (int)Define.CONTENT_LEVEL_LIMIT.LL_CRAFT; i < (int)Define.CONTENT_LEVEL_LIMIT.CONVENT_LEVEL_LIMIT_END; i++)
            {
                cpType = (Define.CONTENT_LEVEL_LIMIT)i;
                if (cpType.ToString().Equals(key))
                {
                    typeFlag = true;
                    break;
                }
            }
            
            // For an unknown key the remaining 44 bytes of the record are still read and
            // discarded, so the reader stays aligned on the next record.
            if(!typeFlag)
            {
                Debug.Log(string.Format("Didn't Find \"CONTENT_LEVEL_LIMIT\" :{0}", key));
                reader.ReadInt32();
                reader.ReadInt32();
                Utility.ByteToString(reader.ReadBytes(32));
                reader.ReadInt32();
                continue;
            }

            ContentLevelLimitInfo limit_info = new ContentLevelLimitInfo();
            limit_info.type = (int)cpType;
            limit_info.active = reader.ReadInt32();
            limit_info.limitLevel = reader.ReadInt32();
            limit_info.stringIndex = Utility.ByteToString(reader.ReadBytes(32));

            int tutorial = reader.ReadInt32();
            // Only the exact value 1 turns the tutorial on; 0, 2 or any other value gives false.
            limit_info.tutorial = (tutorial == 1) ? true : false;
            _contentLevelLimitInfoMap.Add(limit_info.type, limit_info);
        }
        stream.Dispose();
        bytes = null;
        stream = null;
        reader = null;
    }

	/// <summary>
	/// Every record overwrites the same _advertisingInfo fields, so the last record wins. A record
	/// is 236 bytes: ad settings for five reward kinds, the daily reward, two 32-byte mail texts,
	/// the in-app ad reward and its two 32-byte text indices.
	/// </summary>
	public void LoadAdvertisingInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "advertising");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        string mailNickname = null;
        string mailContents = null;
        
        while (reader.PeekChar() != -1)
        {
			_advertisingInfo.aosFreeJoyADSetting = reader.ReadInt32();
            _advertisingInfo.iosFreeJoyADSetting = reader.ReadInt32();
            _advertisingInfo.freeJoy_AD_Count = reader.ReadInt32();
            
			_advertisingInfo.aosFreeCharADSetting = reader.ReadInt32();
			_advertisingInfo.iosFreeCharADSetting = reader.ReadInt32();
            _advertisingInfo.freeChar_Setting = reader.ReadInt32();
            _advertisingInfo.freeChar_itemInfoID = reader.ReadInt32();
            
            _advertisingInfo.aosFreeSkillADSetting = reader.ReadInt32();
            _advertisingInfo.iosFreeSkillADSetting = reader.ReadInt32();
            _advertisingInfo.freeSkill_Setting = reader.ReadInt32();
            _advertisingInfo.freeSkill_itemInfoID = reader.ReadInt32();
            
            _advertisingInfo.aosFreeGoodsADSetting = reader.ReadInt32();
            _advertisingInfo.iosFreeGoodsADSetting = reader.ReadInt32();
            _advertisingInfo.freeGoods_Setting = reader.ReadInt32();
            _advertisingInfo.freeGoods_itemInfoID = reader.ReadInt32();

            _advertisingInfo.aosFreeDailyADSetting = reader.ReadInt32();
            _advertisingInfo.iosFreeDailyADSetting = reader.ReadInt32();
            _advertisingInfo.freeDaily_Setting = reader.ReadInt32();
            _advertisingInfo.freeDaily_RewardItem.reward_ItemType = reader.ReadInt32();
            _advertisingInfo.freeDaily_RewardItem.reward_iteminfoID = reader.ReadInt32();
            _advertisingInfo.freeDaily_RewardItem.reward_iteminfo_value = reader.ReadInt64();
            
            // The two mail texts are read to advance past their 64 bytes, but they are not stored
            // on _advertisingInfo.
            mailNickname =  Utility.ByteToString(reader.ReadBytes(32));
            mailContents = Utility.ByteToString(reader.ReadBytes(32));
           
            _advertisingInfo.iapAd_Setting = reader.ReadInt32();
            _advertisingInfo.iapAd_RewardItem.reward_ItemType = reader.ReadInt32();
            _advertisingInfo.iapAd_RewardItem.reward_iteminfoID = reader.ReadInt32();
            _advertisingInfo.iapAd_RewardItem.reward_iteminfo_value = reader.ReadInt64();

            _advertisingInfo.iapAd_RewardItem.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
            _advertisingInfo.iapAd_RewardItem.messageIndex = Utility.ByteToString(reader.ReadBytes(32));
        }

        util.Unused(mailNickname);
        util.Unused(mailContents);

        stream.Dispose();
        bytes = null;
        stream = null;
        reader = null;
    }

    /// <summary>
    /// Logs and returns null when the content type had no row in content_level_limit or its key did
    /// not match an enum name.
    /// </summary>
    public ContentLevelLimitInfo GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT type)
    {
        if( _contentLevelLimitInfoMap.ContainsKey((int)type))
        {
            return _contentLevelLimitInfoMap[(int)type];
        }

        Debug.Log(string.Format("didn't Find ContentLevelLimitInfo : {0}", type));
        return null;
    }

    /// <summary>
    /// Each 492-byte record is keyed by itemInfoID. Unlike Item_Craft, endTime is read here as a
    /// raw int, and a repeated id makes Dictionary.Add throw.
    /// </summary>
    private void LoadItemTimeBox()
    {
        _itemTimeBoxMap.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Item_TimeBox");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            ITEM_TIMEBOX timebox = new ITEM_TIMEBOX();
            timebox.itemInfoID = reader.ReadInt32();
            timebox.endTime = reader.ReadInt32();
            timebox.itemName = Utility.ByteToString(reader.ReadBytes(32));
            timebox.desc = Utility.ByteToString(reader.ReadBytes(32));
            timebox.innerResource = Utility.ByteToString(reader.ReadBytes(128));
            timebox.frameResource = Utility.ByteToString(reader.ReadBytes(128));
            timebox.fullResource = Utility.ByteToString(reader.ReadBytes(128));
            timebox.displayOrder = reader.ReadInt32();
            timebox.itemGetPlaceInfoID = Utility.ByteToString(reader.ReadBytes(32));
            _itemTimeBoxMap.Add(timebox.itemInfoID, timebox);
        }

        reader = null;
    }

    /// <summary>
    /// Rows go into a flat list rather than a map, because one itemInfoID can have several rows
    /// that differ by gradeProbID. GetTimeBoxGrade searches them.
    /// </summary>
    private void LoadTimeBoxGrade()
    {
        _timeBoxGradeList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "TimeBoxGrade");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            TIMEBOX_GRADE grade = new TIMEBOX_GRADE();
            grade.itemInfoID = reader.ReadInt32();
            grade.gradeProbID = reader.ReadInt32();
            grade.openMinute = reader.ReadInt32();
            grade.openEffect = Utility.ByteToString(reader.ReadBytes(32));
            grade.slotEffect = Utility.ByteToString(reader.ReadBytes(32));
            grade.equipedCapsuleAnim = Utility.ByteToString(reader.ReadBytes(64));
            grade.completeCapsuleAnim = Utility.ByteToString(reader.ReadBytes(64));
            grade.completeCapsuleEffect = Utility.ByteToString(reader.ReadBytes(32));
            
            _timeBoxGradeList.Add(grade);
        }

        reader = null;
    }
    /// <summary>
    /// Each 12-byte row holds a reduce-minute, a probability and an effect grade, kept in file
    /// order.
    /// </summary>
    private void LoadTimeGiftPointProb()
    {
        _timeBoxGifPointProbList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "TimeBox_GiftPointProb");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            TIMEBOX_GIFTPOINT_PROB prob = new TIMEBOX_GIFTPOINT_PROB();
            prob.reduceMin = reader.ReadInt32();
            prob.prob = reader.ReadInt32();
            prob.effectGrade = reader.ReadInt32();
            _timeBoxGifPointProbList.Add(prob);
        }

        reader = null;
    }

    /// <summary>
    /// Writes through instance into a single settings object, so the last 16-byte record wins.
    /// </summary>
    private void LoadTimeGiftPointInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "TimeBox_GiftPointInfo");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            instance._timeBoxGifPointInfo.resetUtcHour = reader.ReadInt32();
            instance._timeBoxGifPointInfo.dailyUseCount = reader.ReadInt32();
            instance._timeBoxGifPointInfo.giftPoint = reader.ReadInt32();
            instance._timeBoxGifPointInfo.maxTimeBoxCount = reader.ReadInt32();
        }

        reader = null;
    }
    //-------------------------------------------------
    // Return
    //-------------------------------------------------
    public int GetTimeBoxOpenMinute(int itemInfoID, int grade)
    {
        TIMEBOX_GRADE grade_data = GetTimeBoxGrade(itemInfoID, grade);
        if (grade_data == null)
            return 0;

        return grade_data.openMinute;
    }

    /// <summary>
    /// Linear scan that returns the first row matching both itemInfoID and gradeProbID. For
    /// example, itemInfoID 500 with grade 2 skips every row for other items and every row of 500
    /// whose gradeProbID is not 2.
    /// </summary>
    public TIMEBOX_GRADE GetTimeBoxGrade(int itemInfoID, int grade)
    {
        for (int i = 0; i < instance._timeBoxGradeList.Count; i++)
        {
            if (instance._timeBoxGradeList[i].itemInfoID != itemInfoID)
                continue;
            if (instance._timeBoxGradeList[i].gradeProbID == grade)
                return instance._timeBoxGradeList[i];
        }

        return null;
    }

    /// <summary>
    /// Builds one TimeBox per catalogue entry from a stand-alone USER_ITEM_OTHER whose seq is -1.
    /// The result is sorted by display order, highest first.
    /// </summary>
    public List<TimeBox> GetTimeBoxBookList()
    {
        List<TimeBox> timeBoxList = new List<TimeBox>();
        Dictionary<int, ITEM_TIMEBOX>.Enumerator it = instance._itemTimeBoxMap.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.displayOrder == 0) continue; // 0 should be not displayed
            USER_ITEM_OTHER item_other = new USER_ITEM_OTHER();
            item_other.seq = -1;
            item_other.itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX;
            item_other.iteminfo_ID = it.Current.Value.itemInfoID;
            timeBoxList.Add(TimeBox.Create(item_other));
        }

        // Negating CompareTo reverses the order, so display orders 3, 1, 2 come out as 3, 2, 1.
        // List.Sort is not stable, so entries with equal order may appear in any order.
        timeBoxList.Sort(delegate(TimeBox lhs, TimeBox rhs)
        {
            return -lhs._itemTimeBox.displayOrder.CompareTo(rhs._itemTimeBox.displayOrder);
        });

        return timeBoxList;
    }

    /// <summary>
    /// Lookup is two-level: product id first, then the current month from TimeManager.NowMonth. The
    /// same product can therefore give a different row, or null, depending on when it is called.
    /// </summary>
    public SUBSCRIPTION_INFO GetSubscriptionInfo(int productID)
    {
        if(!_subscriptionInfoMap.ContainsKey(productID))
        {
            return null;
        }

        int month = TimeManager.NowMonth();
        if(!_subscriptionInfoMap[productID].ContainsKey(month))
        {
            return null;
        }

        return _subscriptionInfoMap[productID][month];
    }
    //-------------------------------------------------
    // Load File From DataManager
    //-------------------------------------------------
    private void LoadDropRewardInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "dropreward_info");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            _drop_reward_ui_info.item_name = Utility.ByteToString(reader.ReadBytes(32));
            _drop_reward_ui_info.ui_display_resource = Utility.ByteToString(reader.ReadBytes(128));
            _drop_reward_ui_info.period = Utility.ByteToString(reader.ReadBytes(64));
        }

        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }
    /// <summary>
    /// Each 92-byte row holds an id, a long limit value, a reward type and info id, a long reward
    /// amount and two 32-byte mail text indices. The same layout is used for the accrue table.
    /// </summary>
    private void LoadDropRewardRepeatInfo()
    {
        _repeat_drop_reward.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "dropreward_repeat");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            DROP_REWARD_TABLE info = new DROP_REWARD_TABLE();

            info.id = reader.ReadInt32();
            info.limit_value = reader.ReadInt64();
            info.reward_itemtype = reader.ReadInt32();
            info.reward_iteminfo = reader.ReadInt32();
            info.reward_iteminfo_value = reader.ReadInt64();
            info.mail_nickname_index = Utility.ByteToString(reader.ReadBytes(32));
            info.mail_message_index = Utility.ByteToString(reader.ReadBytes(32));

            _repeat_drop_reward.Add(info);
        }

        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }
    /// <summary>
    /// Reads the same 92-byte layout as the repeat table, from a different file into a separate
    /// list.
    /// </summary>
    private void LoadDropRewardAccrueInfo()
    {
        _accrue_drop_reward.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "dropreward_accrue");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            DROP_REWARD_TABLE info = new DROP_REWARD_TABLE();

            info.id = reader.ReadInt32();
            info.limit_value = reader.ReadInt64();
            info.reward_itemtype = reader.ReadInt32();
            info.reward_iteminfo = reader.ReadInt32();
            info.reward_iteminfo_value = reader.ReadInt64();
            info.mail_nickname_index = Utility.ByteToString(reader.ReadBytes(32));
            info.mail_message_index = Utility.ByteToString(reader.ReadBytes(32));

            _accrue_drop_reward.Add(info);
        }

        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }
    /// <summary>
    /// Order matters. The detail map is cleared first. Both info loaders then add an empty
    /// SortedDictionary for every detailIndex they meet, and only afterwards does
    /// LoadMakeItemDetailInfo fill those maps. If the detail step ran first, it would find no
    /// indices and load nothing.
    /// </summary>
    private void LoadMakeItemInfo()
    {
        _makeItemDetailInfoMap.Clear();
        LoadMakeItemInfoNoLimitList();
        LoadMakeItemInfoLimitList();
        LoadMakeItemDetailInfo(); 
    }
    private void LoadMakeItemInfoNoLimitList()
    {
        _makeItemInfoNoLimitList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "makeItem_Info");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            MAKE_ITEM_INFO info = new MAKE_ITEM_INFO();
            
            // In this table the index is stored as text and the start and end times as raw 64-bit
            // values, whereas the limit table stores times as date text.
            info.index = Utility.ByteToString(reader.ReadBytes(32));
            info.startTime = reader.ReadInt64();
            info.endTime = reader.ReadInt64();
            info.limitCount = reader.ReadInt32();
            info.isConsumed = reader.ReadInt32();
            info.detailIndex = reader.ReadInt32();
            // Registers the detail index once. Later rows that share it reuse the same empty map,
            // so each detail file is loaded only once.
            if(!_makeItemDetailInfoMap.ContainsKey(info.detailIndex))
            {
                SortedDictionary<int,MAKE_ITEM_DETAIL_INFO> subDetailInfoMap = new SortedDictionary<int, MAKE_ITEM_DETAIL_INFO>();
                _makeItemDetailInfoMap.Add(info.detailIndex, subDetailInfoMap);
            }
            info.clearRewardInfo = new REWARD_ITEM_INFO();
            // REWARD_ITEM_INFO.Decoding reads its own fields from the same reader, so its byte
            // count is part of this record's layout.
            info.clearRewardInfo.Decoding(reader);
            
            _makeItemInfoNoLimitList.Add(info);
        }

        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }
    private void LoadMakeItemInfoLimitList()
    {
        _makeItemInfoLimitList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "makeItem_Info_limit");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            MAKE_ITEM_INFO info = new MAKE_ITEM_INFO();

            // Start and end times come from 64-byte date texts and are converted by
            // GetStringToUTCTimeSecond into the fields by ref.
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64)),ref info.startTime);
            GetStringToUTCTimeSecond(Utility.ByteToString(reader.ReadBytes(64)),ref info.endTime);
            info.limitCount = reader.ReadInt32();
            info.isConsumed = reader.ReadInt32();
            info.detailIndex = reader.ReadInt32();
            if(!_makeItemDetailInfoMap.ContainsKey(info.detailIndex))
            {
                SortedDictionary<int,MAKE_ITEM_DETAIL_INFO> subDetailInfoMap = new SortedDictionary<int, MAKE_ITEM_DETAIL_INFO>();
                _makeItemDetailInfoMap.Add(info.detailIndex, subDetailInfoMap);
            }
            info.clearRewardInfo = new REWARD_ITEM_INFO();
            info.clearRewardInfo.Decoding(reader);
            
            // No index is stored in this file, so one is composed from startTime followed by the
            // reward type and info id, each zero-padded to at least two digits. For example,
            // startTime 1000, type 3 and id 7 give "10000307".
            info.index = string.Format("{0}{1:D2}{2:D2}", info.startTime, info.clearRewardInfo.reward_ItemType, info.clearRewardInfo.reward_iteminfoID);
            _makeItemInfoLimitList.Add(info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }   
    /// <summary>
    /// Each inner map is filled in place. Adding to an inner SortedDictionary does not change the
    /// outer dictionary, so the enumerator stays valid.
    /// </summary>
    private void LoadMakeItemDetailInfo()
    {
        Dictionary<int,SortedDictionary<int, MAKE_ITEM_DETAIL_INFO>>.Enumerator it = _makeItemDetailInfoMap.GetEnumerator();
        while(it.MoveNext())
        {
            LoadMakeItemDetailInfoData(it.Current.Key, it.Current.Value);
        }
    }
    /// <summary>
    /// The file name carries the index, so detailIndex 12 loads "makeItem_Detail_12". A missing
    /// file is logged and its map stays empty. Rows are keyed by their own index in a
    /// SortedDictionary, which keeps them in ascending order, and a repeated index makes Add throw.
    /// </summary>
    private void LoadMakeItemDetailInfoData(int detailIndex,SortedDictionary<int, MAKE_ITEM_DETAIL_INFO> detailInfoMap)
    { 
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + string.Format("makeItem_Detail_{0}", detailIndex));
        if (bytes == null)
        {
            Debug.LogError(string.Format("makeItem_Detail_{0} does not exist", detailIndex));
            return;
        }
        
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            MAKE_ITEM_DETAIL_INFO info = new MAKE_ITEM_DETAIL_INFO();

            info.index = reader.ReadInt32();
            info.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
            info.nameIndex2 = Utility.ByteToString(reader.ReadBytes(32));
            info.messageIndex = Utility.ByteToString(reader.ReadBytes(32));
            info.displayResource = Utility.ByteToString(reader.ReadBytes(128));
            info.rewardInfo = new REWARD_ITEM_INFO();
            info.rewardInfo.Decoding(reader);
            // Every row carries exactly ten part entries, so partsInfo must hold at least ten
            // slots and the file must contain ten encoded parts per row.
            for(int i=0; i < 10; i++)
            {
                info.partsInfo[i] = new MAKE_ITEM_PARTS_INFO();
                info.partsInfo[i].Decoding(reader);
            }

            detailInfoMap.Add(info.index, info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Each 84-byte row holds an id, two type and value pairs stored interleaved (type, value,
    /// type, value), and two 32-byte string indices.
    /// </summary>
    private void LoadSkillEnchantAbility()
    {
        _skillEnchantAbilityMap.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillEnchantAbility");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            SKILL_ENCHANT_ABILITY info = new SKILL_ENCHANT_ABILITY();

            info.id = reader.ReadInt32();
            for(int i=0; i< 2; i++)
            {
                info.abilityType[i] = reader.ReadInt32();
                info.abilityValue[i] = reader.ReadInt32();
            }
            info.titleStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            info.descStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            
            _skillEnchantAbilityMap.Add(info.id, info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Returns null for an enchant id with no row in SkillEnchantAbility.
    /// </summary>
    public SKILL_ENCHANT_ABILITY GetSkillEnchantAbility(int enchantID)
    {
        if(_skillEnchantAbilityMap.ContainsKey(enchantID))
        {
            return _skillEnchantAbilityMap[enchantID];
        }
        return null;
    }

    /// <summary>
    /// One 28-byte record fills the single _skillEnchantInfo object: three ints, then the
    /// change-ability cost as type, info id and a 64-bit value. The last record wins.
    /// </summary>
    private void LoadSkillEnchantInfo()
    {
        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillEnchant");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            _skillEnchantInfo.inventoryCount = reader.ReadInt32();
            _skillEnchantInfo.inventoryDayLifeTime = reader.ReadInt32();
            _skillEnchantInfo.maxExp = reader.ReadInt32();
            _skillEnchantInfo.changeAbilityCost.itemType = reader.ReadInt32();
            _skillEnchantInfo.changeAbilityCost.itemInfoID = reader.ReadInt32();
            _skillEnchantInfo.changeAbilityCost.itemValue = reader.ReadInt64();
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Each 132-byte row maps a group number to its display resource. A repeated group makes
    /// Dictionary.Add throw.
    /// </summary>
    private void LoadSkillEnchantMaterialGroup()
    {
        _skillEnchantMaterialGroup.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillEnchantMaterialGroup");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            SKILL_ENCHANT_MATERIAL_GROUP info = new SKILL_ENCHANT_MATERIAL_GROUP();

            info.group = reader.ReadInt32();
            info.displayResource = Utility.ByteToString(reader.ReadBytes(128));
            
            _skillEnchantMaterialGroup.Add(info.group, info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Returns null when the group number was not in SkillEnchantMaterialGroup.
    /// </summary>
    public SKILL_ENCHANT_MATERIAL_GROUP GetEnchantMaterialGroup(int id)
    {
        if(_skillEnchantMaterialGroup.ContainsKey(id))
        {
            return _skillEnchantMaterialGroup[id];
        }
        return null;
    }

    /// <summary>
    /// Each 240-byte row holds four ints (id, group, exp, gold cost), a 128-byte resource and three
    /// 32-byte string indices. Rows are keyed by id.
    /// </summary>
    private void LoadSkillEnchantMaterial()
    {
        _skillEnchantMaterial.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillEnchantMaterial");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            ITEM_SKILL_ENCHANT_MATERIAL info = new ITEM_SKILL_ENCHANT_MATERIAL();
            
            info.id = reader.ReadInt32();
            info.group = reader.ReadInt32();
            info.exp = reader.ReadInt32();
            info.needGoldValue = reader.ReadInt32();
            info.displayResource = Utility.ByteToString(reader.ReadBytes(128));
            info.nameStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            info.mailSenderIndex = Utility.ByteToString(reader.ReadBytes(32));
            info.mailStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            
            _skillEnchantMaterial.Add(info.id, info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Returns null for a material id with no row in SkillEnchantMaterial.
    /// </summary>
    public ITEM_SKILL_ENCHANT_MATERIAL GetSkillEnchantMaterial(int id)
    {
        if(_skillEnchantMaterial.ContainsKey(id))
        {
            return _skillEnchantMaterial[id];
        }
        return null;
    }

    /// <summary>
    /// Each row is a probability id followed by a 128-byte text of enchant ids separated by
    /// semicolons.
    /// </summary>
    private void LoadSkillEnchantAbilityList()
    {
        _skillEnchantAbilityList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "SkillEnchantAbilityList");
        Stream stream = new MemoryStream(bytes.bytes);
        BinaryReader reader = new BinaryReader(stream);
        
        while (reader.PeekChar() != -1)
        {
            SKILL_ENCHANT_ABLITIY_LIST info = new SKILL_ENCHANT_ABLITIY_LIST();
            
            info.probID = reader.ReadInt32();
            string[] words;
            string[] split = {";"};
            string value = Utility.ByteToString(reader.ReadBytes(128));
            if (!string.IsNullOrEmpty(value))
            {
                // RemoveEmptyEntries drops empty pieces, so "101;;102;" yields 101 and 102. A
                // piece that is not a number makes int.Parse throw a FormatException.
                words = value.Split(split, StringSplitOptions.RemoveEmptyEntries);
                
                for (int i=0; i < words.Count(); ++i)
                {
                    info.enchantID.Add(int.Parse(words[i]));
                }
            }
            _skillEnchantAbilityList.Add(info.probID, info);
        }
        
        stream.Dispose();
        stream = null;
        bytes = null;
        reader = null;
    }

    /// <summary>
    /// Returns null when no row has that probability id. Otherwise the row's enchantID list holds
    /// the ids parsed in file order.
    /// </summary>
    public SKILL_ENCHANT_ABLITIY_LIST GetSkillEnchantAbilityList(int id)
    {
        if(_skillEnchantAbilityList.ContainsKey(id))
        {
            return _skillEnchantAbilityList[id];
        }
        return null;
    }
}
