/*
 * Shows a time-limited character promotion as a popup with either a buy or a discounted rebuy
 * button, and starts the store purchase for the chosen product. Refresh stores the offer, resets
 * to the buy state and restarts a once-per-second countdown that shows an expiry popup when time
 * runs out. A purchase click registers a billing state callback, hides its button, reloads web
 * data and then resolves the market-specific SKU. Only a SKU still present in the reloaded
 * promotion list is passed to the billing controller. The shared _inputBlockState flag ignores
 * further purchase and close clicks while a purchase is in progress, and billing failures restore
 * the button.
 */
using GodLib;
using Welmeza;
using System;
using System.Collections;
using UnityEngine;

public class POPUP_lobby_popup_promotion_character_buy : POPUP_Base
{
    /// <summary>
    /// BUY shows btn_buy and uses the plain product ids and display_price; REBUY shows btn_buy2,
    /// loads the image with a "_re" suffix and uses the re_ product ids and re_display_price.
    /// </summary>
    public enum STATE
    {
        BUY,
        REBUY,
    }

    private STATE _state;
    private PromotionCharacterInfo _info;
    /// <summary>
    /// Set when a purchase attempt starts and kept after billing success; cleared by SetState and
    /// by billing failures. While set, buy and close clicks return early.
    /// </summary>
    private bool _inputBlockState;

    private GameObject _goBtnBuy;
    private GameObject _goBtnBuy2;

    private GameObject _goIconMyCard;
    private GameObject _goIconMyCard2;

    private UILabel _lblRemainTime;
    private UILabel _lblPriceBuy;
    private UILabel _lblPriceRebuy;
    private UILabel _lblPriceRebuyDiscount;
    private UITexture _texImg;

    private void InitComponent()
    {
        _goBtnBuy = util.Find(gameObject, "btn_buy", false);
        _goBtnBuy2 = util.Find(gameObject, "btn_buy2", false);
        _goIconMyCard = util.Find(gameObject, "btn_buy/ico_mycard", false);
        _goIconMyCard2 = util.Find(gameObject, "btn_buy2/ico_mycard", false);

        util.MyCardOnOff(_goIconMyCard);
        util.MyCardOnOff(_goIconMyCard2);

        _lblRemainTime = util.GetComponent<UILabel>(gameObject, "time/Label", false);
        _lblPriceBuy = util.GetComponent<UILabel>(gameObject, "btn_buy/lblPrice", false);
        _lblPriceRebuy = util.GetComponent<UILabel>(gameObject, "btn_buy2/lblPrice", false);
        _lblPriceRebuyDiscount = util.GetComponent<UILabel>(gameObject, "btn_buy2/balloon/Label", false);
        _texImg = util.GetComponent<UITexture>(gameObject, "Background/img", false);

        UIEventListener.Get(_goBtnBuy).onClick = OnButton_btn_buy;
        UIEventListener.Get(_goBtnBuy2).onClick = OnButton_btn_buy2;
        UIEventListener.Get(util.Find(gameObject, "btn_close", false)).onClick = OnButton_btn_close;

        // Back-board clicks use the same handler as the close button, so they are also ignored
        // while input is blocked.
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        // The close handler is passed by its name as a string, so this argument has to change if
        // that method is renamed.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
    }

    /// <summary>
    /// Must run after Initialize, since SetState and the countdown use the components found there.
    /// </summary>
    public void Refresh(PromotionCharacterInfo info)
    {
        _info = info;

        SetState(STATE.BUY);

        // Stopping by name before starting keeps a single countdown running when Refresh is called
        // again.
        StopCoroutine("CoRemainTime");
        StartCoroutine("CoRemainTime");
    }

    /// <summary>
    /// The input block is cleared even when no offer is set; with a null _info the call returns
    /// without changing the state or the display.
    /// </summary>
    public void SetState(STATE state)
    {
        _inputBlockState = false;

        if (_info == null)
            return;

        _state = state;

        // Example: with character_img_name "abc" in REBUY the texture path becomes
        // "<SpriteLocal>/promotion_product/abc_re".
        string strPath = string.Format("{0}/promotion_product/{1}", StringManager.Instance().SpriteLocal, _info.character_img_name);
        if (state == STATE.REBUY)
            strPath += "_re";

        UtilForNGUI.SetTexture2(_texImg, strPath);

        _goBtnBuy.SetActive(_state == STATE.BUY);
        _goBtnBuy2.SetActive(_state == STATE.REBUY);

        // Both button labels show the display_price tier; only the discount balloon shows
        // re_display_price.
        _lblPriceBuy.text = DataManager.instance.GetPriceTierString(_info.display_price);
        _lblPriceRebuy.text = DataManager.instance.GetPriceTierString(_info.display_price);
        _lblPriceRebuyDiscount.text = DataManager.instance.GetPriceTierString(_info.re_display_price);
    }

