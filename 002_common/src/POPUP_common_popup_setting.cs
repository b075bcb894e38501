/*
 * Drives a setting popup with four step panels, which are attached as components at start-up and
 * given this popup as their owner. OnInitialized hides every step and then picks what to show from
 * the ARG passed in: step 0 for the map or guild view, or a saved step when the popup is reopened
 * from the instance popup or its test-mode variant. ShowInstancePopup packs the current step and
 * each step's type and selection into that popup's argument and then closes this one.
 * ShowByInstancePopup and ShowByInstancePopupTestMode read the same fields back, so the two sides
 * must stay in step. The bottom area shows today's skill cards or buff event with a countdown that
 * updates once a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class POPUP_common_popup_setting : POPUP_Base
{
	/// <summary>
	/// Wraps a button object with the names of its show and hide clips; each Play method plays that
	/// clip on the object's Animation component.
	/// </summary>
	public class Btn
	{
		public GameObject _Go;
		public string _HideAni;
		public string _ShowAni;
		public int _Index;

		public void PlayHide()
		{
			_Go.GetComponent<Animation>().Play(_HideAni);
		}

		public void PlayShow()
		{
			_Go.GetComponent<Animation>().Play(_ShowAni);
		}
	}

	/// <summary>
	/// Open arguments. The flags choose which branch OnInitialized takes, and the two nested ARG
	/// objects carry saved state when the popup returns from an instance popup.
	/// </summary>
	public class ARG
	{
		public bool _IsFree;
		public bool _IsTest;
		public bool _IsGuild;
		public bool _IsInstancePopup;
		public bool _IsInstanceTestModePopup;
		public POPUP_common_popup_instance.ARG _InstancePopupArg;
		public POPUP_common_popup_instance_testmode.ARG _instancePopup_TestModeArg;
	}

	public ARG _Arg;

	public GUIPopupSettingStep0 _Step0;
	public GUIPopupSettingStep1 _Step1;
	public GUIPopupSettingStep2 _Step2;
	public GUIPopupSettingStep3 _Step3;

	int _curStep;
	/// <summary>
	/// Step index, 0 to 3, that OnButton_btn_prev walks back from and ShowInstancePopup saves; a
	/// value outside that range makes the back button do nothing.
	/// </summary>
	public int _CurStep
	{
		get { return _curStep; }
		set { _curStep = value; }
	}

	void InitComponent()
	{
		// The step components are added here at run time, and each one receives this popup before
		// any step is shown.
		_Step0 = util.Find(this.gameObject, "Anchor/step0").AddComponent<GUIPopupSettingStep0>();
		_Step1 = util.Find(this.gameObject, "Anchor/step1").AddComponent<GUIPopupSettingStep1>();
		_Step2 = util.Find(this.gameObject, "Anchor/step2").AddComponent<GUIPopupSettingStep2>();
		_Step3 = util.Find(this.gameObject, "Anchor/step3").AddComponent<GUIPopupSettingStep3>();

		_Step0.Initialize(this);
		_Step1.Initialize(this);
		_Step2.Initialize(this);
		_Step3.Initialize(this);

		GameObject go;
		go = util.Find(this.gameObject, "Anchor/btn_close");
		UIEventListener.Get(go).onClick = OnButton_btn_close;

		go = util.Find(this.gameObject, "Anchor/btn_prev");
		UIEventListener.Get(go).onClick = OnButton_btn_prev;

		UIEventListener.Get( util.Find( this.gameObject, "AnchorBottom/today_skill/btn_guide")).onClick = OnButton_btn_todaySkillCardInfo;

		// The hardware back button goes to the previous-step handler, not to close.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_prev");
	}

	public override void OnInitialized()
	{
		base.OnInitialized();

		InitComponent();

		// arg must be an ARG; any other value leaves _Arg null, and the flag checks below throw.
		_Arg = _PopupInfo.arg as ARG;

		_Step0.gameObject.SetActive(false);
		_Step1.gameObject.SetActive(false);
		_Step2.gameObject.SetActive(false);
		_Step3.gameObject.SetActive(false);

		GameGlobal.Instance().isHost = true;
		// The newbie tip starts hidden and is turned on below only on the default map path.
		util.Find(_Step0.gameObject, "step0_map/grid/pivot_left/newbe_oiriginal").SetActive(false);

		// The first matching flag wins: instance popup, then test-mode instance popup, then guild,
		// then the default map view.
		if (_Arg._IsInstancePopup)
		{
			ShowByInstancePopup(_Arg._InstancePopupArg);
		}
		else if (_Arg._IsInstanceTestModePopup)
		{
			ShowByInstancePopupTestMode(_Arg._instancePopup_TestModeArg);
			SetTodaySkillInfo();
		}
		else if (_Arg._IsGuild)
		{
			_Step0.gameObject.SetActive(true);
			_Step0.Show(GUIPopupSettingStep0.TYPE.GUILD);
		}
		else
		{
			// The tip shows only while the player's level is below the data-defined threshold and
			// the popup was not opened as free or test.
			if (GameGlobal.Instance().GetMyLevel() < DataManager.instance.GetUiDefineValue(UIDefine.TYPE.NEWBE_ORIGINAL_TIP) &&
				_Arg._IsFree == false &&
				_Arg._IsGuild == false &&
				_Arg._IsTest == false)
			{
				util.Find(_Step0.gameObject, "step0_map/grid/pivot_left/newbe_oiriginal").SetActive(true);
			}

			_Step0.gameObject.SetActive(true);
			_Step0.Show(GUIPopupSettingStep0.TYPE.MAP);


			SetTodaySkillInfo();
		}
	}

	#region Instance Popup

	/// <summary>
	/// 인스턴스 던전 팝업 띄움(최초 정보 셋팅)
	/// </summary>
	/// <param name="arg"></param>
	private void ShowByInstancePopup(POPUP_common_popup_instance.ARG arg)
	{
		//이동 했던 위치 저장
		_curStep = arg._SettingPopupStep;
		// Each step's type and selection are copied back from the values ShowInstancePopup saved.
		// _Arg is replaced by the original open arguments, so later flag checks see those.
		_Step0._Type = arg._Step0Type;
		_Step0._SelectType = arg._Step0SelectType;
		_Step1._Type = arg._Step1Type;
		_Step1._SelectType = arg._Step1SelectType;
		_Step2._Type = arg._Step2Type;
		_Step3._Type = arg._Step3Type;
		_Arg = arg._SettingPopupArg;

		// Only the saved step's panel is shown; steps 1 to 3 also refresh the today-skill area,
		// and step 0 does not.
		if (arg._SettingPopupStep == 0)
		{
			_Step0.Show(_Step0._Type);
		}
		else if (arg._SettingPopupStep == 1)
		{
			_Step1.Show(_Step1._Type);
			SetTodaySkillInfo();
		}
		else if (arg._SettingPopupStep == 2)
		{
			_Step2.Show(_Step2._Type);
			SetTodaySkillInfo();
		}
		else if (arg._SettingPopupStep == 3)
		{
			_Step3.Show(_Step3._Type);
			SetTodaySkillInfo();
		}
	}

	/// <summary>
	/// Restores state the same way as ShowByInstancePopup but from the test-mode argument; no step
	/// refreshes the today-skill area here, because OnInitialized does that after this call.
	/// </summary>
	private void ShowByInstancePopupTestMode(POPUP_common_popup_instance_testmode.ARG arg)
	{
		//이동 했던 위치 저장
		_curStep = arg._SettingPopupStep;
		_Step0._Type = arg._Step0Type;
		_Step0._SelectType = arg._Step0SelectType;
		_Step1._Type = arg._Step1Type;
		_Step1._SelectType = arg._Step1SelectType;
		_Step2._Type = arg._Step2Type;
		_Step3._Type = arg._Step3Type;
		_Arg = arg._SettingPopupArg;

		if (arg._SettingPopupStep == 0)
		{
			_Step0.Show(_Step0._Type);
		}
		else if (arg._SettingPopupStep == 1)
		{
			_Step1.Show(_Step1._Type);
		}
		else if (arg._SettingPopupStep == 2)
		{
			_Step2.Show(_Step2._Type);
		}
		else if (arg._SettingPopupStep == 3)
		{
			_Step3.Show(_Step3._Type);
		}
	}



	/// <summary>
	/// 하단 '입장' 버튼 클릭시, show instance popup
	/// </summary>
	/// <param name="isHost"></param>
	/// <param name="isTest"></param>
	public void ShowInstancePopup(bool isHost = false, bool isTest = false)
	{
		if (isTest) //파쿠르 레이스일 경우
		{
			// Both branches save the same state; only the argument type and the popup type opened
			// differ.
			POPUP_common_popup_instance_testmode.ARG arg = new POPUP_common_popup_instance_testmode.ARG();
			arg._SettingPopupStep = _CurStep;
			arg._Step0Type = _Step0._Type;
			arg._Step0SelectType = _Step0._SelectType;
			arg._Step1Type = _Step1._Type;
			arg._Step1SelectType = _Step1._SelectType;
			arg._Step2Type = _Step2._Type;
			arg._Step3Type = _Step3._Type;
			arg._SettingPopupArg = _Arg;

			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.TEST_MODE_SETTING, arg = arg });

			// The newly shown popup is looked up by type and initialised with the current grade
			// type and the host flag; if it is not found, it is left uninitialised.
			POPUP_common_popup_instance_testmode popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.TEST_MODE_SETTING) as POPUP_common_popup_instance_testmode;
			if (popup != null)
			{
				popup.Initialize(GameGlobal.Instance().currentGradeType, false, isHost);
			}
		}
		else
		{
			POPUP_common_popup_instance.ARG arg = new POPUP_common_popup_instance.ARG();
			arg._SettingPopupStep = _CurStep;
			arg._Step0Type = _Step0._Type;
			arg._Step0SelectType = _Step0._SelectType;
			arg._Step1Type = _Step1._Type;
			arg._Step1SelectType = _Step1._SelectType;
			arg._Step2Type = _Step2._Type;
			arg._Step3Type = _Step3._Type;
			arg._SettingPopupArg = _Arg;

			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM, arg = arg });

			POPUP_common_popup_instance popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.BUY_INSTANCE_ITEM) as POPUP_common_popup_instance;
			if (popup != null)
			{
				popup.Initialize(GameGlobal.Instance().currentGradeType, false, isHost);
			}
		}
		// This popup closes after handing its state over, so reopening depends on the saved ARG.
		Close();
	}

	#endregion Instance Popup

	#region Set 함수
	public void SetCurGradeType(Define.PLAY_TYPE playType)
	{
		// Stores the play type in the global game state rather than on this popup.
		GameGlobal.Instance().SetCurGradeType(playType);
	}

	public void Close()
	{
		PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
	}

	#endregion Set 함수

	#region Button
	void OnButton_btn_prev(GameObject go)
	{
		// Re-registers the back-button handler on every press before moving back a step.
		BackButtonController.instance.SetComponentEvent(this, "OnButton_btn_prev");
		// Each branch hides the current panel and shows the previous one with its saved type; from
		// step 0 the popup closes.
		if (_CurStep == 3)
		{
			_Step3.Hide();
			_Step2.Show(_Step2._Type);
		}
		else if (_CurStep == 2)
		{
			_Step2.Hide();
			_Step1.Show(_Step1._Type);
		}
		else if (_CurStep == 1)
		{
			_Step1.Hide();
			GameGlobal.AgitData agit = GameGlobal.Instance()._agitData;
			// From step 1, the popup closes instead of returning to step 0 when the agit data
			// marks a guild match with a positive guest account sequence.
			if (agit._isGuildMatch && agit._guestAcountSeq > 0)
			{
				Close();
			}
			else
			{
				_Step0.Show(_Step0._Type);
			}
		}
		else if (_CurStep == 0)
		{
			Close();
		}
	}

	void OnButton_btn_close(GameObject go)
	{
		Close();
	}

	#endregion Button

	#region AI가이드툴
	IEnumerator GuideShortCut_AI()
	{
		_Step0.OnButton_btn_1(null);
		while (_Step0.IsProcess)
		{
			yield return null;
		}
	}

	public void StartGuideShortCut_AI()
	{
		MLog.LogError("Change in StoryMode");
	}

	#endregion AI가이드툴

	/// <summary>
	/// 오늘의버프 이벤트 정보 보여주기
	/// </summary>
	public void SetTodayBuffInfo()
	{
		GameObject goTodayBuff = util.Find(this.gameObject, "AnchorBottom/today_buff");
		if (goTodayBuff == null)
		{
			MLog.LogError("fail to find today_buff GameObject");
			return;
		}
		// The buff entry comes from data keyed by today's event; an unknown event logs an error
		// and leaves the panel as it was.
		Define.DAY_BUFF_EVENT buffEvent = GameGlobal.Instance().todayBuffEvent;
		TodayBuffEventInfo buffInfo = DataManager.instance.GetTodayBuffEventInfo(buffEvent);
		if (buffInfo == null)
		{
			MLog.LogError("Invalid TodayBuffEvent:" + buffEvent);
			return;
		}
		//계절 이벤트 표시 여부 설정
		GameObject goSeasonIcon = util.Find(goTodayBuff, "ico_season");
		if (goSeasonIcon != null)
		{
			// The season icon shows only when the entry's seasonBuffEvent is nonzero.
			goSeasonIcon.SetActive(buffInfo.seasonBuffEvent != 0);
		}
		//이벤트 아이콘 설정
		UITexture texTodayBuff = util.GetComponent<UITexture>(goTodayBuff, "ico_today_buff");
		if (texTodayBuff != null)
		{
			texTodayBuff.mainTexture = ResourceManager.Load("Sprite" + buffInfo.textureName) as Texture;
		}
		//이벤트 제목 표시
		UILabel lbTitle = util.GetComponent<UILabel>(goTodayBuff, "label_title");
		if (lbTitle != null)
		{
			lbTitle.text = StringManager.Instance().GetString(buffInfo.titleIndex);
		}
		//이벤트 설명 표시
		UILabel lbDesc = util.GetComponent<UILabel>(goTodayBuff, "label_desc");
		if (lbDesc != null)
		{
			lbDesc.text = StringManager.Instance().GetString(buffInfo.descIndex);
		}
		//이벤트 남은 시간 표시 Start
		StopCoroutine("DoTimer");
		// Stopping by name first keeps a single countdown running. SetTodaySkillInfo uses the same
		// coroutine name, so calling either method replaces the other's timer.
		StartCoroutine("DoTimer", util.GetComponent<UILabel>(goTodayBuff, "time/Label_time"));
		//이벤트 남은 시간 표시 End
	}

	/// <summary>
	/// 오늘의 스킬 정보 설정
	/// </summary>
	public void SetTodaySkillInfo()
	{
		GameObject goBase = util.Find(this.gameObject, "AnchorBottom/today_skill");
		if (goBase == null)
		{
			MLog.LogError("fail to find today_skill GameObject");
			return;
		}
		// The panel is shown and its countdown started before any check below can return early.
		goBase.SetActive(true);
		StopCoroutine("DoTimer");
		StartCoroutine("DoTimer", util.GetComponent<UILabel>(goBase, "time/Label_time"));
		GameObject goTodaySkill = util.Find(goBase, "skill");
		if(goTodaySkill == null)
		{
			return;
		}
		//today_skill의 invaild text
		GameObject goLabelEmpty = util.Find(goTodaySkill, "label_empty");
		//자세히 보기 버튼 
		GameObject goDetailButton = util.Find(this.gameObject, "AnchorBottom/today_skill/btn_guide");
		//설정된 오늘의 스킬 설정 정보
		int todaySkillSetting = GameGlobal.Instance().todaySkillSetting;

		// A setting of -1 shows the empty label and hides the detail button; the data lookup below
		// still runs afterwards.
		if (todaySkillSetting == -1)
		{
			if (goLabelEmpty != null)
			{
				goLabelEmpty.SetActive(true);
			}

			if (goDetailButton != null)
			{
				goDetailButton.SetActive(false);
			}
		}

		TODAY_SKILL_CARD_INFO info = DataManager.instance.GetTodaySkillCardInfo(todaySkillSetting);

		if (info == null)
		{
			if (goLabelEmpty != null)
			{
				goLabelEmpty.SetActive(true);
			}

			if (goDetailButton != null)
			{
				goDetailButton.SetActive(false);
			}

			MLog.LogError("Invalid TODAY_SKILL_CARD_INFO:" + todaySkillSetting);
			return;
		}

		// An onOff of -1 keeps the empty state and returns before any cards are built.
		if (info.onOff == -1)
		{
			if (goLabelEmpty != null)
			{
				goLabelEmpty.SetActive(true);
			}

			if (goDetailButton != null)
			{
				goDetailButton.SetActive(false);
			}

			return;
		}

		if (goLabelEmpty != null)
		{
			goLabelEmpty.SetActive(false);
		}

		if (goDetailButton != null)
		{
			goDetailButton.SetActive(true);
		}


		GameObject goSkillCardDetailSrcObj = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

		//스킬카드 개수
		int iSkillCount = 0;

		// Entries of -1 are skipped, and the count picks the layout child. For example, {12, 30,
		// -1} counts 2 and selects "Skill_02".
		for (int i = 0; i < info.skillCardIndex.Length; i++)
		{
			if (info.skillCardIndex[i] == -1)
				continue;

			iSkillCount++;
		}

		string strObjName = string.Format("Skill_0{0}", iSkillCount);
		GameObject goSkillParent = util.Find(goTodaySkill, strObjName);

		if (goSkillParent != null)
		{
			// One card goes in the centre, two go left then right, and three fill centre, left and
			// right in array order; any other count builds nothing.
			if (iSkillCount == 1)
			{
				GameObject goCenter = util.Find(goSkillParent, "center");
				SetDaySkillCard(goSkillCardDetailSrcObj, goCenter.transform, info.skillCardIndex[0]);
			}
			else if (iSkillCount == 2)
			{
				GameObject goLeft = util.Find(goSkillParent, "left");
				SetDaySkillCard(goSkillCardDetailSrcObj, goLeft.transform, info.skillCardIndex[0]);
				GameObject goRight = util.Find(goSkillParent, "right");
				SetDaySkillCard(goSkillCardDetailSrcObj, goRight.transform, info.skillCardIndex[1]);
			}
			else if (iSkillCount == 3)
			{
				GameObject goCenter = util.Find(goSkillParent, "center");
				SetDaySkillCard(goSkillCardDetailSrcObj, goCenter.transform, info.skillCardIndex[0]);
				GameObject goLeft = util.Find(goSkillParent, "left");
				SetDaySkillCard(goSkillCardDetailSrcObj, goLeft.transform, info.skillCardIndex[1]);
				GameObject goRight = util.Find(goSkillParent, "right");
				SetDaySkillCard(goSkillCardDetailSrcObj, goRight.transform, info.skillCardIndex[2]);
			}
		}

		UILabel lbTitle = util.GetComponent<UILabel>(goBase, "ico_today_skill/lb_title");
		if (lbTitle != null)
		{
			lbTitle.text = StringManager.Instance().GetString("today_skillcard_title");
		}
	}

	/// <summary>
	/// Instantiates one large skill-card item under root on root's layer and initialises it with a
	/// card built from the skill id and seq -1; an id of -1 adds nothing.
	/// </summary>
	private void SetDaySkillCard(GameObject goSrcObj, Transform root, int skillId)
	{
		if (skillId == -1)
			return;

		GameObject go = ResourceManager.Instantiate(goSrcObj, root, root.gameObject.layer);
		ITEM_skillcard_large_list tr = go.AddComponent<ITEM_skillcard_large_list>();
		ITEM_SKILLCARD info = DataManager.instance._itemSkillCardMap[skillId];
		SkillCard card = SkillCard.Create(new USER_ITEM_SKILL { seq = -1, iteminfo_skill_ID = skillId });
		tr.Initialize(card);
	}



	/// <summary>
	/// Once a second, recomputes the remaining time from the buff event's limit time and the
	/// current UTC time and writes it to the label; it ends after writing a value of zero or less.
	/// </summary>
	IEnumerator DoTimer(UILabel uiLabelTime)
	{
		long expiredTime = GameGlobal.Instance().todayBuffEventLimitTime;
		while (true)
		{
			long remainTime = expiredTime - TimeManager.GetCurrntUTCTime();
			uiLabelTime.text = StringManager.Instance().TimeToStrHMS(remainTime);
			if (remainTime <= 0)
				yield break;
			yield return new WaitForSeconds(1.0f);
		}
	}

	void OnButton_btn_todaySkillCardInfo(GameObject go)
	{

		// Opens the today's skill card popup with no argument.
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.TODAY_SKILLCARD });
	}
};
