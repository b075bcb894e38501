/*
 * Runs the third step of the settings popup, which picks a player count in one of three panels:
 * individual invite, individual random or team invite. Show records step 3 and activates the panel
 * for the given TYPE. Every count button, in every panel, routes through ProcessButtonClick into
 * one coroutine, which uses _Type to map the count to a PLAY_TYPE on the owner. For the invite
 * panels it also configures the room and account, then hides the other buttons and waits for the
 * select animation. Finally it opens the owner's instance popup and hides this step.
 */
using UnityEngine;
using System.Collections;


//========================
//
//
//========================
public class GUIPopupSettingStep3 : MonoBehaviour
{
	public enum TYPE
	{
		INDIVISUAL_INVITE,
		INDIVISUAL_RANDOM,
		TEAM_INVITE,
		INITIALIZE,
	}

	public GUIPopupSettingStep3.TYPE _Type;

	POPUP_common_popup_setting	_owner;

	GameObject					_goIndivisualInvite;
	GameObject					_goIndivisualRandom;
	GameObject					_goTeamInvite;

	/// <summary>
	/// Pairs a button object with the name of its hide clip; PlayHide plays that clip on the
	/// object's Animation component.
	/// </summary>
	class Btn
	{
		public GameObject	_Go;
		public string		_HideAni;
		public void PlayHide() { _Go.GetComponent<Animation>().Play(_HideAni); }
	}

	Btn _btnIndivisualInviteUser2	= new Btn();
	Btn _btnIndivisualInviteUser3	= new Btn();
	Btn _btnIndivisualInviteUser4	= new Btn();

	Btn _btnIndivisualRandomUser2	= new Btn();
	Btn _btnIndivisualRandomUser3	= new Btn();
	Btn _btnIndivisualRandomUser4	= new Btn();
	Btn _btnIndivisualRandomRandom	= new Btn();

	/// <summary>
	/// The team panel has only 2- and 4-player buttons, so a count of 3 has no team mapping.
	/// </summary>
	Btn _btnTeamInviteUser2			= new Btn();
	Btn _btnTeamInviteUser4			= new Btn();

	//=====================================================
	//
	//=====================================================

	void InitComponent()
	{
		_goIndivisualInvite	= util.Find(gameObject, "step3_indivisual_invite", false);
		_goIndivisualRandom	= util.Find(gameObject, "step3_indivisual_random", false);
		_goTeamInvite		= util.Find(gameObject, "step3_team_invite", false);

		_btnIndivisualInviteUser2._Go		= util.Find(gameObject, "step3_indivisual_invite/btn_2player", false);
		_btnIndivisualInviteUser3._Go		= util.Find(gameObject, "step3_indivisual_invite/btn_3player", false);
		_btnIndivisualInviteUser4._Go		= util.Find(gameObject, "step3_indivisual_invite/btn_4player", false);

		_btnIndivisualRandomUser2._Go		= util.Find(gameObject, "step3_indivisual_random/btn_2player", false);
		_btnIndivisualRandomUser3._Go		= util.Find(gameObject, "step3_indivisual_random/btn_3player", false);
		_btnIndivisualRandomUser4._Go		= util.Find(gameObject, "step3_indivisual_random/btn_4player", false);
		_btnIndivisualRandomRandom._Go		= util.Find(gameObject, "step3_indivisual_random/btn_random", false);

		_btnTeamInviteUser2._Go				= util.Find(gameObject, "step3_team_invite/btn_2player", false);
		_btnTeamInviteUser4._Go				= util.Find(gameObject, "step3_team_invite/btn_4player", false);

		// Every button uses the same hide clip name.
		_btnIndivisualInviteUser2._HideAni	= "btn_out";
		_btnIndivisualInviteUser3._HideAni	= "btn_out";
		_btnIndivisualInviteUser4._HideAni	= "btn_out";

		_btnIndivisualRandomUser2._HideAni	= "btn_out";
		_btnIndivisualRandomUser3._HideAni	= "btn_out";
		_btnIndivisualRandomUser4._HideAni	= "btn_out";
		_btnIndivisualRandomRandom._HideAni = "btn_out";

		_btnTeamInviteUser2._HideAni		= "btn_out";
		_btnTeamInviteUser4._HideAni		= "btn_out";

		// The same handlers serve several panels; _Type, set in Show, is what tells the coroutine
		// which panel was clicked.
		UIEventListener.Get(_btnIndivisualInviteUser2._Go).onClick = OnButton_btn_user_2;
		UIEventListener.Get(_btnIndivisualInviteUser3._Go).onClick = OnButton_btn_user_3;
		UIEventListener.Get(_btnIndivisualInviteUser4._Go).onClick = OnButton_btn_user_4;

		UIEventListener.Get(_btnIndivisualRandomUser2._Go).onClick	= OnButton_btn_user_2;
		UIEventListener.Get(_btnIndivisualRandomUser3._Go).onClick	= OnButton_btn_user_3;
		UIEventListener.Get(_btnIndivisualRandomUser4._Go).onClick	= OnButton_btn_user_4;
		UIEventListener.Get(_btnIndivisualRandomRandom._Go).onClick	= OnButton_btn_user_random;

		UIEventListener.Get(_btnTeamInviteUser2._Go).onClick = OnButton_btn_user_2;
		UIEventListener.Get(_btnTeamInviteUser4._Go).onClick = OnButton_btn_user_4;
	}

