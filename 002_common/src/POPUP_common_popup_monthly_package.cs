/*
 * Builds a popup that offers three monthly in-app packages at low, mid and high price, and starts
 * a purchase when one of them is tapped. OnInitialized first binds the UI nodes of the three slots
 * and wires the buttons in InitComponent. RefreshUI then fills the title with the current month
 * and fills each slot from that month's package data. SetUI_Item looks up the slot's product in
 * the IAP table, follows its reward to an item package, and shows the main reward, up to five
 * bonus rewards, both prices and a bought mark. The IAP info stored on each slot is what
 * PurchaseMarket reads later, so a purchase depends on SetUI_Item having reached that assignment.
 */
using UnityEngine;
using GodLib;

public class POPUP_common_popup_monthly_package : POPUP_Base
{
    #region Constants
    /// <summary>
    /// Slot count: slot i maps to UI node Anchor/item0{i+1} and to one of the three price index
    /// constants below.
    /// </summary>
    private const int MAX_ITEM_COUNT = 3;
    /// <summary>
    /// Slot indices 0 to 2 line up with the LimitedInAppPackagePriceType values 1 to 3, offset by
    /// one.
    /// </summary>
    private const int LOW_PRICE_IDX = 0;
    private const int MID_PRICE_IDX = 1;
    private const int HIGH_PRICE_IDX = 2;
    /// <summary>
    /// Bonus entries per package: the package reward list is read at entries 1 to 5, because entry
    /// 0 holds the main reward.
    /// </summary>
    private const int MAX_BONUS_ITEM_COUNT = 5;
    #endregion

    #region Enumerator
    public enum LimitedInAppPackagePriceType
    {
        LOW_PRICE = 1,
        MID_PRICE = 2,
        HIGH_PRICE = 3,
    }
    #endregion

    #region Class variables
    /// <summary>
    /// UI references and IAP data for one price slot; the three bonus arrays are sized 5 to match
    /// MAX_BONUS_ITEM_COUNT.
    /// </summary>
    public class MonthlyPackageItem
    {
        public GameObject goOwner;
        public UILabel lblMainItem;
        public UITexture txtrMainItem;
        public UILabel lblDebug;
        public UIGrid grid;
        public GameObject goComplete;
        public GameObject goIconMyCard;
        public UILabel lblPrePrice;
        public UILabel lblPrice;
        public GameObject[] goBonusItem = new GameObject[5];
        public UILabel[] lblBonusItem = new UILabel[5];
        public UITexture[] txtrBonusItem = new UITexture[5];
        /// <summary>
        /// Set by SetUI_Item and read by PurchaseMarket; it stays null if SetUI_Item returns before
        /// the assignment.
        /// </summary>
        public IAP_PACKAGE_INFO iapPackageInfo;
    }
    #endregion

    #region Private variables
    private UILabel _lblTitle = null;
    /// <summary>
    /// The entries stay null until InitComponent creates each slot object.
    /// </summary>
    private MonthlyPackageItem[] _monthlyPackageItem = new MonthlyPackageItem[MAX_ITEM_COUNT];
    #endregion

