/*
 * Shows a toast of the wallet's mileage against a maximum read from global data entry 10.
 * Initialize looks up the widgets by child path, redepths the panel and hides the animated pivot.
 * A coroutine then waits one frame, shows the pivot and calls Refresh. Refresh needs the widgets
 * found by Initialize. The button opens the luxury shop popup unless that popup is already up.
 */
using System.Collections;
using UnityEngine;

public class ToastLuxuryOnScene : MonoBehaviour
{
    private GameObject _goAni;
    private UIProgressBar _uiProgressBar;
    private UILabel _lblMileagePoint;

    private long _MAX_MILEAGE_VALUE = DataManager.instance._globalDataList[10].value;

    private void InitComponent()
    {
        _uiProgressBar = util.GetComponent<UIProgressBar>(gameObject, "Anchor/PivotAni/progress", false);
        _lblMileagePoint = util.GetComponent<UILabel>(gameObject, "Anchor/PivotAni/lblMileage", false);
        _goAni = util.Find(gameObject, "Anchor/PivotAni", false);
        UIEventListener.Get(util.Find(gameObject, "Anchor/PivotAni/btn_luxury", false)).onClick = this.OnButton_luxuryShop;
    }

    public void Initialize()
    {
        this.InitComponent();
        util.RedepthPanel(GetComponent<UIPanel>(), 4);
        _goAni.SetActive(false);

        // Stopping by name first means a repeated Initialize leaves only one refresh coroutine
        // pending.
        StopCoroutine("CoWaitAndRefresh");
        StartCoroutine("CoWaitAndRefresh");
    }

    private IEnumerator CoWaitAndRefresh()
    {
        yield return null;
        _goAni.SetActive(true);

        this.Refresh(GameGlobal.Instance().WalletInfo.mileage_value);
    }

    public void Refresh(float targetMileageValue)
    {
        // With 350 and a maximum of 1000, the label reads "[ec416d]350[-] / 1000", where only the
        // current value is NGUI-coloured.
        _lblMileagePoint.text = string.Format("[ec416d]{0}[-] / {1}", targetMileageValue, _MAX_MILEAGE_VALUE);
        UtilForNGUI.SetSliderValue(_uiProgressBar, targetMileageValue, _MAX_MILEAGE_VALUE);
    }



    private void OnButton_luxuryShop(GameObject goBtn)
    {
        POPUP_skillcard_popup_luxury popup = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();

        // A new popup is shown only when no luxury popup root exists, which avoids opening it
        // twice.
        if(popup == null)
        {
            PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP });
        }
        
    }

}
