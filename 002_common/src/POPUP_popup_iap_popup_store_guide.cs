/*
 * Shows a guide popup for the popup-store entry whose ID is passed as the popup argument. SetInfo
 * looks the entry up in _popupStoreDataList. A positive IAPPackageProductID selects the
 * in-app-purchase path; otherwise shopPackageProductID selects the shop-package path. Each button
 * handler repeats that lookup, sends a tracker game log, and opens an OK/Cancel confirmation.
 * Confirming starts billing or sends a buy packet. When the server answers the package purchase or
 * an IAP info update, the popup disables this store entry, removes it from the inventory,
 * refreshes any open mailbox and closes.
 */
using UnityEngine;
using GodLib;


public class POPUP_popup_iap_popup_store_guide : POPUP_Base
{
    /// <summary>
    /// Store entry ID taken from the popup argument; each handler uses it to find the entry again.
    /// </summary>
    int _popupStoreGuideID = 0;

    GameObject _goBtnPurchase = null;
    GameObject _goBtnPurchaseIAP = null;

    UILabel _lbOriginPrice = null;
    UILabel _lbSalePrice = null;
    UITexture _texOriginPrice = null;
    UITexture _texSalePrice = null;

    UILabel _lbOriginPriceIAP = null;
    UILabel _lbSalePriceIAP = null;

    UITexture _bgTexture = null;

    public override void OnInitialized()
    {
        base.OnInitialized();        

        InitComponent();

        // Unboxes the argument, so it must be a boxed int or the cast throws. InitComponent runs
        // first because SetInfo writes into the cached labels and textures.
        _popupStoreGuideID = (int)_PopupInfo.arg;
        SetInfo();

        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        // Back button and back board use the same close path as the close button.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0.0f, null);
    }

    /// <summary>
    /// Caches both purchase buttons and their price widgets and wires the info button. Purchase
    /// click handlers are attached later in SetInfo, one per path.
    /// </summary>
    void InitComponent()
    {
        _goBtnPurchase = util.Find(gameObject, "Anchor/btn_purchase");
        _goBtnPurchaseIAP = util.Find(gameObject, "Anchor/btn_purchase_iap");

        _texOriginPrice = util.GetComponent<UITexture>(_goBtnPurchase, "btn_prev_price/ico_price");
        _texSalePrice = util.GetComponent<UITexture>(_goBtnPurchase, "ico_price");
        _lbOriginPrice = util.GetComponent<UILabel>(_goBtnPurchase, "btn_prev_price/lbl_price");
        _lbSalePrice = util.GetComponent<UILabel>(_goBtnPurchase, "lbl_price");

        _lbOriginPriceIAP = util.GetComponent<UILabel>(_goBtnPurchaseIAP, "btn_prev_price/lbl_price");
        _lbSalePriceIAP = util.GetComponent<UILabel>(_goBtnPurchaseIAP, "lbl_price");

        _bgTexture = util.GetComponent<UITexture>(gameObject, "Anchor/img_texture/img");

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_info")).onClick = OnButton_btn_info;
    }

