using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using UnityEngine;

public class POPUP_minigame_popup_score_reward : POPUP_Base
{
	private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);

	private bool _initialized;

	private UIGrid _grid;

	private UIScrollView _scrollView;

	private UILabel _lblRemainTime;

	private int _dayWeek;

	private GameObject[] _goBtnWeek;

	private long _todayMidnight;

	/// <summary>
	/// Caches the list grid, the scroll view and the remaining-time label, and binds seven weekday
	/// buttons. The buttons are found as `btn_week/01` through `btn_week/07`, so array slot i holds
	/// the button named `0{i+1}`.
	/// </summary>
	private void InitComponent()
	{
		_grid = util.GetComponent<UIGrid>(base.gameObject, "ScrollView/List");
		_scrollView = util.GetComponent<UIScrollView>(base.gameObject, "ScrollView");
		_goBtnWeek = new GameObject[7];
		_lblRemainTime = util.GetComponent<UILabel>(base.gameObject, "Label");
		for (int i = 0; i < _goBtnWeek.Length; i++)
		{
			_goBtnWeek[i] = util.Find(base.gameObject, $"btn_week/0{i + 1}");
			UIEventListener.Get(_goBtnWeek[i]).onClick = OnButton_btn_week;
		}
		UIEventListener.Get(util.Find(base.gameObject, "btn_close")).onClick = OnButton_btn_close;
	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		if (!_initialized)
		{
			InitComponent();
			_initialized = true;
		}
		MLog.Log("POPUP_minigame_score_reward popup OnInitialized: " + _PopupInfo.message);
		_cbClickBackBoard = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		// End of the current day is taken as one day (86400 seconds) after `NowDayTime()`.
		// `CoRemainTime` counts down to it.
		_todayMidnight = TimeManager.NowDayTime() + 86400;
		_dayWeek = (int)TimeManager.NowDayOfWeek();
		SetScoreRewardList(_dayWeek);
		// Button index is recovered from its name by stripping "0" and subtracting one: "03"
		// becomes "3", giving index 2. Only the button for the current weekday shows its "on"
		// state.
		for (int i = 0; i < 7; i++)
		{
			if (_dayWeek == Convert.ToInt32(_goBtnWeek[i].name.Replace("0", string.Empty)) - 1)
			{
				util.Find(_goBtnWeek[i], "on").SetActive(true);
				util.Find(_goBtnWeek[i], "off").SetActive(false);
			}
			else
			{
				util.Find(_goBtnWeek[i], "on").SetActive(false);
				util.Find(_goBtnWeek[i], "off").SetActive(true);
			}
		}
		SelectWeek(_dayWeek);
		// Stopped first so that repeated initialisation, including the call from `CoRemainTime`
		// itself, leaves a single countdown running.
		StopCoroutine("CoRemainTime");
		StartCoroutine("CoRemainTime");
	}

	/// <summary>
	/// Rebuilds the list with one reward row per entry in `_minigameFinalRewardMap[dayWeek]`, then
	/// resets the scroll view so a new day's list starts at the top.
	/// </summary>
	private void SetScoreRewardList(int dayWeek)
	{
		_grid.transform.DestroyChildren();
		for (int i = 0; i < DataManager.instance._minigameFinalRewardMap[dayWeek].Count; i++)
		{
			GameObject original = ResourceManager.Load("Prefab/minigame/MINIGAME_POPUP_SCORE_REWARD_LIST") as GameObject;
			GameObject goItem = ResourceManager.Instantiate(original, _grid.transform, _grid.gameObject.layer, false);
			ITEM_minigame_score_reward scoreRewardItem = util.GetOrAddComponent<ITEM_minigame_score_reward>(goItem);
			scoreRewardItem._minigameFinalRewardInfo = DataManager.instance._minigameFinalRewardMap[dayWeek][i];
			scoreRewardItem.Initialize();
		}
		// Momentum is cleared and any `SpringPanel` is disabled, so motion left over from the
		// previous list does not move the new one after `ResetPosition`.
		_scrollView.currentMomentum = Vector3.zero;
		SpringPanel component = _scrollView.transform.GetComponent<SpringPanel>();
		if (component != null)
		{
			component.enabled = false;
		}
		UIPanel panel = _scrollView.panel;
		if (panel != null)
		{
			panel.Refresh();
		}
		_scrollView.ResetPosition();
		_grid.repositionNow = true;
		_grid.Reposition();
	}

	private void OnButton_btn_close(GameObject btnobj)
	{
		PopupManager.ClosePopupEx(_PopupInfo, base.gameObject);
	}

	/// <summary>
	/// A weekday click selects that tab and reloads its list, using the same name-to-index rule as
	/// `OnInitialized`.
	/// </summary>
	private void OnButton_btn_week(GameObject go)
	{
		int weekIndex = Convert.ToInt32(go.name.Replace("0", string.Empty)) - 1;
		SelectWeek(weekIndex);
		SetScoreRewardList(weekIndex);
	}

	/// <summary>
	/// Only the selected tab shows "select". The current weekday's tab switches between "on" and
	/// "off"/"on_none_select" depending on whether it is selected. Other tabs keep "on" and
	/// "on_none_select" hidden.
	/// </summary>
	private void SelectWeek(int selectWeek)
	{
		for (int i = 0; i < 7; i++)
		{
			util.Find(_goBtnWeek[i], "select").SetActive(selectWeek == i);
			if (_dayWeek == Convert.ToInt32(_goBtnWeek[i].name.Replace("0", string.Empty)) - 1)
			{
				util.Find(_goBtnWeek[i], "on").SetActive(selectWeek == i);
				util.Find(_goBtnWeek[i], "off").SetActive(!(selectWeek == i));
				util.Find(_goBtnWeek[i], "on_none_select").SetActive(!(selectWeek == i));
			}
			else
			{
				util.Find(_goBtnWeek[i], "on").SetActive(false);
				util.Find(_goBtnWeek[i], "on_none_select").SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshes the remaining-time label every half second. Once the end of the day passes, it
	/// re-runs `OnInitialized`, which recomputes the day and starts a fresh countdown, and then
	/// leaves this loop.
	/// </summary>
	private IEnumerator CoRemainTime()
	{
		while (true)
		{
			long currntUTCTime = TimeManager.GetCurrntUTCTime();
			string arg = StringManager.Instance().TimeToStr(_todayMidnight - currntUTCTime);
			string remainText = _lblRemainTime.text = StringManager.Instance().GetSpecialString("Minigame_Out19", arg);
			if (_todayMidnight - currntUTCTime < 0)
			{
				OnInitialized();
				break;
			}
			yield return waitForSeconds05;
		}
	}
}
