/*
 * Drives the league tournament bracket screen for one group of 2, 4 or 8 players, reading
 * everything from the tournament info held on GameGlobal. Initialize starts a coroutine that
 * builds one MatchTableList card per slot for each of the three bracket roots, then the line and
 * VS helpers. Only after that build can SetMatchList_Observer redraw the screen. Each redraw fills
 * the cards, colours them red or blue, lights winner lines and VS marks through SetLine, then
 * restarts the countdown and reveal coroutines. Countdown expiry and the button handlers send
 * network requests or change scene rather than editing the tournament data themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GUILeagueTournamentMatch : UIRootEx
{
    /// <summary>
    /// Raised by CheckRemainTime when the countdown targets the end of the matching window or the
    /// next stage's start; this class never resets it.
    /// </summary>
    public bool _isReloadUI = false;

    private UILabel _lblGroup;
    private UILabel _lblLimitTime;
    private UILabel _lblButton;
    private UILabel _lblName;

    /// <summary>
    /// Indexed by BUTTONS; filled in InitComponent and compared by reference in OnButton_btn_tabs
    /// to tell which tab was pressed.
    /// </summary>
    private UnityEngine.GameObject[] _goTabButton = new UnityEngine.GameObject[(int)BUTTONS.COUNT];

    private UnityEngine.GameObject _goTrophyRibbonObj;
    private UnityEngine.GameObject _goTimeObj;
    /// <summary>
    /// Indexed by STATE_TYPE (0 = 2-player root, 1 = 4-player, 2 = 8-player); the same array is
    /// handed to LineManager and VSManager, which index it the same way.
    /// </summary>
    private UnityEngine.GameObject[] _goStateRoot = new UnityEngine.GameObject[(int)STATE_TYPE.COUNT];
    private UnityEngine.GameObject _goGroupMoveBtnLeft;
    private UnityEngine.GameObject _goGroupMoveBtnRight;

    private LineManager _lineManager;
    private VSManager _vsManager;

    /// <summary>
    /// For each bracket size, the card for each slot number 0..n-1; built once in InitComponent and
    /// refilled on every redraw by SetData.
    /// </summary>
    private Dictionary<STATE_TYPE, Dictionary<int, MatchTableList>> _mapPlayerTable = new Dictionary<STATE_TYPE, Dictionary<int, MatchTableList>>();

    /// <summary>
    /// Cached so the endless countdown loop does not allocate a new wait object every half second.
    /// </summary>
    private WaitForSeconds waitForSeconds05 = new WaitForSeconds(0.5f);

    /// <summary>
    /// Set on the first Initialize call, before the asynchronous build has finished.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Becomes true only as the last step of InitComponent, so it marks that every card, label and
    /// helper already exists.
    /// </summary>
    private bool _isInitializing = false;

    /// <summary>
    /// Stages whose intro sequence has already played. StartingDirection records a stage after its
    /// first wait, and SetData checks this list to decide whether the bracket root may be shown at
    /// once.
    /// </summary>
    private Dictionary<int, bool> _animationPlayedList = new Dictionary<int, bool>();
    /// <summary>
    /// The first call starts the build coroutine. Later calls redraw immediately, but only once the
    /// build has finished, because SetMatchList_Observer touches labels and cards that
    /// InitComponent creates.
    /// </summary>
    public override void Initialize()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;

            base.Initialize();

            StartCoroutine(CoInitComponent());
        }
        else
        {
            // A second Initialize that arrives during the build does nothing here; CoInitComponent
            // redraws on its own when the build completes.
            if (_isInitializing)
            {
                SetMatchList_Observer();
            }
        }
    }

    /// <summary>
    /// Holds the wait-lock popup for the whole asynchronous build, wires the Matching tab and back
    /// button, and performs the first redraw before releasing the lock.
    /// </summary>
    private System.Collections.IEnumerator CoInitComponent()
    {
        PopupManager.ShowWaitLockPacket();

        yield return StartCoroutine(InitComponent());

        UIEventListener.Get(util.Find(gameObject, "Anchor/tab/btn_tab_Matching")).onClick = OnButton_btn_list;
        UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick = OnButton_btn_back;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back", 0, null);

        SetMatchList_Observer();

        PopupManager.HideWaitLockPacket();
    }

    /// <summary>
    /// Looks up every widget and builds the cards, yielding one frame per card, so the 2 + 4 + 8 =
    /// 14 cards are spread over 14 frames instead of one.
    /// </summary>
    private System.Collections.IEnumerator InitComponent()
    {
        _goTabButton[(int)BUTTONS.INFO] = util.Find(gameObject, "Anchor/tab/btn_tab_Information");
        _goTabButton[(int)BUTTONS.RULE] = util.Find(gameObject, "Anchor/tab/bnt_tab_Rule");
        _goTabButton[(int)BUTTONS.REWARD] = util.Find(gameObject, "Anchor/tab/btn_tab_Reward");
        for (int i = 0; i < (int)BUTTONS.COUNT; ++i)
        {
            UIEventListener.Get(_goTabButton[i]).onClick = OnButton_btn_tabs;
        }

        _lblGroup = util.GetComponent<UILabel>(gameObject, "Anchor/Time/RoundLabel");

        int instanceCount = 0;
        for (int stateType = 0; stateType < (int)STATE_TYPE.COUNT; ++stateType)
        {
            _mapPlayerTable[(STATE_TYPE)stateType] = new Dictionary<int, MatchTableList>();

            // Gives 2, 4 or 8 for FINAL, SEMI_FINAL and OTHER; the count also selects the root
            // named Anchor/2_team, Anchor/4_team or Anchor/8_team.
            int playernumInGroup = GetPlayerCount((STATE_TYPE)stateType);

            _goStateRoot[stateType] = util.Find(gameObject, string.Format("Anchor/{0}_team", (playernumInGroup)));

            for (int playerNumber = 0; playerNumber < playernumInGroup; ++playerNumber)
            {
                // Slot objects are numbered from 1 (PI_PLAYER1), while the table keys start at 0.
                PrefabInstance pi_player = util.GetComponent<PrefabInstance>(_goStateRoot[stateType], string.Format("PI_PLAYER{0}", (playerNumber + 1)));
                pi_player.Initialize();
                // A slot holds either the left-facing or the right-facing card instance; the left
                // name is tried first and the right one is the fallback.
                var itemRoot = util.Find(pi_player.gameObject, "TOURNAMENT_CHARACTER_TABLE_LEFT(Clone)", true);
                if (itemRoot == null)
                {
                    itemRoot = util.Find(pi_player.gameObject, "TOURNAMENT_CHARACTER_TABLE_RIGHT(Clone)", false);
                }
                _mapPlayerTable[(STATE_TYPE)stateType].Add(playerNumber, new MatchTableList(itemRoot));

                // The card's widgets must be resolved here, before any SetDate, SetRedBlue or
                // SetOff call, because all three dereference them.
                _mapPlayerTable[(STATE_TYPE)stateType][playerNumber].Initialize();

                instanceCount++;
                yield return null;
            }
        }

        // Ribbon, timer, group arrows and all three bracket roots start hidden; StartingDirection
        // reveals them with animations.
        _goTrophyRibbonObj = util.Find(gameObject, "Anchor/Trophy_Ribbon");
        _goTrophyRibbonObj.SetActive(false);
        _goTimeObj = util.Find(gameObject, "Anchor/Time");
        _goTimeObj.SetActive(false);
        _goGroupMoveBtnLeft = util.Find(gameObject, "Anchor/NextRoundIconLeft");
        _goGroupMoveBtnRight = util.Find(gameObject, "Anchor/NextRoundIconRight");
        UIEventListener.Get(_goGroupMoveBtnLeft).onClick = OnButton_btn_GroupMove;
        UIEventListener.Get(_goGroupMoveBtnRight).onClick = OnButton_btn_GroupMove;
        _goGroupMoveBtnLeft.SetActive(false);
        _goGroupMoveBtnRight.SetActive(false);

        util.Find(gameObject, "Anchor/8_team").SetActive(false);
        util.Find(gameObject, "Anchor/4_team").SetActive(false);
        util.Find(gameObject, "Anchor/2_team").SetActive(false);

        _lblLimitTime = util.GetComponent<UILabel>(gameObject, "Anchor/Time/max/time");
        _lblButton = util.GetComponent<UILabel>(gameObject, "Anchor/Time/max/label");
        _lblName = util.GetComponent<UILabel>(gameObject, "Anchor/Trophy_Ribbon/Label");

        // The null checks keep the helpers from being rebuilt, since their InitComponent methods
        // Add fixed keys to dictionaries and would throw on a second run.
        if (_lineManager == null)
        {
            _lineManager = new LineManager(_goStateRoot);
            _lineManager.InitComponent();
        }

        if (_vsManager == null)
        {
            _vsManager = new VSManager(_goStateRoot);
            _vsManager.InitComponent();
        }
        // From this point Initialize may redraw directly.
        _isInitializing = true;
    }

    /// <summary>
    /// Countdown for the current phase. The phase and target time are chosen once from the clock,
    /// then the label refreshes every half second until the coroutine is stopped;
    /// SetMatchList_Observer stops and restarts it by name. Once the target has passed, each tick
    /// also acts on the phase and asks the server for fresh player info.
    /// </summary>
    private System.Collections.IEnumerator CheckRemainTime()
    {
        long currentTime = TimeManager.GetCurrntUTCTime();
        TIME_TYPE timeType = GetTimeType(currentTime);

        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;

        int stageIndex = tournamentInfo.stageIndex;
        long time = 0;
        // Target for each phase. For example, with stage start 1000, matchingWaitTime 60 and stage
        // end 2000, BEFORE_START counts to 1000, AFTER_START to 1060 and END to 2010.
        switch(timeType)
        {
            case TIME_TYPE.BEFORE_START: time = tournamentInfo.timeInfo.stageStartTime[stageIndex]; break;
            case TIME_TYPE.AFTER_START:
                time = tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime;
                _isReloadUI = true;
                break;
            case TIME_TYPE.END: time = tournamentInfo.timeInfo.stageEndTime[stageIndex] + 10; break;
            // Stage indices count down toward 0, so the next stage's start sits at stageIndex - 1.
            // At index 0 there is no next stage and the countdown runs to matchEndTime instead.
            case TIME_TYPE.NEXT:
            if (0 < stageIndex)
            {
                    time = tournamentInfo.timeInfo.stageStartTime[stageIndex - 1];
                    _isReloadUI = true;
                }
            else if (stageIndex == 0)
            {
                time = tournamentInfo.timeInfo.matchEndTime;
            }
            break;
            case TIME_TYPE.COMPLETE: time = tournamentInfo.timeInfo.resultGuideStartTime; break;
        }

        while (true)
        {
            long remainTime = time - TimeManager.GetCurrntUTCTime();
            _lblLimitTime.text = StringManager.Instance().TimeToStr(remainTime, true);

            // Past the target, the label keeps the negative remainder as formatted by TimeToStr,
            // except in NEXT, where dashes replace it.
            if (remainTime < 0)
            {
                if (timeType == TIME_TYPE.NEXT)
                {
                    _lblLimitTime.text = "--:--:--";
                    _lblButton.text = StringManager.Instance().GetString("Tournament_59");
                }
                else if (timeType == TIME_TYPE.COMPLETE)
                {
                    // COMPLETE hands off to ChangeSceneLeagueTournament; END re-requests the match
                    // table for the current stage.
                    GameGlobal.Instance().ChangeSceneLeagueTournament();
                }
                else if (timeType == TIME_TYPE.END)
                {
                    NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(tournamentInfo.info.stage);
                }

                // Sent on every half-second tick while the target stays in the past, not just
                // once.
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
            }

            yield return waitForSeconds05;
        }
    }

    /// <summary>
    /// Inverse of GetPlayerCount: 8 gives OTHER, 4 gives SEMI_FINAL and 2 gives FINAL. Any other
    /// count yields NONE (-1).
    /// </summary>
    private STATE_TYPE GetStateType(int playernumInGroup)
    {
        if (playernumInGroup == 8) return STATE_TYPE.OTHER;
        if (playernumInGroup == 4) return STATE_TYPE.SEMI_FINAL;
        if (playernumInGroup == 2) return STATE_TYPE.FINAL;

        return STATE_TYPE.NONE;
    }

    /// <summary>
    /// 2 to the power (stateType + 1): FINAL 0 gives 2, SEMI_FINAL 1 gives 4 and OTHER 2 gives 8.
    /// Mathf.Pow returns a float that the cast truncates, which is exact for these small powers.
    /// </summary>
    private int GetPlayerCount(STATE_TYPE stateType)
    {
        return (int)Mathf.Pow(2, ((int)stateType + 1));
    }

    /// <summary>
    /// Classifies a UTC time against the current stage's schedule, testing in order so that the
    /// first matching window wins. With start 1000, matchingWaitTime 60 and end 2000: 999 is
    /// BEFORE_START, 1030 is AFTER_START and 1500 is END. A later time is COMPLETE when it lies
    /// between matchEndTime and resultGuideStartTime or when the stage index is already 0, and NEXT
    /// otherwise.
    /// </summary>
    public TIME_TYPE GetTimeType(long currentTime)
    {
        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        int stageIndex = tournamentInfo.stageIndex;

        if (currentTime < tournamentInfo.timeInfo.stageStartTime[stageIndex]) return TIME_TYPE.BEFORE_START;

        if (tournamentInfo.timeInfo.stageStartTime[stageIndex] < currentTime
            && currentTime <= tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime) return TIME_TYPE.AFTER_START;

        if (tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime < currentTime
            && currentTime < tournamentInfo.timeInfo.stageEndTime[stageIndex]) return TIME_TYPE.END;

        if (currentTime > tournamentInfo.timeInfo.matchEndTime && currentTime < tournamentInfo.timeInfo.resultGuideStartTime) return TIME_TYPE.COMPLETE;

        if (stageIndex == 0) return TIME_TYPE.COMPLETE;

        return TIME_TYPE.NEXT;
    }

    /// <summary>
    /// Redraws the whole screen from GameGlobal's tournament info. The order matters: SetData fills
    /// the cards and resets their markers, then the red/blue colouring and SetLine's SetOff calls
    /// are layered on top. Only after that do the countdown and reveal coroutines restart.
    /// </summary>
    public void SetMatchList_Observer()
    {
        // Compared with IsImmediatelyMatchUpdate below; a true flag makes the reveal skip its
        // staged waits.
        bool immediately = true;

        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        int stage = tournamentInfo.stage;

        if(tournamentInfo.IsFinalStage())
        {
            _lblGroup.text = StringManager.Instance().GetString("Tournament_22");
        }
        else
        {
            // Group 1 is labelled A and any other group B. The first format argument is 2^stage,
            // so stage 3 gives 8.
            string groupName = tournamentInfo.matchTableInGroup.group == 1 ? "A" : "B";
            _lblGroup.text=StringManager.Instance().Format("league_tournament_round_format",
                System.Math.Pow(2, stage),
                tournamentInfo.matchTableInGroup.rankLadderGroupIndex + 1,
                groupName);
        }

        _lblName.text = string.Format(StringManager.Instance().GetString(DataManager.instance._leagueTournamentCommonInfo.tournamentName),
            StringManager.Instance().GetLadderGradeString((Define.RANK_LADDER_GROUP_GRADE)tournamentInfo.matchTableInGroup.rankLadderGroup));

        // Hidden on every redraw; StartingDirection shows them again after the line animation, and
        // only when more than one group exists.
        _goGroupMoveBtnLeft.SetActive(false);
        _goGroupMoveBtnRight.SetActive(false);

        switch (GetTimeType(TimeManager.GetCurrntUTCTime()))
        {
            case TIME_TYPE.BEFORE_START: _lblButton.text = StringManager.Instance().GetString("Tournament_30"); break;
            case TIME_TYPE.AFTER_START:
            _lblButton.text = StringManager.Instance().GetString("Tournament_31");
            // An applicant of this round inside its matching window is sent straight to the
            // tournament room. The early return skips the rest of the redraw, including the
            // countdown.
            if (tournamentInfo.IsCurrentRoundApplicant())
            {
                GUIManager.Instance.ClearAllPopup();
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM, false, false, false);
                return;
            }
            break;
            case TIME_TYPE.END: _lblButton.text = string.Format(StringManager.Instance().GetString("league_tournament_round_format_3"), System.Math.Pow(2, stage)); break;
            case TIME_TYPE.NEXT:
            if (0 < tournamentInfo.stageIndex)
            {
                    // When the next stage index is 0 a dedicated label is used. Otherwise the
                    // label shows 2^(stage-1), so stage 3 gives 4.
                    if ((tournamentInfo.stageIndex - 1) == 0)
                    {
                        _lblButton.text = StringManager.Instance().GetString("Tournament_87");
                    }
                    else
                    {
                        _lblButton.text = string.Format(StringManager.Instance().GetString("league_tournament_round_format_2"), System.Math.Pow(2, stage - 1));
                    }
                }
            else if (tournamentInfo.stageIndex == 0)
            {
                _lblButton.text = StringManager.Instance().GetString("Tournament_59");
            }

            break;
            case TIME_TYPE.COMPLETE:
            _lblLimitTime.text = "--:--:--";
            _lblButton.text = StringManager.Instance().GetString("Tournament_59");
            break;
        }

        // The dictionary lookups that follow need this to be FINAL, SEMI_FINAL or OTHER, so
        // playernumInGroup is expected to be 2, 4 or 8.
        STATE_TYPE stateType = GetStateType(tournamentInfo.matchTableInGroup.playernumInGroup);

        SetData(stateType);

        for (int playerNumber = 0; playerNumber < tournamentInfo.matchTableInGroup.playernumInGroup; ++playerNumber)
        {
            bool isRed = false;
            // The first half of the slots is red and the rest blue; with 8 players, slots 0–3 are
            // red (index below 4.0) and slots 4–7 are blue.
            if (playerNumber < (tournamentInfo.matchTableInGroup.playernumInGroup / 2f)) isRed = true;

            // Finds the card that SetData just gave this player and colours it; this must follow
            // SetData, which clears the colour lines.
            for (int playNumber = 0; playNumber < (int)Mathf.Pow(2, ((int)stateType + 1)); playNumber++)
            {
                if (_mapPlayerTable[stateType][playNumber]._tournamentPlayerInfo == tournamentInfo.matchTableInGroup.players[playerNumber])
                {
                    _mapPlayerTable[stateType][playNumber].SetRedBlue(isRed);
                    break;
                }
            }
        }

        SetLine(stateType);

        // The string form of StopCoroutine only stops coroutines started by name, so both calls
        // use the name, and a redraw replaces the running countdown instead of adding a second
        // one.
        StopCoroutine("CheckRemainTime");
        StartCoroutine("CheckRemainTime");

        // The flag is consumed here, so only the redraw that follows an observe request skips the
        // staged reveal.
        PlayMatchAnimation((tournamentInfo.IsImmediatelyMatchUpdate == immediately), stateType);
        tournamentInfo.IsImmediatelyMatchUpdate = false;

        // A positive target, set through a VS observer button, asks to watch that player: join the
        // player's game when one is in progress, otherwise show a toast. Resetting it to -1 keeps
        // later redraws from repeating the request.
        if (0 < tournamentInfo.observerTargetAccountSeq)
        {
            USER_TOURNAMENT_PLAYER_INFO targetPlayer = null;
            for (int playNumber = 0; playNumber < 8; playNumber++)
            {
                if (tournamentInfo.matchTableInGroup.players[playNumber].accountSeq == tournamentInfo.observerTargetAccountSeq)
                {
                    targetPlayer = tournamentInfo.matchTableInGroup.players[playNumber];

                    if (targetPlayer.playingGame)
                    {
                        ObserverHelper.JoinForObserver(targetPlayer);
                    }
                    else
                    {
                        PopupManager.ShowToastID("Tournament_35");
                    }
                }
            }
            tournamentInfo.observerTargetAccountSeq = -1;
        }
    }

    /// <summary>
    /// Shows the root for this bracket size. While this stage's intro has not played yet, it hides
    /// all roots instead, so that StartingDirection can reveal the root with animation. It then
    /// loads players[i] into card i.
    /// </summary>
    private void SetData(STATE_TYPE stateType)
    {
        int type = (int)stateType;

        for (int i = 0; i < (int)STATE_TYPE.COUNT; ++i)
        {
            if (!_animationPlayedList.ContainsKey(GameGlobal.Instance()._leagueTournamentInfo.stage))
            {
                _goStateRoot[i].SetActive(false);
            }
            else
            {
                _goStateRoot[i].SetActive(i == type);
            }
        }

        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;

        int playerCount = tournamentInfo.matchTableInGroup.playernumInGroup;

        for (int i = 0; i < playerCount; ++i)
        {
            if (_mapPlayerTable[(STATE_TYPE)type] != null)
            {
                _mapPlayerTable[(STATE_TYPE)type][i].SetDate(tournamentInfo.matchTableInGroup.players[i]);
            }
        }
    }

    /// <summary>
    /// Lights bracket lines from how far each player has advanced, then sets VS marks, observer
    /// buttons and dimmed cards. A player's stage falls with each win, so diffStage = beginStage -
    /// player.stage counts wins in this bracket. For example, in an 8-player group with beginStage
    /// 3, a player at stage 1 has won twice and gets the P and G lines but not the red/blue line.
    /// </summary>
    private void SetLine(STATE_TYPE stateType)
    {
        LEAGUE_TOURNAMENT_INFO _tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        // Everything is cleared first because LineManager.SetActive only ever turns lines on;
        // without this reset, lines from an earlier redraw would stay lit.
        _lineManager.SetDeactive();

        switch (stateType)
        {
            case STATE_TYPE.FINAL:

                int diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[0].stage;
                _lineManager.SetActive(LineManager.LINE_BY_2.WIN_1P, (0 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[1].stage;
                _lineManager.SetActive(LineManager.LINE_BY_2.WIN_2P, (0 < diffStage));


                break;

            // Two players share each G line. Since LineManager ignores calls for a line that is
            // already on, whichever player of the pair has two wins keeps the line lit even when
            // the partner's check is false.
            case STATE_TYPE.SEMI_FINAL:

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[0].stage;
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_1P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_1G, (1 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[1].stage;
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_2P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_1G, (1 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[2].stage;
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_3P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_2G, (1 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[3].stage;
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_4P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_4.WIN_2G, (1 < diffStage));

                break;

            // Players 0–3 feed the 1G/2G lines and the red line; players 4–7 feed 3G/4G and the
            // blue line.
            case STATE_TYPE.OTHER:

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[0].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_1P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_1G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[1].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_2P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_1G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[2].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_3P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_2G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[3].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_4P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_2G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_RED, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[4].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_5P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_3G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[5].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_6P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_3G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[6].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_7P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_4G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, (2 < diffStage));

                diffStage = _tournamentInfo.matchTableInGroup.beginStage - _tournamentInfo.matchTableInGroup.players[7].stage;
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_8P, (0 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_4G, (1 < diffStage));
                _lineManager.SetActive(LineManager.LINE_BY_8.WIN_BLUE, (2 < diffStage));

                break;
        }

        // VS marks are rebuilt from a cleared state for the same reason as the lines.
        _vsManager.SetDeactive();
        switch (stateType)
        {
            case STATE_TYPE.FINAL:

                // SetOff dims a finalist when the opponent's stage is lower, that is, when the
                // opponent has won.
                _vsManager.SetActive(VSManager.VS_BY_2.VS_1P_2P, _mapPlayerTable[STATE_TYPE.FINAL][0]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.FINAL][1]._tournamentPlayerInfo);
                _mapPlayerTable[STATE_TYPE.FINAL][0].SetOff(_mapPlayerTable[STATE_TYPE.FINAL][1]._tournamentPlayerInfo.stage);
                _mapPlayerTable[STATE_TYPE.FINAL][1].SetOff(_mapPlayerTable[STATE_TYPE.FINAL][0]._tournamentPlayerInfo.stage);

                break;

            case STATE_TYPE.SEMI_FINAL:

                _vsManager.SetActive(VSManager.VS_BY_4.VS_1P_2P, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][0]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][1]._tournamentPlayerInfo);
                _vsManager.SetActive(VSManager.VS_BY_4.VS_3P_4P, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][2]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][3]._tournamentPlayerInfo);

                // The first-round pairs are (0,1) and (2,3); each card is compared with its
                // partner.
                for (int matchIndex = 0; matchIndex < 4; matchIndex += 2)
                {
                    _mapPlayerTable[STATE_TYPE.SEMI_FINAL][matchIndex].SetOff(_mapPlayerTable[STATE_TYPE.SEMI_FINAL][matchIndex + 1]._tournamentPlayerInfo.stage);
                    _mapPlayerTable[STATE_TYPE.SEMI_FINAL][matchIndex + 1].SetOff(_mapPlayerTable[STATE_TYPE.SEMI_FINAL][matchIndex]._tournamentPlayerInfo.stage);
                }

                // Float slots with -1 meaning "not found" collect the indices of players who won
                // their first match (stage below beginStage), forming the second-round pair.
                // Example: with beginStage 2, stages {1,2,2,1} give {0,3}.
                float[] floats = new float[2];

                floats[0] = -1f;
                floats[1] = -1f;

                int index = 0;
                for (int matchIndex = 0; matchIndex < 4; matchIndex++)
                {
                    if (_tournamentInfo.matchTableInGroup.beginStage > _tournamentInfo.matchTableInGroup.players[matchIndex].stage)
                    {
                        floats[index] = matchIndex;
                        index++;
                    }
                }

                // The winners are compared and given the second-round VS mark only when both are
                // known.
                if (floats[0] >= 0 && floats[1] >= 0)
                {
                    _mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[0]].SetOff(_mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[1]]._tournamentPlayerInfo.stage);
                    _mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[1]].SetOff(_mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[0]]._tournamentPlayerInfo.stage);
                    _vsManager.SetActive(VSManager.VS_BY_4.VS_1G_2G, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[0]]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.SEMI_FINAL][(int)floats[1]]._tournamentPlayerInfo);
                }

                break;

            case STATE_TYPE.OTHER:

                // The four first-round pairs are (0,1), (2,3), (4,5) and (6,7).
                for (int matchIndex = 0; matchIndex < 8; matchIndex += 2)
                {
                    _mapPlayerTable[STATE_TYPE.OTHER][matchIndex].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][matchIndex + 1]._tournamentPlayerInfo.stage);
                    _mapPlayerTable[STATE_TYPE.OTHER][matchIndex + 1].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][matchIndex]._tournamentPlayerInfo.stage);
                }

                _vsManager.SetActive(VSManager.VS_BY_8.VS_1P_2P, _mapPlayerTable[STATE_TYPE.OTHER][0]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][1]._tournamentPlayerInfo);
                _vsManager.SetActive(VSManager.VS_BY_8.VS_3P_4P, _mapPlayerTable[STATE_TYPE.OTHER][2]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][3]._tournamentPlayerInfo);
                _vsManager.SetActive(VSManager.VS_BY_8.VS_5P_6P, _mapPlayerTable[STATE_TYPE.OTHER][4]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][5]._tournamentPlayerInfo);
                _vsManager.SetActive(VSManager.VS_BY_8.VS_7P_8P, _mapPlayerTable[STATE_TYPE.OTHER][6]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][7]._tournamentPlayerInfo);

                // Red half: the first two players among slots 0–3 with a first-round win form the
                // 1G_2G pair; the break stops the search at two entries.
                floats = new float[2];

                floats[0] = -1f;
                floats[1] = -1f;

                index = 0;
                for (int matchIndex = 0; matchIndex < 4; matchIndex++)
                {
                    if (_tournamentInfo.matchTableInGroup.beginStage > _tournamentInfo.matchTableInGroup.players[matchIndex].stage)
                    {
                        floats[index] = matchIndex;
                        index++;
                        if(index >= floats.Length)  break;
                    }
                }

                if (floats[0] >= 0 && floats[1] >= 0)
                {
                    _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo.stage);
                    _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo.stage);
                    _vsManager.SetActive(VSManager.VS_BY_8.VS_1G_2G, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo);
                }

                {
                    floats[0] = -1f;
                    floats[1] = -1f;

                    index = 0;
                    // Blue half: the same search over slots 4–7 forms the 3G_4G pair.
                    for (int matchIndex = 4; matchIndex < 8; matchIndex++)
                    {
                        if (_tournamentInfo.matchTableInGroup.beginStage > _tournamentInfo.matchTableInGroup.players[matchIndex].stage)
                        {
                            floats[index] = matchIndex;
                            index++;
                            if (index >= floats.Length) break;
                        }
                    }

                    if (floats[0] >= 0 && floats[1] >= 0)
                    {
                        _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo.stage);
                        _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo.stage);
                        _vsManager.SetActive(VSManager.VS_BY_8.VS_3G_4G, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo);
                    }
                }

                {
                    floats[0] = -1f;
                    floats[1] = -1f;

                    index = 0;
                    // Group final: a stage below beginStage - 1 means two wins, so with beginStage
                    // 3 a player needs stage 1 or lower. The first two such players form the
                    // red-versus-blue pair.
                    for (int matchIndex = 0; matchIndex < 8; matchIndex++)
                    {
                        if ((_tournamentInfo.matchTableInGroup.beginStage - 1) > _tournamentInfo.matchTableInGroup.players[matchIndex].stage)
                        {
                            floats[index] = matchIndex;
                            index++;
                            if (index >= floats.Length) break;
                        }
                    }

                    if (floats[0] >= 0 && floats[1] >= 0)
                    {
                        _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo.stage);
                        _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]].SetOff(_mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo.stage);
                        _vsManager.SetActive(VSManager.VS_BY_8.VS_RED_BLUE, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[0]]._tournamentPlayerInfo, _mapPlayerTable[STATE_TYPE.OTHER][(int)floats[1]]._tournamentPlayerInfo);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Restarts the reveal coroutine by name, so a new redraw cancels a reveal still in progress
    /// instead of running two at once.
    /// </summary>
    private void PlayMatchAnimation(bool immediately_, STATE_TYPE stateType_)
    {
        StopCoroutine("StartingDirection");
        StartCoroutine("StartingDirection", new DirectionParameter()
        {
            immediately = immediately_,
            stateType = stateType_,
        });
    }

    /// <summary>
    /// Bundles both arguments because starting a coroutine by name passes only a single object
    /// parameter.
    /// </summary>
    private class DirectionParameter
    {
        public bool immediately;
        public STATE_TYPE stateType;

        public DirectionParameter()
        {

        }
    }
    /// <summary>
    /// Reveal sequence. The first time a stage is shown, the ribbon, the timer and then the bracket
    /// root each animate in with half-second gaps, and the stage is recorded so that later redraws
    /// skip this part. Every run then plays the line animation, shows the group arrows when
    /// groupCount &gt; 1, waits 0.6 s unless immediate, and finally shows the VS layer.
    /// </summary>
    private System.Collections.IEnumerator StartingDirection(object parameter_)
    {
        DirectionParameter parameter = parameter_ as DirectionParameter;

        STATE_TYPE stateType = parameter.stateType;
        bool immediately = parameter.immediately;

        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        int stage = tournamentInfo.stage;

        if (!_animationPlayedList.ContainsKey(stage))
        {
            yield return new WaitForSeconds(0.5f);

            // Recorded after the first wait; from then on SetData shows the root directly on later
            // redraws.
            _animationPlayedList.Add(stage, true);
            _goTrophyRibbonObj.SetActive(true);
            util.GetComponent<Animation>(_goTrophyRibbonObj).Play("common_popup_scale_x");
            yield return new WaitForSeconds(0.5f);


            _goTimeObj.SetActive(true);
            util.GetComponent<Animation>(_goTimeObj).Play("common_stamp_in");
            yield return new WaitForSeconds(0.5f);

            switch (stateType)
            {
                case STATE_TYPE.OTHER:
                    util.Find(gameObject, "Anchor/8_team").SetActive(true);
                    util.GetComponent<Animation>(util.Find(gameObject, "Anchor/8_team")).Play("tournament_list_star_8team");
                    break;
                case STATE_TYPE.SEMI_FINAL:
                    util.Find(gameObject, "Anchor/4_team").SetActive(true);
                    util.GetComponent<Animation>(util.Find(gameObject, "Anchor/4_team")).Play("tournament_list_star_4team");
                    break;
                case STATE_TYPE.FINAL:
                    util.Find(gameObject, "Anchor/2_team").SetActive(true);
                    util.GetComponent<Animation>(util.Find(gameObject, "Anchor/2_team")).Play("tournament_list_star_2team");
                    break;
            }
        }

        yield return StartCoroutine(_lineManager.StartingDirection(immediately));

        _goGroupMoveBtnLeft.SetActive(tournamentInfo.matchTableInfo.groupCount > 1);
        _goGroupMoveBtnRight.SetActive(tournamentInfo.matchTableInfo.groupCount > 1);

        if (!immediately) yield return new WaitForSeconds(0.6f);

        // True only when stageStartTime < now <= stageEndTime for the current stage index.
        _vsManager.SetActiveVSRoot(tournamentInfo.timeInfo.stageStartTime[tournamentInfo.stageIndex] < TimeManager.GetCurrntUTCTime() &&
                                    !(TimeManager.GetCurrntUTCTime() > tournamentInfo.timeInfo.stageEndTime[tournamentInfo.stageIndex]));
    }

    /// <summary>
    /// Does nothing while a tutorial plays; otherwise it returns to the previous scene.
    /// </summary>
    private void OnButton_btn_back(UnityEngine.GameObject btnobj)
    {
        if (_sceneMsg.IsPlayingTutorial())
            return;

        // 매치테이블 최신화 패킷 보내기
        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
        GameGlobal.Instance().PrevScene();
    }

    /// <summary>
    /// Maps the pressed tab to its popup by comparing it against _goTabButton; each of the three
    /// popups gets costGold = true as its argument.
    /// </summary>
    private void OnButton_btn_tabs(UnityEngine.GameObject btnobj)
    {
        bool costGold = true;

        if (_goTabButton[(int)BUTTONS.INFO] == btnobj)
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.TOURNAMENT_INFO,
                arg = costGold,
            });
        }
        else if (_goTabButton[(int)BUTTONS.RULE] == btnobj)
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.TOURNAMENT_RULE,
                arg = costGold
            });
        }
        else if (_goTabButton[(int)BUTTONS.REWARD] == btnobj)
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.TOURNAMENT_REWARD,
                arg = costGold
            });
        }
    }

    private void OnButton_btn_list(UnityEngine.GameObject btnobj)
    {
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.LEAGUE_TOURNAMENT_RANK_GROUP
        });
    }

    /// <summary>
    /// Cycles through groups 1..groupCount with wrap-around and requests that group's match table;
    /// nothing on screen changes here. With 4 groups, left from 1 goes to 4 and right from 4 goes
    /// to 1.
    /// </summary>
    private void OnButton_btn_GroupMove(UnityEngine.GameObject go)
    {
        LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;

        int stage = tournamentInfo.stage;
        int maxStage = tournamentInfo.GetMaxStage();

        stage = stage <= maxStage ? stage : maxStage;

        int group = tournamentInfo.matchTableInGroup.group;

        if (go == _goGroupMoveBtnLeft)
        {
            if (group - 1 <= 0)
            {
                group = tournamentInfo.matchTableInfo.groupCount;
            }
            else
            {
                group--;
            }
        }
        else if (go == _goGroupMoveBtnRight)
        {
            if ((group + 1) > tournamentInfo.matchTableInfo.groupCount)
            {
                group = 1;
            }
            else
            {
                group = group + 1;
            }
        }
        else
        {
            return;
        }

        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(tournamentInfo.stage, group, tournamentInfo.matchTableInGroup.rankLadderGroup, tournamentInfo.matchTableInGroup.rankLadderGroupIndex);
    }

    /// <summary>
    /// Values index _goTabButton, and COUNT sizes it.
    /// </summary>
    public enum BUTTONS
    {
        INFO = 0,
        RULE = 1,
        REWARD = 2,

        COUNT
    }

    /// <summary>
    /// Values double as indices into _goStateRoot and the helper tables and as the exponent in
    /// GetPlayerCount; GetStateType returns NONE for a group size it does not support.
    /// </summary>
    public enum STATE_TYPE
    {
        NONE = -1,
        FINAL = 0,
        SEMI_FINAL = 1,
        OTHER = 2,

        COUNT
    }

    /// <summary>
    /// Phases of the current stage, as classified by GetTimeType.
    /// </summary>
    public enum TIME_TYPE
    {
        BEFORE_START = 0,
        AFTER_START = 1,
        END = 2,
        NEXT = 3,
        COMPLETE = 4,
    }
}
