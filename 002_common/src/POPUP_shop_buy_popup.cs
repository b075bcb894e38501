/*
 * Shows a plain OK/cancel confirmation with the message taken from _PopupInfo. Each button runs
 * its PopupInfo callback, if one is set, before closing.
 */
using GodLib;
using UnityEngine;

public class POPUP_shop_buy_popup : POPUP_Base
{
    public override void OnInitialized()
    {
        base.OnInitialized();

        UILabel lblMessage = util.GetComponent<UILabel>(gameObject, "item_txt/message");

        lblMessage.text = _PopupInfo.message;

        UIEventListener.Get(util.Find(gameObject, "btn_ok")).onClick = OnButton_btn_ok;
        UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnButton_btn_cancel;

        _cbClickBackBoard = OnButton_btn_cancel;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
    }

    public void OnButton_btn_ok(GameObject btnobj)
    {
        if (_PopupInfo.okAction != null)
            _PopupInfo.okAction();

        // Skips the close if the OK action has already destroyed the popup's GameObject.
        if (gameObject != null)
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_cancel(GameObject btnobj)
    {
        if (_PopupInfo.cancelAction != null)
            _PopupInfo.cancelAction();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
