/*
 * Reads binary master-data tables from TextAsset resources into DataManager's lists and
 * dictionaries, and answers lookups against them. Each loader clears its container, wraps the
 * asset bytes in a BinaryReader, and reads fixed-layout records until the stream runs out, so the
 * read order in each loop must match the file byte for byte. The getters only read those
 * containers and return null, false or a fallback when a key is absent, so they give useful
 * answers only after the matching loader has run. Most mall tables are nested by file number and
 * then product id. The joy mall instead loads one index on demand and keeps it cached until
 * LoadJoymall clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using GodLib;
using System.Security.Cryptography;
using System;

public partial class DataManager : MonoBehaviour
{
	/// <summary>
	/// ローカルタイムスタンプ通常一覧の読込み
	/// </summary>
	public void LoadNormalTimeStampList( int index )
	{
		// Clearing first means every early return below leaves the list empty, so
		// GetNormalTimeStampInfo then returns null instead of entries from an earlier index.
		_normalTimeStampList.Clear();
		// An index of zero or below means there is no table: the list stays empty and nothing is
		// read.
		if (index <= 0) { return; }

		// The index is appended to the resource name, so index 3 names the normal_timestamp_3
		// asset under _dir.
		string path = string.Format(_dir + "normal_timestamp_{0}", index);
		if (!ResourceManager.Has(path))
		{
			// A missing asset is logged as critical and the load simply ends with an empty list.
			GodLib.MLog.LogCritical(path + " is not exist");
			return;
		}

		var tempFile = ResourceManager.Load<TextAsset>(path);
		var stream = new MemoryStream(tempFile.bytes);
		var reader = new BinaryReader(stream);
		// Records are read back to back until PeekChar reports the end of the stream. Each record
		// is an Int32 count, an Int32 delay in seconds, a self-decoding reward block and two
		// 32-byte string fields.
		while (reader.PeekChar() != -1)
		{
			var info = new TIME_STAMP_COMMON_INFO();
			info.count = reader.ReadInt32();
			info.delaySec = reader.ReadInt32();
			// rewardItemInfo is decoded in place and not allocated here, so it has to exist on a
			// new TIME_STAMP_COMMON_INFO. Its Decoding consumes exactly the reward bytes, which
			// keeps the string reads after it aligned.
			info.rewardItemInfo.Decoding(reader);
			// Each string is stored as a fixed 32-byte field that Utility.ByteToString turns into
			// text.
			info.dispIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			info.localPushIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			_normalTimeStampList.Add(info);
		}
		reader = null;
	}
	/// <summary>
	/// ローカルタイムスタンプ通常情報取得
	/// </summary>
	public TIME_STAMP_COMMON_INFO GetNormalTimeStampInfo(int count)
	{
		// An empty list, whether never loaded, loaded with index <= 0 or with a missing asset,
		// yields null.
		if( _normalTimeStampList.Count <= 0 ) { return null; }

		// A count larger than the number of entries falls back to the first entry's count. With
		// five entries carrying counts 1 to 5, a count of 7 becomes 1 and the first entry is
		// returned. The test compares against the entry total, not against the largest stored
		// count.
		if( count > _normalTimeStampList.Count )
		{
			count = _normalTimeStampList[0].count;
		}

		// A linear search returns the first entry whose count matches; a count within range that
		// no entry carries gives null.
		for( int cnt=0; cnt<_normalTimeStampList.Count; cnt++ )
		{
			if( _normalTimeStampList[cnt].count == count )
			{
				return _normalTimeStampList[cnt];
			}
		}
		return null;
	}



	/// <summary>
	/// ローカルタイムスタンプ初心者一覧の読込み
	/// </summary>
	public void LoadNewbeTimeStampList( int index )
	{
		// Same layout and failure handling as LoadNormalTimeStampList, but filling
		// _newbeTimeStampList from newbe_timestamp_{index}.
		_newbeTimeStampList.Clear();
		if( index <= 0 ) { return; }

		string path = string.Format( _dir + "newbe_timestamp_{0}", index );
		if( !ResourceManager.Has( path ) )
		{
			GodLib.MLog.LogCritical( path + " is not exist" );
			return;
		}
		
		var tempFile = ResourceManager.Load<TextAsset>( path );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		while( reader.PeekChar() != -1 )
		{
			var info = new TIME_STAMP_COMMON_INFO();
			info.count = reader.ReadInt32();
			info.delaySec = reader.ReadInt32();
			info.rewardItemInfo.Decoding( reader );
			info.dispIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			info.localPushIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			_newbeTimeStampList.Add( info );
		}
		reader = null;
	}
	/// <summary>
	/// ローカルタイムスタンプ初心者情報取得
	/// </summary>
	public TIME_STAMP_COMMON_INFO GetNewbeTimeStampInfo(int count)
	{
		if( _newbeTimeStampList.Count <= 0 ) { return null; }

		// Same fallback as the normal lookup: an out-of-range count is replaced by the first
		// entry's count before searching.
		if( count > _newbeTimeStampList.Count )
		{
			count = _newbeTimeStampList[0].count;
		}
		
		for( int cnt=0; cnt<_newbeTimeStampList.Count; cnt++ )
		{
			if( _newbeTimeStampList[cnt].count == count )
			{
				return _newbeTimeStampList[cnt];
			}
		}
		return null;
	}



	/// <summary>
	/// ローカルタイムスタンプ復帰者一覧の読込み
	/// </summary>
	public void LoadComebackTimeStampList( int index )
	{
		// Same layout and failure handling as the normal loader, filling _comebackTimeStampList
		// from comeback_timestamp_{index}.
		_comebackTimeStampList.Clear();
		if( index <= 0 ) { return; }

		string path = string.Format( _dir + "comeback_timestamp_{0}", index );
		if( !ResourceManager.Has( path ) )
		{
			GodLib.MLog.LogCritical( path + " is not exist" );
			return;
		}
		
		var tempFile = ResourceManager.Load<TextAsset>( path );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		while( reader.PeekChar() != -1 )
		{
			var info = new TIME_STAMP_COMMON_INFO();
			info.count = reader.ReadInt32();
			info.delaySec = reader.ReadInt32();
			info.rewardItemInfo.Decoding( reader );
			info.dispIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			info.localPushIndex = Utility.ByteToString(reader.ReadBytes(32), -1);
			_comebackTimeStampList.Add( info );
		}
		reader = null;
	}
	/// <summary>
	/// ローカルタイムスタンプ復帰者情報取得
	/// </summary>
	public TIME_STAMP_COMMON_INFO GetComebackTimeStampInfo(int count)
	{
		if( _comebackTimeStampList.Count <= 0 ) { return null; }

		// An out-of-range count falls back to the first entry's count, as in the other two
		// timestamp lookups.
		if( count > _comebackTimeStampList.Count )
		{
			count = _comebackTimeStampList[0].count;
		}
		
		for( int cnt=0; cnt<_comebackTimeStampList.Count; cnt++ )
		{
			if( _comebackTimeStampList[cnt].count == count )
			{
				return _comebackTimeStampList[cnt];
			}
		}
		return null;
	}



	/// <summary>
	/// SingleNpcMap を読み込んでデータを作成します
	/// </summary>
	private void LoadSingleNpcMap()
	{
		_singleNpcMap.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"single_npc" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		// Each record is fifteen Int32 values, 60 bytes: six header fields followed by nine skill
		// indexes.
		while( reader.PeekChar() != -1 )
		{
			var npcInfo = new SINGLE_NPC();
			npcInfo.index = reader.ReadInt32();
			npcInfo.character_index = reader.ReadInt32();
			npcInfo.character_grade = reader.ReadInt32();
			npcInfo.character_level = reader.ReadInt32();
			npcInfo.dice_index = reader.ReadInt32();
			npcInfo.dice_grade = reader.ReadInt32();
			// skill_index is written in place, so the array on a new SINGLE_NPC needs at least
			// nine slots.
			for( int index=0; index<9; index++ )
			{
				npcInfo.skill_index[index] = reader.ReadInt32();
			}
			// Dictionary.Add throws ArgumentException on a repeated key, so each NPC index may
			// appear only once in the file.
			_singleNpcMap.Add( npcInfo.index, npcInfo );
		}
		reader = null;
	}

	/// <summary>
	/// SNSRewardInfo データの読込み
	/// </summary>
	private void LoadSNSRewardInfo()
	{
		_snsRewardInfoList.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"snsreward" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		// Each record is an Int64 limit followed by a reward block. The records are kept in file
		// order in a list with no key.
		while( reader.PeekChar() != -1 )
		{
			var info = new SNS_REWARD_INFO();
			info.limitChargeTime = reader.ReadInt64();
			info.rewardItemInfo.Decoding( reader );
			_snsRewardInfoList.Add( info );
		}
		reader = null;
	}

	/// <summary>
	/// ChatEventInfo データの読込み
	/// </summary>
	private void LoadChatEventInfo()
	{
		_chateventList.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"chatevent" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		while( reader.PeekChar() != -1 )
		{
			var info = new CHAT_EVENT_INFO();
			info.chateventIndex = reader.ReadInt32();
			// enable is kept as the raw Int32 from the file.
			info.enable			= reader.ReadInt32();
			info.stringIndex	= Utility.ByteToString(reader.ReadBytes(32), -1);
			info.rewardItemInfo.Decoding(reader);
			// Keyed by chateventIndex; a repeated index makes Add throw.
			_chateventList.Add( info.chateventIndex , info );
		}
		reader = null;
	}



	/// <summary>
	/// CharacterTitleInfo データの読込み
	/// </summary>
	private void LoadCharacterTitleInfo()
	{
		_characterTitleInfoMap.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"char_title" );
		
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		
		while( reader.PeekChar() != -1 )
		{
			var info = new CHARACTER_TITLE_DETAIL_INFO();
			// Decoding reads one whole record, which keeps the loop aligned. The key, info.index,
			// is filled by that decoding.
			info.Decoding( reader );
			_characterTitleInfoMap.Add( info.index , info );
		}
		reader = null;
	}




	/// <summary>
	/// CharacterSkillInfo データの読込み
	/// </summary>
	private void LoadCharacterSkillInfo()
	{
		_characterSkillInfoList.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"char_skill" );
		
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		
		while( reader.PeekChar() != -1 )
		{
			var info = new CHARACTER_SKILL_INFO();
			// Kept as a list in file order, because the lookups below search by character and
			// grade range or by skill id, and the first match wins.
			info.Decoding( reader );
			_characterSkillInfoList.Add( info );
		}
		reader = null;
	}




	/// <summary>
	/// キャラクター称号情報を取得
	/// </summary>
	public CHARACTER_TITLE_DETAIL_INFO GetCharacterTitleInfo(int id)
	{
		// Returns null for an id that was not loaded.
		if( _characterTitleInfoMap.ContainsKey( id ) )
		{
			return _characterTitleInfoMap[id];
		}
		return null;
	}



	/// <summary>
	/// キャラクターのスキル情報を取得
	/// </summary>
	public CHARACTER_SKILL_INFO GetCharacterSkillInfo(int id, int grade)
	{
		CHARACTER_SKILL_INFO info = null;
		// A grade of -1 ignores grade and returns the character's first entry. Otherwise the grade
		// must fall inside the entry's inclusive range. For character 10 with ranges 1–3 and 4–6,
		// grade 4 returns the second entry and grade 7 returns null.
		if(grade != -1)
		{
			info = _characterSkillInfoList.Find(x => x.charID == id && x.minCharGrade <= grade && grade <= x.maxCharGrade);
		}
		else
		{
			info = _characterSkillInfoList.Find(x => x.charID == id);
		}
		return info;
	}



	/// <summary>
	/// スキルIDからキャラクターのスキル情報を取得
	/// </summary>
	public CHARACTER_SKILL_INFO GetCharacterSkillInfoBySkillId(int skillId)
	{
		// Returns the first entry in file order with this skill id, or null when none has it.
		CHARACTER_SKILL_INFO info = _characterSkillInfoList.Find(x => x.skillID == skillId);
		return info;
	}



	/// <summary>
	/// リミット使用ジョイ取得
	/// </summary>
	public long GetLimitUseJoy()
	{
		// Reads the first grade row, so LoadJoymallGradeList must have read at least one record.
		// On an empty list the indexer throws ArgumentOutOfRangeException.
		return _joymallGradeList[0].limit_use_joy;
	}
	
	/// <summary>
	/// ジョイマール一覧の読込み
	/// </summary>
	private void LoadJoymall()
	{
		// Clearing _joymallMap drops every cached joy mall index, so later LoadJoymallList calls
		// read their files again.
		_joymallBuyLimit = new JOY_MALL_BUY_LIMIT();
		_joymallMap.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"Joy_Mall_Buy_Limit" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		// Each record overwrites both fields, so the last pair of Int32 values in the file is the
		// one kept.
		while( reader.PeekChar() != -1 )
		{
			_joymallBuyLimit.prevLimitMin = reader.ReadInt32();
			_joymallBuyLimit.durationMin = reader.ReadInt32();
		}
		reader = null;
		
		// The grade list and the hot-deal tables are reloaded as part of every joy mall load.
		LoadJoymallGradeList();
		LoadHotDealInfo();
	}

	/// <summary>
	/// The hot-deal tickets of the joy mall, each keyed by its ticket item id (GUIJoyMallHotDeal
	/// looks them up by the mall reward's item id).
	/// </summary>
	private void LoadHotDealInfo()
	{
		_hotDealCharacterInfoMap.Clear();
		_hotDealSkillCardInfoMap.Clear();

		var tempFile = ResourceManager.Load<TextAsset>( _dir+"HotDeal_Character" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		while( reader.PeekChar() != -1 )
		{
			var info = new HotDealCharacterInfo();
			info.item_character_ticket_id	= reader.ReadInt32();
			info.item_character_id			= reader.ReadInt32();
			info.grade						= reader.ReadInt32();
			// Indexer assignment lets a repeated ticket id overwrite the earlier entry instead of
			// throwing as Add would.
			_hotDealCharacterInfoMap[info.item_character_ticket_id] = info;
		}

		// The skill-card table is a second file read with a new reader, two Int32 values per
		// record.
		tempFile = ResourceManager.Load<TextAsset>( _dir+"HotDeal_SkillCard" );
		stream = new MemoryStream( tempFile.bytes );
		reader = new BinaryReader( stream );
		while( reader.PeekChar() != -1 )
		{
			var info = new HotDealSkillCardInfo();
			info.item_skillcard_ticket_id	= reader.ReadInt32();
			info.item_skillcard_id			= reader.ReadInt32();
			_hotDealSkillCardInfoMap[info.item_skillcard_ticket_id] = info;
		}
		reader = null;
	}

	/// <summary>
	/// ジョイマールの販売取扱い限度額一覧の読込み
	/// </summary>
	private void LoadJoymallGradeList()
	{
		_joymallGradeList.Clear();
		
		var tempFile = ResourceManager.Load<TextAsset>( _dir+"Joy_Grade" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		// Each record is an Int32 grade followed by two Int64 limits, 20 bytes, kept in file
		// order; GetLimitUseJoy reads row 0.
		while( reader.PeekChar() != -1 )
		{
			var info = new JOY_MALL_GRADE_INFO();
			info.channel_grade	= reader.ReadInt32();
			info.limit_grade_joy = reader.ReadInt64();
			info.limit_use_joy	= reader.ReadInt64();
			_joymallGradeList.Add( info );
		}
		reader = null;
	}
	
	/// <summary>
	/// Loads Joy_Mall_{index} once; later calls for the same index return at once until LoadJoymall
	/// clears the cache.
	/// </summary>
	public void LoadJoymallList(int index)
	{
		if( _joymallMap.ContainsKey(index) )
		{
			return;
		}
		// The empty dictionary is registered before reading, and records are added into it through
		// _joymallMap[index].
		_joymallMap.Add( index , new Dictionary<int , ALL_MALL_INFO>() );

		var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"Joy_Mall_{0}",index) );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );
		// ALL_MALL_INFO layout: Int32 product id, 32-byte name, Int32 vip grade, min and max
		// level, reward block, Int32 sell type, twelve Int64 sell values, twelve Int32 lp limits,
		// five Int32 probability ids, Int32 refresh. The old mileage, topaz and recommend loaders
		// read the same layout.
		while( reader.PeekChar() != -1 )
		{
			var info = new ALL_MALL_INFO();
			info.productID		= reader.ReadInt32();
			info.nameIndex		= Utility.ByteToString(reader.ReadBytes(32), -1);
			info.vipGrade		= reader.ReadInt32();
			info.minLevel		= reader.ReadInt32();
			info.maxLevel		= reader.ReadInt32();
			// Unlike the timestamp loaders, the reward object is allocated here before decoding
			// into it.
			info.rewardItemInfo = new REWARD_ITEM_INFO();
			info.rewardItemInfo.Decoding( reader );
			info.sell_ItemType	= reader.ReadInt32();
			// sell_value, lp_limit and probOpenID are written in place, so they need twelve,
			// twelve and five slots.
			for( int i = 0; i < 12; i++ )
			{
				info.sell_value[i] = reader.ReadInt64();
			}
			for( int i = 0; i < 12; i++ )
			{
				info.lp_limit[i] = reader.ReadInt32();
			}
			for( int i = 0; i < 5; i++ )
			{
				// These five ids are the per-language array that GetProbOpenID picks from.
				info.probOpenID[i] = reader.ReadInt32();
			}
			info.refresh		= reader.ReadInt32();
			// A repeated product id within one file makes Add throw.
			_joymallMap[index].Add( info.productID , info );
		}
		reader = null;
	}

	/// <summary>
	/// 交換所(旧)一覧の読込み
	/// </summary>
	private void LoadMileageOldMallList()
	{
		_mileageOldMallMap.Clear();

		// Three files, MileageOldMall_0 to MileageOldMall_2, are each read into their own
		// dictionary stored under the file number j.
		for(int j = 0; j < 3; j++)
		{
			var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"MileageOldMall_{0}",j) );
			var stream = new MemoryStream( tempFile.bytes );
			var reader = new BinaryReader( stream );
			
			Dictionary<int , ALL_MALL_INFO> data;
			// A new dictionary per file keeps products of different files apart, even when they
			// share a product id.
			data = new Dictionary<int, ALL_MALL_INFO>();
			data.Clear();
			while( reader.PeekChar() != -1 )
			{
				var info = new ALL_MALL_INFO();
				info.productID		= reader.ReadInt32();
				info.nameIndex		= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.vipGrade		= reader.ReadInt32();
				info.minLevel		= reader.ReadInt32();
				info.maxLevel		= reader.ReadInt32();
				info.rewardItemInfo	= new REWARD_ITEM_INFO();
				info.rewardItemInfo.Decoding(reader);
				info.sell_ItemType	= reader.ReadInt32();
				for( int i = 0; i < 12; i++ )
				{
					info.sell_value[i] = reader.ReadInt64();
				}
				for( int i = 0; i < 12; i++ )
				{
					info.lp_limit[i] = reader.ReadInt32();
				}
				for( int i = 0; i < 5; i++ )
				{
					info.probOpenID[i] = reader.ReadInt32();
				}
				info.refresh = reader.ReadInt32();
				data.Add( info.productID , info );
			}
			// Outer key is the file number; the inner dictionary is keyed by product id.
			_mileageOldMallMap.Add( j , data );
			reader = null;
		}
	}

	/// <summary>
	/// 交換所(新)一覧の読込み
	/// </summary>
	private void LoadMileageMallList()
	{
		_mileageMallMap.Clear();

		// The newer mileage mall is a single file, keyed directly by product id with no
		// file-number level.
		var tempFile = ResourceManager.Load<TextAsset>( _dir+"MileageMall_0" );
		var stream = new MemoryStream( tempFile.bytes );
		var reader = new BinaryReader( stream );

		// Layout: Int32 product id, Int32 vip grade, twelve Int64 prices, three 32-byte strings,
		// then one 128-byte resource string.
		while( reader.PeekChar() != -1 )
		{
			var info = new MILEAGE_MALL_INFO();
			info.productID			= reader.ReadInt32();
			info.vipGrade			= reader.ReadInt32();
			for(int i = 0; i < 12; ++i)
			{
				info.mileagePrice[i]	= reader.ReadInt64();
			}
			info.mailSenderIndex	= Utility.ByteToString(reader.ReadBytes(32), -1);
			info.mailMessageIndex	= Utility.ByteToString(reader.ReadBytes(32), -1);
			info.nameIndex			= Utility.ByteToString(reader.ReadBytes(32), -1);
			info.displayResource	= Utility.ByteToString(reader.ReadBytes(128), -1);
			_mileageMallMap.Add( info.productID , info );
		}
		reader = null;
	}

	/// <summary>
	/// トパーズマール一覧の読込み
	/// </summary>
	private void LoadTopazMallList()
	{
		_topazMallMap.Clear();
		
		// The loop runs only for j = 0, so TopazMall_0 is stored under key 0.
		for(int j = 0; j < 1; j++)
		{
			var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"TopazMall_{0}",j) );
			var stream = new MemoryStream( tempFile.bytes );
			var reader = new BinaryReader( stream );
			
			Dictionary<int , ALL_MALL_INFO> data;
			data = new Dictionary<int, ALL_MALL_INFO>();
			data.Clear();
			while( reader.PeekChar() != -1 )
			{
				var info = new ALL_MALL_INFO();
				info.productID		= reader.ReadInt32();
				info.nameIndex		= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.vipGrade		= reader.ReadInt32();
				info.minLevel		= reader.ReadInt32();
				info.maxLevel		= reader.ReadInt32();
				info.rewardItemInfo	= new REWARD_ITEM_INFO();
				info.rewardItemInfo.Decoding( reader );
				info.sell_ItemType	= reader.ReadInt32();
				for( int i = 0; i < 12; i++ )
				{
					info.sell_value[i] = reader.ReadInt64();
				}
				for( int i = 0; i < 12; i++ )
				{
					info.lp_limit[i] = reader.ReadInt32();
				}
				for( int i = 0; i < 5; i++ )
				{
					info.probOpenID[i] = reader.ReadInt32();
				}
				info.refresh		= reader.ReadInt32();
				data.Add( info.productID , info );
			}
			_topazMallMap.Add( j , data );
			reader = null;
		}
	}

	/// <summary>
	/// ガチャマール一覧の読込み
	/// </summary>
	private void LoadGachaMallList()
	{
		_gachaMallMap.Clear();

		// Four files, GachaMall_0 to GachaMall_3, are stored under keys 0 to 3, the mall_index
		// that GetGachaMallInfo takes.
		for(int j = 0; j < 4; j++)
		{
			var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"GachaMall_{0}",j) );
			var stream = new MemoryStream( tempFile.bytes );
			var reader = new BinaryReader( stream );
			
			Dictionary<int , GACHA_MALL_INFO> data;
			data = new Dictionary<int, GACHA_MALL_INFO>();
			data.Clear();
			// The gacha record is the longest layout here, and every read below must stay in this
			// exact order for the following record to start at the right byte.
			while( reader.PeekChar() != -1 )
			{
				var info = new GACHA_MALL_INFO();
				info.productID			= reader.ReadInt32();
				info.vipGrade			= reader.ReadInt32();
				info.priceItemType		= reader.ReadInt32();
				for( int i = 0; i < 12; i++ )
				{
					info.priceItemValue[i]	= reader.ReadInt64();
				}
				info.rewardItemType		= reader.ReadInt32();
				info.rewardItemValue	= reader.ReadInt64();
				for( int i = 0; i < 12; i++ )
				{
					info.rewardItemInfoID[i]	= reader.ReadInt32();
				}
				for( int i = 0; i < 12; i++ )
				{
					info.bonusMileage[i]		= reader.ReadInt64();
				}
				// Seven Int32 values follow, unlike the twelve-slot arrays around them.
				for( int i = 0; i < 7; i++ )
				{
					info.discount_wday[i]		= reader.ReadInt32();
				}
				for( int i = 0; i < 12; i++ )
				{
					info.discountPrice[i]		= reader.ReadInt64();
				}
				info.group					= reader.ReadInt32();
				info.scrollButtonIndex		= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.scroll_index1			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.scroll_index2			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.scroll_index3			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.displayOrder			= reader.ReadInt32();
				// Any positive value counts as true, so 1 gives true while 0 and -1 give false.
				info.isDefaultButton		= 0 < reader.ReadInt32();
				info.purchaseButtonPosition	= reader.ReadInt32();
				info.purchase_index			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.isVipUI				= 0 < reader.ReadInt32();
				for( int i = 0; i < 3; i++ )
				{
					info.bonus_index[i] = Utility.ByteToString(reader.ReadBytes(32), -1);
				}
				// Path fields are wider: two 128-byte fields and a 64-byte field, then two more
				// 32-byte strings.
				info.scrollButtonPath		= Utility.ByteToString(reader.ReadBytes(128), -1);
				info.backgroundPath			= Utility.ByteToString(reader.ReadBytes(128), -1);
				info.characterMovie			= Utility.ByteToString(reader.ReadBytes(64), -1);
				info.eventScroll			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.season					= Utility.ByteToString(reader.ReadBytes(32), -1);
				for( int i = 0; i < 5; i++ )
				{
					info.probOpenID[i] = reader.ReadInt32();
				}
				data.Add( info.productID , info );
			}
			_gachaMallMap.Add( j , data );
			reader = null;
		}
	}

	/// <summary>
	/// ガチャマール情報の取得
	/// </summary>
	public GACHA_MALL_INFO GetGachaMallInfo(int mall_index, int product_id)
	{
		// Both levels are checked, so an unknown mall or product gives null instead of a
		// KeyNotFoundException.
		if( _gachaMallMap.ContainsKey( mall_index ) && _gachaMallMap[mall_index].ContainsKey( product_id ) )
		{
			return _gachaMallMap[mall_index][product_id];
		}
		return null;
	}

	/// <summary>
	/// ウォレットマール一覧の読込み
	/// </summary>
	private void LoadWalletMallList()
	{
		_walletMallMap.Clear();

		// Only WalletMall_0 is read, stored under key 0.
		for(int j = 0; j < 1; j++)
		{
			var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"WalletMall_{0}",j) );
			var stream = new MemoryStream( tempFile.bytes );
			var reader = new BinaryReader( stream );
			
			Dictionary<int , WALLET_MALL_INFO> data;
			data = new Dictionary<int, WALLET_MALL_INFO>();
			data.Clear();
			// Layout: three Int32 fields, an Int64 reward value, three 32-byte strings, a 128-byte
			// resource string and twelve Int64 cash prices.
			while( reader.PeekChar() != -1 )
			{
				var info = new WALLET_MALL_INFO();
				info.productID			= reader.ReadInt32();
				info.vipGrade			= reader.ReadInt32();
				info.rewardItemType		= reader.ReadInt32();
				info.rewardItemValue	= reader.ReadInt64();
				info.mailSenderIndex	= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.mailMessageIndex	= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.nameIndex			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.displayResource	= Utility.ByteToString(reader.ReadBytes(128), -1);
				for( int i = 0; i < 12; i++ )
				{
					info.cashPrice[i] = reader.ReadInt64();
				}
				data.Add( info.productID , info );
			}
			_walletMallMap.Add( j , data );
			reader = null;
		}
	}

	/// <summary>
	/// オススメマール一覧の読込み
	/// </summary>
	private void LoadRecommendMallList()
	{
		_recommendMallMap.Clear();
		
		// Only RecommendMall_0 is read, stored under key 0, using the ALL_MALL_INFO layout.
		for(int j = 0; j < 1; j++)
		{
			var tempFile = ResourceManager.Load<TextAsset>( string.Format(_dir+"RecommendMall_{0}",j) );
			var stream = new MemoryStream( tempFile.bytes );
			var reader = new BinaryReader( stream );
			
			Dictionary<int , ALL_MALL_INFO> data;
			data = new Dictionary<int, ALL_MALL_INFO>();
			data.Clear();
			while( reader.PeekChar() != -1 )
			{
				var info = new ALL_MALL_INFO();
				info.productID			= reader.ReadInt32();
				info.nameIndex			= Utility.ByteToString(reader.ReadBytes(32), -1);
				info.vipGrade			= reader.ReadInt32();
				info.minLevel			= reader.ReadInt32();
				info.maxLevel			= reader.ReadInt32();
				info.rewardItemInfo		= new REWARD_ITEM_INFO();
				info.rewardItemInfo.Decoding(reader);
				info.sell_ItemType	= reader.ReadInt32();
				for( int i = 0; i < 12; i++ )
				{
					info.sell_value[i] = reader.ReadInt64();
				}
				for( int i = 0; i < 12; i++ )
				{
					info.lp_limit[i] = reader.ReadInt32();
				}
				for( int i = 0; i < 5; i++ )
				{
					info.probOpenID[i] = reader.ReadInt32();
				}
				info.refresh = reader.ReadInt32();
				data.Add( info.productID , info );
			}
			_recommendMallMap.Add( j , data );
			reader = null;
		}
	}

	public MILEAGE_MALL_INFO GetMileageMallInfo(int productID)
	{
		// Returns null for a product id missing from the newer mileage map.
		if (!_mileageMallMap.ContainsKey(productID))
		{
			return null;
		}

		return _mileageMallMap[productID];
	}

	/// <summary>
	/// 確率公開IDから ProbID の取得
	/// </summary>
	public int GetProbOpenID( int[] arrProbID )
	{
		// Picks a slot by the current language: English 0, Japanese 2, Chinese 3, Taiwan 4, and
		// slot 1 for any other language. In Japanese, {11,12,13,14,15} yields 13. The array needs
		// five elements, as the probOpenID arrays filled by the loaders have.
		if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_ENGLISH )
			return arrProbID[0];
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_JAPANESE )
			return arrProbID[2];
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_CHINESE )
			return arrProbID[3];
		else if( ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_TAIWAN )
			return arrProbID[4];
		return arrProbID[1];
	}

	/// <summary>
	/// キャラ作成シーンのキャラクター情報を取得
	/// </summary>
	public CREATE_SCENE_CHRACTER_INFO GetCreateSceneCharacter( int select )
	{
		// Any select outside 0 to Count-1 yields null, not an exception.
		if( select < 0 ) { return null; }
		if( select >= _createSceneCharacterList.Count ) { return null; }

		return _createSceneCharacterList[ select ];
	}

	public CHANNEL_GRADE_INFO GetChannelGradeInfo(int index)
	{
		// Returns null when the index has no channel grade entry.
		if (!_channelGradeInfoMap.ContainsKey(index))
		{
			return null;
		}

		return _channelGradeInfoMap[index];
	}

	/// <summary>
	/// キャラアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_CHARACTER itemInfo)
	{
		// The out value is set to null first, so a false return always comes with null. The
		// overload is chosen by the declared type of the caller's out variable, and each overload
		// reads its own map.
		itemInfo = null;

		if( !_itemCharacterMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemCharacterMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// ダイスアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_DICE itemInfo)
	{
		itemInfo = null;

		if( !_itemDiceMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemDiceMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// スキルカードアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_SKILLCARD itemInfo)
	{
		itemInfo = null;

		if( !_itemSkillCardMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemSkillCardMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// キャラチケットアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_CHARACTER_TICKET itemInfo)
	{
		itemInfo = null;

		if( !_itemCharacterTicketMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemCharacterTicketMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// スキルカードチケットアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_SKILLCARD_TICKET itemInfo)
	{
		itemInfo = null;

		if( !_itemSkillcardTicketMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemSkillcardTicketMap[itemInfoID];
		return true;
	}
	
	/// <summary>
	/// グッズチケットアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_GOODS_TICKET itemInfo)
	{
		itemInfo = null;
		
		if( !_itemGoodsTicketMap.ContainsKey( itemInfoID ) ){ return false; }
		
		itemInfo = _itemGoodsTicketMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// インスタンスアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_INSTANCE itemInfo)
	{
		itemInfo = null;

		if( !_itemInstanceMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemInstanceMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// ダイス消化券アイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID, out ITEM_DICE_DUST_TICKET itemInfo)
	{
		itemInfo = null;
		
		if (!_itemDiceDustTicketMap.ContainsKey(itemInfoID)) { return false; }
		
		itemInfo = _itemDiceDustTicketMap[itemInfoID];
		return true;
	}
	
	/// <summary>
	/// ダイス消化アイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_DICE_DUST itemInfo)
	{
		itemInfo = null;

		if( !_itemDiceDustMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemDiceDustMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// グッズアイテム情報の取得
	/// </summary>
	public bool GetItemInfo(int itemInfoID,out ITEM_GOODS itemInfo)
	{
		itemInfo = null;

		if( !_itemGoodsMap.ContainsKey( itemInfoID ) ){ return false; }

		itemInfo = _itemGoodsMap[itemInfoID];
		return true;
	}

	/// <summary>
	/// ショップ情報取得
	/// </summary>
	public SHOP_INFO GetShopInfo(int productID)
	{
		// Returns null for an unknown product id.
		if (!_shopInfoMap.ContainsKey(productID)) { return null; }

		return _shopInfoMap[productID];
	}

	/// <summary>
	/// ショップパッケージ情報を取得
	/// </summary>
	public SHOP_PACKAGE_INFO GetShopPackageInfo(int productID)
	{
		// Returns null when the product has no package entry.
		if(!_shopPackageInfoMap.ContainsKey(productID)) { return null; }

		return _shopPackageInfoMap[productID];
	}

	/// <summary>
	/// ショップ情報の取得
	/// </summary>
	public SHOP_INFO GetShopInfo( Define.ITEM_TYPE itemType , int rewardItemInfoID)
	{
		// The shop entries are filtered by item type first, then scanned for the reward id.
		List<SHOP_INFO> list = GetShopList(itemType);
		// Both an item type with no entries and an unmatched reward id log the same error and
		// return null.
		if (list.Count == 0)
		{
			MLog.LogError("GetShopInfo failed. itemType: " + itemType + ", rewardItemInfo: " + rewardItemInfoID );
			return null;
		}

		// The first match in the order GetShopList produced is returned.
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].rewardItemInfo.reward_iteminfoID == rewardItemInfoID)
			{
				return list[i];
			}
		}

		MLog.LogError("GetShopInfo failed. itemType: " + itemType + ", rewardItemInfo: " + rewardItemInfoID );

		return null;
	}

	public List<SHOP_INFO> GetShopList(Define.ITEM_TYPE itemType)
	{
		// A new list is built on every call; it is never null and is empty when nothing matches.
		// Its order follows the enumeration of _shopInfoMap.
		List<SHOP_INFO> data = new List<SHOP_INFO>();
		data.Clear();
		foreach( KeyValuePair<int,SHOP_INFO> data_ in _shopInfoMap )
		{
			// The stored reward_ItemType is cast to Define.ITEM_TYPE before comparing.
			if( (Define.ITEM_TYPE)data_.Value.rewardItemInfo.reward_ItemType == itemType )
			{
				data.Add(data_.Value);
			}
		}
		return data;
	}

}
