/*
 * Runs one story-mode stage as a lazily created singleton that survives scene loads. Start loads
 * the stage, seeds quest progress and builds a phase list with a TITLE phase first and a GAME_EXIT
 * phase last. MoveNext walks that list, and ProcessPhase shows popups, starts matches or shows
 * results depending on each phase's type. Server end and quest messages update progress and, after
 * a timed pause, call MoveNext, while Clear resets everything when the run ends or a step fails.
 * In-game script lines are picked by priority and played as chains of speech balloons, with play
 * counts and last-played turns kept until Clear.
 */
using GodLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorymodeManager : MonoBehaviour
{
    private static StorymodeManager _instance = null;
    private static GameObject _container;

    public static StorymodeManager Instance
    {
        get
        {
            // Creates the manager on a new object on first access and clears it, so the fields
            // start reset.
            if (_instance == null)
            {
                _container = new GameObject ();
				_container.name = "StorymodeManagerContainer";
                _instance = _container.AddComponent(typeof(StorymodeManager)) as StorymodeManager;
				_instance.Clear();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Non-null while a stage is running; _isPlaying, _mainPhase, _subPhase and _key all derive
    /// from it.
    /// </summary>
    public STORYMODE_INFO _curInfo = null;
	/// <summary>
	/// The script line being played as a balloon, or null when no chain is active;
	/// ProcessIngameScript compares new picks against its priority.
	/// </summary>
	private STORY_INGAME_SCRIPT _storyIngameScriptData = null;

    /// <summary>
    /// Main phase 0 is the tutorial; with no stage, _mainPhase is -1, so this is false.
    /// </summary>
    public bool _isTutorial { get { return _mainPhase == 0; } }
    public bool _isPlaying { get { return _curInfo != null; } }
    public bool _isReplay { get; private set; }
    /// <summary>
    /// For the tutorial, this defers to the saved tutorial-clear state. Otherwise it compares
    /// against the saved completed sub phase: completed 3 with current sub phase 2 gives true.
    /// </summary>
    public bool _isRetry
    {
        get
        {
            if (_isTutorial)
                return util.IsClearIngameTutorial();
			
            if (_curInfo == null)
                return false;
			
			int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase( _curInfo.mainPhase );
			return completedStoryModePhase >= _curInfo.subPhase;
        }
    }
    public bool _isResultReceived { get; private set; }

    public int _mainPhase { get { return _curInfo == null ? -1 : _curInfo.mainPhase; } }
    public int _subPhase { get { return _curInfo == null ? -1 : _curInfo.subPhase; } }
    /// <summary>
    /// Builds a new key on each access from the current phases, giving (-1, -1) when no stage is
    /// loaded.
    /// </summary>
    private STORYMODE_KEY _key { get { return new STORYMODE_KEY(_mainPhase, _subPhase); } }

    /// <summary>
    /// One progress entry per stage quest, with value counting up from zero as server quest
    /// messages arrive.
    /// </summary>
    public List<STORYMODE_QUEST_ITEM_INFO> _lstQuestInfoProgress = new List<STORYMODE_QUEST_ITEM_INFO>();

    /// <summary>
    /// Starts at -1 before the first MoveNext and then indexes _lstPhaseInfo.
    /// </summary>
    private int _curPhaseIndex = -1;
    private List<STORYMODE_PHASE_INFO> _lstPhaseInfo = new List<STORYMODE_PHASE_INFO>();

    /// <summary>
    /// Play count per script id, passed to DataManager when it picks the next script.
    /// </summary>
    private Dictionary<int, int> _mapPlayStoryIngameScriptCount = new Dictionary<int, int>();
    /// <summary>
    /// Remaining-cycle value at which each script id last played, so one script plays at most once
    /// per turn.
    /// </summary>
    private Dictionary<int, int> _mapCheckPlayStoryIngameScriptTurn = new Dictionary<int, int>();

    public STORYMODE_PHASE_INFO _curPhaseInfo
    {
        get
        {
            if (_curInfo == null) return null;
            if (_curPhaseIndex == -1) return null;
            // An index past the end returns null, which MoveNext treats as the end of the stage.
            if (_lstPhaseInfo.Count < _curPhaseIndex + 1) return null;
            return _lstPhaseInfo[_curPhaseIndex];
        }
    }

    // AccountSeq / AiUserId
    public Dictionary<long, int> _mapAiUserSeq = new Dictionary<long, int>();

    /// <summary>
    /// Resets all run state and stops every coroutine on this component, including a pending result
    /// display or balloon chain.
    /// </summary>
    public void Clear()
    {
        _isReplay = false;
        _isResultReceived = false;
        _curInfo = null;
        _curPhaseIndex = -1;

        _lstQuestInfoProgress.Clear();
        _lstPhaseInfo.Clear();

		_storyIngameScriptData = null;
		_mapPlayStoryIngameScriptCount.Clear ();
		_mapCheckPlayStoryIngameScriptTurn.Clear ();
		_mapAiUserSeq.Clear ();

        StopAllCoroutines();
    }

    /// <summary>
    /// The parameterless Unity Start keeps this object alive across scene loads; the overload below
    /// starts a stage.
    /// </summary>
    private void Start()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Clear runs first, so any previous stage is discarded. If no info exists for the phases, no
    /// progress or phase list is built.
    /// </summary>
    public void Start(int mainPhase, int subPhase, bool isReplay = false)
    {
        Clear();
        _isReplay = isReplay;

        _curInfo = DataManager.instance.GetStoryModeInfo(mainPhase, subPhase);
        if (_curInfo == null)
            return;

        if (false == _isTutorial)
        {
            // Reads the first three quest entries of the stage info, so non-tutorial stages need
            // at least three; each copy keeps the quest id and starts at zero.
            for (int i = 0; i < 3; ++i)
            {
                STORYMODE_QUEST_ITEM_INFO qInfo = new STORYMODE_QUEST_ITEM_INFO();
                qInfo.id = _curInfo.questItemInfo[i].id;
                qInfo.value = 0;
                _lstQuestInfoProgress.Add(qInfo);
            }
        }

        // The title goes before the configured phases and GAME_EXIT after them; for example, two
        // configured phases give a list of four.
        STORYMODE_PHASE_INFO titlePInfo = new STORYMODE_PHASE_INFO();
        titlePInfo.type = STORYMODE_PHASE_TYPE.TITLE;
        _lstPhaseInfo.Add(titlePInfo);

        // The phase map must contain the current key, because indexing a missing dictionary key
        // throws.
        for (int i = 0; i < DataManager.instance._storymodePhaseMap[_key].Count; ++i)
        {
            STORYMODE_PHASE_INFO pInfo = DataManager.instance._storymodePhaseMap[_key][i];
            _lstPhaseInfo.Add(pInfo);
        }

		STORYMODE_PHASE_INFO gameExitPInfo = new STORYMODE_PHASE_INFO();
        gameExitPInfo.type = STORYMODE_PHASE_TYPE.GAME_EXIT;
        _lstPhaseInfo.Add(gameExitPInfo);

        // Moves the index from -1 to 0, so the title phase is processed first.
        MoveNext(true);
    }

    /// <summary>
    /// With completed sub phase c, sub phases up to c are completed, c + 1 is current and higher
    /// ones are locked; for c = 2, sub phase 3 is current and 4 is locked.
    /// </summary>
    public bool IsCompleted(int mainPhase, int subPhase)
    {
        int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(mainPhase);
        return completedStoryModePhase + 1 > subPhase;
    }

    public bool IsCurrent(int mainPhase, int subPhase)
    {
        int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(mainPhase);
        return completedStoryModePhase + 1 == subPhase;
    }

    public bool IsLocked(int mainPhase, int subPhase)
    {
        int completedStoryModePhase = GameGlobal.Instance()._storymodeInfo.GetCompletedStoryModePhase(mainPhase);
        return completedStoryModePhase + 1 < subPhase;
    }

	public bool IsLastSubPhase(int mainPhase, int subPhase)
	{
		// Returns false for an empty list; otherwise it compares with the last entry, so the list
		// order decides which sub phase is last.
		List<STORYMODE_INFO> smInfos = DataManager.instance.GetStoryModeInfoList( mainPhase );
		if(smInfos.Count == 0)
			return false;
		return smInfos[smInfos.Count - 1].subPhase == subPhase;
	}

    /// <summary>
    /// A quest id of -1 gives an empty string. Passing curVal appends progress, so completeVal 5
    /// and curVal 2 give the quest text followed by (2/5).
    /// </summary>
    public string GetQuestString(int questId, long completeVal, long curVal = -1)
    {
        if (questId == -1)
            return string.Empty;

        string questStringKey = string.Format("story_quest_{0}", questId);
        string result = StringManager.Instance().GetSpecialString2(questStringKey, completeVal);

        if (curVal == -1)
            return result;

        return string.Format( "{0} ({1}/{2})", result, curVal, completeVal );
    }

    private void ProcessPhase()
    {
        MLog.Log(string.Format("StorymodeManager:ProcessPhase:{0}:{1}", _key, _curPhaseIndex));

        // No phase at the current index ends the run.
        if (_curPhaseInfo == null)
        {
            Clear();
            return;
        }

        switch (_curPhaseInfo.type)
        {
		case STORYMODE_PHASE_TYPE.TITLE:
			{
				PopupInfo pInfo = new PopupInfo();
				pInfo.popupType = PopupManager.POPUPTYPE.STORY_TITLE;
				pInfo.isLock = false;
				// Tutorial and normal stages use different string keys to format the sub-phase
				// label.
				string subPhaseStringKey = _isTutorial ? "story_title_start01" : "story_title_start02";
				string subPhase = StringManager.Instance().GetSpecialString(subPhaseStringKey, _subPhase, null, null, null);
				string title = StringManager.Instance().GetString(_curInfo.title);
				pInfo.arg = new string[] { title, subPhase };
				PopupManager.ShowPopupEx(pInfo);
				break;
			}
		case STORYMODE_PHASE_TYPE.STORY:
			{
				string scriptName = _curPhaseInfo.arg;
				// A script name missing from the loaded list is skipped by calling MoveNext, which
				// processes the following phase before input is re-enabled below.
				if (!DataManager.instance._storyScriptList.Contains(scriptName))
				{
					MoveNext(true);
				}
				else if (Screen.width == 2436 && Screen.height == 1125)
				{
					//google play는 런칭을 안하므로 2437해상도의 스토리 스크립트 대사가 기존에 있는 구글 해상도의 대사와 같아서 스킵할 수 있게 합니다
					MoveNext(true);
				}
				else
				{
					PopupInfo popupInfo = new PopupInfo();
					popupInfo.popupType = PopupManager.POPUPTYPE.STORY_SCRIPT;
					popupInfo.isLock = false;
					popupInfo.arg = new object[] { scriptName, true, _isReplay };
					PopupManager.ShowPopupEx(popupInfo);
				}

				// UI input is turned back on after each branch, whether the script was shown or
				// skipped.
				GameGlobal.Instance().SetActiveUICameraInput(true);
				break;
			}
		case STORYMODE_PHASE_TYPE.GAME:
			{
				if (_isTutorial)
				{
					// A tutorial that has not been cleared starts from its beginning.
					bool isBegin = !_isRetry;
					GameGlobal.Instance().PlayTutorialInGame(isBegin);
				}
				else
				{
					// Player counts 2 to 4 choose the AI play type, and any other count leaves it
					// unchanged; the match request is sent either way.
					if (_curInfo.playerCount == 2)
						GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_2);
					else if (_curInfo.playerCount == 3)
						GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_3);
					else if (_curInfo.playerCount == 4)
						GameGlobal.Instance().SetCurGradeType(Define.PLAY_TYPE.PLAY_TYPE_AI_4);
					
					NetworkProcess.Instance().Send_CG_STORYMODE_MATCH(DataManager.instance.GetStoryModeInfo(_mainPhase, _subPhase).id);
				}
			}
			break;
        case STORYMODE_PHASE_TYPE.GAME_SUCCESS:
            {
                // A win shows the result without calling Clear, so the stage stays active until
                // GAME_EXIT or a later Clear.
                StartCoroutine(ShowGameResult(true));
            }
            break;
        case STORYMODE_PHASE_TYPE.GAME_EXIT:
            {
                // A replay only resets state and stays in the current scene; otherwise ExitIngame
                // changes scene and then clears.
                if (_isReplay)
                    Clear();
                else
                    ExitIngame();
            }
            break;
        }
    }

    /// <summary>
    /// Clears and stops when the current scene is not the game scene or the result host is missing.
    /// Otherwise it blocks UI input for two seconds, then shows the result, and a loss also ends
    /// the run.
    /// </summary>
    private IEnumerator ShowGameResult(bool isWin)
    {
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            MLog.Log("ShowGameResult failed. invalid current scene:" + GameGlobal.Instance().GetCurrentScene());

            Clear();
            yield break;
        }

        ingame_main inGMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (inGMain == null)
        {
            MLog.Log("ShowGameResult failed. cannot find ingame_main");

            Clear();
            yield break;
        }

        GameGlobal.Instance().SetActiveUICameraInput(false);
        yield return new WaitForSeconds(2.0f);
        GameGlobal.Instance().SetActiveUICameraInput(true);

        inGMain.ShowResultStory(isWin, _curInfo);

        if ( !isWin )
            Clear();
    }

    private void ExitIngame()
    {
        // The tutorial always returns to the lobby. Other stages change scene only from the game
        // scene: selected main phase 1 goes to the story scene, above 1 to the sub scene, and 0 or
        // less to the lobby. Clear runs in every case.
        if (_isTutorial)
        {
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        else
        {
			if (GameGlobal.Instance ().GetCurrentScene () == GameGlobal.SCENE.SCENE_GAME) 
			{
				if (GameGlobal.Instance ()._storymodeInfo._selectedMainPhase == 1)
				{
					GameGlobal.Instance ().ChangeScene (GameGlobal.SCENE.SCENE_STORYMODE);
				} 
				else if ( GameGlobal.Instance ()._storymodeInfo._selectedMainPhase > 1)
				{
					GameGlobal.Instance ().ChangeScene (GameGlobal.SCENE.SCENE_STORYMODE_SUB);
				}
				else
				{
					GameGlobal.Instance ().ChangeScene (GameGlobal.SCENE.SCENE_LOBBY);
				}
			}
        }

        Clear();
    }

    /// <summary>
    /// With no stage running, this only exits. A failure shows the loss result without advancing.
    /// Otherwise it steps the index and either processes the new phase or exits once past the end.
    /// </summary>
    public void MoveNext(bool success = true)
    {
		if (false == _isPlaying) 
		{
            ExitIngame();
			return;
		}

        if (!success)
        {
            StartCoroutine( ShowGameResult(false) );
            return;
        }

        IncreasePhaseIndex();

        if (_curPhaseInfo == null)
        {
			ExitIngame();
            return;
        }

        ProcessPhase();
    }

    private void IncreasePhaseIndex()
    {
        _curPhaseIndex += 1;

        // During a replay, this recurses past every phase other than STORY, TITLE and GAME_EXIT,
        // so game and result phases are not run again. It stops when the index passes the end and
        // _curPhaseInfo becomes null.
        if (_isReplay && null != _curPhaseInfo && (_curPhaseInfo.type != STORYMODE_PHASE_TYPE.STORY && _curPhaseInfo.type != STORYMODE_PHASE_TYPE.TITLE && _curPhaseInfo.type != STORYMODE_PHASE_TYPE.GAME_EXIT))
            IncreasePhaseIndex();
    }

    private bool IsQuestCompleted(STORYMODE_QUEST_ITEM_INFO progressInfo)
    {
        // Ids of 0 or less never count as complete, and neither does id 7. Otherwise progress is
        // compared with the stage's required value for the same id.
        if (progressInfo.id <= 0)
            return false;

        if (progressInfo.id == 7)
            return false;

        STORYMODE_QUEST_ITEM_INFO questInfo = _curInfo.questItemInfo.Find(x => x.id == progressInfo.id);
        return progressInfo.value >= questInfo.value;
    }

    private int GetCompletedQuestCount()
    {
        int result = 0;

        for (int i = 0; i < _lstQuestInfoProgress.Count; ++i)
        {
            if (IsQuestCompleted(_lstQuestInfoProgress[i]))
                result += 1;
        }

        return result;
    }

    #region Receive
    /// <summary>
    /// Refreshes the stage panel with the completion effect, keeps input off for three seconds,
    /// then advances on success or shows the loss result.
    /// </summary>
    private IEnumerator Co_Direction_GC_STORYMODE_END(bool isSuccess)
    {
        ingame_main inGMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (inGMain == null)
            yield break;

        GameGlobal.Instance().SetActiveUICameraInput(false);
        inGMain.RefreshStoryMode(_curInfo, _lstQuestInfoProgress, true);
        yield return new WaitForSeconds(3.0f);

        GameGlobal.Instance().SetActiveUICameraInput(true);
        MoveNext(isSuccess);
    }

    public void OnReceive_GC_STORYMODE_END(P_GC_STORYMODE_END p)
    {
        _isResultReceived = true;

        if (p.success > 0)
        {
            // The first clear of a sub phase is recorded locally before the result plays, and a
            // repeated clear leaves saved progress unchanged. The unlock direction is set only
            // when a later sub phase exists.
            if (!IsCompleted(_mainPhase, _subPhase))
            {
                GameGlobal.Instance()._storymodeInfo._dicCompletedStoryModePhase[_mainPhase] = _subPhase;

                if (!IsLastSubPhase(_mainPhase, _subPhase))
                {
                    GameGlobal.Instance()._storymodeInfo._unlockDirectionStorymodeKey = new STORYMODE_KEY(_mainPhase, _subPhase);
                }
            }

            StartCoroutine(Co_Direction_GC_STORYMODE_END(true));
        }
        else
        {
            StartCoroutine(Co_Direction_GC_STORYMODE_END(false));
        }
    }

    public void OnReceive_GC_STORYMODE_QUEST(P_GC_STORYMODE_QUEST p)
    {
        ingame_main inGMain = GameObject.Find("MainMessage").GetComponent<ingame_main>();
        if (inGMain == null)
            return;

        // Counts taken before and after the update decide whether the completion effect plays;
        // going from 1 to 2 completed quests plays it. Ids that are not in the progress list are
        // ignored.
        int prevCompleteCount = GetCompletedQuestCount();

        for (int i = 0; i < p._storyModeQuestInfoList.Count; ++i)
        {
            STORYMODE_QUEST_ITEM_INFO progressInfo = _lstQuestInfoProgress.Find(x => x.id == p._storyModeQuestInfoList[i].id);
            if (progressInfo != null)
                progressInfo.value = p._storyModeQuestInfoList[i].value;
        }

        int currCompleteCount = GetCompletedQuestCount();

        bool bShowCompleteQuestEffect = (prevCompleteCount != currCompleteCount);
        inGMain.RefreshStoryMode(_curInfo, _lstQuestInfoProgress, bShowCompleteQuestEffect);
    }
    #endregion

    #region IngameScript
    public void ProcessIngameScript(ingame_main inGameMain, STORY_INGAME_SCRIPT_TYPE conditionType, params object[] conditionValues)
    {
		STORY_INGAME_SCRIPT pickupStoryIngameScriptData = null;
        DataManager.instance.GetStoryIngameScriptList (_curInfo.ingameScriptID, _mapPlayStoryIngameScriptCount, ref pickupStoryIngameScriptData, conditionType, conditionValues);

		if (pickupStoryIngameScriptData != null) 
		{
			// A pick starts only when no script is active or its priority number is lower than the
			// active one's; an equal or higher number is dropped.
			if ( _storyIngameScriptData != null && pickupStoryIngameScriptData.priority >= _storyIngameScriptData.priority ) 
			{
				return;
			}

			_storyIngameScriptData = pickupStoryIngameScriptData;
			StartCoroutine (CoStoryIngameScript (inGameMain));
		}
    }

    private IEnumerator CoStoryIngameScript(ingame_main inGameMain)
    {
        if (_storyIngameScriptData == null)
            yield break;
		
		int playedTurn = -1;
		// A script that already played at the current remaining-cycle value is dropped and
		// cleared.
		if (_mapCheckPlayStoryIngameScriptTurn.TryGetValue (_storyIngameScriptData.id, out playedTurn) ) 
		{
			if (inGameMain.GameStatus.RemainedCycle == playedTurn) 
			{
				_storyIngameScriptData = null;
				yield break;
			}
		}

        if (!DataManager.instance._storymodeEquipInfoMap.ContainsKey(_storyIngameScriptData.playerID))
            yield break;

		_mapCheckPlayStoryIngameScriptTurn [_storyIngameScriptData.id] = inGameMain.GameStatus.RemainedCycle;

		// A missed lookup sets the out value to 0, so the first play stores a count of 1.
		int playCount = -1;
		_mapPlayStoryIngameScriptCount.TryGetValue (_storyIngameScriptData.id, out playCount);
		_mapPlayStoryIngameScriptCount [_storyIngameScriptData.id] = ++playCount;

        STORYMODE_EQUIP_INFO equipInfo = DataManager.instance._storymodeEquipInfoMap[_storyIngameScriptData.playerID];
		yield return StartCoroutine(inGameMain.ShowEmotionBalloon(equipInfo.characterID, _storyIngameScriptData.stringKey, 3.0f));

		// The script can be cleared while the balloon shows, for example by ForceExitInGame, which
		// ends the chain here.
		if (_storyIngameScriptData == null)
			yield break;

        // A positive nextId chains into the next script of the same set through a new coroutine;
        // otherwise the active script is cleared, so new picks can start.
        if (_storyIngameScriptData.nextId > 0)
        {
            _storyIngameScriptData = DataManager.instance.GetStoryIngameScript(_curInfo.ingameScriptID, _storyIngameScriptData.nextId);
            StartCoroutine(CoStoryIngameScript(inGameMain));
        }
        else
        {
            _storyIngameScriptData = null;
        }
    }
    #endregion

    #region External Function
    public int GetAiUserEquipID(long accountSeq)
    {
        // Returns -1 for an account sequence with no recorded AI user.
        if (!_mapAiUserSeq.ContainsKey(accountSeq))
            return -1;

        return _mapAiUserSeq[accountSeq];
    }

    public void ForceExitInGame()
    {
        // CoStoryIngameScript is started with an IEnumerator, so stopping by name does not reach
        // it; clearing the script ends its chain after the balloon being shown.
        StopCoroutine("CoStoryIngameScript");
        _storyIngameScriptData = null;
    }
    #endregion
}
