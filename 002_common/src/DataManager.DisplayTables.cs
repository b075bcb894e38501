/*
 * Reads fixed-layout binary tables from text assets loaded through ResourceManager under _dir into
 * DataManager's lists and dictionaries, and offers lookups over some of them. Each loader clears
 * its container, wraps the asset bytes in a BinaryReader and reads records field by field until
 * PeekChar reports the end of the stream. The field order and byte widths in each loader must
 * therefore match the file exactly, or every later field is misread. Strings are fixed-width byte
 * blocks turned into text by Utility.ByteToString, and several fields hold semicolon- or
 * comma-separated integer lists. The Get methods only read the containers, so they return data
 * only after the matching loader has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

using common.def;
using siege = common.def.siege;

public partial class DataManager : MonoBehaviour {
    #region Siege
    /// <summary>
    /// Loads three siege tables in sequence: office records keyed by office ID, then a single bid
    /// settings object and a single matching settings object. Each office record is 232 bytes: two
    /// Int32 values followed by seven 32-byte strings. Dictionary.Add throws on a repeated
    /// officeID.
    /// </summary>
    void LoadSiege()
    {
        _dicSiegeOfficeInfo.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "siege_office");
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);

        while (br.PeekChar() != -1)
        {
            SIEGE_OFFICE_INFO info = new SIEGE_OFFICE_INFO();
            info.officeID = (siege.branch_office_name)br.ReadInt32();
            info.matchingMapID = br.ReadInt32();
            info.officeName = Utility.ByteToString(br.ReadBytes(32), -1);
            info.officeDesc = Utility.ByteToString(br.ReadBytes(32), -1);
            info.prefabName = Utility.ByteToString(br.ReadBytes(32), -1);
            info.thumbNailImage = Utility.ByteToString(br.ReadBytes(32), -1);
            info.winnerChatColor = Utility.ByteToString(br.ReadBytes(32), -1);
            info.winnerBorder = Utility.ByteToString(br.ReadBytes(32), -1);
            info.winnerAgitObject = Utility.ByteToString(br.ReadBytes(32), -1);
            _dicSiegeOfficeInfo.Add(info.officeID, info);
        }
        br = null;

        // One object receives every record of siege_bid, so each record overwrites the previous
        // values and the last record in the file wins. A record is 40 bytes: three Int32, two
        // Int64, then three Int32. An empty file leaves the new object with default values.
        _siegeBidInfo = new SIEGE_BID_INFO();

        bytes = ResourceManager.Load<TextAsset>(_dir + "siege_bid");
        ms = new MemoryStream(bytes.bytes);
        br = new BinaryReader(ms);

        while (br.PeekChar() != -1)
        {
            _siegeBidInfo.qualification_min_guild_member_count = br.ReadInt32();
            _siegeBidInfo.qualification_min_guild_level = br.ReadInt32();
            _siegeBidInfo.bid_item_type = br.ReadInt32();
            _siegeBidInfo.bid_min_value = br.ReadInt64();
            _siegeBidInfo.bid_max_value = br.ReadInt64();
            _siegeBidInfo.bid_success_commission_rate = br.ReadInt32();
            _siegeBidInfo.bid_refund_rate = br.ReadInt32();
            _siegeBidInfo.bid_max_count = br.ReadInt32();
        }
        br = null;

        // Same single-object pattern as the bid table, with 36-byte records: five Int32, one
        // Int64, then two Int32.
        _siegeMatchInfo = new SIEGE_MATCH_INFO();

        bytes = ResourceManager.Load<TextAsset>(_dir + "siege_matching");
        ms = new MemoryStream(bytes.bytes);
        br = new BinaryReader(ms);

        while (br.PeekChar() != -1)
        {
            _siegeMatchInfo.matching_user_count_limit = br.ReadInt32();
            _siegeMatchInfo.matching_success_point = br.ReadInt32();
            _siegeMatchInfo.matching_win_point_per_joy = br.ReadInt32();
            _siegeMatchInfo.matching_win_streak_point_per_game = br.ReadInt32();
            _siegeMatchInfo.matching_time_limit = br.ReadInt32();
            _siegeMatchInfo.matching_max_bet_joy = br.ReadInt64();
            _siegeMatchInfo.offense_advantage_point = br.ReadInt32();
            _siegeMatchInfo.matching_wait_time_limit = br.ReadInt32();
        }
        br = null;


    }

	#endregion

    /// <summary>
    /// Reads 16-byte records of four Int32 values into a list in file order; repeated buffType
    /// values are all kept.
    /// </summary>
    void LoadMapColorfulProbData()
    {
        _mapColorfulProbList.Clear();

        string path = _dir + "map_colorful_prob";
        TextAsset bytes = ResourceManager.Load<TextAsset>(path);
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);

        while (br.PeekChar() != -1)
        {
            MAP_COLOR_FUL_PROB info = new MAP_COLOR_FUL_PROB();
            info.buffType = br.ReadInt32();
            info.buffTurn = br.ReadInt32();
            info.buffValue = br.ReadInt32();
            info.buffAdditionalData = br.ReadInt32();
            _mapColorfulProbList.Add(info);
        }
        br = null;
    }

    /// <summary>
    /// Linear search in file order, so with repeated buffType values the first loaded record is
    /// returned; null when nothing matches or the list is empty.
    /// </summary>
    public MAP_COLOR_FUL_PROB GetMapColorfulProb(int buffType)
    {
        for (int i = 0; i < _mapColorfulProbList.Count; ++i)
        {
            if (buffType == _mapColorfulProbList[i].buffType)
                return _mapColorfulProbList[i];
        }
        return null;
    }

	#region LOAD_DATA
	/// <summary>
	/// Each 4-byte record is one UI ID, appended in file order; duplicates are kept.
	/// </summary>
	void LoadUiDefine() {
		_lstUiDefine.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/ui_define");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			int uiID = br.ReadInt32();
			
			_lstUiDefine.Add(uiID);
		}
		br = null;
	}

	
	/// <summary>
	/// Each loading tip record is 344 bytes: two 128-byte strings, a 32-byte string, four Int32
	/// values, a 32-byte map list, then two more Int32 values.
	/// </summary>
	void LoadTipInfoList() {
		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Loading_Tip");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		_loadingTipInfoList.Clear();
		while(br.PeekChar() != -1) {
			LoadingTipInfo info = new LoadingTipInfo();
			info.textureName = Utility.ByteToString(br.ReadBytes(128), -1);
			info.prefabPath = Utility.ByteToString(br.ReadBytes(128), -1);
			info.tip_stringIndex = Utility.ByteToString(br.ReadBytes(32), -1);
			info.randomRatio = br.ReadInt32();
			info.limitUserLevel = br.ReadInt32();
			info.limitPlayCount = br.ReadInt32();
			info.type = (LOADING_TIP_INFO_TYPE)br.ReadInt32();
			// The map field is a semicolon-separated list; for example "3;7" adds 3 and 7 to
			// lstMapID. Every piece goes through int.Parse with no empty check, so the field must
			// hold at least one integer and no stray separator, or FormatException is thrown.
			string temp = Utility.ByteToString(br.ReadBytes(32) , -1);
			string[] mapArray = temp.Split(';');
			for(int i = 0 ; i < mapArray.Length ; ++i) {
				info.lstMapID.Add(int.Parse(mapArray[i]));
			}	
			info.targetUser = br.ReadInt32();
			info.interleagueDisplayCount = br.ReadInt32();
			_loadingTipInfoList.Add(info);
		}
		br = null;
	}

	
	/// <summary>
	/// Matching tips are 40-byte records: a 32-byte string index and two Int32 values.
	/// </summary>
	void LoadMatchingTipInfoList() {
		_matchingTipInfoList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Matching_Tip");
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);
        while(br.PeekChar() != -1) {
			MatchingTipInfo info = new MatchingTipInfo();
			info.tip_stringIndex = Utility.ByteToString(br.ReadBytes(32), -1);
			info.randomRatio = br.ReadInt32();
			info.limitUserLevel = br.ReadInt32();
			_matchingTipInfoList.Add(info);
        }
        br = null;
	}

	
	/// <summary>
	/// Title tips are 36-byte records: a 32-byte string index and a ratio.
	/// </summary>
	void LoadTitleTipInfoList() {
		_titleTipInfoList.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Title_Tip");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			TitleTipInfo info = new TitleTipInfo();
			info.tip_stringIndex = Utility.ByteToString(br.ReadBytes(32), -1);
			info.randomRatio = br.ReadInt32();
			_titleTipInfoList.Add(info);
		}
		br = null;
	}

	/// <summary>
	/// Loads four gacha tables one after another, reusing the same local stream and reader
	/// variables; each asset is read to its end before the next is opened. Three lists are cleared
	/// at the top, the display list just before its own table.
	/// </summary>
	void LoadCharacterGachaInfoList() {
		_characterGachaList.Clear();
		_characterGachaSoundFirst.Clear();
		_characterGachaSoundSecond.Clear();


		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Character_Gacha");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			ChracterGachaInfo info = new ChracterGachaInfo();
			// Five Int32 ratios per 20-byte record, written by index into gachaTypeRatio, which
			// needs room for five entries.
			for(int i = 0 ; i < 5 ; ++i) {
				info.gachaTypeRatio[i] = br.ReadInt32();
			}
			_characterGachaList.Add(info);
		}

		bytes = ResourceManager.Load<TextAsset>(_dir + "Client/C_Gacha_Sound_First");
		ms = new MemoryStream(bytes.bytes);
		br = new BinaryReader(ms);
		// 84-byte records: grade, ratio, a 64-byte sound name and three Int32 tone values written
		// into tone.
		while(br.PeekChar() != -1) {
			CharacterGachaSoundFirst info = new CharacterGachaSoundFirst();
			info.grade = br.ReadInt32();
			info.ratio = br.ReadInt32();
			info.soundName = Utility.ByteToString(br.ReadBytes(64), -1);
			for(int i = 0 ; i < 3 ; ++i) {
				info.tone[i] = br.ReadInt32();
			}
			_characterGachaSoundFirst.Add(info);
		}

		bytes = ResourceManager.Load<TextAsset>(_dir + "Client/C_Gacha_Sound_Second");
		ms = new MemoryStream(bytes.bytes);
		br = new BinaryReader(ms);
		// 196-byte records: a character info ID followed by three 64-byte tone sound names.
		while(br.PeekChar() != -1) {
			CharacterGachaSoundSecond info = new CharacterGachaSoundSecond();
			info.characterInfoId = br.ReadInt32();
			for(int i = 0 ; i < 3 ; ++i) {
				info.toneSoundName[i]  = Utility.ByteToString(br.ReadBytes(64), -1);
			}
			_characterGachaSoundSecond.Add(info);
		}

		_characterGachaDisplayInfoList.Clear();
		bytes = ResourceManager.Load<TextAsset>(_dir + "Client/C_Gacha_Display");
		ms = new MemoryStream(bytes.bytes);
		br = new BinaryReader(ms);
		// 104-byte records: product ID, an Int32 continuing flag, then three 32-byte string
		// indexes.
		while(br.PeekChar() != -1) {
			CharacterGachaDisplayInfo info = new CharacterGachaDisplayInfo();
			info.product_id = br.ReadInt32();
			info.is_continuing = br.ReadInt32();
			info.desc_index1 = Utility.ByteToString(br.ReadBytes(32), -1);
			info.desc_index2 = Utility.ByteToString(br.ReadBytes(32), -1);
			info.bonus_index = Utility.ByteToString(br.ReadBytes(32), -1);
			_characterGachaDisplayInfoList.Add(info);
		}
		br = null;
	}



	/// <summary>
	/// Follows the character gacha loader for skill gacha, with two tones instead of three and no
	/// ratio table. First-sound records are 80 bytes, second-sound records 132 bytes and display
	/// records 104 bytes.
	/// </summary>
	void LoadSkillGachaInfoList() {
		_skillGachaSoundFirst.Clear();
		_skillGachaSoundSecond.Clear();


		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/S_Gacha_Sound_First");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			SkillGachaSoundFirst info = new SkillGachaSoundFirst();
			info.grade = br.ReadInt32();
			info.ratio = br.ReadInt32();
			info.soundName = Utility.ByteToString(br.ReadBytes(64), -1);
			for(int i = 0 ; i < 2 ; ++i) {
				info.skillSoundTone[i] = br.ReadInt32();
			}
			_skillGachaSoundFirst.Add(info);
		}

		bytes = ResourceManager.Load<TextAsset>(_dir + "Client/S_Gacha_Sound_Second");
		ms = new MemoryStream(bytes.bytes);
		br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			SkillGachaSoundSecond info = new SkillGachaSoundSecond();
			info.skillType = br.ReadInt32();
			for(int i = 0 ; i < 2 ; ++i) {
				info.toneSoundName[i]  = Utility.ByteToString(br.ReadBytes(64), -1);
			}
			_skillGachaSoundSecond.Add(info);
		}

		_skillcardGachaDisplayInfoList.Clear();
		bytes = ResourceManager.Load<TextAsset>(_dir + "Client/S_Gacha_Display");
		ms = new MemoryStream(bytes.bytes);
		br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			SkillCardGachaDisplayInfo info = new SkillCardGachaDisplayInfo();
			info.product_id = br.ReadInt32();
			info.is_continuing = br.ReadInt32();
			info.desc_index1 = Utility.ByteToString(br.ReadBytes(32), -1);
			info.desc_index2 = Utility.ByteToString(br.ReadBytes(32), -1);
			info.bonus_index = Utility.ByteToString(br.ReadBytes(32), -1);
			_skillcardGachaDisplayInfoList.Add(info);
		}
		br = null;
	}

	
	/// <summary>
	/// Reads 204-byte VIP reward records: three Int32 values, two 32-byte strings and a 128-byte
	/// resource name.
	/// </summary>
	void LoadVipRewardsList() {
		_vipRewardsList.Clear();
		
		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/VIP_Rewards");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			VipRewardsInfo info = new VipRewardsInfo();
			info.vip_reward_type = (VIP_REWARD_TYPE)br.ReadInt32();
			info.display_order = br.ReadInt32();
			info.grade_limit = br.ReadInt32();
			info.reward_desc_index = Utility.ByteToString(br.ReadBytes(32), -1);
			info.reward_desc_index_disable = Utility.ByteToString(br.ReadBytes(32), -1);
			info.display_resource = Utility.ByteToString(br.ReadBytes(128), -1);
			_vipRewardsList.Add(info);
		}
		br = null;
		
		// Orders the rewards ascending by display_order, so later lookups see that order rather
		// than file order. List.Sort is not stable, so records sharing a display_order may end up
		// in either order.
		instance._vipRewardsList.Sort(delegate(VipRewardsInfo lhs, VipRewardsInfo rhs) {
			return lhs.display_order.CompareTo(rhs.display_order);
		});
	}

	/// <summary>
	/// Returns the first record of the given type in the sorted list, or the default value when
	/// none matches.
	/// </summary>
	public VipRewardsInfo GetVipReward(VIP_REWARD_TYPE type)
	{
		return _vipRewardsList.Find(x => x.vip_reward_type == type);
	}

	// 캐릭터 눈
	void LoadCharacterEyesList() {
		_charEyesList.Clear();
		
		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Character_Eyes");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			CharacterEyesInfo info = new CharacterEyesInfo();

			// Times are stored as Int32 tenths; a stored 25 becomes 2.5f.
			info.closeTime = br.ReadInt32() * 0.1f;
			info.openTime = br.ReadInt32() * 0.1f;
			_charEyesList.Add(info);
		}
		br = null;
	}
	
	/// <summary>
	/// Only slot 0 of _preloadDataList is given a new list here, which drops earlier contents by
	/// replacement rather than Clear. Each record's leading Int32 type picks the slot its 64-byte
	/// path joins, so records must carry type 0.
	/// </summary>
	void LoadPreloadDataInfo() {
		for (int i = 0; i < 1; ++i)
			_preloadDataList[i] = new List<string>();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/preload_data");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while (br.PeekChar() != -1) {
			int type = br.ReadInt32();
			string filePath = Utility.ByteToString(br.ReadBytes(64), -1);
			_preloadDataList[type].Add(filePath);
		}
		br = null;
	}

    /// <summary>
    /// Each 4-byte record is one product ID, kept in file order.
    /// </summary>
    void LoadChannelTicketDisplayInfo() {
        _channelTicketDisplayInfoList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/channel_ticket_display");
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);
        while(br.PeekChar() != -1) {
            ChannelTicketDisplayInfo info = new ChannelTicketDisplayInfo();
            info.product_id = br.ReadInt32();
            _channelTicketDisplayInfoList.Add(info);
        }
        br = null;
    }
	
	/// <summary>
	/// 100-byte records keyed by id: an Int32 followed by three 32-byte strings. Add throws on a
	/// repeated id.
	/// </summary>
	void LoadSkillCardOptionInfo() {
		_skillCardOptionInfoMap.Clear();
		
		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/skill_optioninfo");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			SkillCardOptionInfo info = new SkillCardOptionInfo();
			info.id = br.ReadInt32();
			info.icon = Utility.ByteToString(br.ReadBytes(32), -1);
			info.title = Utility.ByteToString(br.ReadBytes(32), -1);
			info.contents = Utility.ByteToString(br.ReadBytes(32), -1);
			_skillCardOptionInfoMap.Add(info.id, info);
		}
		br = null;
	}

	/// <summary>
	/// 12-byte records holding an item info ID and a min/max grade range, kept in file order.
	/// </summary>
	void LoadCharacterBookInfo() {
		_characterBookInfoList.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/character_book");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			CharacterBookInfo info = new CharacterBookInfo();
			info.iteminfo_id = br.ReadInt32() ;
			info.min_grade = br.ReadInt32() ;
			info.max_grade = br.ReadInt32() ;
			_characterBookInfoList.Add(info);
		}
		br = null;
	}

	/// <summary>
	/// Skill card book records are 268 bytes: three Int32 values, two 32-byte strings, a 64-byte
	/// ban list, two 32-byte strings and a 64-byte parameter.
	/// </summary>
	void LoadSkillCardBookInfo() {
		_skillCardBookInfoList.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/skillcard_book");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			SkillCardBookInfo info = new SkillCardBookInfo();
			info.type = br.ReadInt32();
			info.min_level = br.ReadInt32();
			info.max_level = br.ReadInt32();
			info.desc_index = Utility.ByteToString(br.ReadBytes(32), -1);
			info.desc_link_index = Utility.ByteToString(br.ReadBytes(32), -1);

			// The ban field is a semicolon-separated ID list; "12;40" gives a new lst_ban_id of
			// [12, 40]. When the field is empty, lst_ban_id is not assigned here and keeps
			// whatever value the object already had.
			string temp = Utility.ByteToString(br.ReadBytes(64), -1);

			if(!string.IsNullOrEmpty(temp) ){
				string[] lst = temp.Split(';');
				if(lst != null) {
					info.lst_ban_id = new List<int>();
					
					for(int i = 0 ; i < lst.Length ; ++i) {
						info.lst_ban_id.Add(int.Parse(lst[i]));
					}
				}
			}

			info.displaySeq = Utility.ByteToString(br.ReadBytes(32), -1);
			info.season = Utility.ByteToString(br.ReadBytes(32), -1);
			info.web_desc_param = Utility.ByteToString(br.ReadBytes(64), -1);

			_skillCardBookInfoList.Add(info);
		}
		br = null;
	}

	/// <summary>
	/// Goods book records are 112 bytes: four Int32 values, a 64-byte ban list and a 32-byte
	/// parameter.
	/// </summary>
	void LoadGoodsBookInfo() {
		_goodsBookInfoList.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/goods_book");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			GoodsBookInfo info = new GoodsBookInfo();
			info.type = br.ReadInt32();
			info.displayID = br.ReadInt32();
			info.min_grade = br.ReadInt32();
			info.max_grade = br.ReadInt32();

			// Same ban-list parsing as the skill card book: empty leaves lst_ban_id unassigned,
			// otherwise each semicolon-separated piece is parsed into a new list.
			string temp = Utility.ByteToString(br.ReadBytes(64) , -1);
				
			if(!string.IsNullOrEmpty(temp)){
				string[] lst = temp.Split(';');
				if(lst != null) {
					info.lst_ban_id = new List<int>();
					
					for(int i = 0 ; i < lst.Length ; ++i) {
						info.lst_ban_id.Add(int.Parse(lst[i]));
					}
				}
			}
			info.web_desc_param = Utility.ByteToString(br.ReadBytes(32), -1);
			_goodsBookInfoList.Add(info);
		}
		br = null;
	}

	/// <summary>
	/// IAP package records are 188 bytes. vipExp is the one Int64 field, between vipLevel and
	/// minUserLevel; reading it with any other width shifts every later field.
	/// </summary>
	void LoadIapPackageCondition() {
		_lstIapPackageCondition.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/iap_package_condition");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			IAP_PACKAGE_CONDITION item = new IAP_PACKAGE_CONDITION();
			item.packageType = (IAP_PACKAGE_CONDITION_TYPE)br.ReadInt32();
			item.iapPackageProductID = br.ReadInt32();
			item.vipLevel = br.ReadInt32();
			item.vipExp = br.ReadInt64();
			item.minUserLevel = br.ReadInt32();
			item.maxUserLevel = br.ReadInt32();
			item.displayResource = Utility.ByteToString(br.ReadBytes(128) , -1);
			item.titleString = Utility.ByteToString(br.ReadBytes(32) , -1);

			_lstIapPackageCondition.Add(item);
		}
		br = null;
	}

	
	/// <summary>
	/// 196-byte records keyed by rankHonorIdx: an Int32, a 128-byte icon name and a 64-byte effect
	/// name. Add throws on a repeated index.
	/// </summary>
	void LoadHonorReward() {
		_honorRewardMap.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/honor_reward");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			HONOR_REWARD info = new HONOR_REWARD();
            info.rankHonorIdx = br.ReadInt32();
            info.hudIconName = Utility.ByteToString(br.ReadBytes(128), -1);
            info.groundEffectName = Utility.ByteToString(br.ReadBytes(64), -1);

			_honorRewardMap.Add(info.rankHonorIdx, info);
		}
		br = null;
	}
    
    /// <summary>
    /// 68-byte records keyed by gradeIdx: an Int32 and a 64-byte effect name.
    /// </summary>
    void LoadCharacterTailEffect() {
        _characterTailEffectMap.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/character_tail_effect");
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);
        while(br.PeekChar() != -1) {
            CHARACTER_TAIL_EFFECT data = new CHARACTER_TAIL_EFFECT();
            data.gradeIdx = br.ReadInt32();
            data.tailEffectName = Utility.ByteToString(br.ReadBytes(64), -1);

            _characterTailEffectMap.Add(data.gradeIdx, data);
        }
        br = null;
    }


    #region item_effect
    /// <summary>
    /// Dice effect records are 648 bytes: two Int32 values, two 32-byte strings, then eighteen
    /// 32-byte effect names. Records are keyed by itemInfoID, and Add throws on a repeat.
    /// </summary>
    void LoadDiceEffect() {
		_diceEffectMap.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/Dice_Effect");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			DICE_EFFECT info = new DICE_EFFECT();

			info.itemInfoID = br.ReadInt32();
			info.animationCount = br.ReadInt32();
			info.animationNamePrefix = Utility.ByteToString(br.ReadBytes(32), -1);
			info.shadowAnimationNameSuffix = Utility.ByteToString(br.ReadBytes(32), -1);
            // The effect names are interleaved per slot: slot 0's tail, bounce and throw names
            // come first, then slot 1's, for six slots. The three arrays each need room for six
            // entries.
            for (int i = 0; i < 6; i++)
            {
                info.tailEffectName[i] = Utility.ByteToString(br.ReadBytes(32), -1);
                info.bounceEffectName[i] = Utility.ByteToString(br.ReadBytes(32), -1);
				info.throwEffectName[i] = Utility.ByteToString(br.ReadBytes(32), -1);
            }

			_diceEffectMap.Add(info.itemInfoID, info);
		}
		br = null;
	}
    #endregion


	/// <summary>
	/// 200-byte records keyed by the event enum: an Int32, a 128-byte texture name, two 32-byte
	/// indexes and an Int32 season value.
	/// </summary>
	void LoadDayBuffEvent() {
		_dicDayBuffEvent.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/day_buff_event");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			TodayBuffEventInfo info = new TodayBuffEventInfo();
			info.dayBuffEvent = (Define.DAY_BUFF_EVENT)br.ReadInt32();
			info.textureName = Utility.ByteToString(br.ReadBytes(128), -1);
			info.titleIndex = Utility.ByteToString(br.ReadBytes(32), -1);
			info.descIndex = Utility.ByteToString(br.ReadBytes(32), -1);
			info.seasonBuffEvent = br.ReadInt32();
			
			_dicDayBuffEvent.Add(info.dayBuffEvent, info);
		}
		br = null;
	}

	/// <summary>
	/// The asset name ends with the language string ResourceManager returns for the current
	/// LangType, so each language has its own URL table. Records are 392 bytes: an Int32 index,
	/// three 128-byte URLs and an Int32 flag keyed into _urlList by index.
	/// </summary>
	void LoadUrl() {
		_urlList.Clear();

		TextAsset bytes = null;
		bytes = ResourceManager.Load<TextAsset>(string.Format(_dir + "Client/url_{0}", ResourceManager.GetLanguage(ResourceManager.LangType, true)));

		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			UrlInfo info = new UrlInfo();
			info.index = br.ReadInt32();
			info.url_android = Utility.ByteToString(br.ReadBytes(128), -1);
			info.url_ios = Utility.ByteToString(br.ReadBytes(128), -1);
			info.url_gameroom = Utility.ByteToString(br.ReadBytes(128), -1);
			// Only a stored 1 enables the button; 0 or any other value yields false.
			info.btn_enable = br.ReadInt32() == 1 ? true : false;
			_urlList.Add(info.index, info);
		}
		br = null;
	}
	#endregion

    #region GET LOCAL_DATA FUNC

	/// <summary>
	/// Returns null when the event type has no record.
	/// </summary>
	public TodayBuffEventInfo GetTodayBuffEventInfo(Define.DAY_BUFF_EVENT eventType) {
		if(_dicDayBuffEvent.ContainsKey(eventType) == false) return null;
		return _dicDayBuffEvent[eventType];
	}
	/// <summary>
	/// National flag records are 202 bytes keyed by flagID: two Int32 values, a 2-byte country
	/// code, two 32-byte strings and a 128-byte resource path.
	/// </summary>
	void LoadNationFlagSetting() {
		_dicNationalFlag.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/national_flag_setting");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			NationalFlagInfo info = new NationalFlagInfo();
			info.flagID = br.ReadInt32();
			info.mcc = br.ReadInt32();
			info.countryCode = Utility.ByteToString(br.ReadBytes(2) , -1);
			info.stringIndex = Utility.ByteToString(br.ReadBytes(32) , -1);
			info.stringDescIndex = Utility.ByteToString(br.ReadBytes(32) , -1);
			info.resourcePath = Utility.ByteToString(br.ReadBytes(128) , -1);
			_dicNationalFlag.Add(info.flagID, info);
		}
		br = null;
	}

	/// <summary>
	/// Returns the first record whose mcc equals the argument, stopping there. Until a match is
	/// found, each record with mcc 0 seen along the way becomes the fallback, so the last mcc-0
	/// record before a match or the end is returned. If there is no match and no mcc-0 record, a
	/// new empty NationalFlagInfo is returned. For example, with records A (mcc 0) and B (mcc 450),
	/// 450 returns B and 310 returns A.
	/// </summary>
	public NationalFlagInfo GetNationalFlagInfo(int mcc) {
		NationalFlagInfo kNation = new NationalFlagInfo();
		foreach(NationalFlagInfo info in _dicNationalFlag.Values) {
			if(info.mcc == mcc) {
				kNation = info;
				break;
			}
			if(info.mcc == 0) {
				kNation = info;
			}
		}
		return kNation;
	}

	/// <summary>
	/// Compares country codes case-insensitively through ToLower, so "KR" matches "kr". A null
	/// countryCode never matches, which leaves the mcc-0 fallback or a new empty object, as in the
	/// mcc overload.
	/// </summary>
	public NationalFlagInfo GetNationalFlagInfo(string countryCode) {
		NationalFlagInfo kNation = new NationalFlagInfo();
		foreach(NationalFlagInfo info in _dicNationalFlag.Values) {
			if(countryCode != null
			 && info.countryCode.ToLower().Equals(countryCode.ToLower())) { 
				kNation = info;
				break;
			}
			if(info.mcc == 0) {
				kNation = info;
			}
		}
		return kNation;
	}

	/// <summary>
	/// Returns false when the URL type has no entry; otherwise returns the entry's button flag.
	/// </summary>
	public bool GetUseURL(Define.eURL_TYPE type) {
		if(_urlList.ContainsKey((int)type) == false) return false;
		return _urlList[(int)type].btn_enable;
	}

	/// <summary>
	/// Returns the url_android field of the entry for this type, or an empty string when the type
	/// has no entry.
	/// </summary>
	public string GetUrl(Define.eURL_TYPE type) {
		if(_urlList.ContainsKey((int)type) == false) return string.Empty;
		return _urlList[(int)type].url_android;
	}
    #endregion

	/// <summary>
	/// Records vary in length: a 16-byte header of four Int32 values, then skinCount skin entries
	/// of 68 bytes each. For example, skinCount 2 makes a 152-byte record. The two header flags are
	/// copied into every skin of the map, with 1 meaning true. Add throws on a repeated mapID.
	/// </summary>
	void LoadMapSkinBGMInfo() {
		_mapSkinBGMInfoListMap.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/map_skin_bgm_info");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			int mapID = br.ReadInt32();
			int useVignetting = br.ReadInt32();
			int useThirdSound = br.ReadInt32();
			int skinCount = br.ReadInt32();

			List<MAP_SKIN_INFO> lstSkinInfo = new List<MAP_SKIN_INFO>();
			for(int i = 0 ; i < skinCount ; ++i) {
				MAP_SKIN_INFO info = new MAP_SKIN_INFO();
				info.mapBGImageName = Utility.ByteToString(br.ReadBytes(32), -1);
				info.mapBGMName = Utility.ByteToString(br.ReadBytes(32), -1);
				info.rate = br.ReadInt32();
				info.useVignetting = useVignetting == 1 ? true : false;
				info.useThirdSound = useThirdSound == 1 ? true : false;
				lstSkinInfo.Add(info);
			}
			_mapSkinBGMInfoListMap.Add(mapID, lstSkinInfo);
		}
		br = null;
		ms.Dispose();
		ms = null;
		bytes = null;
	}

	/// <summary>
	/// Runs the four ticket detail loaders in order; each clears and fills its own container, so
	/// none depends on another.
	/// </summary>
	void LoadTicketDetail() {
		LoadTicketDetailSkillCard();
		LoadTicketDetailSkillGacha();
		LoadTicketDetailGoods();
		LoadTicketDetailDiceDust();
	}

	/// <summary>
	/// 516-byte records: an Int32 index and a 512-byte semicolon-separated ID list, keyed by index.
	/// Every piece is parsed with no empty check, so each record must list at least one ID.
	/// </summary>
	void LoadTicketDetailSkillCard() {
		_mapTicketDetail_SkillCard.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/TicketDetail_SkillCard");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			TICKET_DETAIL_INFO info = new TICKET_DETAIL_INFO();
			info.index = br.ReadInt32();

			string temp = Utility.ByteToString(br.ReadBytes(512) , -1);

			string[] lst = temp.Split(';');

            for (int i = 0; i < lst.Length; ++i)
            {
                int containedId = int.Parse(lst[i]);
                info.lstTicketContainsID.Add(containedId);
            }

			_mapTicketDetail_SkillCard.Add(info.index, info);
		}
		br = null;
	}

	/// <summary>
	/// Records are keyed by season; an empty list field leaves lstSeasonBanList as it was, and
	/// otherwise each semicolon-separated piece is parsed and added.
	/// </summary>
	void LoadTicketDetailSkillGacha() {
        _ticketDetailSkillGachaList.Clear();

        TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/TicketDetail_SkillGacha");
        Stream ms = new MemoryStream(bytes.bytes);
        BinaryReader br = new BinaryReader(ms);
        while (br.PeekChar() != -1)
        {
            TICKET_DETAIL_SKILLGACHA_INFO info = new TICKET_DETAIL_SKILLGACHA_INFO();
            info.season = br.ReadInt32();

            string temp = Utility.ByteToString(br.ReadBytes(512), -1);

            if (!string.IsNullOrEmpty(temp))
            {
                string[] lst = temp.Split(';');

                for (int i = 0; i < lst.Length; ++i)
                {
                    int bannedId = int.Parse(lst[i]);
                    info.lstSeasonBanList.Add(bannedId);
                }
            }

            _ticketDetailSkillGachaList.Add(info.season, info);
        }
        br = null;
	}

	/// <summary>
	/// Same 516-byte layout and semicolon list as the skill card ticket table, stored in the goods
	/// map.
	/// </summary>
	void LoadTicketDetailGoods() {
		_mapTicketDetail_Goods.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/TicketDetail_Goods");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			TICKET_DETAIL_INFO info = new TICKET_DETAIL_INFO();
			info.index = br.ReadInt32();

			string temp = Utility.ByteToString(br.ReadBytes(512) , -1);

			string[] lst = temp.Split(';');

			for(int i = 0 ; i < lst.Length ; ++i) {
                int containedId = int.Parse(lst[i]);
                info.lstTicketContainsID.Add(containedId);
            }

			_mapTicketDetail_Goods.Add(info.index, info);
		}
		br = null;
	}

	/// <summary>
	/// Same 516-byte layout as the other ticket tables, but this list is comma-separated: "5,9"
	/// adds 5 and 9. A semicolon in this field would reach int.Parse unsplit and throw.
	/// </summary>
	void LoadTicketDetailDiceDust() {
		_mapTicketDetail_DiceDust.Clear();

		TextAsset bytes = ResourceManager.Load<TextAsset>(_dir + "Client/TicketDetail_Dicedust");
		Stream ms = new MemoryStream(bytes.bytes);
		BinaryReader br = new BinaryReader(ms);
		while(br.PeekChar() != -1) {
			TICKET_DETAIL_INFO info = new TICKET_DETAIL_INFO();
			info.index = br.ReadInt32();

			string temp = Utility.ByteToString(br.ReadBytes(512) , -1);

			string[] lst = temp.Split(',');

			for(int i = 0 ; i < lst.Length ; ++i) {
				info.lstTicketContainsID.Add(int.Parse(lst[i]));
			}

			_mapTicketDetail_DiceDust.Add(info.index, info);
		}
		br = null;
	}
}
