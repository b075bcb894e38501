/*
 * Tracks completion missions, collections and make-item groups. Init reads master entries from
 * DataManager, skips those already past their end time, and sorts them into per-tab lists, a
 * collection list, an edition list, and limited and no-limit make-item group lists. Server records
 * then arrive one at a time through SetCompleteItemFromServer and SetMakeItemFromServer. These
 * overwrite success counts, remove entries that reached their limit, and record the last sequence
 * id and a receive count. A confirmed-key list, kept in PlayerPrefs as a semicolon-joined string,
 * records which completed entries the user has already seen, so the reward checks report only
 * unseen completions.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using GodLib;


public class CompleteItemManager
{
	/// <summary>
	/// Entries grouped by tab. A tab key appears only once AddCompleteInfoData has stored an entry
	/// under it, so lookups check ContainsKey first and treat a missing tab as empty.
	/// </summary>
	public Dictionary<UIDefine.CompleteTab, List<CompleteInfo>> _completeItemInfoMap = new Dictionary<UIDefine.CompleteTab, List<CompleteInfo>>();

	/// <summary>
	/// Collection entries stay in this list after reaching their limit; they are flagged IsClear
	/// instead of being removed.
	/// </summary>
	public List<CollectInfo> _collectItemInfoList = new List<CollectInfo>();

	/// <summary>
	/// Keys of entries the user has already seen, held without duplicates and mirrored into
	/// PlayerPrefs under CONFIRM_COMPLETE_KEY_LIST.
	/// </summary>
	public List<string> _complete_item_confirm_list = new List<string>();

	/// <summary>
	/// Kept apart from the tab map, so GetCompleteInfo, IsExistReward and the confirm updates never
	/// see these entries; only the server path and RemoveEditionSkillCardItemData change them after
	/// loading.
	/// </summary>
	public List<CompleteInfo> _editionSkillCardInfoList = new List<CompleteInfo>();

	/// <summary>
	/// Sequence id of the latest server completion record, or -1 until one arrives; Init resets it.
	/// </summary>
	private  long _last_sequence_id = -1;

	/// <summary>
	/// Number of server completion records handled since the last Init, exposed through
	/// GetRecvCount so callers can judge when receiving has finished.
	/// </summary>
	private int _recv_complete_finish_count = 0;

	private bool _is_dirty = false;

	/// <summary>
	/// Set by Init after loading master data and reset by Clear. A second Init without Clear keeps
	/// the lists and their server-updated counts, and only reloads confirmations, resets counters
	/// and refreshes.
	/// </summary>
	private bool _is_intialize = false;

	private const string CONFIRM_COMPLETE_KEY_LIST = "CONFIRM_COMPLETE_KEY_LIST";

	//-----------------------------
	public List<MakeItemGroup> _makeItemLimitList = new List<MakeItemGroup>();
	/// <summary>
	/// Filled by LoadLocalMakeItemDataList; a group whose success count reaches its limitCount is
	/// removed by UpdateSuccessMakeItemGroup.
	/// </summary>
	public List<MakeItemGroup> _makeItemNoLimitList = new List<MakeItemGroup>();

	/// <summary>
	/// Make-item counterparts of the sequence id and receive count above, with the same -1 and 0
	/// starting values.
	/// </summary>
	private long _lastUserMakeItemListSeqId = -1;
	private int _recvUserMakeItemListFinishCount = 0;

	//-----------------------------

	public void Init()
	{
		// The confirm list is reread from PlayerPrefs on every Init, including when the entry
		// lists are kept.
		LoadLocalConfirmData();

		_last_sequence_id                    = -1;
		_recv_complete_finish_count          = 0;
		_lastUserMakeItemListSeqId = -1;
		_recvUserMakeItemListFinishCount = 0;

		DirtyClear();

		if (_is_intialize == false)
		{
			// Empties the tab map, collection list and make-item lists before reloading, so
			// entries are not appended twice; the edition list is emptied by its own loader.
			Clear();

			// Each loader appends through AddCompleteInfoData or directly, so entries within a tab
			// keep the order of the DataManager list they came from.
			LoadLocalNoLimitData();
			LoadLocalLimitData();
			LoadLocalLimitVipData();
			LoadLocalLimitCharacterData();
			LoadLocalLimitSkillCardData();
			LoadLocalLimitSeasonData();
			LoadLocalLimitCollectData();

			LoadLocalMakeItemData();

			LoadEditionSkillCardData();

			_is_intialize = true;
		}

		// Runs on every Init, so item counts are recomputed even when no reload happened.
		RefreshAll();
	}

	public void Clear()
	{
		_is_intialize = false;

		_completeItemInfoMap.Clear();
		_collectItemInfoList.Clear();

		_makeItemLimitList.Clear();
		_makeItemNoLimitList.Clear();
	}

	//コンプリートリスト追加
	private void AddCompleteInfoData( UIDefine.CompleteTab completeTab, CompleteInfo completeInfo )
	{
		// The first entry for a tab creates that tab's list; later entries for the same tab are
		// appended to it.
		if(_completeItemInfoMap.ContainsKey( completeTab ) ){
			_completeItemInfoMap[ completeTab ].Add( completeInfo );
		}
		else{
			List<CompleteInfo> completeInfoList = new List<CompleteInfo>();
			completeInfoList.Add( completeInfo );
			_completeItemInfoMap.Add(completeTab, completeInfoList );
		}
	}

	//ローカルファイル内部のリミテッドデータの読み込み
	private void LoadLocalLimitData()
	{
		for(int count = DataManager.instance._completeItemLimitInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemLimitInfo = DataManager.instance._completeItemLimitInfoList[i];
			// Remaining time until startEnd. An entry whose end is at or before now is not loaded,
			// and a startEnd of 0 also yields a non-positive value while the current time is
			// positive, so such limited entries are skipped as well.
			long currentTime = completeItemLimitInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemLimitInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.LIMIT, completeInfo );
		}
	}

	//ローカルファイル内部のノーリミットデータの読み込み
	private void LoadLocalNoLimitData()
	{
		// No-limit entries are loaded without any time check.
		for(int count = DataManager.instance._completeItemNoLimitInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemNoLimitInfo = DataManager.instance._completeItemNoLimitInfoList[i];

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemNoLimitInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.NO_LIMIT, completeInfo );
		}
	}

	//ローカルファイル内部のリミテッドVIPデータの読み込み
	private void LoadLocalLimitVipData()
	{
		for(int count = DataManager.instance._completeItemLimitVipInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemLimitVipInfo = DataManager.instance._completeItemLimitVipInfoList[i];
			long currentTime = completeItemLimitVipInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemLimitVipInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.LIMIT_VIP, completeInfo );
		}
	}

	//ローカルファイル内部のリミテッドキャラクターデータの読み込み
	private void LoadLocalLimitCharacterData()
	{
		for(int count = DataManager.instance._completeItemLimitCharacterInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemLimitCharacterInfo = DataManager.instance._completeItemLimitCharacterInfoList[i];
			long currentTime = completeItemLimitCharacterInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemLimitCharacterInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.LIMIT_CHARACTER, completeInfo );
		}
	}

	//ローカルファイル内部のリミテッドスキルカードデータの読み込み
	private void LoadLocalLimitSkillCardData()
	{
		for(int count = DataManager.instance._completeItemLimitSkillCardInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemLimitSkillCardInfo = DataManager.instance._completeItemLimitSkillCardInfoList[i];
			long currentTime = completeItemLimitSkillCardInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemLimitSkillCardInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.LIMIT_SKILL_CARD, completeInfo );
		}
	}

	//ローカルファイル内部のリミテッドシーズンデータの読み込み
	private void LoadLocalLimitSeasonData()
	{
		for(int count = DataManager.instance._completeItemLimitSeasonInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO completeItemLimitSeasonInfo = DataManager.instance._completeItemLimitSeasonInfoList[i];
			long currentTime = completeItemLimitSeasonInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = completeItemLimitSeasonInfo;

			AddCompleteInfoData( UIDefine.CompleteTab.LIMIT_SEASON, completeInfo );
		}
	}

	//ローカルファイル内部のエディションデータの読み込み
	private void LoadEditionSkillCardData()
	{
		// Cleared here because Clear does not touch this list, so repeated loads do not duplicate
		// editions.
		_editionSkillCardInfoList.Clear();

		for(int count = DataManager.instance._completeSkillCardEdition.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO edition = DataManager.instance._completeSkillCardEdition[i];
			long currentTime = edition.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			CompleteInfo completeInfo = new CompleteInfo();
			completeInfo._is_completed = false;
			completeInfo._complete_item_info = edition;

			_editionSkillCardInfoList.Add( completeInfo );
		}
	}

	//ローカルファイル内部のコレクションリミテッドデータの読み込み
	private void LoadLocalLimitCollectData()
	{
		for(int count = DataManager.instance._collectItemInfoList.Count, i = 0; i < count; i++)
		{
			COMPLETE_ITEM_INFO collectItemInfo = DataManager.instance._collectItemInfoList[i];
			long currentTime = collectItemInfo.startEnd - TimeManager.GetCurrntUTCTime();

			if(currentTime <= 0)
			{
				continue;
			}

			// Collections use CollectInfo rather than CompleteInfo, which gives them the IsClear
			// flag used by the collection checks.
			CollectInfo collectInfo = new CollectInfo();
			collectInfo._is_completed = false;
			collectInfo._complete_item_info = collectItemInfo;

			_collectItemInfoList.Add( collectInfo );
		}
	}

	//PlayerPrefsから確認済み項目をロード
	private void LoadLocalConfirmData()
	{
		_complete_item_confirm_list.Clear();

		// For example, a stored value "a;b;;a;" splits into "a", "b", "", "a", "". The empty
		// pieces are skipped and the second "a" is dropped, leaving the list [a, b].
		if (PlayerPrefs.HasKey(CONFIRM_COMPLETE_KEY_LIST))
		{
			string Resources = PlayerPrefs.GetString(CONFIRM_COMPLETE_KEY_LIST);
			string[] keyLists = Resources.Split(';');

			for (int i = 0; i < keyLists.Length; i++)
			{
				if (keyLists[i].Length <= 0)
				{
					continue;
				}
				if (!_complete_item_confirm_list.Contains(keyLists[i]))
				{
					_complete_item_confirm_list.Add(keyLists[i]);
				}
			}
		}
	}

	/// <summary>
	/// 達成成功時にそのデータを更新する
	/// </summary>
	public void SuccessCompleteData( string complete_key )
	{
		// Every tab whose list holds the key gets its count raised, not only the first match;
		// isExist records whether any tab matched.
		bool isExist = false;

		foreach(var completeItemInfoList in _completeItemInfoMap)
		{
			if(completeItemInfoList.Value.Exists(x => x._complete_item_info.index == complete_key))
			{
				UpdateSuccessCompleteData(completeItemInfoList.Value, complete_key);
				isExist = true;
			}
		}

		// The collection list is only tried when no tab matched, and the edition list is not
		// checked on this path.
		if( isExist == false && _collectItemInfoList.Exists(x => x._complete_item_info.index == complete_key))
		{
			UpdateSuccessCollectData( ref _collectItemInfoList, complete_key);
		}
		else if( isExist == false )
		{
			MLog.Log("[CompleteItemManager] SuccessCompleteData none complete key");
		}

		// Only tab entry counts are refreshed here; collection and make-item counts are left as
		// they were.
		RefreshCompleteItemCount();
	}

	//コンプリートデータの達成回数を増やす
	private void UpdateSuccessCompleteData(List<CompleteInfo> completeItemInfoList, string completeKey)
	{
		// Find runs only after the caller confirmed with Exists that the key is present in this
		// list.
		CompleteInfo completeInfo = completeItemInfoList.Find(x => x._complete_item_info.index == completeKey );

		// For example, with limitCount 3 a count going from 2 to 3 removes the entry. A limitCount
		// of 0 or less means no cap, so the entry stays.
		completeInfo._success_count++;

		//達成回数上限時は削除
		if (completeInfo._complete_item_info.limitCount > 0 
			&& completeInfo._success_count >= completeInfo._complete_item_info.limitCount )
		{
			completeItemInfoList.Remove( completeInfo );
		}
	}

	/// <summary>
	/// コレクションデータの達成回数を増やす
	/// </summary>
	private void UpdateSuccessCollectData(ref List<CollectInfo> collectItemInfoList, string collectKey)
	{
		CollectInfo completeInfo = collectItemInfoList.Find(x => x._complete_item_info.index == collectKey );

		completeInfo._success_count++;

		//達成回数上限時はクリア
		if ( completeInfo._complete_item_info.limitCount > 0
			&& completeInfo._success_count >= completeInfo._complete_item_info.limitCount )
		{
			// The collection stays in its list; IsExistCollection skips it from now on because
			// IsClear is set.
			completeInfo.IsClear = true;
		}
	}


	//サーバからの成功情報取得部分
	//===================================================================================
	//個別コンプリートアイテムの数を設定する (ユーザーデータから)
	public void SetCompleteItemFromServer(USER_MISSION_COMPLETE_ITEM_INFO user_mission_complete_item_info)
	{
		// The counter and sequence id are updated before the key lookup, so a record whose key
		// matches nothing still counts as received.
		_recv_complete_finish_count++;

		_last_sequence_id = user_mission_complete_item_info.seq;

		// The server key arrives as bytes and is turned into a string to match each entry's index
		// field.
		string completeKey = Utility.ByteToString(user_mission_complete_item_info.mission_index, -1);

		bool isExist = false;

		foreach(var completeItemInfoList in _completeItemInfoMap)
		{
			if(completeItemInfoList.Value.Exists(x => x._complete_item_info.index == completeKey))
			{
				UpdateCompleteMainItemData(completeItemInfoList.Value, completeKey, user_mission_complete_item_info.success_value);
				isExist = true;
			}
		}

		// Lookup priority is tab entries, then collections, then editions; a key found in a tab
		// never reaches the other two lists.
		if(isExist == false && _collectItemInfoList.Exists(x => x._complete_item_info.index == completeKey))
		{
			UpdateCollectItemData(ref _collectItemInfoList, completeKey, user_mission_complete_item_info.success_value);
		}
		else if(isExist == false && _editionSkillCardInfoList.Exists(x => x._complete_item_info.index == completeKey))
		{
			UpdateEdtionSkillCardItemData( ref _editionSkillCardInfoList, completeKey, user_mission_complete_item_info.success_value);
		}
	}

	//ユーザーの達成情報受信時のシーケンス番号取得
	public long GetLastSequenceId()
	{
		return _last_sequence_id;
	}

	//コンプリートアイテム受信数(受信の終了判定に使用)
	public long GetRecvCount()
	{
		return _recv_complete_finish_count;
	}

	//コンプリートアイテムの数を設定する (ユーザーデータから)
	public void UpdateCompleteMainItemData( List<CompleteInfo> completeInfoList, string complete_key, int success_value)
	{
		// The server value replaces the count outright instead of adding to it. Entries with
		// limitCount 0 keep their count unchanged.
		bool isRemove = false;
		CompleteInfo completeInfo = completeInfoList.Find(x => x._complete_item_info.index == complete_key );

		//リミテッドの達成回数更新
		if( completeInfo._complete_item_info.limitCount > 0 )
		{
			completeInfo._success_count = success_value;
			// For example, limitCount 5 with success_value 5 or more marks the entry for removal.
			if( completeInfo._complete_item_info.limitCount <= completeInfo._success_count )
			{
				isRemove = true;
			}
		}

		//キャンペーンは日数経過でリストから削除する
		if( completeInfo._complete_item_info.startEnd > 0 )
		{
			// For a campaign whose end has passed, removal also needs limitCount <=
			// _success_count. With limitCount 0, that holds for any non-negative count, so an
			// expired uncapped campaign entry is removed once any server record touches it.
			long currentTime = completeInfo._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

			if (currentTime <= 0
				&& completeInfo._complete_item_info.limitCount <= completeInfo._success_count )
			{
				isRemove = true;
			}
		}

		if( isRemove )
		{
			//コンプリートアイテムリストから削除(達成回数MAX・＆・リミテッド終了)
			completeInfoList.Remove( completeInfo );
		}
	}

	//コレクションアイテムをクリア済みにする (ユーザーデータから)
	public void UpdateCollectItemData(ref List<CollectInfo> collectInfoList, string collect_key, int success_value)
	{
		// success_value is not used; any server record for a collection key marks it cleared.
		if( collectInfoList.Exists(x => x._complete_item_info.index == collect_key))
		{
			CollectInfo collectInfo = collectInfoList.Find(x => x._complete_item_info.index == collect_key );

			collectInfo.IsClear = true;
		}
	}

	//エディションデータの消費判定
	public void UpdateEdtionSkillCardItemData( ref List<CompleteInfo> infoList, string complete_key, int success_value)
	{
		// Editions follow the same replace-and-remove rules as tab entries, applied to the edition
		// list.
		UpdateCompleteMainItemData( infoList, complete_key, success_value);
	}

	//エディションリストからキーが一致するものを削除
	public void RemoveEditionSkillCardItemData(string key)
	{
		// When no edition has this key the list is left unchanged.
		CompleteInfo edition = _editionSkillCardInfoList.Find( x=> x._complete_item_info.index == key );

		if( edition != null)
		{
			_editionSkillCardInfoList.Remove( edition );
		}
	}
	//===================================================================================

	//ダーティー判定
	public void Dirty()
	{
		// Only set through this method and cleared by DirtyClear or Init; no data change in this
		// class sets it.
		_is_dirty = true;
	}

	//ダーティー判定参照
	public bool IsDirty()
	{
		return _is_dirty;
	}

	//ダーティー判定クリア
	public void DirtyClear()
	{
		_is_dirty = false;
	}

	//受け取り可能な項目を検査
	private bool CheckItemLimitExistReward( List<CompleteInfo> completeLimitInfoList )
	{
		// Returns true on the first entry that is visible, complete and not yet confirmed.
		// Not-yet-started entries (now at or before startTime) and ended campaigns are skipped.
		for( int count = completeLimitInfoList.Count, i = 0; i < count; i++ )
		{
			CompleteInfo completeInfo = completeLimitInfoList[i];

			//表示時間に達していない場合
			if( completeInfo._complete_item_info.startTime > 0 )
			{
				// showCurrentTime is now minus startTime, so a value of 0 or below means the start
				// time has not yet passed.
				long showCurrentTime = TimeManager.GetCurrntUTCTime() - completeInfo._complete_item_info.startTime;

				if(showCurrentTime <= 0)
				{
					continue;
				}
			}

			//イベントのみ該当の処理を行う
			if(completeInfo._complete_item_info.startEnd > 0)
			{
				long currentTime = completeInfo._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();
				if(currentTime <= 0)
				{
					//イベントが終了してるため更新しない
					continue;
				}
			}

			if( completeInfo.IsComplete() && !IsConfirm( completeInfo._complete_item_info.index ) )
			{
				return true;
			}
		}

		return false;
	}

	//受け取り可能な項目があるかを検査
	public bool IsExistReward()
	{
		// Stops at the first tab that has an unseen completed entry.
		foreach( var completeLimitInfoList in _completeItemInfoMap )
		{
			bool isExist = CheckItemLimitExistReward( completeLimitInfoList.Value );

			//何か一つでも受け取り可能な項目があればOK
			if( isExist)
			{
				return isExist;
			}
		}

		return false;
	}

	//受け取り可能な項目があるかを検査
	public bool IsExistReward(UIDefine.CompleteTab tabType)
	{
		// The CONTINUE tab maps to make-item groups rather than the tab map, and the confirm list
		// is not consulted: any detail marked _isComplete makes this true.
		if(tabType == UIDefine.CompleteTab.CONTINUE)
		{
            // These loops read the make-item lists through
            // GameGlobal.Instance()._completeItemManager.
            for (int makeItemIndex = 0; makeItemIndex < GameGlobal.Instance()._completeItemManager._makeItemLimitList.Count; makeItemIndex++)
            {
                MakeItemGroup makeItemGroup = GameGlobal.Instance()._completeItemManager._makeItemLimitList[makeItemIndex];
                for (int subMakeItemIndex = 0; subMakeItemIndex < makeItemGroup._makeItemDetailList.Count; subMakeItemIndex++)
                {
                    MakeItemData makeItemData = makeItemGroup._makeItemDetailList[subMakeItemIndex];
					if(makeItemData._isComplete)
					{
						return true;
					}
                }
            }

            for (int makeItemIndex = 0; makeItemIndex < GameGlobal.Instance()._completeItemManager._makeItemNoLimitList.Count; makeItemIndex++)
            {
                MakeItemGroup makeItemGroup = GameGlobal.Instance()._completeItemManager._makeItemNoLimitList[makeItemIndex];
                for (int subMakeItemIndex = 0; subMakeItemIndex < makeItemGroup._makeItemDetailList.Count; subMakeItemIndex++)
                {
                    MakeItemData makeItemData = makeItemGroup._makeItemDetailList[subMakeItemIndex];
					if(makeItemData._isComplete)
					{
						return true;
					}
                }
            }

            return false;
        }

		//リストの中にタブタイプがない場合
		if(_completeItemInfoMap.ContainsKey( tabType ) == false)
		{
			return false;
		}

		return CheckItemLimitExistReward( _completeItemInfoMap[tabType] );
	}

	//アイテムの所持数を設定する
	private void UpdateCompleteItemCount(List<CompleteInfo> completeItemInfoList)
	{	
		for(int count = completeItemInfoList.Count, i = 0; i < count; i++)
		{
			CompleteInfo keyData = completeItemInfoList[i];

			if( keyData != null )
			{
				// Tab entries pass false to UpdatePartsData while collection entries pass true.
				keyData.UpdatePartsData( false );
			}
			else
			{
				MLog.LogWarning( "[CompleteItemManager]UpdateCompleteItemCount: key: data null" );
			}
		}
	}

	//アイテムの所持数を設定する
	private void UpdateCollectItemCount( List<CollectInfo> collectItemInfoList )
	{	
		for( int count = collectItemInfoList.Count, i = 0; i < count; i++ )
		{
			// The null check only catches null entries in the list.
			CollectInfo keyData = collectItemInfoList[i];

			if( keyData != null )
			{
				keyData.UpdatePartsData( true );
			}
			else
			{
				MLog.LogWarning( "[CompleteItemManager]UpdateCollectItemCount: key: data null" );
			}
		}
	}

	//全データの更新
	public void RefreshAll()
	{
		// Refreshes tab entries, then collections, then make-item groups; each part touches only
		// its own lists.
		RefreshCompleteItemCount();
		RefreshCollectItemCount();
		RefreshMakeItemCount();
	}

	//Complete配下のカウントを更新
	public void RefreshCompleteItemCount()
	{
		MLog.Log("RefreshCompleteItemCount");
		foreach(var completeLimitInfo in _completeItemInfoMap)
		{
			UpdateCompleteItemCount( completeLimitInfo.Value );
		}
	}

	//Collect配下のカウントを更新
	public void RefreshCollectItemCount()
	{
		UpdateCollectItemCount( _collectItemInfoList );
	}



	//確認済みリストに追加
	public void AddConfirmList( string complete_key )
	{
		// Duplicates are ignored, so the stored string never holds a repeated key added through
		// this method.
		if(_complete_item_confirm_list.Contains( complete_key ) == false)
		{
			_complete_item_confirm_list.Add( complete_key );

			if (PlayerPrefs.HasKey(CONFIRM_COMPLETE_KEY_LIST))
			{
				string keys = PlayerPrefs.GetString(CONFIRM_COMPLETE_KEY_LIST);
				// Appends to the stored string instead of rebuilding it, e.g. "a;" becomes "a;b;"
				// when "b" is added.
				keys = keys + complete_key + ";";

				PlayerPrefs.SetString(CONFIRM_COMPLETE_KEY_LIST, keys);
			}
			else
			{
				PlayerPrefs.SetString( CONFIRM_COMPLETE_KEY_LIST, complete_key + ";" );
			}
		}
	}

	//確認済みリストから削除
	public void RemoveConfirmList( string complete_key )
	{
		if(_complete_item_confirm_list.Contains( complete_key ))
		{
			// The stored string is rebuilt from the in-memory list rather than edited. When the
			// list becomes empty the key stays deleted, so the next AddConfirmList starts a fresh
			// string.
			_complete_item_confirm_list.Remove( complete_key );

			//PlayerPrefs文字列ファイルから削除
			PlayerPrefs.DeleteKey(CONFIRM_COMPLETE_KEY_LIST);

			string saveKeyList = string.Empty;
			for (int i = 0; i < _complete_item_confirm_list.Count; i++)
			{
				saveKeyList += _complete_item_confirm_list[i] + ";";
			}

			if (saveKeyList.Length > 0)
			{
				PlayerPrefs.SetString(CONFIRM_COMPLETE_KEY_LIST, saveKeyList);
			}
		}
	}

	//確認済みリストを空にする
	public void ClearConfirmList()
	{
		// Clears both memory and storage; the entry lists and their counts are not touched.
		_complete_item_confirm_list.Clear();

		//PlayerPrefs文字列ファイルから削除
		PlayerPrefs.DeleteKey(CONFIRM_COMPLETE_KEY_LIST);
	}

	//確認済みリストに含まれているか検査
	public bool IsConfirm( string complete_key )
	{
		return _complete_item_confirm_list.Contains( complete_key );
	}

	//key文字列に一致するCompleteInfoを取得する
	public CompleteInfo GetCompleteInfo(string complete_key)
	{
		// Returns the entry from the first tab that contains the key, in the map's enumeration
		// order.
		foreach(var completeLimitInfo in _completeItemInfoMap)
		{
			if(completeLimitInfo.Value.Exists(x => x._complete_item_info.index == complete_key))
			{
				return completeLimitInfo.Value.Find(x => x._complete_item_info.index == complete_key);
			}
		}

		return null;
	}

	//key文字列に一致するCollectInfoを取得する
	public CollectInfo GetCollectInfo( string collect_key )
	{
		if(_collectItemInfoList.Exists(x => x._complete_item_info.index == collect_key))
		{
			return _collectItemInfoList.Find(x => x._complete_item_info.index == collect_key);
		}

		return null;
	}

	//コンプリートの消費判定
	public bool IsConsumeCompleteInfo( string key )
	{
		CompleteInfo completeInfo = GetCompleteInfo( key );

		if( completeInfo != null )
		{
			// An isConsumed value above 0 counts as consumable; an unknown key returns false.
			return ( completeInfo._complete_item_info.isConsumed > 0 ) ? true : false;
		}

		return false;
	}

	//コレクションの消費判定
	public bool IsConsumeCollectInfo( string key )
	{
		CollectInfo collectInfo = GetCollectInfo( key );

		if( collectInfo != null )
		{
			return ( collectInfo._complete_item_info.isConsumed > 0 ) ? true : false;
		}

		return false;
	}

	//リミテッドアイテムが達成されているか検査
	public bool IsExistCollection()
	{
		// Checks for a collection inside its time window (startTime <= now < startEnd) that is
		// complete, unconfirmed and not yet cleared. Unlike the tab checks, a zero startTime or
		// startEnd is not treated as unset here.
		for(int count = _collectItemInfoList.Count, i = 0; i < count; i++)
		{
			CollectInfo collectInfo = _collectItemInfoList[i];

			long startTime = collectInfo._complete_item_info.startTime;
			long startEnd = collectInfo._complete_item_info.startEnd;

			//期間内か検査
			if( startTime <= TimeManager.GetCurrntUTCTime() )
			{
				if( TimeManager.GetCurrntUTCTime() < startEnd )
				{
					//達成済み・未確認・未クリアのもの
					if( collectInfo.IsComplete() && !IsConfirm( collectInfo._complete_item_info.index ) && !collectInfo.IsClear)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	//指定タブのアイテムが存在しているか検査
	public bool IsExistComplete(UIDefine.CompleteTab completeTab)
	{
		if( _completeItemInfoMap.ContainsKey( completeTab ) )
		{
			if( _completeItemInfoMap[ completeTab ].Count > 0 )
			{
				return true;
			}
		}

		return false;
	}

	//指定したUIDefine.CompleteTabに含まれるアイテムの数を足していく
	public int GetCompleteCount( params UIDefine.CompleteTab[] completeTabList )
	{
		// Tabs with no key add nothing, and a tab passed twice is counted twice.
		int allCount = 0;
		for(int i = 0; i < completeTabList.Length; i++)
		{
			if( _completeItemInfoMap.ContainsKey( completeTabList[i] ) ) 
			{
				allCount += _completeItemInfoMap[completeTabList[i]].Count;
			}
		}
		return allCount;
	}


	//アイテム受け取り可能かチェック
	public bool CanGetReward( string completeKey, UIDefine.CompleteTab completeTab )
	{
		List<CompleteInfo> completeLimitInfoList = null;

		if(_completeItemInfoMap.ContainsKey(completeTab))
		{
			completeLimitInfoList = _completeItemInfoMap[completeTab];
		}

		// A tab with no loaded entries cannot give a reward.
		if( completeLimitInfoList == null )
		{
			return false;
		}

		//コンプリートアイテムリストからキーが一致するCompleteInfoを取得
		if(completeLimitInfoList.Exists(x => x._complete_item_info.index == completeKey))
		{
			//キーのCompleteInfo
			CompleteInfo completeInfo = completeLimitInfoList.Find(x => x._complete_item_info.index == completeKey);

			//イベントのみ終了時間を参照して表示
			if(completeInfo._complete_item_info.startEnd > 0)
			{
				long currentTime = completeInfo._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();
				if(currentTime <= 0)
				{
					return false;
				}
			}

			//表示時間に達していない場合
			if( completeInfo._complete_item_info.startTime > 0 )
			{
				long showCurrentTime = TimeManager.GetCurrntUTCTime() - completeInfo._complete_item_info.startTime;

				if(showCurrentTime <= 0)
				{
					return false;
				}
			}

			return completeInfo.IsComplete();
		}

		return false;
	}
	//受け取り可能な項目を検査し、確認済みリストに追加
	public void UpdateConfirm( UIDefine.CompleteTab completeTab )
	{
		// ALL, or the matching tab, gets full confirmation updates. Every other tab only loses
		// confirmations for entries that are no longer complete.
		foreach( var completeLimitInfoList in _completeItemInfoMap )
		{
			if(completeTab == UIDefine.CompleteTab.ALL )
			{
				UpdateConfirmList( completeLimitInfoList.Value );
			}
			else if(completeTab == completeLimitInfoList.Key)
			{
				UpdateConfirmList( completeLimitInfoList.Value );
			}
			else
			{
				UpdateOtherTabConfirmList( completeLimitInfoList.Value );
			}
		}
	}

	//受け取り可能なものを確認済みリストに追加
	public void UpdateConfirmList( List<CompleteInfo> completeItemInfoList )
	{
		// For visible entries, completed ones are confirmed and incomplete ones are unconfirmed.
		// Ended and not-yet-started entries are skipped, so their confirm state stays as it was.
		for( int count = completeItemInfoList.Count, i = 0; i < count; i++ )
		{
			CompleteInfo completeInfo = completeItemInfoList[i];

			//イベントのみ該当の処理を行う
			if(completeInfo._complete_item_info.startEnd > 0)
			{
				long currentTime = completeInfo._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

				if(currentTime <= 0)
				{
					//イベントが終了してるため更新しない
					continue;
				}
			}

			//表示時間に達していない場合
			if( completeInfo._complete_item_info.startTime > 0 )
			{
				long showCurrentTime = TimeManager.GetCurrntUTCTime() - completeInfo._complete_item_info.startTime;

				if(showCurrentTime <= 0)
				{
					continue;
				}
			}

			if( completeInfo.IsComplete() == true )
			{
				AddConfirmList( completeInfo._complete_item_info.index );
			}
			else
			{
				RemoveConfirmList( completeInfo._complete_item_info.index );
			}
		}
	}

	//達成していないものを確認済みリストから削除
	public void UpdateOtherTabConfirmList( List<CompleteInfo> completeItemInfoList )
	{
		for( int count = completeItemInfoList.Count, i = 0; i < count; i++ )
		{
			CompleteInfo completeInfo = completeItemInfoList[i];

			// No time checks here: any incomplete entry loses its confirmation, even one outside
			// its visible window.
			if(!completeInfo.IsComplete())
			{
				RemoveConfirmList( completeInfo._complete_item_info.index );
			}
		}
	}

	/// <summary>
	/// 作成アイテム====================================================
	/// </summary>
	///ローカルファイル内部の作成アイテムの読み込み
	public void LoadLocalMakeItemData()
	{
		// Limited and no-limit groups are loaded with the same filtering rules, each into its own
		// list.
		LoadLocalMakeItemDataList( DataManager.instance._makeItemInfoLimitList, _makeItemLimitList );
		LoadLocalMakeItemDataList( DataManager.instance._makeItemInfoNoLimitList, _makeItemNoLimitList );

	}
	private void LoadLocalMakeItemDataList(List<MAKE_ITEM_INFO> dataMakeItemInfoList, List<MakeItemGroup> makeItemGroup)
	{
		for(int count = dataMakeItemInfoList.Count, i = 0; i < count; i++)
		{
			// An endTime or startTime of 0 turns that check off, unlike the completion loaders
			// where a zero startEnd excludes the entry. A group is skipped when its end has passed
			// or its start is not yet after now.
			if(dataMakeItemInfoList[i].endTime > 0 )
			{
				long currentTime = dataMakeItemInfoList[i].endTime - TimeManager.GetCurrntUTCTime();
				if( currentTime <= 0)
				{
					continue;
				}
			}

			if(dataMakeItemInfoList[i].startTime > 0)
			{
				long showCurrentTime = TimeManager.GetCurrntUTCTime() - dataMakeItemInfoList[i].startTime;
				if( showCurrentTime <= 0)
				{
					continue;
				}
			}

			List<MakeItemData> makeItemDetailList = new List<MakeItemData>();

			// Each value in the detail collection for detailIndex becomes a MakeItemData, kept in
			// enumeration order; an unknown detailIndex gives an empty detail list.
			if(DataManager.instance._makeItemDetailInfoMap.ContainsKey(dataMakeItemInfoList[i].detailIndex) == true)
			{
				foreach(var detailMap in DataManager.instance._makeItemDetailInfoMap[ dataMakeItemInfoList[i].detailIndex ])
				{
					MakeItemData makeItemData = new MakeItemData();

					makeItemData._makeItemDetailInfo = detailMap.Value;

					makeItemDetailList.Add( makeItemData );
				}
			}

			int maxCount = makeItemDetailList.Count;

			// Groups without details are dropped, so every stored group has at least one detail
			// and index 0 below is always present; the next order starts at the first detail.
			if( maxCount > 0 )
			{
				MakeItemGroup group = new MakeItemGroup();

				group._makeItemDetailList = makeItemDetailList;
				group._nextOrderIndex = group._makeItemDetailList[0]._makeItemDetailInfo.index;
				group._makeItemInfo = dataMakeItemInfoList[i];

				makeItemGroup.Add(group);
			}
		}
	}

	//作成アイテムが存在しているか検査
	public bool IsExistMakeItem()
	{
		if((_makeItemLimitList.Count <= 0) && (_makeItemNoLimitList.Count <= 0))
		{
			return false;
		}

		return true;
	}

	//作成アイテム達成==============
	public void SuccessMakeItemGroup(USER_MAKE_ITEM_INFO userMakeItemInfo, string makeItemGroupIndex)
	{
		// The limit list is checked first and returns early. A group key present in both lists is
		// only updated in the limit list here, while SetMakeItemFromServer updates both.
		if( _makeItemLimitList.Exists(x => x._makeItemInfo.index == makeItemGroupIndex) )
		{
			UpdateSuccessMakeItemGroup( _makeItemLimitList , makeItemGroupIndex , userMakeItemInfo.success_value , userMakeItemInfo.order_index);

			RefreshMakeItemCount();
			return;
		}

		if( _makeItemNoLimitList.Exists(x => x._makeItemInfo.index == makeItemGroupIndex) )
		{
			UpdateSuccessMakeItemGroup( _makeItemNoLimitList , makeItemGroupIndex , userMakeItemInfo.success_value , userMakeItemInfo.order_index);

			RefreshMakeItemCount();
			return;
		}
	}

	//達成時にデータを更新する
	private void UpdateSuccessMakeItemGroup(List<MakeItemGroup> makeItemGroupList, string makeItemGroupIndex, int groupSuccessCount , int orderIndex)
	{
		MakeItemGroup makeItemGroup = makeItemGroupList.Find(x => x._makeItemInfo.index == makeItemGroupIndex );

		// Server values replace the stored count and order instead of adding to them.
		makeItemGroup._currentSuccessCount = groupSuccessCount;
		makeItemGroup._orderIndex = orderIndex;

		bool isRemove = false;

		//達成回数上限時は削除
		if (makeItemGroup._makeItemInfo.limitCount > 0 
			&& makeItemGroup._currentSuccessCount >= makeItemGroup._makeItemInfo.limitCount )
		{
			// リストから削除
			makeItemGroupList.Remove( makeItemGroup );

			isRemove = true;
		}

		// Next order is chosen by position. For details with indexes 10, 20 and 30: orderIndex 0
		// gives 10, 20 gives 30, and 30 or an unknown index gives 0.
		if(isRemove == false)
		{
			//次の番号を設定
			if(orderIndex == 0)
			{
				// 初回
				makeItemGroup._nextOrderIndex = makeItemGroup._makeItemDetailList[0]._makeItemDetailInfo.index;
			}
			else
			{
				makeItemGroup._nextOrderIndex = 0;

				int dataCount = makeItemGroup._makeItemDetailList.Count;
				for(int i = 0; i < dataCount; i++)
				{
					if(makeItemGroup._makeItemDetailList[i]._makeItemDetailInfo.index == orderIndex && i < dataCount - 1)
					{
						makeItemGroup._nextOrderIndex = makeItemGroup._makeItemDetailList[i +1]._makeItemDetailInfo.index;

						break;
					}
				}
			}
		}
	}

	//作成アイテムのカウントを更新
	public void RefreshMakeItemCount()
	{
		MLog.Log("RefreshMakeItemCount");
		// Both the limited and the no-limit groups are refreshed here.
		int count = _makeItemLimitList.Count;
		for(int i = 0; i < count; i++)
		{
			// The first loop uses a count captured before it starts; the second rereads Count on
			// every pass. Neither loop removes groups.
			UpdateMakeItemCount( _makeItemLimitList[i] );
		}
		for(int i = 0; i < _makeItemNoLimitList.Count; i++)
		{
			UpdateMakeItemCount( _makeItemNoLimitList[i] );
		}
	}

	//アイテムの所持数を設定する
	private void UpdateMakeItemCount( MakeItemGroup makeItemGroup )
	{	
		for(int count = makeItemGroup._makeItemDetailList.Count, i = 0; i < count; i++)
		{
			MakeItemData makeItemData = makeItemGroup._makeItemDetailList[i];

			if( makeItemData != null )
			{
				// Every detail in the group has its count recomputed, whether or not it is the
				// current order step.
				makeItemData.UpdatePartsData();
			}
			else
			{
				MLog.LogWarning( "[CompleteItemManager]UpdateMakeItemCount: key: data null" );
			}
		}
	}

	//key文字列に一致するMakeItemGroupを取得する
	public MakeItemGroup GetMakeItemGroup( string groupKey )
	{
		// Limit groups are searched before no-limit groups, so a key present in both returns the
		// limited group.
		if(_makeItemLimitList.Exists(x => x._makeItemInfo.index == groupKey))
		{
			return _makeItemLimitList.Find(x => x._makeItemInfo.index == groupKey);
		}

		if(_makeItemNoLimitList.Exists(x => x._makeItemInfo.index == groupKey))
		{
			return _makeItemNoLimitList.Find(x => x._makeItemInfo.index == groupKey);
		}

		return null;
	}

	//作成アイテムグループの消費判定
	public bool IsConsumeMakeItemDetail( string groupIndex, int orderIndex )
	{
		MakeItemGroup makeItemGroup = GetMakeItemGroup( groupIndex );

		if( makeItemGroup != null )
		{
			// A group with isConsumed above 0 counts as consumable; orderIndex is not used, and an
			// unknown group returns false.
			return ( makeItemGroup._makeItemInfo.isConsumed > 0 ) ? true : false;
		}

		return false;
	}
	//============================

//サーバからの成功情報取得部分
	//===================================================================================
	//作成アイテムの達成情報を取得
	public void SetMakeItemFromServer(USER_MAKE_ITEM_INFO userMakeItemInfo)
	{
		// The counter and sequence id are updated before the key lookup, so unmatched records
		// still count as received.
		_recvUserMakeItemListFinishCount++;

		_lastUserMakeItemListSeqId = userMakeItemInfo.seq;

		string makeItemGroupKey = Utility.ByteToString(userMakeItemInfo.mission_index, -1);

		// Both lists are checked independently, and no count refresh happens here, unlike
		// SuccessMakeItemGroup.
		if(_makeItemLimitList.Exists(x => x._makeItemInfo.index == makeItemGroupKey))
		{
			UpdateSuccessMakeItemGroup(_makeItemLimitList, makeItemGroupKey, userMakeItemInfo.success_value, userMakeItemInfo.order_index);
		}

		if(_makeItemNoLimitList.Exists(x => x._makeItemInfo.index == makeItemGroupKey))
		{
			UpdateSuccessMakeItemGroup(_makeItemNoLimitList, makeItemGroupKey, userMakeItemInfo.success_value, userMakeItemInfo.order_index);
		}

	}

	//ユーザーの作成アイテム情報受信時のシーケンス番号取得
	public long GetMakeItemLastSequenceId()
	{
		return _lastUserMakeItemListSeqId;
	}

	//作成アイテムの受信数を取得
	public long GetMakeItemRecvCount()
	{
		return _recvUserMakeItemListFinishCount;
	}
}