    /// <summary>
    /// Configures the popup for one path only. The two purchase buttons are mutually exclusive, and
    /// only the visible one gets a click handler.
    /// </summary>
    void SetInfo()
    {
        POPUP_STORE_INFO storeInfo = DataManager.instance._popupStoreDataList.Find(x => x.id == _popupStoreGuideID);
        _goBtnPurchase.SetActive(storeInfo.IAPPackageProductID <= 0);
        _goBtnPurchaseIAP.SetActive(storeInfo.IAPPackageProductID > 0);

        // Replaces the "Sprite_local" segment with StringManager's SpriteLocal value, so
        // "a/Sprite_local/b" becomes "a/" + SpriteLocal + "/b".
        string imgPathWithLnaguage = storeInfo.bannerPath.Replace("Sprite_local", StringManager.Instance().SpriteLocal);
        UtilForNGUI.SetTexture2(_bgTexture, imgPathWithLnaguage);

        REWARD_ITEM_INFO rewardItemInfo = null;
        if (storeInfo.IAPPackageProductID <= 0)
        {
            SHOP_PACKAGE_INFO shopPackageInfo = DataManager.instance._shopPackageInfoMap[storeInfo.shopPackageProductID];
            rewardItemInfo = shopPackageInfo.rewardItemInfo;

            // N0 adds culture-specific group separators and no decimals; in a culture that groups
            // with commas, 12000 shows as "12,000".
            _lbOriginPrice.text = shopPackageInfo.beforePrice.ToString("N0", ResourceManager.GetCultureInfo());
            _lbSalePrice.text = shopPackageInfo.sell_value.ToString("N0", ResourceManager.GetCultureInfo());

            // Both price icons use the texture of the currency the package sells for, so the
            // previous price and the sale price show the same icon.
            string imgPathBeforePrice = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopPackageInfo.sell_ItemType, 0);
            UtilForNGUI.SetTexture2(_texOriginPrice, imgPathBeforePrice);

            string imgPathSalePrice = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)shopPackageInfo.sell_ItemType, 0);
            UtilForNGUI.SetTexture2(_texSalePrice, imgPathSalePrice);

            UIEventListener.Get(_goBtnPurchase).onClick = OnButton_btn_Buy;
        }
        else
        {
            IAP_PACKAGE_INFO iapPackageInfo = DataManager.instance.iapPackageMap[storeInfo.IAPPackageProductID];
            rewardItemInfo = iapPackageInfo.rewardItemInfo;

            var originTrans = util.Find(_goBtnPurchaseIAP, "btn_prev_price");
            // Hides the previous-price block when beforePrice is zero or below.
            originTrans.SetActive(iapPackageInfo.beforePrice > 0);

            _lbOriginPriceIAP.text = DataManager.instance.GetPriceTierString(iapPackageInfo.beforePrice);
            _lbSalePriceIAP.text = DataManager.instance.GetPriceTierString(iapPackageInfo);

            UIEventListener.Get(_goBtnPurchaseIAP).onClick = OnButton_btn_IAPBuy;
        }

        //상세정보버튼 보이기여부
        GameObject goBtnInfo = util.Find(gameObject, "Anchor/btn_info");
        // The info button is shown by default and hidden only when the package's first reward
        // entry has item ID -1.
        if(goBtnInfo != null)
        {
            goBtnInfo.SetActive(true);
        }
        if (rewardItemInfo != null && DataManager.instance._itemPackageMap.ContainsKey(rewardItemInfo.reward_iteminfoID))
        {
            ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[rewardItemInfo.reward_iteminfoID];
            if (itemPackage != null)
            {
                if (itemPackage.rewardItemInfo[0].reward_iteminfoID == -1) // 팝업상점에서는 어차피 다 보여지니까 패키지 구성물 확인할필요 없음, 보여지는게 없을때만 -1로 나오는듯
                {
                    if (goBtnInfo != null)
                    {
                        goBtnInfo.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends tracker log 1005, closes the popup, and then asks the server for the popup-store list
    /// again.
    /// </summary>
    public void OnButton_btn_close(GameObject go)
    {
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1005L, "none",
            -1, -1, "none");

        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
        NetworkProcess.Instance().Send_CG_USER_POPUPSTORE_LIST();
    }

    /// <summary>
    /// Resolves the package from the same path as SetInfo and shows its full reward list under the
    /// localized package name. Tracker log 1002 is then sent with the entry's game-log source.
    /// </summary>
    void OnButton_btn_info(GameObject go)
    {
        POPUP_STORE_INFO storeInfo = DataManager.instance._popupStoreDataList.Find(x => x.id == _popupStoreGuideID);
        REWARD_ITEM_INFO rewardItemInfo = null;
        string nameIndex = null;

        if (storeInfo.IAPPackageProductID <= 0)
        {
            SHOP_PACKAGE_INFO shopPackageInfo = DataManager.instance._shopPackageInfoMap[storeInfo.shopPackageProductID];
            rewardItemInfo = shopPackageInfo.rewardItemInfo;
            nameIndex = shopPackageInfo.nameIndex;
        }
        else
        {
            IAP_PACKAGE_INFO iapPackageInfo = DataManager.instance.iapPackageMap[storeInfo.IAPPackageProductID];
            rewardItemInfo = iapPackageInfo.rewardItemInfo;
            nameIndex = iapPackageInfo.nameIndex;
        }

        ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[rewardItemInfo.reward_iteminfoID];
        util.ShowPackagePopup(itemPackage.rewardItemInfo, StringManager.Instance().GetString(nameIndex));

        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1002L, nameIndex,
            _PopupInfo.gameLogEnter, -1, "none");
    }

    /// <summary>
    /// Shop path: the wallet check must pass before tracker log 1001 and the confirmation. OK sends
    /// log 1003 and then the disable and buy packets; Cancel sends log 1004. The bool passed to
    /// these callbacks goes into the log as 1 or 0.
    /// </summary>
    void OnButton_btn_Buy(GameObject go)
    {
        POPUP_STORE_INFO storeInfo = DataManager.instance._popupStoreDataList.Find(x => x.id == _popupStoreGuideID);
        SHOP_PACKAGE_INFO shopPackageInfo = DataManager.instance._shopPackageInfoMap[storeInfo.shopPackageProductID];

        ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[shopPackageInfo.rewardItemInfo.reward_iteminfoID];

        if (storeInfo == null) return;
        if (shopPackageInfo == null) return;

        if(util.CheckWallet((Define.ITEM_TYPE)shopPackageInfo.sell_ItemType, shopPackageInfo.sell_value) == false)
        {
            return;
        }

        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1001L, shopPackageInfo.nameIndex,
            _PopupInfo.gameLogEnter, -1, "none");

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = itemPackage.probOpenID,
                _type = 0,
            },
            message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(shopPackageInfo.nameIndex, shopPackageInfo.rewardItemInfo)),
            okActionGameLog = (bool showProb) => 
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1003L, shopPackageInfo.nameIndex,
                _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");

                // The entry is disabled in the same step as the buy request. The purchase response
                // handled in OnReceiveGCPacket sends the disable again and updates the local
                // state.
                NetworkProcess.Instance().Send_CG_USER_DISABLE_POPUPSTORE(_popupStoreGuideID);
                NetworkProcess.Instance().Send_CG_BUY_ITEM_PACKAGE(shopPackageInfo.productID);
            },
            cancelActionGameLog = (bool showProb) =>
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1004L, shopPackageInfo.nameIndex,
                _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
            },
            gameLogEnter = _PopupInfo.gameLogEnter
        });
    }

    /// <summary>
    /// IAP path. If CheckSubDollarPricing returns false, the handler stops before any log or popup.
    /// Otherwise it follows the same 1001/1003/1004 logging as the shop path, and OK calls IAPBuy.
    /// </summary>
    void OnButton_btn_IAPBuy(GameObject go)
    {
        POPUP_STORE_INFO storeInfo = DataManager.instance._popupStoreDataList.Find(x => x.id == _popupStoreGuideID);
        IAP_PACKAGE_INFO iapPackageInfo = DataManager.instance.iapPackageMap[storeInfo.IAPPackageProductID];
        ITEM_PACKAGE itemPackage = DataManager.instance._itemPackageMap[iapPackageInfo.rewardItemInfo.reward_iteminfoID];

        if (util.CheckSubDollarPricing(iapPackageInfo) == false)
            return;

        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1001L, iapPackageInfo.nameIndex,
            _PopupInfo.gameLogEnter, -1, "none");

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = itemPackage.probOpenID,
                _type = 0,
            },
            message = StringManager.Instance().GetPopupMessage("p_popup3", StringManager.GetDisplayString(iapPackageInfo.nameIndex, iapPackageInfo.rewardItemInfo)),
            okActionGameLog = (bool showProb) =>
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1003L, iapPackageInfo.nameIndex,
                _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");

                IAPBuy(iapPackageInfo);
            },
            cancelActionGameLog = (bool showProb) =>
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(1004L, iapPackageInfo.nameIndex,
                _PopupInfo.gameLogEnter, showProb ? 1 : 0, "none");
            },
            gameLogEnter = _PopupInfo.gameLogEnter
        });
    }

    /// <summary>
    /// Chooses the market product ID with the same mapping as the store popup and passes mallSeq,
    /// that ID, the price-tier point value and the display name to the billing controller.
    /// </summary>
    void IAPBuy(IAP_PACKAGE_INFO info)
    {
        string myMarketProductID = string.Empty;
        string productName = StringManager.GetDisplayString(info.nameIndex, info.rewardItemInfo);
        int priceTierMcPoint = DataManager.instance.GetPriceTier_MyCardPoint(info.displayPrice);

        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GooglePlay)
            myMarketProductID = info.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.LG)
            myMarketProductID = info.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.NATE_ON)
            myMarketProductID = info.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GOOGLE_GRAY)
            myMarketProductID = info.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.ONE_STORE)
            myMarketProductID = info.productID_OneMarket;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.SUB_DOLLAR_PRICING)
            myMarketProductID = info.productID_Apple;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GA_GOOGLE)
            myMarketProductID = info.productID_Google;

        DradevoBillingController.instance.BuyPackageItem(info.mallSeq, myMarketProductID, priceTierMcPoint, productName);
    }

    /// <summary>
    /// Handles the shop-package purchase result. It disables the entry, applies the new wallet,
    /// adds mails, removes the store entry, refreshes an open mailbox, shows a result popup, and
    /// closes.
    /// </summary>
    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, System.Object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);

        switch (packetType)
        {
            case Packet_GC.PACKET_GC.GC_BUY_ITEM_PACKAGE:
            {
                P_GC_BUY_ITEM_PACKAGE recv = packetObj as P_GC_BUY_ITEM_PACKAGE;

                NetworkProcess.Instance().Send_CG_USER_DISABLE_POPUPSTORE(_popupStoreGuideID);
                NetworkProcess.Instance().ReceiveWallet(recv.walletInfo);

                for (int i = 0; i < recv.userMailInfo.Length; ++i)
                {
                    // Mail slots with seq zero or below are skipped and not added to the
                    // inventory.
                    if (recv.userMailInfo[i].seq <= 0) continue;
                    GameGlobal.Instance().Inventory.AddMail(recv.userMailInfo[i]);
                }

                GameGlobal.Instance().Inventory.DelPopupStoreInfo(_popupStoreGuideID);
                POPUP_common_popup_mailbox mailbox = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mailbox>();
                if (mailbox != null)
                {
                    mailbox.Refresh_PopupStore();
                }                

                // The result message uses the response's productID to find the package name and
                // puts the "s1174" string on a second line.
                SHOP_PACKAGE_INFO shopPackage = DataManager.instance._shopPackageInfoMap[recv.productID];
                string subject1 = StringManager.GetDisplayString(shopPackage.nameIndex, shopPackage.rewardItemInfo);
                string subject2 = StringManager.Instance().GetString("s1174");
                string message = string.Format("{0}\n{1}", subject1, subject2);                       
                PopupManager.ShowPopupEx(new PopupInfo {
                    popupType = PopupManager.POPUPTYPE.OK,
                    message = message                    
                });

                PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);

                break;
            }
        }
    }

	/// <summary>
	/// iap 정보 갱신
	/// </summary>
	public void OnReceive_GC_UPDATE_IAP_INFO(P_GC_UPDATE_IAP_INFO recvPacket)
	{
		// An IAP info update runs the same disable, remove, refresh and close steps as a package
		// purchase, but shows no result popup.
		NetworkProcess.Instance().Send_CG_USER_DISABLE_POPUPSTORE(_popupStoreGuideID);
		GameGlobal.Instance().Inventory.DelPopupStoreInfo(_popupStoreGuideID);

		POPUP_common_popup_mailbox mailbox = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mailbox>();
		if (mailbox != null)
		{
			mailbox.Refresh_PopupStore();
		}

		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
