/*
 * Keeps a client-side cache of the siege contest for each branch office: office state, stage time
 * table, bids, auction results, match entries and records, results and rewards, plus guild and
 * user info looked up from them. The Send methods call WebNetworkMgr and write each reply into the
 * DATA entry in _dicData for that office, then report to a callback. The "current" office is
 * derived on every access as the first office whose state is inside a siege, and most properties
 * build on it. OnReceiveSiegeState is the push entry point: it updates the state, refetches the
 * siege info, and then fetches the data the new stage needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using common.def;
using common.def.siege;
using common.dto;
using common.msg;
using common.msg.result;
using result = common.msg.result;
using GodLib;
using ObveVik;
using ObveVik.Packet;
using UnityEngine;

/*
 * SiegeManager
 *     공성쟁탈전 데이터와 관련된 일들을 한다.
 *     
 * 사용법
 *      SiegeManager.instance.함수 호출
 */

public class SiegeManager : MonoBehaviour {
	// output ====================================================
	private static SiegeManager _instance = null;
	/// <summary>
	/// Holds the GameObject the lazy singleton creates for itself; it carries only this component.
	/// </summary>
	private static GameObject _container;
	/// <summary>
	/// Everything cached for one branch office; an entry is made the first time SendSiegeInfo sees
	/// that office, and later replies replace its fields in place.
	/// </summary>
	public class DATA {
		public siege_office                         _siegeOffice               = new siege_office();                  // 촌장 정보
		public Dictionary<siege_state, DateTimeOffset>  _timeTable                 = new Dictionary<siege_state, DateTimeOffset>(); // 단계별시간 정보
		public siege_auction_bid                    _myBidInfo                 = new siege_auction_bid();             // 내 입찰 정보 (단계0, 1, 2)
		public siege_auction_office_guild_bid       _guildBidInfo              = new siege_auction_office_guild_bid();// 입찰 정보 (단계2)
		public List<siege_auction_result>           _lstAuctionResult          = new List<siege_auction_result>();    // 입찰 결과 (단계4)
		public List<match_user>                     _lstMatchEntry             = new List<match_user>();              // 매칭 정보 (단계6, 9)
		public List<match_record>                   _lstMatchRecord            = new List<match_record>();            // 결과 정보 (단계8)
		public List<siege_result>                   _lstSiegeResult            = new List<siege_result>();            // 공성쟁탈전 요약 정보 (단계11)
		public List<siege_reward_info>              _lstRewardInfo             = new List<siege_reward_info>();       // 보상 받았는지 정보

		/// <summary>
		/// Reads only the shared guild cache, so it stays null until SendGuildInfo has stored the
		/// guild whose seq matches this office's guild_seq.
		/// </summary>
		public GuildInfo _guildInfo
		{
			get
			{
				return SiegeManager.instance._dicGuildInfo.Get(_siegeOffice.guild_seq);
			}
		}
		/// <summary>
		/// Any state other than na and siege_end counts as in siege; _curOfficeID uses this to pick
		/// the current office.
		/// </summary>
		public bool IsInSiege()
		{
			return !(_siegeOffice.state == siege_state.na || _siegeOffice.state == siege_state.siege_end);
		}

		/// <summary>
		/// Converts the stored time for one stage to the long UTC form used by TimeManager; a stage
		/// missing from the table goes through Get's result unchanged.
		/// </summary>
		public long GetTime(siege_state state)
		{
			// DateTimeOffset은 주의해서 사용해야 한다. 내부 멤버인 Ticks, Offset을 유지해야지.
			return TimeManager.ToUTCTime(_timeTable.Get(state).DateTime);
		}

		/// <summary>
		/// Collapses the server stages into the three states the UI shows; every other state maps
		/// to na.
		/// </summary>
		public siege_state GetUIState()
		{
			if (_siegeOffice.state == siege_state.auction_ingress)
			{
				return siege_state.auction_ingress;
			}
			else if (siege_state.auction_egress <= _siegeOffice.state && _siegeOffice.state <= siege_state.siege_ready)
			{
				// This branch depends on the enum order, taking every stage from auction_egress
				// through siege_ready as the matching phase.
				return siege_state.siege_ready;
			}
			else if (_siegeOffice.state == siege_state.siege_ingress)
			{
				return siege_state.siege_ingress;
			}
			else
			{
				return siege_state.na;
			}
		}

