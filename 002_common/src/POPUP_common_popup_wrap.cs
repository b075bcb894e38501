/*
 * Shows the agreement prompt one frame after the popup starts, stores on the shared controller
 * whether the user accepted it, and closes the popup once the prompt's callback reports back;
 * Initialize swaps the background for the seasonal texture.
 */
using UnityEngine;
using System.Collections;
using GodLib;

public class POPUP_common_popup_wrap : POPUP_Base
{
    UITexture _uiTexture;

    private IEnumerator Start()
    {
        yield return null;
        // 약관 동의서 확인
        DradevoController.instance.ShowClickWrap(wrapCallback);

    }

    public override void Initialize()
    {
        base.Initialize();

        _uiTexture = util.GetComponent<UITexture>(gameObject, "Anchor/Background");
        ResourceManager.SetSeasonalTexture(_uiTexture);
    }
    void wrapCallback(bool successWrap, DradevoException exception)
    {
        if (successWrap)
        {
            MLog.Log("Warp(Eula) : " + successWrap);
        }
        else
        {
            MLog.Log("ShowClickWrap Error = " + exception.getErrorMessage());
        }

        // Written on both outcomes, so a failed prompt leaves the flag false.
        DradevoController.instance.isAllowedEULA = successWrap;

        PopupManager.ClosePopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.WRAP }, gameObject);
    }
}
