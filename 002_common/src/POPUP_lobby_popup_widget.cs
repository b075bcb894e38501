/*
 * Shows the lobby menu popup: a daily bonus button with a live countdown and shortcut buttons that
 * each open another popup or lobby action and then close this menu. InitComponent caches the
 * objects in the Comp holder and wires the clicks. OnInitialized then hides the event buttons and
 * shows the guide mission button only when its reward can be collected. Last, it starts a
 * coroutine that refreshes the bonus state every second. All close paths share one handler, which
 * ignores its argument.
 */
using UnityEngine;
using System.Collections;

public class POPUP_lobby_popup_widget : POPUP_Base
{
	private Comp _c = new Comp();
	/// <summary>
	/// Holds the cached scene references, filled once by InitComponent and read by the coroutine
	/// and the handlers.
	/// </summary>
	private class Comp
	{
		public UILabel _lblDailyBonusTime;
		public GameObject _goDailyBonusRemainTime;
		public GameObject _goDailyBonusGet;
		public GameObject _goAttendance;
		public GameObject _goHotTimeDaily;
		public GameObject _goGuideMission;
		public GameObject _goHotTimeWeekly;
        public GameObject _goLuxury;
        public GameObject _goJoyMall;
	}

	private void InitComponent()
	{
		_c._goDailyBonusRemainTime = util.Find(gameObject, "Panel/menu_01/menu/btn_bonus/time");
		_c._goDailyBonusGet = util.Find(gameObject, "Panel/menu_01/menu/btn_bonus/get_reward");
		// The label sits under the time object, so hiding that object also hides the countdown
		// text.
		_c._lblDailyBonusTime = util.GetComponent<UILabel>(_c._goDailyBonusRemainTime, "Label");
		_c._goAttendance = util.Find(gameObject, "Panel/menu_01/menu/btn_attendance");
		_c._goHotTimeDaily = util.Find(gameObject, "Panel/menu_01/menu/btn_hottime_daily");
		_c._goGuideMission = util.Find(gameObject, "Panel/menu_01/menu/btn_guide_mission");
		_c._goHotTimeWeekly = util.Find(gameObject, "Panel/menu_02/menu/btn_hottime_weekly");
        _c._goLuxury = util.Find(gameObject, "Panel/menu_02/menu/btn_luxury");
        _c._goJoyMall = util.Find(gameObject, "Panel/menu_02/menu/btn_joy_mall");

		UIEventListener.Get(util.Find(gameObject, "Panel/btn_menu")).onClick = OnButton_btn_close;	// 닫기버튼
		// 메뉴 _c._goDailyBonus
		UIEventListener.Get(util.Find(gameObject, "Panel/menu_01/menu/btn_bonus")).onClick = OnButton_btn_bonus;
		// 출석체크
		UIEventListener.Get(_c._goAttendance).onClick = OnButton_btn_attendance;
		// 일일 핫타임
		UIEventListener.Get(_c._goHotTimeDaily).onClick = OnButton_btn_hottime_daily;
		// 가이드 미션
		UIEventListener.Get(_c._goGuideMission).onClick = OnButton_btn_guide_mission;
		// 주간 핫타임
		UIEventListener.Get(_c._goHotTimeWeekly).onClick = OnButton_btn_hottime_weekly;
		// 럭셔리 LV
		UIEventListener.Get(_c._goLuxury).onClick = OnButton_btn_luxury;
		// 조이 몰
		UIEventListener.Get(_c._goJoyMall).onClick = OnButton_btn_joy_mall;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0f);
		// The back key, the backing board and the menu button all close through the same handler.
		_cbClickBackBoard = OnButton_btn_close;
		AdManager.Instance.LoadAd(AdManager.ADTYPE.DAILY, null);
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		// After the components exist, OnInitialized hides attendance, both hot time buttons,
		// luxury and joy mall outright, and shows the guide mission button only when
		// util.CanReceiveRewardGuideMission returns true.
		InitComponent();

