/*
 * Runs a tournament lobby screen. It wires three tab buttons to info, rule and reward popups, plus
 * an apply button and a back button, and asks the server for the player's tournament info on every
 * Initialize call. SetLobbyUI reads the shared tournament info from GameGlobal, plays a
 * registration effect and restarts the CheckRemainTime coroutine. That coroutine picks a target
 * timestamp from the current phase and counts down every half second. When the time runs out it
 * chooses the phase again, re-initializes or leaves the scene. Apply clicks test the same
 * timestamps and ask for confirmation before the apply request is sent.
 */
using UnityEngine;
using System;
using System.Collections;
using GodLib;

public class GUItournamentLobby : UIRootEx
{
	public enum BUTTONS
	{
		INFO,
		RULE,
		REWARD,
		COUNT
	}

	private enum BUTTON_TYPE
	{
		NONE,
		APPLY,
		NEXT,
	}

    /// <summary>
    /// Copied from the server info in SetLobbyUI, and set true locally by ApplyTournament, so the
    /// label and later apply checks change without a new server read.
    /// </summary>
    public bool _wasApply { get; set; }				// 신청여부.


    private UILabel _lblLimitTime;					// 남은시간.
	private UILabel _lblTournamentTitle;			// 토너먼트 제목.
	private UILabel _lblButtonName;					// 버튼 이름.

	/// <summary>
	/// Sized by BUTTONS.COUNT, which is 3; slots 0 to 2 line up with INFO, RULE and REWARD, and
	/// OnButton_btn_buttons relies on that order.
	/// </summary>
	private UnityEngine.GameObject[] _goTabButton = new UnityEngine.GameObject[(int)BUTTONS.COUNT];
	private UnityEngine.GameObject _goApplyButton;	// 신청버튼.

	private Animation _effAnimation;				// 토너먼트 이펙트 애니매이션.

	/// <summary>
	/// Set when an APPLY or NEXT countdown runs out; ApplyTournament refuses to send while it is
	/// true.
	/// </summary>
	private bool _isOver = false;

