/*
 * Shows a confirmation popup whose buttons and message come from _PopupInfo, plus a description
 * line that SetType picks by shop slot type. OK and cancel each run the matching PopupInfo
 * callback when it is set, then close the popup.
 */
using GodLib;
using UnityEngine;

public class POPUP_shop_buy_fool_popup : POPUP_Base
{

    public enum TYPE
    {
        CASH = 0,
        GOLD,
    }

    private UILabel _lblMessage;
    private UILabel _lblDesc;
    private UILabel _lblYes;
    private UILabel _lblNo;

    private void InitComponent()
    {
        _lblMessage = util.GetComponent<UILabel>(gameObject, "Anchor/set_nick/label");
        _lblDesc = util.GetComponent<UILabel>(gameObject, "Anchor/set_nick/label_desc");
        _lblYes = util.GetComponent<UILabel>(gameObject, "Anchor/btn_ok/label");
        _lblNo = util.GetComponent<UILabel>(gameObject, "Anchor/btn_cancel/label");

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_ok")).onClick = OnButton_btn_ok;
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_cancel")).onClick = OnButton_btn_cancel;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_cancel;

        _cbClickBackBoard = OnButton_btn_cancel;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
    }

    public override void OnInitialized()
    {
        // Runs InitComponent before writing the labels. The button names are passed to GetString
        // as string keys, while the message is used as it is.
        base.OnInitialized();

        InitComponent();

        _lblYes.text = StringManager.Instance().GetString(_PopupInfo.okBtnName);
        _lblNo.text = StringManager.Instance().GetString(_PopupInfo.cancelBtnName);
        _lblMessage.text = _PopupInfo.message;
    }

    /// <summary>
    /// Must be called after OnInitialized, since _lblDesc is found in InitComponent. INAP and GOLD
    /// get their own text, WALLET hides the line, and any other type leaves the label unchanged.
    /// </summary>
    public void SetType(GameGlobal.SHOP_SLOT_TYPES type)
    {
        if (type == GameGlobal.SHOP_SLOT_TYPES.INAP)
        {
            _lblDesc.text = StringManager.Instance().GetString("s2329");
        }
        else if (type == GameGlobal.SHOP_SLOT_TYPES.GOLD)
        {
            _lblDesc.text = StringManager.Instance().GetString("s2330");
        }
        else if (type == GameGlobal.SHOP_SLOT_TYPES.WALLET)
        {
            _lblDesc.gameObject.SetActive(false);
        }        
    }

    public void OnButton_btn_ok(GameObject btnobj)
    {
        if (_PopupInfo.okAction != null)
            _PopupInfo.okAction();

        // The OK action may already have destroyed this popup. Unity's overloaded null check lets
        // the close happen only if the object still exists.
        if (this != null && gameObject != null)
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// The cancel button, the close button, the back board and the back key all come here.
    /// </summary>
    public void OnButton_btn_cancel(GameObject btnobj)
    {
        if (_PopupInfo.cancelAction != null)
            _PopupInfo.cancelAction();

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
