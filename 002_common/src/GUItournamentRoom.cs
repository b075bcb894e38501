/*
 * Drives the tournament waiting room, with the local player on the left and the opponent on the
 * right. Initialize fills the local side and starts three named coroutines: one waits for the
 * in-game-ready flag, one counts down the stage deadline, and one shows periodic no-match toasts.
 * It then requests either the group match table or the opponent. The match button toggles
 * auto-match queueing through _isMatch. When the ready flag appears, the opponent side is revealed
 * and a five-second count loads the game scene. SetWinner plays the win and lose animations after
 * a game, then counts ten seconds back to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUItournamentRoom : UIRootEx
{
	//==== Left User widget ====

	UILabel _lblRemainTime;
	UILabel _lbltournamentInfo;
	UILabel _lblLobbyMoveDelay;
	UILabel _lbltournamentName;

	//---- 유저1 ----

	UILabel _lblLevel;
	UILabel _lblName;
	UILabel _lblGuildName;
	UITexture _texImg;
	UITexture _texNationalFlag;
	GameObject _goBuffStat;
	GameObject _goWinnerObj;
	GameObject _goBlackCover;

	GUITournamentRankInfo _tournamentRankInfo;

	//==== Right User widget ====
	//---- 유저2 ----

	UILabel _lblLevel2;
	UILabel _lblName2;
	UILabel _lblGuildName2;
	UITexture _texImg2;
	UITexture _texNationalFlag2;
	GameObject _goBuffStat2;
	GameObject _goWinnerObj2;
	GameObject _goBlackCover2;
	GameObject _goWaitLabel;

	GUITournamentRankInfo _tournamentRankInfo2;

	GameObject _goStartCount;
	GameObject _goVSObj;
	GameObject _goTimeObj;
	GameObject _goResultBtnObj;
	GameObject _goResultBtn;
	UILabel _lblStartCount;

	Animation _aniRoot;
	Animation _aniUser1;
	Animation _aniUser2;
	
	GameObject _goBtnMatchStart;

	/// <summary>
	/// Shown while queued for auto-match and hidden when the start count begins.
	/// </summary>
	public GameObject _goWaitOpponent;

	GameObject _goUser1;
	GameObject _goUser2;

	/// <summary>
	/// Set when the group match table was already present on entry, so SetData ran and no table
	/// request was sent.
	/// </summary>
	public bool _isTournamentGroupData;
	public long _user2Seq;
	///user2가 0..너무 느릴경우 상대정보까지 나옴. 버그는 아닌듯. 임시로 이렇게 해줌
	public bool _isMatch;

	/// <summary>
	/// Number of no-match toasts shown so far; CoNoMatchCount resets it on each start.
	/// </summary>
	int _noMatchCount;
	/// <summary>
	/// Seconds left until the stage deadline, taken once when CheckRemainTime starts;
	/// CoNoMatchCount uses it to limit its toasts.
	/// </summary>
	long _matchWaitTime;
	/// <summary>
	/// Set once SetWinner has run for this entry; Initialize clears it.
	/// </summary>
	public bool _isSetWinner;

	/// <summary>
	/// True during the start countdown, when the back button is ignored.
	/// </summary>
	bool _isWaitCount;

	public override void Initialize()
	{
		if(_isInitialized == false)
		{
			base.Initialize();

			InitComponent();
		}

		// Records only once per tournament that the player entered; the reward screen deletes this
		// key.
		string key = PlayerPrefsKey.TOURNAMENT_APPLICANT(GameGlobal.Instance().tournamentInfo.info.tournamentID);
		if(!PlayerPrefs.HasKey(key))
			PlayerPrefs.SetInt(key, 1);

		NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(GameGlobal.Instance().OwnerInfo.accountSeq);

		SetUser1EquipInfo(GameGlobal.Instance().EquipInfo);
		SetGameUser1(GameGlobal.Instance().OwnerInfo);
		// Each coroutine is stopped by name before it is started, so entering again does not leave
		// duplicates running.
		StopCoroutine("CoWaitForStart");
		StartCoroutine("CoWaitForStart");
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");

		// Whether the game has finished decides the root animation and whether the VS, timer and
		// result button are shown.
		_goBtnMatchStart.SetActive(true);
		if(!GameGlobal.Instance().tournamentInfo._isIngameFinish)
			_aniRoot.Play("tournament_room_ui_waiting");
		else
			_aniRoot.Play("tournament_room_ui_result");

		// Without the group table, only its request is sent here, and SetData is not called on
		// this path.
		if(GameGlobal.Instance().tournamentInfo.matchTableInGroup == null)
		{
			NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
		}else{
			_isTournamentGroupData = true;
			SetData();
			NetworkProcess.Instance().Send_CG_TOURNAMENT_GET_OPPONENT();
		}

		// Every entry resets the match state: not queued, wait panel hidden, start label shown,
		// and the no-match toasts restarted.
		_isSetWinner = false;
		_goVSObj.SetActive(!GameGlobal.Instance().tournamentInfo._isIngameFinish);
		_goTimeObj.SetActive(!GameGlobal.Instance().tournamentInfo._isIngameFinish);
		
		_goResultBtnObj.SetActive(GameGlobal.Instance().tournamentInfo._isIngameFinish);
		_isMatch = false;
		_goWaitOpponent.SetActive(false);
		util.Find(_goBtnMatchStart, "startLabel").SetActive(true);
		util.Find(_goBtnMatchStart, "stopLabel").SetActive(false);
		StopCoroutine("CoNoMatchCount");
		StartCoroutine("CoNoMatchCount");
	}

	void InitComponent()
	{
		//---- 유저1 ----
		_goUser1 = util.Find(gameObject, "Anchor/SINGLE/User1/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
		_goUser1.SetActive(true);
		util.Find(_goUser1, "invited").SetActive(true);
		util.Find(_goUser1, "invited/national_flag").SetActive(true);

		_lblLevel = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/lv_num");
		_lblName = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/name");
		_lblGuildName = util.GetComponent<UILabel>(_goUser1, "invited/lv_name/GuildName");
		_texImg = util.GetComponent<UITexture>(_goUser1, "invited/background/char_box/char_00");
		_goBuffStat = util.Find(_goUser1, "invited/background/stat_info");
		_goWinnerObj = util.Find(gameObject, "Anchor/SINGLE/User1/pivot/WinnerObj");
		_goWinnerObj.SetActive(true);
		util.Find(_goWinnerObj, "Lose_Img").SetActive(false);
		util.Find(_goWinnerObj, "Win_Img").SetActive(false);

		_goBlackCover = util.Find(gameObject, "Anchor/SINGLE/User1/pivot/blackcover");
		_goBlackCover.SetActive(false);

		_texNationalFlag = util.GetComponent<UITexture>(_goUser1, "invited/national_flag/flag");

		_tournamentRankInfo = util.Find(gameObject, "Anchor/SINGLE/User1/pivot/rank_tournament").AddComponent<GUITournamentRankInfo>();
		_tournamentRankInfo.Initialize(false);

		//==== Right User widget ====
		//---- 유저2 ----
		_goUser2 = util.Find(gameObject, "Anchor/SINGLE/User2/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
		_goUser2.SetActive(true);
		// The opponent side starts in its "wait" state, behind a black cover with the waiting
		// label, until SetGameUser2 and CoWaitForStart reveal it.
		util.Find(_goUser2, "invited").SetActive(false);
		util.Find(_goUser2, "wait").SetActive(true);
		util.GetComponent<UILabel>(_goUser2, "wait/waiting_txt/label").text = StringManager.Instance().GetString("Tournament_47");
		util.Find(_goUser2, "invited/national_flag").SetActive(true);

		_lblLevel2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/lv_num");
		_lblName2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/name");
		_lblGuildName2 = util.GetComponent<UILabel>(_goUser2, "invited/lv_name/GuildName");
		_texImg2 = util.GetComponent<UITexture>(_goUser2, "invited/background/char_box/char_00");
		_goBuffStat2 = util.Find(_goUser2, "invited/background/stat_info");
		_goWinnerObj2 = util.Find(gameObject, "Anchor/SINGLE/User2/pivot/WinnerObj");
		_goWinnerObj2.SetActive(true);
		util.Find(_goWinnerObj2, "Lose_Img").SetActive(false);
		util.Find(_goWinnerObj2, "Win_Img").SetActive(false);

		_goBlackCover2 = util.Find(gameObject, "Anchor/SINGLE/User2/pivot/blackcover");
		_goBlackCover2.SetActive(true);

		_goWaitLabel = util.Find(_goUser2, "Tournament_Label");
		_goWaitLabel.SetActive(true);

		_texNationalFlag2 = util.GetComponent<UITexture>(_goUser2, "invited/national_flag/flag");

		// Both rank panels are created in non-popup mode, so they show trophies only and send no
		// league request.
		_tournamentRankInfo2 = util.Find(gameObject, "Anchor/SINGLE/User2/pivot/rank_tournament").AddComponent<GUITournamentRankInfo>();
		_tournamentRankInfo2.Initialize(false);

		util.GetComponent<UILabel>(_goUser2, "wait/waiting_txt/label").text = StringManager.Instance().GetString("Tournament_47");
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0f, null);

		_goStartCount = util.Find(gameObject, "Anchor/room_alarm/alarm_num");
		_goStartCount.SetActive(false);
		_lblStartCount = util.GetComponent<UILabel>(gameObject, "Anchor/room_alarm/alarm_num/count");

		_goVSObj = util.Find(gameObject, "Anchor/LEVEL");
		_goTimeObj = util.Find(gameObject, "Anchor/time");
		_goResultBtnObj = util.Find(gameObject, "Anchor/Result_Button");
		_goResultBtn = util.Find(_goResultBtnObj, "Button");
		// After a game, the result button uses the same handler as the back button.
		UIEventListener.Get(_goResultBtn).onClick = OnButton_btn_back;
		_lblRemainTime = util.GetComponent<UILabel>(gameObject, "Anchor/time/max/time");
		_lblLobbyMoveDelay = util.GetComponent<UILabel>(util.Find(gameObject, "Anchor/Result_Button/Result_Button_Label"));

		_lbltournamentName = util.GetComponent<UILabel>(gameObject, "Anchor/Trophy_Ribbon/label");
		_lbltournamentInfo = util.GetComponent<UILabel>(gameObject, "Anchor/time/RoundLabel");

		util.Find(gameObject, "Anchor/time").SetActive(!GameGlobal.Instance().tournamentInfo._isIngameFinish);

		_aniRoot = util.GetComponent<Animation>(gameObject);
		_aniUser1 = util.GetComponent<Animation>(gameObject, "Anchor/SINGLE/User1");
		_aniUser2 = util.GetComponent<Animation>(gameObject, "Anchor/SINGLE/User2");

		_goBtnMatchStart = util.Find(gameObject, "Anchor/Match_Start_Button");
		UIEventListener.Get(_goBtnMatchStart).onClick = OnButton_btn_matchStart;

		_goWaitOpponent = util.Find(gameObject, "Anchor/WaitOpponent");
	}

	///매치리스트가 넘어와있어야한다. 안넘어오면 재조작으로 넘어오도록 되어있다.
	public void SetData()
	{
		// The remaining-time label is reset here; CheckRemainTime writes the live value.
		_lblRemainTime.text = "00:00:00";

		TOURNAMENT_INFO info = GameGlobal.Instance().tournamentInfo;
		_lbltournamentName.text = StringManager.Instance().GetString(Utility.ByteToString(info.info.sName));

		SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Room_Waiting2",
						isBGM=false });

		// Outside the final, the first argument is maxStageCount+1 minus the stage; for example,
		// maxStageCount 5 at stage 2 gives 4, followed by the group number.
		if(GameGlobal.Instance().tournamentInfo.IsFinalStage())
			_lbltournamentInfo.text = StringManager.Instance().GetString("Tournament_22"); //결승
		else
			_lbltournamentInfo.text = string.Format(StringManager.Instance().GetString("Tournament_34"),
													info.info.maxStageCount+1-GameGlobal.Instance().tournamentInfo.stage,
													info._tournamentPlayInfo.group); // 32강 63조
	}

	/// <summary>
	/// 상대편이 넘어온 직후, 장착정보가 아직 덜와서 그림을 늦게 보여줄수있다.
	/// </summary>
	void SetUser1EquipInfo(USER_EQUIP_INFO info)
	{
		// An unknown character ID logs and returns, so the portrait, hidden icon and buff stats
		// keep their previous content.
		USER_ITEM_CHARACTER item_character = info.character;
		if(DataManager.instance._itemCharacterMap.ContainsKey(item_character.iteminfo_char_ID) == false)
		{
			//나중에 패치되고 나서 유저가 이상한 캐릭터로 참가하면 문제가된다. 공지로 예방하자
			GodLib.MLog.LogCritical("SetUserEquipInfo failed invalid iteminfo_char_ID: " + item_character.iteminfo_char_ID);
			return;
		}

		// A hidden_card value above zero shows the hidden-change icon on the portrait.
		GameObject ghost = util.Find(_goUser1, "invited/background/ico_change_hidden");
		if(item_character.hidden_card > 0)
		{
			ghost.SetActive(true);
		}
		else
		{
			ghost.SetActive(false);
		}

		ITEM_CHARACTER item_char = DataManager.instance._itemCharacterMap[item_character.iteminfo_char_ID];
		string texPath = string.Format("Sprite/icon_group/icon_character/{0}", item_char.largeportraitName);
		UtilForNGUI.SetTexture2(_texImg, texPath);

		// The buff stats are placed using the portrait texture's depth.
		util.ShowBuffStat(_goBuffStat, item_character.iteminfo_char_ID, _texImg.depth, true);
	}
	
	void SetGameUser1(USER_INFO info)
	{
		_lblName.text = Utility.ByteToString(info.nickName);
		_lblGuildName.text = Utility.ByteToString(info.guildName);
		// Names of accounts other than the owner switch the label to Arial.
		if(info.accountSeq != GameGlobal.Instance().OwnerInfo.accountSeq)
			_lblName.UseArial = true;

		_lblLevel.text = util.GetUserLevel(info.exp).ToString();

		NationalFlagInfo nationalInfo = DataManager.instance.GetNationalFlagInfo(info.mcc);
		string texPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalInfo.resourcePath);
		UtilForNGUI.SetTexture2(_texNationalFlag, texPath);
	}

	//내 랭킹정보는 이미 있지만 여기서 트로피도 표시하고 리더보드의 트로피도 표시하니까
	//그냥 요청해온거에 기반해서 갱신해놓는다.
	public void SetMyTrophy(USER_INFO info)
	{
		// Refreshes the left trophy panel from the user info received on request.
		_tournamentRankInfo.Show(info);
	}

	/// <summary>
	/// Works like SetUser1EquipInfo for the right side, but has no hidden-card icon.
	/// </summary>
	public void SetUser2EquipInfo(USER_EQUIP_INFO info)
	{
		USER_ITEM_CHARACTER item_character = info.character;
		if(DataManager.instance._itemCharacterMap.ContainsKey(item_character.iteminfo_char_ID) == false)
		{
			//나중에 패치되고 나서 유저가 이상한 캐릭터로 참가하면 문제가된다. 공지로 예방하자
			GodLib.MLog.LogCritical("SetUserEquipInfo failed invalid iteminfo_char_ID: " + item_character.iteminfo_char_ID);
			return;
		}

		ITEM_CHARACTER item_char = DataManager.instance._itemCharacterMap[item_character.iteminfo_char_ID];
		string texPath = string.Format("Sprite/icon_group/icon_character/{0}", item_char.largeportraitName);
		UtilForNGUI.SetTexture2(_texImg2, texPath);

		util.ShowBuffStat(_goBuffStat2, item_character.iteminfo_char_ID, _texImg2.depth, true);
	}

	public void SetGameUser2(USER_INFO info)
	{
		// Switches the right side from "wait" to "invited" before its labels are filled.
		GameObject goUser2 = util.Find(gameObject, "Anchor/SINGLE/User2/pivot/PI_UserList/ROOM_USER_LIST(Clone)");
		goUser2.SetActive(true);
		util.Find(goUser2, "invited").SetActive(true);
		util.Find(goUser2, "wait").SetActive(false);

		_lblName2.text = Utility.ByteToString(info.nickName);
		_lblGuildName2.text = Utility.ByteToString(info.guildName);
		if(info.accountSeq != GameGlobal.Instance().OwnerInfo.accountSeq)
			_lblName2.UseArial = true;

		_lblLevel2.text = util.GetUserLevel(info.exp).ToString();
		
		NationalFlagInfo nationalInfo = DataManager.instance.GetNationalFlagInfo(info.mcc);
		string texPath = StringManager.Instance().GetFullTextureName(UITEXTURE_PATH_TYPE.NATIONAL_FLAG, nationalInfo.resourcePath);
		UtilForNGUI.SetTexture2(_texNationalFlag2, texPath);

		_tournamentRankInfo2.Show(info);
	}

	/// <summary>
	/// Runs as a coroutine after a game. It stops the no-match toasts and starts the ten-second
	/// lobby countdown, so the scene changes even if the opponent is not in the table.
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
		
		//그룹경기 끝
		NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();

		// Looks up the opponent in the group match table to compare stages; if no entry matches,
		// no result animation plays.
		for(int i=0; i<GameGlobal.Instance().tournamentInfo.matchTableInGroup.players.Length; ++i)
		{
			USER_TOURNAMENT_PLAYER_INFO opponentPlayerInfo = GameGlobal.Instance().tournamentInfo.matchTableInGroup.players[i];
			if(opponentPlayerInfo.accountSeq == opponentInfo.accountSeq)
			{
				yield return new WaitForSeconds(0.5f);
				// A lower stage is further on: an opponent whose stage is below the local player's
				// went on, so user 1 (the local player) lost.
				if(opponentPlayerInfo.stage < GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.stage)
				{
					_goBlackCover.SetActive(true);
					_aniUser1.Play("tournament_room_user_lose");
					_goBlackCover2.SetActive(false);
					_aniUser2.Play("tournament_room_user_win");
				}else{
					_goBlackCover.SetActive(false);
					_aniUser1.Play("tournament_room_user_win");
					_goBlackCover2.SetActive(true);
					_aniUser2.Play("tournament_room_user_lose");
				}

				// Clearing the finished flag means the next room entry will not start in result
				// mode.
				GameGlobal.Instance().tournamentInfo._isIngameFinish = false;
					_lblLobbyMoveDelay.gameObject.SetActive(true);
				break;
			}
		}
		yield return null;
	}

	IEnumerator CheckRemainTime()
	{
		TOURNAMENT_INFO info = GameGlobal.Instance().tournamentInfo;
		// The deadline is the current stage's begin timestamp plus its waiting time, both indexed
		// by stageIndex.
		long time = info.info.timestampForStageBegin[info.stageIndex] + info.info.timeForWaiting[info.stageIndex];
		_matchWaitTime = time - TimeManager.GetCurrntUTCTime();

		while(true)
		{
			long remainTime = time - TimeManager.GetCurrntUTCTime();
			_lblRemainTime.text = StringManager.Instance().TimeToStr(remainTime);

			// Once the deadline passes, the label is pinned at zero and the loop ends.
			if(remainTime < 0)
			{
				_lblRemainTime.text = StringManager.Instance().TimeToStr(0);
				// The timeout popup appears only if no game has finished and the player is not
				// queued; its OK leaves the match.
				if(GameGlobal.Instance().tournamentInfo._isIngameFinish == false && _isMatch == false)
				{
					PopupInfo popupInfo = new PopupInfo();
					popupInfo.popupType = PopupManager.POPUPTYPE.OK;
					popupInfo.okAction = () => {
						NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
					};
					popupInfo.message = StringManager.Instance().GetString("_s_tournament_timeout");
					PopupManager.ShowPopupEx(popupInfo);
				}
				break;
			}
			// Polls every half second and reuses one cached WaitForSeconds.
			yield return waitForSeconds05;
		}
	}
	
	/// <summary>
	/// Polls every frame until another part of the game sets isInGameReady.
	/// </summary>
	IEnumerator CoWaitForStart()
	{
		while(GameGlobal.Instance().isInGameReady == false)
		{
			yield return null;
		}

		// Clears the flag so the same ready signal does not start the game twice.
		GameGlobal.Instance().isInGameReady = false;
		NetworkProcess.Instance().Send_CG_TOURNAMENT_GET_OPPONENT();

		_goBlackCover2.SetActive(false);
		_goWaitLabel.SetActive(false);
		_goBtnMatchStart.SetActive(false);

		// The opponent side is uncovered and the start button hidden before the countdown.
		StartGame();
	}

	IEnumerator CoDelayMoveLobby()
	{
		// The label shows 10 down to 0, one value per second; after 0 the lobby scene loads.
		long time = 10;
		while(true)
		{
			_lblLobbyMoveDelay.text = string.Format(StringManager.Instance().GetString("Tournament_78"), time);
			--time;
			if(time < 0)
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
				break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);

	void StartGame()
	{
		// While the disconnect popup is shown, no countdown starts and the scene stays.
		if(NetworkProcess.Instance()._showDisconnectPopup)
			return;

		StartCount();
	}

	public void StartCount()
	{
		// Restarting by name keeps only one countdown running.
		StopCoroutine("CoCount");
		StartCoroutine("CoCount", 5);
	}

	/// <summary>
	/// With a duration of 5, the label shows 5, 4, 3, 2, 1, each with its matching sound, and the
	/// game scene loads after about five seconds.
	/// </summary>
	IEnumerator CoCount(float duration)
	{
		_isWaitCount = true;
		_goWaitOpponent.SetActive(false);

		_aniUser2.Play("tournament_room_user_in");
		// The deadline check stops here, so the timeout popup cannot appear during the countdown.
		StopCoroutine("CheckRemainTime");
		_goStartCount.SetActive(true);
		while(duration > 0)
		{
			_lblStartCount.text = ((int)duration).ToString();

			// The sound name uses the float duration, which formats as a whole number such as 5.
			string sName = string.Format("Sound/Voice_Ingame_Dice_{0}", duration);
			SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = sName });

			yield return new WaitForSeconds(1f);
			--duration;
		}

		_isWaitCount = false;
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME);
	}

	void OnButton_btn_back(GameObject btnobj)
	{
		if(_isWaitCount == false)
		{
			// While queued, back shows a toast instead of leaving, so the player must stop
			// matching first.
			if(_isMatch)
				PopupManager.ShowToastID("tournament_match_wait");
			else
				GameGlobal.Instance().PrevScene();
		}
	}

	void OnButton_btn_matchStart(GameObject btn)
	{
		bool matchStart = true;
		// The labels follow the state before the toggle: when not queued, the wait panel and stop
		// label are shown; when queued, the start label is shown again.
		_goWaitOpponent.SetActive(_isMatch == false);
		util.Find(_goBtnMatchStart, "startLabel").SetActive(_isMatch == matchStart);
		util.Find(_goBtnMatchStart, "stopLabel").SetActive(!_isMatch);

		// Joining the queue stops the no-match toasts; leaving the queue restarts them.
		if(!_isMatch)
		{
			StopCoroutine("CoNoMatchCount");
			NetworkProcess.Instance().Send_CG_AUTO_MATCH(	Define.PLAY_TYPE.PLAY_TYPE_TOURNAMENT_INDIVIDUAL,
															GameGlobal.Instance().tournamentInfo.info.mapID);
			_isMatch = true;
		}else{
			StartCoroutine("CoNoMatchCount");
			NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
			_isMatch = false;
		}
	}

	IEnumerator CoNoMatchCount()
	{
		const int COUNT_PERIOD = 30;
		int timeCount = 0;
		_noMatchCount = 0;
		while(true)
		{
			// Ends after (_matchWaitTime/30)-1 toasts; for example, 300 seconds left gives 9
			// toasts.
			if(_noMatchCount == (_matchWaitTime/COUNT_PERIOD)-1)
			{
				break;
			}
			// timeCount climbs one per second to 30 before the toast fires, so toasts come about
			// every 31 seconds.
			if(timeCount >= COUNT_PERIOD)
			{
				PopupManager.ShowToastID("_s_tournament_wait_match");
				++_noMatchCount;
				timeCount = 0;
			}else{
				++timeCount;
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
