/*
 * Drives the lobby side menu. Refresh looks up the child widgets on its first call, then updates
 * the new/count badges for mail, missions, the menu and the guide button, hides the time mission
 * button and re-lays out the grid. The buttons open popups or the lobby widget menu, and the
 * open/close button picks an in or out clip from its own rotation. ShowPackageAlert is a coroutine
 * for the caller to start; it depends on Refresh having already stored the widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GUILobbySideMenu : MonoBehaviour
{
	private class Comp
	{
		public GameObject _goBtnOpenClose;
		public GameObject _goBtnMenu;
		public GameObject _goBtnMessage;
		public GameObject _goMessagePackage;
		public GameObject _goBtnMission;
		public GameObject _goBtnTimeMission;
		public GameObject _goBtnUserGuidePopup;
		public UIGrid _grid;
	}

	private bool _initComponent = false;
	private Comp _c = new Comp();

	#region GUI Component
	void InitComponent()
	{
		_c._goBtnOpenClose = util.Find(gameObject, "btn_open_close", false);
		_c._goBtnMenu = util.Find(gameObject,"menu/menu_grid/btn_menu", false);
		_c._goBtnMessage = util.Find(gameObject,"menu/menu_grid/btn_message", false);
		_c._goMessagePackage = util.Find(gameObject, "menu/menu_grid/btn_message/message_tooltip", false);
		_c._goBtnMission = util.Find(gameObject, "menu/menu_grid/btn_mission", false);
		_c._goBtnTimeMission = util.Find(gameObject, "menu/menu_grid/btn_time_mission", false);
		_c._goBtnUserGuidePopup = util.Find(gameObject, "menu/menu_grid/btn_today_guide", false);
		_c._grid = util.GetComponent<UIGrid>(gameObject,"menu/menu_grid/", false);

		UIEventListener.Get(_c._goBtnMenu).onClick = OnButton_btn_menu;
		UIEventListener.Get(_c._goBtnMessage).onClick = OnButton_btn_message;
		UIEventListener.Get(_c._goBtnMission).onClick = OnButton_btn_mission;
		UIEventListener.Get(_c._goBtnTimeMission).onClick = OnButton_btn_time_mission;
		UIEventListener.Get(_c._goBtnUserGuidePopup).onClick = OnButton_btn_UserGuidePopup;
		UIEventListener.Get(util.Find(gameObject, "btn_open_close", false)).onClick = OnButton_btn_open_close;
	}

	#endregion

	#region Refresh
	public void Refresh()
	{
		if(!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		util.SetActiveNew(_c._goBtnMenu, false, -1);

		int mailCount = GameGlobal.Instance().Inventory.GetAllMailCount();
		// The mail count is passed along with the flag, so the badge can show the number.
		util.SetActiveNew(_c._goBtnMessage, mailCount > 0, mailCount);
		GameObject pkgTooltipObj = util.Find(_c._goBtnMessage, "message_tooltip", false);
		if (pkgTooltipObj != null)
		{
			int pkgCount = GameGlobal.Instance().Inventory.GetPopupStoreCount();
			pkgTooltipObj.SetActive(pkgCount > 0);
		}

		// The mission badge sums three counts; for example 2 normal, 0 period and 1 purchase
		// missions give 3.
		int missionCount = GameGlobal.Instance()._missionManager.GetRewardPossibleMissionCount() + GameGlobal.Instance()._missionManager.GetRewardPossiblePeriodMissionCount() +
			GameGlobal.Instance()._missionManager.GetRewardPossiblePurchaseMissionCount();
		util.SetActiveNew(_c._goBtnMission, missionCount > 0, missionCount);

		_c._goBtnTimeMission.SetActive(false);

		// The menu badge turns on if any of the daily, guide mission or friend alerts is on.
		bool isCheckAlert = util.IsDailyAlertOn() || util.CanReceiveRewardGuideMission() || util.IsFriendAlertOn();
		
		util.SetActiveNew(_c._goBtnMenu, isCheckAlert, -1);
		
		util.SetActiveNew(_c._goBtnUserGuidePopup, GameGlobal.Instance().isUserGuidePopupNew(), -1);
		
		// Runs last so the grid lays itself out after the time mission button has been hidden.
		_c._grid.Reposition();
	}

	/// <summary>
	/// Plays the tooltip's in clip, holds it for 3 seconds, plays the out clip, then hides the
	/// tooltip.
	/// </summary>
	public IEnumerator ShowPackageAlert()
	{
		_c._goMessagePackage.SetActive(true);
		Animation ani = util.GetComponent<Animation>(_c._goMessagePackage);
		yield return util.WaitAnimation(ani, "lobby_message_tooltip_in", null);
		yield return new WaitForSeconds(3f);
		yield return util.WaitAnimation(ani, "lobby_message_tooltip_out", null);
		_c._goMessagePackage.SetActive(false);
	}
	#endregion

	#region Button CallBack
	void OnButton_btn_mission(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.MISSION });
	}

	void OnButton_btn_time_mission(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.MISSION });
	}

	void OnButton_btn_menu(GameObject go)
	{
		// The menu opens through the GUIlobby on the current root UI; nothing happens if that root
		// has none.
		GUIlobby lobbyComp = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
		if (lobbyComp != null)
		{
			lobbyComp._c._guiWidgetMenu.Show();
		}
	}

	void OnButton_btn_message(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.MAIL });
	}

	void OnButton_btn_UserGuidePopup(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.USER_GUIDE_POPUP });
	}

	void OnButton_btn_open_close(GameObject go)
	{
		// A local rotation of exactly zero plays the out clip; any other rotation plays the in
		// clip.
		bool isClose = _c._goBtnOpenClose.transform.localEulerAngles == Vector3.zero;

		string strAniClipName = isClose ? "lobby_widget_out" : "lobby_widget_in";
		util.GetComponent<Animation>(gameObject).Play(strAniClipName);
	}
	#endregion
}
