/*
 * Shows the guild ranking popup with two tabs. The all-rank tab lists top guilds in a recycled
 * grid and keeps a row for the player's own guild, and the search tab looks up one guild by guild
 * name or by master name. On open the popup requests the guild schedule, requests the rank info
 * only when that reply arrives, and enters the TOP state only after the rank info reply. SetState
 * switches which panels and tab buttons are active. The NEAR state fills a plain grid with the
 * guilds around the player's guild and scrolls to that guild a frame later.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class POPUP_guild_popup_ranking : POPUP_Base
{
	/// <summary>
	/// NONE is the reset value that lets the first SetState(TOP) get past the same-state check.
	/// </summary>
	public enum STATE
	{
		NONE = 0,

		TOP =1 		//상위길드
		, NEAR=2 	//내길드근처
		, SEARCH=3 		//검색
	}

	/// <summary>
	/// Current view. SetState returns early when asked for this same value, so it has to be reset
	/// to NONE before the popup is reopened.
	/// </summary>
	STATE _state;

	UIDefine.BtnTab _btnTabAllRank = new UIDefine.BtnTab();
	UIDefine.BtnTab _btnTabSearch = new UIDefine.BtnTab();

	/// <summary>
	/// Recycling grid for the top-guild list. Rows are bound through OnGridItemActive by index into
	/// the top-rank list.
	/// </summary>
	UIGridReuse _gridReuse;

	UIScrollView _scrollViewTop;
	
	UIGrid _gridOwnerNear;
	UIScrollView _scrollViewOwnerNear;

	GameObject _goAll;
	GameObject _goSearch;

	/// <summary>
	/// Fixed row for the player's own guild. Its TYPE depends on whether TOP or NEAR is shown.
	/// </summary>
	ITEM_guild_popup_ranking_list _itemOwnerGuildRank;
	ITEM_guild_popup_ranking_list _itemSearchResult;

	UIToggle _tgGuildName;
	UIInput _ipSearch;

	/// <summary>
	/// Guards InitComponent and GridClippingInit so that listeners and spawned rows are created
	/// only once, even if OnInitialized runs again on the same popup.
	/// </summary>
	bool _initialized;

	/// <summary>
	/// Looks up children by path, spawns the own-guild and search-result rows through
	/// PrefabInstance, and wires the buttons. The path strings must match the popup prefab
	/// hierarchy.
	/// </summary>
	void InitComponent()
	{
		_scrollViewTop = util.GetComponent<UIScrollView>(gameObject, "all_rank/ScrollViewTop");
		_scrollViewOwnerNear = util.GetComponent<UIScrollView>(gameObject, "all_rank/ScrollViewOwnerNear");
		_gridOwnerNear = util.GetComponent<UIGrid>(gameObject, "all_rank/ScrollViewOwnerNear/Grid");

		_btnTabAllRank.Init(util.Find(gameObject, "tab/btn_all_rank"));
		_btnTabSearch.Init(util.Find(gameObject, "tab/btn_search_rank"));

		PrefabInstance itmPrefabInstan = util.GetComponent<PrefabInstance>(gameObject, "all_rank/myInfo");
		itmPrefabInstan.Initialize();
		_itemOwnerGuildRank = itmPrefabInstan.Instance.AddComponent<ITEM_guild_popup_ranking_list>();
		_itemOwnerGuildRank.Initialize(this);

		itmPrefabInstan = util.GetComponent<PrefabInstance>(gameObject, "search/pivot");
		itmPrefabInstan.Initialize();
		_itemSearchResult = itmPrefabInstan.Instance.AddComponent<ITEM_guild_popup_ranking_list>();
		_itemSearchResult.Initialize(this);
		_itemSearchResult.gameObject.SetActive(false);

		_goAll = util.Find(gameObject, "all_rank");
		_goSearch = util.Find(gameObject, "search");

		_tgGuildName = util.GetComponent<UIToggle>(gameObject, "search/search/ToggleGuildName");
		_ipSearch = util.GetComponent<UIInput>(gameObject, "search/search/Input");
		// Search input is capped at 12 characters.
		_ipSearch.characterLimit = 12;

		var onSubmit = new List<EventDelegate>();
		onSubmit.Add(new EventDelegate(OnSubmit));
		// Assigning a new list rather than adding to the existing one leaves exactly one submit
		// handler.
		_ipSearch.onSubmit = onSubmit;

		_ipSearch.label.UseArial = true;

		UIEventListener.Get(_btnTabAllRank._Go).onClick = OnButton_btn_tab_allrank;
		UIEventListener.Get(_btnTabSearch._Go).onClick = OnButton_btn_tab_search;
		UIEventListener.Get(util.Find(gameObject, "search/search/btn_search")).onClick = OnButton_btn_search;
		UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

		// Clicking the backdrop closes the popup the same way the close button does.
		_cbClickBackBoard = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
	
		if (_initialized == false)
		{
			InitComponent();
			GridClippingInit();
			_initialized = true;
		}

		// Reset so that the later SetState(TOP) is not skipped by the same-state check.
		_state = STATE.NONE;

		gameObject.SetActive(true);
		// Fills the own-guild row with whatever GuildManager already holds, before any reply
		// arrives.
		SetOwnerGuildInfo(false);
		// Each callback checks util.Disconnected(this) first, so a popup closed while a request is
		// in flight is left untouched.
		GuildManager.instance.SendGuildSchedule(
			(success) =>
			{
				if (util.Disconnected(this))
					return;

				GuildManager.instance.SendGuildRankInfo(OnFinishSendGuidRankInfo);
			}, true);

		// Registers the close handler by method name so the back button closes the popup.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	void OnFinishSendGuidRankInfo(bool success)
	{
		if (util.Disconnected(this))
			return;

		// Sizes the recycled grid to the top-rank count before switching state.
		_gridReuse.ResetPosition(GuildManager.instance._guildRankInfo._lstTopRank.Count);

		SetState(STATE.TOP);
	}

	void GridClippingInit()
	{
		GameObject topUIGridGo = util.Find(gameObject, "all_rank/ScrollViewTop/Grid");
		_gridReuse = util.GetOrAddComponent<UIGridReuse>(topUIGridGo);
		_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_RANKING_LIST") as GameObject;
		_gridReuse.Initialize(OnGridItemActive, false);
	}

	/// <summary>
	/// UIGridReuse calls this when a pooled row is bound to a position. The index goes straight
	/// into _lstTopRank, so the grid count set by ResetPosition must equal that list's count.
	/// </summary>
	void OnGridItemActive(int index, GameObject itm_object)
	{
		ITEM_guild_popup_ranking_list itm = util.GetOrAddComponent<ITEM_guild_popup_ranking_list>(itm_object);
		itm.Initialize(this);
		itm.Refresh(GuildManager.instance._guildRankInfo._lstTopRank[index], ITEM_guild_popup_ranking_list.TYPE.NORMAL);
	}

	/// <summary>
	/// Toggles panels and tab highlights, then loads data for the new state. TOP and NEAR share the
	/// all-rank panel and the all-rank tab and differ only in which scroll view is visible.
	/// Entering SEARCH hides the previous result and clears the input.
	/// </summary>
	public void SetState(STATE state)
	{
		if (_state == state)
			return;

		_state = state;

		_goSearch.SetActive(state == STATE.SEARCH);
		_goAll.SetActive((state == STATE.TOP) || (state == STATE.NEAR));

		_scrollViewTop.gameObject.SetActive(state == STATE.TOP);
		_scrollViewOwnerNear.gameObject.SetActive(state == STATE.NEAR);


		_btnTabSearch.SetOn(state == STATE.SEARCH);
		_btnTabAllRank.SetOn((state == STATE.TOP) || (state == STATE.NEAR));

		if (state == STATE.TOP)
		{
			_gridReuse.ResetPosition(GuildManager.instance._guildRankInfo._lstTopRank.Count);

			SetOwnerGuildInfo(false);
		}
		else if (state == STATE.NEAR)
		{
			SetGridOwnerNear();
			SetOwnerGuildInfo(true);
		}
		else if (state == STATE.SEARCH)
		{
			_itemSearchResult.gameObject.SetActive(false);
			_ipSearch.value = string.Empty;
		}
	}

	void SetOwnerGuildInfo(bool nearOwnerGuild)
	{
		GuildInfo info = GuildManager.instance._ownerGuildInfo;
		// NEAR uses MYINFO_MY_AROUND, and any other call uses MYINFO_TOP.
		ITEM_guild_popup_ranking_list.TYPE type = nearOwnerGuild == true ? ITEM_guild_popup_ranking_list.TYPE.MYINFO_MY_AROUND : ITEM_guild_popup_ranking_list.TYPE.MYINFO_TOP;
		_itemOwnerGuildRank.Refresh(info, type);
	}
	
	/// <summary>
	/// Reuses existing grid children by index and instantiates a new row only when there are fewer
	/// children than entries, so rows persist across calls.
	/// </summary>
	void SetGridOwnerNear()
	{
		GameObject prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_RANKING_LIST") as GameObject;

		List<GuildInfo> lstGuildInfoAround = GuildManager.instance._guildRankInfo._lstMyRankAround;
		// Sorts GuildManager's own list in place, highest week_rankpoint first. For example,
		// points 500, 900, 700 become 900, 700, 500, and other readers of the list also see the
		// new order.
		lstGuildInfoAround.Sort((lhs, rhs) =>
		{
			return -lhs.week_rankpoint.CompareTo(rhs.week_rankpoint);
		});

		for (int nIndex = 0; nIndex < lstGuildInfoAround.Count; ++nIndex)
		{
			GuildInfo itmInfo = lstGuildInfoAround[nIndex];

			ITEM_guild_popup_ranking_list item = null;

			if (_gridOwnerNear.transform.childCount > nIndex)
			{
				Transform g = _gridOwnerNear.transform.GetChild(nIndex);
				item = g.GetComponent<ITEM_guild_popup_ranking_list>();
			}
			else
			{
				GameObject go = ResourceManager.Instantiate(prefab, _gridOwnerNear.transform, _gridOwnerNear.gameObject.layer, false);
				item = go.AddComponent<ITEM_guild_popup_ranking_list>();
				item.Initialize(this);
			}
			
			item.Refresh(itmInfo, ITEM_guild_popup_ranking_list.TYPE.NORMAL);
		}

		//초과 목록 비활성화
		for(int i=0; i<_gridOwnerNear.transform.childCount; ++i)
		{
			Transform item = _gridOwnerNear.transform.GetChild(i);
			if (item == null)
				continue;

			// Children beyond the entry count stay as hidden pool rows. For example, 7 children
			// and 5 guilds leaves indices 5 and 6 inactive.
			item.gameObject.SetActive(lstGuildInfoAround.Count > i);
		}

		// Positioning waits for the coroutine, because the grid layout is not settled yet.
		StartCoroutine(CoRefreshGridOwnerNear());
	}

	/// <summary>
	/// At end of frame, repositions the grid and resets the scroll view. It then looks for the
	/// first active row whose guild_seq equals the player's guild seq and moves the scroll bar or
	/// recenters on that row.
	/// </summary>
	IEnumerator CoRefreshGridOwnerNear()
	{		
		//중앙에 배치하기 위해
		yield return new WaitForEndOfFrame();

		//내 길드 인덱스 찾기
		_gridOwnerNear.Reposition();
		_scrollViewOwnerNear.ResetPosition();

		// Stays 0 when no row matches, which leads to the scroll-to-top branch.
		int ownerItemIndex = 0;
		ITEM_guild_popup_ranking_list findItem = null;
		for(int i=0; i< _gridOwnerNear.transform.childCount; ++i)
		{
			Transform item = _gridOwnerNear.transform.GetChild(i);
			if (item == null)
				continue;

			if (item.gameObject.activeSelf == false)
				continue;

			ITEM_guild_popup_ranking_list rankItem = item.GetComponent<ITEM_guild_popup_ranking_list>();
			if (rankItem == null)
				continue;

			if (rankItem._info.guild_seq != GameGlobal.Instance().OwnerGuildSeq)
				continue;

			ownerItemIndex = i;
			findItem = rankItem;
			break;
		}
		
		UIProgressBar sb = _scrollViewOwnerNear.verticalScrollBar;
		// Indices 0 to 3 put the scroll bar at the top. For example, own guild at index 2 gives a
		// value of 0.
		if(ownerItemIndex < 4)
		{
			sb.value = 0.0f;
		}
		else if(_gridOwnerNear.transform.childCount < ownerItemIndex -3)
		{
			sb.value = 1.0f;
		}
		else
		{
			if(findItem != null)
			{
                // center
            	UICenterOnChild center = util.GetOrAddComponent<UICenterOnChild>(findItem.gameObject);
            	// Disabled so that it centers only on the explicit Recenter call below.
            	center.enabled = false;
            	center.Recenter();
			}
		}		
	}

	/// <summary>
	/// A null search result shows the GUILD_SEARCH_NONE toast and hides the row. Otherwise the row
	/// is refreshed and shown.
	/// </summary>
	void OnFinishSearch()
	{
		// Unity's overloaded == makes this true for a destroyed popup, so a reply that arrives
		// after closing is ignored.
		if (this == null || gameObject == null)
			return;

		GuildInfo info = GuildManager.instance._searchResultGuildInfo;

		if (info == null)
		{
			PopupManager.ShowToastID("GUILD_SEARCH_NONE");

			_itemSearchResult.gameObject.SetActive(false);

			return;
		}

		_itemSearchResult.gameObject.SetActive(true);
		_itemSearchResult.Refresh(info, ITEM_guild_popup_ranking_list.TYPE.NORMAL);
		_itemSearchResult.gameObject.SetActive(true);
	}

	/// <summary>
	/// Both the Enter key and the search button route here. Empty or whitespace-only input sends
	/// nothing, but the untrimmed text is what gets sent. The toggle on means search by guild name,
	/// off means search by master name.
	/// </summary>
	void OnSubmit()
	{
		if (_ipSearch.value.Trim().Length == 0)
			return;

		if (_tgGuildName.value)
		{
			GuildManager.instance.SendGuildSearchByGuildName(OnFinishSearch, _ipSearch.value);
		}
		else
		{
			GuildManager.instance.SendGuildSearchByMasterName(OnFinishSearch, _ipSearch.value);
		}
	}

	void OnButton_btn_close(GameObject goBtn)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	/// <summary>
	/// The all-rank tab always returns to TOP, not NEAR.
	/// </summary>
	void OnButton_btn_tab_allrank(GameObject goBtn)
	{
		SetState(STATE.TOP);
	}

	void OnButton_btn_tab_search(GameObject goBtn)
	{
		SetState(STATE.SEARCH);
	}

	void OnButton_btn_search(GameObject goBtn)
	{
		OnSubmit();
	}
}
