/*
 * Runs a slideshow shown before a Facebook login. It loads numbered screenshots into every
 * UITexture under Anchor/image, shows one at a time with a localized caption, and steps through
 * them with arrows clamped to the first and last image. OK replaces the popup with an OK/Cancel
 * confirm: its OK writes a PlayerPrefs flag and starts login on the current GUIlogin root, while
 * Cancel shows an FB_ARCADE_NOTIFICATION popup.
 */
using UnityEngine;

public class POPUP_common_popup_fb_arcade : POPUP_Base
{

    public POPUP_common_popup_fb_arcade()
    {
    }

    private int imageIndex;                         // 이미지 인덱스
    private UITexture[] images;                     // 이미지
    private UILabel comment;                        // 설명

    void Start()
    {

    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        imageIndex = 0;
        InitComponent();
    }

    void InitComponent()
    {
        // 이미지
        GameObject image = util.Find(gameObject, "Anchor/image");
        // The slide count comes from the prefab's children, so adding a UITexture there adds a
        // slide.
        images = image.GetComponentsInChildren<UITexture>();
        SetImageActive(imageIndex);


        // 튜토리얼 설명
        comment = util.GetComponent<UILabel>(gameObject, "Anchor/set_nick/label_comment");

        GameObject left = util.Find(gameObject, "Anchor/arrow/arrow_left");
        GameObject right = util.Find(gameObject, "Anchor/arrow/arrow_right");
        GameObject ok = util.Find(gameObject, "Anchor/btn_ok");

        UIEventListener.Get(left).onClick = OnButton_Left;
        UIEventListener.Get(right).onClick = OnButton_Right;
        UIEventListener.Get(ok).onClick = OnButton_Ok;

        LoadImage();
        SetImageActive(imageIndex);
        SetComment(imageIndex);
    }

    // 이미지 로드
    void LoadImage()
    {
        for (int i = 0; i < images.Length; i++)
        {
            // File names are 1-based with three digits, so index 0 loads
            // facebook_arcade_screenshot_001.
            string fileName = string.Format("facebook_arcade_screenshot_{0:000}", i + 1);
            string file = string.Format("{0}/facebook_arcade/{1}",StringManager.Instance().SpriteLocal, fileName);
            UtilForNGUI.SetTexture2(images[i], file);
        }
    }

    // 이미지 설정
    private void SetImageActive(int index)
    {
        // An out-of-range index leaves every image's active state unchanged.
        if (index >= 0 && index < images.Length)
        {
            for (int i = 0; i < images.Length; i++)
            {
                if (index == i)
                {
                    images[i].gameObject.SetActive(true);
                }
                else
                {
                    images[i].gameObject.SetActive(false);
                }
            }
        }
    }

    // 설명 설정
    void SetComment(int index)
    {
        // The key is built from imageIndex with a 1-based number, so slide 0 shows fb_notice_1.
        string key = string.Format("fb_notice_{0}", imageIndex + 1);
        comment.text = StringManager.Instance().GetString(key);
    }

    //◁ 버튼 클릭
    void OnButton_Left(GameObject btn)
    {
        // The index is decremented first and reset on underflow, so at slide 0 a click changes
        // nothing on screen.
        imageIndex--;
        if (imageIndex < 0)
        {
            imageIndex = 0;
            return;
        }
        SetImageActive(imageIndex);
        SetComment(imageIndex);
    }

    //▷ 버튼 클릭
    void OnButton_Right(GameObject btn)
    {
        // With three images, a click on slide 2 sets the index to 3, clamps it back to 2 and
        // returns without redrawing.
        imageIndex++;
        if (imageIndex >= images.Length)
        {
            imageIndex = images.Length - 1;
            return;
        }
        SetImageActive(imageIndex);
        SetComment(imageIndex);
    }

    // 확인 버튼 클릭
    void OnButton_Ok(GameObject btn)
    {
        PopupManager.CloseAndShowPopupEx(_PopupInfo, gameObject, new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            alwaysOnTop = true,
            message = StringManager.Instance().GetString("Fb_Start"),
            okAction = () => { Login(); },
            cancelAction = () => { Retry(); }
        });
    }

    // 로긴
    void Login()
    {
        // Login proceeds only when the popup belongs to a login scene whose current root is a
        // GUIlogin; otherwise the confirm's OK does nothing.
        LoginSceneMessage msg = _sceneMsg as LoginSceneMessage;
        if (msg == null)
            return;

        GUIlogin login = msg._CurrentRoot as GUIlogin;
        if (login != null)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.FACEBOOK_AUTH_NOTICE, 1);
            login.OnLoginProcessData();
        }
    }

    // 다시보기
    void Retry()
    {
        PopupManager.Instance.ShowPopup(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.FB_ARCADE_NOTIFICATION,
        });
    }


}
