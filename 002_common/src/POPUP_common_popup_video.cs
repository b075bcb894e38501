/*
 * Applies a seasonal background, opens the video-top popup with this popup's okAction passed on,
 * and hides this popup's own back board.
 */
using UnityEngine;

public class POPUP_common_popup_video : POPUP_Base
{
    UITexture _uiTextureBG;

    public override void OnInitialized()
    {
        base.OnInitialized();

        _uiTextureBG = util.GetComponent<UITexture>(gameObject, "title_bg");
        ResourceManager.SetSeasonalTexture(_uiTextureBG);
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OPTION_POPUP_VIDEO_TOP,
            okAction = _PopupInfo.okAction,
        });

        NGUITools.SetActive(transform.Find("back_board").gameObject, false);
    }
}
