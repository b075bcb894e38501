/*
 * Runs the skill card screen, where a single state value decides which side panels are visible and
 * which inventory cards appear in the right-hand grid. Each sub-panel is built on first access to
 * its property and receives this screen through Initialize, so panels reach back here for state
 * and card lookups. Clicks, drags and drops on cards are routed by the current state to the
 * matching panel, and server replies arrive through the OnReceive_ handlers, which update
 * inventory and rebuild the filtered list. Leaving the equip tab first checks the nine-slot deck;
 * if the deck changed it is sent and the screen waits in a PACKET_WAIT state until the equip reply
 * picks the next state. Sorting reorders the shared inventory list in place and then rebuilds
 * _lstSkillCard from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static UIDefine;
using GodLib;
using System;

/// <summary>
/// GUIBind must run before GUIInitialize, because InitComponent, reached only through GUIBind,
/// looks up the label, anchors and lock message that SetState and the refresh methods use.
/// </summary>
public class GUIskill : UIRootEx
{
	// ui state to control equip card and mix card function
	public enum SKILL_STATE
	{
		NONE = 0,
		INVEN = 1,
		INVEN_EQUIP = 2,
		INVEN_PRESET = 3,
		INVEN_LOCK = 4,
		MIX_LIST = 5,
		MIX = 6,
		MIX_MILEAGE = 7,
		PACKET_WAIT_FOR_BACK_BUTTON = 8,
		PACKET_WAIT_FOR_MIX_BUTTON = 9,
		PACKET_WAIT_FOR_PRESET_BUTTON = 10,
		ENCHANT = 11,
		EDITION_MIX = 12,
		PACKET_WAIT_FOR_ENCHANT = 13,
		PACKET_WAIT_FOR_EDTION_MIX = 14,
		GOTO_SKILLGOODS = 15,	// tested by GachaPopupBase on return from the skill card shop
	};
	
	/// <summary>
	/// Backing field for _State; several handlers assign _State directly to change mode without
	/// re-running panel show/hide.
	/// </summary>
	private SKILL_STATE State_;
	
	public SKILL_STATE _State
	{
		get { return State_; }
		// Only stores and logs the value; the panels, the grid filter and the back-button binding
		// are updated only when SetState is used.
		set
		{
			State_ = value;
			MLog.Log(State_);
		}
	}

	/// <summary>
	/// Lets a caller choose the starting tab before the screen opens; GUIInitialize applies it once
	/// and resets it to NONE.
	/// </summary>
	public SKILL_STATE _ReservedState = SKILL_STATE.NONE;

	/// <summary>
	/// Read by Sort and by the comparison lambdas in SortByNew and SortByGrade, which set it before
	/// sorting so the lambda sees the new direction.
	/// </summary>
	private UIDefine.SORT_STATE _sortState;

	/// <summary>
	/// Wraps a tab button's "on" and "off" children so that exactly one of the two is active.
	/// </summary>
	private class TabButton
	{
		public GameObject _GoOn;
		public GameObject _GoOff;

		public TabButton()
		{
		}

		/// <summary>
		/// Must be called before SetEnable; until then both child references are null.
		/// </summary>
		public void Init(GameObject go)
		{
			_GoOn = util.Find(go, "on");
			_GoOff = util.Find(go, "off");
		}

		public void SetEnable(bool flag)
		{
			_GoOn.SetActive(flag);
			_GoOff.SetActive(flag == false);
		}
	}
	
	/// <summary>
	/// Panel properties below build their panel on first read under the named pivot and pass this
	/// screen to Initialize. The mix list, mix and mileage panels share one pivot, as do the two
	/// edition-mix panels, and the right panel shares "Anchor/pivot_right" with the edition-mix
	/// inventory. SubComponentShowHide tests the backing fields rather than the properties so that
	/// hiding never creates a panel.
	/// </summary>
	GUISkillEquip guiSkillEquip__;
	public GUISkillEquip _guiSkillEquip
	{
		get 
		{
			if(guiSkillEquip__ == null)
			{
				guiSkillEquip__ = GUISkillEquip.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_equip").transform);
				guiSkillEquip__.Initialize(this);
			}		
			return guiSkillEquip__; 
		}
	}

	GUISkillMixList guiSkillMixList__;
	public GUISkillMixList _guiSkillMixList
	{
		get 
		{
			if(guiSkillMixList__ == null)
			{
				guiSkillMixList__ = GUISkillMixList.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_mix").transform);
				guiSkillMixList__.Initialize(this);
			}		
			return guiSkillMixList__; 
		}
	}
	
	GUISkillMix guiSkillMix__;
	public GUISkillMix _guiSkillMix
	{
		get 
		{
			if(guiSkillMix__ == null)
			{
				guiSkillMix__ = GUISkillMix.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_mix").transform);
				guiSkillMix__.Initialize(this);
			}		
			return guiSkillMix__; 
		}
	}
	
	GUISkillMixMileage guiSkillMixMileage__;
	public GUISkillMixMileage _guiSkillMixMileage
	{
		get 
		{
			if(guiSkillMixMileage__ == null)
			{
				guiSkillMixMileage__ = GUISkillMixMileage.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_mix").transform);
				guiSkillMixMileage__.Initialize(this);
			}		
			return guiSkillMixMileage__; 
		}
	}

	GUISkillRight guiSkillRight__;
	public GUISkillRight _guiSkillRight
	{
		get 
		{
			if(guiSkillRight__ == null)
			{
				guiSkillRight__ = GUISkillRight.Create(util.Find(gameObject, "Anchor/pivot_right").transform);
				guiSkillRight__.Initialize(this);
			}		
			return guiSkillRight__; 
		}
	}

	GUISkillEnchant guiSkillEnchant__;
	public GUISkillEnchant _guiSkillEnchant
	{
		get 
		{
			if(guiSkillEnchant__ == null)
			{
				guiSkillEnchant__ = GUISkillEnchant.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_enchant").transform);
				guiSkillEnchant__.Initialize(this);
			}		
			return guiSkillEnchant__; 
		}
	}

	GUISkillEnchantIventory guiSkillEnchantInventory__;
	public GUISkillEnchantIventory _guiSkillEnchantInventory
	{
		get 
		{
			if(guiSkillEnchantInventory__ == null)
			{
				guiSkillEnchantInventory__ = GUISkillEnchantIventory.Create(util.Find(gameObject, "Anchor/pivot_enchant_inventory").transform);
				guiSkillEnchantInventory__.Initialize(this);
			}		
			return guiSkillEnchantInventory__; 
		}
	}

	GUISkillEditionMix guiSkillEditionMix__;
	public GUISkillEditionMix _guiSkillEditionMix
	{
		get 
		{
			if(guiSkillEditionMix__ == null)
			{
				guiSkillEditionMix__ = GUISkillEditionMix.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_edition_mix").transform);
				guiSkillEditionMix__.Initialize(this);
			}		
			return guiSkillEditionMix__; 
		}
	}

	/// <summary>
	/// Unlike the other backing fields this one is public, so outside code can see or replace the
	/// panel; the property still creates it when it is null.
	/// </summary>
	public GUISkillSelectEditionMix guiSkillSelectEditionMix__;
	public GUISkillSelectEditionMix _guiSkillSelectEditionMix
	{
		get 
		{
			if(guiSkillSelectEditionMix__ == null)
			{
				guiSkillSelectEditionMix__ = GUISkillSelectEditionMix.Create(util.Find(gameObject, "Anchor/Left/pivot_skill_edition_mix").transform);
				guiSkillSelectEditionMix__.Initialize(this);
			}		
			return guiSkillSelectEditionMix__; 
		}
	}

	public GUISkillSelectEditionMixInventory guiSkillSelectEditionMixInventory__;
	public GUISkillSelectEditionMixInventory _guiSkillSelectEditionMixInventory
	{
		get 
		{
			if(guiSkillSelectEditionMixInventory__ == null)
			{
				guiSkillSelectEditionMixInventory__ = GUISkillSelectEditionMixInventory.Create(util.Find(gameObject, "Anchor/pivot_right").transform);
				guiSkillSelectEditionMixInventory__.Initialize(this);
			}		
			return guiSkillSelectEditionMixInventory__; 
		}
	}

	/// <summary>
	/// Counts the filtered list for the current state, not the whole inventory.
	/// </summary>
	public int SkillCardListCount
	{
		get { return _lstSkillCard.Count; }
	}
	
	private UILabel _lblSkillCount;

	private TabButton _tabBtnEquip = new TabButton();
	private TabButton _tabBtnMix = new TabButton();
	private TabButton _tabBtnEnchant = new TabButton();
	private TabButton _tabBtnEdtionMix = new TabButton();

	/// <summary>
	/// Filtered view of the inventory for the current state; grid callbacks index into it, so every
	/// grid refresh must use its current Count.
	/// </summary>
	private List<SkillCard> _lstSkillCard = new List<SkillCard>();

	private GameObject _goFeverEffect;
	
	/// <summary>
	/// While true, the next RefreshSkillCard resets both grids' scroll positions instead of keeping
	/// them; GUIBind sets it and RefreshSkillCard clears it.
	/// </summary>
	private bool _firstLoad = true;

	/// <summary>
	/// Must be set before SendBuySkillcard, which sends its productID.
	/// </summary>
	public SHOP_INFO _requestShopInfo;

	// The draw popup (POPUP_skillcard_buy) keeps its state here: the draw chosen and the redraws made.
	public POPUP_skillcard_buy.SkillShopDisplay _CurShopDisplay { get; set; }
	/// <summary>
	/// Redraw counter kept here for the draw popup alongside _CurShopDisplay; nothing in this class
	/// reads it.
	/// </summary>
	public int _RedrawCount;

	/// <summary>
	/// The premium 5-draw on sale now, as POPUP_character_buy does for characters: the first stage
	/// once the continue time is over, else the stage after the draws already made.
	/// </summary>
	public POPUP_skillcard_buy.SkillShopDisplay GetContinuingShopDisplay()
	{
		// Once the buy-limit time is earlier than the current UTC time, the sequence restarts at
		// its first stage.
		if (GameGlobal.Instance().userBuyTicketInfo.buylimittime_skill < TimeManager.GetCurrntUTCTime())
		{
			return POPUP_skillcard_buy.SkillShopDisplay.PREMIUM_5_CONTINUE_1;
		}

		// Otherwise the stage is the enum value 3 plus the last bought index; for example, index 2
		// gives enum value 5.
		int nIndex = GameGlobal.Instance().GetLastBuyTicketSkillCardIndex();

		return (POPUP_skillcard_buy.SkillShopDisplay)(3 + nIndex);
	}

	public SHOP_INFO GetShopInfo(POPUP_skillcard_buy.SkillShopDisplay order)
	{
		// Indexes the display-info list by the enum's integer value, so the list order must match
		// the enum order; an out-of-range value throws.
		SkillCardGachaDisplayInfo gachaInfo = DataManager.instance._skillcardGachaDisplayInfoList[(int)order];
		return DataManager.instance.GetShopInfo(gachaInfo.product_id);
	}

	private GameObject _goAnchor;
	private GameObject _goAnchorTopLeft;
	private GameObject _goAnchorTopRight;

	private GameObject _goEnchantTutorial;

	public bool _isPresetChange;

	/// <summary>
	/// Last card clicked in each grid, stored by the click handlers for the sub-panels to read.
	/// </summary>
	public ITEM_skillcard_large_list _clickLargeItem;
	public ITEM_skillcard_simple_list _clickSimpleItem;

	/// <summary>
	/// Runs once per instance, guarded by _initialized in GUIBind, and binds every button on the
	/// screen to its handler.
	/// </summary>
	private void InitComponent()
	{
		_lblSkillCount = util.GetComponent<UILabel>(gameObject, "AnchorTopLeft/SKill_count/ico_gold/lblCount");

		_tabBtnEquip.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_equip"));
		_tabBtnMix.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_mix"));
		_tabBtnEdtionMix.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_edition_mix"));
		_tabBtnEnchant.Init(util.Find(gameObject, "Anchor/Left/tab/btn_tab_enchant"));

		_goFeverEffect = util.Find(gameObject, "Anchor/Left/tab/btn_tab_mix/eff_active");

		_goEnchantTutorial = util.Find(gameObject, "tutorial");
		// The enchant tutorial starts hidden and is shown only through ShowEnchantTutorial.
		_goEnchantTutorial.SetActive(false);

		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/Skill_title/btn_back")).onClick = OnButton_btn_back;
		UIEventListener.Get(util.Find(gameObject, "Anchor/Left/tab/btn_tab_equip")).onClick = OnButton_btn_tab_equip;
		UIEventListener.Get(util.Find(gameObject, "Anchor/Left/tab/btn_tab_mix")).onClick = OnButton_btn_tab_mix;
		UIEventListener.Get(util.Find(gameObject, "Anchor/Left/tab/btn_tab_edition_mix")).onClick = OnButton_btn_tab_edition_mix;
		UIEventListener.Get(util.Find(gameObject, "Anchor/Left/tab/btn_tab_enchant")).onClick = OnButton_btn_tab_enchant;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopRight/btn_capture")).onClick = BtnTouch_Share;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/SKill_count/btn_extend")).onClick = OnButton_btn_extend;
		UIEventListener.Get(util.Find(gameObject, "tutorial/TouchClose/BC")).onClick = OnButton_btn_Close_Enchant_Tutorial;

		_goAnchor = util.Find(gameObject, "Anchor");
		_goAnchorTopLeft = util.Find(gameObject, "AnchorTopLeft");
		_goAnchorTopRight = util.Find(gameObject, "AnchorTopRight");

		_goLockMessage = util.Find(gameObject, "LockMessage");
		// Both colliders of the lock message run the same toggle, so tapping either one leaves
		// lock mode.
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider1")).onClick = OnButton_btn_lock_message;
		UIEventListener.Get(util.Find(_goLockMessage, "boxcollider2")).onClick = OnButton_btn_lock_message;
	}
	
    public POPUP_skill_ui_gacha _popupGacha;
    /// <summary>
    /// Builds the gacha popup under this screen, puts it on this screen's layer so the same UI
    /// camera draws it, resets scale and position, and leaves it inactive until ActiveGachaPopup
    /// shows it.
    /// </summary>
    private void LoadPopupGacha()
    {
        GameObject go = ResourceManager.Instantiate(ResourceManager.Load("Prefab/SKILL_UI_GACHA") as GameObject, this.transform);
        NGUITools.SetLayer(go, this.gameObject.layer);
        go.transform.localScale = new Vector3(1f, 1f, 1f);

        go.transform.localPosition = new Vector3(0f, 0f, 0f);
		go.transform.parent = this.transform;
		go.SetActive(false);

		this._popupGacha = go.GetComponent<POPUP_skill_ui_gacha>();
		// The component is added when the prefab does not already carry it, so _popupGacha is
		// non-null after this method.
		if (this._popupGacha == null)
		{
			this._popupGacha = go.AddComponent<POPUP_skill_ui_gacha>();
		}

	}

	/// <summary>
	/// 스킬뽑기가 진행중일때 
	/// </summary>
	public bool IsEnableGachaPopup()
    {
		// Returns false when the popup was never loaded, so callers need no null check.
		if (_popupGacha != null)
		{
			return _popupGacha.gameObject.activeSelf;
		}

		return false;
    }

	public void ShowEnchantTutorial(bool flag)
	{
		_goEnchantTutorial.SetActive(flag);
	}


	private void OnButton_btn_Close_Enchant_Tutorial(GameObject btn)
	{
		ShowEnchantTutorial(false);
	}

	private bool _initialized = false;
    /// <summary>
    /// The three screen anchors are hidden while the popup shows and restored when it closes. The
    /// popup is loaded on first use, and OnInitialized runs on every opening, not only the first.
    /// </summary>
    public void ActiveGachaPopup(bool value)
    {
		_goAnchor.SetActive(!value);
		_goAnchorTopLeft.SetActive(!value);
		_goAnchorTopRight.SetActive(!value);

        if (value)
        {
			if( _popupGacha == null)
            {
				LoadPopupGacha();
			}
			_popupGacha.gameObject.SetActive(true);
			_popupGacha.OnInitialized();
		}
        else
        {
			if (_popupGacha != null)
			{
				_popupGacha.gameObject.SetActive(false);
			}
		}
    }
	
	/// <summary>
	/// Re-registers the back handler and sets _firstLoad on every bind, so each entry to the screen
	/// starts with grids reset to the top.
	/// </summary>
	public void GUIBind()
	{
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
		_firstLoad = true;
		
		if ( !_initialized )
		{
			InitComponent();
			_initialized = true;
		}

		// The count label uses the whole inventory against the inventory limit; when they are
		// equal, for example 200 of 200, the SKILL_COUNT_MAX key is used instead of SKILL_COUNT.
		int currentCardCount = GameGlobal.Instance().Inventory._skillCardList.Count;
		int maxSkillcard = GameGlobal.Instance().InventoryCount.max_skillcard;
		if ( currentCardCount == maxSkillcard )
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT_MAX", currentCardCount.ToString(), maxSkillcard);
		else
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT", currentCardCount.ToString(), maxSkillcard);
		
        // Makes sure the screen opens with the gacha popup closed and the anchors visible.
        ActiveGachaPopup(false);
	}
	
	public void GUIInitialize(SceneMessageEx sm)
	{
		SetMixMileage_Hottime();

		// Resetting to NONE first is needed because SetState returns early when the state is
		// unchanged; without it, reopening in the same tab would skip the panel setup.
		_State = SKILL_STATE.NONE;

		if ( _ReservedState != SKILL_STATE.NONE )
		{
			SetState(_ReservedState);
			_ReservedState = SKILL_STATE.NONE;
		}
		else
		{
			SetState(SKILL_STATE.INVEN);
		}

		// This affects later Sort calls only; the list shown now was already sorted during
		// SetState with the previous _sortState.
		_sortState = UIDefine.SORT_STATE.GRADE_DESCENDING;

		// 기존, 카드 획득 순(최신) 정렬 인데, 유저가 착용장비를 보기가 힘들기 때문에 등급순(내림차순)으로 정렬합니다.

		//튜토리얼 처리
		if (sm.IsPlayingTutorial())
			SortByNew(UIDefine.SORT_STATE.NEW_DESCENDING, true);

		// Scrolls the right-hand grid back to its start.
		_guiSkillRight._c._scrollBar.value = 0;
	}

	/// <summary>
	/// Looks for a running mix hot-time event and, if one exists, starts a timer that ends at the
	/// earliest end time among events still running.
	/// </summary>
	void SetMixMileage_Hottime()
	{
		bool isAliveData = false;
		long eventStartTime = 0;
		long eventEndTime = 0;
		for (int i = 0; i < WebDataManager.instance._lstSkillMixHottime.Count; i++)
		{
			eventStartTime = WebDataManager.instance._lstSkillMixHottime[i].startDate;
			// eventEndTime keeps the smallest end date still in the future, with 0 meaning none
			// found yet; for example, ends at now+100 and now+50 leave now+50.
			if (WebDataManager.instance._lstSkillMixHottime[i].endDate > TimeManager.GetCurrntUTCTime())
			{
				if (eventEndTime > WebDataManager.instance._lstSkillMixHottime[i].endDate || eventEndTime == 0)
					eventEndTime = WebDataManager.instance._lstSkillMixHottime[i].endDate;
			}

			//시작시간, 만료시간이 둘다 무제한인 경우는 제외 하고 얘기함.
			if (eventStartTime != -1 && eventStartTime < TimeManager.GetCurrntUTCTime() && eventEndTime != -1 && eventEndTime > TimeManager.GetCurrntUTCTime())
				isAliveData = true;
		}
		//유효한 이벤트가 있으면 리프레쉬
		if (isAliveData == true)
		{
			// Stopping by name first keeps a single checker running; the string form of
			// StartCoroutine is needed for StopCoroutine by name to find it.
			StopCoroutine("CoHotTimeCheck");
			StartCoroutine("CoHotTimeCheck", eventEndTime);
		}
	}

	/// <summary>
	/// Polls the remaining time every half second; when it reaches zero it shows a single OK popup
	/// whose action returns to the lobby, then ends the loop.
	/// </summary>
	IEnumerator CoHotTimeCheck(long endTime)
	{
		while (true)
        {
			long remainTime = endTime - TimeManager.GetCurrntUTCTime();

			if (remainTime <= 0)
			{
				PopupManager.ShowPopupEx(new PopupInfo
				{
					message = StringManager.Instance().GetString("s_Hottime_End"),
					popupType = PopupManager.POPUPTYPE.OK,
					okAction = () =>
					{
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
					}
				});
				break;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// The result comes back through a server reply, not from this call.
	/// </summary>
	public void SendBuySkillcard()
	{
		NetworkProcess.Instance().Send_CG_BUY_ITEM(_requestShopInfo.productID);
	}

	/// <summary>
	/// Affects only the large-card grid's scroll view, not the simple grid.
	/// </summary>
	public void SetScrollEnable(bool flag)
	{
		_guiSkillRight._c._gridReuse._ScrollView.enabled = flag;
	}
	
	/// <summary>
	/// Maps detailed states to the state that picks panels; for example, INVEN_PRESET gives INVEN
	/// and PACKET_WAIT_FOR_MIX_BUTTON gives NONE.
	/// </summary>
	public SKILL_STATE GetStateFamily(SKILL_STATE state)
	{
		if ( SKILL_STATE.INVEN <= state && state <= SKILL_STATE.INVEN_LOCK )
			return SKILL_STATE.INVEN;

		if ( state == SKILL_STATE.MIX_LIST )
			return SKILL_STATE.MIX_LIST;

		if ( state == SKILL_STATE.MIX )
			return SKILL_STATE.MIX;

		if ( state == SKILL_STATE.MIX_MILEAGE )
			return SKILL_STATE.MIX_MILEAGE;

		if ( state == SKILL_STATE.ENCHANT )
			return SKILL_STATE.ENCHANT;

		if (state == SKILL_STATE.EDITION_MIX)
			return SKILL_STATE.EDITION_MIX;

		return SKILL_STATE.NONE;
	}

	/// <summary>
	/// First shows the panels for the current family, creating them if needed, then hides every
	/// panel that exists and does not belong to it. For MIX and MIX_MILEAGE the right panel is
	/// neither shown nor hidden, so it keeps its earlier visibility.
	/// </summary>
	void SubComponentShowHide()
	{
		SKILL_STATE familyState = GetStateFamily(_State);

		// The lock on and off buttons follow the exact state, not the family, so only INVEN_LOCK
		// shows the "on" one.
		_guiSkillRight._c._goBtnLockOn .SetActive(_State == SKILL_STATE.INVEN_LOCK);
		_guiSkillRight._c._goBtnLockOff.SetActive(_State != SKILL_STATE.INVEN_LOCK);

		_tabBtnEquip.SetEnable(familyState == SKILL_STATE.INVEN);

		_tabBtnMix.SetEnable( (familyState == SKILL_STATE.MIX_LIST) ||
		                      (familyState == SKILL_STATE.MIX) ||
		                      (familyState == SKILL_STATE.MIX_MILEAGE) );

		_tabBtnEnchant.SetEnable( familyState == SKILL_STATE.ENCHANT );
		_tabBtnEdtionMix.SetEnable(familyState == SKILL_STATE.EDITION_MIX );

		switch ( familyState )
		{
			case SKILL_STATE.INVEN:
				_guiSkillEquip.Show();
				_guiSkillRight.Show();
				break;
			
			case SKILL_STATE.MIX_LIST:
				_guiSkillMixList.Show();
				_guiSkillRight.Show();
				break;
			
			case SKILL_STATE.MIX:
				_guiSkillMix.Show();
				break;
			
			case SKILL_STATE.MIX_MILEAGE:
				_guiSkillMixMileage.Show();
				break;

			case SKILL_STATE.ENCHANT:
				// Enchant and edition mix bind the back handler again on every entry so the back
				// key returns through OnButton_btn_back.
				BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
				_guiSkillEnchant.Show(GUISkillEnchant.ENCHANT_STATE.NOT_SELECT);
				_guiSkillRight.Show();
				break;

			case SKILL_STATE.EDITION_MIX:
				BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
				_guiSkillSelectEditionMix.Show();
				_guiSkillSelectEditionMixInventory.Show();
				break;
		}

		if(guiSkillRight__ != null && familyState != SKILL_STATE.INVEN && familyState != SKILL_STATE.MIX && familyState != SKILL_STATE.MIX_MILEAGE && familyState != SKILL_STATE.MIX_LIST && familyState != SKILL_STATE.ENCHANT)
			_guiSkillRight.Hide();

		if(guiSkillEquip__ != null && familyState != SKILL_STATE.INVEN)
			_guiSkillEquip.Hide();
		
		if(guiSkillMixList__ != null && familyState != SKILL_STATE.MIX_LIST)
			_guiSkillMixList.Hide();

		if(guiSkillMix__ != null && familyState != SKILL_STATE.MIX)
			_guiSkillMix.Hide();

		if(guiSkillMixMileage__ != null && familyState != SKILL_STATE.MIX_MILEAGE)
			_guiSkillMixMileage.Hide();

		if(guiSkillEnchant__ != null && familyState != SKILL_STATE.ENCHANT)
			_guiSkillEnchant.Hide();
		
		// The enchant inventory is hidden on every state change; only other code shows it.
		if(guiSkillEnchantInventory__ != null)
			_guiSkillEnchantInventory.Hide();

		if (guiSkillSelectEditionMix__ != null && familyState != SKILL_STATE.EDITION_MIX)
			_guiSkillSelectEditionMix.Hide();

		if (guiSkillSelectEditionMixInventory__ != null && familyState != SKILL_STATE.EDITION_MIX )
			_guiSkillSelectEditionMixInventory.Hide();
	}
	
	/// <summary>
	/// Returns early when the state does not change, so a repeat tap on the active tab does
	/// nothing. RefreshDeck runs after the new state is stored so the sort rebuilds _lstSkillCard
	/// with the new state's filter before the panels are switched.
	/// </summary>
	public void SetState(SKILL_STATE state)
	{
		if ( _State == state ) return;

		_State = state;

		// Touching the mix and mileage properties here creates those panels if the mix list exists
		// but they do not yet.
		if ( guiSkillMixList__ != null )
		{
			_guiSkillMix.ClearMixCardSlot();
			_guiSkillMixMileage.ClearMixCardSlot();
		}

		RefreshDeck();
	
		// The lock message overlay is visible exactly in INVEN_LOCK.
		_goLockMessage.SetActive(_State == SKILL_STATE.INVEN_LOCK);

		SubComponentShowHide();

		// Within the inventory family the back key is bound per sub-state: leave lock mode, cancel
		// an equip selection, or go back normally.
		if ( GetStateFamily(_State) == SKILL_STATE.INVEN )
		{
			if ( GetState() == SKILL_STATE.INVEN_LOCK )
			{
				BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_lock_message");
			}
			else if ( GetState() == SKILL_STATE.INVEN_EQUIP )
			{
				BackButtonController.instance.SetComponentEvent(this, "OnBackButtonClickWhenEquipState");
			}
			else
			{
				BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
			}
		}
		else if( GetStateFamily(_State) == SKILL_STATE.MIX || GetStateFamily(_State) == SKILL_STATE.MIX_MILEAGE )
		{
		}
		else if (GetStateFamily(_State) == SKILL_STATE.EDITION_MIX)
		{
			// Edition mix and enchant need the large-card grid, so the simple view is switched off
			// on entry.
			if (_guiSkillRight._isSimpleView)
				_guiSkillRight.GridSimpleView(false);
		}
		else if (GetStateFamily(_State) == SKILL_STATE.ENCHANT)
		{
			if (_guiSkillRight._isSimpleView)
				_guiSkillRight.GridSimpleView(false);
		}
	}

	public void ClearMixCardSlot()
	{
		_guiSkillMix.ClearMixCardSlot();
		_guiSkillMixMileage.ClearMixCardSlot();
	}

	public SKILL_STATE GetState()
	{
		return _State;
	}

	/// <summary>
	/// Lights the equip tab only for exact INVEN, so every other state, including INVEN_EQUIP,
	/// lights the mix tab.
	/// </summary>
	void TabEnable()
	{
		bool isInven = _State == SKILL_STATE.INVEN;

		_tabBtnEquip.SetEnable(isInven);
		_tabBtnMix.SetEnable(!isInven);
	}
	
	/// <summary>
	/// Called by the reusable grid when a recycled GameObject must show the card at index, so index
	/// must be below _lstSkillCard.Count. GetOrAddComponent keeps one item component per recycled
	/// object, and every per-state visual is reapplied here because a recycled object keeps its
	/// last card's state.
	/// </summary>
	public void OnGridItemActive(int index, GameObject go) // cardload large
	{
		ITEM_skillcard_large_list skillcard = util.GetOrAddComponent<ITEM_skillcard_large_list>(go);

		SkillCard card = _lstSkillCard[index];
		skillcard.Initialize(card, index);

		skillcard._UsePressToDrag = true; 
		skillcard._DeltaWeightX = 2.7f;

		skillcard._clickCb = OnLargeItemClick;
		skillcard._clickLockPlusCb = OnLargeItemLockPlusClick;
		skillcard._clickLockMinusCb = OnLargeItemLockMinusClick;

		// The equipped mark checks every deck, not only the deck being edited.
		bool hasSkillCardInDeck = _guiSkillEquip.HasSkillCardInAllDeck(skillcard._skillCard.seq);
		skillcard.SetEquip(hasSkillCardInDeck);
		skillcard.SetLockBtns(_State == SKILL_STATE.INVEN_LOCK);

		if (_State == SKILL_STATE.ENCHANT)
		{
			skillcard.ShowEnchantGuage(true);
		}
		else
		{
			skillcard.ShowEnchantGuage(false);
		}
	}

	/// <summary>
	/// Same binding as OnGridItemActive for the compact grid, with no enchant gauge because enchant
	/// forces the large view.
	/// </summary>
	public void OnGridItemActive_Simple(int index, GameObject go)
	{
		ITEM_skillcard_simple_list skillcard = util.GetOrAddComponent<ITEM_skillcard_simple_list>(go);
		if (skillcard == null)
			return;

		// Ensures dragging on an item scrolls the compact grid.
		util.GetOrAddComponent<UIDragScrollView>(go);
		
		SkillCard card = _lstSkillCard[index];
		skillcard.SetInfo(card, index);

		skillcard._UsePressToDrag = true;

		skillcard._clickCb = OnSimpleItemClick;

		bool hasCard = _guiSkillEquip.HasSkillCardInAllDeck(skillcard._skillCard.seq);
		skillcard.SetEquip(hasCard);

		skillcard._clickLockPlusCb = OnSimpleItemLockPlusClick;
		skillcard._clickLockMinusCb = OnSimpleItemLockMinusClick;
		skillcard.SetLockBtns(_State == SKILL_STATE.INVEN_LOCK);

		//Simple View로 변환시, 잠금 버튼을 누를 수 없음 (삭제 방지)
		util.GetComponent<BoxCollider>(skillcard._icon.gameObject).enabled = false;
	}

	/// <summary>
	/// Drops the selection within a state family: INVEN_EQUIP and INVEN_PRESET return to INVEN,
	/// INVEN_LOCK is kept, and enchant or edition mix keep their state. Every item in both grids is
	/// deselected and unblinded.
	/// </summary>
	public void SetNormal()
	{
		if ( GetStateFamily(_State) == SKILL_STATE.INVEN )
		{
			if ( _State != SKILL_STATE.INVEN_LOCK )
				_State = SKILL_STATE.INVEN;
		}
		else if ( GetStateFamily(_State) == SKILL_STATE.MIX )
		{
			_State = SKILL_STATE.MIX;
		}
		else if ( GetStateFamily(_State) == SKILL_STATE.MIX_MILEAGE )
		{
			_State = SKILL_STATE.MIX_MILEAGE;
		}

		var gridObjs = _guiSkillRight._c._gridReuse._LstItem;
		for ( int i = 0; i < gridObjs.Count; ++i )
		{
			ITEM_skillcard_large_list card = gridObjs[i].GetComponent<ITEM_skillcard_large_list>();
			if ( card == null ) continue;
			card.SetSelected(false);
			card.SetBlind(false);
		}

		var gridObjsSimple = _guiSkillRight._c._gridReuse_Simple._LstItem;
		for (int i = 0; i < gridObjsSimple.Count; ++i)
		{
			ITEM_skillcard_simple_list card = gridObjsSimple[i].GetComponent<ITEM_skillcard_simple_list>();
			if (card == null) continue;
			card.SetSelected(false);
			card.SetBlind(false);
		}
	}

	void OnBackButtonClickWhenEquipState(GameObject go)
	{		
		SetNormal();
		_guiSkillEquip.SetNormal();
	}

	public void OnEquipColliderClick()
	{
		SetNormal();
	}
	
	/// <summary>
	/// Only INVEN, INVEN_PRESET and ENCHANT highlight. Cards are matched by grid slot index, not by
	/// card seq, and a null selection blinds every item.
	/// </summary>
	public void SetHighlightOrBlind(ITEM_skillcard_large_list selectedItem = null)
	{
		if ( _State == SKILL_STATE.INVEN ||
		     _State == SKILL_STATE.INVEN_PRESET ||
			 _State == SKILL_STATE.ENCHANT)
		{
			var gridObjs = _guiSkillRight._c._gridReuse._LstItem;
			for ( int i = 0; i < gridObjs.Count; ++i )
			{
				ITEM_skillcard_large_list card = gridObjs[i].GetComponent<ITEM_skillcard_large_list>();
				if ( card == null ) continue;

				bool isSelected = selectedItem != null && selectedItem._SlotIndex == card._SlotIndex;
				card.SetSelected(isSelected);
				card.SetBlind(isSelected == false);
			}
		}
	}

	/// <summary>
	/// Same as the overload above for the compact grid; both overloads are needed because drag and
	/// click handlers pass either item type.
	/// </summary>
	public void SetHighlightOrBlind(ITEM_skillcard_simple_list selectedItem)
	{
		if (_State == SKILL_STATE.INVEN ||
			 _State == SKILL_STATE.INVEN_PRESET ||
			 _State == SKILL_STATE.ENCHANT)
		{
			var gridObjs = _guiSkillRight._c._gridReuse_Simple._LstItem;
			for (int i = 0; i < gridObjs.Count; ++i)
			{
				ITEM_skillcard_simple_list card = gridObjs[i].GetComponent<ITEM_skillcard_simple_list>();
				if (card == null) continue;

				bool isSelected = selectedItem != null && selectedItem._SlotIndex == card._SlotIndex;
				card.SetSelected(isSelected);
				card.SetBlind(isSelected == false);
			}
		}
	}

	/// <summary>
	/// Stores the item and highlights it, then lets the current state decide. INVEN moves to
	/// INVEN_EQUIP through _State alone, so panels stay as they are; in INVEN_EQUIP or INVEN_PRESET
	/// a click only changes the highlight.
	/// </summary>
	void ProcessLargeItemClick(ITEM_skillcard_large_list clickItem)
	{
		_clickLargeItem = clickItem;		
		SetHighlightOrBlind(clickItem);

		if ( _State == SKILL_STATE.INVEN )
		{
			_State = SKILL_STATE.INVEN_EQUIP;
			
			_guiSkillEquip.ProcessLargeItemClick(clickItem);
			clickItem.ShowIconDesc(false);
		}
		else if ( _State == SKILL_STATE.MIX_LIST )
		{
			clickItem.ShowIconDesc(true);
		}
		else if ( _State == SKILL_STATE.MIX )
		{
			_guiSkillMix.ProcessLargeItemClick(clickItem);
		}
		else if (_State == SKILL_STATE.MIX_MILEAGE)
		{
			_guiSkillMixMileage.ProcessLargeItemClick(clickItem);
		}
		else if ( _State == SKILL_STATE.ENCHANT )
		{
			// In enchant the highlight just applied is cleared before the enchant panel takes the
			// card.
			SetNormal();

			_guiSkillEnchant.ProcessLargeItemClick(clickItem);
		}
		else if (_State == SKILL_STATE.EDITION_MIX)
		{
			_guiSkillEditionMix.ProcessLargeItemClick(clickItem);
		}
	}

	/// <summary>
	/// The compact grid has no MIX_LIST branch, and enchant and edition mix stop after the
	/// highlight because those states force the large grid.
	/// </summary>
	void ProcessSimpleItemClick(ITEM_skillcard_simple_list clickItem)
	{
		_clickSimpleItem = clickItem;
		SetHighlightOrBlind(clickItem);
		
		if (_State == SKILL_STATE.INVEN)
		{
			_State = SKILL_STATE.INVEN_EQUIP;

			_guiSkillEquip.ProcessSimpleItemClick(clickItem);
		}
		else if (_State == SKILL_STATE.MIX)
		{
			_guiSkillMix.ProcessSimpleItemClick(clickItem);
		}
		else if (_State == SKILL_STATE.MIX_MILEAGE)
		{
			_guiSkillMixMileage.ProcessSimpleItemClick(clickItem);
		}
		else if (_State == SKILL_STATE.ENCHANT)
		{
			return;
		}
		else if (_State == SKILL_STATE.EDITION_MIX)
		{
			return;
		}
	}

	/// <summary>
	/// Highlights the dragged card in any state, but only INVEN passes the drag to the equip panel.
	/// </summary>
	void ProcessLargeItemDrag(ITEM_skillcard_large_list dragItem)
	{
		SetHighlightOrBlind(dragItem);
		
		if ( _State == SKILL_STATE.INVEN )
		{
			_guiSkillEquip.ProcessLargeItemDrag(dragItem);
		}
	}

	void ProcessSimpleItemDrag(ITEM_skillcard_simple_list dragItem)
	{
		SetHighlightOrBlind(dragItem);

		if (_State == SKILL_STATE.INVEN)
		{
			_guiSkillEquip.ProcessSimpleItemDrag(dragItem);
		}
	}

	/// <summary>
	/// Dragging a card out of a deck slot highlights grid cards that CanDropEquipSkill accepts for
	/// that slot index and blinds the rest, in both grids.
	/// </summary>
	public void ProcessEquipItemDrag(ITEM_skillcard_small_list dragItem)
	{
		_guiSkillEquip.ProcessEquipItemDrag(dragItem);

		var gridObjs = _guiSkillRight._c._gridReuse._LstItem;
		for ( int i = 0; i < gridObjs.Count; ++i )
		{
			ITEM_skillcard_large_list card = gridObjs[i].GetComponent<ITEM_skillcard_large_list>();
			if ( card == null ) continue;

			bool isCanDrop = _guiSkillEquip.CanDropEquipSkill(card._skillCard, dragItem._SlotIndex);
			card.SetSelected(isCanDrop);
			card.SetBlind(isCanDrop == false);
		}

		var gridObjsSimple = _guiSkillRight._c._gridReuse_Simple._LstItem;
		for (int i = 0; i < gridObjsSimple.Count; ++i)
		{
			ITEM_skillcard_simple_list card = gridObjsSimple[i].GetComponent<ITEM_skillcard_simple_list>();
			if (card == null) continue;

			bool isCanDropSimple = _guiSkillEquip.CanDropEquipSkill(card._skillCard, dragItem._SlotIndex);
			card.SetSelected(isCanDropSimple);
			card.SetBlind(isCanDropSimple == false);
		}
	}

	void OnLargeItemClick(ITEM_skillcard_large_list item)
	{
		ProcessLargeItemClick(item);
	}

	void OnSimpleItemClick(ITEM_skillcard_simple_list item)
	{
		ProcessSimpleItemClick(item);
	}

	/// <summary>
	/// The four lock handlers only send the request; the grid updates when
	/// OnReceive_GC_LOCK_USER_ITEM_SKILL arrives.
	/// </summary>
	void OnLargeItemLockPlusClick(ITEM_skillcard_large_list item)
	{
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_SKILL(item._skillCard.seq, true);
	}

	void OnLargeItemLockMinusClick(ITEM_skillcard_large_list item)
	{
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_SKILL(item._skillCard.seq, false);
	}

	void OnSimpleItemLockPlusClick(ITEM_skillcard_simple_list item)
	{
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_SKILL(item._skillCard.seq, true);
	}

	void OnSimpleItemLockMinusClick(ITEM_skillcard_simple_list item)
	{
		NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_SKILL(item._skillCard.seq, false);
	}
	
	public void OnReceive_GC_LOCK_USER_ITEM_SKILL(P_GC_LOCK_USER_ITEM_SKILL packet)
	{
		// Rebuilds the list first so the index looked up below matches the grid; a card not in the
		// current filter gives -1 and only the rebuild happens.
		RefreshSkillCard();

		int lockedIndex = _lstSkillCard.FindIndex(x => x.seq == packet.userItemSeq);
		if ( lockedIndex == -1 )
			return;


		// Only the visible grid is refreshed and animated; GetItemByIndex returns null when the
		// card's item is scrolled off screen, and then no animation plays.
		if (_guiSkillRight._isSimpleView == false)//defalut 상세 보기
		{
			RefreshLargeCard();

			ITEM_skillcard_large_list skillcardItem = _guiSkillRight._c._gridReuse.GetItemByIndex<ITEM_skillcard_large_list>(lockedIndex);
			if (skillcardItem == null)
				return;

			skillcardItem.PlayLockAni(packet.isLock);
		}
		else//simple view로 보기
		{
			RefreshSimpleCard();

			ITEM_skillcard_simple_list skillcardItem = _guiSkillRight._c._gridReuse_Simple.GetItemByIndex<ITEM_skillcard_simple_list>(lockedIndex);
			if (skillcardItem == null)
				return;

			skillcardItem.PlayLockAni(packet.isLock);
		}
	}

	public void OnReceive_GC_BUY_SKILLCARD_INVENTORY(P_GC_BUY_SKILLCARD_INVENTORY packet)
	{		
		// Shows the new limit from the packet and refreshes the open extend popup only when
		// further expansion is still possible.
		PopupManager.ShowToastID("GOODS_EXTEND_INVEN_COMPLETE", packet.max_inventory);
		SoundManager.instance.PlayEffect("FX_Goods_Expand");
		
		if ( SkillCard.IsMaxLevelInventory() == false )
		{
			var popCommon = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_extend_inventory>();
			if ( popCommon != null )
			{
				popCommon.Refresh();
			}
		}
		// Rebuilding the list also redraws the count label with the new limit.
		RefreshSkillCard();
	}
	
	/// <summary>
	/// A productID of -1 marks the tutorial draw. Other draws look up the mall entry in tab 1 and
	/// the ticket reached through the current buy count, and the ticket's grade picks the result
	/// popup.
	/// </summary>
	public void OnReceive_GC_BUY_GACHA_MALL_SKILLCARD(USER_ITEM_SKILL[] userItemSkills, int productID = -1, int gacha_view = 1, SkillCard tutorialCard = null)
	{
		List<SkillCard> lstSkillCard = new List<SkillCard>();
		for ( int i = 0; i < userItemSkills.Length; ++i )
		{
			// Entries with a seq of 0 or less are skipped; when tutorialCard is given, every kept
			// entry is replaced by that one card.
			if ( userItemSkills[i].seq <= 0 ) continue;
			
			SkillCard skillCard = GameGlobal.Instance().Inventory.GetSkillCard(userItemSkills[i].seq);
			if (tutorialCard != null)
				skillCard = tutorialCard;//튜토리얼용 임시

			lstSkillCard.Add(skillCard);

			MLog.Log("OnFinishGacha. skillcard seq : " + userItemSkills[i].seq);
		}
        
		_guiSkillEquip.RefreshFreeGachaNew();

		GACHA_MALL_INFO gachaMallInfo = null;

		int view_type = gacha_view;

		string stGachaBoxType = "skillcard_pack_premium";
		
		int tap_type_f = 0;
		MALL_INFO mallInfo = null;
		//<--MALL을 통해 들어오는 모든 STRING INDEX에 따른 정보를 받아온다.
		ITEM_SKILLCARD_TICKET skcTicket = null;
		
		bool isTutoGacha = productID == -1;
		if(isTutoGacha == false) // 튜토가 아닐때는 BUY_GACHA_MALL_SKILLCARD
		{
			tap_type_f = 1;
			// The ticket is chosen by the player's buy count for this mall entry, so repeated buys
			// of one product can resolve to different tickets.
			gachaMallInfo = DataManager.instance._gachaMallMap[tap_type_f][productID];
			mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, tap_type_f , productID);
			skcTicket = DataManager.instance._itemSkillcardTicketMap[gachaMallInfo.rewardItemInfoID[GachaPopupBase.GetBuyCount(GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD, mallInfo)]];
		}
		if (skcTicket != null)
		{
			view_type = skcTicket.grade;
		}

		// Grade 0 uses the SKILLCARD_GACHA_RESULT popup and any other grade the _UI one. The
		// tutorial keeps gacha_view, which defaults to 1, so it takes the _UI popup unless a
		// caller passes 0.
		if (view_type == 0)
		{
			POPUP_skillcard_gacha_result.ARG arg = new POPUP_skillcard_gacha_result.ARG();
			
			if (isTutoGacha == false)
			{
				arg._gachaInfo = gachaMallInfo;
				arg._OneMore = true;
				// A buyLimit of 0 or less means no limit, so another draw stays available; with
				// buyLimit 3 and buyCount 3 it does not.
				if (0 < mallInfo.buyLimit)
				{
					arg._OneMore = mallInfo.userInfo.buyCount < mallInfo.buyLimit;
				}
				arg._Grade = view_type;
				arg._GachaDisplayResource = skcTicket.gachabox_displayResource;
			}
			else
			{
				arg._OneMore = false;
				arg._gachaInfo = null;
				arg._Grade = 0;
				arg._GachaDisplayResource = stGachaBoxType;
			}
			
			arg._LstSkillCard = lstSkillCard;
			arg._productID = productID;
			
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.SKILLCARD_GACHA_RESULT,
				arg = arg
			});
		}
		else
		{
			POPUP_skillcard_gacha_result_ui.ARG arg = new POPUP_skillcard_gacha_result_ui.ARG();
			
			if (isTutoGacha == false)
			{
				arg._gachaInfo = gachaMallInfo;
				arg._OneMore = true;
				if (0 < mallInfo.buyLimit)
				{
					arg._OneMore = mallInfo.userInfo.buyCount < mallInfo.buyLimit;
				}
			}
			else
			{
				arg._OneMore = false;
				arg._gachaInfo = null;
			}
			
			arg._LstSkillCard = lstSkillCard;
			arg._productID = productID;
			
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.SKILLCARD_GACHA_RESULT_UI,
				arg = arg,
				isLock = false
			});
		}
	}

	/// <summary>
	/// Clears the mix slots before the effect so the consumed cards leave the slots, and restarts
	/// the effect so only one plays.
	/// </summary>
	public void OnReceive_GC_MIX_SKILLCARD(long mixedCardSeq)
	{
		ClearMixCardSlot();
		
		StopCoroutine("CoPlayMixEffect");
		StartCoroutine("CoPlayMixEffect", mixedCardSeq);
	}

	public void OnReceive_GC_ENCHANT_SKILL(P_GC_ENCHANT_SKILL packet)
	{
		// Inventory is updated before the panels are told, so both read the enchanted card and the
		// used materials.
		GameGlobal.Instance().Inventory.UpdateUserItemSkill(packet.userItemInfo);

		for (int i = 0; i < packet.userItemOther.Length; i++)
		{
			GameGlobal.Instance().Inventory.UpdateOtherItem(packet.userItemOther[i]);
		}

		_guiSkillEnchant.OnReceive_Use_Enchant(packet);
		_guiSkillEnchantInventory.RefreshSelectedMaterial(packet);
	}

	public void OnReceive_GC_ENCHANT_SKILL_ABILITY_CHANGE(P_GC_ENCHANT_SKILL_ABILITY_CHANGE packet)
	{
		_guiSkillEnchant.OnReceive_Change_Enchant_Ability(packet);
	}
	
	public void OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD_DECK(P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK packet)
	{
	}

	/// <summary>
	/// Resolves the PACKET_WAIT states set by the tab and back handlers; for example, a changed
	/// deck before the mix tab gives PACKET_WAIT_FOR_MIX_BUTTON, and this reply then calls
	/// SetState(MIX_LIST). States not listed here are left as they are.
	/// </summary>
	public void OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD(P_GC_EQUIP_USER_ITEM_SKILLCARD packet)
	{
		if ( _State == SKILL_STATE.PACKET_WAIT_FOR_BACK_BUTTON )
		{
			GameGlobal.Instance().PrevScene();
		}
		else if (_State == SKILL_STATE.PACKET_WAIT_FOR_MIX_BUTTON )
		{
			SetState(SKILL_STATE.MIX_LIST);
		}
		else if (_State == SKILL_STATE.INVEN)
		{
			if (_isPresetChange)
			{
				// The preset index from the packet is zero-based, so index 0 is shown as preset 1.
				string presetName = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", packet.index + 1);
				PopupManager.ShowToastID("SKILL_PRESET_EQUIP", presetName);
				_isPresetChange = false;
			}
			
			RefreshDeck();
		}
		else if ( _State == SKILL_STATE.PACKET_WAIT_FOR_ENCHANT )
		{
			SetState(SKILL_STATE.ENCHANT);
		}
		else if (_State == SKILL_STATE.PACKET_WAIT_FOR_EDTION_MIX)
		{
			SetState(SKILL_STATE.EDITION_MIX);
		}
	}
	
	/// <summary>
	/// UI input is blocked while the fusion animation plays and is turned back on before the result
	/// popup. If the fused card is missing, input is turned back on and the coroutine stops early.
	/// </summary>
	IEnumerator CoPlayMixEffect(long mixedCardSeq)
	{
		string aniName = string.Empty;
		
		aniName = "skill_mix_special_effect";
		
		GameGlobal.Instance().SetActiveUICameraInput(false);

		// The animation is awaited only in MIX or MIX_MILEAGE; in any other state the coroutine
		// goes straight on.
		if (_State == SKILL_STATE.MIX)
			yield return StartCoroutine(util.WaitAnimation(_guiSkillMix.gameObject.GetComponent<Animation>(), aniName));
		else if (_State == SKILL_STATE.MIX_MILEAGE)
			yield return StartCoroutine(util.WaitAnimation(_guiSkillMixMileage.gameObject.GetComponent<Animation>(), aniName));
		
		// Sorting rebuilds the list so the fused card appears in the grid before the result popup.
		Sort();

		SkillCard skillCard = GameGlobal.Instance().Inventory.GetSkillCard(mixedCardSeq);
		if ( skillCard == null )
		{
			MLog.Log("Invalid mixedCardSeq : " + mixedCardSeq);
			GameGlobal.Instance().SetActiveUICameraInput(true);
			yield break;
		}

		List<SkillCard> lstSkillCard = new List<SkillCard>();
		lstSkillCard.Add(skillCard);

		POPUP_common_gacha_result.ARG arg = new POPUP_common_gacha_result.ARG();
		arg._Type = POPUP_common_gacha_result.TYPE.SKILL_MIX;
		arg._MovieName = string.Empty;
		arg._lstSkillCard = lstSkillCard;


		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT;
		info.arg = arg;

		GameGlobal.Instance().SetActiveUICameraInput(true);
		
		PopupManager.ShowPopupEx(info);
		
		// After two seconds the effect is turned off on whichever mix panel matches the state at
		// that moment.
		yield return new WaitForSeconds(2.0f);
		
		if (_State == SKILL_STATE.MIX)
			_guiSkillMix.SetActiveFalseEffect();
		else if (_State == SKILL_STATE.MIX_MILEAGE)
			_guiSkillMixMileage.SetActiveFalseEffect();
	}
	
	/// <summary>
	/// Searches only the filtered list, so a card hidden by the current filter returns null.
	/// </summary>
	SkillCard GetSkillCard(long seq)
	{
		return _lstSkillCard.Find(x => x.seq == seq);
	}

	public void RefreshSkillBookNew()
	{
		_guiSkillRight.RefreshSkillBookNew();
	}

	/// <summary>
	/// Rebuilds _lstSkillCard from the inventory in its current sort order, keeping only cards the
	/// current state allows, then refreshes both grids and the count label. States without a rule,
	/// such as INVEN and MIX_LIST, keep every card.
	/// </summary>
	public void RefreshSkillCard()
	{
		int currentCardCount = GameGlobal.Instance().Inventory._skillCardList.Count;
		int maxSkillcard = GameGlobal.Instance().InventoryCount.max_skillcard;
			
		_lstSkillCard.Clear();
		for ( int i = 0; i < currentCardCount; ++i )
		{
			SkillCard card = GameGlobal.Instance().Inventory._skillCardList[i];
			
			if ( _State == SKILL_STATE.MIX || _State == SKILL_STATE.MIX_MILEAGE )
			{
				// In the mix states, cards already placed in a mix slot or equipped in any deck
				// are never offered.
				if ( _guiSkillMix.HasSkillCard(card.seq) || _guiSkillMixMileage.HasSkillCard(card.seq) ) continue;

				if ( GameGlobal.Instance().Inventory.HasSkillCardInDeck(card.seq) ) continue;
				
				bool hasDeckCardSlot = false;
				if ( _State == SKILL_STATE.MIX ) //완전 변경하엿음. 그룹 참여 여부로 판단
				{
					// A card is offered if it matches any slot by card id, or by grade with levels
					// of 6 and above counted as 6; for example, a level 8 card matches a slot
					// grade of 6.
					for ( int j = 0; j < _guiSkillMix._selectedProbInfo.slotSkillCardID.Length; ++j )
					{
						int level = card.skillCardInfo.level;

						if (level >= 6)
							level = 6;

						if ( _guiSkillMix._selectedProbInfo.slotSkillCardID[j] == card.skillCardInfo.id )
						{
							_lstSkillCard.Add(card);
							hasDeckCardSlot = true;
							break;
						}
						else if ( _guiSkillMix._selectedProbInfo.slotGrade[j] == level )
						{
							_lstSkillCard.Add(card);
							hasDeckCardSlot = true;
							break;
						}
					}

					if (hasDeckCardSlot) continue;

					// A card matching no slot is still offered when its raw level lies within
					// minGrade to maxGrade, because it then reaches the Add at the end of the
					// loop.
					if (_guiSkillMix._selectedProbInfo.minGrade > card.skillCardInfo.level || 
						_guiSkillMix._selectedProbInfo.maxGrade < card.skillCardInfo.level) continue;
				}
				else if ( _State == SKILL_STATE.MIX_MILEAGE )
				{
					for ( int j = 0; j < _guiSkillMixMileage._selectedProbInfo.slotSkillCardID.Length; ++j )
					{
						int level = card.skillCardInfo.level;
						
						if (level >= 6)
							level = 6;

						if ( _guiSkillMixMileage._selectedProbInfo.slotSkillCardID[j] == card.skillCardInfo.id )
						{
							_lstSkillCard.Add(card);
							hasDeckCardSlot = true;
							break;
						}
						else if ( _guiSkillMixMileage._selectedProbInfo.slotGrade[j] == level )
						{
							_lstSkillCard.Add(card);
							hasDeckCardSlot = true;
							break;
						}
					}

					if (hasDeckCardSlot) continue;

					if (_guiSkillMixMileage._selectedProbInfo.minGrade > card.skillCardInfo.level || 
						_guiSkillMixMileage._selectedProbInfo.maxGrade < card.skillCardInfo.level) continue;
				}
			}
			else if ( _State == SKILL_STATE.ENCHANT )
			{
				// Enchant offers only cards above level 3 that have an enchant probability entry.
				if ( card.skillCardInfo.level <= 3 || card.skillCardInfo.enchantProbId == 0) continue;
			}
			else if (_State == SKILL_STATE.EDITION_MIX)
			{
				// Edition mix offers cards the edition-mix panel accepts that are not equipped in
				// any deck.
				if (_guiSkillEditionMix.CheckAbleEditionMixCard(card) == false)
					continue;

				if (GameGlobal.Instance().Inventory.HasSkillCardInDeck(card.seq))
					continue;
			}

			_lstSkillCard.Add(card);
		}

		_guiSkillRight._c._gridReuse._ScrollView.panel.Refresh();
		// The first refresh after GUIBind resets both grids to the top; later ones keep the scroll
		// position and only redraw.
		if ( _firstLoad )
		{
			_guiSkillRight._c._gridReuse.ResetPosition(_lstSkillCard.Count);
			_guiSkillRight._c._gridReuse_Simple.ResetPosition(_lstSkillCard.Count);
		}
			
		else
		{
			_guiSkillRight._c._gridReuse.Refresh(_lstSkillCard.Count);
			_guiSkillRight._c._gridReuse_Simple.Refresh(_lstSkillCard.Count);
		}
			
		
		_firstLoad = false;

		// The label counts the whole inventory, not the filtered list.
		if ( currentCardCount == maxSkillcard )
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT_MAX", currentCardCount.ToString(), maxSkillcard);
		else
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT", currentCardCount.ToString(), maxSkillcard);

		RefreshSkillBookNew();
		RefreshEnchantInfo();
	}

	/// <summary>
	/// Sorts by grade descending, which also rebuilds the list, then walks the list from the end so
	/// the lowest-grade eligible card is picked first. Locked and breakthrough cards are skipped,
	/// and when nothing matches, smallList is left unchanged.
	/// </summary>
	public void SetAutoAddCard(int mixSlot, ITEM_skillcard_small_list smallList)
	{
		SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);

		if (_State == SKILL_STATE.MIX)
		{
			// A slot with a card id needs that exact card; otherwise a slot grade above 2 needs
			// that grade with levels of 6 and above counted as 6; otherwise any level in the min
			// to max range is accepted.
			if (_guiSkillMix._selectedProbInfo.slotSkillCardID[mixSlot] > 0)
			{
				// For example, with levels sorted as 7, 5, 3, 3 the walk checks a level 3 card
				// first.
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					if (_guiSkillMix._selectedProbInfo.slotSkillCardID[mixSlot] == _lstSkillCard[i].skillCardInfo.id)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
			else if ( _guiSkillMix._selectedProbInfo.slotGrade[mixSlot] > 2 )
			{
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					int level = _lstSkillCard[i].skillCardInfo.level;

					if (level >= 6)
						level = 6;

					if (_guiSkillMix._selectedProbInfo.slotGrade[mixSlot] == level)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
			else
			{
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					if (_guiSkillMix._selectedProbInfo.minGrade <= _lstSkillCard[i].skillCardInfo.level &&
						_guiSkillMix._selectedProbInfo.maxGrade >= _lstSkillCard[i].skillCardInfo.level)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
		}
		else if ( _State == SKILL_STATE.MIX_MILEAGE )
		{
			if (_guiSkillMixMileage._selectedProbInfo.slotSkillCardID[mixSlot] > 0)
			{
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					if (_guiSkillMixMileage._selectedProbInfo.slotSkillCardID[mixSlot] == _lstSkillCard[i].skillCardInfo.id)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
			else if ( _guiSkillMixMileage._selectedProbInfo.slotGrade[mixSlot] > 2 )
			{
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					int level = _lstSkillCard[i].skillCardInfo.level;

					if (level >= 6)
						level = 6;

					if (_guiSkillMixMileage._selectedProbInfo.slotGrade[mixSlot] == level)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
			else
			{
				for (int i = _lstSkillCard.Count - 1; i >= 0; i--)
				{
					if (_lstSkillCard[i].skillCardInfo.breakthrough == 1)
						continue;

					if ( _lstSkillCard[i].isLock == true )
						continue;

					if (_guiSkillMixMileage._selectedProbInfo.minGrade <= _lstSkillCard[i].skillCardInfo.level &&
						_guiSkillMixMileage._selectedProbInfo.maxGrade >= _lstSkillCard[i].skillCardInfo.level)
					{
						smallList.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, _lstSkillCard[i], mixSlot);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts a card that is not in the inventory into the grid, clearing the list first by default.
	/// Here the label counts the list itself, unlike RefreshSkillCard, and only the large grid is
	/// refreshed.
	/// </summary>
	public void AddDummySkillCard(SkillCard dummy, bool clear = true)
	{
		if (clear)
			_lstSkillCard.Clear();

		_lstSkillCard.Add(dummy);

		_guiSkillRight._c._gridReuse._ScrollView.panel.Refresh();
		_guiSkillRight._c._gridReuse.Refresh(_lstSkillCard.Count);

		int currentCardCount = _lstSkillCard.Count;
		int maxSkillcard = GameGlobal.Instance().InventoryCount.max_skillcard;
		if ( currentCardCount == maxSkillcard )
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT_MAX", currentCardCount.ToString(), maxSkillcard);
		else
			_lblSkillCount.text = StringManager.Instance().GetSpecialString("SKILL_COUNT", currentCardCount.ToString(), maxSkillcard);

		
		RefreshLargeCard();
		RefreshEnchantInfo();
	}

	/// <summary>
	/// Clears the selection only; blinding is left as it is.
	/// </summary>
	void RefreshLargeCard()
	{
		var gridObjs = _guiSkillRight._c._gridReuse._LstItem;
		for ( int i = 0; i < gridObjs.Count; ++i )
		{
			ITEM_skillcard_large_list card = gridObjs[i].GetComponent<ITEM_skillcard_large_list>();
			if ( card == null ) continue;
		
			card.SetSelected(false);
		}
	}

	/// <summary>
	/// Shows the enchant gauge on the large items visible now in ENCHANT and hides it otherwise;
	/// recycled items get it again in OnGridItemActive.
	/// </summary>
	public void RefreshEnchantInfo()
	{
		bool isEnchant = _State == SKILL_STATE.ENCHANT ? true : false;
		var gridObjs = _guiSkillRight._c._gridReuse._LstItem;
		for (int i = 0; i < gridObjs.Count; ++i)
		{
			ITEM_skillcard_large_list card = gridObjs[i].GetComponent<ITEM_skillcard_large_list>();
			if (card == null) continue;

			card.ShowEnchantGuage(isEnchant);
		}
	}

	void RefreshSimpleCard()
	{
		var gridObjs = _guiSkillRight._c._gridReuse_Simple._LstItem;
		for (int i = 0; i < gridObjs.Count; ++i)
		{
			ITEM_skillcard_simple_list card = gridObjs[i].GetComponent<ITEM_skillcard_simple_list>();
			if (card == null) continue;

			card.SetSelected(false);
		}
	}

	/// <summary>
	/// In INVEN the drag is dispatched by item type. In ENCHANT anything that is not a large item
	/// is highlighted through the simple overload, so a null cast result blinds every simple item.
	/// </summary>
	public void OnSkillCardDragStart(GUIGodDragDropItem item)
	{
			if ( _State == SKILL_STATE.INVEN )
			{
				if ( item._Type == GUIGodDragDropItem.Type.SKILL_LARGE )
				{
					ProcessLargeItemDrag( item as ITEM_skillcard_large_list);
				}
				else if (item._Type == GUIGodDragDropItem.Type.SKILL_SIMPLE)
				{
					ProcessSimpleItemDrag(item as ITEM_skillcard_simple_list);
				}
				else if ( item._Type == GUIGodDragDropItem.Type.SKILL_SMALL_INVEN)
				{
					ProcessEquipItemDrag( item as ITEM_skillcard_small_list);
				}
			}
			else if ( _State == SKILL_STATE.ENCHANT )
			{
				Debug.Log("[GUISkill::OnSkillCardDragStart]");

				if ( item as ITEM_skillcard_large_list == null)
					SetHighlightOrBlind(item as ITEM_skillcard_simple_list);
				else
					SetHighlightOrBlind( item as ITEM_skillcard_large_list);
			}
	}


	/// <summary>
	/// SetNormal runs before the state checks, so a drag released in INVEN_EQUIP reaches the INVEN
	/// branch after the state falls back to INVEN.
	/// </summary>
	public void OnSkillCardRelease(GUIGodDragDropItem item)
	{
			SetNormal();
		
		if ( _State == SKILL_STATE.INVEN )
		{
			_guiSkillEquip.SetNormal();
		}
		else if ( _State == SKILL_STATE.ENCHANT )
		{
			Debug.Log("[GUISkill::OnSkillCardRelease]");
			SetNormal();

			_guiSkillEnchant.OnSkillCardRelease(item);
		}
	}
	
	/// <summary>
	/// Drops are routed only in these five exact states; in INVEN_EQUIP, INVEN_LOCK or MIX_LIST a
	/// drop does nothing.
	/// </summary>
	public void OnSkillCardDrop(GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem)
	{
		if ( _State == SKILL_STATE.MIX )
		{
			_guiSkillMix.OnSkillCardDrop(srcItem, targetItem);
		}
		else if (_State == SKILL_STATE.MIX_MILEAGE)
		{
			_guiSkillMixMileage.OnSkillCardDrop(srcItem, targetItem);
		}
		else if ( _State == SKILL_STATE.INVEN )
		{
			_guiSkillEquip.OnSkillCardDrop(srcItem, targetItem);
		}
		else if ( _State == SKILL_STATE.ENCHANT )
		{
			_guiSkillEnchant.OnSkillCardDrop(srcItem, targetItem);
		}
		else if (_State == SKILL_STATE.EDITION_MIX)
		{
			_guiSkillEditionMix.OnSkillCardDrop(srcItem, targetItem);
		}
	}

	public void ShowDetailInfo(SkillCard skillCard)
	{
		_guiSkillRight.ShowDetailInfo(skillCard);
	}
	
	/// <summary>
	/// Any stored sort state outside the four known values falls back to grade descending.
	/// </summary>
	public void Sort()
	{
		if ( _sortState == UIDefine.SORT_STATE.NEW_ASCENDING || _sortState == UIDefine.SORT_STATE.NEW_DESCENDING )
		{
			SortByNew(_sortState);
		}
		else if ( _sortState == UIDefine.SORT_STATE.GRADE_ASCENDING || _sortState == UIDefine.SORT_STATE.GRADE_DESCENDING )
		{
			SortByGrade(_sortState);
		}
		else
		{
			SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);
		}
	}
	
	/// <summary>
	/// Sorts the shared inventory list in place by seq and then rebuilds the filtered list; for
	/// example, seqs 5, 9, 2 become 9, 5, 2 when descending.
	/// </summary>
	public void SortByNew(UIDefine.SORT_STATE sortState, bool isTutorial = false)
	{
		_sortState = sortState;

		_guiSkillRight._c._sortBtnNew.SetEnable(true);
		_guiSkillRight._c._sortBtnNew.SetArrowUp(sortState == UIDefine.SORT_STATE.NEW_ASCENDING);

		_guiSkillRight._c._sortBtnGrade.SetEnable(false);

		// The sort changes GameGlobal's inventory order, which other screens reading that list
		// will also see.
		GameGlobal.Instance().Inventory._skillCardList.Sort( (lhs, rhs) =>
		{
			int compareResult = lhs.seq.CompareTo( rhs.seq );
			if ( compareResult != 0 )
			{
				if ( _sortState == UIDefine.SORT_STATE.NEW_ASCENDING )
				{
					return compareResult;
				}
				else
				{
					return -compareResult;
				}
			}

			return compareResult;
		});

		RefreshSkillCard();
		RefreshLargeCard();
	}

	/// <summary>
	/// Orders by level, then type in the same direction, then seq always ascending; for example,
	/// two level 5 cards of type 1 and 2 sorted descending put type 2 first.
	/// </summary>
	void SortByGrade(UIDefine.SORT_STATE sortState)
	{
		_sortState = sortState;

		_guiSkillRight._c._sortBtnGrade.SetEnable(true);
		_guiSkillRight._c._sortBtnGrade.SetArrowUp(sortState == UIDefine.SORT_STATE.GRADE_ASCENDING);

		_guiSkillRight._c._sortBtnNew.SetEnable(false);

		GameGlobal.Instance().Inventory._skillCardList.Sort( (lhs, rhs) =>
		{
			int compareResult = lhs.skillCardInfo.level.CompareTo( rhs.skillCardInfo.level );
			
			if ( compareResult != 0 )
			{
				if ( _sortState == UIDefine.SORT_STATE.GRADE_ASCENDING )
				{
					return compareResult;
				}
				else
				{
					return -compareResult;
				}
			}

			compareResult = lhs.skillCardInfo.type.CompareTo( rhs.skillCardInfo.type );
			if ( compareResult != 0 )
			{
				if ( _sortState == UIDefine.SORT_STATE.GRADE_ASCENDING )
				{
					return compareResult;
				}
				else
				{
					return -compareResult;
				}
			}

			compareResult = lhs.seq.CompareTo( rhs.seq );			
			return compareResult;
		});

		RefreshSkillCard();
		RefreshLargeCard();
	}

	/// <summary>
	/// Checks the nine deck slots in order and stops at the first failure with a toast: empty slot,
	/// card no longer in inventory, equip_flag of 0, or a type already used; for example, a second
	/// card of type 3 fails.
	/// </summary>
	public bool IsValidEquipSkillCard()
	{
		List<int> types = new List<int>();
		
		for ( int i = 0; i < 9; ++i )
		{
			ITEM_skillcard_small_list skillcardInDeck = _guiSkillEquip.GetSkillCardBySlotIndex(i);

			if (skillcardInDeck._SkillCard == null)
			{
				PopupManager.ShowToastID("r_skill_set_error");
				return false;
			}

			if (GameGlobal.Instance().Inventory.HasSkillCard(skillcardInDeck._SkillCard.seq) == false)
			{
				PopupManager.ShowToastID("r_skill_set_error");
				return false;
			}

			//설치 불가능한 카드가 들어가 있으면.. 발동권한이 없는 카드
			if (skillcardInDeck._SkillCard.skillCardInfo.equip_flag == 0)
			{
				PopupManager.ShowToastID("r_skill_set_error5");
				return false;
			}

			if (types.Contains(skillcardInDeck._SkillCard.skillCardInfo.type))
			{
				PopupManager.ShowToastID("r_skill_set_error");
				return false;
			}

			types.Add(skillcardInDeck._SkillCard.skillCardInfo.type);
		}
		return true;
	}

	public void SendEquipSkillcardItem()
	{
		// Empty slots are sent as seq 0, and the deck index comes from the current deck info.
		long[] seqList = new long[9];
		
		for (int i = 0; i < 9; ++i)
		{
			ITEM_skillcard_small_list skillcardInDeck = _guiSkillEquip.GetSkillCardBySlotIndex(i);

			if (skillcardInDeck._SkillCard == null)
			{
				seqList[i] = 0;
			}
			else
			{
				seqList[i] = skillcardInDeck._SkillCard.seq;
			}
		}
		NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD_DECK(GameGlobal.Instance().SkillDeckInfo.index, seqList);
	}

	/// <summary>
	/// Reports false for every seq.
	/// </summary>
	public bool IsCombineList(long seq)
	{
		return false;
	}

	/// <summary>
	/// The equip panel is refreshed before sorting so the rebuilt grid shows up-to-date equipped
	/// marks.
	/// </summary>
	public void RefreshDeck()
	{
		_guiSkillEquip.RefreshEquiplSkill();
		Sort();
	}
	
	/// <summary>
	/// Entering the equip tab needs no deck check, and the large grid is scrolled back to the top.
	/// </summary>
	void OnButton_btn_tab_equip(GameObject goBtn)
	{
		SetState(SKILL_STATE.INVEN);
		_guiSkillRight._c._gridReuse.ResetPosition();
	}

	void OnButton_btn_tab_mix(GameObject goBtn)
	{
		if ( IsValidEquipSkillCard() == false )
			return;
		
		// When the deck changed, _State is set directly so no panel switches yet;
		// OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD then calls SetState for the target tab once the
		// server confirms.
		if ( _guiSkillEquip.EquipSkillCardChanged() )
		{
			// 스킬 교체됐다면. 스킬 교체 패킷을 보내고, 스킬 교체 완료 패킷을 수신해서 변경 처리
			_State = SKILL_STATE.PACKET_WAIT_FOR_MIX_BUTTON;
			SendEquipSkillcardItem();
		}
		else
		{
			// 스킬 교체 안됐다면. 카드 보유 상태만 검사해서 스킬 교체 패킷을 보내지 않음
			SetState(SKILL_STATE.MIX_LIST);
			_guiSkillRight._c._gridReuse.ResetPosition();
		}
	}

	/// <summary>
	/// Same flow as the mix tab, ending in EDITION_MIX directly or through
	/// PACKET_WAIT_FOR_EDTION_MIX.
	/// </summary>
	void OnButton_btn_tab_edition_mix(GameObject goBtn)
	{
		if (IsValidEquipSkillCard() == false)
			return;

		if (_guiSkillEquip.EquipSkillCardChanged())
		{
			// 스킬 교체됐다면. 스킬 교체 패킷을 보내고, 스킬 교체 완료 패킷을 수신해서 변경 처리
			_State = SKILL_STATE.PACKET_WAIT_FOR_EDTION_MIX;
			SendEquipSkillcardItem();
		}
		else
		{
			// 스킬 교체 안됐다면. 카드 보유 상태만 검사해서 스킬 교체 패킷을 보내지 않음
			SetState(SKILL_STATE.EDITION_MIX);
		}
	}

	/// <summary>
	/// Same flow as the mix tab, ending in ENCHANT directly or through PACKET_WAIT_FOR_ENCHANT.
	/// </summary>
	void OnButton_btn_tab_enchant(GameObject goBtn)
	{
		if ( IsValidEquipSkillCard() == false )
			return;

		if ( _guiSkillEquip.EquipSkillCardChanged() )
		{
			// 스킬 교체됐다면. 스킬 교체 패킷을 보내고, 스킬 교체 완료 패킷을 수신해서 변경 처리
			_State = SKILL_STATE.PACKET_WAIT_FOR_ENCHANT;
			SendEquipSkillcardItem();
		}
		else
		{
			// 스킬 교체 안됐다면. 카드 보유 상태만 검사해서 스킬 교체 패킷을 보내지 않음
			SetState(SKILL_STATE.ENCHANT);
		}
	}

	/// <summary>
	/// Every sort state except NEW_ASCENDING switches to NEW_ASCENDING; for example,
	/// GRADE_DESCENDING gives NEW_ASCENDING, and a second tap gives NEW_DESCENDING.
	/// </summary>
	public void OnButton_btn_sort_new(GameObject goBtn)
	{
		if ( _sortState == UIDefine.SORT_STATE.NEW_ASCENDING )
			SortByNew(UIDefine.SORT_STATE.NEW_DESCENDING);
		else
			SortByNew(UIDefine.SORT_STATE.NEW_ASCENDING);
	}

	/// <summary>
	/// Same toggle for grade order: only GRADE_ASCENDING switches to descending.
	/// </summary>
	public void OnButton_btn_sort_grade(GameObject goBtn)
	{
		if ( _sortState == UIDefine.SORT_STATE.GRADE_ASCENDING )
			SortByGrade(UIDefine.SORT_STATE.GRADE_DESCENDING);
		else
			SortByGrade(UIDefine.SORT_STATE.GRADE_ASCENDING);
	}

	public void OnButton_btn_sort(GameObject goBtn)
	{
		// The sort state is taken from the button listener's parameter; values outside the four
		// known ones are ignored.
		UIDefine.SORT_STATE sortState = (UIDefine.SORT_STATE)UIEventListener.Get(goBtn).parameter;
		if ( sortState == UIDefine.SORT_STATE.NEW_ASCENDING || sortState == UIDefine.SORT_STATE.NEW_DESCENDING )
		{
			SortByNew(sortState);
		}
		else if ( sortState == UIDefine.SORT_STATE.GRADE_ASCENDING || sortState == UIDefine.SORT_STATE.GRADE_DESCENDING )
		{
			SortByGrade(sortState);
		}
	}

	void OnButton_btn_book(GameObject btnobj)
	{
		PopupManager.ShowPopupEx(new PopupInfo
		{
			isLock = true,
			popupType = PopupManager.POPUPTYPE.SKILL_BOOK,
			arg = new POPUP_skillcard_popup_book.ARG
			{
				_skillGacha = false,
				_CurrentSeason = null
			}
		});
	}

	/// <summary>
	/// Blocked during the tutorial and while the deck is invalid. Otherwise it steps back one
	/// level: enchant selection to no selection, a mix to the mix list, the edition-mix Mix dialog
	/// to the selection view, and anything else leaves the screen.
	/// </summary>
	void OnButton_btn_back(GameObject goBtn)
	{
		if ( GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() )
			return;
		
		if ( IsValidEquipSkillCard() == false )
			return;

		if ( _State == SKILL_STATE.ENCHANT && _guiSkillEnchant.State == GUISkillEnchant.ENCHANT_STATE.SELECTED)
		{
			OnNotSelectState();
		}
		else if ( _State == SKILL_STATE.MIX || _State == SKILL_STATE.MIX_MILEAGE )
		{
			SetState(SKILL_STATE.MIX_LIST);
		}
		else if (_State == SKILL_STATE.EDITION_MIX && _guiSkillSelectEditionMix.State == GUISkillSelectEditionMix.DialogState.Mix)
		{
			_guiSkillSelectEditionMix.Show();
			_guiSkillSelectEditionMixInventory.Show();
		}
		else
		{
			GameGlobal.Instance().PrevScene();
		}		
	}
	/// <summary>
	/// Sets the logo sprite name from the current language in upper case before sharing the logo
	/// panel.
	/// </summary>
	void BtnTouch_Share(GameObject obj)
	{
		MLog.Log("Share Click");
		var logo = util.Find(gameObject, "Anchor/ScrrenShotLogo/Panel/Anchor - BottomRight/logo");
		string language = ResourceManager.GetLanguage(ResourceManager.LangType, true);
		logo.GetComponent<UISprite>().spriteName = string.Format("ingame_img_title_{0}", language.ToUpper());
		logo = util.Find(gameObject, "Anchor/ScrrenShotLogo/Panel");
		ShareController.instance.Share(logo.transform, SNS_REWARD_TYPE.SNS_REWARD_TYPE_BEGIN, util.Find(gameObject, "AnchorTopRight/cpature_reward"));
	}

	/// <summary>
	/// At the top inventory level only a toast is shown; otherwise the skill-type extend popup
	/// opens, and its result arrives in OnReceive_GC_BUY_SKILLCARD_INVENTORY.
	/// </summary>
	void OnButton_btn_extend(GameObject btnobj)
	{
		if ( SkillCard.IsMaxLevelInventory() )
		{
			PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
			return;
		}
		
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY,
			arg = POPUP_common_popup_extend_inventory.TYPE.SKILL
		});
	}
	
	/// <summary>
	/// Shows the mix tab's effect for three seconds, then hides it.
	/// </summary>
	IEnumerator CoPlayFeverEffect()
	{
		_goFeverEffect.SetActive(true);
		yield return new WaitForSeconds(3f);
		_goFeverEffect.SetActive(false);
	}

	private GameObject _goLockMessage;

	/// <summary>
	/// Lock mode is refused in enchant and edition mix. From the mix states it switches fully
	/// through SetState; from the inventory family it toggles between INVEN and INVEN_LOCK in
	/// place, so INVEN_EQUIP or INVEN_PRESET go to INVEN_LOCK.
	/// </summary>
	public void OnButton_btn_lock_message(GameObject go)
	{
		if (_State == SKILL_STATE.ENCHANT || _State == SKILL_STATE.EDITION_MIX)
		{
			PopupManager.ShowToastID("s_skill_lock_error");
			return;
		}
		else if ( _State == SKILL_STATE.MIX || _State == SKILL_STATE.MIX_LIST || _State == SKILL_STATE.MIX_MILEAGE )
		{
			SetState(SKILL_STATE.INVEN_LOCK);
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_lock_message");
			return;
		}

		if ( _State == SKILL_STATE.INVEN_LOCK )
		{
			_State = SKILL_STATE.INVEN;
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_back");
		}
		else
		{
			_State = SKILL_STATE.INVEN_LOCK;
			BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_lock_message");
		}

		_goLockMessage.SetActive(_State == SKILL_STATE.INVEN_LOCK);

		_guiSkillRight._c._goBtnLockOn.SetActive(_State == SKILL_STATE.INVEN_LOCK);
		_guiSkillRight._c._goBtnLockOff.SetActive(_State != SKILL_STATE.INVEN_LOCK);
		
		// Refreshing both grids makes OnGridItemActive reapply the lock buttons to every visible
		// item.
		_guiSkillRight._c._gridReuse.Refresh(_lstSkillCard.Count);
		_guiSkillRight._c._gridReuse_Simple.Refresh(_lstSkillCard.Count);
	}

	/// <summary>
	/// Passes the deselect on to the enchant panel, which is created if it does not exist yet.
	/// </summary>
	public void OnNotSelectState()
	{
		_guiSkillEnchant.OnNotSelectState();
	}
}
