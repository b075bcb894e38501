/*
 * Abstract base for per-scene controllers: each subclass supplies its scene type, UI component
 * name and prefab, and calls Initialize when enabled. Initialize registers the scene as
 * GameGlobal's current scene message, creates the root UI, starts the tournament and league
 * countdowns, updates or removes the base HUD, and briefly blocks UI input. Each countdown
 * coroutine picks a target timestamp from the tournament state, ticks every half second, and
 * starts again once that target passes. The class also runs out-of-game tutorials by attaching
 * components to its GameObject, and plays queued actions either all at once or one per frame.
 */
using UnityEngine;
using System.Collections;
using static Packet_GC;
using System;
using GodLib;
using System.Linq;
using System.Collections.Generic;

public abstract class SceneMessageEx : MonoBehaviour
{
	/// <summary>
	/// Chooses the queue AddAction writes to: Init actions all run in one call of PlayActionInit,
	/// Else actions run one per frame in Co_PlayPhase.
	/// </summary>
	public enum PhaseType
    {
		Init,
		Else
    }
	
	public abstract GameGlobal.SCENE _SceneType { get; }
	public abstract string _ComponentName { get; }
	public abstract string _PrefabName { get; }

	/// <summary>
	/// Root UI of this scene, assigned in Initialize; it is null before that. Release and the lobby
	/// countdowns read it.
	/// </summary>
	public UIRootEx _CurrentRoot;
	/// <summary>
	/// Assigned by ProcessTutorial&lt;T&gt;; while it is null, the tutorial helpers below return
	/// without forwarding anything.
	/// </summary>
	protected DirectionTutorialOutGame _directionTutorial;
    protected TutorialManager _tutorialManager;

	/// <summary>
	/// Shared by both countdown coroutines, so the player info request near a deadline is sent
	/// once; it is cleared when either countdown passes zero. Because the flag is shared, whichever
	/// countdown sets it first also holds back the other's early request until one of them passes
	/// zero.
	/// </summary>
	private bool isRefreshPlayerInfo = false;
	/// <summary>
	/// A single cached half-second wait, reused on every tick of both countdowns.
	/// </summary>
	private WaitForSeconds waitForSeconds = new WaitForSeconds(0.5f);
	private Queue<Action> _queueInitAction = new Queue<Action>();
	private Queue<Action> _queueElseAction = new Queue<Action>();


	public void Initialize()
    {

		// Lobby and channel skip the resource unload and forced collection; every other scene
		// frees them on entry.
		if(_SceneType != GameGlobal.SCENE.SCENE_LOBBY && _SceneType != GameGlobal.SCENE.SCENE_CHANNEL)
        {
			ResourceManager.Unload();
			GC.Collect();
		}

        GameGlobal.Instance().currentSceneMsg = this;
		// The root may already be initialized from an earlier entry, so its Initialize runs only
		// when the flag is still false.
		_CurrentRoot = GUIManager.Instance.CreateCurrentRootUI(_SceneType);
        if (_CurrentRoot._isInitialized == false) {
            _CurrentRoot.Initialize();
        }

		// Both are called on every Initialize; each stops its running countdown before deciding
		// whether this scene type gets a new one.
		StartCheckTournament();
		StartCheckLeagueTournament();

		// Login and character creation remove the base HUD; every other scene refreshes it.
		if (_SceneType != GameGlobal.SCENE.SCENE_LOGIN && _SceneType != GameGlobal.SCENE.SCENE_CHARCREATE) {
            GUIManager.Instance.UpdateBaseHud();
        } else {
            GUIManager.Instance.DestroyBaseHud();
        }

		// Logs the real time elapsed since GameGlobal recorded the scene change.
		MLog.Log(string.Format("SceneLoadingTime : {0} : {1}", _SceneType, Time.realtimeSinceStartup - GameGlobal.Instance()._RealTimeSinceStartUpAtChangeScene));

        ChatManager.Instance._isIgnoreChangedBundle = false;
        ChatManager.Instance.ShowBundleChangePopup();

        // Stopping by name first means a repeated Initialize restarts the input block rather than
        // running two of them at once.
        StopCoroutine("CoOnInitialize_BlockInput");
        StartCoroutine("CoOnInitialize_BlockInput");
    }