	/// <summary>
	/// One cached WaitForSeconds reused by every countdown tick instead of allocating a new one
	/// each time.
	/// </summary>
	private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);


	static Action _pendingAction;
	protected override void OnEnable()
	{
		base.OnEnable();

		if (!_isInitialized) {
			Initialize();
		}
	}

	public override void Initialize()
	{
		// Components are wired only once, but the request below is sent on every call, including
		// the one from CheckRemainTime.
		if (!_isInitialized) {
			// 베이스.
			base.Initialize();

			// 내부 초기화.
			InitComponent();
		}

		NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
	}

	private void InitComponent()
	{
		// 메뉴버튼.
		_goTabButton[0] = util.Find(gameObject, "AnchorBottomRight/btn_infomation");		// 대회 정보.
		_goTabButton[1] = util.Find(gameObject, "AnchorBottomRight/btn_rule");				// 대회 규칙.
		_goTabButton[2] = util.Find(gameObject, "AnchorBottomRight/btn_reward");			// 대회 보상.
		for (int i = 0; i < (int)BUTTONS.COUNT; ++i) {
			UIEventListener.Get(_goTabButton[i]).onClick = OnButton_btn_buttons;
		}

		// Tournament title.
		_lblTournamentTitle = util.GetComponent<UILabel>(gameObject, "AnchorBottomRight/Ribon/Label");

		// ApplyButton.
		_goApplyButton = util.Find(gameObject, "AnchorBottomRight/Receipt_Button");
		UIEventListener.Get(_goApplyButton).onClick = OnButton_btn_apply;

		// 이벤트 종료시간.
		_lblLimitTime = util.GetComponent<UILabel>(gameObject, "AnchorBottomRight/Receipt_Button/Receipt_Time/Time_Label");

		// 버튼 이름.
		_lblButtonName = util.GetComponent<UILabel>(gameObject, "AnchorBottomRight/Receipt_Button/Label");

		// 뒤로.
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title/btn_back")).onClick = OnButton_btn_back;
        // Registered by method name, so renaming OnButton_btn_back breaks the hardware back
        // button.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

        // 효과 이펙트 애니메이션.
        _effAnimation = util.GetComponent<Animation>(gameObject);
	}

	// UI 설정.
	public void SetLobbyUI()
	{
		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;

		_wasApply = tournamentInfo._tournamentPlayInfo.isApplyed;

		_lblTournamentTitle.text = StringManager.Instance().GetString(Utility.ByteToString(tournamentInfo.info.sName));

		_effAnimation.Stop();
		_effAnimation.playAutomatically = true;
		// GetInt returns 0 while the key is unset, so variant 1 plays only the first time and the
		// stored 1 selects variant 2 afterwards.
		if(PlayerPrefs.GetInt(PlayerPrefsKey.TOURNAMENT_REGISTRATION_EFFECT) == 0)
        {
			_effAnimation.Play("tournament_lobby_receipt_1");
			PlayerPrefs.SetInt(PlayerPrefsKey.TOURNAMENT_REGISTRATION_EFFECT, 1);
		}
		else
		{
			_effAnimation.Play("tournament_lobby_receipt_2");
		}

		// Stopping by name before starting means calling SetLobbyUI again replaces the countdown
		// instead of running two at once.
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");
	}

	// 남은 시간을 계산한다.
	IEnumerator CheckRemainTime()
	{
		// The phase is fixed from this one reading; the loop below only recomputes the remaining
		// time.
		long currentTime = TimeManager.GetCurrntUTCTime();

		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
		
		BUTTON_TYPE type = BUTTON_TYPE.NONE;
		long time = 0;

		// Picks the target time from the current phase. Before registration begins type stays NONE
		// and the countdown targets the registration start, after which the phase is picked again.
		if (tournamentInfo.info.timestampForRegistrationBegin <= currentTime && currentTime < tournamentInfo.info.timestampForRegistrationEnd) 
		{
			if (_wasApply == false) {
				_lblButtonName.text = StringManager.Instance().GetString("Tournament_45");
			}
			else {
				_lblButtonName.text = StringManager.Instance().GetString("Tournament_08");
			}
			type = BUTTON_TYPE.APPLY;
			time = tournamentInfo.info.timestampForRegistrationEnd;
		}		
		else if(tournamentInfo.info.timestampForRegistrationEnd <= currentTime)
		{
            _lblButtonName.text = StringManager.Instance().GetString("Tournament_46");
            time = tournamentInfo.info.timestampForDoingMatchBegin;
            type = BUTTON_TYPE.NEXT;
		}
		else
		{
			time = tournamentInfo.info.timestampForRegistrationBegin;
		}

        while (true) 
		{
            // For example, with time 1000 and now 995 the label shows 5; at now 1001 remainTime is
            // -1, so the label shows 0 and the phase action runs. A value of exactly 0 waits one
            // more tick.
            long remainTime = time - TimeManager.GetCurrntUTCTime();

            _lblLimitTime.text = StringManager.Instance().TimeToStr(remainTime, true);

			if (remainTime < 0) 
			{
				_lblLimitTime.text = StringManager.Instance().TimeToStr(0, true);
				if (type == BUTTON_TYPE.NONE)
				{
					// Registration has just opened, so a fresh run of the coroutine picks the
					// APPLY or NEXT phase. It is started by name so that a later
					// StopCoroutine("CheckRemainTime") still reaches it.
					StartCoroutine("CheckRemainTime");
					break;
				}
				_isOver = true;

				if(type == BUTTON_TYPE.APPLY)
				{
					// Registration closed; this resends the player info request so the screen can
					// be refreshed from server data.
					Initialize(); // 서버시간 기준으로 남은시간을 체크하도록 수정.
				}
				else if(type == BUTTON_TYPE.NEXT)
				{
					// Match start reached, so the lobby is left for the previous scene.
					GameGlobal.Instance().PrevScene();
				}
				break;
			}
			yield return waitForSeconds05;
		}
	}

	/// <summary>
	/// 뒤로 버튼 클릭 했을 때.
	/// </summary>
	/// <param name="btnobj">Btnobj.</param>
	void OnButton_btn_back(GameObject btnobj)
	{
		// Back is ignored while a tutorial is playing.
		if (_sceneMsg.IsPlayingTutorial()) {
			return;
		}
		GameGlobal.Instance().PrevScene();
	}

	/// <summary>
	/// 메뉴버튼.
	/// </summary>
	/// <param name="btnobj">Btnobj.</param>
	void OnButton_btn_buttons(GameObject btnobj)
	{
		if (_goTabButton[(int)BUTTONS.INFO] == btnobj) {
			PopupManager.ShowPopupEx(new PopupInfo() {
			  popupType = PopupManager.POPUPTYPE.TOURNAMENT_INFO
			});
		}
		else if (_goTabButton[(int)BUTTONS.RULE] == btnobj) {
			PopupManager.ShowPopupEx(new PopupInfo() {
			  popupType = PopupManager.POPUPTYPE.TOURNAMENT_RULE
			});
		}
		else if (_goTabButton[(int)BUTTONS.REWARD] == btnobj) {
			PopupManager.ShowPopupEx(new PopupInfo() {
			  popupType = PopupManager.POPUPTYPE.TOURNAMENT_REWARD
			});
		}
	}

	/// <summary>
	/// 신청버튼.
	/// </summary>
	/// <param name="btnobj">Btnobj.</param>
	void OnButton_btn_apply(GameObject btnobj)
	{
		long currentTime = TimeManager.GetCurrntUTCTime();

		TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;

		//신청기간 이내.
        if (tournamentInfo.info.timestampForRegistrationBegin <= currentTime && currentTime < tournamentInfo.info.timestampForRegistrationEnd)
        {
            if (_wasApply == false)
            {
                PopupManager.ShowPopupEx(new PopupInfo
                {
                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                    message = StringManager.Instance().GetString("Tournament_76"),
                    okAction = () => {
                        // The popup may be confirmed much later, so ApplyTournament checks the
                        // state again.
                        ApplyTournament();
                    }
                });
            }
        }
		// 신청 기간 마감.
		else if (tournamentInfo.info.timestampForRegistrationEnd <= currentTime && currentTime < tournamentInfo.info.timestampForDoingMatchBegin)
		{
			if(_wasApply == false) //신청안했으면 안내.
			{
				PopupManager.ShowToastID("Tournament_72");
			}
		}
		// 시즌 종료.
		else if (tournamentInfo.info.timestampForDoingMatchBegin < currentTime)
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OK,
                message = StringManager.Instance().GetString("Tournament_42"),
                // 토너먼트 시간이 끝되었으므로 로비로 보내버림.
                okAction = () => {
                    // The previous-scene record is cleared before switching to the main lobby
                    // scene.
                    GameGlobal.Instance().ClearPrevScene();
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false);
                }
            });
        }
	}

	// 토너먼트 신청.
	void ApplyTournament()
	{
		// 신청 완료 되었는지 체크.
		if (GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.isApplyed || _wasApply)
		{
			PopupManager.ShowToastID("Tournament_52");
			return;
		}

		// Covers a confirmation accepted after the registration countdown has already run out.
		if(_isOver) //거의 다되어 가는 시간에 신청중이어서 남은시간 정보 정상처리.
		{
			PopupManager.ShowToastID("Tournament_53");
			return;
		}

		NetworkProcess.Instance().Send_CG_TOURNAMENT_APPLY();
		_lblButtonName.text = StringManager.Instance().GetString("Tournament_08");
		// Set as soon as the request is sent, which also blocks a second send through the check
		// above.
		_wasApply = true;
	}
}
