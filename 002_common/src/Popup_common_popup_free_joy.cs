/*
 * Drives the free-joy charge popup. Initialize binds the widgets and decides how the free-charge
 * button behaves: a direct server charge, watching an ad, or sharing. It then starts a coroutine
 * that refreshes the remaining charges, the charge amount and the time to the next charge every
 * second. Ad and share modes are capped by a daily count kept in PlayerPrefs together with the UTC
 * time it was last reset. That count is refilled from the advertising data once a day has passed,
 * and at zero the mode falls back to direct charging. Each button closes the popup, and share mode
 * also stores the lowered count.
 */
using GodLib;
using UnityEngine;
using System.Collections;

public class POPUP_common_popup_free_joy : POPUP_Base
{
    UILabel _lblRemainTime;         //  무료충전 남은 시간
    UILabel _lblRemainCount;        //  무료충전 남은 횟수
    UILabel _lblFreeChargeJoy;      //  무료충전 획득 량
    UILabel _lblFreeChargeDesc;     //  무료충전 설명
    UILabel _lblFreeChargeButton;   //  무료충전 버튼
    GameObject _goRemainTime;       //  무료충전 남은 시간 오브젝트
    GameObject _goRemainTimeMax;    //  무료충전 남은 시간 오브젝트(최대시)
    GameObject _goFreeChargePossible;   //  광고보기 가능 o 오브젝트
    GameObject _goFreeChargeImpossible; //  광고보기 가능 x 오브젝트
    GameObject _goBtnFreeCharge;    //  무료충전 버튼 오브젝트
    GameObject _goBtnBuyJoy;        //  조이구매 버튼 오브젝트

    /// <summary>
    /// Chosen in InitComponent and read by OnButton_btn_free_charge; NONE means a direct server
    /// charge.
    /// </summary>
    AD_SETTING      _adSetting;
    /// <summary>
    /// Remaining ad or share uses for the current day, read from PlayerPrefs.
    /// </summary>
    int             _adCount;
    /// <summary>
    /// UTC time stored with the count, used to detect that a day has passed.
    /// </summary>
    int             _adTime;