		/// <summary>
		/// Counts down to the stage that ends the given UI state, e.g. siege_ready counts to the
		/// siege_ingress time; the result is negative once that time has passed.
		/// </summary>
		public long GetRemainTimeFromUIState(siege_state uiState)
		{
			// ex) 입찰(UI상태 : auction_ingress) ~ 매칭(UI상태 : siege_ready) ~ 본선시작(UI상태 : siege_ingress) ~ 쟁탈 종료(UI상태 : siege_end)
			// |<입찰>|<매칭>|<본선>|
			//         ^    ^     ^    
			// UI상태는 위 세 가지일 때만 존재한다. 나머지는 UI에 노출되지 않는다.
			siege_state endState = siege_state.na;
			if (uiState == siege_state.auction_ingress) endState = siege_state.auction_egress;
			else if (uiState == siege_state.siege_ready) endState = siege_state.siege_ingress;
			else if (uiState == siege_state.siege_ingress) endState = siege_state.siege_egress;
			// Any state other than the three UI states has no end stage and reports zero.
			if (endState == siege_state.na) return 0;
			// Reads the time table of the office that is current through the singleton, not this
			// DATA's own _timeTable.
			DateTimeOffset dt = SiegeManager.instance._curOfficeData._timeTable.Get(endState);
			long endTime = TimeManager.ToUTCTime(dt.DateTime);
			long remainTime = endTime - TimeManager.GetCurrntUTCTime();
			return remainTime;
		}

