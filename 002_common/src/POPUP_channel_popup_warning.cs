/*
 * Asks the player to confirm through Cancel or OK. OK, which a back board tap also triggers, bumps
 * a per-play-type counter, opens settings and closes this popup.
 */
using UnityEngine;

public class POPUP_channel_popup_warning : POPUP_Base
{
    public override void OnInitialized()
    {
        base.OnInitialized();
        UIEventListener.Get(util.GetComponent<UIButton>(gameObject, "btn_cancel").gameObject).onClick = OnButton_btn_cancel;
        UIEventListener.Get(util.GetComponent<UIButton>(gameObject, "btn_ok").gameObject).onClick = OnButton_btn_ok;

        // A back board tap acts as OK, not Cancel.
        _cbClickBackBoard = OnButton_btn_ok;
    }

    public void OnButton_btn_cancel(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_ok(GameObject btnobj)
    {
        // The argument must be a boxed Define.PLAY_TYPE; other play types bump no counter.
        if ((Define.PLAY_TYPE)_PopupInfo.arg == Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GRAND)
        {
            // GetInt gives 0 for a missing key, so the first OK stores 1.
            PlayerPrefs.SetInt("grand_alert", PlayerPrefs.GetInt("grand_alert") + 1);
        }
        else if ((Define.PLAY_TYPE)_PopupInfo.arg == Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_UNIVERSE)
        {
            PlayerPrefs.SetInt("universe_alert", PlayerPrefs.GetInt("universe_alert") + 1);
        }

        // Settings opens with _IsFree false before this popup closes.
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.SETTINGS,
            arg = new POPUP_common_popup_setting.ARG()
            {
                _IsFree = false
            },
        });

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