	public void Initialize(POPUP_common_popup_setting owner)
	{
		_owner = owner;
		InitComponent();
	}

	public void Show(GUIPopupSettingStep3.TYPE type)
	{
		// All panels are hidden, then at most one is reactivated; INITIALIZE leaves all three
		// hidden.
		_owner._CurStep = 3;
		_Type = type;
		
		_goIndivisualInvite.SetActive(false);
		_goIndivisualRandom.SetActive(false);
		_goTeamInvite.SetActive(false);

		gameObject.SetActive(true);

		if (type == GUIPopupSettingStep3.TYPE.INDIVISUAL_INVITE)
		{
			_goIndivisualInvite.SetActive(true);
		}
		else if (type == GUIPopupSettingStep3.TYPE.INDIVISUAL_RANDOM)
		{
			_goIndivisualRandom.SetActive(true);
		}
		else if (type == GUIPopupSettingStep3.TYPE.TEAM_INVITE)
		{
			_goTeamInvite.SetActive(true);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	//인원수에 따라 선택된 유저수를 설정
	void ChangeGradeTypeByTeamInvite(int userNum)
	{
		// Any count other than GAME_USER_2 or GAME_USER_4 leaves the grade type unchanged, as do
		// counts the two methods below do not match.
		if (userNum == Define.GAME_USER_2)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_4);
		}
		else if (userNum == Define.GAME_USER_4)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_INVITE_4);
		}
	}

	void ChangeGradeTypeByIndivisualInvite(int userNum)
	{
		if (userNum == Define.GAME_USER_2)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_2);
		}
		else if (userNum == Define.GAME_USER_3)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_3);
		}
		else if (userNum == Define.GAME_USER_4)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_4);
		}
	}

	void ChangeGradeTypeByIndivisualRandom(int userNum)
	{
		if (userNum == Define.GAME_USER_2)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_2);
		}
		else if (userNum == Define.GAME_USER_3)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_3);
		}
		else if (userNum == Define.GAME_USER_4)
		{
			_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_4);
		}
	}
	
	IEnumerator CoProcessButtonClick(int buttonNum)
	{
		// RoomSetting receives GameGlobal's currentGradeType, read after
		// ChangeGradeTypeByIndivisualInvite has run.
		if (_Type == TYPE.INDIVISUAL_INVITE)
		{
			ChangeGradeTypeByIndivisualInvite(buttonNum);
			
			GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType,
				                               GameGlobal.Instance().curMapID, 1, Define.ROOM_STATE.ROOM_STATE_WAIT);

			GameGlobal.Instance().UserAccountSetting(0, //0 - 블루, 1 - 레드
				                                      GameGlobal.Instance().OwnerInfo.accountSeq);
			
			if (buttonNum == Define.GAME_USER_2)
			{
				_btnIndivisualInviteUser3.PlayHide();
				_btnIndivisualInviteUser4.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualInviteUser2._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == Define.GAME_USER_3)
			{
				_btnIndivisualInviteUser2.PlayHide();
				_btnIndivisualInviteUser4.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualInviteUser3._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == Define.GAME_USER_4)
			{
				_btnIndivisualInviteUser2.PlayHide();
				_btnIndivisualInviteUser3.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualInviteUser4._Go.GetComponent<Animation>(), "btn_select"));
			}
		}
		else if (_Type == TYPE.TEAM_INVITE)
		{
			// Team invite configures the room the same way, with the grade type set first.
			ChangeGradeTypeByTeamInvite(buttonNum);

			GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType,
			                                  GameGlobal.Instance().curMapID, /*팀전*/1, Define.ROOM_STATE.ROOM_STATE_WAIT);
			
			GameGlobal.Instance().UserAccountSetting(0, //0 - 블루, 1 - 레드
			                                         GameGlobal.Instance().OwnerInfo.accountSeq);
			
			if (buttonNum == Define.GAME_USER_2)
			{
				_btnTeamInviteUser4.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnTeamInviteUser2._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == Define.GAME_USER_4)
			{
				_btnTeamInviteUser2.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnTeamInviteUser4._Go.GetComponent<Animation>(), "btn_select"));
			}
		}
		else if (_Type == TYPE.INDIVISUAL_RANDOM)
		{
			// The random panel sets no room or account and changes the grade type only after the
			// select animation finishes.
			if (buttonNum == Define.GAME_USER_2)
			{
				_btnIndivisualRandomUser3.PlayHide();
				_btnIndivisualRandomUser4.PlayHide();
				_btnIndivisualRandomRandom.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualRandomUser2._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == Define.GAME_USER_3)
			{
				_btnIndivisualRandomUser2.PlayHide();
				_btnIndivisualRandomUser4.PlayHide();
				_btnIndivisualRandomRandom.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualRandomUser3._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == Define.GAME_USER_4)
			{
				_btnIndivisualRandomUser2.PlayHide();
				_btnIndivisualRandomUser3.PlayHide();
				_btnIndivisualRandomRandom.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualRandomUser4._Go.GetComponent<Animation>(), "btn_select"));
			}
			else if (buttonNum == 5)
			{
				_btnIndivisualRandomUser2.PlayHide();
				_btnIndivisualRandomUser3.PlayHide();
				_btnIndivisualRandomUser4.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnIndivisualRandomRandom._Go.GetComponent<Animation>(), "btn_select"));
			}
			
			if (buttonNum == 5)
			{
				// The int overload excludes the upper bound, so this yields 2, 3 or 4; a value
				// maps to a grade type only where it equals a Define.GAME_USER constant.
				buttonNum = UnityEngine.Random.Range(2, 5); //2~4
			}
			
			ChangeGradeTypeByIndivisualRandom(buttonNum);
		}

		// Reached for every type, with true, even when no button branch matched.
		_owner.ShowInstancePopup(true);
		Hide();
	}

	void ProcessButtonClick(int buttonNum)
	{
		// Stop then start by name makes a repeated click restart the coroutine; the string form
		// passes buttonNum as its single argument.
		StopCoroutine("CoProcessButtonClick");
		StartCoroutine("CoProcessButtonClick", buttonNum);
	}

	void OnButton_btn_user_2(GameObject go) { ProcessButtonClick(Define.GAME_USER_2); }
	void OnButton_btn_user_3(GameObject go) { ProcessButtonClick(Define.GAME_USER_3); }
	void OnButton_btn_user_4(GameObject go) { ProcessButtonClick(Define.GAME_USER_4); }
	/// <summary>
	/// 5 is the marker CoProcessButtonClick treats as "random count".
	/// </summary>
	void OnButton_btn_user_random(GameObject go) { ProcessButtonClick(5); }
}
