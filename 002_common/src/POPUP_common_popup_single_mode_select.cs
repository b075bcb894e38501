/*
 * Popup for choosing a single-player mode: the main story, the event story or a test match against
 * AI. InitComponent wires the buttons and lights the main-story marker from mission data. Each
 * story button stores a main phase in GameGlobal's story-mode info before switching scene. The
 * test button sets the AI_2 play type before opening the settings popup, and IsTournamentApplicant
 * decides whether a tournament message must be confirmed first.
 */
using UnityEngine;
using GodLib;
using System.Text;
using System;
using System.Collections.Generic;
using STORY_PHASE_INFO = STORYMODE_PHASE_INFO;
using STORY_INFO = STORYMODE_INFO;
using STORY_DATA_INFO = USER_STORYMODE_INFO;
using STORY_STAGE_INFO = STORYMODE_EQUIP_INFO;


public class POPUP_common_popup_single_mode_select : POPUP_Base
{
	static System.Action staticAction;

	public POPUP_common_popup_single_mode_select()
	{

	}

	public override void OnInitialized()
	{
		base.OnInitialized();
		InitComponent();
	}

	private void InitComponent()
	{
		UIEventListener.Get(util.Find(gameObject, "Anchor/select/grid/event_story/btn")).onClick = OnButton_btn_subStory;
		UIEventListener.Get(util.Find(gameObject, "Anchor/select/grid/main_story/btn")).onClick = OnButton_btn_mainStory;
		UIEventListener.Get(util.Find(gameObject, "Anchor/select/grid/test_mode/btn")).onClick = OnButton_btn_testMode;

		GameObject go;
		go = util.Find(gameObject, "Anchor/btn_close");
		UIEventListener.Get(go).onClick = OnButton_btn_close;
		go = util.Find(gameObject, "Anchor/btn_prev");
		UIEventListener.Get(go).onClick = OnButton_btn_prev;
		// Registers the back key to call OnButton_btn_prev by name, so that handler's name must
		// stay as written.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_prev");

		// => guide
		UIEventListener.Get(util.Find(gameObject, "Anchor/select/grid/test_mode/btn/btn_guide")).onClick = OnButton_btn_testModeGuide;

		// story mark update
		GameObject goMissionStoryMark = util.Find(gameObject, "Anchor/select/grid/main_story/btn/story_open");

		MissionManager mm = GameGlobal.Instance()._missionManager;
		List<USER_MISSION_INFO> list_userMissionInfo = new List<USER_MISSION_INFO>();
		mm.GetMissionList(Define.USER_MISSION_TYPE.MT_MAIN_STORY, ref list_userMissionInfo);

		List<MISSION_MAIN_STORY_INFO> list_MISSION_MAIN_STORY_INFO = new List<MISSION_MAIN_STORY_INFO>();
		DataManager.instance.GetMissionMainStoryInfoList(ref list_MISSION_MAIN_STORY_INFO);

		// The marker starts hidden and turns on at the first user main-story mission whose
		// matching MISSION_MAIN_STORY_INFO (index equal to mission_seq) has completeArg1 at or
		// below cval while rval is false; e.g. completeArg1 5, cval 5 and rval false show it.
		// Missions with no matching info are skipped, and with no missions the marker stays off.
		if (goMissionStoryMark != null)
		{
			goMissionStoryMark.SetActive(false);
			for (int i = 0; i < list_userMissionInfo.Count; i++)
			{
				var msi = list_MISSION_MAIN_STORY_INFO.Find(x => x.index  == list_userMissionInfo[i].mission_seq);
				if (msi != null &&
					msi.completeArg1 <= list_userMissionInfo[i].cval &&
					list_userMissionInfo[i].rval == false)
				{
					goMissionStoryMark.SetActive(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true in two cases, both only when stageIndex is above 0, which keeps stageIndex - 1
	/// a valid index. In the first, the time is within 600 seconds before that stage begins and
	/// IsCurrentRoundApplicant holds. In the second, the stage has ended, the time is past 600
	/// seconds before the previous stage's begin, tindex is 0 or more and matchResult is 2. A null
	/// info gives false.
	/// </summary>
	bool IsTournamentApplicant()
	{
		TOURNAMENT_INFO tourInfo = GameGlobal.Instance().tournamentInfo;

		if (tourInfo.info == null)
		{
			return false;
		}

		int stageIndex = tourInfo.stageIndex;
		float currentTime = TimeManager.GetCurrntUTCTime();

		if (0 < stageIndex)
		{
			if (currentTime < tourInfo.info.timestampForStageBegin[stageIndex])
			{
				if (tourInfo.info.timestampForStageBegin[stageIndex] - 600 < currentTime)// 10분 전, 지원토너먼트 진행 중
				{
					if (tourInfo.IsCurrentRoundApplicant())
					{
						return true;
					}
				}
			}
			else if (tourInfo.info.timestampForStageEnd[stageIndex] < currentTime
				&& tourInfo.info.timestampForStageBegin[stageIndex - 1] - 600 < currentTime
				&& 0 <= tourInfo._tournamentPlayInfo.tindex
				&& tourInfo._tournamentPlayInfo.matchResult == 2)// 종료 된 후 패배 한 경우
			{
				return true;
			}
		}

		return false;
	}

	private void OnButton_btn_testMode(GameObject go)
	{
		// Closing first means the selector is gone whichever popup follows, including when the
		// confirm dialog is cancelled.
		Close();

		GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);

		if (IsTournamentApplicant())
		{
			// An applicant must confirm the Tournament_40 message first; only OK goes on to the
			// settings popup.
			PopupManager.ShowPopupEx( new PopupInfo {
				popupType = PopupManager.POPUPTYPE.OKCANCEL,
				message = StringManager.Instance().GetString("Tournament_40"),
				okAction = () => {
					PopupManager.ShowPopupEx( new PopupInfo {
						popupType = PopupManager.POPUPTYPE.SETTINGS,
						arg = new POPUP_common_popup_setting.ARG { _IsFree = true, _IsTest = true },
					});
				},
			});
		}
		else
		{
			PopupManager.ShowPopupEx( new PopupInfo {
				popupType = PopupManager.POPUPTYPE.SETTINGS,
				arg = new POPUP_common_popup_setting.ARG { _IsFree = true, _IsTest = true },
			});
		}
	}

	private void OnButton_btn_testModeGuide(GameObject go)
	{
		POPUP_map_popup_guide.ARG arg = new POPUP_map_popup_guide.ARG();
		arg._guideType = POPUP_map_popup_guide.GUIDE_TYPE.LAB;
		arg._mapID = -1;
		
		PopupManager.ShowPopupEx( new PopupInfo {popupType = PopupManager.POPUPTYPE.MAP_POPUP_GUIDE, arg = arg });
	}
	
	private void OnButton_btn_mainStory(GameObject go)
	{
		// Main story always opens at main phase 1, whereas the event story uses the last main
		// phase from DataManager.
		GameGlobal.Instance()._storymodeInfo._selectedMainPhase = 1;
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE);
		Close();
	}

	private void OnButton_btn_subStory(GameObject go)
	{
		GameGlobal.Instance()._storymodeInfo._selectedMainPhase = DataManager.instance.GetLastStoryMainPhase();
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE_SUB);
		Close();
	}

	private void OnButton_btn_prev(GameObject go)
	{
		// BackButtonController::component
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_prev");

		// The back key and the prev button both end here; BackButtonController is called with the
		// same handler name before closing.
		Close();
	}

	private void OnButton_btn_close(GameObject go)
	{
		Close();
	}

	/// <summary>
	/// Common exit: hands this popup and its GameObject back to PopupManager.
	/// </summary>
	public void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}
}
