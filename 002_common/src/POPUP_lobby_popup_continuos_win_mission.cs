/*
 * Lists the continuous-win missions as rows under a grid, with a countdown to expiry and the
 * player's win count. OnInitialized resolves the widgets, builds one row per mission from the
 * mission manager, then repositions the grid so the new rows are laid out. The expiry time and the
 * win count come from the last mission in the list. With no missions, the placeholder texts set in
 * InitComponent stay.
 */
using UnityEngine;
using System.Collections.Generic;

public class POPUP_lobby_popup_continuos_win_mission : POPUP_Base
{
    private UILabel                                         _lblTime;
    private UILabel                                         _lblWinCount;
    private UIGrid                                          _grid;
    private long                                            _expireTime;

    private GameObject                                      _prefab;
    /// <summary>
    /// Rows are keyed by mission iid, and Dictionary.Add throws if two missions share an iid.
    /// </summary>
    private Dictionary<string, ITEM_lobby_continuos_win_mission>     _dicMission = new Dictionary<string, ITEM_lobby_continuos_win_mission>();

    protected override void Awake()
    {
        _BindComponent = false;
        base.Awake();
    }

    private void InitComponent()
    {
        _prefab = ResourceManager.Load( "Prefab/ITEM_LOBBY_CONTINUOS_WIN_MISSION" ) as GameObject;

        _lblTime    = util.GetComponent<UILabel>( gameObject, "time/lblTime" );
        _lblTime.text = "Checking";

        _lblWinCount    = util.GetComponent<UILabel>( gameObject, "mywin/lblWinCount" );
        _lblWinCount.text = "0";

        _grid       = util.GetComponent<UIGrid>( gameObject, "reward/Panel/Grid" );

        UtilForNGUI.ButtonEventSet( this, "btn_close", OnButton_btn_close );

        BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_close", 0.0f, null );
    }

    public override void OnInitialized()
    {
        InitComponent();

        MakeItemList();

        _grid.Reposition();
    }

    private void MakeItemList()
    {
        _dicMission.Clear();

        MissionInfo lastMissionInfo = null;
        foreach ( MissionInfo info in GameGlobal.Instance()._missionManager.GetMissionList( MissionManager.Type.CONTINUOS_WIN_MISSION ) )
        {
            MakeMission( info );
            lastMissionInfo = info;
        }

        if ( lastMissionInfo == null )
            return;

        _expireTime = TimeManager.ToUTCTime( lastMissionInfo.expired );
        PlayExpiredTime();

        _lblWinCount.text = lastMissionInfo.cval.ToString();
    }

    private void MakeMission( MissionInfo info )
    {
        // Each row is a fresh instance of the loaded prefab with its script added at runtime. It
        // is moved onto the grid's layer and parented to the grid at unit scale.
        GameObject go = Instantiate( _prefab );
        ITEM_lobby_continuos_win_mission item = go.AddComponent<ITEM_lobby_continuos_win_mission>();

        item.Initialize( info );
        NGUITools.SetLayer( go, _grid.gameObject.layer );
        go.transform.parent = _grid.transform;
        go.transform.localScale = Vector3.one;
        _dicMission.Add( info.iid, item );
    }
    
    public void PlayExpiredTime()
    {
        // Reuses a Timer already on the label, so repeated calls do not add a second Timer
        // component.
        Timer timer           = _lblTime.gameObject.GetComponent<Timer>();
        if ( timer == null )  timer = _lblTime.gameObject.AddComponent<Timer>();

        // The remaining time is the expiry, converted to UTC, minus the current UTC time. The
        // callback writes each formatted string into the label.
        long expiredRemainTime = _expireTime - TimeManager.GetCurrntUTCTime();
        timer.SetTimer( expiredRemainTime, new System.Action<string>( PlayExpiredTimeCb ) );
    }

    void PlayExpiredTimeCb( string strTime )
    {
        _lblTime.text = strTime;
    }

    public void OnButton_btn_close( GameObject btnObj )
    {
        PopupManager.ClosePopupEx( _PopupInfo, this.gameObject );
    }
}
