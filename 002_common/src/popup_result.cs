/*
 * Builds and runs the end-of-game result popup. Init stores the host ingame_main, the per-player
 * result array and the local player's index, hides the base in-game UI, and may show an OK popup
 * for tournament modes that lack tournament info. Unity then calls Start, which launches the Show
 * coroutine; Show fills the ladder-point, guild, money, reward and drop-item widgets according to
 * play type and observer mode, waits on the win or lose animation where one applies, and then
 * wires click handlers. Close, Share, QuickStart and RankShield are bound by method name through
 * NGUI EventDelegates or the back-button controller, and they read the fields Init set, so Init
 * has to be called before Start runs. Close picks the next scene from the clicked object's name or
 * the saved play type and then destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using System;
using System.Linq;

public class popup_result : MonoBehaviour
{
	/// <summary>
	/// Host in-game controller, also written to: Show sets its LoseRankpointLadder and
	/// _isObserveFinish values.
	/// </summary>
	protected ingame_main _main;
	/// <summary>
	/// One entry per player slot; loops skip entries whose _playerId is -1 as empty slots.
	/// </summary>
	BATTLE_RESULT_PLAYER_INFO[] _resultInfoList;
	/// <summary>
	/// Index of the local player's entry in _resultInfoList; every _resultInfoList[_myIdx] read in
	/// Show, SetDropItemInfoUI and QuickStart depends on it being in range.
	/// </summary>
	int _myIdx;

	/// <summary>
	/// Must be called before Start so that Show and the click handlers find _main and the result
	/// data set.
	/// </summary>
	public void Init( ingame_main main, BATTLE_RESULT_PLAYER_INFO[] resultInfoList, int myIdx )
	{
		_main = main;
		// Close turns the base UI back on in the non-observer path; the observer path leaves
		// through _main.OnExit instead.
		_main.ActiveBaseUI( false );

		_resultInfoList = resultInfoList;
		_myIdx = myIdx;

		// True for a tournament game with no tournamentInfo.info, or for a league tournament game
		// with no league info while not observing; the popup only shows a message and does not
		// stop the result display.
		if ( ( PlayTypeHelper.Instance().IsPlayTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) && GameGlobal.Instance().tournamentInfo.info == null ) ||
			( PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) && GameGlobal.Instance()._leagueTournamentInfo.info == null && !GameGlobal.Instance().isObserverMode ) )
		{
			PopupManager.ShowPopupEx( new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString( "Tournament_93" ) } );
		}
	}

	void Start()
	{
		// Started by name, so the coroutine method must keep the name Show and stay on this
		// component.
		StartCoroutine( "Show" );
	}
	
	public IEnumerator Show()
	{
		// Started without being awaited, so it runs alongside the rest of Show.
		StartCoroutine(_main.ShowBlockInfoPopup(false, 0));

		// The EXP icon under reward/02 is reused for the ladder-point line: it is hidden first,
		// then shown with fixed text for a guild match, or with a signed point change for ranked
		// games that are not observed, tournament, league tournament or free.
		GameObject goLp = util.Find( this.gameObject, "reward/02/icon_EXP", true );
		if( goLp != null )
		{
			goLp.SetActive( false );

			if( PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) )
			{
				goLp.SetActive( true );
				var lpLabel = util.GetComponent<UILabel>(goLp, "text");
				lpLabel.text = StringManager.Instance().GetString("s3138");
			}
			else if( !GameGlobal.Instance().isObserverMode &&
				!PlayTypeHelper.Instance().IsPlayTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) && 
				!PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) && 
				!PlayTypeHelper.Instance().IsPlayTypeFree( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
			{
				goLp.SetActive( true );
				var lpLabel = util.GetComponent<UILabel>( goLp, "text" );
				if( _resultInfoList[_myIdx]._isWin )
				{
					// A win shows "+" followed by _ladderpoint in culture-aware N0 grouping and
					// then the localized suffix string.
					lpLabel.text = string.Format( "+{0}{1}" , _resultInfoList[_myIdx]._ladderpoint.ToString("N0", ResourceManager.GetCultureInfo()), StringManager.Instance().GetString("s2888") );
				}
				else
				{
					// The server sends the ladder change as a negative value for a loss, as in
					// the bankrupt packet. The loss shown is capped at the points held before the
					// game. For example, _ladderpoint -30 with PreRankpointLadder 12 shows "-12".
					_main.LoseRankpointLadder = -1*_resultInfoList[_myIdx]._ladderpoint;
					if( _main.PreRankpointLadder < _main.LoseRankpointLadder )
					{
						_main.LoseRankpointLadder = _main.PreRankpointLadder;
					}
					lpLabel.text = string.Format( "-{0}{1}" , _main.LoseRankpointLadder.ToString( "N0", ResourceManager.GetCultureInfo() ), StringManager.Instance().GetString("s2888") );

					// 패배시 손실 랭크 포인트가 0 이상이면 랭크도전 보호 방패 사용 버튼을 보여준다.
					if( 0L < _main.LoseRankpointLadder )
					{
						// Searched recursively; the button stays inactive unless a positive loss
						// was computed above.
						Transform tfLp = util.FindChildRecursive( this.gameObject.transform, "btn_lp", false );
						if(tfLp != null)
						{
							tfLp.gameObject.SetActive(true);
							// A new trigger is added to the button; clicking it calls RankShield
							// by name.
							UIEventTrigger eventRankStart = tfLp.gameObject.AddComponent<UIEventTrigger>();
							EventDelegate buttonRankStart = new EventDelegate();
							buttonRankStart.Set( this, "RankShield" );
							eventRankStart.onClick.Add( buttonRankStart );
						}
					}
				}
			}
		}

		// Shown only when not observing and the mode is tournament, league tournament, guild match
		// or free.
		GameObject goNoneLp = util.Find( this.gameObject, "item_flag/item/03/lp/02", true );
		if( goNoneLp != null )
		{
			goNoneLp.SetActive( false );
			
			if( !GameGlobal.Instance().isObserverMode )
			{
				if( PlayTypeHelper.Instance().IsPlayTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) || 
					PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) ||
					PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) ||
					PlayTypeHelper.Instance().IsPlayTypeFree( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
				{
					goNoneLp.SetActive( true );
				}
			}
		}

		// Shown only when this player's result carries the day-map buff; the localizer, when
		// present, receives the current day-map mission value.
		GameObject goDayMapBuff = util.Find(this.gameObject, "reward/03/daily_buff_label", true);
		if( goDayMapBuff != null  )
		{
            if (_resultInfoList[_myIdx]._isDayMapBuff)
            {
                goDayMapBuff.SetActive(true);
                var mojitoLocalize = util.GetComponent<MojitoLocalize>(goDayMapBuff);
                if(mojitoLocalize != null)
                    mojitoLocalize.Set(GameGlobal.Instance()._dayMapMissionValue);
            }
            else
            {
                goDayMapBuff.SetActive(false);
            }
        }

		GameObject goBankruptCause = util.Find( this.gameObject, "popup_lose_cause", false );
		if( goBankruptCause != null )
		{
			// Hidden here for every mode; only the loss path of the normal-mode branch below can
			// fill it and call Show on it.
			goBankruptCause.SetActive( false );
		}

		// Three paths follow: tournament, league tournament or observing fills both player widgets
		// with no animation wait; free mode only plays the win or lose animation; every other mode
		// shows the full reward breakdown.
		if( PlayTypeHelper.Instance().IsPlayTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) ||
			GameGlobal.Instance().isObserverMode ||
			PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
		{
			// Flags the host that the observed game has finished.
			_main._isObserveFinish = true;

			for( int i=0; i<_resultInfoList.Length; ++i )
			{
				if (_resultInfoList[i]._playerId == -1)
				{
					continue;
				}

				GamePlayer player = _main.GetPlayInfo( _resultInfoList[i]._playerId );

				GameObject goPlayerWidget = null;
				// Each entry writes into player_01 if it won and player_02 otherwise, so each
				// widget ends up with the labels of the last entry in the array with that result.
				if( _resultInfoList[i]._isWin )
				{
					goPlayerWidget = util.Find( this.gameObject, "player_01", false );
				}
				else
				{
					goPlayerWidget = util.Find( this.gameObject, "player_02", false );
				}

				GameObject goCharPivot = util.Find( goPlayerWidget, "char_pivot", false );
				// Adds a large character model under the widget's char_pivot, using the character
				// item ID from the player's equipment.
				GUICharacterLargePrefab.Create( player.EquipInfo.character.iteminfo_char_ID, goCharPivot.transform );
				UILabel label = util.Find( goPlayerWidget, "text_player_name", false ).GetComponent<UILabel>();
				label.text = player.NickName();
				label.UseArial = StringManager.Instance().IsExistMismatchedLanguage(player.NickName());

				// The guild name arrives as bytes; it is shown in parentheses only when GuildSeq
				// is positive and the decoded name is not empty, otherwise the guild_name object
				// is hidden.
				string guildName = Utility.ByteToString( player.GuildName );
				if( 0 < player.GuildSeq && !string.IsNullOrEmpty( guildName ) )
				{
					UILabel guildLabel = util.Find( goPlayerWidget, "guild_name", false ).GetComponent<UILabel>();
					guildLabel.text = string.Format( "({0})", guildName );
					guildLabel.UseArial = StringManager.Instance().IsExistMismatchedLanguage(guildName);

				}
				else
				{
					util.Find( goPlayerWidget, "guild_name", false ).SetActive( false );
				}
			}

		}
		else if( PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) )
		{
			if( _resultInfoList[_myIdx]._isWin )
			{
				// Free mode shows no rewards; the coroutine only waits for the matching animation
				// before wiring the buttons.
				yield return StartCoroutine( util.WaitAnimation( this.gameObject.GetComponent<Animation>(), "ingame_result_win_popup" ) );
			}
			else
			{
				yield return StartCoroutine( util.WaitAnimation( this.gameObject.GetComponent<Animation>(), "ingame_result_lose_popup" ) );
			}
		}
		else
		{
			GameObject goGuildIcon = util.Find( this.gameObject, "reward/guild/icon", false );
			GameObject goNoGuild = util.Find( this.gameObject, "reward/guild/no_guild", false );
			// A nonzero OwnerGuildSeq shows the guild icon; a missing owner info record swaps it
			// back to the no-guild object with an error string.
			if( GameGlobal.Instance().OwnerGuildSeq != 0 )
			{
				goGuildIcon.SetActive( true );
				goNoGuild.SetActive( false );

				if( GuildManager.instance._ownerInfo == null )
				{
					goGuildIcon.SetActive( false );
					goNoGuild.SetActive( true );
					util.GetComponent<UILabel>( goNoGuild, "text" ).text = StringManager.Instance().GetString( "ERROR_GUILD_INFO_IS_FAIL" );
				}
				else if( GuildManager.instance.ProcessIsGuildActivityPossible( false ) )
				{
					// Emblem points are the GAME_PLAY common reward's charge points plus the guild
					// skin's emblem bonus, for example 10 + 5 = 15.
					GUILD_COMMON_REWARD commonReward = DataManager.instance._guildCommonRewardList.Find( x => x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GAME_PLAY );
					GamePlayer myPlayer = _main.GetPlayInfo( _resultInfoList[_myIdx]._playerId );
					int skinBonus = DataManager.instance.GetGuildSkinAbilityValue( myPlayer.GuildInfo.guildSkinID, (int)Define.ABILITY_TYPE.ABILITY_GUILD_SKIN_INCREASE_EMBLEM );
					long emblemPoint = commonReward.emblemChargePoint + skinBonus;

					// With positive guild EXP, row 01 shows this game's guild EXP and the play
					// count against entry 17 of the global data list; without it, row 01 is hidden
					// and only the emblem value is set.
					if( commonReward.exp > 0 )
					{
						util.Find( this.gameObject, "reward/guild/icon/01", false ).SetActive( true );
						util.GetComponent<UILabel>( this.gameObject, "reward/guild/icon/01/text" ).text =
							string.Format( StringManager.Instance().GetString("p_EXP"), _resultInfoList[_myIdx]._guildExpValue ) +
							string.Format( " ({0}/{1})", _resultInfoList[_myIdx]._guildExp_PlayCount, DataManager.instance._globalDataList[17].value );
						util.GetComponent<UILabel>( this.gameObject, "reward/guild/icon/03/text" ).text = emblemPoint.ToString();
					}
					else
					{
						util.Find( this.gameObject, "reward/guild/icon/01", false ).SetActive( false );
						util.GetComponent<UILabel>( this.gameObject, "reward/guild/icon/03/text" ).text = emblemPoint.ToString();
					}
				}
				else
				{
					// When guild activity is not possible yet, both reward labels show the same
					// join-time notice instead of numbers.
					util.GetComponent<UILabel>( this.gameObject, "reward/guild/icon/01/text" ).text = StringManager.Instance().GetString( "s_guild_check_jointime" );
					util.GetComponent<UILabel>( this.gameObject, "reward/guild/icon/03/text" ).text = StringManager.Instance().GetString( "s_guild_check_jointime" );
				}
			}
			else
			{
				goGuildIcon.SetActive( false );
				goNoGuild.SetActive( true );
			}

			// Defaults to text_money; a siege win swaps it for the siege frame's label before the
			// count-up starts.
			UILabel moneyLabel = util.FindChildRecursive(this.gameObject.transform, "text_money", false).gameObject.GetComponent<UILabel>();
			bool isSiege = PlayTypeHelper.Instance().IsPlaySiege( GameGlobal.Instance().currentGradeType );
			if (_resultInfoList[_myIdx]._isWin)
			{
				if (isSiege)
				{
					moneyLabel = util.GetComponent<UILabel>(this.gameObject, "frame_win_siege/text_money_siege");
				}

				// Animates the label from 0 up to this game's money gain, the current joy minus
				// the original joy.
				StartCoroutine(util.ChangeNumberLabel(moneyLabel, 0, (_resultInfoList[_myIdx]._currentJoy - _resultInfoList[_myIdx]._originalJoy), 3, true, true));

				// In team modes, the loan text shows the _bettingJoy of the first teammate found,
				// skipping empty slots and the local player; it stays 0 when no teammate is found.
				if( PlayTypeHelper.Instance().IsPlayTypeTeam( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
				{
					GameObject goLoan = util.Find( this.gameObject, "text_loan_player", false );
					goLoan.SetActive( true );

					long amountLoan = 0;
					for( int i=0; i<_resultInfoList.Length; ++i )
					{
						if (_resultInfoList[i]._playerId == -1)
						{
							continue;
						}

						if( _resultInfoList[i]._playerId == _main.CurrentMyPlayerID )
						{
							continue;
						}
						
						if( _main.IsSameTeam( _resultInfoList[i]._playerId, _main.CurrentMyPlayerID ) )
						{
							amountLoan = _resultInfoList[i]._bettingJoy;
							break;
						}
					}

					goLoan.GetComponent<UILabel>().text = string.Format( StringManager.Instance().GetString( "s1437" ), StringManager.Instance().GetStringFromMoney( amountLoan ) );
				}
				else
				{
					// Transform.Find checks direct children only, so text_loan_player has to sit
					// directly under the popup root.
					this.gameObject.transform.Find("text_loan_player").gameObject.SetActive(false);
				}


				GameObject goReward = null;
				GameObject goExp = null;
				// 길드 전
				if(PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
				{
					// In a guild match, EXP moves to the reward/01 icon and guild points use
					// reward/guild/icon/02; the team buff label appears only in team play.
					goExp = util.Find(this.gameObject, "reward/01/icon_EXP", false);
					util.Find( goExp, "text", false ).GetComponent<UILabel>().text = string.Format( StringManager.Instance().GetString("p_EXP"), _resultInfoList[_myIdx]._exp );
					goExp.SetActive(true);

					goReward = util.Find(this.gameObject, "reward/guild/icon/02", false);
					goReward.SetActive(true);

					var icon = util.Find( goReward, "icon_guild_point", false );
					if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						icon.SetActive(true);

						util.Find( icon, "buff/text_guild_point", false ).GetComponent<UILabel>().text = 
							string.Format(StringManager.Instance().GetString("INGAME_GuildBuff"), DataManager.instance.GetGuildTeamPlayBonusPoint());
					}
					else
					{
						icon.SetActive(false);
					}
						
					util.Find( goReward, "text", false ).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_resultInfoList[_myIdx]._guildPoint);

					SetDropItemInfoUI();
				}
				else
				{
					// Outside guild matches the guild-point row is hidden and only EXP is shown in
					// reward/01.
					util.Find(this.gameObject, "reward/guild/icon/02", false).SetActive(false);

					goReward = util.Find(this.gameObject, "reward/01/icon_EXP", false);
					goReward.SetActive(true);
					util.Find( goReward, "text", false ).GetComponent<UILabel>().text = string.Format( StringManager.Instance().GetString("p_EXP"), _resultInfoList[_myIdx]._exp );

					SetDropItemInfoUI();
				}
				
				// 승리 팝업 연출
				util.Find(this.gameObject, "frame_win", false).SetActive(!isSiege);
				util.Find(this.gameObject, "frame_win_siege", false).SetActive(isSiege);
				if (isSiege)
				{
					// Integer division of the money gain by the per-joy rate, floored at 0; for
					// example a gain of 2500 at 1000 per point gives 2, and a loss gives 0.
					long earnScore = System.Math.Max(0, (_resultInfoList[_myIdx]._currentJoy - _resultInfoList[_myIdx]._originalJoy) / DataManager.instance._siegeMatchInfo.matching_win_point_per_joy);
					long matchScore = DataManager.instance._siegeMatchInfo.matching_success_point;
					long streak = 0;

					if (SiegeManager.instance._curOfficeData != null)
					{
						// Takes this account's match record with the latest game_start_time; a
						// streak bonus applies only when that record has win == 1.
						var recentMatchRecord = SiegeManager.instance._curOfficeData._lstMatchRecord
							.Where(x => x.user_seq == GameGlobal.Instance()._account_Seq)
							.OrderByDescending(x => x.game_start_time).FirstOrDefault();
						if (recentMatchRecord != null && recentMatchRecord.win == 1)
						{
							streak = DataManager.instance._siegeMatchInfo.matching_win_streak_point_per_game;
						}
					}

					util.GetComponent<UILabel>(this.gameObject, "frame_win_siege/siege/siege_point/label").text = StringManager.Instance().GetStringThousandMarking(earnScore);
					util.GetComponent<UILabel>(this.gameObject, "frame_win_siege/siege/siege_point_match_score/label").text = StringManager.Instance().GetStringThousandMarking(matchScore);
					util.GetComponent<UILabel>(this.gameObject, "frame_win_siege/siege/siege_point_continuous/label").text = StringManager.Instance().GetStringThousandMarking(streak);
					// The streak line is hidden when no streak bonus applies.
					util.GetComponent<UILabel>(this.gameObject, "frame_win_siege/siege/siege_point_continuous/label").gameObject.SetActive(streak > 0);
				}
				yield return StartCoroutine( util.WaitAnimation( this.gameObject.GetComponent<Animation>(), "ingame_result_win_popup" ) );
			}
			else
			{
				// A loss sets the signed money change directly with no count-up, and hides the
				// guild-point row.
				moneyLabel.text = StringManager.Instance().GetStringFromMoney(_resultInfoList[_myIdx]._currentJoy - _resultInfoList[_myIdx]._originalJoy, true);
				util.Find(this.gameObject, "reward/guild/icon/02", false).SetActive(false);

				int exp = _resultInfoList[_myIdx]._exp;
				GameObject exp_text = util.Find( this.gameObject, "reward/01/icon_EXP/text", false );
				exp_text.GetComponent<UILabel>().text = string.Format( StringManager.Instance().GetString("p_EXP"), exp );

				SetDropItemInfoUI();

				yield return StartCoroutine( util.WaitAnimation( this.gameObject.GetComponent<Animation>(), "ingame_result_lose_popup" ) );
			}

			// 파산 원인
			if( !_resultInfoList[_myIdx]._isWin )
			{
				if( goBankruptCause != null )
				{
					if( !GameGlobal.Instance().isObserverMode && !PlayTypeHelper.Instance().IsPlayTypeFree( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) && 
					   !PlayTypeHelper.Instance().IsPlayTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) &&
					   !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
					{
						if (_main._popupBankruptCause != null)
						{
							// The host's own bankrupt-cause popup is given -1, -1 before the copy
							// inside this result popup is filled from the player's BankruptCause
							// and BankruptCauseID.
							_main._popupBankruptCause.Show(-1, -1);
						}
						// Reuses an existing component on the object, or adds one on first use.
						popup_bankrupt_cause cb = goBankruptCause.GetOrAddComponent<popup_bankrupt_cause>();
						cb.Show( _main.GetPlayer( _resultInfoList[_myIdx]._playerId ).BankruptCause , _main.GetPlayer( _resultInfoList[_myIdx]._playerId ).BankruptCauseID );
					}
				}
			}

			// Started after the popup animation has finished and not awaited, so the buttons below
			// are wired while the item animation plays.
			if( _resultInfoList[_myIdx]._isWin )
			{
				this.gameObject.GetComponent<Animation>().Play("ingame_result_win_item");
			}
			else
			{
				this.gameObject.GetComponent<Animation>().Play("ingame_result_lose_item");
			}
		}

		// 결과 팝업을 누르면 꺼진다.

		UIEventTrigger eventTrigger2 = this.gameObject.AddComponent<UIEventTrigger>();
		EventDelegate buttonEvent2 = new EventDelegate();
		buttonEvent2.Set( this, "Close" );
		// Fills the single parameter slot of the delegate bound by name, which matches
		// Close(GameObject).
		buttonEvent2.parameters[0] = util.MakeParameter( this.gameObject, typeof(GameObject) );
		eventTrigger2.onClick.Add( buttonEvent2 );
		
		Transform tf = util.FindChildRecursive( this.gameObject.transform, "btn_share", false );
		if (tf != null )
		{
			UIEventTrigger eventTrigger = tf.gameObject.AddComponent<UIEventTrigger>();
			EventDelegate buttonEvent = new EventDelegate();
			buttonEvent.Set(this, "Share");
			// Share receives the popup root as its parameter.
			buttonEvent.parameters[0] = util.MakeParameter(this.gameObject, typeof(GameObject));
			eventTrigger.onClick.Add(buttonEvent);
		}

		// The quick-start button is activated only if it exists, and its handler takes no
		// parameter.
		tf = util.FindChildRecursive( this.gameObject.transform, "btn_quick_start", false );
		if( tf != null )
		{
			tf.gameObject.SetActive( true );
			UIEventTrigger eventTrigger = tf.gameObject.AddComponent<UIEventTrigger>();
			EventDelegate buttonEvent = new EventDelegate();
			buttonEvent.Set( this, "QuickStart" );
			eventTrigger.onClick.Add( buttonEvent );
		}

		// The back button routes to the same Close call with the same GameObject argument as the
		// popup click.
		BackButtonController.instance.AddComponentEvent( this, "Close", 0, util.MakeParameter( this.gameObject, typeof(GameObject) ) );

		// The win_key object, when present, is always hidden on the result screen.
		GameObject goWinKey = util.Find( this.gameObject, "win_key", true );
		if( goWinKey != null )
		{
			goWinKey.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the three drop slots named 01 to 03: each slot is hidden first, each entry with a
	/// nonzero itemType is shown in the slot at its own index, and then a positive drop reward
	/// value takes the slot at index drop_itemCount. For example, two items at indices 0 and 1 give
	/// a count of 2, so the reward goes into slot 03. _gainDropItem needs at least three entries.
	/// </summary>
	void SetDropItemInfoUI()
	{
		GameObject goDropItem = util.Find(base.gameObject, "reward/03/drop_item", false);
		UIGrid grid = goDropItem.GetComponent<UIGrid>();
		GameObject[] goItems = new GameObject[3];
		for (int i = 0; i < 3; i++){
			goItems[i] = util.Find(goDropItem, string.Format( "0{0}" , i+1), false);
            goItems[i].SetActive(false);
        }

		int drop_itemCount = 0;
		for (int i = 0; i < 3; i++ )
		{
			ITEM_BASE dropItem = _resultInfoList[_myIdx]._gainDropItem[i];
			if (dropItem.itemType == 0)
				continue;

			goItems[i].SetActive(true);
			drop_itemCount++;
			SetDropItemInfo( goItems[i], dropItem.itemType, dropItem.itemInfoID, dropItem.itemValue );
		}

		if (drop_itemCount < 3 && _resultInfoList[_myIdx]._gainDropRewardValue > 0)
		{
			goItems[drop_itemCount].SetActive(true);
			// The reward value is shown with item type 28 and item ID -1 rather than a real item
			// entry.
			SetDropItemInfo(goItems[drop_itemCount], 28, -1, _resultInfoList[_myIdx]._gainDropRewardValue);
		}
		// Lays the grid out again after slots were switched on or off.
		grid.Reposition();
	}

	/// <summary>
	/// Sets the slot's icon texture from the item type and ID, and its text from the localized
	/// count string for that type, count and ID.
	/// </summary>
	void SetDropItemInfo(GameObject item, int item_type, int item_id, long item_count)
	{
		UITexture itemIcon = util.Find(item, "icon", false).GetComponent<UITexture>();
		string icon_path = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)item_type, item_id);
		UtilForNGUI.SetTexture2(itemIcon, icon_path);

		UILabel itemValue = util.Find(item, "text", false).GetComponent<UILabel>();
		string itemValue_String = StringManager.Instance().GetItemCountString((Define.ITEM_TYPE)item_type, item_count, item_id, true);
		itemValue.text = itemValue_String;
	}

	public void Close( GameObject obj )
	{
		// 관전모드 인게임에서 시즌 보상 받기 요청 날린다;
		if (GameGlobal.Instance().isObserverMode)
		{
			if (GameGlobal.Instance()._observeTournamentID > 0)
			{
				NetworkProcess.Instance().Send_CG_HALL_OF_FAME_REWARD( GameGlobal.Instance()._account_Seq,  GameGlobal.Instance()._observeTournamentID);
			}

			_main.OnExit( false );
			return;
		}

		_main.ActiveBaseUI( true );

		// 로비로 돌아가면 room 인원 정보를 갱신한다. playType변수저장
		int save_playType = GameGlobal.Instance().RoomInfo.playType;   
		// The branches below use save_playType, read before OutMatchRoom, rather than reading
		// RoomInfo again.
		GameGlobal.Instance().OutMatchRoom();

		// Object names are checked first; Show always passes the popup's own GameObject, so these
		// branches are taken only if the popup object has one of these names.
		if ( obj.name == "character" )
		{
			GameGlobal.Instance().ChangeScene (GameGlobal.SCENE.SCENE_CHARACTER, false, false, false);
		}
		else if ( obj.name == "dice" )
		{
			GameGlobal.Instance().ChangeScene (GameGlobal.SCENE.SCENE_DICE, false, false, false);
		}
		else if ( obj.name == "skillcard" )
		{
			GameGlobal.Instance().ChangeScene (GameGlobal.SCENE.SCENE_SKILL, false, false, false);
		}
		else if ( PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE) save_playType) )
		{
			// With no tournament info, or while observing, the game goes to the lobby; otherwise
			// only the group match-table request is sent here, with no scene change.
			if ( GameGlobal.Instance().isObserverMode || GameGlobal.Instance().tournamentInfo.info == null )
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
			}
			else
			{
				NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
			}
		}
		else if( PlayTypeHelper.Instance().IsPlayLeagueTournamentMode( (Define.PLAY_TYPE)save_playType ) )
		{
			// Without league info, or while observing, the stage's match table is requested and
			// the lobby is loaded; otherwise the lobby is loaded only if the my-player request
			// returns false.
			if( GameGlobal.Instance().isObserverMode || GameGlobal.Instance()._leagueTournamentInfo.info == null )
			{
				NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO( GameGlobal.Instance()._leagueTournamentInfo.stage );

				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
			}
			else
			{
				if( !NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_MY_PLAYER() )
				{
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
				}
			}
		}
		else if(PlayTypeHelper.Instance().IsPlaySiege((Define.PLAY_TYPE)save_playType))
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_SIEGE, false, false, false);
		}
		else
		{
			GameGlobal.Instance().ChangeScene (GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
		}

		// Deactivating hides the popup at once, because Destroy only removes the object at the end
		// of the frame.
		gameObject.SetActive( false );
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Sets the share title sprite to ingame_img_title followed by the upper-cased language code,
	/// for example ingame_img_title_EN for "en". It then passes the game_of_dice subtree and the
	/// capture-reward object to ShareController with the battle-result reward type.
	/// </summary>
	public void Share( GameObject obj )
	{
		MLog.Log("Share Click");
		Transform foundItem = util.FindChildRecursive(base.gameObject.transform, "game_of_dice", false);
		string m_Lang = ResourceManager.GetLanguage( ResourceManager.LangType );
		foundItem.Find( "img_title" ).GetComponent<UISprite>().spriteName = string.Format( "{0}_{1}", "ingame_img_title", m_Lang.ToUpper() );
		ShareController.instance.Share( foundItem, SNS_REWARD_TYPE.SNS_REWARD_BATTLE_RESULT, util.Find( base.gameObject, "btn_share/cpature_reward", false ) );
	}

	public void QuickStart()
	{
		MLog.Log("QuickStart Click");

		// 보유 돈 조건, 파산한 케이스 체크.
		if( !util.CanQuickMatch( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, _resultInfoList[_myIdx]._currentJoy, _resultInfoList[_myIdx]._isWin ) )
		{
			POPUP_common_popup_resize_toast pc = _main.GetComponentInChildren<POPUP_common_popup_resize_toast>();
			if( pc == null )
			{
				GameObject go = PopupManager.ShowPopupEx( new PopupInfo() { popupType = PopupManager.POPUPTYPE.TOAST, isLock = false } );
				pc = go.GetComponent<POPUP_common_popup_resize_toast>();
			}

			if( pc != null )
			{
				// Team modes get their own message, then guild matches, and every other mode gets
				// the generic message.
				if( PlayTypeHelper.Instance().IsPlayTypeTeam( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) )
				{
					pc.Show( StringManager.Instance().GetString( "QUICK_MATCH_IMPOSSIBLE2" ), POPUP_common_popup_resize_toast.TYPE.COMMON );
				}
				else if(PlayTypeHelper.Instance().IsGuildMatch((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
				{
					pc.Show(StringManager.Instance().GetString("QUICK_MATCH_IMPOSSIBLE_GUILD"), POPUP_common_popup_resize_toast.TYPE.COMMON);
				}
				else
				{
					pc.Show( StringManager.Instance().GetString( "QUICK_MATCH_IMPOSSIBLE" ), POPUP_common_popup_resize_toast.TYPE.COMMON );
				}
			}

			return;
		}

		// Opens the quick-start popup with the player's money after the game.
		_main.ShowQuickStartPopup( false, _resultInfoList[_myIdx]._currentJoy );
	}

	/// <summary>
	/// Bound only to btn_lp, which Show enables after a loss with a positive ladder-point loss.
	/// </summary>
	public void RankShield()
	{
		_main.InGamePopupManager.Show( INGAME_POPUP_TYPE.RANK_SHIELD );
	}
}