    void InitComponent()
    {
        _lblRemainTime = util.GetComponent<UILabel>(gameObject, "time/item_time/time");
        _lblRemainCount = util.GetComponent<UILabel>(gameObject, "btn_item/count");
        _lblFreeChargeJoy = util.GetComponent<UILabel>(gameObject, "charge_joy/label");
        _lblFreeChargeDesc = util.GetComponent<UILabel>(gameObject, "desc");
        _lblFreeChargeButton = util.GetComponent<UILabel>(gameObject, "btn_item/label");

        _goRemainTime = util.Find(gameObject, "time/item_time");
        _goRemainTimeMax = util.Find(gameObject, "time/max");
        _goFreeChargePossible = util.Find(gameObject, "Label");
        _goFreeChargeImpossible = util.Find(gameObject, "Label_2");
        _goBtnFreeCharge = util.Find(gameObject, "btn_item");
        _goBtnBuyJoy = util.Find(gameObject, "btn_buy_joy");

        UIEventListener.Get(_goBtnFreeCharge).onClick = OnButton_btn_free_charge;
        UIEventListener.Get(_goBtnBuyJoy).onClick = OnButton_btn_buy_joy;
        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;

        //광고 남은 횟수 체크
        if (BuildSetting._isChina && DataManager.instance._advertisingInfo.aosFreeJoyADSetting == 1)
            _adSetting = AD_SETTING.SHARE;
        else
            _adSetting = (AD_SETTING)DataManager.instance._advertisingInfo.aosFreeJoyADSetting;

        // When nothing is stored yet, the count defaults to the daily allowance and the time to
        // now.
        _adCount = PlayerPrefs.GetInt("AD_JOY_SHOW_COUNT", DataManager.instance._advertisingInfo.freeJoy_AD_Count);
        _adTime = PlayerPrefs.GetInt("AD_JOY_SHOW_TIME", (int)TimeManager.GetCurrntUTCTime());

        // When TimeManager reports a day has passed since the stored time, both keys are reset and
        // written back before the count is checked.
        if (TimeManager.IsDayPassed((int)_adTime))
        {
            PlayerPrefs.SetInt("AD_JOY_SHOW_COUNT", DataManager.instance._advertisingInfo.freeJoy_AD_Count);
            PlayerPrefs.SetInt("AD_JOY_SHOW_TIME", (int)TimeManager.GetCurrntUTCTime());
            _adCount = DataManager.instance._advertisingInfo.freeJoy_AD_Count;
            _adTime = (int)TimeManager.GetCurrntUTCTime();
        }

        //광고 기능 사용 가능
        if (_adSetting != AD_SETTING.NONE)
        {
            // With no uses left the button falls back to a direct charge, so a stored count of 0
            // turns AD_VIEW or SHARE into NONE.
            if (_adCount <= 0)
                _adSetting = AD_SETTING.NONE;
        }

        switch (_adSetting)
        {
            case AD_SETTING.NONE:
                {
                    _lblFreeChargeButton.text = StringManager.Instance().GetString("b1118");
                }
                break;
            case AD_SETTING.AD_VIEW:
                {
                    _lblFreeChargeButton.text = StringManager.Instance().GetString("Market_FreeJOY");

                    #region Ad
                    //광고미리받아놓기
                    AdManager.Instance.LoadAd(AdManager.ADTYPE.JOY);
                    #endregion
                }
                break;
            case AD_SETTING.SHARE:
                {
                    _lblFreeChargeButton.text = StringManager.Instance().GetString("Share_FreeJOY");
                }
                break;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        InitComponent();

        // Integer division by 3600 gives whole hours for the description, for example 7200 gives 2
        // and 5400 gives 1.
        long sec = DataManager.instance._freeChargeInfo.limitChargeTime / 3600;
        string desc = StringManager.Instance().GetString("s_freejoy_2");
        _lblFreeChargeDesc.text = string.Format(desc, sec);

        // The coroutine is started by name, so stopping it by the same name first keeps only one
        // refresh loop running.
        StopCoroutine("CoTime");
        StartCoroutine("CoTime");
    }

    IEnumerator CoTime()
    {
        // The loop has no exit of its own and runs until Unity stops the coroutine, as it does
        // when the object is disabled or destroyed.
        while (true)
        {
            int curFreeChargeCount = GameGlobal.Instance().GetFreeChargeCount();
            int maxFreeChargeCount = GameGlobal.Instance().curUserVipInfo.freeChargeCount;
            long remainTime = GameGlobal.Instance().GetFreeChargeRemainTime();
            long chargeVal = DataManager.instance._freeChargeInfo.chargeItemValue;

            _lblFreeChargeJoy.text = StringManager.Instance().GetStringFromMoney(chargeVal);
            _lblRemainCount.text = string.Format("{0}{1}", StringManager.Instance().GetString("s1297"), curFreeChargeCount);
            
            //버튼 사용 가능 여부
            bool canCharge = curFreeChargeCount > 0;
            // With charges left, the free button and the "possible" label show; at zero, the
            // buy-joy button and the "impossible" label show instead.
            _goBtnBuyJoy.SetActive(!canCharge);
            _goBtnFreeCharge.SetActive(canCharge);
            _goFreeChargePossible.SetActive(canCharge);
            _goFreeChargeImpossible.SetActive(!canCharge);
           
            //시간 표시 최대 table 의 숫자와 현재 숫자를 비교하여 남은 시간 표시 / 최대 표시
            bool isMaxCharge = (curFreeChargeCount == maxFreeChargeCount);
            // At full charges, for example 3 of 3, the countdown hides and the max marker shows,
            // though the time is still written to the hidden label.
            _goRemainTime.SetActive(!isMaxCharge);
            _goRemainTimeMax.SetActive(isMaxCharge);
            _lblRemainTime.text = StringManager.Instance().TimeToStrHMS(remainTime);

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Restarts the loop so the display is redrawn at once instead of waiting up to a second.
    /// </summary>
    public void SetFreeChargeCnt()
    {
        StopCoroutine("CoTime");
        StartCoroutine("CoTime");
    }

    void OnButton_btn_free_charge(GameObject btnobj)
    {
        switch (_adSetting)
        {
            case AD_SETTING.NONE:
                {
                    // Neither this case nor the ad case changes the stored daily count here; only
                    // the share case writes it.
                    NetworkProcess.Instance().Send_CG_FREE_CHARGE();
                    PopupManager.ClosePopupEx(_PopupInfo, gameObject);
                }
                break;
            case AD_SETTING.AD_VIEW:
                {
                    AdManager.Instance.ShowAd(AdManager.ADTYPE.JOY);
                    PopupManager.ClosePopupEx(_PopupInfo, gameObject);
                }
                break;
            case AD_SETTING.SHARE:
                {
                    // The popup closes first, then the lobby root is tried, then the channel root.
                    // The first one found gets its logo sprite set for the current language, the
                    // share starts from that logo, and the count minus one is saved with the
                    // current time.
                    PopupManager.ClosePopupEx(_PopupInfo, gameObject);
                    GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
                    if(lobby != null)
                    {
                        GameObject logo = util.Find(lobby.gameObject, "AnchorBottom/Panel/logo");
                        string lang = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                        // The language string is upper-cased into the sprite name.
                        logo.GetComponent<UISprite>().spriteName = string.Format("ingame_img_title_{0}", lang.ToUpper());
                        ShareController.instance.Share(logo.transform, ShareController.ShareType.JOY);
                        PlayerPrefs.SetInt("AD_JOY_SHOW_COUNT", _adCount - 1);
                        PlayerPrefs.SetInt("AD_JOY_SHOW_TIME", (int)TimeManager.GetCurrntUTCTime());
                        return;
                    }

                    GUIchannel channel = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIchannel>();
                    if(channel != null)
                    {
                        GameObject logo = util.Find(channel.gameObject, "AnchorTop/Panel/logo");
                        string lang = ResourceManager.GetLanguage(ResourceManager.LangType, true);
                        logo.GetComponent<UISprite>().spriteName = string.Format("ingame_img_title_{0}", lang.ToUpper());
                        ShareController.instance.Share(logo.transform, ShareController.ShareType.JOY);
                        PlayerPrefs.SetInt("AD_JOY_SHOW_COUNT", _adCount - 1);
                        PlayerPrefs.SetInt("AD_JOY_SHOW_TIME", (int)TimeManager.GetCurrntUTCTime());
                        return;
                    }

                    // Reached only when neither root is present; nothing is shared and the stored
                    // count is left unchanged.
                    MLog.LogWarning("[Popup_common_popup_free_joy::OnButton_btn_free_charge] Not Find RootUI!!!");
                }
                break;
        }
    }

    void OnButton_btn_buy_joy(GameObject goBtn)
    {
        // Buy-joy only closes this popup here.
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
