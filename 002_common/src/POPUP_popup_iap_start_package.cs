/*
 * Shows two start-package offers, each with its original price, current price and a bought marker,
 * plus a countdown, and forwards purchase clicks to the billing controller. OnInitialized builds
 * both PackageItem entries from child objects, wires their buttons, refreshes them and starts the
 * countdown coroutine. Each PackageItem looks up its package info by type when constructed, and
 * its Refresh redraws prices and the bought marker from global privilege flags. The popup's
 * Refresh closes it once both markers are active, and a purchase resolves the product ID for the
 * current market before calling billing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public class POPUP_popup_iap_start_package : POPUP_Base
{
    /// <summary>
    /// Index i in InitComponent is cast to enum value i + 1, so the two slots get values 1 and 2.
    /// </summary>
    private const int MAX_ITEM_COUNT = 2;

    private class PackageItem
    {
        /// <summary>
        /// When the lookup returns null, the constructor logs and returns before assigning
        /// startPackageType, so that property keeps its default enum value and Refresh later exits
        /// early.
        /// </summary>
        public PackageItem(UIDefine.START_PACKAGE_TYPE startPackageType)
        {
            this.iapPackageInfo = IapStartPackageHelper.GetIapPackageInfo(startPackageType);
            if (null == this.iapPackageInfo)
            {
                MLog.LogError("iapPackageInfo is null. startPackageType:" + startPackageType);
                return;
            }
            this.startPackageType = startPackageType;
        }
        public UIDefine.START_PACKAGE_TYPE startPackageType
        {
            get; private set;
        }
        public IAP_PACKAGE_INFO iapPackageInfo
        {
            get; private set;
        }

        public GameObject goOwner;
        public UILabel lblBeforePrice;
        public UILabel lblPrice;

        public GameObject goBuyComplete;
        public GameObject goBtnBuy;
        public GameObject goIconMyCard;
        public void Refresh()
        {
            if (this.iapPackageInfo == null)
            {
                MLog.LogError("iapPackageInfo is null.");
                return;
            }

            SetUI_Price();
            SetUI_Complete();
        }

        private void SetUI_Price()
        {
            // The struck-through price comes from beforePrice alone, while the current price tier
            // string is built from the whole package info.
            string strBeforePrice = DataManager.instance.GetPriceTierString(iapPackageInfo.beforePrice);
            string strPrice = DataManager.instance.GetPriceTierString(iapPackageInfo);
            this.lblBeforePrice.text = strBeforePrice;
            this.lblPrice.text = strPrice;
        }

        /// <summary>
        /// This only switches the marker on when the matching privilege flag is set; it never
        /// switches it off.
        /// </summary>
        private void SetUI_Complete()
        {
            if(UIDefine.START_PACKAGE_TYPE.FIRST == startPackageType)
            {
                if (GameGlobal.Instance().privileageInfo.firstBuyIAP)
                {
                    goBuyComplete.SetActive(true);
                }
            }
            else if (UIDefine.START_PACKAGE_TYPE.SECOND == startPackageType)
            {
                if (GameGlobal.Instance().privileageInfo.secondBuyIAP)
                {
                    goBuyComplete.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Filled by InitComponent; Refresh and GetIapPackageInfo index every slot and assume all were
    /// created.
    /// </summary>
    PackageItem[] _packageItem = new PackageItem[MAX_ITEM_COUNT];

    UILabel _lblLeftTime;

    GameObject _goIconMyCard;

    #region UI override
    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        CheckSendStartPackagePopup();

        // 남은 시간 표시
        PlayRemainTime();

        // Registered by method name so the device back button closes the popup the same way as the
        // close button.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        // A click on the backboard closes the popup as well.
        _cbClickBackBoard = OnButton_btn_close;
    }

    public void InitComponent()
    {
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            _packageItem[i] = new PackageItem((UIDefine.START_PACKAGE_TYPE)(i + 1));

            // Child names are built from i + 1, giving "item01" and "item02"; the buy button,
            // marker, icon and labels are then looked up under that child.
            _packageItem[i].goOwner = util.Find(this.gameObject, string.Format("item0{0}", i + 1), false);
            _packageItem[i].goBuyComplete = util.Find(_packageItem[i].goOwner, "buy_complete", false);
            _packageItem[i].goBtnBuy = util.Find(_packageItem[i].goOwner, "btn_buy", false);

            _packageItem[i].goIconMyCard = util.Find(_packageItem[i].goOwner, "btn_buy/ico_mycard", false);
            _packageItem[i].lblBeforePrice = util.GetComponent<UILabel>(_packageItem[i].goOwner, "btn_buy/label_r", false);
            _packageItem[i].lblPrice = util.GetComponent<UILabel>(_packageItem[i].goOwner, "btn_buy/label_w", false);

            // Each buy button gets its handler by package type, so a slot whose type matches
            // neither FIRST nor SECOND gets no click handler.
            if (UIDefine.START_PACKAGE_TYPE.FIRST == _packageItem[i].startPackageType)
            {
                UIEventListener.Get(_packageItem[i].goBtnBuy).onClick = OnButton_btn_purchase_first;
            }
            else if (UIDefine.START_PACKAGE_TYPE.SECOND == _packageItem[i].startPackageType)
            {
                UIEventListener.Get(_packageItem[i].goBtnBuy).onClick = OnButton_btn_purchase_second;
            }

            util.MyCardOnOff(_packageItem[i].goIconMyCard);

            _packageItem[i].Refresh();
        }
        
        _lblLeftTime = util.GetComponent<UILabel>(this.gameObject, "time/Label", false);

        // 닫기 버튼
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = OnButton_btn_close;
    }

    public void Refresh()
    {
        // Starts true and is ANDed with each marker, so the popup closes only when both are
        // active; for example, if only the first package is bought, the result is false and the
        // popup stays open.
        bool complete = true;
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            _packageItem[i].Refresh();
            complete &= _packageItem[i].goBuyComplete.activeSelf;
        }

        if (complete)
        {
            OnButton_btn_close(null);
        }
    }
    #endregion

    #region UI handler
    public void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.IAP_START_PACKAGE }, this.gameObject);
    }

    public void OnButton_btn_purchase_first(GameObject btnobj)
    {
        RequestPackageBuy(UIDefine.START_PACKAGE_TYPE.FIRST);
    }

    public void OnButton_btn_purchase_second(GameObject btnobj)
    {
        RequestPackageBuy(UIDefine.START_PACKAGE_TYPE.SECOND);
    }
    #endregion

    #region Logic
    /// <summary>
    /// Linear search over the slots; returns null if no slot holds the requested type.
    /// </summary>
    private IAP_PACKAGE_INFO GetIapPackageInfo(UIDefine.START_PACKAGE_TYPE startPackageType)
    {
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            if (startPackageType == _packageItem[i].startPackageType)
                return _packageItem[i].iapPackageInfo;
        }

        return null;
    }

    private void CheckSendStartPackagePopup()
    {
    }
    #endregion

    #region 남은 시간 표시
    public void PlayRemainTime()
    {
        MLog.LogWarning("PlayRemainTime");
        // The coroutine is stopped by name before it is started so that repeated calls never leave
        // two countdowns running; stopping by name works only for coroutines started by name.
        StopCoroutine("CoRemainTime");
        StartCoroutine("CoRemainTime");
    }

    IEnumerator CoRemainTime()
    {
        // The remaining time is computed once from the limit and the current UTC time, then
        // counted down locally; for example, a limit of 1000 with a current time of 940 shows 60,
        // 59, and so on down to 0, then stays at 0.
        long startPackageLimitTime = GameGlobal.Instance().privileageInfo.startPackageLimitTime;
        long remainTime = startPackageLimitTime - TimeManager.GetCurrntUTCTime();
        remainTime = System.Math.Max(0, remainTime);
        // The loop never ends on its own; Unity stops it when the GameObject is deactivated or
        // destroyed, or when PlayRemainTime stops it.
        while (true)
        {
            _lblLeftTime.text = StringManager.Instance().TimeToStr(remainTime, true);
            remainTime--;
            remainTime = System.Math.Max(0, remainTime);

            yield return new WaitForSeconds(1f);
        }
    }
    #endregion

    #region System
    private void RequestPackageBuy(UIDefine.START_PACKAGE_TYPE startPackageType)
    {
        IAP_PACKAGE_INFO item = GetIapPackageInfo(startPackageType);

        string package_id = string.Empty;
        // The price passed to billing comes from displayPrice through the data manager's point
        // tier lookup, not from the shown label.
        int resultPrize = DataManager.instance.GetPriceTier_MyCardPoint(item.displayPrice);
        string package_name = StringManager.GetDisplayString(item.nameIndex, item.rewardItemInfo);

        // Google, Google Korea, TSTORE, ONESTORE and ONESTORE_JPN all use the Google product ID,
        // ONEMARKET uses its own ID and IOS uses the Apple ID; any other market leaves package_id
        // as an empty string.
        if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GOOGLE)
            package_id = item.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.GOOGLE_KOR)
            package_id = item.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.TSTORE)
            package_id = item.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.ONESTORE)
            package_id = item.productID_Google;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.ONEMARKET)
            package_id = item.productID_OneMarket;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.IOS)
            package_id = item.productID_Apple;
        else if (Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET == Welmeza.DradevoSettings.Market.ONESTORE_JPN)
            package_id = item.productID_Google;

        DradevoBillingController.instance.BuyPackageItem(item.mallSeq, package_id, resultPrize, package_name);
    }
    #endregion
}
