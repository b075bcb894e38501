/*
 * Drives the lobby's central panel: the equipped character's large model, the joy balance with a
 * choice between a mall button and a free-charge button, and two tournament entry buttons. Refresh
 * wires child objects and click handlers on its first call. It then rebuilds the character model
 * only when the equipped character changes, and ends by refreshing both tournament buttons. Those
 * refresh methods map the tournament state, and during play the stage timing and match-table data,
 * to a lobby state stored on GameGlobal and pushed to each button. The click handlers read the
 * same GameGlobal data to choose between changing scene, showing a popup or sending a match-table
 * request.
 */
using GodLib;
using UnityEngine;
using System.Collections;
using System;

public class GUILobbyCenterInfo : MonoBehaviour
{
	/// <summary>
	/// Set while a character touch sound plays so repeated taps are ignored; cleared by
	/// CoWaitCharacterClickSound after the clip length, and reset on every Refresh.
	/// </summary>
	private bool				_isPlayingCharacterSound = false;
	/// <summary>
	/// Holds the child references filled in by InitComponent; the container exists from
	/// construction, but its fields stay null until the first Refresh.
	/// </summary>
	private Comp				_c = new Comp();

	public GUITournamentLobbyButton _guiTournamentLobbyButton;
	public GUILeagueTournamentLobbyButton _guiLeagueTournamentLobbyButton;

	/// <summary>
	/// Guards InitComponent so lookups and listener registration happen once, on the first Refresh.
	/// </summary>
	private bool				_initComponent = false;

	class Comp
	{
		public GameObject _goPivotCharacter;
		public GUICharacterLargePrefab _guiCharacterLargePrefab;

		public UILabel _lblJoy;
		public GameObject _goBtnJoyMallFreeCharge;
		public GameObject _goBtnJoyMall;
	}

	/// <summary>
	/// Finds children by fixed paths under this object, so renaming objects in the prefab breaks
	/// these lookups. Each PrefabInstance is initialized before its Instance is read, and the
	/// button component is fetched or added on that instance. The handlers below are assigned with
	/// =, replacing any earlier onClick on those objects.
	/// </summary>
	private void InitComponent()
	{
		_c._goPivotCharacter = util.Find(gameObject, "character_info/pivot");
		_c._lblJoy = util.GetComponent<UILabel>(gameObject, "joy_info/my_joy/num_label");
		_c._goBtnJoyMall = util.Find(gameObject, "joy_info/my_joy");
		_c._goBtnJoyMallFreeCharge = util.Find(gameObject, "joy_info/btn_joymall_free");

		PrefabInstance pi = util.GetComponent<PrefabInstance> (gameObject, "tournament");
		pi.Initialize ();
		_guiTournamentLobbyButton = util.GetOrAddComponent<GUITournamentLobbyButton> (pi.Instance);
		_guiTournamentLobbyButton.Initialize ();

		pi = util.GetComponent<PrefabInstance> (gameObject, "leagueTournament");
		pi.Initialize ();
		_guiLeagueTournamentLobbyButton = util.GetOrAddComponent<GUILeagueTournamentLobbyButton> (pi.Instance);
		_guiLeagueTournamentLobbyButton.Initialize ();


		UIEventListener.Get(_c._goPivotCharacter).onClick		= OnButton_btn_character_img;
		UIEventListener.Get(_c._goBtnJoyMall).onClick			= OnButton_btn_joy_mall;
		UIEventListener.Get(_c._goBtnJoyMallFreeCharge).onClick	= OnButton_btn_joy_mall_free_charge;
		UIEventListener.Get(_guiTournamentLobbyButton.gameObject).onClick = OnButton_btn_tournamnet;
		UIEventListener.Get(_guiLeagueTournamentLobbyButton.gameObject).onClick = OnButton_btn_league_tournament;
	}

