/*
 * Shows the live match board for a siege office: the office's own guild as defense against the
 * guild of the first auction result as offense, with each side's points, its members still alive,
 * a countdown, and a reusable grid of paired user rows. Initialize fixes both guild sequences and
 * requests match entries, user infos and any missing guild info, and each reply calls Refresh. A
 * coroutine repeats the entry request every ten seconds. Refresh rebuilds _lstUiData through
 * MakeList, fills the labels, resizes the grid and restarts the countdown, and the grid reads rows
 * from _lstUiData by index through OnGridItemActive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using common;
using common.dto;
using common.def.siege;
using GodLib;

public class GUIsiegematch : UIRootEx
{
    /// <summary>
    /// Widget references filled once by InitComponent; the left widgets show the defense guild and
    /// the right widgets the offense guild, as Refresh writes them.
    /// </summary>
    private class Comp
    {
        public UILabel       _lblOfficeName;
        public MojitoLocalize _mllRemainTime;

        public UILabel _lblGuild1Name;
        public UILabel _lblGuild1MatchPoint;
        public MojitoLocalize _mllGuild1RemainUserCount;

        public UILabel _lblGuild2Name;
        public UILabel _lblGuild2MatchPoint;
        public MojitoLocalize _mllGuild2RemainUserCount;

        public UIGridReuse   _gridReuse;
    }
    /// <summary>
    /// Set after the first InitComponent so that later Initialize calls do not look up the widgets
    /// or initialize the grid again.
    /// </summary>
    private bool _initComponent;
    private Comp _c = new Comp();
    private SiegeManager _sm;
    /// <summary>
    /// Fixed by Initialize; MakeList splits match entries by these sequences, and Refresh reads
    /// guild info and points by them.
    /// </summary>
    private long _defenseGuildSeq;
    private long _offenseGuildSeq;

    private void InitComponent()
    {
        _c._lblOfficeName          = util.GetComponent<UILabel>( gameObject, "Anchor/mach_info/lb_title" );

        _c._mllRemainTime          = util.GetComponent<MojitoLocalize>( gameObject, "Anchor/mach_info/time/lb_time" );

        _c._lblGuild1Name          = util.GetComponent<UILabel>( gameObject, "Anchor/mach_info/left_guild_info/lb_guild_name" );
        _c._lblGuild1MatchPoint    = util.GetComponent<UILabel>( gameObject, "Anchor/mach_info/left_guild_info/lb_score" );
        _c._mllGuild1RemainUserCount   = util.GetComponent<MojitoLocalize>( gameObject, "Anchor/mach_info/left_guild_info/lb_number" );

        _c._lblGuild2Name          = util.GetComponent<UILabel>( gameObject, "Anchor/mach_info/right_guild_info/lb_guild_name" );
        _c._lblGuild2MatchPoint    = util.GetComponent<UILabel>( gameObject, "Anchor/mach_info/right_guild_info/lb_score" );
        _c._mllGuild2RemainUserCount   = util.GetComponent<MojitoLocalize>( gameObject, "Anchor/mach_info/right_guild_info/lb_number" );

        _c._gridReuse              = util.GetOrAddComponent<UIGridReuse>( gameObject, "Anchor/ScrollView/Grid" );
        _c._gridReuse._Prefab      = ResourceManager.Load("Prefab/GUI/Siege/SIEGE_MATCH_LIST") as GameObject;
        // The grid calls OnGridItemActive with a row index that reads _lstUiData, so _lstUiData
        // must be rebuilt before the grid is refreshed.
        _c._gridReuse.Initialize( (int index, GameObject go) => OnGridItemActive( index, go ), false );


        UIEventListener.Get( util.Find( gameObject, "AnchorTopLeft/title/btn_back" ) ).onClick = OnButton_btn_back;
    }

    public override void Initialize()
    {
        base.Initialize();

        _sm = SiegeManager.instance;

        if( !_initComponent )
        {
            InitComponent();
            _initComponent = true;
        }

        // The handler is passed by name as a string, so renaming OnButton_btn_back also means
        // changing this string.
        BackButtonController.instance.AddComponentEvent( this, "OnButton_btn_back" );
        util.SetEmpty(_c);

        // Without office data or at least one auction result there is no opponent guild, so the
        // method returns before any request is sent or the refresh coroutine starts.
        if (_sm._curOfficeData == null)
            return;

        if (_sm._curOfficeData._lstAuctionResult.Count == 0)
            return;

        _defenseGuildSeq = _sm._curOfficeData._siegeOffice.guild_seq;
        _offenseGuildSeq = _sm._curOfficeData._lstAuctionResult.Get(0).guild_seq;

        GuildInfo defenseGuild = _sm._dicGuildInfo.Get(_defenseGuildSeq);
        GuildInfo offenseGuild = _sm._dicGuildInfo.Get(_offenseGuildSeq);

        // When no entries are loaded yet, user infos are requested only after the entry request
        // succeeds; otherwise they are requested directly. Both paths call Refresh only on
        // success.
        if (_sm._curOfficeData._lstMatchEntry.Count == 0)
        {
            SendMatchEntry(success =>
            {
                if (!success)
                    return;

                _sm.SendUserInfos(success2 =>
                {
                    if (success2)
                        Refresh();
                }
                , _sm._curOfficeID);
            });
        }
        else
        {
            _sm.SendUserInfos(success =>
            {
                if (success)
                    Refresh();
            }
            , _sm._curOfficeID);
        }

        // These lookups ran before any request was sent. A missing guild is fetched and Refresh
        // runs on the reply whatever it holds, because Refresh itself stops before the labels
        // while either guild is still missing.
        if( defenseGuild == null )
        {
            _sm.SendGuildInfo(guildinfo =>
            {
                Refresh();
            }
            , _defenseGuildSeq);
        }

        if( offenseGuild == null )
        {
            _sm.SendGuildInfo(guildinfo =>
            {
                Refresh();

            }
            , _offenseGuildSeq);
        }


        // Started last; its first poll comes ten seconds later, so the first draw depends on the
        // replies above.
        util.StartSingleCoroutine( this, Co_Refresh() );
    }

    IEnumerator Co_Refresh()
    {
        while (true)
        {
            // The wait comes first in each pass. Every pass re-requests entries and redraws only
            // on success, and the loop never ends by itself.
            yield return new WaitForSeconds(10);

            SendMatchEntry(success =>
            {
                if (!success)
                    return;
                Refresh();
            });
        }
    }

    /// <summary>
    /// One guild member's entry with that member's match records. MakeUserDataList orders
    /// _lstRecord by newest start time first, so index 0 is the latest match, and the methods below
    /// rely on that order.
    /// </summary>
    public class USER_DATA
    {
        public long                 _userSeq;
        public List<match_record>   _lstRecord = new List<match_record>();
        public long                 _point;

        public bool IsMatching()
        {
            if (_lstRecord.Count == 0)
                return false;

            return SiegeManager.IsMatchingRecord(_lstRecord[0]);
        }

        public bool IsAlive()
        {
            // True when no record has win equal to 0, so a user with no records counts as alive.
            return !_lstRecord.Exists(x => x.win == 0);
        }

        public long GetStartTime()
        {
            // With no records the start time is 0, which ranks as the oldest in the time
            // comparisons.
            if (_lstRecord.Count == 0)
                return 0;

            return _lstRecord[0].match_start_time.ToUTCTime();
        }

        public match_record GetLastMatchRecord()
        {
            return _lstRecord.Get(0);
        }
    }

    /// <summary>
    /// Builds one USER_DATA per entry, taking that user's records and game point from the current
    /// office data. It then sorts by matching state, alive state and having any record, and finally
    /// by start time.
    /// </summary>
    List<USER_DATA> MakeUserDataList(List<match_user> lstSrc)
    {
        List<USER_DATA> lstRet = new List<USER_DATA>();
        foreach (var iter in lstSrc)
        {
            USER_DATA user = new USER_DATA();
            user._userSeq = iter.user_seq;
            user._lstRecord = _sm._curOfficeData._lstMatchRecord.Where(x => x.user_seq == iter.user_seq).ToList();
            user._lstRecord = user._lstRecord.OrderByDescending(e => e.match_start_time).ToList();
            user._point = _sm._curOfficeData.GetUserGamePoint(iter.user_seq);
            lstRet.Add(user);
        }

        lstRet.Sort((lhs, rhs) =>
        {
            int ret = 0;

            ret = util.BoolCompare(lhs, rhs, x => x.IsMatching());
            if (ret != 0)
                return ret;

            ret = util.BoolCompare(lhs, rhs, x => x.IsAlive());
            if (ret != 0)
                return ret;

            ret = util.BoolCompare(lhs, rhs, x => x._lstRecord.Count > 0);
            if (ret != 0)
                return ret;

            // Negating puts the later start first: starts 500 and 300 compare as 1, which is
            // returned as -1, so the 500 user comes before the 300 user.
            ret = lhs.GetStartTime().CompareTo(rhs.GetStartTime());
            if (ret != 0)
                return -ret;

            return 0;
        });

        return lstRet;
    }

    /// <summary>
    /// One grid row pairing a defense user with an offense user. Either side may be null when the
    /// guilds have unequal entries, and _isLine marks the separator row, which holds no users.
    /// </summary>
    public class UI_DATA
    {
        public bool         _isLine;
        public USER_DATA    _userDefense;
        public USER_DATA    _userOffense;

        public bool IsBothAlive()
        {
            bool alive1 = _userDefense != null && _userDefense.IsAlive();
            bool alive2 = _userOffense != null && _userOffense.IsAlive();

            return alive1 && alive2;
        }

        public bool IsBothExists()
        {
            bool exists1 = _userDefense != null;
            bool exists2 = _userOffense != null;

            return exists1 && exists2;
        }

        public bool IsAlive()
        {
            bool alive1 = _userDefense != null && _userDefense.IsAlive();
            bool alive2 = _userOffense != null && _userOffense.IsAlive();

            return alive1 || alive2;
        }

        public bool IsMatching()
        {
            bool matching1 = _userDefense != null && _userDefense.IsMatching();
            bool matching2 = _userOffense != null && _userOffense.IsMatching();

            return matching1 || matching2;
        }

        public long GetStartTime()
        {
            long time1 = _userDefense?.GetStartTime() ?? 0;
            long time2 = _userOffense?.GetStartTime() ?? 0;

            // A row's start time is the later of its two sides, with a null side counting as 0:
            // starts 0 and 400 give 400.
            return Math.Max(time1, time2);
        }
    }
    List<UI_DATA>       _lstUiData = new List<UI_DATA>();

    /// <summary>
    /// Searches the side opposite the caller, so a defense user is matched against the rows'
    /// offense users and the reverse. It compares the match_key of each user's latest record and
    /// returns the first matching row or null.
    /// </summary>
    UI_DATA FindUIDataByMatchKey(bool fromDefense, long matchKey)
    {
        if (fromDefense)
        {
            return _lstUiData.Find(x => x._userOffense != null && x._userOffense.GetLastMatchRecord()?.match_key == matchKey);
        }
        else
        {
            return _lstUiData.Find(x => x._userDefense != null && x._userDefense.GetLastMatchRecord()?.match_key == matchKey);
        }
    }
    void SetUserDataToUIData(ref UI_DATA uiData, bool isDefense, USER_DATA userData)
    {
        if (isDefense)
            uiData._userDefense = userData;
        else
            uiData._userOffense = userData;
    }
    /// <summary>
    /// Pairs users into rows. Every user of the larger list gets its own row. Each user of the
    /// smaller list then joins its current opponent's row or the first free row that is not in a
    /// match.
    /// </summary>
    void MakeList()
    {
        // Returning here skips the Clear, so the previous rows stay in _lstUiData.
        if (_sm._curOfficeData._lstAuctionResult.Get(0) == null)
            return;

        _lstUiData.Clear();

        List<match_user> lstDefenseMatchEntry   = _sm._curOfficeData._lstMatchEntry.Where(x => x.guild_seq == _defenseGuildSeq).ToList();
        List<match_user> lstOffenseMatchEntry   = _sm._curOfficeData._lstMatchEntry.Where(x => x.guild_seq == _offenseGuildSeq).ToList();

        List<USER_DATA> lstDefense  = MakeUserDataList(lstDefenseMatchEntry);
        List<USER_DATA> lstOffense  = MakeUserDataList(lstOffenseMatchEntry);

        // Equal counts make offense the larger list. Example: 3 defense and 2 offense users give
        // three rows holding defense users, and the two offense users then fill their offense
        // slots.
        bool isLstDefenseBig    = lstDefense.Count > lstOffense.Count;
        var bigUserList         = isLstDefenseBig ? lstDefense : lstOffense;
        var smallUserList		= isLstDefenseBig ? lstOffense : lstDefense;

        // Step 1. 인원이 많은 길드의 유저리스트 수만큼 uidata 생성
        foreach (var iter in bigUserList)
        {
            bool isDefense = isLstDefenseBig;

            UI_DATA uidata = new UI_DATA();
            SetUserDataToUIData(ref uidata, isDefense, iter);
            _lstUiData.Add(uidata);
        }

        // Step 2. 인원이 적은 길드의 유저리스트 추가
        foreach (var iter in smallUserList)
        {
            bool isDefense = !isLstDefenseBig;

            match_record lastRecord = iter.GetLastMatchRecord();


            UI_DATA uiData = null;

            if (lastRecord != null && SiegeManager.IsMatchingRecord(lastRecord))       // 매칭중이면 매칭 레코드 경기 상대의 UI_DATA 를 찾아서 매칭
            {
                // When the opponent's row is not found, the user gets a new row with the other
                // side empty, so the row count can exceed the larger list.
                uiData = FindUIDataByMatchKey(isDefense, lastRecord.match_key);

                if (uiData == null)
                {
                    uiData = new UI_DATA();
                    SetUserDataToUIData(ref uiData, isDefense, iter);
                    _lstUiData.Add(uiData);
                }
                SetUserDataToUIData(ref uiData, isDefense, iter);
            }
            else                                                            // 매칭이 아니면 빈자리에..
            {
                // Rows already in a match are skipped so a free user is not placed beside a busy
                // opponent. When no slot remains, the user is only logged and is left out of every
                // row, so the user is neither shown nor counted.
                if (isDefense)
                    uiData = _lstUiData.Find(x => x._userDefense == null && x.IsMatching() == false);
                else
                    uiData = _lstUiData.Find(x => x._userOffense == null && x.IsMatching() == false);

                if (uiData != null)
                {
                    SetUserDataToUIData(ref uiData, isDefense, iter);
                }
                else
                {
                    MLog.LogError("Cannot find vs user:" + iter._userSeq);
                }
            }
        }

        // 구분선 추가
        _lstUiData.Add(new UI_DATA { _isLine = true });

        // Step 3. 정리
        _lstUiData.Sort((lhs, rhs) =>
        {
            // The keys follow the comments below. Unlike MakeUserDataList, the final start-time
            // key is not negated, so among otherwise equal rows the earlier start time comes
            // first.
            int ret = 0;

            // 매칭중 상단
            ret = util.BoolCompare(lhs, rhs, x => x.IsMatching());
            if (ret != 0)
                return ret;

            // 라인 상단 -> 이하 매칭중간 매칭대기/매칭승/매칭패 영역 끝
            ret = util.BoolCompare(lhs, rhs, x => x._isLine);
            if (ret != 0)
                return ret;

            // 양쪽 유저 Alive
            ret = util.BoolCompare(lhs, rhs, x => x.IsBothAlive());
            if (ret != 0)
                return ret;

            // 양쪽 유저 존재
            ret = util.BoolCompare(lhs, rhs, x => x.IsBothExists());
            if (ret != 0)
                return ret;

            // 한명이라도 Alive
            ret = util.BoolCompare(lhs, rhs, x => x.IsAlive());
            if (ret != 0)
                return ret;

            // 시작 시간
            ret = lhs.GetStartTime().CompareTo(rhs.GetStartTime());
            if (ret != 0)
                return ret;

            return 0;
        });
    }

    void OnGridItemActive(int index, GameObject go)
    {
        // The index is the row's position after the sort in MakeList, and the separator row counts
        // as a position.
        UI_DATA data = _lstUiData.Get(index);

        ITEM_siege_match_list it = util.GetOrAddComponent<ITEM_siege_match_list>(go);
        it.Initialize( this, data );
    }

    void Refresh()
    {
        // Without static info for the current office, nothing is rebuilt or drawn.
        SIEGE_OFFICE_INFO info = DataManager.instance._dicSiegeOfficeInfo.Get(_sm._curOfficeID);
        if (info == null)
            return;

        MakeList();

        _c._lblOfficeName.text = StringManager.Instance().GetString(info.officeName);

        var defenseGuild    = _sm._dicGuildInfo.Get(_defenseGuildSeq);
        var offenseGuild    = _sm._dicGuildInfo.Get(_offenseGuildSeq);
        // MakeList has already rebuilt the rows, but the labels, counts and grid update only once
        // info for both guilds has arrived.
        if (defenseGuild == null || offenseGuild == null)
            return;

        _c._lblGuild1Name.text          = defenseGuild.guildname;
        _c._lblGuild2Name.text          = offenseGuild.guildname;

        long defensePoint   = _sm._curOfficeData.GetGuildGamePoint(_defenseGuildSeq);
        long offensePoint   = _sm._curOfficeData.GetGuildGamePoint(_offenseGuildSeq);

        _c._lblGuild1MatchPoint.text    = StringManager.Instance().GetStringThousandMarking(defensePoint);
        _c._lblGuild2MatchPoint.text    = StringManager.Instance().GetStringThousandMarking(offensePoint);

        // Counts the rows whose user on that side is alive; a user that MakeList could not place
        // is not counted.
        _c._mllGuild1RemainUserCount.Set(_lstUiData.Where(x => x._userDefense != null && x._userDefense.IsAlive()).Count());
        _c._mllGuild2RemainUserCount.Set(_lstUiData.Where(x => x._userOffense != null && x._userOffense.IsAlive()).Count());

        // The count includes the separator row.
        _c._gridReuse.Refresh( _lstUiData.Count );

        util.StartSingleCoroutine( this, Co_RemainTime() );
    }

    IEnumerator Co_RemainTime()
    {
        // The deadline is the time-table entry for the siege_egress state. The remaining time is
        // clamped at zero, so with a deadline of 1000 and a current time of 1200 the label shows
        // zero instead of a negative value.
        DateTimeOffset timeLimitOffset = _sm._curOfficeData._timeTable.Get(siege_state.siege_egress);
        long timeLimit = timeLimitOffset.UtcDateTime.ToUTCTime();

        while (true)
        {
            long remainTime = Math.Max(0, timeLimit - TimeManager.GetCurrntUTCTime());
            string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
            _c._mllRemainTime.Set(strRemainTime);

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Sends the manager's entry request for the current office and passes its result on to cb.
    /// </summary>
    void SendMatchEntry(Action<bool> cb)
    {
        _sm.SendMatchEntry(success => cb(success), _sm._curOfficeID);
    }
    /// <summary>
    /// Returns to the previous scene; the back-button controller also reaches this handler through
    /// the name registered in Initialize.
    /// </summary>
    void OnButton_btn_back(GameObject go)
    {
        GameGlobal.Instance().PrevScene();
    }
}
