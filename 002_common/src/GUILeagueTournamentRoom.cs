/*
 * Runs the waiting room before a league tournament match. The local player fills the left slot
 * from cached owner data and the opponent fills the right slot once outside code calls
 * SetGameUser2 and SetUser2EquipInfo. Initialize starts its coroutines by string name, so the same
 * names are used to stop them before a restart. CheckRemainTime counts down to the end of the
 * matching window. CoNoMatchCount shows periodic reminder toasts. CoWaitForStart waits for
 * GameGlobal.isInGameReady and then runs the five-second CoCount into the game scene. After a
 * finished game, SetWinner plays the win or lose animations and CoDelayMoveLobby returns to the
 * lobby. _isMatch and _isWaitCount gate the back button and the timeout popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUILeagueTournamentRoom : UIRootEx
{
	private UILabel _lblRemainTime;
	private UILabel _lbltournamentInfo;
	private UILabel _lblLobbyMoveDelay;
	private UILabel _lbltournamentName;

	private UILabel _lblLevel;
	private UILabel _lblName;
	private UILabel _lblGuildName;
	private UITexture _texImg;
	private UITexture _texNationalFlag;
	private GameObject _goBuffStat;
	private GameObject _goWinnerObj;
	private GameObject _goBlackCover;

	private UILabel _lblLevel2;
	private UILabel _lblName2;
	private UILabel _lblGuildName2;
	private UITexture _texImg2;
	private UITexture _texNationalFlag2;
	private GameObject _goBuffStat2;
	private GameObject _goWinnerObj2;
    private GameObject _goBlackCover2;
	private GameObject _goWaitLabel;

	private GameObject _goStartCount;
	private GameObject _goVSObj;
	private GameObject _goTimeObj;
	private GameObject _goResultBtnObj;
	private GameObject _goResultBtn;
	private UILabel _lblStartCount;

	private Animation _aniRoot;
	private Animation _aniUser1;
	private Animation _aniUser2;
	private GameObject _goBtnMatchStart;
    private GameObject _goUser1;
    private GameObject _goUser2;

	/// <summary>
	/// True when the group match table was already cached at Initialize; otherwise the table is
	/// requested and SetData is not called from Initialize.
	/// </summary>
	public bool _isTournamentGroupData = false;
    public long _user2Seq;
    /// <summary>
    /// True between sending an auto-match request and cancelling it; it suppresses the timeout
    /// popup and blocks the back button.
    /// </summary>
    public bool _isMatch = false;
    public GameObject _goWaitOpponent;

	/// <summary>
	/// Number of reminder toasts shown since CoNoMatchCount last started.
	/// </summary>
	private int _noMatchCount;
	/// <summary>
	/// Time left in the matching window, taken once when CheckRemainTime starts; CoNoMatchCount
	/// derives its toast limit from it.
	/// </summary>
	private long _matchWaitTime;
	public bool _isSetWinner;

	/// <summary>
	/// Cached and reused on every CheckRemainTime tick instead of creating a new wait object each
	/// half second.
	/// </summary>
	private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);
    /// <summary>
    /// True while the start countdown runs; the back button does nothing then.
    /// </summary>
    private bool _isWaitCount;



	public override void Initialize()
    {
		if(_isInitialized == false)
        {
			base.Initialize();

			InitComponent();
		}

        // The key is derived from the tournament ID and written only when absent, so a value
        // already stored is never overwritten.
        string rollbackPopupKey = PlayerPrefsKey.LEAGUE_TOURNAMENT_APPLICANT(Utility.ByteToString(GameGlobal.Instance()._leagueTournamentInfo.info.tournamentID));
        if (!PlayerPrefs.HasKey(rollbackPopupKey))
        {
            PlayerPrefs.SetInt(rollbackPopupKey, 1);
        }
        NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(GameGlobal.Instance().OwnerInfo.accountSeq); // 유저 장비 정보를 받아오기 위해 요청
        // Cached equipment is drawn right away, before the detail request above is answered.
        SetUser1EquipInfo(GameGlobal.Instance().EquipInfo);
        SetGameUser1(GameGlobal.Instance().OwnerInfo);

		// Stopping by name first keeps a repeated Initialize from running two copies of each
		// coroutine.
		StopCoroutine("CoWaitForStart");
		StartCoroutine("CoWaitForStart");
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");

		_goBtnMatchStart.SetActive(true);
		// _isIngameFinish chooses between the waiting and result layouts; the same flag toggles
		// the VS, timer and result button below.
		if (GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish == false)
			_aniRoot.Play("tournament_room_ui_waiting");
		else
			_aniRoot.Play("tournament_room_ui_result");

		if(GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup == null)
        {
			_isTournamentGroupData = false;
            NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_MY_PLAYER();
		}
        else
        {
			_isTournamentGroupData = true;
			SetData();
            NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_GET_OPPONENT();
		}

		_isSetWinner = false;

        _goVSObj.SetActive(GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish == false);
        _goTimeObj.SetActive(GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish == false);
		_goResultBtnObj.SetActive(GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish == true);

		// Matching always starts idle here, with the start label showing and the waiting indicator
		// hidden.
		_isMatch = false;
		_goWaitOpponent.SetActive(false);
        util.Find(_goBtnMatchStart, "startLabel", false).SetActive(true);
        util.Find(_goBtnMatchStart, "stopLabel", false).SetActive(false);
		// CheckRemainTime was started above and sets _matchWaitTime on its first step, which
		// CoNoMatchCount reads.
		StopCoroutine("CoNoMatchCount");
		StartCoroutine("CoNoMatchCount");
	}

	private void InitComponent()
    {
        // These lookups depend on exact hierarchy names in the room prefab, including the
        // "(Clone)" suffix of the user list instances.
        _goUser1 = util.Find(this.gameObject, "Anchor/SINGLE/User1/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
        _goUser1.SetActive(true);
        util.Find(_goUser1, "invited").SetActive(true);
        util.Find(_goUser1, "invited/national_flag").SetActive(true);
        _lblLevel = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/lv_num");
        _lblName = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/name");
        _lblGuildName = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/GuildName");
        _texImg = util.GetComponent<UITexture>(_goUser1, "invited/background/char_box/char_00");
        _goBuffStat = util.Find(_goUser1, "invited/background/stat_info");
        _goWinnerObj = util.Find(this.gameObject, "Anchor/SINGLE/User1/pivot/WinnerObj");
        _goWinnerObj.SetActive(true);
        util.Find(_goWinnerObj, "Lose_Img", false).SetActive(false);
        util.Find(_goWinnerObj, "Win_Img", false).SetActive(false);

        _goBlackCover = util.Find(this.gameObject, "Anchor/SINGLE/User1/pivot/blackcover");
        _goBlackCover.SetActive(false);

        _texNationalFlag = util.GetComponent<UITexture>(_goUser1, "invited/national_flag/flag");
        util.Find(this.gameObject, "Anchor/SINGLE/User1/pivot/rank_tournament").SetActive(false);

        _goUser2 = util.Find(this.gameObject, "Anchor/SINGLE/User2/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
        _goUser2.SetActive(true);
        // The opponent slot starts in its waiting state; SetGameUser2 later swaps "wait" for
        // "invited".
        util.Find(_goUser2, "invited").SetActive(false);
        util.Find(_goUser2, "wait").SetActive(true);
        util.GetComponent<UILabel>(_goUser2, "wait/waiting_txt/label").text = StringManager.Instance().GetString("Tournament_47");
        util.Find(_goUser2, "invited/national_flag").SetActive(true);
        _lblLevel2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/lv_num");
        _lblName2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/name");
        _lblGuildName2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/GuildName");
        _texImg2 = util.GetComponent<UITexture>(_goUser2, "invited/background/char_box/char_00");
        _goBuffStat2 = util.Find(_goUser2, "invited/background/stat_info");
        _goWinnerObj2 = util.Find(this.gameObject, "Anchor/SINGLE/User2/pivot/WinnerObj");
        _goWinnerObj2.SetActive(true);
        util.Find(_goWinnerObj2, "Lose_Img", false).SetActive(false);
        util.Find(_goWinnerObj2, "Win_Img", false).SetActive(false);

        _goBlackCover2 = util.Find(this.gameObject, "Anchor/SINGLE/User2/pivot/blackcover"); 
        // The opponent slot starts covered; CoWaitForStart or SetWinner removes the cover.
        _goBlackCover2.SetActive(true);

        _goWaitLabel = util.Find(_goUser2, "Tournament_Label"); 
        _goWaitLabel.SetActive(true);

        _texNationalFlag2 = util.GetComponent<UITexture>(_goUser2, "invited/national_flag/flag");
        util.Find(this.gameObject, "Anchor/SINGLE/User2/pivot/rank_tournament").SetActive(false);


        util.GetComponent<UILabel>(_goUser2, "wait/waiting_txt/label").text = StringManager.Instance().GetString("Tournament_47");

		UIEventListener.Get(util.Find(this.gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

		_goStartCount = util.Find(this.gameObject, "Anchor/room_alarm/alarm_num");
		_goStartCount.SetActive(false);
		_lblStartCount = util.GetComponent<UILabel>(this.gameObject, "Anchor/room_alarm/alarm_num/count");

        _goVSObj = util.Find(this.gameObject, "Anchor/LEVEL");
        _goTimeObj = util.Find(this.gameObject, "Anchor/time");
        _goResultBtnObj = util.Find(this.gameObject, "Anchor/Result_Button");
		_goResultBtn = util.Find(_goResultBtnObj, "Button");
		// The result button shares the back handler, so it obeys the same _isWaitCount and
		// _isMatch checks.
		UIEventListener.Get(_goResultBtn).onClick = OnButton_btn_back;

		_lblRemainTime = util.GetComponent<UILabel>(this.gameObject, "Anchor/time/max/time");
        _lblLobbyMoveDelay = util.GetComponent<UILabel>(util.Find(this.gameObject, "Anchor/Result_Button/Result_Button_Label"));
        _lbltournamentName = util.GetComponent<UILabel>(this.gameObject, "Anchor/Trophy_Ribbon/label");
		_lbltournamentInfo = util.GetComponent<UILabel>(this.gameObject, "Anchor/time/RoundLabel");
        util.Find(this.gameObject, "Anchor/time").SetActive(GameGlobal.Instance().tournamentInfo._isIngameFinish == false);

		_aniRoot = util.GetComponent<Animation>(this.gameObject);
		_aniUser1 = util.GetComponent<Animation>(this.gameObject, "Anchor/SINGLE/User1");
		_aniUser2 = util.GetComponent<Animation>(this.gameObject, "Anchor/SINGLE/User2");


        _goBtnMatchStart = util.Find(this.gameObject, "Anchor/Match_Start_Button");
		UIEventListener.Get(_goBtnMatchStart).onClick = OnButton_btn_matchStart;
        _goWaitOpponent = util.Find(this.gameObject, "Anchor/WaitOpponent");
    }

	public void SetData()
    {
        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;

		_lblRemainTime.text = "00:00:00";
        // The tournament name string from the table is used as a format, filled with the text for
        // the current ladder grade.
        _lbltournamentName.text = string.Format(StringManager.Instance().GetString(DataManager.instance._leagueTournamentCommonInfo.tournamentName), StringManager.Instance().GetLadderGradeString((Define.RANK_LADDER_GROUP_GRADE)GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.rankLadderGrade));

		SoundManager.instance.Play(new SoundInfo()
		{
			soundName = "Sound/Voice_Room_Waiting2",
			isBGM = false
		});

        // 토너먼트 단계 & 기기 라운드 수 정보 출력
        // 토너먼트 단계 = 32강/16강/본선 16강 . . .
        // 라운드 수 = 1/2/3/4 . . . 
        // 건담 = A/B
        if (tournamentInfo.IsFinalStage())
		{
			this._lbltournamentInfo.text = StringManager.Instance().GetString("Tournament_22");
        }
        else
        {
            // Group 1 shows "A"; any other group value shows "B".
            string strGundam = tournamentInfo._tournamentPlayInfo.group == 1 ? "A" : "B";	// 1 - A, 2 - B

            // Round size is 2 to the power of stage, and the group index is zero-based: stage 4
            // and index 0 give 16 and 1.
            this._lbltournamentInfo.text = StringManager.Instance().Format("league_tournament_round_format", Math.Pow(2, tournamentInfo.stage), tournamentInfo._tournamentPlayInfo.rankLadderGroupIndex + 1, strGundam);
        }
	}

    private void SetUser1EquipInfo(USER_EQUIP_INFO info)
    {
        USER_ITEM_CHARACTER userCharacterInfo = info.character;

        // An unknown character ID logs and returns early, leaving the portrait, hidden-card mask
        // and buff stats as they were.
        if (DataManager.instance._itemCharacterMap.ContainsKey(userCharacterInfo.iteminfo_char_ID) == false)
        {
            GodLib.MLog.LogCritical("SetUserEquipInfo failed invalid iteminfo_char_ID: " + userCharacterInfo.iteminfo_char_ID);
            return;
        }

        GameObject goMask = util.Find(_goUser1, "invited/background/ico_change_hidden");
        // A positive hidden_card value shows the hidden-card mask; only the local slot has this
        // mask.
        if (userCharacterInfo.hidden_card > 0)
        {
            goMask.SetActive(true);
        }
        else
        {
            goMask.SetActive(false);
        }

        ITEM_CHARACTER characterInfo = DataManager.instance._itemCharacterMap[userCharacterInfo.iteminfo_char_ID];
        string fullName = string.Format("Sprite/icon_group/icon_character/{0}", characterInfo.largeportraitName);
        UtilForNGUI.SetTexture2(_texImg, fullName);

        // Buff stats are drawn at the portrait's depth so they layer with it.
        util.ShowBuffStat(_goBuffStat, userCharacterInfo.iteminfo_char_ID, _texImg.depth);
    }
    private void SetGameUser1(USER_INFO info)
    {
        _lblName.text = Utility.ByteToString(info.nickName);
		_lblGuildName.text = Utility.ByteToString(info.guildName);

        // The Arial font is switched on for anyone but the owner and never switched back off on
        // this label.
        if (info.accountSeq != GameGlobal.Instance().OwnerInfo.accountSeq)
            _lblName.UseArial = true;

        _lblLevel.text = util.GetUserLevel(info.exp).ToString();

        NationalFlagInfo nationalFlagInfo = DataManager.instance.GetNationalFlagInfo(info.mcc);
        string flagName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
        UtilForNGUI.SetTexture2(_texNationalFlag, flagName);
    }
    public void SetUser2EquipInfo(USER_EQUIP_INFO info)
    {
        USER_ITEM_CHARACTER userCharacterInfo = info.character;

        if (DataManager.instance._itemCharacterMap.ContainsKey(userCharacterInfo.iteminfo_char_ID) == false)
        {
            GodLib.MLog.LogCritical("SetUserEquipInfo failed invalid iteminfo_char_ID: " + userCharacterInfo.iteminfo_char_ID);
            return;
        }

        ITEM_CHARACTER characterInfo = DataManager.instance._itemCharacterMap[userCharacterInfo.iteminfo_char_ID];
        string fullName = string.Format("Sprite/icon_group/icon_character/{0}", characterInfo.largeportraitName);
        UtilForNGUI.SetTexture2(_texImg2, fullName);

        util.ShowBuffStat(_goBuffStat2, userCharacterInfo.iteminfo_char_ID, _texImg2.depth);
    }

    public void SetGameUser2(USER_INFO info)
    {
        // Looks up the same object as _goUser2 and shows the filled card in place of the waiting
        // placeholder.
        var userGo = util.Find(this.gameObject, "Anchor/SINGLE/User2/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
        userGo.SetActive(true);
        util.Find(userGo, "invited", false).SetActive(true);
        util.Find(userGo, "wait", false).SetActive(false);

        _lblName2.text = Utility.ByteToString(info.nickName);
		_lblGuildName2.text = Utility.ByteToString(info.guildName);

        if (info.accountSeq != GameGlobal.Instance().OwnerInfo.accountSeq)
            _lblName2.UseArial = true;

        _lblLevel2.text = util.GetUserLevel(info.exp).ToString();
        NationalFlagInfo nationalFlagInfo = DataManager.instance.GetNationalFlagInfo(info.mcc);
        string flagName = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalFlagInfo.resourcePath);
        UtilForNGUI.SetTexture2(_texNationalFlag2, flagName);
    }

    /// <summary>
    /// Must be run with StartCoroutine. It ends matching, hides the match button, starts the
    /// ten-second lobby countdown and requests player info before judging the result.
    /// </summary>
    public IEnumerator SetWinner(USER_INFO opponentInfo)
    {
		_isSetWinner = true;

        _goWaitLabel.SetActive(false);
        _goBtnMatchStart.SetActive(false);
        _isMatch = false;

        StopCoroutine("CoNoMatchCount");
        StopCoroutine("CoDelayMoveLobby");
        StartCoroutine("CoDelayMoveLobby");

        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
        // matchTableInGroup must be set by now; the loop looks for the table entry with the
        // opponent's account number.
        for (int i = 0; i < GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.players.Length; i++)
        {
			USER_TOURNAMENT_PLAYER_INFO opponentPlayerInfo = GameGlobal.Instance()._leagueTournamentInfo.matchTableInGroup.players[i];
            if (opponentPlayerInfo.accountSeq == opponentInfo.accountSeq)
            {
                yield return new WaitForSeconds(0.5f);
                // An opponent stage lower than the local stage marks the right slot as the winner:
                // opponent stage 3 against local stage 4 gives left lose and right win, while an
                // equal or higher stage gives left win.
                if (opponentPlayerInfo.stage < GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.stage)
                {
					_goBlackCover.SetActive(true);
					_aniUser1.Play("tournament_room_user_lose");
                    _goBlackCover2.SetActive(false);
                    _aniUser2.Play("tournament_room_user_win");				
				}
                else
                {
                    _goBlackCover.SetActive(false);
                    _aniUser1.Play("tournament_room_user_win");
                    _goBlackCover2.SetActive(true);
					_aniUser2.Play("tournament_room_user_lose");
				}

                // Clearing this flag makes the next Initialize show the waiting layout. If no
                // entry matched, no animation plays but the lobby countdown still runs.
                GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish = false;
                _lblLobbyMoveDelay.gameObject.SetActive(true);
                break;
            }
        }

        yield return null;
    }

    private IEnumerator CheckRemainTime()
    {
        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        // Deadline is the current stage's start time plus the matching wait: start 1000, wait 600
        // and now 1300 give 300 left.
        long time = tournamentInfo.timeInfo.stageStartTime[tournamentInfo.stageIndex] + tournamentInfo.timeInfo.matchingWaitTime;
        _matchWaitTime = time - TimeManager.GetCurrntUTCTime();

        while (true)
        {
            long remainTime = time - TimeManager.GetCurrntUTCTime();
            _lblRemainTime.text = StringManager.Instance().TimeToStr(remainTime, true);

            // Once past the deadline the label is clamped to zero and the loop ends; the timeout
            // popup appears only if the game is not finished and no match is pending, and its OK
            // button leaves the match.
            if (remainTime < 0)
            {
                _lblRemainTime.text = StringManager.Instance().TimeToStr(0, true);
                if (tournamentInfo._isIngameFinish == false && _isMatch == false)
                {
                    PopupManager.ShowPopupEx(new PopupInfo()
                    {
                        popupType = PopupManager.POPUPTYPE.OK,
                        message = StringManager.Instance().GetString("_s_tournament_timeout"),
                        okAction = () =>
                        {
                            NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
                        }
                    });
                }

                break;
            }

            // The label refreshes every half second until the deadline or until CoCount stops this
            // coroutine.
            yield return waitForSeconds05;
        }
    }

	private IEnumerator CoWaitForStart()
    {
        // Polls each frame; the flag is reset right after, so one ready signal starts the game
        // only once.
        while (!GameGlobal.Instance().isInGameReady)
            yield return null;
        GameGlobal.Instance().isInGameReady = false;
        _goBlackCover2.SetActive(false);
        _goWaitLabel.SetActive(false);
        _goBtnMatchStart.SetActive(false);
        StartGame();
    }

    private IEnumerator CoDelayMoveLobby()
    {
        long time = 10;
        while (true)
        {
            // The label shows 10 down to 0, one number per second; the scene changes right after 0
            // is shown, when the counter drops to -1.
            _lblLobbyMoveDelay.text = string.Format(StringManager.Instance().GetString("Tournament_78"), time);
            time--;

            if (time < 0)
            {
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

	private void StartGame()
    {
        // No countdown starts while the disconnect popup is flagged, and CoWaitForStart will not
        // retry.
        if (NetworkProcess.Instance()._showDisconnectPopup == true)
            return;

        StartCount();
    }

	public void StartCount()
    {
        StopCoroutine("CoCount");
        // Started by name with 5 seconds, which CoCount receives as its duration.
        StartCoroutine("CoCount", 5);
	}

    private IEnumerator CoCount(float duration)
    {
        _isWaitCount = true;
        _goWaitOpponent.SetActive(false);
        _aniUser2.Play("tournament_room_user_in");
        // Stopping the remaining-time check keeps the timeout popup from appearing during the
        // countdown.
        StopCoroutine("CheckRemainTime");

        _goStartCount.SetActive(true);
        while (duration > 0f)
        {
            // Labels show 5, 4, 3, 2, 1, each paired with a voice clip whose name ends in the same
            // number, before the game scene loads.
            _lblStartCount.text = ((int)duration).ToString();
			string sName = string.Format("Sound/Voice_Ingame_Dice_{0}", duration);
			SoundManager.instance.Play(new SoundInfo()
			{
				isBGM = false,
				soundName = sName
			});

			yield return new WaitForSeconds(1f);
		
            duration--;
        }
        _isWaitCount = false;

        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME);
	}
	#region Button CallBack

	private void OnButton_btn_back(GameObject btnobj)
    {
        if (_isWaitCount == false)
        {
            // While a match is pending, leaving is refused with a toast; the player must cancel
            // matching first.
            if (_isMatch == true)
                PopupManager.ShowToastID("tournament_match_wait");
            else
                GameGlobal.Instance().PrevScene();
        }
	}

	private void OnButton_btn_matchStart(GameObject btn)
    {
		bool isStart = true;
		// Labels and indicator reflect the state after the toggle: when idle the press shows the
		// stop label and the waiting indicator, and when matching it brings back the start label.
		_goWaitOpponent.SetActive(!_isMatch);

		util.Find(_goBtnMatchStart, "startLabel", false).SetActive(_isMatch == isStart);
        util.Find(_goBtnMatchStart, "stopLabel", false).SetActive(!_isMatch);

		if(_isMatch == false)
        {
            // Reminder toasts pause while matching and restart from zero when matching is
            // cancelled.
            StopCoroutine("CoNoMatchCount");
            NetworkProcess.Instance().Send_CG_AUTO_MATCH(Define.PLAY_TYPE.PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL,
                DataManager.instance._leagueTournamentCommonInfo.mapID,
                GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.rankLadderGrade,
                GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.rankLadderGroupIndex);
            _isMatch = true;
        }
		else
        {
			StartCoroutine("CoNoMatchCount");
            NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
            _isMatch = false;
        }
	}

	private IEnumerator CoNoMatchCount()
    {
        int timeCount = 0;
		_noMatchCount = 0;

		while (true)
        {

            // Integer limit of _matchWaitTime / 30 - 1 toasts: 300 left allows 9, and under 60
            // stops at once.
            if ( _noMatchCount >= (_matchWaitTime / 30) - 1 )
            {
                break;
            }

			// A toast appears after 30 counted seconds plus the reset second, so roughly every 31
			// seconds.
			if (timeCount >= 30)
			{
                PopupManager.ShowToastID("_s_tournament_wait_match");
				_noMatchCount += 1;
				timeCount = 0;
			}
			else
			{
				timeCount += 1;
			}

			yield return new WaitForSeconds(1f);
		}
	}
	#endregion
}