		/// <summary>
		/// Returns string table ids, not display text, and an empty id when the UI state is na.
		/// </summary>
		public string GetUIStateStrPrefix()
		{
			switch (GetUIState())
			{
			case siege_state.auction_ingress:
				return "siege_013"; // "경매중 : ";
			case siege_state.siege_ready:
				return "siege_015"; // "매칭중 : ";
			case siege_state.siege_ingress:
				return "siege_016"; // "본선중 : ";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Example: an entry with game_point 100 and records worth 20 and -5 gives 115 in
		/// siege_ingress or siege_egress, and 100 in every other state. A user with no entry starts
		/// at 0.
		/// </summary>
		public long GetUserGamePoint(long userSeq)
		{
			long iResult = 0;
			// 공성전 진행 시작 전에는 시작 시점(siege_ready)의 기본 점수를, 진행 중에는 전투 점수도 표시한다
			match_user entry = _lstMatchEntry.Find(x => x.user_seq == userSeq);
			if (entry != null)
			{
				iResult = entry.game_point;
			}
			if (_siegeOffice.state == siege_state.siege_ingress ||
				_siegeOffice.state == siege_state.siege_egress)
			{
				iResult += _lstMatchRecord.Where(x => x.user_seq == userSeq).Sum(x => x.point);
			}
			return iResult;
		}

		/// <summary>
		/// Same rule as the user version, applied to every entry and record carrying the guild's
		/// seq.
		/// </summary>
		public long GetGuildGamePoint(long guildSeq)
		{
			long iResult = 0;
			iResult = _lstMatchEntry.Where(x => x.guild_seq == guildSeq).Sum(x => x.game_point);
			if (_siegeOffice.state == siege_state.siege_ingress ||
				_siegeOffice.state == siege_state.siege_egress)
			{
				iResult += _lstMatchRecord.Where(x => x.guild_seq == guildSeq).Sum(x => x.point);
			}
			return iResult;
		}
	}

	/// <summary>
	/// Keyed by office; filled and updated only by SendSiegeInfo, and each Send method looks up its
	/// office here.
	/// </summary>
	public Dictionary<branch_office_name, DATA>   _dicData            = new Dictionary<branch_office_name, DATA>(); // 단계별 정보
	/// <summary>
	/// Shared cache filled by SendGuildInfo and read by DATA._guildInfo and the result toast.
	/// </summary>
	public Dictionary<long, GuildInfo>            _dicGuildInfo       = new Dictionary<long, GuildInfo>();          // 길드 정보
	/// <summary>
	/// Keyed by user seq; SendUserInfos adds to it and asks the server only for seqs not yet in it.
	/// </summary>
	public Dictionary<long, UserInfo>             _dicUserInfo        = new Dictionary<long, UserInfo>();           // 유저 정보

	public static SiegeManager instance
	{
		get
		{
			// The first access builds the container object and component, so no scene setup is
			// needed; ClearAll starts the three caches empty.
			if (_instance == null)
			{
				_container = new GameObject();
				_container.name = "SiegeManagerContainer";
				_instance = _container.AddComponent(typeof(SiegeManager)) as SiegeManager;
				_instance.ClearAll();
			}
			return _instance;
		}
	}

	void Start()
	{
		// Keeps the container alive across scene loads, so the cache persists between scenes.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	void OnApplicationQuit()
	{
		// Drops the reference at quit, so any later access to instance builds a new container.
		_instance = null;
	}

	//------------------------------------------------------
	public branch_office_name _curOfficeID
	{
		// Evaluated on every read. With several offices in siege the first one the dictionary
		// enumeration yields wins; na when none are in siege.
		get
		{
			foreach (var kv in _dicData)
			{
				if (kv.Value.IsInSiege())
				{
					return kv.Key;
				}
			}
			return branch_office_name.na; 
		}
	}

	public int _curSeasonID
	{
		get
		{
			// Season 0 means no current office.
			if (_curOfficeID == branch_office_name.na) return 0;
			return _curOfficeData._siegeOffice.season_id;
		}
	}

	public siege_state _curState
	{
		get 
		{
			// _curOfficeData is null when no office is in siege, which gives na here.
			DATA d = _curOfficeData;
			if (d == null) return siege_state.na;
			return d._siegeOffice.state; 
		}
	}

	public DATA _curOfficeData
	{
		get
		{
			// With _curOfficeID at na this is the Get result for a key that is normally absent,
			// and callers treat that result as null.
			return _dicData.Get(_curOfficeID);
		}
	}

	public long _curDefenseGuildSeq
	{
		get 
		{
			if (_curOfficeData == null) return 0;
			return _curOfficeData._siegeOffice.guild_seq;
		}
	}

	/// <summary>
	/// Attacker guild is taken from the best-ranked auction result, since SendAuctionResult sorts
	/// the list by ascending rank; 0 when no result is loaded.
	/// </summary>
	public long _curOffenseGuildSeq
	{
		get
		{
			if (_curOfficeData == null) return 0;
			if (_curOfficeData._lstAuctionResult.Count == 0) return 0;
			return _curOfficeData._lstAuctionResult.Get(0).guild_seq;
		}
	}

	//------------------------------------------------------
	public void ClearAll()
	{
		// Empties the caches but keeps the singleton; data returns only through the Send methods.
		_dicData.Clear();
		_dicGuildInfo.Clear();
		_dicUserInfo.Clear();
	}

	//------------------------------------------------------
	public void ShowSiegeResult()
	{
		// 로그인 했을 때 한번은 호출되야 한다.
		if (GameGlobal.Instance().OwnerInfo.guildSeq <= 0) return;

		// Finds the office whose owning guild is the player's guild, so results are shown only for
		// an office that guild holds.
		DATA myOfficeData = _dicData.Values.Find(x => x._siegeOffice.guild_seq == GameGlobal.Instance().OwnerInfo.guildSeq);
		if (myOfficeData == null || myOfficeData.IsInSiege()) return; // 쟁탈 종료 전이면 패스

		// Only a player listed in that office's match entries goes on.
		if (myOfficeData._lstMatchEntry.Exists(x => x.user_seq == GameGlobal.Instance()._account_Seq) == false) return; // 참여한 유저만 결과를 본다.

		// 직전 시즌 / 광역시 결과로, 결과를 아직 본 적이 없다면 표시
		branch_office_name curOfficeID = myOfficeData._siegeOffice.office_id;
		int                curSeasonID = myOfficeData._siegeOffice.season_id;
        bool doCheck = false;
		// The stored value is parsed as "zoneID:seasonID"; e.g. "3:12" with a current office 3 in
		// season 12 means the result has been seen and nothing is shown.
		string strPrefs = PlayerPrefs.GetString(PlayerPrefsKey.SIEGE_RESULT_ID, string.Empty);
		if (string.IsNullOrEmpty(strPrefs)) // 안 본 적이 있으면
		{
			doCheck = true;
		}
		else // 본 적이 있다면 시즌,광역시 ID 확인하기
		{
			// int.Parse throws if the stored text does not hold two integers split by ':'.
			string[] arrStr = strPrefs.Split(':');
			int zoneID      = int.Parse(arrStr[0]);
			int seasonID    = int.Parse(arrStr[1]);
			if (seasonID != curSeasonID || zoneID != (int)curOfficeID)
			{
				doCheck = true;
			}
		}
		// The PlayerPrefs value is not written here; this method only reads it.
		if (!doCheck) return;

		// Download and show siege_popup_result
		SendSiegeResult((bool success) =>
		{
			// The disconnect check stops the chain when the manager is gone before the reply
			// arrives.
			if (!success || util.Disconnected(this)) return;

			// The popup needs at least one siege result row, so an empty reply ends the chain
			// quietly.
			if (myOfficeData._lstSiegeResult == null || myOfficeData._lstSiegeResult.Count == 0) return; // 쟁탈 결과 정보가 꼭 있어야지만 팝업 표시 한다

			// Fetches missing user info for the result rows before the popup opens, so the popup
			// can find them in _dicUserInfo.
			SendUserInfos((bool success2) =>
			{
				if (!success2 || util.Disconnected(this)) return;
					
				// The popup gets only the office and season; it reads the rest from this manager's
				// caches.
				POPUP_siege_popup_result.ARG arg = new POPUP_siege_popup_result.ARG();
				arg._officeID = curOfficeID;
				arg._seasonID = curSeasonID;
				PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.SIEGE_RESULT, arg = arg });
			}
			, curOfficeID, isSiegeResult: true);
		}
		, curOfficeID, curSeasonID);
	}

