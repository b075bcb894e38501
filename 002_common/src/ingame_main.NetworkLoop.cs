/*
 * Runs the client side of the in-game server feed as one long coroutine: it takes one queued
 * server packet at a time from _packetQueue and updates players, blocks, buffs, charms and HUD for
 * that packet's type. Cases that yield on animations, delays or awaited coroutines hold back every
 * later packet until their presentation ends, while cases that only call StartCoroutine let the
 * next packet run at once. Some cases defer their effect through AddBlockAction, handing a packet
 * and a handler to run later against a block and player. Cases share state such as CurTurnPhase,
 * IsPausedTurn, Time.timeScale, _curDirectionPlayCount, _curMiniBattle and _attachCharmBlockMap,
 * and later packets read what earlier ones set. The loop ends by clearing the queue once the
 * current scene is no longer the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// Consumes _packetQueue for the life of the game scene, one packet per pass, so the order in
	/// which packets are enqueued is the order in which their effects happen. The coroutine ends
	/// only through the yield break taken when the scene changes.
	/// </summary>
	private IEnumerator NetworkLoop()
	{
		// Infinite on purpose: the only exit is the yield break below, so the coroutine lasts
		// exactly as long as the game scene does.
		while (true)
		{
			// An empty queue is polled every 0.1 seconds by the else branch at the bottom rather
			// than every frame.
			if (_packetQueue.Count > 0)
			{
				// The scene is checked before any dequeue, so packets that arrive after leaving
				// the game scene are thrown away instead of acting on torn-down objects.
				if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
				{
					_packetQueue.Clear();
					yield break;
				}
				else
				{
					PACKET_GAME_BASE packet = _packetQueue.Dequeue();
					// Observer mode replays packets in step with game time: each packet is held
					// until the local clock reaches the time stamped on it.
					if (GameGlobal.Instance().isObserverMode)
					{
						// The stamp is in milliseconds and the clock in seconds, hence the factor
						// of 1000. A packet stamped 12500 waits until ElapsedTimeSinceGameStart
						// reaches 12.5, checked every 0.1 seconds, so playback can run up to about
						// 0.1 seconds late.
						while (ElapsedTimeSinceGameStart * 1000f < packet.elapsedTimeSinceGameStart)
						{
							yield return new WaitForSeconds(0.1f);
						}
					}
					// Values with no matching case fall through to the default branch, which only
					// logs an error and moves on to the next packet.
					Packet_GC.PACKET_GC packetType = (Packet_GC.PACKET_GC)packet.type;
					switch (packetType)
					{
					case Packet_GC.PACKET_GC.GC_APPLY_START_ITEM:
					{
						// Resources are unloaded and a garbage collection is forced right at game
						// start, before any in-game effects are loaded, so the pause lands during
						// setup rather than during play.
						ResourceManager.Unload(false);
						System.GC.Collect();
						_isGameStart = true;
						_goWaitingOtherPlayerPopup.SetActive(false);
						P_GC_APPLY_START_ITEM applyStartItem = packet as P_GC_APPLY_START_ITEM;
						// The wait further down compares this counter with _players.Count, so it
						// must start at zero before the per-player ApplyStartItem coroutines are
						// launched.
						_applyStartItemCount = 0;
						Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
						// Regular matches play the HUD money animation and wait for it; tournament
						// and league tournament matches instead show the turn money panel with a
						// title and hide its number.
						if (!PlayTypeHelper.Instance().IsPlayTournamentMode(playType) && !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
						{
							yield return StartCoroutine(PlayHudMoneyAnimation());
						}
						else
						{
							_goTurnMoneyInfo.SetActive(true);
							MojitoLocalize timeText = util.GetComponent<MojitoLocalize>(_goTurnMoneyInfo, "txt_type_default/txt_time", false);
							if (timeText != null)
							{
								// The default title is set first and the branches below overwrite
								// it for league tournaments or observed siege games; any other
								// tournament keeps this default.
								timeText.SetText(StringManager.Instance().GetString("s3392", null));
								if (PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
								{
									timeText.SetText(StringManager.Instance().GetString("s3392", null));
								}
								else if (PlayTypeHelper.Instance().IsPlaySiege(playType) && GameGlobal.Instance().isObserverMode)
								{
									timeText.SetText(StringManager.Instance().GetString("siege_title", null));
								}
							}
							GameObject numObject = util.Find(_goTurnMoneyInfo, "txt_type_default/txt_num", false);
							if (numObject != null)
							{
								numObject.SetActive(false);
							}
						}
						foreach (KeyValuePair<long, Player> pair in _players)
						{
							Player player = pair.Value;
							GamePlayer playInfo = GetPlayInfo(player.AccountId());
							// Each player reads the four start-item values from the row of the
							// two-dimensional startItemValue array that matches its slot; a player
							// in slot 2 gets [2,0] through [2,3].
							int[] itemValues = new int[4];
							for (int i = 0; i < 4; i++)
							{
								itemValues[i] = applyStartItem.startItemValue[playInfo.SlotIndex, i];
							}
							// All players' start items are applied at the same time; completion is
							// tracked through _applyStartItemCount rather than by waiting on each
							// coroutine.
							StartCoroutine(ApplyStartItem(player, itemValues));
						}
						// Checks once per frame until the counter equals the number of players, so
						// the code below runs only after every player's start items have been
						// applied.
						while (_applyStartItemCount != _players.Count)
						{
							yield return null;
						}
						// Hello balloons are skipped while story mode is playing.
						if (!StorymodeManager.Instance._isPlaying)
						{
							foreach (KeyValuePair<long, Player> pair in _players)
							{
								StartCoroutine(ShowEmotionBalloon(pair.Value.AccountId(), EMOTION_TYPE.ET_HELLO, string.Empty, 0, true));
							}
						}
						// The order is fixed: today's skill card, then the map ability start
						// direction, and only after both does the client send READY_OK, so the
						// server hears ready only once the whole opening presentation is done.
						yield return StartCoroutine(ApplyTodaySkillCard(applyStartItem));
						yield return StartCoroutine(PlayMapAbilityStartDirection());
						NetworkProcess.Instance().Send_CG_READY_OK();
						break;
					}
					// Begins a new turn. It resets the turn phase and pause flag that later
					// packets read, moves turn ownership in both turn and dice controls, and
					// handles the auto-play-off recovery check.
					case Packet_GC.PACKET_GC.GC_GIVE_TURN:
					{
						P_GC_GIVE_TURN giveTurn = packet as P_GC_GIVE_TURN;
						// BEFORE_SKILL_PHASE is what GC_MOVE_MONEY tests to decide whether a money
						// move belongs to a draw and gets draw effects.
						CurTurnPhase = TURN_PHASE.BEFORE_SKILL_PHASE;
						IsPausedTurn = true;
						// A time scale of 5 is set by GC_AUTO_PLAY when auto play was turned on by
						// the application pausing. It drops back to normal speed once this
						// packet's cycle and target player match the server's current cycle and
						// player, that is, once the fast-forward has caught up.
						if (Time.timeScale == 5f && _serverRemainedCycle == giveTurn.remainedCycle && _serverCurPlayerID == giveTurn.toId)
						{
							Time.timeScale = 1f;
						}
						// Observers skip all of this local-player UI. For a player, the
						// dice-driven toll view is reset for everyone and turned back on only when
						// the turn is theirs.
						if (!GameGlobal.Instance().isObserverMode)
						{
							ShowBlockTollUIByDice(false);
							IsShowBlockTollUIByDice = false;
							if (CurrentMyPlayerID == giveTurn.toId)
							{
								IsShowBlockTollUIByDice = true;
								ShowBlockTollUI(false);
								UIBtnToggleTolls.isEnabled = true;
								// An open betting help popup is cancelled at the start of the
								// local player's turn so it does not cover turn controls.
								if (InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.BETTING_HELP)
								{
									popup_base helpPopup = InGamePopupManager.CurPopupObject.GetComponent<popup_base>();
									helpPopup.Cancel();
								}
								StartCoroutine(ShowEmoticonSelect(false));
							}
						}
						if (StorymodeManager.Instance._isPlaying)
						{
							int equipId = StorymodeManager.Instance.GetAiUserEquipID(giveTurn.toId);
							StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.GIVE_TURN, new object[] { equipId, giveTurn.remainedCycle });
						}
						// Character positions are sorted first, then turn control and dice control
						// switch from playerID to toId with the dice data carried in the packet.
						SortCharacterPos(giveTurn.toId);
						_turnControl.ChangeTurn(giveTurn.playerID, giveTurn.toId);
						_diceControl.ChangeTurn(giveTurn.playerID, giveTurn.toId, giveTurn.diceId, giveTurn.diceNum, giveTurn.enableSecondDice);
						// The previous holder loses the turn before the new holder gets it. When
						// playerID equals toId this is the same Player object, and the order makes
						// GetTurn the final state.
						Player turnPlayer = _players[giveTurn.playerID];
						turnPlayer.LostTurn();
						turnPlayer = _players[giveTurn.toId];
						turnPlayer.GetTurn();
						// The new holder starts paused; a later GC_PAUSE_TURN with bIs false
						// releases it.
						turnPlayer.PauseTurn(true);
						// The first-turn double dice alert shows once; the flag is cleared so
						// later turns do not repeat it.
						if (turnPlayer.DoubleDiceAtFirstTurn)
						{
							GetCharAlert(giveTurn.toId).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_INSTANCES_DOUBLE_DICE", 0);
							turnPlayer.DoubleDiceAtFirstTurn = false;
						}
						CalcBuffTurnCount(giveTurn.playerID, giveTurn.toId);
						StartCoroutine(_gameStatusAlert.ChangeTurn(giveTurn.remainedCycle));
						if (_miniBattleMultiple != null)
						{
							_miniBattleMultiple.SetMultiplyValue(giveTurn.curMiniBattleMultiplyValue);
						}
						// Auto-play-off recovery. _autoPlayOffCalledTurn holds the remaining-cycle
						// value at which auto play was asked to turn off, and GC_AUTO_PLAY resets
						// it to -1 once off is confirmed.
						if (IsAutoPlay && _autoPlayOffCalledTurn != -1)
						{
							// Remaining cycles count down, so the difference is how many cycles
							// passed since the request. With a request at 20, a turn at 19 gives 1
							// and the off request is sent again; a turn at 18 gives 2 and the
							// client shows the reconnect alert and disconnects after 2 seconds.
							if (_autoPlayOffCalledTurn - giveTurn.remainedCycle < 2)
							{
								if (!UseDummyServer)
								{
									NetworkProcess.Instance().Send_CG_AUTO_PLAY(giveTurn.remainedCycle, false);
								}
							}
							else
							{
								GameObject reconnectAlert = util.Find(_uiBtnStopAutoPlay, "main/alert_reconnect", false);
								reconnectAlert.SetActive(true);
								reconnectAlert.GetComponent<Animation>().Play("ingame_alert_in");
								yield return new WaitForSeconds(2f);
								NetworkProcess.Instance().DoDisconnect(true);
							}
						}
						// The in-turn character animation plays only when the turn passes to a
						// different player.
						if (giveTurn.playerID != giveTurn.toId)
						{
							StartCoroutine(PlayCharAnimation(giveTurn.toId, "in_turn", true));
						}
						// Buff visuals for the new turn holder: some buff types suppress the
						// camera zoom, while long jump and power-up style buffs start their own
						// effects without blocking the queue.
						BUFF_INFO buffInfo = turnPlayer.GetBuffInfo();
						if (IsIgnoreCameraZoomByBuff(buffInfo.buffType))
						{
							_isIgnoreCameraZoom = true;
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_LONG_JUMP)
						{
							StartCoroutine(_particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_longjump1", 0, false, false, 0f, false));
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_POWER_UP || buffInfo.buffType == BUFF_TYPE.BFT_TWO_SPA)
						{
							GamePlayer playInfo = GetPlayInfo(turnPlayer.AccountId());
							StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_PowerUp_2", 0, true, false, 0f, false));
						}
						// On map ability 5 the prison block can play a fishing animation.
						// Random.Range with ints excludes the top value, so the draw is 0 to 99
						// and fires 5 times in 100, then queues the idle loop after it.
						if (MapLogicInfo.mapAbilityID == 5)
						{
							GameObject prisonRegion = GetRegion(Block.Type.BT_PRISON);
							if (prisonRegion != null)
							{
								int chance = Random.Range(0, 100);
								if (chance < 5)
								{
									GameObject fishing = util.Find(prisonRegion, "block_ani/FISHING", false);
									fishing.GetComponent<Animation>().Play("ingame_summer_prison_fishing_random");
									fishing.GetComponent<Animation>().PlayQueued("ingame_summer_prison_fishing_idle", QueueMode.CompleteOthers);
								}
							}
						}
						// GC_SELECT_CHARM_BLOCK waits for this flag before opening the charm
						// selection for the local player, so it must be set each turn.
						_isFinishAutoGetBlockByCharmBlock = true;
						GodLib.MLog.Log(string.Format("turn from{0} to{1} total{2}", giveTurn.playerID, giveTurn.toId, _characters.Count));
						break;
					}
					case Packet_GC.PACKET_GC.GC_PAUSE_TURN:
					{
						P_GC_PAUSE_TURN pauseTurn = packet as P_GC_PAUSE_TURN;
						// IsPausedTurn mirrors the server flag. When the turn is released, skill
						// card activation is re-evaluated for the current state.
						IsPausedTurn = pauseTurn.bIs;
						Player player = _players[pauseTurn.playerID];
						player.PauseTurn(pauseTurn.bIs);
						if (!IsPausedTurn)
						{
							SkillHud.ProcessSkillCardActive();
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SKILL_STATE:
					{
						P_GC_SKILL_STATE skillState = packet as P_GC_SKILL_STATE;
						// Only the local player's own skill state is handled; observers and other
						// players' states are ignored.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == skillState.playerID)
						{
							// The recommendation step is awaited, with 3 seconds passed to it,
							// before the new state is applied, so the state change does not
							// interrupt it.
							yield return StartCoroutine(_skillCardOwnerHud.ProcessSkillCardRecommend(3f));
							_skillCardOwnerHud.ProcessSkillCardState(skillState);
							if (_uiMsgCharSkill != null && _uiMsgCharSkill.UIMsgSkillCard != null)
							{
								// Element 3 of useRestriction is the one passed to the character
								// skill card message.
								_uiMsgCharSkill.UIMsgSkillCard.SetSkillState(skillState.useRestriction[3], false);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_AUTO_PLAY:
					{
						P_GC_AUTO_PLAY autoPlay = packet as P_GC_AUTO_PLAY;
						// Auto-play packets for other players, or for anyone in observer mode,
						// change nothing here.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == autoPlay.playerID)
						{
							// The dice control's automatic throw count restarts on every auto-play
							// change for the local player.
							_diceControl.AutoThrowCount = 0;
							if (!autoPlay.on)
							{
								_autoPlayOffCalledTurn = -1;
							}
							// Turning auto play on because the app was paused runs the game at 5x
							// to catch up; turning it off restores 1x; turning it on any other way
							// leaves the time scale as it is.
							if (autoPlay.on && autoPlay.byApplicationPause)
							{
								Time.timeScale = 5f;
							}
							else if (!autoPlay.on)
							{
								Time.timeScale = 1f;
							}
							IsAutoPlay = autoPlay.on;
							StartCoroutine(ShowStopAutoPlayButton(IsAutoPlay));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_THROW_DICE:
					{
						P_GC_THROW_DICE throwDice = packet as P_GC_THROW_DICE;
						GodLib.MLog.Log("<color=#FFAAF3FF> [P_GC_THROW_DICE] curControlValue: " + throwDice.curDiceCtrlValue + " abilityValue: " + throwDice.diceCtrlAbilityValue + "</color>");
						// DICE_PHASE replaces BEFORE_SKILL_PHASE here, so money moves after this
						// point no longer get the draw effects in GC_MOVE_MONEY.
						CurTurnPhase = TURN_PHASE.DICE_PHASE;
						GamePlayer playInfo = GetPlayInfo(throwDice.playerID);
						// A throw for a player with no play info is skipped entirely, dice
						// animation included.
						if (playInfo != null)
						{
							playInfo.OnPauseTurn(true);
							if (IsShowBlockTollUIByDice)
							{
								ShowBlockTollUIByDice(false);
							}
							if (CurrentMyPlayerID == throwDice.playerID && _uiMsgScroll != null)
							{
								_uiMsgScroll.RefreshScrollState(2);
							}
							Player player = GetPlayers()[throwDice.playerID];
							BUFF_INFO buffInfo = player.GetBuffInfo();
							// For these dice-related buffs the buff icon is enlarged while the
							// dice roll.
							if (buffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE || buffInfo.buffType == BUFF_TYPE.BFT_USE_TRIPLE_DICE || buffInfo.buffType == BUFF_TYPE.BFT_HIGH_JUMP || buffInfo.buffType == BUFF_TYPE.BFT_DICECONTROL || buffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE_BUFF || buffInfo.buffType == BUFF_TYPE.BFT_SLOW_N_DECREASE_GOODS_ACTIVE_RATE)
							{
								playInfo.EnlargeBuffUI();
							}
							if (_changeSecondDicdEff != null)
							{
								_changeSecondDicdEff.SetActive(false);
							}
							// The dice animation is awaited so the following buff effects and any
							// later move packet start only after the dice have landed.
							yield return StartCoroutine(_diceControl.ThrowDice(throwDice.playerID, throwDice.throwDiceId, throwDice.dice1, throwDice.dice2, throwDice.dice3, throwDice.jump, throwDice.successControl));
							if (buffInfo.buffType == BUFF_TYPE.BFT_LONG_JUMP)
							{
								// Long jump compares the buff value with the sum of the first two
								// dice; dice3 is not counted. A value of 7 with dice 3 and 4 gives
								// 7 <= 7 and plays the second long jump effect; dice 2 and 3 give
								// 5 and play the third.
								if (buffInfo.value <= throwDice.dice1 + throwDice.dice2)
								{
									yield return StartCoroutine(_particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_longjump2", 0, true, false, 0f, false));
								}
								else
								{
									yield return StartCoroutine(_particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_longjump3", 0, true, false, 0f, false));
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_DICE_NUM)
							{
								yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_PowerUp_2", 0, true, false, 0f, false));
							}
							GodLib.MLog.Log(string.Format("throw dice user({0}) {1},{2},{3}", throwDice.playerID, throwDice.dice1, throwDice.dice2, throwDice.dice3));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_PASS_START:
					{
						P_GC_PASS_START passStart = packet as P_GC_PASS_START;
						// Block control handles the pass-start itself; this case adds the pass
						// counter and, for the local player, resets the skill card view.
						_blockControl.RecvPassStart(packet);
						_isIgnoreCameraZoom = true;
						// _countOfPassStartBlock counts start-block passes per player.
						GetPlayers()[passStart.playerID].PlayInfo._countOfPassStartBlock++;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == passStart.playerID)
						{
							_skillCardOwnerHud.ResetSkillCardViewData();
						}
						GodLib.MLog.Log("recv pass start");
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOVE_FORWARD:
					{
						P_GC_MOVE_FORWARD moveForward = packet as P_GC_MOVE_FORWARD;
						// Every forward move is wrapped in PreProcessForMove before and the
						// awaited PostProcessForMove after, whichever branch runs.
						PreProcessForMove(moveForward.playerID);
						Player player = _players[moveForward.playerID];
						GamePlayer playInfo = GetPlayInfo(moveForward.playerID);
						// Cause type 38 runs its effect alongside the move and clears it from slot
						// 0 once the move finishes.
						if (moveForward.causeType == 38)
						{
							StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_WindRun", 0, false, false, 0f, false));
							var windMove = player.MoveForward(GetDestinationBlockID(player, moveForward.step, true, moveForward.causeType), moveForward.step, moveForward.causeType);
							yield return StartCoroutine(windMove.Wait());
							playInfo.BuffEffectControl.ClearBuffEffect(0);
						}
						else
						{
							// For cause types 1054 and 1117 applied to someone other than the
							// current turn holder, a push effect plays on the next block and the
							// move starts 0.8 seconds later; cause 1071 does the same with its own
							// effect and 0.5 seconds.
							if ((moveForward.causeType == 1054 || moveForward.causeType == 1117) && _turnControl.CurrentTurnUserId() != moveForward.playerID)
							{
								Block pushBlock = GetBlock(player.CurrentBlockId());
								StartCoroutine(ShowPushEffect(moveForward.playerID, GetRegion(pushBlock.Next().Id()), "Push"));
								yield return new WaitForSeconds(0.8f);
							}
							else if (moveForward.causeType == 1071 && _turnControl.CurrentTurnUserId() != moveForward.playerID)
							{
								yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_PushOfKeroppi_2", 0, true, false, 0f, false));
								Block pushBlock = GetBlock(player.CurrentBlockId());
								StartCoroutine(ShowPushEffect(moveForward.playerID, GetRegion(pushBlock.Next().Id()), "MoveOfCinnamonroll"));
								yield return new WaitForSeconds(0.5f);
							}
							else if (moveForward.causeType == 2013)
							{
								GetCharAlert(moveForward.playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_RESCUE", 0);
							}
							Block currentBlock = GetBlock(player.CurrentBlockId());
							// On a reserve-move block the balloon flies out before the character
							// leaves. It comes back only when other non-bankrupt players remain on
							// the block: a mover sharing it with one other player gives otherCount
							// 1, so the balloon returns and idles.
							if (currentBlock.BlockType() == Block.Type.BT_RESERVE_MOVE_BLOCK)
							{
								int otherCount = 0;
								foreach (Player other in GetPlayers().Values)
								{
									if (!other.Bankruptcy && other.CurrentBlockId() == currentBlock.Id() && other.AccountId() != moveForward.playerID)
									{
										otherCount++;
									}
								}
								Animation balloon = util.GetComponent<Animation>(GetRegion(player.CurrentBlockId()), "block_ani/HOT_AIR_BALLOON", false);
								if (balloon != null)
								{
									yield return StartCoroutine(util.WaitAnimation(balloon, "ingame_adventure_balloon_out", null));
									if (otherCount > 0)
									{
										balloon.Play("ingame_adventure_balloon_in");
										balloon.PlayQueued("ingame_adventure_balloon_idle", QueueMode.CompleteOthers);
									}
								}
							}
							// The destination is worked out before the move so buff effects can
							// depend on it.
							int destination = GetDestinationBlockID(player, moveForward.step, true, moveForward.causeType);
							BUFF_INFO buffInfo = player.GetBuffInfo();
							if (buffInfo.buffType == BUFF_TYPE.BFT_ARRIVE_ENEMY_CITY || buffInfo.buffType == BUFF_TYPE.BFT_BROKEN_BREAK)
							{
								Block destinationBlock = GetBlock(destination);
								// For these buffs the effect depends on who owns the destination:
								// an empty block or one owned by the mover's team gets the _2
								// effect, an enemy block gets _1.
								if (destinationBlock.IsEmpty() || IsSameTeam(destinationBlock.Owner, moveForward.playerID))
								{
									yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_MapOfNavy_2", 0, true, false, 0f, false));
								}
								else
								{
									yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_MapOfNavy_1", 0, true, false, 0f, false));
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_FIX_POSITION)
							{
								yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_MischiefOfBatsumaru_2", 0, true, false, 0f, false));
							}
							// The move itself is awaited, so the character arrives before
							// post-processing and before the next packet.
							var move = player.MoveForward(destination, moveForward.step, moveForward.causeType);
							yield return StartCoroutine(move.Wait());
						}
						yield return StartCoroutine(PostProcessForMove(moveForward.playerID));
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOVE_BACKWARD:
					{
						P_GC_MOVE_BACKWARD moveBackward = packet as P_GC_MOVE_BACKWARD;
						// Mirrors the forward case: pre-process, the same balloon handling, the
						// move with the direction flag false, then awaited post-processing.
						PreProcessForMove(moveBackward.playerID);
						Player player = _players[moveBackward.playerID];
						Block currentBlock = GetBlock(player.CurrentBlockId());
						if (currentBlock.BlockType() == Block.Type.BT_RESERVE_MOVE_BLOCK)
						{
							int otherCount = 0;
							foreach (Player other in GetPlayers().Values)
							{
								if (!other.Bankruptcy && other.CurrentBlockId() == currentBlock.Id() && other.AccountId() != moveBackward.playerID)
								{
									otherCount++;
								}
							}
							Animation balloon = util.GetComponent<Animation>(GetRegion(player.CurrentBlockId()), "block_ani/HOT_AIR_BALLOON", false);
							if (balloon != null)
							{
								yield return StartCoroutine(util.WaitAnimation(balloon, "ingame_adventure_balloon_out", null));
								if (otherCount > 0)
								{
									balloon.Play("ingame_adventure_balloon_in");
									balloon.PlayQueued("ingame_adventure_balloon_idle", QueueMode.CompleteOthers);
								}
							}
						}
						var move = player.MoveBackward(GetDestinationBlockID(player, moveBackward.step, false, moveBackward.causeType), moveBackward.step, moveBackward.causeType);
						yield return StartCoroutine(move.Wait());
						yield return StartCoroutine(PostProcessForMove(moveBackward.playerID));
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOVE_TO_BLOCK:
					{
						P_GC_MOVE_TO_BLOCK moveToBlock = packet as P_GC_MOVE_TO_BLOCK;
						// On map abilities 6 and 8 a teleport-style move ends the skill-waiting
						// state: block info popups are re-enabled and the waiting alert cleared
						// before the move.
						if (MapLogicInfo.mapAbilityID == 6 || MapLogicInfo.mapAbilityID == 8)
						{
							IsEnablePopupBlockInfo = true;
							GetCharAlert(moveToBlock.playerID).Off("INGAME_STATUS_ALERT_SKILL_WAITING");
						}
						yield return StartCoroutine(MoveToBlock(moveToBlock));
						break;
					}
					case Packet_GC.PACKET_GC.GC_GET_BLOCK:
					{
						P_GC_GET_BLOCK getBlock = packet as P_GC_GET_BLOCK;
						Block block = GetBlock(getBlock.blockID);
						// Resort blocks are taken by block control; other blocks get owner and
						// grade set with the animated direction turned off, plus a build balloon.
						if (block.BlockType() == Block.Type.BT_RESORT)
						{
							_blockControl.RecvGetResort(getBlock.playerID, getBlock.blockID, getBlock.grade);
						}
						else
						{
							block.SetOwnerAndGrade(getBlock.playerID, getBlock.grade, false);
							StartCoroutine(ShowEmotionBalloon(getBlock.playerID, EMOTION_TYPE.ET_BUILD, string.Empty, 0, false));
						}
						// The multiplied-toll alert is refreshed after the owner changes, shown or
						// hidden according to whether any multiplier is active.
						BlockMultipleToll toll = GetBlockMultiplyTollAllert(getBlock.blockID);
						StartCoroutine(toll.Show(toll.IsEnableActive()));
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_OWNER:
					{
						P_GC_CHANGE_BLOCK_OWNER changeOwner = packet as P_GC_CHANGE_BLOCK_OWNER;
						// For these cause types the owner change is awaited so later packets see
						// it finished. For any other cause the code first waits until no direction
						// is playing, then starts the change without waiting for it.
						if (changeOwner.causeType == 55 || changeOwner.causeType == 126 || changeOwner.causeType == 162 || changeOwner.causeType == 164 || changeOwner.causeType == 174 || changeOwner.causeType == 1052 || changeOwner.causeType == 1060 || changeOwner.causeType == 1095)
						{
							yield return StartCoroutine(ChangeBlockOwner(changeOwner));
						}
						else
						{
							while (_curDirectionPlayCount != 0)
							{
								yield return null;
							}
							StartCoroutine(ChangeBlockOwner(changeOwner));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_GRADE:
					{
						P_GC_CHANGE_BLOCK_GRADE changeGrade = packet as P_GC_CHANGE_BLOCK_GRADE;
						int blockId = changeGrade.blockID;
						int grade = changeGrade.grade;
						// A grade below 1 is logged and dropped, since downgrades are done by
						// re-setting the owner with the lower grade.
						if (grade < 1)
						{
							GodLib.MLog.Log("wrong grade");
							break;
						}
						// Waits until no direction is playing so the grade change does not overlap
						// a running block animation.
						while (_curDirectionPlayCount != 0)
						{
							yield return null;
						}
						Block block = _blocks[blockId];
						buffEffect_control regionEffect = GetRegion(blockId).GetComponent<buffEffect_control>();
						// Cause types 41, 52 and 103 add their own block effect, started without
						// waiting.
						if (changeGrade.causeType == 41)
						{
							StartCoroutine(regionEffect.StartBuffEffect("eff_skill_RapidGrowth", 0, true, false, 0f, false));
						}
						else if (changeGrade.causeType == 52)
						{
							StartCoroutine(regionEffect.StartBuffEffect("eff_skill_MovetheBlessing2", 0, true, false, 0f, false));
						}
						else if (changeGrade.causeType == 103)
						{
							StartCoroutine(regionEffect.StartBuffEffect("eff_skill_HappinessOfMelody", 0, true, false, 0f, false));
						}
						// Upgrades call SetGrade directly. With cause 2014 the city-up alert plays
						// first, the code waits for the length of its in and out animations
						// together, then waits for the grade-up result when one is returned.
						if (block.Grade() < grade)
						{
							if (changeGrade.causeType == 2014)
							{
								GameObject alert = GetCharAlert(block.Owner).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_CITY_1UP", 0);
								var gradeUp = block.SetGrade(grade, true);
								float alertTime = alert.GetComponent<Animation>()["ingame_item_in"].length + alert.GetComponent<Animation>()["ingame_item_out"].length;
								yield return new WaitForSeconds(alertTime);
								if (gradeUp != null)
								{
									yield return StartCoroutine(gradeUp.Wait());
								}
							}
							else
							{
								block.SetGrade(grade, true);
							}
						}
						else if (grade < block.Grade())
						{
							long owner = block.Owner;
							var ownerChange = block.ClearOwner();
							yield return StartCoroutine(ownerChange.Wait());
							ownerChange = block.SetOwnerAndGrade(owner, grade, true);
							if (changeGrade.causeType == 5024)
							{
								yield return StartCoroutine(ownerChange.Wait());
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOVE_MONEY:
					{
						// ProcessMoveMoney does the real transfer. invokeNow decides whether it
						// runs at the end of this case or is handed to AddBlockAction to run
						// later.
						System.Action<PACKET_GAME_BASE> moveMoneyAction = ProcessMoveMoney;
						P_GC_MOVE_MONEY moveMoney = packet as P_GC_MOVE_MONEY;
						if (StorymodeManager.Instance._isPlaying)
						{
							int equipId = StorymodeManager.Instance.GetAiUserEquipID(moveMoney.fromId);
							// In story mode the local player's own losses are reported with equip
							// ID 0 instead of an AI equip ID.
							if (CurrentMyPlayerID == moveMoney.fromId)
							{
								equipId = 0;
							}
							StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.LOSE_JOY, new object[] { equipId, moveMoney.amount });
						}
						bool invokeNow = true;
						// During BEFORE_SKILL_PHASE, a cause type that is not -1 and below 1000 is
						// treated as a draw result. A fromId of -1 (no sending player) plays the
						// gain effect on the receiver; otherwise the steal effect plays on the
						// sender.
						if (CurTurnPhase == TURN_PHASE.BEFORE_SKILL_PHASE && moveMoney.causeType != -1 && moveMoney.causeType < 1000)
						{
							if (moveMoney.fromId == -1L)
							{
								StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_Draw_Get_Joy", 0, true, false, 0f, false));
							}
							else
							{
								StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_Draw_Steal_All", 0, true, false, 0f, false));
							}
						}
						else if (moveMoney.causeType == 1038 || moveMoney.causeType == 1096 || moveMoney.causeType == 1103)
						{
							// Cause types 1038, 1096 and 1103 are deferred: the transfer is queued
							// as a block action on the sender's current block, keyed to the
							// receiver, and is not run here.
							Player fromPlayer = GetPlayers()[moveMoney.fromId];
							AddBlockAction(fromPlayer.CurrentBlockId(), moveMoney.toId, moveMoneyAction, packet);
							invokeNow = false;
						}
						else if (moveMoney.causeType == 1055)
						{
							// Cause type 1055 is deferred the other way round: on the receiver's
							// current block, keyed to the sender.
							Player toPlayer = GetPlayers()[moveMoney.toId];
							AddBlockAction(toPlayer.CurrentBlockId(), moveMoney.fromId, moveMoneyAction, packet);
							invokeNow = false;
						}
						else if (moveMoney.causeType == 1080)
						{
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_MysteryCommission", 0, true, false, 0f, false));
							StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_MysteryCommission", 0, true, false, 0f, false));
							// The short 0.1 second waits in these branches let the effect start
							// before the money moves.
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 1081)
						{
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_SuperCounter3", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 1082)
						{
							yield return StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_BetWinnigMove3", 0, true, false, 0f, false));
							StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_BetWinnigMove2", 0, false, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 6)
						{
							GamePlayer fromInfo = GetPlayInfo(moveMoney.fromId);
							// One steal effect start is issued for each block the sender owns, all
							// on the sender's effect control, before the money moves.
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								if (pair.Value.Owner == moveMoney.fromId)
								{
									StartCoroutine(fromInfo.BuffEffectControl.StartBuffEffect("eff_skill_StealWealth", 0, true, false, 0f, false));
								}
							}
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 15 || moveMoney.causeType == 21)
						{
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_Steal_1st_Place", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 19)
						{
							StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_Star_Favorite", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 36)
						{
							buffEffect_control partyEffect = GetPlayInfo(moveMoney.toId).BuffEffectControl;
							// The party effect is started only if slot 0 is not already showing
							// it, so repeated payments in a row do not restart it.
							if (partyEffect.CurBuffEffect[0] == null || partyEffect.CurBuffEffect[0].name != "eff_skill_Birthday_Party")
							{
								StartCoroutine(partyEffect.StartBuffEffect("eff_skill_Birthday_Party", 0, true, false, 0f, false));
								yield return new WaitForSeconds(0.1f);
							}
						}
						else if (moveMoney.causeType == 57)
						{
							// A causeValue of 1 picks the second lottery ticket effect; any other
							// value picks the first.
							if (moveMoney.causeValue == 1)
							{
								StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("Eff_skill_OldLotteryTicket2", 0, true, false, 0f, false));
							}
							else
							{
								StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("Eff_skill_OldLotteryTicket1", 0, true, false, 0f, false));
							}
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 68 || moveMoney.causeType == 159)
						{
							StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_RentalService", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 75)
						{
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_Minibattlecounter", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						else if (moveMoney.causeType == 82)
						{
							buffEffect_control oneShotEffect = GetPlayInfo(moveMoney.toId).BuffEffectControl;
							// Same guard as the party effect: the receiver's effect is not
							// restarted if it is already in slot 0, while the sender's effect
							// always starts.
							if (oneShotEffect.CurBuffEffect[0] == null || oneShotEffect.CurBuffEffect[0].name != "eff_skill_SideOneShot_1")
							{
								StartCoroutine(oneShotEffect.StartBuffEffect("eff_skill_SideOneShot_1", 0, true, false, 0f, false));
							}
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_SideOneShot_2", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 84)
						{
							yield return StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_ReleaseByBail", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 102)
						{
							StartCoroutine(GetPlayInfo(moveMoney.toId).BuffEffectControl.StartBuffEffect("eff_skill_RouletteOfKeroppi_1", 0, true, false, 0f, false));
							yield return StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_RouletteOfKeroppi_2", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 84)
						{
							yield return StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_TimeOfRevenge", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 172)
						{
							yield return StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_skill_Worse", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 175)
						{
							// For cause type 175 causeValue is read as a block ID, and the
							// target-block effect is awaited on that region.
							buffEffect_control targetEffect = GetRegion(moveMoney.causeValue).GetComponent<buffEffect_control>();
							yield return StartCoroutine(targetEffect.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 1014)
						{
							Player fromPlayer = GetPlayers()[moveMoney.fromId];
							GameObject fromRegion = GetRegion(fromPlayer.CurrentBlockId());
							buffEffect_control cookieEffect = fromRegion.GetComponent<buffEffect_control>();
							StartCoroutine(cookieEffect.StartBuffEffect("eff_skill_CookieOfMelody_2", 0, true, false, 0f, false));
						}
						else if (moveMoney.causeType == 5028)
						{
							StartCoroutine(GetPlayInfo(moveMoney.fromId).BuffEffectControl.StartBuffEffect("eff_goods_moneymove", 0, true, false, 0f, false));
						}
						// Transfers that were not deferred above run now, after any effect or wait
						// their cause added.
						if (invokeNow)
						{
							moveMoneyAction(packet);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOVE_MONEY_SIMULTANEOUSLY:
					{
						P_GC_MOVE_MONEY_SIMULTANEOUSLY moveMoney = packet as P_GC_MOVE_MONEY_SIMULTANEOUSLY;
						if (moveMoney.causeType == 1051)
						{
							// Cause type 1051 marks the first receiver with an effect before the
							// transfers and, after them, a looping effect if that player still has
							// the fraud deal buff.
							StartCoroutine(GetPlayInfo(moveMoney.toIdList[0]).BuffEffectControl.StartBuffEffect("Eff_skill_FraudDeal2", 0, true, false, 0f, false));
							yield return new WaitForSeconds(0.1f);
						}
						// The packet holds three parallel transfer slots; a slot with both IDs at
						// -1 is empty and skipped.
						for (int i = 0; i < 3; i++)
						{
							long fromId = moveMoney.fromIdList[i];
							long toId = moveMoney.toIdList[i];
							if (fromId == -1L && toId == -1L)
							{
								continue;
							}
							// An ID counts as a player key when it is 0 or above or -10 or below;
							// -1 to -9 are reserved. A player sending money who has the unbeatable
							// buff gets the defence effect.
							if (0L <= fromId || fromId <= -10L)
							{
								Player fromPlayer = GetPlayers()[fromId];
								if (fromPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_UNBEATABLE)
								{
									StartCoroutine(GetPlayInfo(fromId).BuffEffectControl.StartBuffEffect("eff_goods_JOYDefence", 0, true, false, 0f, false));
								}
							}
							// Player-to-player transfers move amountList[i] between the two and
							// skip the bank cases below.
							if ((0L <= fromId || fromId <= -10L) && (0L <= toId || toId <= -10L))
							{
								Player fromPlayer = GetPlayers()[fromId];
								Player toPlayer = GetPlayers()[toId];
								fromPlayer.MoveMoney(toPlayer, fromPlayer.PlayMoney, toPlayer.PlayMoney, moveMoney.amountList[i]);
								continue;
							}
							// fromId -1 pays the receiver from the bank; toId -2 sends the amount,
							// negated, to the money box. Other reserved IDs match neither and do
							// nothing, so a slot with fromId 5 and toId -3 only runs the defence
							// check.
							if (fromId == -1L)
							{
								Player toPlayer = GetPlayers()[toId];
								toPlayer.GetMoneyFromBank(toPlayer.PlayMoney, moveMoney.amountList[i]);
							}
							else if (toId == -2L)
							{
								Player fromPlayer = GetPlayers()[fromId];
								fromPlayer.SendMoneyToMoneyBox(fromPlayer.PlayMoney, -moveMoney.amountList[i]);
							}
						}
						// A fixed 3 second pause after all slots lets the simultaneous money
						// animations finish before the next packet.
						yield return new WaitForSeconds(3f);
						if (moveMoney.causeType == 1051)
						{
							Player target = GetPlayers()[moveMoney.toIdList[0]];
							BUFF_INFO buffInfo = target.GetBuffInfo();
							if (buffInfo.buffType == BUFF_TYPE.BFT_FRAUD_DEAL)
							{
								StartCoroutine(GetPlayInfo(moveMoney.toIdList[0]).BuffEffectControl.StartBuffEffect("Eff_skill_FraudDeal1", 0, false, false, 0f, false));
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_PAY_TOLL:
					{
						P_GC_PAY_TOLL payToll = packet as P_GC_PAY_TOLL;
						Player payer = GetPlayers()[payToll.playerID];
						if (StorymodeManager.Instance._isPlaying)
						{
							int equipId = StorymodeManager.Instance.GetAiUserEquipID(payToll.playerID);
							if (CurrentMyPlayerID == payToll.playerID)
							{
								equipId = 0;
							}
							StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.LOSE_JOY, new object[] { equipId, payToll.amount });
						}
						// The toll effect depends on the payer's buff: discount and increase buffs
						// enlarge the buff icon, shipwreck applies only when the payer holds the
						// current turn, and the unbeatable defence effect is awaited before
						// payment.
						BUFF_INFO buffInfo = payer.GetBuffInfo();
						if (buffInfo.buffType == BUFF_TYPE.BFT_APPLY_TOLL_DECREASE)
						{
							GamePlayer playInfo = GetPlayInfo(payToll.playerID);
							playInfo.EnlargeBuffUI();
							StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_Discount_Coupon_2", 0, true, false, 0f, false));
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_APPLY_TOLL_INCREASE || buffInfo.buffType == BUFF_TYPE.BFT_CURSE_REAPERCY || buffInfo.buffType == BUFF_TYPE.BFT_CURSE_REAPERCY_PLUS || buffInfo.buffType == BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_N_SUMMON_ENEMY)
						{
							GamePlayer playInfo = GetPlayInfo(payToll.playerID);
							playInfo.EnlargeBuffUI();
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_SHIPWRECK && payToll.playerID == _turnControl.CurrentTurnUserId())
						{
							GamePlayer playInfo = GetPlayInfo(payToll.playerID);
							playInfo.EnlargeBuffUI();
							StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_Shipwreck", 0, true, false, 0f, false));
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_MOVE_RANDOM_ON_CLEAR)
						{
							GamePlayer playInfo = GetPlayInfo(payToll.playerID);
							StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_RevengeOfKuromi_2", 0, true, false, 0f, false));
						}
						else if (buffInfo.buffType == BUFF_TYPE.BFT_UNBEATABLE)
						{
							GamePlayer playInfo = GetPlayInfo(payToll.playerID);
							yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_goods_JOYDefence", 0, true, false, 0f, false));
						}
						Player receiver = GetPlayers()[payToll.toId];
						// The payment uses the before-balances from the packet so the HUD animates
						// from the server's figures, not from local ones.
						var paying = payer.PayToll(receiver, payToll.fromBeforeMoney, payToll.toBeforeMoney, payToll.amount, payToll.discountValue);
						// The buff is read again after PayToll. The payment is awaited only when
						// the payer has no-entry or super-counter or the receiver has mystery
						// commission; otherwise the next packet runs while money is still moving.
						if (payer.GetBuffInfo().buffType == BUFF_TYPE.BFT_NO_ENTRY || payer.GetBuffInfo().buffType == BUFF_TYPE.BFT_SUPER_COUNTER || receiver.GetBuffInfo().buffType == BUFF_TYPE.BFT_MYSTERY_COMMISSION)
						{
							yield return StartCoroutine(paying.Wait());
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_TAKE_SKILLCARD:
					{
						// Waits until no popup is waiting on a player decision, so the draw toast
						// and card animation do not cover it.
						while (InGamePopupManager.IsWaitingDecision())
						{
							yield return null;
						}
						P_GC_TAKE_SKILLCARD takeSkillCard = packet as P_GC_TAKE_SKILLCARD;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == takeSkillCard.playerID)
						{
							bool isEventDraw = false;
							// A draw counts as an event draw when the map's skill-draw ability
							// lists this card in its first script's arguments, or when the map has
							// a non-zero skillRandomDrawID.
							List<MAP_ABILITY_INFO> abilityInfos = DataManager.instance.GetMapAbilityInfoList(MapLogicInfo.mapAbilityID);
							if (abilityInfos != null)
							{
								MAP_ABILITY_INFO abilityInfo = abilityInfos.Find(IsSkillDrawMapAbility);
								if (abilityInfo != null && IEnumerableEx.FindIndex<string>(abilityInfo.scriptList[0].args, arg => IsTakeSkillCardArg(arg, takeSkillCard)) >= 0)
								{
									isEventDraw = true;
								}
							}
							if (_mapLogicInfo.skillRandomDrawID != 0)
							{
								isEventDraw = true;
							}
							if (isEventDraw)
							{
								// The toast plays only if an event card entry exists for this draw
								// ID and skill; it is awaited, then hidden again.
								var eventSkillCard = DataManager.instance.GetEventSkillCardInfo(_mapLogicInfo.skillRandomDrawID, takeSkillCard.skillID);
								if (eventSkillCard != null)
								{
									_goEventDrawSkillToastPopup.SetActive(true);
									yield return StartCoroutine(util.WaitAnimation(_goEventDrawSkillToastPopup.GetComponent<Animation>(), "ingame_ui_skillcard_draw_toast", null));
									_goEventDrawSkillToastPopup.SetActive(false);
								}
							}
						}
						Player player = _players[takeSkillCard.playerID];
						// Taking the card is awaited. Cards used at once on draw are also written
						// to skill history with -1 placeholders for target player and block.
						var taking = player.TakeSkillCard(takeSkillCard.skillID, takeSkillCard.enchatAbilityID, takeSkillCard.useSkillWhenDraw, takeSkillCard.isInfinitySkill);
						yield return StartCoroutine(taking.Wait());
						if (takeSkillCard.useSkillWhenDraw)
						{
							_skillHistory.AddUsedSkillInfo(takeSkillCard.playerID, takeSkillCard.skillID, takeSkillCard.enchatAbilityID, -1L, -1, true);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_REMOVE_SKILLCARD:
					{
						P_GC_REMOVE_SKILLCARD removeSkillCard = packet as P_GC_REMOVE_SKILLCARD;
						Player player = _players[removeSkillCard.playerID];
						// skillIdx is passed as-is to remove the card at that index.
						player.RemoveSkillCard(removeSkillCard.skillIdx);
						break;
					}
					case Packet_GC.PACKET_GC.GC_USE_SKILLCARD:
					{
						P_GC_USE_SKILLCARD useSkillCard = packet as P_GC_USE_SKILLCARD;
						// A rejected use only cancels the local player's pending card selection;
						// the later check on the same result leaves the case before any target
						// effects.
						if (useSkillCard.result == (int)P_GC_USE_SKILLCARD.Result.RC_ERROR)
						{
							if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == useSkillCard.playerID)
							{
								_skillCardOwnerHud.OnClick_Cancel();
							}
						}
						else
						{
							// Only normal skill cards move the turn into SKILL_PHASE; character
							// skills leave the phase unchanged.
							if (!useSkillCard.isCharSkill)
							{
								CurTurnPhase = TURN_PHASE.SKILL_PHASE;
							}
							else if (_goCharSkillAlert == null)
							{
								_goCharSkillAlert = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_CHARACTER_SKILL"));
								GameObject skillCardObject = NGUITools.AddChild(util.Find(_goCharSkillAlert, "skillcard_pivot/card", false), ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));
								skillCardObject.name = "skill_card";
								skillCardObject.GetComponent<UIMessageSkillCard>().UseIngameString = false;
							}
							ShowBlockTollUI(false);
							UIBtnToggleTolls.isEnabled = false;
							// Character skills are awaited until done; normal skills run alongside
							// a fixed 1 second pause, with the story script notified first when
							// story mode is active.
							if (useSkillCard.isCharSkill)
							{
								yield return StartCoroutine(UseSkillCard(useSkillCard));
							}
							else
							{
								if (StorymodeManager.Instance._isPlaying)
								{
									int equipId = StorymodeManager.Instance.GetAiUserEquipID(useSkillCard.playerID);
									if (CurrentMyPlayerID == useSkillCard.playerID)
									{
										equipId = 0;
									}
									StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.USE_SKILL, new object[] { equipId, useSkillCard.skillId });
								}
								StartCoroutine(UseSkillCard(useSkillCard));
								yield return new WaitForSeconds(1f);
							}
						}
						ITEM_GOODS skillInfo;
						// Effects below need the card's item data; a missing entry skips them.
						if (useSkillCard.result == (int)P_GC_USE_SKILLCARD.Result.RC_ERROR || !DataManager.instance.GetItemInfo(useSkillCard.skillId, out skillInfo))
						{
							break;
						}
						// Targeting effects are skipped with the dummy server. A target player is
						// preferred over a target block, and item types 55 and 81 get no player
						// target effect.
						if (!UseDummyServer)
						{
							if (useSkillCard.targetPlayerID != -1L)
							{
								if (skillInfo.type != 55 && skillInfo.type != 81)
								{
									GamePlayer target = GetPlayInfo(useSkillCard.targetPlayerID);
									// The target marker on the HUD is turned off again after 3
									// seconds while the target effect is awaited.
									StartCoroutine(util.DelayDeactive(util.Find(target.HUD, "eff_Target_hud", false), 3f));
									yield return StartCoroutine(target.BuffEffectControl.StartBuffEffect("eff_skill_target_character", 0, true, false, 0f, false));
								}
							}
							else if (useSkillCard.targetBlockID != -1)
							{
								buffEffect_control targetEffect = GetRegion(useSkillCard.targetBlockID).GetComponent<buffEffect_control>();
								yield return StartCoroutine(targetEffect.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
							}
						}
						// Types 60, 34 and 88 play a lead effect, then one effect per matching
						// block, then wait for the lifetime of the first block effect found; if no
						// block matches the wait is 0.
						if (skillInfo.type == 60 || skillInfo.type == 34 || skillInfo.type == 88)
						{
							if (skillInfo.type == 88)
							{
								buffEffect_control rewardEffect = GetRegion(Block.Type.BT_REWARD).GetComponent<buffEffect_control>();
								yield return StartCoroutine(rewardEffect.StartBuffEffect("eff_skill_TreasureShipFound_1", 0, true, false, 0f, false));
								// Type 88 clears the charged tax, turns the reward block alert off
								// and, on map ability 4, switches its name sprite back to index 0.
								// Only the first reward block found is handled.
								_moneyControl._chargedTax = 0L;
								foreach (Block block in GetBlocks().Values)
								{
									if (block.BlockType() == Block.Type.BT_REWARD)
									{
										if (MapLogicInfo.mapAbilityID == 4)
										{
											GameObject nameObject = util.Find(GetRegion(block.Id()), "block_ani/name00_01", false);
											nameObject.GetComponent<SpriteRenderer>().sprite = nameObject.GetComponent<MultipleSpriteContainer>()._sprites[0];
										}
										GetBlockAlert(block.Id()).Off("INGAME_STATUS_ALERT_REWARD");
										break;
									}
								}
							}
							else
							{
								GamePlayer playInfo = GetPlayInfo(useSkillCard.playerID);
								yield return StartCoroutine(playInfo.BuffEffectControl.StartBuffEffect("eff_skill_Leaveittofate_1", 0, true, false, 0f, false));
							}
							float effectTime = 0f;
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								Block block = pair.Value;
								buffEffect_control blockEffect = null;
								// Type 60 marks every block with an owner, type 34 the user's own
								// blocks, and type 88 only the user's deal blocks.
								if (skillInfo.type == 60)
								{
									if (!block.IsEmpty())
									{
										blockEffect = GetRegion(block.Id()).GetComponent<buffEffect_control>();
										StartCoroutine(blockEffect.StartBuffEffect("eff_skill_Leaveittofate_2", 0, true, false, 0f, false));
									}
								}
								else if (skillInfo.type == 34)
								{
									if (useSkillCard.playerID == block.Owner)
									{
										blockEffect = GetRegion(block.Id()).GetComponent<buffEffect_control>();
										StartCoroutine(blockEffect.StartBuffEffect("eff_skill_Leaveittofate_2", 0, true, false, 0f, false));
									}
								}
								else if (skillInfo.type == 88 && useSkillCard.playerID == block.Owner && block.BlockType() == Block.Type.BT_DEAL)
								{
									blockEffect = GetRegion(block.Id()).GetComponent<buffEffect_control>();
									StartCoroutine(blockEffect.StartBuffEffect("eff_skill_TreasureShipFound_2", 0, true, false, 0f, false));
								}
								if (effectTime == 0f && blockEffect != null)
								{
									effectTime = util.GetParticleEffectAliveTime(blockEffect.CurBuffEffect[0]);
								}
							}
							yield return new WaitForSeconds(effectTime);
						}
						else if (skillInfo.type == 74)
						{
							buffEffect_control goldCowEffect = GetRegion(Block.Type.BT_GOLD_COW).GetComponent<buffEffect_control>();
							StartCoroutine(goldCowEffect.StartBuffEffect("eff_skill_Goldcow0", 0, true, false, 0f, false));
						}
						else if (skillInfo.type == 95)
						{
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								Block block = pair.Value;
								if (block.BlockType() == Block.Type.BT_DEAL)
								{
									buffEffect_control fireEffect = GetRegion(block.Id()).GetComponent<buffEffect_control>();
									// Type 95 fires on every deal block, each with a random start
									// delay between 0 and 0.3 seconds so they do not play in
									// lockstep, then waits 1.5 seconds.
									StartCoroutine(fireEffect.StartBuffEffect("eff_skill_OpenFire", 0, true, false, Random.Range(0f, 0.3f), false));
								}
							}
							yield return new WaitForSeconds(1.5f);
						}
						else if (skillInfo.type == 122)
						{
							StartCoroutine(_particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_CrazyTornado", 0, true, false, 0f, false));
						}
						else if (skillInfo.type == 124)
						{
							GamePlayer targetInfo = GetPlayInfo(useSkillCard.targetPlayerID);
							StartCoroutine(targetInfo.BuffEffectControl.StartBuffEffect("eff_skill_MysteryCommission", 0, true, false, 0f, false));
							GamePlayer userInfo = GetPlayInfo(useSkillCard.playerID);
							yield return StartCoroutine(userInfo.BuffEffectControl.StartBuffEffect("eff_skill_MysteryCommission", 0, true, false, 0f, false));
						}
						else if (skillInfo.type == 128)
						{
							buffEffect_control spuitEffect = GetRegion(useSkillCard.targetBlockID).GetComponent<buffEffect_control>();
							yield return StartCoroutine(spuitEffect.StartBuffEffect("eff_skill_WeirdSpuit_1", 0, true, false, 0f, false));
						}
						else if (skillInfo.type == 153)
						{
							buffEffect_control homerunEffect = GetRegion(useSkillCard.targetBlockID).GetComponent<buffEffect_control>();
							yield return StartCoroutine(homerunEffect.StartBuffEffect("eff_skill_Homerun_1", 0, true, false, 0f, false));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_PRISON:
					{
						P_GC_ON_PRISON onPrison = packet as P_GC_ON_PRISON;
						Player player = _players[onPrison.playerID];
						// Sets the remaining prison turns the server reports, which drives the
						// prison HUD.
						player.SetPrisonRemainedCount(onPrison.remainedCount);
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_PRISON_BREAK_WAY:
					{
						P_GC_SELECT_PRISON_BREAK_WAY prisonBreak = packet as P_GC_SELECT_PRISON_BREAK_WAY;
						Player prisoner = _players[prisonBreak.playerID];
						// Other non-bankrupt players on the prisoner's block have their current
						// alerts cleared so the prison choice is not covered.
						foreach (Player other in GetPlayers().Values)
						{
							if (!other.Bankruptcy && other != prisoner && other.CurrentBlockId() == prisoner.CurrentBlockId())
							{
								GetCharAlert(other.AccountId()).OffCurrentAlert(0, true);
							}
						}
						// The prisoner gets the break-out popup once no other decision popup is
						// pending, with the charge, discount, their level and OnPrisonBreak as the
						// result callback; everyone else sees a waiting alert.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == prisonBreak.playerID)
						{
							while (InGamePopupManager.IsWaitingDecision())
							{
								yield return null;
							}
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.PRISON_BREAK);
							if (popup != null)
							{
								popup_jail_break jailBreak = popup.GetComponent<popup_jail_break>();
								jailBreak.Show(prisonBreak.breakCharge, prisonBreak.discountValue, DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp), new popup_base.CallBackFunc(OnPrisonBreak));
							}
						}
						else
						{
							GetCharAlert(prisonBreak.playerID).OnShowAlert("INGAME_STATUS_ALERT_JAILBREAK_POPUP_SELECT", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_MINI_BATTLE:
					{
						P_GC_ON_MINI_BATTLE onMiniBattle = packet as P_GC_ON_MINI_BATTLE;
						// In a penalty mini battle, the target is announced with a toast and a 3
						// second HUD marker, and its target effect is awaited before the battle
						// popup opens.
						if (MapLogicInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_PENALTY)
						{
							GamePlayer target = GetPlayInfo(onMiniBattle.targetMiniBattlePlayer);
							if (target != null)
							{
								string desc = string.Format(StringManager.Instance().GetString("mini_battle_desc_penalty", null), target.NickName());
								ShowCommonToastString(StringManager.Instance().GetString("mini_battle_title_penalty", null), desc, 3f);
								StartCoroutine(util.DelayDeactive(util.Find(target.HUD, "eff_Target_hud", false), 3f));
								yield return StartCoroutine(target.BuffEffectControl.StartBuffEffect("eff_skill_target_character", 0, true, false, 0f, false));
							}
						}
						GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.MINI_BATTLE);
						if (popup != null)
						{
							// _curMiniBattle stays set after Show so the select and result packets
							// that follow can reach the same popup.
							RecentlyUseMiniBattleMultiple = onMiniBattle.curMiniBattleMultiplyValue;
							_skillCardOwnerHud.ResetSkillCardViewData();
							_curMiniBattle = popup.GetComponent<popup_mini_battle>();
							_curMiniBattle.Init(this, onMiniBattle);
							yield return StartCoroutine(_curMiniBattle.Show());
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MINI_BATTLE_SELECT:
					{
						// Selections are ignored in observer mode or when no mini battle popup is
						// active.
						if (_curMiniBattle != null && !GameGlobal.Instance().isObserverMode)
						{
							P_GC_MINI_BATTLE_SELECT miniBattleSelect = packet as P_GC_MINI_BATTLE_SELECT;
							yield return StartCoroutine(_curMiniBattle.SelectIndex(miniBattleSelect.select));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MINI_BATTLE_RESULT:
					{
						P_GC_MINI_BATTLE_RESULT miniBattleResult = packet as P_GC_MINI_BATTLE_RESULT;
						if (_curMiniBattle != null)
						{
							yield return StartCoroutine(_curMiniBattle.ProcessResult(miniBattleResult));
						}
						if (_miniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_ROCK_SIZER_PAPER)
						{
							// Rock-paper-scissors: a tie keeps _curMiniBattle for another round;
							// any other result ends the battle.
							if (miniBattleResult.resultList[0]._select != miniBattleResult.resultList[1]._select)
							{
								_curMiniBattle = null;
								bool secondLoses = false;
								// The second player loses when their choice equals the first
								// choice plus one, mod 3. First 0, second 1 gives 1 == 1, so the
								// second loses; first 2, second 0 gives 3 % 3 = 0, so the second
								// loses; first 1, second 0 gives 2 != 0, so the first loses.
								if ((miniBattleResult.resultList[0]._select + 1) % 3 == miniBattleResult.resultList[1]._select)
								{
									secondLoses = true;
								}
								if (secondLoses)
								{
									Player loser = GetPlayers()[miniBattleResult.resultList[1]._playerId];
									Player winner = GetPlayers()[miniBattleResult.resultList[0]._playerId];
									loser.MoveMoney(winner, loser.PlayMoney, winner.PlayMoney, miniBattleResult.resultList[1]._amount);
								}
								else
								{
									Player loser = GetPlayers()[miniBattleResult.resultList[0]._playerId];
									Player winner = GetPlayers()[miniBattleResult.resultList[1]._playerId];
									loser.MoveMoney(winner, loser.PlayMoney, winner.PlayMoney, miniBattleResult.resultList[1]._amount);
								}
							}
						}
						else if (_miniBattleSettingInfo.miniBattleType == (int)MINI_BATTLE_TYPE.MBT_GUESS_COIN)
						{
							_curMiniBattle = null;
							IEnumerator pendingMoveWait = null;
							// Entry 0 is the coin thrower, and each other entry, skipping -1
							// slots, is a guesser. A wrong guess pays the thrower; a right guess
							// is paid by the thrower.
							for (int i = 1; i < miniBattleResult.resultList.Length; i++)
							{
								if (miniBattleResult.resultList[i]._playerId == -1L)
								{
									continue;
								}
								if (miniBattleResult.resultList[0]._select != miniBattleResult.resultList[i]._select)
								{
									Player loser = GetPlayers()[miniBattleResult.resultList[i]._playerId];
									Player winner = GetPlayers()[miniBattleResult.resultList[0]._playerId];
									// The latest losing transfer is kept and awaited before the
									// thrower's next payout, so the thrower's balance has taken in
									// that payment first. Only the most recent one is kept.
									pendingMoveWait = loser.MoveMoney(winner, loser.PlayMoney, winner.PlayMoney, miniBattleResult.resultList[i]._amount).Wait();
								}
								else
								{
									if (pendingMoveWait != null)
									{
										yield return StartCoroutine(pendingMoveWait);
										pendingMoveWait = null;
									}
									Player payer = GetPlayers()[miniBattleResult.resultList[0]._playerId];
									Player receiver = GetPlayers()[miniBattleResult.resultList[i]._playerId];
									payer.MoveMoney(receiver, payer.PlayMoney, receiver.PlayMoney, miniBattleResult.resultList[i]._amount);
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_GOLD_COW:
					{
						P_GC_ON_GOLD_COW goldCow = packet as P_GC_ON_GOLD_COW;
						// The step is stored first because the reward lookup below is indexed by
						// it.
						_curGoldCowStep = goldCow.goldCowStep;
						// When the cow moves from a holder to no one, every block owned by the old
						// holder's team loses the gold cow buff. Its toll alert is hidden if no
						// other multiplier remains, or recalculated if one does.
						if (GoldCowPlyerID != -1L && goldCow.playerID == -1L)
						{
							foreach (Block block in GetBlocks().Values)
							{
								if (IsSameTeam(block.Owner, GoldCowPlyerID))
								{
									blockBuff_control blockBuff = GetBlockBuff(block.Id());
									blockBuff.RemoveBuff(BUFF_TYPE.BFT_GOLD_COW);
									BlockMultipleToll toll = GetBlockMultiplyTollAllert(block.Id());
									if (toll)
									{
										if (!toll.IsEnableActive())
										{
											StartCoroutine(toll.Show(false));
										}
										else
										{
											StartCoroutine(toll.OnChangeMultiplyBlockToll());
										}
									}
								}
							}
						}
						GoldCowPlyerID = goldCow.playerID;
						// Blocks are credited to the packet's player, unless an owner-change buff
						// on the gold cow block names a different trigger player.
						long triggerPlayerId = goldCow.playerID;
						BUFF_INFO buffInfo = GetBlock(Block.Type.BT_GOLD_COW).GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_OWNER_CHANGE);
						if (buffInfo != null)
						{
							triggerPlayerId = buffInfo.triggerPlayerId;
						}
						if (GoldCowPlyerID != -1L)
						{
							ShowGoldCowEffect(triggerPlayerId);
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								Block block = pair.Value;
								if (block.BlockType() == Block.Type.BT_DEAL || block.BlockType() == Block.Type.BT_RESORT)
								{
									BlockMultipleToll toll = GetBlockMultiplyTollAllert(block.Id());
									blockBuff_control buffControl = block.GetBuffControl();
									buffInfo = buffControl.GetBuffByType(BUFF_TYPE.BFT_GOLD_COW);
									// Deal and resort blocks owned by the trigger player's team
									// get the buff. Its value is goldCowReward[step - 1] plus 1 on
									// the gold cow day buff, so step 2 with rewards 2, 3, 4 on
									// that day gives 3 + 1 = 4.
									if (!block.IsEmpty() && IsSameTeam(block.Owner, triggerPlayerId))
									{
										double dayBonus = 0d;
										if (GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_GOLD_COW)
										{
											dayBonus = 1d;
										}
										if (buffInfo != null)
										{
											buffInfo.value = _mapLogicInfo.goldCowReward[goldCow.goldCowStep - 1] + dayBonus;
											buffInfo.triggerPlayerId = triggerPlayerId;
										}
										else
										{
											buffInfo = DataManager.instance.GetBuffInfo(BUFF_TYPE.BFT_GOLD_COW);
											buffInfo.value = _mapLogicInfo.goldCowReward[goldCow.goldCowStep - 1] + dayBonus;
											buffInfo.triggerPlayerId = triggerPlayerId;
											buffInfo.remainTurnCount = -1;
											buffInfo.isImmortal = false;
											buffControl.AddBuff(buffInfo, true);
										}
										StartCoroutine(toll.Show(toll.IsEnableActive()));
									}
									else if (buffInfo != null)
									{
										buffControl.RemoveBuff(BUFF_TYPE.BFT_GOLD_COW);
										if (!toll.IsEnableActive())
										{
											StartCoroutine(toll.Show(false));
										}
										else
										{
											StartCoroutine(toll.OnChangeMultiplyBlockToll());
										}
									}
								}
							}
							int abilityValue = GetCharAbilityValue(GoldCowPlyerID, Define.ABILITY_TYPE.ABILITY_GOLDENCOW_TOLL_INCREASE, true);
							if (abilityValue > 0)
							{
								GameObject alert = GetCharAlert(GoldCowPlyerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_DEAL_TOLL_INCREASE", 0);
								MojitoLocalize titleText = util.GetComponent<MojitoLocalize>(alert, "main/text_01", false);
								titleText.Set(new object[] { "item_alert041_1" });
								UILabel valueLabel = util.FindChildRecursive(alert.transform, "text_02", false).gameObject.GetComponent<UILabel>();
								// The alert shows the ability value times a rate of the UI define
								// value divided by 10; an ability of 2 with a define value of 50
								// shows 2 × 5 = 10.
								float rate = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.ABILITY_GOLDENCOW_TOLL_INCREASE) / 10f;
								valueLabel.text = string.Format(StringManager.Instance().GetString("item_alert041_2", null), abilityValue * rate);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_CROSS_BLOCK:
					{
						P_GC_ON_CROSS_BLOCK crossBlock = packet as P_GC_ON_CROSS_BLOCK;
						Block.Type blockType = (Block.Type)crossBlock.blockType;
						GameObject popup = null;
						// Map abilities 8, 9 and 10 use fixed lists of lucky and misery block
						// types; a type in neither list shows no popup. Other maps split by
						// IsGoodBlock.
						if (_mapLogicInfo.mapAbilityID == 8 || _mapLogicInfo.mapAbilityID == 9 || _mapLogicInfo.mapAbilityID == 10)
						{
							if (blockType == Block.Type.BT_GOOD_CROSS || blockType == Block.Type.BT_GET_ACQUIRING || blockType == Block.Type.BT_GET_BLOCK || blockType == Block.Type.BT_LOTTO || blockType == Block.Type.BT_GO_START || blockType == Block.Type.BT_GUN_SALUTE || blockType == Block.Type.BT_ROBBERY || blockType == Block.Type.BT_GO_TAROT)
							{
								popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.LUCKY_CROSS_BLOCK);
							}
							else if (blockType == Block.Type.BT_BAD_CROSS || blockType == Block.Type.BT_GO_TAX || blockType == Block.Type.BT_DONATE_BLOCK || blockType == Block.Type.BT_TORNADO || blockType == Block.Type.BT_PANDORA_BOX)
							{
								popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.MISERY_CROSS_BLOCK);
							}
						}
						else if (IsGoodBlock(blockType))
						{
							popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.LUCKY_CROSS_BLOCK);
						}
						else
						{
							popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.MISERY_CROSS_BLOCK);
						}
						if (popup != null)
						{
							popup_cross_block crossPopup = popup.GetComponent<popup_cross_block>();
							crossPopup.Show(blockType, crossBlock.enable);
							// The 1 second pause runs only when a popup was shown.
							yield return new WaitForSeconds(1f);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_PAY_TAX:
					{
						P_GC_PAY_TAX payTax = packet as P_GC_PAY_TAX;
						// A zero building count is a full exemption and shows only the exemption
						// alert.
						if (0 < payTax.buildingCount)
						{
							GameObject alert = GetCharAlert(payTax.playerID).OnShowAlert("INGAME_ALERT_TAX", 3f, 0);
							util.FindChildRecursive(alert.transform, "text_money", true).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(payTax.originalAmount, true);
							util.FindChildRecursive(alert.transform, "text_money_tax", true).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(payTax.baseTax, true);
							util.FindChildRecursive(alert.transform, "text_block_num", true).gameObject.GetComponent<UILabel>().text = payTax.buildingCount.ToString();
							GameObject discountObject = alert.transform.Find("TAX_DISCOUNT").gameObject;
							GameObject benefitObject = alert.transform.Find("SPECIAL_BENEFIT").gameObject;
							discountObject.SetActive(false);
							benefitObject.SetActive(false);
							// When tax is actually taken, it goes to the money box negated from
							// the packet's before-balance. The discount alert shows discountValue
							// × 0.5, so 20 is shown as 10.
							if (0L < payTax.curAmount)
							{
								if (payTax.causeType == 5027)
								{
									StartCoroutine(GetPlayInfo(payTax.playerID).BuffEffectControl.StartBuffEffect("eff_goods_Tax", 1, true, false, 0f, false));
								}
								Player player = GetPlayers()[payTax.playerID];
								player.SendMoneyToMoneyBox(payTax.fromBeforeMoney, -payTax.curAmount);
								if (0 < payTax.discountValue)
								{
									discountObject.SetActive(true);
									UILabel discountLabel = util.FindChildRecursive(discountObject.transform, "text_02", false).gameObject.GetComponent<UILabel>();
									discountLabel.text = string.Format(StringManager.Instance().GetString("item_alert006", null), payTax.discountValue * 0.5f);
									discountObject.GetComponent<Animation>().Play("ingame_item_in");
								}
							}
							else if (payTax.causeType == 1091)
							{
								StartCoroutine(GetPlayInfo(payTax.playerID).BuffEffectControl.StartBuffEffect("eff_goods_JOYDefence", 0, true, false, 0f, false));
							}
							else
							{
								benefitObject.SetActive(true);
							}
						}
						else
						{
							GetCharAlert(payTax.playerID).OnShowAlert("INGAME_STATUS_ALERT_TAX_EXEMPTION", 2f, 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_PAY_PRISON_BREAK_CHARGE:
					{
						P_GC_PAY_PRISON_BREAK_CHARGE payCharge = packet as P_GC_PAY_PRISON_BREAK_CHARGE;
						Player player = GetPlayers()[payCharge.playerID];
						// The charge is passed negated, as a deduction, and the payment animation
						// is awaited.
						var paying = player.PayPrisonBreakCharge(payCharge.fromBeforeMoney, -payCharge.charge);
						yield return StartCoroutine(paying.Wait());
						break;
					}
					case Packet_GC.PACKET_GC.GC_GET_REWARD:
					{
						P_GC_GET_REWARD getReward = packet as P_GC_GET_REWARD;
						Player player = GetPlayers()[getReward.playerID];
						player.GetReward(getReward.toBeforeMoney, getReward.amount);
						break;
					}
					case Packet_GC.PACKET_GC.GC_BANKRUPT:
					{
						P_GC_BANKRUPT bankrupt = packet as P_GC_BANKRUPT;
						// Bankruptcy is not awaited here; GC_EXIT_PLAY waits on
						// _isWaitProcessBankrupt before acting, which keeps those two in order.
						StartCoroutine(ProcessBankrupt(bankrupt));
						break;
					}
					case Packet_GC.PACKET_GC.GC_BUYOUT:
					{
						P_GC_BUYOUT buyout = packet as P_GC_BUYOUT;
						// The buyer gets the acquiring popup with their remaining buyout count and
						// level; others see a waiting alert.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == buyout.playerID)
						{
							Player player = GetPlayers()[buyout.playerID];
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.ACQUIRING);
							if (popup != null)
							{
								popup_acquiring acquiring = popup.GetComponent<popup_acquiring>();
								acquiring.Show(player.GetBuyoutCount(), buyout.blockId, DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp));
							}
						}
						else
						{
							GetCharAlert(buyout.playerID).OnShowAlert("INGAME_STATUS_ALERT_ACQUIRING", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_USE_BUYOUT:
					{
						P_GC_USE_BUYOUT useBuyout = packet as P_GC_USE_BUYOUT;
						Player player = GetPlayers()[useBuyout.playerID];
						// Uses one buyout locally; GC_CHANGE_BUYOUT_COUNT sets the count outright
						// instead.
						player.SetBuyoutCount(player.GetBuyoutCount() - 1);
						RefreshBuyoutHUD(useBuyout.playerID);
						break;
					}
					case Packet_GC.PACKET_GC.GC_BETTING:
					{
						P_GC_BETTING betting = packet as P_GC_BETTING;
						// Stack betting sends the stack count and enable flag to the local popup.
						// Other betting types show a no-money alert to everyone when disabled, and
						// otherwise the betting popup to the local player.
						if (MapLogicInfo.blockBettingType == (int)BLOCK_BETTING_TYPE.BBT_STACK)
						{
							if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == betting.playerID)
							{
								StartCoroutine(ShowStackBettingPopup(betting.playerID, betting.blockId, betting.stackCount, betting.enable));
							}
							else
							{
								GetCharAlert(betting.playerID).OnShowAlert("INGAME_STATUS_ALERT_BETTING", 0);
							}
						}
						else if (!betting.enable)
						{
							GetCharAlert(betting.playerID).OnShowAlert("INGAME_STATUS_ALERT_BATTING_NOJOY", 2f, 0);
						}
						else if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == betting.playerID)
						{
							StartCoroutine(ShowBettingPopup(betting.playerID, betting.blockId));
						}
						else
						{
							GetCharAlert(betting.playerID).OnShowAlert("INGAME_STATUS_ALERT_BETTING", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_LOAN:
					{
						P_GC_LOAN loan = packet as P_GC_LOAN;
						// An amount of -1 means no loan is offered; only the local player sees
						// that alert and the queue waits its 2 seconds.
						if (loan.amount == -1L)
						{
							if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == loan.playerID)
							{
								GetCharAlert(loan.playerID).OnShowAlert("INGAME_STATUS_ALERT_NO_LOAN", 2f, 0);
								yield return new WaitForSeconds(2f);
							}
						}
						else if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == loan.playerID)
						{
							// The loan popup waits for any pending decision popup to close first
							// and reports its choice through OnUseLoan.
							while (InGamePopupManager.IsWaitingDecision())
							{
								yield return null;
							}
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.LOAN);
							if (popup != null)
							{
								popup_loan loanPopup = popup.GetComponent<popup_loan>();
								loanPopup.Show(loan.amount, DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp), new popup_base.CallBackFunc(OnUseLoan));
							}
						}
						else
						{
							GetCharAlert(loan.playerID).OnShowAlert("INGAME_STATUS_ALERT_LOAN", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_LOAN_RESULT:
					{
						P_GC_LOAN_RESULT loanResult = packet as P_GC_LOAN_RESULT;
						// On the loan day buff, the today-buff alert plays out and is hidden once
						// a loan resolves.
						if (GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_LOAN && _goTodayLoanBuffAlert != null)
						{
							StartCoroutine(util.DelayDeactiveByAnimation(_goTodayLoanBuffAlert, "ingame_alert_todaybuff"));
						}
						GetCharAlert(loanResult.playerID).Off("INGAME_STATUS_ALERT_LOAN");
						Player player = GetPlayers()[loanResult.playerID];
						// The loan is credited from a before-balance of 0, and _loanCount tracks
						// loans per player.
						player.GetMoneyFromJoy(0L, loanResult.amount);
						player.PlayInfo._loanCount++;
						if (StorymodeManager.Instance._isPlaying)
						{
							int equipId = StorymodeManager.Instance.GetAiUserEquipID(loanResult.playerID);
							if (CurrentMyPlayerID == loanResult.playerID)
							{
								equipId = 0;
							}
							StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.LOAN, new object[] { equipId });
						}
						else
						{
							StartCoroutine(ShowEmotionBalloon(loanResult.playerID, EMOTION_TYPE.ET_LOAN, string.Empty, 0, false));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_DELAY_TIME:
					{
						P_GC_DELAY_TIME delayTime = packet as P_GC_DELAY_TIME;
						// A server-requested pause: nothing else from the queue runs until it
						// ends.
						yield return new WaitForSeconds((float)delayTime.time);
						break;
					}
					case Packet_GC.PACKET_GC.GC_SHARED_STATUS:
					{
						P_GC_SHARED_STATUS sharedStatus = packet as P_GC_SHARED_STATUS;
						// The status arrives as bytes and is converted to an alert key before use.
						string status = Utility.ByteToString(sharedStatus.status, -1);
						// The local player does not see their own target-player skill alert;
						// everyone else does. The double-over jailbreak alert holds the queue for
						// its 2 seconds.
						if (sharedStatus.playerID != CurrentMyPlayerID || !status.Contains("INGAME_STATUS_ALERT_SKILL_TARGET_PLAYER"))
						{
							GetCharAlert(sharedStatus.playerID).OnShowAlert(status, 2f, 0);
							if (status.Equals("INGAME_STATUS_ALERT_JAILBREAK_DOUBLE_OVER"))
							{
								yield return new WaitForSeconds(2f);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ADD_BUFF_TO_BLOCK:
					{
						// The same deferral pattern as money moves: cause types 1086 and 1536
						// queue the buff on the packet's block, and 4017 queues it on the start
						// block, each keyed to the trigger player.
						System.Action<PACKET_GAME_BASE> addBuffAction = ProcessAddBuffToBlock;
						P_GC_ADD_BUFF_TO_BLOCK addBuff = packet as P_GC_ADD_BUFF_TO_BLOCK;
						bool invokeNow = true;
						if (addBuff.causeType == 1086)
						{
							AddBlockAction(addBuff.blockID, addBuff.triggerPlayerID, addBuffAction, packet);
							invokeNow = false;
						}
						else if (addBuff.causeType == 4017)
						{
							AddBlockAction(GetBlock(Block.Type.BT_START).Id(), addBuff.triggerPlayerID, addBuffAction, packet);
							invokeNow = false;
						}
						else if (addBuff.causeType == 1536)
						{
							AddBlockAction(addBuff.blockID, addBuff.triggerPlayerID, addBuffAction, packet);
							invokeNow = false;
						}
						if (invokeNow)
						{
							addBuffAction(packet);
							// After an immediate add, cause 129 waits 1 second when additionalData
							// is 1 and 0.5 seconds otherwise, and cause 2020 waits 1.5 seconds.
							if (addBuff.causeType == 129)
							{
								if (addBuff.additionalData == 1d)
								{
									yield return new WaitForSeconds(1f);
								}
								else
								{
									yield return new WaitForSeconds(0.5f);
								}
							}
							else if (addBuff.causeType == 2020)
							{
								yield return new WaitForSeconds(1.5f);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MODIFY_BUFF_FROM_BLOCK:
					{
						System.Action<PACKET_GAME_BASE> modifyBuffAction = ProcessModifyBuffFromBlock;
						P_GC_MODIFY_BUFF_FROM_BLOCK modifyBuff = packet as P_GC_MODIFY_BUFF_FROM_BLOCK;
						bool invokeNow = true;
						// Growth panda buff changes are deferred to the block; every other change
						// applies at once.
						if (modifyBuff.buffType == (int)BUFF_TYPE.BFT_GROWTH_PANDA)
						{
							AddBlockAction(modifyBuff.blockID, modifyBuff.triggerPlayerID, modifyBuffAction, packet);
							invokeNow = false;
						}
						if (invokeNow)
						{
							modifyBuffAction(packet);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_REMOVE_BUFF_FROM_BLOCK:
					{
						P_GC_REMOVE_BUFF_FROM_BLOCK removeBuff = packet as P_GC_REMOVE_BUFF_FROM_BLOCK;
						// Removal and multiplier refresh start in their own coroutines without
						// blocking the queue.
						StartCoroutine(RemoveBuffFromBlock(removeBuff));
						break;
					}
					case Packet_GC.PACKET_GC.GC_REFRESH_MULTIPLE_VALUE:
					{
						P_GC_REFRESH_MULTIPLE_VALUE refreshMultiple = packet as P_GC_REFRESH_MULTIPLE_VALUE;
						StartCoroutine(RefreshMultipleValue(refreshMultiple));
						break;
					}
					case Packet_GC.PACKET_GC.GC_ADD_BUFF_TO_CHAR:
					{
						P_GC_ADD_BUFF_TO_CHAR addBuff = packet as P_GC_ADD_BUFF_TO_CHAR;
						// Blizzard: the affected player is stored in _blizzardCurPlayerID for
						// ProcessBlizzardEffect, which is awaited, then the character's slide
						// state is reset.
						if (addBuff.buffType == (int)BUFF_TYPE.BFT_BLIZZARD)
						{
							_blizzardCurPlayerID = addBuff.playerID;
							yield return StartCoroutine(ProcessBlizzardEffect());
							ingame_character character = GetIngameCharacter(addBuff.playerID);
							character._slideState = ingame_character.SlideState.NONE;
							GameObject icePrefab = ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_icecity_blizzardice");
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								Block block = pair.Value;
								if (!block.IsEmpty() && block.Owner == addBuff.playerID)
								{
									GameObject region = GetRegion(block.Id());
									// Each block the player owns gets a child named
									// eff_icecity_blizzardice, made once and re-shown later; the
									// fixed name is what blizzard removal searches for.
									Transform ice = region.transform.Find("eff_icecity_blizzardice");
									if (ice == null)
									{
										GameObject iceObject = util.AddChild(region, icePrefab);
										iceObject.name = "eff_icecity_blizzardice";
										ice = iceObject.transform;
									}
									ice.gameObject.SetActive(true);
								}
							}
						}
						else if ((addBuff.buffType == (int)BUFF_TYPE.BFT_APPLY_TOLL_INCREASE || addBuff.buffType == (int)BUFF_TYPE.BFT_CURSE_REAPERCY || addBuff.buffType == (int)BUFF_TYPE.BFT_CURSE_REAPERCY_PLUS || addBuff.buffType == (int)BUFF_TYPE.BFT_APPLY_TOLL_INCREASE_N_SUMMON_ENEMY) && addBuff.causeType == 100004)
						{
							System.Action<PACKET_GAME_BASE> addCharBuffAction = OnAddBuffToCharBlockAction;
							AddBlockAction((int)addBuff.additionalData, addBuff.targetPlayerID, addCharBuffAction, packet);
						}
						else
						{
							AddBuffToChar(addBuff);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_REMOVE_BUFF_FROM_CHAR:
					{
						P_GC_REMOVE_BUFF_FROM_CHAR removeBuff = packet as P_GC_REMOVE_BUFF_FROM_CHAR;
						Player target = GetPlayers()[removeBuff.targetPlayerID];
						// The second-dice state from the packet is stored before the buff is
						// removed, since the dice check at the end of this case reads it.
						target.EnableSecondDice = removeBuff.enableSecondDice;
						// Removing a slot-1 blizzard clears the stored player and hides the ice
						// child on every block, not only the owner's.
						if (removeBuff.buffSlotNum == 1 && removeBuff.buffType == (int)BUFF_TYPE.BFT_BLIZZARD)
						{
							_blizzardCurPlayerID = -1L;
							ingame_character character = GetIngameCharacter(removeBuff.playerID);
							character._slideState = ingame_character.SlideState.NONE;
							foreach (KeyValuePair<int, Block> pair in _blocks)
							{
								GameObject region = GetRegion(pair.Value.Id());
								Transform ice = region.transform.Find("eff_icecity_blizzardice");
								if (ice != null)
								{
									ice.gameObject.SetActive(false);
								}
							}
						}
						else
						{
							BUFF_INFO buffInfo = target.GetBuffInfo();
							// Every removal except the drop-item-on-route buff also refreshes the
							// buff UI, and toggles the local owner's dice toll view off and on to
							// rebuild it.
							if (buffInfo.buffType != BUFF_TYPE.BFT_GET_DROP_ITEM_ON_MOVE_ROUTE)
							{
								RemoveBuffFromChar(target);
								GamePlayer playInfo = GetPlayInfo(removeBuff.targetPlayerID);
								StartCoroutine(playInfo.RefreshPlayerBuffUI(-1));
								if (IsOwnerTurn() && IsShowBlockTollUIByDice && removeBuff.targetPlayerID == CurrentMyPlayerID)
								{
									ShowBlockTollUIByDice(false);
									ShowBlockTollUIByDice(true);
								}
							}
							else
							{
								RemoveBuffFromChar(target);
							}
						}
						// When the local player's second dice is turned off while the dice control
						// is active, the main dice is restored and the second-dice effect hidden.
						if (removeBuff.targetPlayerID == CurrentMyPlayerID && _diceControl.IsActive() && target.EnableSecondDice != -1)
						{
							_diceControl.ChangeMainDice();
							if (_changeSecondDicdEff != null)
							{
								_changeSecondDicdEff.SetActive(false);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ADD_ABILITY_BUFF_TO_CHAR:
					{
						P_GC_ADD_ABILITY_BUFF_TO_CHAR addAbilityBuff = packet as P_GC_ADD_ABILITY_BUFF_TO_CHAR;
						Player target = GetPlayers()[addAbilityBuff.targetPlayerID];
						target.AbilityBuffType = addAbilityBuff.abilityType;
						target.AbilityBuffValue = addAbilityBuff.abilityValue;
						target.AbilityBuffTurnCount = addAbilityBuff.abilityTurnCount;
						GetPlayInfo(addAbilityBuff.targetPlayerID).RefreshPlayerAbilityBuffUI(addAbilityBuff.causeType);
						break;
					}
					case Packet_GC.PACKET_GC.GC_REMOVE_ABILITY_BUFF_FROM_CHAR:
					{
						P_GC_REMOVE_ABILITY_BUFF_FROM_CHAR removeAbilityBuff = packet as P_GC_REMOVE_ABILITY_BUFF_FROM_CHAR;
						Player target = GetPlayers()[removeAbilityBuff.targetPlayerID];
						// Removal clears only the type to -1; the value and turn count from the
						// last add stay on the Player.
						target.AbilityBuffType = -1;
						GetPlayInfo(removeAbilityBuff.targetPlayerID).RefreshPlayerAbilityBuffUI(-1);
						break;
					}
					case Packet_GC.PACKET_GC.GC_SET_MAP_ABILITY_GRADE:
					{
						P_GC_SET_MAP_ABILITY_GRADE abilityGrade = packet as P_GC_SET_MAP_ABILITY_GRADE;
						Player target = GetPlayers()[abilityGrade.targetPlayerID];
						target.MapAbilityGrade = abilityGrade.grade;
						// The grade is stored on the Player before the HUD refresh reads it.
						RefreshMapAbilityGrade(abilityGrade.targetPlayerID);
						break;
					}
					case Packet_GC.PACKET_GC.GC_SHOW_POPUP:
					{
						P_GC_SHOW_POPUP showPopup = packet as P_GC_SHOW_POPUP;
						// Only popup type 0, the map ability toast, is handled; other types do
						// nothing.
						if (showPopup.popupType != 0)
						{
							break;
						}
						if (_goGetDropItemToastPopup != null)
						{
							_goGetDropItemToastPopup.SetActive(false);
						}
						// If the common toast is still on screen, the map ability toast waits 1.8
						// seconds so the two do not overlap.
						if (_goCommonToastPopup.activeSelf)
						{
							yield return new WaitForSeconds(1.8f);
						}
						_goMapAbilityToastPopup.SetActive(true);
						GameObject toastMain = util.Find(_goMapAbilityToastPopup, "main", false);
						List<MAP_ABILITY_INFO> abilityInfos = DataManager.instance.GetMapAbilityInfoList(MapLogicInfo.mapAbilityID);
						// arg1 is a 1-based index into the map's ability list.
						MAP_ABILITY_INFO abilityInfo = abilityInfos[showPopup.arg1 - 1];
						util.Find(toastMain, "text_title", false).GetComponent<UILabel>().text = StringManager.Instance().GetString(abilityInfo.nameIndex, null);
						GameObject icon = util.Find(toastMain, "text_sub/Sprite", false);
						if (string.IsNullOrEmpty(abilityInfo.iconName))
						{
							icon.SetActive(false);
						}
						else
						{
							icon.SetActive(true);
							icon.GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", abilityInfo.iconName)) as Texture;
						}
						bool playBuffDirection = false;
						// The buff type comes from the first argument of the first script; for
						// MACT_BANKRUPT it is replaced below by the second argument.
						MAP_ABILTIY_BUFF_TYPE buffType = (MAP_ABILTIY_BUFF_TYPE)System.Convert.ToInt32(abilityInfo.scriptList[0].args[0]);
						UILabel subText = util.Find(toastMain, "text_sub", false).GetComponent<UILabel>();
						// Bankruptcy-triggered abilities switch to a map-specific blank BGM and
						// queue the map's _3 track after it, then play the map background change;
						// some maps wait for it before starting the idle loop.
						if (abilityInfo.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_BANKRUPT || abilityInfo.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_BANKRUPT_GET_EMPTY_BLOCK)
						{
							string blankBGM;
							if (_mapLogicInfo.mapAbilityID == 14)
							{
								blankBGM = "Sound/BGM_Ingame_Hongkong_Blank";
							}
							else if (_mapLogicInfo.mapAbilityID == 15)
							{
								blankBGM = "Sound/BGM_Ingame_IdolSoccer_Blank";
							}
							else if (_mapLogicInfo.mapAbilityID == 16 || _mapLogicInfo.mapAbilityID == 17)
							{
								blankBGM = "Sound/BGM_Ingame_Hotspring_Blank";
							}
							else
							{
								blankBGM = "Sound/BGM_Ingame_Opera_Blank";
							}
							SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = blankBGM });
							SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_3", MapSkinBGMInfo.mapBGMName), isNext = true });
							subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
							Animation mapAnimation = _goMapBG.GetComponent<Animation>();
							if (abilityInfo.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_BANKRUPT)
							{
								if (mapAnimation != null)
								{
									if (_mapLogicInfo.mapAbilityID == 14)
									{
										yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame_hongkong_block_change", null));
										mapAnimation.Play("ingame_hongkong_B_idle");
									}
									else if (_mapLogicInfo.mapAbilityID == 15)
									{
										yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame__IdolSoccer_block_change", null));
										mapAnimation.Play("ingame__IdolSoccer_B_idle");
									}
									else if (_mapLogicInfo.mapAbilityID == 16 || _mapLogicInfo.mapAbilityID == 17)
									{
										yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame_Hot_spring_block_change", null));
										mapAnimation.Play("ingame_Hot_spring_A_idle");
									}
									else
									{
										mapAnimation.Play("ingame_block_change");
										GameObject prisonRegion = GetRegion(Block.Type.BT_PRISON);
										if (prisonRegion != null)
										{
											Animation operaAnimation = util.GetComponent<Animation>(prisonRegion, "block_ani/Opera_Block", false);
											if (operaAnimation != null)
											{
												yield return StartCoroutine(util.WaitAnimation(operaAnimation, "ingame_block_change_prison", null));
											}
										}
									}
								}
								buffType = (MAP_ABILTIY_BUFF_TYPE)System.Convert.ToInt32(abilityInfo.scriptList[0].args[1]);
							}
							else if (mapAnimation != null)
							{
								if (_mapLogicInfo.mapAbilityID == 14)
								{
									yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame_hongkong_block_change", null));
									mapAnimation.Play("ingame_hongkong_B_idle");
								}
								else if (_mapLogicInfo.mapAbilityID == 15)
								{
									yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame__IdolSoccer_block_change", null));
									mapAnimation.Play("ingame__IdolSoccer_B_idle");
								}
								else if (_mapLogicInfo.mapAbilityID == 16)
								{
									yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame_Hot_spring_block_change", null));
									mapAnimation.Play("ingame_Hot_spring_A_idle");
								}
								else if (_mapLogicInfo.mapAbilityID == 17)
								{
									yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame__IdolSoccer_block_change", null));
									mapAnimation.Play("ingame_Hot_spring_A_idle");
								}
							}
						}
						else if (abilityInfo.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_SPECIFIC_TURN)
						{
							subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
							if (_mapLogicInfo.mapAbilityID == 16)
							{
								SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = "Sound/BGM_Ingame_Hotspring_Blank" });
								SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_3", MapSkinBGMInfo.mapBGMName), isNext = true });
								Animation mapAnimation = _goMapBG.GetComponent<Animation>();
								if (mapAnimation != null)
								{
									yield return StartCoroutine(util.WaitAnimation(mapAnimation, "ingame_Hot_spring_block_change", null));
									mapAnimation.Play("ingame_Hot_spring_A_idle");
								}
							}
						}
						else
						{
							switch (buffType)
							{
							case MAP_ABILTIY_BUFF_TYPE.MABT_GET_EMPTY_CITY:
								subText.text = string.Format(StringManager.Instance().GetString(abilityInfo.descIndex, null), abilityInfo.scriptList[0].args[1]);
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_ALL_ENEMY_CURSE:
								subText.text = string.Format(StringManager.Instance().GetString(abilityInfo.descIndex, null), abilityInfo.scriptList[0].args[2], abilityInfo.scriptList[0].args[1]);
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_RANDOM_ENMEY_MOVE_MY_BLOCK:
								subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_NAVY_SUPPORT:
							{
								int maxGrade = 0;
								// Team games use conditionValue2 and free-for-all games use
								// conditionValue1 as the maximum grade. The buff direction plays
								// only while the player is below it; at the cap a max-reached
								// message is shown instead.
								if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
								{
									maxGrade = abilityInfo.conditionValue2;
								}
								else
								{
									maxGrade = abilityInfo.conditionValue1;
								}
								Player player = _players[showPopup.playerID];
								if (player.MapAbilityGrade < maxGrade)
								{
									playBuffDirection = true;
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								}
								else
								{
									subText.text = StringManager.Instance().GetString("pirate_lucky_max", null);
								}
								break;
							}
							case MAP_ABILTIY_BUFF_TYPE.MABT_PIRATE_COUNTER:
							{
								int maxGrade = 0;
								if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
								{
									maxGrade = abilityInfo.conditionValue2;
								}
								else
								{
									maxGrade = abilityInfo.conditionValue1;
								}
								// Pirate counter plays its direction if any non-bankrupt opponent
								// not on the player's team is still below the maximum grade.
								foreach (KeyValuePair<long, Player> pair in _players)
								{
									Player other = pair.Value;
									if (!other.Bankruptcy && !IsSameTeam(showPopup.playerID, other.AccountId()) && other.MapAbilityGrade < maxGrade)
									{
										playBuffDirection = true;
										break;
									}
								}
								if (playBuffDirection)
								{
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								}
								else
								{
									subText.text = StringManager.Instance().GetString("pirate_curse_max", null);
								}
								break;
							}
							case MAP_ABILTIY_BUFF_TYPE.MABT_MYSTERY_SUPPORT:
							{
								int maxGrade = 0;
								if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
								{
									maxGrade = abilityInfo.conditionValue2;
								}
								else
								{
									maxGrade = abilityInfo.conditionValue1;
								}
								Player player = _players[showPopup.playerID];
								if (player.MapAbilityGrade < maxGrade)
								{
									playBuffDirection = true;
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
									SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_RedPower", isBGM = false });
								}
								else
								{
									subText.text = StringManager.Instance().GetString("pirate_lucky_max", null);
								}
								break;
							}
							case MAP_ABILTIY_BUFF_TYPE.MABT_MOVE_RANDOM:
								SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_WarpZone", isBGM = false });
								subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_ROULETTE_BUFF:
								_rouletteEffctCount = 0;
								// An arg2 of 0 means the ability could not apply, and the
								// description key with _error appended is shown instead; this
								// holds for roulette, own-move, region and teleport buffs.
								if (showPopup.arg2 != 0)
								{
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
									SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Rullet", isBGM = false });
								}
								else
								{
									subText.text = StringManager.Instance().GetString(string.Format("{0}_error", abilityInfo.descIndex), null);
								}
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_MOVE_OWN:
								if (showPopup.arg2 != 0)
								{
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								}
								else
								{
									subText.text = StringManager.Instance().GetString(string.Format("{0}_error", abilityInfo.descIndex), null);
								}
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_REGION_BUFF:
								_rouletteEffctCount = 0;
								if (showPopup.arg2 != 0)
								{
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
									SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Dolphin", isBGM = false });
								}
								else
								{
									subText.text = StringManager.Instance().GetString(string.Format("{0}_error", abilityInfo.descIndex), null);
								}
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_TELEPORT_BLOCK_BUFF:
								if (showPopup.arg2 != 0)
								{
									subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								}
								else
								{
									subText.text = StringManager.Instance().GetString(string.Format("{0}_error", abilityInfo.descIndex), null);
								}
								break;
							case MAP_ABILTIY_BUFF_TYPE.MABT_STACK_BUFF:
							{
								// Stack buff hides the toast and runs its effect later as a block
								// action on the start block. _isFinishCrystalAnimation is set
								// false only when arg3 is positive.
								_goMapAbilityToastPopup.SetActive(false);
								if (showPopup.arg3 > 0)
								{
									_isFinishCrystalAnimation = false;
								}
								else
								{
									_isFinishCrystalAnimation = true;
								}
								// The lambda captures abilityInfo so the deferred handler still
								// has this ability's data when it runs.
								System.Action<PACKET_GAME_BASE> stackBuffAction = blockPacket => OnStackBuffBlockAction(blockPacket, abilityInfo);
								AddBlockAction(GetBlock(Block.Type.BT_START).Id(), showPopup.playerID, stackBuffAction, packet);
								break;
							}
							default:
								subText.text = StringManager.Instance().GetString(abilityInfo.descIndex, null);
								break;
							}
							if (playBuffDirection)
							{
								StartCoroutine(PlayMapAbilityBuffDirection(buffType));
							}
						}
						// The toast is held for 2 seconds only if it is still active; stack buff
						// has already hidden it.
						if (_goMapAbilityToastPopup.activeInHierarchy)
						{
							toastMain.GetComponent<Animation>().Play("ingame_alert_in");
							yield return new WaitForSeconds(2f);
							toastMain.GetComponent<Animation>().Play("ingame_alert_out");
						}
						// A roulette that applied holds the queue until its popup closes.
						if (buffType == MAP_ABILTIY_BUFF_TYPE.MABT_ROULETTE_BUFF && showPopup.arg2 != 0)
						{
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.ROULETTE);
							if (popup != null)
							{
								popup_roulette roulette = popup.GetComponent<popup_roulette>();
								roulette.Show(showPopup.arg2);
								while (roulette.IsShow)
								{
									yield return null;
								}
							}
						}
						else if (buffType == MAP_ABILTIY_BUFF_TYPE.MABT_START_BLOCK_BUFF)
						{
							GameObject startRegion = GetRegion(Block.Type.BT_START);
							GameObject salute = util.Find(startRegion, "block_ani/eff_gun_salute", true);
							if (salute != null)
							{
								StartCoroutine(util.DelayDeactiveByEffectAlive(salute, false));
							}
							if (_goStartBlockBuffEffect != null)
							{
								StartCoroutine(util.DelayDeactiveByEffectAlive(_goStartBlockBuffEffect, true));
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_MOON_INFO:
					{
						P_GC_MOON_INFO moonInfo = packet as P_GC_MOON_INFO;
						GameObject moon = util.FindChildRecursive(GetUIRoot().transform, "mystery_moon", true).gameObject;
						// A positive count shows the moon. On first appearance the BGM switches,
						// the background opening animation is awaited, then the idle loop starts
						// and the prison effect plays out.
						if (0 < moonInfo.remainedCount)
						{
							if (!moon.activeSelf)
							{
								SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_3", MapSkinBGMInfo.mapBGMName) });
								moon.SetActive(true);
								yield return StartCoroutine(util.WaitAnimation(_goMapBG.GetComponent<Animation>(), "ingame_map_bg_mystery_supermoon_open", null));
								Animation mapAnimation = _goMapBG.GetComponent<Animation>();
								if (mapAnimation != null)
								{
									mapAnimation.Play("ingame_map_bg_mystery_supermoon_idle");
								}
								GameObject prisonRegion = GetRegion(Block.Type.BT_PRISON);
								GameObject prisonEffect = util.Find(prisonRegion, "block_ani/eff_mystery_prison", true);
								if (prisonEffect != null)
								{
									StartCoroutine(util.DelayDeactiveByEffectAlive(prisonEffect, false));
								}
								util.Find(moon, "img/num", false).GetComponent<UILabel>().text = moonInfo.remainedCount.ToString();
							}
							else if (moonInfo.remainedCount == 3)
							{
								SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_3", MapSkinBGMInfo.mapBGMName) });
								util.Find(moon, "img/num", false).GetComponent<UILabel>().text = moonInfo.remainedCount.ToString();
							}
							else
							{
								yield return StartCoroutine(util.WaitAnimation(moon.GetComponent<Animation>(), "ingame_ui_mystery_moon_scale_up", null));
								util.Find(moon, "img/num", false).GetComponent<UILabel>().text = moonInfo.remainedCount.ToString();
								if (_mapLogicInfo.mapAbilityID == 3)
								{
									moon.GetComponent<Animation>().Play("ingame_ui_mystery_moon_scale_down");
								}
							}
						}
						else
						{
							Animation mapAnimation = _goMapBG.GetComponent<Animation>();
							if (mapAnimation != null)
							{
								mapAnimation.Play("ingame_map_bg_mystery_supermoon_close");
								mapAnimation.PlayQueued("ingame_map_bg_mystery_idle", QueueMode.CompleteOthers);
							}
							StartCoroutine(util.DelayDeactiveByAnimation(moon, "ingame_ui_mystery_moon_out"));
							SoundManager.instance.Play(new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_2", MapSkinBGMInfo.mapBGMName) });
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_INVOKE_ABILITY:
					{
						P_GC_INVOKE_ABILITY invokeAbility = packet as P_GC_INVOKE_ABILITY;
						// Character abilities show an alert whose name and text keys are built
						// from the ability type; type 63 also waits for the take-over-fail effect
						// to finish.
						if (invokeAbility.isCharAbility)
						{
							GameObject alert = GetCharAlert(invokeAbility.playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_CHARACTER_ABILITY", 0);
							if (alert != null)
							{
								UILabel nameLabel = util.GetComponent<UILabel>(alert, "main/ability_name", false);
								if (nameLabel != null)
								{
									nameLabel.text = StringManager.Instance().GetString(string.Format("ability_name_{0}", invokeAbility.abilityType), null);
								}
								UILabel alertLabel = util.GetComponent<UILabel>(alert, "main/ability_alert", false);
								if (alertLabel != null)
								{
									alertLabel.text = StringManager.Instance().GetString(string.Format("ability_alert_{0}", invokeAbility.abilityType), null);
								}
							}
							if (invokeAbility.abilityType == 63 && _goTakeOverFailEffect != null)
							{
								yield return StartCoroutine(util.DelayDeactiveByEffectAlive(_goTakeOverFailEffect, false));
							}
						}
						else if (invokeAbility.abilityType == 22)
						{
							GetCharAlert(invokeAbility.playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_GOLDENCOW_DOUBLE", 0);
						}
						else if (invokeAbility.abilityType == 28)
						{
							// Ability type 28 is deferred to the block given by arg, keyed to the
							// target player, with the packet captured for the handler.
							System.Action<PACKET_GAME_BASE> abilityAction = blockPacket => OnInvokeAbilityBlockAction(blockPacket, invokeAbility);
							AddBlockAction(invokeAbility.arg, invokeAbility.targetPlayerID, abilityAction, packet);
						}
						else
						{
							// Ability type 34 stores arg as the player's dice control buff value
							// before the dice ability alert shows.
							if (invokeAbility.abilityType == 34)
							{
								Player player = GetPlayer(invokeAbility.playerID);
								if (player != null)
								{
									player.DiceControlBuffValue = invokeAbility.arg;
								}
							}
							GameObject alert = GetCharAlert(invokeAbility.playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_DICE_ABILITY", 0);
							if (alert != null)
							{
								UILabel nameLabel = util.GetComponent<UILabel>(alert, "main/ability_name", false);
								if (nameLabel != null)
								{
									nameLabel.text = StringManager.Instance().GetString(string.Format("ability_name_{0}", invokeAbility.abilityType), null);
								}
								UILabel alertLabel = util.GetComponent<UILabel>(alert, "main/ability_alert", false);
								if (alertLabel != null)
								{
									alertLabel.text = StringManager.Instance().GetString(string.Format("ability_alert_{0}", invokeAbility.abilityType), null);
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_RUN_GOODS:
					{
						// Goods wait until no direction is playing before any handling, including
						// the deferred case.
						while (_curDirectionPlayCount != 0)
						{
							yield return null;
						}
						System.Action<PACKET_GAME_BASE> runGoodsAction = ProcessRunGoods;
						P_GC_RUN_GOODS runGoods = packet as P_GC_RUN_GOODS;
						ITEM_GOODS goodsInfo;
						if (!DataManager.instance.GetItemInfo(runGoods.goodsID, out goodsInfo))
						{
							break;
						}
						// Trophy and attendance goods run later, as block actions on the start
						// block.
						if (goodsInfo.type == (int)GOODS_TYPE.GT_NUMBER_ONE_TROPHY || goodsInfo.type == (int)GOODS_TYPE.GT_ATTENDANCE_CHECK)
						{
							AddBlockAction(GetBlock(Block.Type.BT_START).Id(), runGoods.playerID, runGoodsAction, packet);
						}
						else if (runGoods.activeDefeceGoodsId != -1 && runGoods.activeDefeceGoodsPlayerId != -1L)
						{
							GamePlayer target = GetPlayInfo(runGoods.targetPlayerID);
							StartCoroutine(target.ShowGoodsAlert(goodsInfo, GamePlayer.GOODS_ALERT_TYPE.DEFENCE_ATTACK, runGoods.transcendAbilityId));
							if (0 <= runGoods.slotIdx)
							{
								Player player = GetPlayers()[runGoods.playerID];
								if (0 < player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx])
								{
									player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx] = runGoods.remainCount;
									target.UpdateGoodsActiveCount();
								}
							}
							ITEM_GOODS defenceGoodsInfo;
							if (DataManager.instance.GetItemInfo(runGoods.activeDefeceGoodsId, out defenceGoodsInfo))
							{
								GamePlayer defender = GetPlayInfo(runGoods.activeDefeceGoodsPlayerId);
								yield return StartCoroutine(defender.ShowGoodsAlert(defenceGoodsInfo, GamePlayer.GOODS_ALERT_TYPE.DEFENCE_DEF, runGoods.activeDefenceTranscendAbilityId));
							}
						}
						else
						{
							GamePlayer target = GetPlayInfo(runGoods.targetPlayerID);
							// Other goods choose by their in-game effect ID: HIGHLIGHT updates the
							// count and awaits the alert, DEFAULT runs ProcessRunGoods at once,
							// and anything else only updates the count.
							GamePlayer.GOODS_ALERT_TYPE alertType = (GamePlayer.GOODS_ALERT_TYPE)DataManager.instance.GetGoodsIngameEffectId(goodsInfo.type);
							if (alertType == GamePlayer.GOODS_ALERT_TYPE.HIGHLIGHT)
							{
								if (0 <= runGoods.slotIdx)
								{
									Player player = GetPlayers()[runGoods.playerID];
									if (0 < player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx])
									{
										player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx] = runGoods.remainCount;
										target.UpdateGoodsActiveCount();
									}
								}
								yield return StartCoroutine(target.ShowGoodsAlert(goodsInfo, GamePlayer.GOODS_ALERT_TYPE.HIGHLIGHT, runGoods.transcendAbilityId));
							}
							else if (alertType == GamePlayer.GOODS_ALERT_TYPE.DEFAULT)
							{
								runGoodsAction(packet);
							}
							else if (0 <= runGoods.slotIdx)
							{
								Player player = GetPlayers()[runGoods.playerID];
								if (0 < player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx])
								{
									player.PlayInfo._curGoodsActiveCount[runGoods.slotIdx] = runGoods.remainCount;
									target.UpdateGoodsActiveCount();
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_UPDATE_GOODS_COUNT:
					{
						P_GC_UPDATE_GOODS_COUNT updateGoods = packet as P_GC_UPDATE_GOODS_COUNT;
						ITEM_GOODS goodsInfo;
						if (DataManager.instance.GetItemInfo(updateGoods.goodsID, out goodsInfo))
						{
							GamePlayer target = GetPlayInfo(updateGoods.targetPlayerID);
							if (0 <= updateGoods.slotIdx)
							{
								Player player = GetPlayers()[updateGoods.playerID];
								// Like the goods case, the count is overwritten only when the
								// slot's current count is positive.
								if (0 < player.PlayInfo._curGoodsActiveCount[updateGoods.slotIdx])
								{
									player.PlayInfo._curGoodsActiveCount[updateGoods.slotIdx] = updateGoods.activeCount;
									target.UpdateGoodsActiveCount();
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_DICE:
					{
						P_GC_CHANGE_DICE changeDice = packet as P_GC_CHANGE_DICE;
						// Only the local player's dice are switched. The main dice wins when its
						// ID matches; the second dice is chosen only when one is equipped (ID
						// above 0), its ID matches and enableSecond is -1.
						if (changeDice.playerID == CurrentMyPlayerID)
						{
							Player player = GetPlayers()[changeDice.playerID];
							player.EnableSecondDice = changeDice.enableSecond;
							if (player.EquipInfo.dice.iteminfo_dice_ID == changeDice.changeDiceId)
							{
								_diceControl.ChangeMainDice();
							}
							else if (player.EquipInfo.secondDice.iteminfo_dice_ID > 0 && player.EquipInfo.secondDice.iteminfo_dice_ID == changeDice.changeDiceId && changeDice.enableSecond == -1)
							{
								_diceControl.ChangeSecondDice();
							}
						}
						if (changeDice.isChangeSecondDice)
						{
							// The second-dice effect is looked up under the popup panel, or made
							// once and hidden, before it is shown.
							if (_changeSecondDicdEff == null)
							{
								_changeSecondDicdEff = util.Find(GetUIPopupPanel(), "INGAME_EFFECT_SECOND_DICE", false);
								if (_changeSecondDicdEff == null)
								{
									_changeSecondDicdEff = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_EFFECT_SECOND_DICE"));
									_changeSecondDicdEff.name = "INGAME_EFFECT_SECOND_DICE";
									_changeSecondDicdEff.SetActive(false);
								}
							}
							if (_changeSecondDicdEff != null)
							{
								_changeSecondDicdEff.SetActive(true);
							}
						}
						else if (_changeSecondDicdEff != null)
						{
							_changeSecondDicdEff.SetActive(false);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_LOTTO:
					{
						P_GC_LOTTO lotto = packet as P_GC_LOTTO;
						Player player = GetPlayers()[lotto.playerID];
						player.GetMoneyFromBank(lotto.toBeforeMoney, lotto.lottoMoney);
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_BUYOUT_COUNT:
					{
						P_GC_CHANGE_BUYOUT_COUNT buyoutCount = packet as P_GC_CHANGE_BUYOUT_COUNT;
						Player player = GetPlayers()[buyoutCount.playerID];
						player.SetBuyoutCount(buyoutCount.buyoutCount);
						RefreshBuyoutHUD(buyoutCount.playerID);
						if (buyoutCount.causeType == 2018)
						{
							GetCharAlert(buyoutCount.playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_2TAKEOVER", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_TURN_END:
					{
						// The dummy server is told to start the next turn; a connected player
						// sends FINISH_TURN; observers send nothing.
						if (UseDummyServer)
						{
							DummyServer.SendMessage("NextTurn");
						}
						else if (!GameGlobal.Instance().isObserverMode)
						{
							NetworkProcess.Instance().Send_CG_FINISH_TURN();
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_CONTINUE_DATA_INFO:
					{
						// Reconnect restore runs at 10x time with effect sounds muted so
						// rebuilding the board plays out fast; both are undone at the end of this
						// case.
						Time.timeScale = 10f;
						SoundManager.instance._MuteEffectSound = true;
						P_GC_CONTINUE_DATA_INFO continueData = packet as P_GC_CONTINUE_DATA_INFO;
						var users = GameGlobal.Instance().Users;
						int userIndex = 0;
						// Slot entries of -1 are skipped without moving userIndex, so the nth
						// filled entry maps to the nth user. Slots 0, -1, 1, 2 put entries 0, 2
						// and 3 on users 0, 1 and 2.
						for (int i = 0; i < continueData.playInfo.Length; i++)
						{
							if (continueData.playInfo[i]._slotIndex == -1)
							{
								continue;
							}
							if (users[userIndex] != null)
							{
								Player player = GetPlayers()[users[userIndex]._userInfo.accountSeq];
								player.SetPlayerInfo(continueData.playInfo[i]);
							}
							userIndex++;
						}
						if (_goTurnMoneyInfo != null)
						{
							_goTurnMoneyInfo.SetActive(true);
							UITable moneyTable = util.GetComponent<UITable>(_goTurnMoneyInfo, "txt_type_default", false);
							Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
							MojitoLocalize timeText = util.GetComponent<MojitoLocalize>(_goTurnMoneyInfo, "txt_type_default/txt_time", false);
							// The turn money panel's title and number are set for the play type
							// the same way as at game start, with extra guild match and story mode
							// labels.
							if (PlayTypeHelper.Instance().IsGuildMatch(playType) && timeText != null)
							{
								timeText.SetText(StringManager.Instance().GetString("b1263", null));
							}
							if (StorymodeManager.Instance._isPlaying)
							{
								GameObject numObject = util.Find(_goTurnMoneyInfo, "txt_type_default/txt_num", false);
								if (numObject != null)
								{
									numObject.SetActive(false);
								}
								if (timeText != null)
								{
									timeText.SetText(StringManager.Instance().GetString("s3381", null));
								}
							}
							else if (PlayTypeHelper.Instance().IsPlayTypeGrade(playType))
							{
								UILabel numLabel = util.GetComponent<UILabel>(_goTurnMoneyInfo, "txt_type_default/txt_num", false);
								if (numLabel != null)
								{
									numLabel.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().RoomInfo.roomGameMoney, true);
								}
							}
							else
							{
								GameObject numObject = util.Find(_goTurnMoneyInfo, "txt_type_default/txt_num", false);
								if (numObject != null)
								{
									numObject.SetActive(false);
									if (PlayTypeHelper.Instance().IsPlaySiege(playType))
									{
										numObject.SetActive(true);
										UILabel numLabel = util.GetComponent<UILabel>(_goTurnMoneyInfo, "txt_type_default/txt_num", false);
										if (numLabel != null)
										{
											numLabel.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().RoomInfo.roomGameMoney, true);
										}
									}
								}
								if (timeText != null)
								{
									if (playType == Define.PLAY_TYPE.PLAY_TYPE_AI_2)
									{
										timeText.SetText(StringManager.Instance().GetString("s3168", null));
									}
									else if (PlayTypeHelper.Instance().IsPlayTypeFree(playType))
									{
										timeText.SetText(StringManager.Instance().GetString("s3164", null));
									}
									else if (PlayTypeHelper.Instance().IsPlayTournamentMode(playType) || PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
									{
										timeText.SetText(StringManager.Instance().GetString("s3392", null));
									}
									else if (PlayTypeHelper.Instance().IsPlaySiege(playType) && GameGlobal.Instance().isObserverMode)
									{
										timeText.SetText(StringManager.Instance().GetString("siege_title", null));
									}
								}
							}
							if (moneyTable != null)
							{
								moneyTable.Reposition();
							}
						}
						foreach (Player player in GetPlayers().Values)
						{
							// Bankrupt players hide their character and show the bankruptcy HUD
							// unless they left the game. Only a bankrupt local player in regular
							// modes gets the cause popup.
							if (player.Bankruptcy)
							{
								util.Find(_characters[player.AccountId()], "render_object", false).SetActive(false);
								GamePlayer playInfo = GetPlayInfo(player.AccountId());
								if (!playInfo.IsExitPlayer)
								{
									GameObject bankruptcyObject = util.FindChildRecursive(playInfo.HUD.transform, "bankruptcy", false).gameObject;
									bankruptcyObject.SetActive(true);
									Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
									if (!GameGlobal.Instance().isObserverMode && !PlayTypeHelper.Instance().IsPlayTypeFree(playType) && !PlayTypeHelper.Instance().IsPlayTournamentMode(playType) && !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType) && player.AccountId() == CurrentMyPlayerID)
									{
										_popupBankruptCause.Show(player.BankruptCause, player.BankruptCauseID);
									}
								}
							}
							else
							{
								// Active players are rebuilt in place: buffs refreshed, character
								// moved to the block's char_mount and turned to face it.
								player.ReadyForPlay();
								GamePlayer playInfo = GetPlayInfo(player.AccountId());
								StartCoroutine(playInfo.RefreshPlayerBuffUI(-1));
								GameObject characterObject = _characters[player.AccountId()];
								GameObject region = GetRegion(player.CurrentBlockId());
								Transform charMount = util.FindChildRecursive(region.transform, "char_mount", false);
								Vector3 mountPosition = charMount.transform.position;
								GameObject renderObject = util.Find(playInfo.gameObject, "render_object", false);
								ingame_character character = GetIngameCharacter(player.AccountId());
								if (!character.Use3D)
								{
									// 2D characters face the mount by flipping x scale when the
									// mount lies to the right of the HUD object; 3D characters use
									// FlipMesh, compared with this component's own position.
									if (mountPosition.x > playInfo.gameObject.transform.position.x)
									{
										renderObject.transform.localScale = new Vector3(-1f, 1f, 1f);
										character.FlipSprite(true);
									}
									else
									{
										renderObject.transform.localScale = new Vector3(1f, 1f, 1f);
										character.FlipSprite(false);
									}
								}
								else
								{
									util.FlipMesh(renderObject, mountPosition.x > gameObject.transform.position.x, character.SrcScale);
								}
								characterObject.transform.position = mountPosition;
								character.CurrentBlock = player.CurrentBlockId();
								// The prison check count is synced to the remaining count; with no
								// remaining prison turns, the jail counter on the HUD is animated
								// out.
								player.PrisonCheckCount = player.PrisonRemainedCount();
								if (player.PrisonRemainedCount() != 0)
								{
									player.SetPrisonRemainedCount(player.PrisonRemainedCount());
								}
								else
								{
									StartCoroutine(util.WaitAnimation(playInfo.HUD.GetComponent<Animation>(), "ingame_hud_jailbreak_remaining_turn_out", null));
								}
							}
							// The first-turn double dice flag is cleared for everyone so the alert
							// does not fire on the next turn after reconnect.
							player.DoubleDiceAtFirstTurn = false;
						}
						_gameStatusAlert.RemainedCycle = continueData.remainedCycle;
						// Multipliers of 0 are left as they are rather than overwritten.
						if (0 < continueData.miniBattleMultiplyValue)
						{
							if (_miniBattleMultiple != null)
							{
								_miniBattleMultiple.SetMultiplyValue(continueData.miniBattleMultiplyValue);
							}
							RecentlyUseMiniBattleMultiple = continueData.recentlyUseMiniBattleMultiplyValue;
						}
						if (0 < continueData.arriveRandomBlockBuffMultiplyValue && _arriveRandomBlockBuffMultiple != null)
						{
							_arriveRandomBlockBuffMultiple.SetMultiplyValue(continueData.arriveRandomBlockBuffMultiplyValue);
						}
						_curGoldCowStep = continueData.goldCowStep;
						GoldCowPlyerID = continueData.goldCowPlayerId;
						_gameStatusAlert.AddBettingMoney(continueData.totalBettingMoney);
						// Restores the accumulated tax on the first reward block; on map ability 4
						// its name sprite switches to index 1, the opposite of the reset done by
						// skill type 88.
						if (0L < continueData.chargedTax)
						{
							_moneyControl._chargedTax = continueData.chargedTax;
							foreach (Block block in GetBlocks().Values)
							{
								if (block.BlockType() == Block.Type.BT_REWARD)
								{
									if (MapLogicInfo.mapAbilityID == 4)
									{
										GameObject nameObject = util.Find(GetRegion(block.Id()), "block_ani/name00_01", false);
										nameObject.GetComponent<SpriteRenderer>().sprite = nameObject.GetComponent<MultipleSpriteContainer>()._sprites[1];
									}
									GameObject rewardAlert = GetBlockAlert(block.Id()).OnShowAlert("INGAME_STATUS_ALERT_REWARD", 1);
									util.FindChildRecursive(rewardAlert.transform, "txt_money", true).gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(continueData.chargedTax, true);
									break;
								}
							}
						}
						if (!GameGlobal.Instance().isObserverMode)
						{
							Player myPlayer = GetPlayer(CurrentMyPlayerID);
							if (myPlayer.Bankruptcy)
							{
								StartCoroutine(ShowExitButton());
								GainExp = continueData.exp;
								// The ladder loss is the negated ladder point, then capped at
								// PreRankpointLadder. A ladderpoint of -30 gives 30, and with 20
								// points before the game the loss shown is 20.
								LoseRankpointLadder = -1L * continueData.ladderpoint;
								if (PreRankpointLadder < LoseRankpointLadder)
								{
									LoseRankpointLadder = PreRankpointLadder;
								}
							}
							else
							{
								// Up to three skill cards are recreated, with -1 marking an empty
								// slot. Auto play is then switched on for the reconnected player.
								for (int i = 0; i < 3; i++)
								{
									if (continueData.mySkill[i] != -1)
									{
										_skillCardOwnerHud.CreateMySkillCard(continueData.mySkill[i], continueData.mySkillEnchant[i], null);
									}
								}
								if (myPlayer.SkillCount() != 0)
								{
									_skillCardOwnerHud.ProcessNewSkillCard(0f);
								}
								IsAutoPlay = true;
								StartCoroutine(ShowStopAutoPlayButton(IsAutoPlay));
							}
						}
						if (_uiMsgCharSkill != null)
						{
							_uiMsgCharSkill.RefreshState();
						}
						if (_uiMsgCharm != null)
						{
							_uiMsgCharm.ToggleActive(false);
						}
						if (_uiMsgScroll != null)
						{
							_uiMsgScroll.Cancel();
						}
						// Keeps only the wait from the last owned non-resort region; it is awaited
						// after all region buffs are applied.
						IEnumerator lastOwnerWait = null;
						for (int i = 0; i < continueData.regions.Count; i++)
						{
							P_GC_CONTINUE_DATA_INFO.Region regionInfo = continueData.regions[i];
							Block block = GetBlock(regionInfo.id);
							block.IsGhost = regionInfo.isGhost;
							GameObject region = GetRegion(regionInfo.id);
							if (regionInfo.owner != -1L)
							{
								if (block.BlockType() == Block.Type.BT_RESORT)
								{
									_blockControl.RecvGetResort(regionInfo.owner, regionInfo.id, regionInfo.grade);
								}
								else
								{
									var ownerSet = block.SetOwnerAndGrade(regionInfo.owner, regionInfo.grade, false);
									lastOwnerWait = ownerSet != null ? ownerSet.Wait() : null;
								}
							}
							else if (regionInfo.isGhost)
							{
								block.SetGrade(regionInfo.grade, false);
								Transform buildingMount = util.FindChildRecursive(region.transform, "building_mount", false);
								GameObject ground = util.Find(region, "block_ani/ground", false);
								GameObject building = Object.Instantiate<GameObject>(_blockControl.BuildingPrefab, buildingMount.position, Quaternion.identity);
								building.transform.parent = buildingMount.transform;
								StartCoroutine(util.WaitTwoAnimation(building.GetComponent<Animation>(), string.Format("ingame_object_building_level{0}_stand", regionInfo.grade), ground.GetComponent<Animation>(), "ingame_block_deal_ground_stand"));
								StartCoroutine(_blockControl.DirectionBankruptBlock(regionInfo.id));
							}
							if (regionInfo.dropItemID != -1)
							{
								int dropGrade = DataManager.instance.GetEventDropItemGrade(regionInfo.dropItemProbID, regionInfo.dropItemID, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
								int dropType = DataManager.instance.GetEventDropItemType(regionInfo.dropItemProbID, regionInfo.dropItemID, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
								// Drop items whose grade lookup returns -1 are not attached.
								if (dropGrade != -1)
								{
									AttachDropItem(region, dropGrade, dropType);
								}
							}
						}
						List<int> buffBlockIds = new List<int>();
						for (int i = 0; i < continueData.regionBuffs.Count; i++)
						{
							P_GC_CONTINUE_DATA_INFO.RegionBuff regionBuff = continueData.regionBuffs[i];
							// Block IDs are de-duplicated only against the previous entry, which
							// assumes buffs come grouped by block. IDs 4, 4, 7 give [4, 7], while
							// 4, 7, 4 give [4, 7, 4] and block 4's toll alert is refreshed twice.
							if (buffBlockIds.Count == 0 || buffBlockIds[buffBlockIds.Count - 1] != regionBuff.id)
							{
								buffBlockIds.Add(regionBuff.id);
							}
							BUFF_TYPE buffType = (BUFF_TYPE)regionBuff.buffType;
							// Each restored buff starts from a fresh BUFF_INFO from DataManager,
							// filled from the packet, before it is added to the block.
							BUFF_INFO buffInfo = DataManager.instance.GetBuffInfo(buffType);
							buffInfo.value = regionBuff.buffValue;
							buffInfo.triggerPlayerId = regionBuff.triggerPlayerID;
							buffInfo.remainTurnCount = regionBuff.turnCount;
							buffInfo.isImmortal = regionBuff.isImmortal;
							buffInfo.additionalData = regionBuff.additional;
							blockBuff_control blockBuff = GetBlockBuff(regionBuff.id);
							blockBuff.AddBuff(buffInfo, true);
							if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT)
							{
								GameObject region = GetRegion(regionBuff.id);
								// Today-effect buffs on unowned blocks get the numbered loop
								// effect named today_effect; owned blocks get the version without
								// a number.
								if (GetBlock(regionBuff.id).Owner == -1L)
								{
									GameObject todayEffect = util.AddChild(region, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/block_loop_ani"));
									todayEffect.name = "today_effect";
								}
								else
								{
									util.AddChild(region, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/block_loop_ani_withoutnumber"));
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_RESERVED_GET)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_SetNewStrongPoint_1", 1, false, false, 0f, false));
								// Color index 1 is the fallback when the trigger player has no
								// in-game character.
								int colorIndex = 1;
								ingame_character trigger = GetIngameCharacter(regionBuff.triggerPlayerID);
								if (trigger != null)
								{
									colorIndex = trigger.ColorIndex;
								}
								ApplyTeamColor(effect.CurBuffEffect[1], colorIndex, false);
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_RECONSTRUCTION)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_Reconstruction", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MOVE_RANDOM_AT_ARRIVE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_NavalBase_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MOVE_PRISON_AT_ARRIVE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_NavyEnforcement_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON)
							{
								GameObject mysteryBlock = util.Find(GetRegion(regionBuff.id), "block_ani/block_mystery", true);
								if (mysteryBlock != null)
								{
									mysteryBlock.SetActive(true);
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_OWNER_CHANGE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_CowGameOfKitty", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_GROWTH_PANDA)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_GrowthPanda_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_SANDCASTLE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_NeatlySandcastle_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_WALL)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_WailingWall", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_ICE_BARRIER)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_IceBarrier_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_RESERVED_GET_2)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_RemotelyConquest_1", 1, false, false, 0f, false));
								int colorIndex = 1;
								ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
								if (trigger != null)
								{
									colorIndex = trigger.ColorIndex;
								}
								ApplyTeamColor(effect.CurBuffEffect[1], colorIndex, false);
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MOVE_START_BLOCK_AT_ARRIVE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_ExitOfPrison_1", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MOVE_TARGET_BLOCK_AT_ARRIVE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_ExitOfPrison_2", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_CHARM_WALL)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								// The charm wall starts the wall effect in slot 3 with the charm
								// loop as a sub-effect when no wall buff is present; with a wall
								// already in place, only the sub-effect is added to slot 1.
								if (blockBuff.GetBuffByType(BUFF_TYPE.BFT_WALL) == null)
								{
									StartCoroutine(effect.StartBuffEffect(3, "eff_skill_WailingWall", "Effect/Prefab/map/eff_skill_Charm_invoke_loop", false, false, 0f, false));
								}
								else
								{
									StartCoroutine(effect.StartSubBuffEffect(1, "Effect/Prefab/map/eff_skill_Charm_invoke_loop", false));
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_BLACK_HOLE)
							{
								// The BOOM child is reused when found and otherwise instantiated
								// and named so the next lookup finds it, then tinted to the
								// trigger player's color.
								GameObject boom = util.Find(GetRegion(regionBuff.id), "block_ani/adventure_mount/BOOM", true);
								if (boom != null)
								{
									boom.SetActive(true);
								}
								else
								{
									boom = util.AddChild(util.Find(GetRegion(regionBuff.id), "block_ani/adventure_mount", false), ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/adventure/INGAME_ADVENTURE_GIMMICK_BOOM"));
									boom.name = "BOOM";
								}
								int colorIndex = 1;
								ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
								if (trigger != null)
								{
									colorIndex = trigger.ColorIndex;
								}
								BuildingColorSelector[] colorSelectors = boom.GetComponentsInChildren<BuildingColorSelector>(true);
								if (colorSelectors != null)
								{
									for (int j = 0; j < colorSelectors.Length; j++)
									{
										colorSelectors[j].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
									}
								}
								boom.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_in");
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_ENEMY_BLACK_HOLE)
							{
								GameObject boom = util.Find(GetRegion(regionBuff.id), "block_ani/BOOM", true);
								if (boom != null)
								{
									boom.SetActive(true);
								}
								else
								{
									boom = util.AddChild(util.Find(GetRegion(regionBuff.id), "block_ani", false), ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/adventure/INGAME_ADVENTURE_GIMMICK_BOOM"));
									boom.name = "BOOM";
								}
								int colorIndex = 1;
								ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
								if (trigger != null)
								{
									colorIndex = trigger.ColorIndex;
								}
								BuildingColorSelector[] colorSelectors = boom.GetComponentsInChildren<BuildingColorSelector>(true);
								if (colorSelectors != null)
								{
									for (int j = 0; j < colorSelectors.Length; j++)
									{
										colorSelectors[j].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
									}
								}
								boom.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_in");
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_CONCERT_TICKET)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								if (effect != null)
								{
									Block block = GetBlock(regionBuff.id);
									ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
									if (trigger != null)
									{
										StartCoroutine(effect.StartBuffEffect(trigger.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_consert_ticket", 2, false, false, 0f, true));
									}
								}
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MINI_BLACK_HOLE)
							{
								buffEffect_control effect = GetRegion(regionBuff.id).GetComponent<buffEffect_control>();
								StartCoroutine(effect.StartBuffEffect("eff_skill_SmallBlackhall", 1, false, false, 0f, false));
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_CONCERT)
							{
								Transform buildingMount = util.FindChildRecursive(GetRegion(regionBuff.id).transform, "building_mount", false);
								Transform building = util.FindChildRecursive(buildingMount, "INGAME_OBJECT_BUILDING", false);
								if (building != null)
								{
									Block block = GetBlock(regionBuff.id);
									// At maximum grade the concert stage replaces the building,
									// and the ranker mark is raised by 0.4 so it stays visible
									// above the stage.
									if (block.Grade() >= block.MaxGrade())
									{
										building.gameObject.SetActive(false);
										Transform rankerMark = buildingMount.Find("INGAME_RANKER_MARK");
										if (rankerMark != null)
										{
											rankerMark.localPosition = new Vector3(rankerMark.localPosition.x, rankerMark.localPosition.y + 0.4f, rankerMark.localPosition.z);
										}
									}
								}
								if (buildingMount != null)
								{
									GameObject concert = util.Find(buildingMount.gameObject, "CONCERT", true);
									if (concert != null)
									{
										concert.SetActive(true);
									}
									else
									{
										concert = util.AddChild(buildingMount.gameObject, ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/idol/INGAME_OBJECT_BUILDING_consert"));
										concert.name = "CONCERT";
									}
									int colorIndex = 1;
									ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
									if (trigger != null)
									{
										colorIndex = trigger.ColorIndex;
									}
									BuildingColorSelector[] colorSelectors = concert.GetComponentsInChildren<BuildingColorSelector>(true);
									if (colorSelectors != null)
									{
										for (int j = 0; j < colorSelectors.Length; j++)
										{
											colorSelectors[j].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
										}
									}
								}
								PlayConcertMapEffect("ingame_IdolSoccer_consert_ready");
							}
							else if (buffInfo.buffType == BUFF_TYPE.BFT_MONOPOLY_COLORFUL)
							{
								GameObject region = GetRegion(regionBuff.id);
								util.Find(region, "block_ani/PI_Paint", false).SetActive(true);
								PrefabInstance paintInstance = util.GetComponent<PrefabInstance>(region, "block_ani/PI_Paint", false);
								paintInstance.Initialize();
								paintInstance.Instance.SetActive(true);
								ChangeParticleStartColor particleColor = util.GetComponent<ChangeParticleStartColor>(paintInstance.Instance);
								SpriteRenderer paintSprite = util.GetComponent<SpriteRenderer>(paintInstance.Instance, "ColorPaint_bloack", false);
								MeshRenderer paintFluid = util.GetComponent<MeshRenderer>(paintInstance.Instance, "ColorPaint_bloack/paint_fluid", false);
								bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
								int colorIndex = 1;
								ingame_character trigger = GetIngameCharacter(buffInfo.triggerPlayerId);
								if (trigger != null)
								{
									colorIndex = trigger.ColorIndex;
								}
								particleColor.ApplyTeamColor(colorIndex, isTeam);
								// Paint color and fluid material both come from the team palette
								// in team games and the individual palette otherwise, indexed by
								// the trigger player's color.
								if (isTeam)
								{
									paintSprite.color = _characterColors_Team[colorIndex];
								}
								else
								{
									paintSprite.color = _characterColors[colorIndex];
								}
								Material paintMaterial = ResourceManager.Load<Material>("Effect/Material/1810/" + GetPaintMaterial(colorIndex, isTeam));
								paintFluid.material = paintMaterial;
							}
						}
						// Toll multiplier alerts refresh once per de-duplicated block after all
						// its buffs are in place.
						for (int i = 0; i < buffBlockIds.Count; i++)
						{
							BlockMultipleToll toll = GetBlockMultiplyTollAllert(buffBlockIds[i]);
							if (toll != null)
							{
								StartCoroutine(toll.Show(toll.IsEnableActive()));
							}
						}
						// The last owner assignment is awaited before ghost directions and the
						// base UI come back.
						if (lastOwnerWait != null)
						{
							yield return StartCoroutine(lastOwnerWait);
						}
						foreach (Block block in GetBlocks().Values)
						{
							if (block.IsGhost)
							{
								StartCoroutine(_blockControl.DirectionBankruptBlock(block.Id()));
							}
						}
						ActiveBaseUI(true);
						ShowIngameChatOrStoryBtns();
						// Map ability 7 keeps the current stack buff count for later use, or -1
						// when none is active.
						yield return StartCoroutine(PlayMapAbilityStartDirection());
						if (_mapLogicInfo.mapAbilityID == 7)
						{
							if (continueData.currentStackBuffCount > 0)
							{
								_continueDataStackBuffCount = continueData.currentStackBuffCount;
							}
							else
							{
								_continueDataStackBuffCount = -1;
							}
						}
						// Normal speed returns and effect sound muting is restored from the saved
						// SoundSet preference.
						Time.timeScale = 1f;
						SoundManager.instance._MuteEffectSound = PlayerPrefs.GetInt("SoundSet") != 0;
						yield return StartCoroutine(util.DelayDeactiveByAnimation(_reconnectedInfo, "common_reconnected_success"));
						break;
					}
					case Packet_GC.PACKET_GC.GC_GHOST_CITY_INFO:
					{
						P_GC_GHOST_CITY_INFO ghostCityInfo = packet as P_GC_GHOST_CITY_INFO;
						// Each ghost city gets its grade, a fresh building with stand animations
						// and the bankrupt direction; then the queue pauses 1 second.
						for (int i = 0; i < ghostCityInfo.cityList.Count; i++)
						{
							P_GC_GHOST_CITY_INFO.GhostCity ghostCity = ghostCityInfo.cityList[i];
							Block block = GetBlock(ghostCity.id);
							block.SetGrade(ghostCity.grade, false);
							GameObject region = GetRegion(ghostCity.id);
							Transform buildingMount = util.FindChildRecursive(region.transform, "building_mount", false);
							GameObject ground = util.Find(region, "block_ani/ground", false);
							GameObject building = Object.Instantiate<GameObject>(_blockControl.BuildingPrefab, buildingMount.position, Quaternion.identity);
							building.transform.parent = buildingMount.transform;
							StartCoroutine(util.WaitTwoAnimation(building.GetComponent<Animation>(), string.Format("ingame_object_building_level{0}_stand", ghostCity.grade), ground.GetComponent<Animation>(), "ingame_block_deal_ground_stand"));
							StartCoroutine(_blockControl.DirectionBankruptBlock(ghostCity.id));
						}
						yield return new WaitForSeconds(1f);
						break;
					}
					case Packet_GC.PACKET_GC.GC_DROP_ITEM:
					{
						P_GC_DROP_ITEM dropItem = packet as P_GC_DROP_ITEM;
						// Toggling the sender off and on restarts its animation even if it is
						// still active.
						_goDropItemSender.SetActive(false);
						_goDropItemSender.SetActive(true);
						if (MapLogicInfo.mapAbilityID == 8)
						{
							SoundManager.instance.Play(new SoundInfo { soundName = "Sound/FX_Lostcity_Dropitem", isBGM = false });
						}
						else
						{
							SoundManager.instance.Play(new SoundInfo { soundName = "Sound/FX_Ingame_GiftStart", isBGM = false });
						}
						yield return new WaitForSeconds(1.5f);
						// Each item spawns on its block's region, passing its index; items whose
						// grade lookup returns -1 are skipped. The 1.5 second pauses frame the
						// sender animation and the spawns.
						for (int i = 0; i < dropItem.itemList.Count; i++)
						{
							P_GC_DROP_ITEM.DropItem item = dropItem.itemList[i];
							int dropGrade = DataManager.instance.GetEventDropItemGrade(item.probID, item.itemID, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
							int dropType = DataManager.instance.GetEventDropItemType(item.probID, item.itemID, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
							if (dropGrade != -1)
							{
								GameObject region = GetRegion(item.blockID);
								StartDropItemSpawnEffect(region, i, dropGrade, dropType);
							}
						}
						yield return new WaitForSeconds(1.5f);
						break;
					}
					case Packet_GC.PACKET_GC.GC_EXIT_PLAY:
					{
						// Waits for any bankruptcy processing still running so the exit flag does
						// not race it.
						while (_isWaitProcessBankrupt)
						{
							yield return null;
						}
						P_GC_EXIT_PLAY exitPlay = packet as P_GC_EXIT_PLAY;
						GetPlayInfo(exitPlay.userId).IsExitPlayer = true;
						break;
					}
					case Packet_GC.PACKET_GC.GC_TURN_OVER:
					{
						StartCoroutine(_gameStatusAlert.ChangeTurn(0));
						// The final turn count shows 0 and the queue waits while the game-finish
						// alert plays out.
						yield return StartCoroutine(util.DelayDeactiveByAnimation(util.FindChildRecursive(GetUIRoot().transform, "game_finish_alert", false).gameObject, "ingame_alert"));
						break;
					}
					case Packet_GC.PACKET_GC.GC_DRAW:
					{
						P_GC_DRAW draw = packet as P_GC_DRAW;
						GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.DRAW);
						if (popup != null)
						{
							// _curDrawPopup stays set for GC_DRAW_SELECT_CARD and is cleared after
							// GC_DRAW_RESULT finishes.
							_curDrawPopup = popup.GetComponent<popup_draw>();
							_curDrawPopup.Init(this, draw);
							yield return StartCoroutine(_curDrawPopup.Show());
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_DRAW_SELECT_CARD:
					{
						P_GC_DRAW_SELECT_CARD drawSelect = packet as P_GC_DRAW_SELECT_CARD;
						if (_curDrawPopup)
						{
							_curDrawPopup.ProcessSelectIndex(drawSelect.playerID, drawSelect.selectCardIdx);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_DRAW_RESULT:
					{
						P_GC_DRAW_RESULT drawResult = packet as P_GC_DRAW_RESULT;
						if (_curDrawPopup)
						{
							yield return StartCoroutine(_curDrawPopup.ProcessResult(drawResult));
							_curDrawPopup = null;
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_GAME_END:
					{
						P_GC_GAME_END gameEnd = packet as P_GC_GAME_END;
						// The current popup is closed and the block info popup hidden before the
						// end sequence, and auto play is switched off.
						InGamePopupManager.CloseCurPopupForBattleResult();
						yield return StartCoroutine(ShowBlockInfoPopup(false, 0));
						if (IsAutoPlay)
						{
							IsAutoPlay = false;
							StartCoroutine(ShowStopAutoPlayButton(IsAutoPlay));
						}
						// myIndex stays 0 when the local player is not in the list, as for an
						// observer, so entry 0 stands in for "my" result below.
						int myIndex = 0;
						for (int i = 0; i < gameEnd.playResultInfoList.Length; i++)
						{
							BATTLE_RESULT_PLAYER_INFO resultInfo = gameEnd.playResultInfoList[i];
							if (resultInfo._playerId == -1L)
							{
								continue;
							}
							if (resultInfo._playerId == CurrentMyPlayerID)
							{
								myIndex = i;
								if (resultInfo._isWin)
								{
									// A win submits the joy gained this game, current minus
									// original, as the leaderboard score.
									GPGSController.instance.Leaderboard_SetScore(resultInfo._currentJoy - resultInfo._originalJoy);
								}
							}
							// Bankrupt players get no win or lose animation, but every listed
							// player gets a win or lose balloon.
							if (!GetPlayers()[resultInfo._playerId].Bankruptcy)
							{
								if (resultInfo._isWin)
								{
									StartCoroutine(PlayCharAnimation(resultInfo._playerId, "win", true));
								}
								else
								{
									StartCoroutine(PlayCharAnimation(resultInfo._playerId, "lose", true));
								}
							}
							StartCoroutine(ShowEmotionBalloon(resultInfo._playerId, resultInfo._isWin ? EMOTION_TYPE.ET_WIN : EMOTION_TYPE.ET_LOSE, string.Empty, 0, true));
						}
						GameGlobal.Instance()._missionManager.SaveContinuosWinResultInfo(gameEnd.playResultInfoList[myIndex]._isWin, (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
						// The 5 second pause lets the win and lose animations play before the
						// result popup.
						yield return new WaitForSeconds(5f);
						SoundManager.instance.StopBGM();
						if (_reconnectedInfo != null && _reconnectedInfo.activeSelf)
						{
							StartCoroutine(util.DelayDeactiveByAnimation(_reconnectedInfo, "common_reconnected_success"));
						}
						GameObject resultObject = null;
						Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
						// Tournament, league and observed games share one result popup; free games
						// and other modes pick win or lose prefabs from the local result.
						if (PlayTypeHelper.Instance().IsPlayTournamentMode(playType) || GameGlobal.Instance().isObserverMode || PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
						{
							resultObject = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/GUI/Tournament/Ingame/INGAME_POPUP_TOURNAMENT_RESULT"));
						}
						else if (PlayTypeHelper.Instance().IsPlayTypeFree(playType))
						{
							if (gameEnd.playResultInfoList[myIndex]._isWin)
							{
								resultObject = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_RESULT_FREE_WIN"));
							}
							else
							{
								resultObject = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_RESULT_FREE_LOSE"));
							}
						}
						else if (gameEnd.playResultInfoList[myIndex]._isWin)
						{
							resultObject = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_RESULT_CHAMPIONSHIP_WIN"));
						}
						else
						{
							resultObject = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_RESULT_CHAMPIONSHIP_LOSE"));
						}
						InGamePopupManager.CloseCurPopupForBattleResult();
						popup_result resultPopup = resultObject.GetComponent<popup_result>();
						resultPopup.Init(this, gameEnd.playResultInfoList, myIndex);
						for (int i = 0; i < gameEnd.playResultInfoList.Length; i++)
						{
							BATTLE_RESULT_PLAYER_INFO resultInfo = gameEnd.playResultInfoList[i];
							if (resultInfo._playerId == CurrentMyPlayerID)
							{
								// The local player's experience is raised by the gained amount
								// straight away.
								GameGlobal.Instance().OwnerInfo.exp += resultInfo._exp;
								break;
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_REGION:
					{
						P_GC_SELECT_REGION selectRegion = packet as P_GC_SELECT_REGION;
						// The local player picks a region; others see a waiting alert. Teleport
						// city selection below works the same way.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectRegion.playerID)
						{
							_selectRegion.Show(Packet_GC.PACKET_GC.GC_SELECT_REGION, null);
						}
						else
						{
							GetCharAlert(selectRegion.playerID).OnShowAlert("INGAME_STATUS_ALERT_SKILL_WAITING", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_TELEPORT_CITY:
					{
						P_GC_SELECT_TELEPORT_CITY selectTeleport = packet as P_GC_SELECT_TELEPORT_CITY;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectTeleport.playerID)
						{
							_selectRegion.Show(Packet_GC.PACKET_GC.GC_SELECT_TELEPORT_CITY, null);
						}
						else
						{
							GetCharAlert(selectTeleport.playerID).OnShowAlert("INGAME_STATUS_ALERT_SKILL_WAITING", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_TYPE:
					{
						P_GC_CHANGE_BLOCK_TYPE changeBlockType = packet as P_GC_CHANGE_BLOCK_TYPE;
						ProcessChangeBlockType(changeBlockType);
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHANGE_RECENTLY_LOSE_MONEY:
					{
						P_GC_CHANGE_RECENTLY_LOSE_MONEY loseMoney = packet as P_GC_CHANGE_RECENTLY_LOSE_MONEY;
						// Stores the player's most recent loss; for the local player the skill
						// card view is reset.
						GetPlayer(loseMoney.playerID).PlayInfo._recentlyLoseMoney = loseMoney.loseMoney;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == loseMoney.playerID)
						{
							_skillCardOwnerHud.ResetSkillCardViewData();
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ARRIVE_RANDOM_BLOCK_BUFF:
					{
						P_GC_ARRIVE_RANDOM_BLOCK_BUFF randomBlockBuff = packet as P_GC_ARRIVE_RANDOM_BLOCK_BUFF;
						if (_arriveRandomBlockBuffMultiple != null)
						{
							_arriveRandomBlockBuffMultiple.SetMultiplyValue(randomBlockBuff.currentBuffValue);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_CHARM_BLOCK:
					{
						P_GC_SELECT_CHARM_BLOCK selectCharmBlock = packet as P_GC_SELECT_CHARM_BLOCK;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectCharmBlock.playerID)
						{
							// Waits for the flag GC_GIVE_TURN sets, then opens the charm picker
							// and a region selector that receives the blocks already holding
							// charms.
							while (!_isFinishAutoGetBlockByCharmBlock)
							{
								yield return null;
							}
							StartCoroutine(ShowCharmSelectPopup(selectCharmBlock.playerID, selectCharmBlock.selectCharmList));
							List<int> attachedBlockIds = new List<int>();
							foreach (KeyValuePair<int, KeyValuePair<int, long>> pair in _attachCharmBlockMap)
							{
								attachedBlockIds.Add(pair.Key);
							}
							_selectRegion.Show(Packet_GC.PACKET_GC.GC_SELECT_CHARM_BLOCK, attachedBlockIds);
						}
						else
						{
							if (_goWaitingSelectCharmBlockPopup != null)
							{
								_goWaitingSelectCharmBlockPopup.SetActive(true);
							}
							// The waiting alert is turned off before being shown so it restarts.
							GetCharAlert(selectCharmBlock.playerID).Off("INGAME_STATUS_ALERT_SKILL_WAITING");
							GetCharAlert(selectCharmBlock.playerID).OnShowAlert("INGAME_STATUS_ALERT_SKILL_WAITING", 0);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ATTACH_CHARM_TO_BLOCK:
					{
						P_GC_ATTACH_CHARM_TO_BLOCK attachCharm = packet as P_GC_ATTACH_CHARM_TO_BLOCK;
						if (_goWaitingSelectCharmBlockPopup != null)
						{
							_goWaitingSelectCharmBlockPopup.SetActive(false);
						}
						GetCharAlert(attachCharm.playerID).Off("INGAME_STATUS_ALERT_SKILL_WAITING");
						// An existing charm on the block is only logged; the map entry is
						// overwritten with the new charm and owner.
						if (_attachCharmBlockMap.ContainsKey(attachCharm.blockID))
						{
							GodLib.MLog.Log(string.Format("attach charm {0} to block {1}", attachCharm.charmID, attachCharm.blockID));
						}
						_attachCharmBlockMap[attachCharm.blockID] = new KeyValuePair<int, long>(attachCharm.charmID, attachCharm.playerID);
						buffEffect_control effect = GetRegion(attachCharm.blockID).GetComponent<buffEffect_control>();
						CHARM_DATA charmData = DataManager.instance.GetCharmData(attachCharm.charmID);
						// An unknown charm stays in the map but gets no effect.
						if (charmData == null)
						{
							break;
						}
						ingame_character character = GetIngameCharacter(attachCharm.playerID);
						if (_goCharmSelectEffect != null)
						{
							ChangeParticleStartColor particleColor = _goCharmSelectEffect.GetComponent<ChangeParticleStartColor>();
							if (particleColor != null)
							{
								particleColor.ApplyTeamColor(character.ColorIndex, PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType));
							}
							SoundManager.instance.PlayEffect("FX_ghostcity_charmset");
							yield return StartCoroutine(util.DelayDeactive(_goCharmSelectEffect, 2.8f));
						}
						SoundManager.instance.PlayEffect("FX_ghostcity_charmset_2");
						Block block = GetBlock(attachCharm.blockID);
						// The special effect shows when the charm has a group and belongs to the
						// local player's team; otherwise the normal one. Map ability 9 uses charm
						// effects and 10 grave effects.
						if (charmData.groupID > 0 && IsSameTeam(CurrentMyPlayerID, attachCharm.playerID))
						{
							if (_mapLogicInfo.mapAbilityID == 9)
							{
								StartCoroutine(effect.StartBuffEffect(character.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Charm_Special", 2, false, false, 0f, true));
							}
							else if (_mapLogicInfo.mapAbilityID == 10)
							{
								StartCoroutine(effect.StartBuffEffect(character.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Grave_Special", 2, false, false, 0f, true));
							}
						}
						else if (_mapLogicInfo.mapAbilityID == 9)
						{
							StartCoroutine(effect.StartBuffEffect(character.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Charm_Normal", 2, false, false, 0f, true));
						}
						else if (_mapLogicInfo.mapAbilityID == 10)
						{
							StartCoroutine(effect.StartBuffEffect(character.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Grave_Normal", 2, false, false, 0f, true));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SHOW_STRINGKEY_POPUP:
					{
						P_GC_SHOW_STRINGKEY_POPUP stringKeyPopup = packet as P_GC_SHOW_STRINGKEY_POPUP;
						bool show = true;
						// Popup type 1 shows only to its target player, and type 2 also holds the
						// queue for 2 seconds.
						if (stringKeyPopup._popupType == 1 && CurrentMyPlayerID != stringKeyPopup.playerID)
						{
							show = false;
						}
						if (show)
						{
							ShowCommonToast(Utility.ByteToString(stringKeyPopup._titleIndex, -1), Utility.ByteToString(stringKeyPopup._descIndex, -1), 2f);
							if (stringKeyPopup._popupType == 2)
							{
								yield return new WaitForSeconds(2f);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ACTIVE_CHARM:
					{
						P_GC_ACTIVE_CHARM activeCharm = packet as P_GC_ACTIVE_CHARM;
						if (_mapLogicInfo.mapAbilityID == 9)
						{
							StartCoroutine(GhostCityChangeMapBG());
						}
						else if (_mapLogicInfo.mapAbilityID == 10)
						{
							StartCoroutine(CastleChangeMapBG());
						}
						SoundManager.instance.PlayEffect("FX_ghostcity_active");
						int activeCount = activeCharm.activeCharmList.Count;
						for (int i = 0; i < activeCount; i++)
						{
							P_GC_ACTIVE_CHARM.ActiveData activeData = activeCharm.activeCharmList[i];
							// Each activated charm plays its invoke effect and leaves the map; an
							// activation for a block with no charm is logged as an error and
							// skipped.
							if (_attachCharmBlockMap.ContainsKey(activeData.blockID))
							{
								GodLib.MLog.LogError("active block: " + activeData.blockID + " charm: " + activeData.charmID);
								buffEffect_control effect = GetRegion(activeData.blockID).GetComponent<buffEffect_control>();
								if (_mapLogicInfo.mapAbilityID == 9)
								{
									StartCoroutine(effect.StartBuffEffect("Effect/Prefab/map/eff_skill_Charm_invoke", 2, true, false, 0f, true));
								}
								else if (_mapLogicInfo.mapAbilityID == 10)
								{
									StartCoroutine(effect.StartBuffEffect("Effect/Prefab/map/eff_skill_Grave_invoke", 2, true, false, 0f, true));
								}
								_attachCharmBlockMap.Remove(activeData.blockID);
							}
							else
							{
								GodLib.MLog.LogError("active error block: " + activeData.blockID + " charm: " + activeData.charmID);
							}
						}
						// Only the local player's charm HUD and skill card activation update.
						if (activeCharm.playerID == CurrentMyPlayerID && _uiMsgCharm != null)
						{
							_uiMsgCharm.ProcessUseCharm(activeCharm.charmActiveCount);
							_skillCardOwnerHud.ProcessSkillCardActive();
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ATTACHED_CHARM_BLOCK_LIST:
					{
						P_GC_ATTACHED_CHARM_BLOCK_LIST attachedList = packet as P_GC_ATTACHED_CHARM_BLOCK_LIST;
						int attachCount = attachedList.attachBlockList.Count;
						for (int i = 0; i < attachCount; i++)
						{
							P_GC_ATTACHED_CHARM_BLOCK_LIST.AttachData attachData = attachedList.attachBlockList[i];
							GodLib.MLog.Log(string.Format("attach charm {0} to block {1}", attachData.charmID, attachData.blockID));
							// Rebuilds the charm map from the server list, overwriting entries,
							// with the same special and normal visuals as a single attach.
							_attachCharmBlockMap[attachData.blockID] = new KeyValuePair<int, long>(attachData.charmID, attachData.charmOwnerID);
							buffEffect_control effect = GetRegion(attachData.blockID).GetComponent<buffEffect_control>();
							CHARM_DATA charmData = DataManager.instance.GetCharmData(attachData.charmID);
							if (charmData != null)
							{
								ingame_character owner = GetIngameCharacter(attachData.charmOwnerID);
								Block block = GetBlock(attachData.blockID);
								if (charmData.groupID > 0 && IsSameTeam(CurrentMyPlayerID, attachData.charmOwnerID))
								{
									if (_mapLogicInfo.mapAbilityID == 9)
									{
										StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Charm_Special", 2, false, false, 0f, true));
									}
									else if (_mapLogicInfo.mapAbilityID == 10)
									{
										StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Grave_Special", 2, false, false, 0f, true));
									}
								}
								else if (_mapLogicInfo.mapAbilityID == 9)
								{
									StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Charm_Normal", 2, false, false, 0f, true));
								}
								else if (_mapLogicInfo.mapAbilityID == 10)
								{
									StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_skill_Grave_Normal", 2, false, false, 0f, true));
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_CHARM_ACTIVE_COUNT:
					{
						P_GC_CHARM_ACTIVE_COUNT charmActiveCount = packet as P_GC_CHARM_ACTIVE_COUNT;
						if (_uiMsgCharm != null)
						{
							P_GC_CHARM_ACTIVE_COUNT.CountData countData = charmActiveCount.countDataList.Find(IsNoPlayer);
							if (countData != null)
							{
								// The active state is forced to 0 unless the server's current
								// player is the local player.
								if (_serverCurPlayerID != CurrentMyPlayerID)
								{
									countData.activeState = 0;
								}
								_uiMsgCharm.RefreshState(countData.playerID, countData.activeState, countData.activeCount);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_DETACH_CHARM:
					{
						P_GC_DETACH_CHARM detachCharm = packet as P_GC_DETACH_CHARM;
						int detachCount = detachCharm.detachDataList.Count;
						for (int i = 0; i < detachCount; i++)
						{
							P_GC_DETACH_CHARM.DetachData detachData = detachCharm.detachDataList[i];
							if (_attachCharmBlockMap.ContainsKey(detachData.blockID))
							{
								int charmId = _attachCharmBlockMap[detachData.blockID].Key;
								long charmOwnerId = _attachCharmBlockMap[detachData.blockID].Value;
								// A charm is detached only when both its ID and owner match the
								// packet. Slot 2 is cleared before the disappear effect plays
								// there.
								if (charmId == detachData.charmID && charmOwnerId == detachCharm.playerID)
								{
									_attachCharmBlockMap.Remove(detachData.blockID);
									ingame_character owner = GetIngameCharacter(charmOwnerId);
									buffEffect_control effect = GetRegion(detachData.blockID).GetComponent<buffEffect_control>();
									effect.ClearBuffEffect(2);
									if (_mapLogicInfo.mapAbilityID == 9)
									{
										StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, false, "Effect/Prefab/map/eff_skill_Charm_disappear", 2, true, false, 0f, true));
									}
									else if (_mapLogicInfo.mapAbilityID == 10)
									{
										StartCoroutine(effect.StartBuffEffect(owner.ColorIndex, false, "Effect/Prefab/map/eff_skill_Grave_disappear", 2, true, false, 0f, true));
									}
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_REFRESH_SELECT_CHARM:
					{
						P_GC_REFRESH_SELECT_CHARM refreshSelectCharm = packet as P_GC_REFRESH_SELECT_CHARM;
						GameObject popup = InGamePopupManager.GetActivePopup(INGAME_POPUP_TYPE.SELECT_CHARM);
						if (popup != null)
						{
							popup_select_charm selectCharm = popup.GetComponent<popup_select_charm>();
							if (selectCharm != null)
							{
								selectCharm.RefreshSelectCharm(refreshSelectCharm.refreshCharmList);
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK:
					{
						P_GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK removeByPass = packet as P_GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK;
						ingame_character character = GetIngameCharacter(removeByPass.playerID);
						if (character != null)
						{
							character.AddRemoveCharBuffByPassBlockId(removeByPass.blockID);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ATTACHED_CHARM_STATE:
					{
						P_GC_ATTACHED_CHARM_STATE charmState = packet as P_GC_ATTACHED_CHARM_STATE;
						// The server's current player is passed so charm activation is checked
						// against the player whose turn it is.
						StartCoroutine(CheckActiveCharm(charmState.activationCharmList, _serverCurPlayerID));
						break;
					}
					case Packet_GC.PACKET_GC.GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT:
					{
						P_GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT tollByCharm = packet as P_GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT;
						// Up to four player entries; IDs not found in the player map are skipped.
						for (int i = 0; i < 4; i++)
						{
							Player player = null;
							if (GetPlayers().TryGetValue(tollByCharm.applyPlayerID[i], out player) && player != null)
							{
								player.IncreseTollByCharmBlockCount = tollByCharm.applyCount[i];
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ACTIVE_CHAR_SPECIAL_ABILITY:
					{
						P_GC_ACTIVE_CHAR_SPECIAL_ABILITY specialAbility = packet as P_GC_ACTIVE_CHAR_SPECIAL_ABILITY;
						ITEM_GOODS goodsInfo;
						if (DataManager.instance.GetItemInfo(specialAbility.goodsId, out goodsInfo))
						{
							GamePlayer playInfo = GetPlayInfo(specialAbility.playerID);
							StartCoroutine(playInfo.ShowCharSpecialAbility(goodsInfo));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_TAROT:
					{
						P_GC_SELECT_TAROT selectTarot = packet as P_GC_SELECT_TAROT;
						if (!GameGlobal.Instance().isObserverMode && selectTarot.playerID == CurrentMyPlayerID)
						{
							// The tarot picker opens only when its objects exist and auto play is
							// off. It then waits until the timer closes or a card is chosen.
							if (_goTarotSelectTime != null && !IsAutoPlay)
							{
								_goTarotSelectTime.SetActive(true);
								_goTarotSelect.SetActive(true);
								popup_select_tarot_timer tarotTimer = _goTarotSelectTime.GetComponent<popup_select_tarot_timer>();
								popup_select_tarot tarotSelect = _goTarotSelect.GetComponent<popup_select_tarot>();
								tarotTimer.Show();
								tarotSelect.Show(selectTarot.selectTarot);
								while (tarotTimer.IsShow && tarotSelect.SelectTarotID == -1)
								{
									yield return null;
								}
								if (tarotTimer.IsShow)
								{
									tarotTimer.Cancel();
								}
								int tarotId = tarotSelect.SelectTarotID;
								tarotSelect.Close();
								// No choice before the timer ran out picks one of the first two
								// options at random; Random.Range with ints gives 0 or 1.
								if (tarotId == -1)
								{
									tarotId = selectTarot.selectTarot[Random.Range(0, 2)];
								}
								yield return StartCoroutine(TarotSelectProcess(tarotId));
							}
						}
						else
						{
							// Non-selecting players see a waiting view, which GC_ACTIVE_TAROT
							// closes before showing the chosen card.
							_goTarotSelectWait.SetActive(true);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ACTIVE_TAROT:
					{
						P_GC_ACTIVE_TAROT activeTarot = packet as P_GC_ACTIVE_TAROT;
						_goTarotSelectWait.SetActive(false);
						if (_goTarotSelect != null)
						{
							_goTarotSelect.SetActive(true);
							popup_select_tarot tarotSelect = util.GetOrAddComponent<popup_select_tarot>(_goTarotSelect);
							yield return StartCoroutine(tarotSelect.SelectTarotEffect(activeTarot.activeTarotID));
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_STORYMODE_QUEST:
					{
						P_GC_STORYMODE_QUEST storyQuest = packet as P_GC_STORYMODE_QUEST;
						StorymodeManager.Instance.OnReceive_GC_STORYMODE_QUEST(storyQuest);
						break;
					}
					case Packet_GC.PACKET_GC.GC_STORYMODE_END:
					{
						P_GC_STORYMODE_END storyEnd = packet as P_GC_STORYMODE_END;
						StorymodeManager.Instance.OnReceive_GC_STORYMODE_END(storyEnd);
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_BLOCK:
					{
						P_GC_SELECT_BLOCK selectBlock = packet as P_GC_SELECT_BLOCK;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectBlock.playerID)
						{
							List<int> excludeBlocks = new List<int>();
							// The exclude list has 20 slots with -1 for empty ones; an empty
							// result is passed as null.
							for (int i = 0; i < 20; i++)
							{
								if (selectBlock._excludeBlockList[i] != -1)
								{
									excludeBlocks.Add(selectBlock._excludeBlockList[i]);
								}
							}
							if (excludeBlocks.Count <= 0)
							{
								excludeBlocks = null;
							}
							_selectRegion.Show(Packet_GC.PACKET_GC.GC_SELECT_BLOCK, selectBlock._ownerType, selectBlock._selectType, selectBlock._blockType, excludeBlocks, selectBlock._causeId);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_BUFF_SLOT:
					{
						P_GC_ON_BUFF_SLOT buffSlot = packet as P_GC_ON_BUFF_SLOT;
						bool isNoSingleTarget = false;
						int targetCount = 0;
						// Counts target IDs other than -1; unless exactly one remains, the slot
						// shows no single target.
						foreach (long targetId in buffSlot._playerList)
						{
							if (targetId == -1L)
							{
								continue;
							}
							targetCount++;
						}
						if (targetCount > 1 || targetCount <= 0)
						{
							isNoSingleTarget = true;
						}
						var buffSlotData = DataManager.instance.GetBuffSlotData(buffSlot._buffSlotDataId);
						if (_goBuffSlotObj == null)
						{
							break;
						}
						_goBuffSlotObj.SetActive(true);
						bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
						// The four portrait slots cycle through the non-null players, wrapping
						// back to the start; with three players they show players 0, 1, 2, 0.
						List<long> playerIds = new List<long>(GetPlayers().Keys);
						playerIds.RemoveAll(IsPlayerNull);
						int playerCount = playerIds.Count;
						int playerIndex = 0;
						for (int slot = 0; slot < 4; slot++)
						{
							MeshRenderer portrait = util.GetComponent<MeshRenderer>(_goBuffSlotObj, string.Format("character/pot_{0:00}", slot + 1), false);
							if (portrait != null)
							{
								string portraitPath = string.Format("Sprite/ingame_portrait/ingame_Img_user_{0:00}", GetPlayer(playerIds[playerIndex]).EquipInfo.character.iteminfo_char_ID);
								Texture portraitTexture = null;
								if (ResourceManager.Has(portraitPath))
								{
									portraitTexture = ResourceManager.Load(portraitPath) as Texture;
								}
								portrait.material.SetTexture("_MainTex", portraitTexture);
							}
							ingame_character character = GetIngameCharacter(playerIds[playerIndex]);
							if (character != null)
							{
								Color lineColor = Color.white;
								// Portrait outlines use the team palette in team games and the
								// individual palette otherwise, indexed by each character's color.
								GameObject lineObject = util.Find(_goBuffSlotObj, string.Format("character/pot_{0:00}/pot_line_color_{0:00}", slot + 1), false);
								if (lineObject != null)
								{
									ModifyColor[] modifyColors = lineObject.GetComponentsInChildren<ModifyColor>();
									if (modifyColors != null)
									{
										foreach (ModifyColor modifyColor in modifyColors)
										{
											MeshRenderer lineRenderer = modifyColor.GetComponent<MeshRenderer>();
											if (lineRenderer != null)
											{
												lineColor = modifyColor._colors_Team[character.ColorIndex];
												if (!isTeam)
												{
													lineColor = modifyColor._colors[character.ColorIndex];
												}
												lineRenderer.material.SetColor("_TintColor", lineColor);
											}
										}
									}
								}
							}
							playerIndex++;
							if (playerIndex >= playerCount)
							{
								playerIndex = 0;
							}
						}
						GameObject lastPot = util.Find(_goBuffSlotObj, "character/pot_last", false);
						if (lastPot != null)
						{
							// The last portrait defaults to the local player's character with
							// white outlines; a single valid target replaces both with the
							// target's.
							string portraitPath = string.Format("Sprite/ingame_portrait/ingame_Img_user_{0:00}", GetPlayer(CurrentMyPlayerID).EquipInfo.character.iteminfo_char_ID);
							int colorIndex = -1;
							if (!isNoSingleTarget && buffSlot._playerList[0] != -1L)
							{
								Player target = GetPlayer(buffSlot._playerList[0]);
								if (target != null)
								{
									portraitPath = string.Format("Sprite/ingame_portrait/ingame_Img_user_{0:00}", target.EquipInfo.character.iteminfo_char_ID);
								}
								ingame_character targetCharacter = GetIngameCharacter(buffSlot._playerList[0]);
								if (targetCharacter != null)
								{
									colorIndex = targetCharacter.ColorIndex;
								}
							}
							GameObject lastLine = util.Find(_goBuffSlotObj, "character/pot_last/pot_line_color", false);
							if (lastLine != null)
							{
								ModifyColor[] modifyColors = lastPot.GetComponentsInChildren<ModifyColor>();
								if (modifyColors != null)
								{
									for (int i = 0; i < modifyColors.Length; i++)
									{
										MeshRenderer lineRenderer = modifyColors[i].GetComponent<MeshRenderer>();
										if (lineRenderer != null)
										{
											Color lineColor = Color.white;
											if (colorIndex != -1)
											{
												if (!isTeam)
												{
													lineColor = modifyColors[i]._colors[colorIndex];
												}
												else
												{
													lineColor = modifyColors[i]._colors_Team[colorIndex];
												}
											}
											lineRenderer.material.SetColor("_TintColor", lineColor);
										}
									}
								}
							}
							MeshRenderer lastPortrait = lastPot.GetComponent<MeshRenderer>();
							if (lastPortrait != null)
							{
								Texture portraitTexture = null;
								if (ResourceManager.Has(portraitPath))
								{
									portraitTexture = ResourceManager.Load(portraitPath) as Texture;
								}
								lastPortrait.material.SetTexture("_MainTex", portraitTexture);
							}
						}
						MeshRenderer[] hologramRenderers = util.Find(_goBuffSlotObj, "Holrogram_result/variable_01", false).GetComponentsInChildren<MeshRenderer>(true);
						if (hologramRenderers != null)
						{
							// The hologram mask comes from the slot's resource name; a missing
							// resource sets a null texture.
							Texture maskTexture = null;
							string maskPath = string.Format("{0}/hongkong_hologram/{1}", StringManager.Instance().SpriteLocal, buffSlotData._buffSlotResourceName);
							if (ResourceManager.Has(maskPath))
							{
								maskTexture = ResourceManager.Load(maskPath) as Texture;
							}
							foreach (MeshRenderer hologramRenderer in hologramRenderers)
							{
								hologramRenderer.material.SetTexture("_Mask", maskTexture);
							}
						}
						yield return new WaitForSeconds(1f);
						// With at least one target, the first target's block is marked and awaited
						// before the selection effect starts.
						if (targetCount > 0)
						{
							ingame_character targetCharacter = GetIngameCharacter(buffSlot._playerList[0]);
							if (targetCharacter != null)
							{
								buffEffect_control targetEffect = GetRegion(targetCharacter.CurrentBlock).GetComponent<buffEffect_control>();
								if (targetEffect != null)
								{
									yield return StartCoroutine(targetEffect.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
									StartCoroutine(targetEffect.StartBuffEffect("Effect/Prefab/ingame/eff_Hologram_character_selected", 0, true, false, 0f, true));
								}
							}
						}
						yield return new WaitForSeconds(1.5f);
						ShowCommonToast(string.Format("BUFF_SLOT_{0}_TITLE", buffSlot._buffSlotDataId), string.Format("BUFF_SLOT_{0}_DESC", buffSlot._buffSlotDataId), 3f);
						// Groups other than 4 pass true to ShowBuffSlotTargetBlock; the slot
						// object hides once it finishes.
						yield return StartCoroutine(ShowBuffSlotTargetBlock(buffSlot._blockList, buffSlotData._group != 4));
						_goBuffSlotObj.SetActive(false);
						break;
					}
					case Packet_GC.PACKET_GC.GC_ON_CONCERT:
					{
						P_GC_ON_CONCERT onConcert = packet as P_GC_ON_CONCERT;
						// The hidden track popup appears only for the concert player when auto
						// play is off; others get nothing here.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == onConcert.playerID && !IsAutoPlay)
						{
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.HIDDEN_TRACK);
							if (popup != null)
							{
								popup_select_hidden_track hiddenTrack = util.GetOrAddComponent<popup_select_hidden_track>(popup);
								if (hiddenTrack != null)
								{
									hiddenTrack.Show(onConcert);
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_CONCERT_BLOCK:
					{
						P_GC_SELECT_CONCERT_BLOCK selectConcert = packet as P_GC_SELECT_CONCERT_BLOCK;
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectConcert.playerID)
						{
							List<int> excludeBlocks = new List<int>();
							for (int i = 0; i < 20; i++)
							{
								if (selectConcert._excludeBlockList[i] != -1)
								{
									excludeBlocks.Add(selectConcert._excludeBlockList[i]);
								}
							}
							if (excludeBlocks.Count <= 0)
							{
								excludeBlocks = null;
							}
							// Concert block selection uses the same exclude list rules as
							// GC_SELECT_BLOCK with fixed settings.
							_selectRegion.Show(Packet_GC.PACKET_GC.GC_SELECT_CONCERT_BLOCK, 1, 1, -1, excludeBlocks, -1);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_QUEST:
					{
						P_GC_SELECT_QUEST selectQuest = packet as P_GC_SELECT_QUEST;
						// The chooser picks a quest unless on auto play; everyone else, including
						// the chooser on auto play, gets the waiting view of the same popup.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == selectQuest.playerID && !IsAutoPlay)
						{
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.SELECT_QUEST);
							if (popup != null)
							{
								popup_select_quest questPopup = util.GetOrAddComponent<popup_select_quest>(popup);
								if (questPopup != null)
								{
									questPopup.SelectQuest(selectQuest);
								}
							}
						}
						else
						{
							GameObject popup = InGamePopupManager.Show(INGAME_POPUP_TYPE.SELECT_QUEST);
							if (popup != null)
							{
								popup_select_quest questPopup = util.GetOrAddComponent<popup_select_quest>(popup);
								if (questPopup != null)
								{
									questPopup.WaitSelectQuest();
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_QUEST_FIN:
					{
						P_GC_SELECT_QUEST_FIN selectQuestFin = packet as P_GC_SELECT_QUEST_FIN;
						if (InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SELECT_QUEST)
						{
							GameObject popup = InGamePopupManager.CurPopupObject;
							if (popup != null)
							{
								popup_select_quest questPopup = util.GetOrAddComponent<popup_select_quest>(popup);
								if (questPopup != null)
								{
									questPopup.CloseWaitSelectQuest();
								}
							}
						}
						UIMessageScroll msgScroll = null;
						// The finishing player's scroll is marked so its effect refreshes on the
						// next update.
						if (_mapPlayerMsgScroll.TryGetValue(selectQuestFin.playerID, out msgScroll))
						{
							msgScroll.NeedRefreshEffect = true;
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_QUEST_NOTICE:
					{
						P_GC_SELECT_QUEST_NOTICE questNotice = packet as P_GC_SELECT_QUEST_NOTICE;
						// State -2 is an error and skips the scroll update; state -1 plays the
						// quest scroll use popup, made once and hidden, and waits for it.
						if (questNotice._selectQuestState != -2)
						{
							UIMessageScroll msgScroll = null;
							if (_mapPlayerMsgScroll.TryGetValue(questNotice.playerID, out msgScroll))
							{
								msgScroll.ChangeScrollState(questNotice._selectQuestIndex, questNotice._selectQuestState, questNotice._curCount, questNotice._pivotCount);
							}
						}
						if (questNotice._selectQuestState == -1)
						{
							if (_goUseQuestScroll == null)
							{
								_goUseQuestScroll = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/hot_spring/INGAME_quest_scroll_use"));
								if (_goUseQuestScroll != null)
								{
									popup_use_quest useQuest = util.GetOrAddComponent<popup_use_quest>(_goUseQuestScroll);
									useQuest.Init(this, null);
									_goUseQuestScroll.SetActive(false);
								}
							}
							if (_goUseQuestScroll != null)
							{
								popup_use_quest useQuest = util.GetOrAddComponent<popup_use_quest>(_goUseQuestScroll);
								if (useQuest != null)
								{
									yield return StartCoroutine(useQuest.ActiveScroll(questNotice._selectQuestIndex));
								}
							}
						}
						else if (questNotice._selectQuestState == -2)
						{
							// On error the quest scroll flag is cleared so the scroll can be used
							// again, and an error toast shows.
							SkillHud.IsUseQuestScroll = false;
							ShowCommonToast("hotspring_roll_use_error_title", "hotspring_roll_use_error_desc", 2f);
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_COLORFUL_BLOCK_ONOFF:
					{
						P_GC_SELECT_COLORFUL_BLOCK_ONOFF colorfulOnOff = packet as P_GC_SELECT_COLORFUL_BLOCK_ONOFF;
						// The colorful block popup is made once, hidden, and reused by later
						// on-off packets.
						if (_goSelectColorfulBlock == null)
						{
							_goSelectColorfulBlock = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_COLOR_SELECT"));
							if (_goSelectColorfulBlock != null)
							{
								popup_select_colorful_block colorfulPopup = util.GetOrAddComponent<popup_select_colorful_block>(_goSelectColorfulBlock);
								colorfulPopup.Init(this, null);
								_goSelectColorfulBlock.SetActive(false);
							}
						}
						// The selecting player, when not on auto play, gets the palette in their
						// own color; otherwise the selecting player gets the auto view and others
						// the waiting view. An active common toast hides all of them.
						if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == colorfulOnOff.playerID && !IsAutoPlay)
						{
							if (_goSelectColorfulBlock != null)
							{
								popup_select_colorful_block colorfulPopup = util.GetOrAddComponent<popup_select_colorful_block>(_goSelectColorfulBlock);
								if (colorfulPopup != null)
								{
									int colorIndex = 1;
									ingame_character character = GetIngameCharacter(colorfulOnOff.playerID);
									if (character != null)
									{
										colorIndex = character.ColorIndex;
									}
									if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
									{
										colorfulPopup.ShowColorfulPopup(this, colorIndex, true);
									}
									else
									{
										colorfulPopup.ShowColorfulPopup(this, colorIndex, false);
									}
									if (_goCommonToastPopup != null && _goCommonToastPopup.activeSelf)
									{
										colorfulPopup.AllOff();
									}
								}
							}
						}
						else if (_goSelectColorfulBlock != null)
						{
							popup_select_colorful_block colorfulPopup = util.GetOrAddComponent<popup_select_colorful_block>(_goSelectColorfulBlock);
							if (colorfulPopup != null)
							{
								if (CurrentMyPlayerID == colorfulOnOff.playerID)
								{
									colorfulPopup.ShowColorfulPopup_Auto();
								}
								else
								{
									colorfulPopup.ShowWaitSelect();
								}
								if (_goCommonToastPopup != null && _goCommonToastPopup.activeSelf)
								{
									colorfulPopup.AllOff();
								}
							}
						}
						break;
					}
					case Packet_GC.PACKET_GC.GC_SELECT_COLORFUL_BLOCK:
					{
						if (_goSelectColorfulBlock != null)
						{
							popup_select_colorful_block colorfulPopup = util.GetOrAddComponent<popup_select_colorful_block>(_goSelectColorfulBlock);
							if (colorfulPopup != null)
							{
								colorfulPopup.gameObject.SetActive(false);
							}
						}
						break;
					}
					default:
						GodLib.MLog.LogError("ERROR: unknown packet");
						break;
					}
				}
			}
			else
			{
				// Idle wait when the queue is empty, keeping polling to ten checks a second.
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}
