/*
 * Shows an older layout of the lobby menu popup, with daily bonus, hot time, attendance, luxury,
 * friends and time stamp buttons that each open a popup or lobby action and then close this one.
 * Initialize looks up the objects and wires the clicks. OnInitialized then calls Refresh, which
 * sets the friend alert icon and starts the daily bonus countdown. The countdown reads the global
 * limit only once and then counts down locally, so PlayDailyRewardTime restarts it to resync.
 */
using System;
using System.Collections;
using UnityEngine;
using GodLib;

public class POPUP_lobby_popup_widget_old : POPUP_Base
{
	private GameObject _goFriendsNewIcon;
	private GameObject _goGetDailyBonus;
	private GameObject _goTimeStamp;
	private UILabel _lblDailyBonusTime;
	private UILabel _lblTimeStamp;

	private Coroutine _timeStampCoroutine;

	// Initialize
	public override void Initialize()
	{
		base.Initialize();

		_goFriendsNewIcon = util.Find(gameObject, "Panel/pivot_scale/btn_friends/message_count");
		_goGetDailyBonus = util.Find(gameObject, "Panel/pivot_scale/btn_bonus/get_reward");
		_goTimeStamp = util.Find(gameObject, "Panel/pivot_scale/btn_daily");
		_lblDailyBonusTime = util.Find(gameObject, "Panel/pivot_scale/btn_bonus/time/Label").GetComponent<UILabel>();
		_lblTimeStamp = util.Find(gameObject, "Panel/pivot_scale/btn_daily/time/Label").GetComponent<UILabel>();

		// 메뉴 _goDailyBonus
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_bonus")).onClick = OnButton_btn_bonus;

		//일일 핫타임
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_hottime_daily")).onClick = OnButton_btn_hottime_daily;

		//주간 핫타임
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_hottime_weekly")).onClick = OnButton_btn_hottime_weekly;

		//출석체크
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_daily02")).onClick = OnButton_btn_daily;

		//럭셔리
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_luxury")).onClick = OnButton_btn_luxury;

		//친구
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_friends")).onClick = OnButton_btn_friends;

		//주간이벤트
		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_daily")).onClick = OnButton_btn_time_stamp;

		UIEventListener.Get(util.Find(gameObject, "Panel/pivot_scale/btn_close")).onClick = OnButton_btn_close;

		// The back key, the backing board and the close button share one close handler.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);

		_cbClickBackBoard = OnButton_btn_close;

		AdManager.Instance.LoadAd(AdManager.ADTYPE.DAILY, null);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		Refresh();
	}

	private void Refresh()
	{
		// The friends message badge follows util.IsFriendAlertOn each time Refresh runs.
		_goFriendsNewIcon.SetActive(util.IsFriendAlertOn());

		PlayDailyRewardTime();
	}

	public void PlayDailyRewardTime()
	{
		MLog.LogWarning("PlayDailyRewardTime");
		// Stopping by the same name first leaves at most one countdown running, and the new one
		// reads the current limit.
		StopCoroutine("CoRewardTime");
		StartCoroutine("CoRewardTime");
	}

	IEnumerator CoRewardTime()
	{
		// Read once when the coroutine starts, capped at 86400 and floored at 0; later changes to
		// the global limit show only after PlayDailyRewardTime restarts it.
		long remainTime = GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime();
		remainTime = remainTime > 86400L ? 86400L : remainTime;
		remainTime = Math.Max(0, remainTime);
		while (true)
		{
			bool canGetReweard = remainTime == 0;
			// Here the label object itself is hidden while the reward can be collected.
			_lblDailyBonusTime.gameObject.SetActive(!canGetReweard);
			_goGetDailyBonus.SetActive(canGetReweard);

			if (!canGetReweard)
			{
				if (remainTime > 86400L)
					_lblDailyBonusTime.text = StringManager.Instance().TimeToStrDay(remainTime);
				else
					_lblDailyBonusTime.text = StringManager.Instance().TimeToStrHM(remainTime);
			}

			// One is subtracted after each one-second wait, floored at 0. Example: starting from
			// 2, the label shows 2, then 1, and then the get-reward marker appears and stays.
			remainTime--;
			remainTime = Math.Max(0, remainTime);

			yield return new WaitForSeconds(1.0f);
		}
	}

	private PopupManager.POPUPTYPE GetTimeStampPopupType()
	{
		// Newbie stamps take precedence over comeback stamps. Each needs both the user check and
		// its time window, and anything else falls back to the normal stamp popup.
		if (util.IsNewbeStampUser() && GameGlobal.Instance().IsTimeNewbeStamp())
			return PopupManager.POPUPTYPE.NEWBIE_TIME_STAMP;

		if (util.IsCombackStampUser() && GameGlobal.Instance().IsTimeCombackStamp())
			return PopupManager.POPUPTYPE.COMBACK_TIME_STAMP;

		return PopupManager.POPUPTYPE.NORMAL_TIME_STAMP;
	}

	// button press
	// _goDailyBonus
	public void OnButton_btn_bonus(GameObject btnobj)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DAILYREWARD } );
		OnButton_btn_close(gameObject);
	}

	// 일일 핫타임
	private void OnButton_btn_hottime_daily(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_DAILY } );
		OnButton_btn_close(gameObject);
	}

	// 주간 핫타임
	private void OnButton_btn_hottime_weekly(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_WEEKLY } );
		OnButton_btn_close(gameObject);
	}

	private void OnButton_btn_daily(GameObject btn_obj)
	{
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobby != null)
		{
			lobby.ShowPopupStamp();
		}
		OnButton_btn_close(gameObject);
	}

	private void OnButton_btn_luxury(GameObject btn_obj)
	{
		// Opens the luxury shop only when no luxury popup is already up; the menu closes either
		// way.
		POPUP_skillcard_popup_luxury rootPopup = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
		if (rootPopup == null)
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP } );
		
		OnButton_btn_close(gameObject);
	}

	private void OnButton_btn_friends(GameObject btn_obj)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY, arg = new POPUP_common_popup_community.ARG { _State = POPUP_common_popup_community.STATE.ADMIN } } );
		OnButton_btn_close(gameObject);
	}

	private void OnButton_btn_time_stamp(GameObject btn)
	{
		// The popup type is chosen at click time by GetTimeStampPopupType, so it follows the
		// user's current stamp state.
		PopupManager.ShowPopupEx(new PopupInfo { popupType = GetTimeStampPopupType() } );
		OnButton_btn_close(gameObject);
	}

	// 닫기
	public void OnButton_btn_close(GameObject btnobj)
	{
		// Unity's overloaded equality makes this true once the component is destroyed, so a close
		// that arrives after the popup is gone does nothing.
		if (this == null)
			return;

		if (gameObject == null)
			return;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}
}
