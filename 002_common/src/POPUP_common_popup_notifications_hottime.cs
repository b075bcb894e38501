/*
 * Shows three hot-time event boxes, each with its hours in local time, a description, an image and
 * a push-alert checkbox. Awake creates a HotTimeBox for each UI node and binds it. OnInitialized
 * then fills each box from the first three hot-time settings and wires the close buttons. Each box
 * compares the current time with today's start and end hours to pick its on or off state, and its
 * checkbox flips a per-index PlayerPrefs flag. Closing turns hot-time pushes off, waits a frame,
 * registers them again and then closes the popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class POPUP_common_popup_notifications_hottime : POPUP_Base
{
	#region Class Components
	private class HotTimeBox
	{
		private int _index;
		private HOTTIME_SETTING _info;
		private GameObject _goOn;
		private GameObject _goOff;
		private GameObject _goCheckBox;
		private GameObject _goChecker;
		private UILabel _lblTime;
		private UILabel _lblDescription;       
		private UITexture _texItem;

		public void BindUI(GameObject box)
		{
			_goOn = util.Find(box, "on");
			_goOff = util.Find(box, "off");
			_goCheckBox = util.Find(box, "checkbox_btn");
			_goChecker = util.Find(_goCheckBox, "ico");
			_lblTime = util.GetComponent<UILabel>(box, "time");
			_lblDescription = util.GetComponent<UILabel>(box, "description");
			_texItem = util.GetComponent<UITexture>(box, "item");

			UIEventListener.Get(_goCheckBox).onClick = OnButton_btn_checker;
		}

		/// <summary>
		/// A negative start or end hour marks an unscheduled slot: only the off state shows, with
		/// no time label and no checkbox.
		/// </summary>
		public void SetBox(int index, HOTTIME_SETTING info)
		{
			_index = index;
			_info = info;

			util.Unused(_info);

			// Checker는 Local의 설정과 공유.
			_goChecker.SetActive(LocalPushController.IsUseHotTimePush(_index));

			if(info.startHour < 0 || info.endHour < 0)
			{
				_goOn.SetActive(false);
				_goOff.SetActive(true);
				_lblTime.gameObject.SetActive(false);
				_goCheckBox.SetActive(false);
			}
			else
			{
				long now = TimeManager.GetCurrntUTCTime();
				DateTime nowCsharp = TimeManager.ToCSharpTime(now);
				DateTime startTimeCsharp = new DateTime(nowCsharp.Year, nowCsharp.Month, nowCsharp.Day, info.startHour, 0, 0);
				DateTime endTimeCsharp = new DateTime(nowCsharp.Year, nowCsharp.Month, nowCsharp.Day, info.endHour, 0, 0);
				long startTime = TimeManager.ToUTCTime(startTimeCsharp);
				// For example, with start 22 and end 2, the end moves to 2:00 the next day, so
				// 23:00 falls inside the active window.
				long endTime = TimeManager.ToUTCTime(endTimeCsharp) + ((info.endHour < info.startHour) ? (24 * 60 * 60) : 0); // !! 시작시간보다 종료시간이 빠른 경우 종료시간에 24시간을 더해줍니다.

				// !!! 아직 시작 시간이 지나지 않은 경우
				if(now < startTime)
				{
					_goOn.SetActive(false);
					_goOff.SetActive(false);
				}

				// !!! 핫타임 이벤트 진행 중
				else if(startTime <= now && now < endTime)
				{
					_goOn.SetActive(true);
					_goOff.SetActive(false);
				}

				// !!! 핫타임 이벤트가 지나간 경우
				else if(endTime <= now)
				{
					_goOn.SetActive(false);
					_goOff.SetActive(false);
				}

				_goCheckBox.SetActive(true);
				_lblTime.gameObject.SetActive(true);
				// Hours are shown converted to local time and zero-padded, so 9 becomes "09:00".
				_lblTime.text = string.Format("{0}:00~{1}:00", MakeLocalHourString(info.startHour, true), MakeLocalHourString(info.endHour, false));
			}

			_lblDescription.text = StringManager.Instance().GetString(info.stringIndex);
			UtilForNGUI.SetTexture2(_texItem, string.Format("Sprite{0}", info.imagePath));
		}

		/// <summary>
		/// Make the local time. Different registered time to your zone.
		/// </summary>
		/// <returns>The local time.</returns>
		public int MakeLocalHour(int hour, bool isStartHour)
		{
			// Now and UtcNow are read separately, so their difference can fall just under a whole
			// hour, e.g. 8:59:59.99 in a +9 zone; minutes above 55 add the hour back.
			TimeSpan timeSpan = DateTime.Now - DateTime.UtcNow;
			int localHour = hour + timeSpan.Hours + (55 < timeSpan.Minutes ? 1 : 0);

			// Wraps the hour into range: 25 becomes 1 and -3 becomes 21, while exactly 24 stays 24
			// for an end hour but becomes 0 for a start hour.
			if(24 < localHour)
			{
				localHour = localHour - 24;
			}
			else if (localHour < 0)
			{
				localHour = localHour + 24;
			}
			else if(isStartHour && localHour == 24)
			{
				localHour = 0;
			}
			return localHour;
		}

		public string MakeLocalHourString(int hour, bool isStartHour)
		{
			int localHour = MakeLocalHour(hour, isStartHour);
			return string.Format((localHour < 10 ? "0{0}" : "{0}"), localHour);
		}


		public int MakeLocalHourInt(int hour)
		{
			TimeSpan timeSpan = DateTime.Now - DateTime.UtcNow;
			MLog.Log(string.Format("timeSpan: {0} : {1}", timeSpan.Hours, timeSpan.Minutes));
			int localHour = hour + timeSpan.Hours + (55 < timeSpan.Minutes ? 1 : 0);
			if(24 <= localHour)
			{
				localHour = localHour - 24;
			}
			return localHour;
		}

		void OnButton_btn_checker(GameObject btn_obj)
		{
			// Reads the saved setting rather than the checker's visibility, so the toggle always
			// flips the stored value.
			var isOn = LocalPushController.IsUseHotTimePush(_index);
            isOn = !isOn;

			// Saved under a key per box index; for example, box 2 writes to HOTTIME(2).
			PlayerPrefs.SetInt(PlayerPrefsKey.HOTTIME(_index), isOn ? 1 : 0);
			_goChecker.SetActive(isOn);
		}
	}

	private class Component
	{
		/// <summary>
		/// Fixed at three boxes, matching UI nodes 01 to 03; InitComponent fills them from the
		/// settings at indices 0 to 2.
		/// </summary>
		public HotTimeBox[] _hotTimeBox = new HotTimeBox[3];
	}
	#endregion
	private Component _c = new Component();

	#region POPUP_Base Functions
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < 3; i++)
		{
			_c._hotTimeBox[i] = new HotTimeBox();
			// Bound in Awake, so the boxes exist before OnInitialized fills them.
			_c._hotTimeBox[i].BindUI(util.Find(gameObject, string.Format("Anchor/main/img/0{0}", i + 1), false));
		}
	}

	// 초기화
	private void InitComponent()
	{
		// HOT TIME 정보 찾기
		List<HOTTIME_SETTING> hotTimeInfo = DataManager.instance._hottime_Setting_list;

		// Update UI
        for (int i = 0; i < 3; i++)
        {
			_c._hotTimeBox[i].SetBox(i, hotTimeInfo[i]);
        }

		// The check-time button is optional and is wired only if its node is found.
		GameObject checkTimeButton = util.Find(gameObject, "Anchor/main/check_time", true);
		if(checkTimeButton != null)
			UIEventListener.Get(checkTimeButton).onClick = OnButton_btn_check_time;

		// Button 맵핑
		UIEventListener.Get(util.Find(gameObject, "Anchor/main/btn_close")).onClick = OnButton_btn_close;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
		_cbClickBackBoard = OnButton_btn_close;
	}
	#endregion
	#region Events
	IEnumerator SetPushAndClose()
	{
		// Pending hot-time pushes are cleared first, then registered again one frame later, before
		// the popup closes.
		LocalPushController.SetPushOff(LocalPushController.TYPE.HOTTIME);
		yield return null;

		// HotTime Push는 Type에 상관 없이 무조건 등록 한다.
		LocalPushController.SetPushOnHotTime();

		PopupManager.ClosePopupEx(_PopupInfo, gameObject);
	}

    // 닫기
    void OnButton_btn_close(GameObject btn_obj)
    {
        StartCoroutine(SetPushAndClose());
    }
    #endregion

	public override void OnInitialized()
	{
		// 부모 초기화 호출
		base.OnInitialized();

		// 자식 초기화
		InitComponent();
	}

	private void OnButton_btn_check_time(GameObject btn_obj)
	{
		TimeSpan timeSpan = DateTime.Now - DateTime.UtcNow;
		// Logs what 15:00 UTC is in local time, wrapping past 24; it changes no state.
		int localHour = 15 + timeSpan.Hours;
		if(24 < localHour)
		{
			localHour = localHour - 24;
		}

		MLog.Log(string.Format("localHour 15 :{0}", localHour));
		MLog.Log(string.Format("timeSpan.Hours : {0}:{1}:{2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds));
	}
}