	/// <summary>
	/// True when the match's start time is at or before now and win is still -1, meaning the match
	/// has started and has no outcome yet.
	/// </summary>
	public static bool IsMatchingRecord(match_record record)
	{
		if (record == null) return false;
		DateTime dt = TimeManager.ToCSharpTime(TimeManager.GetCurrntUTCTime());
		bool isBeforeBattle = record.match_start_time <= dt;
		return isBeforeBattle && record.win == -1;
	}

	public static string GetOfficeIconPath(branch_office_name officeID, bool isLarge = false)
	{
		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(officeID);
		if (officeInfo == null) return string.Empty;
		// The large icon uses the table's thumbnail name as is, and the small one appends "_s"; an
		// office missing from the table gives an empty path.
		if (isLarge) return "Sprite/siege_city/" + officeInfo.thumbNailImage;
		return "Sprite/siege_city/" + officeInfo.thumbNailImage + "_s";
	}

	public static bool ProcessCanLeaveGuild()
	{
		// 1명일 때 길드 탈퇴할 때 처리
		// 공성쟁탈전 중에 1명일 때 길드 탈퇴할 때 처리
		// - 공성쟁탈전 입찰 중(1 <= X < 7)에는 길드 투자 받은 포인트가 남아 있을 때 처리
		// - '공성쟁탈전 중(4 <= X <= 10), 전속 길드이면' 탈퇴 못함. 처리
		int capacity = DataManager.instance._siegeMatchInfo.matching_user_count_limit;

		// Three checks in order, each showing a toast and returning false: office-owning guild
		// size, leftover bid points while bidding, and being the defender or attacker once auction
		// results are open.
		SiegeManager sm = SiegeManager.instance;
		DATA officeData = sm._curOfficeData;
		siege_state curState = sm._curState;
		long ownerGuildSeq = GameGlobal.Instance().OwnerInfo.guildSeq;

		DATA myOfficeData = sm._dicData.Values.Find(x => x._siegeOffice.guild_seq == ownerGuildSeq);
		// With matching_user_count_limit 3 and 3 members, 3 > 2 blocks leaving; with 4 members, 3
		// > 3 is false and the check passes.
		if (myOfficeData != null   &&   capacity > GuildManager.instance._ownerGuildInfo.user_count_cur - 1)
		{
			PopupManager.ShowToastID("siege_condition_01"); // "광역시 소유 길드는 2명 이하 일 수 없습니다"
			return false;
		}
		// Relies on enum order: any state after na up to siege_ready, on the current office, with
		// guild points invested in the bid.
		if ((siege_state.na < curState && curState <= siege_state.siege_ready) &&   officeData != null   &&   officeData._guildBidInfo.guild_point > 0)
       {
			PopupManager.ShowToastID("siege_condition_06");
			return false;
		}
		// Compares against the current office's defender and its top-ranked auction guild, each 0
		// when no data is loaded.
		if (   (siege_state.auction_result_open <= curState && curState <= siege_state.siege_end)
			&& (ownerGuildSeq == sm._curDefenseGuildSeq || ownerGuildSeq == sm._curOffenseGuildSeq))
		{
			PopupManager.ShowToastID("siege_condition_06");
			return false;
		}
        return true;
	}

