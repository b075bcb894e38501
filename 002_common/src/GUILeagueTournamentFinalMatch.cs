/*
 * Shows a league tournament's two-player final match screen, reading everything from the shared
 * tournament info held by GameGlobal. Initialize sets up components once. SetMatchList_Observer
 * then picks the current time phase with GetTimeType, sets the status label, fills both player
 * panels through SetData and restarts the CheckRemainTime countdown. The countdown ticks every
 * half second toward the end of that phase; once past it, it asks the server for fresh data or
 * changes scene. SetData also requests each player's detail info, and a panel's SetInfo fills in
 * that player from such a reply.
 */
using UnityEngine;
using System.Collections;

public class GUILeagueTournamentFinalMatch : UIRootEx
{
	public enum BUTTONS
	{
		INFO,
		RULE,
		REWARD,
		
		COUNT,
	}

	/// <summary>
	/// Phases in the order GetTimeType tests them: before the stage start, inside the matching wait
	/// window, until the stage end, between match end and result guide start (COMPLETE), and NEXT
	/// for any other time.
	/// </summary>
	public enum TIME_TYPE
	{
		BEFORE_START,
		AFTER_START,
		END,
		NEXT,
		COMPLETE,
	}

	/// <summary>
	/// The values are chosen so GetPlayerCount yields 2^(value+1): FINAL 0 gives 2, SEMI_FINAL 1
	/// gives 4, OTHER 2 gives 8.
	/// </summary>
	public enum STATE_TYPE
	{
		NONE = -1,

		FINAL,
		SEMI_FINAL,

		OTHER,

		COUNT,
	}

	/// <summary>
	/// One side's player panel. OnInitialized must run before SetInfo, because SetInfo reads the
	/// stored player info and the child objects that InitComponent finds.
	/// </summary>
	public class LEAGUE_TOURNAMENT_FINAL_USER : MonoBehaviour
	{
		UITexture		_textureNationalFlag;
		UILabel 		_lblLevel;
		UILabel 		_lblName;
		UILabel 		_lblGuild;

		GameObject		_goWin;
		GameObject		_goLose;
		GameObject		_goChar;

		bool			_isInitialized;

		public USER_TOURNAMENT_PLAYER_INFO _tournamentPlayerInfo;
		public USER_TOURNAMENT_PLAYER_INFO _opponentPlayerInfo;

		public void OnInitialized(USER_TOURNAMENT_PLAYER_INFO tournamentPlayerInfo, USER_TOURNAMENT_PLAYER_INFO opponentPlayerInfo)
		{
			// Child lookups happen only on the first call. Every call hides both win and lose
			// markers and replaces the stored player pair.
			if(!_isInitialized)
			{
				_isInitialized = true;
				
				InitComponent();
			}

			_goWin.SetActive(false);
			_goLose.SetActive(false);

			_tournamentPlayerInfo	= tournamentPlayerInfo; 
			_opponentPlayerInfo		= opponentPlayerInfo;
		}

		void InitComponent()
		{
            _textureNationalFlag    = util.GetComponent<UITexture>(gameObject, "info/national_flag/flag");
			_lblLevel				= util.GetComponent<UILabel>(gameObject, "info/level/lv_num");
			_lblName				= util.GetComponent<UILabel>(gameObject, "info/lb_name");
			_lblGuild				= util.GetComponent<UILabel>(gameObject, "info/lb_guilname");				

			_goWin					= util.Find(gameObject, "info/win");
			_goLose					= util.Find(gameObject, "info/lose");
			_goChar					= util.Find(gameObject, "char/char");
		}

		public void SetInfo(P_GC_USER_DETAIL_INFO detailInfo)
		{
			// A null reply leaves the panel unchanged. The character model comes from the reply,
			// while the flag, level, guild and name come from the stored tournament player info.
			if (detailInfo != null)
			{
                GUICharacterLargePrefab.Create(detailInfo.equipInfo.character.iteminfo_char_ID, _goChar.transform);
				util.SetNationalFlag(_textureNationalFlag, _tournamentPlayerInfo.mcc);
				_lblLevel.text	= DataManager.instance.ExpToUserLevel(_tournamentPlayerInfo.exp).ToString();
				_lblGuild.text	= Utility.ByteToString(_tournamentPlayerInfo.guildName);
				_lblName.text	= Utility.ByteToString(_tournamentPlayerInfo.nickName);
			}
		}
	}

