/*
 * Drives one shop list entry in the UI. It binds a gold-shop item, an in-app purchase item or an
 * IAP package to labels, textures and buttons, then turns clicks into confirmation popups and
 * purchases. Each Initialize overload first calls InitComponent, which clears every stored mall
 * record and looks up the widgets once; the overload then stores the single record it was given
 * and sets curSlot. A click on the entry, its purchase button or its package view button reaches
 * OnButton_SHOP_LIST, which picks a popup by checking which record is non-null. The popup's OK
 * action calls CheckWallet, which either starts a store purchase through DoPurchaseMarket or sends
 * a server buy request.
 */
using GodLib;
using Welmeza;
using LitJson;
using System;
using UnityEngine;

public class ITEM_shop_list : UIRootEx
{
	/// <summary>
	/// Which of these mall records is non-null decides what kind of entry this is. InitComponent
	/// nulls all of them, so the click and purchase handlers only see the record set by the latest
	/// Initialize call.
	/// </summary>
	private SHOP_INFO _shopInfo;

	private IAP_INFO _inapInfo;

	private SHOP_PACKAGE_INFO _shopPackageInfo;

	private IAP_PACKAGE_CONDITION _iapPackageCondition;

	private IAP_POPUP_STORE_INFO _iapPopupStoreInfo;

	private IAP_START_PACKAGE_INFO _iapStartPackageInfo;

	private IAP_PACKAGE_INFO _iapPackageInfo;

	private IAP_SUBSCRIPTION_INFO _iapSubscriptionInfo;

	private ALL_MALL_INFO _recommendMallInfo;

	private WALLET_MALL_INFO _walletMallInfo;

	private MALL_INFO _mall_info;

	/// <summary>
	/// Chooses the confirmation popup type in OnButton_SHOP_LIST. GOLD, INAP and WALLET get an
	/// OK/Cancel popup; any other slot gets the shop-buy popup.
	/// </summary>
	private GameGlobal.SHOP_SLOT_TYPES curSlot;

	private UILabel _lblDebug;

	private GameObject _goIconDiamond;

	private GameObject _goIconGold;

	private UILabel _lblName;

	private UILabel _lblPrice;

	private GameObject _goBonus;

	private UILabel _lblBonus;

	private UITexture _txtrBonusVip;

	private GameObject _goBonusJoy;

	private UILabel _lblBonusJoy;

	private UILabel _lblDaypass;

	private UITexture _txtrDayPassVip;

	private GameObject _goPackage;

	private GUIWidgetAlphaRolling _rollingDayPass;

	private GUIWidgetAlphaRolling _rollingDayPassExtend;

	private GameObject _goBtnPurchase;

	private GameObject _goBtnDetail;

	private UITexture _texItem;

	private GameObject _goRecommand;

	private GameObject _goSale;

	private GameObject _goIconMyCard;

	private GameObject _go_joyjoy;

	/// <summary>
	/// Set once the widget lookups and click handlers are bound, so later Initialize calls reuse
	/// them instead of finding them again.
	/// </summary>
	private bool _initComponent;

	/// <summary>
	/// Each of these arrays has three slots, for regular event bonuses, limited event bonuses and
	/// day-pass extension rewards. Index i maps to the scene object numbered i + 1.
	/// </summary>
	private GameObject[] _goEvent = new GameObject[3];

	private UILabel[] _lblEvent = new UILabel[3];

	private UITexture[] _texIconEvent = new UITexture[3];

	private GameObject[] _goLimitEvent = new GameObject[3];

	private UILabel[] _lblLimitEvent = new UILabel[3];

	private UITexture[] _texIconLimitEvent = new UITexture[3];

	private GameObject[] _goDaypassExtend = new GameObject[3];

	private UILabel[] _lblDaypassExtend = new UILabel[3];

	private UITexture[] _texIconDaypassExtend = new UITexture[3];

	/// <summary>
	/// Entry code passed to Initialize and forwarded with every tracker game log and popup. It
	/// stays -1 until an Initialize call sets it.
	/// </summary>
	private int _gameLogEnter = -1;

	/// <summary>
	/// Resets every record reference, so a reused entry carries nothing from a previous product
	/// into the handlers' null checks.
	/// </summary>
	private void ClearMallInfo()
	{
		this._shopInfo = null;
		this._inapInfo = null;
		this._shopPackageInfo = null;
		this._iapPackageCondition = null;
		this._iapPopupStoreInfo = null;
		this._iapStartPackageInfo = null;
		this._iapPackageInfo = null;
		this._iapSubscriptionInfo = null;
		this._recommendMallInfo = null;
		this._walletMallInfo = null;
		this._mall_info = null;
	}

