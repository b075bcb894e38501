/*
 * Shows how much day-pass time remains, in a closable popup. Initialize binds the label and sends
 * the close button, back key and backboard click to one handler, then turns the remaining time
 * into a localized day string.
 */
using UnityEngine;
using System;

public class POPUP_lobby_popup_daypass_info : POPUP_Base
{
    UILabel _lblRemainTime;

    public POPUP_lobby_popup_daypass_info()
    {
    }

    void InitComponent()
    {
        _lblRemainTime = util.GetComponent<UILabel>(gameObject, "time/Label");

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void Initialize()
    {
        base.Initialize();
        // InitComponent must run first, because it is what assigns _lblRemainTime, which is
        // written below.
        this.InitComponent();

        Int64 remainTime = GameGlobal.Instance().GetDayPassRemainTime();
        string strRemainTime = StringManager.Instance().TimeToStrDay(remainTime);
     
        _lblRemainTime.text = StringManager.Instance().GetSpecialString("LOBBY_DAYPASS_REMAIN_TIME", strRemainTime);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
