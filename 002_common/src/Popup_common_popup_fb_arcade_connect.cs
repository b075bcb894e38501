/*
 * Shows a choice between two accounts when a Facebook account is linked. It lists level, nickname,
 * joy, gold and cash for the current mobile account, taken from GameGlobal, beside the same
 * figures for the Facebook account, taken from the ARG passed in. Turning on either toggle stores
 * that side's user key in userkey. OK then shows a titled confirm whose OK sends
 * RequestMergeAccount with that key. A successful mobile-side merge closes the popup, a successful
 * Facebook-side merge sets the ORDER_ACCOUNT PlayerPrefs flag and logs out, and any failure shows
 * the error code in a toast.
 */
using GodLib;
using UnityEngine;
using Welmeza;

public class POPUP_common_popup_fb_arcade_connect : POPUP_Base
{
    UILabel comment;                                            // 설명

    UILabel mobile_level;                                       // 현재 계정 레벨
    UILabel mobile_nickname;                                    // 현재 계정 닉네임
    UILabel mobile_joy;                                         // 현재 계정 조이
    UILabel mobile_gold;                                        // 현재 계정 골드
    UILabel mobile_cash;                                        // 현재 계정 캐시

    UILabel fb_level;                                           // FB 계정 레벨
    UILabel fb_nickname;                                        // FB 계정 닉네임
    UILabel fb_joy;                                             // FB 계정 조이
    UILabel fb_gold;                                            // FB 계정 골드
    UILabel fb_cash;                                            // FB 계정 캐시

    UIToggle mobile_toggle;                                     // 현재 계정 활성화 유무
    UIToggle fb_toggle;                                         // FB 계정 활성화 유무

    /// <summary>
    /// Set from _PopupInfo.arg in OnInitialized and read throughout InitComponent and
    /// OnFBActiceToggle.
    /// </summary>
    ARG        _arg;
    /// <summary>
    /// Written only by the two toggle handlers; OK sends whatever value it holds when the confirm
    /// is accepted.
    /// </summary>
    string userkey;
    //--------------------------------------------------------
    public class ARG
    {
        public string fb_app_id;
        public string fb_user_key;                              // FB User key

        public long exp;                                        // 경험치
        public long joy;                                        // 조이
        public long gold;                                       // 골드
        public long cash;                                       // 캐시

        public string nickname;                                 // 닉네임
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        // The 'as' cast yields null for any other arg type and InitComponent reads it at once, so
        // callers must pass an ARG instance.
        _arg = _PopupInfo.arg as ARG;
        InitComponent();
    }