	private void InitComponent()
	{
		// Clearing runs before the early return, so it happens on every Initialize call and not
		// only the first.
		this.ClearMallInfo();
		if (this._initComponent)
		{
			return;
		}
		// Paths are relative to this entry's root object and must match the prefab hierarchy.
		this._goIconDiamond = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_purchase/icon_diamond", false);
		this._goIconGold = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_purchase/icon_gold", false);
		this._lblName = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/ItemName/lblItemName", false);
		this._lblPrice = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_purchase/lblPrice", false);
		this._goBonus = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus", false);
		this._lblBonus = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus/Bonus/lblItem", false);
		this._txtrBonusVip = util.GetComponent<UITexture>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus/Bonus/ico_vip", false);
		this._goBonusJoy = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/bonus_joy", false);
		this._lblBonusJoy = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/bonus_joy/Label", false);
		this._lblDaypass = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus/DayPass/lblDayPass", false);
		this._txtrDayPassVip = util.GetComponent<UITexture>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus/DayPass/ico_vip", false);
		util.Unused(this._txtrDayPassVip);
		this._goPackage = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/package", false);
		this._rollingDayPass = util.GetComponent<GUIWidgetAlphaRolling>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus", false);
		this._rollingDayPassExtend = util.GetComponent<GUIWidgetAlphaRolling>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/events", false);
		this._goBtnPurchase = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_purchase", false);
		this._goBtnDetail = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_detail", false);
		for (int i = 0; i < 3; i++)
		{
			// Each slot's label and icon are looked up under that slot's object rather than under
			// the root.
			this._goEvent[i] = util.Find(base.gameObject, string.Format("Anchor/ItemInfo/art_cam_3_panel/events/events/event{0}", i + 1), false);
			this._lblEvent[i] = util.GetComponent<UILabel>(this._goEvent[i], "Label", false);
			this._texIconEvent[i] = util.GetComponent<UITexture>(this._goEvent[i], "icon", false);
		}
		for (int j = 0; j < 3; j++)
		{
			this._goLimitEvent[j] = util.Find(base.gameObject, string.Format("Anchor/ItemInfo/art_cam_3_panel/events/events/event_limit_{0}", j + 1), false);
			this._lblLimitEvent[j] = util.GetComponent<UILabel>(this._goLimitEvent[j], "Label", false);
			this._texIconLimitEvent[j] = util.GetComponent<UITexture>(this._goLimitEvent[j], "icon", false);
		}
		for (int k = 0; k < 3; k++)
		{
			this._goDaypassExtend[k] = util.Find(base.gameObject, string.Format("Anchor/ItemInfo/art_cam_3_panel/events/daypass_extension/montyly_extension_{0}", k + 1), false);
			this._lblDaypassExtend[k] = util.GetComponent<UILabel>(this._goDaypassExtend[k], "Label", false);
			this._texIconDaypassExtend[k] = util.GetComponent<UITexture>(this._goDaypassExtend[k], "icon", false);
		}
		this._lblDebug = util.GetComponent<UILabel>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/lblDebug", false);
		this._texItem = util.GetComponent<UITexture>(base.gameObject, "Anchor/ItemInfo/Item/art_cam_3_panel/item_texture", false);
		this._goRecommand = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/ribbon_recommend", false);
		this._goSale = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/ribbon_sale", false);
		this._goIconMyCard = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/btn_purchase/ico_mycard", false);
		// The MyCard icon and the joyjoy object start hidden. The IAP overload can turn the MyCard
		// icon back on through util.MyCardOnOff.
		this._goIconMyCard.SetActive(false);
		this._go_joyjoy = util.Find(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/joyjoy", false);
		this._go_joyjoy.SetActive(false);
		// The detail button goes to its own handler. The purchase button, the package view button
		// and the whole entry all go to OnButton_SHOP_LIST, so tapping anywhere on the entry acts
		// like pressing purchase.
		UIEventListener.Get(this._goBtnDetail).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_detail);
		UIEventListener.Get(this._goBtnPurchase).onClick = new UIEventListener.VoidDelegate(this.OnButton_SHOP_LIST);
		UIEventListener.Get(util.Find(this._goPackage, "btn_view", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_SHOP_LIST);
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_SHOP_LIST);
		this._initComponent = true;
	}

