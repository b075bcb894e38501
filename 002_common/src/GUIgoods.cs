/*
 * Runs the goods inventory screen: it builds a filtered, sorted list of the player's goods from
 * the global inventory and shows it in a reusable scrolling grid, while four tab panels (equip,
 * enchant, transcend, sell) react to item clicks. All flow goes through SetState, which records
 * the mode, shows the matching panel, rebuilds the list with the mode's filter, sorts it and
 * resets the grid. Item clicks either open popups, move the screen to a follow-up state or move
 * goods from the list into a panel. Server replies for locking, inventory extension, gacha and
 * smelting refresh the list and play their results. The sub-panels are created lazily on first
 * access and receive this object through Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIgoods : UIRootEx
{
	/// <summary>
	/// Screen modes, grouped by tab: the three EQUIP values belong to the equip tab,
	/// ENCHANT_SELECT, ENCHANT_SELECT_MATERIAL and SMELT to the enchant tab, the three TRANCEND
	/// values to the transcend tab, and SELL to its own tab; SubComponentShowHide and the filters
	/// in RefreshGoods rely on these groupings.
	/// </summary>
	public enum GOODS_STATE
	{
		NONE = 0,

		// 장착 리스트
		EQUIP,
		EQUIP_LOCK,
		EQUIP_SELCT,

		// 강화 선택 리스트
		ENCHANT_SELECT,

		// 강화 재료 리스트
		ENCHANT_SELECT_MATERIAL,

		// 제련
		SMELT,

		// 승급 선택 리스트
		TRANCEND_SELECT,
		TRANCEND,
		TRANCEND_FULL,

		// 매각
		SELL,
	};

	GOODS_STATE State_;
	/// <summary>
	/// Assigning this property only records the mode and logs it; it does not refresh panels or the
	/// list, so callers that need that must go through SetState instead.
	/// </summary>
	public GOODS_STATE _State 
	{
		get
		{
			return State_;
		}
		set
		{
			State_ = value;
			GodLib.MLog.Log( State_ );
		}		
	}

	/// <summary>
	/// Current sort mode; Sort reads it to repeat the last order, and the sort button handlers read
	/// it to flip between ascending and descending.
	/// </summary>
	public UIDefine.SORT_STATE _sortState = UIDefine.SORT_STATE.NONE;

	/// <summary>
	/// Pairs the "on" and "off" children of a tab button so that exactly one of them is active.
	/// </summary>
	private class TabButton
	{
		public GameObject _GoOn;
		public GameObject _GoOff;

		/// <summary>
		/// Init must run before SetEnable, since SetEnable uses both child references directly.
		/// </summary>
		public void Init(GameObject go)
		{
			_GoOn = util.Find(go, "on");
			_GoOff = util.Find(go, "off");
		}

		public void SetEnable(bool flag)
		{
			_GoOn.SetActive(flag);
			_GoOff.SetActive(!flag);
		}
	}

	private GUIGoodsRight guiGoodsRight__;
	/// <summary>
	/// The right-hand panel holds the shared grid, scroll bar, sort buttons and lock buttons; it is
	/// created under Anchor/pivot_right on first access and handed this object. The next four
	/// properties follow the same lazy pattern for the left-hand tab panels.
	/// </summary>
	public GUIGoodsRight _guiGoodsRight
	{
		get
		{
			if (guiGoodsRight__ == null)
			{
				guiGoodsRight__ = GUIGoodsRight.Create(util.Find(gameObject, "Anchor/pivot_right").transform);
				guiGoodsRight__.Initialize(this);
			}
			return guiGoodsRight__;
		}
	}

	private GUIGoodsEquip guiGoodsEquip__;
	public GUIGoodsEquip _guiGoodsEquip
	{
		get
		{
			if (guiGoodsEquip__ == null)
			{
				guiGoodsEquip__ = GUIGoodsEquip.Create(util.Find(gameObject, "Anchor/Left/pivot_goods_equip").transform);
				guiGoodsEquip__.Initialize(this);
			}
			return guiGoodsEquip__;
		}
	}

	private GUIGoodsEnchant guiGoodsEnchant__;
	public GUIGoodsEnchant _guiGoodsEnchant
	{
		get
		{
			if (guiGoodsEnchant__ == null)
			{
				guiGoodsEnchant__ = GUIGoodsEnchant.Create(util.Find(gameObject, "Anchor/Left/pivot_goods_enchant").transform);
				guiGoodsEnchant__.Initialize(this);
			}
			return guiGoodsEnchant__;
		}
	}

	private GUIGoodsTranscend guiGoodsTranscend__;
	public GUIGoodsTranscend _guiGoodsTranscend
	{
		get
		{
			if (guiGoodsTranscend__ == null)
			{
				guiGoodsTranscend__ = GUIGoodsTranscend.Create(util.Find(gameObject, "Anchor/Left/pivot_goods_transcend").transform);
				guiGoodsTranscend__.Initialize(this);
			}
			return guiGoodsTranscend__;
		}
	}

	private GUIGoodsSell guiGoodsSell__;
	public GUIGoodsSell _guiGoodsSell
	{
		get
		{
			if (guiGoodsSell__ == null)
			{
				guiGoodsSell__ = GUIGoodsSell.Create(util.Find(gameObject, "Anchor/Left/pivot_goods_sell").transform);
				guiGoodsSell__.Initialize(this);
			}
			return guiGoodsSell__;
		}
	}

	bool _firstLoad = false;
	/// <summary>
	/// Filtered view of the inventory that the grid shows; the grid index given to OnGridItemActive
	/// and GetItemByIndex is an index into this list, so the list and the grid count must be kept
	/// in step after every Add or Remove.
	/// </summary>
	public List<Goods> _lstGoods = new List<Goods>();

	TabButton _tabBtnEquip = new TabButton();
	TabButton _tabBtnEnchant = new TabButton();
	TabButton _tabBtnTranscend = new TabButton();
	TabButton _tabBtnSell = new TabButton();
	
	/// <summary>
	/// Shows the size of the unfiltered inventory against the maximum, not the number of goods in
	/// the filtered list.
	/// </summary>
	UILabel _lblGoodsCount;

	bool _initialized = false;

	// ReservedState(정령 인벤토리에서 뽑기 클릭해서 왔을 때 처리를 위한 Var)
	public GOODS_STATE _ReservedState = GOODS_STATE.NONE; 

	/// <summary>
	/// Looks up components only on the first bind, but registers the back button, hides any
	/// leftover smelt animation and refreshes the list on every bind.
	/// </summary>
	public void GUIBind()
	{
		if (_initialized)
			;
		else
		{
			InitComponent();
			_initialized = true;
		}

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f);

		if (_goDirectionSmelt != null)
		{
			_goDirectionSmelt.gameObject.SetActive(false);
		}

		
		Refresh();
	}

	/// <summary>
	/// Must run before any handler or SetState call, because those read the anchors, tab buttons
	/// and count label it stores.
	/// </summary>
	private void InitComponent()
	{
		_goAnchor = util.Find(gameObject, "Anchor");
		_goAnchorTopLeft = util.Find(gameObject, "AnchorTopLeft");
		_goAnchorTopRight = util.Find(gameObject, "AnchorTopRight");

		_lblGoodsCount = util.GetComponent<UILabel>(_goAnchorTopLeft, "count/ico_gold/lblCount");

		_tabBtnEquip.Init(util.Find(_goAnchor, "Left/tab/btn_tab_equip"));
		_tabBtnEnchant.Init(util.Find(_goAnchor, "Left/tab/btn_tab_enchant"));
		_tabBtnTranscend.Init(util.Find(_goAnchor, "Left/tab/btn_tab_transcend"));
		_tabBtnSell.Init(util.Find(_goAnchor, "Left/tab/btn_tab_sell"));

		// extend
		_goBtnExtend = util.Find(_goAnchorTopLeft, "count/btn_extend");
		UIEventListener.Get(_goBtnExtend).onClick = OnButton_btn_extend;

		// back 버튼
		UIEventListener.Get(util.Find(_goAnchorTopLeft, "title/btn_back")).onClick = OnButton_btn_back;

		// cpature 버튼
		UIEventListener.Get(util.Find(gameObject, "AnchorTopRight/btn_capture")).onClick = OnButton_btn_capture;

		// 탭 전환버튼 - 장비 or 강화 or 승급 or 매각
		UIEventListener.Get(util.Find(_goAnchor, "Left/tab/btn_tab_equip")).onClick = OnButton_btn_tab_equip;
		UIEventListener.Get(util.Find(_goAnchor, "Left/tab/btn_tab_enchant")).onClick = OnButton_btn_tab_enchant;
		UIEventListener.Get(util.Find(_goAnchor, "Left/tab/btn_tab_transcend")).onClick = OnButton_btn_tab_transend;
		UIEventListener.Get(util.Find(_goAnchor, "Left/tab/btn_tab_sell")).onClick = OnButton_btn_tab_sell;

		// 아이템 잠금 메시지		
		_goLockMessage = util.Find(gameObject, "LockMessage");
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider1")).onClick = OnButton_btn_lock_message;
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider2")).onClick = OnButton_btn_lock_message;
	}

	
	/// <summary>
	/// Sort mode is cleared first so that the Sort inside SetState falls back to grade descending.
	/// If the screen is already in the requested state, SetState returns early, which is why the
	/// explicit Sort and scroll reset below still run. A reserved state is used once and then
	/// cleared, so the next opening starts at EQUIP.
	/// </summary>
	public void GUIInitialize()
	{
		_sortState = UIDefine.SORT_STATE.NONE;

		if(_ReservedState == GOODS_STATE.NONE)
			SetState(GOODS_STATE.EQUIP);
		else
		{
			SetState(_ReservedState);
			_ReservedState = GOODS_STATE.NONE;
		}

		_sortState = UIDefine.SORT_STATE.GRADE_DESCENDING;
		Sort();
		// Puts the scroll bar back at the start after the initial sort.
		_guiGoodsRight._c._scrollBar.value = 0f; 
	}

	GameObject _goAnchor, _goAnchorTopLeft, _goAnchorTopRight;
	GameObject _goBtnExtend;

	GameObject _goLockMessage;
	GameObject _goDirectionSmelt;

	public POPUP_goods_ui_gacha _popupGacha;

	public Goods _selectGoods = null;

	// ==============================================================================
	// 하위 컴포넌트 공통 함수
	// ==============================================================================
	public void SetState(GOODS_STATE state)
	{
		// Setting the current state again does nothing, including no list rebuild; callers that
		// need a refresh without a state change call RefreshGoods or Sort directly.
		if (_State == state)
			return;

		// The state is assigned before the panels are switched and the list is rebuilt, because
		// SubComponentShowHide and RefreshGoods both read it.
		_State = state;			
		SubComponentShowHide();

		if (_State == GOODS_STATE.EQUIP)
		{
			_selectGoods = null;
			_guiGoodsEquip.Show();

			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");

			if (_selectLargeItem != null)
			{
				_selectLargeItem.SetSelect(false);
				_selectLargeItem = null;
			}
		}
		else if (_State == GOODS_STATE.ENCHANT_SELECT)
		{
			_selectGoods = null;
			_guiGoodsEnchant.Show();

			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else if (_State == GOODS_STATE.ENCHANT_SELECT_MATERIAL)
		{
			// Marks the next sort, which runs at the end of this method, to move ids 20000 through
			// 20004 ahead; SortByNew and SortByGrade clear the flag after one sort. _selectGoods
			// is left as set by the click, so RefreshGoods leaves the chosen target out of the
			// material list.
			_isFirstEnchant = true;
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else if (_State == GOODS_STATE.TRANCEND_SELECT)
		{
			_selectGoods = null;
			_guiGoodsTranscend.Show();

			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else if (_State == GOODS_STATE.SELL)
		{
			_selectGoods = null;
			_guiGoodsSell.Show();

			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}

		// Rebuild, sort and reset must follow the state change in this order, because the filter
		// and the equip-first sort rules depend on the new state.
		RefreshGoods();
		Sort();

		_guiGoodsRight._c._gridReuse.ResetPosition(_lstGoods.Count);
	}

	// ==============================================================================
	// GridReuse Item Change Event
	// ==============================================================================
	public void OnGridItemActive(int index, GameObject go)
	{
		// Called by the reusable grid whenever a row object is bound to a list index, so the
		// component is fetched or added and all callbacks are reassigned each time; a reused row
		// would otherwise keep data from a previous index.
		ITEM_goods_large_list item = util.GetOrAddComponent<ITEM_goods_large_list>(go);
		Goods goods = _lstGoods[index];
		item.OnInitialized(goods);
		item._clickCb = OnLargeItemClick;
		item._clickLockPlusCb = OnLargeItemLockPlusClick;
		item._clickLockMinusCb = OnLargeItemLockMinusClick;
		// Lock buttons are shown only while the screen is in lock mode, which
		// OnButton_btn_lock_message toggles.
		item.SetLockBtns(_State == GOODS_STATE.EQUIP_LOCK);

		if(_State == GOODS_STATE.ENCHANT_SELECT)
		{			
			item.SetSmelt(true);			

			// Goods at max exp but below max grade are the ones a click sends to smelting, so
			// their level display is hidden in the enchant list.
			if(item._goods.IsMaxExp() && !item._goods.IsMaxGrade())
				item.SetLevel(false);
		}
	}

	/// <summary>
	/// Highlights the tab of the current state's group and hides every left panel outside that
	/// group. The right panel is shown in EQUIP and in every enchant, transcend and sell state, but
	/// the lock button is enabled only in EQUIP. NONE, EQUIP_LOCK and EQUIP_SELCT match no case, so
	/// the right panel is left as it was.
	/// </summary>
	void SubComponentShowHide()
	{
		GOODS_STATE state = _State;

		_guiGoodsRight._c._goBtnLockOn.SetActive(_State == GOODS_STATE.EQUIP_LOCK);
		_guiGoodsRight._c._goBtnLockOff.SetActive(_State != GOODS_STATE.EQUIP_LOCK);

		_tabBtnEquip.SetEnable(	state == GOODS_STATE.EQUIP || state == GOODS_STATE.EQUIP_LOCK	||	state == GOODS_STATE.EQUIP_SELCT);
		_tabBtnEnchant.SetEnable(state == GOODS_STATE.ENCHANT_SELECT || state == GOODS_STATE.ENCHANT_SELECT_MATERIAL	||	state == GOODS_STATE.SMELT);
		_tabBtnTranscend.SetEnable(state == GOODS_STATE.TRANCEND_SELECT || state == GOODS_STATE.TRANCEND || state == GOODS_STATE.TRANCEND_FULL);
		_tabBtnSell.SetEnable(state == GOODS_STATE.SELL);
		
		switch (state)
		{
			case GOODS_STATE.EQUIP:
				_guiGoodsRight.Show();
				_guiGoodsRight.SetLockButton(true);
				break;

			case GOODS_STATE.ENCHANT_SELECT:
			case GOODS_STATE.ENCHANT_SELECT_MATERIAL:
			case GOODS_STATE.SMELT:
				_guiGoodsRight.Show();
				_guiGoodsRight.SetLockButton(false);
				break;

			case GOODS_STATE.TRANCEND_SELECT:
			case GOODS_STATE.TRANCEND:
			case GOODS_STATE.TRANCEND_FULL:
				_guiGoodsRight.Show();
				_guiGoodsRight.SetLockButton(false);
				break;

			case GOODS_STATE.SELL:
				_guiGoodsRight.Show();
				_guiGoodsRight.SetLockButton(false);
				break;
		}

		// Hide
		if (state != GOODS_STATE.EQUIP && state != GOODS_STATE.EQUIP_LOCK && state != GOODS_STATE.EQUIP_SELCT)
			_guiGoodsEquip.Hide();

		if (state != GOODS_STATE.ENCHANT_SELECT && state != GOODS_STATE.ENCHANT_SELECT_MATERIAL && state != GOODS_STATE.SMELT)
			_guiGoodsEnchant.Hide();

		if (state != GOODS_STATE.TRANCEND_SELECT && state != GOODS_STATE.TRANCEND && state != GOODS_STATE.TRANCEND_FULL)
			_guiGoodsTranscend.Hide();

		if (state != GOODS_STATE.SELL)
			_guiGoodsSell.Hide();
	}

	public void SetScrollEnable(bool flag)
	{
		if (_guiGoodsRight != null)
			_guiGoodsRight.SetScrollEnable(flag);
	}

	void Refresh()
	{
		RefreshGoods();
	}

	/// <summary>
	/// Rebuilds _lstGoods from the global inventory using the current state's filter. In material,
	/// sell, smelt and transcend states, equipped goods, locked goods and the selected target are
	/// excluded. The select states keep only goods with a nonzero _equipFlag and a nonnegative
	/// _probabilityGoods. TRANCEND_SELECT additionally needs a star count of at least 6 and max
	/// exp, so a goods with 5 stars is dropped even at max exp. The transcend material states keep
	/// transcend materials that are either at max exp with a nonzero _equipFlag or listed in the
	/// fixed-consume map.
	/// </summary>
	public void RefreshGoods()
	{
		// Data		
		int n = GameGlobal.Instance().Inventory._lstGoods.Count;
		_lstGoods.Clear();
		for (int iii = 0; iii < n; iii++)
		{												
			Goods goods = GameGlobal.Instance().Inventory._lstGoods[iii];
			
			if(_State == GOODS_STATE.ENCHANT_SELECT_MATERIAL || _State == GOODS_STATE.SELL || _State == GOODS_STATE.SMELT || _State == GOODS_STATE.TRANCEND
					|| _State == GOODS_STATE.TRANCEND_FULL)
			{
				if (goods.IsEquiped())	continue;
				if (goods._isLock)	continue;
                if (_selectGoods == goods) continue;
			}

			if (_State == GOODS_STATE.ENCHANT_SELECT || _State == GOODS_STATE.TRANCEND_SELECT)
			{
				if (goods._equipFlag == 0) continue;
                if (goods._probabilityGoods < 0) continue;
			}
					
			if (_State == GOODS_STATE.TRANCEND_SELECT)
			{
				if (goods._star < 6) continue;
				if (goods.IsMaxExp() == false) continue;
			}

			if (_State == GOODS_STATE.TRANCEND || _State == GOODS_STATE.TRANCEND_FULL)
			{
				if (goods.IsMaxExp() == false && DataManager.instance._goodsTranscendFixConsumeMap.ContainsKey(goods._id) == false) continue;
				if (goods.IsTranscendMaterial() == false) continue;
				if (goods._equipFlag == 0 && DataManager.instance._goodsTranscendFixConsumeMap.ContainsKey(goods._id) == false) continue;
			}
				
		    _lstGoods.Add( goods );            
		}

        // reuse grid
		_guiGoodsRight._c._gridReuse._ScrollView.panel.Refresh();

        // 최초로 로드시 가장 상단으로 위치하도록 조정
        if (_firstLoad)
			_guiGoodsRight._c._gridReuse.ResetPosition(_lstGoods.Count);
		else
			_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
		        
		// The empty indicator follows the filtered list, so a full inventory can still show as
		// empty under a strict filter.
		_guiGoodsRight.SetEmpty(_lstGoods.Count == 0);
        _firstLoad = false;


		_lblGoodsCount.text = string.Format("{0} / {1}", GameGlobal.Instance().Inventory._lstGoods.Count, GameGlobal.Instance().InventoryCount.max_goods);
	}

	/// <summary>
	/// Pressing the button again while the order is new-ascending switches to new-descending; from
	/// any other mode it starts at ascending. The grade button works the same way.
	/// </summary>
	public void OnButton_btn_sort_new(GameObject goBtn)
	{
		if (_sortState == UIDefine.SORT_STATE.NEW_ASCENDING) SortByNew(UIDefine.SORT_STATE.NEW_DESCENDING);
		else SortByNew(UIDefine.SORT_STATE.NEW_ASCENDING);
	}
	
	public void OnButton_btn_sort_grade(GameObject goBtn)
	{
		if (_sortState == UIDefine.SORT_STATE.GRADE_ASCENDING) SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);
		else SortByGrade(UIDefine.SORT_STATE.GRADE_ASCENDING);
	}	

	/// <summary>
	/// Repeats the current mode, and falls back to grade descending when no mode is set; SortByNew
	/// and SortByGrade store the mode they are given, so NONE does not stay after a sort.
	/// </summary>
	public void Sort()
	{
		if (_sortState == UIDefine.SORT_STATE.NEW_ASCENDING || _sortState == UIDefine.SORT_STATE.NEW_DESCENDING)
			SortByNew(_sortState);
		else if (_sortState == UIDefine.SORT_STATE.GRADE_ASCENDING || _sortState == UIDefine.SORT_STATE.GRADE_DESCENDING)
			SortByGrade(_sortState);
		else	
			SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);
	}
		
	bool _isFirstEnchant = false;
	/// <summary>
	/// Sort keys in order: tutorial priority, higher _tutorialOrder first, the one-shot block for
	/// ids 20000 through 20004, the equipped split, equip slot index when both goods are equipped,
	/// and finally _seq in the chosen direction.
	/// </summary>
	void SortByNew(UIDefine.SORT_STATE sortState)
	{
		_sortState = sortState;

		_guiGoodsRight._c._sortBtnNew.SetEnable(true);
		_guiGoodsRight._c._sortBtnNew.SetArrowUp(sortState == UIDefine.SORT_STATE.NEW_ASCENDING);
		_guiGoodsRight._c._sortBtnGrade.SetEnable(false);

		_lstGoods.Sort((Goods lhs, Goods rhs) =>
		{
			// Tutorial sort
			int ret = TutorialSortFunc(lhs, rhs);
			if (ret != 0)
				return ret;

			// Arguments are reversed in this comparison, so a goods with _tutorialOrder 3 comes
			// before one with 1.
			if (rhs._tutorialOrder != lhs._tutorialOrder)
				return rhs._tutorialOrder.CompareTo(lhs._tutorialOrder);
			
			// isFirstEnchant이 true시 20000 ~ 20004까지의 장비는 맨 앞쪽으로
			if (_isFirstEnchant == true)
			{
				bool lhsIsFront = false, rhsIsFront = false;
				if (20000 <= lhs._id && lhs._id <= 20004)
				{
					lhsIsFront = true;
				}
				if (20000 <= rhs._id && rhs._id <= 20004)
				{
					rhsIsFront = true;
				}

				ret = util.BoolCompare<Goods>(lhs, rhs, x => 20000 <= x._id && x._id <= 20004);
				if (ret != 0)
				{
					return ret;
				}
				
				// When both ids fall in the range the higher id goes first, so 20004 comes before
				// 20000.
				if (lhsIsFront && rhsIsFront)
					return -lhs._id.CompareTo(rhs._id);
			}

			// 장착 여부
			bool lhsIsEquiped = lhs.IsEquiped();
			bool rhsIsEquiped = rhs.IsEquiped();

			// In equip states a result of -1 for an unequipped lhs against an equipped rhs places
			// unequipped goods first; in every other state the signs are flipped so equipped goods
			// come first.
			if (_State == GOODS_STATE.EQUIP || _State == GOODS_STATE.EQUIP_LOCK || _State == GOODS_STATE.EQUIP_SELCT)
			{
				if (lhsIsEquiped != rhsIsEquiped)
					return rhsIsEquiped ? -1 : 1;
			}
			else
			{
				if (lhsIsEquiped != rhsIsEquiped)
					return rhsIsEquiped ? 1 : -1;
			}

			// 장착된 준급들의 장착순서
			if (rhsIsEquiped)
			{
				long lhsIndex = lhs.GetEquipSlotIndex();
				long rhsIndex = rhs.GetEquipSlotIndex();

				return lhsIndex.CompareTo(rhsIndex);
			}

			int tmp = lhs._seq.CompareTo(rhs._seq);
			if (tmp != 0)
			{
				// For example, seqs 5 and 9 give -1: ascending places 5 first and descending
				// returns 1 and places 9 first.
				if (_sortState == UIDefine.SORT_STATE.NEW_ASCENDING)
					return tmp;
				return -tmp;
			}
			return tmp;
		});

		// Clears the one-shot flag so only the first sort after entering the material state uses
		// the id range, then redraws the grid with the new order.
		_isFirstEnchant = false;
		_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
	}

	/// <summary>
	/// Uses the same leading keys as SortByNew, then grade, exp and transcend grade, each in the
	/// chosen direction, and finally type and _seq, which stay ascending in either direction.
	/// </summary>
	void SortByGrade(UIDefine.SORT_STATE sortState)
	{
		_sortState = sortState;

		_guiGoodsRight._c._sortBtnGrade.SetEnable(true);
		_guiGoodsRight._c._sortBtnGrade.SetArrowUp(sortState == UIDefine.SORT_STATE.GRADE_ASCENDING);
		_guiGoodsRight._c._sortBtnNew.SetEnable(false);

		_lstGoods.Sort((Goods lhs, Goods rhs) =>
		{
			// Tutorial sort
			int ret = TutorialSortFunc(lhs, rhs);
			if (ret != 0)
				return ret;

			if (rhs._tutorialOrder != lhs._tutorialOrder)
				return rhs._tutorialOrder.CompareTo(lhs._tutorialOrder);

			// isFirstEnchant이 true시 20000 ~ 20004까지의 장비는 맨 앞쪽으로
			if (_isFirstEnchant == true)
			{
				bool lhsIsFront = false, rhsIsFront = false;
				if (20000 <= lhs._id && lhs._id <= 20004)
				{
					lhsIsFront = true;
				}
				if (20000 <= rhs._id && rhs._id <= 20004)
				{
					rhsIsFront = true;
				}

				ret = util.BoolCompare<Goods>(lhs, rhs, x => 20000 <= x._id && x._id <= 20004);
				if (ret != 0)
				{
					return ret;
				}
				
				if (lhsIsFront && rhsIsFront)
					return -lhs._id.CompareTo(rhs._id);
			}

			// 장착 여부
			bool lhsIsEquiped = lhs.IsEquiped();
			bool rhsIsEquiped = rhs.IsEquiped();
			if (_State == GOODS_STATE.EQUIP || _State == GOODS_STATE.EQUIP_LOCK || _State == GOODS_STATE.EQUIP_SELCT)
			{
				if (lhsIsEquiped != rhsIsEquiped)
					return rhsIsEquiped ? -1 : 1;
			}
			else
			{
				if (lhsIsEquiped != rhsIsEquiped)
					return rhsIsEquiped ? 1 : -1;
			}

			// 장착된 준급들의 장착순서
			if (rhsIsEquiped)
			{
				long lhsIndex = lhs.GetEquipSlotIndex();
				long rhsIndex = rhs.GetEquipSlotIndex();

				return lhsIndex.CompareTo(rhsIndex);
			}

			// 등급
			int tmp = lhs._grade.CompareTo(rhs._grade);
			if (tmp != 0)
			{
				if (_sortState == UIDefine.SORT_STATE.GRADE_ASCENDING)
					return tmp;
				return -tmp;
			}
			// 경험치
			tmp = lhs._exp.CompareTo(rhs._exp);
			if (tmp != 0)
			{
				if (_sortState == UIDefine.SORT_STATE.GRADE_ASCENDING)
					return tmp;
				return -tmp;
			}
			// 승급 등급
			tmp = lhs._transcendGrade.CompareTo(rhs._transcendGrade);
			if (tmp != 0)
			{
				if (_sortState == UIDefine.SORT_STATE.GRADE_ASCENDING)
					return tmp;
				return -tmp;
			}

			tmp = lhs._type.CompareTo(rhs._type);
			if (tmp != 0)
			    return tmp;

			return lhs._seq.CompareTo(rhs._seq);
		});

		_isFirstEnchant = false;
		_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
	}

	/// <summary>
	/// 튜토리얼 단계 우선 순위 정렬 함수
	/// 대상 튜토리얼 
	///     장착-캐스팅 장착 정렬,
	///	    강화-엘리프넬 추천강화,
	///     승급-플레이어 장착
	/// </summary>
	/// <param name="lhs"></param>
	/// <param name="rhs"></param>
	/// <returns></returns>
	int TutorialSortFunc(Goods lhs, Goods rhs)
	{
		// Only affects order while a tutorial is playing, and returns 0 otherwise so the regular
		// keys decide. A return of -1 places lhs first, so matching goods rise to the top.
		if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
		{
			#region 튜토리얼 추출
			if ((GameGlobal.Instance().privileageInfo.tutorial[13] == 0
				| GameGlobal.Instance().privileageInfo.tutorial[13] == 2)) //  튜토리얼 64 - 아이템 장착 상점 가챠 캐스팅
			{
				// The goods whose id equals this tutorial's reward item is placed ahead of all
				// others.
				TUTORIAL_INFO tutorialInfo = DataManager.instance.GetTutorial("tutorial_goods_gacha");
				int rewardid = tutorialInfo.rewardItemInfo.reward_iteminfoID;

				bool lhsIsRewardGoods = (lhs._id == rewardid);
				bool rhsIsRewardGoods = (rhs._id == rewardid);

				if (lhsIsRewardGoods != rhsIsRewardGoods)
					return (rhsIsRewardGoods ? 1 : -1);
			}
			else if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
			{
				if (GameGlobal.Instance().privileageInfo.tutorial[17] == 0
				 | GameGlobal.Instance().privileageInfo.tutorial[17] == 2)
				{
					// Goods whose _seq equals long.MaxValue are the ones moved to the front in
					// this case.
					bool lhsIsFirstGoods = (lhs._seq == long.MaxValue);
					bool rhsIsFirstGoods = (rhs._seq == long.MaxValue);

					if (lhsIsFirstGoods != rhsIsFirstGoods)
						return (rhsIsFirstGoods ? 1 : -1);
				}
			}
			#endregion
			#region 추천 강화 재료
			// While this tutorial step is at 0 or 2, goods at max exp are placed ahead of those
			// that are not.
			if (GameGlobal.Instance().privileageInfo.tutorial[17] == 0
				| GameGlobal.Instance().privileageInfo.tutorial[17] == 2) // 강화재료 튜토리얼이 진행중일때 - 추후 우선순위에 대해 재정렬 해주는 경우 아래만 변경
			{
				bool lhs_isMaxExp = (lhs.IsMaxExp());
				bool rhs_isMaxExp = (rhs.IsMaxExp());
				if (lhs_isMaxExp != rhs_isMaxExp)
					return (rhs_isMaxExp ? 1 : -1);
			}
				#endregion
		}

		return 0;
	}

	/// <summary>
	/// Row last clicked in EQUIP state; OnEquipGoods highlights it, and returning to EQUIP clears
	/// its highlight.
	/// </summary>
	ITEM_goods_large_list _selectLargeItem = null;

	void OnLargeItemClick(ITEM_goods_large_list item)
	{
        // _selectGoods is recorded before the lock check, so a click while the right panel is
        // locked still changes the selection; material filtering and OnEquipGoods use this value.
        GodLib.MLog.Log("selectedGoods Seq : " + item._goods._seq);
        _selectGoods = item._goods;
		if (_guiGoodsRight._isLock)
            return;

		if (_State == GOODS_STATE.EQUIP)
		{
			POPUP_goods_popup_info.PopupArg arg = new POPUP_goods_popup_info.PopupArg();
			arg._cbClick = OnEquipGoods;
			arg._goods = item._goods;

			if (item._goods.IsEquiped()) 
				arg._isUnEquip = true;

			_selectLargeItem = item;

            PopupInfo popupInfo = new PopupInfo();
            popupInfo.popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO;
            popupInfo.arg = arg;
            PopupManager.ShowPopupEx(popupInfo);
        }
		else if (_State == GOODS_STATE.SELL)
		{
			// The goods moves to the sell panel, and the list is cut down to goods with the same
			// sell price type, so a sell batch holds only one price type.
			_guiGoodsSell.AddList(item._goods);
			RefreshSellItemType(item._goods._sellPriceType);
			_lstGoods.Remove(item._goods);
			// 매각 리스트에 최초로 하나가 추가됐을 때 스크롤 초기화
			if (_guiGoodsSell._lstSellList.Count == 1)
				_guiGoodsRight._c._gridReuse.ResetPosition(_lstGoods.Count);

			_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
		}
		else if (_State == GOODS_STATE.ENCHANT_SELECT)
		{
			if (item._goods._isLock)
			{
				PopupManager.ShowToastID("s_goods_enchant_lock");
			}
			else if (item._goods.IsMaxExp() && item._goods.IsEquiped())
			{
				PopupManager.ShowToastID("s_goods_enchant_equip");
			}
			else if (item._goods.IsMaxExp() && !item._goods.IsMaxGrade())
			{
				// The panel receives its goods before SetState, whose list rebuild then excludes
				// that goods as the current selection.
				_guiGoodsEnchant.SetState(GUIGoodsEnchant.ENCHANT_STATE.SMELT, item._goods);
				SetState(GOODS_STATE.SMELT);
			}
			else
			{
				_guiGoodsEnchant.SetState(GUIGoodsEnchant.ENCHANT_STATE.ENCHANT, item._goods);				
				SetState(GOODS_STATE.ENCHANT_SELECT_MATERIAL);
			}

		}
		else if (_State == GOODS_STATE.ENCHANT_SELECT_MATERIAL)
		{
			// The goods leaves the grid only when the panel accepts it, so a refused material
			// stays listed.
			if (_guiGoodsEnchant._enchantStateObj.AddList(item._goods))
			{
				_lstGoods.Remove(item._goods);
				_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
			}
		}
		else if (_State == GOODS_STATE.TRANCEND_SELECT)
		{
			// Goods already at the top transcend grade open the full view, where the list is
			// filtered the same way as for TRANCEND.
			if ( item._goods._transcendGrade == Define.MAX_TRANSCEND_GRADE)
			{
				_guiGoodsTranscend.SetState(GUIGoodsTranscend.TRANSCEND_STATE.TRANSCEND_FULL, item._goods);
				SetState(GOODS_STATE.TRANCEND_FULL);
			}
			else
			{
				_guiGoodsTranscend.SetState(GUIGoodsTranscend.TRANSCEND_STATE.TRANSCEND, item._goods);
				SetState(GOODS_STATE.TRANCEND);
			}		
		}
		else if (_State == GOODS_STATE.TRANCEND)
		{
			if (_guiGoodsTranscend._transcendProcess.AddList(item._goods))
			{
				_lstGoods.Remove(item._goods);
				_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
			}
		}
	}

	/// <summary>
	/// Appends a goods back to the displayed list and resets the grid; the list is not re-sorted,
	/// so the goods appears at the end.
	/// </summary>
	public void AddGoods_RemovedGoods(Goods goods)
	{
		_lstGoods.Add(goods);
		_guiGoodsRight._c._gridReuse.ResetPosition(_lstGoods.Count);
	}

	// Smelting is a panel of the enchant tab, so the tab is opened before the goods is set.
	public void ShowPopupSmelt(Goods goods)
	{
		SetState(GOODS_STATE.ENCHANT_SELECT);
		_guiGoodsEnchant.SetState(GUIGoodsEnchant.ENCHANT_STATE.SMELT, goods);
	}

	/// <summary>
	/// Replaces _lstGoods with a new list of the matching goods rather than filtering in place.
	/// </summary>
	public void RefreshSellItemType(Define.ITEM_TYPE itemType)
	{
		List<Goods> lst = new List<Goods>();		
		for (int iii = 0; iii < _lstGoods.Count; iii++)
		{
			if (_lstGoods[iii]._sellPriceType == itemType)
				lst.Add(_lstGoods[iii]);
		}
		_lstGoods.Clear();
		_lstGoods = lst;
	}	

	/// <summary>
	/// Runs as the info popup's click callback, so it acts on _selectGoods from the last click.
	/// </summary>
	void OnEquipGoods()
	{
		if (_selectGoods.IsEquiped())
		{
			// The request carries all four equip slots, with empty slots left at 0 and the chosen
			// slot zeroed; for example, slots 11, 22, 33, 44 with the goods in slot 2 are sent as
			// 11, 22, 0, 44.
			long[] goodsSeqs = new long[4];
			for (int iii = 0; iii < goodsSeqs.Length; iii++)
			{
				if (GameGlobal.Instance().EquipInfo.goodsList.goodsList[iii] == null)
					continue;
				goodsSeqs[iii] = GameGlobal.Instance().EquipInfo.goodsList.goodsList[iii].seq;
			}

			// Unequip
			goodsSeqs[_selectGoods.GetEquipSlotIndex()] = 0;
			NetworkProcess.Instance().Send_CG_EQUIP_USER_GOODS(goodsSeqs);
		}
		else
		{
			// Equip
			SetState(GOODS_STATE.EQUIP_SELCT);
			_guiGoodsEquip.SetEquipFrame(true, _selectGoods);
			_selectLargeItem.SetSelect(true);
		}
	}

	void OnLargeItemLockPlusClick(ITEM_goods_large_list item)
	{
		// Only sends the request; the row animation and list refresh happen in
		// OnReceive_GC_LOCK_USER_ITEM_GOODS.
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_GOODS(item._goods._seq, true);		
	}

	void OnLargeItemLockMinusClick(ITEM_goods_large_list item)
	{
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_GOODS(item._goods._seq, false);
	}


	// ==============================================================================
	// UI Event callback
	// ==============================================================================
	void OnButton_btn_back(GameObject btnobj)
	{
		// Leaves the screen; it is also what the back key triggers whenever SetState rebinds it.
		GameGlobal.Instance().PrevScene();
	}

	/// <summary>
	/// 캡쳐
	/// </summary>
	/// <param name="btnobj"></param>
	void OnButton_btn_capture(GameObject btnobj)
	{
		// The title logo sprite is switched to the current language before the panel under
		// ScrrenShotLogo is passed to the share controller with the goods reward type.
		GodLib.MLog.Log("Share Click");

		GameObject goLogo = util.Find(gameObject, "Anchor/ScrrenShotLogo/Panel/Anchor - BottomRight/logo");
		string currentTrans = ResourceManager.GetLanguage(ResourceManager.LangType, true);
		goLogo.GetComponent<UISprite>().spriteName = string.Format("ingame_img_title_{0}", currentTrans.ToUpper());

		//Path obj
		GameObject go_captureObj = util.Find(gameObject, "Anchor/ScrrenShotLogo/Panel");
		ShareController.instance.Share(go_captureObj.transform, SNS_REWARD_TYPE.SNS_REWARD_GOODS
			, util.Find(gameObject, "AnchorTopRight/cpature_reward"));
	}

	/// <summary>
	/// Instantiates the gacha popup under this screen on the same layer, resets its scale and
	/// position, and keeps it hidden until ActiveGachaPopup shows it; the component is added if the
	/// prefab lacks it.
	/// </summary>
	void LoadPopupGacha()
	{
		// Load prefab
		GameObject prefab = ResourceManager.Load("Prefab/GOODS_UI_GACHA") as GameObject;
		GameObject go = ResourceManager.Instantiate(prefab, transform);
		NGUITools.SetLayer(go, gameObject.layer);
		go.transform.localScale = new Vector3(1, 1, 1);
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.parent = transform;
		go.SetActive(false);

		_popupGacha = go.GetComponent<POPUP_goods_ui_gacha>();
		if (_popupGacha == null)
            _popupGacha = go.AddComponent<POPUP_goods_ui_gacha>();
	}

	/// <summary>
	/// The screen's three anchors are hidden while the popup is visible, and the popup is loaded
	/// the first time it is needed.
	/// </summary>
	public void ActiveGachaPopup(bool value)
	{
		_goAnchor.SetActive(!value);
		_goAnchorTopLeft.SetActive(!value);
		_goAnchorTopRight.SetActive(!value);

		if(value)
		{
			if(_popupGacha == null)
				LoadPopupGacha();

			_popupGacha.gameObject.SetActive(true);
			_popupGacha.OnInitialized();
		}
		else
		{
			if (_popupGacha != null)
			    _popupGacha.gameObject.SetActive(false);
		}
	}	

	// ==============================================================================
	// Callback
	// ==============================================================================
	void OnButton_btn_extend(GameObject btnobj)
	{
		// A toast is shown instead of the extend popup once the inventory cannot be extended
		// further.
		if (Goods.IsMaxLevelInventory())
		{
			PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
			return;
		}

        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY;
        popupInfo.arg = POPUP_common_popup_extend_inventory.TYPE.GOODS;
        PopupManager.ShowPopupEx(popupInfo);
    }

    void OnButton_btn_tab_equip(GameObject btnObj)
	{
		SetState(GOODS_STATE.EQUIP);
		// State is set before the grid position is reset, because SetState itself resets the grid
		// to the new list size.
		_guiGoodsRight._c._gridReuse.ResetPosition(-1);
	}

	void OnButton_btn_tab_enchant(GameObject btnObj)
	{
		SetState(GOODS_STATE.ENCHANT_SELECT);
		_guiGoodsRight._c._gridReuse.ResetPosition(-1);

		// 강화 선택 초기화
		_guiGoodsEnchant._enchantStateObj.Clear();
	}
	public void OnButton_btn_tab_transend(GameObject btnObj)
	{
		SetState(GOODS_STATE.TRANCEND_SELECT);
		_guiGoodsRight._c._gridReuse.ResetPosition(-1);

		// 승급 선택 초기화
		_guiGoodsTranscend.Clear();
	}

	void OnButton_btn_tab_sell(GameObject btnObj)
	{
		SetState(GOODS_STATE.SELL);
		_guiGoodsRight._c._gridReuse.ResetPosition(-1);
	}

	/// <summary>
	/// After a purchase, an open extend popup is refreshed only if the inventory can still be
	/// extended, and Refresh updates the count label.
	/// </summary>
	public void OnReceive_GC_BUY_GOODS_INVENTORY(P_GC_BUY_GOODS_INVENTORY packet)
	{
		PopupManager.ShowToastID("GOODS_EXTEND_INVEN_COMPLETE", packet.max_inventory);
		SoundManager.instance.PlayEffect("FX_Goods_Expand");//call sound

		if (!Goods.IsMaxLevelInventory())
		{
			POPUP_common_popup_extend_inventory get = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_extend_inventory>();
			if (get != null)
				get.Refresh();
		}

		Refresh();
	}

	/// <summary>
	/// Toggles lock mode by assigning _State directly instead of calling SetState, so the list is
	/// neither refiltered nor resorted. Enchant, transcend and sell states only show a toast. From
	/// EQUIP_LOCK the screen returns to EQUIP; any other state, including EQUIP_SELCT, enters
	/// EQUIP_LOCK, and the back key is rebound so it leaves lock mode.
	/// </summary>
	public void OnButton_btn_lock_message(GameObject go)
	{
		if(_State == GOODS_STATE.ENCHANT_SELECT || _State == GOODS_STATE.ENCHANT_SELECT_MATERIAL || _State == GOODS_STATE.SELL ||
				_State == GOODS_STATE.TRANCEND || _State == GOODS_STATE.TRANCEND_FULL || _State == GOODS_STATE.TRANCEND_SELECT)
		{
			PopupManager.ShowToastID("s_skill_lock_error");
			return;
		}
		else if(_State == GOODS_STATE.EQUIP_LOCK)
		{
			_State = GOODS_STATE.EQUIP;
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else
		{
			_State = GOODS_STATE.EQUIP_LOCK;
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_lock_message");
		}

		_goLockMessage.SetActive(_State == GOODS_STATE.EQUIP_LOCK);
		_guiGoodsRight._c._goBtnLockOn.SetActive(_State == GOODS_STATE.EQUIP_LOCK);
		_guiGoodsRight._c._goBtnLockOff.SetActive(!(_State == GOODS_STATE.EQUIP_LOCK));

		// Redraws the visible rows so OnGridItemActive shows or hides their lock buttons for the
		// new mode.
		_guiGoodsRight._c._gridReuse.Refresh(_lstGoods.Count);
	}

	public void OnReceive_GC_LOCK_USER_ITEM_GOODS(P_GC_LOCK_USER_ITEM_GOODS packet)
	{
		RefreshGoods();
		// The list is rebuilt first so the index matches the grid; a goods that no longer passes
		// the filter ends the method early.
		int index = _lstGoods.FindIndex(x => x._seq == packet.userItemSeq);

		if (index == -1)
			return;
		else
			RefreshGoods();

		// The grid returns null for rows that are currently scrolled out of view, and those rows
		// skip the animation.
		ITEM_goods_large_list item = _guiGoodsRight._c._gridReuse.GetItemByIndex<ITEM_goods_large_list>(index);
        if (item == null)
            return;//화면 밖 아이템
		item.PlayLockAni(packet.isLock);		
	}

	/// <summary>
	/// Entries with a seq of 0 or less are skipped, and the rest are looked up in the inventory in
	/// packet order for the result popup. The list is sorted again at the end so new goods take
	/// their place.
	/// </summary>
	public void OnFinishGacha(USER_ITEM_GOODS[] userItemGoods, int productId = -1, int minRateId = -1, int lowestRateId = -1)
	{
		Refresh();
		if (_guiGoodsEquip != null)
			_guiGoodsEquip.RefreshFreeGachaNew();

		if (_popupGacha != null)
			_popupGacha.Refresh();

		List<Goods> list = new List<Goods>();
		for(int iii = 0; iii < userItemGoods.Length; iii++)
		{
			if (userItemGoods[iii].seq <= 0)
				continue;

			Goods goods = GameGlobal.Instance().Inventory.GetGoods(userItemGoods[iii].seq);
			list.Add(goods);
			GodLib.MLog.Log("OnFinishGacha. goods seq : " + userItemGoods[iii].seq );
		}

		POPUP_goods_gacha_result_new.ARG arg = new POPUP_goods_gacha_result_new.ARG();
		ITEM_GOODS_TICKET goodsTicket = DataManager.instance._itemGoodsTicketMap[1];
		arg._goodsList = list;
		arg._minRateId = minRateId;
		arg._lowestRateId = lowestRateId;

		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GOODS_GACHA_RESULT;
		popupInfo.arg = arg;
		PopupManager.ShowPopupEx(popupInfo);
		Sort();
	}

	/// <summary>
	/// 갑옷 제련
	/// </summary>
	/// <param name="packet"></param>
	public void OnReceive_GC_SMELT_GOODS(P_GC_SMELT_GOODS packet)
	{
		// The old goods is read before it is removed so the animation can still use it; a second
		// material seq is removed only when it is positive.
		Goods goodsOld = GameGlobal.Instance().Inventory.GetGoods(packet.smeltGoodsSeq);
		GameGlobal.Instance().Inventory.RemoveGoods(packet.smeltGoodsSeq);
		if(0 < packet.smeltGoodsSeq_fixed)
			GameGlobal.Instance().Inventory.RemoveGoods(packet.smeltGoodsSeq_fixed);
		
		// 제련 결과 갱신
		GameGlobal.Instance().Inventory.AddOrUpdateGoods(packet.userItemInfo);	
		Goods goodsNew = GameGlobal.Instance().Inventory.GetGoods(packet.userItemInfo.seq);

		StartCoroutine(CoDirectionSmelt(goodsOld, goodsNew));
	}

	/// <summary>
	/// Same flow as the packet overload for a single consumed goods, but it closes an open smelt
	/// popup first.
	/// </summary>
	public void OnReceive_GC_SMELT_GOODS(long oldSeq, USER_ITEM_GOODS userItemInfo)
	{
		// 패킷 오기전에 선택해제
		POPUP_popup_goods_smelt popupSmelt = GUIManager.Instance.GetPopupRoot<POPUP_popup_goods_smelt>();
		if(popupSmelt != null)
			PopupManager.ClosePopupEx(popupSmelt._PopupInfo, popupSmelt.gameObject);

		// 재료,skill slot 추가에 사용된 goods 삭제
		Goods goodsOld = GameGlobal.Instance().Inventory.GetGoods(oldSeq);
		GameGlobal.Instance().Inventory.RemoveGoods(oldSeq);

		// 제련 결과 갱신
		GameGlobal.Instance().Inventory.AddOrUpdateGoods(userItemInfo);
		Goods goodsNew = GameGlobal.Instance().Inventory.GetGoods(userItemInfo.seq);

		StartCoroutine(CoDirectionSmelt(goodsOld, goodsNew));
	}

	/// <summary>
	/// The animation object is loaded once and reused on later smelts. After the animation ends the
	/// object is hidden, the result popup shows the new goods, and the screen returns to enchant
	/// selection and re-sorts.
	/// </summary>
	public IEnumerator CoDirectionSmelt(Goods goodsOld, Goods goodsNew)
	{
		// 로드
		if (_goDirectionSmelt == null)
		{
			GameObject prefab = ResourceManager.Load("Prefab/GUI/Goods/DIRECTION_GOODS_SMELT") as GameObject;
			_goDirectionSmelt = ResourceManager.Instantiate(prefab, transform);
			util.AddLockBack(_goDirectionSmelt);
		}

		_goDirectionSmelt.SetActive(true);

		// 이미지
		UITexture texture1 = util.Find(_goDirectionSmelt, "goods/good1").GetComponent<UITexture>();
		UITexture texture2 = util.Find(_goDirectionSmelt, "goods/good2").GetComponent<UITexture>();
		UtilForNGUI.SetTexture2( texture1, goodsOld._icoPath );
		UtilForNGUI.SetTexture2( texture2, goodsOld._icoPath );		

		// 애니메이션
		Animation ani = _goDirectionSmelt.GetComponent<Animation>();
		// Waits for the named animation clip to finish before the result popup opens.
		yield return StartCoroutine(util.WaitAnimation(ani, "goods_pop_enchant_smelt", delegate
		{
		}));

		_goDirectionSmelt.SetActive(false);

        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.GOODS_SMELT_RESULT;
        popupInfo.arg = goodsNew;
        PopupManager.ShowPopupEx(popupInfo);
        SetState(GOODS_STATE.ENCHANT_SELECT);
		Sort();
	}

	/// <summary>
	/// Builds a goods record from the given values and adds or updates it in the inventory with the
	/// given tutorial order, which the sort comparers read to place goods ahead of others.
	/// </summary>
	public USER_ITEM_GOODS AddDummyGoodsByForce(long seq, int id, int grade, long exp, long limitTime, int tutorialOrder = 0)
	{
        USER_ITEM_GOODS userItemGoods = new USER_ITEM_GOODS();
        userItemGoods.seq = seq;
        userItemGoods.iteminfo_ID = id;
        userItemGoods.grade = grade;
        userItemGoods.exp = exp;
        userItemGoods.limittime = limitTime;
        GameGlobal.Instance().Inventory.AddOrUpdateGoods(userItemGoods, false, tutorialOrder);

        return userItemGoods;
    }

	/// <summary>
	/// Returns false until the popup has been loaded, then reports whether its object is active.
	/// </summary>
	public bool IsEnableGachaPopup()
	{
		if (_popupGacha != null)
			return _popupGacha.gameObject.activeSelf;

		return false;
	}
}
