/*
 * Drives a guild popup with two tabs: a market list of mercenary users, which can be filtered and
 * sorted, and the list of mercenaries the guild has already requested. Show, and Refresh after a
 * row's request action, run the same load in order. They fetch the requested list, page through
 * the market 500 entries at a time, then merge extra user details from the web server, each step
 * waiting in a coroutine on a flag its callback clears. _isLoadingMercenaryList makes Refresh wait
 * while another load is running. The Sort methods rebuild _sortMercenaryList from _mercenaryList,
 * and the reusable grid reads it by index through OnMercenaryGridItemActive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Extends POPUP_Base; OnInitialized is the entry point, and _PopupInfo identifies this popup when
/// it closes.
/// </summary>
public class POPUP_mercenary_popup_master : POPUP_Base
{
	//-----------------------------------------------------------------------------
	enum TabType : int
	{
		MERCENARY = 0,
		REQ_MERSENARY,
	}

	UIGridReuse		_uiGridMercenaryList;
	UIGridReuse		_uiGridRequestMercenaryList;

	List<GuildMercenaryUserInfo>		_mercenaryList	= new List<GuildMercenaryUserInfo>();	// 용병 전체 리스트
	List<GuildMercenaryUserInfo>		_sortMercenaryList = new List<GuildMercenaryUserInfo>();	// 정렬 리스트 (이때는 서버에서 안옴)
	List<GuildMercenaryUserInfo>		_reqMercenaryList = new List<GuildMercenaryUserInfo>();	// 신청한 용병 리스트
	/// <summary>
	/// Page number for the next market request; it is reset to 0 at each load and goes up only
	/// after a full page of 500.
	/// </summary>
	int									_reqMercenaryListPageIndex = -1;
	/// <summary>
	/// True while Show or Refresh is loading; Refresh polls it so two loads never interleave on the
	/// shared lists.
	/// </summary>
	bool								_isLoadingMercenaryList = false;

	List<NationalFlagInfo>				_nationalFlagInfoList;
	/// <summary>
	/// Country code the market list is filtered by; 0 means no nation filter.
	/// </summary>
	int									_nationalFlagSortMcc = 0;
	int									_levelAscendDescend = 1;	// level (0 : 오름차순, 1 : 내림차순)
	int									_contributePivotValue = 1;	// 공헌도 (0 : 오름차순, 1 : 내림차순)

	TabType		_tabType;
	/// <summary>
	/// Row of _sortMercenaryList drawn as highlighted; -1 highlights none, and a successful search
	/// sets 0 because the match is then the only row.
	/// </summary>
	int			_searchIndex = -1;

	/// <summary>
	/// Grids and button handlers must exist before Show runs, since Show ends by refreshing the
	/// mercenary grid.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
		StartCoroutine(Show());
	}

	void	InitComponent()
	{
		/////////////////////////////////////////////////////////////////////////////////
		GameObject go = util.Find(gameObject, "mercenary");
		// Both panels start hidden; ShowMercenaryList or ShowRequestMercenaryList turns one of
		// them on.
		go.SetActive(false);
		_uiGridMercenaryList = util.GetOrAddComponent<UIGridReuse>(go, "ScrollView/Grid");
		_uiGridMercenaryList._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MERCENARY_LIST") as GameObject;
		_uiGridMercenaryList.Initialize(OnMercenaryGridItemActive);
		_uiGridMercenaryList.ResetPosition(0);

		// national flag
		_nationalFlagInfoList = new List<NationalFlagInfo>(DataManager.instance._dicNationalFlag.Values);

		GameObject	listGo = util.Find(go, "sort/nation/list");
		UIGridReuse uiGridNationalFlagList = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "sort/nation/list/ScrollView/Grid"));
		uiGridNationalFlagList._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_NATION_LIST") as GameObject;
		uiGridNationalFlagList.Initialize(OnGridNationalItemActive);
		// The nation grid gets one row per entry of DataManager's flag table, and
		// OnGridNationalItemActive indexes _nationalFlagInfoList in that same order.
		uiGridNationalFlagList.ResetPosition(_nationalFlagInfoList.Count);

		// Puts the flag and name for the current mcc on the nation button; if no table entry has
		// that code, the button keeps its prefab look.
		NationalFlagInfo nationalFlagInfo = _nationalFlagInfoList.Find(x => x.mcc == _nationalFlagSortMcc);
		if(nationalFlagInfo != null)
		{
			string imageName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
			UITexture uiTexture = util.GetComponent<UITexture>(gameObject, "mercenary/sort/nation/btn_nation/national_flag/flag");
			UtilForNGUI.SetTexture2(uiTexture, imageName);

			UILabel uiLabel = util.GetComponent<UILabel>(gameObject, "mercenary/sort/nation/btn_nation/label");
			uiLabel.text = StringManager.Instance().GetString(nationalFlagInfo.stringIndex);
		}
		// The drop-down list stays closed until the nation button is pressed.
		listGo.SetActive(false);

		// nation sort
		UIEventListener.Get(util.Find(go, "sort/nation/btn_nation")).onClick				= OnButton_btn_nation;
		// level sort
		UIEventListener.Get(util.Find(go, "sort/btn_level")).onClick						= OnButton_btn_level;
		// contribute sort
		UIEventListener.Get(util.Find(go, "sort/point/btn_point")).onClick					= OnButton_btn_contribute_point;


		/////////////////////////////////////////////////////////////////////////////////
		go = util.Find(gameObject, "request");
		go.SetActive(false);
		_uiGridRequestMercenaryList = util.GetOrAddComponent<UIGridReuse>(go, "ScrollView/Grid");
		_uiGridRequestMercenaryList._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MERCENARY_LIST") as GameObject;
		_uiGridRequestMercenaryList.Initialize(OnRequestMercenaryGridItemActive);
		_uiGridRequestMercenaryList.ResetPosition(0);


		/////////////////////////////////////////////////////////////////////////////////
		// mercenary
		UIEventListener.Get(util.Find(gameObject, "tab/tab_mercenary")).onClick		= OnButton_btn_tab_mercenary;
		// guild
		UIEventListener.Get(util.Find(gameObject, "tab/tab_guild")).onClick			= OnButton_btn_tab_guild;

		// search
		UIEventListener.Get(util.Find(gameObject, "mercenary/sort/btn_search")).onClick		= OnButton_btn_search;

		// ranking
		UIEventListener.Get(util.Find(gameObject, "btn_ranking")).onClick				= OnButton_btn_ranking;

		// close
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick				= OnButton_btn_close;


	}

	/// <summary>
	/// Initial load, started once from OnInitialized.
	/// </summary>
	IEnumerator	Show()
	{
		// Without an owner guild there is nothing to list, so the popup closes before any request
		// is sent.
		if (null == GuildManager.instance._ownerGuildInfo)
		{
			// preventing exception
			OnButton_btn_close(null);
			yield break;
		}

		ResetMercenarySort();
		// Set before the first request so a Refresh started meanwhile waits instead of clearing
		// the lists mid-load.
		_isLoadingMercenaryList = true;
		_reqMercenaryList.Clear();

		long userKey = GameGlobal.Instance().OwnerInfo.accountSeq;
		long guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		// request user list
		bool waitMercenaryList = true;
		// The callback clears the captured local flag, and the loop below polls it once per frame;
		// if the callback runs before the loop, the loop exits at once.
		GuildManager.instance.SendMercenaryRequestFromGuild((mercenaryUserList) =>
		{
			if (util.Disconnected(this))
				return;

			waitMercenaryList = false;

			if (mercenaryUserList != null)
			{
				for (int i = 0; i < mercenaryUserList.Count; ++i)
				{
					_reqMercenaryList.Add(mercenaryUserList[i]);
				}
			}
		},
		userKey,
		guildSeq,
		true);
		while (waitMercenaryList)
		{
			yield return null;
		}


		// request mercenary list
		_mercenaryList.Clear();
		// waitMercenaryList is false here so the first pass of the loop sends page 0 without
		// waiting.
		_reqMercenaryListPageIndex = 0;
		waitMercenaryList = false;
		bool getAllMercenaryList = false;

		// Each pass waits for the previous page's callback, stops if that callback saw the last
		// page, and otherwise requests _reqMercenaryListPageIndex. Example: 1200 users arrive as
		// pages 0, 1 and 2 with 500, 500 and 200 entries, and 200 < 500 ends the loop. With
		// exactly 1000, page 2 is empty, and 0 < 500 ends it too.
		while (!getAllMercenaryList)
		{
			while (waitMercenaryList)
			{
				yield return null;
			}

			if (getAllMercenaryList)
				break;

			waitMercenaryList = true;
			GuildManager.instance.SendMercenaryMerket((mercenaryUserList) =>
			{
				if (util.Disconnected(this))
					return;

				waitMercenaryList = false;

				if (mercenaryUserList != null)
				{
					// check duplicates
					for (int i = 0; i < mercenaryUserList.Count; ++i)
					{
						// Skips users already collected, by userkey, so an entry repeated across
						// pages appears once.
						if (!_mercenaryList.Exists(x => x.userInfo.userkey == mercenaryUserList[i].userInfo.userkey))
							_mercenaryList.Add(mercenaryUserList[i]);
					}

					// A page shorter than 500 is taken as the last one; a null list also ends
					// paging.
					if (mercenaryUserList.Count < 500)
					{
						// get all users
						getAllMercenaryList = true;
					}
					else
					{
						++_reqMercenaryListPageIndex;
					}
				}
				else
				{
					getAllMercenaryList = true;
				}
			},
			_reqMercenaryListPageIndex,
			true);
		}



		// (추가) userinfo from web server that not from mercenary market
		StringBuilder	sbUserKey = new StringBuilder();
		// Builds a comma-separated key string with a trailing comma, so keys 12 and 34 give
		// "12,34,". Keys of 0 or below are left out.
		int	requestCount = _mercenaryList.Count;
		for (int i = 0; i < requestCount; ++i)
		{
			if (0 < _mercenaryList[i].userInfo.userkey)
				sbUserKey.Append($"{_mercenaryList[i].userInfo.userkey},");
		}

		waitMercenaryList = true;
		// Overwrites user details on matching entries in both lists by userkey. The request asks
		// only for market keys, so a requested-list entry is updated only if its key also appears
		// in the response.
		WebNetworkMgr.instance.SendGetUsersInfo((pw) =>
		{
			waitMercenaryList = false;

			if (util.Disconnected(this))
				return;

			// On failure the entries keep the data from the game-server lists, and loading still
			// finishes.
			if (pw._Success)
			{
				ObveVik.Packet.ReceiveGetUsersInfoPacket	rp = pw._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
				if (rp.lstUserInfo.Count > 0)
				{
					for (int i = 0; i < rp.lstUserInfo.Count; ++i)
					{
						GuildMercenaryUserInfo guildMercenaryUserInfo = _mercenaryList.Find(x => x.userInfo.userkey == rp.lstUserInfo[i].userkey);
						if (guildMercenaryUserInfo != null)
							guildMercenaryUserInfo.CopyUserInfo(rp.lstUserInfo[i]);

						guildMercenaryUserInfo = _reqMercenaryList.Find(x => x.userInfo.userkey == rp.lstUserInfo[i].userkey);
						if (guildMercenaryUserInfo != null)
							guildMercenaryUserInfo.CopyUserInfo(rp.lstUserInfo[i]);
					}
				}
			}
		},
		sbUserKey.ToString(),
		true);
		while (waitMercenaryList)
			yield return null;


		// Loading is done; the market tab is shown with the default filter and order.
		_isLoadingMercenaryList = false;
		ShowMercenaryList();
	}


	/// <summary>
	/// Swaps the on and off tab sprites and clears the level and contribution highlights, matching
	/// the sort reset that ShowMercenaryList does next.
	/// </summary>
	void	SetMercenaryTab()
	{
		GameObject go = util.Find(gameObject, "tab/tab_mercenary/on");
		go.SetActive(true);
		go = util.Find(gameObject, "tab/tab_mercenary/off");
		go.SetActive(false);

		go = util.Find(gameObject, "tab/tab_guild/on");
		go.SetActive(false);
		go = util.Find(gameObject, "tab/tab_guild/off");
		go.SetActive(true);

		NoneSortSelect();

		_tabType = TabType.MERCENARY;
	}

	/// <summary>
	/// Mirror of SetMercenaryTab for the requested tab; the sort highlights are left as they are
	/// because the market panel is hidden.
	/// </summary>
	void	SetRequestMercenaryTab()
	{
		GameObject go = util.Find(gameObject, "tab/tab_mercenary/on");
		go.SetActive(false);
		go = util.Find(gameObject, "tab/tab_mercenary/off");
		go.SetActive(true);
	
		go = util.Find(gameObject, "tab/tab_guild/on");
		go.SetActive(true);
		go = util.Find(gameObject, "tab/tab_guild/off");
		go.SetActive(false);

		_tabType = TabType.REQ_MERSENARY;
	}

	void	OnButton_btn_tab_mercenary(GameObject go)
	{
		SetMercenaryTab();
		ShowMercenaryList();
	}

	/// <summary>
	/// Puts filter and sort state back to defaults: no nation, level 0 so the first level press
	/// flips to descending, contribution 1 so the first press flips to ascending, and no
	/// highlighted row. The arrows are set to match. The nation button's flag and label are not
	/// changed here.
	/// </summary>
	void	ResetMercenarySort()
	{
		//nation
		_nationalFlagSortMcc = 0;
		//level
		_levelAscendDescend = 0;
		//contribute
		_contributePivotValue = 1;

		_searchIndex = -1;

		////////////////////
		GameObject listGo = util.Find(gameObject, "mercenary/sort/nation/list");
		if (listGo.activeSelf == true)
		{
			listGo.SetActive(false);
		}

		UISprite uiSprite = util.GetComponent<UISprite>(gameObject, "mercenary/sort/nation/btn_nation/arrow_updown");
		uiSprite.spriteName = "Skill_sort_down";

		uiSprite = util.GetComponent<UISprite>(util.Find(gameObject, "mercenary/sort/btn_level/arrow_updown"));
		uiSprite.spriteName = "Skill_sort_up";

		uiSprite = util.GetComponent<UISprite>(util.Find(gameObject, "mercenary/sort/point/btn_point/arrow_updown"));
		uiSprite.spriteName = "Skill_sort_down";
	}

	/// <summary>
	/// Shows the market panel; the empty image is chosen from the count of _mercenaryList before
	/// any filtering.
	/// </summary>
	void	ShowMercenaryList()
	{
		GameObject requestGo = util.Find(gameObject, "request");
		requestGo.SetActive(false);
		GameObject go = util.Find(gameObject, "mercenary");
		go.SetActive(true);

		GameObject emptyImageGo = util.Find(go, "empty");
		emptyImageGo.SetActive(_mercenaryList.Count <= 0 ? true : false);


		// Each show starts from the default filter, listing all nations in load order.
		ResetMercenarySort();
		SortNationMercenaryList();
	}

	/// <summary>
	/// Rebuilds _sortMercenaryList in _mercenaryList order, keeping only entries that pass three
	/// filters, and redraws the grid with the new count. SortLevel and SortContributePoint apply
	/// the same filters before sorting.
	/// </summary>
	void	SortNationMercenaryList()
	{
		_sortMercenaryList.Clear();

		int totalCount = _mercenaryList.Count;

		for (int i = 0; i < totalCount; ++i)
		{
			var tempInfo = _mercenaryList[i];

			// 신청한 용병 중 제외
			if (_reqMercenaryList.Exists(x => x.userInfo.userkey == tempInfo.userInfo.userkey))
				continue;

			// 원하는 용병 길드 랭크 체크 (전주 기준)
			if (tempInfo.desiredGuildRank > 0)
			{
				// Rank check: with a desired rank of 3, a guild whose previous-week grade is 5 is
				// left out and one with grade 2 is kept. A grade or desired rank of 0 or below
				// skips the check.
				int prevWeekGuildRank = GuildManager.instance._ownerGuildInfo.GetPreWeekGuildRankGrade();
				if (prevWeekGuildRank > 0)
				{
					if (prevWeekGuildRank > tempInfo.desiredGuildRank)
						continue;
				}
			}

			// An mcc of 0 turns off the nation filter.
			if (_nationalFlagSortMcc != 0)
			{
				if (tempInfo.userInfo.mcc != _nationalFlagSortMcc)
					continue;
			}

			_sortMercenaryList.Add(tempInfo);
		}

		// Refresh takes the row count; rows are filled later through OnMercenaryGridItemActive.
		_uiGridMercenaryList.Refresh(_sortMercenaryList.Count);
	}

	//level
	void	SortLevelMercenaryList()
	{
		_sortMercenaryList.Clear();

		int totalCount = _mercenaryList.Count;

		for (int i = 0; i < totalCount; ++i)
		{
			var tempInfo = _mercenaryList[i];

			// 신청한 용병 중 제외
			if (_reqMercenaryList.Exists(x => x.userInfo.userkey == tempInfo.userInfo.userkey))
				continue;

			// 원하는 용병 길드 랭크 체크 (전주 기준)
			if (tempInfo.desiredGuildRank > 0)
			{
				int prevWeekGuildRank = GuildManager.instance._ownerGuildInfo.GetPreWeekGuildRankGrade();
				if (prevWeekGuildRank > 0)
				{
					if (prevWeekGuildRank > tempInfo.desiredGuildRank)
						continue;
				}
			}

			if (_nationalFlagSortMcc != 0)
			{
				if (tempInfo.userInfo.mcc != _nationalFlagSortMcc)
					continue;
			}

			_sortMercenaryList.Add(tempInfo);
		}

		// Compares levels derived from exp through DataManager; 0 sorts ascending and 1
		// descending. Equal levels return 0, and List.Sort is not stable, so tied entries can end
		// up in any order among themselves.
		_sortMercenaryList.Sort(delegate (GuildMercenaryUserInfo lhs, GuildMercenaryUserInfo rhs)
		{
			int leftLevel = DataManager.instance.ExpToUserLevel(lhs.userInfo.exp);
			int rightLevel = DataManager.instance.ExpToUserLevel(rhs.userInfo.exp);
			int compareLevel = leftLevel.CompareTo(rightLevel);
			if (_levelAscendDescend == 0)
			{
				// 오름차순
				if (compareLevel != 0) return compareLevel;
			}
			else
			{
				// 내림차순
				if (compareLevel != 0) return -compareLevel;
			}

			return 0;
		});

		_uiGridMercenaryList.Refresh(_sortMercenaryList.Count);
	}

	//contribute point
	void	SortContributePointMercenaryList()
	{
		_sortMercenaryList.Clear();

		int totalCount = _mercenaryList.Count;

		for (int i = 0; i < totalCount; ++i)
		{
			var tempInfo = _mercenaryList[i];

			// 신청한 용병 중 제외
			if (_reqMercenaryList.Exists(x => x.userInfo.userkey == tempInfo.userInfo.userkey))
				continue;

			// 원하는 용병 길드 랭크 체크 (전주 기준)
			if (tempInfo.desiredGuildRank > 0)
			{
				int prevWeekGuildRank = GuildManager.instance._ownerGuildInfo.GetPreWeekGuildRankGrade();
				if (prevWeekGuildRank > 0)
				{
					if (prevWeekGuildRank > tempInfo.desiredGuildRank)
						continue;
				}
			}

			if (_nationalFlagSortMcc != 0)
			{
				if (tempInfo.userInfo.mcc != _nationalFlagSortMcc)
					continue;
			}

			_sortMercenaryList.Add(tempInfo);
		}

		_sortMercenaryList.Sort(delegate (GuildMercenaryUserInfo lhs, GuildMercenaryUserInfo rhs)
		{
			// Sorts by previous-week guild game points, with the same direction rule and tie
			// handling as the level sort.
			int compareLevel = lhs.prevweek_guildgame_point.CompareTo(rhs.prevweek_guildgame_point);
			if (_contributePivotValue == 0)
			{
				// 오름차순
				if (compareLevel != 0) return compareLevel;
			}
			else
			{
				// 내림차순
				if (compareLevel != 0) return -compareLevel;
			}

			return 0;
		});

		_uiGridMercenaryList.Refresh(_sortMercenaryList.Count);
	}

	/// <summary>
	/// Hides the "on" highlight of both sort buttons; the nation filter has no such highlight.
	/// </summary>
	void	NoneSortSelect()
	{
		GameObject go = util.Find(gameObject, "mercenary/sort/btn_level/on");
		go.SetActive(false);

		go = util.Find(gameObject, "mercenary/sort/point/btn_point/on");
		go.SetActive(false);
	}

	//national flag
	void	OnGridNationalItemActive(int index, GameObject go)
	{
		// Called by the nation grid for each visible row; a row is marked selected when its mcc
		// equals the current filter.
		NationalFlagInfo nationalFlagInfo = _nationalFlagInfoList[index];
		ITEM_national_flag_setting uiSetting = util.GetOrAddComponent<ITEM_national_flag_setting>(go);
		uiSetting.Initialize(nationalFlagInfo, nationalFlagInfo.mcc == _nationalFlagSortMcc, OnSelectedNationalFlag);
	}

	/// <summary>
	/// Applies a chosen flag: it sets the filter, updates the button's image and label, closes the
	/// drop-down and filters again. Level and contribution order are not reapplied, so the list
	/// returns to load order.
	/// </summary>
	void	OnSelectedNationalFlag(ITEM_national_flag_setting item)
	{
		_nationalFlagSortMcc = item.MCC;

		NationalFlagInfo nationalFlagInfo = _nationalFlagInfoList.Find(x => x.mcc == item.MCC);
		if (nationalFlagInfo != null)
		{
			string imageName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
			UITexture uiTexture = util.GetComponent<UITexture>(gameObject, "mercenary/sort/nation/btn_nation/national_flag/flag");
			UtilForNGUI.SetTexture2(uiTexture, imageName);

			UILabel uiLabel = util.GetComponent<UILabel>(gameObject, "mercenary/sort/nation/btn_nation/label");
			uiLabel.text = StringManager.Instance().GetString(nationalFlagInfo.stringIndex);
		}

		GameObject	listGo = util.Find(gameObject, "mercenary/sort/nation/list");
		listGo.SetActive(false);

		SortNationMercenaryList();
	}

	/// <summary>
	/// Toggles the drop-down. Opening it clears the sort highlights and resets the list's scroll,
	/// and the arrow points up while the list is open.
	/// </summary>
	void	OnButton_btn_nation(GameObject go)
	{
		GameObject	listGo = util.Find(gameObject, "mercenary/sort/nation/list");
		if (listGo.activeSelf == false)
		{
			NoneSortSelect();

			listGo.SetActive(true);
		}
		else
		{
			listGo.SetActive(false);
		}

		UISprite	uiSprite = util.GetComponent<UISprite>(gameObject, "mercenary/sort/nation/btn_nation/arrow_updown");
		if (listGo.activeSelf)
		{
			UIGridReuse uiGridNationalFlagList = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "mercenary/sort/nation/list/ScrollView/Grid"));
			uiGridNationalFlagList.ResetPosition(-1);
			uiSprite.spriteName = "Skill_sort_up";
		}
		else
		{
			uiSprite.spriteName = "Skill_sort_down";
		}
	}

	/// <summary>
	/// Flips the level direction, then filters and sorts again. From the default 0, the first press
	/// gives 1, descending, with the down arrow.
	/// </summary>
	void	OnButton_btn_level(GameObject go)
	{
		NoneSortSelect();

		GameObject onGo = util.Find(gameObject, "mercenary/sort/btn_level/on");
		onGo.SetActive(true);

		_levelAscendDescend = _levelAscendDescend == 1 ? 0 : 1;

		UISprite	uiSprite = util.GetComponent<UISprite>(util.Find(gameObject, "mercenary/sort/btn_level/arrow_updown"));
		if(_levelAscendDescend == 1)
			uiSprite.spriteName = "Skill_sort_down";
		else
			uiSprite.spriteName = "Skill_sort_up";

		SortLevelMercenaryList();
	}

	/// <summary>
	/// Works like the level button but for contribution points; from the default 1, the first press
	/// gives 0, ascending, with the up arrow.
	/// </summary>
	void	OnButton_btn_contribute_point(GameObject go)
	{
		NoneSortSelect();

		GameObject onGo = util.Find(gameObject, "mercenary/sort/point/btn_point/on");
		onGo.SetActive(true);

		_contributePivotValue = _contributePivotValue == 1 ? 0 : 1;

		UISprite	uiSprite = util.GetComponent<UISprite>(util.Find(gameObject, "mercenary/sort/point/btn_point/arrow_updown"));
		if (_contributePivotValue == 1)
			uiSprite.spriteName = "Skill_sort_down";
		else
			uiSprite.spriteName = "Skill_sort_up";

		SortContributePointMercenaryList();
	}

	void	OnButton_btn_tab_guild(GameObject go)
	{
		SetRequestMercenaryTab();
		ShowRequestMercenaryList();
	}

	/// <summary>
	/// Shows the requested panel; this list appears as received, with no filters or sorting.
	/// </summary>
	void	ShowRequestMercenaryList()
	{
		GameObject go = util.Find(gameObject, "mercenary");
		go.SetActive(false);
		GameObject requestGo = util.Find(gameObject, "request");
		requestGo.SetActive(true);

		GameObject emptyImageGo = util.Find(requestGo, "empty");
		emptyImageGo.SetActive(_reqMercenaryList.Count <= 0 ? true : false);


		// ResetPosition gets the row count, and OnRequestMercenaryGridItemActive indexes
		// _reqMercenaryList with those rows.
		_uiGridRequestMercenaryList.ResetPosition(_reqMercenaryList.Count);
	}

	/// <summary>
	/// Rows index _sortMercenaryList, so the grid count must match it; each Sort method and each
	/// search refreshes the grid with that count.
	/// </summary>
	void	OnMercenaryGridItemActive(int index, GameObject go)
	{
		ITEM_mercenary_popup_mercenary_list uiItem = util.GetOrAddComponent<ITEM_mercenary_popup_mercenary_list>(go);
		uiItem.Initialize(_sortMercenaryList[index], _searchIndex == index ? true : false, OnRequestMercenary);
	}

	/// <summary>
	/// Passed to every row; an action from a row reloads both lists.
	/// </summary>
	void	OnRequestMercenary()
	{
		StartCoroutine(Refresh());
	}

	/// <summary>
	/// Runs the same load sequence as Show, then shows whichever tab is current. Waiting on
	/// _isLoadingMercenaryList first keeps two loads from clearing and filling the shared lists at
	/// once.
	/// </summary>
	IEnumerator	Refresh()
	{
		while (_isLoadingMercenaryList)
			yield return null;
		// Claims the flag right after the wait. Coroutines run on Unity's main thread, so no other
		// load can start between the check and this set.
		_isLoadingMercenaryList = true;

		_reqMercenaryList.Clear();

		long userkey = GameGlobal.Instance().OwnerInfo.accountSeq;
		long guildSeq = GameGlobal.Instance().OwnerGuildSeq;

		// request user list
		bool waitMercenaryList = true;
		GuildManager.instance.SendMercenaryRequestFromGuild((mercenaryUserList) =>
		{
			if (util.Disconnected(this))
				return;

			waitMercenaryList = false;

			if (mercenaryUserList != null)
			{
				for (int i = 0; i < mercenaryUserList.Count; ++i)
				{
					_reqMercenaryList.Add(mercenaryUserList[i]);
				}
			}
		},
		userkey,
		guildSeq,
		true);
		while (waitMercenaryList)
		{
			yield return null;
		}


		// request mercenary list
		_mercenaryList.Clear();
		_reqMercenaryListPageIndex = 0;
		waitMercenaryList = false;
		bool getAllMercenaryList = false;

		while (!getAllMercenaryList)
		{
			while (waitMercenaryList)
			{
				yield return null;
			}

			if (getAllMercenaryList)
				break;

			waitMercenaryList = true;
			GuildManager.instance.SendMercenaryMerket((mercenaryUserList) =>
			{
				if (util.Disconnected(this))
					return;

				waitMercenaryList = false;

				if (mercenaryUserList != null)
				{
					// check duplicates
					for (int i = 0; i < mercenaryUserList.Count; ++i)
					{
						if (!_mercenaryList.Exists(x => x.userInfo.userkey == mercenaryUserList[i].userInfo.userkey))
							_mercenaryList.Add(mercenaryUserList[i]);
					}

					if (mercenaryUserList.Count < 500)
					{
						// get all users
						getAllMercenaryList = true;
					}
					else
					{
						++_reqMercenaryListPageIndex;
					}
				}
				else
				{
					getAllMercenaryList = true;
				}
			},
			_reqMercenaryListPageIndex,
			true);
		}



		// (추가) userinfo from web server that not from mercenary market
		StringBuilder sbUserKey = new StringBuilder();
		int requestCount = _mercenaryList.Count;
		for (int i = 0; i < requestCount; ++i)
		{
			if (0 < _mercenaryList[i].userInfo.userkey)
				sbUserKey.Append($"{_mercenaryList[i].userInfo.userkey},");
		}

		waitMercenaryList = true;
		WebNetworkMgr.instance.SendGetUsersInfo((pw) =>
		{
			waitMercenaryList = false;

			if (util.Disconnected(this))
				return;

			if (pw._Success)
			{
				ObveVik.Packet.ReceiveGetUsersInfoPacket rp = pw._ReceivePacket as ObveVik.Packet.ReceiveGetUsersInfoPacket;
				if (rp.lstUserInfo.Count > 0)
				{
					for (int i = 0; i < rp.lstUserInfo.Count; ++i)
					{
						GuildMercenaryUserInfo guildMercenaryUserInfo = _mercenaryList.Find(x => x.userInfo.userkey == rp.lstUserInfo[i].userkey);
						if (guildMercenaryUserInfo != null)
							guildMercenaryUserInfo.CopyUserInfo(rp.lstUserInfo[i]);

						guildMercenaryUserInfo = _reqMercenaryList.Find(x => x.userInfo.userkey == rp.lstUserInfo[i].userkey);
						if (guildMercenaryUserInfo != null)
							guildMercenaryUserInfo.CopyUserInfo(rp.lstUserInfo[i]);
					}
				}
			}
		},
		sbUserKey.ToString(),
		true);
		while (waitMercenaryList)
			yield return null;


		_isLoadingMercenaryList = false;
		// On the market tab, ShowMercenaryList also resets the filters and sort order.
		if (_tabType == TabType.MERCENARY)
			ShowMercenaryList();
		else
			ShowRequestMercenaryList();
	}

	/// <summary>
	/// Request rows never get the search highlight.
	/// </summary>
	void	OnRequestMercenaryGridItemActive(int index, GameObject go)
	{
		ITEM_mercenary_popup_mercenary_list uiItem = util.GetOrAddComponent<ITEM_mercenary_popup_mercenary_list>(go);
		uiItem.Initialize(_reqMercenaryList[index], false, OnRequestMercenary);
	}

	/// <summary>
	/// Opens the search popup with one callback for each search kind, by nickname or by user key.
	/// </summary>
	void	OnButton_btn_search(GameObject go)
	{
		POPUP_mercenary_popup_search.ARG arg = new POPUP_mercenary_popup_search.ARG();
		arg._actionSearchNickName = OnResultSearch;
		arg._actionSearchUserKey = OnResultSearchUserKey;
		var popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_SEARCH_MERCENARY;
		popupInfo.arg = arg;
		PopupManager.ShowPopupEx(popupInfo);
	}
	/// <summary>
	/// Resets the filter state, then looks for the first entry whose nickname exactly equals the
	/// text. With no match, the full filtered list returns and a toast is shown. With a match, that
	/// entry becomes the only row and is highlighted. It is not checked against the request list or
	/// the rank and nation filters.
	/// </summary>
	void	OnResultSearch(string searchResult)
	{
		_nationalFlagSortMcc = 0;
		//level
		_levelAscendDescend = 0;
		//contribute
		_contributePivotValue = 1;

		////////////////////

		_searchIndex = -1;
		var index = _mercenaryList.FindIndex(x => x.userInfo.nickname == searchResult);
		if(index == -1)
		{
			SortNationMercenaryList();
			PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
			return;
		}

		_searchIndex = 0;
		_sortMercenaryList.Clear();
		_sortMercenaryList.Add(_mercenaryList.Find(x => x.userInfo.nickname == searchResult));
		_uiGridMercenaryList.Refresh(_sortMercenaryList.Count);
	}

	/// <summary>
	/// Works like OnResultSearch but matches on userkey instead of nickname.
	/// </summary>
	void	OnResultSearchUserKey(long searchResult)
	{
		_nationalFlagSortMcc = 0;
		//level
		_levelAscendDescend = 0;
		//contribute
		_contributePivotValue = 1;

		////////////////////

		_searchIndex = -1;

		var index = _mercenaryList.FindIndex(x => x.userInfo.userkey == searchResult);
		if(index == -1)
		{
			SortNationMercenaryList();
			PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
			return;
		}

		_searchIndex = 0;
		_sortMercenaryList.Clear();
		_sortMercenaryList.Add(_mercenaryList.Find(x => x.userInfo.userkey == searchResult));
		_uiGridMercenaryList.Refresh(_sortMercenaryList.Count);
	}
	
	/// <summary>
	/// Also called by Show, with a null argument, when there is no owner guild.
	/// </summary>
	void	OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// Opens the ranking popup with no argument.
	/// </summary>
	void OnButton_btn_ranking(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_RANKING;


		PopupManager.ShowPopupEx(popupInfo);
	}
}
