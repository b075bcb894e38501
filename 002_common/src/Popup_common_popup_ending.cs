/*
 * Shows the ending popup. On init it wires four buttons and shows a default texture. If
 * DradevoNotice supplies ending info, it swaps to a texture downloaded from that info's image URL
 * and keeps its game and image links. The more and image buttons open those links with an
 * AES-encrypted account sequence appended as a uid parameter, and fall back to a fixed page built
 * from the game code and market when a link lacks "http". The end button quits the application,
 * and close or the back board closes the popup.
 */
using GodLib;
using UnityEngine;
using System;
using Welmeza;

public class POPUP_common_popup_ending : POPUP_Base
{
    UITexture _textureDefault;
    UITexture _txtrDowload;
    UILabel _lblDebug;
    string _gameLinkURL;
    string _imageLinkURL;
    void InitCompoent()
    {
        _textureDefault = util.GetComponent<UITexture>(gameObject, "btn_image/TextureDefault");
        _txtrDowload = util.GetComponent<UITexture>(gameObject, "btn_image/txtrDowload");
        _lblDebug = util.GetComponent<UILabel>(gameObject, "btn_more/lblDebug");
        // The debug label stays hidden unless the DebugConsole ending-popup flag turns it back on
        // in OnInitialized.
        _lblDebug.gameObject.SetActive(false);

        UtilForNGUI.ButtonEventSet(this, "btn_end", OnButton_btn_applicationQuit);
        UtilForNGUI.ButtonEventSet(this, "btn_more", OnButton_btn_more);
        UtilForNGUI.ButtonEventSet(this, "btn_image", OnButton_btn_image);
        UtilForNGUI.ButtonEventSet(this, "Popup_frame/btn_close", OnButton_btn_close);
        _cbClickBackBoard = OnButton_btn_close; // BackBoard 패널이 눌렸을 때 액션함수
    }
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitCompoent();

        // The default texture is shown first so the button has an image even when no ending info
        // arrives.
        _textureDefault.gameObject.SetActive(true);
        _txtrDowload.gameObject.SetActive(false);

        _lblDebug.text = "GameLinkURL:" + GameLinkURL + "\nImageLinkURL:" + ImageLinkURL;
        if (DebugConsole._isDebugEndingPopup)
            _lblDebug.gameObject.SetActive(true);

        EndingPopup_Info data = Welmeza.DradevoNotice.Instance.GetEndingPopupInfo();
        // Without ending info the image button is disabled and both link fields stay unset, so
        // btn_more falls back to the fixed page and btn_image does nothing.
        if (data == null)
        {
            UIButton btnImage = util.GetComponent<UIButton>(gameObject, "btn_image");
            UtilForNGUI.SetButtonEnable(btnImage, false);
            return;
        }

        _textureDefault.gameObject.SetActive(false);
        _txtrDowload.gameObject.SetActive(true);

        // The download starts here, and the two link fields are filled only on this path.
        UtilForNGUI.SetTextureFromURL(_txtrDowload, data.imagePathUrl);

        _gameLinkURL = data.gameMoreLinkUrl;
        _imageLinkURL = data.imageLinkUrl;
    }
    public void OnButton_btn_applicationQuit(GameObject btnobj)
    {
        MLog.Log("Application.Quit");
        Application.Quit();
    }
    string GameLinkURL
    {
        // The uid is joined to the stored link with '&', and the account sequence is turned to a
        // string and encrypted before insertion.
        get { return string.Format("{0}&uid={1}", _gameLinkURL, DradevoCrypto.AESEncrypt(GameGlobal.Instance().OwnerInfo.accountSeq.ToString())); }
    }
    public void OnButton_btn_more(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_more");

        // An empty link and a link without "http" both open the same fallback page, built from the
        // game code and market settings.
        if (string.IsNullOrEmpty(_gameLinkURL))
        {
            Application.OpenURL(string.Format("http://games.example?r_gcode={0}&market={1}", 
                DradevoInfoSettings.GameCode, 
                DradevoInfoSettings.DradevoWebApiPlatformMarket
                ));
            return;
        }

        if (!_gameLinkURL.Contains("http"))
        {
            Application.OpenURL(string.Format("http://games.example?r_gcode={0}&market={1}",
                DradevoInfoSettings.GameCode,
                DradevoInfoSettings.DradevoWebApiPlatformMarket
                ));
            return;
        }

        Application.OpenURL(GameLinkURL);        
    }
    string ImageLinkURL
    {
        get { return string.Format("{0}&uid={1}", _imageLinkURL, DradevoCrypto.AESEncrypt(GameGlobal.Instance().OwnerInfo.accountSeq.ToString())); }
    }

    public void OnButton_btn_image(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_image");
        // Unlike btn_more, an empty image link does nothing; only a non-empty link without "http"
        // falls back to the fixed page.
        if (string.IsNullOrEmpty(_imageLinkURL)) return;
        if (!_imageLinkURL.Contains("http"))
        {
            Application.OpenURL(string.Format("http://games.example?r_gcode={0}&market={1}",
                DradevoInfoSettings.GameCode,
                DradevoInfoSettings.DradevoWebApiPlatformMarket
                ));
            return;
        }
        Application.OpenURL(ImageLinkURL);
    }
    public void OnButton_btn_close(GameObject btnobj)
    {
        MLog.Log("OnButton_btn_close");
        // The popup closes by its ENDING type in a new PopupInfo rather than by the stored
        // _PopupInfo.
        PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.ENDING }, gameObject);
    }
}
