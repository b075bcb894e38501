/*
 * Draws one mission row with description, reward, progress text, a claim button and an optional
 * countdown. Awake looks up widgets, and Initialize stores the mission, snapshots its end time,
 * resets the claim guard and redraws. Update checks the countdown about once a second while the
 * timer is visible, and asks the open mission popup to refresh once time runs out. Claiming sends
 * the reward request, may send a megaphone, marks the mission rewarded and runs an effect
 * coroutine. Two seconds later that coroutine shows a toast, refreshes the popup and lobby icon,
 * and requests the mail list.
 */
using UnityEngine;
using System.Collections;
using GodLib;

public class ITEM_mission : MonoBehaviour 
{
	public	MissionInfo				_missionInfo { get; private set; }
	/// <summary>
	/// The end time is copied at Initialize, and the countdown uses this copy.
	/// </summary>
	private long					_expiredMission;
	UILabel							_lblDescription;
	UITexture						_txtrRewardItem;
	UILabel							_lblRewardCount;
	UILabel							_lblCompleteValue;
	GameObject						_goRewardAble;
	GameObject						_goRewardAbleEffect;
	GameObject						_goRewardReceviedEffect;
	GameObject						_goTimer;
	UILabel							_lblTimeCount;

	/// <summary>
	/// Seconds gathered since the last countdown update.
	/// </summary>
	float							fTime							= 0;
	/// <summary>
	/// Stops a second claim from the same row. Only Initialize resets it.
	/// </summary>
	private bool					_isClaimRewarded				= false;

	/// <summary>
	/// This cached wait of 2.0 seconds is reused by each reward effect run.
	/// </summary>
	WaitForSeconds					WaitForSeconds20f				= new WaitForSeconds(2.0f);

	void			Awake()
	{
		InitComponent();
	}
	
	void Update()
	{
		OnMissionTimer();
	}

	void			InitComponent()
	{
		_lblDescription					= util.GetComponent<UILabel>(gameObject, "lblDescription");
		_txtrRewardItem					= util.GetComponent<UITexture>(gameObject, "txtrRewardItem");
		_lblRewardCount					= util.GetComponent<UILabel>(gameObject, "rewardCount/lblRewardCount");
		_lblCompleteValue				= util.GetComponent<UILabel>(gameObject, "completeValue/Label");
		_goRewardAble					= util.Find(gameObject, "RewardAble");
		_goRewardAbleEffect				= util.Find(gameObject, "RewardAble/eff_label_item");
		_goRewardReceviedEffect			= util.Find(gameObject, "RewardAble/eff_label_item_click");
		UtilForNGUI.ButtonEventSet(this, "RewardAble", OnClaimReward);

		_goTimer						= util.Find(gameObject, "timer");
		_lblTimeCount					= util.GetComponent<UILabel>(gameObject, "timer/item_time/Label");
	}

	public void		Initialize(MissionInfo missionInfo)
	{
		_missionInfo					= missionInfo;
		_expiredMission					= _missionInfo.end_time;
		_isClaimRewarded				= false;

		Refresh();
	}
	
	void			Refresh()
	{
		SetUI_Description();
		SetUI_Reward();
		SetUI_CompleteValue();
		// SetUI_CompleteValue hides the reward effect and SetUI_RewardAble may turn it back on, so
		// this order must be kept.
		SetUI_RewardAble();
		
		SetUI_TimeCount();
	}

