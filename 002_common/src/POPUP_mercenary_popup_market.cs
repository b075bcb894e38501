/*
 * Runs a two-tab popup for a mercenary market: one tab lists players registered as mercenaries,
 * the other lists guilds that have sent the player a request. Switching tabs goes through SetTab,
 * which resets the sort options and starts a coroutine. That coroutine sends a GuildManager
 * request and polls a wait flag each frame until the callback clears it. The results are merged
 * into a raw list with duplicates dropped, and then filtered and sorted into a second list. The
 * reusable grid reads that second list by row index in its item callbacks. Background coroutines
 * keep paging in more data until the tab changes, while the register and withdraw buttons change
 * the shared MercenaryInfo.state and patch the local mercenary list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class POPUP_mercenary_popup_market : POPUP_Base
{
    /// <summary>
    /// Holds the two sort-highlight objects. Each Select method shows exactly one of them and hides
    /// the other.
    /// </summary>
    public class SortActivateData
    {
        public GameObject _goSelectRegistDate;
        public GameObject _goSelectLevelRank;

        public void SelectRegistData()
        {
            _goSelectRegistDate.SetActive(true);
            _goSelectLevelRank.SetActive(false);
        }

        public void SelectLevelRanking()
        {
            _goSelectRegistDate.SetActive(false);
            _goSelectLevelRank.SetActive(true);
        }
    }
	
    /// <summary>
    /// Groups the nation-filter button, its drop-down list and the grid of flags shown inside that
    /// list.
    /// </summary>
    public class NationSelectData
    {
        public GameObject _goSelectNation;
        public GameObject _goNationList;
        public UIGridReuse _nationalFlagGrid;
    }
	
    /// <summary>
    /// Wraps the view objects of one tab, and the popup keeps one instance per tab. Init must run
    /// first because every other method reads the children it finds. The sort-highlight methods
    /// also need the objects handed in through InitSortSelectUI.
    /// </summary>
    public class MarketUIData
    {
        public GameObject _goRoot;
        public GameObject _goSort;
        public GameObject _goList;
        public UIGridReuse _uiGrid;
        public GameObject _goEmpty;

        private NationSelectData _nationData = new NationSelectData();
        private SortActivateData _sortActivateData = new SortActivateData();

        /// <summary>
        /// Finds the panel's children by fixed paths under the tab root and starts with the list
        /// and sort bar shown and the empty panel hidden. The row prefab is loaded from
        /// strListPrefab, and cbItemActive is called with a row index and the row object whenever
        /// the grid fills a row. ResetPosition(0) starts the grid with no rows until data arrives.
        /// </summary>
        public void Init(GameObject go, string strListPrefab, Action<int, GameObject> cbItemActive)
        {
            _goRoot = go;
			
            _goEmpty = util.Find(go, "empty");
            _goEmpty.SetActive(false);
			
            _goList = util.Find(go, "ScrollView");
            _goList.SetActive(true);
			
            _goSort = util.Find(go, "sort");
            _goSort.SetActive(true);

            _uiGrid = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "ScrollView/Grid"));
            _uiGrid._Prefab = ResourceManager.Load(strListPrefab) as GameObject;
            _uiGrid.Initialize(cbItemActive);
            _uiGrid.ResetPosition(0);

            _nationData._goNationList = util.Find(go, "sort/nation/list");
            _nationData._nationalFlagGrid = util.GetOrAddComponent<UIGridReuse>(util.Find(go, "sort/nation/list/ScrollView/Grid"));
            _nationData._nationalFlagGrid._Prefab = ResourceManager.Load("Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MARKET_NATION_LIST") as GameObject;
            // The nation drop-down starts closed and is opened only by the nation button.
            _nationData._goNationList.SetActive(false);

            _nationData._goSelectNation = util.Find(go, "sort/nation/btn_nation");
        }
        
        /// <summary>
        /// Every call in this class passes only the count, so the grid always goes through
        /// ResetPosition with the new row count.
        /// </summary>
        public void RefreshList(int listCount, bool resetPosition = true)
        {
            if (resetPosition == true)
            {
                _uiGrid.ResetPosition(listCount);
            }
            else
            {
                _uiGrid.Refresh(listCount);
            }
        }

        /// <summary>
        /// Called after a search hit. moveIndex is the row index in the list that the grid is
        /// currently drawing.
        /// </summary>
        public void MoveList(int moveIndex)
        {
            _uiGrid.MoveToLineImmediately(moveIndex);
        }

        /// <summary>
        /// Must follow Init, which finds the flag grid and the nation button. listCount is the
        /// number of flags, and each flag row is built through cbItemActive.
        /// </summary>
        public void InitNationFlagSort(int listCount, Action<int, GameObject> cbItemActive)
        {
            _nationData._nationalFlagGrid.Initialize(cbItemActive);
            _nationData._nationalFlagGrid.ResetPosition(listCount);
            UIEventListener.Get(_nationData._goSelectNation).onClick = OnButton_btn_nation;
        }

        /// <summary>
        /// Clears the sort highlight before opening the flag list. Because the list has just been
        /// activated, the grid is reset and the arrow turns to the up sprite.
        /// </summary>
        private void OnButton_btn_nation(GameObject go)
        {
            NoneSortSelect();
            NationListOnOff(true);

            UISprite sprite = util.GetComponent<UISprite>(_nationData._goSelectNation, "arrow_updown");
            if (_nationData._goNationList.activeSelf == true)
            {
                _nationData._nationalFlagGrid.ResetPosition();
                sprite.spriteName = "Skill_sort_up";
            }
            else
            {
                sprite.spriteName = "Skill_sort_down";
            }
        }

        public void NationListOnOff(bool flag)
        {
            _nationData._goNationList.SetActive(flag);
        }

        /// <summary>
        /// Shows the chosen flag's texture and its localized name on the nation button. The texture
        /// name is built from the flag's resourcePath.
        /// </summary>
        public void SetSelectNation(NationalFlagInfo nationalFlagInfo)
        {
            string strName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
            UITexture flag = util.GetComponent<UITexture>(_nationData._goSelectNation, "national_flag/flag");
            UtilForNGUI.SetTexture2(flag, strName);

            UILabel label = util.GetComponent<UILabel>(_nationData._goSelectNation, "label");
            label.text = StringManager.Instance().GetString(nationalFlagInfo.stringIndex);
        }

        /// <summary>
        /// Supplies the highlight objects that NoneSortSelect and the two Select methods switch on
        /// and off.
        /// </summary>
        public void InitSortSelectUI(GameObject goLevelRank, GameObject goRegistDate)
        {
            _sortActivateData._goSelectLevelRank = goLevelRank;
            _sortActivateData._goSelectRegistDate = goRegistDate;
        }

        public void NoneSortSelect()
        {
            _sortActivateData._goSelectLevelRank.SetActive(false);
            _sortActivateData._goSelectRegistDate.SetActive(false);
        }

        public void SelectSortLevelRanking()
        {
            _sortActivateData._goSelectLevelRank.SetActive(true);
            _sortActivateData._goSelectRegistDate.SetActive(false);
        }

        public void SelectSortRegistData()
        {
            _sortActivateData._goSelectLevelRank.SetActive(false);
            _sortActivateData._goSelectRegistDate.SetActive(false);
        }

        /// <summary>
        /// flag shows or hides the whole panel, and isEmpty swaps the sort bar and list for the
        /// empty panel. For example, SetOn(true, true) shows the root with only the empty panel
        /// visible. SetOn(false) still sets the children, but nothing under the hidden root is
        /// visible.
        /// </summary>
        public void SetOn(bool flag, bool isEmpty = false)
        {
            _goRoot.SetActive(flag);
            _goSort.SetActive(!isEmpty);
            _goList.SetActive(!isEmpty);
            _goEmpty.SetActive(isEmpty);
        }
    }

    /// <summary>
    /// NONE is the starting value of _currentTabType. Because of that, the first SetTab(MERCENARY)
    /// call is not skipped by SetTab's same-tab check.
    /// </summary>
    public enum TabType
    {
        NONE,
        MERCENARY,
        GUILD,
    }

    /// <summary>
    /// REGIST keeps the server's order (possibly reversed). LEVEL orders mercenaries by level and
    /// guilds by rank. CONTRIBUTE_POINT only filters and does not reorder.
    /// </summary>
    private enum SortType
    {
        REGIST,
        LEVEL,
        CONTRIBUTE_POINT,
    }

    /// <summary>
    /// Page size for mercenary requests. A page with fewer entries marks the end of the list, and a
    /// first page with at least this many starts background paging.
    /// </summary>
    private const int REQ_MERCENARY_COUNT = 500;
    /// <summary>
    /// Number of guild-info lookups done per batch, both in the first load and in each background
    /// batch.
    /// </summary>
    private const int REQ_REQUESTED_GUILD_COUNT = 20;

    /// <summary>
    /// Values of GameGlobal MercenaryInfo.state. IDLE shows the register button, CANCEL shows the
    /// withdraw button, and HIRE makes the guild tab show its empty panel.
    /// </summary>
    private const int MERCENARY_STATE_IDLE = 0;
    private const int MERCENARY_STATE_CANCEL = 1;
    private const int MERCENARY_STATE_HIRE = 2;
	
    private TabType _currentTabType;
    private SortType _currentSortType = SortType.REGIST;
	
    private UIDefine.BtnTab _btnTabMercenary = new UIDefine.BtnTab();
    private UIDefine.BtnTab _btnTabGuild = new UIDefine.BtnTab();

    private MarketUIData _marketUIDataMercenary = new MarketUIData();
    /// <summary>
    /// Raw mercenary entries in arrival order, with duplicates dropped by userkey. Filters and
    /// sorts always rebuild _sortMercenaryList from this list.
    /// </summary>
    private List<GuildMercenaryUserInfo> _mercenaryList = new List<GuildMercenaryUserInfo>();
    /// <summary>
    /// Rows the mercenary grid draws. Item callbacks index straight into this list, so it must be
    /// rebuilt before every RefreshList call.
    /// </summary>
    private List<GuildMercenaryUserInfo> _sortMercenaryList = new List<GuildMercenaryUserInfo>();
    private MarketUIData _marketUIDataGuild = new MarketUIData();
    /// <summary>
    /// Seqs of the guilds that sent a request, in arrival order. _requestedGuildInfoList is filled
    /// by looking these up one at a time, skipping lookups that return null, so it can be shorter
    /// than this list.
    /// </summary>
    private List<long> _requestedGuildSeqList = new List<long>();
    private List<GuildInfo> _requestedGuildInfoList = new List<GuildInfo>();
    private List<GuildInfo> _sortRequestedGuildInfoList = new List<GuildInfo>();

    /// <summary>
    /// Page index for mercenary requests. It stays at -1 until a mercenary tab load sets it to 0.
    /// </summary>
    private int _reqMercenaryListPageIndex = -1;
    /// <summary>
    /// Position in _requestedGuildSeqList where background guild lookups resume.
    /// </summary>
    private int _reqRequestedGuildSeqListIndex = -1;

    /// <summary>
    /// Built from the national flag dictionary's values. Its order fixes the row indices of the
    /// flag grid.
    /// </summary>
    private List<NationalFlagInfo> _nationalFlagInfoList = null;
    /// <summary>
    /// mcc used by the nation filter. 0 turns the filter off, and any other value keeps only
    /// entries with that mcc.
    /// </summary>
    private int _nationalFlagSortMcc = 0;
    /// <summary>
    /// Direction of the registration order. 1 keeps the server order with a down arrow, and 0
    /// reverses the list with an up arrow.
    /// </summary>
    private int _registAscendDescend = 1;
    /// <summary>
    /// Direction of the level or rank sort. 0 sorts ascending with an up arrow, and 1 sorts
    /// descending with a down arrow.
    /// </summary>
    private int _levelRankAscendDescend = 0;
    /// <summary>
    /// Upper bound, exclusive, on prevweek_guildgame_point for the mercenary filters. long.MaxValue effectively
    /// disables the filter.
    /// </summary>
    private long _contributePivotValue = long.MaxValue;
    /// <summary>
    /// Row index of the last search hit. Item callbacks mark the row whose index equals this value,
    /// and -1 marks none.
    /// </summary>
    private int _searchIndex = -1;
	
    private GameObject _goRegister = null;
    private GameObject _goWithDraw = null;

    /// <summary>
    /// Each wait flag is set just before a request and cleared in its callback. Coroutines yield a
    /// frame at a time while the flag is true.
    /// </summary>
    private bool _waitRequestGuildList = false;
    /// <summary>
    /// Set once a mercenary page comes back shorter than REQ_MERCENARY_COUNT, or comes back null.
    /// It ends PostRequestMercenaryList's loop.
    /// </summary>
    private bool _getAllMercenaryList = false;
    private bool _waitMercenaryList = false;

    private long[] _testRequestedGuildList = new long[] { 78819, 68819, 68818, 68817, 68816, 68813, 68812, 68805, 68803, 68801, 68800, 68799, 68796, 68795, 68793, 68791, 68790, 58809, 58808, 58804, 58802, 58801, 58800, 58798, 58796, 58795, 58794
        , 58793, 58792, 58791, 58790, 58789, 58787, 58785, 58783, 58781, 58780, 58779, 58778, 58777, 58775, 58774, 58773, 58771, 38773, 38772, 38771, 38770, 38769, 38768, 38767, 38766, 38765, 38764, 38763, 38762, 38761, 38760, 38759, 38758
        , 38757, 38756, 38755, 38754, 38753, 38752, 38751, 38750, 38749, 38748, 38747, 38746, 38745, 38744, 38743, 38742, 38741, 38740, 38739, 38738, 38737, 38736, 38735, 38734, 38733, 38732, 38731, 38730, 38729, 38728, 38727, 38726
        , 38725, 38724, 38723, 38722, 38721, 38720, 38719, 38718, };

    /// <summary>
    /// Filled by TestData with one made-up entry per national flag.
    /// </summary>
    private List<GuildMercenaryUserInfo> _testMercenaryList = new List<GuildMercenaryUserInfo>();

    /// <summary>
    /// Order matters here: the UI objects and handlers are set up before Show starts loading the
    /// first tab.
    /// </summary>
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        Show();
    }

    /// <summary>
    /// The flag list must exist before TestData, InitMercenaryUI and InitRequestGuildUI, because
    /// all three read its Count.
    /// </summary>
    private void InitComponent()
    {
        ClearSortOption();
        _nationalFlagInfoList = new List<NationalFlagInfo>(DataManager.instance._dicNationalFlag.Values);
        TestData();
        InitMercenaryUI();
        InitRequestGuildUI();

        _btnTabMercenary.Init(util.Find(gameObject, "tab/tab_mercenary"));
        _btnTabGuild.Init(util.Find(gameObject, "tab/tab_guild"));
        UIEventListener.Get(_btnTabMercenary._Go).onClick = OnButton_btn_mercenary_tab;
        UIEventListener.Get(_btnTabGuild._Go).onClick = OnButton_btn_guild_tab;

        _goRegister = util.Find(gameObject, "btn_register");
        // The register and withdraw buttons start hidden, and Show then reveals at most one of
        // them according to MercenaryInfo.state.
        _goRegister.SetActive(false);
        UIEventListener.Get(_goRegister).onClick = OnButton_btn_register;

        _goWithDraw = util.Find(gameObject, "btn_withdraw");
        _goWithDraw.SetActive(false);
        UIEventListener.Get(_goWithDraw).onClick = OnButton_btn_withdraw;

        UIEventListener.Get(util.Find(gameObject, "btn_ranking")).onClick = OnButton_btn_ranking;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        // The back button calls the close handler by its method name, so renaming
        // OnButton_btn_close also requires changing this string.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    /// <summary>
    /// Makes one entry per flag with values derived from the loop index. For example, i = 3 gives
    /// userkey 3, exp 3000, diceID 4 and a point value of 30000000.
    /// </summary>
    private void TestData()
    {
        for (int i = 0; i < _nationalFlagInfoList.Count; i++)
        {
            GuildMercenaryUserInfo mercenaryUserInfo = new GuildMercenaryUserInfo();
            mercenaryUserInfo.userInfo.userkey = i;
            mercenaryUserInfo.userInfo.mcc = _nationalFlagInfoList[i].mcc;
            mercenaryUserInfo.userInfo.exp = i * 1000;
            mercenaryUserInfo.userInfo.nickname = string.Empty + i;
            mercenaryUserInfo.diceID = i + 1;
            mercenaryUserInfo.prevweek_guildgame_point = i * 10000000;
            mercenaryUserInfo.comment = string.Empty + i;
            _testMercenaryList.Add(mercenaryUserInfo);
        }
    }
	
    /// <summary>
    /// Restores the defaults: registration order in server order, no nation filter, ascending
    /// level, no contribution cap and no search hit. Called on each tab switch and before each
    /// search.
    /// </summary>
    private void ClearSortOption()
    {
        _currentSortType = SortType.REGIST;
        _nationalFlagSortMcc = 0;
        _registAscendDescend = 1;
        _levelRankAscendDescend = 0;
        _contributePivotValue = long.MaxValue;
        _searchIndex = -1;
    }

    /// <summary>
    /// Both arrows start with the up sprite, and SetTab later sets them again from the sort fields.
    /// The nickname button opens the mercenary search popup.
    /// </summary>
    private void InitMercenaryUI()
    {
        _marketUIDataMercenary.Init(util.Find(gameObject, "mercenary"), "Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MARKET_MERCENARY_LIST", OnMercenaryGridItemActive);
        _marketUIDataMercenary.InitNationFlagSort(_nationalFlagInfoList.Count, OnGridNationalItemActive);

        UISprite spriteRegistDate = util.GetComponent<UISprite>(gameObject, "mercenary/sort/btn_date/arrow_updown");
        spriteRegistDate.spriteName = "Skill_sort_up";
        UIEventListener.Get(util.Find(gameObject, "mercenary/sort/btn_date")).onClick = OnButton_btn_date;

        UISprite spriteLevelRank = util.GetComponent<UISprite>(gameObject, "mercenary/sort/btn_level/arrow_updown");
        spriteLevelRank.spriteName = "Skill_sort_up";
        UIEventListener.Get(util.Find(gameObject, "mercenary/sort/btn_level")).onClick = OnButton_btn_levelrank;

        UIGrid grid = util.GetOrAddComponent<UIGrid>(util.Find(gameObject, "mercenary/sort/point/list/grid"));
        
        UIEventListener.Get(util.Find(gameObject, "mercenary/sort/btn_nickname")).onClick = OnButton_btn_search;
    }

    /// <summary>
    /// The guild panel names its rank button btn_ranking where the mercenary panel uses btn_level.
    /// Both are wired to the same handlers, which act on whichever tab is current.
    /// </summary>
    private void InitRequestGuildUI()
    {
        _marketUIDataGuild.Init(util.Find(gameObject, "guild"), "Prefab/GUI/Guild/Mercenary/MERCENARY_POPUP_MARKET_GUILD_LIST", OnRequestedGuildGridItemActive);
        _marketUIDataGuild.InitNationFlagSort(_nationalFlagInfoList.Count, OnGridNationalItemActive);

        UISprite spriteRegistDate = util.GetComponent<UISprite>(gameObject, "guild/sort/btn_date/arrow_updown");
        spriteRegistDate.spriteName = "Skill_sort_up";
        UIEventListener.Get(util.Find(gameObject, "guild/sort/btn_date")).onClick = OnButton_btn_date;

        UISprite spriteLevelRank = util.GetComponent<UISprite>(gameObject, "guild/sort/btn_ranking/arrow_updown");
        spriteLevelRank.spriteName = "Skill_sort_up";
        UIEventListener.Get(util.Find(gameObject, "guild/sort/btn_ranking")).onClick = OnButton_btn_levelrank;

        UIEventListener.Get(util.Find(gameObject, "guild/sort/btn_search")).onClick = OnButton_btn_search;

        // The empty panel's guild button closes this popup and moves to the guild screen.
        UIEventListener.Get(util.Find(_marketUIDataGuild._goEmpty, "btn_guild")).onClick = OnButton_btn_move_guild;
    }

    private IEnumerator SetTab(TabType tabType)
    {
        // The guild tab is refused while MercenaryInfo.state is 0 (idle, not registered). The toast
        // tells the player to register first.
        if (tabType == TabType.GUILD && GameGlobal.Instance().MercenaryInfo.state == MERCENARY_STATE_IDLE)
        {
            PopupManager.ShowToastID("REGISTER_MERCENARY");
            yield break;
        }

        // Selecting the tab that is already open returns without reloading. _currentTabType is
        // changed before loading starts, so background coroutines of the old tab see the change
        // and stop.
        if (_currentTabType != tabType)
        {
            _currentTabType = tabType;
        }
        else
        {
            yield break;
        }
        
        // After ClearSortOption, _registAscendDescend is 1 and _levelRankAscendDescend is 0. The
        // two arrow updates therefore show down on the date button and up on the level or rank
        // button.
        ClearSortOption();
        SetSelectNation();
        SetSelectRegistDateUI();
        SetSelectLevelRankUI();

        if (_currentTabType == TabType.MERCENARY)
        {
            yield return StartCoroutine(SetMercenaryTab());
        }
        else
        {
            yield return StartCoroutine(SetRequestedGuildTab());
        }
    }

    /// <summary>
    /// Switches the panels first, then loads page 0 and waits for it. Entries are merged by
    /// userkey, so repeated keys from the server are kept once.
    /// </summary>
    private IEnumerator SetMercenaryTab()
    {
        _btnTabGuild.SetOn(false);
        _marketUIDataGuild.SetOn(false);

        _btnTabMercenary.SetOn(true);
        _marketUIDataMercenary.SetOn(true);

        _mercenaryList.Clear();
        _reqMercenaryListPageIndex = 0;

        _waitMercenaryList = true;
        GuildManager.instance.SendMercenaryMerket((mercenaryUserList) =>
        {
            if (util.Disconnected(this))
            {
                return;
            }

            _waitMercenaryList = false;
            if (mercenaryUserList != null)
            {
                for (int i = 0; i < mercenaryUserList.Count; i++)
                {
                    if (_mercenaryList.Exists(x => x.userInfo.userkey == mercenaryUserList[i].userInfo.userkey) == false)
                    {
                        _mercenaryList.Add(mercenaryUserList[i]);
                    }
                }
            }
        }, _reqMercenaryListPageIndex, true);

        while (_waitMercenaryList == true)
        {
            yield return null;
        }

        // With no entries the empty panel is shown. Otherwise the list is drawn in server order,
        // and a full first page starts background paging for the rest.
        if (_mercenaryList.Count <= 0)
        {
            _marketUIDataMercenary.SetOn(true, true);
        }
        else
        {
            SortMercenaryRegist();
            if (_mercenaryList.Count >= REQ_MERCENARY_COUNT)
            {
                StartCoroutine(PostRequestMercenaryList());
            }
        }
		
        yield return null;
    }

    /// <summary>
    /// A player already hired sees only the guild panel's empty state, and no requests are sent.
    /// </summary>
    private IEnumerator SetRequestedGuildTab()
    {
        if (GameGlobal.Instance().MercenaryInfo.state == MERCENARY_STATE_HIRE)
        {
            _btnTabMercenary.SetOn(false);
            _marketUIDataMercenary.SetOn(false);

            _btnTabGuild.SetOn(true);
            _marketUIDataGuild.SetOn(true, isEmpty:true);
            yield break;
        }

        _requestedGuildSeqList.Clear();
        _reqRequestedGuildSeqListIndex = 0;

        _waitRequestGuildList = true;
        GuildManager.instance.SendMercenaryRequestList((requestGuildList) =>
        {
            if (util.Disconnected(this))
            {
                return;
            }

            _waitRequestGuildList = false;
            // The made-up guild seqs stand in for a failed call in a QA build only; elsewhere a
            // failed call lists no guild.
            if (requestGuildList == null && BuildSetting._isQA)
            {
                for (int i = 0; i < _testRequestedGuildList.Length; i++)
                {
                    if (_requestedGuildSeqList.Contains(_testRequestedGuildList[i]) == false)
                    {
                        _requestedGuildSeqList.Add(_testRequestedGuildList[i]);
                    }
                }
            }
            else if (requestGuildList != null)
            {
                for (int i = 0; i < requestGuildList.Count; i++)
                {
                    if (_requestedGuildSeqList.Contains(requestGuildList[i]) == false)
                    {
                        _requestedGuildSeqList.Add(requestGuildList[i]);
                    }
                }
            }
        }, GameGlobal.Instance().OwnerInfo.accountSeq, true);

        // Returning to the mercenary tab here leaves the panels as they were. The mercenary panel
        // from before is still the one on screen.
        while (_waitRequestGuildList == true)
        {
            yield return null;
        }

        if (_requestedGuildSeqList.Count <= 0)
        {
            _currentTabType = TabType.MERCENARY;
            PopupManager.ShowToastID("NONE_REQUESTED_GUILD_LIST");
            yield break;
        }

        _requestedGuildInfoList.Clear();
        int reqCount = 0;
        // Takes at most one batch now. For example, 47 seqs gives 20 lookups here and the rest in
        // the background, while 12 seqs gives all 12 and no background batch.
        var reqMaxCount = _requestedGuildSeqList.Count >= REQ_REQUESTED_GUILD_COUNT ? REQ_REQUESTED_GUILD_COUNT : _requestedGuildSeqList.Count;
        while (reqCount < reqMaxCount)
        {
            _waitRequestGuildList = true;
            // Lookups are made one after another, each waiting for the previous callback. A null
            // result is skipped without stopping the batch.
            GuildManager.instance.SendGuildInfo((x) =>
            {
                _waitRequestGuildList = false;
                if (x == null)
                {
                    return;
                }
                _requestedGuildInfoList.Add(x);
            }, _requestedGuildSeqList[reqCount], true);

            while (_waitRequestGuildList == true)
            {
                yield return null;
            }
            reqCount++;
        }

        // The saved index marks where background paging resumes. It is started before the empty
        // check below, which stops it when this batch produced nothing (the tab turns back).
        if (reqMaxCount >= REQ_REQUESTED_GUILD_COUNT)
        {
            _reqRequestedGuildSeqListIndex = reqCount;
            StartCoroutine(PostRequestRequestedGuildList());
        }

        // If every guild lookup failed, the tab panels are left unchanged and only a toast is
        // shown; the tab turns back to the mercenary tab that stays shown.
        if (_requestedGuildInfoList.Count <= 0)
        {
            _currentTabType = TabType.MERCENARY;
            PopupManager.ShowToastID("NONE_REQUESTED_GUILD_LIST");
            yield break;
        }
        
        _btnTabMercenary.SetOn(false);
        _marketUIDataMercenary.SetOn(false);

        _btnTabGuild.SetOn(true);
        _marketUIDataGuild.SetOn(true, false);

        // Draws the guilds in request order, or reversed when the registration direction is 0.
        SortRequestedGuildRegist(true);
    }

    /// <summary>
    /// Both buttons are hidden first, so at most one is shown. In the HIRE state neither is shown.
    /// </summary>
    private void SetMercenaryRegistUI()
    {
        _goRegister.SetActive(false);
        _goWithDraw.SetActive(false);

        if (GameGlobal.Instance().MercenaryInfo.state == MERCENARY_STATE_IDLE)
        {
            _goRegister.SetActive(true);
        }
        else if (GameGlobal.Instance().MercenaryInfo.state == MERCENARY_STATE_CANCEL)
        {
            _goWithDraw.SetActive(true);
        }
    }

    /// <summary>
    /// Entry point after setup. It decides which register button to show and then loads the
    /// mercenary tab.
    /// </summary>
    private void Show()
    {
        SetMercenaryRegistUI();
        StartCoroutine(SetTab(TabType.MERCENARY));
    }

    /// <summary>
    /// Applies the nation filter and the contribution cap, keeping arrival order. A direction of 0
    /// reverses the result. For example, entries A, B and C that pass with direction 0 are drawn as
    /// C, B, A.
    /// </summary>
    private void SortMercenaryRegist()
    {
        _sortMercenaryList.Clear();
        int count = _mercenaryList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildMercenaryUserInfo mercenaryUserInfo = _mercenaryList[i];
            if(_nationalFlagSortMcc != 0 && mercenaryUserInfo.userInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }

            // Only entries with prevweek_guildgame_point strictly below _contributePivotValue pass. The default
            // long.MaxValue lets every value except long.MaxValue itself through.
            if (mercenaryUserInfo.prevweek_guildgame_point >= _contributePivotValue)
            {
                continue;
            }

            _sortMercenaryList.Add(mercenaryUserInfo);
        }

        if (_registAscendDescend == 0)
        {
            _sortMercenaryList.Reverse();
        }
        _marketUIDataMercenary.RefreshList(_sortMercenaryList.Count);
    }

    /// <summary>
    /// Uses the same filters as SortMercenaryRegist but never reverses, so rows keep arrival order
    /// whatever the registration direction is.
    /// </summary>
    private void SortMercenaryNationContributePoint(bool resetPosition = false)
    {
        _sortMercenaryList.Clear();
        int count = _mercenaryList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildMercenaryUserInfo mercenaryUserInfo = _mercenaryList[i];
            if(_nationalFlagSortMcc != 0 && mercenaryUserInfo.userInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }

            if (mercenaryUserInfo.prevweek_guildgame_point >= _contributePivotValue)
            {
                continue;
            }

            _sortMercenaryList.Add(mercenaryUserInfo);
        }

        _marketUIDataMercenary.RefreshList(_sortMercenaryList.Count);
    }

    /// <summary>
    /// Filters first and then sorts by level. Level is derived from exp for both sides on every
    /// comparison.
    /// </summary>
    private void SortMercenaryLevel(bool resetPosition = false)
    {
        _sortMercenaryList.Clear();
        int count = _mercenaryList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildMercenaryUserInfo mercenaryUserInfo = _mercenaryList[i];
            if(_nationalFlagSortMcc != 0 && mercenaryUserInfo.userInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }

            if (mercenaryUserInfo.prevweek_guildgame_point >= _contributePivotValue)
            {
                continue;
            }

            _sortMercenaryList.Add(mercenaryUserInfo);
        }

        // For example, levels 5 and 9 with direction 0 put 5 first, and with direction 1 put 9
        // first. Equal levels compare as 0, and List.Sort is not stable, so entries with the same
        // level can come out in any order.
        _sortMercenaryList.Sort((lhs, rhs) =>
        {
            int lhslevel = DataManager.instance.ExpToUserLevel(lhs.userInfo.exp);
            int rhslevel = DataManager.instance.ExpToUserLevel(rhs.userInfo.exp);
            int result = lhslevel.CompareTo(rhslevel);
            if (_levelRankAscendDescend == 0)
            {
                if(result != 0)
                {
                    return result;
                }
            }
            else
            {
                if(result != 0)
                {
                    return -result;
                }
            }
            return 0;
        });

        _marketUIDataMercenary.RefreshList(_sortMercenaryList.Count);
    }

    /// <summary>
    /// Guild rows use only the nation filter, with no contribution cap. A direction of 0 reverses
    /// the request order.
    /// </summary>
    private void SortRequestedGuildRegist(bool resetPosition = false)
    {
        _sortRequestedGuildInfoList.Clear();
        int count = _requestedGuildInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildInfo guildInfo = _requestedGuildInfoList[i];
            if (_nationalFlagSortMcc != 0 && guildInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }

            _sortRequestedGuildInfoList.Add(guildInfo);
        }

        if (_registAscendDescend == 0)
        {
            _sortRequestedGuildInfoList.Reverse();
        }
        _marketUIDataGuild.RefreshList(_sortRequestedGuildInfoList.Count);
    }

    /// <summary>
    /// Nation filter only, in request order.
    /// </summary>
    private void SortRequestedGuildNation(bool resetPosition = false)
    {
        _sortRequestedGuildInfoList.Clear();
        int count = _requestedGuildInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildInfo guildInfo = _requestedGuildInfoList[i];
            if (_nationalFlagSortMcc != 0 && guildInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }

            _sortRequestedGuildInfoList.Add(guildInfo);
        }

        _marketUIDataGuild.RefreshList(_sortRequestedGuildInfoList.Count);
    }

    /// <summary>
    /// Sorts by the guild's rank field: direction 0 puts the lower rank value first, and direction
    /// 1 reverses that. Equal ranks have no fixed order.
    /// </summary>
    private void SortRequestedGuildRank(bool resetPosition = false)
    {
        _sortRequestedGuildInfoList.Clear();
        int count = _requestedGuildInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            GuildInfo guildInfo = _requestedGuildInfoList[i];
            if (_nationalFlagSortMcc != 0 && guildInfo.mcc != _nationalFlagSortMcc)
            {
                continue;
            }
            _sortRequestedGuildInfoList.Add(guildInfo);
        }

        _sortRequestedGuildInfoList.Sort((lhs, rhs) =>
        {
            int result = lhs.rank.CompareTo(rhs.rank);
            if (_levelRankAscendDescend == 0)
            {
                if (result != 0)
                {
                    return result;
                }
            }
            else
            {
                if (result != 0)
                {
                    return -result;
                }
            }
            return 0;
        });

        _marketUIDataGuild.RefreshList(_sortRequestedGuildInfoList.Count);
    }

    /// <summary>
    /// Picks the rebuild method from the sort type and the current tab. When the tab is NONE,
    /// nothing is rebuilt.
    /// </summary>
    private void Sort(bool resetPosition = false)
    {
        if (_currentSortType == SortType.REGIST)
        {
            if (_currentTabType == TabType.MERCENARY)
            {
                SortMercenaryRegist();
            }
            else if (_currentTabType == TabType.GUILD)
            {
                SortRequestedGuildRegist(resetPosition);
            }
        }
        else if (_currentSortType == SortType.LEVEL)
        {
            if (_currentTabType == TabType.MERCENARY)
            {
                SortMercenaryLevel(resetPosition);
            }
            else if (_currentTabType == TabType.GUILD)
            {
                SortRequestedGuildRank(resetPosition);
            }
        }
        else if (_currentSortType == SortType.CONTRIBUTE_POINT)
        {
            if (_currentTabType == TabType.MERCENARY)
            {
                SortMercenaryNationContributePoint();
            }
            else if (_currentTabType == TabType.GUILD)
            {
                SortRequestedGuildNation(resetPosition);
            }
        }
    }

    /// <summary>
    /// index points into _sortMercenaryList. The drag component lets a drag that starts on a row
    /// scroll the list.
    /// </summary>
    private void OnMercenaryGridItemActive(int index, GameObject go)
    {
        UIDragScrollView scrollView = util.GetOrAddComponent<UIDragScrollView>(go);

        ITEM_mercenary_popup_market_mercenary_list comp = util.GetOrAddComponent<ITEM_mercenary_popup_market_mercenary_list>(go);
        comp.Initialize(_sortMercenaryList[index], _searchIndex == index);
    }

    /// <summary>
    /// A flag row is drawn as selected when its mcc equals the current filter. Clicking it calls
    /// OnSelectedNationalFlag.
    /// </summary>
    private void OnGridNationalItemActive(int index, GameObject go)
    {
        UIDragScrollView scrollView = util.GetOrAddComponent<UIDragScrollView>(go);

        NationalFlagInfo nationalFlagInfo = _nationalFlagInfoList[index];
        ITEM_national_flag_setting comp = util.GetOrAddComponent<ITEM_national_flag_setting>(go);
        comp.Initialize(nationalFlagInfo, nationalFlagInfo.mcc == _nationalFlagSortMcc, OnSelectedNationalFlag);
    }

    /// <summary>
    /// Only the nation filter changes; the sort type and directions stay as they were. The current
    /// tab's flag list is closed before the rows are rebuilt.
    /// </summary>
    public void OnSelectedNationalFlag(ITEM_national_flag_setting item)
    {
        _nationalFlagSortMcc = item.MCC;
        if (_currentTabType == TabType.MERCENARY)
        {
            _marketUIDataMercenary.NationListOnOff(false);
        }
        else if (_currentTabType == TabType.GUILD)
        {
            _marketUIDataGuild.NationListOnOff(false);
        }

        SetSelectNation();
        Sort(resetPosition:true);
    }

    /// <summary>
    /// When no flag has an mcc equal to the filter value, the nation button keeps whatever it
    /// showed before.
    /// </summary>
    private void SetSelectNation()
    {
        NationalFlagInfo nationalFlagInfo = _nationalFlagInfoList.Find((x) =>
        {
            return x.mcc == _nationalFlagSortMcc;
        });
        if (nationalFlagInfo != null)
        {
            if (_currentTabType == TabType.MERCENARY)
            {
                _marketUIDataMercenary.SetSelectNation(nationalFlagInfo);
            }
            else if (_currentTabType == TabType.GUILD)
            {
                _marketUIDataGuild.SetSelectNation(nationalFlagInfo);
            }
        }
    }

    /// <summary>
    /// Each guild row gets OnRequestHire as the callback for its hire action.
    /// </summary>
    private void OnRequestedGuildGridItemActive(int index, GameObject go)
    {
        UIDragScrollView scrollView = util.GetOrAddComponent<UIDragScrollView>(go);

        ITEM_mercenary_popup_market_guild_list comp = util.GetOrAddComponent<ITEM_mercenary_popup_market_guild_list>(go);
        comp.Initialize(_sortRequestedGuildInfoList[index], _searchIndex == index, OnRequestHire);
    }

    /// <summary>
    /// Sets the shared state to HIRE locally, which SetRequestedGuildTab and SetMercenaryRegistUI
    /// check later. The guild panel then switches to its empty state.
    /// </summary>
    private void OnRequestHire(GuildInfo requestGuildInfo)
    {
        GameGlobal.Instance().MercenaryInfo.state = MERCENARY_STATE_HIRE;
        if (GameGlobal.Instance().MercenaryInfo.state == MERCENARY_STATE_HIRE)
        {
            _btnTabMercenary.SetOn(false);
            _marketUIDataMercenary.SetOn(false);

            _btnTabGuild.SetOn(true);
            _marketUIDataGuild.SetOn(true, isEmpty:true);
        }
    }

    private void OnButton_btn_mercenary_tab(GameObject go)
    {
        StartCoroutine(SetTab(TabType.MERCENARY));
    }

    private void OnButton_btn_guild_tab(GameObject go)
    {
        StartCoroutine(SetTab(TabType.GUILD));
    }

    /// <summary>
    /// Picks the date arrow on the current tab's panel. A value of 1 shows the down sprite and 0
    /// shows the up sprite.
    /// </summary>
    private void SetSelectRegistDateUI()
    {
        UISprite targetSprite = null;
        if (_currentTabType == TabType.MERCENARY)
        {
            targetSprite = util.GetComponent<UISprite>(gameObject, "mercenary/sort/btn_date/arrow_updown");
        }
        else if (_currentTabType == TabType.GUILD)
        {
            targetSprite = util.GetComponent<UISprite>(gameObject, "guild/sort/btn_date/arrow_updown");
        }

        if (_registAscendDescend == 1)
        {
            targetSprite.spriteName = "Skill_sort_down";
        }
        else
        {
            targetSprite.spriteName = "Skill_sort_up";
        }
    }

    /// <summary>
    /// Picks the level arrow on the mercenary panel or the ranking arrow on the guild panel. A
    /// value of 1 shows the down sprite.
    /// </summary>
    private void SetSelectLevelRankUI()
    {
        UISprite targetSprite = null;
        if (_currentTabType == TabType.MERCENARY)
        {
            targetSprite = util.GetComponent<UISprite>(gameObject, "mercenary/sort/btn_level/arrow_updown");
        }
        else if(_currentTabType == TabType.GUILD)
        {
            targetSprite = util.GetComponent<UISprite>(gameObject, "guild/sort/btn_ranking/arrow_updown");
        }

        if (_levelRankAscendDescend == 1)
        {
            targetSprite.spriteName = "Skill_sort_down";
        }
        else
        {
            targetSprite.spriteName = "Skill_sort_up";
        }
    }

    /// <summary>
    /// The guild branch also runs when the tab is NONE, since any tab other than MERCENARY falls
    /// into it.
    /// </summary>
    private void SetSortSelectUI()
    {
        if (_currentTabType == TabType.MERCENARY)
        {
            if (_currentSortType == SortType.REGIST)
            {
                _marketUIDataMercenary.SelectSortRegistData();
            }
            else if(_currentSortType == SortType.LEVEL)
            {
                _marketUIDataMercenary.SelectSortLevelRanking();
            }
            else
            {
                _marketUIDataMercenary.NoneSortSelect();
            }
        }
        else
        {
            if (_currentSortType == SortType.REGIST)
            {
                _marketUIDataGuild.SelectSortRegistData();
            }
            else if(_currentSortType == SortType.LEVEL)
            {
                _marketUIDataGuild.SelectSortLevelRanking();
            }
            else
            {
                _marketUIDataGuild.NoneSortSelect();
            }
        }
    }

    /// <summary>
    /// Each click flips the value between 1 and 0 (1 - 1 = 0, 1 - 0 = 1). After ClearSortOption,
    /// the first click gives 0, so the list is reversed and the arrow turns up.
    /// </summary>
    private void OnButton_btn_date(GameObject go)
    {
        _currentSortType = SortType.REGIST;
        _registAscendDescend = 1 - _registAscendDescend;
        SetSortSelectUI();
        SetSelectRegistDateUI();
        Sort(true);
    }

    /// <summary>
    /// Starting from 0, the first click gives 1, so the rows are sorted in descending order and the
    /// arrow turns down.
    /// </summary>
    private void OnButton_btn_levelrank(GameObject go)
    {
        _currentSortType = SortType.LEVEL;
        _levelRankAscendDescend = 1 - _levelRankAscendDescend;
        SetSortSelectUI();
        SetSelectLevelRankUI();
        Sort(true);
    }

    /// <summary>
    /// The mercenary search popup can report either a nickname or a userkey. The guild search popup
    /// reports a guild name.
    /// </summary>
    private void OnButton_btn_search(GameObject go)
    {
        if (_currentTabType == TabType.MERCENARY)
        {
            POPUP_mercenary_popup_search_mercenary.ARG arg = new POPUP_mercenary_popup_search_mercenary.ARG();
            arg._actionSearchNickName = OnResultSearch;
            arg._actionSearchUserKey = OnResultSearchUserKey;
            PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_SEARCH_MERCENARY, arg = arg});
        }
        else if (_currentTabType == TabType.GUILD)
        {
            POPUP_mercenary_popup_search_guild.ARG arg = new POPUP_mercenary_popup_search_guild.ARG();
            arg._actionSearch = OnResultSearch;
            PopupManager.ShowPopupEx(new PopupInfo {popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_SEARCH_GUILD, arg = arg});
        }
    }

    /// <summary>
    /// Clears every sort option and rebuilds the rows before searching, so a hit index refers to
    /// the default order with no nation filter. ClearSortOption also sets _searchIndex back to -1,
    /// so a failed search leaves no row marked.
    /// </summary>
    private void OnResultSearch(string searchResult)
    {
        ClearSortOption();
        Sort();

        if (_currentTabType == TabType.MERCENARY)
        {
            // Matches the exact nickname, and the first match wins when nicknames repeat.
            int index = _sortMercenaryList.FindIndex((x) => { return x.userInfo.nickname == searchResult; });
            if (index == -1)
            {
                PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
            }
            else
            {
                _searchIndex = index;
                _marketUIDataMercenary.MoveList(index);
            }
        }
        else if (_currentTabType == TabType.GUILD)
        {
            // Matches the exact guild name in the request-ordered info list.
            int index = _requestedGuildInfoList.FindIndex((x) => { return x.guildname == searchResult; });
            if (index == -1)
            {
                PopupManager.ShowToastID("FAIL_SEARCH_GUILD");
            }
            else
            {
                _searchIndex = index;
                _marketUIDataGuild.MoveList(index);
            }
        }
    }

    /// <summary>
    /// Works like OnResultSearch but matches a userkey, and it only ever searches mercenaries.
    /// </summary>
    private void OnResultSearchUserKey(long searchResult)
    {
        ClearSortOption();
        Sort();

        int index = _sortMercenaryList.FindIndex((x) => { return x.userInfo.userkey == searchResult; });
        if (index == -1)
        {
            PopupManager.ShowToastID("FAIL_SEARCH_MERCENARY");
        }
        else
        {
            _searchIndex = index;
            _marketUIDataMercenary.MoveList(index);
        }
    }

    private void OnButton_btn_register(GameObject go)
    {
        POPUP_mercenary_popup_register.RegistArg arg = new POPUP_mercenary_popup_register.RegistArg();
        // The popup calls this with a success flag and the player's comment. The state becomes
        // CANCEL, which swaps the register button for the withdraw button.
        arg.registAction = (success, comment) =>
        {
            GameGlobal.Instance().MercenaryInfo.state = MERCENARY_STATE_CANCEL;
            _goRegister.SetActive(false);
            _goWithDraw.SetActive(true);
            
            // On the mercenary tab the player's own entry is added locally without a reload. From
            // the guild tab the mercenary tab is loaded again.
            if (_currentTabType == TabType.MERCENARY)
            {
                AddOwnMercenaryList(comment);
            }
            else
            {
                StartCoroutine(SetTab(TabType.MERCENARY));
            }
        };
        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_REGISTER, arg = arg});
    }

    /// <summary>
    /// Builds the player's own entry from the owner data held in GameGlobal, with nickname and
    /// picture URL converted from bytes. The point value is 0, so it passes the contribution cap
    /// whenever the cap is above 0.
    /// </summary>
    private void AddOwnMercenaryList(string comment)
    {
        GuildMercenaryUserInfo registMercenaryUserInfo = new GuildMercenaryUserInfo();
        registMercenaryUserInfo.comment = comment;
        registMercenaryUserInfo.userInfo.userkey = GameGlobal.Instance().OwnerInfo.accountSeq;
        registMercenaryUserInfo.diceID = GameGlobal.Instance().EquipInfo.dice.iteminfo_dice_ID;
        registMercenaryUserInfo.userInfo.exp = GameGlobal.Instance().OwnerInfo.exp;
        registMercenaryUserInfo.userInfo.mcc = GameGlobal.Instance().OwnerInfo.mcc;
        registMercenaryUserInfo.userInfo.nickname = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
        registMercenaryUserInfo.prevweek_guildgame_point = 0;
        registMercenaryUserInfo.userInfo.picture_reject_flag = GameGlobal.Instance().OwnerInfo.picture_reject_flag;
        registMercenaryUserInfo.userInfo.picture_url = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.snsPicURL);
        registMercenaryUserInfo.userInfo.sex = GameGlobal.Instance().OwnerInfo.sex;

        // Added only when no entry with the player's key exists. Because it is appended at the
        // end, it appears last in server order and first when reversed.
        if (_mercenaryList.Exists(x => x.userInfo.userkey == registMercenaryUserInfo.userInfo.userkey) == false)
        {
            _mercenaryList.Add(registMercenaryUserInfo);

            _marketUIDataMercenary.SetOn(true, false);
            Sort();
        }
    }

    /// <summary>
    /// Find returns null when the player has no entry. Remove then finds nothing and returns false,
    /// so nothing else runs. After a removal that empties the list, the empty panel is shown.
    /// </summary>
    private void RemoveOwnMercenaryList()
    {
        if (_mercenaryList.Remove(_mercenaryList.Find((x) => { return x.userInfo.userkey == GameGlobal.Instance().OwnerInfo.accountSeq; })))
        {
            if (_mercenaryList.Count > 0)
            {
                Sort();
            }
            else
            {
                _marketUIDataMercenary.SetOn(true, true);
            }
        }
    }

    /// <summary>
    /// Requests one page at a time, waiting for each callback before asking for the next. It stops
    /// quietly if the tab changes, and it rebuilds the rows once, after the last short or null
    /// page.
    /// </summary>
    private IEnumerator PostRequestMercenaryList()
    {
        _getAllMercenaryList = false;

        while (_getAllMercenaryList == false)
        {
            if (_currentTabType != TabType.MERCENARY)
            {
                yield break;
            }

            // RequestMercenaryList sets the wait flag before returning. That is why the next pass
            // of the loop yields instead of sending a second request.
            if (_waitMercenaryList == false)
            {
                RequestMercenaryList(_reqMercenaryListPageIndex);
                _reqMercenaryListPageIndex++;
            }
            else
            {
                yield return null;
            }
        }

        Sort();
    }

    /// <summary>
    /// reqMaxCount becomes an end index here rather than a count. For example, 47 seqs resuming at
    /// 20 give 27 remaining, which is more than 20, so the end is 40. The next batch runs from 40
    /// to 47, and the batch after that finds 0 remaining and stops the chain.
    /// </summary>
    private IEnumerator PostRequestRequestedGuildList()
    {
        int reqCount = _reqRequestedGuildSeqListIndex;
        int reqMaxCount = _requestedGuildSeqList.Count - reqCount;
        if (reqMaxCount <= 0)
        {
            yield break;
        }
        reqMaxCount = reqMaxCount > REQ_REQUESTED_GUILD_COUNT ? reqCount + REQ_REQUESTED_GUILD_COUNT : _requestedGuildSeqList.Count;

        while (reqCount < reqMaxCount)
        {
            if (_currentTabType != TabType.GUILD)
            {
                yield break;
            }

            _waitRequestGuildList = true;
            // Lookups run one at a time, and each result is appended to the unfiltered info list.
            GuildManager.instance.SendGuildInfo((x) =>
            {
                _waitRequestGuildList = false;
                if (x == null)
                {
                    return;
                }
                _requestedGuildInfoList.Add(x);
            }, _requestedGuildSeqList[reqCount], false);

            while (_waitRequestGuildList == true)
            {
                yield return null;
            }
            reqCount++;
        }

        // Rebuilds the rows after each batch, so guilds appear on screen batch by batch.
        Sort();

        // An end index of 20 or more starts another batch from the new position. The chain stops
        // at the check for no remaining seqs.
        if (reqMaxCount >= REQ_REQUESTED_GUILD_COUNT)
        {
            _reqRequestedGuildSeqListIndex = reqCount;
            StartCoroutine(PostRequestRequestedGuildList());
        }
    }

    /// <summary>
    /// The wait flag is cleared before the disconnect check, so a waiting coroutine can continue
    /// even when the popup is gone.
    /// </summary>
    private void RequestMercenaryList(int pageIndex)
    {
        _waitMercenaryList = true;
        GuildManager.instance.SendMercenaryMerket((mercenaryUserList) =>
        {
            _waitMercenaryList = false;
            if (util.Disconnected(this))
            {
                return;
            }

            if (mercenaryUserList != null)
            {
                for (int i = 0; i < mercenaryUserList.Count; i++)
                {
                    // Deduplicates by userkey because pages can overlap with entries already
                    // held, such as the player's own entry added locally by AddOwnMercenaryList.
                    if (_mercenaryList.Exists(x => x.userInfo.userkey == mercenaryUserList[i].userInfo.userkey) == false)
                    {
                        _mercenaryList.Add(mercenaryUserList[i]);
                    }
                }

                // A page shorter than REQ_MERCENARY_COUNT, or a null page, is treated as the end
                // of the list.
                if (mercenaryUserList.Count < REQ_MERCENARY_COUNT)
                {
                    _getAllMercenaryList = true;
                }
            }
            else
            {
                _getAllMercenaryList = true;
            }
        }, pageIndex, false);
    }

    /// <summary>
    /// Asks for confirmation first. On success the state returns to IDLE, the buttons swap back,
    /// and the player's entry is removed locally or the mercenary tab is reloaded. On failure only
    /// a toast is shown.
    /// </summary>
    private void OnButton_btn_withdraw(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            message = StringManager.Instance().GetString("WITHDRAW_MERCENARY"),
            okAction = () =>
            {
                GuildManager.instance.SendRemoveFromMercenaryMarket((success) =>
                {
                    if (success)
                    {
                        GameGlobal.Instance().MercenaryInfo.state = MERCENARY_STATE_IDLE;
                        _goRegister.SetActive(true);
                        _goWithDraw.SetActive(false);

                        if (_currentTabType == TabType.MERCENARY)
                        {
                            RemoveOwnMercenaryList();
                        }
                        else
                        {
                            StartCoroutine(SetTab(TabType.MERCENARY));
                        }
                    }
                    else
                    {
                        PopupManager.ShowToastID("WITHDRAW_MERCENARY_FAIL");
                    }
                }, GameGlobal.Instance().OwnerInfo.accountSeq);
            }
        });
    }

    private void OnButton_btn_ranking(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo{popupType = PopupManager.POPUPTYPE.GUILD_MERCENARY_MARKET_RANKING});
    }

    /// <summary>
    /// Closes this popup before starting the move to the guild screen.
    /// </summary>
    private void OnButton_btn_move_guild(GameObject go)
    {
        OnButton_btn_close(null);
        DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.NONE, UIDefine.DIRECT_MOVE_TYPE.GUILD, string.Empty);
    }

    /// <summary>
    /// Also reached by the back button through the name-based handler registered in InitComponent.
    /// </summary>
    private void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