    /// <summary>
    /// Each second recomputes end_datetime minus the current UTC time, clamped at zero. Example:
    /// end 1000, now 1003 gives -3, clamped to 0, which shows the expiry popup and ends the loop.
    /// </summary>
    private IEnumerator CoRemainTime()
    {
        while (true)
        {
            long curTime = TimeManager.GetCurrntUTCTime();
            long remainTime = _info.end_datetime - curTime;
            remainTime = Math.Max(0, remainTime);

            string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
            _lblRemainTime.text = strRemainTime;

            if (remainTime == 0)
            {
                var popupInfo = new PopupInfo();

                popupInfo.popupType = PopupManager.POPUPTYPE.OK;
                popupInfo.message = StringManager.Instance().GetString("PROMOTION_CHARACTER_PRODUCT_EXPIRED");
                popupInfo.okAction = () =>
                {
                    // The popup may already be destroyed when OK is pressed; Unity's overloaded
                    // null check stops Close from running on a destroyed component.
                    if (this == null || gameObject == null)
                        return;

                    // In REBUY state Close asks for a second confirmation before the popup
                    // actually closes.
                    Close();

                    return;
                };

                PopupManager.ShowPopupEx(popupInfo);

                yield break;
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Returns true if the SKU equals any of the six product id fields of any entry in the loaded
    /// promotion list, whatever the current state or market.
    /// </summary>
    private bool HasSku(string sku)
    {
        for (int i = 0; i < WebDataManager.instance._lstPromotionCharacterInfo.Count; i++)
        {
            var info = WebDataManager.instance._lstPromotionCharacterInfo[i];

            if (info.product_id_google == sku)
                return true;
            if (info.re_product_id_google == sku)
                return true;

            if (info.product_id_apple == sku)
                return true;
            if (info.re_product_id_apple == sku)
                return true;

            if (info.product_id_one_market == sku)
                return true;
            if (info.re_product_id_one_market == sku)
                return true;
        }

        return false;
    }
    /// <summary>
    /// GLOBAL, HUAWEI and JUMP use the Google ids; a market not listed here falls through to null.
    /// </summary>
    private string GetSku()
    {
        if (_state == STATE.BUY)
        {
            switch (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET)
            {
                case DradevoSettings.Market.IOS:
                    return _info.product_id_apple;
                case DradevoSettings.Market.GOOGLE:
                    return _info.product_id_google;
                case DradevoSettings.Market.GLOBAL:
                    return _info.product_id_google;
                case DradevoSettings.Market.HUAWEI:
                    return _info.product_id_google;
                case DradevoSettings.Market.JUMP:
                    return _info.product_id_google;
                case DradevoSettings.Market.ONE:
                    return _info.product_id_one_market;
            }
        }
        else if (_state == STATE.REBUY)
        {
            switch (DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET)
            {
                case DradevoSettings.Market.IOS:
                    return _info.re_product_id_apple;
                case DradevoSettings.Market.GOOGLE:
                    return _info.re_product_id_google;
                case DradevoSettings.Market.GLOBAL:
                    return _info.re_product_id_google;
                case DradevoSettings.Market.HUAWEI:
                    return _info.re_product_id_google;
                case DradevoSettings.Market.JUMP:
                    return _info.re_product_id_google;
                case DradevoSettings.Market.ONE:
                    return _info.re_product_id_one_market;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns null when the SKU is not in the reloaded promotion list, which the caller treats as
    /// an offer that is no longer valid.
    /// </summary>
    private DradevoBillingController.BillingItemInfo GetBillingItemInfo()
    {
        var bii = new DradevoBillingController.BillingItemInfo();

        bii.itemName = StringManager.Instance().GetString("MyCardPromotionCharacterItemName");

        if (_state == STATE.BUY)
            bii.myCardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_info.display_price);
        else if (_state == STATE.REBUY)
            bii.myCardPoint = DataManager.instance.GetPriceTier_MyCardPoint(_info.re_display_price);


        // In the editor the Google buy id is used even in REBUY state.
        if (Application.isEditor)
        {
            bii.sku = _info.product_id_google;
            if (!HasSku(bii.sku))
                return null;
        }
        else
        {
            bii.sku = GetSku();
            if (!HasSku(bii.sku))
                return null;
        }

        return bii;
    }

    /// <summary>
    /// On failure the button for the current state reappears and input is unblocked; on success
    /// input stays blocked, so the popup cannot be bought again or closed. Other states change
    /// nothing.
    /// </summary>
    private void OnJoyBillingStateChanged(DradevoBillingController.STATE state)
    {
        if (state == DradevoBillingController.STATE.FAIL_ERROR_DRADEVO ||
            state == DradevoBillingController.STATE.FAIL_EXCEPTION)
        {
            _goBtnBuy.SetActive(_state == STATE.BUY);
            _goBtnBuy2.SetActive(_state == STATE.REBUY);
            _inputBlockState = false;
        }
        else if (state == DradevoBillingController.STATE.SUCCESS)
        {
            _inputBlockState = true;
        }
    }

    private void ReloadWebDataAndStartBilling()
    {
        if (_inputBlockState)
            return;

        // Set before the asynchronous load so clicks made while it is loading are ignored.
        _inputBlockState = true;

        // Limit된 데이터들이라, 결제 시도하면, 미리 로드를 해서 Check를 해보자.
        WebDataManager.instance.Load(delegate()
        {
            // The load finishes later, and by then the popup may have been destroyed.
            if (this == null || gameObject == null)
                return;

            var bii = GetBillingItemInfo();
            if (bii == null)
            {
                // Refreshes the lobby root UI, when it has a GUIlobby, before the invalid-offer
                // popup appears.
                var guiLobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
                if (null != guiLobby)
                {
                    guiLobby.Refresh();
                }
                
                var popupInfo = new PopupInfo();

                popupInfo.popupType = PopupManager.POPUPTYPE.OK;
                popupInfo.message = StringManager.Instance().GetString("ERROR_INVALID_PROMOTION_CHARACTER");
                popupInfo.okAction = () =>
                {
                    // Clears the billing callback so later billing events no longer reach this
                    // popup once it closes.
                    DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);

                    PopupManager.ClosePopupEx(_PopupInfo, gameObject);

                    return;
                };

                PopupManager.ShowPopupEx(popupInfo);

                return;
            }

            DradevoBillingController.instance.BuyItem(bii.sku, bii.myCardPoint, bii.itemName);
        }, true);
    }

    private void OnButton_btn_buy(GameObject go)
    {
        // The callback is registered before the block check, so a click that is ignored still
        // registers it again.
        DradevoBillingController.instance.SetStateChageCb(OnJoyBillingStateChanged, DradevoBillingController.IDX_STATE.BUY);
        if (_inputBlockState)
            return;

        // Hiding the button stops a second tap from starting another purchase while the reload
        // runs.
        _goBtnBuy.SetActive(false);

        ReloadWebDataAndStartBilling();
    }

    private void OnButton_btn_buy2(GameObject go)
    {
        DradevoBillingController.instance.SetStateChageCb(OnJoyBillingStateChanged, DradevoBillingController.IDX_STATE.BUY);
        if (_inputBlockState)
            return;

        _goBtnBuy2.SetActive(false);

        ReloadWebDataAndStartBilling();
    }

    /// <summary>
    /// In REBUY state closing needs an OK/Cancel confirmation and Cancel leaves the popup open;
    /// both paths clear the billing callback before closing.
    /// </summary>
    private void Close()
    {
        if (_state == STATE.REBUY)
        {
            var popupInfo = new PopupInfo();

            popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
            popupInfo.message = StringManager.Instance().GetSpecialString("PROMOTION_CHARACTER_REBUY_CLOSE_CONFIRM");
            popupInfo.okAction = () =>
            {
                DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);

                PopupManager.ClosePopupEx(_PopupInfo, gameObject);

                return;
            };

            PopupManager.Instance.ShowPopup(popupInfo);
        }
        else
        {
            DradevoBillingController.instance.SetStateChageCb(null, DradevoBillingController.IDX_STATE.BUY);

            PopupManager.ClosePopupEx(_PopupInfo, gameObject);

            return;
        }
    }
    private void OnButton_btn_close(GameObject go)
    {
        if (_inputBlockState)
            return;

        Close();
    }
}
