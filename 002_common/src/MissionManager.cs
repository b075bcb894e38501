/*
 * Keeps the client's copy of mission definitions and per-user mission progress, sorts it into
 * lists by mission type or category, and counts the missions that can pay out a reward so lobby
 * badges and popups can be drawn. WebGetMissionDatas clears the definition table and refills it
 * from three server requests through AddOrUpdateMissionInfo. After all three callbacks have run,
 * RefreshUserMission checks for a daily reset and refreshes the monthly package popup. Period and
 * purchase missions have a main mission that holds its sub-missions in lists, so lookups of sub
 * keys walk those lists. GuideMissionGroup has to be set before missions arrive, because guide
 * missions from other groups are dropped when inserted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObveVik;
using ObveVik.Packet;

/// <summary>
/// Plain class, not a MonoBehaviour. Several methods here reach a MissionManager through
/// GameGlobal.Instance()._missionManager instead of this, so they read and write that instance's
/// tables.
/// </summary>
public class MissionManager
{
	// Which product table a buy-with-reward mission names (POPUP_character_buy, POPUP_skillcard_buy).
	public enum eBuyProductWithRewardPrefix
	{
		/// <summary>
		/// The only member; GetBuyProductWithReward matches on the product id alone.
		/// </summary>
		SHOP,
	}

	// Mission lists that a popup asks for by kind; the value is the server's mission category (POPUP_lobby_popup_continuos_win_mission).
	public enum Type
	{
		/// <summary>
		/// GetMissionList(Type) casts this number directly to Define.MISSION_CATEGORY, so changing
		/// it changes which category that overload returns.
		/// </summary>
		CONTINUOS_WIN_MISSION = 17,
	}

	/// <summary>
	/// Replaced wholesale by the guildMissionTimeInfo of the plain mission response in
	/// WebGetMissionDatas; the purchase and guild skin responses leave it alone.
	/// </summary>
	public GuildMissionTimeInfo _guildMissionTimeInfo = new GuildMissionTimeInfo();
	/// <summary>
	/// Keyed by MissionPrimaryKey, which is built from a mission type and seq. Filled only through
	/// AddOrUpdateMissionInfo and emptied by ClearMissionList. Lookups of period and purchase sub
	/// keys search the main missions' child lists first (see GetMission).
	/// </summary>
	public Dictionary<MissionPrimaryKey, MissionInfo> _dicMissionInfo = new Dictionary<MissionPrimaryKey, MissionInfo>();				// 미션정의정보(모두)
	/// <summary>
	/// Per-user progress records, using the same key shape. AddOrUpdateUserMissionInfo adds a new
	/// record or updates cval and rval in place, and IsValidMission checks whether a key is present
	/// here.
	/// </summary>
	public Dictionary<MissionPrimaryKey, USER_MISSION_INFO> _dicUserMissionInfo = new Dictionary<MissionPrimaryKey, USER_MISSION_INFO>();
	/// <summary>
	/// Guide extra-reward records; AddOrUpdateUserMissionGuideExtraReward keeps one entry per
	/// mission_seq.
	/// </summary>
	public List<USER_MISSION_GUIDE_EXTRA_REWARD> _lstUserMissionGuideExtraReward = new List<USER_MISSION_GUIDE_EXTRA_REWARD>();
	/// <summary>
	/// Both tutorial references stay null until ProcessTutorial runs; IsPlayingTutorial,
	/// ClearTutorial and ToggleTutorialQuit treat null as no tutorial.
	/// </summary>
	private DirectionTutorialOutGame _directionTutorial;
	private TutorialManager _tutorialManager;

	/// <summary>
	/// Keyed by VIP grade; GetVipRewardInfo returns null for a grade that is not stored.
	/// </summary>
	private Dictionary<int, REWARD_ITEM_INFO> _dicVipRewardInfo = new Dictionary<int, REWARD_ITEM_INFO>();		// vip 보상 정보
	/// <summary>
	/// Two-level lookup, first by info type and then by the required value string.
	/// </summary>
	private Dictionary<LOCAL_LOGIN_INFO_TYPE, Dictionary<string, MissionInfo>> _dicLocalLoginInfo = new Dictionary<LOCAL_LOGIN_INFO_TYPE, Dictionary<string, MissionInfo>>();
	private bool _isPrevWin = false;
	private Define.PLAY_TYPE _prevPlayType = Define.PLAY_TYPE.PLAY_TYPE_TERMINATE;

	/// <summary>
	/// End time of the daily missions last seen by CheckMissionReset. 0 means nothing has been
	/// recorded yet, so the first refresh only stores a value and shows no popup.
	/// </summary>
	public long _expiredDailyMission_lastMission = 0L;
	public bool HasAllUserMissionList { get; set; }
	/// <summary>
	/// Defaults to 0 until it is set. AddOrUpdateMissionInfo drops guide missions of any other
	/// group, and GetMissionList treats -1 as "any group" for the guide category.
	/// </summary>
	public int GuideMissionGroup { get; set; }

	/// <summary>
	/// Empties only the definitions; per-user records are kept until ClearUserMissionInfos runs.
	/// </summary>
	public void ClearMissionList()
	{
		_dicMissionInfo.Clear();
	}


	public void ClearVipRewardInfo()
	{
		_dicVipRewardInfo.Clear();
	}

	public void ClearLocalLoginInfo()
	{
		_dicLocalLoginInfo.Clear();
	}

	/// <summary>
	/// Returns the live dictionary itself, so a caller that changes it changes the manager's table.
	/// </summary>
	public Dictionary<MissionPrimaryKey, MissionInfo> DicAllMissionInfo
	{
		get
		{
			return _dicMissionInfo;
		}
	}

	/// <summary>
	/// Stores the mission, or overwrites the one with the same key, and returns true. It returns
	/// false and stores nothing for three cases: a mission with no category, unless it is a guild
	/// skin mission; a mission already rewarded (rval), unless it is a guide mission; and a guide
	/// mission whose group differs from GuideMissionGroup. Example: a guide mission of group 3
	/// arriving while GuideMissionGroup is 2 is rejected even if it is unrewarded.
	/// </summary>
	public bool AddOrUpdateMissionInfo(MissionInfo info)
	{
		// 카테고리 없는 미션은 제외
		if (info.mission_type != Define.USER_MISSION_TYPE.MT_GUILD_SKIN &&
		    info.mission_category == Define.MISSION_CATEGORY.MC_NONE)
		{
			return false;
		}

		// 가이드 미션이 아닌 보상 받은 미션은 무시
		if (info.rval && info.mission_type != Define.USER_MISSION_TYPE.MT_GUIDE)
		{
			return false;
		}

		// 실제 가이드 미션 그룹이 아니면 무시
		if (info.mission_type == Define.USER_MISSION_TYPE.MT_GUIDE)
		{
			if (info.mission_group != GuideMissionGroup)
			{
				return false;
			}
		}

		// The indexer assignment replaces an existing entry with a repeated key instead of
		// throwing.
		_dicMissionInfo[info.key] = info;
		return true;
	}

	public REWARD_ITEM_INFO GetVipRewardInfo(int vipGrade)
	{
		if (!_dicVipRewardInfo.ContainsKey(vipGrade))
		{
			return null;
		}

		return _dicVipRewardInfo[vipGrade];
	}

	/// <summary>
	/// Returns null when either the type or the value is missing, so callers need no key checks of
	/// their own.
	/// </summary>
	public MissionInfo GetLocalLoginInfo(LOCAL_LOGIN_INFO_TYPE infoType, string requireValue)
	{
		if (!_dicLocalLoginInfo.ContainsKey(infoType))
		{
			return null;
		}

		if (!_dicLocalLoginInfo[infoType].ContainsKey(requireValue))
		{
			return null;
		}

		return _dicLocalLoginInfo[infoType][requireValue];
	}

	/// <summary>
	/// A purchase or period sub key is first searched in the child list (lstMissionInfoPurchase or
	/// lstMissionInfoPeriod) of every top-level main mission of the matching kind. If no child
	/// matches, or the key is of any other type, the lookup falls back to _dicMissionInfo.Get(key).
	/// Each main mission's child list must be non-null here, because Find is called on it directly.
	/// </summary>
	public MissionInfo GetMission(MissionPrimaryKey key)
	{
		if (key.type == Define.USER_MISSION_TYPE.MT_PURCHASE_SUB)
		{
			var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN);
			foreach (var info in lstMissionInfo)
			{
				var purchaseMission = info.lstMissionInfoPurchase.Find(y => y.key.Equals(key));
				if (purchaseMission != null)
				{
					return purchaseMission;
				}
			}
		}

		if (key.type == Define.USER_MISSION_TYPE.MT_PERIOD_SUB)
		{
			var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_PERIOD_MAIN);
			foreach (var info in lstMissionInfo)
			{
				var periodMission = info.lstMissionInfoPeriod.Find(y => y.key.Equals(key));
				if (periodMission != null)
				{
					return periodMission;
				}
			}
		}

		return _dicMissionInfo.Get(key);
	}

	/// <summary>
	/// The top-level mission with this MissionInfo.iid, or null.
	/// </summary>
	public MissionInfo GetMissionInfo(string iid)
	{
		// Linear scan over the table; if two missions share an iid, the one enumerated first is
		// returned.
		foreach (var item in _dicMissionInfo)
		{
			if (item.Value.iid == iid)
			{
				return item.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// The missions the lobby mission board shows: the daily missions.
	/// </summary>
	public List<MissionInfo> GetMissionBoardData()
	{
		return GetMissionList(Define.MISSION_CATEGORY.MC_DAILY);
	}

	/// <summary>
	/// Redraws the lobby menu, whose mission button shows how many rewards can be taken.
	/// </summary>
	public void RefreshLobbyMissionRewardAbleIcon()
	{
		// Acts only when the current root UI carries a GUIlobby component; in any other scene the
		// call does nothing.
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobby != null)
		{
			lobby._c._guiSideMenu.Refresh();
		}
	}

	// The purchase missions that buying this shop product completes (their completion names the product id).
	public List<MissionInfo> GetBuyProductWithReward(eBuyProductWithRewardPrefix eType, int productID)
	{
		// Searches the purchase sub-missions held in the top-level table and skips those with no
		// complete condition. Example: productID 1005 matches only missions whose complete.value
		// is 1005.
		return GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_SUB).FindAll(x => x.complete != null && x.complete.value == productID);
	}

	/// <summary>
	/// Builds a fresh list in dictionary enumeration order. Unlike the category overload it
	/// excludes nothing, so main and guild missions are returned as well.
	/// </summary>
	public List<MissionInfo> GetMissionList(Define.USER_MISSION_TYPE missionType)
	{
		List<MissionInfo> output = new List<MissionInfo>();

		foreach (var item in _dicMissionInfo)
		{
			var info = item.Value;

			if (info.mission_type == missionType)
			{
				output.Add(info);
			}
		}

		return output;
	}

	public List<MissionInfo> GetMissionList(Type type)
	{
		return GetMissionList((Define.MISSION_CATEGORY)type);
	}

	/// <summary>
	/// Returns each top-level mission whose category is one of the given ones, added at most once
	/// thanks to the break, even if a category is passed twice. Period main, purchase main, guild
	/// daily and guild weekly missions are always left out, whatever their category. Guide-category
	/// missions are also filtered by GuideMissionGroup unless it is -1. Passing no categories gives
	/// an empty list.
	/// </summary>
	public List<MissionInfo> GetMissionList(params Define.MISSION_CATEGORY[] missionCategory)
	{
		List<MissionInfo> output = new List<MissionInfo>();

		foreach (var item in _dicMissionInfo)
		{
			var info = item.Value;

			// 기간 미션 메인은 무시하고 서브만 가져옴
			if (info.mission_type == Define.USER_MISSION_TYPE.MT_PERIOD_MAIN ||
			    info.mission_type == Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN ||
				info.mission_type == Define.USER_MISSION_TYPE.MT_GUILD_DAILY ||
				info.mission_type == Define.USER_MISSION_TYPE.MT_GUILD_WEEKLY)
			{
				continue;
			}

			for (int j = 0; j < missionCategory.Length; ++j)
			{
				bool isSameCategory = (info.mission_category == missionCategory[j]);
				if (isSameCategory)
				{
					// 필요없는 가이드 미션은 무시
					if (info.mission_category == Define.MISSION_CATEGORY.MC_GUIDE &&
					    GuideMissionGroup != -1 &&
						info.mission_group != GuideMissionGroup)
					{
						// Moves on to the next requested category; the mission cannot match
						// another one, so in effect it is skipped.
						continue;
					}

					output.Add(info);

					break;
				}
			}
		}

		return output;
	}

	/// <summary>
	/// Returns the first match; if several period main missions are stored, which one comes back
	/// depends on dictionary order.
	/// </summary>
	public MissionInfo GetPeriodMainMission()
	{
		foreach (var item in _dicMissionInfo)
		{
			var info = item.Value;

			if (info.mission_type == Define.USER_MISSION_TYPE.MT_PERIOD_MAIN)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the children of the period main mission that are of type MT_PERIOD_SUB, optionally
	/// limited to one week_day; -1 means every day. The result is an empty list, not null, when
	/// there is no main mission or it has no child list.
	/// </summary>
	public List<MissionInfo> GetPeriodMissionList(int day = -1)
	{
		List<MissionInfo> output = new List<MissionInfo>();

		MissionInfo mainMission = GetPeriodMainMission();
		if(mainMission == null || mainMission.lstMissionInfoPeriod == null)
		{
			return output;
		}

		for (int i = 0; i < mainMission.lstMissionInfoPeriod.Count; ++i)
		{
			MissionInfo info = mainMission.lstMissionInfoPeriod[i];

			if (info.mission_type != Define.USER_MISSION_TYPE.MT_PERIOD_SUB)
			{
				continue;
			}

			if (day != -1 && info.week_day != day)
			{
				continue;
			}

			output.Add(info);
		}

		return output;
	}

	/// <summary>
	/// Works out today's 1-based day of the period from the main mission's start_time and caps it
	/// at 7. It then steps back to the latest day that has a child mission. Example: started 4.5
	/// days ago gives 4 + 1 = 5; if no child has week_day 5 but one has 4, the result is 4. If no
	/// day from that number down to 1 has a child, the loop ends at 0. Returns 1 when there is no
	/// main mission.
	/// </summary>
	public int GetTodaysDayNumOfPeriod()
	{
		MissionInfo mainMission = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
		if (mainMission == null)
		{
			return 1;
		}

		List<MissionInfo> lstPeriodInfo = mainMission.lstMissionInfoPeriod;
		long curSecond = TimeManager.GetCurrntUTCTime() - mainMission.start_time;
		int dayNum = (int)(curSecond / TimeManager.DAY_SEC) + 1;
		dayNum = Mathf.Min(7, dayNum);
		// Only matters when start_time lies ahead: starting two days from now gives -2 + 1 = -1,
		// which is clamped to 0.
		dayNum = Mathf.Max(0, dayNum);

		// 앞쪽 미보상 미션 체크를 위해 검색 시작 데이타를 구함
		// 5일차가 없을 수도 있으니 미보상 미션으로 가능한 최대 날짜를 찾음
		while (dayNum > 0)
		{
			int index = lstPeriodInfo.FindIndex(x => x.week_day == dayNum);
			if (index != -1)
			{
				break;
			}

			dayNum--;
		}

		return dayNum;
	}

	/// <summary>
	/// Counts reward-ready period missions, optionally for one day only. Missions whose week_day is
	/// later than today's day number never count, even when they are finished. Example: on day 3 a
	/// completed day-4 mission is skipped.
	/// </summary>
	public int GetRewardPossiblePeriodMissionCount(int dayNum = -1)
	{
		int nowDayNum = this.GetTodaysDayNumOfPeriod();

		int count = 0;
		var lstMissionInfo = GetPeriodMissionList(dayNum);
		for (int i = 0; i < lstMissionInfo.Count; ++i)
		{
			MissionInfo info = lstMissionInfo[i];
			if (!IsRewardPossilbeMission(info))
			{
				continue;
			}

			// 현재일 기준으로 미리 받을 수 있는 미션은 제외
			if (info.week_day > nowDayNum)
			{
				continue;
			}

			count++;
		}

		return count;
	}

	/// <summary>
	/// True only when all of these hold: the player's purchase group
	/// (privileageInfo.purchase_mission) is above 0, that group's main mission is in the table, the
	/// main mission carries userInfo, and IsValidMission accepts it (not rewarded, end_time not yet
	/// reached).
	/// </summary>
	public bool IsProgressingPurchaseMission()
	{
		int purchase_group = GameGlobal.Instance().privileageInfo.purchase_mission;
		if (purchase_group <= 0)
		{
			return false;
		}

		var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN);
		MissionInfo mainMission = lstMissionInfo.Find(x => x.purchase_group == purchase_group);
		if (mainMission == null)
		{
			return false;
		}

		if (mainMission.userInfo == null)
		{
			/// 구입은 했는데 미션정보가 삭제됨
			return false;
		}

		if (!IsValidMission(mainMission))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Decides whether the next purchase package can be offered. It is false when there are no
	/// purchase main missions, when no group is higher than the player's current one, or when the
	/// next group's limitlevel exceeds the player's level. Once a group has been started, it is
	/// also false if that group's main mission is no longer in the table.
	/// </summary>
	public bool CanBuyPurchaseMission()
	{
		var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN);
		// Sorting first makes the Find below return the lowest group above the current one.
		// Example: groups 3, 1, 2 with current group 1 gives group 2.
		lstMissionInfo.Sort((lhs, rhs) => lhs.purchase_group.CompareTo(rhs.purchase_group));
		if (lstMissionInfo.Count == 0)
		{
			return false;
		}

		// 현재 구입중인 구매패키지 상태에 따라 노출 여부 정해짐
		int purchase_group = GameGlobal.Instance().privileageInfo.purchase_mission;
		MissionInfo mainMission = lstMissionInfo.Find(x => x.purchase_group > purchase_group);
		if (mainMission == null)
		{
			// 서버 설정에 따라서 단계 제한을 둠
			return false;
		}

		if (mainMission.limitlevel > 0)
		{
			if (mainMission.limitlevel > GameGlobal.Instance().GetMyLevel())
			{
				return false;
			}
		}


		/// 시작하지 않은 경우
		if (purchase_group <= 0)
		{
			return true;
		}

		/// 구입은 했는데 미션정보가 삭제됨
		MissionInfo oldMission = lstMissionInfo.Find(x => x.purchase_group == purchase_group);
		if (oldMission == null)
		{
			return false;
		}

		/// 구입은 했지만 미션 정보가 서버에서 안내려왔음
		if (oldMission.userInfo == null)
		{
			return true;
		}

		if (oldMission.userInfo.rval)
		{
			return true;
		}

		return true;
	}

	/// <summary>
	/// Returns the first stored main purchase mission with this group, or null.
	/// </summary>
	public MissionInfo GetPurchaseMainMission(int purchase_group)
	{
		foreach (var item in _dicMissionInfo)
		{
			var info = item.Value;

			if (info.mission_type == Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN &&
				info.purchase_group == purchase_group)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the MT_PURCHASE_SUB children of that group's main mission. The result is an empty
	/// list when the main mission or its child list is missing.
	/// </summary>
	public List<MissionInfo> GetPurchaseMissionList(int purchase_group)
	{
		List<MissionInfo> output = new List<MissionInfo>();

		MissionInfo mainMission = GetPurchaseMainMission(purchase_group);
		if (mainMission == null || mainMission.lstMissionInfoPurchase == null)
		{
			return output;
		}

		for (int i = 0; i < mainMission.lstMissionInfoPurchase.Count; ++i)
		{
			MissionInfo info = mainMission.lstMissionInfoPurchase[i];

			if (info.mission_type != Define.USER_MISSION_TYPE.MT_PURCHASE_SUB)
			{
				continue;
			}

			output.Add(info);
		}

		return output;
	}

	/// <summary>
	/// Counts reward-ready children of the player's current purchase group; the count is 0 when
	/// that group has no main mission in the table.
	/// </summary>
	public int GetRewardPossiblePurchaseMissionCount()
	{
		var lstMissionInfo = GetPurchaseMissionList(GameGlobal.Instance().privileageInfo.purchase_mission);

		int count = 0;
		for (int i = 0; i < lstMissionInfo.Count; ++i)
		{
			MissionInfo info = lstMissionInfo[i];
			if (!IsRewardPossilbeMission(info))
			{
				continue;
			}

			count++;
		}

		return count;
	}

	/// <summary>
	/// Clears the definitions, then sends three requests: missions, purchase missions and guild
	/// skin missions. Each callback adds its own items. Each callback sets its flag before checking
	/// success, so a failed reply still counts as answered, and whichever callback runs last calls
	/// RefreshUserMission once. If any reply never arrives, no refresh happens. The clearing and
	/// the inserts go through GameGlobal's manager.
	/// </summary>
	public void WebGetMissionDatas()
	{
		GameGlobal.Instance()._missionManager.ClearMissionList();

		bool missionReceived = false;
		bool purchaseMissionReceived = false;
		bool guildSkinMissionReceived = false;

		// The lambda captures the three locals, so each call reads their current values rather
		// than the values at creation.
		Func<bool> IsAllReceived = () => { return missionReceived && purchaseMissionReceived && guildSkinMissionReceived; };

		WebNetworkMgr.instance.SendMissions((ObveVik.PacketWrapper pw) =>
			{
				// Set before the success check, so that a failed reply still lets the last
				// callback to arrive trigger the refresh.
				missionReceived = true;

				if (!pw._Success)
				{
					// 미션은 못받아와도 게임은 진행함
					return;
				}

				var res = pw._ReceivePacket as PacketReceiveMissions;

				for (int i = 0; i < res.lstItem.Count; ++i)
				{
					GameGlobal.Instance()._missionManager.AddOrUpdateMissionInfo(res.lstItem[i]);
				}

				GameGlobal.Instance()._missionManager._guildMissionTimeInfo = res.guildMissionTimeInfo;

				if (IsAllReceived())
				{
					RefreshUserMission();
				}
			});

		WebNetworkMgr.instance.SendPurchaseMissions((ObveVik.PacketWrapper pw) =>
			{
				purchaseMissionReceived = true;

				if (!pw._Success)
				{
					// 미션은 못받아와도 게임은 진행함
					return;
				}

				var res = pw._ReceivePacket as PacketReceivePurchaseMissions;

				for (int i = 0; i < res.lstItem.Count; ++i)
				{
					GameGlobal.Instance()._missionManager.AddOrUpdateMissionInfo(res.lstItem[i]);
				}

				if (IsAllReceived())
				{
					RefreshUserMission();
				}
			});

		WebNetworkMgr.instance.SendGuildSkinMissions((PacketWrapper pw) =>
			{
				guildSkinMissionReceived = true;

				if (!pw._Success)
				{
					return;
				}

				var res = pw._ReceivePacket as PacketReceiveGuildSkinMissions;

				for (int i = 0; i < res.lstItem.Count; ++i)
				{
					GameGlobal.Instance()._missionManager.AddOrUpdateMissionInfo(res.lstItem[i]);
				}

				if (IsAllReceived())
				{
					RefreshUserMission();
				}
			});
	}


	/// <summary>
	/// Runs after all three mission replies: it first checks for a daily reset, then refreshes the
	/// monthly package popup if that popup is open.
	/// </summary>
	public void RefreshUserMission()
	{
		CheckMissionReset();
		RefreshShopMonthlyLimitPackagePopup();
	}

    private void RefreshShopMonthlyLimitPackagePopup()
    {
        // The as cast gives null when the popup is not open or is of another type; in that case
        // nothing is refreshed.
        var popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MONTHLY_LIMIT_PACKAGE) as POPUP_common_popup_monthly_package;
        if (popup != null)
        {
            popup.RefreshUI();
        }
    }


	/// <summary>
	/// Rejects rewarded missions, then checks time according to type. Guild daily and weekly
	/// missions skip the time check. Purchase main and sub missions fail only once end_time is
	/// reached. All other missions must have started, with 5 seconds of slack, and must not have
	/// ended.
	/// </summary>
	public bool IsValidMission(MissionInfo info)
	{
		if (info.rval)
		{
			return false;
		}

		if (info.mission_type == Define.USER_MISSION_TYPE.MT_GUILD_DAILY || info.mission_type == Define.USER_MISSION_TYPE.MT_GUILD_WEEKLY)
		{
			// 길드 퀘스트는 기간을 검토하지 않음
		}
		else if (info.mission_type == Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN || info.mission_type == Define.USER_MISSION_TYPE.MT_PURCHASE_SUB)
		{
			/// 구매 패키지의 만료만 검토해보도록함.
			long time = TimeManager.GetCurrntUTCTime();
			bool expired = (info.end_time) <= time;
			if (expired)
			{
				return false;
			}
		}
		else
		{
			/// 리셋을 예약해놓기 때문에
			long time = TimeManager.GetCurrntUTCTime();
			// The valid window is [start_time - 5, end_time). Example: start_time = now + 4
			// already counts as started, while now + 6 does not; end_time = now is already
			// invalid.
			bool isNow = (info.start_time <= (time + 5)) && (time < info.end_time); // 요청 후 결과처리까지 시간이 너무 오래 걸림 5초 미리 체크할 수 있도록 하자.
			if (!isNow)
			{
				return false;
			}
		}

		// 선행미션 검토
		if (info.requirement_type != 0)
		{
			/// 요구 미션을 받아보지 않은 경우에는 false
			MissionPrimaryKey requirement_key = new MissionPrimaryKey(info.mission_type, info.mission_seq);
			if (!GameGlobal.Instance()._missionManager._dicUserMissionInfo.ContainsKey(requirement_key))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// True when the mission exists, has a complete condition, is not rewarded, passes
	/// IsValidMission (guild skin missions skip that check), and cval has reached complete.value.
	/// Example: cval 5 with a target of 5 gives true, cval 4 gives false, and a cval above the
	/// target also counts.
	/// </summary>
	public bool IsRewardPossilbeMission(MissionInfo info)
	{
		// 그런 미션이 없음
		if (info == null)
		{
			return false;
		}

		// 미션 완료 값이 설정되지 않음
		if (info.complete == null)
		{
			return false;
		}

		// 이미 보상 받음
		if (info.rval)
		{
			return false;
		}

		// 길드 스킨 미션은 보상 처리를 되었을 수 있으니 넘어감
		if (info.mission_type != Define.USER_MISSION_TYPE.MT_GUILD_SKIN)
		{
			if (!IsValidMission(info))
			{
				return false;
			}
		}

		// 미션 완료 수치에 미달
		if (info.cval < info.complete.value)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Counts reward-ready guild skin missions. Any mission whose seq is in GuildManager's
	/// _lstGuildSkinMissionReward is skipped, even when it is ready.
	/// </summary>
	public int GetRewardPossibleGuildSkinMissionCount()
	{
		var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_GUILD_SKIN);

		// 완료는 됬지만, 아직 보상(= 해금)되지 않은 스킨 + 보상(= 해금) 전인 스킨
		int count = 0;
		foreach (var info in lstMissionInfo)
		{
			if (GuildManager.instance._lstGuildSkinMissionReward.Contains(info.mission_seq))
			{
				continue;
			}

			if (IsRewardPossilbeMission(info))
			{
				count++;
			}
		}

		return count;
	}


	/// <summary>
	/// Adds up reward-ready guild daily and/or weekly missions; both flags false gives 0. It uses
	/// the type overload because the category overload always leaves guild daily and weekly
	/// missions out.
	/// </summary>
	public int GetRewardPossibleGuildMissionCount(bool includeDaily = true, bool includeWeekly = true)
	{
		int count = 0;
		if (includeDaily)
		{
			var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_GUILD_DAILY);
			for (int i = 0; i < lstMissionInfo.Count; ++i)
			{
				MissionInfo info = lstMissionInfo[i];
				if (IsRewardPossilbeMission(info))
				{
					count++;
				}
			}
		}

		if (includeWeekly)
		{
			var lstMissionInfo = GetMissionList(Define.USER_MISSION_TYPE.MT_GUILD_WEEKLY);
			for (int i = 0; i < lstMissionInfo.Count; ++i)
			{
				MissionInfo info = lstMissionInfo[i];
				if (IsRewardPossilbeMission(info))
				{
					count++;
				}
			}
		}


		return count;
	}

	/// <summary>
	/// Reads the list through GameGlobal's manager, then counts the reward-ready missions in the
	/// given categories.
	/// </summary>
	private int GetRewardPossibleMissionCount(params Define.MISSION_CATEGORY[] mc)
	{
		int count = 0;

		var lstMissionInfo = GameGlobal.Instance()._missionManager.GetMissionList(mc);
		for (int i = 0; i < lstMissionInfo.Count; ++i)
		{
			MissionInfo info = lstMissionInfo[i];
			if (IsRewardPossilbeMission(info))
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Categories counted for the main mission badge; guide, achieve and megaphone missions are not
	/// counted.
	/// </summary>
	public int GetRewardPossibleMissionCount()
	{
		int count = GetRewardPossibleMissionCount(
				Define.MISSION_CATEGORY.MC_DAILY,
				Define.MISSION_CATEGORY.MC_EVENT,
				Define.MISSION_CATEGORY.MC_LINK,
				Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE,
				Define.MISSION_CATEGORY.MC_SPECIAL_EVENT,
				Define.MISSION_CATEGORY.MC_SPECIAL_LINK);

		return count;
	}

	public void CheckMegaphone(USER_MISSION_INFO userMissionInfo)
	{
		// Checks daily, achievement and event missions for megaphone announcements.
		List<MissionInfo> listMissionInfo = GetMissionList(Define.MISSION_CATEGORY.MC_DAILY, Define.MISSION_CATEGORY.MC_ACHIEVE, Define.MISSION_CATEGORY.MC_EVENT);

		SendMissionMegaphone(listMissionInfo);
	}

	/// <summary>
	/// Sends a MISSION_EVENT megaphone for each mission that has megaphone text, sits exactly at
	/// its target and is not yet rewarded. A cval above complete.value sends nothing. The text is
	/// built from mission_megaphone and the owner's nickname, and optionValue is copied into
	/// optionValue_sender_megaphone first. A null list does nothing.
	/// </summary>
	private void SendMissionMegaphone(List<MissionInfo> lstMissionInfo)
	{
		if (lstMissionInfo == null)
		{
			return;
		}

		foreach (MissionInfo info in lstMissionInfo)
		{
			if (!string.IsNullOrEmpty(info.mission_megaphone) && info.complete != null && info.complete.value == info.cval && info.rval == false)
			{
				info.optionValue_sender_megaphone = info.optionValue;
				ChatManager.Instance.SendMegaPhone(ChatManager.MEGAPHONE_TYPE.MISSION_EVENT, new object[] { StringManager.Instance().GetSpecialString(info.mission_megaphone, Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName)) });
			}
		}
	}

	/// <summary>
	/// Looks up the definition for the user record's key. It asks the server for the reward only
	/// for a megaphone-category mission that is exactly at its target, unrewarded, and carries a
	/// reward item type above 0. A key missing from the table sends nothing.
	/// </summary>
	public void SendReward_MC_MEGAPHONE(USER_MISSION_INFO userMissionInfo)
	{
		MissionInfo info = null;
		MissionPrimaryKey missionKey = new MissionPrimaryKey((Define.USER_MISSION_TYPE)userMissionInfo.mission_type, userMissionInfo.mission_seq);
		if (_dicMissionInfo.ContainsKey(missionKey))
		{
			info = _dicMissionInfo[missionKey];
		}

		if (info != null &&
			!string.IsNullOrEmpty(info.mission_megaphone) &&      // 확성기 메세지가 등록된 미션
			info.complete != null && info.complete.value == info.cval && info.rval == false &&     // 미션 완료가 됬지만 보상전인 미션만 체크
			info.reward != null && info.reward.reward_ItemType > 0 &&		// 보상(아이템or게임머니)이 존재하는 미션만 체크
			info.mission_category == Define.MISSION_CATEGORY.MC_MEGAPHONE)
		{
			// 보상 받는다....
			NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(info.key);
		}
	}

	/// <summary>
	/// Sends a MISSION_CALENDAR_EVENT megaphone with the mission object itself as the argument,
	/// only for a stored mission that has megaphone text.
	/// </summary>
	public void SendMissionMegaphone_MC_SPECIAL_MEGAPHONE(USER_MISSION_INFO userMissionInfo)
	{
		MissionInfo info = null;
		MissionPrimaryKey missionKey = new MissionPrimaryKey((Define.USER_MISSION_TYPE)userMissionInfo.mission_type, userMissionInfo.mission_seq);
		if (_dicMissionInfo.ContainsKey(missionKey))
		{
			info = _dicMissionInfo[missionKey];
		}

		if (info != null &&
			!string.IsNullOrEmpty(info.mission_megaphone))
		{
			// By && and || precedence, a special megaphone mission must be complete, rewarded and
			// carry a reward item, while a plain megaphone-category mission passes whatever its
			// progress.
			if ((info.complete != null && info.complete.value == info.cval && info.rval == true &&     // 미션 완료, 보상 완료 시
				info.reward != null && info.reward.reward_ItemType > 0 &&			// 보상(아이템or게임머니)이 존재하는 미션만 체크
				info.mission_category == Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE)
				|| info.mission_category == Define.MISSION_CATEGORY.MC_MEGAPHONE)
			{
				info.optionValue_sender_megaphone = info.optionValue;
				ChatManager.Instance.SendMegaPhone(ChatManager.MEGAPHONE_TYPE.MISSION_CALENDAR_EVENT, new object[] { info });
			}
		}
	}

	public void SaveContinuosWinResultInfo(bool isWin, Define.PLAY_TYPE playType)
	{
		_isPrevWin = isWin;
		_prevPlayType = playType;

		util.Unused(_isPrevWin);
		util.Unused(_prevPlayType);
	}

	/// <summary>
	/// 다음날 새 보상 받기 메세지 띄우기
	/// </summary>
	private void CheckMissionReset()
	{
		// Uses the end_time of the first daily mission as a marker, or 0 if there are none. The
		// first call only records it. Later calls show the MISSION_RESET popup when the marker has
		// changed, but only in the lobby; outside the lobby the stored value stays as it was, so
		// the popup appears on a later refresh in the lobby. Example: stored 1000 and now 2000 in
		// the lobby shows the popup and stores 2000.
		long missionEndTime = 0L;

		var lstMissionInfo = GameGlobal.Instance()._missionManager.GetMissionList(Define.MISSION_CATEGORY.MC_DAILY);
		foreach (var info in lstMissionInfo)
		{
			missionEndTime = info.end_time;
			break;
		}

		if (_expiredDailyMission_lastMission == 0L)
		{
			_expiredDailyMission_lastMission = missionEndTime;
			return;
		}

		if (_expiredDailyMission_lastMission == missionEndTime)
		{
			return;
		}

		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
		{
			return;
		}

		_expiredDailyMission_lastMission = missionEndTime;

		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.MISSION_RESET });
	}

	/// <summary>
	/// Packs the reward, extra seq and guide flag into the popup argument; a null reward shows
	/// nothing.
	/// </summary>
	public void ShowRewardConfirmPopup(REWARD_ITEM_INFO reward, long extraSeq = -1, bool isGuideMission = false)
	{
		if (reward == null)
		{
			return;
		}

		POPUP_mission_popup_reward_alert.ARG arg = new POPUP_mission_popup_reward_alert.ARG();
		arg.reward = reward;
		arg.extraSeq = extraSeq;
        arg._isGuideMission = isGuideMission;

        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.MISSION_REWARD_ALERT,
            arg = arg
        });
	}

	/// <summary>
	/// True while the current time is in [start_time, end_time) of the period main mission, with
	/// none of the 5-second slack that IsValidMission allows.
	/// </summary>
	public bool IsPeriodMissionTime()
	{
		MissionInfo mainMission = GameGlobal.Instance()._missionManager.GetPeriodMainMission();
		if (mainMission == null)
		{
			return false;
		}

		long curTime = TimeManager.GetCurrntUTCTime();
		bool onTime = (mainMission.start_time <= curTime) && (curTime < mainMission.end_time);
		return onTime;
	}

	/// <summary>
	/// Clears the progress records and guide extra rewards but leaves the definitions in place.
	/// </summary>
	public void ClearUserMissionInfos()
	{
		_dicUserMissionInfo.Clear();
		_lstUserMissionGuideExtraReward.Clear();
	}

	/// <summary>
	/// Ignores seq 0 or below. A repeated seq only updates rewarded_time on the stored entry, so
	/// the list keeps one entry per seq.
	/// </summary>
	public void AddOrUpdateUserMissionGuideExtraReward(USER_MISSION_GUIDE_EXTRA_REWARD info)
	{
		if (info.mission_seq <= 0L)
		{
			return;
		}

		// 날짜별로 보상을 받아서 재보상 받을 수 없다.
		var prevInfo = _lstUserMissionGuideExtraReward.Find(x => x.mission_seq == info.mission_seq);
		if (prevInfo == null)
		{
			_lstUserMissionGuideExtraReward.Add(info);
		}
		else
		{
			prevInfo.rewarded_time = info.rewarded_time;
		}
	}

	/// <summary>
	/// The first record for a key is stored as given. Later records copy only cval and rval into
	/// it, and its other fields stay as they were. An optionValue of -1 leaves option_value
	/// unchanged.
	/// </summary>
	public void AddOrUpdateUserMissionInfo(USER_MISSION_INFO info, int optionValue = -1)
	{
		MissionPrimaryKey key = new MissionPrimaryKey((Define.USER_MISSION_TYPE)info.mission_type, info.mission_seq);
		if (!_dicUserMissionInfo.ContainsKey(key))
		{
			_dicUserMissionInfo.Add(key, info);
		}
		else
		{
			_dicUserMissionInfo[key].cval = info.cval;
			_dicUserMissionInfo[key].rval = info.rval;
		}

		if (optionValue != -1)
		{
			_dicUserMissionInfo[key].option_value = optionValue;
		}
	}

	// 자동으로 정보 수신하도록 함.
	public void Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE type)
	{
		foreach (var item in _dicMissionInfo)
		{
			var info = item.Value;
			if (info.complete == null)
			{
				continue;
			}
			else if (info.complete.key == type)
			{
				if (info.rval)
				{
					return;
				}
			}
		}

		NetworkProcess.Instance().Send_CG_NOTICE_USER_MISSION(type);
	}

	/// <summary>
	/// Shows the guide-complete popup only when all of these hold: the record is a guide mission
	/// with seq above 0, its definition is in the table, and it is the mission
	/// util.GetProgressingGuideMission returns. It must also pass CanReceive, the scene must be
	/// valid, its popup must not be marked skipped, and the current scene must not be playing a
	/// tutorial.
	/// </summary>
	public void ProcessGuideMissionComplete(USER_MISSION_INFO userInfo)
	{
		// userInfo는 완료된 미션 상태임.

		if (userInfo == null || userInfo.mission_seq <= 0L)
		{
			return;
		}

		if (userInfo.mission_type != (int)Define.USER_MISSION_TYPE.MT_GUIDE)
		{
			return;
		}

		MissionPrimaryKey key = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_GUIDE, userInfo.mission_seq);

		MissionInfo completedMission = null;
		_dicMissionInfo.TryGetValue(key, out completedMission);

		MissionInfo progressingMission = util.GetProgressingGuideMission();
		if (progressingMission == null)
		{
			// 받아볼 데이타가 없음(해금 미션 X)
			return;
		}

		if (completedMission == null)
		{
			// 서버에서 세팅된 가이드 미션 목록에 넘어온 미션이 없을 경우
			return;
		}

		if (progressingMission.mission_seq != completedMission.mission_seq)
		{
			// 완료된 미션이 현재 진행중인 미션이 아님
			return;
		}

		// 실제 미션 진행이 된 경우만 체크하도록 하자.
		if (completedMission.CanReceive() && GUIManager.IsValidScene() && completedMission.skip_complete_popup != (int)exSkipPopup.eEXSKIP_POPUP.SKIPPED)
		{
            if (!GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
            {
                PopupManager.ShowPopupEx(new PopupInfo()
                {
                    popupType = PopupManager.POPUPTYPE.GUIDE_MISSION_COMPLETE_ALERT,
                    arg = completedMission
                });
            }
		}
	}

	/// <summary>
	/// Asks the server to unlock a guild skin for a completed guild skin mission. This happens only
	/// when the player has an owner guild with loaded info, and that guild's skin_id_list lacks the
	/// mission's reward skin. All checks, including the null and completion check on info, run
	/// before info is used in the send.
	/// </summary>
	public void ProcessGuildSkinMissionLiberation(USER_MISSION_INFO userInfo)
	{
		if (userInfo == null || userInfo.mission_seq <= 0L)
		{
			return;
		}

		if (userInfo.mission_type != (int)Define.USER_MISSION_TYPE.MT_GUILD_SKIN)
		{
			return;
		}


		// 사용자 정보에서 한번 조사하자.
		MissionPrimaryKey key = new MissionPrimaryKey(Define.USER_MISSION_TYPE.MT_GUILD_SKIN, userInfo.mission_seq);
		MissionInfo info = _dicMissionInfo.Get(key);


		// 길드 스킨은 대표 길드와 같은 스킨만 해금해줘야 함.
		{
			// 대표 길드가 없음.
			long guildSeq = GameGlobal.Instance().OwnerGuildSeq;
			if (guildSeq <= 0L)
			{
				return;
			}

			// 대표 길드 정보 없음.
			if (GuildManager.instance._ownerGuildInfo == null)
			{
				return;
			}

			// 길드 스킨 미션 정보 없음. 달성해지않음.
			if (info == null || !info.IsCompleted())
			{
				return;
			}

			// 이미 산 스킨.
			if (GuildManager.instance._ownerGuildInfo.skin_id_list.FindIndex(x => x == info.reward_skin_seq) != -1)
			{
				return;
			}
		}

		NetworkProcess.Instance().Send_CG_LIBERATION_GUILD_SKIN(info.mission_seq);
	}

	/// <summary>
	/// Appends to the caller's list without clearing it, comparing the integer mission_type of each
	/// progress record with the enum value.
	/// </summary>
	public void GetMissionList(Define.USER_MISSION_TYPE missionType, ref List<USER_MISSION_INFO> missionList)
	{
		var missionEnumerator = _dicUserMissionInfo.Values.GetEnumerator();
		while (missionEnumerator.MoveNext())
		{
			var item = missionEnumerator.Current;

			if (item.mission_type == (int)missionType)
			{
				missionList.Add(item);
			}
		}
	}


	/// <summary>
	/// Does nothing before ProcessTutorial has run.
	/// </summary>
	public void ClearTutorial()
	{
		if (_tutorialManager == null)
		{
			return;
		}

		_tutorialManager.BreakTutorial();
	}


	/// <summary>
	/// Counts as playing only when both components exist and the manager has a current phase.
	/// </summary>
	public bool IsPlayingTutorial()
	{
		if (_directionTutorial == null)
		{
			return false;
		}


		if (_tutorialManager == null)
		{
			return false;
		}


		if (_tutorialManager.CurTutorialPhase == null)
		{
			return false;
		}


		return true;
	}

	/// <summary>
	/// Gets or adds both tutorial components on GameGlobal's game object and wires them together:
	/// the manager first, then the direction component with the current scene. It then loads the
	/// phase list from fileName and starts phase 0. If loading fails it returns false without
	/// starting, but the components stay attached and referenced.
	/// </summary>
	public bool ProcessTutorial(string fileName)
	{
		_directionTutorial = GameGlobal.Instance().gameObject.GetOrAddComponent<DirectionTutorialOutGame>();
		_tutorialManager = GameGlobal.Instance().gameObject.GetOrAddComponent<TutorialManager>();

		_tutorialManager.Init(_directionTutorial);
		_directionTutorial.Init(_tutorialManager, GameGlobal.Instance().currentSceneMsg);

		bool loaded = _tutorialManager.LoadPhaseList(fileName);
		if (!loaded)
		{
			return false;
		}


		_tutorialManager.ProcessPhase(0);

		return true;
	}

	/// <summary>
	/// Does nothing before ProcessTutorial has run.
	/// </summary>
	public void ToggleTutorialQuit()
	{
		if (_directionTutorial == null)
		{
			return;
		}


		_directionTutorial.ToggleTutorialQuit();
	}
}
