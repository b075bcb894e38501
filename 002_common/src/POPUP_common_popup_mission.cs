/*
 * Drives a tabbed mission popup with three tabs: general missions, day-by-day period missions, and
 * purchase missions unlocked by a bought package. Each tab has its own list view, whose rows are
 * filled on demand by OnGridItemActive from lists that MakeList rebuilds on every Refresh. The
 * period and purchase tabs also show a main reward with a progress bar, filled in by
 * RefreshReward. When every sub-mission is complete, the popup requests that main reward by
 * itself. Server packets, tab clicks and the email-verification callback all lead back to Refresh,
 * which also stops every coroutine running on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_common_popup_mission : POPUP_Base
{
	public enum TAB_TYPE
	{
		COMMON,
		PERIOD,
		PURCHASE
	}

	/// <summary>
	/// Holds the widgets of one tab's list panel. The reward fields are looked up only when
	/// hasFinalReward is true, so they stay null for the COMMON panel.
	/// </summary>
	private class Item
	{
		public GameObject _go;

		public UIGridReuse _gridReuse;

		public GameObject _goEmpty;

		public GameObject _goPivotEffect;

		public MojitoLocalize _mllEmpty;

		public GameObject _goRewardComplete;

		public ITEM_alltype_icon _iconReward;

		public MojitoLocalize _mllRewardDate;

		public MojitoLocalize _mllRewardDesc;

		public MojitoLocalize _mllRewardPercent;

		public UIProgressBar _sldPercent;

		public GameObject _goEffectAllReceive;

		public GameObject _goEffectFinalReward;

		public GameObject _goEffectProgressBar;

		/// <summary>
		/// Points the panel's reusable grid at the shared mission-row prefab, so each visible row
		/// is filled by cbGridItemActive with its row index. The empty-state object starts hidden
		/// until Refresh decides otherwise.
		/// </summary>
		public void Init(GameObject go, Action<int, GameObject> cbGridItemActive, bool hasFinalReward)
		{
			_go = go;
			_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "ScrollView/Grid"));
			_gridReuse._Prefab = ResourceManager.Load("Prefab/COMMON_POPUP_MISSION_LIST") as GameObject;
			_gridReuse.Initialize(cbGridItemActive, true);
			_goEmpty = util.Find(go, "empty");
			_goPivotEffect = util.Find(go, "pivotEff");
			_goEmpty.SetActive(value: false);
			_mllEmpty = util.GetComponent<MojitoLocalize>(go, "empty/lbl", true);
			if (hasFinalReward)
			{
				_goRewardComplete = util.Find(go, "reward/complete");
				PrefabInstance iconPrefab = util.GetComponent<PrefabInstance>(go, "reward/item/PI_ICON");
				iconPrefab.Initialize();
				_iconReward = util.GetOrAddComponent<ITEM_alltype_icon>(iconPrefab.Instance);
				_mllRewardDate = util.GetComponent<MojitoLocalize>(go, "reward/lbl_date");
				_mllRewardDesc = util.GetComponent<MojitoLocalize>(go, "reward/lbl_desc");
				_mllRewardPercent = util.GetComponent<MojitoLocalize>(go, "reward/graph/label");
				_sldPercent = util.GetComponent<UIProgressBar>(go, "reward/graph");
				_goEffectAllReceive = util.Find(go, "reward/item/Sprite/eff_reward_get");
				_goEffectFinalReward = util.Find(go, "reward/item/Sprite/eff_reward_icon");
				_goEffectProgressBar = util.Find(go, "reward/graph/eff_reward_graph");
			}
		}
	}

	/// <summary>
	/// Holds the child objects of one day button on the period tab. RefreshPeriodTab chooses which
	/// of on, off and closed is visible, and OnButton_btn_period_tab reads _goClosed to reject
	/// clicks.
	/// </summary>
	private class PeriodTab
	{
		public GameObject _go;

		public GameObject _goOn;

		public GameObject _goOff;

		public GameObject _goClosed;

		public GameObject _goClosedYet;

		public GameObject _goClosedForever;

		public GameObject _goNew;

		public void Initialize(GameObject go)
		{
			_go = go;
			_goOn = util.Find(go, "on");
			_goOff = util.Find(go, "off");
			_goClosed = util.Find(go, "off-02");
			_goClosedYet = util.Find(go, "off-02/Label");
			_goClosedForever = util.Find(go, "off-02/Sprite");
			_goNew = util.Find(go, "new");
		}
	}

	/// <summary>
	/// Keeps the looked-up widgets: one tab button and one list panel per TAB_TYPE, and the period
	/// day buttons keyed by day number starting at 1.
	/// </summary>
	private class Comp
	{
		public Dictionary<TAB_TYPE, Item> _dicItem = new Dictionary<TAB_TYPE, Item>();

		public Dictionary<TAB_TYPE, UIDefine.BtnTab> _dicTab = new Dictionary<TAB_TYPE, UIDefine.BtnTab>();

		public Dictionary<int, PeriodTab> _dicPeriodTab = new Dictionary<int, PeriodTab>();
	}

	private Comp _c = new Comp();

	/// <summary>
	/// Rows of the COMMON tab, rebuilt by MakeList.
	/// </summary>
	private List<MissionInfo> _lstCommonInfo = new List<MissionInfo>();

	/// <summary>
	/// Rows shown for the selected period day, while _lstAllPeriodSubInfo holds every day's
	/// sub-missions and is used for the progress bar and the day buttons.
	/// </summary>
	private List<MissionInfo> _lstSelectedPeriodSubInfo = new List<MissionInfo>();

	private List<MissionInfo> _lstAllPeriodSubInfo = new List<MissionInfo>();

	/// <summary>
	/// Rows shown on the purchase tab, filtered and deduplicated from _lstAllPurchaseSubInfo, which
	/// drives the progress count.
	/// </summary>
	private List<MissionInfo> _lstPurchaseSubInfo = new List<MissionInfo>();

	private List<MissionInfo> _lstAllPurchaseSubInfo = new List<MissionInfo>();

	/// <summary>
	/// Selected period day, counted from 1. It stays -1 until OnInitialized sets it to today's day
	/// of the period.
	/// </summary>
	private int _periodDayNum = -1;

	private TAB_TYPE _tabType;

	/// <summary>
	/// Set once the purchase tab has been refreshed and never cleared, so the close log reports the
	/// purchase list if it was shown at any time while the popup was open.
	/// </summary>
	private bool _purchaseMissionShown;

	/// <summary>
	/// Both lookups depend on _tabType, so they resolve to another panel as soon as the tab
	/// changes.
	/// </summary>
	private Item _item => _c._dicItem[_tabType];

	private UIDefine.BtnTab _btnTab => _c._dicTab[_tabType];

	private MissionManager _mm => GameGlobal.Instance()._missionManager;

	/// <summary>
	/// Main mission whose reward sits at the end of the progress bar. It is null on the COMMON tab,
	/// which is why RefreshReward and SendReceiveMainRewardIfPossible do nothing for that tab.
	/// </summary>
	private MissionInfo _mainMissionInfo
	{
		get
		{
			if (_tabType == TAB_TYPE.PERIOD)
			{
				return GameGlobal.Instance()._missionManager.GetPeriodMainMission();
			}
			if (_tabType == TAB_TYPE.PURCHASE)
			{
				return GameGlobal.Instance()._missionManager.GetPurchaseMainMission(GameGlobal.Instance().privileageInfo.purchase_mission);
			}
			return null;
		}
	}

	private void InitComponent()
	{
		_c._dicTab[TAB_TYPE.COMMON] = new UIDefine.BtnTab();
		_c._dicTab[TAB_TYPE.COMMON].Init(util.Find(base.gameObject, "Tab/btn_nomal_mission"), null);
		_c._dicTab[TAB_TYPE.PERIOD] = new UIDefine.BtnTab();
		_c._dicTab[TAB_TYPE.PERIOD].Init(util.Find(base.gameObject, "Tab/btn_weekly_mission"), null);
		_c._dicTab[TAB_TYPE.PURCHASE] = new UIDefine.BtnTab();
		_c._dicTab[TAB_TYPE.PURCHASE].Init(util.Find(base.gameObject, "Tab/btn_buy_mission"), null);
		_c._dicItem[TAB_TYPE.COMMON] = new Item();
		_c._dicItem[TAB_TYPE.COMMON].Init(util.Find(base.gameObject, "list_box_nomal_mission"), OnGridItemActive, hasFinalReward: false);
		_c._dicItem[TAB_TYPE.PERIOD] = new Item();
		_c._dicItem[TAB_TYPE.PERIOD].Init(util.Find(base.gameObject, "list_box_weekly_mission"), OnGridItemActive, hasFinalReward: true);
		_c._dicItem[TAB_TYPE.PURCHASE] = new Item();
		_c._dicItem[TAB_TYPE.PURCHASE].Init(util.Find(base.gameObject, "list_box_buy_mission"), OnGridItemActive, hasFinalReward: true);
		UIEventListener.Get(_c._dicTab[TAB_TYPE.COMMON]._Go).onClick = OnButton_btn_tab;
		UIEventListener.Get(_c._dicTab[TAB_TYPE.COMMON]._Go).parameter = TAB_TYPE.COMMON;
		UIEventListener.Get(_c._dicTab[TAB_TYPE.PERIOD]._Go).onClick = OnButton_btn_tab;
		UIEventListener.Get(_c._dicTab[TAB_TYPE.PERIOD]._Go).parameter = TAB_TYPE.PERIOD;
		UIEventListener.Get(_c._dicTab[TAB_TYPE.PURCHASE]._Go).onClick = OnButton_btn_tab;
		UIEventListener.Get(_c._dicTab[TAB_TYPE.PURCHASE]._Go).parameter = TAB_TYPE.PURCHASE;
		// Each child of the period panel's "tab" object becomes a day button, numbered by child
		// order: the first child is day 1. The number is stored as the click parameter.
		GameObject goPeriodTabs = util.Find(_c._dicItem[TAB_TYPE.PERIOD]._go, "tab");
		for (int i = 0; i < goPeriodTabs.transform.childCount; i++)
		{
			GameObject tabObject = goPeriodTabs.transform.GetChild(i).gameObject;
			PeriodTab periodTab = new PeriodTab();
			periodTab.Initialize(tabObject);
			int dayNum = i + 1;
			_c._dicPeriodTab.Add(dayNum, periodTab);
			UIEventListener.Get(tabObject).parameter = dayNum;
			UIEventListener.Get(tabObject).onClick = OnButton_btn_period_tab;
		}
		UIEventListener.Get(util.Find(base.gameObject, "list_box_buy_mission/banner/btn_purchase_iap")).onClick = OnButton_btn_buy_mission;
		UtilForNGUI.ButtonEventSet(this, "btn_close", OnButton_btn_close);
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}

	/// <summary>
	/// InitComponent has to run first, since GetDefaultTabType, SetEmpty and the later Refresh all
	/// read the dictionaries it fills. The first real Refresh waits for the verified-email reply,
	/// because the COMMON list adds a row based on that state.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		_tabType = GetDefaultTabType();
		SetEmpty();
		_periodDayNum = GameGlobal.Instance()._missionManager.GetTodaysDayNumOfPeriod();
		WebNetworkMgr.instance.SendVerifiedEmail(delegate
		{
			// The reply may arrive after the popup has gone, so the UI is touched only when
			// util.Disconnected reports false.
			if (!util.Disconnected(this))
			{
				Refresh();
				SendReceiveMainRewardIfPossible();
			}
		}, false);
	}

	/// <summary>
	/// Fills one grid row. On COMMON with an unverified email, row 0 is the verify-email prompt and
	/// the rest shift down by one. For example, with 3 missions the grid has 4 rows, and row 2
	/// shows _lstCommonInfo[1].
	/// </summary>
	private void OnGridItemActive(int index, GameObject go)
	{
		ITEM_common_popup_mission_list itemRoot = util.GetOrAddComponent<ITEM_common_popup_mission_list>(go);
		switch (_tabType)
		{
		case TAB_TYPE.COMMON:
		{
			bool isVerified = GameGlobal.Instance()._verifyEmail.verified == 1;
			if (!isVerified && index == 0)
			{
				itemRoot.InitializeVerifyEmail();
				break;
			}
			int index2 = ((!isVerified) ? (index - 1) : index);
			MissionInfo mi = _lstCommonInfo[index2];
			itemRoot.Initialize(mi, false);
			break;
		}
		case TAB_TYPE.PERIOD:
		{
			MissionInfo mi = _lstSelectedPeriodSubInfo[index];
			itemRoot.Initialize(mi, true);
			break;
		}
		case TAB_TYPE.PURCHASE:
		{
			MissionInfo mi = _lstPurchaseSubInfo[index];
			itemRoot.Initialize(mi, true);
			break;
		}
		}
	}

	/// <summary>
	/// Refresh stops every coroutine on this component, so a coroutine that must keep running is
	/// started only after the Refresh call in each branch.
	/// </summary>
	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC type, object packetObj)
	{
		switch (type)
		{
		case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION:
		{
			P_GC_REWARD_USER_MISSION p_GC_REWARD_USER_MISSION = packetObj as P_GC_REWARD_USER_MISSION;
			StartCoroutine(Co_DirectionReceive(p_GC_REWARD_USER_MISSION));
			// A sub-mission reward may have completed the set, so the popup checks again whether
			// the main reward can now be claimed.
			if (_tabType == TAB_TYPE.PERIOD || _tabType == TAB_TYPE.PURCHASE)
			{
				SendReceiveMainRewardIfPossible();
			}
			// When the reward just received is itself the main one, the final-reward effect plays,
			// with the extra congratulation effect only for the purchase main mission.
			if (p_GC_REWARD_USER_MISSION.userMissionInfo.mission_type == (int)Define.USER_MISSION_TYPE.MT_PERIOD_MAIN || p_GC_REWARD_USER_MISSION.userMissionInfo.mission_type == (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN)
			{
				StartCoroutine(Co_DirectionFinalReward(p_GC_REWARD_USER_MISSION.userMissionInfo.mission_type == (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN));
			}
			break;
		}
		case Packet_GC.PACKET_GC.GC_BUY_ITEM_PACKAGE:
		case Packet_GC.PACKET_GC.GC_UPDATE_IAP_INFO:
			Refresh();
			StartCoroutine(Co_DirectionBuyPurchase());
			break;
		case Packet_GC.PACKET_GC.GC_INSERT_USER_MISSION:
		case Packet_GC.PACKET_GC.GC_UPDATE_USER_MISSION:
			Refresh();
			break;
		}
	}

	/// <summary>
	/// A tab counts as new when its manager reports at least one mission whose reward can be
	/// claimed. This drives the "new" badge and the default tab.
	/// </summary>
	private bool IsNew(TAB_TYPE tabType)
	{
		if (tabType == TAB_TYPE.PURCHASE && _mm.GetRewardPossiblePurchaseMissionCount() > 0)
		{
			return true;
		}
		if (tabType == TAB_TYPE.PERIOD && _mm.GetRewardPossiblePeriodMissionCount() > 0)
		{
			return true;
		}
		if (tabType == TAB_TYPE.COMMON && _mm.GetRewardPossibleMissionCount() > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks the opening tab in this order: purchase with a claimable reward, common with a
	/// claimable reward, period with a claimable reward, a purchase mission in progress, and
	/// otherwise common. Period and purchase are chosen for a claimable reward only when their main
	/// mission exists.
	/// </summary>
	private TAB_TYPE GetDefaultTabType()
	{
		MissionInfo purchaseMainInfo = GameGlobal.Instance()._missionManager.GetPurchaseMainMission(GameGlobal.Instance().privileageInfo.purchase_mission);
		MissionInfo periodMainInfo = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
		if (purchaseMainInfo != null && IsNew(TAB_TYPE.PURCHASE))
		{
			return TAB_TYPE.PURCHASE;
		}
		if (IsNew(TAB_TYPE.COMMON))
		{
			return TAB_TYPE.COMMON;
		}
		if (periodMainInfo != null && IsNew(TAB_TYPE.PERIOD))
		{
			return TAB_TYPE.PERIOD;
		}
		if (GameGlobal.Instance()._missionManager.IsProgressingPurchaseMission())
		{
			return TAB_TYPE.PURCHASE;
		}
		return TAB_TYPE.COMMON;
	}

	/// <summary>
	/// Clears every panel and turns off every tab highlight and badge before the first server
	/// reply, so nothing stale shows while waiting.
	/// </summary>
	private void SetEmpty()
	{
		foreach (KeyValuePair<TAB_TYPE, Item> item in _c._dicItem)
		{
			util.SetEmpty(item.Value);
		}
		foreach (KeyValuePair<TAB_TYPE, UIDefine.BtnTab> item2 in _c._dicTab)
		{
			item2.Value.SetOn(false);
			util.Find(item2.Value._Go, "new").gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Rebuilds everything for the current tab. MakeList must run before RefreshPeriodTab and
	/// RefreshReward, which read the lists it fills, and before the grid count is read.
	/// </summary>
	public void Refresh()
	{
		StopAllCoroutines();
		foreach (KeyValuePair<TAB_TYPE, UIDefine.BtnTab> item3 in _c._dicTab)
		{
			item3.Value.SetOn(item3.Key == _tabType);
			util.Find(item3.Value._Go, "new").SetActive(IsNew(item3.Key));
		}
		foreach (KeyValuePair<TAB_TYPE, Item> item4 in _c._dicItem)
		{
			item4.Value._go.SetActive(item4.Key == _tabType);
		}
		MakeList();
		RefreshPeriodTab();
		RefreshReward();
		_item._gridReuse.Refresh(GetListCount());
		_item._goEmpty.SetActive(GetListCount() == 0);
		if (_tabType == TAB_TYPE.PERIOD)
		{
			_item._mllEmpty.Set(_periodDayNum);
		}
		bool flag = GameGlobal.Instance()._missionManager.IsProgressingPurchaseMission();
		bool flag2 = GameGlobal.Instance()._missionManager.CanBuyPurchaseMission();
		// The tab's grade effect and the purchase banner appear only when no purchase mission is
		// in progress and one can be bought. The reward section replaces the banner once a
		// purchase mission is in progress.
		util.Find(_c._dicTab[TAB_TYPE.PURCHASE]._Go, "grade_effect").SetActive(!flag && flag2);
		if (_tabType == TAB_TYPE.PURCHASE)
		{
			// On the purchase tab, the empty message is held back while a package can be bought,
			// so the banner stands alone instead.
			_item._goEmpty.SetActive(!flag2 && GetListCount() == 0);
			util.Find(_item._go, "banner").SetActive(!flag && flag2);
			util.Find(_item._go, "reward").SetActive(flag);
			SHOP_PACKAGE_INFO shopPackageInfo = GetShopPackageInfo();
			if (shopPackageInfo != null)
			{
				util.GetComponent<UILabel>(_item._go, "banner/btn_purchase_iap/lbl_price").text = shopPackageInfo.sell_value.ToString();
				UITexture component = util.GetComponent<UITexture>(_item._go, "banner/img_banner");
				string text = $"{StringManager.Instance().SpriteLocal}{shopPackageInfo.bannerImage}";
				UtilForNGUI.SetTexture2(component, text);
			}
			_purchaseMissionShown = true;
		}
	}

	/// <summary>
	/// Finds the shop entry for the next purchase group: the smallest purchase_group above the
	/// player's current purchase_mission. For example, with groups 1, 2 and 3 and the player at 1,
	/// it picks group 2. It returns null with no toast when no higher group exists, and shows toast
	/// s1941 when the package or shop entry is missing. Refresh calls this on each purchase-tab
	/// refresh, so that toast can appear then too.
	/// </summary>
	private SHOP_PACKAGE_INFO GetShopPackageInfo()
	{
		List<MissionInfo> missionList = _mm.GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN);
		missionList.Sort((MissionInfo lhs, MissionInfo rhs) => lhs.purchase_group.CompareTo(rhs.purchase_group));
		MissionInfo nextPurchaseMainInfo = missionList.Find((MissionInfo x) => x.purchase_group > GameGlobal.Instance().privileageInfo.purchase_mission);
		if (nextPurchaseMainInfo == null)
		{
			return null;
		}
		// Matches only the package whose first reward has item type 34 and a value equal to the
		// chosen purchase group.
		ITEM_PACKAGE itemPackageInfo = DataManager.instance._itemPackageMap.Values.Find((ITEM_PACKAGE x) => x.rewardItemInfo[0].reward_ItemType == 34 && x.rewardItemInfo[0].reward_iteminfo_value == nextPurchaseMainInfo.purchase_group);
		if (itemPackageInfo == null)
		{
			PopupManager.ShowToastID("s1941");
			return null;
		}
		SHOP_PACKAGE_INFO sHOP_PACKAGE_INFO = DataManager.instance._shopPackageInfoMap.Values.Find((SHOP_PACKAGE_INFO x) => x.productID == itemPackageInfo.itemInfoID);
		if (sHOP_PACKAGE_INFO == null)
		{
			PopupManager.ShowToastID("s1941");
			return null;
		}
		return sHOP_PACKAGE_INFO;
	}

	/// <summary>
	/// Asks for confirmation only when the shop entry exists and util.CheckWallet passes for its
	/// price. The buy result returns as GC_BUY_ITEM_PACKAGE, which OnReceiveGCPacket answers with a
	/// refresh and an effect.
	/// </summary>
	private void ProcessShopPurchase()
	{
		SHOP_PACKAGE_INFO shopPackageInfo = GetShopPackageInfo();
		if (shopPackageInfo != null && util.CheckWallet((Define.ITEM_TYPE)shopPackageInfo.sell_ItemType, shopPackageInfo.sell_value))
		{
			ITEM_PACKAGE iTEM_PACKAGE = DataManager.instance._itemPackageMap[shopPackageInfo.rewardItemInfo.reward_iteminfoID];
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = $"\"{StringManager.Instance().GetString(shopPackageInfo.nameIndex)}\"\n{StringManager.Instance().GetString("s_buy_popup")}",
				arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = iTEM_PACKAGE.probOpenID
				},
				okAction = delegate
				{
					// The server-time request is sent just before the buy request, in that order.
					NetworkProcess.Instance().Send_CG_SERVER_TIME();
					NetworkProcess.Instance().Send_CG_BUY_ITEM_PACKAGE(shopPackageInfo.productID);
				}
			});
		}
	}

	/// <summary>
	/// Sets each day button's state. The selected day is "on". An unselected day is "off" only if
	/// it has already opened and has missions. Any other day shows the closed look, with a label if
	/// it has missions and a sprite if it has none. For example, on day 3, day 5 with missions
	/// shows closed with its label.
	/// </summary>
	private void RefreshPeriodTab()
	{
		if (_tabType != TAB_TYPE.PERIOD)
		{
			return;
		}
		int todaysDayNumOfPeriod = GameGlobal.Instance()._missionManager.GetTodaysDayNumOfPeriod();
		foreach (KeyValuePair<int, PeriodTab> item in _c._dicPeriodTab)
		{
			int tabNum = item.Key;
			PeriodTab value = item.Value;
			bool hasMissions = _lstAllPeriodSubInfo.FindIndex((MissionInfo y) => y.week_day == tabNum) != -1;
			bool isSelected = tabNum == _periodDayNum;
			bool isOpen = todaysDayNumOfPeriod >= tabNum;
			int rewardPossiblePeriodMissionCount = GameGlobal.Instance()._missionManager.GetRewardPossiblePeriodMissionCount(tabNum);
			value._goOn.SetActive(isSelected);
			value._goOff.SetActive((!isSelected && isOpen && hasMissions) ? true : false);
			value._goClosed.SetActive((!value._goOn.activeSelf && !value._goOff.activeSelf) ? true : false);
			value._goClosedYet.SetActive(hasMissions);
			value._goClosedForever.SetActive(!hasMissions);
			value._goNew.SetActive((isOpen && rewardPossiblePeriodMissionCount > 0) ? true : false);
		}
	}

	/// <summary>
	/// Only the period and purchase panels have reward widgets. With no main mission, their text
	/// and bar are blanked and the countdown is not started.
	/// </summary>
	private void RefreshReward()
	{
		if (_tabType != TAB_TYPE.PERIOD && _tabType != TAB_TYPE.PURCHASE)
		{
			return;
		}
		_item._goEffectAllReceive.SetActive(value: false);
		MissionInfo mainMissionInfo = _mainMissionInfo;
		if (mainMissionInfo == null)
		{
			_item._goRewardComplete.SetActive(value: false);
			_item._mllRewardDate.label.text = string.Empty;
			_item._mllRewardDesc.label.text = string.Empty;
			_item._mllRewardPercent.label.text = string.Empty;
			_item._sldPercent.value = 0f;
			return;
		}
		StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)mainMissionInfo.reward.reward_ItemType, mainMissionInfo.reward.reward_iteminfoID);
		string itemCountString = StringManager.Instance().GetItemCountString(mainMissionInfo.reward);
		_item._mllRewardDesc.Set(itemCountString);
		// Progress counts completed sub-missions across the whole period or purchase set, not only
		// the rows shown. For example, 3 of 8 done gives a bar value of 0.375 and a label of 37,
		// since the cast truncates.
		int subMissionCount = ((_tabType == TAB_TYPE.PERIOD) ? _lstAllPeriodSubInfo.Count : _lstAllPurchaseSubInfo.Count);
		int completedSubMissionCount = GetCompletedSubMissionCount();
		float progress = (float)completedSubMissionCount / (float)subMissionCount;
		int value = (int)(progress * 100f);
		_item._sldPercent.value = progress;
		_item._mllRewardPercent.Set(value);
		// rval marks a main reward already received, which shows the complete mark and hides the
		// pending effects.
		_item._goRewardComplete.SetActive(mainMissionInfo.rval);
		_item._goEffectProgressBar.SetActive(!mainMissionInfo.rval && progress > 0f);
		_item._goEffectFinalReward.SetActive(!mainMissionInfo.rval);
		_item._iconReward.Initialize(mainMissionInfo.reward);
		util.StartSingleCoroutine(this, Co_RemainTime());
	}

	/// <summary>
	/// Updates the date label every second with the fixed start and end dates plus the remaining
	/// time. It loops until stopped, which the StopAllCoroutines call in Refresh does before
	/// RefreshReward starts a new one.
	/// </summary>
	private IEnumerator Co_RemainTime()
	{
		MissionInfo info = _mainMissionInfo;
		if (info == null)
		{
			yield break;
		}
		long startTime = info.start_time;
		string strStartTime = TimeManager.ToCSharpTime(startTime).ToString("yyyy-MM-dd");
		string strEndTime = TimeManager.ToCSharpTime(info.end_time).ToString("yyyy-MM-dd");
		while (true)
		{
			long remainTime = info.end_time - TimeManager.GetCurrntUTCTime();
			string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
			_item._mllRewardDate.Set(strStartTime, strEndTime, strRemainTime);
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Grid row count, which must agree with the indexing in OnGridItemActive: the COMMON tab adds
	/// one row for the verify prompt while the email is unverified.
	/// </summary>
	private int GetListCount()
	{
		switch (_tabType)
		{
		case TAB_TYPE.COMMON:
			if (GameGlobal.Instance()._verifyEmail.verified == 0)
			{
				return _lstCommonInfo.Count + 1;
			}
			return _lstCommonInfo.Count;
		case TAB_TYPE.PERIOD:
			return _lstSelectedPeriodSubInfo.Count;
		case TAB_TYPE.PURCHASE:
			return _lstPurchaseSubInfo.Count;
		default:
			return 0;
		}
	}

	private IEnumerator Co_DirectionReceive(P_GC_REWARD_USER_MISSION p)
	{
		Refresh();
		yield return null;
	}

	/// <summary>
	/// UI camera input is switched off while the all-receive effect plays, so the panel cannot be
	/// clicked mid-effect. It is switched back on before the reward popup opens.
	/// </summary>
	private IEnumerator Co_DirectionFinalReward(bool isPurchase)
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);
		_item._goRewardComplete.SetActive(value: false);
		yield return StartCoroutine(util.DelayDeactiveByEffectAlive(_item._goEffectAllReceive, false));
		_item._goRewardComplete.SetActive(value: true);
		GameGlobal.Instance().SetActiveUICameraInput(true);
		if (isPurchase)
		{
			// Turning the effect off and on again restarts it even if it is already active.
			util.Find(base.gameObject, "eff_congratulation_mission").SetActive(value: false);
			util.Find(base.gameObject, "eff_congratulation_mission").SetActive(value: true);
		}
		PopupManager.ShowPopupEx(new PopupInfo
		{
			popupType = PopupManager.POPUPTYPE.MISSION_PERIOD_REWARD,
			arg = _mainMissionInfo
		});
	}

	/// <summary>
	/// Plays the congratulation effect at once, then waits each frame until the popup count reads
	/// exactly one before running the all-receive effect.
	/// </summary>
	private IEnumerator Co_DirectionBuyPurchase()
	{
		util.Find(base.gameObject, "eff_congratulation_mission").SetActive(value: false);
		util.Find(base.gameObject, "eff_congratulation_mission").SetActive(value: true);
		while (GameGlobal.Instance()._PopupCnt != 1)
		{
			yield return null;
		}
		StartCoroutine(util.DelayDeactiveByEffectAlive(_item._goEffectAllReceive, false));
	}

	/// <summary>
	/// Counts sub-missions whose rval flag is set, over the full list of the current tab. The
	/// result is 0 on COMMON.
	/// </summary>
	private int GetCompletedSubMissionCount()
	{
		if (_tabType == TAB_TYPE.PERIOD)
		{
			return _lstAllPeriodSubInfo.Where((MissionInfo x) => x.rval == true).Count();
		}
		if (_tabType == TAB_TYPE.PURCHASE)
		{
			return _lstAllPurchaseSubInfo.Where((MissionInfo x) => x.rval == true).Count();
		}
		return 0;
	}

	/// <summary>
	/// Requests the main reward only when every sub-mission of the current tab is complete and the
	/// main reward has not been received. An empty sub-list passes the count check, since 0 equals
	/// 0.
	/// </summary>
	private void SendReceiveMainRewardIfPossible()
	{
		if (_tabType == TAB_TYPE.PERIOD && GetCompletedSubMissionCount() != _lstAllPeriodSubInfo.Count)
		{
			return;
		}
		if (_tabType == TAB_TYPE.PURCHASE && GetCompletedSubMissionCount() != _lstAllPurchaseSubInfo.Count)
		{
			return;
		}
		MissionInfo mainMissionInfo = _mainMissionInfo;
		if (mainMissionInfo != null && !mainMissionInfo.rval)
		{
			NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(mainMissionInfo.key);
		}
	}

	/// <summary>
	/// Appends valid missions to the current tab's row list. For link missions, only the first of
	/// each mission_group is kept, checked against everything already in the list. The caller sorts
	/// link missions beforehand, so the kept entry is the one SortLinkMission puts first.
	/// </summary>
	private void AddList(List<MissionInfo> lst)
	{
		List<MissionInfo> list = ((_tabType == TAB_TYPE.COMMON) ? _lstCommonInfo : ((_tabType == TAB_TYPE.PERIOD) ? _lstSelectedPeriodSubInfo : ((_tabType == TAB_TYPE.PURCHASE) ? _lstPurchaseSubInfo : null)));
		if (list == null)
		{
			return;
		}
		foreach (MissionInfo item in lst)
		{
			if (GameGlobal.Instance()._missionManager.IsValidMission(item))
			{
				bool isLink = item.mission_category == Define.MISSION_CATEGORY.MC_LINK || item.mission_category == Define.MISSION_CATEGORY.MC_SPECIAL_LINK;
				if (!isLink || list.FindIndex((MissionInfo x) => x.mission_group == item.mission_group) == -1)
				{
					list.Add(item);
				}
			}
		}
	}

	private void MakeList()
	{
		MissionManager missionManager = GameGlobal.Instance()._missionManager;
		switch (_tabType)
		{
		case TAB_TYPE.COMMON:
		{
			_lstCommonInfo.Clear();
			AddList(missionManager.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE, Define.MISSION_CATEGORY.MC_SPECIAL_EVENT, Define.MISSION_CATEGORY.MC_DAILY, Define.MISSION_CATEGORY.MC_EVENT));
			List<MissionInfo> linkMissions = missionManager.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_LINK, Define.MISSION_CATEGORY.MC_LINK);
			linkMissions.Sort(SortLinkMission);
			AddList(linkMissions);
			_lstCommonInfo.Sort(SortMission);
			break;
		}
		case TAB_TYPE.PERIOD:
			// The full period list is fetched once and then kept while it is non-empty, but the
			// selected day's rows are rebuilt on every call.
			if (_lstAllPeriodSubInfo.Count == 0)
			{
				_lstAllPeriodSubInfo = missionManager.GetPeriodMissionList();
			}
			_lstSelectedPeriodSubInfo.Clear();
			AddList(missionManager.GetPeriodMissionList(_periodDayNum));
			_lstSelectedPeriodSubInfo.Sort(SortMission);
			break;
		case TAB_TYPE.PURCHASE:
			// With no purchase mission in progress, both purchase lists are emptied. This lets the
			// next purchase set be fetched fresh once one starts.
			if (!missionManager.IsProgressingPurchaseMission())
			{
				_lstAllPurchaseSubInfo.Clear();
				_lstPurchaseSubInfo.Clear();
				break;
			}
			if (_lstAllPurchaseSubInfo.Count == 0)
			{
				_lstAllPurchaseSubInfo = missionManager.GetPurchaseMissionList(GameGlobal.Instance().privileageInfo.purchase_mission);
			}
			_lstPurchaseSubInfo.Clear();
			// Non-link missions go in before link missions, so the link deduplication in AddList
			// runs only over link entries that were already sorted.
			AddList(_lstAllPurchaseSubInfo.Where((MissionInfo x) => x.mission_category != Define.MISSION_CATEGORY.MC_LINK && x.mission_category != Define.MISSION_CATEGORY.MC_SPECIAL_LINK).ToList());
			List<MissionInfo> list = _lstAllPurchaseSubInfo.Where((MissionInfo x) => x.mission_category == Define.MISSION_CATEGORY.MC_LINK || x.mission_category == Define.MISSION_CATEGORY.MC_SPECIAL_LINK).ToList();
			list.Sort(SortLinkMission);
			AddList(list);
			_lstPurchaseSubInfo.Sort(SortMission);
			break;
		}
	}

	/// <summary>
	/// Orders link missions first by the completion flag, compared through util.BoolCompare, and
	/// then by group and sequence. The combined key is group times 10000 plus sequence, so group 3
	/// sequence 2 gives 30002, which orders correctly while sequences stay below 10000.
	/// </summary>
	private int SortLinkMission(MissionInfo lhs, MissionInfo rhs)
	{
		if (lhs == null || rhs == null)
		{
			return 0;
		}
		int result = 0;
		result = util.BoolCompare(lhs, rhs, (MissionInfo x) => x.complete != null && x.cval == x.complete.value);
		if (result != 0)
		{
			return result;
		}
		int lhsKey = 10000 * lhs.mission_group + lhs.mission_groupseq;
		int rhsKey = 10000 * rhs.mission_group + rhs.mission_groupseq;
		result = lhsKey.CompareTo(rhsKey);
		if (result != 0)
		{
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Order of checks: completion flag, then display_order with the higher value first because the
	/// result is negated, then end_time ascending, then key, then the group-and-sequence key.
	/// </summary>
	private int SortMission(MissionInfo lhs, MissionInfo rhs)
	{
		if (lhs == null || rhs == null)
		{
			return 0;
		}
		int result = 0;
		result = util.BoolCompare(lhs, rhs, (MissionInfo x) => x.complete != null && x.cval == x.complete.value);
		if (result != 0)
		{
			return result;
		}
		result = lhs.display_order.CompareTo(rhs.display_order);
		if (result != 0)
		{
			return -result;
		}
		result = lhs.end_time.CompareTo(rhs.end_time);
		if (result != 0)
		{
			return result;
		}
		result = lhs.key.CompareTo(rhs.key);
		if (result != 0)
		{
			return result;
		}
		int lhsKey = 10000 * lhs.mission_group + lhs.mission_groupseq;
		int rhsKey = 10000 * rhs.mission_group + rhs.mission_groupseq;
		result = lhsKey.CompareTo(rhsKey);
		if (result != 0)
		{
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Spawns the click effect under the current panel's effect pivot at tr's world position, and
	/// destroys it once util.WaitParticleEffectAlive finishes.
	/// </summary>
	public void PlayRewardEffect(Transform tr)
	{
		StartCoroutine(Co_PlayRewardEffect(tr));
	}

	private IEnumerator Co_PlayRewardEffect(Transform tr)
	{
		GameObject goPrefab = ResourceManager.Load("Effect/Prefab/ui_effect/eff_mission_click") as GameObject;
		GameObject go = ResourceManager.Instantiate(goPrefab, _item._goPivotEffect.transform, _item._goPivotEffect.layer);
		go.transform.position = tr.position;
		yield return StartCoroutine(util.WaitParticleEffectAlive(go));
		UnityEngine.Object.Destroy(go);
	}

	private void SetPlayerPrefMission()
	{
		for (int i = 0; i < _lstCommonInfo.Count; i++)
		{
			if (_lstCommonInfo[i].display_order != 0)
			{
				PlayerPrefs.SetInt($"{_lstCommonInfo[i].mission_seq}_MISSION_POPUP", 1);
			}
		}
	}

	/// <summary>
	/// Sends the purchase-list log type if the purchase tab was shown at any point while the popup
	/// was open, and the general list type otherwise.
	/// </summary>
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
		Define.MISSION_LOG_TYPE missionLogType = ((!_purchaseMissionShown) ? Define.MISSION_LOG_TYPE.MLT_SHOW_MT_MISSION_LIST : Define.MISSION_LOG_TYPE.MLT_SHOW_MT_PURCHASE_LIST);
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(missionLogType);
	}

	/// <summary>
	/// Refuses the period tab when there is no period main mission and the purchase tab when no
	/// purchase main missions exist, showing a toast instead. Otherwise it switches tabs,
	/// refreshes, and may claim the new tab's main reward.
	/// </summary>
	private void OnButton_btn_tab(GameObject go)
	{
		MissionManager missionManager = GameGlobal.Instance()._missionManager;
		TAB_TYPE tAB_TYPE = (TAB_TYPE)UIEventListener.Get(go).parameter;
		if (tAB_TYPE == TAB_TYPE.PERIOD)
		{
			if (missionManager.GetPeriodMainMission() == null)
			{
				PopupManager.ShowToastID("mission_limit_1");
				return;
			}
		}
		else if (tAB_TYPE == TAB_TYPE.PURCHASE)
		{
			List<MissionInfo> missionList = missionManager.GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN);
			if (missionList.Count == 0)
			{
				PopupManager.ShowToastID("mission_limit_1");
				return;
			}
		}
		_tabType = tAB_TYPE;
		Refresh();
		SendReceiveMainRewardIfPossible();
	}

	/// <summary>
	/// Clicks on a closed day are ignored. The check reads the state that the last RefreshPeriodTab
	/// set.
	/// </summary>
	private void OnButton_btn_period_tab(GameObject go)
	{
		int dayNum = (int)UIEventListener.Get(go).parameter;
		if (!_c._dicPeriodTab[dayNum]._goClosed.activeSelf)
		{
			_periodDayNum = dayNum;
			Refresh();
		}
	}

	private void OnButton_btn_buy_mission(GameObject go)
	{
		ProcessShopPurchase();
	}
}
