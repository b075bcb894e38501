/*
 * Drives the league tournament lobby screen, which shows the player's ladder grade, the entry
 * price and a countdown on the apply button. Initialize wires up the widgets once and then, on
 * every call, requests player info from the server. SetLobbyUI fills the screen from DataManager
 * and GameGlobal and restarts the CheckRemainTime coroutine. That coroutine picks the registration
 * phase once, counts down every half second and reacts when the deadline passes. The apply flow
 * reaches ApplyTournament only through a confirm popup, and it shares the _wasApply and _isOver
 * flags with the coroutine.
 */
using System.Collections;
using UnityEngine;

public class GUILeagueTournamentLobby : UIRootEx
{
	public enum BUTTONS
	{
		INFO,
		RULE,
		REWARD,
		COUNT,
	}
	private enum BUTTON_TYPE
	{
		NONE,
		APPLY,
		NEXT,
	}

	/// <summary>
	/// Widgets are looked up in InitComponent by child path, so they stay null until Initialize has
	/// run.
	/// </summary>
	private UILabel _lblLimitTime = null;
	private UILabel _lblButtonName = null;
	private UILabel _lblGrade = null;
	private GameObject _goApplyButton = null;
	/// <summary>
	/// Indexed by the BUTTONS values; COUNT only sizes the array.
	/// </summary>
	private GameObject[] _goTabButton = new GameObject[(int)BUTTONS.COUNT];
	private UILabel _lblPrice = null;
	private UITexture _texturePrice = null;
	/// <summary>
	/// Seven grade objects, where slot i is shown when ladder_grade equals i + 1.
	/// </summary>
	private GameObject[] _goRank = null;
	private Animation _effAnimation = null;
	private LEAGUE_TOURNAMENT_APPLY_INFO _tournamentApplyInfo = null;
	private GameObject _goBtnPrice = null;
	private GameObject _goBtnFree = null;
	/// <summary>
	/// Cached so the countdown loop does not allocate a new wait object on each tick.
	/// </summary>
	private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);
	/// <summary>
	/// Set when the countdown of an apply or next phase runs out, and checked by ApplyTournament to
	/// refuse late entries.
	/// </summary>
	private bool _isOver = false;

	/// <summary>
	/// Holds the local view of whether the player has applied. ApplyTournament sets it before any
	/// server reply, and SetLobbyUI reloads it from GameGlobal.
	/// </summary>
	public bool _wasApply { set; get; }

	protected override void OnEnable()
	{
		base.OnEnable();

		if (!_isInitialized)
		{
			// Setup waits for the first enable rather than running at construction.
			Initialize();
		}
	}

	public override void Initialize()
	{
		if (!_isInitialized)
		{
			base.Initialize();

			InitComponent();

		}
		// 異なるシーンから再度入った時は必ず呼ぶ
		NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
	}

	/// <summary>
	/// Caches child widgets by hierarchy path and hooks up click handlers, so renaming a child
	/// object in the prefab breaks the lookup.
	/// </summary>
	private void InitComponent()
	{
		_goTabButton[(int)BUTTONS.INFO] = util.Find(gameObject, "right/btn_infomation");
		_goTabButton[(int)BUTTONS.RULE] = util.Find(gameObject, "right/btn_rule");
		_goTabButton[(int)BUTTONS.REWARD] = util.Find(gameObject, "right/btn_reward");

		for (int index = 0; index < (int)BUTTONS.COUNT; ++index)
		{
			UIEventListener.Get(_goTabButton[index]).onClick = this.OnButton_btn_buttons;
		}
		_goRank = new GameObject[7];
		_goRank[0] = util.Find(gameObject, "left/grade/challenger");
		_goRank[1] = util.Find(gameObject, "left/grade/master");
		_goRank[2] = util.Find(gameObject, "left/grade/diamond");
		_goRank[3] = util.Find(gameObject, "left/grade/platinum");
		_goRank[4] = util.Find(gameObject, "left/grade/gold");
		_goRank[5] = util.Find(gameObject, "left/grade/silver");
		_goRank[6] = util.Find(gameObject, "left/grade/bronze");
		_effAnimation = util.GetComponent<Animation>(gameObject);

		_goApplyButton = util.Find(gameObject, "right/Receipt_Button");
		_lblPrice = util.GetComponent<UILabel>(_goApplyButton, "price/lblPrice");
		_texturePrice = util.GetComponent<UITexture>(_goApplyButton, "price/ico_flour");
		_lblLimitTime = util.GetComponent<UILabel>(gameObject, "right/Receipt_Button/Receipt_Time/Time_Label");
		_lblButtonName = util.GetComponent<UILabel>(gameObject, "right/Receipt_Button/price/Label");
        _lblGrade = util.GetComponent<UILabel>(gameObject, "right/panel/title/lb_grade");

		UIEventListener.Get(_goApplyButton).onClick = OnButton_btn_apply;

		_goBtnPrice = util.Find(gameObject, "right/Receipt_Button/price");
		_goBtnFree = util.Find(gameObject, "right/Receipt_Button/free");

		GameObject backButton = util.Find(gameObject, "AnchorTopLeft/title/btn_back");
		UIEventListener.Get(backButton).onClick = OnButton_btn_back;
		// Passes the back handler by its method name, so renaming OnButton_btn_back also requires
		// changing this string.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0, null);
	}

	public void SetLobbyUI()
	{
        LEAGUE_TOURNAMENT_COMMON_INFO commonInfo = DataManager.instance._leagueTournamentCommonInfo;
		// Picks the entry cost for the player's current ladder grade, so the map needs an entry
		// for that grade.
		_tournamentApplyInfo = DataManager.instance._leagueTournamentApplyMap[GameGlobal.Instance().gameRecordInfo.ladder_grade];
		_wasApply = GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.isApplyed;

		// tournamentName is used as a format string whose placeholder receives the localized grade
		// name.
		_lblGrade.text = string.Format(StringManager.Instance().GetString(commonInfo.tournamentName), StringManager.Instance().GetLadderGradeString((Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance().gameRecordInfo.ladder_grade));
		string textureName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)_tournamentApplyInfo.itemType, _tournamentApplyInfo.itemInfo);

        UtilForNGUI.SetTexture2(_texturePrice, textureName);
		_lblPrice.text = StringManager.Instance().GetStringThousandMarking(_tournamentApplyInfo.itemValue);

		for (int rankIndex = 0; rankIndex < 7; ++rankIndex)
		{
			// Grade values are 1-based while the array is 0-based; for example, a ladder_grade of
			// 3 shows _goRank[2] and hides the other six.
			if (GameGlobal.Instance().gameRecordInfo.ladder_grade == rankIndex + 1)
			{
				_goRank[rankIndex].SetActive(true);
				Animation rankAni = util.GetComponent<Animation>(_goRank[rankIndex]);
				// Plays the entry animation first and then queues the idle loop once it finishes.
				StartCoroutine(util.WaitAnimation(rankAni, "user_grade_in", () =>
				{
					rankAni.PlayQueued("user_grade_idle");
				}));
			}
			else
			{
				_goRank[rankIndex].SetActive(false);
			}
		}

		_effAnimation.Stop();
		_effAnimation.playAutomatically = true;
		// A missing key reads as 0, so the first-visit animation plays once and the flag stored
		// here switches later visits to the second animation.
		if (PlayerPrefs.GetInt(PlayerPrefsKey.LEAGUE_TOURNAMENT_REGISTRATION_EFFECT) == 0)
		{
			_effAnimation.Play("league_tournament_lobby_receipt_1");
			PlayerPrefs.SetInt(PlayerPrefsKey.LEAGUE_TOURNAMENT_REGISTRATION_EFFECT, 1);
		}
		else
		{
			_effAnimation.Play("league_tournament_lobby_receipt_2");
		}

		// Both calls use the string form, so this stop does cancel a countdown that an earlier
		// SetLobbyUI started, leaving a single timer running.
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");
	}

	/// <summary>
	/// Reads the phase once at start. Inside [registStartTime, registEndTime) it counts down to the
	/// end of registration. From registEndTime on it counts down to matchStartTime. Before
	/// registration opens, the type stays NONE and time stays 0, so the first tick ends the loop
	/// without doing anything.
	/// </summary>
	private IEnumerator CheckRemainTime()
	{
		long currentTime = TimeManager.GetCurrntUTCTime();
		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
		BUTTON_TYPE type = BUTTON_TYPE.NONE;
		long time = 0;

		if (tournamentInfo.timeInfo.registStartTime <= currentTime && currentTime < tournamentInfo.timeInfo.registEndTime)
		{
			// An unapplied player sees the priced button, while an applied player sees the
			// free-style button with an applied label.
			if (!_wasApply)
			{
				_goBtnPrice.SetActive(true);
				_goBtnFree.SetActive(false);

				_lblButtonName.text = StringManager.Instance().GetString("Tournament_45");
			}
			else
			{
				_goBtnPrice.SetActive(false);
				_goBtnFree.SetActive(true);

				util.GetComponent<UILabel>(_goBtnFree, "Label").text = StringManager.Instance().GetString("Tournament_08");
			}
			type = BUTTON_TYPE.APPLY;
			time = tournamentInfo.timeInfo.registEndTime;
		}
		else if (tournamentInfo.timeInfo.registEndTime <= currentTime)
		{
			_goBtnPrice.SetActive(false);
			_goBtnFree.SetActive(true);

			util.GetComponent<UILabel>(_goBtnFree, "Label").text = StringManager.Instance().GetString("Tournament_46");
			time = tournamentInfo.timeInfo.matchStartTime;
			type = BUTTON_TYPE.NEXT;
		}

		while (true)
		{
			// The deadline is reached only when the value turns negative. For example, 3 seconds
			// left shows 3, and a value of 0 still waits another half second.
			long remainTime = time - TimeManager.GetCurrntUTCTime();

			_lblLimitTime.text = StringManager.Instance().TimeToStr(remainTime, true);

			if (remainTime < 0)
			{
				// Clamps the display so a negative value is never shown.
				_lblLimitTime.text = StringManager.Instance().TimeToStr(0, true);
				if (type != BUTTON_TYPE.NONE)
				{
					_isOver = true;
				}
				if (type == BUTTON_TYPE.APPLY)
				{
					// Once registration closes, Initialize sends the player-info request again.
					Initialize();
				}
				else if (type == BUTTON_TYPE.NEXT)
				{
					// When the match start arrives, the screen returns to the previous scene.
					GameGlobal.Instance().PrevScene();
				}
				break;
			}
			yield return waitForSeconds05;
		}
	}

	private void OnButton_btn_back(GameObject btnobj)
	{
		// Back is ignored while a tutorial is running.
		if (_sceneMsg.IsPlayingTutorial())
		{
			return;
		}

		GameGlobal.Instance().PrevScene();
	}

	/// <summary>
	/// Shared by all three tab buttons; it tells them apart by comparing the clicked object with
	/// the cached array.
	/// </summary>
	private void OnButton_btn_buttons(GameObject btnobj)
	{
		if (_goTabButton[(int)BUTTONS.INFO] == btnobj)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_INFO,
				arg = true
			});
		}
		else if (_goTabButton[(int)BUTTONS.RULE] == btnobj)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_RULE,
				arg = true
			});
		}
		else if (_goTabButton[(int)BUTTONS.REWARD] == btnobj)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.TOURNAMENT_REWARD,
				arg = true
			});
		}
	}

	/// <summary>
	/// Checks the time again at click, because the button may show a state the countdown has not
	/// updated yet.
	/// </summary>
	private void OnButton_btn_apply(GameObject btnobj)
	{
        long currentTime = TimeManager.GetCurrntUTCTime();
		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
		if (tournamentInfo.timeInfo.registStartTime <= currentTime && currentTime < tournamentInfo.timeInfo.registEndTime)
		{
			if (_wasApply == false)
			{
				// Stops before the confirm popup if the player cannot pay the entry cost.
				if (util.CheckWallet((Define.ITEM_TYPE)_tournamentApplyInfo.itemType, _tournamentApplyInfo.itemValue) == false)
					return;
				
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OKCANCEL,
					message = StringManager.Instance().GetString("Tournament_76"),
					okAction = ApplyTournament,
				});
			}
		}
		else if (tournamentInfo.timeInfo.registEndTime <= currentTime && currentTime < tournamentInfo.timeInfo.matchStartTime)
		{
			// An applied player gets no response during this window.
			if (_wasApply == false)
			{
				PopupManager.ShowToastID("Tournament_72");
			}
		}
		else if (tournamentInfo.timeInfo.matchStartTime < currentTime)
		{
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.OK,
				message = StringManager.Instance().GetString("Tournament_42"),
				okAction = () =>
				{
					// Clears the back history so the player cannot go back into this lobby.
					GameGlobal.Instance().ClearPrevScene();
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false);
				},
			});
		}
	}

	/// <summary>
	/// Runs only from the confirm popup's OK action. Time may pass while the popup is open, so it
	/// checks the applied state and _isOver again before sending.
	/// </summary>
	private void ApplyTournament()
	{
		if (GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.isApplyed || _wasApply)
		{
			PopupManager.ShowToastID("Tournament_52");
			return;
		}
		if (_isOver)
		{
			PopupManager.ShowToastID("Tournament_53");
			return;
		}
		// The button switches to the applied look and _wasApply is set right after the send,
		// without waiting for the server to reply.
		NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_APPLY();
		_goBtnPrice.SetActive(false);
		_goBtnFree.SetActive(true);

		util.GetComponent<UILabel>(_goBtnFree, "Label").text = StringManager.Instance().GetString("Tournament_08");

		_wasApply = true;
	}
}
