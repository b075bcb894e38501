/*
 * Adds or modifies a buff on one board block, then plays the feedback chosen by what caused it,
 * and finally applies side effects tied to the buff's type. The buff state changes first, through
 * the block's buff control, so every later check of the block's buffs sees the new buff. A long
 * else-if chain keyed on causeType then picks at most one presentation, and some presentations
 * first wait on shared flags, an empty effect slot or a closing popup. After that chain the method
 * refreshes the buff alert and multiply-toll display, restarts some slot-1 effects, charges
 * betting fees, sets color-monopoly and paint visuals, and reports to the story-mode script when
 * one is running. It reads and writes fields shared with the rest of ingame_main, such as the
 * roulette trail counter, the first-chain counters and the color-guide flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public partial class ingame_main : MonoBehaviour
	{
		/// <summary>
		/// Runs as a coroutine, so callers must start it with StartCoroutine and may yield on it to
		/// wait until the yielded effects finish. isModify picks ModifyBuff over AddBuff. With the
		/// default causeType of -1 no cause branch matches, so only the buff change and the
		/// buff-type handling after the chain run. additionalData is read only by the mega spike
		/// branch.
		/// </summary>
		public IEnumerator AddBuffToBlock(int blockID, BUFF_INFO info, int causeType = -1, bool isModify = false, double additionalData = 0.0)
		{
			// The block data, its region GameObject and that region's buff effect control are all
			// looked up from the same blockID, so the effects play on the block whose buffs
			// change.
			ingame_main.Block block = this.GetBlock(blockID);
			GameObject regionGO = this.GetRegion(blockID);
			buffEffect_control buffEffectControl = regionGO.GetComponent<buffEffect_control>();
			blockBuff_control buffControl = block.GetBuffControl();
			// The buff is applied before any effect runs, so later GetBuffByType checks (moon,
			// wall, growth panda, sandcastle, betting type 1) already include the buff passed in.
			if (!isModify)
			{
				buffControl.AddBuff(info, false);
			}
			else
			{
				buffControl.ModifyBuff(info, false);
			}
			// Clearing slot 1 first means an overwriting buff removes whatever a previous buff
			// left in that slot before a branch below may start a new effect there.
			if (info.buffEffectType == BUFF_EFFECT_TYPE.BET_BLOCK_OVERWRITE)
			{
				buffEffectControl.ClearBuffEffect(1);
			}
			// In the before-skill phase, any real cause below 1000 only plays the toll-up effect, and only for
			// BFT_INCREASE_BLOCK_TOLL. Because this test comes first, it hides every
			// cause-specific effect below 1000 during that phase. A causeType of -1 skips both
			// this test and every branch below it.
			if (this.CurTurnPhase == ingame_main.TURN_PHASE.BEFORE_SKILL_PHASE && causeType != -1 && causeType < 1000)
			{
				if (info.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL)
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Draw_Tollup", 0, true, false, 0f, false));
				}
			}
			else if (causeType == (int)SKILL_TYPE.ST_COUNTER_ATTACK || causeType == (int)SKILL_TYPE.ST_IMPROVE_TOLL || causeType == (int)SKILL_TYPE.ST_CHARM_ENCHANT)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Counterattack", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_CELEBRITY_VISIT || causeType == 5059)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Celebrity_Visit", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_SYMBOL_OF_WEALTH || causeType == (int)SKILL_TYPE.ST_BETTING_STRENGTH)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Symbol_of_Wealth", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_INVESTIGATION_SCENE || causeType == 5032)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Investigation_Scene", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_BARRIER)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Barrier", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_VACATION_PLANS)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_VacationPlans", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_RECONSTRUCTION)
			{
				if (info.buffType == BUFF_TYPE.BFT_RECONSTRUCTION)
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Reconstruction", 1, false, false, 0f, false));
				}
			}
			else if (causeType == (int)SKILL_TYPE.ST_LEAVE_IT_TO_FATE || causeType == (int)SKILL_TYPE.ST_BEST_BUFF || causeType == 2025)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Leaveittofate_3", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_RAINBOW_PARTY)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_RainbowParty", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_CONTROL_MARKET_PRICE || causeType == (int)SKILL_TYPE.ST_SHADOW_VISIT)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_BlockCountTollUp", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_SET_NEW_STRONG_POINT)
			{
				// Started without yield so that this coroutine goes on in the same frame to tint
				// CurBuffEffect[1], the slot this effect was started into.
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_SetNewStrongPoint_1", 1, false, false, 0f, false));
				// Color index 1 is the fallback when the trigger player has no in-game character.
				int triggerPlayerColorIndex = 1;
				ingame_character triggerPlayer = this.GetIngameCharacter(info.triggerPlayerId);
				if (triggerPlayer != null)
				{
					triggerPlayerColorIndex = triggerPlayer.ColorIndex;
				}
				this.ApplyTeamColor(buffEffectControl.CurBuffEffect[1], triggerPlayerColorIndex, false);
			}
			else if (causeType == (int)SKILL_TYPE.ST_NAVAL_BASE)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NavalBase_1", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_NAVY_ENFORCEMENT)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NavyEnforcement_1", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_COOKIES_OF_MELODY)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_CookieOfMelody_1", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_COW_GAME_OF_KITTY)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_CowGameOfKitty", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_EMERGENCE_PIRATE_KING && info.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_EmergencePirateKing_1", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_INCOMPLETE_REMOCON)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_IncompleteRemocon", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_LEAVE_IT_TO_CHANCE)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_LeaveItToChance2", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_CRAZY || causeType == (int)SKILL_TYPE.ST_FORCE_WITH_YOU || causeType == 5060 || causeType == 5064)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Crazy", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_WEIRD_SPUIT)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_WeirdSpuit_2", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_MEGA_SPIKE)
			{
				// Only an additionalData of exactly 1.0 picks the first variant; any other value,
				// including the default 0.0, plays the second.
				if (additionalData == 1.0)
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_MegaSpike_1", 0, true, false, 0f, false));
				}
				else
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_MegaSpike_2", 0, true, false, 0f, false));
				}
			}
			else if (causeType == (int)SKILL_TYPE.ST_GROWTH_PANDA)
			{
				// The growth panda skill puts its effect in slot 1, while cause 1021 below plays a
				// one-shot in slot 0 and restarts the slot-1 effect after the chain if the panda
				// buff is still there.
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_GrowthPanda_1", 1, false, false, 0f, false));
			}
			else if (causeType == 1021)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_GrowthPanda_2", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_NEATLY_SANDCASTLE)
			{
				// Same split as growth panda: the skill fills slot 1, and cause 1022 below plays a
				// slot-0 one-shot and restarts slot 1 only if the sandcastle buff remains.
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NeatlySandcastle_1", 1, false, false, 0f, false));
			}
			else if (causeType == 1022)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NeatlySandcastle_2", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_WAILING_WALL)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_WailingWall", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_TRAVEL_RIP_OFF)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_GoogleVacation", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_ICE_BARRIER)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_IceBarrier_1", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_REMOTELY_CONQUEST)
			{
				// As with the strong-point branch, the effect is not yielded so CurBuffEffect[1]
				// can be tinted right away with the trigger player's color, or index 1 without a
				// character.
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_RemotelyConquest_1", 1, false, false, 0f, false));
				int triggerPlayerColorIndex2 = 1;
				ingame_character triggerPlayer2 = this.GetIngameCharacter(info.triggerPlayerId);
				if (triggerPlayer2 != null)
				{
					triggerPlayerColorIndex2 = triggerPlayer2.ColorIndex;
				}
				this.ApplyTeamColor(buffEffectControl.CurBuffEffect[1], triggerPlayerColorIndex2, false);
			}
			else if (causeType == (int)SKILL_TYPE.ST_HOMERUN)
			{
				// A buff value of 0.0 plays nothing for this skill.
				if (info.value != 0.0)
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Homerun_2", 0, true, false, 0f, false));
				}
			}
			else if (causeType == (int)SKILL_TYPE.ST_REVERSE_COUNTER)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_goods_Block_Clean", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_BLOOD_SUCKING)
			{
				// The trail starts at the region of _bloodSuckingSkillTargetID, so that field must
				// already hold the source block before this coroutine runs, and ends at this
				// block.
				yield return base.StartCoroutine(this.StartTrailEffect(this.GetRegion(this._bloodSuckingSkillTargetID).transform.position, regionGO.transform.position, "Effect/Prefab/skill/eff_skill_BloodSucking_3"));
			}
			else if (causeType == (int)SKILL_TYPE.ST_BERSERK)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_violence_1", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_EXIT_OF_PRISON && info.buffType == BUFF_TYPE.BFT_MOVE_START_BLOCK_AT_ARRIVE)
			{
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_ExitOfPrison_1", 1, false, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_EXIT_OF_PRISON && info.buffType == BUFF_TYPE.BFT_MOVE_TARGET_BLOCK_AT_ARRIVE)
			{
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_ExitOfPrison_2", 1, false, false, 0f, false));
			}
			else if (causeType == 1084)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_kitty_upgrade", 0, true, false, 0f, false));
			}
			else if (causeType == 1086)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_HorrorSpeeding_2", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_PERSEVERANCE || causeType == 1099)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_prison_endure_1", 0, true, false, 0f, false));
			}
			else if (causeType == (int)SKILL_TYPE.ST_CURSE_DOLL)
			{
				// The curse-doll animation is started but not awaited, so the alert and buff-type
				// handling below run at once.
				base.StartCoroutine(this.PlayCharmCurseBlockAnimation(blockID, "idle"));
			}
			else if (causeType == 1100)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_newtown_2", 0, true, false, 0f, false));
			}
			else if (causeType == 2016)
			{
				// These item causes have their own alert keys and are tested before the 2000–2999
				// range, so for example 2016 never gets the generic key.
				this.ShowItemAlertByBlockBuff(info.triggerPlayerId, "INGAME_ALERT_ITEM_STATUS_3RATE_COLORMONOPOLY");
			}
			else if (causeType == 2015)
			{
				this.ShowItemAlertByBlockBuff(info.triggerPlayerId, "INGAME_ALERT_ITEM_STATUS_BATTING_UP");
			}
			else if (causeType == 2020)
			{
				this.ShowItemAlertByBlockBuff(info.triggerPlayerId, "INGAME_ALERT_ITEM_STATUS_4CITY_UPGRADE");
			}
			else if (causeType == 2021)
			{
				this.ShowItemAlertByBlockBuff(info.triggerPlayerId, "INGAME_ALERT_ITEM_STATUS_VACATION_UPGRADE");
			}
			else if (2000 <= causeType && causeType < 3000)
			{
				// Every other item cause in range gets a key built from its offset, for example
				// 2033 gives "INGAME_ALERT_ITEM_STATUS_Ability_33". 2025 never reaches here
				// because an earlier branch takes it.
				this.ShowItemAlertByBlockBuff(info.triggerPlayerId, string.Format("INGAME_ALERT_ITEM_STATUS_Ability_{0}", causeType - 2000));
			}
			else if (causeType == 4004 || causeType == 4005)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_treasure_up", 0, true, false, 0f, false));
			}
			else if (causeType == 4006)
			{
				// Waits until slot 0 is empty so this effect does not replace one still playing
				// there.
				while (buffEffectControl.CurBuffEffect[0] != null)
				{
					yield return null;
				}
				// The mystery block only opens when the block now holds the moon toll buff; the
				// supermoon effect plays either way.
				if (buffControl.GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON) != null)
				{
					GameObject block_mystery = util.Find(regionGO, "block_ani/block_mystery", true);
					if (block_mystery != null)
					{
						block_mystery.SetActive(true);
						block_mystery.GetComponent<Animation>().Play("ingame_block_mystery_supermoon_open");
					}
				}
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_mystery_supermoon", 0, true, false, 0f, false));
			}
			else if (causeType == 4007)
			{
				while (buffEffectControl.CurBuffEffect[0] != null)
				{
					yield return null;
				}
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_mystery_up_1", 0, true, false, 0f, false));
			}
			else if (causeType == 4008 || causeType == 4009)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_mystery_up_2", 0, true, false, 0f, false));
			}
			else if (causeType == 4012)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
				// The trail runs from the roulette block's region to this block.
				GameObject rouletteGo = this.GetRegion(ingame_main.Block.Type.BT_ROULETTE);
				Vector3 startPos = rouletteGo.transform.position;
				Vector3 endPos = regionGO.transform.position;
				ingame_main ingame = this;
				// The counter is read and then raised, so each trail gets its own index: if it
				// holds 3, this trail uses 3 and the next one gets 4.
				int index = ingame._rouletteEffctCount;
				ingame._rouletteEffctCount = index + 1;
				yield return base.StartCoroutine(this.StartTrailEffect(startPos, endPos, index));
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_kitty_upgrade", 0, true, false, 0f, false));
			}
			else if (causeType == 5033 || causeType == 5034)
			{
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_goods_BlockTollUp", 0, true, false, 0f, false));
			}
			else if (causeType == 4013)
			{
				// The target marker plays first, then the trail if any, and the festival effect
				// last.
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
				ingame_character victim = this.GetIngameCharacter(info.triggerPlayerId);
				// The trail plays only when the trigger player has a character on the board.
				if (victim != null)
				{
					GameObject victimRegion = this.GetRegion(victim.CurrentBlock);
					Vector3 startPos2 = victimRegion.transform.position;
					Vector3 endPos2 = regionGO.transform.position;
					ingame_main ingame = this;
					int index = ingame._rouletteEffctCount;
					ingame._rouletteEffctCount = index + 1;
					yield return base.StartCoroutine(this.StartTrailEffect(startPos2, endPos2, index));
				}
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_summer_festival", 0, true, false, 0f, false));
			}
			else if (causeType == 4016)
			{
				// Not awaited, so the alert and buff-type handling below run while the effect
				// plays.
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_champion_prison_up", 0, true, false, 0f, false));
			}
			else if (causeType == 4017)
			{
				// The coroutine stays here until _isFinishCrystalAnimation turns true; the effect
				// after it is not awaited.
				while (!this._isFinishCrystalAnimation)
				{
					yield return null;
				}
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_icecrystal_buff", 0, true, false, 0f, false));
			}
			else if (causeType == 4018)
			{
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_champion_prison_up", 0, true, false, 0f, false));
			}
			else if (causeType == 1502)
			{
				// Same wait as above, on _isFinishArriveRandomBlockEffect.
				while (!this._isFinishArriveRandomBlockEffect)
				{
					yield return null;
				}
				yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_lostcity_burf_block", 0, true, false, 0f, false));
			}
			else if (causeType != 4504 && (causeType > 100003 || causeType < 100001))
			{
				if (causeType == 100106)
				{
					// When the block has no wall buff, a new wall effect with the charm loop is
					// started in slot 3; when the wall is already there, only the charm loop is
					// added as a sub-effect in slot 1.
					this.ShowCharmActiveToast(106);
					if (buffControl.GetBuffByType(BUFF_TYPE.BFT_WALL) == null)
					{
						base.StartCoroutine(buffEffectControl.StartBuffEffect(3, "eff_skill_WailingWall", "Effect/Prefab/map/eff_skill_Charm_invoke_loop", false, false, 0f, false));
					}
					else
					{
						base.StartCoroutine(buffEffectControl.StartSubBuffEffect(1, "Effect/Prefab/map/eff_skill_Charm_invoke_loop", true));
					}
				}
				else if (causeType == 100004)
				{
					base.StartCoroutine(this.PlayCharmCurseBlockAnimation(blockID, "idle"));
				}
				else if (120000 < causeType && causeType < 140000 && causeType != 120102)
				{
					if (info.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL)
					{
						yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
						yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Draw_Tollup", 0, true, false, 0f, false));
					}
				}
				else if (causeType == 1511)
				{
					// Map abilities 11 and 12 each have their own curtain-call effect; any other
					// map ability plays nothing for cause 1511.
					if (this._mapLogicInfo.mapAbilityID == 11)
					{
						yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_opera_curtain_call", 0, true, false, 0f, false));
					}
					else if (this._mapLogicInfo.mapAbilityID == 12)
					{
						yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_opera2_curtain_call", 0, true, false, 0f, false));
					}
				}
				else if (causeType == 120102)
				{
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_target_block", 0, true, false, 0f, false));
					base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_WailingWall", 1, false, false, 0f, false));
				}
				else if (causeType - 1000 == 514)
				{
					GameObject boom1 = util.Find(regionGO, "block_ani/adventure_mount/BOOM", true);
					if (boom1 != null)
					{
						boom1.SetActive(true);
					}
					else
					{
						boom1 = util.AddChild(util.Find(regionGO, "block_ani/adventure_mount", false), 
						ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/adventure/INGAME_ADVENTURE_GIMMICK_BOOM"));
						boom1.name = "BOOM";
					}
					int colorIndex = 1;
					ingame_character character = this.GetIngameCharacter(info.triggerPlayerId);
					if (character != null)
					{
						colorIndex = character.ColorIndex;
					}
					BuildingColorSelector[] componentsInChildren = boom1.GetComponentsInChildren<BuildingColorSelector>(true);
					if (componentsInChildren != null)
					{
						for (int i = 0; i < componentsInChildren.Length; i++)
						{
							// Each color selector gets the trigger player's color index, with a
							// flag for whether the room plays in team mode.
							componentsInChildren[i].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex);
						}
					}
					boom1.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_in");
				}
				else if (causeType - 1000 == 516)
				{
					GameObject boom2 = util.Find(regionGO, "block_ani/BOOM", true);
					if (boom2 != null)
					{
						boom2.SetActive(true);
					}
					else
					{
						boom2 = util.AddChild(util.Find(regionGO, "block_ani", false), ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/adventure/INGAME_ADVENTURE_GIMMICK_BOOM"));
						boom2.name = "BOOM";
					}
					int colorIndex2 = 1;
					ingame_character character2 = this.GetIngameCharacter(info.triggerPlayerId);
					if (character2 != null)
					{
						colorIndex2 = character2.ColorIndex;
					}
					BuildingColorSelector[] componentsInChildren2 = boom2.GetComponentsInChildren<BuildingColorSelector>(true);
					if (componentsInChildren2 != null)
					{
						for (int j = 0; j < componentsInChildren2.Length; j++)
						{
							componentsInChildren2[j].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex2);
						}
					}
					boom2.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_in");
				}
				else if (causeType == 4512)
				{
					// Waits while the mini-battle popup is open, then starts the toll-up without
					// awaiting it.
					while (InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.MINI_BATTLE)
					{
						yield return null;
					}
					base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Draw_Tollup", 0, true, false, 0f, false));
				}
				else if (info.buffType == BUFF_TYPE.BFT_CONCERT_TICKET)
				{
					if (buffEffectControl != null)
					{
						ingame_character triggerPlayer3 = this.GetIngameCharacter(info.triggerPlayerId);
						if (triggerPlayer3 != null)
						{
							// Not started when the trigger player has no character; the effect
							// uses that player's color and the block's dark state.
							base.StartCoroutine(buffEffectControl.StartBuffEffect(triggerPlayer3.ColorIndex, block.IsDark, "Effect/Prefab/map/eff_consert_ticket", 2, false, false, 0f, true));
						}
					}
				}
				else if (info.buffType == BUFF_TYPE.BFT_MINI_BLACK_HOLE)
				{
					base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_SmallBlackhall", 1, false, false, 0f, false));
				}
				else if (causeType == 4521)
				{
					Transform building_mount = util.FindChildRecursive(regionGO.transform, "building_mount", false);
					Transform initialBuilding = util.FindChildRecursive(building_mount, "INGAME_OBJECT_BUILDING", false);
					// The original building is hidden only when the block is at or above its max
					// grade, and the ranker mark is then raised by 0.4 on its local y axis.
					if (initialBuilding != null && block.Grade() >= block.MaxGrade())
					{
						initialBuilding.gameObject.SetActive(false);
						Transform child = building_mount.Find("INGAME_RANKER_MARK");
						if (child != null)
						{
							child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + 0.4f, child.localPosition.z);
						}
					}
					if (building_mount != null)
					{
						// The "CONCERT" child is reused if found; otherwise the prefab is added
						// under building_mount and named so later calls find it. It is then tinted
						// with the trigger player's color, falling back to index 1.
						GameObject concert_mountain = util.Find(building_mount.gameObject, "CONCERT", true);
						if (concert_mountain != null)
						{
							concert_mountain.SetActive(true);
						}
						else
						{
							concert_mountain = util.AddChild(building_mount.gameObject, ResourceManager.Load<GameObject>("Prefab/Map_Block/map_instance/idol/INGAME_OBJECT_BUILDING_consert"));
							concert_mountain.name = "CONCERT";
						}
						int colorIndex3 = 1;
						ingame_character character3 = this.GetIngameCharacter(info.triggerPlayerId);
						if (character3 != null)
						{
							colorIndex3 = character3.ColorIndex;
						}
						BuildingColorSelector[] componentsInChildren3 = concert_mountain.GetComponentsInChildren<BuildingColorSelector>(true);
						if (componentsInChildren3 != null)
						{
							for (int k = 0; k < componentsInChildren3.Length; k++)
							{
								componentsInChildren3[k].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), colorIndex3);
							}
						}
					}
					this.PlayConcertMapEffect("ingame_IdolSoccer_consert_ready");
				}
				else if (causeType == 4027)
				{
					GameObject block_alert = this.GetBlockAlert(blockID).OnShowAlert("INGAME_ALERT_CONCERT_MONOPOLY_BUFF", 2f, 0);
				}
				else if (causeType == 4028)
				{
					// Map ability 16 uses the spa toll-up; every other map uses the idol-soccer
					// one.
					if (this.MapLogicInfo.mapAbilityID == 16)
					{
						base.StartCoroutine(buffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_spa_tollup", 0, true, false, 0f, true));
					}
					else
					{
						base.StartCoroutine(buffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_idolSoccer_tollup", 0, true, false, 0f, true));
					}
				}
				else if (150000 <= causeType)
				{
					// Any cause from 150000 up that no earlier branch took shows the hologram
					// effect.
					yield return base.StartCoroutine(buffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_spa_Hologram_block", 0, true, false, 0f, true));
				}
			}
			// Runs after whichever branch was taken, including none, so the alert always reflects
			// the new buff list.
			buffControl.ShowBuffAlert();
			BlockMultipleToll multiToll = this.GetBlockMultiplyTollAllert(blockID);
			if (multiToll != null)
			{
				// The multiply-toll display is refreshed with its own enable state; the summer and
				// traveller buffs below show it again forced on.
				base.StartCoroutine(multiToll.Show(multiToll.IsEnableActive()));
			}
			// Restarts the slot-1 effects for causes 1021 and 1022, but only if the matching buff
			// is still on the block after this change.
			if (causeType == 1021)
			{
				if (block.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_GROWTH_PANDA) != null)
				{
					base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_GrowthPanda_1", 1, false, false, 0f, false));
				}
			}
			else if (causeType == 1022 && block.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_SANDCASTLE) != null)
			{
				base.StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NeatlySandcastle_1", 1, false, false, 0f, false));
			}
			if (info.buffType == BUFF_TYPE.BFT_BETTING_TYPE_1 || info.buffType == BUFF_TYPE.BFT_BETTING_TYPE_2 || info.buffType == BUFF_TYPE.BFT_BETTING_RESORT)
			{
				// Cause 2027 skips both the voice line and the fee.
				if (causeType != 2027)
				{
					SoundManager.instance.Play(new SoundInfo
					{
						soundName = string.Format("Sound/Voice_Ingame_Batting_ex_{0}", UnityEngine.Random.Range(1, 6)),
						isBGM = false
					});
					ingame_main.Player player = this.GetPlayers()[info.triggerPlayerId];
					// The JoyMoney balance is saved so that the amount actually taken can be
					// reported after the fee is applied.
					long beforePlayerJoyMoney = player.JoyMoney;
					if (info.buffType == BUFF_TYPE.BFT_BETTING_RESORT)
					{
						List<MAP_ABILITY_INFO> mapAbilityInfos = DataManager.instance.GetMapAbilityInfoList(this.MapLogicInfo.mapAbilityID);
						// The resort fee uses the second entry of the map ability list, so that
						// list must hold at least two entries.
						MAP_ABILITY_INFO mapInfo = mapAbilityInfos[1];
						// Both factors are cast to long before multiplying so a large product
						// cannot overflow int.
						long toll = (long)GameGlobal.Instance().RoomInfo.multiplyValue * (long)mapInfo.conditionValue1;
						if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
						{
							toll = 0L;
						}
						player.UpdateJoy(-toll);
					}
					else if (info.buffType == BUFF_TYPE.BFT_BETTING_TYPE_1)
					{
						player.UpdateJoy(-this.GetBettingFee(block, 1));
					}
					else if (buffControl.GetBuffByType(BUFF_TYPE.BFT_BETTING_TYPE_1) != null)
					{
						player.UpdateJoy(this.GetBettingFee(block, 1) - this.GetBettingFee(block, 2));
					}
					else
					{
						player.UpdateJoy(-this.GetBettingFee(block, 2));
					}
					// Reports the real change in balance, so a free-play resort fee of 0 adds 0.
					this._gameStatusAlert.AddBettingMoney(beforePlayerJoyMoney - player.JoyMoney);
				}
			}
			else if (info.buffType == BUFF_TYPE.BFT_COLOR_MONOPOLY)
			{
				// On map ability 17 the brush effect plays on the first call, then
				// _first5ChainCount counts up to 5. On the sixth call the count and flag reset, so
				// the brush plays again on the seventh call.
				if (this.MapLogicInfo.mapAbilityID == 17)
				{
					if (!this._isFirst5ChainedEff)
					{
						int triggerPlayerColorIndex3 = 1;
						ingame_character triggerPlayer4 = this.GetIngameCharacter(info.triggerPlayerId);
						if (triggerPlayer4 != null)
						{
							triggerPlayerColorIndex3 = triggerPlayer4.ColorIndex;
						}
						this.BrushEffect(block, triggerPlayerColorIndex3);
						this._isFirst5ChainedEff = true;
					}
					if (this._first5ChainCount < 5)
					{
						this._first5ChainCount++;
					}
					else
					{
						this._first5ChainCount = 0;
						this._isFirst5ChainedEff = false;
					}
					// On that map the color monopoly is set after a 2-second wait; on other maps
					// it is set at once.
					yield return new WaitForSeconds(2f);
					this.SetColorMonopoly(blockID, regionGO, info);
				}
				else
				{
					this.SetColorMonopoly(blockID, regionGO, info);
				}
			}
			else if (info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT)
			{
				// Each call adds a new child named "today_effect" under block_ani.
				GameObject goTodayEffect = util.AddChild(util.Find(regionGO, "block_ani", false), ResourceManager.Load<GameObject>("Effect/Prefab/ingame/block_loop_ani"));
				goTodayEffect.name = "today_effect";
			}
			else if (info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER || info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_TRAVLER)
			{
				if (multiToll != null)
				{
					base.StartCoroutine(multiToll.Show(true));
				}
			}
			else if (info.buffType == BUFF_TYPE.BFT_MONOPOLY_COLORFUL)
			{
				MAP_COLOR_FUL_PROB mapProb = DataManager.instance.GetMapColorfulProb(5);
				// Uses colorful-probability entry 5; when the buff value equals its buffValue, the
				// paint waits 2 seconds and the toll alert further down is skipped.
				if (mapProb.buffValue == info.value)
				{
					yield return new WaitForSeconds(2f);
				}
				// Guide 1 is shown only for the local player, at most once per game through the
				// flag, and only while the PlayerPrefs counter is below 2.
				if (!this._isFirstColor_guide1)
				{
					if (PlayerPrefs.GetInt("COLORFUL_MAP_GUIDE_1", 0) < 2)
					{
						if (info.triggerPlayerId == GameGlobal.Instance()._account_Seq)
						{
							this._isFirstColor_guide1 = true;
							PlayerPrefs.SetInt("COLORFUL_MAP_GUIDE_1", PlayerPrefs.GetInt("COLORFUL_MAP_GUIDE_1", 0) + 1);
							this.ShowColorGuide(1);
						}
					}
				}
				GameObject PaintEffect = util.Find(regionGO, "block_ani/PI_Paint", false);
				PaintEffect.SetActive(true);
				PrefabInstance PI = util.GetComponent<PrefabInstance>(regionGO, "block_ani/PI_Paint", false);
				PI.Initialize();
				PI.Instance.SetActive(true);
				ChangeParticleStartColor BackParticle = util.GetComponent<ChangeParticleStartColor>(PI.Instance);
				SpriteRenderer backRender = util.GetComponent<SpriteRenderer>(PI.Instance, "ColorPaint_bloack", false);
				MeshRenderer PaintMeshRender = util.GetComponent<MeshRenderer>(PI.Instance, "ColorPaint_bloack/paint_fluid", false);
				bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
				int colorIndex4 = 1;
				ingame_character ic = this.GetIngameCharacter(info.triggerPlayerId);
				if (ic != null)
				{
					colorIndex4 = ic.ColorIndex;
				}
				// The particle, sprite and fluid material all use the trigger player's color
				// index, falling back to 1, taken from the team or solo color table as the room's
				// play type requires.
				BackParticle.ApplyTeamColor(colorIndex4, isTeam);
				if (isTeam)
				{
					backRender.color = this._characterColors_Team[colorIndex4];
				}
				else
				{
					backRender.color = this._characterColors[colorIndex4];
				}
				Material newMaterial = ResourceManager.Load<Material>("Effect/Material/1810/" + this.GetPaintMaterial(colorIndex4, isTeam));
				PaintMeshRender.material = newMaterial;
				// On dark blocks the sprite's red, green and blue are halved while alpha is kept,
				// for example 0.8 becomes 0.4.
				if (block.IsDark)
				{
					Color color = backRender.color;
					color.r *= 0.5f;
					color.g *= 0.5f;
					color.b *= 0.5f;
					backRender.color = color;
				}
				if (info.value > 0.0)
				{
					// Guide 2 can only appear once guide 1 has been shown in this game, with the
					// same local-player and PlayerPrefs limits.
					if (this._isFirstColor_guide1)
					{
						if (!this._isFirstColor_guide2)
						{
							if (PlayerPrefs.GetInt("COLORFUL_MAP_GUIDE_2", 0) < 2)
							{
								if (info.triggerPlayerId == GameGlobal.Instance()._account_Seq)
								{
									this._isFirstColor_guide2 = true;
									PlayerPrefs.SetInt("COLORFUL_MAP_GUIDE_2", PlayerPrefs.GetInt("COLORFUL_MAP_GUIDE_2", 0) + 1);
									this.ShowColorGuide(2);
								}
							}
						}
					}
					if (mapProb.buffValue != info.value)
					{
						MojitoLocalize toll_loc = util.GetComponent<MojitoLocalize>(this.GetBlockAlert(blockID).OnShowAlert("INGAME_ALERT_COLORCHAIN_MONOPOLY_BUFF", 2f, 0), "text_toll", false);
						toll_loc.Set(new object[]
						{
							info.value
						});
						int value = this.GetCharAbilityValue(info.triggerPlayerId, Define.ABILITY_TYPE.ABILITY_COLOR_MONOPOLY_TOLL_INCREASE, true);
						if (value > 0)
						{
							GameObject charAlertObj = this.GetCharAlert(info.triggerPlayerId).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_DEAL_TOLL_INCREASE", 0);
							MojitoLocalize passive = util.GetComponent<MojitoLocalize>(charAlertObj, "main/text_01", false);
							passive.Set(new object[]
							{
								"item_alert040_1"
							});
							UILabel textAbility = util.FindChildRecursive(charAlertObj.transform, "text_02", false).gameObject.GetComponent<UILabel>();
							// The UI define value is divided by 10 and then multiplied by the
							// ability value: a define of 5 gives 0.5, so an ability value of 20
							// shows 10.
							float bonusValue = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.ABILITY_COLOR_MONOPOLY_TOLL_INCREASE) / 10f;
							textAbility.text = string.Format(StringManager.Instance().GetString("item_alert040_2", null), (float)value * bonusValue);
						}
					}
				}
			}
			// In story mode the script gets the block owner's equipped item id, or 0 when the
			// owner is the local player, together with the block's current toll.
			if (StorymodeManager.Instance._isPlaying)
			{
				GamePlayer characterInfo = this.GetPlayInfo(block.Owner);
				if (characterInfo != null)
				{
					int aiItem = StorymodeManager.Instance.GetAiUserEquipID(block.Owner);
					if (this.CurrentMyPlayerID == block.Owner)
					{
						aiItem = 0;
					}
					StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.BUFF_BLOCK, new object[]
					{
						aiItem,
						this.GetBlockCurrentToll(block)
					});
				}
			}
			yield break;
		}
}
