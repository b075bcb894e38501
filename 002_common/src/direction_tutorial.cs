/*
 * Runs the scripted in-game tutorial against a local dummy server. Init builds the tutorial UI
 * under the ingame_main UI root, finds the enemy player and registers the exit, replay and result
 * popups. Process then plays each TutorialPhase: it either builds fake server packets and feeds
 * them to _main.Receiver, or drives dialogs, spotlights, arrows and HUD effects. Phases advance
 * through the dummy server's tutorial manager, by timers or by the click handlers at the end of
 * the class. When a positive last-mission index is stored in PlayerPrefs, _forceProcess
 * fast-forwards phases by setting game state directly, without animation, until that mission's
 * completion phase, and then normal play resumes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using GodLib;

/// <summary>
/// A MonoBehaviour, so every coroutine here runs on this component. Init must be called before any
/// phase is processed, because every phase branch reads the fields it sets.
/// </summary>
public class direction_tutorial : MonoBehaviour
{
	private ingame_main _main;
	private dummy_server _dummyServer;
	/// <summary>
	/// Account id of the first player in _main's players that is not the owner. Every "enemy"
	/// argument in a phase resolves to it. If no such player exists it stays 0.
	/// </summary>
	private long _enemyPlayerID;
	/// <summary>
	/// Reward of the mission now in progress. It is parsed from argument 2 of a mission-start or
	/// mission-complete phase.
	/// </summary>
	private long _currentReward;
	/// <summary>
	/// Sum of the rewards already earned. The reward label counts from this value up to this value
	/// plus _currentReward.
	/// </summary>
	private long _totalReward;

	private Transform _tutorialRoot;
	private GameObject _blockTouchBox;
	public GameObject _goDialog;
	/// <summary>
	/// Only one of the two large character prefabs is active at a time. ShowDialog picks the one
	/// for the speaker.
	/// </summary>
	private GUICharacterLargePrefab _largePrefabMe;
	private GUICharacterLargePrefab _largePrefabEnemy;
	private UILabel _dialogLabel;
	private GameObject _goBlockArrow;

	private GameObject _goBtnExit;


	private GUISpotLight _spotLight;
	private UIPanel _spotLightPanel;
	/// <summary>
	/// ShowDialog sets this false while its dialog animates, and OnClick_Dialog ignores clicks
	/// until it becomes true again.
	/// </summary>
	private bool _enableCloseDialog = true;

	private GameObject _goNavi;
	private GameObject _goReward;
	private GameObject _goEffectAddReward;
	private GameObject _goCurStep;

	/// <summary>
	/// Turn marker that GiveTurn moves onto the "render_object/mark_mount" child of the character
	/// who receives the turn.
	/// </summary>
	private GameObject _charTurnCursor;

	/// <summary>
	/// Continue popup under the AlwaysOnTop panel. ToggleTutorialQuit flips it, and its continue
	/// button hides it.
	/// </summary>
	public GameObject _goPopupTutorialContinue;

	/// <summary>
	/// Bound to the exit button in Init through EventDelegate.Set with this method name as a
	/// string, so renaming the method silently unbinds the button.
	/// </summary>
	public void OnShowPopupTutotialExit()
	{
		_main.InGamePopupManager.Show(INGAME_POPUP_TYPE.TUTORIAL_EXIT);
	}

	/// <summary>
	/// Callback of the TUTORIAL_EXIT popup; it acts only when bShow is true. If the tutorial entry
	/// for this index is 0, it sends the completion event and CG_USE_TUTORIAL with 2 as the second
	/// argument. Any other value opens the replay exit popup instead.
	/// </summary>
	public void OnShowPopupTutotialExitInfo(bool bShow)
	{
		if (bShow)
		{
			int nIndex = DataManager.instance.GetTutorial("tutorial_ingame").tutorialIndex;
			if (GameGlobal.Instance().privileageInfo.tutorial[nIndex] == 0)
			{
                GODPluginHelper.SendEvent_TutorialComplete();
				NetworkProcess.Instance().Send_CG_USE_TUTORIAL(nIndex, 2, 0L, 0, 0L, 0L);
			}
			else
			{
				_main.InGamePopupManager.Show(INGAME_POPUP_TYPE.TUTORIAL_EXIT_REPLAY);
			}
		}
	}

	/// <summary>
	/// Callback of both the replay exit popup and the result popup. bExit is not read: any call
	/// clears the tutorial flag, saves the win-streak info for the room's play type and loads the
	/// lobby.
	/// </summary>
	public void OnExitFromTutorial(bool bExit)
	{
		GameGlobal.Instance().isIngameTutorial = false;
		GameGlobal.Instance()._missionManager.SaveContinuosWinResultInfo(false, (Define.PLAY_TYPE)(GameGlobal.Instance().RoomInfo.playType));
		GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false);
	}

	/// <summary>
	/// When true, phases update state directly, skip animations and advance at once.
	/// CheckForceProcess sets it, and the matching mission-complete phase clears it.
	/// </summary>
	private bool _forceProcess = false;
	/// <summary>
	/// Mission index read from PlayerPrefs. The forced run stops at the mission-complete phase
	/// whose index equals it.
	/// </summary>
	private int _completedLastMissonIdx = 0;

	/// <summary>
	/// Builds the tutorial UI and popups. It must run once, before the first phase, and it disables
	/// the player turn time limit.
	/// </summary>
	public void Init(ingame_main main, dummy_server dummyServer)
	{
		this._main = main;
		this._dummyServer = dummyServer;
		_main.UsePlayerTurnLimiTime = false;

		// Dictionary order decides which non-owner is taken. The loop stops at the first one it
		// finds.
		Dictionary<long, ingame_main.Player>.Enumerator iter = this._main.GetPlayers().GetEnumerator();
		while (iter.MoveNext())
		{
			ingame_main.Player p = iter.Current.Value;

			if (p.AccountId() != GameGlobal.Instance().OwnerInfo.accountSeq)
			{
				_enemyPlayerID = p.AccountId();
				break;
			}
		}

		_charTurnCursor = GameObject.Instantiate(ResourceManager.Load<GameObject>("Prefab/TUTORIAL_INGAME_CURSOR_TURN"));


		// The tutorial prefab is parented to the game's UI root. Its anchors are pointed at that
		// root's camera so they place relative to that camera.
		_tutorialRoot = NGUITools.AddChild(_main.GetUIRoot(), ResourceManager.Load<GameObject>("Prefab/TUTORIAL_INGAME")).transform;
		Camera mainUICamera = _main.GetUIRoot().transform.Find("Camera").GetComponent<Camera>();
		UIAnchor[] uiAnchors = _tutorialRoot.GetComponentsInChildren<UIAnchor>(true);
		foreach (UIAnchor anchor in uiAnchors)
		{
			anchor.uiCamera = mainUICamera;
		}

		_blockTouchBox = util.Find(_tutorialRoot.gameObject, "BlockTouchBox_panel/BlockTouchBox");
		// With false the coroutine has no yield, so it runs to completion within StartCoroutine:
		// the touch-blocking box is shown and popup block info is disabled at once.
		StartCoroutine(ActiveTouchBaseUI(false));


		// The spotlight starts hidden. The UI camera's culling mask gains the spotlight's layer so
		// that camera draws it.
		GameObject goSpotLight = util.AddChild(_tutorialRoot.gameObject, ResourceManager.Load<GameObject>("Prefab/SpotLight"));
		_spotLight = goSpotLight.GetComponent<GUISpotLight>();
		_spotLightPanel = goSpotLight.GetComponent<UIPanel>();
		_spotLight._alpha = 1.0f;
		_spotLight._isReplaySpotLight = true;
		_spotLight.Hide();
		mainUICamera.cullingMask |= (1 << goSpotLight.layer);



		_goDialog = util.FindChildRecursive(_tutorialRoot, "description").gameObject;
		// The dialog's touch button calls OnClick_Dialog by method name string.
		UIButton btnTouch = util.FindChildRecursive(_goDialog.transform, "btn_touch").gameObject.GetComponent<UIButton>();
		EventDelegate onClickBtnOk = new EventDelegate();
		onClickBtnOk.Set(this, "OnClick_Dialog");
		btnTouch.onClick.Add(onClickBtnOk);		

		// Both speaker prefabs are created under their pivots before the dialog is deactivated, so
		// ShowDialog only toggles them.
		_largePrefabMe = GUICharacterLargePrefab.Create(1, util.Find(_goDialog, "main/pivot_me").transform, 48);
		_largePrefabEnemy = GUICharacterLargePrefab.Create(22, util.Find(_goDialog, "main/pivot_enemy").transform, 48);
		_goDialog.SetActive(false);


		_dialogLabel = util.FindChildRecursive(_goDialog.transform, "text_01").gameObject.GetComponent<UILabel>();
		_goBlockArrow = util.FindChildRecursive(_tutorialRoot, "allow_building").gameObject;
		_goReward = util.Find(_tutorialRoot.gameObject, "AnchorTop/navigation/reward");
		_goReward.SetActive(false);

		_goEffectAddReward = util.Find(_tutorialRoot.gameObject, "AnchorTop/navigation/eff_add_gold");
		_goNavi = util.Find(_tutorialRoot.gameObject, "AnchorTop/navigation/navigation_start");
		_goNavi.SetActive(false);

		_goCurStep = util.Find(_tutorialRoot.gameObject, "AnchorTop/navigation/navigation_txt");
		_goCurStep.SetActive(false);


		// Depth 110 keeps each popup above the spotlight panel, which Process sets to 1 or 101.
		var popupExit = _main.InGamePopupManager.AddPopup(INGAME_POPUP_TYPE.TUTORIAL_EXIT, "tutorial/INGAME_TUTORIAL_POPUP_EXIT", OnShowPopupTutotialExitInfo);
		UIPanel popupExitPanel = popupExit.AddComponent<UIPanel>();
		popupExitPanel.depth = 110;


		var popupReplayExit = _main.InGamePopupManager.AddPopup(INGAME_POPUP_TYPE.TUTORIAL_EXIT_REPLAY, "tutorial/INGAME_TUTORIAL_POPUP_EXIT_REPLAY", OnExitFromTutorial);
		UIPanel popupReplayExitPanel = popupReplayExit.AddComponent<UIPanel>();
		popupReplayExitPanel.depth = 110;


		var popupTutorialResult = _main.InGamePopupManager.AddPopup(INGAME_POPUP_TYPE.TUTORIAL_RESULT, "tutorial/INGAME_TUTORIAL_RESULT", OnExitFromTutorial);
		UIPanel popupTutorialResultPanel = popupTutorialResult.AddComponent<UIPanel>();
		popupTutorialResultPanel.depth = 110;


		// The exit button is loaded into the AnchorTop slot and gets a UIEventTrigger whose click
		// opens the exit popup.
		_goBtnExit = NGUITools.AddChild(util.Find(_tutorialRoot.gameObject, "AnchorTop/tutorial_btn_exit"), ResourceManager.Load<GameObject>("Prefab/tutorial/INGAME_TUTORIAL_BTN_EXIT"));
		UIEventTrigger btnExitEventTrigger = util.Find(_goBtnExit, "btn_exit").AddComponent<UIEventTrigger>();
		EventDelegate onExit = new EventDelegate();
		onExit.Set(this, "OnShowPopupTutotialExit");
		btnExitEventTrigger.onClick.Add(onExit);

		// The other-account button is optional in the prefab. Its visibility follows the global
		// flag.
		GameObject btn_account = util.Find(_tutorialRoot.gameObject, "AnchorTop/btn_account");
		if (btn_account != null)
		{
			btn_account.SetActive(GameGlobal.Instance()._isShowOtherAccountButton);
			UIEventListener.Get(btn_account).onClick = OnButton_other_account;
		}

		// CheckForceProcess must run after _goBtnExit exists, because a forced run hides that
		// button.
		CheckForceProcess();
		MakePopupTutorialContinue();
	}


	/// <summary>
	/// Creates the hidden continue popup on the AlwaysOnTop panel.
	/// </summary>
	private void MakePopupTutorialContinue()
	{
		GameObject UIRootIngame = _main.GetUIRoot();

		Transform alwaysOnTopPanel = UIRootIngame.transform.Find("AlwaysOnTop/Panel");

		//튜토리얼 이어달리기
		_goPopupTutorialContinue = NGUITools.AddChild(alwaysOnTopPanel.gameObject, ResourceManager.Load<GameObject>("Prefab/TUTORIAL_POPUP_CONTINUE"));
		// The layer change is applied to the whole popup hierarchy so the camera drawing
		// ALWAYSONTOP renders it.
		NGUITools.SetLayer(_goPopupTutorialContinue, LayerMask.NameToLayer("ALWAYSONTOP"));
        _goPopupTutorialContinue.name = "TUTORIAL_POPUP_CONTINUE";

		UIButton btnContinue = util.GetComponent<UIButton>(_goPopupTutorialContinue, "Anchor/btn_continue");
		EventDelegate.Add(btnContinue.onClick, OnClick_PopupTutorialContinue);

		//안보이게...
		_goPopupTutorialContinue.SetActive(false);
	}


	/// <summary>
	/// Passing true waits 0.1 s before removing the touch-blocking box and enabling popup block
	/// info. Passing false blocks touches again with no delay.
	/// </summary>
	private IEnumerator ActiveTouchBaseUI(bool bActive)
	{
		if (bActive)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this._blockTouchBox.SetActive(!bActive);
		_main.IsEnablePopupBlockInfo= bActive;

	}

	/// <summary>
	/// Runs only when the tutorial entry for this index is not 1. A stored index of 0, which is
	/// also the default, keeps normal play. A positive index turns on the forced run, hides the
	/// exit button and shows the reconnecting animation until the run catches up.
	/// </summary>
	private void CheckForceProcess()
	{
		int nIndex = DataManager.instance.GetTutorial("tutorial_ingame").tutorialIndex;
		if (GameGlobal.Instance().privileageInfo.tutorial[nIndex] != 1)
		{
			// Mission-complete phases store their argument 0 minus 1, and only when the result is
			// below 4. For example, completing mission "3" stores 2, so the next launch
			// fast-forwards through missions 1 and 2.
			_completedLastMissonIdx = PlayerPrefs.GetInt(PlayerPrefsKey.COMPLETED_LAST_MISSION_IDX, 0);
			if (0 < _completedLastMissonIdx)
			{
				_forceProcess = true;

				_goBtnExit.SetActive(false);

				_main.ReconnectedInfo.SetActive(true);
				_main.ReconnectedInfo.GetComponent<Animation>().Play("common_reconnecting");
			}
		}
	}

	/// <summary>
	/// Starts Process as a coroutine, so a phase can wait over frames without blocking the caller.
	/// </summary>
	private void ProcessTutorialPhase(TutorialPhase phase)
	{
		StartCoroutine(Process(phase));
	}

	/// <summary>
	/// Dispatches on phase.type, and on argument 0 for packet phases. The final block then arms the
	/// phase's end triggers. Branches that return with yield break never reach that block, so the
	/// manager is advanced only once.
	/// </summary>
	private IEnumerator Process(TutorialPhase phase)
	{
		GameObject aniObj = null;

		MLog.Log(string.Format("---------------------ProcessTutorialPhase {0}:{1}", phase.type, phase.lineCount));

		if (phase.type == TUTORIAL_PHASE_TYPE.MISSION_START)
		{
			int nIndex = DataManager.instance.GetTutorial("tutorial_ingame").tutorialIndex;
			// When the tutorial entry is 1 and the phase has end triggers, the mission banner is
			// skipped and the manager advances at once.
			if (GameGlobal.Instance().privileageInfo.tutorial[nIndex] == 1)
			{
				if (0 < phase._endTriggerList.Count)
				{
					_dummyServer._tutorialManager.MoveNextPhase();
					yield break;
				}
			}
			else
			{
				_goReward.SetActive(true);
				_goNavi.SetActive(true);
				// The total reward is reset whenever a mission-start phase runs in this branch.
				_totalReward = 0;

				if (_forceProcess == false)
				{
					StartCoroutine(MissionStart(phase));
				}
				else
				{
					// In a forced run only the reward is recorded. The navigation text and
					// animation are left to MissionStart once normal play resumes.
					_currentReward = Convert.ToInt64(phase._argList[2]);
				}
			}
		}

		else if (phase.type == TUTORIAL_PHASE_TYPE.MISSION_COMPLETE)
		{
			int nIndex = DataManager.instance.GetTutorial("tutorial_ingame").tutorialIndex;
			if (GameGlobal.Instance().privileageInfo.tutorial[nIndex] == 1)
			{
				if (0 < phase._endTriggerList.Count)
				{
					// Waits one frame before advancing, unlike the mission-start skip, which
					// advances in the same call.
					yield return null;
					_dummyServer._tutorialManager.MoveNextPhase();
					yield break;
				}
			}
			else
			{
				if (0 < phase._argList.Count)
				{
					int completedIdx = Convert.ToInt32(phase._argList[0]) - 1;
					// Indices of 4 or more are not stored, so the previous PlayerPrefs value stays
					// in place.
					if (completedIdx < 4)
					{
						PlayerPrefs.SetInt(PlayerPrefsKey.COMPLETED_LAST_MISSION_IDX, completedIdx);
					}
				}

				if (_forceProcess == false)
				{
					StartCoroutine(MissionComplete(phase));
				}
				else
				{
					if (0 < phase._argList.Count)
					{
						int completedMissionIdx = Convert.ToInt32(phase._argList[0]) - 1;
						// Example: with stored index 2, the phases for missions "1" and "2" take
						// the else branch, and the phase for mission "3" matches here.
						if (completedMissionIdx == _completedLastMissonIdx)
						{
							yield return new WaitForSeconds(3.0f);	//리커넥팅 화면보여주기 위해 기다림
							_goBtnExit.SetActive(true);
							// MissionComplete runs synchronously up to its first yield, while
							// _forceProcess is still true, so the navigation complete animation
							// and the add-reward effect are skipped. Only the counting label and
							// the next MissionStart take place.
							StartCoroutine(MissionComplete(phase));
							_forceProcess = false;
							// Process waits for the reconnected animation. The end-trigger block
							// below then sees _forceProcess false and arms the triggers normally.
							yield return StartCoroutine(util.DelayDeactiveByAnimation(_main.ReconnectedInfo, "common_reconnected_success"));
						}
						else
						{
							// Repeats the reward bookkeeping that MissionComplete and MissionStart
							// do in normal play, without any UI.
							_totalReward += _currentReward;
							_currentReward = Convert.ToInt64(phase._argList[2]);
						}
					}
				}
			}
		}

		else if (phase.type == TUTORIAL_PHASE_TYPE.SEND_PACKET)
		{
			// Argument 1 selects "enemy", and any other value means the owner. Argument 2 goes to
			// BroadcastGiveTurn, and an optional argument 3 sets UseMyTurnDirection.
			if (phase._argList[0] == "GiveTurn")
			{
				long prevPlayerID = 0;
				long curPlayerID = 0;
				if (phase._argList[1] == "enemy")
				{
					curPlayerID = _enemyPlayerID;
					// Slot 0 is the enemy and slot 1 the local player, for CurrentTurnSlot as for
					// the Users indices.
					_dummyServer.CurrentTurnSlot = 0;

					_charTurnCursor.GetComponent<Animation>().Play("tutorial_ingame_cursor_npc");
				}
				else
				{
					curPlayerID = GameGlobal.Instance().OwnerInfo.accountSeq;
					_dummyServer.CurrentTurnSlot = 1;
					_charTurnCursor.GetComponent<Animation>().Play("tutorial_ingame_cursor_player");
				}

				// The double-dice count of the receiving slot is reset before the turn starts.
				GameGlobal.Instance().Users[_dummyServer.CurrentTurnSlot]._playInfo._doubleDiceCount = 0; 
				_charTurnCursor.transform.position = util.Find(_main.Characters[curPlayerID], "render_object/mark_mount").transform.position;


				// -1 means no turn is active yet, so the first GiveTurn uses the new player as the
				// previous one too.
				if (_main._turnControl.CurrentTurnUserId() != -1)
				{
					prevPlayerID = _main._turnControl.CurrentTurnUserId();
				}
				else
				{
					prevPlayerID = curPlayerID;
				}

				// Only a list of exactly four arguments reads argument 3, and only "true" gives
				// true. Any other count falls back to true.
				if (phase._argList.Count == 4)
				{
					_main.UseMyTurnDirection = phase._argList[3] == "true" ? true : false;
				}
				else
				{
					_main.UseMyTurnDirection = true;
				}

				if (_forceProcess == false)
				{
					_dummyServer.BroadcastGiveTurn(prevPlayerID, curPlayerID, Convert.ToInt32(phase._argList[2]));
					_dummyServer.BroadcastPauseTurn(curPlayerID, false);
				}
				else
				{
					// A forced run skips the broadcasts. It sets the phase to BEFORE_SKILL_PHASE
					// and switches the turn locally.
					_main.CurTurnPhase = ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE;
					_main._turnControl.ChangeTurn(prevPlayerID, curPlayerID);
				}
			}
			else if (phase._argList[0] == "ThrowDice")
			{
				_dummyServer.diceNum1 = Convert.ToInt32(phase._argList[1]);
				_dummyServer.diceNum2 = Convert.ToInt32(phase._argList[2]);
				// The third die is optional, and without it 0 is added to the move sum.
				if (3 < phase._argList.Count)
				{
					_dummyServer.diceNum3 = Convert.ToInt32(phase._argList[3]);
				}
				else
				{
					_dummyServer.diceNum3 = 0;
				}

				if (_forceProcess == false)
				{
					_dummyServer.ThrowDice();
				}
				else
				{
					ingame_main.Player player = _main.GetPlayers()[_main._turnControl.CurrentTurnUserId()];
					ingame_character curIngameCharacter = _main.GetIngameCharacter(_main._turnControl.CurrentTurnUserId());

					// The destination comes from the sum of all three dice for the current-turn
					// player.
					int destBlockID = _main.GetDestinationBlockID(player, _dummyServer.diceNum1 + _dummyServer.diceNum2 + _dummyServer.diceNum3, true, -1);


					// When the destination id is lower than the current block id, each BT_DEAL
					// block owned by the current player below its max grade rises one grade.
					if(destBlockID < player.CurrentBlockId())
					{
						Dictionary<int, ingame_main.Block> blocks = _main.GetBlocks();
						var blocksIter = blocks.Values.GetEnumerator();
						while(blocksIter.MoveNext())
						{
							ingame_main.Block block = blocksIter.Current;
							if (block.BlockType() != ingame_main.Block.Type.BT_DEAL)
							{
								continue;
							}

							if (block.Owner != _main._turnControl.CurrentTurnUserId())
							{
								continue;
							}

							if (block.Grade() >= block.MaxGrade())
							{
								continue;
							}

							int nextGrade = block.Grade() + 1;
							block.SetGrade(nextGrade, true);
						}
					}



					// The move is applied to the player, the character, the Users slot chosen by
					// GiveTurn and the character's transform, with no movement animation.
					player.OverwriteCurrentBlock(destBlockID);
					curIngameCharacter.CurrentBlock = destBlockID;
					GameGlobal.Instance().Users[_dummyServer.CurrentTurnSlot]._playInfo._currentBlockId = destBlockID;

					GameObject character = _main.Characters[_main._turnControl.CurrentTurnUserId()];
					GameObject objRegion = _main.GetRegion(destBlockID);
					Transform right_char_mount = util.FindChildRecursive(objRegion.transform, "char_mount");
					Vector3 char_mount_pos = right_char_mount.transform.position;

					character.transform.position = char_mount_pos;
				}
			}
			else if (phase._argList[0] == "GetBlock")
			{
				if (_forceProcess == false)
				{
					P_GC_CHANGE_BLOCK_OWNER packet = new P_GC_CHANGE_BLOCK_OWNER();
					packet.type = PROTOCOL.GC_CHANGE_BLOCK_OWNER;
					packet.playerID = _main._turnControl.CurrentTurnUserId();
					packet.newOwnerID = _main._turnControl.CurrentTurnUserId();
					packet.blockID = Convert.ToInt32(phase._argList[1]);
					packet.grade = 1;
					// The cause type comes from argument 2 only when there are exactly three
					// arguments. Otherwise it is -1.
					if (phase._argList.Count == 3)
					{
						packet.causeType = Convert.ToInt32(phase._argList[2]);
					}
					else
					{
						packet.causeType = -1;
					}

					// The dummy server's own block map is updated before the packet is sent, so
					// both sides agree on the owner and grade 1.
					Block block = _dummyServer._blockMap[packet.blockID];
					block.SetOwner(packet.playerID);
					block.SetGrade(packet.grade);

					_main.Receiver(PROTOCOL.GC_CHANGE_BLOCK_OWNER, packet);
				}
				else
				{
					ingame_main.Block block = _main.GetBlock(Convert.ToInt32(phase._argList[1]));

					// Resorts go through RecvGetResort in a forced run. Every other block type
					// gets its owner and grade 1 set directly.
					if(block.BlockType() == ingame_main.Block.Type.BT_RESORT)
					{
						_main._blockControl.RecvGetResort(_main._turnControl.CurrentTurnUserId(), Convert.ToInt32(phase._argList[1]), 1);
					}
					else
					{
						block.SetOwnerAndGrade(_main._turnControl.CurrentTurnUserId(), 1, false);
					}
				}
			}
			else if (phase._argList[0] == "ClearBlock")
			{
				// Runs in both modes. Owner -1 with grade -1 clears the block.
				P_GC_CHANGE_BLOCK_OWNER packet = new P_GC_CHANGE_BLOCK_OWNER();
				packet.type = PROTOCOL.GC_CHANGE_BLOCK_OWNER;
				packet.playerID = _main._turnControl.CurrentTurnUserId();
				packet.newOwnerID = -1;
				packet.blockID = Convert.ToInt32(phase._argList[1]);
				packet.grade = -1;
				packet.causeType = -1;

				_main.Receiver(PROTOCOL.GC_CHANGE_BLOCK_OWNER, packet);
			}
			else if (phase._argList[0] == "MoveMoney")
			{
				// "enemy" means money flows from the owner to the enemy. Anything else reverses
				// the direction. Arguments 2 to 4 give both before-balances and the amount.
				bool isEnemy = phase._argList[1].Equals("enemy");
				
				P_GC_MOVE_MONEY packet = new P_GC_MOVE_MONEY();
				packet.type = PROTOCOL.GC_MOVE_MONEY;
				packet.playerID = _main._turnControl.CurrentTurnUserId();
				packet.fromId = isEnemy ? GameGlobal.Instance().OwnerInfo.accountSeq : _enemyPlayerID;
				packet.toId = isEnemy ? _enemyPlayerID : GameGlobal.Instance().OwnerInfo.accountSeq;
				packet.fromBeforeMoney = Convert.ToInt64(phase._argList[2]);
				packet.toBeforeMoney = Convert.ToInt64(phase._argList[3]);
				packet.amount = Convert.ToInt64(phase._argList[4]);
				packet.causeType = -1;

				_main.Receiver(PROTOCOL.GC_MOVE_MONEY, packet);
			}
			else if (phase._argList[0] == "MoveToBlock")
			{
				P_GC_MOVE_TO_BLOCK packet = new P_GC_MOVE_TO_BLOCK();
				packet.type = PROTOCOL.GC_MOVE_TO_BLOCK;
				packet.blockID = Convert.ToInt32(phase._argList[2]);

				// Users slot 0 is the enemy and slot 1 the owner, the same layout GiveTurn uses.
				if (phase._argList[1] == "enemy")
				{
					packet.playerID = _enemyPlayerID;
					GameGlobal.Instance().Users[0]._playInfo._currentBlockId = packet.blockID;
				}
				else
				{
					packet.playerID = GameGlobal.Instance().OwnerInfo.accountSeq;
					GameGlobal.Instance().Users[1]._playInfo._currentBlockId = packet.blockID;
				}
				if(phase._argList.Count == 4)
				{
					packet.causeType = Convert.ToInt32(phase._argList[3]);
				}
				else
				{
					packet.causeType = -1;
				}

				_main.Receiver(PROTOCOL.GC_MOVE_TO_BLOCK, packet);
			}
			else if (phase._argList[0] == "MoveForward")
			{
				// Movement runs through the dummy server in both modes.
				_dummyServer.MoveForward(Convert.ToInt32(phase._argList[1]));
			}
			else if (phase._argList[0] == "OnCrossBlock")
			{
				if (_forceProcess == false)
				{
					P_GC_ON_CROSS_BLOCK packet = new P_GC_ON_CROSS_BLOCK();
					packet.type = PROTOCOL.GC_ON_CROSS_BLOCK;
					packet.playerID = _main._turnControl.CurrentTurnUserId();
					packet.blockType = Convert.ToInt32(phase._argList[1]);
					packet.enable = true;
					packet.value = 0;

					_main.Receiver(PROTOCOL.GC_ON_CROSS_BLOCK, packet);
				}

				// Crossing the prison sets the buyout count to 2 in both modes, even when the
				// cross packet itself is skipped.
				if (Convert.ToInt32(phase._argList[1]) == (int)ingame_main.Block.Type.BT_PRISON)
				{
					P_GC_CHANGE_BUYOUT_COUNT packet = new P_GC_CHANGE_BUYOUT_COUNT();
					packet.type = PROTOCOL.GC_CHANGE_BUYOUT_COUNT;
					packet.playerID = _main._turnControl.CurrentTurnUserId();
					packet.buyoutCount = 2;
					packet.causeType = -1;

					_main.Receiver(PROTOCOL.GC_CHANGE_BUYOUT_COUNT, packet);
				}
			}
			else if (phase._argList[0] == "OnGoldCow")
			{
				P_GC_ON_GOLD_COW packet = new P_GC_ON_GOLD_COW();
				packet.type = PROTOCOL.GC_ON_GOLD_COW;
				packet.playerID = _main._turnControl.CurrentTurnUserId();
				packet.goldCowStep = Convert.ToInt32(phase._argList[1]);

				_main.Receiver(PROTOCOL.GC_ON_GOLD_COW, packet);
			}
			else if (phase._argList[0] == "ClearGoldCow")
			{
				P_GC_ON_GOLD_COW packet = new P_GC_ON_GOLD_COW();
				packet.type = PROTOCOL.GC_ON_GOLD_COW;
				// Player -1 with step 0 is sent through the same protocol as OnGoldCow.
				packet.playerID = -1;
				packet.goldCowStep = 0;

				_main.Receiver(PROTOCOL.GC_ON_GOLD_COW, packet);
			}
			else if (phase._argList[0] == "TakeSkillCard")
			{
				if (_forceProcess == false)
				{
					// Exactly two arguments send a single card packet. Otherwise each argument
					// from index 1 onward is created as a card in the skill HUD, and the HUD then
					// processes them with 0.2. With only argument 0 no card is created, but
					// ProcessNewSkillCard is still called.
					if (phase._argList.Count == 2)
					{
						P_GC_TAKE_SKILLCARD packet = new P_GC_TAKE_SKILLCARD();
						packet.type = PROTOCOL.GC_TAKE_SKILLCARD;
						packet.playerID = _main._turnControl.CurrentTurnUserId();
						packet.skillID = Convert.ToInt32(phase._argList[1]);

						_main.Receiver(PROTOCOL.GC_TAKE_SKILLCARD, packet);
					}
					else
					{
						for (int i = 1; i < phase._argList.Count; ++i)
						{
							_main.SkillHud.CreateMySkillCard(Convert.ToInt32(phase._argList[i]), -1);
						}
						_main.SkillHud.ProcessNewSkillCard(0.2f);
					}
				}
			}
			else if (phase._argList[0] == "AddBuffToChar")
			{
				if (_forceProcess == false)
				{
					P_GC_ADD_BUFF_TO_CHAR packet = new P_GC_ADD_BUFF_TO_CHAR();
					packet.type = PROTOCOL.GC_ADD_BUFF_TO_CHAR;
					packet.playerID = _main._turnControl.CurrentTurnUserId();
					if (phase._argList[1] == "enemy")
					{
						packet.targetPlayerID = _enemyPlayerID;
					}
					else
					{
						packet.targetPlayerID = GameGlobal.Instance().OwnerInfo.accountSeq;
					}
					packet.triggerPlayerID = _main._turnControl.CurrentTurnUserId();
					packet.buffType = Convert.ToInt32(phase._argList[2]);
					// Buff value and turn count are always 0, and the caster is always the
					// current-turn player.
					packet.buffValue = 0;
					packet.turnCount = 0;
					packet.causeType = -1;

					_main.Receiver(PROTOCOL.GC_ADD_BUFF_TO_CHAR, packet);
				}
			}
			else if (phase._argList[0] == "RemoveBuffFromChar")
			{
				if (_forceProcess == false)
				{
					P_GC_REMOVE_BUFF_FROM_CHAR packet = new P_GC_REMOVE_BUFF_FROM_CHAR();
					packet.type = PROTOCOL.GC_REMOVE_BUFF_FROM_CHAR;
					packet.playerID = _main._turnControl.CurrentTurnUserId();
					if (phase._argList[1] == "enemy")
					{
						packet.targetPlayerID = _enemyPlayerID;
					}
					else
					{
						packet.targetPlayerID = GameGlobal.Instance().OwnerInfo.accountSeq;
					}

					_main.Receiver(PROTOCOL.GC_REMOVE_BUFF_FROM_CHAR, packet);
				}
			}
			else if (phase._argList[0] == "Bankrupt")
			{
				P_GC_BANKRUPT packet = new P_GC_BANKRUPT();
				packet.type = PROTOCOL.GC_BANKRUPT;
				// Argument 1 picks the bankrupt player, and the packet is sent in both modes.
				if (phase._argList[1] == "enemy")
				{
					packet.playerID = _enemyPlayerID;
				}
				else
				{
					packet.playerID = GameGlobal.Instance().OwnerInfo.accountSeq;
				}

				_main.Receiver(PROTOCOL.GC_BANKRUPT, packet);
			}
			else if (phase._argList[0] == "Betting")
			{
				P_GC_BETTING packet = new P_GC_BETTING();
				packet.type = PROTOCOL.GC_BETTING;
				packet.playerID = _main._turnControl.CurrentTurnUserId();
				packet.blockId = Convert.ToInt32(phase._argList[1]);
				packet.enable = true;

				_main.Receiver(PROTOCOL.GC_BETTING, packet);
			}
			else if (phase._argList[0] == "BuyOut")
			{
				P_GC_BUYOUT packet = new P_GC_BUYOUT();
				packet.type = PROTOCOL.GC_BUYOUT;
				packet.playerID = _main._turnControl.CurrentTurnUserId();
				packet.blockId = Convert.ToInt32(phase._argList[1]);

				// Uses packet.type as the protocol id, which is the same GC_BUYOUT set just above.
				_main.Receiver(packet.type, packet);
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE)
		{
			if (_forceProcess == false)
			{
				// Clicks are locked before the dialog starts. With exactly four arguments and
				// argument 3 other than "nick", no dialog starts, and clicks stay locked until a
				// later ShowDialog finishes.
				_enableCloseDialog = false;
				bool isEnemy = phase._argList[0].Equals("enemy");
				// Enum.Parse needs argument 1 to be a FACE_TYPE member name, and it throws for any
				// other text.
				GUICharacterLargePrefab.FACE_TYPE faceType = (GUICharacterLargePrefab.FACE_TYPE)Enum.Parse(typeof(GUICharacterLargePrefab.FACE_TYPE), phase._argList[1]);
				if (phase._argList.Count == 4)
				{
					if (phase._argList[3] == "nick")
					{
						GamePlayer userPlayer = _main.GetPlayInfo(GameGlobal.Instance().OwnerInfo.accountSeq);
						// The localized string for argument 2 is used as a format string, with the
						// owner's nickname as {0}.
						StartCoroutine(ShowDialog(isEnemy, faceType, string.Format(StringManager.Instance().GetString(phase._argList[2]), userPlayer.NickName())));
					}
				}
				else
				{
					StartCoroutine(ShowDialog(isEnemy, faceType, StringManager.Instance().GetString(phase._argList[2])));
				}

			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_SPOT_LIGHT)
		{
			if (_forceProcess == false)
			{
				int centerOffsetArgIdx = 2;
				int depthArgIdx = 3;
				float blockYOffset = 0.0f;
				GameObject target = null;

				// For "Block", argument 1 is a block id, the panel goes behind at depth 1 and the
				// center moves up 35. For a UI target, argument 0 names a child of the tutorial
				// root and the panel depth is 101, so the numeric arguments shift down one index.
				if (phase._argList[0] == "Block")
				{
					_spotLightPanel.depth = 1;
					target = _main.GetRegion(Convert.ToInt32(phase._argList[1]));
					blockYOffset = 35.0f;
				}
				else
				{
					_spotLightPanel.depth = 101;
					target = util.FindChildRecursive(_tutorialRoot, phase._argList[0]).gameObject;
					centerOffsetArgIdx = 1;
					depthArgIdx = 2;
				}

				Camera targetCam = NGUITools.FindCameraForLayer(target.layer);
				Vector3 viewport = targetCam.WorldToViewportPoint(target.transform.position);
				Vector2 resolution = util.GetUIResolution();

				// Viewport coordinates are scaled to UI pixels. For example, viewport (0.5, 0.25)
				// at a UI resolution of 1280 by 720 gives (640, 180) for a UI target, or (640,
				// 215) for a block.
				_spotLight.Show(viewport.x * resolution.x, viewport.y * resolution.y + blockYOffset, Convert.ToSingle(phase._argList[centerOffsetArgIdx]), Convert.ToSingle(phase._argList[depthArgIdx]), GUISpotLight.LIGHT_TYPE.CIRCLE);
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.HIDE_SPOT_LIGHT)
		{
			if (_forceProcess == false)
			{
				_spotLight.Hide();
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_TOUCH_EFFECCT)
		{
			if (_forceProcess == false)
			{
				// Touches open after 0.1 s and the named objects appear. OnClick_EndTrigger undoes
				// both steps.
				StartCoroutine(ActiveTouchBaseUI(true));
				for (int i=0; i<phase._argList.Count; ++i)
				{
					util.FindChildRecursive(_tutorialRoot, phase._argList[i], true).gameObject.SetActive(true);
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_GOOD_EFFECCT)
		{
			if (_forceProcess == false)
			{
				StartCoroutine(ShowGoodEffect(phase._argList[0]));
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_BLOCK_ARROW)
		{
			if (_forceProcess == false)
			{
				_goBlockArrow.SetActive(true);
				GameObject blockGO = _main.GetRegion(Convert.ToInt32(phase._argList[0]));

				Camera sourceCam = NGUITools.FindCameraForLayer(blockGO.layer);
				Camera destCam = NGUITools.FindCameraForLayer(_goBlockArrow.layer);
				// The block's screen position is carried from the block's camera into the arrow's
				// camera through viewport space. The arrow is then raised 0.3 world units and
				// flattened to z 0.
				Vector3 destPosition = destCam.ViewportToWorldPoint(sourceCam.WorldToViewportPoint(blockGO.transform.position));
				destPosition.y += 0.3f;
				destPosition.z = 0;

				_goBlockArrow.transform.position = destPosition;
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.HIDE_BLOCK_ARROW)
		{
			if (_forceProcess == false)
			{
				_goBlockArrow.SetActive(false);
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_GAME_OBJECT)
		{
			if (_forceProcess == false)
			{
				for (int i = 0; i < phase._argList.Count; ++i)
				{
					util.FindChildRecursive(_tutorialRoot, phase._argList[i], true).gameObject.SetActive(true);
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.HIDE_GAME_OBJECT)
		{
			if (_forceProcess == false)
			{
				for (int i=0; i<phase._argList.Count; ++i)
				{
					util.FindChildRecursive(_tutorialRoot, phase._argList[i], true).gameObject.SetActive(false);
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.MOVE_HUD)
		{
			if (_forceProcess == false)
			{
				GamePlayer userPlayer = _main.GetPlayInfo(GameGlobal.Instance().OwnerInfo.accountSeq);

				// "Center" brightens the owner's HUD and moves it to the HUD_01_box position and
				// scale over 0.3 s. Any other value moves it back to its original position at
				// scale 1.
				if (phase._argList[0] == "Center")
				{
					userPlayer.ChangeDark(false);

					Transform trHudInCenter = util.FindChildRecursive(_tutorialRoot, "HUD_01_box");
					StartCoroutine(userPlayer.MovePlayerHUD(trHudInCenter.position, trHudInCenter.localScale, 0.3f));
				}
				else
				{
					StartCoroutine(userPlayer.MovePlayerHUD(userPlayer.HUDOriginPos, new Vector3(1.0f, 1.0f, 1.0f), 0.3f));
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_EMOTION_BALLOON)
		{
			if (_forceProcess == false)
			{
				if (phase._argList[0] == "enemy")
				{
					// ET_MAX is passed together with argument 1, which the balloon receives as
					// given.
					StartCoroutine(_main.ShowEmotionBalloon(_enemyPlayerID, EMOTION_TYPE.ET_MAX, phase._argList[1]));
				}
				else
				{
					StartCoroutine(_main.ShowEmotionBalloon(GameGlobal.Instance().OwnerInfo.accountSeq, EMOTION_TYPE.ET_MAX, phase._argList[1]));
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_SKILL_TARGET_EFFECT)
		{
			if (_forceProcess == false)
			{
				if (phase._argList[0] == "block")
				{
					int blockId = Convert.ToInt32(phase._argList[1]);
					GameObject objBlock = _main.GetRegion(blockId);

					buffEffect_control curBuffEffectControl = objBlock.GetComponent<buffEffect_control>();
					// Only the block variant waits for its effect to finish, so end triggers start
					// after it. The character variant starts its effects and goes on at once.
					yield return StartCoroutine(curBuffEffectControl.StartBuffEffect("eff_skill_target_block", 0, true));
				}
				else
				{
					long playerId = GameGlobal.Instance().OwnerInfo.accountSeq;
					if (phase._argList[0] == "enemy")
					{
						playerId = _enemyPlayerID;
					}
					GamePlayer movePlayer = _main.GetPlayInfo(playerId);
					// The HUD target mark is deactivated with a delay of 3, while the character
					// buff effect plays.
					StartCoroutine(util.DelayDeactive(util.Find(movePlayer.HUD, "eff_Target_hud"), 3));

					StartCoroutine(movePlayer.BuffEffectControl.StartBuffEffect("eff_skill_target_character", 0, true));
				}
			}
		}
		else if(phase.type == TUTORIAL_PHASE_TYPE.FILL_PLAY_MONEY)
		{
			if(_forceProcess == false)
			{
				StartCoroutine(FillPlayMoney());
			}
			else
			{
				ingame_main.Player player = _main.GetPlayer(GameGlobal.Instance().OwnerInfo.accountSeq);
				// The forced run sets the same final balances that FillPlayMoney ends with,
				// without the HUD animation.
				player.JoyMoney = 250000000L;	//2억 5천
				player.PlayMoney = 10000000L;

				player.ReadyForPlay();
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.PLAY_PRISON_DIRECTION)
		{
			if (_forceProcess == false)
			{
				GameObject goRegionPrison = _main.GetRegion(ingame_main.Block.Type.BT_PRISON);

				Transform tFrontDoorLight = util.FindChildRecursive(goRegionPrison.transform, "INGAME_OBJECT_PRISON_FRONT");
				Transform tBackDoorLight = util.FindChildRecursive(goRegionPrison.transform, "INGAME_OBJECT_PRISON_BACK");

				// "in" sets 3 remaining prison turns on the current turn slot and plays the lock
				// animations. Any other value clears the count and plays the unlock animations.
				if (phase._argList[0] == "in")
				{
					GameGlobal.Instance().Users[_dummyServer.CurrentTurnSlot]._playInfo._prisonRemainedCount = 3;
					StartCoroutine(util.WaitThreeAnimation(goRegionPrison.GetComponent<Animation>(), "ingame_block_prison_bounce_lock", tFrontDoorLight.GetComponent<Animation>(), "ingame_object_prison_lock", tBackDoorLight.GetComponent<Animation>(), "ingame_object_prison_lock"));
				}
				else
				{
					GameGlobal.Instance().Users[_dummyServer.CurrentTurnSlot]._playInfo._prisonRemainedCount = 0;
					StartCoroutine(util.WaitThreeAnimation(goRegionPrison.GetComponent<Animation>(), "ingame_block_prison_bounce_unlock", tFrontDoorLight.GetComponent<Animation>(), "ingame_object_prison_unlock", tBackDoorLight.GetComponent<Animation>(), "ingame_object_prison_unlock"));
				}
			}
		}
		else if (phase.type == TUTORIAL_PHASE_TYPE.TURN_ON_BLOCK)
		{
			if (_forceProcess == false)
			{
				// "all" brightens every block and "none" darkens them all. "resort" and "cross"
				// keep only resorts, or only good and bad blocks, lit, and change just the blocks
				// whose IsDark differs.
				if (phase._argList[0] == "all")
				{
					_main.ChangeAllBlockDark(false);
				}
				else if (phase._argList[0] == "none")
				{
					_main.ChangeAllBlockDark(true);
				}
				else if (phase._argList[0] == "resort")
				{
					Dictionary<int, ingame_main.Block>.ValueCollection.Enumerator iter = _main.GetBlocks().Values.GetEnumerator();
					while (iter.MoveNext())
					{
						ingame_main.Block block = iter.Current;
						bool wantDark = true;

						if (block.BlockType() == ingame_main.Block.Type.BT_RESORT)
						{
							wantDark = false;
						}

						if (wantDark != block.IsDark)
						{
							_main.ChangeObjectDark(_main.GetRegion(block.Id()), wantDark);
							block.IsDark = wantDark;
						}
					}
				}
				else if (phase._argList[0] == "cross")
				{
					Dictionary<int, ingame_main.Block>.ValueCollection.Enumerator iter = _main.GetBlocks().Values.GetEnumerator();
					while (iter.MoveNext())
					{
						ingame_main.Block block = iter.Current;
						bool wantDark = true;

						if (_main.IsGoodBlock(block.BlockType()) || _main.IsBadBlock(block.BlockType()))
						{
							wantDark = false;
						}

						if (wantDark != block.IsDark)
						{
							_main.ChangeObjectDark(_main.GetRegion(block.Id()), wantDark);
							block.IsDark = wantDark;
						}
					}
				}
			}
		}

		// In normal play, each TIME_END trigger starts its own timer, which advances the manager
		// once. ANIMATION_END starts only when aniObj is set. Click triggers are left to
		// OnClick_Dialog and OnClick_EndTrigger. A forced run advances right away instead.
		if (0 < phase._endTriggerList.Count)
		{
			if (_forceProcess == false)
			{
				for (int i = 0; i < phase._endTriggerList.Count; ++i)
				{
					if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.TIME_END)
					{
						float endTime = Convert.ToSingle(phase._endTriggerList[i]._argList[0]);
						StartCoroutine(CheckTimeEndTrigger(endTime));
					}
					else if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.ANIMATION_END)
					{
						if (aniObj)
						{
							StartCoroutine(CheckAnimationEndTrigger(aniObj, phase._argList[0]));
						}
					}

				}
			}
			else
			{
				_dummyServer._tutorialManager.MoveNextPhase();
			}
		}
	}

	/// <summary>
	/// When the tutorial entry is not 1, it sends the completion event only for entry 0 and then
	/// sends CG_USE_TUTORIAL with 1 as the second argument. For entry 1 it moves story mode on
	/// instead.
	/// </summary>
	private void TerminateTutorialPhase()
	{
		int nIndex = DataManager.instance.GetTutorial("tutorial_ingame").tutorialIndex;

		if(GameGlobal.Instance().privileageInfo.tutorial[nIndex] != 1)
		{
			if(GameGlobal.Instance().privileageInfo.tutorial[nIndex] == 0)
			{
                GODPluginHelper.SendEvent_TutorialComplete();
			}

			NetworkProcess.Instance().Send_CG_USE_TUTORIAL(nIndex, 1, 0L, 0, 0L, 0L);
		}
		else
		{
			StorymodeManager.Instance.MoveNext();
		}
	}
		

	/// <summary>
	/// Argument 1 is the string key of the mission text, argument 2 the reward shown as raw text
	/// and also parsed, and argument 0 the step text shown after the start animation. Missing clips
	/// are skipped rather than played.
	/// </summary>
	private IEnumerator MissionStart(TutorialPhase phase)
	{
		GameObject goMissionText = util.Find(_goNavi, "scale/text");
		goMissionText.GetComponent<UILabel>().text = StringManager.Instance().GetString(phase._argList[1]);

		util.Find(_goNavi, "scale/text_money").GetComponent<UILabel>().text = phase._argList[2];
		_currentReward = Convert.ToInt64(phase._argList[2]);
	
		Animation aniNavi = _goNavi.GetComponent<Animation>();
		if (aniNavi != null && aniNavi.GetClip("tutorial_ingame_navigarion_start") != null)
		{
			yield return StartCoroutine(util.WaitAnimation(aniNavi, "tutorial_ingame_navigarion_start", null));
		}

		_goCurStep.SetActive(true);

		util.Find(_goCurStep, "text_current").GetComponent<UILabel>().text = phase._argList[0];
		if (aniNavi != null && aniNavi.GetClip("tutorial_ingame_navigarion_move") != null)
		{
			aniNavi.Play("tutorial_ingame_navigarion_move");
		}
	}

	/// <summary>
	/// The effects at the top are skipped while _forceProcess is true. The reward label always
	/// counts from _totalReward to _totalReward plus _currentReward.
	/// </summary>
	private IEnumerator MissionComplete(TutorialPhase phase)
	{
		if (_forceProcess == false)
		{
			Animation aniNavi = _goNavi.GetComponent<Animation>();
			if (aniNavi != null && aniNavi.GetClip("tutorial_ingame_navigarion_complete") != null)
			{
				aniNavi.Play("tutorial_ingame_navigarion_complete");
			}

			_goEffectAddReward.SetActive(true);
		}

			UILabel rewardLabel = util.Find(_goReward, "text_money").GetComponent<UILabel>();
			StartCoroutine(util.ChangeNumberLabel(rewardLabel, _totalReward, _totalReward + _currentReward, 1, false, true));

		yield return new WaitForSeconds(1.2f);
		_goEffectAddReward.SetActive(false);
		
		// The total grows only after the 1.2 s wait, so the label's target and the stored total
		// agree from then on.
		_totalReward += _currentReward;

		if (0 < phase._argList.Count)
		{
			// A completion phase also carries the next mission's data. For example, arguments "2",
			// key, "500" store index 1, show "2" as the step text and set the reward to 500.
			StartCoroutine(MissionStart(phase));
		}
	}

	private IEnumerator FillPlayMoney()
	{
		GamePlayer gp = _main.GetPlayInfo(GameGlobal.Instance().OwnerInfo.accountSeq);
		ingame_main.Player player = _main.GetPlayer(GameGlobal.Instance().OwnerInfo.accountSeq);

		UILabel joyMoneyLabel = util.FindChildRecursive(gp.HUD.transform, "move_txt_joy").gameObject.GetComponent<UILabel>();
		joyMoneyLabel.text = StringManager.Instance().GetStringFromMoney(player.JoyMoney, true);

		UILabel playMoneyLabel = util.FindChildRecursive(gp.HUD.transform, "txt_money", true).gameObject.GetComponent<UILabel>();

		yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_in", null));
		if (GameGlobal.Instance().IsOwner(player.AccountId()) == true) {
			SoundManager.instance.PlayEffectLoopSound("FX_Money_Up");
		}
		// The joy label counts down from 260000000 to 250000000 without being awaited. The play
		// money count, from 0 to 10000000, is awaited, so the looping sound stops when that count
		// ends.
		StartCoroutine(util.ChangeNumberLabel(joyMoneyLabel, 260000000L, 250000000L, 1, true, true));
		yield return StartCoroutine(util.ChangeNumberLabel(playMoneyLabel, 0L, 10000000L, 1, true, true));
		if (GameGlobal.Instance().IsOwner(player.AccountId()) == true) {
			SoundManager.instance.StopEffectLoopSound("FX_Money_Up");
		}
		yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_out", null));

		// The real balances are set only after the animations, and then ReadyForPlay runs.
		player.JoyMoney = 250000000L;	//2억 5천
		player.PlayMoney = 10000000L;

		player.ReadyForPlay();
	}

	/// <summary>
	/// Timer for a TIME_END trigger: it advances the manager once after the given seconds.
	/// </summary>
	private IEnumerator CheckTimeEndTrigger(float time)
	{
		yield return new WaitForSeconds(time);
		_dummyServer._tutorialManager.MoveNextPhase();
	}

	/// <summary>
	/// Waits for the named clip on the object's Animation and then advances the manager.
	/// </summary>
	private IEnumerator CheckAnimationEndTrigger(GameObject go, string aniName)
	{
		yield return StartCoroutine(util.WaitAnimation(go.GetComponent<Animation>(), aniName, null));
		_dummyServer._tutorialManager.MoveNextPhase();
	}

	/// <summary>
	/// Waits one frame, then shows the speaker's prefab with the given face. An open dialog swaps
	/// text with a 0.3 s fade out and fade in. A closed dialog opens with the text at alpha 0 and
	/// fades it in after the open animation.
	/// </summary>
	private IEnumerator ShowDialog(bool isEnemy, GUICharacterLargePrefab.FACE_TYPE faceType, string text)
	{
		yield return null;
	
		_largePrefabEnemy.gameObject.SetActive(isEnemy);
		_largePrefabMe.gameObject.SetActive(!isEnemy);
		GUICharacterLargePrefab largePrefab = isEnemy ? _largePrefabEnemy : _largePrefabMe;
		largePrefab.SetFace(faceType);


		if (_goDialog.activeSelf == true)
		{
			yield return StartCoroutine(ApplyUIlabelFadeInOut(_dialogLabel, false, 0.3f));
			_dialogLabel.text = text;
			yield return StartCoroutine(ApplyUIlabelFadeInOut(_dialogLabel, true, 0.3f));
		}
		else
		{
			_goDialog.SetActive(true);
			_dialogLabel.text = text;
			_dialogLabel.color = new Color(_dialogLabel.color.r, _dialogLabel.color.g, _dialogLabel.color.b, 0.0f);

			yield return StartCoroutine(util.WaitAnimation(_goDialog.GetComponent<Animation>(), "ingame_tutorial_description_in"));
			yield return StartCoroutine(ApplyUIlabelFadeInOut(_dialogLabel, true, 0.3f));
		}

		// The touch prompt animation plays, and only then are clicks accepted again.
		_goDialog.GetComponent<Animation>().Play("ingame_tutorial_description_touch");
		_enableCloseDialog = true;
	}

	public IEnumerator ApplyUIlabelFadeInOut(UILabel label, bool isFadeIn, float fadeTime)
	{
		// Alpha changes linearly by frame time. For a fadeTime of 0.3 the speed is about 3.33 per
		// second, roughly 18 frames at 60 fps. A fadeTime of 0 gives infinite speed in float math,
		// so the loop ends after one frame. The final alpha is snapped to exactly 0 or 1.
		float fadeSpeed = 1 / fadeTime;

		if (isFadeIn == true)
		{
			float alpha = 0.0f;
			while (alpha < 1.0f)
			{
				label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
				alpha += fadeSpeed * Time.deltaTime;
				yield return null;
			}
			label.color = new Color(label.color.r, label.color.g, label.color.b, 1.0f);
		}
		else
		{
			float alpha = 1.0f;
			while (alpha > 0.0f)
			{
				label.color = new Color(label.color.r, label.color.g, label.color.b, alpha);
				alpha -= fadeSpeed * Time.deltaTime;
				yield return null;
			}
			label.color = new Color(label.color.r, label.color.g, label.color.b, 0.0f);
		}
	}

	/// <summary>
	/// Activates the named effect under the tutorial root, waits for its "ingame_tutorial_good"
	/// clip, then hides it again.
	/// </summary>
	private IEnumerator ShowGoodEffect(string goodEffectName)
	{
		GameObject goGoodEffect = util.FindChildRecursive(_tutorialRoot, goodEffectName, true).gameObject;
		goGoodEffect.SetActive(true);

		yield return StartCoroutine(util.WaitAnimation(goGoodEffect.GetComponent<Animation>(), "ingame_tutorial_good"));

		goGoodEffect.SetActive(false);
	}

	/// <summary>
	/// Advances the manager once, for the first end trigger of the current phase that matches the
	/// given type. For a touch-effect phase it first blocks touches again and hides the objects the
	/// phase showed.
	/// </summary>
	public void OnClick_EndTrigger(TUTORIAL_PHASE_END_TRIGGER_TYPE endTriggerType)
	{
		TutorialPhase phase = _dummyServer._tutorialManager.CurTutorialPhase;

		if (0 < phase._endTriggerList.Count)
		{
			for (int i = 0; i < phase._endTriggerList.Count; ++i)
			{
				if (phase._endTriggerList[i].type == endTriggerType)
				{
					if (phase.type == TUTORIAL_PHASE_TYPE.SHOW_TOUCH_EFFECCT)
					{
						StartCoroutine(ActiveTouchBaseUI(false));
						for (int j=0; j<phase._argList.Count; ++j)
						{
							util.FindChildRecursive(_tutorialRoot, phase._argList[j], false).gameObject.SetActive(false);
						}
					}

					_dummyServer._tutorialManager.MoveNextPhase();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Ignored while a dialog is animating. Otherwise, a DIALOGUE_CLICK trigger advances the
	/// manager.
	/// </summary>
	public void OnClick_Dialog()
	{
		if (_enableCloseDialog == false)
		{
			return;
		}

		TutorialPhase phase = _dummyServer._tutorialManager.CurTutorialPhase;
		// Argument 0 is the speaker for dialogue phases. The dialog therefore stays open only when
		// the next phase is a dialogue with the same speaker.
		string curDialogText = phase._argList[0];

		if (0 < phase._endTriggerList.Count)
		{
			for (int i = 0; i < phase._endTriggerList.Count; ++i)
			{
				if (phase._endTriggerList[i].type == TUTORIAL_PHASE_END_TRIGGER_TYPE.DIALOGUE_CLICK)
				{
					_dummyServer._tutorialManager.MoveNextPhase();
					// If the manager has no further phase, the dialog is left as it is.
					if (_dummyServer._tutorialManager.CurTutorialPhase != null)
					{
						if (_dummyServer._tutorialManager.CurTutorialPhase.type == TUTORIAL_PHASE_TYPE.SHOW_DIALOGUE)
						{
							string nextDialogText = _dummyServer._tutorialManager.CurTutorialPhase._argList[0];
							if (curDialogText.Equals(nextDialogText) == false)
							{
								_goDialog.SetActive(false);
							}
						}
						else
						{
							_goDialog.SetActive(false);
						}
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Click listener of the optional other-account button. It opens the shared other-account
	/// popup.
	/// </summary>
	private void OnButton_other_account(GameObject go)
	{
		util.ShowOtherAccountPopup();
	}

	/// <summary>
	/// Bound to the continue button. It only hides the popup.
	/// </summary>
	private void OnClick_PopupTutorialContinue()
	{
		MLog.Log("OnClick_PopupTutorialContinue");

		_goPopupTutorialContinue.SetActive(false);
	}

	/// <summary>
	/// Shows the continue popup when it is hidden and hides it when it is shown.
	/// </summary>
	public void ToggleTutorialQuit()
	{
		_goPopupTutorialContinue.SetActive(! _goPopupTutorialContinue.activeSelf);
	}
}
