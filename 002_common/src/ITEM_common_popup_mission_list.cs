/*
 * Renders one row of the mission list popup: a mission's name, reward icon and text, a progress
 * count, and a button whose state (claim, go or neither) comes from the mission's completion and
 * shortcut fields. Initialize or InitializeVerifyEmail must run before anything else, since both
 * bind the child objects through InitComponent on first use, and every other member reads those
 * cached references or _missionInfo. A claim sends a reward request, marks the mission as received
 * locally and asks the owning mission popup to play an effect. A timer coroutine updates the
 * remaining time once per second and asks that popup to refresh when the end time passes.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;

public class ITEM_common_popup_mission_list : MonoBehaviour
{
	#region enum 정의

	/// <summary>
	/// Chooses which button group the row uses: PERIOD selects the timed group, NORMAL the regular
	/// one, and VERIFY_EMAIL turns the row into an email verification entry that is filled without
	/// mission data.
	/// </summary>
	public enum TYPE
	{
		NORMAL,
		PERIOD,
		VERIFY_EMAIL,
	}

	#endregion

	#region 변수

	private bool _initComponent = false;
	/// <summary>
	/// Set when a reward request is sent and cleared only by Initialize, so a row can send one
	/// claim per initialization.
	/// </summary>
	bool _isOnRewardRequest = false;

	/// <summary>
	/// Holds the child references found by InitComponent; they stay null until the first Initialize
	/// or InitializeVerifyEmail call.
	/// </summary>
	private class Comp
	{
		public GameObject _goBgNormal;
		public GameObject _goBgSpecial;
		public ITEM_alltype_icon _alltype;
		public GameObject _goLinkMission;
		public GameObject _goBtnTimeMission;
		public GameObject _goBtnNormalMission;
		public GameObject _goBtnVerifyEmail;
		public UILabel _lblName;
		public UILabel _lblDesc;
	}
	Comp _c = new Comp();

	public MissionInfo _missionInfo { get; private set; }
	public TYPE _type = TYPE.NORMAL;

	/// <summary>
	/// Only PERIOD selects the timed group; every other type, VERIFY_EMAIL included, resolves to
	/// the regular mission group.
	/// </summary>
	GameObject _goBtn
	{
		get
		{
			return _type == TYPE.PERIOD ? _c._goBtnTimeMission : _c._goBtnNormalMission;
		}
	}

	GameObject _goBtnOn
	{
		get { return util.Find(_goBtn, "btn_on"); }
	}

	GameObject _goBtnOff
	{
		get { return util.Find(_goBtn, "btn_off"); }
	}

	GameObject _goBtnGo
	{
		get { return util.Find(_goBtn, "btn_go"); }
	}

	/// <summary>
	/// The count label sits under btn_go when the row has a shortcut and under btn_off otherwise,
	/// so it follows whichever of those two buttons SetRewardBtn shows.
	/// </summary>
	MojitoLocalize _mllCount
	{
		get
		{
			if (_hasShortCut) return util.GetComponent<MojitoLocalize>(_goBtnGo, "count");
			return util.GetComponent<MojitoLocalize>(_goBtnOff, "count");
		}
	}

	MojitoLocalize _mllRemainTime
	{
		get
		{
			if (_hasShortCut) return util.GetComponent<MojitoLocalize>(_goBtnGo, "lblRemain", true);
			return util.GetComponent<MojitoLocalize>(_goBtnOff, "lblRemain", true);
		}
	}

	bool _canReceiveReward
	{
		get
		{
			if (_missionInfo.cval >= _missionInfo.complete.value && _missionInfo.rval == false) return true;
			return false;
		}
	}

	/// <summary>
	/// VERIFY_EMAIL counts as having a shortcut without reading _missionInfo, which that mode does
	/// not set.
	/// </summary>
	bool _hasShortCut
	{
		get
		{
			if (_type == TYPE.VERIFY_EMAIL) return true;
			return (int)_missionInfo.short_cut > 0;
		}
	}

	#endregion

	#region component init

	/// <summary>
	/// Looks up the icon prefab instance and the child objects by path, then wires the click
	/// handlers; the verify_email group gets only a shortcut handler, with no receive handler. The
	/// _initComponent flag keeps this to one run per object.
	/// </summary>
	private void InitComponent()
	{
		var pi = util.GetComponent<PrefabInstance>(gameObject, "PI_ICON");
		pi.Initialize();
		_c._alltype = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

		_c._goBgNormal = util.Find(gameObject, "normal_mission");
		_c._goBgSpecial = util.Find(gameObject, "special_mission");
		_c._goLinkMission = util.Find(gameObject, "continue");
		_c._goBtnTimeMission = util.Find(gameObject, "weekly_mission");
		_c._goBtnNormalMission = util.Find(gameObject, "mission");
		_c._goBtnVerifyEmail = util.Find(gameObject, "verify_email");

		_c._lblName = util.GetComponent<UILabel>(gameObject, "name");
		_c._lblDesc = util.GetComponent<UILabel>(gameObject, "des");

		UIEventListener.Get(util.Find(_c._goBtnNormalMission, "btn_on/background")).onClick = OnButton_btn_receive;
		UIEventListener.Get(util.Find(_c._goBtnNormalMission, "btn_go/background")).onClick = OnButton_btn_short_cut;

		UIEventListener.Get(util.Find(_c._goBtnTimeMission, "btn_on/background")).onClick = OnButton_btn_receive;
		UIEventListener.Get(util.Find(_c._goBtnTimeMission, "btn_go/background")).onClick = OnButton_btn_short_cut;

		UIEventListener.Get(util.Find(_c._goBtnVerifyEmail, "btn_go/background")).onClick = OnButton_btn_short_cut;
	}

	#endregion

	#region 초기화

	/// <summary>
	/// A null mission logs and returns before any state changes, so the row keeps whatever it
	/// showed before. Rows are reusable: each call resets the scale, type and request guard before
	/// the Set methods redraw everything.
	/// </summary>
	public void Initialize(MissionInfo missionInfo, bool isTimeMission)
	{
		if (missionInfo == null)
		{
			MLog.LogError("missionInfo is null");
			return;
		}
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		transform.localScale = Vector3.one;
		_missionInfo = missionInfo;
		_type = isTimeMission ? TYPE.PERIOD : TYPE.NORMAL;
		_isOnRewardRequest = false;

		SetRewardBtn();
		SetName();
		SetReward();
		SetCompleteValue();
	}

	/// <summary>
	/// Fills the row from GameGlobal's verify-email reward instead of a MissionInfo and shows
	/// progress as 0 of 1; _missionInfo is left unchanged.
	/// </summary>
	public void InitializeVerifyEmail()
	{
		if (!_initComponent)
		{
			InitComponent();
			_initComponent = true;
		}

		transform.localScale = Vector3.one;

		_type = TYPE.VERIFY_EMAIL;

		_c._lblName.text = StringManager.Instance().GetString("mission_email_desc");
		var ve = GameGlobal.Instance()._verifyEmail;
		_c._alltype.Initialize(ve.itemType, ve.itemInfoID, -1);
		_c._lblDesc.text = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)ve.itemType, ve.itemValue, ve.itemInfoID, false);
		_mllCount.Set(0, 1);

		_c._goBtnNormalMission.SetActive(false);
		_c._goBtnTimeMission.SetActive(false);
		_c._goBtnVerifyEmail.SetActive(true);

		_goBtnOn.SetActive(false);
		_goBtnOff.SetActive(false);
		_goBtnGo.SetActive(true);

		_c._goLinkMission.SetActive(false);
		_c._goBgNormal.SetActive(true);
		_c._goBgSpecial.SetActive(false);
	}

	#endregion

	#region set reward btn

	void SetRewardBtn()
	{
		bool hasBtnOn = false;
		// This check is the same as _canReceiveReward, plus a null check on complete. A claimable
		// mission shows btn_on even when it has a shortcut.
		if (_missionInfo.complete != null && _missionInfo.cval >= _missionInfo.complete.value && _missionInfo.rval == false)
		{
			hasBtnOn = true;
		}

		bool hasShortCut = (int)_missionInfo.short_cut > 0; // 바로가기 아이콘
		_c._goBtnNormalMission.SetActive(_type == TYPE.NORMAL);
		_c._goBtnTimeMission.SetActive(_type == TYPE.PERIOD);
		_c._goBtnVerifyEmail.SetActive(false);

		_goBtnOn.SetActive(hasBtnOn);
		// At most one of the three buttons is shown: btn_on wins, otherwise btn_go if there is a
		// shortcut, otherwise btn_off. For example, a claimed mission with short_cut 0 has
		// hasBtnOn false and shows btn_off.
		_goBtnOff.SetActive(!hasBtnOn && !hasShortCut);
		_goBtnGo.SetActive(!hasBtnOn && hasShortCut);

		// 이어지는 미션
		var isLink = _missionInfo.mission_category == Define.MISSION_CATEGORY.MC_LINK || _missionInfo.mission_category == Define.MISSION_CATEGORY.MC_SPECIAL_LINK;
		_c._goLinkMission.SetActive(isLink);

		// A display_order of zero selects the normal background; any other value selects the
		// special one.
		bool isNormal = _missionInfo.display_order == 0;
		_c._goBgNormal.SetActive(isNormal);
		_c._goBgSpecial.SetActive(!isNormal);

		// Stopping the coroutine by name first keeps a reused row from running two timers after a
		// second Initialize.
		StopCoroutine("Co_RemainTime");
		StartCoroutine("Co_RemainTime");
	}

	/// <summary>
	/// Only NORMAL rows refresh the mission popup when their timer runs out; PERIOD rows just stop
	/// ticking.
	/// </summary>
	void RefreshOwner()
	{
		if (_type == TYPE.NORMAL)
		{
			var missionPopup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mission>();
			missionPopup.Refresh();
		}
	}

	System.Collections.IEnumerator Co_RemainTime()
	{
		while (true)
		{
			// The difference between end_time and the current UTC time drives both the label and
			// the exit. For example, if end_time equals the current time, remainTime is 0, so the
			// label is written one last time, the owner is refreshed and the loop ends.
			long remainTime = _missionInfo.end_time - TimeManager.GetCurrntUTCTime();
			string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);

			if (_mllRemainTime != null)
			{
				_mllRemainTime.Set(strRemainTime);
			}

			if (remainTime <= 0)
			{
				//time end
				RefreshOwner();
				yield break;
			}

			yield return new WaitForSeconds(1f);
		}
	}

	#endregion

	#region set

	/// <summary>
	/// The achievement message, when present, is appended on a second line inside an NGUI color
	/// tag.
	/// </summary>
	void SetName()
	{
		_c._lblName.text = MissionInfoHelper.Description(_missionInfo);

		if (_missionInfo.achieve != null)
		{
			_c._lblName.text += string.Format("\n[33CC99]{0}[-]", StringManager.Instance().GetString(_missionInfo.achieve.msg));
		}
	}

	void SetReward()
	{
		if (_missionInfo.reward == null)
		{
			MLog.LogError("Reward is NULL!! iid:" + _missionInfo.mission_seq + ", type:" + _missionInfo.mission_type);
			return;
		}

		_c._alltype.Initialize(_missionInfo.reward);
		_c._lblDesc.text = StringManager.Instance().GetItemCountString(_missionInfo.reward, true);
	}

	void SetCompleteValue()
	{
		if (_missionInfo.complete == null)
		{
			Debug.LogError("SetUI_Progressing complete is null!!");
			return;
		}

		long cur_cnt;
		long complete_cnt;
		// Supplies the current and target counts that appear as the progress pair on the count
		// label.
		MissionInfoHelper.GetCompleteValue(_missionInfo, out cur_cnt, out complete_cnt);

		_mllCount.Set(cur_cnt, complete_cnt);
	}

	#endregion

	void PlayRewardEffect()
	{
		var missionPopup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mission>();
		missionPopup.PlayRewardEffect(util.Find(_goBtnOn, "eff").transform);
	}

	#region btn event

	/// <summary>
	/// The button state is not redrawn here; rval is changed on the shared MissionInfo, so a later
	/// Initialize with the same object shows the mission as received.
	/// </summary>
	void OnButton_btn_receive(GameObject go)
	{
		if (_isOnRewardRequest) return; // 중복 호출 방지

		_isOnRewardRequest = true;
		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(_missionInfo.key);

		// 팝업을 닫지 않고 보상을 받으면 ItemCount가 늦게 보인다;
		// 임시로 패킷 보내자마자 ItemCount를 날림
		_missionInfo.rval = true;

		PlayRewardEffect();
	}

	/// <summary>
	/// In verify-email mode this builds a page address from the URL template, an AES-encrypted
	/// account sequence and the URL-escaped nickname, then opens it in the system browser. Other
	/// types pass the mission's shortcut and description to DirectMoveManager.
	/// </summary>
	void OnButton_btn_short_cut(GameObject go)
	{
		if (_type == TYPE.VERIFY_EMAIL)
		{
			string s = BuildSetting._isChina ? "fw" : "god";
			string a = DradevoCrypto.AESEncrypt(GameGlobal.Instance()._account_Seq.ToString());
			string n = WWW.EscapeURL(Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName), System.Text.Encoding.UTF8);
			string url_old = DataManager.instance.GetUrl(Define.eURL_TYPE.VERIFY_EMAIL);
			string url_verifyemail = StringManager.Instance().GetSpecialString(url_old, s, a, n);
			Application.OpenURL(url_verifyemail);
			MLog.Log(url_verifyemail);
			return;
		}

		var desc = MissionInfoHelper.Description(_missionInfo);
		DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.GUIDE_SHORT_CUT, _missionInfo.short_cut, desc);
	}

	#endregion
}