    void InitComponent()
	{
        // 설명
        comment = util.GetComponent<UILabel>(gameObject, "Anchor/set_nick/label_comment");

        // 현재 계정 레벨
        mobile_level = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/mobile_account/labels/account");
        // 현재 계정 닉네임
        mobile_nickname = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/mobile_account/labels/name");
        // 현재 계정 조이
        mobile_joy = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/mobile_account/labels/joy");
        // 현재 계정 골드
        mobile_gold = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/mobile_account/labels/gold");
        // 현재 계정 캐시
        mobile_cash = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/mobile_account/labels/cash");

        // FB 계정 레벨
        fb_level = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/fb_account/labels/account");
        // FB 계정 닉네임
        fb_nickname = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/fb_account/labels/name");
        // FB 계정 조이
        fb_joy = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/fb_account/labels/joy");
        // FB 계정 골드
        fb_gold = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/fb_account/labels/gold");
        // FB 계정 캐시
        fb_cash = util.GetComponent<UILabel>(gameObject, "Anchor/select_account/fb_account/labels/cash");

        mobile_toggle = util.GetComponent<UIToggle>(gameObject, "Anchor/select_account/mobile_account");
        // onChange fires whenever the toggle value changes, but each handler only acts when its
        // own toggle turns on.
        EventDelegate.Add(mobile_toggle.onChange, OnMobileActiveToggle);
        
        fb_toggle = util.GetComponent<UIToggle>(gameObject, "Anchor/select_account/fb_account");
        EventDelegate.Add(fb_toggle.onChange, OnFBActiceToggle);

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;

        // The description text is formatted with the Facebook app id.
        comment.text = StringManager.Instance().GetString("FB_Account_A_Desc", _arg.fb_app_id);
        // Both sides derive the level from experience through the same util.GetUserLevel, so the
        // two columns compare on equal terms.
        mobile_level.text = StringManager.Instance().GetString("FB_Account_Lv", util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp));
        mobile_nickname.text = StringManager.Instance().GetString("FB_Account_Name", Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName));
        mobile_joy.text = StringManager.Instance().GetString("FB_Account_JOY", GameGlobal.Instance().WalletInfo.joy_value);
        mobile_gold.text = StringManager.Instance().GetString("FB_Account_Gold", GameGlobal.Instance().WalletInfo.gold_value);
        // The mobile cash shown is the sum of the two cash wallet values, for example 300 plus 200
        // shows 500. The Facebook side shows its single cash value.
        long mobileCash = GameGlobal.Instance().WalletInfo.cash_p_value + GameGlobal.Instance().WalletInfo.cash_value;
        mobile_cash.text = StringManager.Instance().GetString("FB_Account_Cash", mobileCash);

        fb_level.text = StringManager.Instance().GetString("FB_Account_Lv", util.GetUserLevel(_arg.exp));
        fb_nickname.text = StringManager.Instance().GetString("FB_Account_Name", _arg.nickname);
        fb_joy.text = StringManager.Instance().GetString("FB_Account_JOY", _arg.joy);
        fb_gold.text = StringManager.Instance().GetString("FB_Account_Gold", _arg.gold);
        fb_cash.text = StringManager.Instance().GetString("FB_Account_Cash", _arg.cash);
    }
	
	void OnButton_btn_ok(GameObject btn_obj)
    {
        // The mobile toggle is checked first; if neither toggle is on, OK does nothing.
        if (mobile_toggle.value)
        {
            MLog.Log("[mobile_toggle.value = true] user_key = " + userkey);
            PopupManager.Instance.ShowPopup(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.TITLE_OKCANCEL,
                taskName = StringManager.Instance().GetString("FB_Account_Title"),
                message = StringManager.Instance().GetString("FB_Account_M_Desc"),
                okAction = () =>
                    {
                        // The merge request is sent only after the confirm's OK, and the lambda
                        // reads userkey at that moment, not when the confirm was built.
                        DradevoController.instance.RequestMergeAccount(userkey, OnResponseMobileMergeAccount);
                    }
            });
        }
        else if (fb_toggle.value)
        {
            MLog.Log("[fb_toggle.value = true] user_key = " + userkey);
            PopupManager.Instance.ShowPopup(new PopupInfo { popupType = PopupManager.POPUPTYPE.TITLE_OKCANCEL,
                                                            taskName = StringManager.Instance().GetString("FB_Account_Title"),
                                                            message = StringManager.Instance().GetString("FB_Account_F_Desc"),
                                                            okAction = () =>
                                                                {
                                                                    DradevoController.instance.RequestMergeAccount(userkey, OnResponseFBMergeAccount);
                                                                }
            });
        }
    }

    // Mobile 연동 응답
    void OnResponseMobileMergeAccount(bool success, DradevoException excetion)
    {
        // On success this popup closes, passing its own gameObject as the button argument.
        if (success)
        {
            // fb 연동
            OnButton_btn_close(gameObject);
        }
        else
        {
            // On failure the exception's error code is turned to text and shown in a common toast.
            PopupManager.ShowToast(excetion.getErrorCode().ToString(), POPUP_common_popup_resize_toast.TYPE.COMMON);
        }
    }


	// FB 계정 계정 연동
	void OnResponseFBMergeAccount(bool success, DradevoException exception)
	{
		if (success)
		{
			// The flag is written before Logout, so it is already stored when the logout runs.
			PlayerPrefs.SetInt("ORDER_ACCOUNT",1);
            DradevoController.instance.Logout();
        }
		else
		{
            PopupManager.ShowToast(exception.getErrorCode().ToString(), POPUP_common_popup_resize_toast.TYPE.COMMON);
		}
	}
	void OnButton_btn_close(GameObject btn_obj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnMobileActiveToggle()
    {
        MLog.Log("OnMobileActiveToggle");
        if(mobile_toggle != null)
        {
            if (mobile_toggle.value)
            {
                // The mobile key is GameGlobal's account sequence turned to a string.
                userkey = GameGlobal.Instance()._account_Seq.ToString();
                MLog.Log("status : " + mobile_toggle.value);
            }
        }
    }

    public void OnFBActiceToggle()
    {
        MLog.Log("OnFBActiveToggle");
        if (fb_toggle != null)
        {
            if (fb_toggle.value)
            {
                // The Facebook key comes from the ARG. Both handlers overwrite userkey, so the
                // side turned on last wins.
                userkey = _arg.fb_user_key;
                MLog.Log("status : " + fb_toggle.value);
            }
        }
    }
}