	/// <summary>
	/// Sets up a gold-shop entry that shows sell_value as the price with the diamond icon. The
	/// bonus row appears only when displayBonus is positive; for example, 500 shows the
	/// MALL_GOLD_BONUS string with 500 in the device culture.
	/// </summary>
	public void Initialize(SHOP_INFO shopInfo, int gameLogEnter)
	{
		this.InitComponent();
		this.curSlot = GameGlobal.SHOP_SLOT_TYPES.GOLD;
		util.Unused(this.curSlot);
		this._shopInfo = shopInfo;
		this._goIconDiamond.SetActive(true);
		this._goIconGold.SetActive(false);
		this._lblName.text = StringManager.GetDisplayString(shopInfo.nameIndex, shopInfo.rewardItemInfo);
		this.DefaultSet(shopInfo.displayResource, false, false);
		// N0 adds group separators and no decimals; for example, 12000 becomes 12,000 under an
		// English culture.
		this._lblPrice.text = shopInfo.sell_value.ToString("N0", ResourceManager.GetCultureInfo());
		this._goBonus.SetActive(shopInfo.displayBonus > 0);
		this._lblBonus.text = StringManager.Instance().GetSpecialString("MALL_GOLD_BONUS", shopInfo.displayBonus.ToString("N0", ResourceManager.GetCultureInfo()), null, null, null);
		this._txtrBonusVip.gameObject.SetActive(false);
		this._goBonusJoy.SetActive(false);
		this.SetActiveGoEvent(false);
		this._goBtnPurchase.SetActive(true);
		this._goBtnDetail.SetActive(false);
		// Runs after SetActiveGoEvent(false) because it may turn event slots back on when the
		// product has a bonus.
		this.ShowBuyProductWithReward(Define.PRODUCT_TYPE.PRODUCT_TYPE_SHOP_LIST, this._shopInfo.productID);
		this._gameLogEnter = gameLogEnter;
		this._lblDebug.text = "NOT INAPP";
		// The debug label is shown only while DebugConsole._isDebugShop is set.
		this._lblDebug.gameObject.SetActive(DebugConsole._isDebugShop);
	}

	/// <summary>
	/// Toggles only the regular event slots. The limited-event and day-pass extension slots are
	/// reset in ShowBuyProductWithReward.
	/// </summary>
	private void SetActiveGoEvent(bool val)
	{
		for (int i = 0; i < 3; i++)
		{
			this._goEvent[i].SetActive(val);
		}
	}

	/// <summary>
	/// Both rolling animations are stopped first and restarted only for a day-pass IAP entry, so a
	/// re-enabled entry never keeps a previous product's rolling. The extension rolling also needs
	/// a remaining pass time that is positive and shorter than remainDayCount * DAY_SEC seconds.
	/// </summary>
	private void OnEnable()
	{
		this.StopDayPassRolling();
		this.StopDayPassExtendRolling();
		if (this._inapInfo != null)
		{
			if (this._inapInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DAY_PASS)
			{
				this._rollingDayPass.Begin();
				long dayPassRemainTime = GameGlobal.Instance().GetDayPassRemainTime();
				long extendWindowTime = DataManager.instance._itemDayPassExtend.remainDayCount * TimeManager.DAY_SEC;
				if (0L < dayPassRemainTime && dayPassRemainTime < extendWindowTime)
				{
					this._rollingDayPassExtend.Begin();
				}
			}
		}
	}

	private void StopDayPassExtendRolling()
	{
		// This can run from OnEnable before InitComponent has cached the component, so it looks
		// the component up itself when the field is still null.
		if (this._rollingDayPassExtend == null)
		{
			this._rollingDayPassExtend = util.GetComponent<GUIWidgetAlphaRolling>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/events", false);
		}
		this._rollingDayPassExtend.End(false, true);
	}

	private void StopDayPassRolling()
	{
		// Same lazy lookup as the extension rolling, because OnEnable may run before
		// InitComponent.
		if (this._rollingDayPass == null)
		{
			this._rollingDayPass = util.GetComponent<GUIWidgetAlphaRolling>(base.gameObject, "Anchor/ItemInfo/art_cam_3_panel/Item_Bonus", false);
		}
		this._rollingDayPass.End(false, true);
	}