	/// <summary>
	/// Must run before the tournament refresh methods or click handlers are used, since they rely
	/// on fields set by InitComponent. If the equipped character is missing from the inventory, it
	/// logs, disconnects and returns before the joy label and tournament buttons are updated.
	/// </summary>
	public void Refresh()
	{
		if(_initComponent == false)
		{
			InitComponent();
			_initComponent = true;
		}

		_isPlayingCharacterSound = false;

		Character character = GameGlobal.Instance().Inventory.GetCharacter(GameGlobal.Instance().EquipInfo.character.seq);		
		if ( character == null ) 
		{
			MLog.LogCritical("SetCharacter Failed. seq: " + GameGlobal.Instance().EquipInfo.character.seq);
			NetworkProcess.Instance().DoDisconnect(false);
			return;
		}

		// Rebuilds the large model only when none exists or the equipped character ID differs;
		// otherwise the existing model is reused and just re-animated with a normal face.
		if ((_c._guiCharacterLargePrefab == null) || (_c._guiCharacterLargePrefab._charID != character.iteminfo_char_ID))
		{
			_c._guiCharacterLargePrefab = GUICharacterLargePrefab.Create(character.iteminfo_char_ID, _c._goPivotCharacter.transform);
		}
		_c._guiCharacterLargePrefab.PlayAnimation();
		_c._guiCharacterLargePrefab.SetFace(GUICharacterLargePrefab.FACE_TYPE.NORMAL);

		_c._lblJoy.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().WalletInfo.joy_value);
		// The UI define value is scaled by 100000000 before comparing. Example: a define of 5
		// gives 500000000; a balance of 499999999 shows the free-charge button and hides the mall
		// button, while 500000000 shows the mall button.
		long targetAmount = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.FREE_CHARGE_LIMIT_JOY) * 100000000;
		bool isUnderTargetAmount = GameGlobal.Instance().WalletInfo.joy_value < targetAmount;
		// Exactly one of the two joy buttons is active after each Refresh.
		_c._goBtnJoyMallFreeCharge.SetActive(isUnderTargetAmount);
		_c._goBtnJoyMall.SetActive(!isUnderTargetAmount);

		RefreshTournament();
		RefreshLeagueTournament ();
	}

	/// <summary>
	/// With no tournament info or no inner info, the button gets TOURNAMENT_NONE and the global
	/// state is left untouched. Otherwise the global state is reset to NONE first, so a state not
	/// handled by the switch leaves NONE on both the global and the button.
	/// </summary>
	public void RefreshTournament()
	{
		TOURNAMENT_INFO info = GameGlobal.Instance ().tournamentInfo;
		bool isTournament = info != null && info.info != null;

		if (isTournament == false) {
			_guiTournamentLobbyButton.SetTournamentState (Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE);
			return;
		}

		GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE;
		long curTime = TimeManager.GetCurrntUTCTime (); 
		switch (info.state) {
		case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
			GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REGIST;
			break;
		case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
			GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_WAIT_OPEN;
			break;
		case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
			if (info.IsCurrentRoundApplicant ()) {
				// A current-round applicant gets MATCH_JOIN inside the current stage's waiting
				// window, from its begin timestamp up to but not including begin plus that stage's
				// waiting time. Example: begin 1000, wait 60: times 1000 to 1059 give JOIN, and
				// 1060 falls through to WATCH or MAP. Both arrays are indexed by stageIndex.
				if (curTime >= info.info.timestampForStageBegin [info.stageIndex] && curTime < (info.info.timestampForStageBegin [info.stageIndex] + info.info.timeForWaiting [info.stageIndex])) { // wait time
					GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_JOIN;
				}
				else if (info.matchTableInfo.isPlayingGame) {
					GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH;
				}
				else {
					GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
				}
			}
			else if(info != null && info.matchTableInfo != null) {
				if (info.matchTableInfo.isPlayingGame) {
					GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH;
				}
				else {
					GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
				}
			}
			break;
		case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
			GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
			break;
		case Define.TOURNAMENT_STATE.TST_RESULTING:
			GameGlobal.Instance ()._tournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD;
			break;
		}

		_guiTournamentLobbyButton.SetTournamentState (GameGlobal.Instance()._tournamentLobbyState);
	}
	/// <summary>
	/// Same mapping for the league tournament, with two differences. The waiting window uses the
	/// per-stage stageStartTime with a single matchingWaitTime for every stage. A non-applicant
	/// without a match table gets MATCH_MAP instead of staying NONE.
	/// </summary>
	public void RefreshLeagueTournament()
	{
		LEAGUE_TOURNAMENT_INFO info = GameGlobal.Instance ()._leagueTournamentInfo;
		bool isTournament = info != null && info.info != null;

		if (isTournament == false) {
			_guiLeagueTournamentLobbyButton.SetTournamentState (Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE);
			return;
		}

		GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE;
		long curTime = TimeManager.GetCurrntUTCTime (); 
		switch (info.state) {
		case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
			GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REGIST;
			break;
		case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
			GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_WAIT_OPEN;
			break;
		case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
			if (info.IsCurrentRoundApplicant ()) {
				if (curTime >= info.timeInfo.stageStartTime[info.stageIndex] && curTime < (info.timeInfo.stageStartTime[info.stageIndex] + info.timeInfo.matchingWaitTime)) { // wait time
					GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_JOIN;
				}
				else if (info.matchTableInfo.isPlayingGame) {
					GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH;
				}
				else {
					GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
				}
			}
			else if(info != null){
				if (info.matchTableInfo != null && info.matchTableInfo.isPlayingGame) {
					GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH;
				}
				else {
					GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
				}
			}
			break;
		case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
			GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_MAP;
			break;
		case Define.TOURNAMENT_STATE.TST_RESULTING:
			GameGlobal.Instance ()._leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD;
			break;
		}

		_guiLeagueTournamentLobbyButton.SetTournamentState (GameGlobal.Instance()._leagueTournamentLobbyState);
	}

	/// <summary>
	/// Ignored when the equipped character ID is not in the character table or a touch sound is
	/// still playing. Otherwise it picks a random face, plays the matching sound and shows that
	/// face for the clip length. It then opens the user info popup for the own account, which
	/// happens even when no sound was found.
	/// </summary>
	void OnButton_btn_character_img(GameObject btnObj)
	{
		int charID = GameGlobal.Instance().EquipInfo.character.iteminfo_char_ID;
		if(DataManager.instance._itemCharacterMap.ContainsKey(charID) == false)	
		{
			MLog.LogError("Invalid iteminfo_char_ID: " + charID);
			return;
		}
		if(_isPlayingCharacterSound)
		{
			return;
		}

		// The face count comes from the enum's names and the random result is cast straight to
		// FACE_TYPE, so this relies on face values running from 0 without gaps.
		int faceCount = System.Enum.GetNames( typeof(GUICharacterLargePrefab.FACE_TYPE) ).Length;

		GUICharacterLargePrefab.FACE_TYPE randFace = (GUICharacterLargePrefab.FACE_TYPE)util.GetRandomNum(0, faceCount-1);
		string soundName = string.Empty;
		// NORMAL uses the character's touch sound. Any other face is cast to EMOTION_TYPE, so the
		// two enums must share values. If no emotion info exists, soundName stays empty and
		// nothing plays.
		if(randFace == GUICharacterLargePrefab.FACE_TYPE.NORMAL)
		{
			soundName = string.Format("Sound/{0}", DataManager.instance._itemCharacterMap[charID].touchSoundName);
		}
		else
		{
			EMOTION_INFO emotionInfo = 
				DataManager.instance.GetCharacterEmotionInfo(charID, (EMOTION_TYPE)randFace);
			if(emotionInfo != null)
				soundName = string.Format("Sound/{0}", emotionInfo.soundName);
		}

		if(string.IsNullOrEmpty(soundName) == false)
		{
			SoundInfo si = new SoundInfo();
			si.isBGM = false;
			si.soundName = soundName;
			SoundManager.instance.Play(si);
		}

		// The current non-BGM sound's clip times both the face and the tap lock. If a sound exists
		// but has no clip, neither the face nor the lock changes. If no sound exists, the face is
		// held for 5 seconds without locking taps.
		Sound sound = SoundManager.instance.GetSound(false);
		if(sound != null)
		{
			AudioClip clip = sound.GetCurrentAudioClip();
			if(clip != null)
			{
				StartCoroutine(CoWaitCharacterClickSound(clip.length));
				_c._guiCharacterLargePrefab.SetFace(randFace, clip.length);
				_isPlayingCharacterSound = true;
			}
		}
		else
		{
			_c._guiCharacterLargePrefab.SetFace(randFace, 5);
		}

		PopupInfo info = new PopupInfo ();
		info.popupType = PopupManager.POPUPTYPE.USER_INFO;
		info.arg = GameGlobal.Instance()._account_Seq;
		PopupManager.Instance.ShowPopup (info);
	}

	/// <summary>
	/// Runs on this component, so if this GameObject is deactivated before the wait ends, the lock
	/// stays set until the next Refresh clears it.
	/// </summary>
	IEnumerator CoWaitCharacterClickSound(float duration)
	{
		yield return new WaitForSeconds(duration);
		_isPlayingCharacterSound = false;
	}

	public void OnButton_btn_joy_mall(GameObject btnObj)
	{
		// While the joy mall is in its limit time, only a toast is shown; no sound plays and no
		// popup opens.
		if (util.IsJoymallLimitTime ()) {
			PopupManager.ShowToastID ("joymall_timeout_error_no_sell");
			return;
		}

		SoundManager.instance.Play(new SoundInfo(){soundName = "Sound/Voice_Lobby_JoymallTouch", isBGM = false});
		PopupManager.ShowPopupEx(new PopupInfo(){ popupType =  PopupManager.POPUPTYPE.JOYMALL });
	}

	void OnButton_btn_joy_mall_free_charge(GameObject go)
	{
		PopupManager.ShowPopupEx(new PopupInfo(){ popupType =  PopupManager.POPUPTYPE.FREE_CHARGE });
	}

	/// <summary>
	/// A player who is matching goes straight to the tournament room. Up to and including
	/// registration, the tournament scene opens. Later states ask the lobby, when it is the current
	/// scene, to show the entire map, and request the group match table from the server.
	/// </summary>
	void OnButton_btn_tournamnet(GameObject btn_obj)
	{
		if (GameGlobal.Instance ()._isTournamentMatching) {
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM, false);
		}
		else if (GameGlobal.Instance().tournamentInfo.state <= Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION) {
			GameGlobal.Instance().ChangeSceneTournament();
		} else {
			// 전체맵 보기를 위해 lobby ui 초기화를 요청 
			if (GameGlobal.Instance ().GetCurrentScene () == GameGlobal.SCENE.SCENE_LOBBY) {
				GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby> ()._isEntireTournament = true;
			}
			NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
		}
	}
	void OnButton_btn_league_tournament(GameObject btn_obj)
	{
		LEAGUE_TOURNAMENT_INFO info = GameGlobal.Instance ()._leagueTournamentInfo;
		if (info.state == Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION) {
			// During registration, ladder grade 0 or any grade of 8 and above gets a toast and
			// nothing else.
			if (GameGlobal.Instance ().gameRecordInfo.ladder_grade >= 8 || GameGlobal.Instance ().gameRecordInfo.ladder_grade == 0) {
				PopupManager.ShowToastID ("s_league_tourna_2");
				return;
			}
			// The guide popup is shown instead of entering while the PlayerPrefs flag is 0 and the
			// button's remaining time exceeds the guide time define; this handler never writes the
			// flag.
			if (PlayerPrefs.GetInt ("LEAGUE_TOURNAMENT_GUIDE_POPUP", 0) == 0 && _guiLeagueTournamentLobbyButton._remainTime > DataManager.instance.GetUiDefineValue(UIDefine.TYPE.LEAGUE_TOURNAMENT_GUIDE_TIME)) { // 대회 안내
				PopupManager.ShowPopupEx (new PopupInfo () { popupType = PopupManager.POPUPTYPE.LEAGUE_TOURNAMENT_GUIDE });
				return;
			}
		}


		if (GameGlobal.Instance()._isLeagueTournamentMatching) {
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM, false);
		}
		else if(info.state <= Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION) {
			GameGlobal.Instance().ChangeSceneLeagueTournament();
		} else {
			// 전체맵 보기를 위해 lobby ui 초기화를 요청 
			if (GameGlobal.Instance ().GetCurrentScene () == GameGlobal.SCENE.SCENE_LOBBY) {
				GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby> ()._isEntireLeagueTournament = true;
			}

			// Applicants request their own group, using the stage plus the group and ladder
			// ranking from their player info.
			if (info.IsCurrentRoundApplicant ()) {
				P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO temp = info._tournamentPlayInfo;
				NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(info.stage, temp.group, temp.rankLadderGrade, temp.rankLadderGroupIndex);
			}
			else if(info._rankLadderInfo != null) {
				int grade = -1;
				for (int i = 0; i < info._rankLadderInfo.rankLadderGroup.Length; i++) {
					if(i == GameGlobal.Instance ().gameRecordInfo.ladder_grade && info._rankLadderInfo.rankLadderGroup[i] > 0) {
						grade = i;
						break;
					}
					else if(info._rankLadderInfo.rankLadderGroup[i] > 0) {
						grade = i;
					}
				}

				// No grade has any groups, so an OK popup is shown and nothing is sent.
				if (grade < 0) {
					PopupManager.ShowPopupEx (new PopupInfo () {popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("s_leaguetournamet_not_open")});
					return;
				}

				// Requests group 1, index 0 of the chosen grade.
				NetworkProcess.Instance ().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP (info.stage, 1, grade, 0);
			}
			else {
				// Rank ladder info is not loaded yet, so it is requested instead; no match table
				// is requested on this tap.
				NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
			}
		}
	}
}
