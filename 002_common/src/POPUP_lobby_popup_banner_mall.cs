/*
 * A two-tab popup that lists purchasable store offers and shows the selected one in a detail
 * panel. OnInitialized fills one ItemInfo list per tab from the mall table, the start packages and
 * the monthly packages. It then binds a reusable grid whose rows call back into OnClickItem, and
 * opens the default tab. Each buy button runs a validation method and then an OK/CANCEL
 * confirmation; OK sends either a mall purchase request or an in-app purchase. When the server
 * answers a purchase or an IAP update, OnReceiveGCPacket rebuilds both lists and reselects a row,
 * because finished offers drop out of the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_lobby_popup_banner_mall : POPUP_Base
{
	/// <summary>
	/// Kind of row. BANNER_MALL rows come from the mall table and carry _mallIInfo. FIRST_LIMIT and
	/// MONTH_LIMIT rows carry only _packageInfo.
	/// </summary>
	public enum ITEM_TYPE
	{
		BANNER_MALL,
		FIRST_LIMIT,
		MONTH_LIMIT,
		MYSTERY
	}

	/// <summary>
	/// Tab values double as indexes into _lstItemInfo and _lstSelectedIndex. NONE (-1) is the state
	/// before the first SetTabType, so that first call never hits the same-tab early return.
	/// </summary>
	private enum TAB_TYPE
	{
		NONE = -1,
		TIME_LIMIT,
		NO_LIMIT
	}

	/// <summary>
	/// One row of a tab list; _displayOrder is the ascending sort key for mall entries, and a
	/// _limitTime of 0 means the row never expires in ProcessCanBuyIap.
	/// </summary>
	public class ItemInfo
	{
		public ITEM_TYPE _itemType;

		public int _displayOrder;

		public MALL_INFO _mallIInfo;

		public IAP_PACKAGE_INFO _packageInfo;

		public long _limitTime;
	}

	/// <summary>
	/// Cached widgets of the popup, resolved once by hierarchy path; renaming a node in the prefab
	/// makes the matching lookup fail.
	/// </summary>
	private struct Comp
	{
		public UIDefine.BtnTab _btnLimitTime;

		public UIDefine.BtnTab _btnLimitVip;

		public UIGridReuse _gridReuse;

		public UILabel _lblLimitVip;

		public GameObject _goBtnBuy;

		public UILabel _lblPrice;

		public UITexture _texPrice;

		public GameObject _goBtnBeforeDiscount;

		public UILabel _lblPriceBeforeDiscount;

		public UITexture _texPriceBeforeDiscount;

		public GameObject _goBtnBuyIap;

		public UILabel _lblPriceIap;

		public GameObject _goBtnBeforeDiscountIap;

		public UILabel _lblPriceBeforeDiscountIap;

		public GameObject _goMyCard;

		public UITexture _texBanner;

		public GameObject _goBannerDefault;

		public GameObject _goEmptyLeft;

		public GameObject _goEmptyRight;

		public GameObject _goLeft;

		public GameObject _goRight;

		public void Initialize(GameObject go)
		{
			_btnLimitTime = new UIDefine.BtnTab();
			_btnLimitTime.Init(util.Find(go, "Tab/btn_limit_date"));
			_btnLimitVip = new UIDefine.BtnTab();
			_btnLimitVip.Init(util.Find(go, "Tab/btn_limit_vip"));
			_gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "LEFT/ScrollView/grid"));
			// Every grid row is cloned from this resource prefab, so rows expose
			// ITEM_banner_mall_list once OnGridItemActive adds it.
			_gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Lobby/BANNER_MALL_LIST") as GameObject;
			_lblLimitVip = util.GetComponent<UILabel>(go, "Right/selecte_item/vip_limit_label/Label");
			_goBtnBuy = util.Find(go, "Right/selecte_item/btn_purchase");
			_lblPrice = util.GetComponent<UILabel>(_goBtnBuy, "lbl_price");
			_texPrice = util.GetComponent<UITexture>(_goBtnBuy, "ico_price");
			_goBtnBeforeDiscount = util.Find(_goBtnBuy, "btn_prev_price");
			_lblPriceBeforeDiscount = util.GetComponent<UILabel>(_goBtnBeforeDiscount, "lbl_price");
			_texPriceBeforeDiscount = util.GetComponent<UITexture>(_goBtnBeforeDiscount, "ico_price");
			_goBtnBuyIap = util.Find(go, "Right/selecte_item/btn_purchase_iap");
			_lblPriceIap = util.GetComponent<UILabel>(_goBtnBuyIap, "lbl_price");
			_goBtnBeforeDiscountIap = util.Find(_goBtnBuyIap, "btn_prev_price");
			_lblPriceBeforeDiscountIap = util.GetComponent<UILabel>(_goBtnBeforeDiscountIap, "lbl_price");
			_goMyCard = util.Find(_goBtnBuyIap, "ico_mycard");
			_texBanner = util.GetComponent<UITexture>(go, "Right/selecte_item/img");
			_goBannerDefault = util.Find(go, "Right/selecte_item/img_default");
			_goEmptyLeft = util.Find(go, "LEFT/empty");
			_goEmptyRight = util.Find(go, "Right/empty");
			_goLeft = util.Find(go, "LEFT/ScrollView");
			_goRight = util.Find(go, "Right/selecte_item");
		}
	}

	private Comp _c;

	private TAB_TYPE _tabType = TAB_TYPE.NONE;

	/// <summary>
	/// Index 0 holds TIME_LIMIT rows and index 1 holds NO_LIMIT rows; both inner lists must exist
	/// before anything indexes them.
	/// </summary>
	private List<List<ItemInfo>> _lstItemInfo = new List<List<ItemInfo>>();

	/// <summary>
	/// One selected row per tab, read and written through _selectedIndex.
	/// </summary>
	private List<int> _lstSelectedIndex = new List<int>();

	/// <summary>
	/// Valid only after SetTabType has set a real tab; while _tabType is NONE the index -1 is out
	/// of range.
	/// </summary>
	private int _selectedIndex
	{
		get
		{
			return _lstSelectedIndex[(int)_tabType];
		}
		set
		{
			_lstSelectedIndex[(int)_tabType] = value;
		}
	}

	/// <summary>
	/// Resolves the selected index to the grid row component; it can be null when that row is not
	/// among the grid's active items.
	/// </summary>
	private ITEM_banner_mall_list _selectedItem => _c._gridReuse.GetItemByIndex<ITEM_banner_mall_list>(_selectedIndex);

	private void InitComponent()
	{
		_c.Initialize(base.gameObject);
		UIEventListener.Get(_c._btnLimitTime._Go).onClick = OnButton_btn_tab0;
		UIEventListener.Get(_c._btnLimitVip._Go).onClick = OnButton_btn_tab1;
		UIEventListener.Get(_c._goBtnBuy).onClick = OnButton_btn_buy;
		UIEventListener.Get(_c._goBtnBuyIap).onClick = OnButton_btn_buyiap;
		_cbClickBackBoard = OnButton_btn_close;
		UIEventListener.Get(util.Find(base.gameObject, "btn_close")).onClick = OnButton_btn_close;
		// Registration is by method name string, so renaming OnButton_btn_close breaks the
		// back-button close.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
	}

	/// <summary>
	/// Order matters: widgets first, then the two lists that MakeBannerMallInfoLIst writes into,
	/// then the grid callback, and last the tab, because SetTabType resets the grid and selects a
	/// row.
	/// </summary>
	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
		// The 1 for tab 1 is overwritten with 0 by SetTabType whenever that tab is opened.
		_lstSelectedIndex.Add(0);
		_lstSelectedIndex.Add(1);
		_lstItemInfo.Add(new List<ItemInfo>());
		_lstItemInfo.Add(new List<ItemInfo>());
		_lstItemInfo[0] = new List<ItemInfo>();
		_lstItemInfo[1] = new List<ItemInfo>();
		MakeBannerMallInfoLIst();
		_c._gridReuse.Initialize(OnGridItemActive);
		SetTabType(GetDefaultTabType());
	}

	/// <summary>
	/// Picks NO_LIMIT when the VIP define is positive and above the user's grade (define 5, grade 3
	/// gives NO_LIMIT; define 0 skips the check). It also picks NO_LIMIT when the newbie or
	/// comeback flag is 1 and the user holds that stamp. Otherwise it returns TIME_LIMIT.
	/// </summary>
	private TAB_TYPE GetDefaultTabType()
	{
		bool isNewbieTab = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.BANNER_MALL_TAB_NEWBIE) == 1;
		bool isComebackTab = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.BANNER_MALL_TAB_COMEBACK) == 1;
		int uiDefineValue = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.BANNER_MALL_TAB_VIP);
		if (0 < uiDefineValue && uiDefineValue > GameGlobal.Instance().curUserVipInfo.grade)
		{
			return TAB_TYPE.NO_LIMIT;
		}
		if (isNewbieTab && util.IsNewbeStampUser())
		{
			return TAB_TYPE.NO_LIMIT;
		}
		if (isComebackTab && util.IsCombackStampUser())
		{
			return TAB_TYPE.NO_LIMIT;
		}
		return TAB_TYPE.TIME_LIMIT;
	}

	/// <summary>
	/// Switching tabs always starts at row 0. _tabType must change before _selectedIndex, whose
	/// setter indexes by it.
	/// </summary>
	private void SetTabType(TAB_TYPE tabType)
	{
		if (_tabType == tabType)
		{
			return;
		}
		_tabType = tabType;
		_selectedIndex = 0;
		_c._btnLimitTime.SetOn(tabType == TAB_TYPE.TIME_LIMIT);
		_c._btnLimitVip.SetOn(tabType == TAB_TYPE.NO_LIMIT);
		// Repopulates the grid for the new tab's count before OnClickItem, which looks up an
		// already active row.
		_c._gridReuse.ResetPosition(_lstItemInfo[(int)_tabType].Count);
		OnClickItem(_selectedIndex);
		RefreshEmpty();
	}

	/// <summary>
	/// With zero rows both panels are hidden and the empty placeholders shown instead.
	/// </summary>
	private void RefreshEmpty()
	{
		bool isEmpty = _lstItemInfo[(int)_tabType].Count <= 0;
		_c._goLeft.SetActive(!isEmpty);
		_c._goRight.SetActive(!isEmpty);
		_c._goEmptyLeft.SetActive(isEmpty);
		_c._goEmptyRight.SetActive(isEmpty);
	}

	/// <summary>
	/// Adds the first and second start packages to the NO_LIMIT list when the helper allows buying
	/// and the matching privilege flag is not yet set. Orders come from slots 0 and 1 of the
	/// display order list, and _limitTime is 0, so the expiry check never rejects them.
	/// </summary>
	private void MakeStartPackage()
	{
		if (!IapStartPackageHelper.CanBuy())
		{
			return;
		}
		if (!GameGlobal.Instance().privileageInfo.firstBuyIAP)
		{
			IAP_PACKAGE_INFO iapPackageInfo = IapStartPackageHelper.GetIapPackageInfo(UIDefine.START_PACKAGE_TYPE.FIRST);
			if (iapPackageInfo != null)
			{
				ItemInfo itemInfo = new ItemInfo();
				itemInfo._itemType = ITEM_TYPE.FIRST_LIMIT;
				itemInfo._displayOrder = DataManager.instance._bannerMallDisplayOrderList[0];
				itemInfo._packageInfo = iapPackageInfo;
				itemInfo._limitTime = 0L;
				_lstItemInfo[1].Add(itemInfo);
			}
		}
		if (!GameGlobal.Instance().privileageInfo.secondBuyIAP)
		{
			IAP_PACKAGE_INFO iapPackageInfo2 = IapStartPackageHelper.GetIapPackageInfo(UIDefine.START_PACKAGE_TYPE.SECOND);
			if (iapPackageInfo2 != null)
			{
				ItemInfo itemInfo2 = new ItemInfo();
				itemInfo2._itemType = ITEM_TYPE.FIRST_LIMIT;
				itemInfo2._displayOrder = DataManager.instance._bannerMallDisplayOrderList[1];
				itemInfo2._packageInfo = iapPackageInfo2;
				itemInfo2._limitTime = 0L;
				_lstItemInfo[1].Add(itemInfo2);
			}
		}
	}

	/// <summary>
	/// True when the recorded purchase is from another year or month, or when the recorded product
	/// id is 0. For example, a record from this month with id 1234 gives false, and the same month
	/// with id 0 gives true.
	/// </summary>
	private bool CanBuyMonthLimitPackage(int productID)
	{
		if (!(GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_year == TimeManager.NowYear() && GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_month == TimeManager.NowMonth()))
		{
			return true;
		}
		if (productID == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds up to three monthly tiers (low, mid, high) to the NO_LIMIT list. Each is checked
	/// against its own recorded product id, must be in the IAP map and must be enabled. Orders come
	/// from display slots 2 to 4. _limitTime is the package end time, so ProcessCanBuyIap rejects
	/// it once that time passes.
	/// </summary>
	private void MakeMonthLimitPackage()
	{
		MONTHLY_LIMITED_PACKAGE monthLimitedInAppPackage = GameGlobal.Instance().AllMall.GetMonthLimitedInAppPackage();
		if (monthLimitedInAppPackage == null)
		{
			return;
		}
		if (CanBuyMonthLimitPackage(GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_low_product_id) && DataManager.instance.iapPackageMap.ContainsKey(monthLimitedInAppPackage.lowProductID))
		{
			IAP_PACKAGE_INFO lowPackageInfo = DataManager.instance.iapPackageMap[monthLimitedInAppPackage.lowProductID];
			if (lowPackageInfo != null && util.IsEnableIAPPackageInfo(lowPackageInfo))
			{
				ItemInfo itemInfo = new ItemInfo();
				itemInfo._itemType = ITEM_TYPE.MONTH_LIMIT;
				itemInfo._displayOrder = DataManager.instance._bannerMallDisplayOrderList[2];
				itemInfo._packageInfo = lowPackageInfo;
				itemInfo._limitTime = monthLimitedInAppPackage.endDateTime;
				_lstItemInfo[1].Add(itemInfo);
			}
		}
		if (CanBuyMonthLimitPackage(GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_mid_product_id) && DataManager.instance.iapPackageMap.ContainsKey(monthLimitedInAppPackage.midProductID))
		{
			IAP_PACKAGE_INFO midPackageInfo = DataManager.instance.iapPackageMap[monthLimitedInAppPackage.midProductID];
			if (midPackageInfo != null && util.IsEnableIAPPackageInfo(midPackageInfo))
			{
				ItemInfo itemInfo2 = new ItemInfo();
				itemInfo2._itemType = ITEM_TYPE.MONTH_LIMIT;
				itemInfo2._displayOrder = DataManager.instance._bannerMallDisplayOrderList[3];
				itemInfo2._packageInfo = midPackageInfo;
				itemInfo2._limitTime = monthLimitedInAppPackage.endDateTime;
				_lstItemInfo[1].Add(itemInfo2);
			}
		}
		if (CanBuyMonthLimitPackage(GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_high_product_id) && DataManager.instance.iapPackageMap.ContainsKey(monthLimitedInAppPackage.highProductID))
		{
			IAP_PACKAGE_INFO highPackageInfo = DataManager.instance.iapPackageMap[monthLimitedInAppPackage.highProductID];
			if (highPackageInfo != null && util.IsEnableIAPPackageInfo(highPackageInfo))
			{
				ItemInfo itemInfo3 = new ItemInfo();
				itemInfo3._itemType = ITEM_TYPE.MONTH_LIMIT;
				itemInfo3._displayOrder = DataManager.instance._bannerMallDisplayOrderList[4];
				itemInfo3._packageInfo = highPackageInfo;
				itemInfo3._limitTime = monthLimitedInAppPackage.endDateTime;
				_lstItemInfo[1].Add(itemInfo3);
			}
		}
	}

	private void ClearItemInfo()
	{
		_lstItemInfo[0].Clear();
		_lstItemInfo[1].Clear();
	}

	/// <summary>
	/// Rebuilds both tab lists from scratch. It runs at startup and after every purchase or IAP
	/// update, so stale rows vanish.
	/// </summary>
	private void MakeBannerMallInfoLIst()
	{
		ClearItemInfo();
		MakeStartPackage();
		MakeMonthLimitPackage();
		Dictionary<long, MALL_INFO>.Enumerator enumerator = GameGlobal.Instance().AllMall._lstMallInfo.GetEnumerator();
		while (enumerator.MoveNext())
		{
			MALL_INFO value = enumerator.Current.Value;
			// Entries the mall manager no longer returns for their type, index and product are
			// left out.
			if (GameGlobal.Instance().AllMall.GetMallInfo((Define.MALL_TYPE)value.mallType, value.mallIndex, value.productID) == null)
			{
				continue;
			}
			ItemInfo itemInfo = new ItemInfo();
			itemInfo._itemType = ITEM_TYPE.BANNER_MALL;
			itemInfo._mallIInfo = enumerator.Current.Value;
			// Only mall type 6 entries reach the popup.
			if (itemInfo._mallIInfo.mallType != 6)
			{
				continue;
			}
			// Entries with a product id must sit in list 0 or 1, exist in the IAP map and pass the
			// sub-dollar pricing check. Entries with negative ids skip these three checks.
			if (itemInfo._mallIInfo.productID > -1)
			{
				if (itemInfo._mallIInfo.mallIndex != 0 && itemInfo._mallIInfo.mallIndex != 1)
				{
					continue;
				}
				if (!DataManager.instance.iapPackageMap.ContainsKey(itemInfo._mallIInfo.productID))
				{
					continue;
				}
				if (!util.CheckSubDollarPricing(DataManager.instance.iapPackageMap[itemInfo._mallIInfo.productID]))
				{
					continue;
				}
			}
			if (itemInfo._mallIInfo == null)
			{
				continue;
			}
			// A positive buy limit that is used up hides the entry: limit 3 with 3 buys is
			// skipped, while limit 0 never hides anything.
			if (itemInfo._mallIInfo.buyLimit > 0 && itemInfo._mallIInfo.userInfo.buyCount >= itemInfo._mallIInfo.buyLimit)
			{
				continue;
			}
			itemInfo._displayOrder = itemInfo._mallIInfo.displayOrder;
			_lstItemInfo[itemInfo._mallIInfo.mallIndex].Add(itemInfo);
			// Sorting happens only when a mall entry is added. If no mall entry lands in list 1,
			// the start and monthly rows there keep insertion order.
			_lstItemInfo[itemInfo._mallIInfo.mallIndex].Sort((ItemInfo lhs, ItemInfo rhs) => lhs._displayOrder.CompareTo(rhs._displayOrder));
		}
	}

	/// <summary>
	/// Grid callback for each visible row: binds the current tab's ItemInfo at that data index,
	/// routes the row's clicks to OnClickItem and restores the highlight.
	/// </summary>
	private void OnGridItemActive(int index, GameObject go)
	{
		ItemInfo itemInfo = _lstItemInfo[(int)_tabType][index];
		ITEM_banner_mall_list listItem = util.GetOrAddComponent<ITEM_banner_mall_list>(go);
		listItem.Initialize((int)_tabType, itemInfo, OnClickItem);
		listItem.SetSelect(_selectedIndex == index);
	}

	/// <summary>
	/// Fills the right panel for the clicked row and moves the highlight. If no active grid row has
	/// this index, for example on an empty tab, nothing changes.
	/// </summary>
	private void OnClickItem(int index)
	{
		UIGridReuseItem gridItem = _c._gridReuse._LstItem.Find((UIGridReuseItem x) => x._Index == index);
		if (null == gridItem)
		{
			return;
		}
		ITEM_banner_mall_list listItem = gridItem.GetComponent<ITEM_banner_mall_list>();
		int productID = -1;
		// MYSTERY rows keep id -1, which is not in the IAP map, so only the highlight moves.
		if (listItem._itemInfo._itemType == ITEM_TYPE.FIRST_LIMIT || listItem._itemInfo._itemType == ITEM_TYPE.MONTH_LIMIT)
		{
			productID = listItem._itemInfo._packageInfo.productID;
		}
		else if (listItem._itemInfo._itemType == ITEM_TYPE.BANNER_MALL)
		{
			productID = listItem._itemInfo._mallIInfo.productID;
			if (listItem._mallInfo == null)
			{
				return;
			}
		}
		// Products missing from the IAP map leave the right panel showing the previous item's
		// contents while the selection still moves.
		if (DataManager.instance.iapPackageMap.ContainsKey(productID))
		{
			IAP_PACKAGE_INFO packageInfo = DataManager.instance.iapPackageMap[productID];
			if (!util.CheckSubDollarPricing(packageInfo))
			{
				return;
			}
			_c._goBtnBuy.SetActive(value: false);
			_c._goBtnBuyIap.SetActive(value: true);
			_c._lblLimitVip.text = StringManager.Instance().GetSpecialString("BUY_LIMIT_VIP_LEVEL", packageInfo.user_vip);
			// The crossed-out price is shown only when a positive pre-discount price exists.
			_c._goBtnBeforeDiscountIap.SetActive(packageInfo.beforePrice > 0.0);
			_c._lblPriceIap.text = DataManager.instance.GetPriceTierString(packageInfo);
			_c._lblPriceBeforeDiscountIap.text = DataManager.instance.GetPriceTierString(packageInfo.beforePrice);
			ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[packageInfo.rewardItemInfo.reward_iteminfoID];
			// Looks for a cash reward in the package contents; its amount, with thousand
			// separators, fills the bonus label on the IAP button.
			REWARD_ITEM_INFO bonusReward = Array.Find(itemPackage.rewardItemInfo, (REWARD_ITEM_INFO x) => x.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH_P);
			util.Find(_c._goBtnBuyIap, "bonus").SetActive(value: false);
			util.Find(_c._goBtnBuyIap, "bonus").SetActive(bonusReward != null);
			if (bonusReward != null)
			{
				string bonusText = StringManager.Instance().GetStringThousandMarking(bonusReward.reward_iteminfo_value);
				MojitoLocalize bonusLocalize = util.GetComponent<MojitoLocalize>(_c._goBtnBuyIap, "bonus/lbl");
				if (bonusLocalize != null)
				{
					bonusLocalize.Set(bonusText);
				}
			}
			ItemInfo itemInfo = _lstItemInfo[(int)_tabType][index];
			productID = packageInfo.productID;
			int imageType;
			// Mall entries with a positive product id use the tab index as the web image type;
			// start and monthly rows use 2.
			if (itemInfo._mallIInfo != null && itemInfo._mallIInfo.productID > 0)
			{
				imageType = (int)_tabType;
			}
			else
			{
				imageType = 2;
			}
			// A package without its own banner image falls back to the web display image. If none
			// exists, both the texture and the default image are hidden.
			if (string.IsNullOrEmpty(packageInfo.bannerImage))
			{
				WebDataManager.ImageType webImageType = WebDataManager.GetImageType(Define.MALL_TYPE.MALL_TYPE_BANNER, imageType);
				MISC_DISPLAY_IMAGE_INFO displayImageInfo = WebDataManager.instance.GetDisplayImageInfo(webImageType, productID);
				if (displayImageInfo != null)
				{
					TextureManager.instance.SetMallImage(displayImageInfo, _c._texBanner, _c._goBannerDefault);
				}
				else
				{
					_c._texBanner.gameObject.SetActive(value: false);
					_c._goBannerDefault.SetActive(value: false);
				}
			}
			else
			{
				_c._texBanner.gameObject.SetActive(value: true);
				_c._goBannerDefault.SetActive(value: false);
				string imagePath = $"{StringManager.Instance().SpriteLocal}{packageInfo.bannerImage}";
				UtilForNGUI.SetTexture2(_c._texBanner, imagePath);
			}
		}
		// The old row is unhighlighted before _selectedIndex changes, because _selectedItem
		// resolves through the current index.
		if (_selectedItem != null)
		{
			_selectedItem.SetSelect(false);
		}
		listItem.SetSelect(true);
		_selectedIndex = index;
	}

	private void OnButton_btn_tab0(GameObject go)
	{
		SetTabType(TAB_TYPE.TIME_LIMIT);
	}

	private void OnButton_btn_tab1(GameObject go)
	{
		SetTabType(TAB_TYPE.NO_LIMIT);
	}

	/// <summary>
	/// Besides closing, reports the banner mall view to the mission manager and sends the tracker
	/// close log.
	/// </summary>
	private void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
		GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_SHOW_BANNER_MALL);
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2004L, "none", -1, -1, "none");
	}

	/// <summary>
	/// Validation for the non-IAP buy button. Rows with mall index 0 are always refused. Otherwise
	/// the start and end dates (0 meaning unbounded) and the buy limit are checked, each failure
	/// showing a toast. A VIP grade below the shop package's limit offers a jump to the shop scene.
	/// The final answer comes from the wallet check for the sell item and price.
	/// </summary>
	private bool ProcessCanBuy()
	{
		if (_selectedItem == null)
		{
			return false;
		}
		long currntUTCTime = TimeManager.GetCurrntUTCTime();
		SHOP_PACKAGE_INFO shopPackageInfo = null;
		if (_selectedItem._mallIndex == 0)
		{
			return false;
		}
		if (_selectedItem._mallIndex == 1)
		{
			shopPackageInfo = DataManager.instance._shopPackageInfoMap[_selectedItem._mallInfo.productID];
		}
		MALL_INFO mallInfo = _selectedItem._mallInfo;
		if (null == mallInfo)
		{
			PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
			return false;
		}
		if (mallInfo.startDate > 0 && currntUTCTime < mallInfo.startDate)
		{
			PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
			return false;
		}
		if (mallInfo.endDate > 0 && currntUTCTime > mallInfo.endDate)
		{
			PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
			return false;
		}
		if (mallInfo.buyLimit > 0 && mallInfo.userInfo.buyCount >= mallInfo.buyLimit)
		{
			PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
			return false;
		}
		if (shopPackageInfo.limitVIPGrade > GameGlobal.Instance().curUserVipInfo.grade)
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
			popupInfo.message = StringManager.Instance().GetString("BANNER_MALL_VIP_LIMIT_BUY_ERROR");
			popupInfo.okAction = delegate
			{
				GUIManager.Instance.ClearAllPopup();
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
			};
			PopupManager.ShowPopupEx(popupInfo);
			return false;
		}
		return util.CheckWallet((Define.ITEM_TYPE)shopPackageInfo.sell_ItemType, shopPackageInfo.sell_value, this);
	}

	/// <summary>
	/// Validation for the IAP button. Mall rows get the same date, limit and VIP checks plus the
	/// pricing check. Start and monthly rows fail only when a positive _limitTime has been reached,
	/// so start packages with 0 always pass.
	/// </summary>
	private bool ProcessCanBuyIap()
	{
		if (_selectedItem == null)
		{
			return false;
		}
		long currntUTCTime = TimeManager.GetCurrntUTCTime();
		if (_selectedItem._itemInfo._itemType == ITEM_TYPE.BANNER_MALL)
		{
			MALL_INFO mallInfo = _selectedItem._mallInfo;
			if (null == mallInfo)
			{
				PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
				return false;
			}
			if (mallInfo.startDate > 0 && currntUTCTime < mallInfo.startDate)
			{
				PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
				return false;
			}
			if (mallInfo.endDate > 0 && currntUTCTime > mallInfo.endDate)
			{
				PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
				return false;
			}
			if (mallInfo.buyLimit > 0 && mallInfo.userInfo.buyCount >= mallInfo.buyLimit)
			{
				PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
				return false;
			}
			IAP_PACKAGE_INFO packageInfo = DataManager.instance.iapPackageMap[mallInfo.productID];
			if (!util.CheckSubDollarPricing(packageInfo))
			{
				return false;
			}
			if (packageInfo.user_vip > GameGlobal.Instance().curUserVipInfo.grade)
			{
				PopupInfo popupInfo = new PopupInfo();
				popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
				popupInfo.message = StringManager.Instance().GetString("BANNER_MALL_VIP_LIMIT_BUY_ERROR");
				popupInfo.okAction = delegate
				{
					GUIManager.Instance.ClearAllPopup();
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SHOP);
				};
				PopupManager.ShowPopupEx(popupInfo);
				return false;
			}
		}
		else if (0 < _selectedItem._itemInfo._limitTime && currntUTCTime >= _selectedItem._itemInfo._limitTime)
		{
			PopupManager.ShowToastID("ERROR_INVALID_PROMOTION_CHARACTER");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Asks for confirmation before a mall purchase. OK sends the request with the entry's seq and
	/// product id, and the result comes back as GC_BUY_BANNER_MALL. Log 2001 is sent when the
	/// dialog opens, 2002 on OK and 2003 on cancel.
	/// </summary>
	private void OnButton_btn_buy(GameObject go)
	{
		if (!ProcessCanBuy())
		{
			return;
		}
		MALL_INFO mallInfo = _selectedItem._mallInfo;
		if (mallInfo == null || _selectedItem == null)
		{
			return;
		}
		SHOP_PACKAGE_INFO shopPackageInfo = DataManager.instance.GetShopPackageInfo(mallInfo.productID);
		if (shopPackageInfo == null)
		{
			return;
		}
		ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[shopPackageInfo.rewardItemInfo.reward_iteminfoID];
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2001L, shopPackageInfo.nameIndex, _PopupInfo.gameLogEnter, -1, "none");
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		// The probability open id lets the confirmation dialog offer a probability view; the OK
		// and cancel logs record whether it was shown.
		popupInfo.arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
		{
			_probOpenID = itemPackage.probOpenID,
			_type = 0
		};
		popupInfo.message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(shopPackageInfo.nameIndex, shopPackageInfo.rewardItemInfo));
		popupInfo.gameLogEnter = _PopupInfo.gameLogEnter;
		// The closures capture mallInfo and shopPackageInfo now, so changing the selection while
		// the dialog is open does not change what is bought.
		popupInfo.okActionGameLog = delegate(bool showProb)
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2002L, shopPackageInfo.nameIndex, _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
			NetworkProcess.Instance().Send_CG_BUY_BANNER_MALL(mallInfo.seq, mallInfo.productID);
		};
		popupInfo.cancelActionGameLog = delegate(bool showProb)
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2003L, shopPackageInfo.nameIndex, _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
		};
		PopupManager.ShowPopupEx(popupInfo);
	}

	/// <summary>
	/// Resolves the IAP package for the selected row: start and monthly rows use their own package,
	/// and mall rows need a positive id present in the IAP map. Other kinds resolve to null and
	/// nothing happens. OK hands the package to util.BuyIAPPackage.
	/// </summary>
	private void OnButton_btn_buyiap(GameObject go)
	{
		if (!ProcessCanBuyIap())
		{
			return;
		}
		IAP_PACKAGE_INFO packageInfo = null;
		if (_selectedItem._itemInfo._itemType == ITEM_TYPE.FIRST_LIMIT || _selectedItem._itemInfo._itemType == ITEM_TYPE.MONTH_LIMIT)
		{
			packageInfo = _selectedItem._itemInfo._packageInfo;
		}
		else if (_selectedItem._itemInfo._itemType == ITEM_TYPE.BANNER_MALL)
		{
			if (_selectedItem._mallInfo.productID <= 0)
			{
				return;
			}
			if (!DataManager.instance.iapPackageMap.ContainsKey(_selectedItem._mallInfo.productID))
			{
				return;
			}
			packageInfo = DataManager.instance.iapPackageMap[_selectedItem._mallInfo.productID];
		}
		if (packageInfo != null && util.CheckSubDollarPricing(packageInfo))
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2001L, packageInfo.nameIndex, _PopupInfo.gameLogEnter, -1, "none");
			ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[packageInfo.rewardItemInfo.reward_iteminfoID];
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
			popupInfo.message = string.Format("\"{0}\"\n{1}", StringManager.Instance().GetString(packageInfo.nameIndex), StringManager.Instance().GetString("s_buy_popup"));
			popupInfo.arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
			{
				_probOpenID = itemPackage.probOpenID,
				_type = 0
			};
			popupInfo.gameLogEnter = _PopupInfo.gameLogEnter;
			popupInfo.okActionGameLog = delegate(bool showProb)
			{
				WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2002L, packageInfo.nameIndex, _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
				util.BuyIAPPackage(packageInfo);
			};
			popupInfo.cancelActionGameLog = delegate(bool showProb)
			{
				WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(2003L, packageInfo.nameIndex, _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
			};
			PopupManager.ShowPopupEx(popupInfo);
		}
	}

	/// <summary>
	/// After a purchase or IAP update, both lists are rebuilt, the grid is refilled with the new
	/// count, and the right panel and empty state are redrawn.
	/// </summary>
	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
	{
		base.OnReceiveGCPacket(packetType, packetObj);
		switch (packetType)
		{
		case Packet_GC.PACKET_GC.GC_BUY_BANNER_MALL:
			// The completion popup appears only for mall entries with a positive product id that
			// still resolve to a shop package.
			if (_selectedItem._mallInfo.productID > 0)
			{
				SHOP_PACKAGE_INFO shopPackageInfo = DataManager.instance.GetShopPackageInfo(_selectedItem._mallInfo.productID);
				if (shopPackageInfo != null)
				{
					string displayString = StringManager.GetDisplayString(shopPackageInfo.nameIndex, shopPackageInfo.rewardItemInfo);
					string doneText = StringManager.Instance().GetString("s1174");
					string message = $"{displayString}\n{doneText}";
					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.OK,
						message = message
					});
				}
			}
			MakeBannerMallInfoLIst();
			_c._gridReuse.Refresh(_lstItemInfo[(int)_tabType].Count);
			// If the list shrank past the selection, it steps back one row: 3 rows with row 2
			// selected becoming 2 rows selects row 1, and an emptied list stays at 0.
			if (_lstItemInfo[(int)_tabType].Count == _selectedIndex)
			{
				_selectedIndex = ((_selectedIndex - 1 < 0) ? 0 : (_selectedIndex - 1));
			}
			OnClickItem(_selectedIndex);
			RefreshEmpty();
			break;
		case Packet_GC.PACKET_GC.GC_UPDATE_IAP_INFO:
			MakeBannerMallInfoLIst();
			_c._gridReuse.Refresh(_lstItemInfo[(int)_tabType].Count);
			// No clamping here: if the update shrank the list below the selection, OnClickItem
			// finds no row and returns.
			OnClickItem(_selectedIndex);
			RefreshEmpty();
			break;
		}
	}
}
