/*
 * Shows the current guide mission in the lobby. Refresh finds the child objects once, hides the
 * whole block when no guide mission is in progress, and shows either the go-to-mission button or
 * the reward button depending on whether a reward can be claimed. Both buttons open the same guide
 * mission popup.
 */
using UnityEngine;

public class GUILobbyMissionInfo : MonoBehaviour
{
	private bool				_initComponent = false;
	private Comp				_c = new Comp();
	class Comp
	{
		public GameObject	_goGuideMission;
		public GameObject	_goDoGuideMission;
		public GameObject	_goRewardGuideMission;
		public UILabel		_lblGuideMissionTitle;
	}

	private void InitComponent()
	{
		_c._goGuideMission				= util.Find(gameObject, "guide_mission");
		_c._goDoGuideMission			= util.Find(gameObject, "guide_mission/btn_link");
		_c._goRewardGuideMission		= util.Find(gameObject, "guide_mission/btn_link_reward");
		_c._lblGuideMissionTitle		= util.GetComponent<UILabel>(gameObject, "guide_mission/Label");

		UIEventListener.Get(_c._goDoGuideMission).onClick = OnButton_btn_guide_mission;
		UIEventListener.Get(_c._goRewardGuideMission).onClick = OnButton_btn_guide_mission;
	}

	public void Refresh()
	{
		if(_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		MissionInfo targetMission = null;
			bool isCompleted = util.CanReceiveRewardGuideMission();
			targetMission = util.GetProgressingGuideMission();
			_c._goGuideMission.SetActive(targetMission != null);
			// The two buttons are exclusive: reward when a reward can be claimed, otherwise the
			// link.
			_c._goDoGuideMission.SetActive(isCompleted == false);
			_c._goRewardGuideMission.SetActive(isCompleted);

			if(targetMission != null)
			{
				string tempStr = StringManager.Instance().GetString(targetMission.mission_title);
				// Line breaks in the title are replaced with spaces before it is set on the label.
				_c._lblGuideMissionTitle.text = tempStr.Replace("\n", " ");
			}
	}

	private void OnButton_btn_guide_mission(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo(){popupType = PopupManager.POPUPTYPE.GUIDE_MISSION});

	}
}
