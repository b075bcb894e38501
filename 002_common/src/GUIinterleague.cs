/*
 * Shows an inter-league ranking screen with two tabs, nations ranked against each other and users
 * ranked within a nation, for one league at a time chosen by an index into the InterleagueManager
 * info list. Each enable builds the widgets once, clears them, selects the last league and the
 * nation tab, and requests both rankings. Refresh then redraws the tabs, arrows, title, the pinned
 * own-rank row, the reusable grid and the three right-hand slots. All ranking data is read through
 * properties that index the manager's dictionaries by the current league id, so Refresh needs both
 * dictionaries to hold that id. The arrows move the index, fetching missing data first, and a
 * coroutine counts down to the league's end time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using common.dto;
using UnityEngine;

public class GUIinterleague : UIRootEx
{
    enum TAB_TYPE
    {
        ALL_NATION, //대륙별 랭킹
        MY_NATION //대륙내 랭킹
    }

    /// <summary>
    /// All ranking data lives in the manager; this class keeps only the league index and the tab.
    /// </summary>
    private InterleagueManager _im { get { return InterleagueManager.instance; } }
    /// <summary>
    /// Falls back to 0 when the list is empty or the index is past its end; with three infos, index
    /// 2 gives _lstInfo[2].id and index 3 gives 0.
    /// </summary>
    private int _curLeagueID { get { return _im._lstInfo.Count == 0 ? 0 : (_im._lstInfo.Count > _curInfoIndex ? _im._lstInfo[_curInfoIndex].id : 0); } }
    /// <summary>
    /// These four use the Dictionary indexer, which throws KeyNotFoundException when the current id
    /// has no entry, so callers check ContainsKey for both dictionaries before Refresh.
    /// </summary>
    private List<interleague_nation_ranking> _lstAllNationRank { get { return _im._dicNationRanking[_curLeagueID].nations_ranking; } }
    private List<interleague_user_ranking> _lstAllNationUserRank { get { return _im._dicNationRanking[_curLeagueID].top_rankers_by_nation; } }
    private List<interleague_user_ranking> _lstMyNationUserRank { get { return _im._dicUserRanking[_curLeagueID].users_ranking; } }
    private interleague_user_ranking _myRank { get { return _im._dicUserRanking[_curLeagueID].my_ranking; } }

    /// <summary>
    /// True at index 0 or below; Refresh hides the left arrow then.
    /// </summary>
    private bool _isFirstLeague { get { return _curInfoIndex <= 0; } }
    /// <summary>
    /// An empty list counts as last, so the right arrow is hidden; with three infos, index 2 is
    /// last.
    /// </summary>
    private bool _isLastLeague { get { return _im._lstInfo.Count == 0 ? true : _im._lstInfo.Count - 1 == _curInfoIndex; } }

    private Comp _c = new Comp();
    /// <summary>
    /// Keeps InitComponent to a single run across repeated enables.
    /// </summary>
    private bool _initComponent = false;

    private TAB_TYPE _tabType;
    /// <summary>
    /// Set to the last list index on every enable, which is -1 for an empty list.
    /// </summary>
    private int _curInfoIndex;

    /// <summary>
    /// Groups the cached widgets so OnEnable can clear them in one util.SetEmpty call.
    /// </summary>
    private class Comp
    {
        public Dictionary<TAB_TYPE, UIDefine.BtnTab> _dicTab = new Dictionary<TAB_TYPE, UIDefine.BtnTab>();
        public GameObject _goArrowLeft;
        public GameObject _goArrowRight;
        public UILabel _lblTitle;
        public UILabel _lblRemainTime;
        public ITEM_interleague_rank _itemMy;

        public List<ItemRight> _lstItemRightNation = new List<ItemRight>();
        public List<ItemRight> _lstItemRightUser = new List<ItemRight>();
        public GameObject _goRightNation;
        public GameObject _goRightUser;
        public UIGridReuse _gridReuse;
    }

    /// <summary>
    /// One of the three highlight slots on the right, shared by both tabs' layouts.
    /// </summary>
    private class ItemRight
    {
        public GameObject _go;
        public GameObject _goMoreEffort;
        public UITexture _texFlag;
        public ITEM_UserPic _itemUserPic;
        public UILabel _lblGuildName;
        public UILabel _lblNick;
        public GameObject _goRank;

        /// <summary>
        /// The PrefabInstance is initialized before its Instance is read to attach ITEM_UserPic.
        /// </summary>
        public void Init(GameObject go)
        {
            _go = go;
            _goMoreEffort = util.Find(go, "MORE_EFFORT");
            _texFlag = util.GetComponent<UITexture>(go, "flag", true);
            var pi = util.GetComponent<PrefabInstance>(go, "PI_IMG");
            pi.Initialize();
            _itemUserPic = util.GetOrAddComponent<ITEM_UserPic>(pi.Instance);
            _itemUserPic.Initialize();
            _lblNick = util.GetComponent<UILabel>(go, "lb_name");
            _lblGuildName = util.GetComponent<UILabel>(go, "lb_guild");
            _goRank = util.Find(go, "grade_best");
        }

        /// <summary>
        /// The flag's nation is chosen in order: forceNation, then nationInfo, then userInfo, else
        /// -1; forceNation 5 wins even when nationInfo is given, and passing -1 means not forced.
        /// </summary>
        public void Refresh(interleague_nation_ranking nationInfo, interleague_user_ranking userInfo, int forceNation = -1)
        {
            int nation = -1;
            if (forceNation != -1)
            {
                nation = forceNation;
            }
            else if (nationInfo != null)
            {
                nation = nationInfo.nation;
            }
            else if (userInfo != null)
            {
                nation = userInfo.nation;
            }
            util.SetNationalFlag(_texFlag, nation);

            //all nation대륙별 1~3 or user내대륙 1~3
            _goMoreEffort.SetActive(userInfo == null);
            // Without a user, the guild, nick and picture are hidden and MORE_EFFORT shown
            // instead; _goRank is only set inside the block below, so in that case it keeps
            // whatever state it already had.
            _lblGuildName.gameObject.SetActive(userInfo != null);
            _lblNick.gameObject.SetActive(userInfo != null);
            _itemUserPic.gameObject.SetActive(userInfo != null);
            if (userInfo != null)
            {
                _lblGuildName.gameObject.SetActive(userInfo.guildseq > 0);
                _lblGuildName.text = userInfo.guildname;
                _lblNick.text = userInfo.nickname;
                _itemUserPic.Refresh(userInfo.userkey, userInfo.mcc);

                // The rank comes from the nation row when one is given, else from the user row;
                // the last argument tells SetRank which kind it is.
                int rank = nationInfo == null ? userInfo == null ? -1 : userInfo.rank : nationInfo.rank;
                util.SetRank(_goRank, rank, nationInfo != null);
            }
        }
    };

    /// <summary>
    /// Each tab button gets its TAB_TYPE as the listener parameter so one shared handler can tell
    /// them apart.
    /// </summary>
    void InitComponent()
    {
        _c._dicTab[TAB_TYPE.ALL_NATION] = new UIDefine.BtnTab();
        _c._dicTab[TAB_TYPE.ALL_NATION].Init(util.Find(gameObject, "Anchor/Left/tab/league_best"));

        _c._dicTab[TAB_TYPE.MY_NATION] = new UIDefine.BtnTab();
        _c._dicTab[TAB_TYPE.MY_NATION].Init(util.Find(gameObject, "Anchor/Left/tab/league_top100"));

        //타이틀
        _c._goArrowLeft = util.Find(gameObject, "Anchor/Left/title/btn_left");
        _c._goArrowRight = util.Find(gameObject, "Anchor/Left/title/btn_right");
        _c._lblTitle = util.GetComponent<UILabel>(gameObject, "Anchor/Left/title/label");
        _c._lblRemainTime = util.GetComponent<UILabel>(gameObject, "Anchor/Left/title/Timer/lblTime");

        //내 정보
        _c._itemMy = util.GetOrAddComponent<ITEM_interleague_rank>(gameObject, "Anchor/Left/ranking/rank_list_my");
        _c._itemMy._ignoreMyIcon = true;

        //리스트 전체보기
        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "Anchor/Left/ranking/list_my/Scroll View/Grid");
        // The grid creates rows from this prefab and calls OnGridItemActive with a row index to
        // fill each one.
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Interleague/ITEM_INTERLEAGUE_RANK") as GameObject;
        _c._gridReuse.Initialize(OnGridItemActive);

        //오른쪽 그랑프리
        _c._goRightNation = util.Find(gameObject, string.Format("Anchor/right/league_bset"));
        _c._goRightUser = util.Find(gameObject, string.Format("Anchor/right/top100_bset"));
        // Exactly three slots, best_1 to best_3, are built per list, so Refresh fills three items
        // per tab.
        for (int i = 0; i < 3; ++i)
        {
            ItemRight item = new ItemRight();
            item.Init(util.Find(gameObject, string.Format("Anchor/right/league_bset/best_{0}", i + 1)));
            _c._lstItemRightNation.Add(item);
        }
        for (int i = 0; i < 3; ++i)
        {
            ItemRight item = new ItemRight();
            item.Init(util.Find(gameObject, string.Format("Anchor/right/top100_bset/best_{0}", i + 1)));
            _c._lstItemRightUser.Add(item);
        }

        // The parameter set here is cast back to TAB_TYPE in OnButton_btn_tab.
        UIEventListener.Get(_c._dicTab[TAB_TYPE.ALL_NATION]._Go).onClick = OnButton_btn_tab;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.ALL_NATION]._Go).parameter = TAB_TYPE.ALL_NATION;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.MY_NATION]._Go).onClick = OnButton_btn_tab;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.MY_NATION]._Go).parameter = TAB_TYPE.MY_NATION;

        UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;

        // Both my-rank buttons share one handler, which picks the list by the current tab.
        UIEventListener.Get(util.Find(gameObject, "Anchor/Left/ranking/rank_list_my/league_bset/btn_myrank_view")).onClick = OnButton_btn_go_myrank;
        UIEventListener.Get(util.Find(gameObject, "Anchor/Left/ranking/rank_list_my/top_100/btn_myrank_view")).onClick = OnButton_btn_go_myrank;

        UIEventListener.Get(util.Find(gameObject, "Anchor/Left/title/btn_left")).onClick = OnButton_btn_left;
        UIEventListener.Get(util.Find(gameObject, "Anchor/Left/title/btn_right")).onClick = OnButton_btn_right;

        UIEventListener.Get(util.Find(gameObject, "Anchor/right/top_btn/btn_guide")).onClick = OnButton_btn_guide;
        UIEventListener.Get(util.Find(gameObject, "Anchor/right/top_btn/btn_reward_view")).onClick = OnButton_btn_reward;
    }
    /// <summary>
    /// Runs on every enable: widgets built once, then cleared, then reset to the last league and
    /// nation tab, and data requested.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (!_initComponent)
        {
            InitComponent();
            _initComponent = true;
        }

        // The back-button handler is registered by method name each time the screen is enabled.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0);

        // Clears stale contents from a previous visit before the new data arrives.
        util.SetEmpty(_c);
        util.SetEmpty(_c._itemMy);

        _curInfoIndex = _im._lstInfo.Count - 1;
        _tabType = TAB_TYPE.ALL_NATION;

        // _curLeagueID is read after the index reset above, so it is the last league's id.
        SendWebPacket(_curLeagueID);
    }
    /// <summary>
    /// Two requests are sent, and Refresh runs once after both have answered, whichever comes
    /// first, provided the rankings for that id are held. Both callbacks run on completion even
    /// when success is false.
    /// </summary>
    void SendWebPacket(int leagueID)
    {
        // Both closures capture these locals, so the callback that finishes second sees both flags
        // set.
        bool nationReceived = false, userReceived = false;
        InterleagueManager.instance.SendInterleagueNationRanking((bool success) =>
        {
            nationReceived = true;
            if (nationReceived && userReceived && _im._dicNationRanking.ContainsKey(leagueID) && _im._dicUserRanking.ContainsKey(leagueID))
            {
                Refresh();
            }
        }, leagueID);
        InterleagueManager.instance.SendInterleagueUsersRanking((bool success) =>
        {
            userReceived = true;
            if (nationReceived && userReceived && _im._dicNationRanking.ContainsKey(leagueID) && _im._dicUserRanking.ContainsKey(leagueID))
            {
                Refresh();
            }
        }, leagueID, GameGlobal.Instance()._account_Seq, InterleagueManager.instance.GetNation(leagueID));
    }

    /// <summary>
    /// Fills a grid row from the list of the current tab; the index is the row position in that
    /// list.
    /// </summary>
    void OnGridItemActive(int index, GameObject go)
    {
        ITEM_interleague_rank item = util.GetOrAddComponent<ITEM_interleague_rank>(go);

        if (_tabType == TAB_TYPE.ALL_NATION)
        {
            var lst = _lstAllNationRank;
            var nationData = lst[index];

            // Find returns null when that nation has no top user; the row gets null userData then.
            var userData = _lstAllNationUserRank.Find(x => x.nation == nationData.nation);
            // Marks the row of the nation InterleagueManager reports for the current league, or in
            // the user tab the row of the player's own account.
            bool myData = nationData.nation == InterleagueManager.instance.GetNation(_curLeagueID);
            item.Initialize(ITEM_interleague_rank.TYPE.ALL_NATION, nationData, userData, myData);
        }
        else if (_tabType == TAB_TYPE.MY_NATION)
        {
            var data = _lstMyNationUserRank[index];
            bool myData = data.account_seq == GameGlobal.Instance()._account_Seq;
            item.Initialize(ITEM_interleague_rank.TYPE.MY_NATION, null, data, myData);
        }
    }

    /// <summary>
    /// Redraws everything from the current tab and league index; it reads the ranking properties,
    /// so both dictionaries must already hold the current id.
    /// </summary>
    void Refresh()
    {
        foreach (var kv in _c._dicTab)
        {
            kv.Value.SetOn(kv.Key == _tabType);
        }

        _c._goArrowLeft.gameObject.SetActive(!_isFirstLeague);
        _c._goArrowRight.gameObject.SetActive(!_isLastLeague);

        // The title is left empty when no client info entry has the current id.
        var info = DataManager.instance._lstInterleagueClientInfo.Find(x => x.interID == _curLeagueID);
        if (info == null)
        {
            _c._lblTitle.text = string.Empty;
        }
        else
        {
            _c._lblTitle.text = StringManager.Instance().GetString(info.stringIndex);
        }

        // Joined means UserInterleagueDatas has an entry for this league; then the owner's mcc is
        // passed, else -1.
        bool jointedLeague = -1 != GameGlobal.Instance().UserInterleagueDatas.FindIndex(x => x.league_id == _curLeagueID);
        var myNation = jointedLeague ? GameGlobal.Instance().OwnerInfo.mcc : -1; //리그 참가안했으면 나의 국가표시 숨김

        if (_tabType == TAB_TYPE.ALL_NATION)
        {
            //상단 나의 국가 랭킹 - 
            var rankNation = _lstAllNationRank.Find(x => x.nation == InterleagueManager.instance.GetNation(_curLeagueID));
            var rankUser = _lstAllNationUserRank.Find(x => x.nation == InterleagueManager.instance.GetNation(_curLeagueID));
            _c._itemMy.Initialize(ITEM_interleague_rank.TYPE.ALL_NATION, rankNation, rankUser, false, myNation);

            // The grid row count is the list length, so OnGridItemActive only gets indexes within
            // it.
            _c._gridReuse.Refresh(_lstAllNationRank.Count);
        }
        else if (_tabType == TAB_TYPE.MY_NATION)
        {
            //상단 나의 랭킹
            _c._itemMy.Initialize(ITEM_interleague_rank.TYPE.MY_NATION, null, _myRank, false, myNation);
            _c._gridReuse.Refresh(_lstMyNationUserRank.Count);
        }

        // Only the panel for the current tab stays active, and only its three slots are refreshed.
        List<ItemRight> lstTarget = _tabType == TAB_TYPE.ALL_NATION ? _c._lstItemRightNation : _c._lstItemRightUser;
        _c._goRightNation.SetActive(_tabType == TAB_TYPE.ALL_NATION);
        _c._goRightUser.SetActive(_tabType == TAB_TYPE.MY_NATION);
        for (int i = 0; i < lstTarget.Count; ++i)
        {
            var item = lstTarget[i];
            if (_tabType == TAB_TYPE.ALL_NATION)
            {
                // Slots past the list end get null and show the MORE_EFFORT placeholder; with two
                // nations, slot 3 gets null.
                bool hasData = _lstAllNationRank.Count > i;
                var nationInfo = hasData ? _lstAllNationRank[i] : null;
                var userInfo = nationInfo == null ? null : _lstAllNationUserRank.Find(x => x.nation == nationInfo.nation);
                item.Refresh(nationInfo, userInfo);
            }
            else
            {
                bool hasData = _lstMyNationUserRank.Count > i;
                var userInfo = hasData ? _lstMyNationUserRank[i] : null;

                // In the user tab all three flags are forced to the nation stored for this league
                // in the player's own league data, or 0 if there is none.
                var userLeagueInfo = GameGlobal.Instance().UserInterleagueDatas.Find(x => x.league_id == _curLeagueID);
                int nation = userLeagueInfo == null ? 0 : userLeagueInfo.nation;
                item.Refresh(null, userInfo, nation);
            }
        }

        // The countdown is started again on each Refresh, so it always follows the league now
        // shown.
        util.StartSingleCoroutine(this, Co_RemainTime());
    }
    /// <summary>
    /// Shows an empty label and stops if no info matches the current id; otherwise it updates once
    /// a second with end_time minus the current time and, at zero, shows the s2288 string and
    /// stops.
    /// </summary>
    IEnumerator Co_RemainTime()
    {
        var info = _im._lstInfo.Find(x => x.id == _curLeagueID);
        if(info == null)
        {
            _c._lblRemainTime.text = string.Empty;
            yield break;
        }

        while (true)
        {
            long curTime = TimeManager.GetCurrntUTCTime();
            // Clamped at 0 so an end time already past goes straight to the finished text;
            // end_time 1000 and a current time of 940 give 60.
            long remainTime = Math.Max(0, info.end_time - curTime);
            string strRemainTime = StringManager.Instance().TimeToStr(remainTime);
            strRemainTime = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", strRemainTime);
            if (remainTime > 0)
            {
                _c._lblRemainTime.text = strRemainTime;
                yield return new WaitForSeconds(1);
            }
            else
            {
                _c._lblRemainTime.text = StringManager.Instance().GetString("s2288");
                yield break;
            }
        }
        
    }

    #region button
    void OnButton_btn_back(GameObject go)
    {
        GameGlobal.Instance().PrevScene();
    }
    /// <summary>
    /// Reads _lstInfo at the next index and relies on Refresh hiding the left arrow at the first
    /// league and the right arrow at the last to keep that index inside the list.
    /// </summary>
    void ProcessArrow(bool isLeft)
    {
        int nextInfoIndex = isLeft ? _curInfoIndex - 1 : _curInfoIndex + 1;
        int nextLeagueID = _im._lstInfo[nextInfoIndex].id;
        // The index moves only inside this action, so if the fetch fails, the index and the screen
        // both stay on the current league.
        Action DoRefresh = () =>
        {
            _curInfoIndex = nextInfoIndex;
            Refresh();
        };

        // A fetch is sent when either ranking for the next league is missing; otherwise the screen
        // switches at once.
        if (!_im._dicNationRanking.ContainsKey(nextLeagueID) || !_im._dicUserRanking.ContainsKey(nextLeagueID))
        {
            InterleagueManager.instance.SendLeague((bool success) =>
            {
                if (success)
                {
                    DoRefresh();
                }
            }, nextLeagueID);
        }
        else
        {
            DoRefresh();
        }
    }
    void OnButton_btn_left(GameObject go)
    {
        ProcessArrow(true);
    }
    void OnButton_btn_right(GameObject go)
    {
        ProcessArrow(false);
    }
    void OnButton_btn_tab(GameObject go)
    {
        // The parameter was set in InitComponent to the tab that button stands for.
        _tabType = (TAB_TYPE)UIEventListener.Get(go).parameter;
        Refresh();
    }
    /// <summary>
    /// Finds the own nation's row in the nation tab or the own account's row in the user tab; -1
    /// means not listed, and then nothing scrolls.
    /// </summary>
    void OnButton_btn_go_myrank(GameObject go)
    {
        int idx = -1;
        if (_tabType == TAB_TYPE.ALL_NATION)
        {
            idx = _lstAllNationRank.FindIndex(x => x.nation == InterleagueManager.instance.GetNation(_curLeagueID));
        }
        else
        {
            idx = _lstMyNationUserRank.FindIndex(x => x.account_seq == GameGlobal.Instance()._account_Seq);
        }
        if (idx >= 0)
        {
            // Scrolls the grid so the found row sits in the center line.
            _c._gridReuse.MoveToLine(idx, UIGridReuse.LINE_PIVOT.CENTER);
        }
    }

    void OnButton_btn_guide(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.INTERLEAGE_GUIDE });
    }
    void OnButton_btn_reward(GameObject go)
    {
        PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.INTERLEAGE_REWARD });
    }
    #endregion
}
