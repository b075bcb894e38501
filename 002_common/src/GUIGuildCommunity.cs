/*
 * Builds the guild community panel from a prefab and fills three areas from GuildManager's cached
 * lists: a reusable member grid, a reusable board grid and the two newest history entries.
 * Initialize must be called before the panel is used. It wires components once, shows the panel
 * and draws history from the cache at once. It then requests history, board and member data,
 * asking for members only when that cache is empty, and redraws each area in the response
 * callback. Grid rows are filled on demand through the item-active callbacks, which index the same
 * GuildManager lists whose counts were passed to ResetPosition.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GUIGuildCommunity : MonoBehaviour
{
    private GUIguild            _owner;
    private bool                _initialized = false;

    /// <summary>
    /// Holds the child references looked up once in InitComponent; because it is a struct kept in a
    /// field, its members are assigned through _c directly.
    /// </summary>
    private struct Comp
    {
        public GameObject       _goHelp;
        public UIGridReuse      _gridReuseMember;
        public UIGridReuse      _gridReuseBoard;

        public ITEM_guild_history_list _itemHistory1;
        public ITEM_guild_history_list _itemHistory2;
    }
    private Comp                _c = new Comp();
    private GUIguild_popup_history _guiPopupHistory = null;

    /// <summary>
    /// Instantiates the community prefab under trParent and attaches this component; the caller
    /// still has to call Initialize.
    /// </summary>
    public static GUIGuildCommunity Create(Transform trParent)
    {
        var prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_UI_COMMUNITY") as GameObject;
        var goInstance = ResourceManager.Instantiate(prefab, trParent);
        return goInstance.AddComponent<GUIGuildCommunity>();
    }


    void InitComponent()
    {
        _c._goHelp = util.Find(gameObject, "list/btn_info/detail");

        //member list view
        {
            _c._gridReuseMember = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "list/ScrollView/grid"));
            _c._gridReuseMember._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_MEMBER_LIST") as GameObject;
            // The grid calls OnMemberGridItemActive with a row index and object as rows are shown,
            // so row contents are set on demand rather than all at once.
            _c._gridReuseMember.Initialize(OnMemberGridItemActive);            
        }

        //board list view
        {
            _c._gridReuseBoard = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "board/ScrollView/grid"));
            _c._gridReuseBoard._Prefab = ResourceManager.Load("Prefab/GUI/Guild/ITEM_GUILD_BOARD_LIST") as GameObject;
            _c._gridReuseBoard.Initialize(OnBoardGridItemActive);            
        }

        //history
        {
            var goPi = util.GetComponent<PrefabInstance>(gameObject, "history/PI_HISTORY_1");
            // The list component goes on the object held by the PrefabInstance, not on the
            // placeholder itself.
            _c._itemHistory1 = util.GetOrAddComponent<ITEM_guild_history_list>(goPi.Instance);
            _c._itemHistory1.Initialize();

            goPi = util.GetComponent<PrefabInstance>(gameObject, "history/PI_HISTORY_2");
            _c._itemHistory2 = util.GetOrAddComponent<ITEM_guild_history_list>(goPi.Instance);
            _c._itemHistory2.Initialize();

            _guiPopupHistory = util.Find(gameObject, "history_popup").AddComponent<GUIguild_popup_history>();
        }
        
        //button
        UIEventListener.Get(util.Find(gameObject, "board/title/btn_write/back")).onClick = OnButton_btn_board;
        UIEventListener.Get(util.Find(gameObject, "history/title/btn_more")).onClick = OnButton_btn_history;
        UIEventListener.Get(util.Find(gameObject, "list/btn_info")).onClick = OnButton_btn_help;
        UIEventListener.Get(util.Find(gameObject, "list/btn_info/detail/TouchClose/BC")).onClick = OnButton_btn_help;
    }

    public void Initialize(GUIguild guiGuild)
    {
        _owner = guiGuild;

        // Component lookup and listener wiring happen once, so later Initialize calls only refresh
        // data; running InitComponent again would add another GUIguild_popup_history component.
        if (!_initialized)
        {
            InitComponent();

            _initialized = true;
        }

        _guiPopupHistory.gameObject.SetActive(false);
        this.gameObject.SetActive(true);


        // Drawing from the cached history first shows earlier data right away, and the request's
        // callback redraws it when the reply arrives.
        RefreshHistory();
        GuildManager.instance.SendGuildHistory(() => RefreshHistory());

        GuildManager.instance.SendGuildBoardList(() => RefreshBoard()); 

        // An empty member cache is taken as not yet loaded; otherwise the cached list is shown
        // without a request.
        if (GuildManager.instance._lstGuildUserInfo.Count == 0)
        {
            GuildManager.instance.SendGuildUserInfoList((bool s) =>
            {
                // The reply can arrive after the panel is gone, so the callback stops when
                // util.Disconnected(this) is true.
                if (util.Disconnected(this))
                {
                    return;
                }

                RefreshUser();
            }, true);
        }
        else
        {
            RefreshUser();
        }
    }

    private void RefreshHistory()
    {
        if (util.Disconnected(this))
        {
            return;
        }

        var history = GuildManager.instance._lstGuildHistoryInfo;
        // Missing entries become null, e.g. with Count 1, info1 is history[0] and the second row
        // is refreshed with null.
        GuildHistoryInfo info1 = (history.Count > 0) ? history[0] : null;
        GuildHistoryInfo info2 = (history.Count > 1) ? history[1] : null;

        _c._itemHistory1.Refresh(info1);
        _c._itemHistory2.Refresh(info2);
    }


    private void RefreshUser()
    {
        if (util.Disconnected(this))
        {
            return;
        }

        _c._gridReuseMember.ResetPosition(GuildManager.instance._lstGuildUserInfo.Count);
    }

    private void RefreshBoard()
    {
        if (util.Disconnected(this))
        {
            return;
        }

        _c._gridReuseBoard.ResetPosition(GuildManager.instance._lstGuildBoardInfo.Count);

        // Stores the current UTC time under LAST_GUILD_BOARD_SEEN_TIME each time the board list is
        // redrawn.
        string strNowTime = TimeManager.GetCurrntUTCTime().ToString();
        PlayerPrefs.SetString(PlayerPrefsKey.LAST_GUILD_BOARD_SEEN_TIME, strNowTime);
    }

    private void OnMemberGridItemActive(int index, GameObject go)
    {
        var item = util.GetOrAddComponent<ITEM_guild_member_list>(go);
        // index is a position in _lstGuildUserInfo, in the range given by the count last passed to
        // ResetPosition.
        GuildUserInfo info = GuildManager.instance._lstGuildUserInfo[index];
        item.Initialize(info);
    }

    private void OnBoardGridItemActive(int index, GameObject go)
    {
        var item = util.GetOrAddComponent<ITEM_guild_board_list>(go);
        GuildBoardInfo info = GuildManager.instance._lstGuildBoardInfo[index];
        item.Initialize(info);
    }

    private void OnButton_btn_board(GameObject go)
    {
        // Opens the owner's write popup in board mode; its callback reloads the board grid.
        _owner._guiPopupWrite.Initialize(GUIguild_popup_write.TYPE.BOARD, () => RefreshBoard());
    }

    private void OnButton_btn_history(GameObject go)
    {
        _guiPopupHistory.Initialize();
    }

    private void OnButton_btn_help(GameObject go)
    {
        // Both the info button and the close area inside the detail panel call this toggle.
        bool on = _c._goHelp.activeSelf;
        _c._goHelp.SetActive(!on);
    }

}