	/// <summary>
	/// Runs only when the state passed in is siege_end; it announces the office's owner at that
	/// point as the winner.
	/// </summary>
	public IEnumerator Co_ShowSiegeResultToast(siege_state prevState, branch_office_name prevOfficeID)
	{
		if (prevState != siege_state.siege_end)
		{
			yield break;
		}

		DATA winnerOfficeData = _dicData.Get(prevOfficeID);
		long winnerGuildSeq = winnerOfficeData._siegeOffice.guild_seq;
		GuildInfo winnerGuildInfo = _dicGuildInfo.Get(winnerGuildSeq);
		// On a cache miss it asks for the guild, and the while loop below yields one frame at a
		// time until the callback sets winnerGuildInfo.
		if (winnerGuildInfo == null)
		{
			SendGuildInfo((GuildInfo guildInfo) =>
				{
					winnerGuildInfo = guildInfo;
				}
			, winnerGuildSeq);
		}
		// Keeps waiting as long as winnerGuildInfo stays null.
		while (winnerGuildInfo == null)
		{
			yield return null;
		}

		var officeInfo = DataManager.instance._dicSiegeOfficeInfo.Get(prevOfficeID);

		// "OO광역시 공성쟁탈전이 종료되었습니다^OO광역시 차기 촌장은 OO길드 입니다"
		// 공성 광역시 이름은 '마왕성:아제스국:세렌시아국:바하무르국' 중 하나이므로 스트링 테이블 조립 방식으로 수정하여 공성 종료 토스트를 OS별 현지화·지역화 시 수정을 불필요하게 한다.
		string strOfficeName = StringManager.Instance().GetString(officeInfo.officeName);
		string strGuildName  = winnerGuildInfo.guildname;
		// Joins the localized office name and the guild name with "^^^" for util.ShowToastSiege to
		// split.
		string queueMsg      = string.Format("{0}^^^{1}", strOfficeName, strGuildName); 
		util.ShowToastSiege(queueMsg);
	}

	//------------------------------------------------------
	// handler 중계
	public void OnReceiveSiegeState(P_GC_NTF_SIEGE_STATE p) // 단계 변경 알림이 왔다
	{
		// A notice for an office that SendSiegeInfo has not loaded yet is ignored.
		DATA data = _dicData.Get(p.office_id);
		if (data == null) return;
		// Updated at once so state checks agree with the notice before the refetch below returns.
		data._siegeOffice.state = p.office_state;

		// 쟁탈전 종료 후 토스트 표시
		siege_state prevState = p.office_state;
		// Copies kept for the closure; "prev" holds the state just received, so the toast
		// coroutine fires only when that state is siege_end.
		branch_office_name prevOfficeID = p.office_id;

		// StartSingleCoroutine is given this manager and the toast coroutine once the refreshed
		// siege info is in place.
		SendSiegeInfo(() =>
			{
				util.StartSingleCoroutine(this, Co_ShowSiegeResultToast(prevState, prevOfficeID));
			}
		);

		// 다음에 받아야 하는 데이터 받기
		if (data._siegeOffice.state == siege_state.auction_ingress)
		{
			// These fetches start right away and do not wait for SendSiegeInfo; each loads only
			// what its new stage first provides.
			SendOfficeBidInfo(null, p.office_id);
		}
		if (data._siegeOffice.state == siege_state.auction_result_open)
		{
			SendAuctionResult(null, p.office_id);
		}
		if (data._siegeOffice.state == siege_state.siege_ready)
		{
			SendMatchEntry(null, p.office_id);
		}
	}

