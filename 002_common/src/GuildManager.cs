/*
 * Holds the signed-in player's guild state on the client in a singleton that is created on first
 * use and survives scene loads, and wraps the guild, ranking, attendance, schedule, mercenary and
 * skin requests of WebNetworkMgr. Each Send method hands WebNetworkMgr an anonymous delegate. On
 * response it checks pw._Success, copies or filters the packet into public fields, and then calls
 * the caller's callback, so UI code should read those fields only after the callback fires.
 * Several Send methods empty their field before the request goes out, so the field stays empty or
 * null until a successful reply. The schedule queries read _guildSchedule, which SendGuildSchedule
 * fills, and compare it with TimeManager's current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using GodLib;
using UnityEngine.SceneManagement;
using ObveVik;
using ObveVik.Packet;
using LitJson;
using System.Security.Cryptography;
using Newtonsoft.Json;

/// <summary>
/// Unity component whose fields act as a shared cache. Network callbacks write them and the query
/// methods below read them, so a query only reflects data from the latest successful Send call of
/// the matching kind.
/// </summary>
public class GuildManager : MonoBehaviour {
	/// <summary>
	/// Backing field for the lazy singleton. It is reset in OnApplicationQuit so that a later
	/// access during shutdown builds a new container instead of using the destroyed one.
	/// </summary>
	static GuildManager _instance = null;
	private static GameObject _container;

	/// <summary>
	/// Replaced by SendOwnerGuildInfo: set only when the reply holds exactly one guild, otherwise
	/// null. Shop price, donate value, level and coop point calculations fall back to defaults
	/// while it is null.
	/// </summary>
	public GuildInfo _ownerGuildInfo = null;
	public GuildInfo _searchResultGuildInfo = null;
	public GuildUserInfo _searchResultInviteGuildUserInfo = null;
	/// <summary>
	/// The player's own member record, set by SendOwnerInfo. GetOwnerGrade and
	/// ProcessIsGuildActivityPossible depend on it.
	/// </summary>
	public GuildUserInfo _ownerInfo = null;
	/// <summary>
	/// Holds only recommended guilds that accept joins and are not full. See
	/// SendGuildRecommendList.
	/// </summary>
	public List<GuildInfo> _lstGuildRecommend = new List<GuildInfo>();
	/// <summary>
	/// Member list sorted by ascending grade. SendGuildUserRankList merges weekly rank fields into
	/// these entries in place.
	/// </summary>
	public List<GuildUserInfo> _lstGuildUserInfo = new List<GuildUserInfo>();
	public Dictionary<long, GuildUserInfo> _dicCachedGuildUserInfo = new Dictionary<long, GuildUserInfo>();
	public List<GuildBoardInfo> _lstGuildBoardInfo = new List<GuildBoardInfo>();
	public List<GuildHistoryInfo> _lstGuildHistoryInfo = new List<GuildHistoryInfo>();
	/// <summary>
	/// Event list kept newest first by createtime. AddEvent re-sorts it after each append and
	/// RemoveEvent keeps that order.
	/// </summary>
	public List<USER_GUILD_EVENT_INFO> _lstGuildEventInfo = new List<USER_GUILD_EVENT_INFO>();

	/// <summary>
	/// Keyed by userInfo.accountSeq. The first packet stored for an account stays until
	/// ClearUserDetailInfo or Clear runs.
	/// </summary>
	private Dictionary<long, P_GC_USER_DETAIL_INFO> _dicUserDetailInfo = new Dictionary<long, P_GC_USER_DETAIL_INFO>();
	private Dictionary<long, WeekMyInfo> _dicUserRankInfo = new Dictionary<long, WeekMyInfo>();

	/// <summary>
	/// Single slot holding the callback that OnFinish_GC_USER_GUILD_EVENT_LIST fires. Setting it
	/// again replaces the previous callback.
	/// </summary>
	public Action _cbGuildEvent = null;
	public GuildStampInfo _guildStampInfo = null;
	public GuildRankInfo _guildRankInfo = new GuildRankInfo();
	/// <summary>
	/// Weekly schedule from SendGuildSchedule. Times are compared with
	/// TimeManager.GetCurrntUTCTime. matchableSeconds holds up to four rows of [start offset, end
	/// offset] counted from thisWeekStartTime, and a start of -1 ends the list of rows.
	/// </summary>
	public GuildWeekRankInfo _guildSchedule = null;
	public GuildInfo _searchGuildRankInfo = null;
	public List<GuildInfo> _lstLastWeekRanker = new List<GuildInfo>();
	public long _currentGuildCoopPoint = 0;
	public GuildEmblemInfo _guildEmblemInfo = new GuildEmblemInfo();
	public GuildUserDonateInfo _guildUserDonateInfo = new GuildUserDonateInfo();
	public List<GuildMercenaryUserInfo> _lstGuildMercenaryUserInfo = new List<GuildMercenaryUserInfo>();
	public Dictionary<long, GuildMercenaryUserInfo> _dicCachedGuildMercenaryUserInfo = new Dictionary<long, GuildMercenaryUserInfo>();
	public List<long> _lstMercenaryReqGuildList = new List<long>();
	/// <summary>
	/// Skin IDs already recorded on the server. SendGetSkinDirectList replaces this list wholesale,
	/// and SendInsertSkinDirect appends to it without duplicates.
	/// </summary>
	public List<int> _lstShownDirectionSkin = new List<int>();
	public List<long> _lstGuildSkinMissionReward = new List<long>();

	public static GuildManager instance { get {
				// The first access creates a new GameObject and attaches the component, so callers
				// never receive null. Start then marks the object to persist across scene loads.
				if (_instance == null) {
					_container = new GameObject();
					_container.name = "GuildManagerContainer";
					_instance = _container.AddComponent(typeof(GuildManager)) as GuildManager;
				}


			return _instance;
		} }

	// Use this for initialization
	void Start () {
		// Keeps the cached guild data alive when scenes change. Without this call, loading a scene
		// would destroy the container and the next access would start from an empty cache.
		GameObject.DontDestroyOnLoad (this);
	}

	void OnApplicationQuit() {
		_instance = null;
	}

	/// <summary>
	/// Drops the guild state and leaves the component in place. _guildSchedule, _lstLastWeekRanker,
	/// the mercenary lists, _guildUserDonateInfo and _lstGuildSkinMissionReward are kept.
	/// _guildEmblemInfo becomes null here, not an empty object, until SendGuildEmblem succeeds
	/// again.
	/// </summary>
	public void Clear() {
		_ownerGuildInfo = null;
		_searchResultGuildInfo = null;
		_searchResultInviteGuildUserInfo = null;
		_ownerInfo = null;
		_lstGuildRecommend.Clear();
		_lstGuildUserInfo.Clear();
		_dicCachedGuildUserInfo.Clear();
		_lstGuildBoardInfo.Clear();
		_lstGuildHistoryInfo.Clear();
		_lstGuildEventInfo.Clear();
		_dicUserDetailInfo.Clear();
		_dicUserRankInfo.Clear();
		_cbGuildEvent = null;
		_guildStampInfo = null;
		_guildRankInfo.Clear();
		_searchGuildRankInfo = null;
		_guildEmblemInfo = null;
		_lstShownDirectionSkin.Clear();
	}

	/// <summary>
	/// 랭크 매니저에 있던걸 가져옴.
	/// </summary>
	/// <param name="seq">Seq.</param>
	/// <param name="info">Info.</param>
	public void AddUserRankInfo( long seq, WeekMyInfo info ) {
		// The first info stored for a seq wins. Later calls with the same seq are ignored until
		// ClearUserRankInfo or Clear runs.
		if(_dicUserRankInfo.ContainsKey (seq)) {		// 이미 있음
			return;
		}

		_dicUserRankInfo.Add (seq, info);	
	}

	public void ClearUserRankInfo() {
		_dicUserRankInfo.Clear();
	}

	public WeekMyInfo GetUserRankInfo(long seq) {
		// Returns null for a seq that was never added, so callers must null-check.
		if(_dicUserRankInfo.ContainsKey (seq) == false) {
			return null;
		}

		return _dicUserRankInfo[seq];
	}

	public void AddUserDetailInfo(P_GC_USER_DETAIL_INFO p) {
		// Same first-wins rule as AddUserRankInfo, keyed by the packet's userInfo.accountSeq.
		if(_dicUserDetailInfo.ContainsKey (p.userInfo.accountSeq)) {		// 이미 있음
			return;
		}

		_dicUserDetailInfo.Add (p.userInfo.accountSeq, p);	
	}

	public void ClearUserDetailInfo() {
		_dicUserDetailInfo.Clear();
	}

	public P_GC_USER_DETAIL_INFO GetUserDetailInfo(long seq) {
		if(_dicUserDetailInfo.ContainsKey (seq) == false) {
			return null;
		}

		return _dicUserDetailInfo[seq];
	}
		
	/// <summary>
	/// Linear search of the loaded member list by account_seq. Returns null when
	/// SendGuildUserInfoList has not filled the list yet or the account is not a member.
	/// </summary>
	public GuildUserInfo GetGuildUserInfo(long seq) {
		for(int i = 0; i < _lstGuildUserInfo.Count; i++) {
			if(_lstGuildUserInfo[i].account_seq == seq)
				return _lstGuildUserInfo[i];
		}

		return null;
	}

	public GuildUserInfo GetCachedGuildUserInfo(long seq) {
		if(_dicCachedGuildUserInfo.ContainsKey(seq) == false)
			return null;

		return _dicCachedGuildUserInfo[seq];
	}

	public GuildMercenaryUserInfo GetGuildMercenaryUserInfo(long seq) {
		// Matches on userInfo.userkey, not account_seq, and returns null when no mercenary in the
		// loaded list has that key.
		return _lstGuildMercenaryUserInfo.Find(x=>x.userInfo.userkey == seq);
	}

	public GuildMercenaryUserInfo GetCachedGuildMercenaryUserInfo(long seq) {
		if(_dicCachedGuildMercenaryUserInfo.ContainsKey(seq) == false)
			return null;

		return _dicCachedGuildMercenaryUserInfo[seq];
	} 

	/// <summary>
	/// Defaults to the plain member grade while _ownerInfo is not loaded, so permission checks
	/// built on it treat an unknown player as an ordinary member.
	/// </summary>
	public Define.GUILD_USER_GRADE GetOwnerGrade() {
		if(_ownerInfo == null)
			return Define.GUILD_USER_GRADE.GUILD_USER_USER;

		return _ownerInfo.grade;
	}

	public void ClearEvent() {
		_lstGuildEventInfo.Clear();
	}

	public void AddEvent(P_GC_USER_GUILD_EVENT_LIST p) {
		// 유효한 eventSeq만 넣는다.
		for(int i = 0; i < p.itemlList.Length; i++) {
			// Only entries with a positive seq and a positive guildSeq are kept. Zero or negative
			// values are skipped.
			if(p.itemlList[i].seq > 0) {
				if(p.itemlList[i].guildSeq <= 0)
					continue;
				
				// Entries are appended to what is already cached. This method does not remove or
				// de-duplicate earlier entries.
				_lstGuildEventInfo.Add(p.itemlList[i]);
			}
		}

		// 타임순 정렬
		_lstGuildEventInfo.Sort((lhs,rhs)=>{
			// Negating CompareTo reverses the order, so the largest createtime comes first. For
			// example, times 100, 300 and 200 end up as 300, 200, 100.
			return -lhs.createtime.CompareTo(rhs.createtime);		// 최신순
		});
	}

	public void RemoveEvent(long seq) {
		// Removes only the first entry with this seq and stops, which keeps the newest-first order
		// intact.
		for(int i = 0; i < _lstGuildEventInfo.Count; i++) {
			if(_lstGuildEventInfo[i].seq == seq) {
				_lstGuildEventInfo.RemoveAt(i);
				break;
			}
		}
	}

	public int GetEventCount(Define.GUILD_USER_EVENT type) {
		int c = 0;
		for(int i = 0; i < _lstGuildEventInfo.Count; i++) {
			// The stored type is an int, so the enum is cast before comparing.
			if(_lstGuildEventInfo[i].type == (int)type)
				c++;
		}

		return c;
	}

	public long GetLastEventSeq() {
		// With an empty list the result is 0. Otherwise it is the largest seq, for example 7 for
		// seqs 3, 7 and 5. A caller can use it as the newest known event seq.
		if(_lstGuildEventInfo.Count == 0)
			return 0;

		long last = 0;
		for(int i = 0; i < _lstGuildEventInfo.Count; i++) {
			if(last < _lstGuildEventInfo[i].seq)
				last = _lstGuildEventInfo[i].seq;
		}

		return last;
	}

	public void SetGuildEvnetCb(Action cb) {
		_cbGuildEvent = cb;
	}

	public void OnFinish_GC_USER_GUILD_EVENT_LIST() {
		// Fires the single callback registered with SetGuildEvnetCb, if any. The callback is not
		// cleared after it runs.
		if(_cbGuildEvent != null) {
			_cbGuildEvent();
		}	
	}

	public List<USER_GUILD_EVENT_INFO> GetEventList(Define.GUILD_USER_EVENT type) {
		List<USER_GUILD_EVENT_INFO> ret = new List<USER_GUILD_EVENT_INFO>();

		for(int i = 0; i < _lstGuildEventInfo.Count; i++) {
			if(_lstGuildEventInfo[i].type != (int)type)
				continue;

			// Because the list is sorted newest first, this keeps the newest event of the
			// requested type for each guildSeq. For example, events from guild A at times 300 and
			// 100 yield only the one at 300.
			var info = ret.Find(x=> x.guildSeq == _lstGuildEventInfo[i].guildSeq);
			if( info != null)		// 동일 guildSeq가 이미 있으면 넘어감.
				continue;

			ret.Add(_lstGuildEventInfo[i]);
		}

		return ret;
	}

	/// <summary>
	/// Determines whether this instance is guild reward time.
	/// </summary>
	/// <returns><c>true</c> if this instance is guild reward time; otherwise, <c>false</c>.</returns>
	public bool IsGuildRewardTime() {
		// Without a loaded schedule every time check in this class reports false or 0.
		if (_guildSchedule == null)
			return false;
		
		long curTime = TimeManager.GetCurrntUTCTime ();

		// True in the gap between the end of this week's period and the start of the next one. The
		// interval includes thisWeekEndTime and excludes nextWeekStartTime.
		if(_guildSchedule.thisWeekEndTime <= curTime && curTime < _guildSchedule.nextWeekStartTime) {
			return true;
		}		

		return false;
	}

	public bool IsGuildJoin() {		// 길드 하나로 고정해서 생각한다.
		// Uses the guild seq held by GameGlobal, not _ownerGuildInfo, so it holds before any guild
		// info has been loaded.
		return GameGlobal.Instance().OwnerGuildSeq > 0;
	}

	public bool IsNextWeekStartTimeOver() {
		if (_guildSchedule == null)
			return false;
		
		long curTime = TimeManager.GetCurrntUTCTime ();

		// Strictly greater, so exactly at nextWeekStartTime this still returns false.
		return curTime > _guildSchedule.nextWeekStartTime;
	}

	public bool IsGuildMatchDay() {
		// Unlike IsEnableMercanaryRegistTime, this requires the player to belong to a guild.
		if(GameGlobal.Instance().OwnerGuildSeq <= 0)		// guild가 없으면 match일이 아님
			return false;

		if (_guildSchedule == null)
			return false;

		long curTime = TimeManager.GetCurrntUTCTime ();

		// Match day means thisWeekStartTime <= now < thisWeekEndTime.
		if(_guildSchedule.thisWeekStartTime <= curTime && curTime < _guildSchedule.thisWeekEndTime) {
			return true;
		}		

		return false;

	}

	/// <summary>
	/// 시즌 마지막 회차의 끝나는 시간
	/// </summary>
	/// <returns>The last round end time.</returns>
	public long GetLastRoundEndTime() {
		if(GameGlobal.Instance().OwnerGuildSeq <= 0)		// guild가 없으면 match일이 아님
			return 0;

		if (_guildSchedule == null)
			return 0;

		long roundStartTime = _guildSchedule.thisWeekStartTime;			// seconds (unix timestamp. 'utc')
		long roundEndTime = 0;

		// Walks up to four rows and stops at the first row whose start offset is -1. roundEndTime
		// ends as week start plus the end offset of the last valid row. Example: week start 1000
		// with rows (0,3600), (7200,10800), (-1,…) gives 1000 + 10800 = 11800. If the first row is
		// -1, the result is 0.
		for(long i = 0; i < 4; i++) {		// -1 이면 회차 없음
			if(_guildSchedule.matchableSeconds[i,0] == -1) {
				break;
			}else {
				roundEndTime = roundStartTime + _guildSchedule.matchableSeconds[i,1];
			}
		}

		return roundEndTime;
	}

	public bool IsGuildMatchTime() {
		if(GameGlobal.Instance().OwnerGuildSeq <= 0)		// guild가 없으면 match일이 아님
			return false;

		if (_guildSchedule == null)
			return false;

		long curTime = TimeManager.GetCurrntUTCTime ();

		long roundStartTime = _guildSchedule.thisWeekStartTime;			// seconds (unix timestamp. 'utc')

		if(_guildSchedule.thisWeekStartTime <= curTime && curTime < _guildSchedule.thisWeekEndTime) {

			// A first row of -1 means no per-round windows are defined, so the whole match day
			// counts as match time.
			if(_guildSchedule.matchableSeconds[0,0] == -1) {
				return true;
			} else {
				// Each valid row is a half-open window [week start + start offset, week start +
				// end offset). Example: week start 1000 and row (100,3600) match when 1100 <= now
				// < 4600.
				for(long i = 0; i < 4; i++) {		// -1 이면 회차 없음

					long startTime = roundStartTime + _guildSchedule.matchableSeconds[i,0];		// seconds (unix timestamp. 'utc')
					long endTime = roundStartTime + _guildSchedule.matchableSeconds[i,1];

					if(_guildSchedule.matchableSeconds[i,0] == -1) {
						break;
					} else if(startTime <= curTime && curTime < endTime) {
						return true;
					}
				}
			}
		}		

		return false;
	}


	/// <summary>
	/// Same window as IsGuildMatchDay, but without the guild membership check, so a player without
	/// a guild can register in this period.
	/// </summary>
	public bool IsEnableMercanaryRegistTime() {
		if (_guildSchedule == null)
			return false;

		long curTime = TimeManager.GetCurrntUTCTime ();

		if(_guildSchedule.thisWeekStartTime <= curTime && curTime < _guildSchedule.thisWeekEndTime) {		// 기간 내면
			return true;
		}		

		return false;
	}

	public long GetRemainingMatchGuildTime() {
		if(GameGlobal.Instance().OwnerGuildSeq <= 0)		// guild가 없으면 match일이 아님
			return 0;

		if (_guildSchedule == null)
			return 0;

		long curTime = TimeManager.GetCurrntUTCTime ();
		// Despite its name, this holds the first row's start offset, not a timestamp. -1 means no
		// round windows.
		long roundStartTime = _guildSchedule.matchableSeconds[0,0];

		if(IsGuildMatchDay()){

			if(roundStartTime == -1) {			// seconds (unix timestamp. 'utc')
				return _guildSchedule.thisWeekEndTime - curTime;
			} else {

				// Builds an ascending list of boundaries: week start, each round's start and end,
				// week end, and next week start. It then returns the time left until the next
				// boundary after now. Example: week start 1000, row (100,3600), week end 8000,
				// next week 9000 gives [1000,1100,4600,8000,9000]. At now = 2000 the result is
				// 4600 - 2000 = 2600.
				List<long> lstTime = new List<long>();
				lstTime.Add(_guildSchedule.thisWeekStartTime);

				long weekStartTime = _guildSchedule.thisWeekStartTime;

				for(long i = 0; i < 4; i++) {		// -1 이면 회차 없음
					long startTime = weekStartTime + _guildSchedule.matchableSeconds[i,0];
					long endTime = weekStartTime + _guildSchedule.matchableSeconds[i,1];

					// The -1 check uses the raw offset, not startTime, so a row marked -1 ends
					// the loop before its bogus times are added.
					if(_guildSchedule.matchableSeconds[i,0] == -1) {
						break;
					} else  {
						lstTime.Add(startTime);
						lstTime.Add(endTime);
					} 
				}

				lstTime.Add(_guildSchedule.thisWeekEndTime);
				lstTime.Add(_guildSchedule.nextWeekStartTime);

				// Returns 0 if now falls in none of the intervals.
				for(int i = 0; i < lstTime.Count - 1; i++) {
					if(lstTime[i] <= curTime && curTime < lstTime[i+1]) {
						return lstTime[i+1] - curTime;
					}
				}
			}
		}
		else {		// 매치 날 아님
			// Outside match day with no round windows, the countdown runs to the start of next
			// week.
			if(roundStartTime == -1) {			// 유효한 매치 시간이 없을경우
				return _guildSchedule.nextWeekStartTime - curTime;
			}else {
				// Otherwise it counts down to the first round of next week. Example: next week
				// start 9000 with first offset 100 at now 8500 gives 600.
				return _guildSchedule.nextWeekStartTime + roundStartTime - curTime;
			}
		}

		return 0;
	}

	public bool HasNewBoard() {
		// A missing key yields "0", and a failed parse leaves the value at 0, so in either case
		// any board post not written by the player counts as new.
		string notReadBoardSeq = PlayerPrefs.GetString(PlayerPrefsKey.LAST_GUILD_BOARD_SEEN_TIME, "0");
		long notReadBoardSeqLong = 0;
		long.TryParse(notReadBoardSeq, out notReadBoardSeqLong);

		// Only the first board entry is checked. It counts as new when another account wrote it
		// and its dateTime is later than the stored value.
		if (instance._lstGuildBoardInfo.Count > 0 && instance._lstGuildBoardInfo[0].userKey != GameGlobal.Instance()._account_Seq&& instance._lstGuildBoardInfo[0].dateTime > notReadBoardSeqLong)
			return true;
		
		return false;
	}

	public long GetCurrentCoopPoint() {
		// Returns 0 when the guild, the rank info or the schedule is not loaded.
		if(_ownerGuildInfo == null || _guildRankInfo == null || _guildSchedule == null)
			return 0;
		
		// The stored point applies only while the guild's op_rankname matches the schedule's
		// current name. A point from an earlier period reports 0.
		if(_ownerGuildInfo.op_rankname == _guildSchedule.curOpRankName)
			return _ownerGuildInfo.op_rankpoint;
	
		return 0;
	}

	public long GetDonateItemValue() {
		GUILD_COMMON_REWARD guildCommonReward = DataManager.instance._guildCommonRewardList.Find(x=>x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_COIN_DONATE);
		if (guildCommonReward == null)
			return 0;
		
		GuildInfo guildInfo = GuildManager.instance._ownerGuildInfo;

		// The skin ability value is used as a percentage discount. Without a guild it is 0, so the
		// full price applies.
		long donateItemValue = guildInfo != null ? DataManager.instance.GetGuildSkinAbilityValue(guildInfo.equip_skin_id, (int)Define.ABILITY_TYPE.ABILITY_GUILD_SKIN_DISCOUNT_GUILD_COIN_DONATE) : 0;
		if (donateItemValue > 0)
			donateItemValue = guildCommonReward.donate_ItemValue * donateItemValue / (long)100;
		
		return guildCommonReward.donate_ItemValue - donateItemValue;
	}

	public long GetGuildShopPrice(GUILD_SHOP_INFO_BUFF guildShopInfoBuff)
	{
		if (instance._ownerGuildInfo == null)
			return guildShopInfoBuff.useItemValue;
		
		double discountRate = DataManager.instance.GetGuildSkinAbilityValue(instance._ownerGuildInfo.equip_skin_id, (int)Define.ABILITY_TYPE.ABILITY_GUILD_SKIN_DISCOUNT_GUILD_SHOP_ITEM);
		if (discountRate > 0)
		{
			// Computed in double and truncated by the cast. Example: 150 with a 15 percent
			// discount gives 150 - 22.5 = 127.5, which becomes 127.
			long guildShopPrice = (long)(guildShopInfoBuff.useItemValue - guildShopInfoBuff.useItemValue * discountRate * 0.01);
			return guildShopPrice;
		}
		else
			return guildShopInfoBuff.useItemValue;
	}

	public GUILD_STAMP_LEVEL_INFO GetGuildStampLevelInfo(int level)
	{
		// Clamps level to a valid row. Level 0 or 1 maps to index 0, and a level above the table
		// size maps to the last row. The table must have at least one row.
		int index = Mathf.Max(0, level - 1);
		index = Mathf.Min(DataManager.instance._guildStampLevelInfoList.Count - 1, index);
		return DataManager.instance._guildStampLevelInfoList[index];
	}

	/// <summary>
	/// The guild shop level reached with the guild's shop_exp (0 without a guild): the number of
	/// DataManager._guildShopLevel rows whose limitExp it has reached.
	/// </summary>
	public int GetGuildShopLevel()
	{
		long shopExp = (instance._ownerGuildInfo != null) ? instance._ownerGuildInfo.shop_exp : 0;
		// Example: rows with limitExp 0, 100 and 300 and a shop_exp of 150 give level 2. A guild
		// with 0 exp still reaches the rows whose limitExp is 0.
		return DataManager.instance._guildShopLevel.FindAll(x => x.limitExp <= shopExp).Count;
	}

	public bool ProcessIsGuildActivityPossible(bool isToast = true)
	{
		if (instance._ownerInfo == null)
			return false;
		
		// Elapsed seconds since joining are compared with the table value times 60. Example: a
		// value of 1440 blocks activity for 86400 seconds after join_time.
		if (TimeManager.GetCurrntUTCTime() - instance._ownerInfo.join_time < DataManager.instance._globalDataList[(int)GlobalData.GUILD_JOIN_LIMIT_TIME - 900].value * 60)
		{
			// Callers pass false to check silently, for example when deciding whether to grey out
			// a button.
			if (isToast)
				PopupManager.ShowToastID("non_donate_1day");
			
			return false;
		}
		else
			return true;
	}

	public bool CanDonation() {
		return true;
	}

	public int GetGuildLevel()
	{
		// Without a guild the level reads as 1.
		if (_ownerGuildInfo == null)
			return 1;
		
		int level = DataManager.instance.GetGuildLevel(_ownerGuildInfo.guild_exp);
		return level;
	}

	/// <summary>
	/// Guild exp gained inside the given level: guild_exp less that level's threshold (0 without a
	/// guild).
	/// </summary>
	public long GetGuildStampDisplayExp(int level)
	{
		if (_ownerGuildInfo == null)
			return 0;

		GUILD_LEVEL_SETTING_INFO curLevelSetting = DataManager.instance._guildLevelSettingList.Find(x => x.level == level);
		// Example: a level threshold of 500 and a guild_exp of 620 give 120. A level missing from
		// the table subtracts 0 and returns the raw guild_exp.
		return _ownerGuildInfo.guild_exp - (curLevelSetting != null ? curLevelSetting.exp : 0);
	}

	/// <summary>
	/// Exp the given level spans up to the next level; 0 at the top level.
	/// </summary>
	public long GetGuildStampDiffExp(int level)
	{
		GUILD_LEVEL_SETTING_INFO curLevelSetting = DataManager.instance._guildLevelSettingList.Find(x => x.level == level);
		GUILD_LEVEL_SETTING_INFO nextLevelSetting = DataManager.instance._guildLevelSettingList.Find(x => x.level == level + 1);
		// Returns 0 when either row is missing, which includes the top level because it has no
		// next row.
		if (curLevelSetting == null || nextLevelSetting == null)
			return 0;

		// Example: level 3 at 500 exp and level 4 at 800 exp give 300.
		return nextLevelSetting.exp - curLevelSetting.exp;
	}

	public bool isGuildLevelUp() {
		// While the player is a hired mercenary, no level-up is reported and the stored level is
		// left untouched.
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED)
			return false;
		
		var guildLevel = GetGuildLevel();
		// GetInt returns 0 for a missing key, so the first call only records the current level and
		// reports no level-up.
		if (PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_LEVEL_OLD_DATA) == 0) {
			PlayerPrefs.SetInt (PlayerPrefsKey.GUILD_LEVEL_OLD_DATA, guildLevel);
			return false;
		}

		// Reports true once per increase and stores the new level, so the next call returns false
		// until the level rises again. A lower level is never written back.
		if (PlayerPrefs.GetInt(PlayerPrefsKey.GUILD_LEVEL_OLD_DATA) < guildLevel) {
			PlayerPrefs.SetInt (PlayerPrefsKey.GUILD_LEVEL_OLD_DATA, guildLevel);
			return true;
		}
		return false;
	}



	#region 내 길드 정보 
	public void SendGuildInfo(Action<GuildInfo> finishCb, long seq, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildInfo(
			delegate(PacketWrapper pw) {

				// The callback receives null both on network failure and when the guild list is
				// empty, so callers cannot tell the two apart.
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}

				PacketReceiveGuildInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildInfo;

				if(receivePacket.lstItem.Count == 0) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(receivePacket.lstItem[0]);
				}	

			}, seq, isLock
		);
	}



	public void SendOwnerGuildInfo(Action finishCb, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildInfo(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					_ownerGuildInfo = null;
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildInfo;

				// Any count other than exactly one clears the cached guild info.
				if(receivePacket.lstItem.Count == 1) {
					_ownerGuildInfo = receivePacket.lstItem[0];
				} else {
					_ownerGuildInfo = null;
				}

				if(finishCb != null) {
					finishCb();
				}	

			}, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}
	#endregion

	//길드 미션 보상 가져오기
	public void SendGetGuildSkinMissionReward(Action<bool> finishCb, bool isLock = true)
	{
		WebNetworkMgr.instance.SendGetGuildSkinMissionReward(
			delegate (PacketWrapper pw) {
				if(!pw._Success)
				{
					if(finishCb != null)
					{
						finishCb(false);
					}
					return;
				}
				PacketReceiveGetGuildSkinMissionReward receivedPacket = pw._ReceivePacket as PacketReceiveGetGuildSkinMissionReward;

				// Replaces the list with the packet's own list object instead of copying it.
				_lstGuildSkinMissionReward = receivedPacket.lstMissionSeq;
				if(finishCb != null)
				{
					finishCb(true);
				}
			}, isLock
		);
	}
	
	#region 내 길드 추천 
	public void SendGuildRecommendList(Action finishCb, bool isLock = true) {
		// Cleared before the request, so the list stays empty until a reply arrives and also stays
		// empty on failure.
		_lstGuildRecommend.Clear();

		WebNetworkMgr.instance.SendGuildRecommendList(
			delegate( PacketWrapper pw ) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildRecommendList receivePacket = pw._ReceivePacket as PacketReceiveGuildRecommendList;

				for(int i = 0; i < receivePacket.lstItem.Count; i++) {
					GuildInfo info = receivePacket.lstItem[i];

					// Guilds closed to joining and guilds with user_count_cur at or above
					// user_count_max are left out of the recommendation list.
					if(!info.join_flag)
						continue;
					if(info.user_count_cur >= info.user_count_max)
						continue;

					_lstGuildRecommend.Add(info);
				}

				if(finishCb != null) {
					finishCb();
				}	
			}, isLock
		);
	}
	#endregion

	#region 길드 찾기 
	public void SendGuildSearchByMasterName( Action finishCb, string nick, bool isLock = true) {
		// Reset first so a failed or empty search does not leave the previous result visible.
		_searchResultGuildInfo = null;
		
		WebNetworkMgr.instance.SendGuildSearchByMasterName(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildSearchByMasterName receivePacket = pw._ReceivePacket as PacketReceiveGuildSearchByMasterName;

				if(receivePacket.lstItem.Count > 0) {
					// Only the first match is kept. An empty result shows a toast, and the
					// callback still fires.
					_searchResultGuildInfo = receivePacket.lstItem[0];
				}else{
					PopupManager.ShowToastID("GUILD_SEARCH_NONE");
				}


				if(finishCb != null) {
					finishCb();
				}	

			}, nick, isLock
		);
	}

	public void SendGuildSearchByGuildName( Action finishCb, string name, bool isLock = true) {
		_searchResultGuildInfo = null;
		
		WebNetworkMgr.instance.SendGuildSearchByGuildName(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildSearchByGuildName receivePacket = pw._ReceivePacket as PacketReceiveGuildSearchByGuildName;

				if(receivePacket.lstItem.Count > 0) {
					_searchResultGuildInfo = receivePacket.lstItem[0];
				}else	{
					PopupManager.ShowToastID("GUILD_SEARCH_NONE");
				}

				if(finishCb != null) {
					finishCb();
				}	

			}, name, isLock
		);
	}
	#endregion

	#region 내 길드 멤버들
	public void SendOwnerInfo(Action<bool> finishCb, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildUserInfo(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildUserInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildUserInfo;

				if(receivePacket.item == null) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				_ownerInfo = receivePacket.item;

				if(finishCb != null) {
					finishCb(true);
				}	

			}, isLock
		);
	}

	// 내 길드 멤버들
	public void SendGuildUserInfoList(Action<bool> finishCb, bool isLock = true) {

		// Emptied before the request and left empty on failure. On success the list is replaced by
		// a new list copied from the packet.
		_lstGuildUserInfo.Clear();

		WebNetworkMgr.instance.SendGuildUserInfoList(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildUserInfoList receivePacket = pw._ReceivePacket as PacketReceiveGuildUserInfoList;

				_lstGuildUserInfo = new List<GuildUserInfo>(receivePacket.lstItem);

				// sort by grade
				_lstGuildUserInfo.Sort((lhs, rhs)=>{
					// Sorted by ascending grade value, so the grade with the lowest enum value
					// comes first.
					return lhs.grade.CompareTo(rhs.grade);	
				});

				foreach(GuildUserInfo info in _lstGuildUserInfo) {
					// Pushes each member's picture info to FriendManager so other screens can show
					// it.
					FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(info));
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}

	/// <summary>
	/// 현재 킹덤전 주간 랭크(주간/길드/개인 랭크가 아님).
	/// </summary>
	/// <param name="finishCb">Finish cb.</param>
	/// <param name="isLock">If set to <c>true</c> is lock.</param>
	public void SendGuildUserRankList(Action<bool> finishCb, bool isLock = true) {

		WebNetworkMgr.instance.SendGuildUserRankList(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildUserRankList rp = pw._ReceivePacket as PacketReceiveGuildUserRankList;

				for(int i = 0; i < rp.lstItem.Count; i++) {
					// Rank rows are matched to loaded members by account_seq. Rows for accounts
					// not in _lstGuildUserInfo are dropped, so SendGuildUserInfoList must complete
					// before this call.
					int index = _lstGuildUserInfo.FindIndex(x => x.account_seq == rp.lstItem[i].account_seq);
					if(index != -1) {
						_lstGuildUserInfo[index].week_rankpoint = rp.lstItem[i].week_rankpoint;

						_lstGuildUserInfo[index].week_rankname = rp.lstItem[i].week_rankname;
                    }
                }

				foreach(GuildUserInfo info in _lstGuildUserInfo) {
					FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(info));
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}
	#endregion

	#region 길드 게시판 
	public void SendGuildBoardList(Action finishCb, bool isLock = true) {
		_lstGuildBoardInfo.Clear();

		WebNetworkMgr.instance.SendGuildBoardList(
			delegate(PacketWrapper pw) {

				// If the manager is disconnected, the reply is dropped without calling finishCb.
				if(util.Disconnected(this)) return;

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildBoardList receivePacket = pw._ReceivePacket as PacketReceiveGuildBoardList;

				// Replaces the list with a copy. HasNewBoard reads its first entry.
				_lstGuildBoardInfo = new List<GuildBoardInfo>(receivePacket.lstItem);

				if(finishCb != null) {
					finishCb();
				}	

			}, isLock
		);
	}

	public void SendGuildBoardWrite(Action finishCb, string msg, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildBoardWrite(
			delegate(PacketWrapper pw) {

				if(util.Disconnected(this)) return;

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}
				// On success the board is reloaded and the same finishCb is passed on, so the
				// caller's callback fires once, after the refreshed list is in place.
				SendGuildBoardList(finishCb, isLock);

			}, msg, isLock
		);
	}
	#endregion
	#region 길드 회의록 
	public void SendGuildHistory(Action finishCb, bool isLock = true) {
		_lstGuildHistoryInfo.Clear();

		WebNetworkMgr.instance.SendGuildHistory(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildHistory receivePacket = pw._ReceivePacket as PacketReceiveGuildHistory;

				_lstGuildHistoryInfo = new List<GuildHistoryInfo>(receivePacket.lstItem);

				if(finishCb != null) {
					finishCb();
				}	

			}, isLock
		);
	}
	#endregion

	public void SendGuildNoticeWrite(Action finishCb, string msg, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildNoticeWrite(
			delegate(PacketWrapper pw) {

				// The callback fires whether or not the request succeeded. The same holds for the
				// about text, the join flag and banish below.
				if(finishCb != null) {
					finishCb();
				}	

			}, msg, isLock
		);
	}

	public void SendGuildAboutWrite(Action finishCb, string msg, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildAboutWrite(
			delegate(PacketWrapper pw) {

				if(finishCb != null) {
					finishCb();
				}	
			}, msg, isLock
		);
	}

	public void SendGuildUpdateJoinFlag(Action finishCb, bool flag, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildUpdateJoinFlag(
			delegate(PacketWrapper pw) {

				if(finishCb != null) {
					finishCb();
				}	
			}, flag, isLock
		);
	}

	#region 길드 초대
	public void SendGuildInvite(Action<bool> finishCb, long seq, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildInvite(
			delegate(PacketWrapper pw) {

				if(finishCb != null) {
					// Unlike the neighbouring write calls, the success flag is passed on to the
					// caller.
					finishCb(pw._Success);
				}	

			}, seq, isLock
		);
	}
	#endregion

	#region 길드 추방 
	public void SendGuildBanish(Action finishCb, long seq, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildBanish(
			delegate(PacketWrapper pw) {

				if(finishCb != null) {
					finishCb();
				}	
			}, seq, isLock
		);
	}
	#endregion

	#region 길드원 조회 

	public void SendGuildUserSearchInfo(Action finishCb, string seq) {
		// Cleared first so that a failed lookup or no match leaves null for the invite UI.
		_searchResultInviteGuildUserInfo = null;

		WebNetworkMgr.instance.SendGetUsersInfo(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}	
					return;
				}

				ReceiveGetUsersInfoPacket receivePacket = pw._ReceivePacket as ReceiveGetUsersInfoPacket;

				if(receivePacket.lstUserInfo.Count > 0) {
					UserInfo userInfo = receivePacket.lstUserInfo[0];

					// Only the first returned user is wrapped into a GuildUserInfo through
					// ParseUserInfo.
					GuildUserInfo info = new GuildUserInfo();
					info.ParseUserInfo(userInfo);

					_searchResultInviteGuildUserInfo = info;
				}

				if(finishCb != null) {
					finishCb();
				}	

			}, seq, true
		);
	}

	public void SendGuildUserSearchInfoByNick(Action finishCb, string nick) {
		_searchResultInviteGuildUserInfo = null;

		WebNetworkMgr.instance.SendGetUsersInfoByNickName(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}	
					return;
				}

				ReceiveGetUsersInfoByNickNamePacket receivePacket = pw._ReceivePacket as ReceiveGetUsersInfoByNickNamePacket;

				if(receivePacket.lstUserInfo.Count > 0) {
					UserInfo userInfo = receivePacket.lstUserInfo[0];

					GuildUserInfo info = new GuildUserInfo();
					info.ParseUserInfo(userInfo);

					_searchResultInviteGuildUserInfo = info;
				}

				if(finishCb != null) {
					finishCb();
				}	

			}, nick
		);
	}

	#endregion

	// 등급 변경
	public void SendGuildUpdateUserGrade(Action<bool> finishCb, GuildUserInfo targetInfo, Define.GUILD_USER_GRADE targetGrade) {

		WebNetworkMgr.instance.SendGuildUpdateUserGrade(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, targetInfo, targetGrade, true
		);


	}

	public void SendGuildChangeMaster(Action<bool> finishCb, GuildUserInfo targetInfo) {

		WebNetworkMgr.instance.SendGuildChangeMaster(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, targetInfo, true
		);
		
		
	}

	public void SendGuildChangeFlag(Action<bool> finishCb, int mcc) {

		WebNetworkMgr.instance.SendGuildChangeFlag(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, mcc, true
		);
		
	}

	#region 출석체크 
	public void SendGuildStampInfo(Action<bool> finishCb) {
		// Left null when no attendance record matches the expected day or the request fails.
		_guildStampInfo = null;

		WebNetworkMgr.instance.SendGuildStampInfo(
			delegate(PacketWrapper pw) {				

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildStampInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildStampInfo;

				long curTime = TimeManager.NowDayTime();
				// The reference time is one day before today's start from NowDayTime. Only the
				// record whose standard_stamp_time equals it is kept, and if several match, the
				// last one wins.
				long standardStampTime = curTime - TimeManager.DAY_SEC;		// 출석 체크는 전날 출석만 할수 있다.

				for(int i = 0; i < receivePacket.lstItem.Count; i++) {
					if(receivePacket.lstItem[i].standard_stamp_time == standardStampTime) {
						_guildStampInfo = receivePacket.lstItem[i];
					}
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, true
		);
	}

	public void SendGuildStamp(Action<bool> finishCb) {
		WebNetworkMgr.instance.SendGuildStamp(
			delegate(PacketWrapper pw) {				

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(true);
				}	

			}, true
		);
	}

	public void SendGuildStampReward(Action<bool> finishCb) {
		WebNetworkMgr.instance.SendGuildStampReward(
			delegate(PacketWrapper pw) {				

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				// The mission manager is notified only after the reward succeeded.
				GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_GUILD_ATTENDANCE_REWARD);

				if(finishCb != null) {
					finishCb(true);
				}	

			}, true
		);
	}

#endregion

	public void SendGuildRankInfo(Action<bool> finishCb) {
		// Cleared before the request. On failure the cleared object remains.
		_guildRankInfo.Clear();

		WebNetworkMgr.instance.SendGuidRankInfo(
			delegate(PacketWrapper pw) {				

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildRankInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildRankInfo;

				_guildRankInfo = receivePacket.info;
				// Both rank lists are sorted by ascending rank, so rank 1 comes first.
				_guildRankInfo._lstTopRank.Sort((lhs,rhs)=>{ return lhs.rank.CompareTo(rhs.rank);});
				_guildRankInfo._lstMyRankAround.Sort((lhs,rhs)=>{ return lhs.rank.CompareTo(rhs.rank);});

				if(finishCb != null) {
					finishCb(true);
				}	

			}, true
		);
	}

	public void SendGuildLastWeekRanker(Action<bool> finishCb) {
		_lstLastWeekRanker.Clear();

		WebNetworkMgr.instance.SendGuildLastWeekRanker(
			delegate(PacketWrapper pw) {				

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildLastWeekRanker receivePacket = pw._ReceivePacket as PacketReceiveGuildLastWeekRanker;

				_lstLastWeekRanker = receivePacket.lstGuildInfo;
				// Sorted by week_rankpoint in descending order. Unlike most calls here, this
				// request passes false for the lock flag.
				_lstLastWeekRanker.Sort((lhs,rhs)=>{ return -lhs.week_rankpoint.CompareTo(rhs.week_rankpoint);});		// 내림차순

				if(finishCb != null) {
					finishCb(true);
				}	

			}, false
		);
	}

	// 길드 coop 정보
	public void SendOwnerGuildCoopInfo(Action<long> finishCb, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildCoopInfo(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						// -1 marks a failed request, since a real point value comes from
						// guild_op_rank_point. The value goes only to the callback and is not
						// cached.
						finishCb(-1);
					}
					return;
				}

				PacketReceiveGuildCoopInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildCoopInfo;

				if(finishCb != null) {
					finishCb(receivePacket.guild_op_rank_point);
				}	

			}, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}

	public void SendGuildSchedule(Action<bool> finishCb = null, bool isLock = true) {		// GuildWeekRankInfo에 대함.
		WebNetworkMgr.instance.SendGuildSchedule(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildSchedule receivePacket = pw._ReceivePacket as PacketReceiveGuildSchedule;

				// curOpRankName이 변경되었으면 리셋.
				if(_guildSchedule != null && _guildSchedule.curOpRankName != receivePacket.info.curOpRankName) {
					GameGlobal.Instance().userGuildInfo.guild_point = 0;		// 내 기여도
					// Five fresh false flags, so every reward slot can be claimed again in the new
					// period.
					GameGlobal.Instance().userGuildInfo.op_reward = new bool[5];		// 보상은 다시 받을수있게 리셋
				}

				_guildSchedule = receivePacket.info;

				if(finishCb != null) {
					finishCb(true);
				}	
			}, isLock
		);
	}

	// 길드 문장(엠블렘) 정보
	public void SendGuildEmblem(Action<bool> finishCb, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildEmblem(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildEmblem receivePacket = pw._ReceivePacket as PacketReceiveGuildEmblem;

				_guildEmblemInfo = receivePacket.info;

				if(finishCb != null) {
					finishCb(true);
				}	

			}, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}


	//길드 코인 기부. coop 기부 
	public void SendGuildUserDonate(Action finishCb = null, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildUserDonate(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				PacketReceiveGuildUserDonate receivePacket = pw._ReceivePacket as PacketReceiveGuildUserDonate;

				// The donation info is replaced with the reply's info only on success.
				_guildUserDonateInfo = receivePacket.info;


				if(finishCb != null) {
					finishCb();
				}	

			}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq, isLock
		);
	}

	#region 길드 마스터 위임 
	public void SendGuildMasterDelegation(Action<bool> finishCb, bool isLock = true) {
		WebNetworkMgr.instance.SendGuildMasterDelegation(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildMasterDelegation receivePacket = pw._ReceivePacket as PacketReceiveGuildMasterDelegation;
				util.Unused(receivePacket);

				if(finishCb != null) {
					finishCb(true);
				}	

			}, GameGlobal.Instance().OwnerInfo.accountSeq, GameGlobal.Instance().OwnerGuildSeq
		);
	}
	#endregion

	#region 길드 용병 정보 
	public void SendGuildMercenaryInfo(Action finishCb, long userKey, long guildSeq){
		
		WebNetworkMgr.instance.SendGuildMercenaryInfo(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}

				if(finishCb != null) {
					finishCb();
				}	
			}, userKey, guildSeq
		);
	}

	public void SendGuildMercenaryList(Action finishCb, long guildSeq){
		WebNetworkMgr.instance.SendGuildMercenaryList(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb();
					}
					return;
				}
				
				// Cleared only on success, so a failed request keeps the previous mercenary list.
				_lstGuildMercenaryUserInfo.Clear();

				PacketReceiveGuildMercenaryInfoList ReceiveGuildMercenaryInfoListPacket = pw._ReceivePacket as PacketReceiveGuildMercenaryInfoList;

				for(int i = 0; i < ReceiveGuildMercenaryInfoListPacket.mercenaryUserInfoList.Count; i++)
				{
					_lstGuildMercenaryUserInfo.Add(ReceiveGuildMercenaryInfoListPacket.mercenaryUserInfoList[i]);
				}

				foreach(GuildMercenaryUserInfo info in _lstGuildMercenaryUserInfo) {
					FriendManager.instance.UpdateUserPic(util.MakeUserPicInfo(info));
				}
				
				if(finishCb != null) {
					finishCb();
				}	
			}, guildSeq
		);
	}

	#endregion

	#region 용병시장
	public void SendMercenaryMerket(Action<List<GuildMercenaryUserInfo>> finishCb, int pageIndex, bool isLock = true){
		WebNetworkMgr.instance.SendMercenaryMerket(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}
				
				PacketReceiveMercenaryMarket packet = pw._ReceivePacket as PacketReceiveMercenaryMarket;

				if(finishCb != null) {
					finishCb(packet.mercenaryUserInfoList);
				}	
			}, pageIndex, isLock
		);
	}

	public void SendAddToMercenaryMarket(Action<bool> finishCb, long userKey, string comment, int desiredGuildRank){
		WebNetworkMgr.instance.SendAddToMercenaryMarket(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}
				
				if(finishCb != null) {
					finishCb(true);
				}	
			}, userKey, comment, desiredGuildRank
		);
	}

	public void SendRemoveFromMercenaryMarket(Action<bool> finishCb, long userKey){
		WebNetworkMgr.instance.SendRemoveFromMercenaryMarket(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveRemoveFromMercenaryMarket packet = pw._ReceivePacket as PacketReceiveRemoveFromMercenaryMarket;
				
				if(finishCb != null) {
					// Success here means the request went through and the reply's result code is
					// 0.
					finishCb(packet.result == 0);
				}	
			}, userKey
		);
	}

	#endregion

	#region 용병요청

	public void SendMercenaryRequestList(Action<List<long>> finishCb, long userKey, bool isLock = true){
		// The cached list is emptied immediately. It is refilled only in the branch where finishCb
		// is not null, so a call without a callback leaves it empty.
		_lstMercenaryReqGuildList.Clear();

		WebNetworkMgr.instance.SendMercenaryRequestList(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}
				
				PacketReceiveMercenaryRequest receivePacket = pw._ReceivePacket as PacketReceiveMercenaryRequest;
				
				if(finishCb != null) {
					foreach(var item in receivePacket.requestGuildList)
					{
						_lstMercenaryReqGuildList.Add(item);
					}
					finishCb(receivePacket.requestGuildList);
				}	
			}, userKey, isLock
		);
	}

	public void SendMercenaryRequestFromGuild(Action<List<GuildMercenaryUserInfo>> finishCb, long userKey, long guildSeq, bool isLock = true){
		WebNetworkMgr.instance.SendMercenaryRequestFromGuild(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}
				
				PacketReceiveMercenaryRequestFromGuild receivePacket = pw._ReceivePacket as PacketReceiveMercenaryRequestFromGuild;
				
				if(finishCb != null) {
					finishCb(receivePacket.requestMercenaryList);
				}	
			}, userKey, guildSeq, isLock
		);
	}

	public void SendAcceptMercenaryRequest(Action<bool, int> finishCb, long userKey, long guildSeq, bool isLock = true){
		WebNetworkMgr.instance.SendAcceptMercenaryRequest(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						// Both branches forward the server result code, so the callback can tell
						// specific failures apart.
						finishCb(false, pw._ReceivePacket.result);
					}
					return;
				}

				PacketReceiveAcceptMercenaryRequest receivePacket = pw._ReceivePacket as PacketReceiveAcceptMercenaryRequest;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					finishCb(true, pw._ReceivePacket.result);
				}	
			}, userKey, guildSeq, isLock
		);
	}

	public void SendMercenaryRequest(Action<bool, int> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock = true){
		WebNetworkMgr.instance.SendMercenaryRequest(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false, pw._ReceivePacket.result);
					}
					return;
				}

				PacketReceiveSendToMercenaryRequest receivePacket = pw._ReceivePacket as PacketReceiveSendToMercenaryRequest;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					// On success the code passed on is 0, not the reply's result.
					finishCb(true, 0);
				}	
			}, userKey, guildSeq, mercenaryUserKey, isLock
		);
	}

	public void SendCancelMercenaryRequest(Action<bool> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock = true){
		WebNetworkMgr.instance.SendCancelMercenaryRequest(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}
				
				PacketReceiveCancelMercenaryRequest receivePacket = pw._ReceivePacket as PacketReceiveCancelMercenaryRequest;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					finishCb(true);
				}	
			}, userKey, guildSeq, mercenaryUserKey, isLock
		);
	}

	#endregion
	
	public void SendDismissMercenaryContract(Action<bool, int> finishCb, long userKey, long guildSeq, long mercenaryUserKey, bool isLock = true){
		WebNetworkMgr.instance.SendDismissMercenaryContract(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false, pw._ReceivePacket.result);
					}
					return;
				}

				PacketReceiveDismissMercenaryContract receivePacket = pw._ReceivePacket as PacketReceiveDismissMercenaryContract;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					finishCb(true, pw._ReceivePacket.result);
				}	
			}, userKey, guildSeq, mercenaryUserKey, isLock
		);
	}

	public void SendChangeToParticipateGuildGame(Action<bool, int> finishCb, long userKey, long guildSeq, long targetUserKey, bool participation, bool isLock = true){
		WebNetworkMgr.instance.SendChangeToParticipateGuildGame(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false, pw._ReceivePacket.result);
					}
					return;
				}

				PacketReceiveChangeToParticipateGuildGame receivePacket = pw._ReceivePacket as PacketReceiveChangeToParticipateGuildGame;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					finishCb(true, 0);
				}	
			}, userKey, guildSeq, targetUserKey, participation, isLock
		);
	}

	public void SendMercenaryPreviousRoundRanking(Action<List<GuildMercenaryUserRankInfo>> finishCb, int startRank, int endRank, bool isLock = true){
		WebNetworkMgr.instance.SendMercenaryPreviousRoundRanking(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(null);
					}
					return;
				}
				
				PacketReceiveMercenaryPreviousRoundRanking receivePacket = pw._ReceivePacket as PacketReceiveMercenaryPreviousRoundRanking;
				
				if(finishCb != null) {
					finishCb(receivePacket.mercenaryRankInfoList);
				}	
			}, startRank, endRank, isLock
		);
	}


	public void SendGuildUserInfo(Action<bool> finishCb, long userKey, long guildSeq, bool isLock){

		WebNetworkMgr.instance.SendGuildUserInfo(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				PacketReceiveGuildUserInfo receivePacket = pw._ReceivePacket as PacketReceiveGuildUserInfo;

				// Only checks that the reply contains a member record. Unlike SendOwnerInfo, it
				// does not store the record anywhere.
				if(receivePacket.item == null) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				if(finishCb != null) {
					finishCb(true);
				}	
			}, userKey, guildSeq, isLock
		);
	}

	public void SendPacketSendMercenaryReward(Action<bool, int> finishCb, long userKey, bool isLock = true){
		WebNetworkMgr.instance.SendPacketSendMercenaryReward(
			delegate(PacketWrapper pw) {

				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false, pw._ReceivePacket.result);
					}
					return;
				}

				PacketReceiveMercenaryReward receivePacket = pw._ReceivePacket as PacketReceiveMercenaryReward;
				util.Unused(receivePacket);
				
				if(finishCb != null) {
					finishCb(false, pw._ReceivePacket.result);
				}	
			}, userKey, isLock
		);
	}

	public void SendInsertSkinDirect(Action<bool> finishCb, int skinID, bool isLock = true){
		WebNetworkMgr.instance.SendInsertSkinDirect(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}
				
				ReceiveInsertSkinDirectPacket receivePacket = pw._ReceivePacket as ReceiveInsertSkinDirectPacket;

				// The ID added comes from the reply, not from the skinID argument.
				if(!_lstShownDirectionSkin.Contains(receivePacket.skinID))
				{
					_lstShownDirectionSkin.Add(receivePacket.skinID);
				}				

				if(finishCb != null) {
					// Reports true on success. The skin is recorded in
					// _lstShownDirectionSkin.
					finishCb(true);
				}	
			}, skinID, true
		);
	}

	public void SendGetSkinDirectList(Action<bool> finishCb, bool isLock = true){
		WebNetworkMgr.instance.SendGetSkinDirectList(
			delegate(PacketWrapper pw) {
				
				if(!pw._Success) {
					if(finishCb != null) {
						finishCb(false);
					}
					return;
				}

				ReceiveGetSkinDirectListPacket receivePacket = pw._ReceivePacket as ReceiveGetSkinDirectListPacket;

				// Replaces the list with the packet's list object, dropping any IDs added locally
				// since the last load.
				_lstShownDirectionSkin = receivePacket.lstSkinID;
				
				if(finishCb != null) {
					finishCb(true);
				}	
			}, false
		);
	}

}
