/*
 * Shows a purchase popup for one popup-store entry, selling either an in-app-purchase package or a
 * shop package paid with an in-game currency. OnInitialized reads the ARG, caches UI references in
 * InitComponent, and then calls Refresh. Refresh uses packageCustomID to choose between two
 * layouts. The standard layout fills the title, picks one of six fixed item grids and sets the
 * price. The custom layout instantiates a prefab and only sets the price. Both purchase buttons
 * open a confirmation popup whose OK action runs RequestPackageBuy. That method saves a buy
 * cooldown and then either starts billing or sends a buy packet.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class POPUP_popup_iap_popup_store : POPUP_Base
{
    /// <summary>
    /// Popup argument. _storeInfo is always read, by Refresh, the close handler and
    /// RequestPackageBuy. Wherever both package fields are checked, _packageInfo is checked first
    /// and wins, so _shopPackageInfo is used only when _packageInfo is null.
    /// </summary>
    public class ARG
    {
        public IAP_POPUP_STORE_INFO _storeInfo = null;
        public IAP_PACKAGE_INFO _packageInfo = null;
        public SHOP_PACKAGE_INFO _shopPackageInfo = null;
    }

    ARG _arg = null;
    UILabel _lblTitle = null;

    //Package
    UILabel _beforePrice = null;
    UILabel _displayPrice = null;

    //Cash
    UILabel _beforePriceCash = null;
    UILabel _displayPriceCash = null;

    GameObject _goIconMyCard = null;

    GameObject _goBtnPurcahse = null;
    GameObject _goBtnCash = null;

    GameObject _goPackage = null;
    GameObject _goPackageCustom = null;

    /// <summary>
    /// Six prebuilt item grids; the entry at index i is the grid with i + 1 slots.
    /// </summary>
    const int MAX_PACKAGE_COUNT = 6;
    PackageEA[] _arrPackageEA = new PackageEA[MAX_PACKAGE_COUNT];
    public override void OnInitialized()
    {
        base.OnInitialized();

        // The `as` cast yields null for any other argument type, so the caller must pass an ARG
        // with _storeInfo set before Refresh dereferences it.
        _arg = _PopupInfo.arg as ARG;
        InitComponent();
        Refresh();

        // Click, back-button and back-board handlers are attached one frame later, so a click made
        // before that frame has no handler.
        StartCoroutine(CoAddBackButtonClose());
    }

    IEnumerator CoAddBackButtonClose()
    {
        yield return null;

        // Both buttons share one handler; SetUI_Price decides which of the two is active.
        UIEventListener.Get(_goBtnPurcahse).onClick = OnButton_btn_purchase;
        UIEventListener.Get(_goBtnCash).onClick = OnButton_btn_purchase;
        UIEventListener.Get(util.Find(this.gameObject, "btn_close_bottom")).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;

        // The hardware back button and the back board close the popup the same way, which also
        // writes the view cooldown.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
        _cbClickBackBoard = OnButton_btn_close;
    }

    /// <summary>
    /// Caches labels, buttons and grid slots by hierarchy path; it must run before Refresh, which
    /// reads these fields.
    /// </summary>
    void InitComponent()
    {
        _lblTitle = util.GetComponent<UILabel>(this.gameObject, "Package/title/lblTitle");

        _goBtnPurcahse = util.Find(this.gameObject, "btn_purchase");
        _goBtnCash = util.Find(this.gameObject, "btn_cash");

        _beforePrice = util.GetComponent<UILabel>(_goBtnPurcahse, "money/before_price");
        _displayPrice = util.GetComponent<UILabel>(_goBtnPurcahse, "money/sale_price");

        _beforePriceCash = util.GetComponent<UILabel>(_goBtnCash, "money/before_price");
        _displayPriceCash = util.GetComponent<UILabel>(_goBtnCash, "money/sale_price");

        _goIconMyCard = util.Find(this.gameObject, "btn_purchase/ico_mycard");
        util.MyCardOnOff(_goIconMyCard);

        for (int i=0; i<MAX_PACKAGE_COUNT; ++i)
        {
            _arrPackageEA[i] = new PackageEA();
            // For i = 2, iTmp is 3, so the grid "Package/item_package_3ea" gets slots item1 to
            // item3 and _maxCount 3.
            int iTmp = i + 1;
            _arrPackageEA[i]._maxCount = iTmp;
            _arrPackageEA[i]._goOwner = util.Find(this.gameObject, string.Format("Package/item_package_{0}ea", iTmp));
            _arrPackageEA[i]._texItem = new UITexture[iTmp];
            _arrPackageEA[i]._lblItemValue = new UILabel[iTmp];

            for (int j=0; j<iTmp; ++j)
            {
                _arrPackageEA[i]._texItem[j] = util.GetComponent<UITexture>(this.gameObject, string.Format("Package/item_package_{0}ea/item{1}/item_01", iTmp, j + 1));
                _arrPackageEA[i]._lblItemValue[j] = util.GetComponent<UILabel>(this.gameObject, string.Format("Package/item_package_{0}ea/item{1}/text/Label", iTmp, j + 1));
            }
        }

        _goPackage = util.Find(this.gameObject, "Package");
        _goPackageCustom = util.Find(this.gameObject, "PackageCustom");
    }

    void Refresh()
    {
        // A packageCustomID of zero or below selects the standard layout; any positive ID loads
        // the custom prefab instead.
        if (0 >= _arg._storeInfo.packageCustomID)
            SetUIPackage();
        else
            SetUIPackageCustom();
    }

    void SetUIPackage()
    {
        _goPackage.SetActive(true);
        _goPackageCustom.SetActive(false);

        SetUI_Title();
        SetUI_Items();
        SetUI_Price();
    }

    void SetUIPackageCustom()
    {
        _goPackage.SetActive(false);
        _goPackageCustom.SetActive(true);

        // For packageCustomID 7 the path is "Prefab/GUI/Popup/IapStore/item_package_7".
        var path = string.Format("Prefab/GUI/Popup/IapStore/item_package_{0}", _arg._storeInfo.packageCustomID);
        var loadPrefab = ResourceManager.Load(path) as GameObject;

        var parentNode = util.Find(gameObject, "PackageCustom/pivot_custom_package");
        // The instance is parented under the pivot and takes its layer. This branch sets no title
        // or item grid, so the prefab carries its own contents.
        var customPackageObj = ResourceManager.Instantiate(loadPrefab, parentNode.transform, parentNode.layer);

        SetUI_Price();
    }

    string GetInvalidPackageLog()
    {
        // Casting to object lets the conditional produce null. A missing info then prints as an
        // empty string in the message.
        object packageProductID = (null != _arg._packageInfo) ? (object)_arg._packageInfo.productID : null;
        object shopProductID = (null != _arg._shopPackageInfo) ? (object)_arg._shopPackageInfo.productID : null;
        return "IAP_POPUP_STORE Error. invalid Package_productID:" + packageProductID + ":" + shopProductID;
    }

    /// <summary>
    /// IAP packages take the title from packageTitle and shop packages from itemDescIndex. With
    /// neither set, only a warning is logged and the label keeps its text.
    /// </summary>
    void SetUI_Title()
    {
        if (null != _arg._packageInfo)
            _lblTitle.text = StringManager.Instance().GetString(_arg._packageInfo.packageTitle);
        else if (null != _arg._shopPackageInfo)
            _lblTitle.text = StringManager.Instance().GetString(_arg._shopPackageInfo.itemDescIndex);
        else
            MLog.LogWarning(GetInvalidPackageLog());
    }

    /// <summary>
    /// Returns false and leaves all grids unchanged if the reward is not of package type, the
    /// package ID is missing from _itemPackageMap, or no valid reward remains.
    /// </summary>
    bool SetUI_Items()
    {
        // Both infos must reward an ITEM_TYPE_PACKAGE item, because the contents are looked up in
        // _itemPackageMap by that reward's item ID.
        if( (null != _arg._packageInfo) && (Define.ITEM_TYPE.ITEM_TYPE_PACKAGE != (Define.ITEM_TYPE)_arg._packageInfo.rewardItemInfo.reward_ItemType))
        {
            MLog.LogWarning(GetInvalidPackageLog());
            return false;
        }

        if ((null != _arg._shopPackageInfo) && (Define.ITEM_TYPE.ITEM_TYPE_PACKAGE != (Define.ITEM_TYPE)_arg._shopPackageInfo.rewardItemInfo.reward_ItemType))
        {
            MLog.LogWarning(GetInvalidPackageLog());
            return false;
        }

        ITEM_PACKAGE itemPackage = null;
        List<REWARD_ITEM_INFO> lstRewardItem = new List<REWARD_ITEM_INFO>();
        if( null != _arg._packageInfo )
        {
            if (DataManager.instance._itemPackageMap.ContainsKey(_arg._packageInfo.rewardItemInfo.reward_iteminfoID) == false)
            {
            	MLog.LogWarning("Invalid PackageItem. package productID:" +  _arg._packageInfo.productID + ", reward itemID:" + _arg._packageInfo.rewardItemInfo.reward_iteminfoID);
                return false;
            }
            itemPackage = DataManager.instance._itemPackageMap[_arg._packageInfo.rewardItemInfo.reward_iteminfoID];
            // Reads the package's first six reward entries. Entries whose type is zero or below
            // are skipped, so the list keeps only real rewards, in order.
            for (int i = 0; i < MAX_PACKAGE_COUNT; ++i)
            {
                REWARD_ITEM_INFO rewardItem = itemPackage.rewardItemInfo[i];
                if (rewardItem.reward_ItemType <= 0)        continue;
                lstRewardItem.Add(rewardItem);
            }
        }
        else if( null != _arg._shopPackageInfo )
        {
            if (DataManager.instance._itemPackageMap.ContainsKey(_arg._shopPackageInfo.rewardItemInfo.reward_iteminfoID) == false)
            {
				MLog.LogWarning("Invalid PackageItem. package productID:" +  _arg._shopPackageInfo.productID + ", reward itemID:" + _arg._shopPackageInfo.rewardItemInfo.reward_iteminfoID);
                return false;
            }
            itemPackage = DataManager.instance._itemPackageMap[_arg._shopPackageInfo.rewardItemInfo.reward_iteminfoID];
            for (int i = 0; i < MAX_PACKAGE_COUNT; ++i)
            {
                REWARD_ITEM_INFO rewardItem = itemPackage.rewardItemInfo[i];
                if (rewardItem.reward_ItemType <= 0) continue;
                lstRewardItem.Add(rewardItem);
            }
        }
        else
        {
            // With neither info set, the list stays empty and the count check below returns false.
            MLog.LogWarning(GetInvalidPackageLog());        
        }

        if (lstRewardItem.Count <= 0)
        {
            MLog.LogWarning("rewardItemCount is 0. Check DataSheet.");
            return false;
        }

        // The grid is picked by reward count. With 3 rewards, ItemListMaxIndex is 2, so only
        // _arrPackageEA[2] (the 3-slot grid) is shown and the other five are hidden. This keeps
        // the list size equal to the grid's slot count in SetData.
        int ItemListMaxIndex = lstRewardItem.Count - 1;
        for (int i = 0; i < MAX_PACKAGE_COUNT; ++i)
        {
            if (i == ItemListMaxIndex)
            {
                _arrPackageEA[i]._goOwner.SetActive(true);
                _arrPackageEA[i].SetData(lstRewardItem);
            }
            else
            {
                _arrPackageEA[i]._goOwner.SetActive(false);
            }
        }

        return true;
    }

    /// <summary>
    /// IAP packages show the purchase button with price-tier strings. Shop packages show the cash
    /// button with the raw numeric values. With neither set, no button visibility changes here.
    /// </summary>
    void SetUI_Price()
    {
        if( null != _arg._packageInfo )
        {
            _goBtnPurcahse.SetActive(true);
            _goBtnCash.SetActive(false);
            _beforePrice.text = DataManager.instance.GetPriceTierString(_arg._packageInfo.beforePrice);
            _displayPrice.text = DataManager.instance.GetPriceTierString(_arg._packageInfo);
        }
        else if( null != _arg._shopPackageInfo )
        {
            _goBtnPurcahse.SetActive(false);
            _goBtnCash.SetActive(true);
            // Plain ToString, so no group separators are added, unlike the N0 format used by the
            // guide popup.
            _beforePriceCash.text = _arg._shopPackageInfo.beforePrice.ToString();
            _displayPriceCash.text = _arg._shopPackageInfo.sell_value.ToString();
        }
    }

    public void OnButton_btn_close(GameObject btnobj)
    {
        // Stores the UTC second at which the popup may be shown again. For delayViewHour 24, this
        // is now + 24 * 60 * 60 = now + 86400.
        PlayerPrefs.SetInt(PlayerPrefsKey.IAP_POPUP_STORE_VIEW_REMAIN_TIME(_arg._storeInfo.storeInfoID), (int)TimeManager.GetCurrntUTCTime() + _arg._storeInfo.delayViewHour * 60 * 60);
        PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.IAP_POPUP_STORE }, this.gameObject);
    }
    /// <summary>
    /// Builds the package's display name and opens the SHOP_BUY confirmation with the package's
    /// probOpenID. Nothing is bought until OK runs RequestPackageBuy.
    /// </summary>
    public void OnButton_btn_purchase(GameObject btnobj)
    {
        string strDisplayNameIndex = string.Empty;
        if (_arg._packageInfo != null)
        {
            strDisplayNameIndex = StringManager.GetDisplayString(_arg._packageInfo.nameIndex, _arg._packageInfo.rewardItemInfo);
        }
        else if (_arg._shopPackageInfo != null)
        {
            strDisplayNameIndex = StringManager.GetDisplayString(_arg._shopPackageInfo.nameIndex, _arg._shopPackageInfo.rewardItemInfo);
        }
        else
        {
            Debug.LogError("Null Data!!");
        }

        // The reward info is taken from the IAP package when present, otherwise from the shop
        // package. Its item ID keys _itemPackageMap to find probOpenID.
        REWARD_ITEM_INFO packageRewardInfo = (null != _arg._packageInfo) ? _arg._packageInfo.rewardItemInfo : _arg._shopPackageInfo.rewardItemInfo;
        ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[packageRewardInfo.reward_iteminfoID];
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.SHOP_BUY,
            okAction = () => RequestPackageBuy(),
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = itemPackage.probOpenID,
                _type = 0,
            },
            message = StringManager.Instance().GetPopupMessage("IAP_POPUP_STORE_BUY", strDisplayNameIndex),
            gameLogEnter = _PopupInfo.gameLogEnter
        });
    }

    /// <summary>
    /// Saves the buy cooldown (now + delayBuyHour hours in seconds) before branching. The IAP
    /// branch closes the popup and hands off to the billing controller. The shop branch sends
    /// CG_BUY_ITEM_PACKAGE.
    /// </summary>
    void RequestPackageBuy()
    {
        //시간설정은 일단 요청하자마자 Set함
        PlayerPrefs.SetInt(PlayerPrefsKey.IAP_POPUP_STORE_BUY_REMAIN_TIME(_arg._storeInfo.storeInfoID), (int)TimeManager.GetCurrntUTCTime() + _arg._storeInfo.delayBuyHour * 60 * 60);

        if ( null != _arg._packageInfo )
        {
            PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.IAP_POPUP_STORE }, this.gameObject);

            string myMarketProductID = string.Empty;
            int priceTierMcPoint = DataManager.instance.GetPriceTier_MyCardPoint(_arg._packageInfo.displayPrice);
            string productName = StringManager.GetDisplayString(_arg._packageInfo.nameIndex, _arg._packageInfo.rewardItemInfo);

            // The market setting picks the product ID. GooglePlay, LG, NATE_ON, GOOGLE_GRAY and
            // GA_GOOGLE use productID_Google, ONE_STORE uses productID_OneMarket, and
            // SUB_DOLLAR_PRICING uses productID_Apple. Any other value leaves the ID empty.
            if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GooglePlay)
                myMarketProductID = _arg._packageInfo.productID_Google;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.LG)
                myMarketProductID = _arg._packageInfo.productID_Google;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.NATE_ON)
                myMarketProductID = _arg._packageInfo.productID_Google;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GOOGLE_GRAY)
                myMarketProductID = _arg._packageInfo.productID_Google;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.ONE_STORE)
                myMarketProductID = _arg._packageInfo.productID_OneMarket;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.SUB_DOLLAR_PRICING)
                myMarketProductID = _arg._packageInfo.productID_Apple;
            else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GA_GOOGLE)
                myMarketProductID = _arg._packageInfo.productID_Google;

            DradevoBillingController.instance.BuyPackageItem(_arg._packageInfo.mallSeq, myMarketProductID, priceTierMcPoint, productName);
        }
        else if( null != _arg._shopPackageInfo )
        {		
            // When the wallet check fails, the popup stays open and no packet is sent, but the buy
            // cooldown above has already been saved.
            if(util.CheckWallet((Define.ITEM_TYPE)_arg._shopPackageInfo.sell_ItemType, _arg._shopPackageInfo.sell_value) == false)
            {
                return;
            }
            PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.IAP_POPUP_STORE }, this.gameObject);
            NetworkProcess.Instance().Send_CG_BUY_ITEM_PACKAGE(_arg._shopPackageInfo.productID);
        }
    }

    /// <summary>
    /// Cached slot components for one item grid. Slot arrays have _maxCount entries.
    /// </summary>
    class PackageEA
    {
        public int _maxCount = 0;
        public GameObject _goOwner = null;
        public UITexture[] _texItem = null;
        public UILabel[] _lblItemValue = null;

        /// <summary>
        /// Fills slot i from reward i with its item texture and count text. The list must not be
        /// longer than the slot arrays, which SetUI_Items ensures by choosing the grid whose size
        /// equals the list count.
        /// </summary>
        public void SetData( List<REWARD_ITEM_INFO> lstRewardItem )
        {
            for (int i=0; i<lstRewardItem.Count; ++i)
            {
                string texPath = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)lstRewardItem[i].reward_ItemType, lstRewardItem[i].reward_iteminfoID);
                UtilForNGUI.SetTexture2(_texItem[i], texPath);
                string countString = StringManager.Instance().GetItemCountString(lstRewardItem[i], true);
                _lblItemValue[i].text = countString;
            }
        }
    }



}