	//------------------------------------------------------
	// Send
	public void SendSiegeDefaultInfo(Action cb)
	{
		// Chains the follow-up fetches after siege info; since SendSiegeInfo calls back on failure
		// too, this runs on whatever data is cached.
		SendSiegeInfo(() =>
		{
			if (util.Disconnected(this)) return;
			// 얻은 시군정보, 애웃라이어 유저, 동시 요청시 마다 여러 번 다량으로 받던 시군정보 단일 요청으로 수정 처리
			// 공성쟁탈전 내
			foreach (var data in _dicData.Values)
			{
				// Requests each office's owning guild not yet cached; the empty callback only lets
				// SendGuildInfo fill _dicGuildInfo.
				if (data._guildInfo == null)
				{
					instance.SendGuildInfo((GuildInfo guildInfo) => { }, data._siegeOffice.guild_seq);
				}
			}

			// The >= checks rely on stage order, so a later stage loads everything its earlier
			// stages would have loaded as well.
			if (_curOfficeData != null && _curState >= siege_state.auction_ingress)
			{
				SendOfficeBidInfo((bool success) => { }, _curOfficeID);
			}
			if (_curOfficeData != null && _curState >= siege_state.auction_result_open)
			{
				SendAuctionResult((bool success) => { }, _curOfficeID);
			}
			if (_curOfficeData != null && _curState >= siege_state.siege_ready)
			{
				SendMatchEntry((bool success) => { }, _curOfficeID);
			}
			if (cb != null) cb.Invoke();
		});
	}

	public void SendSiegeInfo(Action cb)
	{
		// The request carries the player's account seq and guild seq as its last two arguments.
		WebNetworkMgr.instance.SendSiegeGetSiegeInfo
		(delegate(PacketWrapper pw)
		 {
			// On failure or disconnect the callback still runs, with no way to tell it failed.
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeGetSiegeInfo;
					// Turns the numeric result into its result.code enum name and uses that name
					// as the toast string id.
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke();
				return;
			}
			var packet = pw._ReceivePacket as PacketReceiveSiegeGetSiegeInfo;

			foreach (var kv in packet.rep.offices)
			{
				// New offices get a DATA entry; existing entries keep their other lists and only
				// get a new _siegeOffice.
				if (_dicData.ContainsKey(kv.Key) == false)
				{
					_dicData[kv.Key] = new DATA();
				}
				// Replaces the office object, so references taken from the old _siegeOffice no
				// longer see changes.
				_dicData[kv.Key]._siegeOffice = kv.Value;
			}
			foreach (var kv in packet.rep.time_table)
			{
				// Assumes each time table key was also in offices; Get on a missing key gives the
				// value its null check would see.
				_dicData.Get(kv.Key)._timeTable = kv.Value;
			}
			foreach (siege_auction_bid myBidInfo in packet.rep.my_siege_auction_bid_info)
			{
				// A bid from another season is ignored, so _myBidInfo keeps its earlier value.
				if (_dicData.Get(myBidInfo.office_id)._siegeOffice.season_id == myBidInfo.season_id)
				{
					_dicData.Get(myBidInfo.office_id)._myBidInfo = myBidInfo;
				}
			}

			if (cb != null) cb.Invoke();
		}
		, GameGlobal.Instance()._account_Seq
		, GameGlobal.Instance().OwnerInfo.guildSeq
		);
	}

