/*
 * Prepares the board's block objects, orders character depth, routes server packets and relays
 * player input for the in-game scene. SettingBlocks and LoadBlockLineMap both walk _regionMap: the
 * first attaches components and effects to each block object, the second creates a hidden UI line
 * object per region and stores it in _regionLineMap under the same key. Receiver acts on a few
 * packet types at once (emoticons, chat, the local player's exit, game-end flags, tutorial and
 * matching notices) and pushes the rest onto _packetQueue for later processing. UseSkillCard is a
 * coroutine that plays different skill card HUD sequences for the local player and for others. The
 * On* handlers send requests through NetworkProcess, or call DummyServer instead when
 * UseDummyServer is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PACKET_TYPE = Packet_GC.PACKET_GC;

public partial class ingame_main : MonoBehaviour
{
	//==========================================================
	// Public Method
	//==========================================================
	#region Public Method
	void SettingBlocks()
	{
		// Each entry's value is a block's GameObject and its key is the block id, which also
		// indexes _blocks.
		foreach (var region in _regionMap)
		{
			GameObject go = region.Value;

			// z 값 변경
			Vector3 pos = go.transform.position;
			// Depth follows height: a y of 0.5 gives z 15 and a y of -0.2 gives z -6, so block
			// draw order tracks vertical screen position.
			pos.z = pos.y * 30; // 뎁스
			go.transform.position = pos;
			
			// alert 컨트롤
			alert_control alert = go.AddComponent<alert_control>();
			alert.Init(this, "char_mount");

			// buff effect 컨트롤
			buffEffect_control buff_effect = go.AddComponent<buffEffect_control>();

			// Only blocks that have a "building_mount" child get the toll multiplier effect; the
			// Unity null check skips the rest.
			Transform parent = util.FindChildRecursive(go.transform, "building_mount", false);
			if (parent)
			{
				
				// 버프 멀티플라이 
				GameObject fxMultipleToll = util.AddChild(parent.gameObject, ResourceManager.Load<GameObject>("Prefab/INGAME_EFFECT_MULTIPLE_PRICE"));
				BlockMultipleToll blockBuff = fxMultipleToll.GetComponent<BlockMultipleToll>();
				// _blocks is indexed with the same key, so it must hold every key in _regionMap or
				// the indexer throws KeyNotFoundException.
				blockBuff.Owner = _blocks[region.Key];
			}

			block_link blockLink = go.GetComponent<block_link>();
			if (blockLink.blockType == Block.Type.BT_GOLD_COW)
			{
				// Initialize runs before Instance is read on the next line, which performs the
				// same lookup again.
				util.Find(go, "block_ani/INGAME_OBJECT_GOLD_COW", false).GetComponent<PrefabInstance>().Initialize();
				// These fields are overwritten per gold cow block, so if several exist only the
				// last one visited is kept.
				_goGoldCow = util.Find(go, "block_ani/INGAME_OBJECT_GOLD_COW", false).GetComponent<PrefabInstance>().Instance;
				_goGoldCowLevel = util.Find(go, "block_ani/gold_cow_level", false);
			}
			else if (blockLink.blockType == Block.Type.BT_PRISON)
			{
				GameObject fish = util.Find(go, "fish");
				if (fish)
				{
					fish.GetComponent<Animation>().Play("ingame_object_prison_fish_1_idle");
				}
			}
			else if (blockLink.blockType == Block.Type.BT_MINI_BATTLE)
			{
				// The mini battle multiplier component is read from the block's
				// "minibattle_number" child and cached in a field.
				_miniBattleMultiple = util.Find(go, "block_ani/minibattle_number", false).GetComponent<MiniBattleMultiple>();
			}
			else if (blockLink.blockType == Block.Type.BT_REWARD)
			{
				// The tax money effect is added under the reward block and hidden at once; no
				// reference to it is kept here.
				GameObject fxMoney = util.AddChild(go, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_money_in_tax"));
				fxMoney.SetActive(false);
			}
			else if (blockLink.blockType == Block.Type.BT_BUFF_BLOCK)
			{
				// Buff blocks reuse the "minibattle_number" child name but read a
				// BuffBlockMultiple component from it.
				_arriveRandomBlockBuffMultiple = util.Find(go, "block_ani/minibattle_number", false).GetComponent<BuffBlockMultiple>();
			}

			// Passing true includes colliders on inactive children.
			PolygonCollider2D[] cols = go.GetComponentsInChildren<PolygonCollider2D>(true);
			foreach (PolygonCollider2D col in cols)
			{
				col.gameObject.AddComponent<BlockEventHandler>();
				// The break means only the first collider found gets BlockEventHandler; a block
				// with no PolygonCollider2D gets none.
				break;
			}
		}
	}

	/// <summary>
	/// Sets the local z of each character's render_object: frontId goes to -9, the local player to
	/// -7 unless it is frontId, and the rest to -1, -3, -5 and so on in dictionary order. With four
	/// other characters the fourth gets -7, the same depth as the local player.
	/// </summary>
	void SortCharacterPos(long frontId)
	{
		int offsetZ = -1;
		foreach (KeyValuePair<long, GameObject> pair in _characters)
		{
			GameObject go = pair.Value;

			// Find returns null when the child is absent, so every character object needs a
			// render_object child.
			Transform trsnBody = go.transform.Find("render_object");
			Vector3 v = trsnBody.localPosition;
			if (pair.Key == frontId)
			{
				v.z = -9;
			}
			else if (pair.Key == CurrentMyPlayerID)
			{
				v.z = -7;
			}
			else
			{
				v.z = offsetZ;
				offsetZ -= 2;
			}

			trsnBody.localPosition = v;
		}
	}

	void LoadBlockLineMap()
	{
		// Clearing first lets Add below succeed on repeat calls, since Dictionary.Add throws on a
		// duplicate key.
		_regionLineMap.Clear();
		foreach (var region in _regionMap)
		{
			GameObject go = region.Value;

			GameObject goBlockLine = NGUITools.AddChild(_uiRoot, ResourceManager.Load<GameObject>("Prefab/INGAME_BLOCK_LINE"));
			goBlockLine.SetActive(false);

			GameObject trsnBlockMount = util.FindChildRecursive(go.transform, "char_mount", false).gameObject;
			// The block's camera is found from char_mount's layer and the UI camera from the line
			// object's layer.
			Camera cameraRC = NGUITools.FindCameraForLayer(trsnBlockMount.layer);
			Camera cameraUI = NGUITools.FindCameraForLayer(goBlockLine.layer);

			// For map ability 17 the UI camera's orthographic size becomes 5/5.75, about 0.87,
			// only for the projection below.
			if(MapLogicInfo.mapAbilityID == 17)
            {
				cameraUI.orthographicSize = 5f / 5.75f;				
			}

			// 버블 위치 설정
			Vector3 v = trsnBlockMount.transform.position;
			// The line is placed 0.2 world units above char_mount.
			v.y += 0.2f;
			// The point goes from the block camera's world space to viewport space and back out
			// through the UI camera, so the UI object overlays the block on screen; z is zeroed to
			// keep it on the UI plane.
			Vector3 q = cameraUI.ViewportToWorldPoint(cameraRC.WorldToViewportPoint(v));
			q.z = 0;
			goBlockLine.transform.position = q;

			int id = region.Key;
			_regionLineMap.Add(id, goBlockLine);

			// The size is set back to 1 after every region, whatever the map, so the override
			// above affects only this conversion.
			cameraUI.orthographicSize = 1;
		}
	}
	#endregion

	//==========================================================
	// Event
	//==========================================================
	#region Events

	//==================================================
	// Network
	//==================================================

	// 서버로부터 패킷을 받음
	public void Receiver(int packetType, object packetObj)
	{
		// Packets derived from PACKET_GAME_BASE are dispatched by their own type field; packetType
		// is consulted only for other objects.
		if (packetObj is PACKET_GAME_BASE)
		{
			PACKET_GAME_BASE packet = (PACKET_GAME_BASE)packetObj;

			switch ((Packet_GC.PACKET_GC)packet.type)
			{
				case Packet_GC.PACKET_GC.GC_EMOTICON:
					var poEMOTICON = packet as P_GC_EMOTICON;
					// Emoticon types 100 and above belong to the mini battle: they go to
					// _curMiniBattle when one exists and the user is not observing, and never show
					// a balloon.
					if (100 <= poEMOTICON.emotionType)
					{
						if (_curMiniBattle != null && GameGlobal.Instance().isObserverMode == false)
						{
							_curMiniBattle.ShowEmoticon(poEMOTICON.playerID, (EMOTION_TYPE)poEMOTICON.emotionType);
						}

						break;
					}

					// The sender's play info is used without a null check.
					bool isBlockEmoticon = GetPlayInfo(poEMOTICON.playerID).IsBlockEmoticon;


					if (!isBlockEmoticon)
					{
						StartCoroutine(ShowEmotionBalloon(poEMOTICON.playerID, (EMOTION_TYPE)poEMOTICON.emotionType));
					}

					break;

				case Packet_GC.PACKET_GC.GC_INGAME_CHAT:
					// Observers ignore in-game chat entirely.
					if(!GameGlobal.Instance().isObserverMode)
					{

					P_GC_INGAME_CHAT roomChat = packet as P_GC_INGAME_CHAT;
					if (null != _ingame_chat)
					{
						string chat = Utility.ByteToString(roomChat.chat);

						GamePlayer targetPlayer = GetPlayInfo(roomChat.playerID);
						GamePlayer myPlayer = GetPlayInfo(GameGlobal.Instance()._account_Seq);

						// Chat from a player with no play info is dropped.
						if (targetPlayer != null)
						{
							_ingame_chat.AddChat(myPlayer, targetPlayer, chat, roomChat);
						}
					}
					}
					break;
				case Packet_GC.PACKET_GC.GC_EXIT_PLAY:
					P_GC_EXIT_PLAY ExitInfo = packet as P_GC_EXIT_PLAY;

					// Only the local player's own exit is handled here: exp from the result is
					// added, the match room is left and the scene switches to the quick match
					// scene or the lobby. Other players' exits, and every exit seen while
					// observing, are queued.
					if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == ExitInfo.userId)
					{
						// exp
						GameGlobal.Instance().OwnerInfo.exp += ExitInfo.playResult._exp;

						GameGlobal.Instance().OutMatchRoom();

						if (GameGlobal.Instance()._QuickMatch._Use)
						{
							GameGlobal.Instance().ChangeScene(util.GetQuickMatchScene(GameGlobal.Instance()._QuickMatch._PlayType), false, false, false);
						}
						else
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
						}
					}
					else
					{
						_packetQueue.Enqueue(packet);
					}

					break;

				case Packet_GC.PACKET_GC.GC_GIVE_TURN:
					P_GC_GIVE_TURN givetTurn = packet as P_GC_GIVE_TURN;
					// Remaining cycles and the current player are stored on arrival, before the
					// queued packet is processed, so these fields can run ahead of what the board
					// shows.
					_serverRemainedCycle = givetTurn.remainedCycle;
					_serverCurPlayerID = givetTurn.toId;
					_packetQueue.Enqueue(packet);

					break;

				case Packet_GC.PACKET_GC.GC_GAME_END:
					P_GC_GAME_END GameEnd = packet as P_GC_GAME_END;

					// When room setup failed, the room is left and the lobby loads, unless
					// tournament info exists and the match check passes, in which case the group
					// match table is requested. Either way the code below still runs and the
					// packet is still queued.
					if(!GameEnd.roomInitPlaySuccess)
					{
						GameGlobal.Instance().OutMatchRoom();
						if (GameGlobal.Instance().tournamentInfo.info == null)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
						}
						else if (GameGlobal.Instance().tournamentInfo.IsTournamentUserMatch(GameEnd))
						{
							NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
						}
						else
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
						}
					}

					// For players, the game is marked ended, the exit button hidden and the
					// current popup closed before the queued result is shown.
					if (GameGlobal.Instance().isObserverMode == false)
					{
						IsGameEnd = true;

						_goBtnExit.SetActive(false);

						// popup
						InGamePopupManager.CloseCurPopupForBattleResult();

						// 배틀에서 패했을 때 받았던 돈을 메모한다. (자동결제 팝업용)
						for (int i=0; i < GameEnd.playResultInfoList.Length; ++i)
                        {
							// A _playerId of -1 marks an empty slot. For the local player's losing
							// entry the lost amount is stored, e.g. _originalJoy 1,000,000 and
							// _currentJoy 400,000 give 600,000.
							if(GameEnd.playResultInfoList[i]._playerId != -1 && GameEnd.playResultInfoList[i]._playerId == CurrentMyPlayerID &&
								!GameEnd.playResultInfoList[i]._isWin)
                            {
								GameGlobal.Instance().battleLoseMoney = GameEnd.playResultInfoList[i]._originalJoy- GameEnd.playResultInfoList[i]._currentJoy;
							}
                        }

						if(GameGlobal.Instance().RoomInfo.playType == (int)Define.PLAY_TYPE.PLAY_TYPE_AI_2)
						{
							util.FindChildRecursive(_uiRoot.transform, "ai_mode_btn_exit", false).gameObject.SetActive(false);
						}
					}

					// The game-end packet is queued in every branch.
					_packetQueue.Enqueue(packet);

					break;

				case Packet_GC.PACKET_GC.GC_STORYMODE_END:
					// Story mode end sets IsGameEnd at once, so matching notices arriving later
					// are ignored.
					IsGameEnd = true;
					_packetQueue.Enqueue(packet);
					break;

				default:
					_packetQueue.Enqueue(packet);
					break;
			}
		}
		else if (packetType == (int)PACKET_TYPE.GC_USE_TUTORIAL)
		{
			var tutorial = packetObj as P_GC_USE_TUTORIAL;
			// State 1 advances the story step, state 2 shows the replay popup, and any other state
			// does nothing.
			if (tutorial.state == 1)
			{
				StorymodeManager.Instance.MoveNext();

			}

			//함정에 걸리면 메시지 보여줌 replay 하시겠습니까
			else if (tutorial.state == 2)
			{
				InGamePopupManager.Show(INGAME_POPUP_TYPE.TUTORIAL_EXIT_REPLAY);
			}

		}
		else if(packetType == (int)PACKET_TYPE.GC_MATCHING_NOTICE)
		{
			// Matching notices are ignored once the game has ended.
			if (IsGameEnd)
				return;

			// The notice is acted on only in practice play types or continued games, and only when
			// its cause is an admin exit.
			if(PlayTypeHelper.Instance().IsPlayTypePractice((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) ||
				GameGlobal.Instance().isContinueGame)
            {
				P_GC_MATCHING_NOTICE patcket = packetObj as P_GC_MATCHING_NOTICE;
				if (patcket.cause == (int)Define.RESULT_CODE.EC_USER_EXIT_BY_ADMIN)
				{
					GameGlobal.Instance().OutMatchRoom();
					// After leaving the room: tournament modes request their group match table,
					// story mode returns to the main or side story scene by _selectedMainPhase (1
					// or above 1), and every other case goes to the lobby.
					if (PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
					}
					else if (PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
					{
						NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_LAST();
					}
					else if (StorymodeManager.Instance._isPlaying)
					{
						// 메인 모험모드
						if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
						{
							StorymodeManager.Instance.Clear();
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE, false, false, false);
						}
						// 변방 모험모드
						else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase > 1)
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE_SUB, false, false, false);
						}
						else
						{
							GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
						}
					}
					else
					{
						GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs only when the turn moves to a different player: the previous player's buff counts drop
	/// by one and their HUD refreshes, then each block's buff is updated for the new player. Blocks
	/// whose UpdateBuff returns true refresh their toll multiplier alert, showing it when it is not
	/// active and updating it otherwise.
	/// </summary>
	public void CalcBuffTurnCount(long prevID, long curID)
    {
		// 한바퀴 돌면 버프 카운트 센다
		if (prevID != curID)
		{
			// The indexer throws if prevID is not in _players.
			Player prevPlayer = _players[prevID];
			prevPlayer.DecreaseBuffRemainCount();

			GamePlayer playInfo = GetPlayInfo(prevID);
			StartCoroutine(playInfo.RefreshPlayerBuffUI(-1));


			foreach (Block block in GetBlocks().Values)
			{
				blockBuff_control buffControl = block.GetBuffControl();
				if (buffControl.UpdateBuff(curID))
				{
					var curblockBuffObject = GetBlockMultiplyTollAllert(block.Id());
					if (curblockBuffObject)
					{
						if (!curblockBuffObject.IsEnableActive())
						{
							StartCoroutine(curblockBuffObject.Show(false));
						}
						else
						{
							StartCoroutine(curblockBuffObject.OnChangeMultiplyBlockToll());
						}
					}
				}
			}
		}
	}

	//==================================================
	// Packet
	//==================================================

	public IEnumerator UseSkillCard(P_GC_USE_SKILLCARD packet)
	{
		long playerID = packet.playerID;
		int skillId = packet.skillId;

		// 무한 스킬 팝업
		if (_infinitySkillPopup == null)
		{
			// The infinity popup is looked up by name under the popup panel, created hidden from
			// its prefab if absent, and cached so later calls skip both steps.
			_infinitySkillPopup = util.Find(GetUIPopupPanel(), "INGAME_POPUP_SKILLCARD_Infinity", true);
			if (_infinitySkillPopup == null)
			{
				_infinitySkillPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_SKILLCARD_Infinity"));
				_infinitySkillPopup.name = "INGAME_POPUP_SKILLCARD_Infinity";
				_infinitySkillPopup.SetActive(false);
			}
		}

		if (_infinitySkillPopup != null && packet.isActiveInfinity)
		{
			// The deactivate coroutine is started without waiting, so the rest of this sequence
			// runs alongside it.
			StartCoroutine(util.DelayDeactiveByAnimation(_infinitySkillPopup, "ingame_popup_skillcard_black"));
		}

		// History is recorded for every packet, including ones the other-player branch later stops
		// on a nonzero result.
		_skillHistory.AddUsedSkillInfo(playerID, skillId, packet.enchantAbilityId, packet.targetPlayerID, packet.targetBlockID, false);

		Player curPlayer = GetPlayers()[playerID];
		if (packet.isCharSkill)
		{
			curPlayer.PlayInfo._usedCharSkill = true;

			CHARACTER_SKILL_INFO skillInfo = null;
			// A hidden_card above 0 takes precedence: its skill is looked up by that id; otherwise
			// by character id and grade.
			if (curPlayer.EquipInfo.character.hidden_card > 0)
			{
				skillInfo = DataManager.instance.GetCharacterSkillInfoBySkillId(curPlayer.EquipInfo.character.hidden_card);
			}
			else
			{
				skillInfo = DataManager.instance.GetCharacterSkillInfo(curPlayer.EquipInfo.character.iteminfo_char_ID, curPlayer.EquipInfo.character.grade);
			}

			if (skillInfo != null)
			{
				UIAtlas atlas = ResourceManager.Load(skillInfo.atlasPath, typeof(UIAtlas)) as UIAtlas;
				string[] spritePaths = new string[]
				{
					"ui_main/character_panel/pivot/right/img",
					"ui_main/character_panel/pivot/right/shadow",
					"ui_main/character_panel/pivot/left/img",
					"ui_main/character_panel/pivot/left/shadow",
				};

				// All four alert sprites get the same atlas and sprite name.
				foreach (string path in spritePaths)
				{
					UISprite sprite = util.Find(_goCharSkillAlert, path, false).GetComponent<UISprite>();
					sprite.atlas = atlas;
					sprite.spriteName = skillInfo.spriteName;
				}
			}

			// 팀 컬러
			int colorIndex = 1;
			ingame_character character = GetIngameCharacter(playerID);
			if (character != null)
			{
				colorIndex = character.ColorIndex;
			}
			ApplyTeamColorForUI(_goCharSkillAlert, colorIndex);

			if (skillInfo != null)
			{
				SoundManager.instance.Play(new SoundInfo() { soundName = string.Format("Sound/{0}", skillInfo.soundName), isBGM = false });
			}
		}
		else
		{
			// Ordinary cards lower the user's skill count by one before any result check.
			curPlayer.SetSkillCount(curPlayer.SkillCount() - 1);
		}

		// The first branch covers the local player as a non-observer; the else branch covers other
		// players and every packet seen in observer mode.
		if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == packet.playerID)
		{
			if (packet.isCharSkill && _uiMsgCharSkill != null)
			{
				_uiMsgCharSkill.RefreshState();
				// If the HUD is showing the character skill card, it is cleared before the alert
				// plays.
				if (_skillCardOwnerHud.VisibleSkillCard == _uiMsgCharSkill.SkillCard)
				{
					_skillCardOwnerHud.SetVisibleSkillCardObj(null);
				}

				_goCharSkillAlert.SetActive(true);
				// The local player's alert always uses "character_skill_hud_1", while other
				// players use their HUD index.
				yield return StartCoroutine(util.WaitAnimation(_goCharSkillAlert.GetComponent<Animation>(), "character_skill_hud_1"));
				_goCharSkillAlert.SetActive(false);
			}
			else
			{
				_skillCardOwnerHud.Recv_GC_USE_SKILLCARD(packet.result, packet.skillIndex, skillId, 0.1f);
			}

			if (IsAutoPlay)
			{
				UIMessageSkillCard drawedCard = _drawedSkillCard.GetComponent<UIMessageSkillCard>();
				drawedCard.SetSkillData(skillId, packet.enchantAbilityId);
				_drawedSkillCard.SetActive(true);
				yield return StartCoroutine(drawedCard.HudUseCardAnimation(GetHUDIndex(playerID) + 1, packet.isActiveInfinity));
			}
			else if (0 < packet.enchantAbilityId)
			{
				SKILL_ENCHANT_ABILITY abilityInfo = DataManager.instance.GetSkillEnchantAbility(packet.enchantAbilityId);
				if (abilityInfo != null)
				{
					int abilityValue = 0;
					// The first two ability values are summed; the alert shows only when the sum
					// is positive, e.g. 10 and 0 give 10 and show, 0 and 0 skip it.
					for (int i = 0; i < 2; ++i)
					{
						abilityValue += abilityInfo.abilityValue[i];
					}

					if (abilityValue > 0)
					{
						GamePlayer gPlayer = GetPlayInfo(playerID);
						GameObject goAlert = util.FindChildRecursive(gPlayer.HUD.transform, "INGAME_ALERT_ITEM_STATUS_SKILL_ABILITYBUFF_HUD", false).gameObject;
						goAlert.SetActive(true);

						UILabel uiLabel = util.FindChildRecursive(goAlert.transform, "text_02", false).gameObject.GetComponent<UILabel>();
						uiLabel.text = string.Format(StringManager.Instance().GetString(abilityInfo.descStringIndex, null), abilityInfo.abilityValue[0], abilityInfo.abilityValue[1]);

						Animation alertAnimation = goAlert.GetComponent<Animation>();
						yield return StartCoroutine(util.WaitAnimation(alertAnimation, "ingame_alert_item_skill_abilitybuff_hud_in"));
						yield return StartCoroutine(util.WaitAnimation(alertAnimation, "ingame_alert_item_skill_abilitybuff_hud_out"));
						goAlert.SetActive(false);
					}
				}
			}

			if (_uiMsgCharm != null && packet.isCharSkill == false)
			{
				_uiMsgCharm.ToggleActive(false);
			}
		}
		else
		{
			// A nonzero result ends the coroutine here for other players, so the icon reset at the
			// end is skipped; history and skill count were already updated above.
			if (packet.result != 0)
			{
				yield break;
			}

			RefreshSkillHUD(GetPlayers()[playerID].AccountId());

			if (0 < packet.enchantAbilityId)
			{
				SKILL_ENCHANT_ABILITY abilityInfo = DataManager.instance.GetSkillEnchantAbility(packet.enchantAbilityId);
				if (abilityInfo != null)
				{
					int abilityValue = 0;
					for (int i = 0; i < 2; ++i)
					{
						abilityValue += abilityInfo.abilityValue[i];
					}

					if (abilityValue > 0)
					{
						// This alert stays visible while the card animation below plays and is
						// hidden after it.
						_abilityBuffAlert.SetActive(true);
						UILabel uiLabel = util.FindChildRecursive(_abilityBuffAlert.transform, "text_02", false).gameObject.GetComponent<UILabel>();
						uiLabel.text = string.Format(StringManager.Instance().GetString(abilityInfo.descStringIndex, null), abilityInfo.abilityValue[0], abilityInfo.abilityValue[1]);
					}
				}
			}

			if (packet.isCharSkill)
			{
				util.Find(_goCharSkillAlert, "skillcard_pivot/card/skill_card", false).GetComponent<UIMessageSkillCard>().SetSkillData(skillId, packet.enchantAbilityId);
				_goCharSkillAlert.SetActive(true);
				// The clip name uses HUD index plus one, e.g. index 2 plays
				// "character_skill_hud_3".
				yield return StartCoroutine(util.WaitAnimation(_goCharSkillAlert.GetComponent<Animation>(), string.Format("character_skill_hud_{0}", GetHUDIndex(playerID) + 1)));
				_goCharSkillAlert.SetActive(false);
			}
			else
			{
				UIMessageSkillCard drawedCard = _drawedSkillCard.GetComponent<UIMessageSkillCard>();
				drawedCard.SetSkillData(skillId, packet.enchantAbilityId);
				_drawedSkillCard.SetActive(true);
				yield return StartCoroutine(drawedCard.HudUseCardAnimation(GetHUDIndex(playerID) + 1, packet.isActiveInfinity));
			}

			_abilityBuffAlert.SetActive(false);
		}

		// Reached on every path except the early yield break above.
		_drawedSkillCard.GetComponent<UIMessageSkillCard>()._icon.gameObject.SetActive(false);
	}

	//==================================================
	// Method
	//==================================================
	void Close()
	{
		// Only the character map is cleared; the game objects themselves are not touched here.
		_characters.Clear();
	}

	IEnumerator PlayBlockSelfUpgrade(Animation building, Animation block, Animation ground, string ani1, string ani2, string ani3, string ani4)
	{
		// ani1 plays on the building alone, then the building, block and ground clips are awaited
		// together.
		yield return StartCoroutine(util.WaitAnimation(building, ani1));
		yield return StartCoroutine(util.WaitThreeAnimation(building, ani2, block, ani3, ground, ani4));
	}

	//==================================================
	// UI
	//==================================================
	public void OnDiceButton(float guageValue, bool isForce)
	{
		// The phase is set before the throw request goes out, and the dice button is disabled so
		// it cannot be pressed twice.
		CurTurnPhase = TURN_PHASE.DICE_PHASE;
		_skillCardOwnerHud.ProcessSkillCardActive();

		if (UseDummyServer)
		{
			DummyServer.DiceProcess();
		}
		else
		{
			NetworkProcess.Instance().Send_CG_THROW_DICE(guageValue, isForce);
		}

		_diceControl.ButtonEnable(false);
		ShowBlockTollUIByDice(false);
		if (IsOwnerTurn())
		{
			// The block toll UI is hidden only on the owner's turn, while the dice toll UI is
			// hidden in every case.
			ShowBlockTollUI(false);
		}
	}

	/// <summary>
	/// 스킬 카드를 사용하지 않고 버리는 경우
	/// </summary>
	/// <param name="skillIdx"> skill idx</param>
	public void OnRemoveSkillCard(int skillIdx)
	{
		if (UseDummyServer)
		{
			// Without a server the card is removed locally; otherwise the removal waits on the
			// server.
			Player myPlayer = GetPlayer(CurrentMyPlayerID);
			myPlayer.RemoveSkillCard(skillIdx);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_REMOVE_SKILLCARD(skillIdx);
		}
	}

	public void OnUseSkillCard(int skillIndex, int skillID, int targetBlockID, long targetPlayerID, bool isCharSkill)
	{
		if (UseDummyServer)
		{
			DummyServer.UseSkillCard(skillID, targetBlockID, targetPlayerID);
			// Only the dummy path unlocks the roll button here.
			RollButtonLock(false);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_USE_SKILLCARD(skillIndex, skillID, targetBlockID, targetPlayerID, isCharSkill);
		}

		// Character skills leave the turn phase and the card active state unchanged.
		if (isCharSkill == false)
		{
			_skillCardOwnerHud.ProcessSkillCardActive();
			CurTurnPhase = TURN_PHASE.SKILL_PHASE;
		}

		ShowBlockTollUIByDice(false);
		ShowBlockTollUI(false);

		// Toll display and its toggle button are disabled for any skill use.
		UIBtnToggleTolls.isEnabled = false;

		if (_uiMsgCharm != null && isCharSkill == false)
		{
			_uiMsgCharm.ToggleActive(false);
		}
	}

	public void OnUseBuyout(bool need, int blockID)
	{
		if (UseDummyServer)
		{
			DummyServer.BuyoutResultProcess(need, blockID);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_BUYOUT(need, blockID);
		}
	}

	public void OnUseBetting(int bettingType, int blockID)
	{
		if (UseDummyServer)
		{
			DummyServer.BettingResultProcess(bettingType, blockID);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_BETTING(bettingType, blockID);
		}
	}

	/// <summary>
	/// true : money, else : Free
	/// </summary>
	public void OnPrisonBreak(bool byMoney)
	{
		// byMoney true pays to leave prison, false takes the free way.
		if (UseDummyServer)
		{
			DummyServer.PrisonBreakResultProcess(byMoney);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_SELECT_PRISON_BREAK_WAY(byMoney);
		}
	}

	public void OnUseLoan(bool use)
	{
		if (UseDummyServer)
		{
			DummyServer.LoanResultProcess(use);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_LOAN(use);
		}
	}

	public void OnMiniBattleSelect(int select)
	{
		if (UseDummyServer)
		{
			// The fake result fills resultList slots 0 to 3, so the array must already hold at
			// least four: player 1 with the chosen option and amount 0, player 2 with option 0 and
			// amount 100000000, and slots 2 and 3 marked -1.
			P_GC_MINI_BATTLE_RESULT patcket = new P_GC_MINI_BATTLE_RESULT();
			patcket.type = (int)PACKET_TYPE.GC_MINI_BATTLE_RESULT;
			patcket.playerID = 1;
			patcket.resultList[0] = new MINI_BATTLE_RESULT_PLAYER_INFO();
			patcket.resultList[0]._playerId = 1;
			patcket.resultList[0]._select = select;
			patcket.resultList[0]._amount = 0;

			for (int i = 1; i < 4; ++i)
			{
				patcket.resultList[i] = new MINI_BATTLE_RESULT_PLAYER_INFO();

				if (i == 1)
					patcket.resultList[i]._playerId = 2;
				else
					patcket.resultList[i]._playerId = -1;

				patcket.resultList[i]._select = 0;
				patcket.resultList[i]._amount = 100000000;
			}

			// The result is handed to Receiver as if it came from the server.
			Receiver((int)PACKET_TYPE.GC_MINI_BATTLE_RESULT, patcket);
		}
		else
		{
			NetworkProcess.Instance().Send_CG_MINI_BATTLE_SELECT(select);
		}
	}

	public void OnSelectDrawCardIdx(int select)
	{
		// Without a server the draw selection is simply dropped.
		if (UseDummyServer == false)
		{
			NetworkProcess.Instance().Send_CG_DRAW_SELECT_CARD(select);
		}
	}

	public void OnExit(bool useRankShield = false)
	{
		if (UseDummyServer == false)
		{
			// Observers send a leave-room request and players send an exit request with the rank
			// shield flag; the scene change then comes from GC_EXIT_PLAY in Receiver.
			if (GameGlobal.Instance().isObserverMode)
			{
				NetworkProcess.Instance().Send_CO_LEAVE_ROOM();
			}
			else
			{
				NetworkProcess.Instance().Send_CG_EXIT_PLAY(useRankShield);
			}
		}
		else
		{
			// 모험모드 테스트 중일 경우 패킷이 오지 않아도 나가진 경우
			if (StorymodeManager.Instance._isPlaying)
			{
				StorymodeManager.Instance.ForceExitInGame();
				// Tutorials go to the lobby before the phase check; the phase routing below
				// matches the one in Receiver.
				if (StorymodeManager.Instance._isTutorial)
				{
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
				}
				// 메인 모험모드
				else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase == 1)
				{
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE, false, false, false);
				}
				// 변방 모험모드
				else if (GameGlobal.Instance()._storymodeInfo._selectedMainPhase > 1)
				{
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE_SUB, false, false, false);
				}
				else
				{
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
				}
			}
			else
			{
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
			}
		}
	}

	public void OnEmoticon(int emotionType)
	{
		if (UseDummyServer == false)
		{
			NetworkProcess.Instance().Send_CG_EMOTICON(emotionType);
		}
	}

	// 빠른 진행 버튼
	public void OnAutoPlay(bool on)
	{
		if (on)
		{
			// Turning auto play on shows the stop button and resets the auto throw count.
			IsAutoPlay = true;

			StartCoroutine(ShowStopAutoPlayButton(IsAutoPlay));

			_diceControl.AutoThrowCount = 0;
		}
		else
		{
			// Before loading ends, turning off only sends the request below.
			if (IsLoadEnd)
			{
				// Once an off request has been recorded, later off presses return here and send
				// nothing.
				if(_autoPlayOffCalledTurn != -1)
                {
					return;
				}

				util.Find(_uiBtnStopAutoPlay, "main/btn_auto_progress", false).SetActive(false);
				util.Find(_uiBtnStopAutoPlay, "main/btn_auto_progress_wait", false).SetActive(true);

				// The remaining cycle at the off press is stored, which blocks further off presses
				// while it is not -1.
				_autoPlayOffCalledTurn = _gameStatusAlert.RemainedCycle;
			}
		}

		if (UseDummyServer == false)
		{
			// The server is told only when _gameStatusAlert exists, since its remaining cycle is
			// sent along.
			if (_gameStatusAlert != null)
			{
				NetworkProcess.Instance().Send_CG_AUTO_PLAY(_gameStatusAlert.RemainedCycle, on);
			}
		}
	}
	#endregion
	#region [ 앞으로/뒤로 타겟카운트 리스트 리턴 ]
	/// <summary>
	/// Starting from the local character's block, moves step blocks forward or back and adds every
	/// non-bankrupt player on each visited block to the list; the starting block itself is not
	/// checked. For example step 3 forward checks the three blocks ahead. The return value is the
	/// list's total count, including any ids it held before the call.
	/// </summary>
	public int GetTargetListForwardOrBack(int step, bool isForward, ref List<long> skillTargetCandidateIdList)
	{
		ingame_character currentPlayer = GetIngameCharacter(CurrentMyPlayerID);
		// Returns 0 without touching the list when the local character or its block is missing.
		if (currentPlayer == null)
			return 0;

		Block target = GetBlock(currentPlayer.CurrentBlock);

		if (target == null)
			return 0;

		for (int i=0; i< step; ++i)
		{
			if (isForward)
			{
				if (i == 0)
				{
					// The first forward step uses NextAtFirst and later steps use Next; backward
					// steps always use Prev.
					target = target.NextAtFirst();
				}
				else
				{
					target = target.Next();
				}

			}
			else
			{
				target = target.Prev();
			}

			foreach (Player player in GetPlayers().Values)
			{
				if (player.Bankruptcy == false && player.CurrentBlockId() == target.Id())
				{
					skillTargetCandidateIdList.Add(player.AccountId());
				}
			}
		}

		return skillTargetCandidateIdList.Count;
	}
	#endregion
}