		// 출석체크 이벤트
		util.SetActiveNew(_c._goAttendance, false, -1);

		// 일일 핫타임 이벤트
		util.SetActiveNew(_c._goHotTimeDaily, false, -1);

		// 주간 핫타임 이벤트
		util.SetActiveNew(_c._goHotTimeWeekly, false, -1);

		// 가이드 미션 보상 수령 가능 시 활성화
		util.SetActiveNew(_c._goGuideMission, util.CanReceiveRewardGuideMission(), -1);
        // 럭셔리 이벤트
        util.SetActiveNew(_c._goLuxury, false, -1);
        // 조이 몰 이벤트
        util.SetActiveNew(_c._goJoyMall, false, -1);

		// Started by name after the buttons are cached, so the first tick already finds the
		// objects it toggles.
		CoroutineEx.StartCoroutineEx(this, "Co_RewardTime", null);
	}

	private IEnumerator Co_RewardTime()
	{
		while( true )
		{
			// Recomputed each tick from the global daily charge limit, capped at 86400 and floored
			// at 0. Example: 90000 left is shown as 86400. A limit already past gives 0, which
			// hides the time and shows the get-reward marker.
			long remainTime = GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime();
			remainTime = remainTime > 86400L ? 86400L : remainTime;
			remainTime = System.Math.Max(0, remainTime);

			bool canGetReweard = remainTime == 0;
			_c._goDailyBonusRemainTime.SetActive(!canGetReweard);
			_c._goDailyBonusGet.SetActive(canGetReweard);

			if (!canGetReweard)
			{
				if (remainTime > 86400L)
					_c._lblDailyBonusTime.text = StringManager.Instance().TimeToStrDay(remainTime);
				else
					_c._lblDailyBonusTime.text = StringManager.Instance().TimeToStrHM(remainTime);
			}

			yield return new WaitForSeconds(1f);
		}
	}

	// button press
	private void OnButton_btn_close(GameObject btnobj)
	{
		// Unity's overloaded equality makes this true once the component is destroyed, so a click
		// or back event that arrives after closing does nothing.
		if (this == null)
			return;

		if (gameObject == null)
			return;

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

	// _c._goDailyBonus
	private void OnButton_btn_bonus(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DAILYREWARD } );
		OnButton_btn_close(go);
	}

	//출석체크
	private void OnButton_btn_attendance(GameObject go)
	{
		// The attendance stamp is shown only when the current root UI carries a GUIlobby; the menu
		// closes either way.
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobby != null)
		{
			lobby.ShowPopupStamp();
		}
		OnButton_btn_close(go);
	}

	// 일일 핫타임
	private void OnButton_btn_hottime_daily(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_DAILY } );
		OnButton_btn_close(go);
	}

	// 가이드 미션
	private void OnButton_btn_guide_mission(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUIDE_MISSION, arg = 0 } );
		OnButton_btn_close(go);
	}

	// 주간 핫타임
	private void OnButton_btn_hottime_weekly(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NOTIFICATIONS_HOTTIME_WEEKLY } );
		OnButton_btn_close(go);
	}

	// 럭셔리
	private void OnButton_btn_luxury(GameObject go)
	{
		// Opens the luxury shop only if no luxury popup is already up. The close handler ignores
		// its argument, so passing gameObject closes the menu the same way the other buttons do.
		POPUP_skillcard_popup_luxury rootPopup = GUIManager.Instance.GetPopupRoot<POPUP_skillcard_popup_luxury>();
		if (rootPopup == null)
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.LUXURY_SHOP } );
		
		OnButton_btn_close(gameObject);
	}

	// 조이 몰
	private void OnButton_btn_joy_mall(GameObject go)
	{
		GUIlobby lobby = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		// Forwards to the lobby's center info joy mall handler with null as the clicked object,
		// and only when a GUIlobby is the current root.
		if (lobby != null)
			lobby._c._guiCenterInfo.OnButton_btn_joy_mall(null);

		OnButton_btn_close(go);
	}
}
