/*
 * Runs the second step of a settings popup owned by POPUP_common_popup_setting. Initialize stores
 * the owner, finds child objects by fixed paths and wires their click handlers. Show then reveals
 * either the user panel or the AI panel, depending on TYPE. In the user panel, the team and random
 * buttons each run a coroutine that may set grade, room and account state on GameGlobal, waits for
 * a select animation, then hands off to the owner's instance popup or to Step3 and hides itself.
 * In the AI panel, the arrows cycle _curNpcIndex through the single-NPC table with a sliding
 * tween, and start sends a single-match request.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

//========================
//
//
//========================
public class GUIPopupSettingStep2 : MonoBehaviour
{
	/// <summary>
	/// Show handles only VS_USER and VS_AI; with INITIALIZE it activates this object but leaves
	/// both panels hidden.
	/// </summary>
	public enum TYPE
	{
		VS_USER, 
		VS_AI, 
		INITIALIZE,
	}

	public GUIPopupSettingStep2.TYPE _Type;

	/// <summary>
	/// Set in Initialize and dereferenced by Show and every button path, so Initialize must run
	/// before anything else.
	/// </summary>
	POPUP_common_popup_setting _owner;

	GameObject		_goUser;
	GameObject		_goAI;
	GameObject		_goAIMe;
	GameObject		_goAIAi;

	GameObject		_goPivotOwner;
	UILabel			_lblOwnerNick;

	GameObject		_goPivotChar0;
	GameObject		_goPivotChar1;
	GameObject		_goPivotChar2;
	UILabel			_lblAiNick;
	/// <summary>
	/// Slides the grid holding three character pivots; pivot1 is the visible slot, while pivot0 and
	/// pivot2 stage the incoming character.
	/// </summary>
	TweenPosition	_twPosAiTex;

	POPUP_common_popup_setting.Btn	_btnTeam	= new POPUP_common_popup_setting.Btn();
	POPUP_common_popup_setting.Btn	_btnRandom	= new POPUP_common_popup_setting.Btn();

	/// <summary>
	/// The tween's 'to' as captured at init; next uses it unchanged and prev uses it with x
	/// negated.
	/// </summary>
	Vector3		_originTweenPosTo;
	/// <summary>
	/// Key into DataManager's single-NPC map, kept between Show calls; the arrows wrap it between 1
	/// and GetMaxAiCharacterIndex.
	/// </summary>
	int			_curNpcIndex = 1;

	//====================
	//
	//====================

	void InitComponent()
	{
		_goUser = util.Find(gameObject, "step2_user", false);
		_goAI = util.Find(gameObject, "step2_ai", false);
		_goAIAi = util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai", false);
		_goAIMe = util.Find(gameObject, "step2_ai/step2/pivot_left/user_me", false);

		_goPivotOwner = util.Find(gameObject, "step2_ai/step2/pivot_left/user_me/pivotCharacter", false);
		_lblOwnerNick = util.GetComponent<UILabel>(gameObject, "step2_ai/step2/pivot_left/user_me/name_label/Label", false);

		_goPivotChar0 = util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai/texPivot/grid/pivot0", false);
		_goPivotChar1 = util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai/texPivot/grid/pivot1", false);
		_goPivotChar2 = util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai/texPivot/grid/pivot2", false);
		_lblAiNick = util.GetComponent<UILabel>(gameObject, "step2_ai/step2/pivot_right/user_ai/name_label/Label", false);
		
		_btnTeam._Go = util.Find(gameObject, "step2_user/pivot_left/btn_team", false);
		_btnRandom._Go = util.Find(gameObject, "step2_user/pivot_right/btn_random", false);
		_btnTeam._HideAni = "btn_left_out";
		_btnRandom._HideAni = "btn_right_out";
		
		_twPosAiTex = util.GetComponent<TweenPosition>(gameObject, "step2_ai/step2/pivot_right/user_ai/texPivot/grid", false);
		// Captured before any arrow press rewrites 'to', so both directions are always derived
		// from the untouched value.
		_originTweenPosTo = _twPosAiTex.to;

		// Show may later clear the random handler when the owner's level is below 5.
		UIEventListener.Get(_btnTeam._Go).onClick		= OnButton_btn_user_invite;
		UIEventListener.Get(_btnRandom._Go).onClick		= OnButton_btn_user_random;

		UIEventListener.Get(util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai/btn_next", false)).onClick		= OnButton_btn_ai_next;
		UIEventListener.Get(util.Find(gameObject, "step2_ai/step2/pivot_right/user_ai/btn_prev", false)).onClick		= OnButton_btn_ai_prev;
		UIEventListener.Get(util.Find(gameObject, "step2_ai/step2/btn_start", false)).onClick							= OnButton_btn_ai_start;
	}

	public void Initialize(POPUP_common_popup_setting owner)
	{
		_owner = owner;
		InitComponent();
	}

	public void Show(GUIPopupSettingStep2.TYPE type)
	{
		_owner._CurStep = 2;
		_Type = type;
		gameObject.SetActive(true);

		// Everything is hidden first, so only the objects of the chosen type end up active.
		_goUser.SetActive(false);
		_goAI.SetActive(false);
		_goAIAi.SetActive(false);
		_goAIMe.SetActive(false);

		{
			//레벨 5일때 해제
			GameObject	goLock		= util.Find(_btnRandom._Go, "lock", false);
			// Below level 5 the lock child is shown and the random click handler is removed;
			// nothing in this class reassigns it, so it stays off until InitComponent runs again.
			int			ownerLevel	= DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp);

			if (ownerLevel < 5)
			{
				if (goLock != null)
					goLock.SetActive(true);
				UIEventListener.Get(_btnRandom._Go).onClick = null;
			}
			else if (goLock != null)
			{
				goLock.SetActive(false);
			}
		}

		if (type == TYPE.VS_USER)
		{
			_goUser.SetActive(true);
		}
		else if (type == TYPE.VS_AI)
		{
			// Builds both characters before the panel becomes active.
			SetAiMode(_curNpcIndex);
			_goAI.SetActive(true);
			// Starts both sides 800 units off-centre so the in animations can slide them into
			// place.
			_goAIAi.transform.localPosition = new Vector3(+800, 0, 0);
			_goAIMe.transform.localPosition = new Vector3(-800, 0, 0);
			_goAIAi.SetActive(true);
			_goAIMe.SetActive(true);
			StartCoroutine(CoWaitAndPlayAIMode());
		}
	}

	IEnumerator CoWaitAndPlayAIMode()
	{
		// Waits two frames after Show activated the objects before playing the slide-in
		// animations.
		yield return null;
		yield return null;

		_goAIAi.GetComponent<Animation>().Play("btn_right_in");
		_goAIMe.GetComponent<Animation>().Play("btn_left_in");
		yield break;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	//=====================================================
	//
	//=====================================================

	ITEM_CHARACTER GetCharacter(int npcIndex)
	{
		// A missing NPC shows a toast and yields null; every caller stops on null.
		if (DataManager.instance._singleNpcMap.ContainsKey(npcIndex) == false)
		{
			PopupManager.ShowToastID("s1941");
			return null;
		}
		
		int				charIndex	= DataManager.instance._singleNpcMap[npcIndex].character_index;
		// The character map is indexed directly, so a character_index absent from it throws rather
		// than returning null.
		ITEM_CHARACTER	itemChar	= DataManager.instance._itemCharacterMap[charIndex];

		return itemChar;
	}

	void SetAiMode(int npcIndex)
	{
		_lblOwnerNick.text = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName);
		int	ownerCharInfoID = GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID;

		// Places the owner's equipped character under the left pivot; the 7 is passed through
		// unchanged, as in every other Create call here.
		GUICharacterLargePrefab.Create(ownerCharInfoID, _goPivotOwner.transform, 7);

		ITEM_CHARACTER itemChar = GetCharacter(npcIndex);
		if (itemChar == null)
			return;

		_lblAiNick.text = StringManager.Instance().GetString(itemChar.nameIndex);

		GUICharacterLargePrefab.Create(itemChar.itemInfoID, _goPivotChar1.transform, 7);
	}

	void ProcessOnBtnAiArrow(bool isNext)
	{
		// The arrow handler has already moved _curNpcIndex, so this is the incoming character.
		ITEM_CHARACTER itemChar = GetCharacter(_curNpcIndex);
		if (itemChar == null)
			return;

		// Next stages the newcomer in pivot2 and tweens toward the original target; prev stages it
		// in pivot0 and tweens toward the mirrored target.
		if (isNext)
		{
			_twPosAiTex.to = _originTweenPosTo;

			GUICharacterLargePrefab.Create(itemChar.itemInfoID, _goPivotChar2.transform, 7);
		}

		else
		{
			Vector3 v3 = _originTweenPosTo;
			v3.x *= -1f;
			_twPosAiTex.to = v3;
			GUICharacterLargePrefab.Create(itemChar.itemInfoID, _goPivotChar0.transform, 7);

		}

		{
			// Hides the outgoing centre character while the grid slides.
			GUICharacterLargePrefab	c = _goPivotChar1.GetComponentInChildren<GUICharacterLargePrefab>();
			if (c != null)
				c.SetAlpha(0f);
		}

		// The callback is set before the tween restarts from its start; UI camera input stays off
		// until OnFinishTween turns it back on.
		_twPosAiTex.SetOnFinished(new EventDelegate.Callback(OnFinishTween));
		_twPosAiTex.ResetToBeginning();
		_twPosAiTex.PlayForward();
		GameGlobal.Instance().SetActiveUICameraInput(false);
	}

	void OnFinishTween()
	{
		{
			GUICharacterLargePrefab	c = _goPivotChar1.GetComponentInChildren<GUICharacterLargePrefab>();
			if (c != null)
				c.SetAlpha(1f);
		}

		// Input is re-enabled before the lookup, so a missing NPC cannot leave it off.
		GameGlobal.Instance().SetActiveUICameraInput(true);
		ITEM_CHARACTER	itemChar = GetCharacter(_curNpcIndex);
		if (itemChar == null)
			return;

		_lblAiNick.text = StringManager.Instance().GetString(itemChar.nameIndex);
		// Puts the new character in the centre slot, then snaps the grid back to zero so pivot1 is
		// in view again.
		GUICharacterLargePrefab.Create(itemChar.itemInfoID, _goPivotChar1.transform, 7);
		_twPosAiTex.transform.localPosition = Vector3.zero;
	}

	public void ChangeToTeamGradeType()
	{
		_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4);
	}

	int GetMaxAiCharacterIndex()
	{
		// Returns the largest SINGLE_NPC.index, never below 1. For example, indices 1, 2 and 5
		// give 5, so the arrows also visit 3 and 4, which GetCharacter rejects with a toast.
		int npcNumMax = 1;
		Dictionary<int, SINGLE_NPC>.Enumerator e = DataManager.instance._singleNpcMap.GetEnumerator();
		while (e.MoveNext())
		{
			if (e.Current.Value.index > npcNumMax)
				npcNumMax = e.Current.Value.index;
		}
		return npcNumMax;
	}

	IEnumerator CoProcessBtnUserInvite()
	{
		// Ranking sets the team grade type, configures the room and puts the owner in account slot
		// 0 before the animation plays.
		if (_owner._Step1._Type == GUIPopupSettingStep1.TYPE.RANKING)
		{
			ChangeToTeamGradeType();
			GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType,
			                                  GameGlobal.Instance().curMapID, /*팀전*/1, Define.ROOM_STATE.ROOM_STATE_WAIT);
			
			GameGlobal.Instance().UserAccountSetting(0, //0 - 블루, 1 - 레드
			                                         GameGlobal.Instance().OwnerInfo.accountSeq);
			{
				_btnRandom.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnTeam._Go.GetComponent<Animation>(), "btn_select"));
			}
			_owner.ShowInstancePopup(true);
		}
		else if (_owner._Step1._Type == GUIPopupSettingStep1.TYPE.INSTANCE)
		{
			// Instance forwards to Step3 with an invite type matching Step1's select type.
			if (_owner._Step1._SelectType == GUIPopupSettingStep1.SELECT_TYPE.TEAM)
			{
				{
					_btnRandom.PlayHide();
					yield return StartCoroutine(util.WaitAnimation(_btnTeam._Go.GetComponent<Animation>(), "btn_select"));
				}
				_owner._Step3.Show(GUIPopupSettingStep3.TYPE.TEAM_INVITE);
			}
			else if (_owner._Step1._SelectType == GUIPopupSettingStep1.SELECT_TYPE.INDIVISUAL)
			{
				{
					_btnRandom.PlayHide();
					yield return StartCoroutine(util.WaitAnimation(_btnTeam._Go.GetComponent<Animation>(), "btn_select"));
				}
				_owner._Step3.Show(GUIPopupSettingStep3.TYPE.INDIVISUAL_INVITE);
			}
		}

		// Also reached when no branch matches, which hides the step without a handoff.
		Hide();
	}
	
	void OnButton_btn_user_invite(GameObject go)
	{
		// Stopping by name first means a repeated click restarts the flow instead of running it
		// twice.
		StopCoroutine("CoProcessBtnUserInvite");
		StartCoroutine("CoProcessBtnUserInvite");
	}

	IEnumerator CoProcessBtnUserRandom()
	{
		if (_owner._Step1._Type == GUIPopupSettingStep1.TYPE.RANKING)
		{
			// Unlike the invite path, ranking random only changes the grade type and opens the
			// instance popup with false.
			ChangeToTeamGradeType();
			{
				_btnTeam.PlayHide();
				yield return StartCoroutine(util.WaitAnimation(_btnRandom._Go.GetComponent<Animation>(), "btn_select"));
			}
			_owner.ShowInstancePopup(false);
		}
		else if (_owner._Step1._Type == GUIPopupSettingStep1.TYPE.INSTANCE)
		{
			if (_owner._Step1._SelectType == GUIPopupSettingStep1.SELECT_TYPE.TEAM)
			{
				_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_4);
				GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType,
				                                  GameGlobal.Instance().curMapID, /*팀전*/1, Define.ROOM_STATE.ROOM_STATE_WAIT);
				
				GameGlobal.Instance().UserAccountSetting(0, //0 - 블루, 1 - 레드
				                                         GameGlobal.Instance().OwnerInfo.accountSeq);
				{
					_btnTeam.PlayHide();
					yield return StartCoroutine(util.WaitAnimation(_btnRandom._Go.GetComponent<Animation>(), "btn_select"));
				}
				_owner.ShowInstancePopup(false);
			}
			else if (_owner._Step1._SelectType == GUIPopupSettingStep1.SELECT_TYPE.INDIVISUAL)
			{
				{
					_btnTeam.PlayHide();
					yield return StartCoroutine(util.WaitAnimation(_btnRandom._Go.GetComponent<Animation>(), "btn_select"));
				}
				_owner._Step3.Show(GUIPopupSettingStep3.TYPE.INDIVISUAL_RANDOM);
			}
		}

		Hide();
	}

	void OnButton_btn_user_random(GameObject go)
	{
		StopCoroutine("CoProcessBtnUserRandom");
		StartCoroutine("CoProcessBtnUserRandom");
	}

	void OnButton_btn_ai_prev(GameObject go)
	{
		// Going below 1 wraps to the largest index, e.g. 1 → max.
		_curNpcIndex--;
		if (_curNpcIndex < 1)
			_curNpcIndex = GetMaxAiCharacterIndex();
		ProcessOnBtnAiArrow(false);
	}

	void OnButton_btn_ai_next(GameObject go)
	{
		// Going past the maximum wraps to 1, e.g. max 5: 5 → 1.
		_curNpcIndex++;
		int npcNumMax = GetMaxAiCharacterIndex();
		if (_curNpcIndex > npcNumMax)
			_curNpcIndex = 1;
		ProcessOnBtnAiArrow(true);
	}

	void OnButton_btn_ai_start(GameObject go)
	{
		// The same existence check as GetCharacter, done without the character lookup.
		if (DataManager.instance._singleNpcMap.ContainsKey(_curNpcIndex) == false)
		{
			PopupManager.ShowToastID("s1941");
			return;
		}

		_owner.SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);
		
		GameGlobal.Instance().RoomSetting(GameGlobal.Instance().currentGradeType,
		                                  GameGlobal.Instance().curMapID, /*팀전*/1, Define.ROOM_STATE.ROOM_STATE_WAIT);
		
		GameGlobal.Instance().UserAccountSetting(0, //0 - 블루, 1 - 레드
		                                         GameGlobal.Instance().OwnerInfo.accountSeq);
		
		// If the send fails, input is left enabled; it is switched off only after a successful
		// send.
		if (NetworkProcess.Instance().Send_CG_SINGLE_MATCH(Define.PLAY_TYPE.PLAY_TYPE_AI_2, _curNpcIndex, -1, GameGlobal.Instance().curMapID) == false)
		{
			return;
		}

		GameGlobal.Instance().SetActiveUICameraInput(false);
	}
}
