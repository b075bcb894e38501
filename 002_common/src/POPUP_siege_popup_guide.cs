/*
 * Siege guide popup whose only behaviour is closing, through the close button, the back button or
 * a backboard click.
 */
using UnityEngine;

public class POPUP_siege_popup_guide : POPUP_Base
{
    // Use this for initialization
    public override void OnInitialized()
    {
        base.OnInitialized();

        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