	public void SendOfficeBidInfo(Action<bool> cb, branch_office_name officeID)
	{
		// Reads the season before sending, so the request and the check on the reply use the same
		// season.
		DATA data = instance._dicData.Get(officeID);
		if (data == null)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}
		WebNetworkMgr.instance.SendSiegeGetOfficeBidInfo
		(delegate(PacketWrapper pw)
		 {
			// Failure paths report false and leave _guildBidInfo as it was.
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeGetOfficeBidInfo;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			var packet = pw._ReceivePacket as PacketReceiveSiegeGetOfficeBidInfo;
			if (data == null)
			{
				if (cb != null) cb.Invoke(false);
				return;
			}
			// A reply for another season or office is dropped, so _guildBidInfo changes only for a
			// reply that matches.
			bool compare = data._siegeOffice.season_id == packet.rep.season_id && data._siegeOffice.office_id == packet.rep.office_name;
			if (compare == false)
			{
				if (cb != null) cb.Invoke(false);
				return;
			}
			if (packet.rep.office_bid_info == null)
			{
				if (cb != null) cb.Invoke(false);
				return;
			}
			// Replaced as a whole object, not merged.
			data._guildBidInfo = packet.rep.office_bid_info;
			if (cb != null) cb.Invoke(true);
		}
		, officeID
		, data._siegeOffice.season_id
		, GameGlobal.Instance()._account_Seq
		, GameGlobal.Instance().OwnerInfo.guildSeq
		);
	}

	/// <summary>
	/// Sends the bid and reports success only; no cached bid data is refreshed here, so callers
	/// refetch if they need it.
	/// </summary>
	public void SendAuctionBidding(Action<bool> cb, branch_office_name officeID, long point)
	{
		WebNetworkMgr.instance.SendSiegeAuctionBidding
		(delegate(PacketWrapper pw)
		 {
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeOfficeBidding;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			// Success means only that the server took the request.
			if (cb != null) cb.Invoke(true);
		}
		,officeID
		,GameGlobal.Instance()._account_Seq
		,GameGlobal.Instance().OwnerInfo.guildSeq
		,point
		);
	}

	public void SendAuctionResult(Action<bool> cb, branch_office_name officeID) 
	{
		DATA data = _dicData.Get(officeID);
		// Season 0 counts as no season and fails without a request; the same guard is used in the
		// match entry, result and reward fetches.
		if (data == null || data._siegeOffice.season_id == 0)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}
		WebNetworkMgr.instance.SendSiegeAuctionResult
		(delegate(PacketWrapper pw)
		 {
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeAuctionResult;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			// Cleared only after a successful reply; if the reply has no list, it stays empty.
			data._lstAuctionResult.Clear();
			var packet = pw._ReceivePacket as PacketReceiveSiegeAuctionResult;
			if (packet.rep.auction_result != null)
			{
				data._lstAuctionResult = packet.rep.auction_result;
				// Ascending rank, so index 0 is the guild _curOffenseGuildSeq reads.
				data._lstAuctionResult.Sort((siege_auction_result lhs, siege_auction_result rhs) =>
				{
					return lhs.rank.CompareTo(rhs.rank);
				});
			}
			if (cb != null) cb.Invoke(true);
		}
		, officeID
		, data._siegeOffice.season_id
		);
	}

	/// <summary>
	/// Loads entries and records together; GetUserGamePoint and GetGuildGamePoint read both lists.
	/// </summary>
	public void SendMatchEntry(Action<bool> cb, branch_office_name officeID)
	{
		DATA data = _dicData.Get(officeID);
		if (data == null || data._siegeOffice.season_id == 0)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}
		WebNetworkMgr.instance.SendSiegeMatchEntry
		(delegate(PacketWrapper pw)
		 {
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeMatchEntry;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			// Both lists are cleared first, so a null part in the reply leaves that list empty,
			// not stale.
			data._lstMatchEntry.Clear();
			data._lstMatchRecord.Clear();
			var packet = pw._ReceivePacket as PacketReceiveSiegeMatchEntry;
			if (packet.rep.match_entry != null)
			{
				data._lstMatchEntry = packet.rep.match_entry;
			}
			if (packet.rep.match_records != null)
			{
				data._lstMatchRecord = packet.rep.match_records;

				// 경기 중인 것 위로, 그 외에는 match_key 내림차순
				data._lstMatchRecord.Sort((match_record lhs, match_record rhs) =>
				{
					int iResult = 0;
					// Sorts records with win == -1 apart from decided ones; util.BoolCompare sets
					// the direction.
					iResult = util.BoolCompare(lhs, rhs, (x) => x.win == -1);
					if (iResult != 0) return iResult;

					// Ties break by descending match_key, e.g. keys 3, 7, 5 become 7, 5, 3.
					return -lhs.match_key.CompareTo(rhs.match_key);
				});
			}
			if (cb != null) cb.Invoke(true);
		}
		, officeID
		, data._siegeOffice.season_id
		);
	}

	/// <summary>
	/// The season is passed in, not read from data, and the request uses it; data only has to exist
	/// with a nonzero season.
	/// </summary>
	public void SendSiegeResult(Action<bool> cb, branch_office_name officeID, int seasonID)
	{
		DATA data = _dicData.Get(officeID);
		if (data == null || data._siegeOffice.season_id == 0)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}
		// Only for the result request are the office and season both set by the caller.
		WebNetworkMgr.instance.SendSiegeResult
		(delegate(PacketWrapper pw)
		 {
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeResult;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			data._lstSiegeResult.Clear();
			var packet = pw._ReceivePacket as PacketReceiveSiegeResult;
			if (packet.rep.siege_result != null)
			{
				data._lstSiegeResult = packet.rep.siege_result;
			}
			if (cb != null) cb.Invoke(true);
		}
		, officeID
		, seasonID
		);
	}

	/// <summary>
	/// Reward info is asked for by office alone; the season check only gates the request.
	/// </summary>
	public void SendRewardInfo(Action<bool> cb, branch_office_name officeID)
	{
		DATA data = _dicData.Get(officeID);
		if (data == null || data._siegeOffice.season_id == 0)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}
		WebNetworkMgr.instance.SendSiegeGetRewardInfo
		(delegate(PacketWrapper pw)
		 {
			if (pw._Success == false || util.Disconnected(this))
			{
				if (pw._ReceivePacket != null)
				{
					var p = pw._ReceivePacket as PacketReceiveSiegeGetRewardInfo;
					PopupManager.ShowToastID(((result.code)System.Enum.ToObject(typeof(result.code), p.result)).ToString());
				}
				if (cb != null) cb.Invoke(false);
				return;
			}
			// Cleared only on success, then filled from the reply when it carries a list.
			data._lstRewardInfo.Clear();
			var packet = pw._ReceivePacket as PacketReceiveSiegeGetRewardInfo;
			if (packet.rep.rewards_info != null)
			{
				data._lstRewardInfo = packet.rep.rewards_info;
			}
			if (cb != null) cb.Invoke(true);
		}
		, officeID
		);
	}

	/// <summary>
	/// Wraps GuildManager's fetch so every successful reply also lands in _dicGuildInfo; finishCb
	/// gets the guild or null.
	/// </summary>
	public void SendGuildInfo(Action<GuildInfo> finishCb, long seq)
	{
		GuildManager.instance.SendGuildInfo
		((GuildInfo guildinfo) =>
			{
				if (guildinfo != null)
				{
					// Keyed by the returned guild_seq, so a second fetch overwrites the earlier
					// entry.
					_dicGuildInfo[guildinfo.guild_seq] = guildinfo;
				}
				if (finishCb != null) finishCb.Invoke(guildinfo);

			}, seq, false);
	}

	/// <summary>
	/// Only one source list is used: isMathEntry takes priority over isSiegeResult, and with
	/// neither flag there is nothing to ask and cb gets true.
	/// </summary>
	public void SendUserInfos(Action<bool> cb, branch_office_name officeID, bool isMathEntry = false, bool isSiegeResult = false)
	{
		DATA data = _dicData.Get(officeID);
		if (data == null)
		{
			if (cb != null) cb.Invoke(false);
			return;
		}

		// Builds a comma-separated seq list with a trailing comma, e.g. "101,202,".
		StringBuilder sb = new StringBuilder();
		if (isMathEntry)
		{
			foreach (match_user user in data._lstMatchEntry)
			{
				if (_dicUserInfo.ContainsKey(user.user_seq) == false)
				{
					sb.AppendFormat("{0},", user.user_seq);
				}
			}
		}
		else if (isSiegeResult)
		{
			foreach (siege_result user in data._lstSiegeResult)
			{
				if (_dicUserInfo.ContainsKey(user.user_seq) == false)
				{
					sb.AppendFormat("{0},", user.user_seq);
				}
			}
		}
		// When every user is cached already, this reports success without a request.
		if (sb.Length == 0)
		{
			if (cb != null) cb.Invoke(true);
			return;
		}
		WebNetworkMgr.instance.SendGetUsersInfo
		(delegate(PacketWrapper pw)
		 {
			// Users in the reply are stored even when _Success is false, and the callback then
			// gets false.
			var packet = pw._ReceivePacket as ReceiveGetUsersInfoPacket;
			if (packet != null && packet.lstUserInfo != null)
			foreach (UserInfo info in packet.lstUserInfo)
			{
				_dicUserInfo[info.userkey] = info;
			}
			// Unlike the other fetches, failure shows no toast here.
			if (cb != null) cb.Invoke(pw._Success);
		}
		, sb.ToString()
		, true
		);
	}
}
