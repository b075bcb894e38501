/*
 * Handles scene navigation and a range of timed game rules for the GameGlobal singleton. For each
 * request, ChangeScene decides whether to load a Unity scene (CoLoadLevel), go through the loading
 * bridge (CoLoadBridgeScene), or swap a SceneMessage component inside the lobby scene that is
 * already loaded (CoEnableSceneMessage). _nextScene holds the target while a change is in
 * progress, currentScene is committed when the coroutine reaches that point, and _prevScene is a
 * stack that PrevScene pops. The class also computes charge, shield, recovery and day-pass timers
 * from server UTC time, polls tournament stage start times, runs a ping watchdog, queues VIP
 * popups, decrypts server strings and picks the bundle patch version from a version JSON. Many
 * coroutines are started by name, so restarting one stops any running copy first.
 */
using Ev;
using GodLib;
using ObveVik;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Welmeza;

public partial class GameGlobal
{
	private SCENE       _nextScene          = SCENE.SCENE_NONE;
    /// <summary>
    /// Stack of scenes left, stored boxed in an ArrayList. ChangeScene pushes the scene being left
    /// unless it was called from PrevScene, and PrevScene pops the top.
    /// </summary>
    private ArrayList   _prevScene          = new ArrayList();

	[SerializeField]
	SCENE               currentScene        = SCENE.SCENE_NONE;
    public SceneMessageEx   currentSceneMsg     = null;

    public GameObject   _ingameLoading      = null;

    public long     emergencyJoy;
    public int      continuosLoseCountForReward;
    public long     battleLoseMoney;
    public bool     needDropRewardPopup;
    public bool     needBlackPearlPopup;
    public int      gainDropRewardCount;

    public JOIN_ROOM    joinRoomInfo;
    public bool     isHost;
    public bool     isIngameTutorial;
    public bool     useDirectReconnectGame;
    public bool     isContinueGame;
    public bool     isObserverMode;
    public int      startPauseGame;
    public bool     tentenRewardReceived;
    public GameUser hostInfo;

    public Define.PLAY_TYPE currentGradeType	{ get; private set; } // 랭크 비교에서 사용


    /**
     * @brief current Map ID
     */
    public int             curMapID             { get; private set; }

	public SCENE                GetNextScene()
	{
		return this._nextScene;
	}

	public SCENE                GetCurrentScene()
	{
		return this.currentScene;
	}

    /// <summary>
    /// Peeks at the top without removing it. During a SceneMessage swap this is normally the scene
    /// just left, because ChangeScene pushes before it starts the coroutine (unless fromPrevScene
    /// is set).
    /// </summary>
    public SCENE                GetPrevScene()
    {
        if (this._prevScene.Count == 0)
            return SCENE.SCENE_NONE;

        return (SCENE)_prevScene[_prevScene.Count - 1];
    }

    public void ClearPrevScene()
    {
        _prevScene.Clear();
    }

    public SCENE       ReconnectScene { get; set; } // 재접속했을 때 로비로 갈지, 게임으로 갈지 판단하는데 사용

    /// <summary>
    /// Only login, character creation, lobby and game have their own Unity scene. Every other
    /// value, SCENE_NONE included, maps to "scene_lobby" and is reached there through
    /// GetSceneMessageName.
    /// </summary>
    public string GetSceneName(SCENE scene)
    {
        string sceneName = null;

        switch (scene)
        {
            case SCENE.SCENE_LOGIN:
                sceneName = "scene_login";
                break;
            case SCENE.SCENE_CHARCREATE:
                sceneName = "scene_create";
                break;
            case SCENE.SCENE_LOBBY:
                sceneName = "scene_lobby";
                break;
            case SCENE.SCENE_GAME:
                sceneName = "scene_ingame";
                break;
            default:
                sceneName = "scene_lobby";
                break;
        }

        return sceneName;
    }

    /// <summary>
    /// Returns null for scenes without an entry, among them SCENE_NONE, login, character creation,
    /// game and every value from SCENE_NUM on. ChangeScene asks for a name only when neither side
    /// is game, login or character creation.
    /// </summary>
    public string GetSceneMessageName(SCENE scene)
    {
        string messageName = null;

        switch (scene)
        {
            case SCENE.SCENE_LOBBY:                         messageName = "LobbySceneMessage"; break;
            case SCENE.SCENE_CHARACTER:                     messageName = "CharacterSceneMessage"; break;
            case SCENE.SCENE_DICE:                          messageName = "DiceSceneMessage"; break;
            case SCENE.SCENE_SKILL:                         messageName = "SkillSceneMessage"; break;
            case SCENE.SCENE_CHANNEL:                       messageName = "ChannelSceneMessage"; break;
            case SCENE.SCENE_ROOM:                          messageName = "RoomSceneMessage"; break;
            case SCENE.SCENE_SHOP:                          messageName = "ShopSceneMessage"; break;
            case SCENE.SCENE_GUILD_CREATE:                  messageName = "GuildCreateSceneMessage"; break;
            case SCENE.SCENE_GUILD_AGIT:                    messageName = "GuildAgitSceneMessage"; break;
            case SCENE.SCENE_COMPLETE:                      messageName = "CompleteSceneMessage"; break;
            case SCENE.SCENE_GOODS:                         messageName = "GoodsSceneMessage"; break;
            case SCENE.SCENE_COLLECT:                       messageName = "CollectSceneMessage"; break;
            case SCENE.SCENE_PROMOTION_CHARACTER_SHOP:      messageName = "PromotionCharacterShopMessage"; break;
            case SCENE.SCENE_TIMEBOX:                       messageName = "TimeBoxSceneMessage"; break;
            case SCENE.SCENE_TOURNAMENT_LOBBY:              messageName = "TournamentLobbySceneMessage"; break;
            case SCENE.SCENE_TOURNAMENT_MATCH:              messageName = "TournamentMatchSceneMessage"; break;
            case SCENE.SCENE_TOURNAMENT_ROOM:               messageName = "TournamentRoomSceneMessage"; break;
            case SCENE.SCENE_TOURNAMENT_REWARD:             messageName = "TournamentRewardSceneMessage"; break;
            case SCENE.SCENE_MINIGAME:                      messageName = "MinigameSceneMessage"; break;
            case SCENE.SCENE_STORYMODE:                     messageName = "StorymodeSceneMessage"; break;
            case SCENE.SCENE_MYCARD_PACK:                   messageName = "MycardPackSceneMessage"; break;
            case SCENE.SCENE_STORYMODE_SUB:                 messageName = "StorySubmodeSceneMessage"; break;
            case SCENE.SCENE_LEAGUE_TOURNAMENT_LOBBY:       messageName = "LeagueTournamentLobbySceneMessage"; break;
            case SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH:       messageName = "LeagueTournamentMatchSceneMessage"; break;
            case SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM:        messageName = "LeagueTournamentRoomSceneMessage"; break;
            case SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD:      messageName = "LeagueTournamentRewardSceneMessage"; break;
            case SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH: messageName = "LeagueTournamentFinalMatchSceneMessage"; break;
            case SCENE.SCENE_INTERLEAGUE:                   messageName = "InterleagueSceneMessage"; break;
            case SCENE.SCENE_SIEGE:                         messageName = "SiegeSceneMessage"; break;
            case SCENE.SCENE_SIEGE_MATCH:                   messageName = "SiegeMatchSceneMessage"; break;
        }

        return messageName;
    }

