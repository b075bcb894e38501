/*
 * Shows one guild mission row with its description, reward icon and progress, plus one of three
 * buttons: receive, inactive, or a shortcut. Initialize rejects null, runs InitComponent once per
 * object, resets the request guard, and then fills the buttons, name, reward and progress. The
 * button and count widgets are properties that search the hierarchy on every access. The receive
 * handler sends the reward request, marks the mission as rewarded locally and plays effects. The
 * shortcut handler starts a guided move to the mission's shortcut target.
 */
using UnityEngine;
using GodLib;

public class ITEM_guild_popup_mission_list : MonoBehaviour
{
	#region Member
	/// <summary>
	/// Lets a reused row call Initialize again without rebinding listeners or re-initializing the
	/// icon instance.
	/// </summary>
	private bool _initComponent = false;
	private Comp _c = new Comp();
	/// <summary>
	/// Blocks repeated receive clicks until the next Initialize resets it.
	/// </summary>
	private bool _isOnRewardRequest = false;
	
	// arg
	public MissionInfo _missionInfo { get; private set; }
	#endregion
	
	#region UI
	/// <summary>
	/// These button properties run util.Find on each access rather than caching the result.
	/// </summary>
	GameObject _goBtnOn { get { return util.Find(this.gameObject, "btn/btn_on"); } }
	GameObject _goBtnOff { get { return util.Find(this.gameObject, "btn/btn_off"); } }
	GameObject _goBtnGo { get { return util.Find(this.gameObject, "btn/btn_go"); } }
	/// <summary>
	/// Reads from whichever of the go and off buttons matches the shortcut flag, since only that
	/// one is shown when receiving is not possible.
	/// </summary>
	MojitoLocalize _mllCount
	{
		get
		{
			if(_hasShortCut)
				return util.GetComponent<MojitoLocalize>(_goBtnGo, "count");
			
			return util.GetComponent<MojitoLocalize>(_goBtnOff, "count");
		}
	}
	MojitoLocalize _mllRemainTime
	{
		get
		{
			if(_hasShortCut)
				return util.GetComponent<MojitoLocalize>(_goBtnGo, "lblRemain", true);
			
			return util.GetComponent<MojitoLocalize>(_goBtnOff, "lblRemain", true);
		}
	}
	#endregion

	#region Extern
	/// <summary>
	/// The same test SetRewardBtn uses: progress reached and reward not yet taken.
	/// </summary>
	bool _canReceiveReward
	{
		get
		{
			if((_missionInfo.cval >= _missionInfo.complete.value) && (_missionInfo.rval == false))
				return true;
			
			return false;
		}
	}
	/// <summary>
	/// The shortcut value is cast to int, and any positive value counts as having a shortcut.
	/// </summary>
	bool _hasShortCut { get { return (int)_missionInfo.short_cut > 0; } }
	#endregion
	
	#region Initialize
	void InitComponent()
	{
		PrefabInstance pi = util.GetComponent<PrefabInstance>(this.gameObject, "PI_ICON");
		pi.Initialize();
		_c._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);
		_c._lblName = util.GetComponent<UILabel>(this.gameObject, "name");
		_c._lblDesc = util.GetComponent<UILabel>(this.gameObject, "des");
		
		UIEventListener.Get(util.Find(_goBtnOn, "background")).onClick = OnButton_btn_receive;
		UIEventListener.Get(util.Find(_goBtnGo, "background")).onClick = OnButton_btn_short_cut;
	}
	
	public void Initialize(MissionInfo missionInfo)
	{
		if(missionInfo == null)
		{
			MLog.LogError("missionInfo is null");
			return;
		}
		
		if(_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}
		
		transform.localScale = Vector3.one;
		
		_missionInfo = missionInfo;
		_isOnRewardRequest = false;
		
		SetRewardBtn();
		SetName();
		SetReward();
		SetCompleteValue();
	}
	
	/// <summary>
	/// The three buttons are mutually exclusive. For example, cval 5 with complete 5 and rval false
	/// shows only the receive button, while cval 3 with a shortcut of 0 shows only the off button.
	/// </summary>
	void SetRewardBtn()
	{
		bool btnOn = false;
		if((_missionInfo.cval >= _missionInfo.complete.value) && (_missionInfo.rval == false))
			btnOn = true;
		
		bool hasShortCut = (int)_missionInfo.short_cut > 0;
		
		_goBtnOn.SetActive(btnOn);
		_goBtnOff.SetActive(btnOn == false && hasShortCut == false);
		_goBtnGo.SetActive(btnOn == false && hasShortCut == true);
	}
	
	void SetName()
	{
		_c._lblName.text = MissionInfoHelper.Description(_missionInfo);
		if(_missionInfo.achieve != null)
		{
			// Appends the achievement message as a second line in an NGUI colour tag.
			_c._lblName.text += string.Format("\n[33CC99]{0}[-]", StringManager.Instance().GetString(_missionInfo.achieve.msg));
		}
	}
	
	void SetReward()
	{
		if(_missionInfo.reward == null)
		{
			MLog.LogError("Reward is NULL!! iid:" + _missionInfo.mission_seq + ", type:" + _missionInfo.mission_type);
			return;
		}

		_c._alltype.Initialize(_missionInfo.reward);
		
		_c._lblDesc.text = StringManager.Instance().GetItemCountString(_missionInfo.reward);
	}
	
	void SetCompleteValue()
	{
		if(_missionInfo.complete == null)
		{
			Debug.LogError("SetUI_Progressing complete is null!!");
			return;
		}
		
		long currValue;
		long completeValue;
		// The displayed pair comes from the helper, not directly from cval and complete.value.
		MissionInfoHelper.GetCompleteValue(_missionInfo, out currValue, out completeValue);
		_mllCount.Set(currValue, completeValue);
	}

	void PlayRewardEffect()
	{
		POPUP_guild_popup_mission popup = GUIManager.Instance.GetPopupRoot<POPUP_guild_popup_mission>();
		popup.PlayRewardEffect(util.Find(_goBtnOn, "eff").transform);
	}
	#endregion

	#region Action
	void OnButton_btn_receive(GameObject go)
	{
		if(_isOnRewardRequest == true)
			return;
		
		// Set before sending so that a second click in the same session returns early.
		_isOnRewardRequest = true;
		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(_missionInfo.key);
		// Marked locally right away, so _canReceiveReward reads false from here on.
		_missionInfo.rval = true;
		util.ShowMissionRewardToast(_missionInfo.reward);
		
		PlayRewardEffect();
	}
	
	void OnButton_btn_short_cut(GameObject go)
	{
		string description = MissionInfoHelper.Description(_missionInfo);

		DirectMoveManager.Instance.StartMove( DirectMoveManager.TYPE.GUIDE_SHORT_CUT, _missionInfo.short_cut, description );
	}
	#endregion
	
	/// <summary>
	/// Holds the components found once in InitComponent.
	/// </summary>
	class Comp
	{
		public ITEM_alltype_icon _alltype;
		public UILabel _lblName;
		public UILabel _lblDesc;
	}
}