    /// <summary>
    /// Stops coroutines on this component and on the root UI, covering both plain Unity coroutines
    /// and those started through CoroutineEx. It then releases any tutorial and the cached
    /// textures.
    /// </summary>
    public virtual void Release()
    {
        CoroutineEx.StopAllCoroutineEx(this);
        StopAllCoroutines();
        if (_CurrentRoot != null)
        {
            CoroutineEx.StopAllCoroutineEx(_CurrentRoot);
            _CurrentRoot.StopAllCoroutines();
        }
        if (_directionTutorial != null)
        {
            _directionTutorial.Release();
        }
        TextureManager.instance.ReleaseCachingTexture();
    }

    /// <summary>
    /// Picks one target timestamp from the tournament state and the player's stage, then counts
    /// down to it; for example, TST_DOING_REGISTRATION targets timestampForRegistrationEnd. Ends at
    /// once if there is no tournament info or the state has no case.
    /// </summary>
    public IEnumerator CheckTournamentRemainTime()
    {
        // Read once. The branch choice below uses this snapshot, while the loop reads the clock
        // again on each tick.
        long currentTime = TimeManager.GetCurrntUTCTime();

        TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;

        if (tournamentInfo.info == null) {
			yield break;
		}        

        long time = 0;

        // Reset on every start; it becomes true only while the player is inside the matching-wait
        // window below.
        GameGlobal.Instance()._isTournamentMatching = false;

        switch (GameGlobal.Instance().tournamentInfo.state) {
            case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
				time = tournamentInfo.info.timestampForRegistrationEnd;
                break;
            case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
				time = tournamentInfo.info.timestampForDoingMatchBegin;
                break;
            case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
                // Applicant branch. After the stage at stageIndex ends, the next target is
                // timestampForStageBegin[stageIndex - 1], so the following stage sits at the lower
                // index.
                if (tournamentInfo.IsCurrentRoundApplicant()) {                    
                    // Matching window runs from the stage begin up to begin plus timeForWaiting.
                    // Example: begin 1000 and wait 60 place now=1030 inside it, with target 1060.
                    if (currentTime >= tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] &&
                        currentTime < (tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] + tournamentInfo.info.timeForWaiting[tournamentInfo.stageIndex])) {
                        GameGlobal.Instance()._isTournamentMatching = true;
						time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] + tournamentInfo.info.timeForWaiting[tournamentInfo.stageIndex];
                        // The flag limits the join prompt to one per window. The loop clears it
                        // when the target passes, so OK pressed after that shows a toast instead
                        // of changing scene.
                        if (!GameGlobal.Instance()._isCheckTournamentJoin) {
                            GameGlobal.Instance()._isCheckTournamentJoin = true;

                            PopupInfo popupInfo = new PopupInfo();
                            popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
                            popupInfo.message = StringManager.Instance().GetString("Tournament_73");
                            popupInfo.isLock = true;
                            popupInfo.okAction = () => {
                                if (!GameGlobal.Instance()._isCheckTournamentJoin) {
                                    PopupManager.ShowToastID("Tournament_89"); //Tournament_89 : 대전이 아직 시작되지 않았습니다.
                                } else {
                                    GUIManager.Instance.DestroyAllPopup();
                                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM, false, false);
                                }
                            };
                            PopupManager.ShowPopupEx(popupInfo);
                        }
                    }
                    else if (tournamentInfo.matchTableInfo.isPlayingGame) {
						time = tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex];
                    }  
                    else if (currentTime >= tournamentInfo.info.timestampForDoingMatchBegin &&
                             currentTime < tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex]) {
						time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex];
                    }
                    else if (tournamentInfo.stageIndex > 0) {    
                        if (currentTime >= tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex] &&
                            currentTime < tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1]) {
							time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1];
                        }
                        else if (currentTime >= tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] &&
                            currentTime < tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1]) {
							time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1];
                        }
                        else {
							time = tournamentInfo.info.timestampForDoingMatchEnd;
                        }
                    }
                    else if(tournamentInfo.stageIndex == 0) {
						time = tournamentInfo.info.timestampForDoingMatchEnd;
					}
                    else {
                        yield break;
                    }
                }
                else {
                    if (tournamentInfo.matchTableInfo.isPlayingGame) {
						time = tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex];
                    }
                    else if (tournamentInfo.stageIndex > 0) {                        
                        if (currentTime >= tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex] &&
                            currentTime < tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1]) {
							time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1];
                        }
                        else if (currentTime >= tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex] &&
                            currentTime < tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1]) {
							time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex - 1];
                        }
                        else {
							time = tournamentInfo.info.timestampForDoingMatchEnd;
                        }
                    }
                    else {
                        if (currentTime >= tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex] &&
                            currentTime < tournamentInfo.info.timestampForShowResultBegin) {
							time = tournamentInfo.info.timestampForDoingMatchEnd;
                        }
                        else if (currentTime >= tournamentInfo.info.timestampForStageEnd[tournamentInfo.stageIndex] &&
                         currentTime < tournamentInfo.info.timestampForDoingMatchEnd) {
							time = tournamentInfo.info.timestampForStageBegin[tournamentInfo.stageIndex];
                        }
                        else {
							time = tournamentInfo.info.timestampForDoingMatchEnd;
                        }
                    }
                }
                break;
            case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
				time = tournamentInfo.info.timestampForShowResultBegin;
                break;
            case Define.TOURNAMENT_STATE.TST_RESULTING:
				time = tournamentInfo.info.timestampForShowResultEnd;
                break;
            default:
                yield break;
        }
        
		// Only the lobby displays the countdown; other scenes run the loop just to act when the
		// target passes.
		GUIlobby guiLobby = null;
        if(_SceneType == GameGlobal.SCENE.SCENE_LOBBY){
			guiLobby = _CurrentRoot as GUIlobby;
        }

        // Remaining time is recomputed from the fixed target on each tick rather than decremented,
        // so late ticks do not accumulate error.
        while (true)
        {
            // If the tournament info is cleared while waiting, the loop ends, and the lobby button
            // is refreshed to match.
            if (GameGlobal.Instance().tournamentInfo.info == null)
            {
				if(guiLobby != null)
                {
                    guiLobby.RefreshTournament();
                }
                break;
            }

            long remainTime = time - TimeManager.GetCurrntUTCTime();
			if(guiLobby != null){
				guiLobby._tournamentButton.SetTournamentTime(remainTime);
			}

            // Example: target 1000 and now 991 give remainTime 9, so player info is requested once
            // before the deadline.
            if (remainTime < 10 && !isRefreshPlayerInfo) {
                isRefreshPlayerInfo = true;
                NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
            }

            // Past the target: request fresh info, clear the join flag, and start a new countdown.
            // In the lobby the coroutine restarts itself directly; elsewhere StartCheckTournament
            // checks the scene type first.
            if (remainTime < 0) {
                isRefreshPlayerInfo = false;
                if (GameGlobal.Instance()._tournamentLobbyState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH) {
                    tournamentInfo.matchTableInfo.isPlayingGame = false;
                }

                NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
                GameGlobal.Instance()._isCheckTournamentJoin = false;

                if (guiLobby != null) {
                    guiLobby.RefreshTournament();
                    StartCoroutine("CheckTournamentRemainTime");
                } else {
                    StartCheckTournament();
                }
                break;
            }

            yield return waitForSeconds;
        }
    }

    /// <summary>
    /// Stops any running countdown by name, then restarts it only for scene types outside this
    /// list. Login, lobby, game and the tournament scenes never start it here.
    /// </summary>
    void StartCheckTournament()
    {
        StopCoroutine("CheckTournamentRemainTime");

        if (_SceneType != GameGlobal.SCENE.SCENE_LOGIN &&
			_SceneType != GameGlobal.SCENE.SCENE_CHARCREATE &&
			_SceneType != GameGlobal.SCENE.SCENE_LOBBY &&
			_SceneType != GameGlobal.SCENE.SCENE_GAME &&
			_SceneType != GameGlobal.SCENE.SEMD_HASE_1ST &&
			_SceneType != GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY &&
			_SceneType != GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH &&
			_SceneType != GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM &&
            _SceneType != GameGlobal.SCENE.SCENE_TOURNAMENT_REWARD &&
            _SceneType != GameGlobal.SCENE.SCENE_MINIGAME) {
			StartCoroutine("CheckTournamentRemainTime");
		}
    }

    /// <summary>
    /// League version of CheckTournamentRemainTime. Times come from timeInfo, and one
    /// matchingWaitTime covers every stage. Several targets add 10 seconds past a stage or match
    /// end.
    /// </summary>
    public IEnumerator CheckLeagueTournamentRemainTime()
    {
        long currentTime = TimeManager.GetCurrntUTCTime();

        LEAGUE_TOURNAMENT_INFO league_tnmInfo = GameGlobal.Instance()._leagueTournamentInfo;

        if (league_tnmInfo == null || league_tnmInfo.info == null) {
            yield break;
        }

        long time = 0;

        GameGlobal.Instance()._isLeagueTournamentMatching = false;

        switch (league_tnmInfo.state) {
        case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
            time = league_tnmInfo.timeInfo.registEndTime;
            break;
        case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
            time = league_tnmInfo.timeInfo.matchStartTime;
            break;
        case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
            // The flag lives on league_tnmInfo and is not reset here, so the rank ladder request
            // goes out once while this info object stays in GameGlobal.
            if (!league_tnmInfo._isRefreshRankLadderList) {
                league_tnmInfo._isRefreshRankLadderList = true;
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
            }
                
            if (league_tnmInfo.IsCurrentRoundApplicant()) {
                // Example: stageStartTime 2000 and matchingWaitTime 30 make 2000 to 2029 the
                // matching window, with target 2030.
                if (currentTime >= league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex] &&
                    currentTime < (league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex] + league_tnmInfo.timeInfo.matchingWaitTime)) {
                    GameGlobal.Instance()._isLeagueTournamentMatching = true;
                    time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex] + league_tnmInfo.timeInfo.matchingWaitTime;
                    if (!GameGlobal.Instance()._isCheckLeagueTournamentJoin) {
                        GameGlobal.Instance()._isCheckLeagueTournamentJoin = true;

                        PopupInfo popupInfo = new PopupInfo();
                        popupInfo.popupType = PopupManager.POPUPTYPE.OKCANCEL;
                        popupInfo.message = StringManager.Instance().GetString("Tournament_73");
                        popupInfo.isLock = true;
                        popupInfo.okAction = () => {
                            if (!GameGlobal.Instance()._isCheckLeagueTournamentJoin) {
                                PopupManager.ShowToastID("Tournament_89"); //Tournament_89 : 대전이 아직 시작되지 않았습니다.
                            } else {
                                GUIManager.Instance.DestroyAllPopup();
                                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM, false, false);
                            }
                        };
                        PopupManager.ShowPopupEx(popupInfo);
                    }
                }
                else if (league_tnmInfo.matchTableInfo.isPlayingGame) {
                    // Applicants in a game count to 10 seconds past the stage end.
                    time = league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10;
                }  
                else if (currentTime >= league_tnmInfo.timeInfo.matchStartTime &&
                         currentTime < league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex]) {
                    time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex];
                }
                else if (league_tnmInfo.matchTableInfo.isPlayingGame) {
                    time = league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex];
                }
                else if (league_tnmInfo.stageIndex > 0) {    
                    // The time between stages starts 10 seconds after the stage end, the same
                    // offset as the in-game target above.
                    if (currentTime >= league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10 &&
                        currentTime < league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1]) {
                        time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1];
                    }
                    else if (currentTime >= league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex] &&
                        currentTime < league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1]) {
                        time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1];
                    }
                    else {
                        time = league_tnmInfo.timeInfo.matchEndTime;
                    }
                }
                else if(league_tnmInfo.stageIndex == 0) {
                    time = league_tnmInfo.timeInfo.matchEndTime;
				}
                else {
                    yield break;
                }
            }
            else {
                // A non-applicant who is playing a game counts down to the end of the stage, or to
                // the end of the match when stageIndex is 0.
                if (league_tnmInfo.matchTableInfo != null && league_tnmInfo.matchTableInfo.isPlayingGame) {
                    if (league_tnmInfo.stageIndex > 0) {
                        time = league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10;
                    }
                    else {
                        time = league_tnmInfo.timeInfo.matchEndTime;
                    }
                }
                else if (league_tnmInfo.stageIndex > 0) {
                    if (currentTime >= league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10 &&
                        currentTime < league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1]) {
                        time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1];
                    }
                    else if (currentTime >= league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex] &&
                        currentTime < league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1]) {
                        time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex - 1];
                    }
                    else
                    {
						// A non-applicant past stage 0 with no window match counts to 10 seconds
						// after the match end.
						time = league_tnmInfo.timeInfo.matchEndTime + 10;
                    }
                }
                else {
                    if (currentTime >= league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10 &&
                        currentTime < league_tnmInfo.timeInfo.resultGuideStartTime) {
						time = league_tnmInfo.timeInfo.matchEndTime;
                    }
                    else if (currentTime >= league_tnmInfo.timeInfo.stageEndTime[league_tnmInfo.stageIndex] + 10 &&
                        currentTime < league_tnmInfo.timeInfo.matchEndTime) {
						time = league_tnmInfo.timeInfo.stageStartTime[league_tnmInfo.stageIndex];
                    }
                    else {
						time = league_tnmInfo.timeInfo.matchEndTime;
                    }
                }
            }
            break;
        case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
			time = league_tnmInfo.timeInfo.resultGuideStartTime;
            break;
        case Define.TOURNAMENT_STATE.TST_RESULTING:
			time = league_tnmInfo.timeInfo.resultGuideEndTime;
            break;
        default:
            yield break;
        }

        GUIlobby guiLobby = null;
        if (_SceneType == GameGlobal.SCENE.SCENE_LOBBY) {
            guiLobby = _CurrentRoot as GUIlobby;
        }

        // Same tick loop as the tournament countdown, reading the league info on GameGlobal each
        // tick.
        while (true) {
            if (GameGlobal.Instance()._leagueTournamentInfo.info == null) {
                if (guiLobby != null) {
                    guiLobby.RefreshLeagueTournament();
                }
                break;
            }

            long remainTime = time - TimeManager.GetCurrntUTCTime();
            if (guiLobby != null) {
                guiLobby._leagueTournamentButton.SetTournamentTime(remainTime);
            }

            if (remainTime < 10 && !isRefreshPlayerInfo) {
                isRefreshPlayerInfo = true;
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
            }

            // Once the target passes during the reward view with state TST_NONE, the league info
            // is dropped and the lobby button is hidden. A reward scene returns to the lobby, and
            // the loop ends without restarting.
            if (remainTime < 0) {
                isRefreshPlayerInfo = false;
                if (GameGlobal.Instance()._leagueTournamentLobbyState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_MATCH_WATCH) {
                    league_tnmInfo.matchTableInfo.isPlayingGame = false;
                }
                else if(GameGlobal.Instance()._leagueTournamentLobbyState == Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_REWARD &&
                        GameGlobal.Instance()._leagueTournamentInfo.state == Define.TOURNAMENT_STATE.TST_NONE) {

                    GameGlobal.Instance()._leagueTournamentInfo = null;
                    if (guiLobby != null) {
                        guiLobby._leagueTournamentButton.gameObject.SetActive(false);
                    }
                    if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD) {
                        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false);
                    }
                    break;
                }

                // Otherwise, requests the match table for the current stage and the player info,
                // then starts a new countdown the same way as the tournament loop.
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
                GameGlobal.Instance()._isCheckLeagueTournamentJoin = false;

                if (guiLobby != null) {
                    guiLobby.RefreshLeagueTournament();
                    StartCoroutine("CheckLeagueTournamentRemainTime");
                } else {
                    StartCheckLeagueTournament();
                }
                break;
            }

            yield return waitForSeconds;
        }
    }

    /// <summary>
    /// Same restart rule as StartCheckTournament, with league scenes excluded instead of tournament
    /// ones; SCENE_LEAGUE_TOURNAMENT_REWARD is not in this list.
    /// </summary>
    void StartCheckLeagueTournament()
    {
        StopCoroutine("CheckLeagueTournamentRemainTime");

        if (_SceneType != GameGlobal.SCENE.SCENE_LOGIN &&
            _SceneType != GameGlobal.SCENE.SCENE_CHARCREATE &&
            _SceneType != GameGlobal.SCENE.SCENE_LOBBY &&
            _SceneType != GameGlobal.SCENE.SCENE_GAME &&
            _SceneType != GameGlobal.SCENE.SEMD_HASE_1ST &&
            _SceneType != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_LOBBY &&
            _SceneType != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH &&
            _SceneType != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH &&
            _SceneType != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM &&
            _SceneType != GameGlobal.SCENE.SCENE_MINIGAME) {
            StartCoroutine("CheckLeagueTournamentRemainTime");
        }
	}

	/// <summary>
	/// Treats a tutorial as done when tutorials are skipped, when its table entry is missing
	/// (logged as an error), when the privilege flag at its index is 1, or when its index is in the
	/// patch pass list.
	/// </summary>
	public virtual bool IsTutorialCompleted(string tutorialName)
    {
		if (GameGlobal.Instance()._SkipTutorial)
		{
			return true;
		}

		TUTORIAL_INFO info = DataManager.instance.GetTutorial(tutorialName);
		if(info == null)
        {
			MLog.LogError("NULL tutorialName:" + tutorialName);
			return true;
		}
		
		if (GameGlobal.Instance().privileageInfo.tutorial[info.tutorialIndex] == 1)
		{
			return true;
		}

		if (GameGlobal.Instance().patch_TutorialPassList.Contains(info.tutorialIndex))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 튜토리얼이 진행되면 true를, 그렇지 않으면 false를 리턴한다.
	/// </summary>
	/// <param name="tutorialName"></param>
	/// <returns></returns>
	public virtual bool ProcessTutorial<T>(string tutorialName)
	{
		// Mirrors IsTutorialCompleted: every case that method counts as completed returns false
		// here.
		if (GameGlobal.Instance()._SkipTutorial)
		{
			return false;
		}

		TUTORIAL_INFO info = DataManager.instance.GetTutorial(tutorialName);
		if (info == null)
		{
			MLog.LogError("NULL tutorialName:" + tutorialName);
			return false;
		}

		if (GameGlobal.Instance().privileageInfo.tutorial[info.tutorialIndex] == 1)
		{
			return false;
		}

		if (GameGlobal.Instance().patch_TutorialPassList.Contains(info.tutorialIndex))
		{
			return false;
		}        

		// Existing components are reused, so repeated calls keep one T and one TutorialManager on
		// this GameObject.
		_directionTutorial = gameObject.GetComponent(typeof(T)) as DirectionTutorialOutGame;
		if (_directionTutorial == null)
		{
			_directionTutorial = gameObject.AddComponent(typeof(T)) as DirectionTutorialOutGame;
		}

        _tutorialManager = gameObject.GetComponent<TutorialManager>();
        if(_tutorialManager == null)
        {
			_tutorialManager = gameObject.AddComponent<TutorialManager>();
        }

		// The manager receives the direction first; then the direction receives the manager and
		// this scene.
		_tutorialManager.Init(_directionTutorial);
		_directionTutorial.Init(_tutorialManager, this);

		// If the phase list fails to load, both components stay attached and _directionTutorial
		// stays set.
		if (!_tutorialManager.LoadPhaseList(info.configFileName))
		{
			return false;
		}

        _tutorialManager.ProcessPhase(0);

		// Pending direct moves are cleared so none runs over the tutorial; ChannelSceneMessage
		// also runs DirectMoveManager only when no tutorial starts.
		DirectMoveManager.Instance.Clear();

		return true;
	}

	/// <summary>
	/// The base version starts nothing; scenes with tutorials override it, as ChannelSceneMessage
	/// does.
	/// </summary>
	public virtual bool ProcessTutorial(string tutorialName)
	{
		return false;
	}

	/// <summary>
	/// True only while both tutorial components exist and the manager has a current phase.
	/// </summary>
	public bool IsPlayingTutorial()
	{
		if (_directionTutorial == null) { return false; }
		if (_tutorialManager == null) { return false; }

		if (_tutorialManager.CurTutorialPhase == null) { return false; }

		return true;
	}

	public void ToggleTutorialQuit()
	{
		if (_directionTutorial == null) { return; }

		_directionTutorial.ToggleTutorialQuit();
	}

	/// <summary>
	/// Input comes back after three frames; because Initialize stops and restarts this coroutine, a
	/// repeated Initialize starts the count again.
	/// </summary>
	IEnumerator CoOnInitialize_BlockInput()
    {
		//처음 들어갈때 팝업 차단용
		GameGlobal.Instance().SetActiveUICameraInput(false);

		yield return null;
		yield return null;
		yield return null;

		GameGlobal.Instance().SetActiveUICameraInput(true);
    }

    public void BreakTutorial()
    {
        if(_directionTutorial == null) { return ; }

        _directionTutorial.BreakTutorial();
    }

    /// <summary>
    /// Drops the actions queued in both phases without running them.
    /// </summary>
    protected void ClearAction()
	{
		_queueInitAction.Clear();
		_queueElseAction.Clear();
    }

	protected void AddAction(PhaseType type, Action action)
    {
		switch (type)
		{
			case PhaseType.Init:
				_queueInitAction.Enqueue(action);
				break;

			case PhaseType.Else:
				_queueElseAction.Enqueue(action);
				break;
		}
	}

	/// <summary>
	/// Runs one Else action per frame until the queue is empty. Null entries are skipped but still
	/// take a frame, and actions enqueued while it runs are also played.
	/// </summary>
	IEnumerator Co_PlayPhase()
	{		
		while(_queueElseAction.Count > 0)
        {
			var action = _queueElseAction.Dequeue();
			if(action != null)
			{
				action();
			}
			yield return null;
		}
    }

	protected void PlayActionPhase()
    {
		util.StartSingleCoroutine(this, Co_PlayPhase());
	}

	/// <summary>
	/// Runs every Init action in the same frame, in enqueue order; an Init action that enqueues
	/// another Init action has it run in this same loop.
	/// </summary>
	protected void PlayActionInit()
	{
		while (_queueInitAction.Count > 0)
		{
			var action = _queueInitAction.Dequeue();
			if (action != null)
			{
				action();
			}
		}
	}
}
