/*
 * Builds and refreshes the lobby screen. The first Initialize attaches a panel component to each
 * named child object and instantiates the widget popup under its pivot. Every call after that
 * re-initializes the right menu, refreshes missions and then runs Refresh, which passes the
 * refresh to each panel. Refresh also caches the two tournament buttons from the center info
 * panel, so the tournament icon methods depend on Refresh having run at least once. ShowPopupStamp
 * waits one frame and then picks which stamp popup to open.
 */
using UnityEngine;

public class GUIlobby : UIRootEx // 로비
{
    /// <summary>
    /// Holds the panel components that InitComponent creates; they are filled once and read by
    /// Refresh and the tournament methods.
    /// </summary>
    public class Comp
    {
        public GUILobbyUserInfo _guiUserInfo;
        public GUILobbyGameCenter _guiGameCenter;
        public GUILobbyCenterInfo _guiCenterInfo;
        public GUILobbyRightMenu _guiRightMenu;
        public GUILobbySideMenu _guiSideMenu;
        public GUILobbyImageNotice _guiImageNotice;
        public GUILobbyMissionInfo _guiMissionInfo;
        public GUILobbyWidgetMenu _guiWidgetMenu;
        public GUIInterLeagueLobbyButton _guiInterLeagueLobbyButton;
    }

    /// <summary>
    /// Guards InitComponent, because a second run would add duplicate components and a second popup
    /// instance.
    /// </summary>
    bool _initComponent = false;
    public bool _isEntireTournament = false;
    /// <summary>
    /// Stays null until Refresh copies it from the center info panel, so ActiveTournamentIcon
    /// throws if called before Refresh.
    /// </summary>
    public GUITournamentLobbyButton _tournamentButton;

    public bool _isEntireLeagueTournament = false;
    public GUILeagueTournamentLobbyButton _leagueTournamentButton;

    public Comp _c = new Comp();

    /// <summary>
    /// Most panels are added to the child found at each path, but the right menu goes on the root
    /// object itself.
    /// </summary>
    void InitComponent()
    {
        _c._guiUserInfo = util.Find(gameObject, "AnchorTopLeft/user_info").AddComponent<GUILobbyUserInfo>();
        _c._guiGameCenter = util.Find(gameObject, "AnchorTopLeft/game_center").AddComponent<GUILobbyGameCenter>();
        _c._guiCenterInfo = util.Find(gameObject, "Anchor").AddComponent<GUILobbyCenterInfo>();
        _c._guiRightMenu = gameObject.AddComponent<GUILobbyRightMenu>();
        _c._guiSideMenu = util.Find(gameObject, "AnchorBottomLeft/widget_menu").AddComponent<GUILobbySideMenu>();
        _c._guiImageNotice = util.Find(gameObject, "AnchorTopRight/grp_notice").AddComponent<GUILobbyImageNotice>();
        _c._guiMissionInfo = util.Find(gameObject, "AnchorBottom").AddComponent<GUILobbyMissionInfo>();
		PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "AnchorBottomLeft/interleague");
		// Must run before Instance is read, because the interleague button component is taken from
		// that instance.
		prefabInstance.Initialize();
		_c._guiInterLeagueLobbyButton = prefabInstance.Instance.GetOrAddComponent<GUIInterLeagueLobbyButton>();
		_c._guiInterLeagueLobbyButton.Initialize();

        // popup
        GameObject widgetPopupPivot = util.Find(gameObject, "Anchor/widget_popup_pivot");
        // The popup prefab is instantiated under the pivot with the pivot's layer, and it starts
        // hidden.
        GameObject popupPrefab = ResourceManager.Load("Prefab/LOBBY_POPUP_WIDGET") as GameObject;
        GameObject popupObject = ResourceManager.Instantiate(popupPrefab, widgetPopupPivot.transform, widgetPopupPivot.layer, false);
        _c._guiWidgetMenu = popupObject.GetOrAddComponent<GUILobbyWidgetMenu>();
        popupObject.SetActive(false);
    }

    public void Initialize()
    {
        if (_initComponent == false)
        {
            InitComponent();
            _initComponent = true;

            // notice
            _c._guiImageNotice.Initialize();
            // The notice panel's visibility follows a util check that is made only once, on the
            // first Initialize.
            _c._guiImageNotice.gameObject.SetActive(util.IsShowInReview());
        }

        // Runs on every Initialize. It also hides grp_notice, which is the same object the notice
        // panel sits on.
        if (util.IsAppleReview())
        {
            util.Find(gameObject, "AnchorTopRight/grp_notice").SetActive(false); 
            util.Find(gameObject, "AnchorTopRight/sale_event").SetActive(false);
        }

        _c._guiRightMenu.Initialize();
        // User missions are refreshed before Refresh redraws the mission panel.
        GameGlobal.Instance()._missionManager.RefreshUserMission();
        Refresh();
    }

    public void Refresh()
    {
        // Unity's == returns true for a destroyed object, so a destroyed or inactive lobby skips
        // every panel refresh.
        if (gameObject == null || gameObject.activeSelf == false) return;

        _c._guiUserInfo.Refresh();
        _c._guiGameCenter.Refresh();
        _c._guiCenterInfo.Refresh();
        _c._guiRightMenu.Refresh();      
        _c._guiSideMenu.Refresh();
        _c._guiMissionInfo.Refresh();
        _c._guiWidgetMenu.RefreshNew();
        _c._guiInterLeagueLobbyButton.Refresh();

        //Tournament
        _tournamentButton = _c._guiCenterInfo._guiTournamentLobbyButton;
        _leagueTournamentButton = _c._guiCenterInfo._guiLeagueTournamentLobbyButton;
    }


    #region Tournament
    public void ActiveTournamentIcon()
    {
        _tournamentButton.gameObject.SetActive(true);
        _tournamentButton.ActiveAnimation();
    }

    public void RefreshTournament()
    {
        _c._guiCenterInfo.RefreshTournament();
    }
    #endregion

    #region LeagueTournament
    public void ActiveLeagueTournamentIcon()
    {
        // Returns without showing the icon when ladder_grade is at or above BATCH, or equals NONE.
        // Only a grade below BATCH that is not NONE shows it.
        if (GameGlobal.Instance().gameRecordInfo.ladder_grade >= (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH || GameGlobal.Instance().gameRecordInfo.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE)
            return;

        _leagueTournamentButton.gameObject.SetActive(true);
        _leagueTournamentButton.ActiveAnimation();
    }

    public void RefreshLeagueTournament()
    {
        _c._guiCenterInfo.RefreshLeagueTournament();
    }
    #endregion

    public void ShowPopupStamp()
    {
        util.StartSingleCoroutine(this, Co_PopupStamps());
    }

    private System.Collections.IEnumerator Co_PopupStamps()
    {
        yield return null;

        // The comeback stamp popup opens only for a comeback user when IsTimeCombackStamp is
        // false. Every other case opens the regular STAMP popup.
        if (util.IsCombackStampUser())
        {
            if (GameGlobal.Instance().IsTimeCombackStamp() == false)
            {
                PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.COMEBACK_STAMP });
            }
            else
            {
                PopupManager.Instance.ShowPopup(new PopupInfo() { popupType = PopupManager.POPUPTYPE.STAMP });
            }
        }
        else
        {
            PopupManager.Instance.ShowPopup(new PopupInfo() { popupType = PopupManager.POPUPTYPE.STAMP });
        }
    }

    public void ShowRecommendMark()
    {
    }
}