    #region Functions
    private void InitComponent()
    {
        _lblTitle = util.GetComponent<UILabel>(gameObject, "Anchor/title/label", false);

        // Slot paths use a one-based number, so slot 0 is Anchor/item01; the suffixes appended
        // below keep {0} as the slot number and use {1} for the bonus number.
        string path = "Anchor/item0{0}";
        for (int i = 0; i < MAX_ITEM_COUNT; i++)
        {
            _monthlyPackageItem[i] = new MonthlyPackageItem();
            _monthlyPackageItem[i].goOwner = util.Find(gameObject, string.Format(path, i + 1), false);
            _monthlyPackageItem[i].lblMainItem = util.GetComponent<UILabel>(gameObject, string.Format(path + "/main_item/Label", i + 1), false);
            _monthlyPackageItem[i].txtrMainItem = util.GetComponent<UITexture>(gameObject, string.Format(path + "/main_item/item", i + 1), false);
            _monthlyPackageItem[i].lblDebug = util.GetComponent<UILabel>(gameObject, string.Format(path + "/main_item/lblDebug", i + 1), false);
            // The debug label starts hidden; SetUI_Item shows it only when the debug shop flag is
            // set.
            _monthlyPackageItem[i].lblDebug.gameObject.SetActive(false);
            _monthlyPackageItem[i].grid = util.GetComponent<UIGrid>(gameObject, string.Format(path + "/bonus_item/Panel/Grid", i + 1), false);
            _monthlyPackageItem[i].goComplete = util.Find(gameObject, string.Format(path + "/buy_complete", i + 1), false);
            // The bought mark starts hidden and is turned on only by SetUI_Item, when a purchase
            // for the current month is recorded.
            _monthlyPackageItem[i].goComplete.SetActive(false);
            _monthlyPackageItem[i].goIconMyCard = util.Find(gameObject, string.Format(path + "/btn_buy/ico_mycard", i + 1), false);
            util.MyCardOnOff(_monthlyPackageItem[i].goIconMyCard);
            _monthlyPackageItem[i].lblPrePrice = util.GetComponent<UILabel>(gameObject, string.Format(path + "/btn_buy/red_Label", i + 1), false);
            _monthlyPackageItem[i].lblPrice = util.GetComponent<UILabel>(gameObject, string.Format(path + "/btn_buy/price_Label", i + 1), false);

            // Each buy button gets its own handler, so the handler knows its slot index without
            // reading the button object.
            switch (i)
            {
                case 0: UIEventListener.Get(util.Find(gameObject, string.Format(path + "/btn_buy", i + 1), false)).onClick = OnButton_btn_buy_0; break;
                case 1: UIEventListener.Get(util.Find(gameObject, string.Format(path + "/btn_buy", i + 1), false)).onClick = OnButton_btn_buy_1; break;
                case 2: UIEventListener.Get(util.Find(gameObject, string.Format(path + "/btn_buy", i + 1), false)).onClick = OnButton_btn_buy_2; break;
            }
            for (int j = 0; j < MAX_BONUS_ITEM_COUNT; j++)
            {
                // For example, slot 1 with bonus 3 resolves to
                // Anchor/item02/bonus_item/Panel/Grid/list3.
                _monthlyPackageItem[i].goBonusItem[j] = util.Find(gameObject, string.Format(path + "/bonus_item/Panel/Grid/list{1}", i + 1, j + 1), false);
                _monthlyPackageItem[i].lblBonusItem[j] = util.GetComponent<UILabel>(gameObject, string.Format(path + "/bonus_item/Panel/Grid/list{1}/Label", i + 1, j + 1), false);
                _monthlyPackageItem[i].txtrBonusItem[j] = util.GetComponent<UITexture>(gameObject, string.Format(path + "/bonus_item/Panel/Grid/list{1}/item", i + 1, j + 1), false);
                // All bonus entries start hidden; SetUI_Item turns on only the ones that have a
                // reward.
                _monthlyPackageItem[i].goBonusItem[j].SetActive(false);
            }
        }
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close", false)).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_today_close", false)).onClick = OnButton_btn_close_today;
        // Tapping the backdrop closes the popup the same way the close button does.
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        RefreshUI();

        // Registered after the UI is built, so the back-button controller can call
        // OnButton_btn_close by name.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    /// <summary>
    /// Each SetUI_Item call fetches the monthly package again, so when the package is missing,
    /// every slot is hidden.
    /// </summary>
    public void RefreshUI()
    {
        SetUI_Title();
        SetUI_Item(0);
        SetUI_Item(1);
        SetUI_Item(2);
    }

    private void SetUI_Title()
    {
        // !!! 월이 변경 되었을 때는 발생하지 않습니다. 클라이언트 최초 앱 시작 시 (월 변경시 서버에서 정보 갱신)
        int month = TimeManager.NowMonth();
        // Non-English languages show the numeric month, e.g. 7; English replaces it with the month
        // name.
        string monthStr = month.ToString();
        if (ResourceManager.LangType == ResourceManager.LANGUAGE_TYPE.LT_ENGLISH)
        {
            monthStr = StringManager.GetEnglishMonth(month);
        }
        // The month text is inserted into the localized title string.
        _lblTitle.text = StringManager.Instance().GetSpecialString("shop_0262", monthStr);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close_today(GameObject btnObj)
    {
        // Saves a UTC time 24 hours ahead (now + 86400 seconds) under the limited-package key
        // before closing; the plain close button writes nothing.
        PlayerPrefs.SetInt(PlayerPrefsKey.IAP_LIMIT_PACKAGE_SHOW_REMAIN_TIME, (int)TimeManager.GetCurrntUTCTime() + 86400); // 24 hour
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// Fills one slot through these steps in order: the month's package, the slot's product ID by
    /// price index, the IAP info, the item package, then the price check. A failed step returns
    /// early and leaves the slot's labels as they were; only a missing monthly package hides the
    /// slot.
    /// </summary>
    void SetUI_Item(int idx)
    {
        MONTHLY_LIMITED_PACKAGE currentPackage = GameGlobal.Instance().AllMall.GetMonthLimitedInAppPackage();
        if (currentPackage == null)
        {
            _monthlyPackageItem[idx].goOwner.SetActive(false);
            MLog.Log("MonthlyInAppPackage - Null missionInfo GetMonthLimitedInAppPackage");
            return;
        }
        LimitedInAppPackagePriceType priceType;
        // The -1 is only a placeholder, because every path that continues past the branch assigns
        // a real ID.
        int productID = -1;
        if (idx == LOW_PRICE_IDX)
        {
            priceType = LimitedInAppPackagePriceType.LOW_PRICE;
            productID = currentPackage.lowProductID;
        }
        else if (idx == MID_PRICE_IDX)
        {
            priceType = LimitedInAppPackagePriceType.MID_PRICE;
            productID = currentPackage.midProductID;
        }
        else if (idx == HIGH_PRICE_IDX)
        {
            priceType = LimitedInAppPackagePriceType.HIGH_PRICE;
            productID = currentPackage.highProductID;
        }
        else
        {
            MLog.LogError("MonthlyInAppPackage - Invalid PRICE_IDX:" + idx);
            return;
        }
        if (!DataManager.instance.iapPackageMap.ContainsKey(productID))
        {
            MLog.LogError("MonthlyInAppPackage - Invalid InAppPackage productID:" + productID);
            return;
        }
        IAP_PACKAGE_INFO iapPackageInfo = DataManager.instance.iapPackageMap[productID];
        // Stored here, before the reward and price checks below, and this is the value
        // PurchaseMarket reads for the slot.
        _monthlyPackageItem[idx].iapPackageInfo = iapPackageInfo;

        // The IAP reward must be a package item with a positive ID, because that ID is the key
        // into the item package table.
        if (iapPackageInfo.rewardItemInfo.reward_ItemType != (int)Define.ITEM_TYPE.ITEM_TYPE_PACKAGE || iapPackageInfo.rewardItemInfo.reward_iteminfoID <= 0)
        {
            MLog.LogError("MonthlyInAppPackage - Invalid rewardType:" + iapPackageInfo.rewardItemInfo.reward_ItemType + ", infoID:" + iapPackageInfo.rewardItemInfo.reward_iteminfoID);
            return;
        }
        if (!DataManager.instance._itemPackageMap.ContainsKey(iapPackageInfo.rewardItemInfo.reward_iteminfoID))
        {
            MLog.LogError("MonthlyInAppPackage - No Package ProductID:" + iapPackageInfo.rewardItemInfo.reward_iteminfoID);
            return;
        }

        // When util.CheckSubDollarPricing returns false, the slot's rewards and prices are not
        // filled in.
        if (!util.CheckSubDollarPricing(iapPackageInfo))
        {
            return;
        }

        ITEM_PACKAGE packageItem = DataManager.instance._itemPackageMap[iapPackageInfo.rewardItemInfo.reward_iteminfoID];

        // Entry 0 of the package rewards is the main item; its texture comes from the IAP display
        // resource, not from the reward.
        _monthlyPackageItem[idx].lblMainItem.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)packageItem.rewardItemInfo[0].reward_ItemType, packageItem.rewardItemInfo[0].reward_iteminfo_value, packageItem.rewardItemInfo[0].reward_iteminfoID, true);
        UtilForNGUI.SetTexture2(_monthlyPackageItem[idx].txtrMainItem, "Sprite" + iapPackageInfo.displayResource);

        // The loop runs i = 1 to 5 over the rewards and writes to UI slot i - 1; for example,
        // reward 1 fills list1 at array index 0.
        for (int i = 1; i <= MAX_BONUS_ITEM_COUNT; i++)
        {
            REWARD_ITEM_INFO rewardInfo = packageItem.rewardItemInfo[i];
            // A reward type of zero or less marks an empty entry, so its bonus node is hidden.
            if (rewardInfo.reward_ItemType <= 0)
            {
                _monthlyPackageItem[idx].goBonusItem[i-1].SetActive(false);
                continue;
            }
            _monthlyPackageItem[idx].lblBonusItem[i - 1].text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)rewardInfo.reward_ItemType, rewardInfo.reward_iteminfo_value, rewardInfo.reward_iteminfoID, true);
            string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)rewardInfo.reward_ItemType, rewardInfo.reward_iteminfoID);
            UtilForNGUI.SetTexture2(_monthlyPackageItem[idx].txtrBonusItem[i - 1], textureName);
            _monthlyPackageItem[idx].goBonusItem[i - 1].SetActive(true);
        }

        // lblPrePrice shows the price tier string of the before-price, and lblPrice shows the tier
        // string built from the whole IAP info.
        _monthlyPackageItem[idx].lblPrePrice.text = DataManager.instance.GetPriceTierString(iapPackageInfo.beforePrice);
        _monthlyPackageItem[idx].lblPrice.text = DataManager.instance.GetPriceTierString(iapPackageInfo);

        // Buy Complete
        bool isCompletedPurchase = false;
        // A purchase counts only when the stored purchase month equals the current month. A
        // nonzero product ID for the slot's tier then means it was bought; for example, a mid ID
        // of 0 leaves the mid slot unmarked.
        if (GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_month == TimeManager.NowMonth())
        {
            switch (priceType)
            {
                case LimitedInAppPackagePriceType.LOW_PRICE:
                    if (GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_low_product_id != 0)
                    {
                        isCompletedPurchase = true;
                    }
                    break;
                case LimitedInAppPackagePriceType.MID_PRICE:
                    if (GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_mid_product_id != 0)
                    {
                        isCompletedPurchase = true;
                    }
                    break;
                case LimitedInAppPackagePriceType.HIGH_PRICE:
                    if (GameGlobal.Instance().monthlyLimitedPackageInfo.limited_package_high_product_id != 0)
                    {
                        isCompletedPurchase = true;
                    }
                    break;
            }
            // This only turns the bought mark on; nothing here turns it off again.
            if (isCompletedPurchase)
            {
                _monthlyPackageItem[idx].goComplete.SetActive(true);
            }
        }

        // Reposition runs after the bonus nodes are toggled, so the grid lays them out in their
        // new active state.
        _monthlyPackageItem[idx].grid.Reposition();
        // The debug label always gets both store product IDs; the debug flag only decides whether
        // it is visible.
        _monthlyPackageItem[idx].lblDebug.text = "Google:" + iapPackageInfo.productID_Google + "\nApple:" + iapPackageInfo.productID_Apple;

        if (DebugConsole._isDebugShop)
        {
            _monthlyPackageItem[idx].lblDebug.gameObject.SetActive(true);
        }
        else
        {
            _monthlyPackageItem[idx].lblDebug.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The three buy buttons map to slot indices 0, 1 and 2.
    /// </summary>
    public void OnButton_btn_buy_0(GameObject go)
    {
        PurchaseMarket(LOW_PRICE_IDX);
    }

    public void OnButton_btn_buy_1(GameObject go)
    {
        PurchaseMarket(MID_PRICE_IDX);
    }

    public void OnButton_btn_buy_2(GameObject go)
    {
        PurchaseMarket(HIGH_PRICE_IDX);
    }

    /// <summary>
    /// Reads the slot's stored IAP info, converts its display price to a point value and builds a
    /// description. It then picks the product ID for the configured market and passes everything,
    /// with the mall sequence, to the billing controller.
    /// </summary>
    void PurchaseMarket(int idx)
    {
        string strProductID = string.Empty;
        int iPriceTieMycardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_monthlyPackageItem[idx].iapPackageInfo.displayPrice);
        string strDesc = StringManager.GetDisplayString(_monthlyPackageItem[idx].iapPackageInfo.nameIndex, _monthlyPackageItem[idx].iapPackageInfo.rewardItemInfo);
        IAP_PACKAGE_INFO iapPackageInfo = _monthlyPackageItem[idx].iapPackageInfo;

        // Most listed markets use productID_Google, while OneStoreMarket uses productID_OneMarket
        // and AppleMarket uses productID_Apple; a market that is not listed sends an empty product
        // ID.
        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GoogleMarket)
        {
            strProductID = iapPackageInfo.productID_Google;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.SUT_GoogleMarket)
        {
            strProductID = iapPackageInfo.productID_Google;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.NC_GoogleMarket)
        {
            strProductID = iapPackageInfo.productID_Google;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.IGAWORKS_GoogleMarket)
        {
            strProductID = iapPackageInfo.productID_Google;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.OneStoreMarket)
        {
            strProductID = iapPackageInfo.productID_OneMarket;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.AppleMarket)
        {
            strProductID = iapPackageInfo.productID_Apple;
        }
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.RTGamesMarket)
        {
            strProductID = iapPackageInfo.productID_Google;
        }

        DradevoBillingController.instance.BuyPackageItem(iapPackageInfo.mallSeq, strProductID, iPriceTieMycardPoint, strDesc);
    }
    #endregion
}