	/// <summary>
	/// One bracket slot wrapper. Initialize must run after construction and before SetDate,
	/// SetRedBlue or SetOff, since those use the objects it finds.
	/// </summary>
	public class MatchTableList
	{
		GameObject _gameObject;

		public USER_TOURNAMENT_PLAYER_INFO _tournamentPlayerInfo;

		ITEM_UserPic _item_user_pic;

		GameObject _goAbstain;

		GameObject _goRedLine;
		GameObject _goBlueLine;

		GameObject _goOff;

		UILabel _lblName;
		UILabel _lblGuild;

		bool _isSetPlayer;

		public MatchTableList	(GameObject gameObject)
		{
			_gameObject	= gameObject;
		}

		public Animation Animation { get; set; }

		public void Initialize()
		{
			PrefabInstance pI = util.GetComponent<PrefabInstance>(_gameObject, "pivot/front/PI_User");
			_item_user_pic = util.GetOrAddComponent<ITEM_UserPic>(pI.Instance);
			_item_user_pic.Initialize();

			_goAbstain = util.Find(_gameObject, "pivot/front/abstain");

			_goRedLine = util.Find(_gameObject, "pivot/front/line_red");
			_goRedLine.SetActive(true);
			_goBlueLine = util.Find(_gameObject, "pivot/front/line_blue");
			_goBlueLine.SetActive(true);

			_goOff = util.Find(_gameObject, "pivot/front/off");

			_lblName	= util.GetComponent<UILabel>(_gameObject, "pivot/front/Name_Label");
			_lblGuild	= util.GetComponent<UILabel>(_gameObject, "pivot/front/Guild_Label");

			this.Animation = util.GetComponent<Animation>(_gameObject);
		}

		public void SetDate(USER_TOURNAMENT_PLAYER_INFO tournamentPlayerInfo)
		{
			_tournamentPlayerInfo = tournamentPlayerInfo;

			// A slot holds a player only when accountSeq is positive; otherwise the picture is
			// emptied and the abstain marker is shown.
			_isSetPlayer = 0 < _tournamentPlayerInfo.accountSeq;

			if (_isSetPlayer)
			{                
				_item_user_pic.Refresh(_tournamentPlayerInfo.accountSeq, _tournamentPlayerInfo.mcc);
			}
			else
			{
				_item_user_pic.SetEmpty();
			}

			_goAbstain.SetActive(!_isSetPlayer);

			// Both lines and the off marker are reset here, so SetRedBlue and SetOff have to be
			// called after SetDate.
			_goRedLine.SetActive(false);
			_goBlueLine.SetActive(false);

			_goOff.SetActive(false);

			// Built as a looked-up prefix string, then the level derived from exp, a space and the
			// nickname.
			_lblName.text	= StringManager.Instance().GetString("s1130") + DataManager.instance.ExpToUserLevel(_tournamentPlayerInfo.exp) + " " + Utility.ByteToString(_tournamentPlayerInfo.nickName);
			_lblGuild.text	= Utility.ByteToString(_tournamentPlayerInfo.guildName);
		}

		public void SetRedBlue(bool isRed)
		{
			bool	isSet = true;

			// isRed true shows only the red line; false shows only the blue line.
			_goRedLine.SetActive(isRed == isSet);
			_goBlueLine.SetActive(isRed != isSet);
		}