	/// <summary>
	/// Sets up a real-money entry. The price text comes from the price tier of displayPrice, and
	/// the bonus shown is the VIP bonus for the user's grade.
	/// </summary>
	public void Initialize(IAP_INFO inapInfo, int gameLogEnter)
	{
		this.InitComponent();
		this.curSlot = GameGlobal.SHOP_SLOT_TYPES.INAP;
		this._inapInfo = inapInfo;
		this._goIconDiamond.SetActive(false);
		this._goIconGold.SetActive(false);
		string priceTierString = DataManager.instance.GetPriceTierString(inapInfo.displayPrice);
		this._lblPrice.text = priceTierString;
		this._lblName.text = StringManager.GetDisplayString(inapInfo.nameIndex, inapInfo.rewardItemInfo);
		this.DefaultSet(inapInfo.displayResource, false, false);
		// Grades in user info start at 1, but bonusVipItemInfo is indexed from 0, and anything
		// below 1 clamps to index 0. For example, grade 3 reads bonusVipItemInfo[2] and grade 0
		// reads [0].
		int grade = GameGlobal.Instance().curUserVipInfo.grade - 1;
		grade = ((grade >= 0) ? grade : 0);
		REWARD_ITEM_INFO rEWARD_ITEM_INFO = this._inapInfo.bonusVipItemInfo[grade];
		long reward_iteminfo_value = rEWARD_ITEM_INFO.reward_iteminfo_value;
		this._goBonus.SetActive(reward_iteminfo_value > 0L);
		this._lblBonus.text = StringManager.Instance().GetSpecialString("MALL_GEM_BONUS", reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo()), null, null, null);
		// The VIP icon follows the bonus row and is hidden when the bonus value is zero.
		this._txtrBonusVip.gameObject.SetActive(reward_iteminfo_value > 0L);
		UtilForNGUI.SetTexture2(this._txtrBonusVip, StringManager.Instance().GetTextureNameVIP(-1));
		// The joy bonus row shows only when the bonus item is of the joy item type, with its value
		// formatted by GetStringFromMoney.
		if (this._inapInfo.bonusItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_JOY)
		{
			this._goBonusJoy.SetActive(true);
			this._lblBonusJoy.text = StringManager.Instance().GetStringFromMoney(this._inapInfo.bonusItemInfo.reward_iteminfo_value, false);
		}
		else
		{
			this._goBonusJoy.SetActive(false);
		}
		this._goPackage.SetActive(false);
		this._goBtnPurchase.SetActive(true);
		this._goBtnDetail.SetActive(false);
		this.SetActiveGoEvent(false);
		// Runs before the day-pass block below, which may turn back on extension slots that this
		// call hides.
		this.ShowBuyProductWithReward(Define.PRODUCT_TYPE.PRODUCT_TYPE_IAP_LIST, this._inapInfo.productID);
		// Stopping both rollings here lets the day-pass branch restart only the ones that apply to
		// this product.
		this.StopDayPassRolling();
		this.StopDayPassExtendRolling();
		if (this._inapInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_DAY_PASS)
		{
			// For day-pass products the bonus label switches to the monthly text but keeps the
			// same VIP bonus value.
			this._lblBonus.text = StringManager.Instance().GetSpecialString("MALL_MONTH_BONUS", reward_iteminfo_value.ToString("N0", ResourceManager.GetCultureInfo()), null, null, null);
			long dayPassRemainTime = GameGlobal.Instance().GetDayPassRemainTime();
			long extendWindowTime = DataManager.instance._itemDayPassExtend.remainDayCount * TimeManager.DAY_SEC;
			// Zero remaining time gets a fixed string. Otherwise the remaining days are shown, and
			// inside the extension window the extension rewards are listed too.
			if (dayPassRemainTime == 0L)
			{
				this._lblDaypass.text = StringManager.Instance().GetString("s2036", null);
			}
			else
			{
				string arg = StringManager.Instance().TimeToStrDay(dayPassRemainTime, string.Empty);
				this._lblDaypass.text = StringManager.Instance().GetSpecialString("SHOP_DAYPASS_BUY_IMPOSSIBLE2", arg, null, null, null);
				// For example, 2 days remaining with remainDayCount 3 is inside the window, so the
				// extension slots are filled and their rolling starts.
				if (dayPassRemainTime < extendWindowTime)
				{
					for (int i = 0; i < 3; i++)
					{
						REWARD_ITEM_INFO rEWARD_ITEM_INFO2 = DataManager.instance._itemDayPassExtend.rewardItemInfo[i];
						// A reward_ItemType of 0 or less marks an empty extension slot. Such a
						// slot is hidden without ending the loop, so a gap does not hide the slots
						// after it.
						if (rEWARD_ITEM_INFO2.reward_ItemType > 0)
						{
							this._goDaypassExtend[i].SetActive(true);
							this._lblDaypassExtend[i].text = StringManager.Instance().GetItemCountString(rEWARD_ITEM_INFO2, true);
							string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rEWARD_ITEM_INFO2.reward_ItemType, rEWARD_ITEM_INFO2.reward_iteminfoID);
							UtilForNGUI.SetTexture2(this._texIconDaypassExtend[i], textureNameFromItemType);
						}
						else
						{
							this._goDaypassExtend[i].SetActive(false);
						}
					}
					this._rollingDayPassExtend.Begin();
				}
			}
			// The day-pass rolling starts for every day-pass product, whether or not a pass is
			// currently active.
			this._rollingDayPass.Begin();
		}
		else
		{
			// Non-day-pass products hide all three extension slots.
			for (int j = 0; j < 3; j++)
			{
				this._goDaypassExtend[j].SetActive(false);
			}
		}
		util.MyCardOnOff(this._goIconMyCard);
		this._gameLogEnter = gameLogEnter;
		// The debug label lists the three per-store product IDs, one per line.
		this._lblDebug.text = this._inapInfo.productID_Google + "\n" + this._inapInfo.productID_Apple + "\n" + this._inapInfo.productID_OneMarket;
		this._lblDebug.gameObject.SetActive(DebugConsole._isDebugShop);
	}

	/// <summary>
	/// Package entries use a fixed master image, hide the purchase and bonus rows, and show the
	/// detail button instead. No price or event bonus is shown.
	/// </summary>
	public void Initialize(IAP_PACKAGE_INFO package_info, int gameLogEnter)
	{
		this.InitComponent();
		this.curSlot = GameGlobal.SHOP_SLOT_TYPES.IAP_SPECIAL;
		this._iapPackageInfo = package_info;
		this._lblName.text = StringManager.Instance().GetString(this._iapPackageInfo.packageTitle, null);
		this._goIconDiamond.SetActive(true);
		this._goIconGold.SetActive(false);
		this.DefaultSet("/icon_group/img_shop/common_img_package_master", false, false);
		this._goBonusJoy.SetActive(false);
		this._goBonus.SetActive(false);
		this._goBtnPurchase.SetActive(false);
		this._goBtnDetail.SetActive(true);
		this._goPackage.SetActive(false);
		this.SetActiveGoEvent(false);
		this._gameLogEnter = gameLogEnter;
		this._lblDebug.gameObject.SetActive(DebugConsole._isDebugShop);
	}

	/// <summary>
	/// Resolves displayResource to a full texture path of the SHOP path type and applies it to the
	/// item texture. Every caller in this class passes false for both ribbon flags, so both ribbons
	/// end up hidden.
	/// </summary>
	private void DefaultSet(string displayResource, bool isRecommand = false, bool isDiscount = false)
	{
		string fullTextureName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.SHOP, displayResource);
		UtilForNGUI.SetTexture2(this._texItem, fullTextureName);
		this._goRecommand.SetActive(isRecommand);
		this._goSale.SetActive(isDiscount);
	}

	/// <summary>
	/// The first non-null record wins, in this order: shop, IAP, subscription, package condition,
	/// shop package, recommend mall, wallet mall, popup store, start package, IAP package. Package,
	/// shop package, recommend mall, popup store, start package and IAP package entries open their
	/// own view and return without logging. The rest log code 3001 and show a confirmation popup.
	/// </summary>
	public void OnButton_SHOP_LIST(GameObject btnobj)
	{
		string text = string.Empty;
		string nameIndexKey = string.Empty;
		if (this._shopInfo != null)
		{
			nameIndexKey = this._shopInfo.nameIndex;
			text = StringManager.GetDisplayString(this._shopInfo.nameIndex, this._shopInfo.rewardItemInfo);
		}
		else if (this._inapInfo != null)
		{
			nameIndexKey = this._inapInfo.nameIndex;
			text = StringManager.GetDisplayString(this._inapInfo.nameIndex, this._inapInfo.rewardItemInfo);
		}
		else if (this._iapSubscriptionInfo != null)
		{
			nameIndexKey = this._iapSubscriptionInfo.nameStringIndex;
			text = StringManager.GetDisplayString(this._iapSubscriptionInfo.nameStringIndex, -1, -1, -1L);
		}
		else
		{
			if (this._iapPackageCondition != null)
			{
				// Package conditions reuse the detail button handler.
				this.OnButton_btn_detail(null);
				return;
			}
			if (this._shopPackageInfo != null)
			{
				this.OnButton_btn_view(null);
				return;
			}
			if (this._recommendMallInfo != null)
			{
				this.OnButton_btn_view(null);
				return;
			}
			if (this._walletMallInfo != null)
			{
				nameIndexKey = this._walletMallInfo.nameIndex;
				text = StringManager.GetDisplayString(this._walletMallInfo.nameIndex, this._walletMallInfo.rewardItemType, -1, -1L);
			}
			else
			{
				if (this._iapPopupStoreInfo != null)
				{
					IapPopupStoreHelper.ShowPopupStoreByStoreID(this._iapPopupStoreInfo.storeInfoID);
					return;
				}
				if (this._iapStartPackageInfo != null)
				{
					IapStartPackageHelper.ShowStartPacakagePopup(true);
					return;
				}
				if (this._iapPackageInfo != null)
				{
					// IAP packages open their own review popup, which carries the package record.
					PopupInfo popupInfo = new PopupInfo();
					popupInfo.popupType = PopupManager.POPUPTYPE.IAP_PACKAGE_APPLE_REVIEW;
					popupInfo.arg = new POPUP_popup_iap_packages_apple_review.ARG
					{
						_packageInfo = this._iapPackageInfo
					};
					PopupManager.ShowPopupEx(popupInfo);
					return;
				}
			}
		}
		// Logged with the name key of whichever record was chosen above, before the popup opens.
		WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3001L, nameIndexKey, this._gameLogEnter, -1, "none");
		PopupInfo popupInfo2 = new PopupInfo();
		if (this.curSlot == GameGlobal.SHOP_SLOT_TYPES.GOLD || this.curSlot == GameGlobal.SHOP_SLOT_TYPES.INAP || this.curSlot == GameGlobal.SHOP_SLOT_TYPES.WALLET)
		{
			popupInfo2.popupType = PopupManager.POPUPTYPE.OKCANCEL;
		}
		else
		{
			popupInfo2.popupType = PopupManager.POPUPTYPE.SHOP_BUY;
		}
		// For IAP rewards with item type 16, the popup gets a fixed message and a GACHA_INFO that
		// holds only the probability ID. Other IAP items also pass productID, and non-IAP entries
		// pass no arg.
		if (this._inapInfo != null && this._inapInfo.rewardItemInfo.reward_ItemType == 16)
		{
			popupInfo2.message = StringManager.Instance().GetString("shop_0253", null);
			popupInfo2.arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
			{
				_probOpenID = this._inapInfo.probOpenID,
				_type = 0
			};
			popupInfo2.gameLogEnter = this._gameLogEnter;
		}
		else
		{
			popupInfo2.message = StringManager.Instance().GetPopupMessage("p_popup3", new object[]
			{
				text
			});
			if (this._inapInfo != null)
			{
				popupInfo2.arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
				{
					_probOpenID = this._inapInfo.probOpenID,
					_id = this._inapInfo.productID,
					_type = 0
				};
				popupInfo2.gameLogEnter = this._gameLogEnter;
			}
		}
		// The lambdas capture nameIndexKey and this, so the later logs use the key chosen at click
		// time, with showProb logged as 1 or 0. Only the OK action goes on to CheckWallet.
		popupInfo2.okActionGameLog = delegate(bool showProb)
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3002L, nameIndexKey, this._gameLogEnter, (!showProb) ? 0 : 1, "none");
			this.CheckWallet();
		};
		popupInfo2.cancelActionGameLog = delegate(bool showProb)
		{
			WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3003L, nameIndexKey, this._gameLogEnter, (!showProb) ? 0 : 1, "none");
		};
		PopupManager.ShowPopupEx(popupInfo2);
		// Only the SHOP_BUY_FOOL popup type gets curSlot passed to its root after it is shown.
		if (popupInfo2.popupType == PopupManager.POPUPTYPE.SHOP_BUY_FOOL)
		{
			POPUP_shop_buy_fool_popup popupRoot = GUIManager.Instance.GetPopupRoot<POPUP_shop_buy_fool_popup>();
			if (popupRoot != null)
			{
				popupRoot.SetType(this.curSlot);
			}
		}
	}

	/// <summary>
	/// Only package conditions of the VIP level-up or monthly-limit type open a popup; other
	/// package types do nothing. A missing condition is logged as an error.
	/// </summary>
	public void OnButton_btn_detail(GameObject btnobj)
	{
		if (this._iapPackageCondition == null)
		{
			MLog.LogError("Only Package can Detail View");
			return;
		}
		if (this._iapPackageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.VipLevelUpPackage || this._iapPackageCondition.packageType == IAP_PACKAGE_CONDITION_TYPE.MonthLimitPackage)
		{
			IapPackageHelper.ShowPacakagePopup(this._iapPackageCondition, -1L);
		}
	}

	/// <summary>
	/// A shop package opens a popup listing its contents from _itemPackageMap, keyed by the reward
	/// item info ID; an unknown ID logs an error and stops. For a recommend-mall entry, a positive
	/// endDate at or before the current UTC time shows a toast, while an endDate of 0 skips it.
	/// </summary>
	public void OnButton_btn_view(GameObject btnobj)
	{
		if (this._shopPackageInfo != null)
		{
			if (!DataManager.instance._itemPackageMap.ContainsKey(this._shopPackageInfo.rewardItemInfo.reward_iteminfoID))
			{
				MLog.LogError("Invalid itemPackage_itemInfoID:" + this._shopPackageInfo.rewardItemInfo.reward_iteminfoID);
				return;
			}
			ITEM_PACKAGE package = DataManager.instance._itemPackageMap[this._shopPackageInfo.rewardItemInfo.reward_iteminfoID];
			util.ShowPackagePopup(package.rewardItemInfo, this._shopPackageInfo.nameIndex);
		}
		else if (this._recommendMallInfo != null && this._mall_info.endDate > 0L && this._mall_info.endDate <= TimeManager.GetCurrntUTCTime())
		{
			PopupManager.ShowToastID("shop_0980", new object[0]);
		}
	}

	/// <summary>
	/// Shows a toast and returns false when GameGlobal reports that a day pass cannot be bought.
	/// </summary>
	private bool ProcessCanBuyDaypass()
	{
		if (!GameGlobal.Instance().CanBuyDayPass())
		{
			PopupManager.ShowToastID("s2114", new object[0]);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs from the popup's OK action. IAP and package entries go to the store purchase. Gold-shop
	/// entries must pass the wallet check for their sell currency and the holding checks for their
	/// rewards before RequestBuy. Wallet-mall entries check cash, buy limit and VIP grade before
	/// sending the buy packet.
	/// </summary>
	public void CheckWallet()
	{
		if (this._inapInfo != null || this._iapPackageCondition != null)
		{
			// IAP rewards with item type 16 stop here whenever ProcessCanBuyDaypass returns false.
			if (this._inapInfo != null && this._inapInfo.rewardItemInfo.reward_ItemType == 16 && !this.ProcessCanBuyDaypass())
			{
				return;
			}
			this.DoPurchaseMarket();
		}
		else if (this._shopInfo != null)
		{
			if (!util.CheckWallet((Define.ITEM_TYPE)this._shopInfo.sell_ItemType, this._shopInfo.sell_value, null, false))
			{
				return;
			}
			// When the reward and the bonus share an item type, their amounts are checked
			// together; for example, a 1000 reward plus a 200 bonus is checked as 1200. Different
			// types are checked separately, and the bonus only when its type is positive.
			if (this._shopInfo.rewardItemInfo.reward_ItemType == this._shopInfo.bonusItemInfo.reward_ItemType)
			{
				if (!util.CanBuyShopItem((Define.ITEM_TYPE)this._shopInfo.rewardItemInfo.reward_ItemType, this._shopInfo.rewardItemInfo.reward_iteminfo_value + this._shopInfo.bonusItemInfo.reward_iteminfo_value))
				{
					return;
				}
			}
			else
			{
				if (!util.CanBuyShopItem((Define.ITEM_TYPE)this._shopInfo.rewardItemInfo.reward_ItemType, this._shopInfo.rewardItemInfo.reward_iteminfo_value))
				{
					return;
				}
				if (this._shopInfo.bonusItemInfo.reward_ItemType > 0 && !util.CanBuyShopItem((Define.ITEM_TYPE)this._shopInfo.bonusItemInfo.reward_ItemType, this._shopInfo.bonusItemInfo.reward_iteminfo_value))
				{
					return;
				}
			}
			this.RequestBuy();
		}
		else if (this._walletMallInfo != null && this._mall_info != null)
		{
			// buyCount picks the cash price tier and is capped at index 11; for example, a
			// buyCount of 15 uses cashPrice[11].
			int num = this._mall_info.userInfo.buyCount;
			if (num >= 12)
			{
				num = 11;
			}
			int num2 = num;
			long sellCash = this._walletMallInfo.cashPrice[num2];
			if (!util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_CASH, sellCash, null, false))
			{
				return;
			}
			// A buyLimit of 0 or less skips this check. Otherwise buying stops once buyCount
			// reaches the limit.
			if (this._mall_info.buyLimit > 0 && this._mall_info.buyLimit <= this._mall_info.userInfo.buyCount)
			{
				PopupManager.ShowToastID("s2841", new object[0]);
				return;
			}
			// The wallet item's required VIP grade must not be above the user's current grade.
			if (this._walletMallInfo.vipGrade > GameGlobal.Instance().curUserVipInfo.grade)
			{
				PopupManager.ShowToastID("s_VIP_level", new object[0]);
				return;
			}
			NetworkProcess.Instance().Send_CG_BUY_WALLET_MALL(this._mall_info.seq, this._mall_info.productID);
		}
		else
		{
			MLog.LogError("ITEM_shop_list - logic Error - Do Not ComeHere!!!");
		}
	}

	/// <summary>
	/// Hides all limited, regular and extension slots, then asks AllMall for this product's bonus;
	/// with no bonus info everything stays hidden. Filling stops at the first slot whose
	/// reward_ItemType is 0, so if slot 1 is empty, slot 2 is not shown even when it has a reward.
	/// </summary>
	private void ShowBuyProductWithReward(Define.PRODUCT_TYPE eType, int productID)
	{
		bool isLimitBonus = false;
		PRODUCT_BONUS_INFO productBonusItem = null;
		for (int i = 0; i < 3; i++)
		{
			this._goLimitEvent[i].SetActive(false);
			this._goEvent[i].SetActive(false);
		}
		for (int j = 0; j < 3; j++)
		{
			this._goDaypassExtend[j].SetActive(false);
		}
		// isLimitBonus chooses between the limited-event slots and the regular event slots.
		GameGlobal.Instance().AllMall.GetBonusInfo(eType, productID, ref productBonusItem, ref isLimitBonus);
		if (productBonusItem == null)
		{
			return;
		}
		if (isLimitBonus)
		{
			for (int k = 0; k < 3; k++)
			{
				REWARD_ITEM_INFO rEWARD_ITEM_INFO = productBonusItem.bonusReward[k];
				if (rEWARD_ITEM_INFO.reward_ItemType == 0)
				{
					break;
				}
				string itemCountString = StringManager.Instance().GetItemCountString(rEWARD_ITEM_INFO, true);
				this._lblLimitEvent[k].text = itemCountString;
				string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rEWARD_ITEM_INFO.reward_ItemType, rEWARD_ITEM_INFO.reward_iteminfoID);
				UtilForNGUI.SetTexture2(this._texIconLimitEvent[k], textureNameFromItemType);
				this._goLimitEvent[k].SetActive(true);
			}
		}
		else
		{
			for (int l = 0; l < 3; l++)
			{
				REWARD_ITEM_INFO rEWARD_ITEM_INFO2 = productBonusItem.bonusReward[l];
				if (rEWARD_ITEM_INFO2.reward_ItemType == 0)
				{
					break;
				}
				string itemCountString2 = StringManager.Instance().GetItemCountString(rEWARD_ITEM_INFO2, true);
				this._lblEvent[l].text = itemCountString2;
				string textureNameFromItemType2 = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rEWARD_ITEM_INFO2.reward_ItemType, rEWARD_ITEM_INFO2.reward_iteminfoID);
				UtilForNGUI.SetTexture2(this._texIconEvent[l], textureNameFromItemType2);
				this._goEvent[l].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sends the gold-shop buy request by productID. First, when the current scene message is a
	/// ShopSceneMessage, it records _inapInfo on it.
	/// </summary>
	private void RequestBuy()
	{
		if (this._shopInfo == null)
		{
			PopupManager.ShowToastID("s1941", new object[0]);
			return;
		}
		ShopSceneMessage shopSceneMessage = GameGlobal.Instance().currentSceneMsg as ShopSceneMessage;
		if (shopSceneMessage != null)
		{
			shopSceneMessage._curIapInfo = this._inapInfo;
		}
		NetworkProcess.Instance().Send_CG_BUY_ITEM(this._shopInfo.productID);
	}

	/// <summary>
	/// Picks the product ID for the build's client market and passes it to the billing controller,
	/// together with the MyCard point tier and the display name. It returns without buying when a
	/// package condition is set.
	/// </summary>
	private void DoPurchaseMarket()
	{
		if (this._iapPackageCondition == null && this._inapInfo == null)
		{
			MLog.Log("[Error:BuyItem] NOT packageItem or inapItem. Maybe ShopItem. Do Not Call DoPurchaseMarket.");
			return;
		}
		string productId = string.Empty;
		int num = DataManager.instance.GetPriceTier_MyCardPoint(this._inapInfo.displayPrice);
		string itemName = StringManager.GetDisplayString(this._inapInfo.nameIndex, this._inapInfo.rewardItemInfo);
		if (this._iapPackageCondition != null)
		{
			return;
		}
		if (this._inapInfo != null)
		{
			// Every listed market except ONE_STORE and APP_STORE uses productID_Google. A market
			// not listed here leaves productId empty.
			if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.GOOGLE_PLAY)
			{
				productId = this._inapInfo.productID_Google;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.SAMSUNG_GALAXY_STORE)
			{
				productId = this._inapInfo.productID_Google;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.ONE_STORE)
			{
				productId = this._inapInfo.productID_OneMarket;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.HUAWEI_STORE)
			{
				productId = this._inapInfo.productID_Google;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.AMAZON_STORE)
			{
				productId = this._inapInfo.productID_Google;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.APP_STORE)
			{
				productId = this._inapInfo.productID_Apple;
			}
			else if (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == DradevoSettings.Market.UU_PLUS)
			{
				productId = this._inapInfo.productID_Google;
			}
		}
		// The current IAP record is stored on a ShopSceneMessage scene message before the purchase
		// starts, the same way RequestBuy does.
		ShopSceneMessage shopSceneMessage = GameGlobal.Instance().currentSceneMsg as ShopSceneMessage;
		if (shopSceneMessage != null)
		{
			shopSceneMessage._curIapInfo = this._inapInfo;
		}
		// In China builds, one specific product ID is replaced with another before the purchase.
		if (BuildSetting._isChina && string.Equals(productId, "com.welmeza.god.monthlygem"))
		{
			productId = "com.welmeza.god.monthlygemticket";
		}
		DradevoBillingController.instance.BuyItem(productId, num, itemName);
	}
}
