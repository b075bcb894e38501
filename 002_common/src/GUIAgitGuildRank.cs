/*
 * Drives a two-tab guild ranking panel: one tab shows the weekly guild ranking from lists held by
 * the owning GUIAgit, and the other builds a siege point ranking of guild members. Initialize must
 * run before Refresh: it binds the widgets once, clears both tabs and stores the owner whose lists
 * the guild tab reads. The tab buttons set _state and call Refresh, which toggles the tab views
 * and redraws the active one. On the siege tab, Refresh draws the lists from the last fetch at
 * once, then a coroutine requests fresh data, rebuilds the sorted lists and redraws. Both tabs
 * show the top three in fixed slots and everyone else in a reusable grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using common.def.siege;
using common.dto;
using static common.msg.sg2c;
using UnityEngine;

public class GUIAgitGuildRank : MonoBehaviour
{
    public CompCommon _c = new CompCommon();     // 공통으로 사용
    public CompGuildRank _cGuild = new CompGuildRank();
    public CompSiegeRank _cSiege = new CompSiegeRank();

    /// <summary>
    /// _lstSiegeRank holds every guild member sorted by siege point, and _lstSiegeUnrank copies the
    /// entries from index 3 on to feed the siege grid.
    /// </summary>
    private List<SiegeRankData> _lstSiegeRank = new List<SiegeRankData>();
    private List<SiegeRankData> _lstSiegeUnrank = new List<SiegeRankData>();

    private GUIAgit _owner;
    private bool _initComponent;
    private STATE _state = STATE.GUILD_RANK;
    /// <summary>
    /// Set by the coroutine from the guild's siege history, then used by RefreshSiegeRank to look
    /// up the office name.
    /// </summary>
    private branch_office_name _officeID;

    /// <summary>
    /// Binds widgets by hierarchy path; Initialize calls it once, guarded by _initComponent. Both
    /// grids load the same row prefab and differ only in their fill callback.
    /// </summary>
    private void InitComponent()
    {
        _c._goGuildRank = util.Find(gameObject, "match_info");
        _c._goSiegeRank = util.Find(gameObject, "siege_info");

        _c._btnGuildRank.Init(util.Find(gameObject, "sub_tab/tab_match"), OnButton_btn_guild_rank);
        _c._btnSiegeRank.Init(util.Find(gameObject, "sub_tab/tab_siege"), OnButton_btn_siege_rank);

        for (int i = 0; i < _cGuild._arrItemRanker.Length; i++)
        {
            ItemRanker itemRanker = new ItemRanker();
            _cGuild._arrItemRanker[i] = itemRanker;

            // Slot paths are 1-based, so i = 0 binds top_member_list_1.
            string path = string.Format("match_info/guild_member_top_ranking/top_member_list_{0}", (i + 1));
            itemRanker._go = util.Find(gameObject, path);
            itemRanker._lblNickName = util.GetComponent<UILabel>(itemRanker._go, "nick");
            itemRanker._lblPoint = util.GetComponent<UILabel>(itemRanker._go, "point");
        }

        _cGuild._lblGuildRank = util.GetComponent<UILabel>(gameObject, "match_info/guild_war_ranking/rank");
        _cGuild._lblGuildRankPoint = util.GetComponent<UILabel>(gameObject, "match_info/guild_war_ranking/point");

        _cGuild._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "match_info/ScrollView/Grid");
        _cGuild._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_MEMBER_RANGKING_LIST") as GameObject;
        _cGuild._gridReuse.Initialize(OnGuildRankGridItemActive, false);

        // 공성
        for (int i = 0; i < _cSiege._arrItemRanker.Length; i++)
        {
            ItemRanker itemRanker = new ItemRanker();
            _cSiege._arrItemRanker[i] = itemRanker;

            string path = string.Format("siege_info/guild_member_top_ranking/top_member_list_{0}", (i + 1));
            itemRanker._go = util.Find(gameObject, path);
            itemRanker._lblNickName = util.GetComponent<UILabel>(itemRanker._go, "nick");
            itemRanker._lblPoint = util.GetComponent<UILabel>(itemRanker._go, "point");
        }

        _cSiege._lblOfficeName = util.GetComponent<UILabel>(gameObject, "siege_info/siege_area/area");
        _cSiege._lblTotalSiegePoint = util.GetComponent<UILabel>(gameObject, "siege_info/siege_area/point");

        _cSiege._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "siege_info/ScrollView/Grid");
        _cSiege._gridReuse._Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_MEMBER_RANGKING_LIST") as GameObject;
        _cSiege._gridReuse.Initialize(OnSiegeRankGridItemActive, false);
    }

    public void Initialize(GUIAgit owner)
    {
        if (!_initComponent)
        {
            InitComponent();
            _initComponent = true;
        }

        // Runs on every Initialize, not just the first, so reopening the panel starts from blank
        // tabs.
        SetEmpty();

        // RefreshGuildRank and OnGuildRankGridItemActive read from _owner, so the guild tab needs
        // this set before Refresh.
        _owner = owner;
    }

    /// <summary>
    /// Clears both tabs whatever _state is: it hides all three top slots and sets each grid to zero
    /// rows.
    /// </summary>
    void SetEmpty()
    {
        util.SetEmpty(_cGuild);

        _cGuild._gridReuse.Refresh(0);
        _cGuild._arrItemRanker[0]._go.SetActive(false);
        _cGuild._arrItemRanker[1]._go.SetActive(false);
        _cGuild._arrItemRanker[2]._go.SetActive(false);

        util.SetEmpty(_cSiege);

        _cSiege._gridReuse.Refresh(0);
        _cSiege._arrItemRanker[0]._go.SetActive(false);
        _cSiege._arrItemRanker[1]._go.SetActive(false);
        _cSiege._arrItemRanker[2]._go.SetActive(false);
    }

    public void Refresh()
    {
        GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;
        if (guildInfo == null)
        {
            SetEmpty();
            return;
        }

        _c._btnGuildRank.SetOn(_state == STATE.GUILD_RANK);
        _c._btnSiegeRank.SetOn(_state == STATE.SIEGE_RANK);

        _c._goGuildRank.SetActive(_state == STATE.GUILD_RANK);
        _c._goSiegeRank.SetActive(_state == STATE.SIEGE_RANK);

        switch (_state)
        {
            case STATE.GUILD_RANK: RefreshGuildRank(); break;
            // Draws at once from the lists of the previous fetch, which are empty on the first
            // visit and so blank the panel, then redraws when the coroutine finishes.
            case STATE.SIEGE_RANK:
                RefreshSiegeRank();
                util.StartSingleCoroutine(this, Co_SendSiegeInfoAndRefresh());
                break;
        }
    }

    /// <summary>
    /// Chains two requests, because the history's office_id and season_id are needed for the match
    /// entry request. Each callback sets its done flag first, so the wait loop ends even on
    /// failure. On any failure the coroutine stops and the previous lists stay on screen.
    /// </summary>
    IEnumerator Co_SendSiegeInfoAndRefresh()
    {
        SiegeManager sm = SiegeManager.instance;
        siege_guild_history guildHistory = null;
        bool historyDone = false;
        WebNetworkMgr.instance.SendSiegeGetGuildHistory(
            (pw) =>
            {
                historyDone = true;
                if (pw._Success == false) return;

                ObveVik.Packet.PacketReceiveSiegeGetGuildHistory packet =
                    pw._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeGetGuildHistory;

                if (packet.rep.result != common.msg.result.code.ok) return;
                if (packet.rep.guild_history == null || packet.rep.guild_history.Count == 0) return;

                // Only the first history entry is used.
                guildHistory = packet.rep.guild_history.Get(0);
            },
            GameGlobal.Instance().OwnerInfo.guildSeq);

        while (!historyDone) yield return null;
        if (guildHistory == null) yield break;

        _officeID = (branch_office_name)guildHistory.office_id;

        rep_siege_match_entry rep = null;
        bool entryDone = false;
        WebNetworkMgr.instance.SendSiegeMatchEntry((pw) =>
        {
            entryDone = true;
            if (pw._Success == false) return;

            ObveVik.Packet.PacketReceiveSiegeMatchEntry packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveSiegeMatchEntry;
            if (packet.rep.result != common.msg.result.code.ok) return;

            rep = packet.rep;
        }, _officeID, guildHistory.season_id);

        while (!entryDone) yield return null;
        if (rep == null) yield break;

        // state stays na unless the current office data matches both this office and this season.
        // Only then can live match records count.
        siege_state state = siege_state.na;
        SiegeManager.DATA curOfficeData = sm._curOfficeData;
        if (curOfficeData != null && curOfficeData._siegeOffice.office_id == _officeID && curOfficeData._siegeOffice.season_id == guildHistory.season_id)
            state = curOfficeData._siegeOffice.state;

        _lstSiegeRank.Clear();
        _lstSiegeUnrank.Clear();

        // Built from GuildManager's member list, not the owner's, so every member gets an entry.
        for (int i = 0; i < GuildManager.instance._lstGuildUserInfo.Count; i++)
        {
            GuildUserInfo guildUserInfo = GuildManager.instance._lstGuildUserInfo[i];
            SiegeRankData data = new SiegeRankData();
            data.userSeq = guildUserInfo.account_seq;

            match_user match_user = rep.match_entry.Find(x => x.user_seq == data.userSeq);
            // A member with no match entry is still listed, with 0 points.
            if (match_user == null)
            {
                data.point = 0;
            }
            else
            {
                data.point = match_user.game_point;

                if (state == siege_state.siege_ingress || state == siege_state.siege_egress)
                {
                    // During ingress or egress, live record points are added to the entry's
                    // game_point: game_point 100 with records of 20 and 30 gives 150.
                    data.point += rep.match_records.Where(x => x.user_seq == data.userSeq).Sum(x => x.point);
                }
            }

            _lstSiegeRank.Add(data);
        }

        // Sorts by point descending, then by userSeq ascending on ties: (A 50 pts, seq 7), (B 50
        // pts, seq 3) and (C 80 pts) sort as C, B, A.
        _lstSiegeRank.Sort((lhs, rhs) =>
        {
            int compare = 0;
            compare = lhs.point.CompareTo(rhs.point);
            if (compare != 0) return -compare;

            compare = lhs.userSeq.CompareTo(rhs.userSeq);
            if (compare != 0) return +compare;

            return 0;
        });

        // Indexes 0 to 2 go to the top slots and the rest are copied for the grid; with three or
        // fewer members the grid list stays empty.
        for (int i = 3; i < _lstSiegeRank.Count; i++)
        {
            _lstSiegeUnrank.Add(_lstSiegeRank[i]);
        }

        RefreshSiegeRank();
    }

    void RefreshSiegeRank()
    {
        // With no siege data this clears both tabs, not just the siege tab.
        if (_lstSiegeRank.Count == 0)
        {
            SetEmpty();
            return;
        }

        _cSiege._arrItemRanker[0]._go.SetActive(_lstSiegeRank.Count >= 1);
        _cSiege._arrItemRanker[1]._go.SetActive(_lstSiegeRank.Count >= 2);
        _cSiege._arrItemRanker[2]._go.SetActive(_lstSiegeRank.Count >= 3);

        for (int i = 0; i < _lstSiegeRank.Count; i++)
        {
            if (i >= 3) break;

            SiegeRankData siegeRank = _lstSiegeRank[i];
            // Names are looked up again by account_seq; a member no longer in the list shows
            // dashes.
            GuildUserInfo curUserInfo = GuildManager.instance._lstGuildUserInfo.Find(x => x.account_seq == siegeRank.userSeq);
            if (curUserInfo == null)
            {
                _cSiege._arrItemRanker[i]._lblNickName.text = "-";
                _cSiege._arrItemRanker[i]._lblPoint.text = "-";
            }
            else
            {
                _cSiege._arrItemRanker[i]._lblNickName.text = curUserInfo.nickname;
                _cSiege._arrItemRanker[i]._lblPoint.text = StringManager.Instance().GetStringThousandMarking(siegeRank.point);
            }
        }

        _cSiege._gridReuse.Refresh(_lstSiegeUnrank.Count);

        SIEGE_OFFICE_INFO officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(_officeID);
        string officeName = StringManager.Instance().GetString(officeInfo.officeName);
        // The total includes the top three as well as the grid rows.
        long totalSiegePoint = _lstSiegeRank.Sum(x => x.point);

        _cSiege._lblOfficeName.text = officeName;
        _cSiege._lblTotalSiegePoint.text = StringManager.Instance().GetStringThousandMarking(totalSiegePoint);
    }

    void RefreshGuildRank()
    {
        // Slot visibility follows the member count, but the slot text comes from
        // _owner._lstRanker.
        List<GuildUserInfo> lstGuildUserInfo = _owner._lstGuildUserInfo;

        _cGuild._arrItemRanker[0]._go.SetActive(lstGuildUserInfo.Count >= 1);
        _cGuild._arrItemRanker[1]._go.SetActive(lstGuildUserInfo.Count >= 2);
        _cGuild._arrItemRanker[2]._go.SetActive(lstGuildUserInfo.Count >= 3);

        // 3개의 데이터는 일단 허수를 넣어 두고
        for (int i = 0; i < 3; i++)
        {
            _cGuild._arrItemRanker[i]._lblNickName.text = "-";
            _cGuild._arrItemRanker[i]._lblPoint.text = "-";
        }

        // 서버에서 받아온 데이터를 대입한다
        for (int i = 0; i < _owner._lstRanker.Count; i++)
        {
            // Each ranker fills the slot at its own index in the three-slot array.
            GuildUserInfo userInfo = _owner._lstRanker[i];
            _cGuild._arrItemRanker[i]._lblNickName.text = userInfo.nickname;
            _cGuild._arrItemRanker[i]._lblPoint.text = StringManager.Instance().GetGuildRankPointStr(userInfo, true);
        }

        // 3명 빼고 갯수행 만큼 목록으로
        _cGuild._gridReuse.Refresh(_owner._lstUnRanker.Count);

        GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;

        string rankOrder = StringManager.GetOrdinalNumber(guildInfo.rank);
        // A rank of 0 or less shows a dash for both the rank and the point label.
        _cGuild._lblGuildRank.text = guildInfo.rank > 0 ? StringManager.Instance().GetSpecialString("r_RankStringIndex3", rankOrder) : "-";
        _cGuild._lblGuildRankPoint.text = guildInfo.rank > 0 ? StringManager.Instance().GetStringFromMoney(guildInfo.week_rankpoint) : "-";
    }

    void OnGuildRankGridItemActive(int index, GameObject go)
    {
        // A grid row index maps straight into the owner's _lstUnRanker, whose count set the row
        // count.
        GuildUserInfo info = _owner._lstUnRanker[index];
        var listItem = util.GetOrAddComponent<ITEM_guild_member_ranking_list>(go);
        listItem.Initialize(info);
    }

    void OnSiegeRankGridItemActive(int index, GameObject go)
    {
        SiegeRankData info = _lstSiegeUnrank.Get(index);
        var listItem = util.GetOrAddComponent<ITEM_guild_member_ranking_list>(go);

        // Same fallback as the top slots: a member missing from GuildManager shows dashes.
        GuildUserInfo curUserInfo = GuildManager.instance._lstGuildUserInfo.Find(x => x.account_seq == info.userSeq);
        if (curUserInfo == null)
        {
            listItem.Initialize("-", "-");
        }
        else
        {
            listItem.Initialize(curUserInfo.nickname, StringManager.Instance().GetStringThousandMarking(info.point));
        }
    }

    void OnButton_btn_guild_rank(GameObject go)
    {
        // Both tab handlers only switch _state and redraw; the siege tab's Refresh also starts a
        // new fetch on each press.
        _state = STATE.GUILD_RANK;
        Refresh();
    }

    void OnButton_btn_siege_rank(GameObject go)
    {
        _state = STATE.SIEGE_RANK;
        Refresh();
    }

    enum STATE
    {
        GUILD_RANK,
        SIEGE_RANK,
    }

    public class ItemRanker
    {
        public GameObject _go;
        public UILabel _lblNickName;
        public UILabel _lblPoint;
    }

    public class CompCommon
    {
        public GameObject _goGuildRank;
        public GameObject _goSiegeRank;

        public UIDefine.BtnTab _btnGuildRank = new UIDefine.BtnTab();
        public UIDefine.BtnTab _btnSiegeRank = new UIDefine.BtnTab();
    }

    public class CompGuildRank
    {
        public UILabel _lblGuildRank;
        public UILabel _lblGuildRankPoint;
        public UIGridReuse _gridReuse;

        public ItemRanker[] _arrItemRanker = new ItemRanker[3];
    }

    public class CompSiegeRank
    {
        public UILabel _lblOfficeName;
        public UILabel _lblTotalSiegePoint;
        public UIGridReuse _gridReuse;

        public ItemRanker[] _arrItemRanker = new ItemRanker[3];
    }

    /// <summary>
    /// userSeq matches GuildUserInfo.account_seq; point is game_point plus any live record points.
    /// </summary>
    class SiegeRankData
    {
        public long userSeq;
        public long point;
    }
}
