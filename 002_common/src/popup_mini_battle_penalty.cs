/*
 * Runs a two-player penalty-kick mini battle popup, in which the kicker (_examinerID) and the
 * keeper (from the server message) each pick left (0) or right (1). Init shows the kicker or
 * keeper selection panel depending on the local player's role, then fills the portraits and the
 * reward label. Show plays the intro and, for a participant who is neither bankrupt nor observing,
 * starts the CheckKickTime countdown. A tap or a timeout goes through SelectCoin to SelectIndex,
 * which keeps only the first choice in _select and reports it to _main. ProcessResult then
 * compares the two choices, where equal means a save and different means a goal, plays the
 * animations, shows a toast naming the winner and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class popup_mini_battle_penalty : popup_mini_battle
{
	private Animation _ani;
	private GameObject _goWaiting;
	/// <summary>
	/// Stays -1 until Init copies targetMiniBattlePlayer into it; it is compared with
	/// CurrentMyPlayerID to decide the local player's role.
	/// </summary>
	long _keeperPlayerId = -1;
    /// <summary>
    /// Holds the kicker's arrow panel or the keeper's hand panel; both start hidden, and only this
    /// one is shown later.
    /// </summary>
    private GameObject _goSelectToward;
	private GameObject _goLeftToward;
	private GameObject _goRightToward;
	private GameObject _goTimer;
	private UILabel _uiLabelSelect;
	public override void Init(ingame_main main, P_GC_ON_MINI_BATTLE pOnMiniBattle)
	{
	    base.Init(main, pOnMiniBattle);

		ingame_main.Player player = _main.GetPlayer( _main.CurrentMyPlayerID );
		util.Unused( player );

		_ani = util.GetComponent<Animation>(gameObject);
		util.Unused( _ani );


		_keeperPlayerId = pOnMiniBattle.targetMiniBattlePlayer;
		//Find uis
		_goWaiting = util.Find(gameObject, "art_1_panel/waiting_player_alert", false);
		_goWaiting.SetActive(false);
		GameObject goKKselectToward = util.Find(gameObject, "art_1_panel/select_arrow_alert", false);
		goKKselectToward.SetActive(false);
		GameObject goGKselectToward = util.Find(gameObject, "art_1_panel/select_hand_alert", false);
		goGKselectToward.SetActive(false);

		// Viewers also get the kicker panel; only the keeper gets the hand panel.
		_goSelectToward = goKKselectToward;
		if (_keeperPlayerId == _main.CurrentMyPlayerID)
		{
			_goSelectToward = goGKselectToward;
		}

		// The label and arrow buttons are looked up under whichever panel was chosen, so both
		// panels need these children.
		_uiLabelSelect = util.GetComponent<UILabel>(_goSelectToward, "lb_message", false);
		_goLeftToward = util.Find(_goSelectToward, "btn_arrow_left", false);
        _goRightToward = util.Find(_goSelectToward, "btn_arrow_right", false);
		_goLeftToward.SetActive(false);
        _goRightToward.SetActive(false);

		_goTimer = util.Find(gameObject, "art_4_panel/INGAME_POPUP_TIME_COUNT_LED", false);
		_goTimer.SetActive(false);
		
		
		// SelectCoin below tells the sides apart by comparing the object it receives with
		// _goLeftToward.
		RegisterCoinEvent(_goLeftToward);
        RegisterCoinEvent(_goRightToward);
		
		SetPlayerPortraitBattle();

		// Defaults to 1 and is overridden by the third argument of the first script in the map's
		// MACT_WIN_MINIGAME ability. For example, a multiplier of 3 with argument "2" shows 6. A
		// non-numeric argument makes int.Parse throw.
		int selectTypeCount = 1;
		List<MAP_ABILITY_INFO> abilityInfoList = DataManager.instance.GetMapAbilityInfoList(main.MapLogicInfo.mapAbilityID);
		if(abilityInfoList != null)
		{
			MAP_ABILITY_INFO miniBattleInfo = abilityInfoList.Find(x=>x.conditionType==(int)MAP_ABILTIY_CONDITION_TYPE.MACT_WIN_MINIGAME);
			if(miniBattleInfo != null)
			{
				selectTypeCount = int.Parse(miniBattleInfo.scriptList[0].args[2]);
			}
		}
		int curMultyNum = main.MiniBattleStep.CurMultiplyValue;
		
		UILabel uiRewardlabel = util.GetComponent<UILabel>(gameObject, "art_1_panel/reward/Label",false);
		uiRewardlabel.text = string.Format( StringManager.Instance().GetString("new_minibattle_str_3"), curMultyNum * selectTypeCount);
		
	}
	/// <summary>
	/// Fills the kicker (KK) and keeper (GK) portraits in both the player panel and the start
	/// alert, and shows the alert_mine marker only on the local player's own portrait.
	/// </summary>
	void SetPlayerPortraitBattle()
	{
		GamePlayer gPlayer = _main.GetPlayInfo(_examinerID);
		GameObject portraitObject = util.Find(base.gameObject, "art_1_panel/player/KK", false);
		portraitObject.SetActive(true);
		
		SetPlayerPortrait(gPlayer, portraitObject);



		
		portraitObject = util.Find(base.gameObject, "art_2_panel/start_alert/KK", false);
		portraitObject.SetActive(true);
		SetPlayerPortrait(gPlayer, portraitObject);

		GameObject goMyMarker = util.Find(gameObject, "art_1_panel/player/KK/alert_mine", false);
		goMyMarker.SetActive(_examinerID == _main.CurrentMyPlayerID);

		
		gPlayer = _main.GetPlayInfo(_keeperPlayerId);
		portraitObject = util.Find(base.gameObject, "art_1_panel/player/GK", false);
		portraitObject.SetActive(true);
		SetPlayerPortrait(gPlayer, portraitObject);


		portraitObject = util.Find(base.gameObject, "art_2_panel/start_alert/GK", false);
		portraitObject.SetActive(true);
		SetPlayerPortrait(gPlayer, portraitObject);

		goMyMarker = util.Find(gameObject, "art_1_panel/player/GK/alert_mine", false);
		goMyMarker.SetActive(_keeperPlayerId == _main.CurrentMyPlayerID);
	}
	/// <summary>
	/// Sets the nickname, switching to Arial for mismatched languages, and loads the portrait
	/// texture "Sprite" + portraitName only when the character item info is found.
	/// </summary>
	private void SetPlayerPortrait( GamePlayer gPlayer, GameObject portraitObject )
	{
		portraitObject.SetActive( true );

		UILabel uiLabelNickname = util.Find( portraitObject, "nickName", false ).GetComponent<UILabel>();
		if( uiLabelNickname != null )
		{
			uiLabelNickname.text		= gPlayer.NickName();
			uiLabelNickname.UseArial	= StringManager.Instance().IsExistMismatchedLanguage( gPlayer.NickName() );
		}

		ITEM_CHARACTER itemCharacter;
		if( DataManager.instance.GetItemInfo(gPlayer.EquipInfo.character.iteminfo_char_ID, out itemCharacter) )
		{
			UITexture uiTexturePortrait = util.Find( portraitObject, "player_portrait/img_portrait", false ).GetComponent<UITexture>();
			uiTexturePortrait.mainTexture = ResourceManager.Load( string.Format("Sprite{0}",itemCharacter.portraitName) ) as Texture;
		}

		// The frame colour is indexed by SlotIndex, using the normal colour table in non-team
		// rooms and the team colour table in team rooms.
		if( !PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) )
		{
			util.Find( portraitObject, "player_portrait/bg_character", false ).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.NormalColorName[gPlayer.SlotIndex]);
		}
		else
		{
			util.Find( portraitObject, "player_portrait/bg_character", false ).gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.TeamColorName[gPlayer.SlotIndex]);
		}
	}

	
	public override IEnumerator Show()
	{
		Animation aniMiniGame = ((Component)this).GetComponent<Animation>();
		if (aniMiniGame != null)
		{
			yield return base.StartCoroutine(util.WaitAnimation(aniMiniGame, "minibattle_penalty_in", null));
		}

		_goSelectToward.SetActive(true);
		
		Animation selectAni = _goSelectToward.GetComponent<Animation>();
		// Bankrupt players, observers and anyone who is neither kicker nor keeper get no arrows,
		// timer or countdown, so they never auto-select.
		if(_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy || GameGlobal.Instance().isObserverMode
			|| (_main.CurrentMyPlayerID != _examinerID && _main.CurrentMyPlayerID != _keeperPlayerId))
		{
			_goLeftToward.SetActive(false);
			_goRightToward.SetActive(false);
			_goTimer.SetActive(false);
		}
		else if (selectAni != null)
		{
			selectAni.Play("arrow_select_on");
			base.StartCoroutine("CheckKickTime");
		}

		if(_uiLabelSelect != null)
		{
			// Picks the label key by role: kicker, keeper, or viewer for everyone else.
			string str = "mini_battle_viewer";
			if(_main.CurrentMyPlayerID == _examinerID)
			{
				str = "mini_battle_kicker";
			}
			else if(_main.CurrentMyPlayerID == _keeperPlayerId)
			{
				str = "mini_battle_keeper";
			}
			_uiLabelSelect.text = StringManager.Instance().GetString(str);
		}
		yield break;
	}
	private IEnumerator DelayObjectActive(GameObject go, bool active, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		go.SetActive(active);
	}
	public override IEnumerator ProcessResult(P_GC_MINI_BATTLE_RESULT pMiniBattleResult)
	{
		_goLeftToward.SetActive(false);
		_goRightToward.SetActive(false);
		_goWaiting.SetActive(false);

		int keeperSelect = -1;
		int kickerSelect = -1;

		// Entries with player id -1 are ignored. A side with no entry keeps -1, so if both are
		// missing, -1 == -1 counts as a save.
		for(int i = 0; i < pMiniBattleResult.resultList.Length; i++)
		{
			if(pMiniBattleResult.resultList[i]._playerId != -1)
			{
				if(pMiniBattleResult.resultList[i]._playerId == _keeperPlayerId)
				{
					keeperSelect = pMiniBattleResult.resultList[i]._select;
				}
				else if(pMiniBattleResult.resultList[i]._playerId == _examinerID)
				{
					kickerSelect = pMiniBattleResult.resultList[i]._select;
				}
			}
		}

		Animation playerAni = util.GetComponent<Animation>(this.gameObject, "art_1_panel/player", false);
		if(playerAni != null)
		{
			if(keeperSelect != kickerSelect)
			{
				playerAni.Play("penalty_goal_player");
			}
			else
			{
				playerAni.Play("penalty_save_player");
			}
		}

		string keeperAniName = string.Empty;
		Animation aniKeeper = util.GetComponent<Animation>(this.gameObject, "art_1_panel/Goal_keeper/main_3d", false);
		if(aniKeeper != null)
		{
			// A save plays toward the shared side. A goal plays the side opposite the keeper's
			// pick, so keeper 0 against kicker 1 gives "goal_r".
			if(keeperSelect == kickerSelect)
			{
				if(keeperSelect == 0)
				{
					keeperAniName = "save_l";
				}
				else
				{
					keeperAniName = "save_r";
				}
			}
			else
			{
				if(keeperSelect == 0)
				{
					keeperAniName = "goal_r";
				}
				else
				{
					keeperAniName = "goal_l";
				}
			}
			
			// Whenever aniKeeper exists, one branch above has set a name, so this wait always
			// runs.
			if(keeperAniName != string.Empty)
			{
				yield return base.StartCoroutine(util.WaitAnimation(aniKeeper, keeperAniName, null));
			}
		}

		// All four result objects are hidden first, so at most one of them is shown below.
		GameObject goSuccessSave = util.Find(this.gameObject, "art_1_panel/result_save", false);
		goSuccessSave.SetActive(false);

		GameObject goSuccessGoal = util.Find(this.gameObject, "art_1_panel/result_goal", false);
		goSuccessGoal.SetActive(false);

		GameObject goSuccessWin = util.Find(this.gameObject, "art_1_panel/result_win", false);
		goSuccessWin.SetActive(false);

		GameObject goSuccessLose = util.Find(this.gameObject, "art_1_panel/result_lose", false);
		goSuccessLose.SetActive(false);

		_goSelectToward.SetActive(false);

		long winnerID = -1;
		// Viewers only see goal or save; winnerID stays -1, so they get no toast.
		if(_main.CurrentMyPlayerID != _examinerID && _main.CurrentMyPlayerID != _keeperPlayerId)
		{
			Animation aniSuccess = null;
			if(keeperSelect != kickerSelect)
			{
				goSuccessGoal.SetActive(true);
				aniSuccess = goSuccessGoal.GetComponent<Animation>();
			}
			else
			{
				goSuccessSave.SetActive(true);
				aniSuccess = goSuccessSave.GetComponent<Animation>();
			}

			if(aniSuccess != null)
			{
				yield return base.StartCoroutine(util.WaitAnimation(aniSuccess, "ball_success", null));
			}
		}
		else
		{
			Animation aniSuccess = null;
			// Participants see a win or lose object, and the loser's animation uses the
			// "ball_success_lose" clip.
			string successAniName = "ball_success";
			
			if(keeperSelect != kickerSelect)
			{
				winnerID = _examinerID;
				if(_main.CurrentMyPlayerID == _examinerID)
				{
					goSuccessWin.SetActive(true);
					aniSuccess = goSuccessWin.GetComponent<Animation>();
				}
				else if(_main.CurrentMyPlayerID == _keeperPlayerId)
				{
					successAniName = "ball_success_lose";
					goSuccessLose.SetActive(true);
					aniSuccess = goSuccessLose.GetComponent<Animation>();
				}
			}
			else
			{
				winnerID = _keeperPlayerId;
				if(_main.CurrentMyPlayerID == _examinerID)
				{
					successAniName = "ball_success_lose";
					goSuccessLose.SetActive(true);
					aniSuccess = goSuccessLose.GetComponent<Animation>();
				}
				else if(_main.CurrentMyPlayerID == _keeperPlayerId)
				{
					
					goSuccessWin.SetActive(true);
					aniSuccess = goSuccessWin.GetComponent<Animation>();
				}
			}

			if(aniSuccess != null)
			{
				yield return base.StartCoroutine(util.WaitAnimation(aniSuccess, successAniName, null));
			}
		}

		// Shows a 3-second toast with the winner's nickname, only when the winner is still found
		// through _main.GetPlayer.
		if(winnerID != -1 && _main.GetPlayer(winnerID) != null)
		{
			string str = string.Format( StringManager.Instance().GetString("mini_battle_result2_penalty"), _main.GetPlayer(winnerID).NickName());
			_main.ShowCommonToastString(StringManager.Instance().GetString("mini_battle_result1_penalty"), str, 3f);
		}

		// Closing waits for the result animations above to finish.
		yield return base.StartCoroutine(Close());
	}
	/// <summary>
	/// A null obj means the countdown ran out and a side is chosen at random; Random.Range with
	/// ints excludes 2, so it yields 0 or 1. The countdown is stopped first so that a timeout
	/// cannot also fire after a tap.
	/// </summary>
	protected override void SelectCoin( GameObject obj )
	{
		_goLeftToward.SetActive(false);
		_goRightToward.SetActive(false);

		this.StopCoroutine("CheckKickTime");

		// Unity's bool conversion skips this when the base time object is unset or destroyed.
		if ( _goTimeCount )
		{
			_goTimeCount.SetActive( false );
		}

		// Bankrupt players and observers never start a selection.
		if(_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy== false
           && false == GameGlobal.Instance().isObserverMode )
		{
			if( obj == null )
			{
				base.StartCoroutine( SelectIndex( UnityEngine.Random.Range( 0 , 2 ) ) );
			}
			else if( obj == _goLeftToward )
			{
				base.StartCoroutine( SelectIndex( 0 ) );
			}
			else
			{
				base.StartCoroutine( SelectIndex( 1 ) );
			}
		}
	}
	
	/// <summary>
	/// Plays the direction animation, then records the choice only if none has been recorded, hides
	/// the panel, shows the waiting alert and sends the choice to _main.
	/// </summary>
	public override IEnumerator SelectIndex(int select)
	{
        _goSelectToward.SetActive(true);

		Animation selectAni = _goSelectToward.GetComponent<Animation>();
		if (selectAni != null)
		{
			if(select == 0)
			{
				yield return base.StartCoroutine(util.WaitAnimation(selectAni, "arrow_select_left", null));
			}
			else
			{
				yield return base.StartCoroutine(util.WaitAnimation(selectAni, "arrow_select_right", null));
			}
		}

		if (_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy==true || GameGlobal.Instance().isObserverMode)
		{
			yield break;
		}
		// Guards against a second choice, for example a tap racing the timeout, overwriting the
		// first one or being sent twice.
		if (_select != -1)
		{
			yield break;
		}
		_select = select;
		_goWaiting.SetActive(true);
		_goSelectToward.SetActive(false);
        

		_main.OnMiniBattleSelect(select);
		yield break;
	}

	/// <summary>
	/// Started by name in Show so that StopCoroutine("CheckKickTime") in SelectCoin can stop it. It
	/// counts down from miniBattlePopupTime, so 3 shows 3, 2 and 1 for a second each, then shows 0
	/// and immediately calls SelectCoin(null).
	/// </summary>
	private IEnumerator CheckKickTime()
	{
		_goTimer.SetActive(true);
		UILabel timeLable = util.GetComponent<UILabel>(_goTimer, "Img_clock/time_num", false);
		int limitTime = _main.MiniBattleSettingInfo.miniBattlePopupTime; 
		while (true)
		{
			timeLable.text = limitTime.ToString(); 
			limitTime--;

			if ( limitTime < 0 )
			{
				break;
            }

			yield return new WaitForSeconds( 1.0f );
		}
		SelectCoin(null);
	}
}
