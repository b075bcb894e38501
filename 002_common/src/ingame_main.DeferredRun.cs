/*
 * Runs as a coroutine that empties a queue of in-game packets one at a time, switching on each
 * packet's type to drive dice, turn, movement, tile, skill card and exit handling. Most cases
 * yield to a handler coroutine, so packets play strictly in order. The dice result and end-of-turn
 * cases instead wait 1.5 s and then hand the packet on to _packetQueue. Some cases add packets
 * back to the same queue, such as a synthesized move or a deferred exit, so these play later in
 * the same run. A turn-end result for the local player can end the run while packets are still
 * queued, and observer mode skips the local player's dice and UI steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// DeferredRun, moved unchanged from ingame_main.Events.cs: the packet loop of another version of the program
// (its packet types and classes are not in this version's protocol). This version plays packets in
// NetworkLoop (ingame_main.NetworkLoop.cs). The file stays out of the build (see README).
public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// The caller's queue is consumed: each packet is dequeued before it is handled, and the
	/// coroutine ends when the queue is empty or a case leaves with yield break.
	/// </summary>
	public IEnumerator DeferredRun(Queue<PACKET_GAME_BASE> queue)
	{
		// Checked before each packet, so packets that the exit and new-location cases put back
		// into queue are played in this same run.
		while (0 < queue.Count)
		{
			PACKET_GAME_BASE packet = queue.Dequeue();

			// The packet's int type is cast to the GC enum; any type without its own case falls to
			// default.
			switch ((Packet_GC.PACKET_GC)packet.type)
			{
				case Packet_GC.PACKET_GC.GC_REQ_THROW_DICE_RESULT: // dice
					{
						// throw dice
						P_GC_REQ_THROW_DICE_RESULT patcket = packet as P_GC_REQ_THROW_DICE_RESULT;

						// Only the local player, outside observer mode, gets the dice roll
						// animation with the rolled value and index; other players' rolls run that
						// player's skill card automation instead.
						if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == patcket.userId)
						{
							_diceControl.Result(patcket.diceValue, patcket.diceIndex);
						}
						else
						{
							GamePlayer playInfo = GetPlayInfo(patcket.userId);
							StartCoroutine(playInfo.AutoProcessSkillcard());
							if (GameGlobal.Instance().isObserverMode == false)
							{
								// The dice balloon is awaited before the camera and move steps;
								// observers skip it.
								yield return StartCoroutine(ShowEmotionBalloon(patcket.userId, EMOTION_TYPE.EMOTION_DICE, null, patcket.diceIndex));
							}
						}

						// 월드 맵 컨트롤
						CameraMapControl cmc = GameObject.Find("CameraMap").GetComponent<CameraMapControl>();
						// Releases the map camera's chase lock before the wait below.
						cmc.LockChased(false);

						// The packet is handed to _packetQueue only after this wait, so the move
						// plays once the dice has been shown for 1.5 s.
						yield return new WaitForSeconds(1.5f);

						// move
						_packetQueue.Enqueue(packet);

						break;
					}
				case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
					{
						P_GC_USE_TUTORIAL patcket = packet as P_GC_USE_TUTORIAL;
						// The tutorial coroutine runs to completion before the next packet is
						// dequeued.
						IEnumerator coroutine = StorymodeManager.Instance.OnTutorial(patcket);
						yield return StartCoroutine(coroutine);
						break;

					}
				case Packet_GC.PACKET_GC.GC_START_TURN:
					{
						// start turn
						P_GC_START_TURN patcket = packet as P_GC_START_TURN;
						// The tutorial hook, photon shield and buff turn counts are updated on
						// every player's turn, observers included; the steps below run only when
						// the turn belongs to the local player.
						StorymodeManager.Instance.OnTurnBegin(patcket.toId);
						SetPhotonShieldCharObject(patcket.toId, patcket.photonShield);
						CalcBuffTurnCount(patcket.fromId, patcket.toId);

						if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == patcket.toId)
						{
							// diceButton
							GamePlayer playInfo = GetPlayInfo(patcket.toId);
							// The gauge is filled from the player's betting point before the dice
							// and exit buttons are enabled.
							int bettingPoint = (GetPlayers()[patcket.toId]).BettingPoint();
							playInfo.SetGuage(bettingPoint);
							_diceControl.ButtonEnable(true);
							_goBtnExit.SetActive(true);

							Player myPlayer = null;

							// Tutorial step checks: a block step advances once the player stands
							// on block param, and a cat step advances once the player is anywhere
							// but the cat town block.
							tutorial_step curTest = StorymodeManager.Instance.CurStep();
							if(curTest != null)
							{
								myPlayer = GetPlayers()[CurrentMyPlayerID];
								int myPosition = myPlayer.CurrentBlock();

								// The cat town block number depends on the stage's arrangement:
								// 500 for individual placement, 700 otherwise.
								int catTown = StorymodeManager.Instance.info.ArrangeType == Define.CHARACTER_LOCATION.INDIVIVIDUAL ? 500 : 700;

								if (curTest.IsCheckBlock())
								{

									if (myPosition == curTest.param)
									{
										StorymodeManager.Instance.MoveNext();
									}
								}
								else if (curTest.IsCheckCat())
								{
									if (myPosition != catTown)
									{
										StorymodeManager.Instance.MoveNext();
									}
								}
							}

							// Auto play waits a random 0.25 to 0.5 s before throwing.
							if (IsAutoPlay)
							{
								yield return new WaitForSeconds(Random.Range(0.25f, 0.5f));

								// 빠른 오토 진행
								if(ResourceSetting.Instance().IsFinishedLoading)
								{
									// Throws only when no auto throw is pending; a jump in the
									// turn-end result sets AutoThrowCount back to 0.
									if(0 == _diceControl.AutoThrowCount)
                                    {
										// onMove stays true unless a tutorial block or cat step is
										// active; myPlayer is set only when a tutorial step was
										// found above.
										bool onMove = true;
										if(myPlayer != null)
                                        {
											tutorial_step curStep = StorymodeManager.Instance.CurStep();
											if (curStep != null && (curStep.IsCheckBlock() || curStep.IsCheckCat()))
											{
												onMove = false;
											}
										}
										int value;
										// Outside those steps a dummy dice packet supplies the
										// value; inside them the value is fixed: 2 with the PACKET
										// ability, otherwise SubPosition_during_tutorial for the
										// current block and 2.
										if (onMove)
										{
											value = PacketDummy.MakeMyDicePacket().diceValue;
										}
										else
										{
											value = myPlayer.EquipInfo.abilityValue[(int)Define.ABILITY.PACKET] == 0
												? StorymodeManager.Instance.SubPosition_during_tutorial(myPlayer.CurrentBlock(), 2)
												: 2;
										}

										_diceControl.AutoProcess(value, _diceControl.condition.usingElevator, value);
									}
								}
								else
								{
									// Before loading has finished, the dice button is pressed with
									// a random strength from 750 to 800 instead.
									OnDiceButton(Random.Range(750.0f, 800.0f), false);
								}
							}
							else if (playInfo.EquipInfo.abilityValue[(int)Define.ABILITY.PACKET] > 0)
							{
								// Without auto play, a player with the PACKET ability throws at
								// once with strength 0 when no betting point is left.
								if (bettingPoint <= 0)
								{
									OnDiceButton(0.0f, false);
								}
							}
						}

						break;
					}
				case Packet_GC.PACKET_GC.GC_END_TURN: // NTURN_END
					{
						// The phase goes back to YOUR_TURN and, when isOk, the player's skill card
						// automation starts without being awaited.
						CurTurnPhase = TURN_PHASE.YOUR_TURN;
						long accountID = (packet as P_GC_END_TURN).accountID;
						if ((packet as P_GC_END_TURN).isOk)
						{
							GamePlayer playInfo = GetPlayInfo(accountID);
							StartCoroutine(playInfo.AutoProcessSkillcard());
						}

						// Like the dice result, the packet reaches _packetQueue only after a 1.5 s
						// wait.
						yield return new WaitForSeconds(1.5f);

						_packetQueue.Enqueue(packet);
						break;
					}
				case Packet_GC.PACKET_GC.GC_MOVE:
					{
						P_GC_MOVE patcket = packet as P_GC_MOVE;

						// other player: show EMOTION_DICE_GO balloon
						if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID != patcket.playerID)
						{
							// The balloon runs alongside the move; it is not awaited.
							StartCoroutine(ShowEmotionBalloon(patcket.playerID, EMOTION_TYPE.EMOTION_DICE_GO));
						}

						// 빈집털이 용
						if(patcket.yieldMultiple > 0)
                        {
							// Started, not awaited, whenever the move carries a yield multiple
							// above 0.
							StartCoroutine(OnEmptyHouseAlert(patcket));
						}

						// select multiple -1 : cancel , else : playeraccount_id
						if (patcket.playerID == CurrentMyPlayerID && (Define.SELECT_MINI_GAME)patcket.selectMultiple != Define.SELECT_MINI_GAME.NONE)
                        {
							// A pending mini game choice for the local player opens the battle
							// selection, and the move itself is not played.
							OnMiniBattleSelect(patcket.selectMultiple);
							break;
						}


						// Only a move whose result is Ok is animated.
						if (PROCESS_STATUS.Ok == patcket.result)
						{
							yield return StartCoroutine(OnMove(packet));
						}

						break;
					}
				case Packet_GC.PACKET_GC.GC_START_ARRIVE: // NTURN_ARRIVE
					{
						List<P_GC_RESULT_ITEM> listUseItem = new List<P_GC_RESULT_ITEM>();

						while (packet.type == (int)Packet_GC.PACKET_GC.GC_RESULT_ITEM)
						{
							listUseItem.Add(packet as P_GC_RESULT_ITEM);
							packet = queue.Dequeue();
						}

						// The arrive phase is set before OnStartArrive runs with the packet and
						// the collected item results.
						CurTurnPhase = TURN_PHASE.ARRIVE_PHASE;

						yield return StartCoroutine(OnStartArrive(packet as P_GC_START_ARRIVE, listUseItem));

						break;
					}

				case Packet_GC.PACKET_GC.GC_END_ARRIVE: // nettc_arrive_node
					yield return StartCoroutine(OnEndArrive(packet as P_GC_END_ARRIVE));
					break;

				case Packet_GC.PACKET_GC.GC_START_TRAVEL: // NTURN_TRAVEL
					List<P_GC_START_TRAVEL> listTravel = new List<P_GC_START_TRAVEL>();
					// Gathers the run of consecutive travel packets from the queue into one list,
					// so OnStartTravel plays them together.
					while (packet.type == (int)Packet_GC.PACKET_GC.GC_START_TRAVEL)
					{
						listTravel.Add(packet as P_GC_START_TRAVEL);
						packet = queue.Dequeue();
					}

					yield return StartCoroutine(OnStartTravel(listTravel));
					break;

				case Packet_GC.PACKET_GC.GC_END_TURN_RESULT: // NTURN_TURN_END
					P_GC_END_TURN_RESULT turnEndenfo = packet as P_GC_END_TURN_RESULT;

					// 관전모드는 진행하지 않음
					if (GameGlobal.Instance().isObserverMode == false)
					{
						// A jump on the local player's turn clears any pending auto throws.
						if(turnEndenfo.playerId == CurrentMyPlayerID && turnEndenfo.isJump)
                        {
							_diceControl.AutoThrowCount = 0;
						}

						// The dice button comes back when the local player may throw again,
						// through an extra dice or a remaining reserved throw chance; otherwise a
						// slow count shows the per-turn status alert.
						if (turnEndenfo.playerId == CurrentMyPlayerID &&
						    (GetPlayers()[CurrentMyPlayerID].CanUseAddDice() ||
						     turnEndenfo.reserveSkillThrowDice_RemainChance > 0))
						{
							_diceControl.ButtonEnable(true);
						}
						else if (turnEndenfo.slowCount)
						{
							_gameStatusAlert.Init(ItemCondition.ConsumeType.BY_TURN, false);
						}

						// The yield break below ends the whole run, not just this case, and leaves
						// any remaining packets in queue. It happens on a slow count or a
						// remaining-cycle reset item while the server's current player is the
						// local player.
						if((turnEndenfo.slowCount || turnEndenfo.itemType == Define.ITEM_TYPE.IT_DICE_SUPPLY_SKILL_INIT_REMAIN_CYCLE)&&
							_serverCurPlayerID == CurrentMyPlayerID )
						{
							yield break;
						}

					}
					break;

				case Packet_GC.PACKET_GC.GC_ITEM_SKILL_USE_SKILLCARD: // nettc_skill_card
					yield return StartCoroutine(UseSkillCard(packet as P_GC_USE_SKILLCARD));
					break;

				case Packet_GC.PACKET_GC.GC_REMOVE_SKILL_CARD: // nettc_skill_card
					{
						P_GC_REMOVE_SKILL_CARD patcket = packet as P_GC_REMOVE_SKILL_CARD;

						// remove skillcard
						GetPlayers()[patcket.userId].RemoveSkillCard(patcket.skillIndex);

						// The card is removed for every player; only the local player's status is
						// cleared and the remaining-card HUD is run to completion.
						if (GameGlobal.Instance().isObserverMode == false && patcket.userId == CurrentMyPlayerID)
						{
							// remove status
							GetPlayInfo(patcket.userId).RemoveStatus(STATUS_TYPE.ST_SKILL);
							yield return StartCoroutine(_skillCardOwnerHud.ProcessRemainSkillCards(0.25f));
						}
					}
					break;

				case Packet_GC.PACKET_GC.GC_START_TILE: // nettc_tile_action
					yield return StartCoroutine(OnStartTile(packet as P_GC_START_TILE));
					break;

				case Packet_GC.PACKET_GC.GC_END_TILE:
					yield return StartCoroutine(OnEndTile(packet as P_GC_END_TILE));
					break;

				case Packet_GC.PACKET_GC.GC_TRADE_NODE: // nettc_transt_node
					yield return StartCoroutine(OnTradeNode(packet as P_GC_TRADE_NODE));
					break;

				case Packet_GC.PACKET_GC.GC_NODE_ACTION_TIMEOUT_ANSWER:
					{
						P_GC_NODE_ACTION_TIMEOUT_ANSWER poTimeout = packet as P_GC_NODE_ACTION_TIMEOUT_ANSWER;
						// A non-zero blockId names the block whose action timed out, and its type
						// picks how the open popup is closed; a prison timeout needs nothing here.
						if (poTimeout.blockId != 0)
						{
							switch ((BLOCK_TYPE)GetBlock(poTimeout.blockId).Type)
							{
								case BLOCK_TYPE.BT_HOLD_OUT:
								case BLOCK_TYPE.BT_EVENT: // EVENT_NODE
									InGamePopupManager.CloseCurPopup();
									break;
								case BLOCK_TYPE.BT_PARKING: // Parking NODE
									{
										if (CurrentMyPlayerID == poTimeout.playerId)
										{
											// The cast expects the active popup to be the parking
											// popup; parkingType 1 cancels through it, and any
											// other type closes it directly.
											ekisport_popup popup = (ekisport_popup)InGamePopupManager.ActivePopup;
											if (popup.parkingType == 1)
												popup.OnCancelClick();
											else
												InGamePopupManager.CloseCurPopup();
										}
									}
									break;
								case BLOCK_TYPE.BT_PRISON: // Prison Node, timeout -> move next player
									break;
							}
						}
						else
						{
							// blockId 0 is a skill card timeout: a notify with block and index -1,
							// multiple 0 and result TIME_OVER is built and passed to the local
							// player's reflect skill handling.
							P_GC_USE_SKILLCARD_NOTIFY poNotify = new P_GC_USE_SKILLCARD_NOTIFY();
							poNotify.blockID = -1;
							poNotify.toIndex = -1;
							poNotify.toMulti = 0;
							poNotify.result = ITEM_CONDITION.TIME_OVER;

							Player oPlayer = GetPlayers()[CurrentMyPlayerID];
							oPlayer.InvokeReflectSkill(poNotify);
						}
					}
					break;

				case Packet_GC.PACKET_GC.GC_SELECT_DRAW_CARD:
					yield return StartCoroutine(OnColorLuckyCard(packet as P_GC_SELECT_DRAW_CARD));
					break;

				case Packet_GC.PACKET_GC.GC_EXIT_PLAY:
					{
						P_GC_EXIT_PLAY ExitInfo = packet as P_GC_EXIT_PLAY;

						// shop, changeScene
						GamePlayer playInfo = GetPlayInfo(ExitInfo.userId);

						// add bullet
						if (ExitInfo.userId == 0)
						{
							tencoil_bullet bullet = ResourceManager.Create<tencoil_bullet>("Prefab/EFFECT_BULLET_ALERT");
							bullet.transform.SetParent(_uiRoot.transform);
							bullet.transform.localPosition = new Vector3(0f, 0.55f, 0f);
							bullet.transform.localScale = Vector3.one;
							bullet.Init();
						}

						// A player inside an elevator first waits for GoblinStopPause, then the
						// minimap's death alert runs to the end.
						if (playInfo.ElevatorState.IsElevator())
						{
							yield return StartCoroutine(util.GoblinStopPause());
						}

						// alert die
						yield return StartCoroutine(_minimap.OnPlayerDie(ExitInfo.userId));

						// 관전모드인 경우 UI 생성
						if (GameGlobal.Instance().isObserverMode)
						{

							// Observers get a system chat line built from the character's name
							// string, the nickname and the string for the exit status.
							AccountEquipInfo equipInfo = GetPlayers()[ExitInfo.userId].EquipInfo;

							// send message
							ingame_system_chat.instance.AddChat(string.Format("[{0}][{1}] {2} 턴 이동",
																		StringMgr.Instance.Get(DataManager.instance.mapCharInfo[equipInfo.character.iteminfo_char_ID].nameStringIndex),
																		equipInfo.nickName,
																		StringMgr.Instance.Get(util.GetDeadStringID(ExitInfo.status))));
						}
						else
						{
							if (GetPlayers()[ExitInfo.userId].Bankruptcy == false)
							{
								// 나가기는 한 바퀴 당 턴이 준다(한바퀴에 한번만 발생) 죽는 경우는 패킷이 2개이기 때문에 뒤에 패킷이 진행되어야 한다.
								if (0 < ExitInfo.toId && 0 < ExitInfo.playResult.playInfo[2])
								{
									// Putting the packet back at the end of queue and leaving the
									// switch lets the packets behind it play first; the loop
									// dequeues it again later.
									queue.Enqueue(packet);
									break;
								}
							}
						}
					}
					break;

				case Packet_GC.PACKET_GC.GC_MOVE_NEW_LOCATION:
					{
						P_GC_MOVE_NEW_LOCATION ML = packet as P_GC_MOVE_NEW_LOCATION;

						Player player = GetPlayers()[ML.playerID];
						// remainedStep gives the distance and the direction gives its sign:
						// Forward adds and any other direction subtracts, so block 10 with 3 steps
						// back gives 7.
						int moveStep = (ML.direction == (int)UNITY_MOVE_DIRECTION.Forward) ? ML.remainedStep : -ML.remainedStep;

						int currentBlock = player.CurrentBlock() + moveStep;
						// A result of -1 is replaced by the prison block's type number; startBlock
						// keeps the sum before that replacement.
						if (-1 == currentBlock)
							currentBlock = (int)Block.Type.BT_PRISON;

						int startBlock = player.CurrentBlock() + moveStep;
						// The synthesized forward move to the new block goes to the back of this
						// queue and plays after the packets already waiting, while the player's
						// position is set at once below.
						queue.Enqueue(new P_GC_MOVE(ML.playerID, new int[] { currentBlock }, false, 0, startBlock, 0, PROCESS_STATUS.Ok, (int)Define.UNITY_MOVE_DIRECTION.Forward));

						player.SetPosition(currentBlock);
						// With the location change ability, the account status is reset. Outside
						// observer mode, skills and the info panel are also refreshed, and the
						// local player's elevator toggle is made fully opaque.
						if(player.EquipInfo.abilityValue[(int)Define.ABILITY.MOVE_TELEPORT_PLAYER_LOCATION_CHANGE] != 0)
                        {
							player.InitAccountStatus();
							// 관전모드가 아닌 경우만 적용 관전모드에서는 UI가 생성되어 있지 않으므로
							if (GameGlobal.Instance().isObserverMode == false)
							{
								GetPlayInfo(player.AccountId()).SetEnableSkill();
								GetPlayInfo(player.AccountId()).Setting();

								if (CurrentMyPlayerID == player.AccountId())
								{
									util.ChangeChildAlpha(util.FindChildRecursive(
													_uiRoot.transform,
													"INGAME_ELEVATOR_TOGGLE", false).gameObject, 1f, 1f); // TOGGLE_ELEVATOR
								}
							}
                        }

						break;
					}
				case Packet_GC.PACKET_GC.GC_HIDDEN_PRISON_OPEN_RESULT:
					yield return StartCoroutine(OnPrisonCardOpenResultProc(packet as P_GC_HIDDEN_PRISON_OPEN_RESULT));
					break;

				case Packet_GC.PACKET_GC.GC_TYRANNOSAURUS_AI_PLAY:
                    {
						// apply AI target Player
						P_GC_TYRANNOSAURUS_AI_PLAY patcket = packet as P_GC_TYRANNOSAURUS_AI_PLAY;
						// The AI target from otherBlockID is set on the local player, not on a
						// player named by the packet.
						Player player = GetPlayers()[CurrentMyPlayerID];
						player.SetTargetPlayer(patcket.otherBlockID);						
					}
					break;

				case Packet_GC.PACKET_GC.GC_UPDATE_SKILLCARD:
                    {
						P_GC_UPDATE_SKILLCARD patcket = packet as P_GC_UPDATE_SKILLCARD;

						// Only the local player's hidden card is replaced and, if the alert card
						// is found, shown as a drag card.
						if (GameGlobal.Instance().isObserverMode == false && patcket.userId == CurrentMyPlayerID)
						{
							GetPlayInfo(CurrentMyPlayerID).EquipInfo.character.hidden_card = patcket.characterSkillId;
							UIIngameSkillCard characterSkillUIAlert = util.Find(_goCharSkillAlert, "GET_SKILL_CARD/UIIngameSkillCard", true).GetComponent<UIIngameSkillCard>();
							if (characterSkillUIAlert)
							{
								characterSkillUIAlert.SetSkill(patcket.characterSkillId, 0, Define.SKILL_CARD_TYPE.DRAG);
							}
						}
					}
					break;
				default:
					{
						// Any other packet type re-enables the dice button when its playerID is
						// the local player.
						if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == packet.playerID)
						{
							_diceControl.ButtonEnable(true);
						}
					}
					break;
			}
		}

		yield break;
	}
}
