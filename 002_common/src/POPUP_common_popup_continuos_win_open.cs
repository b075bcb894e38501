/*
 * Shows the continuous-win buff notice and records it in GameGlobal as the last displayed day buff
 * event. The popup closes when the touch box or back button is used, or when the CoClose coroutine
 * ends after 4.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_continuos_win_open : POPUP_Base
{
    UILabel _lblTime;

    void Start()
    {
        InitComponent();

        GameGlobal.Instance().lastDisplayedBuffEvent = Define.DAY_BUFF_EVENT.DAY_BUFF_CONTINUOUS_WIN;

        StartCoroutine(CoClose());
    }

    void InitComponent()
    {
        _lblTime = util.GetComponent<UILabel>(gameObject, "time/Label");
        util.Unused(_lblTime);

        UIEventListener.Get(util.Find(gameObject, "touch_box")).onClick = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    IEnumerator CoClose()
    {
        yield return new WaitForSeconds(4.5f);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
