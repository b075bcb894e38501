/*
 * Shows up to three missions on a lobby board that plays an in-animation, animates progress
 * changes and then plays an out-animation. Show restarts the ShowAnimation coroutine, which fills
 * each slot from the mission manager's board data, waits for the in clip to end, starts
 * DoPrcoessEffect and plays the out clip three seconds later. DoPrcoessEffect matches that board
 * data against the daily mission list by iid and starts per-slot count or completion coroutines,
 * which find their slot through the iids SetBaseUI stored in _iid. Clicking the board opens the
 * mission popup once per Show unless missions are locked.
 */
using GodLib;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUILobbyMissionBoard : MonoBehaviour {
	/// <summary>
	/// Number of item slots; every per-slot array and slot loop is sized by it, and board entries
	/// beyond it are dropped.
	/// </summary>
	private const int MAX_ITEM_COUNT = 3;

	private GameObject	_goAnchor;
	public bool			_isAppeared = false;
	/// <summary>
	/// Set by the first accepted click so one Show opens at most one mission popup; Show clears it.
	/// </summary>
	private bool _isClicked = false;

	private GameObject[] _goItem = new GameObject[MAX_ITEM_COUNT];
	private Animation[] _aniItem = new Animation[MAX_ITEM_COUNT];
	private UILabel[] _lblName = new UILabel[MAX_ITEM_COUNT];
	private UILabel[] _lblCount = new UILabel[MAX_ITEM_COUNT];
	private GameObject[] _goComplete = new GameObject[MAX_ITEM_COUNT];
	/// <summary>
	/// Mission iid shown in each slot, written by SetBaseUI and read by GetIdx to map a mission
	/// back to its slot.
	/// </summary>
	private string[] _iid = new string[MAX_ITEM_COUNT];

	private void Awake()
	{
		InitComponent();
	}

	/// <summary>
	/// Caches the slot widgets and the anchor, hooks the click handler and hides the board;
	/// _goAnchor must be found before the closing HideForce call, which moves it.
	/// </summary>
	private void InitComponent()
	{
		// init _goItem, _lblName, _lblCount
		for (int i = 0; i != MAX_ITEM_COUNT; ++i)
		{
			// Children are named item1 to item3, hence i + 1 in each path.
			_goItem[i] = util.Find(gameObject, string.Format("Anchor/item{0}", (i + 1)));
			_aniItem[i] = util.GetComponent<Animation>(gameObject, string.Format("Anchor/item{0}", (i + 1)));
			_lblName[i] = util.GetComponent<UILabel>(gameObject, string.Format("Anchor/item{0}/Label", (i + 1)));
			_lblCount[i] = util.GetComponent<UILabel>(gameObject, string.Format("Anchor/item{0}/count", (i + 1)));
			_goComplete[i] = util.Find(gameObject, string.Format("Anchor/item{0}/complete", (i + 1)));
			_goComplete[i].SetActive(false);
		}

		// default
		_goAnchor = util.Find(gameObject, "Anchor");

		// event
		UIEventListener.Get(_goAnchor).onClick = OnClickBoard;

		// reset
		HideForce();
	}

	// --------------------------------------------------------------
	// show
	// --------------------------------------------------------------
	public void Show()
	{
		_isAppeared = true;
		_isClicked = false;

		// StopCoroutine with a name only stops coroutines started by that name, which is why
		// ShowAnimation is started by string; a second Show restarts the sequence instead of
		// running two.
		StopCoroutine("ShowAnimation");

		// Stops any clip still playing and moves the anchor back before the in clip replays.
		HideForce();
		StartCoroutine("ShowAnimation");
	}

	private IEnumerator ShowAnimation()
	{
		List<MissionInfo> lstMissionBoardData = GameGlobal.Instance()._missionManager.GetMissionBoardData();
		SetBaseUI(lstMissionBoardData);

		animation.Play("lobby_mission_board_in");

		// Checks once per frame end until the in clip reaches its end (normalizedTime 1) or stops
		// playing; it also ends if the Animation component is gone.
		while (true)
		{
			yield return new WaitForEndOfFrame();

			if (null == animation)
			{
				break; ;
			}

			if (animation["lobby_mission_board_in"].normalizedTime >= 1.0f ||
					!animation["lobby_mission_board_in"].enabled)
			{
				break;
			}
		}

		// Stopped first so only one effect pass runs at a time.
		StopCoroutine("DoPrcoessEffect");
		StartCoroutine("DoPrcoessEffect");

		// The three-second hold counts from when the effects start, not when they finish; the
		// effect coroutines run on independently.
		yield return new WaitForSeconds(3.0f);
		animation.Play("lobby_mission_board_out");

		yield break;
	}

	/// <summary>
	/// Called from InitComponent and Show; it leaves the item slots untouched and resets only the
	/// board's animation and position.
	/// </summary>
	public void HideForce()
	{
		animation.Stop();
		_goAnchor.transform.localPosition = new Vector3(600f, 0, 0);
	}

	private void SetBaseUI(List<MissionInfo> lstMissionBoardData)
	{
		// Example: two missions fill slots 0 and 1 and the trailing loop hides slot 2; four
		// missions fill all three and log a critical error for the fourth.
		int i = 0;
		foreach (MissionInfo info in lstMissionBoardData)
		{
			if (i >= MAX_ITEM_COUNT)
			{
				MLog.LogCritical("GUILobbyMissionBoard:SetBaseUI lstMissionBoardData is over " + MAX_ITEM_COUNT + ", count:" + lstMissionBoardData.Count);
				break;
			}

			_iid[i] = info.iid;
			_goItem[i].SetActive(true);
			SetBaseUI_Name(i, info);
			SetBaseUI_Count(i, info);
			// Must follow SetBaseUI_Name, because it wraps the label text that call just set.
			SetBaseUI_Complete(i, info);
			++i;
		}

		for (; i != MAX_ITEM_COUNT; ++i)
		{
			_goItem[i].SetActive(false);
		}
	}

	private void SetBaseUI_Name(int idx, MissionInfo info)
	{
		_lblName[idx].text = MissionInfoHelper.Description(info);
	}

	/// <summary>
	/// Ordinary missions (SPECIAL_TYPE.None) show "current / target". Every other type shows binary progress: any cval
	/// above 0 reads "1 / 1", and 0 reads "0 / 1". The invalid type is logged and drawn in red.
	/// </summary>
	private void SetBaseUI_Count(int idx, MissionInfo info)
	{
		MissionInfoHelper.SPECIAL_TYPE e = MissionInfoHelper.SpecialType(info.complete);
		if (MissionInfoHelper.SPECIAL_TYPE.None == e)
		{
			// Example: cval 3 with a target of 5 gives "[86ec4a]3[-] [bbae8d]/ 5[-]", the count
			// and the "/ target" part each in their own NGUI colour tag.
			_lblCount[idx].text = string.Format("[86ec4a]{0}[-] [bbae8d]/ {1}[-]", info.cval, info.complete.value);
		}
		else
		{
			string strColor = "[FFFFFF]";
			if (MissionInfoHelper.SPECIAL_TYPE.Invalid_GoogleCalendarOnlyMegaphone == e)
			{
				MLog.LogError("Invalid_GoogleCalendarOnlyMegaphone. iid:" + info.iid);
				strColor = "[FF0000]";
			}

			int cval = 0;
			if (0 < info.cval)
			{
				cval = 1;
			}

			_lblCount[idx].text = string.Format("{0}{1} / {2}[-]", strColor, cval, 1);
		}
	}

	/// <summary>
	/// A mission counts as complete once cval reaches complete.value; the marker is hidden first so
	/// a reused slot does not keep an earlier mission's mark.
	/// </summary>
	private void SetBaseUI_Complete(int idx, MissionInfo info)
	{
		_goComplete[idx].SetActive(false);

		if (info.cval >= info.complete.value)
		{
			_lblName[idx].text = string.Format("[86ec4a]{0}[-]", _lblName[idx].text);
			_goComplete[idx].SetActive(true);
		}
	}

	// --------------------------------------------------------------
	// effect
	// 원래 action은 index가 변하면 안 되는데, 예외적으로 허용함.
	// --------------------------------------------------------------
	private IEnumerator DoPrcoessEffect()
	{
		yield return null;

		List<MissionInfo> lstMissionBoardData = GameGlobal.Instance()._missionManager.GetMissionBoardData();
		List<MissionInfo> lstMissionDaily = GameGlobal.Instance()._missionManager.GetMissionList(Define.MISSION_CATEGORY.MC_DAILY);
		// Each board entry is matched by iid against the daily list, and only a difference in cval
		// or rval starts an effect.
		foreach (MissionInfo infoBoardData in lstMissionBoardData)
		{
			foreach (MissionInfo infoDaily in lstMissionDaily)
			{
				if (infoBoardData.iid != infoDaily.iid)
				{
					continue;
				}

				// Example: board cval 5 and daily cval 5 with a changed rval play count and
				// completion; board cval 3 and daily cval 5 go to the next branch instead.
				if (infoBoardData.cval == infoDaily.cval &&
						infoBoardData.rval != infoDaily.rval)
				{
					// GetIdx gives -1 for a mission in no slot, such as a fourth entry SetBaseUI
					// dropped, and such missions get no effect.
					int idx = GetIdx(infoDaily.iid);

					if (-1 != idx)
					{
						StartCoroutine(CoPlayItemCountAndComplete(idx));
					}
				}
				else if (infoBoardData.cval < infoDaily.cval)
				{
					// When the count has risen, the completion effect plays only if the target is
					// now reached and rval is false; otherwise only the count effect plays.
					int idx = GetIdx(infoDaily.iid);

					if (-1 != idx)
					{
						if (infoDaily.cval >= infoDaily.complete.value &&
								false == infoDaily.rval)
						{
							StartCoroutine(CoPlayItemCountAndComplete(idx));
						}
						else
						{
							StartCoroutine(CoPlayItemCount(idx));
						}
					}
				}
			}
		}
	}

	private IEnumerator CoPlayItemCount(int idx)
	{
		_aniItem[idx].Play("lobby_mission_board_item_count");
		// The label switches to the refreshed count from GetMissionInfo 15 frames after the count
		// clip starts.
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;

		string iid = _iid[idx];
		MissionInfo info = GameGlobal.Instance()._missionManager.GetMissionInfo(iid);
		SetBaseUI_Count(idx, info);
	}

	private IEnumerator CoPlayItemCountAndComplete(int idx)
	{
		_aniItem[idx].Play("lobby_mission_board_item_count");
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;

		string iid = _iid[idx];
		MissionInfo info = GameGlobal.Instance()._missionManager.GetMissionInfo(iid);
		SetBaseUI_Count(idx, info);

		// The name is tinted as SetBaseUI_Complete does, and the completion clip follows 15 frames
		// after that.
		_lblName[idx].text = string.Format("[86ec4a]{0}[-]", _lblName[idx].text);
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;
		yield return null; yield return null; yield return null; yield return null; yield return null;

		_aniItem[idx].Play("lobby_mission_board_item_complete");
	}

	/// <summary>
	/// Linear search over the slots; iid must not be null, since Equals is called on it.
	/// </summary>
	private int GetIdx(string iid)
	{
		for (int i = 0; i != MAX_ITEM_COUNT; ++i)
		{
			if (iid.Equals(_iid[i]))
			{
				return i;
			}
		}

		return -1;
	}

	// --------------------------------------------------------------
	// event
	// --------------------------------------------------------------
	void OnClickBoard(GameObject go)
	{
		// The lock check comes before _isClicked, so a locked board shows the lock popup on every
		// click without using up the one allowed click.
		if (LockButtonInfo.isMissionLock)
		{
			LockButtonInfo.ShowPopup();
			return;
		}

		if (_isClicked)
		{
			return;
		}

		_isClicked = true;
		PopupInfo info = new PopupInfo();
		info.popupType = PopupManager.POPUPTYPE.MISSION;
		info.isLock = true;
		info.hasCamera = true;

		PopupManager.ShowPopupEx(info);
	}
}
