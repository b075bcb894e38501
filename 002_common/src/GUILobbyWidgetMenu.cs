/*
 * Drives the lobby's slide-out widget menu: shortcut buttons that open popups, the attendance
 * stamp or the interleague scene, plus a daily-bonus countdown. Show looks up the widgets on first
 * use, registers the back key, plays the in animation, updates the 'new' markers and starts the
 * countdown coroutine, which ticks each second while the object is active. Every close path goes
 * through OnButton_btn_close, which plays the out animation and then deactivates the object.
 * _isClosing makes repeated taps start only one close until Show runs again.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUILobbyWidgetMenu : MonoBehaviour
{
	/// <summary>
	/// Child objects found by path in InitComponent; null until the first Show.
	/// </summary>
	private class Comp
	{
		public UILabel _lblDailyBonusTime;

		public GameObject _goDailyBonusRemainTime;

		public GameObject _goDailyBonusGet;

		public GameObject _goAttendance;

		public GameObject _goHotTimeDaily;

		public GameObject _goGuideMission;

		public GameObject _goInterleague;

		public GameObject _goHotTimeWeekly;

		public GameObject _goLuxury;

		public GameObject _goJoyMall;

		public GameObject _goCommunity;

		public GameObject _goHallofFame;
	}

	private bool _initComponent;

	/// <summary>
	/// Set when a close starts and cleared by Show, so the menu button, the dark background and the
	/// back key together start at most one out animation.
	/// </summary>
	private bool _isClosing;

	private GUILobbyWidgetMenu.Comp _c = new GUILobbyWidgetMenu.Comp();

	/// <summary>
	/// Runs once from Show. Besides finding widgets and hooking handlers, it sets the community
	/// button's visibility a single time and asks AdManager to load the daily ad.
	/// </summary>
	private void InitComponent()
	{
		this._c._goDailyBonusRemainTime = util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_bonus/time", false);
		this._c._goDailyBonusGet = util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_bonus/get_reward", false);
		this._c._lblDailyBonusTime = util.GetComponent<UILabel>(this._c._goDailyBonusRemainTime, "Label", false);
		this._c._goAttendance = util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_attendance", false);
		this._c._goCommunity = util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_community", false);
		this._c._goHallofFame = util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_hall_of_fame ", false);
		this._c._goLuxury = util.Find(base.gameObject, "AnchorLeft/Panel/menu_02/menu/btn_luxury", false);
		this._c._goJoyMall = util.Find(base.gameObject, "AnchorLeft/Panel/menu_02/menu/btn_joy_mall", false);
		this._c._goGuideMission = util.Find(base.gameObject, "AnchorLeft/Panel/menu_02/menu/btn_guide_mission", false);
		this._c._goInterleague = util.Find(base.gameObject, "AnchorLeft/Panel/menu_02/menu/btn_interleague", false);
		this._c._goHotTimeWeekly = util.Find(base.gameObject, "AnchorLeft/Panel/menu_03/menu/btn_hottime_weekly", false);
		this._c._goHotTimeDaily = util.Find(base.gameObject, "AnchorLeft/Panel/menu_03/menu/btn_hottime_daily", false);
		UIEventListener.Get(util.Find(base.gameObject, "AnchorLeft/Panel/btn_menu", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
		UIEventListener.Get(util.Find(base.gameObject, "AnchorLeft/Panel/bg_black", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_close);
		UIEventListener.Get(util.Find(base.gameObject, "AnchorLeft/Panel/menu_01/menu/btn_bonus", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_bonus);
		UIEventListener.Get(this._c._goAttendance).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_attendance);
		UIEventListener.Get(this._c._goHotTimeDaily).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_hottime_daily);
		UIEventListener.Get(this._c._goGuideMission).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_guide_mission);
		UIEventListener.Get(this._c._goInterleague).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_interleague);
		UIEventListener.Get(this._c._goHotTimeWeekly).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_hottime_weekly);
		UIEventListener.Get(this._c._goLuxury).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_luxury);
		UIEventListener.Get(this._c._goJoyMall).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_joy_mall);
		UIEventListener.Get(this._c._goHallofFame).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_hallofFame);
		this._c._goCommunity.SetActive(util.IsShowInReview());
		UIEventListener.Get(this._c._goCommunity).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_community);
		AdManager.Instance.LoadAd(AdManager.ADTYPE.DAILY, null);
	}

	public void Show()
	{
		if (!this._initComponent)
		{
			this.InitComponent();
			this._initComponent = true;
		}
		// The handler is passed by name as a string, so it must keep matching OnButton_btn_close.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f, null);
		this._isClosing = false;
		base.gameObject.SetActive(true);
		Animation component = util.GetComponent<Animation>(base.gameObject);
		component.Play("lobby_popup_widget_in");
		this.RefreshNew();
		// Unity stops coroutines when their object is deactivated, so each Show has to restart the
		// countdown.
		util.StartSingleCoroutine(this, this.Co_RewardTime_Bonus());
	}

	/// <summary>
	/// Refreshes the 'new' markers on the menu buttons; Show calls it each time the menu opens.
	/// </summary>
	public void RefreshNew()
	{
		// Returns without effect until Show has found the widgets, since every line below uses
		// them.
		if (!this._initComponent)
		{
			return;
		}
		// Attendance, both hot-time buttons, luxury and joy mall always have their marker turned
		// off here; guide mission, interleague and community get theirs from util checks.
		util.SetActiveNew(this._c._goAttendance, false, -1);
		util.SetActiveNew(this._c._goHotTimeDaily, false, -1);
		util.SetActiveNew(this._c._goHotTimeWeekly, false, -1);
		util.SetActiveNew(this._c._goGuideMission, util.CanReceiveRewardGuideMission() || util.CanReceiveExtraRewardGuideMission(), -1);
		util.SetActiveNew(this._c._goInterleague, util.CanShowInterleagueResult(), -1);
		util.SetActiveNew(this._c._goLuxury, false, -1);
		util.SetActiveNew(this._c._goJoyMall, false, -1);
		util.SetActiveNew(this._c._goCommunity, util.IsFriendAlertOn(), -1);
		// The daily hot-time button itself is hidden while no hot time is active.
		this._c._goHotTimeDaily.SetActive(DataManager.instance.IsActiveHotTime());
	}

	private IEnumerator Co_RewardTime_Bonus()
	{
		for (;;)
		{
			// Seconds left until the daily bonus, clamped to 0..86400. For example, 90000 is
			// capped at 86400 (one day), and -30 becomes 0, which swaps the countdown for the
			// get-reward marker.
			long remainTime = GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime();
			if (remainTime > 86400L)
			{
				remainTime = 86400L;
			}
			remainTime = Math.Max(0L, remainTime);
			bool canGetReward = remainTime == 0L;
			this._c._goDailyBonusRemainTime.SetActive(!canGetReward);
			this._c._goDailyBonusGet.SetActive(canGetReward);
			if (!canGetReward)
			{
				this._c._lblDailyBonusTime.text = StringManager.Instance().TimeToStrHM(remainTime);
			}
			// The loop has no exit; it runs once a second until the coroutine is stopped, for
			// example by deactivation.
			yield return new WaitForSeconds(1f);
		}
	}

	public void CloseImmediate()
	{
		base.gameObject.SetActive(false);
	}

	private IEnumerator Co_Close()
	{
		// Waits for the out animation before deactivating, and the deactivation also stops the
		// countdown.
		Animation ani = util.GetComponent<Animation>(base.gameObject);
		yield return base.StartCoroutine(util.WaitAnimation(ani, "lobby_popup_widget_out", null));
		base.gameObject.SetActive(false);
	}

	private void OnButton_btn_close(GameObject btnobj)
	{
		if (this._isClosing)
		{
			return;
		}
		this._isClosing = true;
		base.StartCoroutine(this.Co_Close());
	}

	private void OnButton_btn_bonus(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.DAILYREWARD;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_attendance(GameObject go)
	{
		// Attendance is shown by the lobby root UI; if the current root has no GUIlobby, the tap
		// does nothing.
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobby != null)
		{
			lobby.ShowPopupStamp();
		}
	}

	private void OnButton_btn_hottime_daily(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_DAILY;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_guide_mission(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.GUIDE_MISSION;
		popupInfo.arg = 0;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_interleague(GameObject go)
	{
		// Not joined shows a toast. Joined with a league id above zero shows the result, switches
		// to the interleague scene and hides the menu. Joined with no id shows a not-yet toast.
		InterleagueManager instance = InterleagueManager.instance;
		if (!instance.IsPlayerJoinedLeague())
		{
			PopupManager.ShowToastID("interleague_not_server_enter", new object[0]);
			return;
		}
		if (instance._info.id > 0)
		{
			util.ShowInterleagueResult();
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_INTERLEAGUE, false, false, false);
			// Hidden directly, without the out animation or the _isClosing flag.
			base.gameObject.SetActive(false);
		}
		else
		{
			PopupManager.ShowToastID("error_interleague_notyet", new object[0]);
		}
	}

	private void OnButton_btn_hottime_weekly(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_WEEKLY;
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_luxury(GameObject go)
	{
		// Opens the luxury shop only when it is not already a popup root, so repeated taps do not
		// stack it.
		POPUP_skillcard_popup_luxury popupRoot = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
		if (popupRoot == null)
		{
			PopupInfo popupInfo = new PopupInfo();
			popupInfo.popupType = PopupManager.POPUPTYPE.LUXURY_SHOP;
			PopupManager.ShowPopupEx(popupInfo);
		}
	}

	private void OnButton_btn_joy_mall(GameObject go)
	{
		// Joy mall is handled by the lobby's center info; nothing happens without a GUIlobby root.
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobby != null)
		{
			lobby._c._guiCenterInfo.OnButton_btn_joy_mall(null);
		}
	}

	private void OnButton_btn_community(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.COMMUNITY;
		// The community popup is opened in its ADMIN state.
		popupInfo.arg = new POPUP_common_popup_community.ARG
		{
			_State = POPUP_common_popup_community.STATE.ADMIN
		};
		PopupManager.ShowPopupEx(popupInfo);
	}

	private void OnButton_btn_hallofFame(GameObject go)
	{
		PopupInfo popupInfo = new PopupInfo();
		popupInfo.popupType = PopupManager.POPUPTYPE.HALL_OF_FAME;
		PopupManager.ShowPopupEx(popupInfo);
	}
}
