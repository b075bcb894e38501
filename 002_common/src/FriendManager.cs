/*
 * Caches player records for friends, friend requests, recommendations and two weekly rankings, and
 * fills them from server responses or local data. A lazily created singleton component owns all
 * the lists. Most Send/Load methods make a request through WebNetworkMgr; on success the callback
 * replaces a list with shallow copies of the received records, sorts it, stores each record in a
 * per-userkey picture cache, and reports true. A failed response reports false without touching
 * the list it would have replaced. UserInfo is the shared record type. RankInfo and LadderRankInfo
 * hold the ranking state, and ClearAll resets everything, including the reload throttle that
 * LoadFriend uses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using UnityEngine;
using GodLib;
using ObveVik;
using ObveVik.Packet;
using Newtonsoft.Json;
using SimpleJSON;

/// <summary>
/// One player's record as it appears in friend, request, recommendation and ranking lists, filled
/// by ParseJson, by CreateLadderOwner or field by field.
/// </summary>
public class UserInfo
{
    /// <summary>
    /// Kept in step with the 64-bit key by the userkey setter, so assign the key through that
    /// property and never write this field directly.
    /// </summary>
    public int _userkey32;
    private long _userkey64;
    public string nickname;
    public long exp;
    public bool picture_reject_flag;
    public string picture_url;
    public int iteminfo_char_ID;
    public int grade;
    public long charexp;
    public int rank;
    public long rankpoint;
    public int mcc;
    public long guildseq;
    public string guildname;
    public int sex;
    public long vip_exp;
    public int detail_info_type;
    public bool friend_search_flag;

    /// <summary>
    /// The login and logout times together decide online state in FriendManager.IsLogOn and the
    /// value of lastConnectTime.
    /// </summary>
    public long logout_time;
    public long login_time;
    public long lastSendGPTime;

    public bool received;

    public UserInfo()
    {
    }

    /// <summary>
    /// The setter writes both key fields. The cast keeps only the low 32 bits in the default
    /// unchecked context, so 4294967297 (2^32 + 1) gives a 32-bit key of 1.
    /// </summary>
    public long userkey
    {
        get { return _userkey64; }
        set {
            _userkey64 = value;
            _userkey32 = (int)_userkey64;
        }
    }
    /// <summary>
    /// Returns the later of the two timestamps; when they are equal, the login time is returned,
    /// which is the same value.
    /// </summary>
    public long lastConnectTime
    {
        get { return logout_time > login_time ? logout_time : login_time; }
    }

    /// <summary>
    /// Reads every field from a JSON object by key. userkey goes through its property, so the
    /// 32-bit copy is refreshed as well.
    /// </summary>
    public virtual void ParseJson(JSONNode node)
    {
        userkey = node["userkey"].AsLong;
        nickname = node["nickname"].Value;
        exp = node["exp"].AsLong;
        picture_reject_flag = node["picture_reject_flag"].AsBool;
        picture_url = node["picture_url"].Value;
        // A literal "null" string and an empty value both become string.Empty, so callers only
        // need to test for empty.
        if (picture_url == "null" || string.IsNullOrEmpty(picture_url)) {
            picture_url = string.Empty;
        }	
        iteminfo_char_ID = node["iteminfo_char_ID"].AsInt;
        grade = node["grade"].AsInt;
        charexp = node["charexp"].AsLong;
        rank = node["rank"].AsInt;

        decimal rankpointdecimal;
        // rankpoint is parsed as a decimal with float style and invariant culture, so "1.5E3"
        // becomes 1500 and "12.9" is truncated to 12. Text that cannot be parsed gives 0, and a
        // value outside the long range makes ToInt64 throw.
        if (!decimal.TryParse(node["rankpoint"].Value, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out rankpointdecimal)) {
            rankpoint = 0;
        } else {
            rankpoint = decimal.ToInt64(rankpointdecimal);
        }

        mcc = node["mcc"].AsInt;
        guildseq = node["guildseq"].AsInt;
        guildname = node["guildname"].Value;

        logout_time = node["logout_time"].AsLong;
        login_time = node["login_time"].AsLong;
        lastSendGPTime = node["lastSendGPTime"].AsLong;

        received = node["received"].AsBool;

        sex = node["sex"].AsInt;
        vip_exp = node["vip_exp"].AsLong;
        detail_info_type = node["detail_info_type"].AsInt;
        friend_search_flag = node["friend_search_flag"].AsBool;
    }


    //랭킹전 소유자
    public static UserInfo CreateLadderOwner()
    {
        UserInfo tempUserInfo = new UserInfo();
        tempUserInfo.userkey = GameGlobal.Instance()._account_Seq;
        tempUserInfo.nickname = StringManager.Instance().GetString(Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName));
        tempUserInfo.exp = GameGlobal.Instance().OwnerInfo.exp;
        tempUserInfo.picture_reject_flag = GameGlobal.Instance().OwnerInfo.picture_reject_flag;
        tempUserInfo.picture_url = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.snsPicURL);

        if (string.IsNullOrEmpty(tempUserInfo.picture_url) || tempUserInfo.picture_url == "null") {
            tempUserInfo.picture_url = string.Empty;
        }

        tempUserInfo.grade = GameGlobal.Instance().gameRecordInfo.ladder_grade;
        tempUserInfo.rank = FriendManager.instance._RankInfoLadder.curWeekLadderRank;
        tempUserInfo.rankpoint = FriendManager.instance._RankInfoLadder.curWeekLadderPoint;
        tempUserInfo.mcc = GameGlobal.Instance().OwnerInfo.mcc;
        tempUserInfo.guildseq = GameGlobal.Instance().OwnerGuildSeq;
        tempUserInfo.guildname = Utility.ByteToString(GameGlobal.Instance().OwnerGuildName);

        tempUserInfo.received = true;

        tempUserInfo.sex = GameGlobal.Instance().OwnerInfo.sex;
        tempUserInfo.vip_exp = GameGlobal.Instance().privileageInfo.vip_exp;
        tempUserInfo.friend_search_flag = GameGlobal.Instance().OwnerInfo.friend_search_flag;
        return tempUserInfo;
    }

    /// <summary>
    /// Every field is a value type or a string, so the clone can be edited without affecting the
    /// record it came from.
    /// </summary>
    public UserInfo ShallowCopy()
    {
        return this.MemberwiseClone() as UserInfo;
    }
}

/// <summary>
/// Asset ranking state. SendGetMyRankAssetInfo sets the flag, the week fields and both week
/// entries, and SendGetRankAssetList fills lstUserInfo.
/// </summary>
public class RankInfo
{
    public bool _received = false;

    public string lastRankName = string.Empty;
    public WeekMyInfo lastWeekMyInfo = new WeekMyInfo();
    public WeekMyInfo curWeekMyInfo = new WeekMyInfo();
    public long thisWeekTime = 0;
    public long nextWeekTime = 0;
    public List<UserInfo> lstUserInfo = new List<UserInfo>();
}

/// <summary>
/// Ladder ranking state. The current-week numbers come from SendGetMyRankLadderInfo, and the two
/// lists come from SendGetBestRankLaddertList and SendGetMyRankLaddertList.
/// </summary>
public class LadderRankInfo
{
    public bool _received = false;

    public int curWeekLadderGrade = 0;
    public int curWeekLadderGroup = 0;
    public int curWeekLadderRank = 0;
    public long curWeekLadderPoint = 0;

    public List<UserInfo> lstUserInfoBest = new List<UserInfo>();
    public List<UserInfo> lstUserInfoMy = new List<UserInfo>();

    /// <summary>
    /// Reads only the four current-week numbers and leaves both lists untouched.
    /// </summary>
    public void ParseJson(JSONNode node)
    {
        curWeekLadderGrade = node["curWeekLadderGrade"].AsInt;
        curWeekLadderGroup = node["curWeekLadderGroup"].AsInt;
        curWeekLadderRank = node["curWeekLadderRank"].AsInt;
        curWeekLadderPoint = node["curWeekLadderPoint"].AsInt;
    }

    /// <summary>
    /// Valid only with a nonzero grade and a positive rank. For example, grade 3 with rank 0 gives
    /// false, and group and point are not checked.
    /// </summary>
    public bool IsValid()
    {
        if (curWeekLadderGrade == 0) return false;
        if (curWeekLadderRank <= 0) return false;

        return true;
    }
}
    

public class FriendManager : MonoBehaviour {
    public FriendManager()
    {
        // The rank properties have private setters, so this constructor and ClearAll are the only
        // places these holders get created.
        _RankInfoAsset = new RankInfo();
        _RankInfoLadder = new LadderRankInfo();
    }

    private static FriendManager _instance = null;
    /// <summary>
    /// Creates a named GameObject with a FriendManager component the first time it is read, then
    /// returns that same component until OnApplicationQuit clears the reference.
    /// </summary>
    public static FriendManager instance
    {
        get
        {
            if (_instance == null)
            {
                _container = new GameObject();
                _container.name = "FriendManagerContainer";
                _instance = _container.AddComponent(typeof(FriendManager)) as FriendManager;
            }
            return _instance;
        }
    }

    void Start()
    {
        // Keeps the container alive across scene loads so the cached lists survive. This runs at
        // Start, not when the component is created.
        GameObject.DontDestroyOnLoad(this);
    }

    void OnApplicationQuit()
    {
        _instance = null;
    }

    private static GameObject _container = null;

    /// <summary>
    /// Pending friend requests, filled by SendGetFriendRequestList.
    /// </summary>
    public List<UserInfo> _lstRequestedFriend = new List<UserInfo>();
    public List<UserInfo> _lstRecommendedFriend = new List<UserInfo>();
    /// <summary>
    /// The friend list, kept sorted by SortFriendList after each load or AddFriend.
    /// </summary>
    public List<UserInfo> _lstFriend = new List<UserInfo>();

    /// <summary>
    /// 에셋 랭킹 정보
    /// </summary>
    public RankInfo _RankInfoAsset { get; private set; }

    /// <summary>
    /// 게임 랭킹 정보
    /// </summary>
    public LadderRankInfo _RankInfoLadder { get; private set; }

    /// <summary>
    /// Both last-week lists are cleared when a request starts and then replaced with the packet's
    /// own lists, not copies.
    /// </summary>
    public List<UserInfo> _lstLastWeekRanker = new List<UserInfo>();
    public List<UserInfo> _lstLastWeekRankerAsset = new List<UserInfo>();
    public UserInfo _searchResultItemInfo;

    /// <summary>
    /// Maps userkey to the latest record seen in any loaded list, so the last write wins. It holds
    /// the same objects as the lists, so edits to a list entry also show here.
    /// </summary>
    public Dictionary<long, UserInfo> _dicUserPicCache = new Dictionary<long, UserInfo>();

    /// <summary>
    /// Returns null when the key has never been cached.
    /// </summary>
    public UserInfo GetUserPic(long seq)
    {
        UserInfo res = null;
        _dicUserPicCache.TryGetValue(seq, out res);
        return res;
    }

    public void UpdateUserPic(List<UserInfo> lstInfo)
    {
        foreach (var item in lstInfo) {
            UpdateUserPic(item);
        }
    }

    /// <summary>
    /// Overwrites any earlier entry for the same key and returns the argument so calls can be
    /// chained.
    /// </summary>
    public UserInfo UpdateUserPic(UserInfo info)
    {
        _dicUserPicCache[info.userkey] = info;
        return info;
    }


    /// <summary>
    /// 유저키로 친구의 정보를 가져온다.
    /// </summary>
    /// <param name="userKey"></param>
    /// <returns></returns>
    public UserInfo GetFriend(long userKey)
    {
        // Linear scan that returns the first match, or null.
        for (int i = 0; i < _lstFriend.Count; ++i) {
            if (_lstFriend[i].userkey == userKey) {
                return _lstFriend[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 닉네임으로 친구의 정보를 가져온다.
    /// </summary>
    /// <param name="nickName"></param>
    /// <returns></returns>
    public UserInfo GetFriendByNickname(string nickName)
    {
        // Matching ignores case because both sides go through ToLower, which uses the current
        // culture.
        string lowerNickName = nickName.ToLower();

        for (int i = 0; i < _lstFriend.Count; ++i) {
            if (_lstFriend[i].nickname.ToLower() == lowerNickName) {
                return _lstFriend[i];
            }
        }
        return null;
    }

    public UserInfo GetFriendForIndex(int index)
    {
        // Negative indexes are mirrored. With 3 friends, -2 reads index 2, while 3 fails the 3 < 4
        // test and gives null. Math.Abs throws for int.MinValue.
        index = Math.Abs(index);
        if (_lstFriend.Count < index + 1) {
            return null;
        }
        return _lstFriend[index];
    }

    public void DeleteFriend(long userKey)
    {
        DeleteListItem(_lstFriend, userKey);
    }

    public int GetFriendCount()
    {
        return _lstFriend.Count;
    }

    /// <summary>
    /// Removes only the first entry with the key, and does nothing when the key is absent.
    /// </summary>
    private void DeleteListItem(List<UserInfo> lstUserInfo, long userKey)
    {
        int itemIndex = -1;
        for (int i = 0; i < lstUserInfo.Count; ++i) {
            if (lstUserInfo[i].userkey == userKey) {
                itemIndex = i;
                break;
            }
        }
        if (itemIndex != -1) {
            lstUserInfo.RemoveAt(itemIndex);
        }
    }

    public void ClearAll()
    {
        // Resetting the timestamp makes the next LoadFriend go to the server, whatever its forced
        // flag.
        _lastLoadFriendTime = 0;

        _lstRequestedFriend.Clear();
        _lstRecommendedFriend.Clear();
        _lstFriend.Clear();
        _searchResultItemInfo = null;

        // New holder objects are created rather than cleared, so references to the old holders
        // taken earlier keep their old data.
        _RankInfoAsset = null;
        _RankInfoAsset = new RankInfo();

        _RankInfoLadder = null;
        _RankInfoLadder = new LadderRankInfo();

        _lstLastWeekRanker.Clear();
        _lstLastWeekRankerAsset.Clear();

        _dicUserPicCache.Clear();
    }

    private long _lastLoadFriendTime = 0;
    /// <summary>
    /// When the throttle skips the load, finishCb is never invoked. For example, a last load at
    /// 1000 and a current time of 2500 differ by 1500, which is under 1800, so the method returns.
    /// The timestamp is set in OnLoadFriendFinish even on failure, so a failed load also starts the
    /// waiting window.
    /// </summary>
    public void LoadFriend(Action finishCb, bool forced, bool isLock = true)
    {
        //forced가 false일 경우 30분이 지나지 않았다면 패스
        if (!forced && TimeManager.GetCurrntUTCTime() - _lastLoadFriendTime < 30 * 60) {
            return;
        }
        // A single field holds the callback, so a second call made before the first response
        // arrives replaces the first caller's callback.
        _loadFriendFinishCb = finishCb;
        SendGetAllFriendList(OnLoadFriendFinish, isLock);
    }

    /// <summary>
    /// Refuses a duplicate key with an error log and leaves the list and cache unchanged. Otherwise
    /// it caches the record and re-sorts the list.
    /// </summary>
    public void AddFriend(UserInfo userInfo)
    {
        for (int i = 0; i < _lstFriend.Count; ++i) {
            if (_lstFriend[i].userkey == userInfo.userkey) {
                MLog.LogError("already friend. userkey: " + userInfo.userkey);
                return;
            }
        }
        _lstFriend.Add(userInfo);

        UpdateUserPic(userInfo);

        SortFriendList();
    }

    /// <summary>
    /// A strict comparison, so equal login and logout times count as offline.
    /// </summary>
    private bool IsLogOn(UserInfo userInfo)
    {
        return userInfo.login_time > userInfo.logout_time;
    }

    /// <summary>
    /// Ascending rank. List.Sort is not stable, so entries with equal ranks may change places.
    /// </summary>
    private void SortRankAssetList()
    {
        _RankInfoAsset.lstUserInfo.Sort(delegate (UserInfo lhs, UserInfo rhs) {
            int cmp = lhs.rank.CompareTo(rhs.rank);
            if (cmp != 0) { return cmp; }
            return 0;
        });
    }

    /// <summary>
    /// Online friends come first, then the most recent lastConnectTime, then nickname in descending
    /// culture-aware order, then userkey ascending. For example, an online friend precedes an
    /// offline one, and two offline friends last seen at 900 and 500 are ordered 900, then 500.
    /// </summary>
    private void SortFriendList()
    {
        _lstFriend.Sort(delegate (UserInfo lhs, UserInfo rhs) {
            bool lhsOnline = IsLogOn(lhs);
            bool rhsOnline = IsLogOn(rhs);

            if (lhsOnline != rhsOnline) {
                // A positive result puts rhs first, so an online rhs moves ahead of an offline
                // lhs.
                int cmp = rhsOnline ? 1 : -1;
                return cmp;
            }

            int logOutTimeCmp = lhs.lastConnectTime.CompareTo(rhs.lastConnectTime);
            if (logOutTimeCmp != 0) { return -logOutTimeCmp; }

            int nickNameCmp = lhs.nickname.CompareTo(rhs.nickname);
            if (nickNameCmp != 0) { return -nickNameCmp; }

            int userKeyCmp = lhs.userkey.CompareTo(rhs.userkey);
            if (userKeyCmp != 0) { return userKeyCmp; }

            return 0;
        });
    }

    private Action _loadFriendFinishCb;

    /// <summary>
    /// Runs for both success and failure and uses the flag only for logging. It always stamps the
    /// load time, invokes the stored caller callback, and then sends the friend count check.
    /// </summary>
    private void OnLoadFriendFinish(bool success)
    {
        MLog.Log("OnLoadFriendFinish: " + success);
        _lastLoadFriendTime = TimeManager.GetCurrntUTCTime();
        if (_loadFriendFinishCb != null) {
            _loadFriendFinishCb.Invoke();
        }
        NetworkProcess.Instance().Send_CG_CHECK_FRIENDS_COUNT();
    }

    public void DeleteRecommendedFriend(long userKey)
    {
        DeleteListItem(_lstRecommendedFriend, userKey);
    }

    public UserInfo GetRecommendedFriend(long userKey)
    {
        for (int i = 0; i < _lstRecommendedFriend.Count; ++i) {
            if (_lstRecommendedFriend[i].userkey == userKey) {
                return _lstRecommendedFriend[i];
            }
        }
        return null;
    }

    public UserInfo GetRequestedFriend(long userKey)
    {
        for (int i = 0; i < _lstRequestedFriend.Count; ++i) {
            if (_lstRequestedFriend[i].userkey == userKey) {
                return _lstRequestedFriend[i];
            }
        }
        return null;
    }

    public void DeleteRequestedFriend(long userKey)
    {
        DeleteListItem(_lstRequestedFriend, userKey);
    }

    private Action<bool> _sendGetAllFriendListFinishCb;
    private void SendGetAllFriendList(Action<bool> finishCb, bool isLock)
    {
        // Overwritten on each call, so only the latest caller is notified.
        _sendGetAllFriendListFinishCb = finishCb;
        WebNetworkMgr.instance.SendGetAllFriendList(ReceiveGetAllFriendList, isLock);
    }

    private void ReceiveGetAllFriendList(PacketWrapper packetWrapper)
    {
        if (packetWrapper._Success == false) {
            if (_sendGetAllFriendListFinishCb != null) {
                _sendGetAllFriendListFinishCb.Invoke(false);
            }
            return;
        }

        var receivePacket = packetWrapper._ReceivePacket as ReceiveGetAllFriendListPacket;

        // The list is rebuilt from copies so that later edits do not change the objects inside the
        // packet.
        _lstFriend.Clear();
        foreach (var user in receivePacket.lstUserInfo) {
            var item = user.ShallowCopy();
            _lstFriend.Add(item);
        }

        UpdateUserPic(_lstFriend);

        SortFriendList();

        if (_sendGetAllFriendListFinishCb != null) {
            _sendGetAllFriendListFinishCb.Invoke(true);
        }
    }

    public void SendGetMyRankLadderInfo(Action<bool> finishCb)
    {

        // The week time is captured before sending, so the reward load after the response uses the
        // value from request time.
        long thisWeekTime = GameGlobal.Instance().lastSeasonRankRecord.thisWeekRankTime;

        WebNetworkMgr.instance.SendGetUserLadderGroupRankInfo((pw) =>
        {
            if (pw._Success == false)
            {
                if (finishCb != null)
                {
                    finishCb(false);
                }
                return;
            }

            // This runs before the ladder fields below are updated. The lists in the ladder info
            // are not touched here.
            DataManager.instance.LoadGroupRankRewardInfo(thisWeekTime);

            ReceiveGetUserLadderGroupRankInfoPacket receivePacket = pw._ReceivePacket as ReceiveGetUserLadderGroupRankInfoPacket;

            this._RankInfoLadder._received = true;
            this._RankInfoLadder.curWeekLadderGrade = receivePacket.ladderRankInfo.curWeekLadderGrade;
            this._RankInfoLadder.curWeekLadderGroup = receivePacket.ladderRankInfo.curWeekLadderGroup;
            this._RankInfoLadder.curWeekLadderRank = receivePacket.ladderRankInfo.curWeekLadderRank;
            this._RankInfoLadder.curWeekLadderPoint = receivePacket.ladderRankInfo.curWeekLadderPoint;

            if (finishCb != null)
            {
                finishCb(true);
            }
        }, GameGlobal.Instance()._account_Seq);

    }
    
    /// <summary>
    /// Fills the player's own ladder list. The batch grade is built locally and its callback runs
    /// synchronously without any request; every other grade asks the server for the player's grade
    /// and group.
    /// </summary>
    public void SendGetMyRankLaddertList(Action<bool> finishCb)
    {
        USER_GAME_RECORD gameRecord = GameGlobal.Instance().gameRecordInfo;

        //최하위권만 로컬 갱신
        if (gameRecord.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BATCH)
        {
            _RankInfoLadder.lstUserInfoMy.Clear();

            // Placeholder entries get consecutive negative keys, so three entries get -10000,
            // -9999 and -9998. These entries are not added to the picture cache.
            long userGuid = -10000;
            foreach (var item in DataManager.instance._groupRankNewbieInfoList) {
                var member = new UserInfo();
                member.userkey = userGuid;
                member.rankpoint = item.lp;
                member.nickname = StringManager.Instance().GetString(item.nick);
                member.iteminfo_char_ID = item.charID;
                member.picture_reject_flag = true;
                _RankInfoLadder.lstUserInfoMy.Add(member);
                ++userGuid;
            }

            // The owner's points come from the ladder info, so SendGetMyRankLadderInfo must have
            // succeeded first for the owner to sort by a real value.
            _RankInfoLadder.lstUserInfoMy.Add(UserInfo.CreateLadderOwner());

            // Sorted by rankpoint in descending order, which is what the rank loop below relies
            // on.
            _RankInfoLadder.lstUserInfoMy.Sort(delegate (UserInfo lhs, UserInfo rhs) {
                return -lhs.rankpoint.CompareTo(rhs.rankpoint);
            });

            // Tied points share a rank and the next rank skips ahead. Points 500, 400, 400 and 300
            // give ranks 1, 2, 2 and 4.
            int rank = 1;
            UserInfo prevInfo = null;
            foreach(var item in _RankInfoLadder.lstUserInfoMy)
            {
                if(prevInfo != null && prevInfo.rankpoint == item.rankpoint)
                {
                    item.rank = prevInfo.rank;
                }
                else
                {
                    item.rank = rank;
                }
                ++rank;
                prevInfo = item;
            }

            if (finishCb != null)
            {
                finishCb(true);
            }
        }
        else
        {
            // Server results are copied, ordered by their server-given rank ascending, and cached.
            WebNetworkMgr.instance.SendGetLadderGroupRankList((pw) =>
            {
                if (pw._Success == false)
                {
                    if (finishCb != null)
                    {
                        finishCb(false);
                    }
                    return;
                }


                ReceiveGetGroupLadderRankListPacket receivePacket = pw._ReceivePacket as ReceiveGetGroupLadderRankListPacket;
                _RankInfoLadder.lstUserInfoMy.Clear();
                for (int i = 0; i < receivePacket.lstUserInfo.Count; ++i)
                {
                    var item = receivePacket.lstUserInfo[i].ShallowCopy();
                    _RankInfoLadder.lstUserInfoMy.Add(item);
                }

                _RankInfoLadder.lstUserInfoMy.Sort(delegate (UserInfo lhs, UserInfo rhs) {
                    return lhs.rank.CompareTo(rhs.rank);
                });

                FriendManager.instance.UpdateUserPic(_RankInfoLadder.lstUserInfoMy);

                if (finishCb != null)
                {
                    finishCb(true);
                }
            }, gameRecord.ladder_grade, gameRecord.ladder_group);
        }        
    }

    /// <summary>
    /// Same flow as the non-batch branch above, but with fixed grade and group arguments 1 and 0,
    /// and it fills the best list.
    /// </summary>
    public void SendGetBestRankLaddertList(Action<bool> finishCb)
    {
        WebNetworkMgr.instance.SendGetLadderGroupRankList((pw) => 
        {
            if (pw._Success == false) {
                if (finishCb != null) {
                    finishCb(false);
                }
                return;
            }
            
            var receivePacket = pw._ReceivePacket as ReceiveGetGroupLadderRankListPacket;
            _RankInfoLadder.lstUserInfoBest.Clear();
            for (int i = 0; i < receivePacket.lstUserInfo.Count; ++i) {
                var item = receivePacket.lstUserInfo[i].ShallowCopy();
                _RankInfoLadder.lstUserInfoBest.Add(item);
            }

            _RankInfoLadder.lstUserInfoBest.Sort(delegate (UserInfo lhs, UserInfo rhs) {
                return lhs.rank.CompareTo(rhs.rank);
            });

            FriendManager.instance.UpdateUserPic(_RankInfoLadder.lstUserInfoBest);

            if (finishCb != null) {
                finishCb(true);
            }
        }, 1, 0);
    }

	/// <summary>
	/// Copies values into the existing week entries instead of replacing them, so references to
	/// those entries stay current. The asset list is left untouched.
	/// </summary>
	public void SendGetMyRankAssetInfo(Action<bool> finishCb)
	{
		WebNetworkMgr.instance.SendGetMyAssetRankInfo((pw) =>
		{
			if (pw._Success == false)
			{
				if (finishCb != null)
				{
					finishCb(false);
				}
				return;
			}

			var receivePacket = pw._ReceivePacket as ReceiveGetMyAssetRankInfoPacket;

            this._RankInfoAsset._received = true;
            this._RankInfoAsset.curWeekMyInfo.rank = receivePacket.curWeekMyInfo.rank;
			this._RankInfoAsset.curWeekMyInfo.rankpoint = receivePacket.curWeekMyInfo.rankpoint;
            this._RankInfoAsset.lastWeekMyInfo.rank = receivePacket.lastWeekMyInfo.rank;
			this._RankInfoAsset.lastWeekMyInfo.rankpoint = receivePacket.lastWeekMyInfo.rankpoint;
            this._RankInfoAsset.lastRankName = receivePacket.lastRankName;
            this._RankInfoAsset.thisWeekTime = receivePacket.thisWeekTime;
            this._RankInfoAsset.nextWeekTime = receivePacket.nextWeekTime;
			if (finishCb != null)
			{
				finishCb(true);
			}
		}, GameGlobal.Instance().OwnerInfo.accountSeq);
	}

    /// <summary>
    /// Replaces the asset list with copies, sorts it by rank and caches the entries.
    /// </summary>
    public void SendGetRankAssetList(Action<bool> finishCb)
    {
        WebNetworkMgr.instance.GetAssetRankList((pw) => 
        {
            if (pw._Success == false) {
                if (finishCb != null) {
                    finishCb(false);
                }
                return;
            }

            var receivePacket = pw._ReceivePacket as ReceiveGetAssetRankListPacket;
            this._RankInfoAsset.lstUserInfo.Clear();
            for (int i = 0; i < receivePacket.lstUserInfo.Count; ++i) {
                var item = receivePacket.lstUserInfo[i].ShallowCopy();
                this._RankInfoAsset.lstUserInfo.Add(item);
            }
            SortRankAssetList();
            FriendManager.instance.UpdateUserPic(_RankInfoAsset.lstUserInfo);

            if (finishCb != null) {
                finishCb(true);
            }   
        });
    }

    /// <summary>
    /// The lists are emptied before the request, so they stay empty while waiting and after a
    /// failure.
    /// </summary>
    public void SendGetLastWeekRanker(Action<bool> finishCb)
    {
        _lstLastWeekRanker.Clear();
        _lstLastWeekRankerAsset.Clear();

        WebNetworkMgr.instance.SendGetLastWeekRanker((pw) => 
        {
            if (pw._Success == false) {
                if (finishCb != null) {
                    finishCb(false);
                }
                return;
            }

            var receivePacket = pw._ReceivePacket as ReceiveGetLastWeekRankerPacket;
            // Both lists are assigned directly without copying or caching, so sorting them also
            // reorders the packet's lists.
            _lstLastWeekRanker = receivePacket.lstLastWeekSeasonRanker;
            _lstLastWeekRankerAsset = receivePacket.lstLastWeekAssetRanker;

            // Both lists are sorted by rankpoint in descending order.
            _lstLastWeekRanker.Sort(delegate (UserInfo lhs, UserInfo rhs) {
                return -lhs.rankpoint.CompareTo(rhs.rankpoint);
            });

            _lstLastWeekRankerAsset.Sort(delegate (UserInfo lhs, UserInfo rhs)
            {
                return -lhs.rankpoint.CompareTo(rhs.rankpoint);
            });

            if (finishCb != null) {
                finishCb(true);
            }

        }, false);
    }

    private Action<bool> _sendGetFriendRecommendListFinishCb;

    public void SendGetFriendRecommendList(Action<bool> finished, bool isLock = true)
    {
        _sendGetFriendRecommendListFinishCb = finished;
        // The player's own experience value is sent with the request.
        long exp = GameGlobal.Instance().OwnerInfo.exp;
        WebNetworkMgr.instance.SendGetFriendRecommendList(ReceiveGetFriendRecommendList, exp, isLock);
    }

    /// <summary>
    /// Keeps at most 10 recommendations. Users who are already friends and the player are skipped,
    /// so the friend check depends on _lstFriend having been loaded. The cap is tested after each
    /// add, so the loop stops at exactly 10.
    /// </summary>
    private void ReceiveGetFriendRecommendList(PacketWrapper packetWrapper)
    {
        if (packetWrapper._Success == false) {
            if (_sendGetFriendRecommendListFinishCb != null) {
                _sendGetFriendRecommendListFinishCb.Invoke(false);
            }
            return;
        }

        var receivePacket = packetWrapper._ReceivePacket as ReceiveGetFriendRecommendListPacket;

        _lstRecommendedFriend.Clear();
        foreach (var x in receivePacket.lstUserInfo) {
            if (GetFriend(x.userkey) != null) {
                continue;
            }

            if (x.userkey == GameGlobal.Instance()._account_Seq) {
                continue;
            }

            _lstRecommendedFriend.Add(x.ShallowCopy());

            if (_lstRecommendedFriend.Count >= 10) {
                break;
            }
        }

        UpdateUserPic(_lstRecommendedFriend);

        // The most recent logout comes first. Ties have no tie-breaker, and the unstable sort may
        // reorder them.
        _lstRecommendedFriend.Sort(delegate (UserInfo lhs, UserInfo rhs) {
            int cmp = lhs.logout_time.CompareTo(rhs.logout_time);
            if (cmp != 0) { return -cmp; }
            return 0;
        });

        if (_sendGetFriendRecommendListFinishCb != null) {
            _sendGetFriendRecommendListFinishCb.Invoke(true);
        }
    }
    
    /// <summary>
    /// Rebuilds the request list from copies and caches it. It then sorts by the level that
    /// DataManager derives from exp, highest first, and by userkey ascending on equal levels. No
    /// filtering against friends is done here.
    /// </summary>
    public void SendGetFriendRequestList(Action<bool> finishCb, bool isLock = true)
    {
        WebNetworkMgr.instance.SendGetFriendRequestList((pw) => {
            if(pw._Success == false) {
                if (finishCb != null) {
                    finishCb(false);
                }
                return;
            }

            var receivePacket = pw._ReceivePacket as ReceiveGetFriendRequestListPacket;

            _lstRequestedFriend.Clear();
            foreach (var x in receivePacket.lstUserInfo) {
                _lstRequestedFriend.Add(x.ShallowCopy());
            }

            UpdateUserPic(_lstRequestedFriend);

            _lstRequestedFriend.Sort(delegate (UserInfo lhs, UserInfo rhs) {
                int lhsLv = DataManager.instance.ExpToUserLevel(lhs.exp);
                int rhsLv = DataManager.instance.ExpToUserLevel(rhs.exp);

                int lvCmp = lhsLv.CompareTo(rhsLv);
                if (lvCmp != 0) { return -lvCmp; }

                int userKeyCmp = lhs.userkey.CompareTo(rhs.userkey);
                if (userKeyCmp != 0) { return userKeyCmp; }
                return 0;
            });

            if (finishCb != null) {
                finishCb(true);
            }
        }, isLock);
    }
}