		public void SetOff(int opponentStage)
		{
			// An empty slot hides both lines and shrinks the picture to 0.8 without touching the
			// off marker.
			if (!_isSetPlayer)
			{
				_goRedLine.SetActive(false);
				_goBlueLine.SetActive(false);

				_item_user_pic.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			else if (opponentStage < _tournamentPlayerInfo.stage)
			{
				_goOff.SetActive(true);
				_goRedLine.SetActive(false);
				_goBlueLine.SetActive(false);

				_item_user_pic.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			else
			{
				_goOff.SetActive(false);

				_item_user_pic.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}

	UILabel 		_lblLimitTime;
	UILabel 		_lblButton;
	MojitoLocalize 	_mlLadderGrade;

	/// <summary>
	/// Indexed by BUTTONS, and COUNT gives the array size.
	/// </summary>
	GameObject[] 	_goTabButton = new GameObject[(int)BUTTONS.COUNT];
	GameObject 		_btnObserve;

	bool 			_isInitialized;
	/// <summary>
	/// Set at the end of InitComponent. Initialize checks it so that later calls only refresh the
	/// screen.
	/// </summary>
	bool 			_isInitializing;
	/// <summary>
	/// Set by CheckRemainTime when it counts toward the end of the matching wait, or toward an
	/// earlier stage's start.
	/// </summary>
	public bool		_isReloadUI;
	/// <summary>
	/// Becomes true once the intro clip has finished. After that, SetData skips the intro and only
	/// queues the winner clip.
	/// </summary>
	public bool		_isFirstAnimation;
	Animation		_animation;

	/// <summary>
	/// Index 0 is the user1 panel and index 1 is user2. SetData gives each one the other as its
	/// opponent.
	/// </summary>
	public LEAGUE_TOURNAMENT_FINAL_USER[] _finalUser = new LEAGUE_TOURNAMENT_FINAL_USER[2];

	/// <summary>
	/// Reused on every countdown tick instead of allocating a new wait each iteration.
	/// </summary>
	readonly WaitForSeconds waitForSeconds05	= new WaitForSeconds(0.5f);


	/// <summary>
	/// The first call runs the base setup and builds the screen. Later calls refresh only if the
	/// component setup has completed.
	/// </summary>
	public override void Initialize()
	{
		if (!_isInitialized)
		{
			_isInitialized = true;
			base.Initialize();

			CoInitComponent();
		}
		else if (_isInitializing)
		{
			SetMatchList_Observer();
		}
	}

	void CoInitComponent()
	{
		// The wait lock covers component lookup, button wiring and the first data fill.
		PopupManager.ShowWaitLockPacket();

		InitComponent();

		UIEventListener.Get(util.Find(gameObject, "Anchor/tab/btn_tab_Matching")).onClick			= OnButton_btn_list;
		UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/title_title/btn_back")).onClick	= OnButton_btn_back;

		// Registered by method name, so the string must stay in step with OnButton_btn_back.
		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");

		SetMatchList_Observer();
		
		PopupManager.HideWaitLockPacket();
	}


	void InitComponent()
	{
		_goTabButton[(int)BUTTONS.INFO]		= util.Find(gameObject, "Anchor/tab/btn_tab_Information");
		_goTabButton[(int)BUTTONS.RULE]		= util.Find(gameObject, "Anchor/tab/bnt_tab_Rule");
		_goTabButton[(int)BUTTONS.REWARD]	= util.Find(gameObject, "Anchor/tab/btn_tab_Reward");

		// All three tabs share one handler, which tells them apart by the clicked GameObject.
		for (int i = 0; i < (int)BUTTONS.COUNT; ++i)
			UIEventListener.Get(_goTabButton[i]).onClick = OnButton_btn_tabs;

		_btnObserve		= util.Find(gameObject, "Anchor/btn_observer");
		UIEventListener.Get(_btnObserve).onClick = OnButton_btn_observe;
		// Stays hidden until SetData finds a player currently in a game.
		_btnObserve.SetActive(false);

		_mlLadderGrade	= util.GetComponent<MojitoLocalize>(gameObject, "Anchor/title_panel/title/lb_grade");

		// GetOrAddComponent attaches the panel component if the prefab lacks it.
		_finalUser[0]	= util.GetOrAddComponent<LEAGUE_TOURNAMENT_FINAL_USER>(gameObject, "Anchor/user1");
		_finalUser[1]	= util.GetOrAddComponent<LEAGUE_TOURNAMENT_FINAL_USER>(gameObject, "Anchor/user2");

		_lblLimitTime	= util.GetComponent<UILabel>(gameObject, "Anchor/time/max/time");
		_lblButton		= util.GetComponent<UILabel>(gameObject, "Anchor/time/max/label");

		_animation		= util.GetComponent<Animation>(gameObject);

		_isInitializing	= true;
	}

	/// <summary>
	/// The target time is chosen once, from the phase at start. The loop then runs until the
	/// coroutine is stopped. Example: in AFTER_START with a stage start of 1000 and a matching wait
	/// of 60, the target is 1060, so at 1030 the label shows 30 seconds remaining.
	/// </summary>
	IEnumerator CheckRemainTime()
	{
		long currentTime = TimeManager.GetCurrntUTCTime();

		TIME_TYPE timeType = GetTimeType(currentTime);

		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
		int stageIndex = tournamentInfo.stageIndex;
		long time = 0;
		switch (timeType)
		{
			case TIME_TYPE.BEFORE_START:	time = tournamentInfo.timeInfo.stageStartTime[stageIndex];			break;
			case TIME_TYPE.AFTER_START:		time = tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime; _isReloadUI = true;	break;
			case TIME_TYPE.END:				time = tournamentInfo.timeInfo.stageEndTime[stageIndex] + 10;		break;// 서버와 매치테이블 조회시 10초 차이가 발생하므로 10초를 더해준다.
			case TIME_TYPE.NEXT:			
				// With stageIndex 2 the target is stageStartTime[1]. At stageIndex 0 it is the
				// match end time, and any negative index leaves the target at 0.
				if (0 < tournamentInfo.stageIndex) 
				{
					time = tournamentInfo.timeInfo.stageStartTime[stageIndex-1]; _isReloadUI = true; 
				}
				else if (tournamentInfo.stageIndex == 0)
				{					
					time = tournamentInfo.timeInfo.matchEndTime;  
				}
				break;
			case TIME_TYPE.COMPLETE:		time = tournamentInfo.timeInfo.resultGuideStartTime;				break;
		}

		while (true)
		{
			long remainTime = time - TimeManager.GetCurrntUTCTime();

			_lblLimitTime.text	= StringManager.Instance().TimeToStr(remainTime);

			// After the target passes, the branch repeats on every half-second tick. It keeps
			// sending the player info request, and for END also the match table request, until the
			// coroutine is stopped or restarted.
			if (remainTime < 0)
			{
				if (timeType == TIME_TYPE.NEXT)
				{
					_lblLimitTime.text	= "--:--:--";
					_lblButton.text		= StringManager.Instance().GetString("Tournament_59");
				}
				else if (timeType == TIME_TYPE.COMPLETE)
				{
					GameGlobal.Instance().ChangeSceneLeagueTournament();
				}
				else if (timeType == TIME_TYPE.END)
				{
					NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(tournamentInfo.stage);
				}


				NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
			}

			yield return waitForSeconds05;
		}
	}

	STATE_TYPE GetStateType(int playernumInGroup)
	{
		// Maps group size to a round: 8 gives OTHER, 4 gives SEMI_FINAL, 2 gives FINAL, and any
		// other count gives NONE.
		if(playernumInGroup == 8)
		{
			return STATE_TYPE.OTHER;
		}
		else if (playernumInGroup == 4)									return STATE_TYPE.SEMI_FINAL;
		else if (playernumInGroup == 2)									return STATE_TYPE.FINAL;

		return STATE_TYPE.NONE;
	}

	int GetPlayerCount(STATE_TYPE stateType)
	{
		// The inverse of GetStateType for its three sizes. NONE (-1) gives 2^0 = 1.
		return (int)Mathf.Pow(2, (int)stateType+1);
	}

	/// <summary>
	/// Tests run in order. With a start of 1000, a wait of 60 and an end of 2000: 999 is
	/// BEFORE_START, 1060 is AFTER_START and 1061 is END. Exactly 1000 or 2000 passes all three
	/// stage tests and ends up as COMPLETE or NEXT.
	/// </summary>
	public TIME_TYPE GetTimeType(long currentTime)
	{
		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;

		int stageIndex = tournamentInfo.stageIndex;

		if (currentTime < tournamentInfo.timeInfo.stageStartTime[stageIndex])
		{
			return TIME_TYPE.BEFORE_START;
		}
		else if (tournamentInfo.timeInfo.stageStartTime[stageIndex] < currentTime && currentTime <= tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime)
		{
			return TIME_TYPE.AFTER_START;
		}
		else if (tournamentInfo.timeInfo.stageStartTime[stageIndex] + tournamentInfo.timeInfo.matchingWaitTime < currentTime && currentTime < tournamentInfo.timeInfo.stageEndTime[stageIndex])
		{
			return TIME_TYPE.END;
		}
		else if (currentTime > tournamentInfo.timeInfo.matchEndTime && currentTime < tournamentInfo.timeInfo.resultGuideStartTime)
		{
			return TIME_TYPE.COMPLETE;
		}

		// A time outside every window counts as COMPLETE on the stage at index 0, and as NEXT on
		// any other stage.
		if (stageIndex == 0)
			return TIME_TYPE.COMPLETE;

		return TIME_TYPE.NEXT;
	}

	public void SetMatchList_Observer()
	{
		LEAGUE_TOURNAMENT_INFO tournamentInfo		= GameGlobal.Instance()._leagueTournamentInfo;
		int						tournamentGrade		= tournamentInfo.stage;

		// The grade title comes from the group's rank ladder grade, cast to the ladder grade enum.
		_mlLadderGrade.Set(StringManager.Instance().GetLadderGradeString((Define.RANK_LADDER_GROUP_GRADE)tournamentInfo.matchTableInGroup.rankLadderGroup));

        switch (GetTimeType(TimeManager.GetCurrntUTCTime()))
        {
            case TIME_TYPE.BEFORE_START:
                //	시작전에 보이는 메시지
                _lblButton.text = StringManager.Instance().GetString("Tournament_30");
                break;

            case TIME_TYPE.AFTER_START:
                //	대전
                _lblButton.text = StringManager.Instance().GetString("Tournament_31");

                // An applicant in the current round is sent straight to the room scene. The return
                // skips the data fill and the countdown restart.
                if (tournamentInfo.IsCurrentRoundApplicant())
                {
                    GUIManager.Instance.ClearAllPopup();
                    GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM);
                    return;
                }
                break;

            case TIME_TYPE.END:
                _lblButton.text = StringManager.Instance().GetString("league_tournament_round_format_7");

                break;

            case TIME_TYPE.NEXT:
                if (0 < tournamentInfo.stageIndex)
                {
                    if (tournamentInfo.stageIndex - 1 == 0)
                        _lblButton.text = StringManager.Instance().GetString("Tournament_87");
                    else
                        _lblButton.text = string.Format(StringManager.Instance().GetString("Tournament_33"), (tournamentInfo.GetMaxStage() + 2) - tournamentGrade);
                }
                else if (tournamentInfo.stageIndex == 0)
                {
                    _lblButton.text = StringManager.Instance().GetString("Tournament_59");
                }

                break;            

            case TIME_TYPE.COMPLETE:
                //	종료
                _lblLimitTime.text = "--:--:--";
                _lblButton.text = StringManager.Instance().GetString("Tournament_59");

                break;
        }

		STATE_TYPE stateType = GetStateType(tournamentInfo.matchTableInGroup.playernumInGroup);
		SetData(stateType);

		// Stopping by name before starting keeps only one countdown alive. Unity's
		// StopCoroutine(string) only stops coroutines that were started by name, so both calls
		// must use the string form.
		StopCoroutine("CheckRemainTime");
		StartCoroutine("CheckRemainTime");
	}

	void SetData(STATE_TYPE stateType)
	{
		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
        // Requests detail info for players 0 and 1. The observe button's final state follows
        // players[1], the last index this loop visits.
        for (int i = 0; i < _finalUser.Length; ++i)
        {
            NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(tournamentInfo.matchTableInGroup.players[i].accountSeq);

            if (tournamentInfo.matchTableInGroup.players[i].playingGame)
                _btnObserve.SetActive(true);
            else
                _btnObserve.SetActive(false);
        }
        _finalUser[0].OnInitialized(tournamentInfo.matchTableInGroup.players[0], tournamentInfo.matchTableInGroup.players[1]);
		_finalUser[1].OnInitialized(tournamentInfo.matchTableInGroup.players[1], tournamentInfo.matchTableInGroup.players[0]);

		// Any clip already running is stopped before a new one is chosen.
		_animation.Stop();
		if (!_isFirstAnimation)
		{
            // Both stages positive means no winner yet, so only the intro plays. Otherwise user1
            // wins when players[0].stage is lower (stages 0 and 1 give user1_win), and equal
            // stages, such as both 0, give user2_win.
            if (tournamentInfo.matchTableInGroup.players[0].stage > 0 && tournamentInfo.matchTableInGroup.players[1].stage > 0)
            {
                StartCoroutine(util.WaitAnimation(_animation, "LEAGUE_TOURNAMENT_FINAL_MATCH_1", delegate
				{
					// Callbacks run only after the intro clip finishes, so the flag stays false
					// while it plays and a refresh in that time restarts the intro.
					_isFirstAnimation = true;
                }));
            }                
            else if (tournamentInfo.matchTableInGroup.players[0].stage < tournamentInfo.matchTableInGroup.players[1].stage)
			{
				StartCoroutine(util.WaitAnimation(_animation, "LEAGUE_TOURNAMENT_FINAL_MATCH_1", delegate
				{
					_animation.PlayQueued("LEAGUE_TOURNAMENT_FINAL_user1_win");

					_isFirstAnimation = true;
				}));
			}
			else
			{
				StartCoroutine(util.WaitAnimation(_animation, "LEAGUE_TOURNAMENT_FINAL_MATCH_1", delegate
				{
					_animation.PlayQueued("LEAGUE_TOURNAMENT_FINAL_user2_win");

					_isFirstAnimation = true;
				}));
			}
		}
		else
		{
            // On refreshes after the intro, the winner clip is queued directly, or everything
            // stops while no winner exists.
            if (tournamentInfo.matchTableInGroup.players[0].stage > 0 && tournamentInfo.matchTableInGroup.players[1].stage > 0)
            {
                _animation.Stop();
            }                
            else if (tournamentInfo.matchTableInGroup.players[0].stage < tournamentInfo.matchTableInGroup.players[1].stage)
			{
				_animation.PlayQueued("LEAGUE_TOURNAMENT_FINAL_user1_win");
			}
			else
			{
				_animation.PlayQueued("LEAGUE_TOURNAMENT_FINAL_user2_win");
			}
		}
	}

	void OnButton_btn_back(GameObject btnobj)
	{
		// The back button does nothing during a tutorial. Otherwise it requests the match table
		// for the current stage before returning to the previous scene.
		if (_sceneMsg.IsPlayingTutorial())	return;

		LEAGUE_TOURNAMENT_INFO	tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
		int						tournamentGrade = tournamentInfo.stage;

		NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(tournamentGrade);

		GameGlobal.Instance().PrevScene();
	}

	void OnButton_btn_tabs(GameObject btnobj)
	{
		if (_goTabButton[(int)BUTTONS.INFO] == btnobj)
		{
			// Every tab popup is opened with arg set to true.
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.TOURNAMENT_INFO, arg = true });
		}
		else if (_goTabButton[(int)BUTTONS.RULE] == btnobj)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.TOURNAMENT_RULE, arg = true });
		}
		else if (_goTabButton[(int)BUTTONS.REWARD] == btnobj)
		{
			PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.TOURNAMENT_REWARD, arg = true });
		}
	}

	void OnButton_btn_list(GameObject btnobj)
	{
		//	경쟁전 그룹순위
		PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.LEAGUE_TOURNAMENT_RANK_GROUP });
	}

	void OnButton_btn_observe(GameObject btnObj)
	{
		LEAGUE_TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
		// The observe target is always players[0]'s account.
		tournamentInfo.observerTargetAccountSeq = tournamentInfo.matchTableInGroup.players[0].accountSeq;

		if (0 < tournamentInfo.observerTargetAccountSeq)
		{
			USER_TOURNAMENT_PLAYER_INFO player = null;
			// Scans indices 0 to 7, so players must hold at least eight entries. A matching player
			// who is in a game is joined as an observer; otherwise a toast is shown.
			for (int i = 0; i < 8; ++i)
			{
				if (tournamentInfo.matchTableInGroup.players[i].accountSeq == tournamentInfo.observerTargetAccountSeq)
				{
					player = tournamentInfo.matchTableInGroup.players[i];

					if (player.playingGame)
					{
						ObserverHelper.JoinForObserver(player);
					}
					else
					{
						PopupManager.ShowToastID("Tournament_35");
					}
				}
			}

			// The target is cleared to -1 after the scan, whether or not a match was joined.
			tournamentInfo.observerTargetAccountSeq = -1;
		}
	}
}
