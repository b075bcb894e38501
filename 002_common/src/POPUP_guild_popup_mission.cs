/*
 * Shows the guild missions of either the daily or the weekly tab in a reusable grid. On
 * initialization it wires up the tabs and buttons, asks the server for the mission list and fills
 * the grid at once from what the mission manager already holds. A list packet whose nextMissionSeq
 * is -1 rebuilds it again. MakeList filters the manager's missions for the selected tab type into
 * _lstInfo and sorts them, and Refresh passes the count to the grid, which pulls each row by index
 * through OnGridItemActive. A reward packet refreshes the list only when the rewarded row is
 * visible, and each tab runs its own countdown to its end time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class POPUP_guild_popup_mission : POPUP_Base
{
	////////////////////////////////////////////////////////////////////////
	#region Component

	private Comp _c = new Comp();

	/// <summary>
	/// Scene references looked up once in InitComponent and reused by Refresh, the reward
	/// coroutines and the effect.
	/// </summary>
	struct Comp
	{
		public UIGridReuse _gridReuse;
		public GameObject _goEmpty;
		public GameObject _goPivotEffect;
	}

	void InitComponent()
	{
		// The tabs must exist before the click hooks below and before Refresh, which toggles their
		// new markers.
		_tabDaily	= util.GetOrAddComponent<POPUP_guild_popup_mission_Tab>(gameObject, "tab/tab_daily");
		_tabWeekly	= util.GetOrAddComponent<POPUP_guild_popup_mission_Tab>(gameObject, "tab/tab_week");

		_tabDaily. Initialize(isDaily:true);
		_tabWeekly.Initialize(isDaily:false);

		_c._gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "list_box/ScrollView/Grid"));
		_c._gridReuse. _Prefab = ResourceManager.Load("Prefab/GUI/Guild/GUILD_POPUP_MISSION_LIST") as GameObject;
		// The grid calls back with a row index that is used directly into _lstInfo, so _lstInfo
		// must be rebuilt before the grid is refreshed.
		_c._gridReuse. Initialize(OnGridItemActive);
		_c._goEmpty = util.Find(gameObject, "list_box/empty");
		_c._goPivotEffect = util.Find(gameObject, "list_box/pivotEff");

		UIEventListener.Get(_tabDaily.gameObject). onClick = OnButton_btn_tab_daily;
		UIEventListener.Get(_tabWeekly.gameObject).onClick = OnButton_btn_tab_weekly;
		UtilForNGUI.ButtonEventSet(this, "btn_close", OnButton_btn_close);
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		// Clicking the backboard closes the popup the same way the close button does.
		_cbClickBackBoard = OnButton_btn_close;
	}

	#endregion
	////////////////////////////////////////////////////////////////////////

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();
		// The Refresh that follows shows the manager's current data, and the server's reply
		// triggers another Refresh through OnReceiveGCPacket.
		NetworkProcess.Instance().Send_CG_USER_GUILD_MISSION_LIST(-1);
		Refresh();
	}

	void OnGridItemActive(int index, GameObject go)
	{
		// The index is within range as long as the grid was last refreshed with _lstInfo.Count.
		MissionInfo info = _lstInfo[index];
		var ITEM = util.GetOrAddComponent<ITEM_guild_popup_mission_list>(go);
		ITEM. Initialize(info);
	}

	public override void OnReceiveGCPacket(Packet_GC.PACKET_GC type, object packetObj)
	{
		switch (type)
		{
		case Packet_GC.PACKET_GC.GC_REWARD_USER_MISSION:
		{
			P_GC_REWARD_USER_MISSION p = packetObj as P_GC_REWARD_USER_MISSION;
			StartCoroutine(Co_DirectionReceive(p));
			break;
		}
		case Packet_GC.PACKET_GC.GC_USER_GUILD_MISSION_LIST:
		{
			P_GC_USER_GUILD_MISSION_LIST p = packetObj as P_GC_USER_GUILD_MISSION_LIST;
			// List packets with any other nextMissionSeq are ignored here.
			if (p.nextMissionSeq == -1)
			{
				Refresh();
			}
			break;
		}
		}
	}

	void Refresh()
	{
		MakeList();
		_c._gridReuse.Refresh(_lstInfo.Count);
		// The empty placeholder is visible only when the filtered list has no entries.
		_c._goEmpty.SetActive(_lstInfo.Count == 0);

		// Both tab markers are set from the manager's rewardable counts, whichever tab is
		// selected, so a tab shows its new marker when at least one of its missions can be
		// claimed.
		int cntDaily  = GameGlobal.Instance()._missionManager.GetRewardPossibleGuildMissionCount(true, false);
		int cntWeekly = GameGlobal.Instance()._missionManager.GetRewardPossibleGuildMissionCount(false, true);

		util.SetActiveNew(_tabDaily. gameObject, cntDaily  > 0);
		util.SetActiveNew(_tabWeekly.gameObject, cntWeekly > 0);
	}

	IEnumerator Co_DirectionReceive(P_GC_REWARD_USER_MISSION p)
	{
		// Only the rows the grid has active, _startIndex through _endIndex inclusive, are searched
		// for the rewarded mission.
		MissionPrimaryKey msKey = new MissionPrimaryKey((Define.USER_MISSION_TYPE)p.userMissionInfo.mission_type, p.userMissionInfo.mission_seq);
		ITEM_guild_popup_mission_list itemTarget = null;
		for (int i = _c._gridReuse._startIndex ; i <= _c._gridReuse._endIndex ; ++i)
		{
			ITEM_guild_popup_mission_list item = _c._gridReuse.GetItemByIndex<ITEM_guild_popup_mission_list>(i);
			if (msKey.Equals(item._missionInfo.key))
			{
				itemTarget = item;
				break;
			}
		}

		// If the rewarded mission is not on screen, the coroutine ends without refreshing.
		if (itemTarget == null)
		{
			yield break;
		}

		// UI camera input is switched off while the list refreshes and switched back on
		// afterwards.
		GameGlobal.Instance().SetActiveUICameraInput(false);

		Refresh();
		GameGlobal.Instance().SetActiveUICameraInput(true);
	}

	void AddList(List<MissionInfo> lst)
	{
		for (int i = 0 ; i < lst.Count ; ++i)
		{
			var info = lst[i];
			// Entries with rval set are skipped, as are missions missing from the user's mission
			// dictionary.
			if (info.rval)
				continue;

			MissionPrimaryKey key = new MissionPrimaryKey(info.mission_type, info.mission_seq);
			if (GameGlobal.Instance()._missionManager._dicUserMissionInfo.ContainsKey(key) == false)
				continue;

			_lstInfo.Add(info);
		}
	}

	void MakeList()
	{
		_lstInfo.Clear();

		MissionManager mgr = GameGlobal.Instance()._missionManager;
		AddList(mgr.GetMissionList(_tabtype));

		_lstInfo.Sort(SortMission);
	}

	int SortMission(MissionInfo lhs, MissionInfo rhs)
	{
		// A null on either side counts as equal.
		if (lhs == null || rhs == null)
		{
			return 0;
		}

		int result = 0;

		// 달성?
		result = util.BoolCompare(lhs, rhs, x =>
		{
			// A mission counts as achieved when it has a completion target and its cval equals
			// that target's value.
			return x.complete != null && x.cval == x.complete.value;
		});
		if (result != 0)
		{
			return result;
		}

		// 순서대로?
		result = lhs.display_order.CompareTo(rhs.display_order);
		if (result != 0)
		{
			// The comparison is negated, so a higher display_order sorts first.
			return -result;
		}

		// If display_order ties, the earlier end_time sorts first.
		result = lhs.end_time.CompareTo(rhs.end_time);
		if (result != 0) {
			return result;
		}
		
		result = lhs.key.CompareTo(rhs.key);
		if (result != 0) {
			return result;
		}

		// Packs group and sequence into one number, so group 3 seq 12 becomes 30012 and sorts
		// before group 4 seq 1 (40001), while groupseq stays below 10000.
		int lhsKey = lhs.mission_group * 10000 + lhs.mission_groupseq;
		int rhsKey = rhs.mission_group * 10000 + rhs.mission_groupseq;
		result = lhsKey.CompareTo(rhsKey);
		if (result != 0) {
			return result;
		}

		return 0;
	}

	public void PlayRewardEffect(Transform tr)
	{
		StartCoroutine(Co_PlayRewardEffect(tr));
	}

	IEnumerator Co_PlayRewardEffect(Transform tr)
	{
		GameObject goPrefab = ResourceManager.Load("Effect/Prefab/ui_effect/eff_mission_click") as GameObject;
		// The effect is parented under the pivot and uses its layer, then moves to the world
		// position of the clicked row, and it is destroyed once its particles finish.
		GameObject go = ResourceManager.Instantiate(goPrefab, _c._goPivotEffect.transform, _c._goPivotEffect.layer, false);
		go.transform.position = tr.position;
		yield return StartCoroutine(util.WaitParticleEffectAlive(go));

		UnityEngine.Object.Destroy(go);
	}

	void OnButton_btn_close(GameObject go)
	{
		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	////////////////////////////////////////////////////////////////////////
	#region tab

	class POPUP_guild_popup_mission_Tab : MonoBehaviour
	{
		public UILabel _lblRemainTimeOn;
		public UILabel _lblRemainTimeOff;
		public GameObject _goOn;
		public GameObject _goOff;

		private bool _isDaily;

		public void Initialize(bool isDaily)
		{
			// Each tab has an on state and an off state, each with its own time label, and both
			// labels always show the same text.
			_lblRemainTimeOn	= util.GetComponent<UILabel>(gameObject, "on/lb_time");
			_lblRemainTimeOff	= util.GetComponent<UILabel>(gameObject, "off/lb_time");

			_goOn				= util.Find(gameObject, "on");
			_goOff				= util.Find(gameObject, "off");

			_isDaily			= isDaily;

			util.StartSingleCoroutine(this, Co_RemainTime());
		}

		public void SetTabActive(bool flag)
		{
			_goOn .SetActive(flag);
			_goOff.SetActive(!flag);
		}

		IEnumerator Co_RemainTime()
		{
			// The end time is copied once when the coroutine starts, so later changes to the time
			// info do not reach this countdown.
			GuildMissionTimeInfo timeInfo = GameGlobal.Instance()._missionManager._guildMissionTimeInfo;
			long end_time = _isDaily
				? timeInfo.guild_mission_daily_endtime
				: timeInfo.guild_mission_weekly_endtime;

			while (true)
			{
				long remainTime = end_time - TimeManager.GetCurrntUTCTime();
				// Clamps the value so an expired tab shows zero: with an end of 1000 and a current
				// time of 1200, -200 becomes 0.
				remainTime = System.Math.Max(0, remainTime);

				string strRemainTime = StringManager.Instance().TimeToStr(remainTime, false);
				_lblRemainTimeOff.text = strRemainTime;
				_lblRemainTimeOn.text = strRemainTime;

				// The loop never exits, so the label updates once a second for as long as the
				// tab's coroutine runs.
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	POPUP_guild_popup_mission_Tab _tabDaily;
	POPUP_guild_popup_mission_Tab _tabWeekly;

	#endregion
	////////////////////////////////////////////////////////////////////////

	List<MissionInfo> _lstInfo = new List<MissionInfo>();
	Define.USER_MISSION_TYPE _tabtype = Define.USER_MISSION_TYPE.MT_GUILD_DAILY;

	void ProcessTabClick(Define.USER_MISSION_TYPE type)
	{
		_tabtype = type;
		// For the two guild types, exactly one tab ends up in its on state.
		_tabDaily. SetTabActive(type == Define.USER_MISSION_TYPE.MT_GUILD_DAILY);
		_tabWeekly.SetTabActive(type == Define.USER_MISSION_TYPE.MT_GUILD_WEEKLY);

		MakeList();
		Refresh();
		// Switching tabs scrolls the list back to its start.
		_c._gridReuse.ResetPosition();
	}

	void OnButton_btn_tab_daily(GameObject go)
	{
		ProcessTabClick(Define.USER_MISSION_TYPE.MT_GUILD_DAILY);
	}

	void OnButton_btn_tab_weekly(GameObject go)
	{
		ProcessTabClick(Define.USER_MISSION_TYPE.MT_GUILD_WEEKLY);
	}
}
