/*
 * Animates one player's token moving along the board, block by block, forward or backward, and
 * paces each step with named clips on this object's Animation component. Init must run first to
 * bind the player id and the ingame_main that supplies blocks, regions, players and character
 * state. The move handlers start a coroutine and return a util.Synchronizer, which the coroutine
 * marks finished only after the arrival step in DirectionMoveEnd. During a walk the coroutines
 * keep the character's NextBlock and CurrentBlock up to date, and the DL_ helpers read those
 * fields to animate, attach, detach or move the character between region mount points. The
 * character's slide state carries from one move into the next, so a blizzard-ice slide can span
 * two moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GodLib;

public class direction_player : MonoBehaviour {

	/// <summary>
	/// Source of blocks, regions, players, characters and the turn, dice and money controllers; set
	/// only by Init.
	/// </summary>
	private ingame_main _main;
	/// <summary>
	/// Account id of the player this object animates; compared with the turn owner, team membership
	/// and the blizzard player.
	/// </summary>
	private long _id;

	/// <summary>
	/// Must be called before any handler, because every coroutine and DL_ helper dereferences _main
	/// and _id.
	/// </summary>
	public void Init(long id, ingame_main main) {
		_id = id;
		_main = main;
	}


	/// <summary>
	/// obj must be an ingame_main.Player, or the cast throws. The Player's block id only places the
	/// destination mark; the walk itself starts from the ingame_character's own CurrentBlock.
	/// </summary>
	public util.Synchronizer OnMoveForward(System.Object obj, int distance, int causeType) {
		ingame_main.Player pl = (ingame_main.Player)obj;
		util.Synchronizer sync = new util.Synchronizer();
		StartCoroutine(DirectionMoveForward(sync, pl.CurrentBlockId(), distance, causeType));
		return sync;
	}
	public util.Synchronizer OnMoveBackward(System.Object obj, int distance, int causeType) {
		ingame_main.Player pl = (ingame_main.Player)obj;
		util.Synchronizer sync = new util.Synchronizer();
		StartCoroutine(DirectionMoveBackward(sync, pl.CurrentBlockId(), distance, causeType));
		return sync;
	}
	/// <summary>
	/// Hides the block arrow and returns null, since there is nothing for the caller to wait on.
	/// </summary>
	public util.Synchronizer OnLostTurn(System.Object obj) {
		_main.VisibleBlockArrow(false);
		return null;
	}
	/// <summary>
	/// obj is ignored; the returned Synchronizer is handed to the turn-mark coroutine on _main,
	/// which controls when it finishes.
	/// </summary>
	public util.Synchronizer OnGetTurn(System.Object obj) {
		util.Synchronizer sync = new util.Synchronizer();
		StartCoroutine(_main.AttachTurnMarkToCharacter(sync, _id));
		return sync;
	}
	/// <summary>
	/// When the player's current block has a By() branch, turns on the forked arrow effect in that
	/// block's region so the fork is shown to the owner; returns null because nothing is awaited.
	/// </summary>
	public util.Synchronizer OnOwnerGetTurn(System.Object obj)
	{
		ingame_main.Player pl = (ingame_main.Player)obj;
		ingame_main.Block blk = _main.GetBlock(pl.CurrentBlockId());
		if (null != blk.By())
		{
			GameObject region = _main.GetRegion(blk.Id());
			var arrowEffect = util.FindChildRecursive(region.transform, "effect_forked_lord_arrow").gameObject;
			if( arrowEffect )
			{
				arrowEffect.SetActive(true);
			}
		}
		return null;
	}

	/// <summary>
	/// Swaps the prison's fish display only when no non-bankrupt player stands on the block. If set
	/// 1 is idling, it plays 1 out and queues 2 in and 2 idle; otherwise it does the reverse.
	/// QueueMode.CompleteOthers delays each queued clip until the clips ahead of it end, so out, in
	/// and idle play one after another.
	/// </summary>
	private void ProcessPassPrison(int blockID)
	{
		bool isPlayerUse = false;
		foreach (ingame_main.Player checkPlayer in _main.GetPlayers().Values)
		{
			if (checkPlayer.Bankruptcy == true)
				continue;

			if (checkPlayer.CurrentBlockId() == blockID)
			{
				isPlayerUse = true;
				break;
			}
		}

		if (isPlayerUse == false)
		{
			GameObject blockObject = _main.GetRegion(blockID);
			GameObject fishgameobj = util.Find(blockObject, "fish", true);

			if (fishgameobj != null)
			{
				if (fishgameobj.GetComponent<Animation>().IsPlaying("ingame_object_prison_fish_1_idle"))
				{
					fishgameobj.GetComponent<Animation>().Play("ingame_object_prison_fish_1_out");
					fishgameobj.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_2_in", QueueMode.CompleteOthers);
					fishgameobj.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_2_idle", QueueMode.CompleteOthers);
				}
				else
				{
					fishgameobj.GetComponent<Animation>().Play("ingame_object_prison_fish_2_out");
					fishgameobj.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_1_in", QueueMode.CompleteOthers);
					fishgameobj.GetComponent<Animation>().PlayQueued("ingame_object_prison_fish_1_idle", QueueMode.CompleteOthers);
				}
			}
		}
	}

	/// <summary>
	/// Plays the arrival step, then the arrival sound or alert. Slide FINISH resets the state to
	/// NONE and plays the slide finish clip. Slide START leaves the state as it is for the next
	/// move. Otherwise it plays either the spend or the prefix finish clip, unless a character
	/// animation such as "jump_out" was requested.
	/// </summary>
	IEnumerator DirectionMoveEnd(ingame_character ic, string prefix, bool isPlaySpendAni, bool useIngameCharAni = false, string endAnimationName = "")
	{
		// Started without yield, so removing the destination mark runs alongside the finish
		// animation.
		StartCoroutine(_main.DetachDestMarkFromRegion(null));

		ingame_main.Block blk = _main.GetBlock(ic.CurrentBlock);

		if (ic._slideState == ingame_character.SlideState.FINISH)
		{
			ic._slideState = ingame_character.SlideState.NONE;
			yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_finish"));
			ic.ActivePlayAni(true);
		}
		else if (ic._slideState == ingame_character.SlideState.START)
		{
			// The slide continues into the next move, so the play animation stays off and no
			// finish clip is played.
			ic.ActivePlayAni(false);
		}
		else if (!useIngameCharAni)
		{
			if (isPlaySpendAni)
			{
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_spend_finish"));
			}
			else
			{
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "finish"));
			}

			ic.ActivePlayAni(true);
		}
		else
		{
			// Used for the black-hole stop: the character clip named by endAnimationName replaces
			// the direction finish clip and is not awaited.
			ic.ActivePlayAni(true);
			ic.ActiveIdleAni(false);

			StartCoroutine(_main.PlayCharAnimation(_id, endAnimationName , false));
		}

		//SE
		if (blk.BlockType() == ingame_main.Block.Type.BT_REWARD)
		{
			// On a reward block the voice depends on whether any tax was charged: a positive
			// _chargedTax plays the money line, and zero or less plays the no-money line.
			if (_main._moneyControl._chargedTax > 0)
			{    
				SoundManager.instance.Play(new SoundInfo
				{
					soundName = "Sound/Voice_Ingame_Moneyblock",
					isBGM = false
				});
			}
			else
			{
				SoundManager.instance.Play(new SoundInfo
				{
					soundName = "Sound/Voice_Ingame_Moneyblock_Nomoney",
					isBGM = false
				});
			}
		}
		else if (_main._turnControl.CurrentTurnUserId() == _id)
		{
			// Cross-block effects apply only when this player owns the current turn. Setting
			// DiceDoubleCount to -1 on either a good or a bad cross shows a two-second alert for
			// the outcome.
			if (blk.BlockType() == ingame_main.Block.Type.BT_GOOD_CROSS)
			{
				_main._diceControl.DiceDoubleCount = -1;
				_main.GetCharAlert(_id).OnShowAlert("INGAME_STATUS_ALERT_GOOD", 2.0f, 0);
			}
			else if (blk.BlockType() == ingame_main.Block.Type.BT_BAD_CROSS)
			{
				_main._diceControl.DiceDoubleCount = -1;
				_main.GetCharAlert(_id).OnShowAlert("INGAME_STATUS_ALERT_BAD", 2.0f, 0);
			}
		}
	}

	/// <summary>
	/// Walks distance blocks forward. Each step picks the next block, fires pass-block effects,
	/// plays one clip chosen by step kind (start pass, buff removal, last step or middle step),
	/// then advances the character and notifies _main. Effects that fire while passing run only on
	/// blocks that are not the final one.
	/// </summary>
	IEnumerator DirectionMoveForward(util.Synchronizer sync, int dstId, int distance, int causeType) {
		yield return StartCoroutine(_main.AttachDestMarkToRegion(null, _id, dstId));

		ingame_character ic = _main.GetIngameCharacter(_id);
		int curId = ic.CurrentBlock;

		string prefix = "ingame_direction_";
		// A distance of 9 or more uses run clips, so 9 gives "ingame_direction_run_ready"; 8 or
		// less uses walk clips.
		prefix += distance > 8 ? "run_" : "walk_";
		bool isPlaySpendAni = false;
		bool isUseIngameCharAni = false;
		string ingameCharAni = string.Empty;

		ic.ActivePlayAni(false);

		// The ready clip plays only when the slide state is its zero value, so a character that is
		// still sliding from the previous move does not restart.
		if (ic._slideState == 0)
		{
			yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "ready"));
		}

		var pl = _main.GetPlayers()[_id];
		BUFF_INFO plBuffInfo = pl.GetBuffInfo();

		// Stays fixed at the starting block for the whole walk, so wind run compares every fork
		// against the good or bad kind of the block the move began on.
		ingame_main.Block dstBlockByWindRun = _main.GetBlock(curId);
		ingame_main.Block curBlock = _main.GetBlock(curId);
		for (int past = 0; past < distance; past++)
		{
			ingame_main.Block nextBlock;
			if (past == 0)
			{
				// On the first step, NextAtFirst is used unless one of the listed direction skills
				// moves someone on another player's turn, or the cause code is 2013; those cases
				// use plain Next.
				if ((_main._turnControl.CurrentTurnUserId() != _id &&
					(causeType == (int)SKILL_TYPE.SKT_DIRECTION_6 ||
					causeType == (int)SKILL_TYPE.SKT_DIRECTION_NARGJANG ||
					causeType == (int)SKILL_TYPE.SKT_DIRECTION_SWAN)) ||
					causeType == 2013)
				{
					nextBlock = curBlock.Next();
				}
				else
				{
					nextBlock = curBlock.NextAtFirst();
				}
			}
			else
			{
				// From the second step on, wind run takes the By() branch when one exists and both
				// the current block and the start block are good, or both are bad; otherwise it
				// follows Next.
				if (causeType == (int)SKILL_TYPE.ST_WIND_RUN)
				{
					if (curBlock.By() != null &&
						((_main.IsGoodBlock(dstBlockByWindRun.BlockType()) && _main.IsGoodBlock(curBlock.BlockType())) ||
						(_main.IsBadBlock(dstBlockByWindRun.BlockType()) && _main.IsBadBlock(curBlock.BlockType()))))
					{
						nextBlock = curBlock.By();
					}
					else
					{
						nextBlock = curBlock.Next();
					}
				}
				else
				{
					nextBlock = curBlock.Next();
				}           
			}           
			
			// Set before any clip plays, so the DL_ helpers called during this step target the
			// block being entered.
			ic.NextBlock = nextBlock.Id();

			// The two curse-charm buffs are checked separately, so one block can start the act
			// animation twice. A buff placed by a teammate is ignored.
			BUFF_INFO buff = nextBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM);
			if (buff != null && !_main.IsSameTeam(buff.triggerPlayerId, _id))
                StartCoroutine(_main.PlayCharmCurseBlockAnimation(ic.NextBlock, "act"));

            BUFF_INFO charmSkillCurseBuffInfo = nextBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM_SKILL);
			if (charmSkillCurseBuffInfo != null && !_main.IsSameTeam(charmSkillCurseBuffInfo.triggerPlayerId, _id))
                StartCoroutine(_main.PlayCharmCurseBlockAnimation(ic.NextBlock, "act"));

            // Passing the start block takes precedence even on the last step, which skips that
            // step's force-stop, slide and toll handling.
            if (nextBlock.BlockType() == ingame_main.Block.Type.BT_START)
			{
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "pass_start"));
			}
			else if (ic.RemoveCharBuffByPassBlockId(ic.NextBlock) != -1)
			{
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_spend_last"));
			}
			else if (past + 1 == distance)
			{
				// On a first step with a fork, the By() branch is checked for the stop conditions,
				// even though nextBlock may have come from NextAtFirst.
				ingame_main.Block lastBlock = null;
				if (past == 0 && null != curBlock.By())
				{
					lastBlock = curBlock.By();
				}
				else
				{
					lastBlock = curBlock.Next();
				}

				//강제로 멈추기 구현
				bool isForceStop = false;
				// A wall stops the move only on an enemy block, a black hole always stops it and
				// requests the "jump_out" character clip, and otherwise another non-bankrupt
				// player with the pirate emergence buff on the block forces the stop.
				if (lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_WALL) != null ||
					lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_CHARM_WALL) != null)
				{//벽이 있는 지점에서는 강제로 멈추기
					isForceStop = lastBlock.IsEnemyBlock(_id);
				}
				else if (lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_BLACK_HOLE) != null ||
						lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_ENEMY_BLACK_HOLE) != null)
				{//블랙홀에서는 강제로 멈추기
					isUseIngameCharAni = true;
					ingameCharAni = "jump_out";
					isForceStop = true;
				}
				else
				{
					foreach (ingame_main.Player chkpl in _main.GetPlayers().Values)
					{
						if (chkpl.Bankruptcy == true)
							continue;

						if (_id == chkpl.AccountId())
							continue;

						if (chkpl.CurrentBlockId() == lastBlock.Id() && chkpl.GetBuffInfo().buffType == BUFF_TYPE.BFT_EMERGENCE_PIRATE)
						{//출현 : 해적 지점에서 강제로 멈추기
							StartCoroutine(_main.GetPlayInfo(_id).BuffEffectControl.StartBuffEffect("eff_skill_EmergencePirate", 0, true, false, 0, false));
							isForceStop = true;
							break;
						}
					}
				}

				// Only the blizzard player, when not already sliding, looks for ice on the landing
				// region: an active ice effect starts a slide, and an inactive one means no slide.
				// With no ice there, a one-step move that leaves an iced starting region ends a
				// slide.
				if (_id == _main.GetBlizzardPlayerID() && ic._slideState == 0 )
				{
					GameObject region = _main.GetRegion(lastBlock.Id());
					var subEff = region.transform.Find("eff_icecity_blizzardice");
					if (subEff != null)
					{
						if (subEff.gameObject.activeSelf)
						{
							ic._slideState = ingame_character.SlideState.START;
						}
						else
						{
							ic._slideState = ingame_character.SlideState.NONE;
						}
					}
					else
					{
						ic._slideState = ingame_character.SlideState.NONE;
						if( 0 == past ) // 첫 시작 블럭 체크
						{
							GameObject sub_region = _main.GetRegion(curId);
							var sub_subEff = sub_region.transform.Find("eff_icecity_blizzardice");
							if( null != sub_subEff )
							{                                
								ic._slideState = ingame_character.SlideState.FINISH; // 슬라이딩 끝나는 phase
							}
						}						
					}					
				}
				else if (ic._slideState ==ingame_character.SlideState.START)
				{
					ic._slideState = ingame_character.SlideState.FINISH; // 슬라이딩 끝나는 phase
				}

				// A START slide plays slide_last and carries over into the next move; a FINISH
				// slide shows the sliding effect and plays slide_do.
				if (ic._slideState == ingame_character.SlideState.START)
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_last"));
				}
				else if (ic._slideState == ingame_character.SlideState.FINISH)
				{
					ShowCharSlidingEffect(true, ic.Use3D);
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_do"));
				}
				else
				{
					//도착지 비용검사
					long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;
					// The spend clip plays for a forced stop, or for an enemy block whose toll
					// exceeds half of roomGameStart when the mover lacks the steal-block buff.
					// With roomGameStart 1001, integer division gives 500, so a toll of 600
					// qualifies.
					if ((lastBlock.IsEnemyBlock(_id)
						&& startJoy / 2 < _main.GetBlockCurrentToll(lastBlock) && plBuffInfo.buffType != BUFF_TYPE.BFT_STEAL_BLOCK) || isForceStop)
					{
						isPlaySpendAni = true;
						yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_spend_last"));
					}
					else
					{
						yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "last"));
					}
				}
			}
			else
			{
				// Middle steps use slide_do while any slide state is set, and prefix + "do"
				// otherwise.
				if (ic._slideState != 0)
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_do"));
				}
				else
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "do"));
				}
			}

			//이동~
			ic.CurrentBlock = nextBlock.Id ();
			// The position advances only after the step's clip has finished. During the clip,
			// CurrentBlock is still the block being left and NextBlock the one being entered.
			curBlock = nextBlock;
			_main.OnPassRegion(ic.CurrentBlock, _id);

			//턴 종료전에 스킬효과 적용하기.
			if( (past + 1) != distance )
			{
				//감옥통과		
				if (curBlock.BlockType() == ingame_main.Block.Type.BT_PRISON)
				{
					// Prison fish swap only for blocks passed through, never on the landing block.
					ProcessPassPrison(ic.CurrentBlock);
				}

				//'이주'
				if (plBuffInfo.buffType == BUFF_TYPE.BFT_MOVE_THE_BLESSING)
				{
					//블록 타입이 일반 블록이고 블록이 존재하고 레벨이 있을 경우.
					if (nextBlock.BlockType() == ingame_main.Block.Type.BT_DEAL
						&& !nextBlock.IsEmpty() && nextBlock.Grade() < nextBlock.MaxGrade())
					{
						// The grade rises by the buff value on each passed deal block that is
						// built and below its maximum, so grade 1 with value 1 becomes 2.
						GameObject blockObject = _main.GetRegion(nextBlock.Id());
						buffEffect_control buffEffComp = blockObject.GetComponent<buffEffect_control>();
						StartCoroutine(buffEffComp.StartBuffEffect("eff_skill_MovetheBlessing2", 0, true, false, 0, false));

						int nextPrice = nextBlock.Grade() + (int)plBuffInfo.value;
						nextBlock.SetGrade(nextPrice);
					}
				}
				//'정찰'
				else if (plBuffInfo.buffType == BUFF_TYPE.BFT_TOUR)
				{
					// The tour effect marks every non-empty block passed through.
					if (!nextBlock.IsEmpty())
					{
						GameObject blockObject = _main.GetRegion(nextBlock.Id());
						buffEffect_control buffEffComp = blockObject.GetComponent<buffEffect_control>();
						StartCoroutine(buffEffComp.StartBuffEffect("eff_skill_Tour2", 0, true, false, 0, false));
					}
				}
				//'방전'
				else if (plBuffInfo.buffType == BUFF_TYPE.BFT_DISCHARGE)
				{
					// Discharge shows its effect on each non-bankrupt opponent standing on the
					// passed block; teammates are skipped.
					foreach (ingame_main.Player chkpl in _main.GetPlayers().Values)
					{
						if (chkpl.Bankruptcy == true)
							continue;

						if (!_main.IsSameTeam(_id, chkpl.AccountId()) && chkpl.CurrentBlockId() == nextBlock.Id())
						{
							StartCoroutine(_main.GetPlayInfo(chkpl.AccountId()).BuffEffectControl.StartBuffEffect("eff_skill_Discharge_2", 0, true, false, 0, false));
						}
					}
				}
				else if (plBuffInfo.buffType == BUFF_TYPE.BFT_GET_DROP_ITEM_ON_MOVE_ROUTE)
				{
					// Checks for a drop item on each block passed, not on the landing block.
					StartCoroutine(_main.CheckDropItemAtArriveBlock(_id, curBlock.Id()));
				}
				else if (plBuffInfo.buffType == BUFF_TYPE.BFT_GET_EMPTY_CITY_PASSED_COUNT)
				{
					// The effect plays for each non-bankrupt player on the passed block, with no
					// team check.
					foreach (ingame_main.Player chkpl in _main.GetPlayers().Values)
					{
						if (chkpl.Bankruptcy == true)
							continue;

						if (chkpl.CurrentBlockId() == curBlock.Id())
						{
							StartCoroutine(_main.GetPlayInfo(chkpl.AccountId()).BuffEffectControl.StartBuffEffect("eff_skill_StealWealth", 0, true, false, 0, false));
						}
					}
				}
			}
		}

		// The Synchronizer finishes only after DirectionMoveEnd has completed, including its
		// awaited finish clip.
		yield return StartCoroutine(DirectionMoveEnd(ic, prefix, isPlaySpendAni, isUseIngameCharAni, ingameCharAni));

		sync.SetFinish();
	} // DirectionMoveForward

	/// <summary>
	/// Walks distance blocks backward along Prev(). It has no fork choice, no curse-charm,
	/// start-pass, wall or pirate checks, and no steal-block exemption from the toll check. A black
	/// hole is the only forced stop, and the prison fish are the only pass-through effect.
	/// </summary>
	IEnumerator DirectionMoveBackward(util.Synchronizer sync, int dstId, int distance, int causeType) {
		yield return StartCoroutine(_main.AttachDestMarkToRegion(null, _id, dstId));

		ingame_character ic = _main.GetIngameCharacter(_id);
		int curId = ic.CurrentBlock;

		string prefix = "ingame_direction_";
		prefix += distance > 8 ? "run_" : "walk_";
		bool isPlaySpendAni = false;
		bool isUseIngameCharAni = false;
		string ingameCharAni = string.Empty;

		ic.ActivePlayAni(false);

		if (ic._slideState == 0)
		{
			yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "ready"));
		}

		ingame_main.Block curBlock = _main.GetBlock(curId);
		for (int past = 0; past < distance; past++) {
			ingame_main.Block nextBlock = curBlock.Prev();
			ic.NextBlock = nextBlock.Id ();

			if (ic.RemoveCharBuffByPassBlockId(ic.NextBlock) != -1)
			{
				yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_spend_last"));
			}
			else if ( (past + 1) == distance )
			{
				// Always the same block as nextBlock, because both are Prev() of curBlock.
				ingame_main.Block lastBlock = curBlock.Prev ();

				// Uses the same slide rules as the forward walk, decided before the black-hole
				// check.
				if (_id == _main.GetBlizzardPlayerID() && ic._slideState == 0)
				{
					GameObject region = _main.GetRegion(lastBlock.Id());
					var subEff = region.transform.Find("eff_icecity_blizzardice");
					if (subEff != null)
					{
						if (subEff.gameObject.activeSelf)
						{
							ic._slideState = ingame_character.SlideState.START;
						}
						else
						{
							ic._slideState = ingame_character.SlideState.NONE;
						}
					}
					else
					{
						ic._slideState = ingame_character.SlideState.NONE;
						if (0 == past) // 첫 시작 블럭 체크
						{
							GameObject sub_region = _main.GetRegion(curId);
							var sub_subEff = sub_region.transform.Find("eff_icecity_blizzardice");
							if (null != sub_subEff)
							{
								ic._slideState = ingame_character.SlideState.FINISH; // 슬라이딩 끝나는 phase
							}
						}
					}
				}
				else if (ic._slideState == ingame_character.SlideState.START)
				{
					ic._slideState = ingame_character.SlideState.FINISH; // 슬라이딩 끝나는 phase
				}

				//강제로 멈추기 구현
				bool isForceStop = false;
				BUFF_INFO blackHoleBuff = lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_BLACK_HOLE);
				if (blackHoleBuff == null)
				{
					blackHoleBuff = lastBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_ENEMY_BLACK_HOLE);
				}

				if (blackHoleBuff != null)
				{//블랙홀에서는 강제로 멈추기
					isUseIngameCharAni = true;
					ingameCharAni = "jump_out";
					isForceStop = true;
				}

				if (ic._slideState == ingame_character.SlideState.START)
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_last"));
				}
				else if (ic._slideState == ingame_character.SlideState.FINISH)
				{
					ShowCharSlidingEffect(true, ic.Use3D);
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_do"));
				}
				else
				{
					//도착지 비용검사
					long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;
					// Same toll rule as the forward walk, with half of roomGameStart as the
					// threshold, but any enemy block over the threshold plays the spend clip.
					if ((lastBlock.IsEnemyBlock(_id)
						&& startJoy / 2 < _main.GetBlockCurrentToll(lastBlock)) || isForceStop)
					{
						isPlaySpendAni = true;
						yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_spend_last"));
					}
					else
					{
						yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "last"));
					}
				}
			}
			else
			{
				if (ic._slideState != 0)
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_direction_slide_do"));
				}
				else
				{
					yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), prefix + "do"));
				}
			}

			//이동~
			ic.CurrentBlock = nextBlock.Id();
			curBlock = nextBlock;
			_main.OnPassRegion(ic.CurrentBlock, _id);

			//턴 종료전에 스킬효과 적용하기.
			if( curBlock.BlockType() == ingame_main.Block.Type.BT_PRISON )
			{
				if( (past + 1) != distance )
				{
					// Only blocks passed through swap the prison fish; landing on the prison does
					// not.
					ProcessPassPrison(ic.CurrentBlock);
				}
			}
		}

		yield return StartCoroutine(DirectionMoveEnd(ic, prefix, isPlaySpendAni, isUseIngameCharAni, ingameCharAni));

		sync.SetFinish();
	} // DirectionMoveBackward

	/// <summary>
	/// A 3D character hosts the effect under its "render_object" child, and otherwise under this
	/// object's "main" child. The effect prefab is loaded and named only when no child of that name
	/// exists, so repeated slides reuse one instance.
	/// </summary>
	void ShowCharSlidingEffect(bool isShow, bool isUse3D)
	{
		GameObject charObject = _main.Characters[_id];
		GameObject effectParent = null;
		if (isUse3D)
		{
			effectParent = util.Find(charObject, "render_object", false);
		}
		else
		{
			Transform tr = util.FindChildRecursive(this.gameObject.transform, "main");
			if (tr != null)
			{
				effectParent = tr.gameObject;
			}
		}

		if (effectParent != null)
		{
			GameObject eff = util.Find(effectParent, "eff_char_sliding", true);
			if (eff == null)
			{
				eff = util.AddChild(effectParent, ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_char_sliding"));
				eff.name = "eff_char_sliding";
			}

			eff.SetActive(false);
			StartCoroutine(util.DelayDeactiveByEffectAlive(eff, false));
		}
	}

	/// <summary>
	/// Plays a named clip on this player's character through _main and logs the name.
	/// </summary>
	void DL_CharacterAnimation(string name) {
		MLog.Log (string.Format ("Play Direction character ani {0}", name));
		_main.CharacterAnimation (_id, name);
	}

	/// <summary>
	/// Plays a region clip on the block the character is leaving, since CurrentBlock has not
	/// advanced yet during a step.
	/// </summary>
	void DL_CurrentRegionAnimation(string name) {
		ingame_character ic = _main.GetIngameCharacter (_id);
		_main.RegionAnimation (ic.CurrentBlock, name);
	}

	/// <summary>
	/// Plays a region clip on the block being entered, using the NextBlock set at the start of the
	/// step.
	/// </summary>
	void DL_NextRegionAnimation(string name) {
		ingame_character ic = _main.GetIngameCharacter (_id);
		_main.RegionAnimation (ic.NextBlock, name);
	}

	/// <summary>
	/// Moves the character toward the "char_mount" position of the next region over the given time.
	/// </summary>
	void DL_MoveCharacterPositionToNextRegion(float time) {
		ingame_character ic = _main.GetIngameCharacter(_id);
		GameObject nextRegion = _main.GetRegion(ic.NextBlock);
		Transform nextRegionCharMount = util.FindChildRecursive(nextRegion.transform, "char_mount");
		Vector3 nextPos = nextRegionCharMount.transform.position;

		MLog.Log(string.Format("Play Direction move character {0}:{1}", ic.CurrentBlock, ic.NextBlock));
		_main.MoveCharacterPosition(_id, nextPos, time);
	}

	/// <summary>
	/// Attaches the character to the current region's "char_mount" transform.
	/// </summary>
	void DL_AttachCharacterToCurrentRegion() {
		ingame_character ic = _main.GetIngameCharacter (_id);
		GameObject curRegion = _main.GetRegion(ic.CurrentBlock);
		Transform curRegionCharMount = util.FindChildRecursive(curRegion.transform, "char_mount");
		_main.AttachCharacterTo (_id, curRegionCharMount);
	}

	/// <summary>
	/// Detaches the character from the current region's "char_mount", normally before it moves to
	/// the next one.
	/// </summary>
	void DL_DetachCharacterFromCurrentRegion() {
		ingame_character ic = _main.GetIngameCharacter (_id);
		GameObject curRegion = _main.GetRegion(ic.CurrentBlock);
		Transform curRegionCharMount = util.FindChildRecursive(curRegion.transform, "char_mount");
		_main.DetachCharacterFrom (_id, curRegionCharMount);
	}

	/// <summary>
	/// Attaches the character to the next region's "char_mount", using the NextBlock set for this
	/// step.
	/// </summary>
	void DL_AttachCharacterToNextRegion() {
		ingame_character ic = _main.GetIngameCharacter (_id);
		GameObject nextRegion = _main.GetRegion(ic.NextBlock);
		Transform nextRegionCharMount = util.FindChildRecursive(nextRegion.transform, "char_mount");
		_main.AttachCharacterTo (_id, nextRegionCharMount);
	}

	/// <summary>
	/// Detaches the character from the next region's "char_mount", the reverse of
	/// DL_AttachCharacterToNextRegion.
	/// </summary>
	void DL_DetachCharacterFromNextRegion() {
		ingame_character ic = _main.GetIngameCharacter (_id);
		GameObject nextRegion = _main.GetRegion(ic.NextBlock);
		Transform nextRegionCharMount = util.FindChildRecursive(nextRegion.transform, "char_mount");
		_main.DetachCharacterFrom (_id, nextRegionCharMount);
	}
}
