/*
 * Caches interleague data fetched from the server and answers eligibility and display questions
 * from it. A lazily created singleton lives on its own GameObject. SendAll chains three requests:
 * league info, then nation ranking, then user ranking. Each response is stored in _lstInfo,
 * _dicNationRanking or _dicUserRanking, and the two dictionaries are keyed by league id. The
 * current league (_info) is derived from _lstInfo, and most other members read through it. Ranking
 * pushes are compared against the cached nation ranking to raise toasts, and the cached list is
 * replaced afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using static common.msg.w2c;
using common.dto;
using common;

public class InterleagueManager : MonoBehaviour
{
	/// <summary>
	/// Compared against interleague_info.state cast to int; not_in_progress is 0 and the later
	/// members are 1 to 4 in declaration order.
	/// </summary>
	public enum league_state
	{
		not_in_progress = 0,
		prepare,
		in_progress,
		in_calculating,
		end,
	}

	/// <summary>
	/// Sorted ascending by id and capped at five entries by AdjustInfo after each info response.
	/// </summary>
	public List<interleague_info> _lstInfo = new List<interleague_info>();
	/// <summary>
	/// Filled per league by SendInterleagueNationRanking; for the current league its
	/// nations_ranking list is also replaced by pushes.
	/// </summary>
	public Dictionary<int, rep_interleague_nation_ranking> _dicNationRanking = new Dictionary<int, rep_interleague_nation_ranking>();
	/// <summary>
	/// Filled per league by SendInterleagueUsersRanking, whose my_ranking always carries the local
	/// player's profile.
	/// </summary>
	public Dictionary<int, rep_interleague_users_ranking> _dicUserRanking = new Dictionary<int, rep_interleague_users_ranking>();

    /// <summary>
    /// Set by UpdateUserData when the game count changes: true when the win count went up.
    /// </summary>
    public bool _isLastGameWin { get; private set; }

    public USER_INTER_LEAGUE_DATA _userData
    {
        get { return GameGlobal.Instance().UserInterleagueDatas.FirstOrDefault(x => x.league_id == _info.id); }
    }

    public rep_interleague_nation_ranking _curNationInfo
    {
        get
        {
            if (!_dicNationRanking.ContainsKey(_info.id))
                return null;
            return _dicNationRanking[_info.id];
        }
    }

    public rep_interleague_users_ranking _curUserInfo
    {
        get
        {
            if (!_dicUserRanking.ContainsKey(_info.id))
                return null;
            return _dicUserRanking[_info.id];
        }
    }

    public interleague_info _info
    {
        get
        {
            // After AdjustInfo's ascending sort this is the entry with the highest positive id.
            // Example: ids {0, 3, 5} give 5.
            var info = _lstInfo.LastOrDefault(x => x.id > 0);
            // Callers therefore test _info.id <= 0, not null, to detect that there is no current
            // league.
            if (info == null) info = new interleague_info(); // 불필요하게 코드가 늘어나는 일이 없도록 null 체크를 없애려고 만든 가상의 값.
            return info;
        }
    }

    public int GetNation(int leagueID = -1)
    {
        // -1 means no league was given, so the account's own mcc is returned.
        if (leagueID == -1) return GameGlobal.Instance().OwnerInfo.mcc;

        var data = GameGlobal.Instance().UserInterleagueDatas.FirstOrDefault(x => x.league_id == leagueID);
        if (data == null) return GameGlobal.Instance().OwnerInfo.mcc;

        return data.nation;
    }

	private static InterleagueManager _instance = null;
	public static InterleagueManager instance
	{
		get
		{
			// The first access builds a host GameObject, attaches the component and resets its
			// state through ClearAll.
			if (_instance == null)
			{
				_container = new GameObject();
				_container.name = "InterleagueManagerContainer";
				_instance = _container.AddComponent(typeof(InterleagueManager)) as InterleagueManager;

				_instance.ClearAll();
			}
			return _instance;
		}
	}

	void Start()
	{
		// Keeps the container alive across scene loads.
		GameObject.DontDestroyOnLoad(this);
	}

	private void OnApplicationQuit()
	{
		// Clears the static reference, so any later access to instance builds a new container.
		_instance = null;
	}

	static GameObject _container;
    public int _interleagueDisplayCount;

	public void ClearAll()
	{
        _interleagueDisplayCount = 0;
        _showLobbyUserInfo = true;
        _isLastGameWin = false;
        // -1 marks the win/game-count baseline as unset, so the next UpdateUserData only records
        // counts.
        _win = -1;
        _lstInfo.Clear();
        _dicNationRanking.Clear();
        _dicUserRanking.Clear();
	}

	public int GetOpenLevel()
	{
		// Read from the global data table and truncated to int.
		int openLevel = (int)DataManager.instance._globalDataList[(int)EGlobalKey.interleague_open_level].value;
		return openLevel;
	}

	int _win = -1;
	int _gameCount = -1;
    public bool _showLobbyUserInfo = true;

    public void UpdateUserData()
    {
        if (_userData == null) return;

        // First call after a reset records the baseline without flagging a result.
        if (_win == -1)
        {
            _win = _userData.win;
            _gameCount = _userData.game_count;
        }

        // Example: a baseline of win 3 / games 10 followed by data showing win 4 / games 11 sets
        // _isLastGameWin true; win 3 / games 11 sets it false. Either case re-enables
        // _showLobbyUserInfo.
        if (_gameCount != _userData.game_count)
        {
            _showLobbyUserInfo = true;
            _isLastGameWin = _userData.win > _win;
            _win = _userData.win;
            _gameCount = _userData.game_count;
        }
    }

    public bool CanChangeNation(bool showMessage=false)
    {
        // Below the open level this returns false without showing a toast.
        if (GameGlobal.Instance().GetMyLevel() < GetOpenLevel()) return false;

        if (_info.id <= 0)
        {
            if (showMessage) PopupManager.ShowToastID("interleague_not_server_enter");
            return false;
        }

        if (_info.state == (int)league_state.prepare)
        {
            if (showMessage) PopupManager.ShowToastID("error_interleague_notyet");
            return false;
        }

        // A player who has not joined may change nation even while the league is in progress; only
        // joined players are blocked by in_progress.
        if (!IsPlayerJoinedLeague()) return true;

        if (_info.state == (int)league_state.in_progress)
        {
            if (showMessage) PopupManager.ShowToastID("change_interleague_nation_popup_msg_ing");
            return false;
        }

        return true;
    }

    public int GetNationRank(int leagueID, int nationCode)
    {
        rep_interleague_nation_ranking value;

        // Returns -1 both when the league has no cached ranking and when the nation is absent from
        // it.
        if (!_dicNationRanking.TryGetValue(leagueID, out value)) return -1;

        var info = value.nations_ranking.Find(x => x.nation == nationCode);
        if (info == null) return -1;

        return info.rank;
    }
    
    public interleague_user_ranking GetMyInfo(int leagueID, int nationCode)
    {
		rep_interleague_users_ranking value;

        // The returned my_ranking is always populated by SendInterleagueUsersRanking when the
        // league is cached.
        if(!_dicUserRanking.TryGetValue(leagueID, out value)) return null;

        return value.my_ranking;
    }

    public interleague_nation_ranking GetNationInfo(int nation)
    {
        if (!_dicNationRanking.ContainsKey(_info.id)) return null;
        // Always reads the current league's ranking (_info.id), not an arbitrary league.
        return _dicNationRanking[_info.id].nations_ranking.FirstOrDefault(x => x.nation == nation);
    }

    public bool IsPlayerJoinedLeague()
    {
        // Counts as joined when any user data entry has a nonzero league id.
        return -1 != GameGlobal.Instance().UserInterleagueDatas.FindIndex(x => x.league_id != 0);
    }

    public bool CanPlayerJoinLeague()
    {
        // Checks in order: level, running tutorial, already joined, no current league, prepare
        // state.
        if (GameGlobal.Instance().GetMyLevel() < GetOpenLevel()) return false;
        if (GameGlobal.Instance()._missionManager.IsPlayingTutorial()) return false;
        if (IsPlayerJoinedLeague()) return false;
        if (_info.id <= 0) return false;
        if (_info.state == (int)league_state.prepare) return false;

        return true;
    }

    public bool IsOnLeague()
    {
        if (_info.id <= 0) return false;
        if (_info.state == (int)league_state.in_progress) return true;
        // Stays true for TimeManager.DAY_SEC seconds after end_time whatever the state, so results
        // remain reachable after the league closes.
        if (_info.end_time + TimeManager.DAY_SEC > TimeManager.GetCurrntUTCTime()) return true; // end_time 로부터 24시간 후

        return false;
    }

    public void OnReceive_GC_INTERLEAGUE_NEW_NATION_RANKING(P_GC_INTERLEAGUE_NEW_NATION_RANKING p)
    {
        // Pushes are ignored unless the league is active, the player joined and both rankings for
        // the current league are cached.
        if (!IsOnLeague()) return;
        if (!IsPlayerJoinedLeague()) return;
        if (!_dicNationRanking.ContainsKey(_info.id)) return;
        if (!_dicUserRanking.ContainsKey(_info.id)) return;

        InterleagueManager.instance._interleagueDisplayCount = 0;

        bool isAlreadyFirst = false;
        if (_curNationInfo != null)
        {
            var prev = _curNationInfo.nations_ranking.Find(x => x.nation == GameGlobal.Instance().OwnerInfo.mcc);
            var cur = p.data.Find(x => x.nation == GameGlobal.Instance().OwnerInfo.mcc);
            // True if the player's nation was first before the push or is first in it; this
            // suppresses the own-nation toast below.
            isAlreadyFirst = (prev != null && prev.rank == 1) || (cur != null && cur.rank == 1);
            
            POPUP_interleague_popup_rank_changed.DATA data = new POPUP_interleague_popup_rank_changed.DATA();
            data._isMyNationChange = false;
            // First section: the new leader's rank-1 entry from the push, paired with the same
            // nation's entry in the cached ranking.
            data.curNation = p.data.Find(x => x.rank == 1);
            // Top rankers are always looked up in the cached response, since p.data is only
            // searched for nation entries.
            data.curUser = data.curNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.curNation.nation);
            data.prevNation = data.curNation == null ? null : _curNationInfo.nations_ranking.Find(x => x.nation == data.curNation.nation);
            data.prevUser = data.prevNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.prevNation.nation);

            // Fires only when the new leader's rank differs from its cached rank. Example: nation
            // 7 moves from rank 3 to 1, and it is then compared with the nation that was first
            // before.
            if (data.prevNation != null && data.curNation != null && data.prevNation.rank != data.curNation.rank)
            {
                data.comparePrevNation = _curNationInfo.nations_ranking.Find(x => x.rank == 1);
                data.comparePrevUser = data.comparePrevNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.comparePrevNation.nation);
                if (data.comparePrevNation != null)
                {
                    data.compareCurNation = p.data.Find(x => x.nation == data.comparePrevNation.nation);
                    data.compareCurUser = data.compareCurNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.compareCurNation.nation);

                    if (data.compareCurNation != null)
                    {
                        // The data is stored on SystemManager (_data1 here, _data2 for the
                        // own-nation case) before the toast is shown.
                        SystemManager.Instance()._data1 = data;
                        util.ShowToastInterleague(data);
                    }
                }
            }
        }

        // Second section: tracks the player's own nation, taken from GetNation() (the account
        // mcc), only when it was not and is not first.
        if (_curNationInfo != null && !isAlreadyFirst)
        {
            POPUP_interleague_popup_rank_changed.DATA data = new POPUP_interleague_popup_rank_changed.DATA();
            data._isMyNationChange = true;
            data.curNation = p.data.Find(x => x.nation == GetNation());
            data.curUser = data.curNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.curNation.nation);
            data.prevNation = _curNationInfo.nations_ranking.Find(x => x.nation == GetNation());
            data.prevUser = data.prevNation == null ? null : _curNationInfo.top_rankers_by_nation.Find(x => x.nation == data.prevNation.nation);

            // Example: own nation moving from rank 4 to 2 raises a toast; an unchanged rank raises
            // none.
            if (data.prevNation != null && data.curNation != null && data.prevNation.rank != data.curNation.rank)
            {
                SystemManager.Instance()._data2 = data;
                util.ShowToastInterleague(data);
            }
        }

        // 초기화 순서 중요.
        _dicNationRanking[_info.id].nations_ranking = null;
        // Must run after both sections, which read the old list through _curNationInfo; entries
        // with non-positive league_id or rank are dropped.
        _dicNationRanking[_info.id].nations_ranking = p.data.Where(x => x.league_id > 0 && x.rank > 0).ToList();
    }

    // _lstInfo 의 결과값이 반드시 {이전, 현재, 다음} 의 순서로 전달된다 라는 가정을 하지 않습니다.
    // id 로 오름차순 정렬하고, 최대 5개까지만 저장합니다.
    public void AdjustInfo()
    {
        _lstInfo.Sort((lhs, rhs) => lhs.id.CompareTo(rhs.id));
        // Keeps the five highest ids. Example: ids 1 to 7 remove the first two, leaving 3 to 7.
        if (_lstInfo.Count > 5)
        {
            int del = _lstInfo.Count - 5;
            _lstInfo.RemoveRange(0, del);
        }
    }

    // defulat 로비 진입 시 전달되는 메시지들
    public void SendAll(Action cb)
    {
        // cb is not called when this first request fails or the manager is disconnected; every
        // later branch calls it exactly once.
        this.SendInterleagueInfo(success =>
        {
            if (!success || util.Disconnected(this))
                return;

            // No user data for the current league means no rankings to fetch, so the chain ends
            // here.
            if (_userData == null)
            {
                if (cb != null) cb();
                return;
            }

            this.SendInterleagueNationRanking(success2 =>
            {
                if (!success2 || util.Disconnected(this))
                {
                    if (cb != null) cb();
                    return;
                }
                
                // _info.id and _userData.nation are read when this request is made, after the info
                // response has updated them.
                this.SendInterleagueUsersRanking(success3 =>
                {
                    if (!success3 || util.Disconnected(this))
                    {
                        if (cb != null) cb();
                        return;
                    }

                    if (cb != null) cb();
                },
                _info.id, GameGlobal.Instance()._account_Seq, _userData.nation);

            }, _info.id);
        });
    }

    public void SendInterleagueInfo(Action<bool> cb)
    {
        WebNetworkMgr.instance.SendInterleagueInfo(delegate (ObveVik.PacketWrapper pw)
        {
            if (!pw._Success) { if (cb != null) cb(false); return; }

            ObveVik.Packet.PacketReceiveInterleagueInfo packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveInterleagueInfo;
            // An empty or missing info list leaves the previous _lstInfo in place.
            if (packet.rep.info != null && packet.rep.info.Count > 0)
            {
                _lstInfo = packet.rep.info;
                if (_lstInfo == null) _lstInfo = new List<interleague_info>(); // 크리티컬 방지를 위한 Null 체크
            }
            // AdjustInfo must run first so that _info and _userData reflect the new list before
            // UpdateUserData compares win counts.
            AdjustInfo();
            UpdateUserData();

            if (cb != null) cb(true);
        });
    }

    public void SendLeague(Action<bool> cb, int leagueID)
    {
        // Unlike SendAll, this reports false to cb on failure and uses GetNation(leagueID) for the
        // requested league.
        SendInterleagueNationRanking(success1 =>
        {
            if (!success1 || util.Disconnected(this))
            {
                if (cb != null) cb(false);
                return;
            }

            SendInterleagueUsersRanking(success2 =>
            {
                if (!success2 || util.Disconnected(this))
                {
                    if (cb != null) cb(false);
                    return;
                }

                if (cb != null) cb(true);
            },
            leagueID, GameGlobal.Instance()._account_Seq, GetNation(leagueID));
        }, leagueID);
    }

	public void SendInterleagueNationRanking(Action<bool> cb, int leagueID)
	{
		WebNetworkMgr.instance.SendInterleagueNationRanking(delegate (ObveVik.PacketWrapper pw)
		{
			if(!pw._Success) { if ( cb != null) cb(false); return; }
			ObveVik.Packet.PacketReceiveInterleagueNationRanking packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveInterleagueNationRanking;

            var rep = packet.rep;
            // Overwrites the cache for the requested league whether or not it is the current one.
            _dicNationRanking[leagueID] = rep;

            foreach (var x in rep.top_rankers_by_nation)
                FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(x));

            if(cb != null) cb(true);

		}, leagueID);
	}

    public void SendInterleagueUsersRanking(Action<bool> cb, int leagueID, long accountSeq, int nationCode)
	{
        WebNetworkMgr.instance.SendInterleagueUsersRanking(delegate (ObveVik.PacketWrapper pw)
        {
            if (!pw._Success) { if (cb != null) cb(false); return; }

            ObveVik.Packet.PacketReceiveInterleagueUsersRanking packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveInterleagueUsersRanking;
            var rep = packet.rep;
            // Users are sorted by ascending rank.
            rep.users_ranking.Sort((lhs, rhs) => lhs.rank.CompareTo(rhs.rank));
            
            // A missing or non-positive my_ranking is replaced with a new object. The identity and
            // profile fields below are then always overwritten from the local account, while any
            // other server values are kept.
            if (rep.my_ranking == null || rep.my_ranking.account_seq <= 0)
                rep.my_ranking = new interleague_user_ranking();
            rep.my_ranking.account_seq = GameGlobal.Instance()._account_Seq;
            rep.my_ranking.userkey = GameGlobal.Instance()._account_Seq;
            rep.my_ranking.nation = GameGlobal.Instance().OwnerInfo.mcc;
            rep.my_ranking.mcc = GameGlobal.Instance().OwnerInfo.mcc;
            rep.my_ranking.nickname = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
            rep.my_ranking.guildseq = GameGlobal.Instance().OwnerInfo.guildSeq;
            rep.my_ranking.guildname = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.guildName);
            rep.my_ranking.exp = GameGlobal.Instance().OwnerInfo.exp;
            rep.my_ranking.picture_url = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.snsPicURL);
            rep.my_ranking.picture_reject_flag = GameGlobal.Instance().OwnerInfo.picture_reject_flag ? 1 : 0;
            rep.my_ranking.iteminfo_char_ID = GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID;
            rep.my_ranking.sex = GameGlobal.Instance().OwnerInfo.sex;

            // Stored under the requested league id.
            _dicUserRanking[leagueID] = rep;

            foreach (var x in rep.users_ranking)
                FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(x));

            if(cb != null) cb(true);
		}, leagueID, accountSeq, nationCode);
	}
}