	void			SetUI_Reward()
	{
		if(_missionInfo.reward == null)
		{
			MLog.LogError("Reward is NULL!! iid:"+_missionInfo.iid +", type:"+_missionInfo.missionType);
			return;
		}

		string textureName					= StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_missionInfo.reward.reward_ItemType, _missionInfo.reward.reward_iteminfoID);
		UtilForNGUI.SetTexture2(_txtrRewardItem, textureName);
		_lblRewardCount.text				= StringManager.Instance().GetItemCountString(_missionInfo.reward);
	}

	void			SetUI_Description()
	{
		_lblDescription.text				= MissionInfoHelper.Description(_missionInfo);
		if(_missionInfo.achieve != null)
		{
			// Appends the achievement message on a new line, wrapped in NGUI color markup.
			_lblDescription.text += string.Format("\n[33CC99]{0}[-]", StringManager.Instance().GetString(_missionInfo.achieve.msg));
		}
	}

	void			SetUI_RewardAble()
	{
		_goRewardAble.SetActive(false);
		_goRewardAbleEffect.SetActive(false);
		
		// The claim button shows only when a complete condition exists, progress has reached its
		// value and the reward has not been taken.
		if(_missionInfo.complete != null && _missionInfo.cval >= _missionInfo.complete.value && _missionInfo.rval == false)
		{
			_goRewardAble.SetActive(true);
			_goRewardAbleEffect.SetActive(true);
		}
	}

	void			SetUI_TimeCount()
	{
		Define.MISSION_CATEGORY category	= _missionInfo.missionCategory;
		// Daily missions hide the timer. OnMissionTimer updates only a visible timer.
		if(category == Define.MISSION_CATEGORY.MC_DAILY)
		{
			_goTimer.SetActive(false);
		}
		else
		{
			_goTimer.SetActive(true);
		}
	}
	
	void OnMissionTimer()
	{
		//프레임마다 타이머 갱신이 되면 낭비를 심하게 많이 한다.
		fTime							= fTime + Time.deltaTime;
		// Time keeps adding up while the timer is hidden, so the first update after it is shown
		// can come at once.
		if(!_goTimer.activeSelf)
		{
			return;
		}
		
		if(fTime < 1.0f)
		{
			return;
		}
		// Reset to zero rather than reduced by one second, so any extra time is dropped. At about
		// 0.016 s a frame, an update happens about every 63 frames.
		fTime							= 0.0f;
		
		RefreshMission_Timer();
	}
	
	void			RefreshMission_Timer()
	{
		// Once remaining time is zero or below, the label still updates, and the mission popup is
		// refreshed on each tick while it stays open.
		long timeValue					= _expiredMission - TimeManager.GetCurrntUTCTime();
		string utcLocalization			= StringManager.Instance().GetSpecialString("HOTDEAL_TIME", StringManager.Instance().TimeToStr(timeValue));
		_lblTimeCount.text				= utcLocalization;

		if(timeValue <= 0)
		{
			POPUP_common_popup_mission_achievements popup	= PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MISSION) as POPUP_common_popup_mission_achievements;
			if(popup == null)
			{
				return;
			}

			popup.Refresh();
		}
	}

	void			SetUI_CompleteValue()
	{
		_goRewardAbleEffect.SetActive(false);
		
		if(_missionInfo.complete == null)
		{
			Debug.LogError("SetUI_Progressing complete is null!!");
			return;
		}
		
		MissionInfoHelper.SPECIAL_TYPE specialType	= MissionInfoHelper.SpecialType(_missionInfo.complete);
		if(specialType == MissionInfoHelper.SPECIAL_TYPE.None)
		{
			// Plain missions show progress against the target, for example "3 / 5".
			_lblCompleteValue.text	= string.Format("[86ec4a]{0}[-] [bbae8d]/ {1}[-]", _missionInfo.cval, _missionInfo.complete.value);
		}
		else if(specialType == MissionInfoHelper.SPECIAL_TYPE.TakeJoyWin)
		{
			//테이크조이 승리 1회.. 일 경우.. 
			int finalCount		= 0;
			// Shows 1 / 1 once progress reaches the target, otherwise 0 / 1.
			if(_missionInfo.cval >= _missionInfo.complete.value)
			{
				finalCount		= 1;
			}
			
			_lblCompleteValue.text	= string.Format("[86ec4a]{0}[-] [bbae8d]/ {1}[-]", finalCount, 1);
		}
		else if(specialType == MissionInfoHelper.SPECIAL_TYPE.Invalid_GoogleCalendarOnlyMegaphone)
		{
			//구글캘린더로 메가폰 사용(key3:3000,4000,6000)
			int aimCount		= 1;
			// Progress is capped at 1. The target is 1 for the three listed log keys and iValue
			// for any other key. For example, progress 5 with a target of 3 shows "1 / 3".
			long appliedCount	= _missionInfo.cval > 1 ? 1 : _missionInfo.cval;
			switch(_missionInfo.complete.key)
			{
			case Define.MISSION_LOG_TYPE.MLT_SKILL_CARD_TYPE:
			case Define.MISSION_LOG_TYPE.MLT_GET_GOODS_TYPE:
			case Define.MISSION_LOG_TYPE.MLT_SKILL_ENCHANT_ABILITY_ID:
				aimCount	= 1;
				break;
			default:
				aimCount	= _missionInfo.complete.iValue;
				break;
			}

			_lblCompleteValue.text	= string.Format("[86ec4a]{0}[-] [bbae8d]/ {1}[-]", appliedCount, aimCount);
		}
		else
		{
			//구글캘린더로 메가폰 사용(key3:3000,4000,6000) 를 제외한 나머지
			string colorStr	= "[FFFFFF]";
			int goalValue	= 1;
			int currentCount	= 0;
			// Any positive progress shows 1 / 1 and zero or less shows 0 / 1, always in white.
			if(_missionInfo.cval > 0)
			{
				currentCount	= goalValue;
			}
			
			_lblCompleteValue.text	= string.Format("{0}{1} / {2}[-]", colorStr, currentCount, goalValue);
		}
	}

	/// 미션 관련.
	private void	OnClaimReward(GameObject go)
	{
		if(_isClaimRewarded)
		{
			return;
		}

		_isClaimRewarded			= true;
		// The request is sent and OnRewarded runs right away. This method does not wait for a
		// reply.
		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(_missionInfo.key);

		// 메가폰보내기.
		if(_missionInfo.missionCategory == Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE)
		{
			ChatManager.Instance.SendMegaPhone(ChatManager.MEGAPHONE_TYPE.MISSION_CALENDAR_EVENT, _missionInfo);
		}

		OnRewarded();
	}
	
	void			OnRewarded()
	{
		// Unity's overloaded equality makes these checks true for a destroyed component or object.
		if(this == null)
		{
			return;
		}
		if(gameObject == null)
		{
			return;
		}
		
		_missionInfo.rval	= true;
		StartCoroutine(CoRewardReceviedEffect());
	}

	IEnumerator		CoRewardReceviedEffect()
	{
		_goRewardAbleEffect.SetActive(false);
		_goRewardReceviedEffect.SetActive(true);

		POPUP_common_popup_mission_achievements popup	= PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MISSION) as POPUP_common_popup_mission_achievements;
		if(popup != null)
		{
			// The popup's own wait is started before this row's 2-second wait.
			popup.StartCoroutineWaitRewardReceviedEffect();
		}

		yield return WaitForSeconds20f;
		
		// Checked again after the wait because the row may have been destroyed meanwhile.
		if(this == null)
		{
			yield break;
		}
		if(gameObject == null)
		{
			yield break;
		}

		PopupManager.ShowToastID("s1907", null);

		if(popup != null)
		{
			popup.Refresh();
		}

		GameGlobal.Instance()._missionManager.RefreshLobbyMissionRewardAbleIcon();
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
	}
}
