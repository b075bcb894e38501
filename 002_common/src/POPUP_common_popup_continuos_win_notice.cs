/*
 * Shows a win-streak notice in one of two layouts and closes itself once a little over two seconds
 * have passed. SetPopupArg must run before OnInitialized, because OnInitialized reads the stored
 * Arg to fill both count labels and to choose which layout is visible. Update then adds up frame
 * time until it asks the popup manager to close this popup.
 */
using UnityEngine;

public class POPUP_common_popup_continuos_win_notice : POPUP_Base
{
    public class Arg
    {
        public int type;
        public int winCount;
    }

    private GameObject              _goType1;
    private GameObject              _goType2;
    private UILabel                 _lblWinCount_type1;
    private UILabel                 _lblWinCount_type2;
    private Arg                     _arg;
    private float                   _time;
    /// <summary>
    /// Cleared once the close is requested, so Update stops counting and does not ask to close the
    /// same popup again on later frames.
    /// </summary>
    private bool                    _isEnable = true;

    public override void OnInitialized()
    {
        InitComponent();

        _lblWinCount_type1.text = StringManager.Instance().GetSpecialString( "MISSION_CONTINUOS_WIN_COUNT", _arg.winCount );		
        _lblWinCount_type2.text = StringManager.Instance().GetSpecialString( "MISSION_CONTINUOS_WIN_COUNT", _arg.winCount );

        // Any type other than 1, including 0, shows the second layout.
        if ( _arg.type == 1 )
        {
            _goType1.SetActive( true );
            _goType2.SetActive( false );
        }
        else
        {
            _goType1.SetActive( false );
            _goType2.SetActive( true );
        }
    }

    public override void SetPopupArg( object arg )
    {
        base.SetPopupArg( arg );

        _arg = (Arg)arg;
    }


    private void InitComponent()
    {
        _goType1 = util.Find( gameObject, "AnchorBottom/type1", false );
        _goType2 = util.Find( gameObject, "AnchorBottom/type2", false );

        _lblWinCount_type1 = util.GetComponent<UILabel>( gameObject, "AnchorBottom/type1/num_win" );
        _lblWinCount_type2 = util.GetComponent<UILabel>( gameObject, "AnchorBottom/type2/num_win" );
    }

    void Update()
    {
        if ( !_isEnable )
            return;

        _time += Time.deltaTime;
        if ( _time > 2.0f )
        {
            PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
            _isEnable = false;
        }
    }
}
