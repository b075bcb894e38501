/*
 * Shows the player's gacha mileage against a global maximum, as a label and a progress bar, with a
 * button that opens the luxury shop popup. OnInitialized resolves the child widgets and then calls
 * Refresh with the wallet's current mileage. Refresh can be called again later with a new value.
 */
using UnityEngine;

public class POPUP_common_toast_luxury_on_scene : POPUP_Base
{
    private UIProgressBar				_uiProgressBar;
    private UILabel                     _lblMileagePoint;
    /// <summary>
    /// Read from the global data table once, when the instance is created, and copied as a long.
    /// </summary>
    private long                        _MAX_MILEAGE_VALUE = DataManager.instance._globalDataList[(int)GLOBAL_DATA_TYPE.GACHA_MILEAGE_MAX_VALUE].value;

    protected override void Awake()
    {
        _BindComponent = false;
        base.Awake();
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        Refresh( GameGlobal.Instance().WalletInfo.mileage_value );
    }

    private void InitComponent()
    {
        _uiProgressBar	= util.GetComponent<UIProgressBar>( gameObject, "Anchor/PivotAni/progress" );
        _lblMileagePoint= util.GetComponent<UILabel>( gameObject, "Anchor/PivotAni/lblMileage" );

        UIEventListener.Get( util.Find( gameObject, "Anchor/PivotAni/btn_luxury", false ) ).onClick = OnButton_luxuryShop;
    }

    public void Refresh( float targetMileageValue )
    {
        _lblMileagePoint.text	= string.Format("[ec416d]{0}[-] / {1}", targetMileageValue, _MAX_MILEAGE_VALUE);

        UtilForNGUI.SetSliderValue( _uiProgressBar, targetMileageValue, _MAX_MILEAGE_VALUE );
    }

    private void OnButton_luxuryShop( GameObject goBtn )
    {
        POPUP_skillcard_popup_luxury popup = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
        // The shop popup is opened only when none is already open, so repeated taps do not stack
        // copies.
        if ( popup == null )
        {
            PopupManager.ShowPopupEx( new PopupInfo
                                    {
                                        popupType = PopupManager.POPUPTYPE.LUXURY_SHOP
                                    });
        }
    }
}
