/*
 * Runs a screen that lists completion entries under several tabs, plus a separate continuous list
 * of item groups, each in its own reusable scroll grid. Awake wires the tab buttons, both grids
 * and two reward-skip overlays. OnEnable resets state, fills the NO_LIMIT tab, then switches to
 * the tab set in UI-define data. Every tab change goes through SetTab, which picks the visible
 * grid, lights one button and rebuilds the sorted list that the grid callbacks read by index. Each
 * LateUpdate watches the shared complete-item manager: an expired timed entry marks it dirty, and
 * a dirty manager causes a rebuild, a tab switch or a return to the lobby.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GodLib;

public class GUIcomplete : UIRootEx
{
	private const string COMPLETE_MAIN_PREFAB = "Prefab/GUI/Complete/COMPLETE_MAIN_LIST";
	private const string COMPLETE_MAIN_CONTINUE_PREFAB = "Prefab/GUI/Complete/COMPLETE_MAIN_LIST_CONTINUE";

	/// <summary>
	/// Wraps one tab button: its root object, its on/off visuals and its reward mark, each found by
	/// child name. If a child is missing, the setter that uses it does nothing.
	/// </summary>
	private class BtnTab
	{
		public GameObject _Go;
		private GameObject _goOn;
		private GameObject _goOff;
		private GameObject _go_exist_complete;

		public void Init(GameObject go)
		{
			_Go = go;
			_goOn = util.Find(go, "on");
			_goOff = util.Find(go, "off");
			_go_exist_complete = util.Find(go, "ico_reward");
		}

		public void SetActive(bool flag)
		{
			if (_goOn != null && _goOff != null)
			{
				_goOn.SetActive(flag);
				_goOff.SetActive(!flag);
			}
		}

		public void ExistComplete(bool exist)
		{
			if (_go_exist_complete != null)
			{
				_go_exist_complete.SetActive(exist);
			}
		}
	}

	/// <summary>
	/// NONE means no tab is selected yet. SetTab skips a tab equal to this value, so resetting it
	/// to NONE makes the next SetTab call run.
	/// </summary>
	private UIDefine.CompleteTab _current_complete_tab = UIDefine.CompleteTab.NONE;
	/// <summary>
	/// Set at the end of InitData. Until then, the dirty handling in LateUpdate is skipped.
	/// </summary>
	private bool _init_data;
	private GameObject _go_reward_effect_skip;
	private GameObject _go_reward_effect_skip_uiClipping;
	/// <summary>
	/// This and the next field hold the row whose reward effect is playing. The reward methods set
	/// at most one of them and clear the other. The skip button uses them to cut the effect short.
	/// </summary>
	private COMPLETE_complete_item_main _recieveRewardcompleteItem;
	private COMPLETE_complete_item_main_continue _recieveRewardMakeItem;
	/// <summary>
	/// Filled once in InitComponent with seven tabs. UpdateTabMark indexes it directly with the
	/// manager's map keys and with CONTINUE, so each of those keys needs an entry here.
	/// </summary>
	private Dictionary<UIDefine.CompleteTab, BtnTab> _tabButtonMap = new Dictionary<UIDefine.CompleteTab, BtnTab>();

	/// <summary>
	/// Groups the parts of one scroll list: the grid transform whose children are the pooled rows,
	/// the scroll view, the grid layout and the reuse pool.
	/// </summary>
	private class ScrollViewData
	{
		public Transform _scroll_view_root;
		public UIScrollView _scroll_view;
		public UIGrid _scroll_view_grid;
		public UIGridReuse _gridReuse;
	}

	private ScrollViewData _uiCompleteScrollViewData = new ScrollViewData();
	private ScrollViewData _uiMakeItemScrollViewData = new ScrollViewData();

	/// <summary>
	/// Index of the last completion entry whose reward was started. MoveScroll scrolls back to its
	/// row after a rebuild.
	/// </summary>
	private string _lastRecieveRewardIndex = string.Empty;
	/// <summary>
	/// Rebuilt by UpdateData. The grid callbacks read it by position, so its count must match the
	/// count passed to ResetPosition.
	/// </summary>
	private List<CompleteInfo> _sortedCompleteList = new List<CompleteInfo>();
	private List<MakeItemGroup> _sortedMakeItemGroupList = new List<MakeItemGroup>();

	protected override void Awake()
	{
		base.Awake();

		InitComponent();
	}

	private void InitComponent()
	{
		GameObject back = util.Find(this.gameObject, "AnchorTopLeft/title_title/btn_back");
		UIEventListener.Get(back).onClick = OnButton_btn_back;

		BtnTab btnTab;

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_normal"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_no_limit;
		_tabButtonMap.Add(UIDefine.CompleteTab.NO_LIMIT, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_character"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_limit_character;
		_tabButtonMap.Add(UIDefine.CompleteTab.LIMIT_CHARACTER, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_skillcard"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_limit_skill_card;
		_tabButtonMap.Add(UIDefine.CompleteTab.LIMIT_SKILL_CARD, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_event"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_limit_season;
		_tabButtonMap.Add(UIDefine.CompleteTab.LIMIT_SEASON, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_session"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_limit;
		_tabButtonMap.Add(UIDefine.CompleteTab.LIMIT, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_vip"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_limit_vip;
		_tabButtonMap.Add(UIDefine.CompleteTab.LIMIT_VIP, btnTab);

		btnTab = new BtnTab();
		btnTab.Init(util.Find(gameObject, "Anchor/tab/Tap_btn_continue"));
		UIEventListener.Get(btnTab._Go).onClick = OnButton_btn_tab_continue;
		_tabButtonMap.Add(UIDefine.CompleteTab.CONTINUE, btnTab);

		GameObject btn_book = util.Find(gameObject, "btn_book");
		UIEventListener.Get(btn_book).onClick = OnButton_btn_book;

		// Horizontal arrangement with maxPerLine 1 gives one cell per line. Because of that, a
		// grid line number equals the item's position, which MoveToLine in MoveScroll relies on.
		_uiCompleteScrollViewData._scroll_view_root = util.Find(this.gameObject, "Anchor/complete_item_list/Grid").transform;
		_uiCompleteScrollViewData._scroll_view = util.GetComponent<UIScrollView>(this.gameObject, "Anchor/complete_item_list");
		_uiCompleteScrollViewData._scroll_view_grid = util.GetComponent<UIGrid>(this.gameObject, "Anchor/complete_item_list/Grid");
		_uiCompleteScrollViewData._scroll_view_grid.arrangement = UIGrid.Arrangement.Horizontal;
		_uiCompleteScrollViewData._scroll_view_grid.maxPerLine = 1;
		_uiCompleteScrollViewData._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "Anchor/complete_item_list/Grid"));
		_uiCompleteScrollViewData._gridReuse._Prefab = ResourceManager.Load(COMPLETE_MAIN_PREFAB) as GameObject;
		_uiCompleteScrollViewData._gridReuse.Initialize(OnItemActive);

		_uiMakeItemScrollViewData._scroll_view_root = util.Find(this.gameObject, "Anchor/complete_item_list_continuous/Grid").transform;
		_uiMakeItemScrollViewData._scroll_view = util.GetComponent<UIScrollView>(this.gameObject, "Anchor/complete_item_list_continuous");
		_uiMakeItemScrollViewData._scroll_view_grid = util.GetComponent<UIGrid>(this.gameObject, "Anchor/complete_item_list_continuous/Grid");
		_uiMakeItemScrollViewData._scroll_view_grid.arrangement = UIGrid.Arrangement.Horizontal;
		_uiMakeItemScrollViewData._scroll_view_grid.maxPerLine = 1;
		_uiMakeItemScrollViewData._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "Anchor/complete_item_list_continuous/Grid"));
		_uiMakeItemScrollViewData._gridReuse._Prefab = ResourceManager.Load(COMPLETE_MAIN_CONTINUE_PREFAB) as GameObject;
		_uiMakeItemScrollViewData._gridReuse.Initialize(OnContinueItemActive);

		_go_reward_effect_skip = util.Find(gameObject, "Reward_effect_Input");
		// Both overlays route to the same skip handler and start hidden. They are shown only while
		// a reward effect plays.
		UIEventListener.Get(_go_reward_effect_skip).onClick = OnButton_btn_reward_effect_skip;
		_go_reward_effect_skip.SetActive(false);

		_go_reward_effect_skip_uiClipping = util.Find(gameObject, "Reward_effect_Input_clipping");
		UIEventListener.Get(_go_reward_effect_skip_uiClipping).onClick = OnButton_btn_reward_effect_skip;
		_go_reward_effect_skip_uiClipping.SetActive(false);

		// Points the clipping viewport at the UI root camera held by GUIManager.
		UIViewport viewport = util.GetComponent<UIViewport>(gameObject, "Anchor/CameraClipping");
		viewport.sourceCamera = GUIManager.Instance._CameraUIRoot;
	}

	/// <summary>
	/// Called by the reuse pool when a pooled row is shown for a data position. It binds the row to
	/// the entry at the same position in _sortedCompleteList.
	/// </summary>
	private void OnItemActive(int index, GameObject itm_object)
	{
		COMPLETE_complete_item_main script = util.GetOrAddComponent<COMPLETE_complete_item_main>(itm_object);

		if (script == null)
		{
			return;
		}

		script.InitData(_sortedCompleteList[index]);
	}
	
	/// <summary>
	/// Same as OnItemActive, but for the continuous grid and _sortedMakeItemGroupList.
	/// </summary>
	private void OnContinueItemActive(int index, GameObject itm_object)
	{
		COMPLETE_complete_item_main_continue script = util.GetOrAddComponent<COMPLETE_complete_item_main_continue>(itm_object);
		
		if (script == null)
		{
			return;
		}

		script.InitData(_sortedMakeItemGroupList[index]);
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Cleared before InitData, which then sets NO_LIMIT directly without calling SetTab.
		_current_complete_tab = UIDefine.CompleteTab.NONE;

		_recieveRewardcompleteItem = null;

		_lastRecieveRewardIndex = string.Empty;

		InitData();
		// 윈도우 백버튼
		BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_back" );

		_uiCompleteScrollViewData._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "Anchor/complete_item_list/Grid"));
		_uiCompleteScrollViewData._gridReuse._Prefab = ResourceManager.Load(COMPLETE_MAIN_PREFAB) as GameObject;
		_uiCompleteScrollViewData._gridReuse.Initialize(OnItemActive);
		
		_uiMakeItemScrollViewData._scroll_view_root = util.Find(this.gameObject, "Anchor/complete_item_list_continuous/Grid").transform;
		_uiMakeItemScrollViewData._scroll_view = util.GetComponent<UIScrollView>(this.gameObject, "Anchor/complete_item_list_continuous");
		_uiMakeItemScrollViewData._scroll_view_grid = util.GetComponent<UIGrid>(this.gameObject, "Anchor/complete_item_list_continuous/Grid");
		_uiMakeItemScrollViewData._scroll_view_grid.arrangement = UIGrid.Arrangement.Horizontal;
		_uiMakeItemScrollViewData._scroll_view_grid.maxPerLine = 1;
		_uiMakeItemScrollViewData._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(this.gameObject, "Anchor/complete_item_list_continuous/Grid"));
		_uiMakeItemScrollViewData._gridReuse._Prefab = ResourceManager.Load(COMPLETE_MAIN_CONTINUE_PREFAB) as GameObject;
		_uiMakeItemScrollViewData._gridReuse.Initialize(OnContinueItemActive);

		// The stored number is a child position under the tab grid. If it resolves to NO_LIMIT,
		// SetTab returns at once, because InitData has already shown that tab.
		int default_complete_tab_num = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.COMPLETE_DEFAULT_TAB);
		SetTab( GetCompleteTabByTabNum(default_complete_tab_num) );

		// Refreshes the panel above each grid after its list has been rebuilt.
		UIPanel scroll_view_panel = _uiCompleteScrollViewData._gridReuse.transform.GetComponentInParent<UIPanel>();
		
		if (scroll_view_panel != null)
		{
			scroll_view_panel.Refresh();
		}
		
		UIPanel scroll_view_panel2 = _uiMakeItemScrollViewData._gridReuse.transform.GetComponentInParent<UIPanel>();
		
		if (scroll_view_panel2 != null)
		{
			scroll_view_panel2.Refresh();
		}

		// Reports the screen visit to the mission manager with the MLT_MOVE_COMPLETE log type.
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_MOVE_COMPLETE);
	}

	/// <summary>
	/// Maps a position in the tab grid's child order to a tab. It takes the child at that position
	/// and matches the child's name against the registered buttons' object names. For example, if
	/// child 2 is named Tap_btn_skillcard, the result is LIMIT_SKILL_CARD. A null child or an
	/// unmatched name falls back to NO_LIMIT.
	/// </summary>
	private UIDefine.CompleteTab GetCompleteTabByTabNum(int num)
	{
		UIGrid uiGrid = util.GetComponent<UIGrid>(gameObject, "Anchor/tab");
		Transform child = uiGrid.GetChild(num);

		if (child == null)
		{
			return UIDefine.CompleteTab.NO_LIMIT;
		}

		string childName = child.gameObject.name;

		foreach (var node in _tabButtonMap)
		{
			if (node.Value._Go.name.Equals(childName))
			{
				return node.Key;
			}
		}

		return UIDefine.CompleteTab.NO_LIMIT;
	}

	/// <summary>
	/// Ignores a request for the tab already shown. Otherwise it shows the make-item grid only for
	/// CONTINUE, unlights every button before lighting the chosen one, and rebuilds that tab's
	/// list.
	/// </summary>
	private void SetTab(UIDefine.CompleteTab complete_tab)
	{
		if (_current_complete_tab == complete_tab)
		{
			return;
		}

		_current_complete_tab = complete_tab;

		if (_current_complete_tab == UIDefine.CompleteTab.CONTINUE)
		{
			_uiMakeItemScrollViewData._scroll_view.gameObject.SetActive( true );
			_uiCompleteScrollViewData._scroll_view.gameObject.SetActive( false );
		}
		else
		{
			_uiCompleteScrollViewData._scroll_view.gameObject.SetActive( true );
			_uiMakeItemScrollViewData._scroll_view.gameObject.SetActive( false );
		}

		foreach(var node in _tabButtonMap)
		{
			node.Value.SetActive( false );
		}

		ActiveBtnTab(_current_complete_tab);

		UpdateData(_current_complete_tab);
	}

	private void ActiveBtnTab(UIDefine.CompleteTab completeTab)
	{
		if (_tabButtonMap.ContainsKey(completeTab))
		{
			_tabButtonMap[completeTab].SetActive(true);
		}
	}

	/// <summary>
	/// The expiry check runs after the dirty handling. An expiry found in this frame therefore sets
	/// the dirty flag and is processed in the next frame.
	/// </summary>
	private void LateUpdate()
	{
		PostUpdateCompleteData();
		PostUpdateCompleteLifeTime();
	}

	/// <summary>
	/// Handles each dirty state of the manager once. It refreshes the current tab if it still has
	/// content, otherwise it moves to the first tab in the manager's map that has completions. If
	/// neither works, it leaves for the lobby. It then confirms the current tab (which SetTab may
	/// have just changed), redraws every tab mark and clears the dirty flag last.
	/// </summary>
	private void PostUpdateCompleteData()
	{
		if (_init_data == false)
		{
			return;
		}

		if (GameGlobal.Instance()._completeItemManager.IsDirty() == true)
		{
			bool hasTabToShow = false;

			// The continuous tab checks for make items, not for completions. When none remain, it
			// falls back to the completion tabs.
			if (_current_complete_tab == UIDefine.CompleteTab.CONTINUE)
			{
				if (GameGlobal.Instance()._completeItemManager.IsExistMakeItem())
				{
					UpdateData(_current_complete_tab);

					hasTabToShow = true;
				}
				else
				{
					foreach(var node in GameGlobal.Instance()._completeItemManager._completeItemInfoMap)
					{
						if (GameGlobal.Instance()._completeItemManager.IsExistComplete(node.Key))
						{
							hasTabToShow = true;

							SetTab(node.Key);

							break;
						}
					}
				}
			}
			else
			{
				if (GameGlobal.Instance()._completeItemManager.IsExistComplete(_current_complete_tab))
				{
					UpdateData(_current_complete_tab);
					// After a rebuild, scrolls back to the row whose reward was just taken, if
					// that entry still counts as complete.
					MoveScroll();

					hasTabToShow = true;
				}
				else
				{
					foreach(var node in GameGlobal.Instance()._completeItemManager._completeItemInfoMap)
					{
						if (GameGlobal.Instance()._completeItemManager.IsExistComplete(node.Key))
						{
							SetTab(node.Key);

							hasTabToShow = true;

							break;
						}
					}
				}
			}

			// Reached when the current tab is empty and no tab in the manager's map has
			// completions.
			if (hasTabToShow == false)
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
			}

			GameGlobal.Instance()._completeItemManager.UpdateConfirm(_current_complete_tab);

			UpdateTabMark(UIDefine.CompleteTab.NONE);

			GameGlobal.Instance()._completeItemManager.DirtyClear();
		}
	}

	/// <summary>
	/// Runs only on the timed tabs. It scans the shown entries, and the first one whose startEnd is
	/// positive and not after the current UTC time marks the manager dirty, which ends the scan.
	/// For example, with startEnd 1000 and a current time of 1000, remainTime is 0 and the dirty
	/// flag is set.
	/// </summary>
	private void PostUpdateCompleteLifeTime()
	{
		if (_current_complete_tab == UIDefine.CompleteTab.LIMIT ||
			_current_complete_tab == UIDefine.CompleteTab.LIMIT_VIP ||
				_current_complete_tab == UIDefine.CompleteTab.LIMIT_CHARACTER ||
					_current_complete_tab == UIDefine.CompleteTab.LIMIT_SKILL_CARD ||
						_current_complete_tab == UIDefine.CompleteTab.LIMIT_SEASON)
		{
			int count = _sortedCompleteList.Count;

			for (int i = 0; i < count; i++)
			{
				CompleteInfo info = _sortedCompleteList[i];

				if (info != null && info._complete_item_info.startEnd > 0)
				{
					long remainTime = info._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

					if (remainTime <= 0)
					{
						GameGlobal.Instance()._completeItemManager.Dirty();
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Computes the remaining time for one key. If it is zero or less, the key is removed from the
	/// map. When the key is absent, remain_time keeps its incoming value.
	/// </summary>
	private void UpdateRemainTime(string complete_key, ref Dictionary<string, CompleteInfo> complete_item_info_map, ref long remain_time)
	{
		if (complete_item_info_map.ContainsKey(complete_key))
		{
			remain_time = complete_item_info_map[complete_key]._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

			if (remain_time <= 0)
			{
				complete_item_info_map.Remove(complete_key);
			}		
		}
	}

	/// <summary>
	/// Shows NO_LIMIT without going through SetTab: the completion grid is visible and only that
	/// button is lit. It builds the list, confirms NO_LIMIT in the manager, redraws all marks, and
	/// only then enables the LateUpdate processing.
	/// </summary>
	private void InitData()
	{
		_current_complete_tab = UIDefine.CompleteTab.NO_LIMIT;

		_uiCompleteScrollViewData._scroll_view.gameObject.SetActive( true );
		_uiMakeItemScrollViewData._scroll_view.gameObject.SetActive( false );

		foreach(var node in _tabButtonMap)
		{
			if (node.Key == _current_complete_tab)
			{
				node.Value.SetActive( true );
			}
			else
			{
				node.Value.SetActive( false );
			}
		}

		UpdateData(_current_complete_tab);

		GameGlobal.Instance()._completeItemManager.UpdateConfirm(UIDefine.CompleteTab.NO_LIMIT);

		UpdateTabMark(UIDefine.CompleteTab.NONE);

		_init_data = true;
	}

	/// <summary>
	/// Removes each entry that is not complete from the manager's confirm list, by entry index.
	/// </summary>
	private void UpdateOtherTabConfirm(ref List<CompleteInfo> completeItemInfoList)
	{
		int count = completeItemInfoList.Count;

		for (int i = 0; i < count; i++)
		{
			CompleteInfo info = completeItemInfoList[i];

			if (info.IsComplete() == false)
			{
				GameGlobal.Instance()._completeItemManager.RemoveConfirmList(info._complete_item_info.index);
			}
		}
	}

	/// <summary>
	/// Shows the tab's mark when any entry inside its time window is complete and not yet
	/// confirmed. An entry is inside the window when a positive startTime is strictly in the past
	/// and a positive startEnd is strictly in the future. For example, with startTime 500 and a
	/// current time of 500, the difference is 0, so the entry is skipped.
	/// </summary>
	private void UpdateTabMarkList(List<CompleteInfo> completeItemInfoList, BtnTab btn_tab)
	{
		btn_tab.ExistComplete(false);

		int count = completeItemInfoList.Count;

		for (int i = 0; i < count; i++)
		{
			CompleteInfo info = completeItemInfoList[i];

			if (info._complete_item_info.startTime > 0)
			{
				long remainTime = TimeManager.GetCurrntUTCTime() - info._complete_item_info.startTime;

				if (remainTime <= 0)
				{
					continue;
				}
			}
			
			if (info._complete_item_info.startEnd > 0)
			{
				long remainTime = info._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

				if (remainTime <= 0)
				{
					continue;
				}
			}

			if (info.IsComplete() == true && GameGlobal.Instance()._completeItemManager.IsConfirm(info._complete_item_info.index) == false)
			{
				btn_tab.ExistComplete( true );

				break;
			}
		}
	}

	/// <summary>
	/// With NONE, every tab in the manager's map gets its mark recomputed. Otherwise only the
	/// matching tab does. The CONTINUE mark is always set from the manager's IsExistReward.
	/// </summary>
	private void UpdateTabMark(UIDefine.CompleteTab complete_tab = UIDefine.CompleteTab.NONE)
	{
		Dictionary<UIDefine.CompleteTab, List<CompleteInfo>>.Enumerator enumerator = GameGlobal.Instance()._completeItemManager._completeItemInfoMap.GetEnumerator();

		while (enumerator.MoveNext())
		{
			if (complete_tab == UIDefine.CompleteTab.NONE)
			{
				UpdateTabMarkList( enumerator.Current.Value, _tabButtonMap[enumerator.Current.Key] );
			}
			else
			{
				if (enumerator.Current.Key == complete_tab)
				{
					UpdateTabMarkList( enumerator.Current.Value, _tabButtonMap[enumerator.Current.Key] );
				}
			}
		}

		bool exist = GameGlobal.Instance()._completeItemManager.IsExistReward(UIDefine.CompleteTab.CONTINUE);

		_tabButtonMap[UIDefine.CompleteTab.CONTINUE].ExistComplete(exist);
	}

	/// <summary>
	/// Goes back to the previous scene. This handler is also registered with BackButtonController
	/// by name in OnEnable.
	/// </summary>
	private void OnButton_btn_back(GameObject btnobj)
	{
		GameGlobal.Instance().PrevScene();
	}

	/// <summary>
	/// Each tab handler switches only when the manager reports entries for that tab. Otherwise it
	/// shows the toast string for the "Craft_Nolist" key.
	/// </summary>
	private void OnButton_btn_tab_no_limit(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.NO_LIMIT))
		{
			SetTab(UIDefine.CompleteTab.NO_LIMIT);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	private void OnButton_btn_tab_limit_character(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.LIMIT_CHARACTER))
		{
			SetTab(UIDefine.CompleteTab.LIMIT_CHARACTER);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	private void OnButton_btn_tab_limit_skill_card(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.LIMIT_SKILL_CARD))
		{
			SetTab(UIDefine.CompleteTab.LIMIT_SKILL_CARD);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	private void OnButton_btn_tab_limit_season(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.LIMIT_SEASON))
		{
			SetTab(UIDefine.CompleteTab.LIMIT_SEASON);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	private void OnButton_btn_tab_limit(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.LIMIT))
		{
			SetTab(UIDefine.CompleteTab.LIMIT);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	private void OnButton_btn_tab_limit_vip(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistComplete(UIDefine.CompleteTab.LIMIT_VIP))
		{
			SetTab(UIDefine.CompleteTab.LIMIT_VIP);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	/// <summary>
	/// The continuous tab tests for make items instead of completions.
	/// </summary>
	private void OnButton_btn_tab_continue(GameObject btnobj)
	{
		if (GameGlobal.Instance()._completeItemManager.IsExistMakeItem())
		{
			SetTab(UIDefine.CompleteTab.CONTINUE);
		}
		else
		{
			PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Nolist"));
		}
	}

	/// <summary>
	/// Opens the CRAFT popup.
	/// </summary>
	private void OnButton_btn_book(GameObject btnobj)
	{
		PopupManager.ShowPopupEx(new PopupInfo()
		                         {
			popupType = PopupManager.POPUPTYPE.CRAFT,
		});
	}

	/// <summary>
	/// Resets the grid that belongs to the tab, using the count of the list that feeds that grid.
	/// The row callbacks are then asked only for positions inside that list.
	/// </summary>
	private void Refresh(UIDefine.CompleteTab completeTab)
	{
		if (completeTab == UIDefine.CompleteTab.CONTINUE)
		{
			_uiMakeItemScrollViewData._gridReuse.ResetPosition(_sortedMakeItemGroupList.Count);
		}
		else
		{
			_uiCompleteScrollViewData._gridReuse.ResetPosition(_sortedCompleteList.Count);
		}
	}

	private void MoveScroll()
	{
		CompleteInfo completeInfo = GameGlobal.Instance()._completeItemManager.GetCompleteInfo(_lastRecieveRewardIndex);

		if (completeInfo != null)
		{
			if (completeInfo.IsComplete() == true)
			{
				int childIndex = 0;

				for (int i = 0; i < _uiCompleteScrollViewData._scroll_view_root.childCount; i++)
				{
					Transform itemTransform = _uiCompleteScrollViewData._scroll_view_root.GetChild(i);

					if (itemTransform == null)
					{
						continue;
					}

					if (itemTransform.gameObject.activeSelf == true)
					{
						COMPLETE_complete_item_main script = itemTransform.GetComponent<COMPLETE_complete_item_main>();

						if (script == null)
						{
							continue;
						}

						if (script.GetIndex() == _lastRecieveRewardIndex)
						{
							_uiCompleteScrollViewData._gridReuse.MoveToLine(childIndex, UIGridReuse.LINE_PIVOT.TOP);
							break;
						}

						childIndex++;
					}
				}
			}
		}
	}

	/// <summary>
	/// CONTINUE builds one list: the limited groups first, then the unlimited ones, each in the
	/// manager's order. A group is skipped when a positive endTime has passed or a positive
	/// startTime has not yet passed. The other tabs rebuild _sortedCompleteList from the manager's
	/// list for that tab. Both paths finish by resetting the grid.
	/// </summary>
	private void UpdateData(UIDefine.CompleteTab completeTab)
	{
		if (completeTab == UIDefine.CompleteTab.CONTINUE)
		{
			_sortedMakeItemGroupList.Clear();

			int count = GameGlobal.Instance()._completeItemManager._makeItemLimitList.Count;
			
			for (int i = 0; i < count; i++)
			{
				MakeItemGroup group = GameGlobal.Instance()._completeItemManager._makeItemLimitList[i];

				if (group._makeItemInfo.endTime > 0)
				{
					long remainTime = group._makeItemInfo.endTime - TimeManager.GetCurrntUTCTime();

					if (remainTime <= 0)
					{
						continue;
					}
				}
				
				if (group._makeItemInfo.startTime > 0)
				{
					long remainTime = TimeManager.GetCurrntUTCTime() - group._makeItemInfo.startTime;
					
					if (remainTime <= 0)
					{
						continue;
					}
				}

				// Sets the group's view index to the first detail whose index is greater than
				// _orderIndex. For example, with details 1, 2 and 3 and _orderIndex 1, it becomes
				// 2. If no detail qualifies, the previous value stays. This writes into the group
				// object held by the manager.
				int detailCount = group._makeItemDetailList.Count;

				for (int j = 0; j < detailCount; j++)
				{
					if (group._makeItemDetailList[j]._makeItemDetailInfo.index > group._orderIndex)
					{
						group._detailInfoViewIndex = group._makeItemDetailList[j]._makeItemDetailInfo.index;
						break;
					}
				}

				_sortedMakeItemGroupList.Add(group);
			}

			count = GameGlobal.Instance()._completeItemManager._makeItemNoLimitList.Count;

			for (int i = 0; i < count; i++)
			{
				MakeItemGroup group = GameGlobal.Instance()._completeItemManager._makeItemNoLimitList[i];

				if (group._makeItemInfo.endTime > 0)
				{
					long remainTime = group._makeItemInfo.endTime - TimeManager.GetCurrntUTCTime();
					
					if (remainTime <= 0)
					{
						continue;
					}
				}

				if (group._makeItemInfo.startTime > 0)
				{
					long remainTime = TimeManager.GetCurrntUTCTime() - group._makeItemInfo.startTime;
					
					if (remainTime <= 0)
					{
						continue;
					}
				}

				int detailCount = group._makeItemDetailList.Count;

				for (int j = 0; j < detailCount; j++)
				{
					if (group._makeItemDetailList[j]._makeItemDetailInfo.index > group._orderIndex)
					{
						group._detailInfoViewIndex = group._makeItemDetailList[j]._makeItemDetailInfo.index;
						break;
					}
				}

				_sortedMakeItemGroupList.Add(group);
			}

			Refresh(completeTab);
		}
		else
		{
			List<CompleteInfo> completeItemInfoList = null;

			if (GameGlobal.Instance()._completeItemManager._completeItemInfoMap.ContainsKey(completeTab))
			{
				completeItemInfoList = GameGlobal.Instance()._completeItemManager._completeItemInfoMap[completeTab];
			}

			// For a tab missing from the manager's map, an error is logged and the previous list
			// and grid are left as they were.
			if (completeItemInfoList == null)
			{
				MLog.LogError("[GUIcompletet] completeDataInfoList == null" + completeTab);
				return;
			}

			_sortedCompleteList.Clear();

			List<CompleteInfo> impossibleList = new List<CompleteInfo>();
			List<CompleteInfo> possibleList = new List<CompleteInfo>();

			List<string> removeList = new List<string>();

			// Entries that have ended, or have not started, are marked for removal. The rest are
			// split into complete and not-complete entries.
			for (int i = 0; i < completeItemInfoList.Count; i++)
			{
				CompleteInfo info = completeItemInfoList[i];

				if (info._complete_item_info.startEnd > 0)
				{
					long remainTime = info._complete_item_info.startEnd - TimeManager.GetCurrntUTCTime();

					if (remainTime <= 0)
					{
						removeList.Add(info._complete_item_info.index);
						continue;
					}
				}

				if (info._complete_item_info.startTime > 0)
				{
					long remainTime = TimeManager.GetCurrntUTCTime() - info._complete_item_info.startTime;
					
					if (remainTime <= 0)
					{
						removeList.Add(info._complete_item_info.index);
						continue;
					}
				}

				if (info.IsComplete() == true)
				{
					impossibleList.Add(info);
				}
				else
				{
					possibleList.Add(info);
				}
			}

			// Removal happens after the scan so the list being walked stays intact. It deletes
			// from the manager's own list, taking the first entry found with each index.
			for (int i = 0; i < removeList.Count; i++)
			{
				completeItemInfoList.Remove(completeItemInfoList.Find(x => x._complete_item_info.index == removeList[i]));
			}

			// Complete entries come first, then the others, each group keeping the manager's
			// order.
			for (int i = 0; i < impossibleList.Count; i++)
			{
				_sortedCompleteList.Add(impossibleList[i]);
			}

			for (int i = 0; i < possibleList.Count; i++)
			{
				_sortedCompleteList.Add(possibleList[i]);
			}

			Refresh(completeTab);
		}
	}

	/// <summary>
	/// Hides the overlays first, so if no active row matches the index, nothing stays shown or
	/// tracked. On a match, it records the index for MoveScroll, shows both overlays and tracks the
	/// row. It then starts the row's effect with a callback that hides the overlays and clears both
	/// trackers. Only the first matching row is used.
	/// </summary>
	public void RecieveReward(string complete_index)
	{
		ScrollViewData scrollViewData = _uiCompleteScrollViewData;

		_go_reward_effect_skip.SetActive( false );
		_go_reward_effect_skip_uiClipping.SetActive(false);

		for (int i = 0; i < scrollViewData._scroll_view_root.childCount; i++)
		{
			Transform itemTransform = scrollViewData._scroll_view_root.GetChild(i);

			if (itemTransform == null)
			{
				continue;
			}

			if (itemTransform.gameObject.activeSelf == true)
			{
				COMPLETE_complete_item_main script = itemTransform.GetComponent<COMPLETE_complete_item_main>();

				if (script == null)
				{
					continue;
				}

				if (script.GetIndex() == complete_index)
				{
					_lastRecieveRewardIndex = complete_index;

					_go_reward_effect_skip.SetActive( true );
					_go_reward_effect_skip_uiClipping.SetActive(true);

					_recieveRewardcompleteItem = script;
					_recieveRewardMakeItem = null;

					script.RecieveReward( delegate() { _go_reward_effect_skip.SetActive( false ); _go_reward_effect_skip_uiClipping.SetActive(false); _recieveRewardcompleteItem = null; _recieveRewardMakeItem = null; } );

					break;
				}
			}
		}
	}

	/// <summary>
	/// Same flow on the continuous grid, matched by group index. The order index is passed through
	/// to the row. _lastRecieveRewardIndex is not changed here.
	/// </summary>
	public void RecieveMakeItemReward(string groupIndex, int orderIndex)
	{
		ScrollViewData scrollViewData = _uiMakeItemScrollViewData;
		
		_go_reward_effect_skip.SetActive( false );
		_go_reward_effect_skip_uiClipping.SetActive(false);
		
		for (int i = 0; i < scrollViewData._scroll_view_root.childCount; i++)
		{
			Transform itemTransform = scrollViewData._scroll_view_root.GetChild(i);
			
			if (itemTransform == null)
			{
				continue;
			}
			
			if (itemTransform.gameObject.activeSelf == true)
			{
				COMPLETE_complete_item_main_continue script = itemTransform.GetComponent<COMPLETE_complete_item_main_continue>();
				
				if (script == null)
				{
					continue;
				}
				
				if (script.GetIndex() == groupIndex)
				{
					_go_reward_effect_skip.SetActive( true );
					_go_reward_effect_skip_uiClipping.SetActive(true);

					_recieveRewardcompleteItem = null;
					_recieveRewardMakeItem = script;

					script.RecieveReward(orderIndex, delegate() { _go_reward_effect_skip.SetActive( false ); _go_reward_effect_skip_uiClipping.SetActive(false); _recieveRewardcompleteItem = null; _recieveRewardMakeItem = null; } );
					
					break;
				}
			}
		}
	}

	/// <summary>
	/// Skips the effect of whichever row is tracked and clears that tracker. It hides both overlays
	/// even when nothing was tracked.
	/// </summary>
	private void OnButton_btn_reward_effect_skip(GameObject btn_obj)
	{
		if (_recieveRewardcompleteItem != null)
		{
			_recieveRewardcompleteItem.SkipEffect();

			_recieveRewardcompleteItem = null;
		}

		if (_recieveRewardMakeItem != null)
		{
			_recieveRewardMakeItem.SkipEffect();
			
			_recieveRewardMakeItem = null;
		}
		
		_go_reward_effect_skip.SetActive( false );
		_go_reward_effect_skip_uiClipping.SetActive(false);
	}
}