    public void ChangeScene(SCENE scene, bool fromPrevScene = false, bool isImmediateChange = false, bool forceChange = false)
    {
        // A level-locked destination aborts before anything changes, including the time scale.
        if (util.ProcessIsUserLevelLocked(scene))
            return;

        // Resets any catch-up speed, such as the 5x set after a long pause in OnApplicationPause.
        Time.timeScale = 1f;

        // A request for the scene already shown or already pending is dropped; forceChange
        // bypasses this check, as PrevScene does when it falls back to the lobby.
        if (forceChange == false && (currentScene == scene || _nextScene == scene))
            return;

        string sceneName = GetSceneName(scene);
        if (string.IsNullOrEmpty(sceneName))
            return;

        // 로비 계열 씬 사이의 이동은 씬을 새로 읽지 않고 SceneMessage 만 교체한다.
        string sceneMessageName = string.Empty;
        // The in-place swap needs _FastChangeScene at 2 and both the current and target scenes in
        // the lobby family: neither game, login nor character creation, and the current scene not
        // SCENE_NONE. For example, lobby to shop swaps in ShopSceneMessage, while lobby to game
        // never swaps.
        if (Instance()._FastChangeScene == 2
            && scene != SCENE.SCENE_GAME && scene != SCENE.SCENE_LOGIN && scene != SCENE.SCENE_CHARCREATE
            && currentScene != SCENE.SCENE_NONE && currentScene != SCENE.SCENE_GAME
            && currentScene != SCENE.SCENE_LOGIN && currentScene != SCENE.SCENE_CHARCREATE)
        {
            sceneMessageName = GetSceneMessageName(scene);
        }

        // Moving to any non-game scene ends tutorial mode. PlayTutorialInGame sets the flag before
        // calling this, so a tutorial start keeps it.
        if (scene != SCENE.SCENE_GAME)
            isIngameTutorial = false;

        // Going back does not push the scene being left, so repeated PrevScene calls walk down the
        // stack instead of bouncing between two scenes.
        if (fromPrevScene == false)
            _prevScene.Add(currentScene);

        MLog.Log(string.Format("ChangeScene: {0} --> {1}", currentScene, scene));
        Instance()._RealTimeSinceStartUpAtChangeScene = Time.realtimeSinceStartup;

        SCENE fromScene = currentScene;
        // _nextScene marks the change as in progress. CoLoadLevel, CoEnableSceneMessage and
        // CoIngameLoading copy it into currentScene and reset it to SCENE_NONE when they commit;
        // CoLoadBridgeScene leaves it set.
        _nextScene = scene;

        if (scene == SCENE.SCENE_GAME || fromScene == SCENE.SCENE_GAME || fromScene == SCENE.SCENE_LOGIN)
            SoundManager.instance.ClearEffectSound();

        // Entering the game disables UI touch input and stops the ping watchdog. A fresh game
        // (neither a continuation nor observation) goes through the bridge scene, and ChangeScene
        // returns right after starting it, so the load branch below is skipped.
        if (scene == SCENE.SCENE_GAME)
        {
            ChatManager.Instance._isIgnoreChangedBundle = true;
            Instance().SetActiveUICameraInput(false);
            StopWaitNextPing();

            if (isContinueGame == false && isObserverMode == false)
            {
                StartCoroutine(CoLoadBridgeScene());
                return;
            }
        }
        else if (currentScene == SCENE.SCENE_LOGIN)
        {
            StopWaitNextPing();
        }
        else
        {
            ChatManager.Instance._isIgnoreChangedBundle = false;
        }

        // Leaving the game always loads immediately without waiting for popups, and it ends
        // observer mode. A return straight to the lobby uses the bridge scene, which waits for
        // lobby packets before loading.
        if (fromScene == SCENE.SCENE_GAME)
        {
            StopWaitNextPing();
            isImmediateChange = true;
            isObserverMode = false;

            if (scene == SCENE.SCENE_LOBBY)
            {
                StartCoroutine(CoLoadBridgeScene());
                return;
            }
        }

        // sceneMessageName is still string.Empty when no swap applies, which selects a full scene
        // load.
        if (sceneMessageName == string.Empty)
            StartCoroutine(CoLoadLevel(sceneName, isImmediateChange));
        else
            StartCoroutine(CoEnableSceneMessage(sceneMessageName, isImmediateChange));
    }

    IEnumerator CoEnableSceneMessage(string sceneMessageName, bool immediately)
    {
        if (immediately == false)
        {
            // Unless immediate, waits until _PopupCnt reaches 0, meaning GUIManager reports no
            // open popups.
            while (_PopupCnt > 0)
                yield return null;
        }

        // After a game the swap waits for _lobbyPacketReceiveFinished before committing the new
        // scene.
        if (Instance().GetPrevScene() == SCENE.SCENE_GAME)
        {
            while (Instance()._lobbyPacketReceiveFinished == false)
                yield return null;
        }

        // Without the MainMessage object the swap is abandoned with an error log, before
        // currentScene is committed.
        GameObject goMainMessage = GameObject.Find("MainMessage");
        if (goMainMessage == null)
        {
            MLog.LogError("goMainMessage == null : " + sceneMessageName);
            yield break;
        }

        // The previous scene message releases its root and itself and is disabled rather than
        // destroyed, so its component stays on MainMessage and a later swap can reuse it.
        if (currentSceneMsg != null && currentSceneMsg._CurrentRoot != null)
        {
            currentSceneMsg._CurrentRoot.Release();
            currentSceneMsg.Release();
            currentSceneMsg.enabled = false;
        }

        currentScene = _nextScene;
        _nextScene = SCENE.SCENE_NONE;

        SceneMessageEx sceneMessage = goMainMessage.GetComponent(sceneMessageName) as SceneMessageEx;
        if (sceneMessage == null)
        {
            sceneMessage = GameObjectEx.AddComponentByName(goMainMessage, sceneMessageName) as SceneMessageEx;
        }
        else
        {
            // 다시 켜서 OnEnable 을 태운다.
            sceneMessage.enabled = false;
            sceneMessage.enabled = true;
        }
    }

    /// <summary>
    /// Loads a scene by name at once without setting _nextScene. CoLoadLevel still copies
    /// _nextScene into currentScene, so currentScene becomes SCENE_NONE unless a ChangeScene(SCENE)
    /// was pending.
    /// </summary>
    public void ChangeScene(string loadLevel)
    {
        StartCoroutine(CoLoadLevel(loadLevel, true));
    }

    /// <summary>
    /// Re-enables UI input and destroys the loading overlay created by CoLoadBridgeScene; when no
    /// overlay exists, only the input is re-enabled.
    /// </summary>
    public void HideLoadingPopup()
    {
        Instance().SetActiveUICameraInput(true);

        if (_ingameLoading != null)
        {
            _ingameLoading.SetActive(false);
            Destroy(_ingameLoading);
            _ingameLoading = null;
        }
    }

    /// <summary>
    /// Commits the pending scene first, then loads sceneName and polls every frame until a
    /// MainMessage object exists, with no time limit. It then asks that object's ingame_main to
    /// load play data.
    /// </summary>
    public IEnumerator CoIngameLoading(string sceneName)
    {
        currentScene = _nextScene;
        _nextScene = SCENE.SCENE_NONE;

        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);

        GameObject goMainMessage = null;
        while (goMainMessage == null)
        {
            goMainMessage = GameObject.Find("MainMessage");
            yield return null;
        }

