/*
 * Shows the subscription purchase popup. OK and cancel run their PopupInfo callbacks and then
 * close, while the FAQ button opens the customer center and leaves the popup open.
 */
using GodLib;
using UnityEngine;

public class POPUP_shop_buy_subscription_popup : POPUP_Base
{
    private void InitComponent()
    {
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
        UIEventListener.Get(util.Find(gameObject, "Anchor/FAQ/btn")).onClick = OnButton_btn_faq;

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_cancel")).onClick = OnButton_btn_cancel;
        // The close button, the back board and the back key all behave like cancel.
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_cancel;

        _cbClickBackBoard = OnButton_btn_cancel;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
    }

    public void OnButton_btn_ok(GameObject btnobj)
    {
        if (_PopupInfo.okAction != null)
            _PopupInfo.okAction();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    public void OnButton_btn_cancel(GameObject btnobj)
    {
        if (_PopupInfo.cancelAction != null)
            _PopupInfo.cancelAction();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_faq(GameObject go)
    {
        // The popup stays open underneath the customer center.
        util.ShowCustomerCenterPopup();
    }
}
