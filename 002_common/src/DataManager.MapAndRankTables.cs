/*
 * Reads master data tables stored as binary TextAssets and fills DataManager's lookup collections,
 * then answers queries on the gift point and ladder reward data. Each loader loads a TextAsset
 * from _dir through ResourceManager and wraps its bytes in a BinaryReader. It then reads one fixed
 * field sequence per pass until PeekChar reports the end of the stream, so the read order and
 * field widths must match the file byte for byte. Most loaders clear their collection first and
 * can be rerun, while some keep a cache and skip IDs they have already read. LoadMapLogicInfo
 * loads skill draw tables as it goes, and the drop setting loader loads prob tables the same way.
 * The week-dependent reward loaders prefer a date-suffixed file and fall back to the plain one.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GodLib;
using System;

/// Excelから作成した各マスターデータ(バイナリファイル)を扱う
public partial class DataManager : MonoBehaviour
{
	#region Master datas

	/// <summary>
	/// マップごとのロジック情報
	/// </summary>
	void LoadMapLogicInfo()
	{
		// Both maps are cleared together because the skill draw tables are loaded from inside this
		// loop. Emptying that cache first makes a rerun read them again, instead of the duplicate
		// guard skipping them.
		_mapLogicInfoMap.Clear();
		_eventGetSkillCardInfoMapMap.Clear();
		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "map_logic_info");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Each pass reads one little-endian record of 188 bytes: 33 four-byte ints and 7
		// eight-byte values. A trailing partial record makes a Read call throw
		// EndOfStreamException.
		while(reader.PeekChar() != -1){
			MAP_LOGIC_INFO info = new MAP_LOGIC_INFO ();
			info.mapID = reader.ReadInt32();
			info.maxPrisonStay = reader.ReadInt32();
			info.prisonBreakCharge = reader.ReadInt64();
			info.battleTotalCycle = reader.ReadInt32();
			info.playerTurnLimiTime = reader.ReadInt32();
			info.loanAmount = reader.ReadInt64();
			info.baseBuyoutCount = reader.ReadInt32();
			info.maxBuyoutCount = reader.ReadInt32();
			info.doubleDiceLimitCount = reader.ReadInt32();
			info.luckBadPopupTime = reader.ReadInt32();
			info.miniBattleType = reader.ReadInt32();
			// goldCowReward, timeOverBalloonTime and ghostCityRate are filled by index.
			// MAP_LOGIC_INFO must therefore come with those arrays already allocated, holding at
			// least 4, 2 and 4 slots.
			for ( int i = 0; i < 4; i++ ){
				info.goldCowReward[i] = reader.ReadDouble();
			}
			info.lottoReward = reader.ReadInt32();
			info.taxMoneyValue = reader.ReadDouble();
			info.normalPopupTime = reader.ReadInt32();
			for ( int i = 0; i < 2; i++ ){
				info.timeOverBalloonTime[i] = reader.ReadInt32();
			}
			info.useGhostCity = reader.ReadInt32();
			for ( int i = 0; i < 4; i++ ){
				info.ghostCityRate[i] = reader.ReadInt32();
			}
			info.skillDrawInterval = reader.ReadInt32();
			info.skillRandomDrawID = reader.ReadInt32();
			info.useDropItem = reader.ReadInt32();
			info.mapAbilityID = reader.ReadInt32();
            info.map1vs1 = reader.ReadInt32();
			info.maxLoanCount = reader.ReadInt32();
			info.regionBlockSelectTime = reader.ReadInt32();
			info.teleportBlockSelectTime = reader.ReadInt32();
			info.charmSelectTime = reader.ReadInt32();
			info.charmBlockSelectTime = reader.ReadInt32();
			info.charmActiveCount = reader.ReadInt32();
			info.droprweard_result_sheet_id = reader.ReadInt32();
			info.presetID = reader.ReadInt32();
			info.useKeepGradeResort = reader.ReadInt32();
			info.blockBettingType = reader.ReadInt32();

			// Dictionary.Add throws on a repeated key, so the file must hold one row per mapID.
			_mapLogicInfoMap.Add(info.mapID, info);
			// スキルランダムドロー情報のロード
			if(info.skillRandomDrawID != 0){
				// A zero ID means the map has no skill draw table. Maps that share a nonzero ID
				// read rand_skill_draw_{ID} once, because LoadEventGetSkillCardInfo returns early
				// when the ID is cached.
				LoadEventGetSkillCardInfo(info.skillRandomDrawID);
			}
		}
		reader = null;
	}

	/// <summary>
	/// ミニゲームの情報
	/// </summary>
	void LoadMiniBattleSettingInfo()
	{
		_miniBattleSettingInfoMap.Clear();
		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "mini_battle_setting");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Records are 40 bytes: five ints, the success and fail doubles, then the popup time. They
		// are keyed by miniBattleType, which must be unique.
		while(reader.PeekChar() != -1){
			MINI_BATTLE_SETTING_INFO info = new MINI_BATTLE_SETTING_INFO();
			info.miniBattleType = reader.ReadInt32();
			info.miniBattleIncreaseMultiple = reader.ReadInt32();
			info.miniBattleMaxMultiple = reader.ReadInt32();
			info.miniBattleMaxDraw = reader.ReadInt32();
			info.miniBattleDrawMultiple = reader.ReadInt32();
			info.miniBattleSuccessValue = reader.ReadDouble();
			info.miniBattleFailValue = reader.ReadDouble();
			info.miniBattlePopupTime = reader.ReadInt32();
			_miniBattleSettingInfoMap.Add(info.miniBattleType, info);
		}
		reader = null;
	}

	void LoadMapDisplayInfo()
	{
		_mapDisplayInfoMap.Clear();
		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "map_display_info");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		while(reader.PeekChar() != -1){
			MAP_DISPLAY_INFO info = new MAP_DISPLAY_INFO();
			info.displayOrder = reader.ReadInt32();
			info.showButton = reader.ReadInt32();
			// Each record is 116 bytes: displayOrder and showButton, then three interleaved pairs
			// of a map ID and a 32-byte description (4 + 4 + 3 × (4 + 32)). mapID and mapDesc must
			// already be arrays of at least three slots.
			for ( int i = 0; i < 3; i++ ){
				info.mapID[i] = reader.ReadInt32();
				info.mapDesc[i] = Utility.ByteToString( reader.ReadBytes(32) );
			}
			_mapDisplayInfoMap.Add(info.displayOrder, info);
		}
		reader = null;
	}

	// スキルカード抽選情報
	void LoadEventGetSkillCardInfo( int eventID )
	{
		// This cache is emptied by LoadMapLogicInfo before it starts requesting tables.
		if ( _eventGetSkillCardInfoMapMap.ContainsKey(eventID) ){
			return;	// 重複ロード阻止
		}

		// The name is _dir plus rand_skill_draw_ plus the decimal ID, so ID 7 reads
		// rand_skill_draw_7.
		TextAsset ta = ResourceManager.Load<TextAsset>(string.Format(_dir + "rand_skill_draw_{0}", eventID ));
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		Dictionary<int, EVENT_GET_SKILL_CARD_INFO> map = new Dictionary<int, EVENT_GET_SKILL_CARD_INFO>();
		// Rows are 72 bytes: skill ID, weight and a 64-byte frame resource name. They are keyed by
		// skillID, so each skill may appear once per table.
		while(reader.PeekChar() != -1){
			EVENT_GET_SKILL_CARD_INFO info = new EVENT_GET_SKILL_CARD_INFO();
			info.skillID = reader.ReadInt32();
			info.prob = reader.ReadInt32();
			info.cardFrameResource = Utility.ByteToString( reader.ReadBytes(64) );
			map.Add(info.skillID, info);
		}
		_eventGetSkillCardInfoMapMap.Add( eventID, map );
		reader = null;
	}

	// イベントアイテムドロップ設定ロード
	void LoadEventDropItemSettingInfo( int settingID = 0 )
	{
		if(_loadedEventDropSettingInfoID.Contains(settingID))
			return;
		
		// The ID is marked before the file is read, so a later call with the same settingID
		// returns at once. When no ID is passed, the default is 0.
		_loadedEventDropSettingInfoID.Add(settingID);

		TextAsset ta = ResourceManager.Load<TextAsset>(string.Format(_dir + "dropitem_event_setting_{0}", settingID));
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		EVENT_DROP_ITEM_SETTING_INFO info = new EVENT_DROP_ITEM_SETTING_INFO();
		// Rows are nine ints (36 bytes). The Universe probability comes last, after dropNumMax,
		// not beside the other grade probabilities.
		while(reader.PeekChar() != -1){
			info.remainTurn = reader.ReadInt32();
			info.dropProbInRookie = reader.ReadInt32();
			info.dropProbInPro = reader.ReadInt32();
			info.dropProbInMaster = reader.ReadInt32();
			info.dropProbInGrand = reader.ReadInt32();
			info.dropProbID = reader.ReadInt32();
			info.dropNumMin = reader.ReadInt32();
			info.dropNumMax = reader.ReadInt32();
			info.dropProbInUniverse = reader.ReadInt32();

			// Each row's dropProbID pulls in its prob table. Rows that share an ID read the file
			// once, thanks to the cache check in LoadEventDropItemProbInfoMap.
			LoadEventDropItemProbInfoMap(info.dropProbID);
		}
	}

	// イベントアイテムドロップ内容ロード
	void LoadEventDropItemProbInfoMap( int probID )
	{
		// Prob tables stay cached by ID across calls, and this method never clears them.
		if ( _eventDropItemProbInfoListMap.ContainsKey(probID) ){
			return;	// ロード済
		}
		TextAsset ta = ResourceManager.Load<TextAsset>(string.Format(_dir + "dropitem_event_prob_{0}", probID));
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		List<EVENT_DROP_ITEM_PROB_INFO> eveDropItemProbInfoList = new List<EVENT_DROP_ITEM_PROB_INFO>();
		// Rows are 156 bytes: three ints and two 32-byte text keys, then five 16-byte tiers. The
		// tiers come in the order Rookie, Pro, Master, Grand, Universe, and each holds a long
		// value, an int prob and an int grade. The list keeps file order and allows repeated
		// dropItemIDs.
		while(reader.PeekChar() != -1){
			EVENT_DROP_ITEM_PROB_INFO info = new EVENT_DROP_ITEM_PROB_INFO();
			info.dropItemID = reader.ReadInt32();
			info.itemType = reader.ReadInt32();
			info.iteminfoID = reader.ReadInt32();
			info.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
			info.messageIndex = Utility.ByteToString(reader.ReadBytes(32));
			info.dropItemInfoInRookie.itemValue = reader.ReadInt64();
			info.dropItemInfoInRookie.prob = reader.ReadInt32();
			info.dropItemInfoInRookie.grade = reader.ReadInt32();
			info.dropItemInfoInPro.itemValue = reader.ReadInt64();
			info.dropItemInfoInPro.prob = reader.ReadInt32();
			info.dropItemInfoInPro.grade = reader.ReadInt32();
			info.dropItemInfoInMaster.itemValue = reader.ReadInt64();
			info.dropItemInfoInMaster.prob = reader.ReadInt32();
			info.dropItemInfoInMaster.grade = reader.ReadInt32();
			info.dropItemInfoInGrand.itemValue = reader.ReadInt64();
			info.dropItemInfoInGrand.prob = reader.ReadInt32();
			info.dropItemInfoInGrand.grade = reader.ReadInt32();
			info.dropItemInfoInUniverse.itemValue = reader.ReadInt64();
			info.dropItemInfoInUniverse.prob = reader.ReadInt32();
			info.dropItemInfoInUniverse.grade = reader.ReadInt32();
			eveDropItemProbInfoList.Add(info);
		}
		_eventDropItemProbInfoListMap.Add(probID, eveDropItemProbInfoList);

		reader = null;
	}

	// ブロック通行料テーブルをロードする
	void LoadBlockTollInfo()
	{
		_blockTollInfoMap.Clear();
		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "block_tolls");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Rows are 52 bytes: an int id and six long tolls. info.tolls must already hold at least
		// six entries.
		while(reader.PeekChar() != -1){
			BLOCK_TOLL_INFO info = new BLOCK_TOLL_INFO();
			info.id = reader.ReadInt32();
			for(int i = 0; i < 6; ++i)
				info.tolls[i] = reader.ReadInt64();
			_blockTollInfoMap.Add(info.id, info);
		}
		reader = null;
	}

    /// <summary>
    /// ランクの情報のリード
    /// </summary>
    void LoadRankInfo()
    {
        // Reset to null so that a file with no records leaves no earlier value behind.
        _rankInfo = null;

        TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "rankinfo");
        Stream stream = new MemoryStream(ta.bytes);
        BinaryReader reader = new BinaryReader(stream);
        while (reader.PeekChar() != -1)
        {
            RANK_INFO rankInfo = new RANK_INFO();
            rankInfo.week           = reader.ReadInt32();
            rankInfo.hour           = reader.ReadInt32();
            rankInfo.weekCycle      = reader.ReadInt32();
            rankInfo.asset_grandcount = reader.ReadInt64();

            // Every 20-byte record (three ints and a long) overwrites the one before, so with
            // several rows the last one wins.
            _rankInfo = rankInfo;
        }
        reader = null;
      
    }
	/// <summary>
	/// ランクの情報のリード Ladder対応
	/// </summary>
	void LoadRankInfoLadder()
	{
		// As in LoadRankInfo, an empty file leaves null and the last row wins. Rows here are 76
		// bytes, and scoreMin must already hold three slots.
		_rankInfoLadder= null;

		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "rankinfo_ladder");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		while (reader.PeekChar() != -1)
		{
			RANK_INFO_LADDER rankInfo = new RANK_INFO_LADDER();
			for( int i = 0 ; i < 3 ;i++ ) {
				rankInfo.scoreMin[i] = reader.ReadInt64();
			}
			rankInfo.ladderPointRate = reader.ReadInt64();
			rankInfo.loseRateValue = reader.ReadDouble();
			rankInfo.shieldRate = reader.ReadInt64();
			//ShieldItem
			rankInfo.shield_ItemType = reader.ReadInt32();
			rankInfo.shield_ItemValue = reader.ReadInt64();
			rankInfo.shield_ItemValue_Min = reader.ReadInt64();
			rankInfo.shield_ItemValue_Max = reader.ReadInt64();

			_rankInfoLadder = rankInfo;
		}
		reader = null;
      
	}
	/// <summary>
	/// ランキング報酬構成テーブル(=ランク不問アセット数)
	/// </summary>
	public void LoadRankRewardAssetInfo( long thisWeekTime = 0 )
	{
		_rankRewardAssetInfoMap.Clear();

		TextAsset ta = null;
		// A zero thisWeekTime skips the weekly lookup and goes straight to the default table.
		if( thisWeekTime != 0 ) {
			// 週ごとのテーブルがあれば優先
			var cstime = TimeManager.ToCSharpTime( thisWeekTime );
			// The time is converted with TimeManager.ToCSharpTime and formatted as an eight-digit
			// year-month-day suffix, so weekly files must be named in exactly that form. Has is
			// checked first, so a missing weekly file falls through to the default.
			string chText = string.Format( _dir + "rankreward_asset_{0}", cstime.ToString( "yyyyMMdd" ) );
			if( ResourceManager.Has( chText ) ) {
				ta = ResourceManager.Load<TextAsset>( chText );
			}
		} 
		if( ta == null ) {
			ta = ResourceManager.Load<TextAsset>( _dir + "rankreward_asset" );
		}

		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while(reader.PeekChar() != -1){
			RANK_REWARD_ASSET_INFO info = new RANK_REWARD_ASSET_INFO();

			// Rows are 180 bytes: four ints, a 32-byte string key, a 128-byte resource name and
			// the grade. rank_id must be unique across the whole file.
			info.rank_id	= reader.ReadInt32();
			info.rank_min	= reader.ReadInt32();
			info.rank_max	= reader.ReadInt32();
			info.view_effect = reader.ReadInt32();
			info.rankStringIndex = Utility.ByteToString(reader.ReadBytes(32));
			info.displayResource = Utility.ByteToString(reader.ReadBytes(128));
			info.grade = reader.ReadInt32();

			_rankRewardAssetInfoMap.Add(info.rank_id, info);
		}
		reader = null;
	}

	/// <summary>
	/// Ladder rank rewards, grouped by ladder grade; the week table is chosen as in
	/// LoadRankRewardAssetInfo (rankreward_ladder_yyyyMMdd before rankreward_ladder).
	/// </summary>
	public void LoadRankRewardLadderInfo( long thisWeekTime = 0 )
	{
		_rankRewardLadderInfoMap.Clear();

		TextAsset ta = null;
		if( thisWeekTime != 0 ) {
			var cstime = TimeManager.ToCSharpTime( thisWeekTime );
			string chText = string.Format( _dir + "rankreward_ladder_{0}", cstime.ToString( "yyyyMMdd" ) );
			if( ResourceManager.Has( chText ) ) {
				ta = ResourceManager.Load<TextAsset>( chText );
			}
		}
		if( ta == null ) {
			ta = ResourceManager.Load<TextAsset>( _dir + "rankreward_ladder" );
		}

		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);

		while(reader.PeekChar() != -1){
			RANK_REWARD_LADDER_INFO info = new RANK_REWARD_LADDER_INFO();

			info.rank_id	= reader.ReadInt32();
			info.rank_min	= reader.ReadInt32();
			info.rank_max	= reader.ReadInt32();
			info.view_effect = reader.ReadInt32();
			// Each entry is filled in place by Decoding, which consumes as many bytes as its own
			// layout needs. The array must already hold three elements.
			for( int i = 0; i < 3; i++ ) {
				info.rewardItemInfo[i].Decoding(reader);
			}
			info.rankStringIndex = Utility.ByteToString(reader.ReadBytes(32));
			info.displayResource = Utility.ByteToString(reader.ReadBytes(128));
			info.grade = reader.ReadInt32();

			// Per-grade dictionaries are created the first time a grade appears. rank_id therefore
			// needs to be unique only within one grade, not across grades.
			if( !_rankRewardLadderInfoMap.ContainsKey(info.grade) ) {
				_rankRewardLadderInfoMap.Add(info.grade, new Dictionary<int, RANK_REWARD_LADDER_INFO>());
			}
			_rankRewardLadderInfoMap[info.grade].Add(info.rank_id, info);
		}
		reader = null;
	}

	/// <summary>
	/// The reward row of this ladder grade whose rank range holds rank (both ends inclusive),
	/// null when none does.
	/// </summary>
	public RANK_REWARD_LADDER_INFO GetContainsRankRewardLadderInfo( int grade, int rank )
	{
		if( !_rankRewardLadderInfoMap.ContainsKey(grade) ) {
			return null;
		}

		// Rows are scanned in dictionary enumeration order and the first covering range wins, so
		// overlapping ranges make the result depend on that order. For example, rows 1–10 and
		// 11–50 return the second row for rank 11 and null for rank 51.
		foreach( RANK_REWARD_LADDER_INFO info in _rankRewardLadderInfoMap[grade].Values ) {
			if( info.rank_min <= rank && rank <= info.rank_max ) {
				return info;
			}
		}
		return null;
	}
	
	/// <summary>
	//リーグ(グランプリ含む)戦のランク情報
	/// </summary>
	public void LoadGroupRankInfo()
	{
		_groupRankInfoMap.Clear();

		// The format call has no placeholders. Rows are 84 bytes: three ints, a long rate and two
		// 32-byte string keys, keyed by grade, which must be unique.
		var filename = string.Format(_dir + "Group_rank" );
        TextAsset ta = ResourceManager.Load<TextAsset>(filename);
        Stream stream = new MemoryStream(ta.bytes);
        BinaryReader reader = new BinaryReader(stream);
        while (reader.PeekChar() != -1)
        {
            RANK_LADDER_GROUP_INFO rankInfo = new RANK_LADDER_GROUP_INFO();
            rankInfo.grade			= reader.ReadInt32();
            rankInfo.groupPeopleNumber	= reader.ReadInt32();
            rankInfo.groupCount		= reader.ReadInt32();
            rankInfo.groupRate		= reader.ReadInt64();
            rankInfo.rankStringIndex = Utility.ByteToString( reader.ReadBytes(32) );
			rankInfo.rankConditionStringIndex = Utility.ByteToString(reader.ReadBytes(32));
            _groupRankInfoMap.Add(rankInfo.grade, rankInfo);
        }
        reader = null;
	}
	
	/// <summary>
	//リーグ戦プロフィールリスト情報
	/// </summary>
	public void LoadGroupRankNewbieInfo()
	{
		_groupRankNewbieInfoList.Clear();

		var filename = string.Format(_dir+ "Group_rank_newbie" );
        TextAsset ta = ResourceManager.Load<TextAsset>(filename);
        Stream stream = new MemoryStream(ta.bytes);
        BinaryReader reader = new BinaryReader(stream);
        while (reader.PeekChar() != -1)
        {
            RANK_LADDER_GROUP_NEWBIE_INFO rankNewbieInfo = new RANK_LADDER_GROUP_NEWBIE_INFO();
            rankNewbieInfo.charID	= reader.ReadInt32();
			rankNewbieInfo.lp		= reader.ReadInt64();
			rankNewbieInfo.nick		= Utility.ByteToString(reader.ReadBytes(32));
            // Rows are 44 bytes: charID, a long lp and a 32-byte nick. They go into a list in file
            // order, so repeated charIDs are allowed.
            _groupRankNewbieInfoList.Add( rankNewbieInfo );
        }
        reader = null;
	}
	
	/// <summary>
	/// リーグ戦報酬情報
	/// </summary>
    public void LoadGroupRankRewardInfo( long thisWeekTime = 0 )
    {
        _groupRankRewardInfoMap.Clear();
		
		TextAsset ta = null;
		if( thisWeekTime != 0 ) {
			// 週ごとのテーブルがあれば優先
			var cstime = TimeManager.ToCSharpTime( thisWeekTime );
			// Unlike the other weekly tables, the date follows the name with no underscore:
			// Group_rank_reward directly followed by the eight digits.
			string chText = string.Format( _dir + "Group_rank_reward{0}", cstime.ToString( "yyyyMMdd" ) );
			if( ResourceManager.Has( chText ) ) {
				ta = ResourceManager.Load<TextAsset>( chText );
			}
		} 
		if( ta == null ) {
			var filename = string.Format( _dir + "Group_rank_reward" );
			ta = ResourceManager.Load<TextAsset>( filename );
		}

        
        Stream stream = new MemoryStream(ta.bytes);
        BinaryReader reader = new BinaryReader(stream);

        while (reader.PeekChar() != -1)
        {
            RANK_REWARD_INFO_LADDER_GROUP rankInfoLadder = new RANK_REWARD_INFO_LADDER_GROUP();

            // ランク帯情報
            rankInfoLadder.grade     = reader.ReadInt32();
            rankInfoLadder.rankMin   = reader.ReadInt32();
            rankInfoLadder.rankMax   = reader.ReadInt32();
            // Five reward entries per row are decoded in place, so rewardItemInfo must already
            // hold five elements.
            for( int i = 0; i < 5; ++i )
            {
                rankInfoLadder.rewardItemInfo[i].Decoding(reader);
            }
            // Rows are grouped by grade into lists that keep file order, and a grade may hold any
            // number of rank bands.
            if (!_groupRankRewardInfoMap.ContainsKey(rankInfoLadder.grade))
            {
                _groupRankRewardInfoMap.Add(rankInfoLadder.grade, new List<RANK_REWARD_INFO_LADDER_GROUP>());
            }
            _groupRankRewardInfoMap[rankInfoLadder.grade].Add(rankInfoLadder);
        }
        reader = null;
    }

	void LoadVipInfoList()
	{
		_vipInfoList.Clear();

		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "vip_info");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		while(reader.PeekChar() != -1){
			VIP_INFO info = new VIP_INFO();
			info.grade		= reader.ReadInt32();
			info.limitVipExp= reader.ReadInt64();
			// Each item slot and privilege slot is allocated here before it is filled, so VIP_INFO
			// needs only the arrays themselves to exist. Counted field by field, a row is 673
			// bytes.
			for (int i = 0; i < 4; ++i) {
				info.instanceItem[i] = new VIP_ITEM_INSTANCE_INFO();
				info.instanceItem[i].iteminfoID_instance = reader.ReadInt32();
				info.instanceItem[i].sell_ItemType		 = reader.ReadInt32();
				info.instanceItem[i].sell_value			 = reader.ReadInt64();
			}
			info.freeChargeCount = reader.ReadInt32();
			info.joyShieldCount  = reader.ReadInt32();
			info.joyRecoveryCount= reader.ReadInt32();
			info.discountEnchant_character = reader.ReadInt32();
			info.discountEnchant_dice = reader.ReadInt32();
			info.discountChargeTime_dice  = reader.ReadInt32();
			info.vip_Icon = Utility.ByteToString(reader.ReadBytes(128));
			for( int i = 0; i < 3; ++i ) {
				info.vipPrivilege[i] = new VIP_PRIVILEGE_INFO();
				info.vipPrivilege[i].iteminfoID= reader.ReadInt32();
				info.vipPrivilege[i].count= reader.ReadInt32();
			}
			info.skillcardDeckCount = reader.ReadInt32();

			// ReadBoolean consumes a single byte, so the writer must emit exactly one byte here or
			// every later field shifts.
			info.use_vip_chatcolor = reader.ReadBoolean();
			info.vip_chatcolor = Utility.ByteToString(reader.ReadBytes(8));
			info.vip_chatcolor_male = Utility.ByteToString(reader.ReadBytes(8));
			info.vip_chatcolor_female = Utility.ByteToString(reader.ReadBytes(8));
			info.vip_uiframe_grade = reader.ReadInt32();
			info.vip_uiframe = Utility.ByteToString(reader.ReadBytes(128));
			info.vip_uiframeicon_male = Utility.ByteToString(reader.ReadBytes(128));
			info.vip_uiframeicon_female = Utility.ByteToString(reader.ReadBytes(128));

			info.extraTimeboxGPCount = reader.ReadInt32();

			_vipInfoList.Add(info);
		}
		reader = null;
	}

	//ギフトポイントの報酬テーブル
	void LoadGiftPointRewardInfo()
	{
		//デフォルトテーブル
		_giftPointMallInfo.Clear();
		// Three related tables load in sequence: the mall defaults, per-level mall settings, and
		// then one reward table per VIP grade. Each stream is disposed before its variable is
		// reused.
		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "GiftPointMallinfo");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		//1つしか来ないはず
		while ( reader.PeekChar() != -1 ) {
			// Rows are 16 bytes: a long sellValue, limitBuyCount and resetHourTime. The getters
			// below read row 0 alone.
			GIFT_POINT_MALL_INFO info = new GIFT_POINT_MALL_INFO();
			info.sellValue = reader.ReadInt64();
			info.limitBuyCount = reader.ReadInt32();
			info.resetHourTime = reader.ReadInt32();
			_giftPointMallInfo.Add( info );
		}
		reader = null;
		stream.Dispose();

		//VipInfoテーブル
		_giftPointMallVipInfo.Clear();
		ta = ResourceManager.Load<TextAsset>(_dir + "GiftPointMallVipInfo");
		stream = new MemoryStream(ta.bytes);
		reader = new BinaryReader(stream);
		while ( reader.PeekChar() != -1 ) {
			GIFT_POINT_MALL_VIP_INFO info = new GIFT_POINT_MALL_VIP_INFO();
			info.vipLevel = reader.ReadInt32();
			info.slotNum = reader.ReadInt32();
			info.rewardBoxImage = Utility.ByteToString(reader.ReadBytes(64));
			// Rows are 72 bytes, keyed by vipLevel, which must be unique.
			_giftPointMallVipInfo.Add( info.vipLevel, info );
		}
		reader = null;
		stream.Dispose();

		//RewardMap
		_giftPointRewardMap.Clear();
		// The number of reward files comes from instance.GetVipInfoCount(), so that count must
		// already be valid when this runs. GiftPointMall_1 through GiftPointMall_{count} are read
		// with no Has check, and each is stored under its number as the VIP level. A count of 3
		// fills keys 1, 2 and 3.
		int gradeMax = instance.GetVipInfoCount();
		for ( int i = 1; i <= gradeMax; i++ ) {
			ta = ResourceManager.Load<TextAsset>( string.Format(_dir + "GiftPointMall_{0}", i.ToString()));
			stream = new MemoryStream(ta.bytes);
			reader = new BinaryReader(stream);
			Dictionary<int, GIFT_POINT_REWARD_INFO> rewardMap = new Dictionary<int, GIFT_POINT_REWARD_INFO>();
			while ( reader.PeekChar() != -1 ) {
				GIFT_POINT_REWARD_INFO info = new GIFT_POINT_REWARD_INFO();
				info.productID = reader.ReadInt32();
				info.rewardItemInfo.Decoding(reader);
				info.nameIndex = Utility.ByteToString(reader.ReadBytes(32));
				info.descIndex = Utility.ByteToString(reader.ReadBytes(32));
				info.displayResource = Utility.ByteToString(reader.ReadBytes(64));
				info.probability = reader.ReadInt32();
				info.dpItemProb_1 = reader.ReadInt32();
				info.dpItemProb_2 = reader.ReadInt32();
				info.showBestItem = reader.ReadInt32();
				// productID must be unique within each level's file.
				rewardMap.Add( info.productID, info );
			}
			_giftPointRewardMap.Add( i, rewardMap );
			rewardMap = null;
			reader = null;
			stream.Dispose();
		}
	}
	public GIFT_POINT_REWARD_INFO GetGiftPointRewardInfo(int vipLevel, int productID)
	{
		//Error
		if ( _giftPointRewardMap.ContainsKey( vipLevel ) == false )
			return null;
		//Error
		if ( _giftPointRewardMap[vipLevel].ContainsKey( productID ) == false )
			return null;
		// Both a missing level and a missing product give null rather than an exception.
		return _giftPointRewardMap[vipLevel][productID];
	}

	//ギフトガチャ用に偽物を出現させる
	public bool GetGiftPointFakeRewardProductID(int vipLevel, int exceptProductID, out int outfakeProdcutID_1, out int outfakeProductID_2)
	{
		// Both outputs default to product ID 1. Callers see that value when the level is unknown
		// (the method returns false) and also when no product qualifies (it still returns true).
		outfakeProdcutID_1 = 1;
		outfakeProductID_2 = 1;

		if ( _giftPointRewardMap.ContainsKey( vipLevel ) == false ) {
			return false;
		}

		// Weighted draw on dpItemProb_1. totalProb is a running sum over every product of the
		// level, and each eligible product (positive weight, not exceptProductID) is stored under
		// the sum that includes its own weight. Since an eligible weight is positive, the keys
		// strictly rise and never collide.
		int totalProb = 0;
		Dictionary<int, int> probAndPrductID = new Dictionary<int, int>();
		foreach ( var data in _giftPointRewardMap[vipLevel].Values ) {
			totalProb += data.dpItemProb_1;
			if ( data.dpItemProb_1 > 0 && exceptProductID != data.productID )
				probAndPrductID.Add(totalProb, data.productID);
		}

		// The int overload of Random.Range excludes its upper bound, so rand falls between 0 and
		// totalProb − 1. Example: A weighs 10, excluded B weighs 20 and C weighs 30, giving keys
		// 10 and 60 and a total of 60. rand 5 picks A, while rand 25 passes key 10 and picks C.
		int rand = UnityEngine.Random.Range( 0, totalProb );
		outfakeProdcutID_1 = 1;
		// The ID is assigned before the test, so when rand exceeds every key the last eligible
		// product stays chosen.
		foreach ( var item in probAndPrductID ) {
			outfakeProdcutID_1 = item.Value;
			if ( rand <= item.Key )
				break;
		}

		//もう1つ作る
		totalProb = 0;
		// The second draw repeats the scheme with the first pick also excluded, so the two IDs
		// differ whenever another eligible product exists. In the example above, once A is drawn
		// every rand lands on C.
		probAndPrductID.Clear();
		foreach ( var data in _giftPointRewardMap[vipLevel].Values ) {
			totalProb += data.dpItemProb_1;
			if ( data.dpItemProb_1 > 0 && exceptProductID != data.productID && outfakeProdcutID_1 != data.productID )
				probAndPrductID.Add(totalProb, data.productID);
		}
		rand = UnityEngine.Random.Range( 0, totalProb );
		outfakeProductID_2 = 1;
		foreach ( var item in probAndPrductID ) {
			outfakeProductID_2 = item.Value;
			if ( rand <= item.Key )
				break;
		}
		return true;
	}

	public List<GIFT_POINT_REWARD_INFO> GetGiftPointRewardList(int vipLevel)
	{
		if ( _giftPointRewardMap.ContainsKey( vipLevel ) == false )
			return null;

		List<GIFT_POINT_REWARD_INFO> sortList = new List<GIFT_POINT_REWARD_INFO>();
		foreach ( var data  in _giftPointRewardMap[vipLevel].Values ) {
			// Products with a positive showBestItem are listed in ascending order of that value,
			// so values 3 and 1 come out as 1 then 3. List.Sort gives ties no fixed order. A new
			// list is built on each call.
			if ( data.showBestItem > 0 ) {
				sortList.Add( data );
			}
		}
		sortList.Sort(( lhs, rhs )=>{ return lhs.showBestItem.CompareTo(rhs.showBestItem); });
		return sortList;
	}

	public GIFT_POINT_MALL_VIP_INFO GetGiftPointMallVipInfo(int vipLevel)
	{
		// 存在していないvipであればnullを返す
		if ( _giftPointMallVipInfo.ContainsKey( vipLevel ) == false )
			return null;

		return _giftPointMallVipInfo[vipLevel];
	}

	public long GetGiftPointMallSellValue()
	{
		// An empty table falls back to a sell value of 200.
		if ( _giftPointMallInfo.Count == 0 )
			return 200; //ガバガバ初期値を入れておく

		//1件目のはず
		return _giftPointMallInfo[0].sellValue;
	}
	/// <summary>
	/// There is no empty check here, so indexing row 0 throws ArgumentOutOfRangeException when the
	/// mall table has no rows.
	/// </summary>
	public int GetGiftPointMallLimitCount()
	{
		//1件目のはず
		return _giftPointMallInfo[0].limitBuyCount;
	}

	void LoadTutorialList()
	{
		_tutorialList.Clear();

		TextAsset ta = ResourceManager.Load<TextAsset>(_dir + "tutorial");
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Rows hold four ints, a reward item decoded in place and a 64-byte config file name. They
		// are keyed by tutorialIndex, which must be unique.
		while(reader.PeekChar() != -1){
			TUTORIAL_INFO info = new TUTORIAL_INFO();
			info.tutorialIndex = reader.ReadInt32();
			info.episode = reader.ReadInt32();
			info.mission = reader.ReadInt32();
			info.tutorialType = reader.ReadInt32();
			info.rewardItemInfo.Decoding(reader);
			info.configFileName = Utility.ByteToString(reader.ReadBytes(64));
			_tutorialList.Add(info.tutorialIndex, info);
		}
		reader = null;
	}

	/// <summary>
	/// スタンプの情報
	/// </summary>
	void LoadMonthStampList()
	{
		_monthstampMap.Clear();

		// Twelve files, monthstamp_1 through monthstamp_12, are each stored under their suffix.
		// Every row has a count, a reward, vipGrade, a second reward and violet_line, and each
		// list keeps file order.
		for (int i = 0; i < 12; ++i) {
			TextAsset ta = ResourceManager.Load<TextAsset>(string.Format(_dir + "monthstamp_{0}", i + 1));
			Stream stream = new MemoryStream(ta.bytes);
			BinaryReader reader = new BinaryReader(stream);
			List<MONTH_STAMP_INFO> infoList = new List<MONTH_STAMP_INFO>();
			while (reader.PeekChar() != -1) {
				MONTH_STAMP_INFO info = new MONTH_STAMP_INFO();
				info.count = reader.ReadInt32();
				info.rewardItemInfo.Decoding(reader);
				info.vipGrade = reader.ReadInt32();
				info.rewardItemInfo_vip.Decoding(reader);
				info.violet_line = reader.ReadInt32();
				infoList.Add(info);
			}
			_monthstampMap.Add(i + 1, infoList);
			reader = null;
		}
	}

	void LoadComeBackUserInfo()
	{
		// A new object is built on each call, so an empty file yields default fields rather than
		// earlier values. With several rows, the last one wins.
		_comebackUserInfo = new COMEBACK_STAMP_USER_INFO();
		TextAsset ta = ResourceManager.Load<TextAsset>(string.Format(_dir + "comebackuser"));
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		while (reader.PeekChar() != -1) {
			// The 32-byte text is parsed by TimeManager.ToUTCTime, so it must be in a form that
			// parser accepts.
			string time = Utility.ByteToString(reader.ReadBytes(32));
			_comebackUserInfo.measureTime = TimeManager.ToUTCTime(time);
			_comebackUserInfo.comebackStampLimitDay = reader.ReadInt32();
			_comebackUserInfo.comebackStampIndex = reader.ReadInt32();
		}
		reader = null;
	}

	public void LoadComeBackStampList(int index)
	{
		// The list is cleared before the index and file checks, so a non-positive index or a
		// missing file leaves it empty. A missing file is also logged as critical.
		_comebackStampList.Clear();

		if(index <= 0)
			return;

		string filename = string.Format( _dir + "comebackstamp_{0}", index );
		if(!ResourceManager.Has(filename))
		{
			MLog.LogCritical(filename + " is not exist");
			return;
		}

		TextAsset ta = ResourceManager.Load<TextAsset>(filename);
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Rows use the same layout as the monthly stamps: count, reward, vipGrade, VIP reward,
		// violet_line.
		while(reader.PeekChar() != -1){
			COMEBACK_STAMP_INFO info = new COMEBACK_STAMP_INFO();
			info.count = reader.ReadInt32();
			info.rewardItemInfo.Decoding(reader);
			info.vipGrade = reader.ReadInt32();
			info.rewardItemInfo_vip.Decoding(reader);
			info.violet_line = reader.ReadInt32();
			_comebackStampList.Add(info);
		}
		reader = null;
	}

	public void LoadNewbeStampList(int index)
	{
		_newbeStampList.Clear();

		// The guards match LoadComeBackStampList: clear first, then return on a non-positive index
		// or a missing newbestamp_{index} file.
		if(index <= 0)
			return;

		string filename = _dir + "newbestamp_" + index.ToString() ;
		if(!ResourceManager.Has(filename))
		{
			MLog.LogCritical(filename + " is not exist");
			return;
		}

		TextAsset ta = ResourceManager.Load<TextAsset>(filename);
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);
		// Rows hold a count, a reward item decoded in place, then two 32-byte text keys, kept in
		// file order.
		while (reader.PeekChar() != -1)
		{
			NEWBE_STAMP_INFO newbestamp_info = new NEWBE_STAMP_INFO();
			newbestamp_info.count = reader.ReadInt32();

			newbestamp_info.rewardItemInfo.Decoding(reader);

			// 表示用テキスト
			newbestamp_info.dispIndex = Utility.ByteToString(reader.ReadBytes(32));
			newbestamp_info.localPushIndex = Utility.ByteToString(reader.ReadBytes(32));
			_newbeStampList.Add(newbestamp_info);
		}
		reader = null;
	}

	public void LoadNormalTimeUserInfo()
	{
		// Nothing is reset beforehand, so a missing file returns with _normalTimeUserInfo
		// unchanged.
		string filename = string.Format( _dir + "normaluser" );
		if(!ResourceManager.Has(filename))
		{
			MLog.LogCritical(filename + " is not exist");
			return;
		}

		TextAsset ta = ResourceManager.Load<TextAsset>(filename);
		Stream stream = new MemoryStream(ta.bytes);
		BinaryReader reader = new BinaryReader(stream);

		// Rows are 8 bytes (two ints), and with several rows the last one wins.
		while (reader.PeekChar() != -1)
		{
			_normalTimeUserInfo.normalTimeStampLimitDay =  reader.ReadInt32();
			_normalTimeUserInfo.normalTimeStampIndex =  reader.ReadInt32();
		}
		reader = null;
	}
	#endregion
}