        ingame_main ingameMain = goMainMessage.GetComponent<ingame_main>();
        ingameMain.LoadGamePlayData();
    }

    /// <summary>
    /// The GridClipping of a list's grid, added when the grid has none; the list then sets it up
    /// with Initialize (GUImode_event).
    /// </summary>
    public GridClipping AddClippingScript(GameObject goGrid)
    {
        return util.GetOrAddComponent<GridClipping>(goGrid);
    }

    IEnumerator CoLoadBridgeScene()
    {
        try
        {
            // The overlay is built once from Prefab/COMMON_LOADING and parented to this object,
            // which Start marks with DontDestroyOnLoad. It therefore stays visible across the load
            // of "scene_bridge" until HideLoadingPopup removes it; CoLoadLevel calls
            // HideLoadingPopup on arrival in the lobby.
            if (_ingameLoading == null)
            {
                GameObject loadingPrefab = ResourceManager.Load("Prefab/COMMON_LOADING") as GameObject;
                _ingameLoading = ResourceManager.Instantiate(loadingPrefab, transform, -1, false);
            }

            IngameLoading ingameLoading = util.GetOrAddComponent<IngameLoading>(_ingameLoading);
            if (StorymodeManager.Instance._isPlaying)
                ingameLoading.ShowStoryLoading();
            else
                ingameLoading.Show();
        }
        catch (System.Exception e)
        {
            // A failure while building or showing the overlay shows disconnect popup code 2 and
            // logs the exception; the coroutine then still goes on toward the bridge load.
            NetworkProcess.Instance().ShowDisconnectPopup(2, false, "ERROR_STORY_END");
            MLog.LogCritical(e.ToString());
        }

        if (Instance().GetNextScene() == SCENE.SCENE_LOBBY)
        {
            // Heading to the lobby during story mode before lobby packets have arrived shows
            // disconnect popup code 3 and loads nothing. Otherwise the coroutine waits for those
            // packets.
            if (Instance()._lobbyPacketReceiveFinished == false && StorymodeManager.Instance._isPlaying)
            {
                NetworkProcess.Instance().ShowDisconnectPopup(3, false, "ERROR_STORY_END");
                yield break;
            }

            while (Instance()._lobbyPacketReceiveFinished == false)
                yield return null;
        }

        // Unlike CoLoadLevel, this path also sets currentSceneMsg to null.
        if (currentSceneMsg != null)
        {
            if (currentSceneMsg._CurrentRoot != null)
                currentSceneMsg._CurrentRoot.Release();

            currentSceneMsg.Release();
            currentSceneMsg = null;
        }

        Instance().SetActiveUICameraInput(false);
        yield return null;

        // currentScene is not updated here; _nextScene keeps the target scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_bridge");
    }

    /// <summary>
    /// Waits for popups unless immediate, releases the current scene message, requests the load and
    /// commits _nextScene in the same frame. Unity completes a LoadScene in the following frame, so
    /// currentScene already names the target while the old scene is still up.
    /// </summary>
    public IEnumerator CoLoadLevel(string sceneName, bool immediately)
    {
        if (immediately == false)
        {
            while (_PopupCnt > 0)
                yield return null;
        }

        if (currentSceneMsg != null)
        {
            if (currentSceneMsg._CurrentRoot != null)
                currentSceneMsg._CurrentRoot.Release();

            currentSceneMsg.Release();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);

        currentScene = _nextScene;
        _nextScene = SCENE.SCENE_NONE;

        // Arriving in the lobby removes a loading overlay still left from the bridge path.
        if (currentScene == SCENE.SCENE_LOBBY && _ingameLoading != null)
            Instance().HideLoadingPopup();
    }

    /// <summary>
    /// Performs the same wait, release and load as CoLoadLevel, using WaitForCondition for the
    /// popup wait, but leaves currentScene and _nextScene unchanged.
    /// </summary>
    IEnumerator CheckRootCoroutineCnt(string sceneName)
    {
        yield return new WaitForCondition(() => _PopupCnt <= 0);

        if (currentSceneMsg != null)
        {
            if (currentSceneMsg._CurrentRoot != null)
                currentSceneMsg._CurrentRoot.Release();

            currentSceneMsg.Release();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        yield return "break";
    }

    public void PrevScene()
    {
        // With nothing to go back to, it forces the lobby.
        if (_prevScene.Count == 0)
        {
            ChangeScene(SCENE.SCENE_LOBBY, true, false, true);
            return;
        }

        SCENE prevScene = (SCENE)_prevScene[_prevScene.Count - 1];
        _prevScene.RemoveAt(_prevScene.Count - 1);

        // A game, login or empty entry is never returned to; the lobby is forced instead.
        if (prevScene == SCENE.SCENE_GAME || prevScene == SCENE.SCENE_NONE || prevScene == SCENE.SCENE_LOGIN)
        {
            ChangeScene(SCENE.SCENE_LOBBY, true, false, true);
            return;
        }

        if (prevScene == SCENE.SCENE_TOURNAMENT_LOBBY)
        {
            if (tournamentInfo.state != Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION || tournamentInfo.state != Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_TOURNAMENT_MATCH)
        {
            if (tournamentInfo.state != Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT || tournamentInfo.state != Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_TOURNAMENT_REWARD)
        {
            // The tournament reward scene is revisited only while the tournament state is
            // TST_RESULTING; otherwise the lobby replaces it.
            if (tournamentInfo.state != Define.TOURNAMENT_STATE.TST_RESULTING)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_TOURNAMENT_ROOM)
        {
            // A tournament room is never returned to directly.
            prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_LEAGUE_TOURNAMENT_LOBBY)
        {
            if (_leagueTournamentInfo.state != Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION || _leagueTournamentInfo.state != Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH || prevScene == SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH)
        {
            if (_leagueTournamentInfo.state != Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT || _leagueTournamentInfo.state != Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD)
        {
            if (_leagueTournamentInfo.state != Define.TOURNAMENT_STATE.TST_RESULTING)
                prevScene = SCENE.SCENE_LOBBY;
        }
        else if (prevScene == SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM)
        {
            prevScene = SCENE.SCENE_LOBBY;
        }

        // fromPrevScene true keeps the scene being left off the stack. forceChange false means a
        // target equal to the current or pending scene is ignored.
        ChangeScene(prevScene, true, false, false);
    }

    /// <summary>
    /// An item counts as equipped when its seq matches the equipped character, the dice or any
    /// skill card in the deck.
    /// </summary>
    public bool CheckEquipItem(long seq)
    {
        if (_equipInfo.character.seq == seq)
            return true;

        if (_equipInfo.dice.seq == seq)
            return true;

        if (_equipInfo.skillList.skillList.Any(x => x.seq == seq))
            return true;

        return false;
    }

    public int GetMyLevel()
    {
        return DataManager.instance.ExpToUserLevel(_ownerInfo.exp);
    }

    public void      SetCurGradeType(Define.PLAY_TYPE type)
	{
		currentGradeType = type;
	}
		
	public void      SetCurMapId(int id)
	{
		curMapID = id;
	}

	/// <summary>
	/// Example: with daypass_limitTime 1000 and a current time of 900 the result is 100; at 1200 it
	/// is 0.
	/// </summary>
	public long      GetDayPassRemainTime()
	{
		long remain = privileageInfo.daypass_limitTime - TimeManager.GetCurrntUTCTime();
		remain = System.Math.Max(0, remain); //만료되었을때 음수값을 얻을 수 있으니 0과 비교

		return remain;
	}

	/// <summary>
	/// Buying is allowed while the remaining day-pass time is at most remainDayCount days. With
	/// remainDayCount 30, 10 days left allows a purchase and 31 days left does not.
	/// </summary>
	public bool      CanBuyDayPass()
	{
		long maxTime = DataManager.instance._itemDayPassExtend.remainDayCount * TimeManager.DAY_SEC;
		long remainTime = GetDayPassRemainTime();
		bool canBuy = remainTime - maxTime <= 0;
		return canBuy;
	}
	/// <summary>
	/// Counts from limitchargetime_free in periods of limitChargeTime. With a period of 600, 1500
	/// elapsed and a VIP cap of 3, GetFreeChargeCount gives 2 and the time to the next charge is
	/// 600 - (1500 % 600) = 300. When the count has reached the cap, the timer is 0.
	/// </summary>
	public long      GetFreeChargeRemainTime()
	{
		if (curUserVipInfo.freeChargeCount == GetFreeChargeCount())
			return 0;

		long serverTime = TimeManager.GetCurrntUTCTime();

		long gap = (serverTime - userChargeInfo.limitchargetime_free) % DataManager.instance._freeChargeInfo.limitChargeTime;

		long remain = DataManager.instance._freeChargeInfo.limitChargeTime - gap;

		remain = System.Math.Max(0, remain);//만료되었을때 음수값을 얻을 수 있으니 0과 비교
		return remain;
	}
	/// <summary>
	/// The result is the number of whole periods elapsed, capped at the VIP free-charge count;
	/// limitChargeTime is used as a divisor.
	/// </summary>
	public int		GetFreeChargeCount()
	{
		long serverTime = TimeManager.GetCurrntUTCTime();
		
		int value = (int)((serverTime - userChargeInfo.limitchargetime_free) / DataManager.instance._freeChargeInfo.limitChargeTime);

		value = System.Math.Min(value, Instance().curUserVipInfo.freeChargeCount);

		return value;	}
	/// <summary>
	/// While the shield limit lies ahead, the remainder counts down to it. Once it has passed, the
	/// remainder counts to TimeManager.ClosestHourTime(now, limitChargeTimeHour) instead, and it is
	/// never negative.
	/// </summary>
	public long      GetJoyShiledRemainTime()
	{
		long serverTime = TimeManager.GetCurrntUTCTime();
		long remain = userChargeInfo.limitchargetime_shield - serverTime;

		if (remain <= 0)
		{
			long closeTime = TimeManager.ClosestHourTime(serverTime, DataManager.instance._joyshieldInfo.limitChargeTimeHour);
			remain = closeTime - serverTime;
		}

		remain = System.Math.Max(0, remain);//만료되었을때 음수값을 얻을 수 있으니 0과 비교
		return remain;
	}

	/// <summary>
	/// Returns the full VIP allowance once limitchargetime_shield has passed, or once now is past
	/// the ClosestHourTime of the last use time saved in PlayerPrefs (a missing or unparsable value
	/// counts as 0). Otherwise it returns the allowance minus usecount_shield, floored at 0; for
	/// example, an allowance of 3 with 1 used gives 2.
	/// </summary>
	public int       GetJoyShieldCount()
	{
		long serverTime = TimeManager.GetCurrntUTCTime();
		if (Instance().userChargeInfo.limitchargetime_shield < serverTime)
			return Instance().curUserVipInfo.joyShieldCount;

		long useTime = 0;
		long.TryParse(PlayerPrefs.GetString(PlayerPrefsKey.JOY_SHIELD_USE_TIME, "0"), out useTime);

		long closeTime = TimeManager.ClosestHourTime(useTime, DataManager.instance._joyshieldInfo.limitChargeTimeHour);
		if (serverTime > closeTime)
			return Instance().curUserVipInfo.joyShieldCount;

		int count = Instance().curUserVipInfo.joyShieldCount - userChargeInfo.usecount_shield;
		count = Mathf.Max(0, count);
		return count;
	}

	/// <summary>
	/// Follows the same rules as the shield count, using the recovery limit, its own use-time key
	/// and usecount_recovery, but still takes its hour setting from _joyshieldInfo.
	/// </summary>
	public int       GetJoyRecoveryCount()
	{
		long serverTime = TimeManager.GetCurrntUTCTime();
		if (Instance().userChargeInfo.limitchargetime_recovery < serverTime)
			return Instance().curUserVipInfo.joyRecoveryCount;

		long useTime = 0;
		long.TryParse(PlayerPrefs.GetString(PlayerPrefsKey.JOY_RECOVERY_USE_TIME, "0"), out useTime);

		long closeTime = TimeManager.ClosestHourTime(useTime, DataManager.instance._joyshieldInfo.limitChargeTimeHour);
		if (serverTime > closeTime)
			return Instance().curUserVipInfo.joyRecoveryCount;

		int count = Instance().curUserVipInfo.joyRecoveryCount - userChargeInfo.usecount_recovery;
		count = Mathf.Max(0, count);
		return count;
	}

	/// <summary>
	/// Same shape as the shield timer, using limitchargetime_recovery.
	/// </summary>
	public long      GetJoyRecoveryRemainTime()
	{
		long serverTime = TimeManager.GetCurrntUTCTime();
		long remain = userChargeInfo.limitchargetime_recovery - serverTime;

		if (remain <= 0)
		{
			long closeTime = TimeManager.ClosestHourTime(serverTime, DataManager.instance._joyshieldInfo.limitChargeTimeHour);
			remain = closeTime - serverTime;
		}

		remain = System.Math.Max(0, remain);//만료되었을때 음수값을 얻을 수 있으니 0과 비교
		return remain;
	}

    /// <summary>
    /// Index values up to 2 give false.
    /// </summary>
    public bool IsTimeNewbeStamp()
    {
		return monthStampInfo.newbeStampIndex > 2;
    }

    public bool IsTimeCombackStamp()
    {
		return monthStampInfo.comebackuserIndex > 2;
    }

	/// <summary>
	/// The window passed to util.CheckInTime starts delaySec after stampTime and ends at
	/// newbeStampLimittime, checked against the current UTC time. A missing table entry logs a
	/// warning and returns false.
	/// </summary>
	public bool	CanGetNewbeTimeStamp(long stampTime, int count)
	{
		TIME_STAMP_COMMON_INFO info = DataManager.instance.GetNewbeTimeStampInfo(count);
		
		if (info != null)
		{
			long deley = info.delaySec;
			return util.CheckInTime(stampTime + deley, monthStampInfo.newbeStampLimittime, TimeManager.GetCurrntUTCTime());
		}
		else
		{
			MLog.LogWarning("[CanGetNewbeTimeStamp] non info index: " + count);
		}
		
		return false;
	}

	/// <summary>
	/// Performs the same window check for comeback stamps with comebackuserStampLimittime; a
	/// missing entry returns false without logging.
	/// </summary>
	public bool	CanGetComebackTimeStamp(long stampTime, int count)
	{
		TIME_STAMP_COMMON_INFO info = DataManager.instance.GetComebackTimeStampInfo(count);

		int deley = 0;

		if (info != null)
		{
			deley = info.delaySec;

			return util.CheckInTime(stampTime + deley, monthStampInfo.comebackuserStampLimittime, TimeManager.GetCurrntUTCTime());
		}

		return false;
	}

	/// <summary>
	/// Normal-user stamps take their end from DataManager's NORMAL_USER_STAMP end time instead of a
	/// per-user limit.
	/// </summary>
	public bool	CanGetNormalUserTimeStamp(long stampTime, int count)
	{
		TIME_STAMP_COMMON_INFO info = DataManager.instance.GetNormalTimeStampInfo(count);

		int deley = 0;

		if (info != null)
		{
			deley = info.delaySec;

			long endTime = DataManager.instance.GetEndTime(Define.ENDTIME_TYPE.NORMAL_USER_STAMP);

			return util.CheckInTime(stampTime + deley, endTime, TimeManager.GetCurrntUTCTime());
		}
		
		return false;
	}

    /// <summary>
    /// Polls every half second from the stored stageIndex downward. Whenever
    /// timestampForStageBegin[stageIndex] is earlier than now, it requests player and match-table
    /// info, clears the match result and moves to the previous index. It ends after index 0 passes,
    /// when info becomes null, or on the login or character-creation scene.
    /// </summary>
    IEnumerator CheckStage()
    {
        if( tournamentInfo.info == null )
            yield break;

        // The index is copied, so the loop never changes stageIndex on tournamentInfo.
        int stageIndex = tournamentInfo.stageIndex;

        while (true)
        {
			if (tournamentInfo.info == null)
				break;

            if (GameGlobal.Instance().currentScene == GameGlobal.SCENE.SCENE_LOGIN ||
                GameGlobal.Instance().currentScene == GameGlobal.SCENE.SCENE_CHARCREATE)
                break;

            if ( tournamentInfo.info.timestampForStageBegin[stageIndex] < TimeManager.GetCurrntUTCTime() )
            {
                if (GameGlobal.Instance().currentScene != GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH || GameGlobal.Instance().currentScene != GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM)
                {
                    NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
                    NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_INFO(tournamentInfo.stage);
                }
                tournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
                stageIndex--;
                if (stageIndex < 0)
                    break;
            }

			yield return _waitForSeconds05;
        }
	}

    /// <summary>
    /// League version of CheckStage: the same polling against timeInfo.stageStartTime, which also
    /// stops once Init has set the league info object to null.
    /// </summary>
    IEnumerator CheckLeagueTournamentStage()
    {
        if(_leagueTournamentInfo.info == null)
            yield break;

        int stageIndex = _leagueTournamentInfo.stageIndex;

        while (true)
        {
            if (_leagueTournamentInfo == null || _leagueTournamentInfo.info == null || _leagueTournamentInfo.timeInfo == null)
                break;

            if (GameGlobal.Instance().currentScene == GameGlobal.SCENE.SCENE_LOGIN || GameGlobal.Instance().currentScene == GameGlobal.SCENE.SCENE_CHARCREATE)
                break;

            if (_leagueTournamentInfo.timeInfo.stageStartTime[stageIndex] < TimeManager.GetCurrntUTCTime())
            {
                if (GameGlobal.Instance().currentScene != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH || GameGlobal.Instance().currentScene != GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM)
                {
                    NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
                    NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(_leagueTournamentInfo.stage);
                }
                _leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
                stageIndex--;
                if (stageIndex < 0)
                    break;
            }

            yield return _waitForSeconds05;
        }
    }

    /// <summary>
    /// Restarts by name, so a new call replaces the running poll with one that starts from the
    /// current stageIndex. Without info no poll is started, and one already running keeps going.
    /// </summary>
    public void CheckStageUpdate()
    {
        if( tournamentInfo.info != null )
        {
            StopCoroutine("CheckStage");
            StartCoroutine("CheckStage");
        }
    }


    public void CheckLeagueTournamentStageUpdate()
    {
        if(_leagueTournamentInfo.info != null)
        {
            StopCoroutine("CheckLeagueTournamentStage");
            StartCoroutine("CheckLeagueTournamentStage");
        }
    }

    /// <summary>
    /// Chooses the tournament screen from the state. TST_RESULTING asks the server for the winner
    /// instead of changing scene, and states not listed do nothing.
    /// </summary>
    public void ChangeSceneTournament()
    {
        switch (tournamentInfo.state)
        {
            case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
            case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY);
                break;
            case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
            case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH);
                break;
            case Define.TOURNAMENT_STATE.TST_RESULTING:
                NetworkProcess.Instance().Send_CG_TOURNAMENT_WINNER();
                break;

            case Define.TOURNAMENT_STATE.TST_NONE:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                break;
        }
    }

    /// <summary>
    /// Same mapping for league tournaments, except that results go to the reward scene and the
    /// final-match scene is chosen when IsFinalStage is true. Every branch except the registration
    /// ones clears all popups first.
    /// </summary>
    public void ChangeSceneLeagueTournament()
    {
        switch(_leagueTournamentInfo.state)
        {
            case Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION:
            case Define.TOURNAMENT_STATE.TST_PREPARE_DOING_TOURNAMENT:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_LOBBY);
                break;
            case Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT:
            case Define.TOURNAMENT_STATE.TST_PREPARE_RESULTING:
                GUIManager.Instance.ClearAllPopup();
                if (GameGlobal.Instance()._leagueTournamentInfo.IsFinalStage())
                {
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH);
                }
                else
                {
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH);
                }
                break;
            case Define.TOURNAMENT_STATE.TST_RESULTING:
                GUIManager.Instance.ClearAllPopup();
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD);
                break;

            case Define.TOURNAMENT_STATE.TST_NONE:
                GUIManager.Instance.ClearAllPopup();
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
                break;
        }
    }



    public int MinigameScore { get; set; }

    /// <summary>
    /// Once buylimittime_char has passed, the returned index falls back to 0.
    /// </summary>
    public int GetLastBuyTicketCharacterIndex()
    {
        if (userBuyTicketInfo.buylimittime_char < TimeManager.GetCurrntUTCTime())
            return 0;

        return userBuyTicketInfo.continueBuyCharCount;

    }
    public int GetLastBuyTicketSkillCardIndex()
    {
        if (userBuyTicketInfo.buylimittime_skill < TimeManager.GetCurrntUTCTime())
            return 0;

        return userBuyTicketInfo.continueBuySkillCount;
    }

    /// <summary>
    /// Builds a ROOM_INFO and assigns it through RoomInfo, which rebuilds the user slots.
    /// maxUserCount is -1 when PlayTypeHelper has no category for the play type.
    /// </summary>
    public void RoomSetting(Define.PLAY_TYPE playtype, int mapID, int nowUser, Define.ROOM_STATE state)
    {
        PlayTypeHelper.PlayTypeCategory playtypeInfo = PlayTypeHelper.Instance().GetPlayTypeCategory(playtype, false);

        ROOM_INFO info      = new ROOM_INFO();
                  info.nowUserCount = nowUser;
                  info.playType     = (int)playtype;
                  info.maxUserCount = (null != playtypeInfo ? playtypeInfo.maxUserCount : -1);
                  info.state        = (int)state;
                  info.mapID        = mapID;

        GameGlobal.Instance().RoomInfo = info;
    }

    /// <summary>
    /// The owner's slot shares the OwnerInfo and EquipInfo objects instead of copies, so later
    /// changes to either show in the slot. Other slots only get accountSeq written into their
    /// existing user info. An unset array or an index at or beyond its length is ignored.
    /// </summary>
    public void UserAccountSetting(int index, long accountSeq)
    {
        if (_users == null || _users.Length <= index)
            return;

        if ( accountSeq == GameGlobal.Instance().OwnerInfo.accountSeq )
        {
            _users[index]._userInfo     = GameGlobal.Instance().OwnerInfo;
            _users[index]._equipInfo    = GameGlobal.Instance().EquipInfo;
        }
        else
        {
            _users[index]._userInfo.accountSeq = accountSeq;
        }
    }

    /// <summary>
    /// Resets the host and ready flags, the room, the join info and the dungeon list. It then stops
    /// the room countdown when in the room scene and closes any match popup when outside the game.
    /// </summary>
    public void ClearMatchRoom()
    {
        this.hostInfo           = null;
        this.isHost             = false;
        this.isInGameReady      = false;
        GameGlobal.Instance().ClearRoom();
        this.joinRoomInfo       = null;
        this.currentInstanceList.Clear();

        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_ROOM)
        {
            GUIroom groom = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIroom>();
            if (groom != null)
                groom.StopCount();
        }


        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            POPUP_common_match_popup popupmatch = GUIManager.Instance.GetPopupRoot<POPUP_common_match_popup>();
            if (popupmatch != null)
            {
                PopupManager.ClosePopupEx(popupmatch._PopupInfo, popupmatch.gameObject );
            }
        }
    }
    
    
    /// <summary>
    /// Re-enables UI input and clears the room. A normal room then returns to the lobby, while a
    /// tournament room asks for the last group match table; other scenes stay where they are.
    /// </summary>
    public void OutMatchRoom()
    {
        GameGlobal.Instance().SetActiveUICameraInput( true );
        this.ClearMatchRoom();

        if (this.currentScene == SCENE.SCENE_ROOM)
        {
            GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY);
        }
        else if (this.currentScene == SCENE.SCENE_TOURNAMENT_ROOM)
        {
            NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
        }
    }

    /// <summary>
    /// Reads GUIManager's open popup count, but reports 0 before resources are ready and in the
    /// game scene. The popup waits in CoLoadLevel, CoEnableSceneMessage and CoShowVipPopupInfo
    /// therefore never block there.
    /// </summary>
    public int _PopupCnt
    {
        get
        {
            if( !ResourceManager.IsReady() )
                return 0;

            if( currentScene == SCENE.SCENE_GAME )
                return 0;

            return GUIManager.Instance.GetPopupCount();
        }
        set
        {
            if( !ResourceManager.IsReady() )
                return;

            if( currentScene == SCENE.SCENE_GAME )
                return;

            GUIManager.Instance.DisableEmptyPopupPivot();
        }
    }

    public bool CheckCanVipLevelUp(int gainExp)
    {
        // Reads the next grade's required experience; at the top grade there is no next entry, so
        // lastVipInfo is null and no level-up is possible.
        VIP_INFO	lastVipInfo = DataManager.instance._vipInfoList.FirstOrDefault(x => x.grade == GameGlobal.Instance().curUserVipInfo.grade + 1);
        if (lastVipInfo == null)
            return false;

        // Example: vip_exp 900 plus gainExp 150 reaches a next-grade limitVipExp of 1000, so the
        // result is true; gainExp 50 stays below it.
        if (GameGlobal.Instance().privileageInfo.vip_exp + gainExp >= lastVipInfo.limitVipExp)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Touch and pen input follow flag, mouse input is always off and the click threshold is set to
    /// 20. Disabling input also makes BackButtonController wait. The method returns early when
    /// there is no UI camera.
    /// </summary>
    public void SetActiveUICameraInput(bool flag)
    {
        UnityEngine.Camera cam = UICamera.mainCamera;
        if (cam == null)
            return;

        UICamera ui = cam.GetComponent<UICamera>();
        if (ui == null)
            return;

        MLog.Log("SetActiveUICameraInput: " + flag, ui.gameObject);

        //기본이 되는 카메라로서 활용
        ui.mouseClickThreshold  = 20f;
        ui.useSPen              = flag;
        ui.useMouse             = false;
        ui.useTouch             = flag;

        // 뒤로 가기 버튼 이벤트 막음
        BackButtonController.instance.Wait = (flag == false ? true : false);
    }

    public string GetDeviceID()
    {
        return DradevoInfoSettings.Instance.Account.udid;
    }

    /// <summary>
    /// "GRAPHIC_HIGH" set to 1 gives 60 FPS; any other value, or a missing key, gives 30.
    /// </summary>
    public void SetFrameRate()
    {
        if( PlayerPrefs.GetInt("GRAPHIC_HIGH", 0) == 1 )
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
    }

    /// <summary>
    /// The flags are set before ChangeScene, which keeps isIngameTutorial for a game target and,
    /// unless isContinueGame is set, routes the start through the bridge scene.
    /// </summary>
    public void PlayTutorialInGame(bool isShowOtherAccountButton = false)
    {
        this._isShowOtherAccountButton = isShowOtherAccountButton;
        GameGlobal.Instance().isIngameTutorial = true;
        GameGlobal.Instance().isObserverMode = false;
        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_GAME);
        DradevoTracker.TrackerEventFunnelTutorialStart();
    }

    //웹 정보에서 온 보상 수령
    public void SendPromoReward()
    {
        WebNetworkMgr.instance.SendPromoReward(OnReceivePromoReward);
    }

    void OnReceivePromoReward(ObveVik.PacketWrapper packet)
    {
        //보상 수령 패킷은 메일 목록을 다시 불러온다.

        NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
    }

    //웹 정보 수신 시작.
    public void SendPromoUpdate(int type, int value, int value2 = 0)
    {
        //프로모션 정보를 갱신한다.
        WebNetworkMgr.instance.SendPromoUpdate(OnReceivePromoUpdate, type, value, value2);
    }

    void OnReceivePromoUpdate(ObveVik.PacketWrapper packet)
    {
    }

    // 시스템 버프 이벤트 인지 검사
    public bool IsSystemBuffEventTime(Define.SYS_BUFF_EVENT buffType)
    {
        // Returns true only when some sysBuffInfo entry has the requested type and the current
        // time lies within sysBuff_StartTime..sysBuff_EndTime, inclusive. One time window applies
        // to all entries.
        bool haveEvent = false;

        for (int i = 0; i < sysBuffInfo.Length; i++)
        {
            if (sysBuffInfo[i].buffType == (int)buffType)
                haveEvent = true;
        }

        long serverTime = TimeManager.GetCurrntUTCTime();
        bool isOpen = (sysBuff_StartTime <= serverTime && serverTime <= sysBuff_EndTime);

        return haveEvent && isOpen;
    }

    // 시스템 버프 이벤트 값을 반환
    public int GetSystemBuffValue(Define.SYS_BUFF_EVENT buffType)
    {
        // Returns the first matching entry's buffValue, or 0 outside the window or when no entry
        // matches.
        if (IsSystemBuffEventTime(buffType) == false)
            return 0;

        for (int i = 0; i < sysBuffInfo.Length; i++)
        {
            if (sysBuffInfo[i].buffType == (int)buffType)
                return sysBuffInfo[i].buffValue;
        }

        return 0;
    }

    //암호화 해오기
    private byte[] sha256_data(string input)
    {
        // Hashes the UTF-8 bytes of the input with SHA-256, which always gives 32 bytes.
        SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider();
        Encoding enc = Encoding.UTF8;

        return sha.ComputeHash(enc.GetBytes(input));
    }
    
    /// <summary>
    /// Expects Base64 text and decrypts it with AES-256 in CBC mode with PKCS7 padding, using the
    /// key from sha256_data(_aesKEY) and the IV from _aesIV; the plaintext is returned as UTF-8.
    /// Invalid Base64 or bad padding throws from FromBase64String or from the CryptoStream.
    /// </summary>
    public string decode_data(string input)
    {
        byte[] iv = Encoding.UTF8.GetBytes(_aesIV);
        RijndaelManaged aesManaged = new RijndaelManaged();

        aesManaged.KeySize      = 256;
        aesManaged.BlockSize    = 128;
        aesManaged.Key          = sha256_data(_aesKEY);
        aesManaged.IV           = iv;
        aesManaged.Mode         = CipherMode.CBC;
        aesManaged.Padding      = PaddingMode.PKCS7;

        ICryptoTransform decryptTransform = aesManaged.CreateDecryptor();
        byte[] decryptedBytes;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptTransform, CryptoStreamMode.Write))
            {
                var cipherBytes = System.Convert.FromBase64String(input);

                // Writing into the decrypting CryptoStream puts plaintext into memoryStream. The
                // last block is only flushed when the inner using disposes the stream, so ToArray
                // has to come after that block.
                cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
            }

            decryptedBytes = memoryStream.ToArray();
        }

        return Encoding.UTF8.GetString(decryptedBytes);
    }
    
    /// <summary>
    /// Returns true when the first element is not "undefined" and the first two elements equal the
    /// major and minor parts of Application.version. With app version 2.3.1, {"2","3"} gives true
    /// and {"2","4"} gives false.
    /// </summary>
    public bool CheckForceReview( string[] reviewVersionCheck )
    {
        string[] sVersionInfo = Application.version.Split('.');

        if (reviewVersionCheck.Length > 0 && reviewVersionCheck[0] != "undefined" && sVersionInfo[0] == reviewVersionCheck[0] && sVersionInfo[1] == reviewVersionCheck[1])
            return true;
        else
            return false;
    }
    

    /// <summary>
    /// Reads the major and minor parts of client_version from the JSON and compares them with
    /// BuildSetting's version. An equal version uses live.patch_version, an older server version
    /// uses review.patch_version, and a newer one or an empty JSON returns -1. A force-review flag
    /// first lowers the server minor by one, so with build 1.5 a server version of 1.6 is treated
    /// as live.
    /// </summary>
    public int GetCurrentBundleVersion( string strJson )
    {
        int patchVersion = -1;
			
		JSONNode jsonData = JSONNode.Parse(strJson);

		if (jsonData.Count > 0)
		{
			string[] sVersionInfo = jsonData["client_version"].Value.Split('.');

			ulong major = ulong.Parse(sVersionInfo[0]);
			ulong minor = ulong.Parse(sVersionInfo[1]);

			// The URL's dot-separated pieces are treated as version parts, so its first two pieces
			// must equal the app version for a forced review.
			bool isForceReview = CheckForceReview(jsonData["download_360_url"].Value.Split('.'));    // 임의로 어떤 URL 써도 상관 없음.

			if (isForceReview)
				--minor;
            
			if (major == BuildSetting.MajorVersion && minor == BuildSetting.MinorVersion)	// 라이브
			{
				JSONNode jsonLive = jsonData["live"];

				if (jsonLive.Count > 0)
				{
					patchVersion = int.Parse(jsonLive["patch_version"].Value);
				}
			}
			else if (major < BuildSetting.MajorVersion || (major == BuildSetting.MajorVersion && minor < BuildSetting.MinorVersion)) // 리뷰
			{
				JSONNode jsonReview = jsonData["review"];

				if (jsonReview.Count > 0)
				{
					patchVersion = int.Parse(jsonReview["patch_version"].Value);
				}
			}
		}

		return patchVersion;
    }

    /// <summary>
    /// An entry counts when it passes, in order: the player level and VIP grade ranges; its start
    /// and end dates, where -1 leaves a bound open; the user-type filter (1 newbie-stamp users, 2
    /// comeback users, 3 neither, other values unchecked); isUse; and an MCC list split on ';' that
    /// contains the device MCC or "-1". The first such entry not yet marked in PlayerPrefs under
    /// "{id}_LOBBY_BANNER_GUIDE_POPUP" returns true.
    /// </summary>
    public bool isUserGuidePopupNew()
    {
        if (WebDataManager.instance._lstUserGuidePopup != null && WebDataManager.instance._lstUserGuidePopup.Count > 0)
        {
            for (int i = 0; i < WebDataManager.instance._lstUserGuidePopup.Count; ++i)
            {
                var item = WebDataManager.instance._lstUserGuidePopup[i];

                if (item.minLevel > GameGlobal.Instance().GetMyLevel() || item.maxLevel < GameGlobal.Instance().GetMyLevel())
                    continue;

                if (item.vip_minLevel > GameGlobal.Instance().curUserVipInfo.grade || item.vip_maxLevel < GameGlobal.Instance().curUserVipInfo.grade)
                    continue;

                long serverTimestamp = TimeManager.GetCurrntUTCTime();

                if ((item.startDate != -1 && item.startDate > serverTimestamp) || (item.endDate != -1 && item.endDate < serverTimestamp))
                    continue;

                if (item.userType == 1)
                {
                    if (util.IsNewbeStampUser() == false)
                        continue;
                }
                else if (item.userType == 2)
                {
                    if (util.IsCombackStampUser() == false)
                        continue;
                }
                else if (item.userType == 3)
                {
                    if (util.IsNewbeStampUser() == true || util.IsCombackStampUser() == true)
                        continue;
                }

                if (!item.isUse)
                    continue;

                bool isOK = false;
                string[] args = item.MCC.Split(';');
                if (args.Length > 0)
                {
                    for (int a = 0; a < args.Length; ++a)
                    {
                        if (args[a] == DradevoController.instance.GetMCC() || args[a] == "-1")
                        {
                            isOK = true;
                            break;
                        }
                    }
                }

                if (!isOK)
                    continue;

                if (PlayerPrefs.GetInt(string.Format("{0}_LOBBY_BANNER_GUIDE_POPUP", item.id), 0) == 0)
                    return true;
            }
        }

        // When no unseen guide popup exists, an active time reward still reports new.
        if (util.IsTimeRewardOn())
            return true;

        return false;
    }

    /// <summary>
    /// Grace credits for the ping watchdog: SetDelayedPingPong grants 8, each expired window in
    /// CoWaitNextPing spends one, and WaitNextPing clears them.
    /// </summary>
    private int _delayedPingPong = 0;

    public void SetDelayedPingPong( )
    {
        _delayedPingPong = 8;
    }

    /// <summary>
    /// Records the latency, drops any remaining grace and restarts the watchdog so its window
    /// begins again. In the Windows editor the method returns first, so no watchdog runs there.
    /// </summary>
    public void WaitNextPing(long accumLatency)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor) {
			return;
		}

		_Latency = accumLatency;

        _delayedPingPong = 0;

		StopCoroutine("CoWaitNextPing");
		StartCoroutine("CoWaitNextPing");
    }

    public void StopWaitNextPing( )
    {
		StopCoroutine("CoWaitNextPing");
    }

    /// <summary>
    /// Checks once a second. When more than 50 units of GetCurrntUTCTime have passed since the
    /// window start, a grace credit restarts the window; with none left it sets error 22,
    /// disconnects and shows the disconnect popup. With 8 credits the limit stretches to about nine
    /// windows.
    /// </summary>
    IEnumerator CoWaitNextPing()
    {
        MLog.Log("[CoWaitNextPing] START");

		long pingStamp = TimeManager.GetCurrntUTCTime();
		long elapsed = 0;
        
        while (true)
        {
			elapsed = TimeManager.GetCurrntUTCTime() - pingStamp;

			if (elapsed > 50)	// R답이 오지 않을 때 여기로 온다.
			{
                if (_delayedPingPong > 0)
                {
                    _delayedPingPong--;
					pingStamp = TimeManager.GetCurrntUTCTime();
                }
                else
                {
                    util.SetLastError(22);
                    MLog.Log("[CoWaitNextPing] OVER");
                    NetworkProcess.Instance().DoDisconnect(false);
                    NetworkProcess.Instance().ShowDisconnectPopup(-1);
                    yield break;
                }
			}

			yield return new WaitForSeconds(1f);
        }
    }

    public int _vipGrade_LastDisplayed { get; set; }    // vip 레벨업 팝업이 출력된 가장 최근 레벨

    /// <summary>
    /// Restarts CoShowVipPopupInfo by name so only one popup sequence runs at a time.
    /// </summary>
    public void ShowVipPopupInfo()
    {
        StopCoroutine("CoShowVipPopupInfo");
        StartCoroutine("CoShowVipPopupInfo");
    }

    /// <summary>
    /// Waits until no popups are open. If the grade for the current VIP exp is above
    /// _vipGrade_LastDisplayed, it shows the level-up popup with the previous and new grade, waits
    /// for it to close, shows the grade info popup and records the grade so the same level-up is
    /// not shown again. Finally it waits for all popups to close.
    /// </summary>
    IEnumerator CoShowVipPopupInfo()
    {
        while (GameGlobal.Instance()._PopupCnt != 0)
        {
            yield return null;
        }

        VIP_INFO vipInfo = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
        if (vipInfo != null && vipInfo.grade > _vipGrade_LastDisplayed)
        {
            // 레벨업 팝업
            {
                PopupInfo info = new PopupInfo();
                info.popupType = PopupManager.POPUPTYPE.VIP_LEVEL_UP;

                POPUP_common_popup_vip_level_up.ARG arg = new POPUP_common_popup_vip_level_up.ARG();
                arg._PrevGrade = _vipGrade_LastDisplayed;
                arg._Grade = vipInfo.grade;

                info.arg = arg;
                PopupManager.ShowPopupEx(info);
            }

            while (GameGlobal.Instance()._PopupCnt != 0)
            {
                yield return null;
            }

            // 레벨업 정보 팝업
            {
                POPUP_common_popup_vip_info.ARG arg = new POPUP_common_popup_vip_info.ARG();
                arg._Grade = vipInfo.grade;
                PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.VIP_INFO, arg = arg });
            }

            _vipGrade_LastDisplayed = vipInfo.grade;
        }

        while (GameGlobal.Instance()._PopupCnt != 0)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each call sends the update at once. The follow-up CH_USER_INFO_CHANGED goes out one second
    /// after the last call, because restarting the coroutine cancels any pending one.
    /// </summary>
    public void SendUpdateUserInfo()
    {
        NetworkProcess.Instance().Send_CG_UPDATE_USER_INFO();

        StopCoroutine("CoWaitAnd_Send_CH_USER_INFO_CHANGED");
        StartCoroutine("CoWaitAnd_Send_CH_USER_INFO_CHANGED");
    }

	IEnumerator CoWaitAnd_Send_CH_USER_INFO_CHANGED()
	{
		yield return new WaitForSeconds(1f);

        NetworkProcess.Instance().Send_CH_USER_INFO_CHANGED();
	}

    /// <summary>
    /// _show_log is a comma list of account sequences. With "12,,34" and an own sequence of 34,
    /// logging is turned on and the sequence is stored under "SHOWLOG_ACCOUNTSEQ". No match deletes
    /// that key but leaves the logging setting as it was.
    /// </summary>
    public void SetShowLog()
    {
        if (string.IsNullOrEmpty(_show_log))
            return;

        string[] strAccountSeqs = _show_log.Split(new string[] { ","}, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strAccountSeqs.Length; ++i)
        {
            long temp;
            if (long.TryParse(strAccountSeqs[i], out temp))
            {
                if (temp == Instance()._account_Seq)
                {
                    BuildSetting._isShowLog = true;
                    MLog.LogEnable = BuildSetting._isShowLog;

                    PlayerPrefs.SetString("SHOWLOG_ACCOUNTSEQ", Instance()._account_Seq.ToString());
                    return;
                }
            }
        }

        PlayerPrefs.DeleteKey("SHOWLOG_ACCOUNTSEQ");
    }

    /// <summary>
    /// Waits one second before posting the packet through NetworkManager's observer send.
    /// </summary>
    IEnumerator DelaySendPacket_Observer(PACKET_BASE p)
    {
        yield return new WaitForSeconds(1f);

        NetworkManager.Instance.Post_Observer_Send(p);
    }

    #region Today Map

    public bool _waitTodayMapId = false;
    public bool _needUpdateTodayMapId = false;
    public int  _todayMapId = -1;

    /// <summary>
    /// Marks a today-map request as in progress and clears the pending-update flag before sending
    /// the user info update.
    /// </summary>
    public void SendUpdateTodayMapId()
    {
        _waitTodayMapId = true;
        _needUpdateTodayMapId = false;

        NetworkProcess.Instance().Send_CG_UPDATE_USER_INFO();
    }

    /// <summary>
    /// Polls every frame until server UTC time reaches nextTime, then raises _needUpdateTodayMapId;
    /// it sends nothing itself.
    /// </summary>
    IEnumerator CheckUpdateTodayMapIdTime(long nextTime)
	{
		while (TimeManager.GetCurrntUTCTime() < nextTime)
		{
			yield return null;
		}

		//맵 갱신.
		_needUpdateTodayMapId = true;
	}
    #endregion

    /// <summary>
    /// Mercenary state 2 takes the guild from MercenaryInfo instead of OwnerInfo; OwnerGuildName
    /// applies the same test.
    /// </summary>
    public long OwnerGuildSeq
    {
        get
        {
            if (MercenaryInfo.state == 2)
            {
                return MercenaryInfo.guildSeq;
            }
            else
            {
                return OwnerInfo.guildSeq;
            }
        }
    }

    public byte[] OwnerGuildName
    {
        get
        {
            if (MercenaryInfo.state == 2)
            {
                return MercenaryInfo.guildName;
            }
            else
            {
                return OwnerInfo.guildName;
            }
        }
    }

    public bool _beginnerReward = false; // 후보 - 신규 유저 한정 보상 PlayerPrefs로 저장할 수도 있음.

    public Define.TOURNAMENT_LOBBY_STATE _tournamentLobbyState   = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE;

    public bool _isTournamentMatching       = false;
    public bool _isTournamentAnimation      = false;
    public bool _isCheckTournamentJoin      = false;

    public Define.TOURNAMENT_LOBBY_STATE _leagueTournamentLobbyState = Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE;

    public bool _isLeagueTournamentMatching = false;
    public bool _isLeagueTournamentAnimation = false;
    public bool _isCheckLeagueTournamentJoin = false;

    public bool _IsImageNoticeShowed = false;
    public bool _isShowOtherAccountButton = false;  // 일본웹 특이사항 프로필을 연동한 다른계정을 이어서 사용중일 때 Drop버튼을 가리켜야 하는 문제.
	public bool _RestoreItemExcuted	= false;		// 아이템 자동복구가 수행되었는지를 체크 함. false재접속시 실행 OK 팝업 노출(매회)


    //System이나 날씨 등 글로벌한 이벤트 성 버프효과 정보.
    public Define.DAY_BUFF_EVENT todayBuffEvent;

    //_todayBuffEvent 가 현재 유효(on/off) 중인지를 표시
    public Define.DAY_BUFF_EVENT lastDisplayedBuffEvent = Define.DAY_BUFF_EVENT.DAY_BUFF_BEGIN;

    //버프가 발동되는 시간-> Limit Time까지 쭈욱.
    public long todayBuffEventLimitTime;

    public long sysBuff_StartTime;
    public long sysBuff_EndTime;

    public SYS_BUFF_INFO[] sysBuffInfo = new SYS_BUFF_INFO[2]; // 시스템 버프 정보

    public int todaySkillSetting;

    /// <summary>
    /// ChangeScene stores realtimeSinceStartup here on every scene change request it accepts.
    /// </summary>
    public float _RealTimeSinceStartUpAtChangeScene;
    public bool _SkipLobbyPopup = false;    //자동으로 이어달리기를 시작하여 팝업을 모두 뛰어넘습니다. - 1회 실행시 초기화
    public bool _SkipTutorial = false;
    public bool _DirectPractice = false;	//연습매치가 진행중이면 확인창 없이 바로 로비로 보냄.

    /// <summary>
    /// CoEnableSceneMessage after a game, and CoLoadBridgeScene for a lobby target, wait on this
    /// flag.
    /// </summary>
    public bool _lobbyPacketReceiveFinished = false;        // 로비 패킷 수신 완료
    public long _lasgTreasureSeq;
    public int _popupStoreID = 0;

    public LACK_PROPERTY_PREVIOUS_SEQUENCE _lackPropertyPreviousSequence = LACK_PROPERTY_PREVIOUS_SEQUENCE.NONE;

    public long _Latency = 0;

	// 초보를 위한 예외처리 - 초보자 아이템 제한과 에이스매치 비추천 옵션등 - 지금은 튜토리얼을 마쳤는지, 에이스매치를 수행했는지 확인하는데 PlayerPrefs를 사용.
	public enum BEGGINER_MATCH_GUIDE_STATE
    {
		NONE		,
		SEND_PACKET	,
		WAIT_PACKET	,
		RECEIVE_PACKET,
	}
																
	public BEGGINER_MATCH_GUIDE_STATE _BegginerMatchGuideState = BEGGINER_MATCH_GUIDE_STATE.NONE;
																									
	//길드전 기여도
	public long _Guild_Coop_Point = (long)-1;
	public long _Show_Guild_Coop_Percent = (long)0;
    
    public bool Show3D = false;
    public string _show_log;
    public bool IsLobbyRecommendNew = false;
    public bool isInGameReady = false;

	// 예전에 잘라낸 팝업. 몹씬으로 돌아갔을 때 자동으로 열려서 체크할 용도로 만듦.
	public bool _isShowDismissMercenary = false;
}
