/*
 * Shows a help image: a key from the popup argument becomes a URL whose texture is loaded into the
 * image. The close button, the back board and the back button all close the popup.
 */
using UnityEngine;

public class POPUP_book_popup_help : POPUP_Base
{
    private UITexture _tex;

    public string _url;

    private void InitComponent()
    {
        _tex = util.GetComponent<UITexture>(gameObject, "Anchor/img");
        UIEventListener.Get(util.Find(gameObject, "Anchor/btn_close")).onClick = OnButton_btn_close;

        _cbClickBackBoard = OnButton_btn_close;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // The popup argument must be a string key.
        var key = (string)_PopupInfo.arg;
        _url = TextureManager.instance.GetImageUrl(key);
        UtilForNGUI.SetTextureFromURL(_tex, _url);
    }

    private void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
