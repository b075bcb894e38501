/*
 * Plays the animated sequence for a move-to-block packet and relocates the player's piece on the
 * board. The coroutine works in ordered stages. First come early exits that only play an effect.
 * Next a departure stage picks effects by causeType, and the generic case ends with "warp_open".
 * Then the character is placed instantly at the destination's "char_mount" and the block is
 * written into both the player record and the ingame_character. An arrival stage mirrors the
 * departure by causeType. Last, arrival hooks and story-mode scripts start. Branches that hide
 * "render_object" on departure show it again in a matching arrival branch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;
using protocol;

using GodLib;

public partial class ingame_main : MonoBehaviour {

	/// <summary>
	/// Runs as a Unity coroutine: each yield return of StartCoroutine waits for that sub-sequence,
	/// while a bare StartCoroutine call lets it play alongside the steps that follow. Callers must
	/// start this through StartCoroutine, and can yield on it to wait for the full
	/// departure-and-arrival sequence.
	/// </summary>
	public IEnumerator MoveToBlock( P_GC_MOVE_TO_BLOCK p )
	{
		long playerID = p.playerID;
		int blockID = p.blockID;

		// These two causes only play a shield effect on the player and stop. The piece is not
		// moved, and no block state is written.
		if (p.causeType == (int)INGAME_ABILITY_TYPE.GET_CHAOS_LEAD_MONSTER || p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_AWAY_GENIUS_MONSTER_B)
		{
			StartCoroutine(this.GetPlayInfo(playerID).BuffEffectControl.StartBuffEffect("eff_goods_CharShield"));
			yield break;
		}
		else if (p.blockID == -1)
		{
			if ((int)ABILITY_TARGET_TYPE.TO_TARGET_PREV == p.causeType) 
			{
				StartCoroutine(this.GetPlayInfo(playerID).BuffEffectControl.StartBuffEffect("eff_skill_Rubber2"));
			}
			else if ((int)ABILITY_TARGET_TYPE.TO_TARGET_NEXT == p.causeType) 
			{
				StartCoroutine(this.GetPlayInfo(playerID).BuffEffectControl.StartBuffEffect("eff_skill_rubber_reverse_2"));
			}

			yield break;
		}

		// The dice toll UI is hidden only when it is the owner's turn and the moved player is the
		// current turn user. Moves applied to other players leave it untouched.
		if (IsOwnerTurn() && playerID == _turnControl.CurrentTurnUserId())
		{
			ShowBlockTollUIByDice(false);
		}

		GamePlayer gPlayer = GetPlayInfo(playerID);
		ingame_character ic = GetIngameCharacter(playerID);

		// startBlock and startRegion are read from ic.CurrentBlock here, before it is overwritten
		// further down. The balloon check after the move needs the block the player left, not the
		// new one.
		Block startBlock = GetBlock(ic.CurrentBlock);
		Block destBlock = GetBlock(blockID);

		GameObject destRegion = GetRegion(blockID);
		GameObject startRegion = GetRegion(ic.CurrentBlock);
		
		// Leaving a reserve-move block first waits for the hot-air balloon "out" animation, if
		// that child exists, so departure effects start after the balloon has gone.
		if(startBlock.BlockType () == Block.Type.BT_RESERVE_MOVE_BLOCK)
		{
			Animation aniAirBalloon = util.GetComponent<Animation>(startRegion, "block_ani/HOT_AIR_BALLOON");
			if(aniAirBalloon != null)
			{
				yield return StartCoroutine( util.WaitAnimation(aniAirBalloon, "ingame_adventure_balloon_out") );
			}
		}


		// StartCoroutine runs StartBuffEffect up to its first yield before returning, so
		// CurBuffEffect[0] is read after that first part has run. The two waits add up to the
		// effect's alive time. For example, with aliveTime 2.0 the code waits 0.7, hides the
		// character mid-effect, then waits 1.3.
		if (p.causeType == (int)INGAME_ABILITY_TYPE.GO_PLANET_HOT_SPOT
			|| p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_AWAY_UNIVERSITY_MONSTER_B
			|| p.causeType == (int)INGAME_ABILITY_TYPE.GET_SPACETIME_DISCORD_MONSTER)
		{
			buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Dimension_Travel"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.7f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
			yield return new WaitForSeconds(aliveTime - 0.7f);
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.INCREASE_MOVE_NUMBER || 
			p.causeType == (int)INGAME_ABILITY_TYPE.INCREASE_GUILD_MOVE_NUMBER)
		{
			buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_City_Visit"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.9f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
			yield return new WaitForSeconds(aliveTime - 0.9f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.A_is_good_pirate_maru)
		{
			buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_PirateShipInvasion_1"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.9f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
			yield return new WaitForSeconds(aliveTime - 0.9f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.OBTAIN || p.causeType == (int)ABILITY_TYPE.OBTAIN_TALK)
		{
			// The capture effect is awaited before the character is hidden. The generic arrival
			// branch shows it again for these same four causes.
			yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Capture"));
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
		}
		else if (p.causeType == (int)ABILITY_TYPE.KIDNAPPING_ORIGIN || p.causeType == (int)ABILITY_TYPE.OBTAIN_B)
		{
			yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Capture2"));
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
		}
		else if (p.causeType == (int)ABILITY_TYPE.MOVE)
		{
			// The push effect runs on its own. The fixed 0.8 wait is what paces the departure, and
			// the arrival plays "push_back" for both MOVE and FIXED_MOVE.
			StartCoroutine(ShowPushEffect(playerID, destRegion, "Push"));
			yield return new WaitForSeconds (0.8f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.FIXED_MOVE)
		{
			StartCoroutine(ShowPushEffect(playerID, destRegion, "Push"));
			yield return new WaitForSeconds (0.8f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.DESTINY_MOVE_B)
		{
			StartCoroutine(ShowPushEffect(playerID, destRegion, "MoveOfCinnamonroll"));
			yield return new WaitForSeconds (0.8f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.SHADOW_JAIL_VISIT)
		{
			// The teleport-out effect is awaited, then the character is hidden. The
			// SHADOW_JAIL_VISIT arrival branch plays the matching destination effect and shows it
			// again.
			yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Teleport_1"));
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.DOOMSDAY_EXECUTE)
		{
			// The effect and three character animations run strictly one after another, covering
			// the whole doomsday sequence before the piece is relocated.
			yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_MischiefOfBatsumaru_3"));
			yield return StartCoroutine(PlayCharAnimation(playerID, "spend_final_open", true));
			yield return StartCoroutine(PlayCharAnimation(playerID, "spend_final", true));
			yield return StartCoroutine(PlayCharAnimation(playerID, "spend_final_landing", true));
		}
		else if (p.causeType == (int)ABILITY_TYPE.TO_THE_PRISON_ISLAND_IMMEDIATELY)
		{
			buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
			// The ice barrier is started with a second argument of 1 and is not awaited. This
			// cause plays no "warp_open" here, but in the generic arrival it gets "warp_close"
			// plus an extra 1.0 wait.
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_IceBarrier_2", 1));
		}
		else if (p.causeType == (int)ABILITY_DERIVED_TYPE.MOVE_NEAREST_PIRATES_ISLAND_2)
		{
			// The target-block effect is played on the destination only when that region has a
			// buffEffect_control. Otherwise the departure stage adds no wait.
			buffEffect_control destBuffEffectControl = destRegion.GetComponent<buffEffect_control>();
			if (destBuffEffectControl != null)
			{
				yield return StartCoroutine(destBuffEffectControl.StartBuffEffect("eff_skill_target_block"));
			}
		}
		else if (p.causeType == (int)ABILITY_DERIVED_TYPE.MOVE_DICE_OVER_NUMBER ||
				 p.causeType == (int)ABILITY_DERIVED_TYPE.MOVE_DICE_OVER_NUMBER_B)
		{
			// Unlike the target branches further down, the HUD deactivation is awaited here, so
			// the destination highlight starts only after it completes.
			yield return StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
			
			buffEffect_control destBuffEffectControl = destRegion.GetComponent<buffEffect_control>();
			if (destBuffEffectControl != null)
			{
				yield return StartCoroutine(destBuffEffectControl.StartBuffEffect("eff_skill_target_block"));
			}
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.YOU_ARE_TARGET ||
				 p.causeType == (int)INGAME_ABILITY_TYPE.YOU_ARE_TARGET_B ||
				 p.causeType == (int)INGAME_ABILITY_TYPE.YOU_ARE_TARGET_C)
		{
			ShowCommonToast("AdventureMap_ability1_name", "AdventureMap_ability1_desc", 2.0f);

			// These causes slide the character to the destination over 0.8 with a trail effect
			// instead of warping. The facing direction is set first using the same rule as the
			// later placement code.
			GameObject moveCharacter = _characters[playerID];
			GameObject destNextRegion = GetRegion(destBlock.Next().Id());
			
			var renderObject = util.Find(gPlayer.gameObject, "render_object");
			if (!ic.Use3D)
			{
				// The character faces toward the block after the destination. If the next region
				// is to the right (larger x), the 2D sprite is mirrored with scale x -1 and
				// FlipSprite(true); otherwise scale is reset to 1 and flipped false. 3D models
				// pass the same comparison to FlipMesh with their source scale.
				if (destNextRegion.transform.position.x > destRegion.transform.position.x)
				{
					renderObject.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
					ic.FlipSprite(true);
				}
				else
				{
					renderObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					ic.FlipSprite(false);
				}
			}
			else
			{
				util.FlipMesh(renderObject, (destNextRegion.transform.position.x > destRegion.transform.position.x), ic.SrcScale);
			}

			StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_character_trail_smoke", 0, true, true, 0, true));

			Transform destCharMount = util.FindChildRecursive(destRegion.transform, "char_mount");
			Vector3 destPosition = destCharMount.transform.position;

			yield return StartCoroutine(util.MovePosition(moveCharacter, destPosition, 0.8f));
		}
		else if(p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_AWAY_MONSTER)	//몬스터를 주장, 풍선 태우기
		{
			// Normal animation playback is switched off so the forced "walk_ready" clip is not
			// overridden. The character is then hidden until the GIVE_AWAY_MONSTER arrival branch
			// re-enables both.
			ic.ActivePlayAni(false);
			yield return StartCoroutine(ic.ForcePlayAni("walk_ready"));
			util.Find(gPlayer.gameObject, "render_object").SetActive(false);
			
		}
		else
		{
			// Generic departure: a cause-specific effect plays first, then every path in this
			// block ends with "warp_open" and a 0.5 wait.
			if (p.causeType == (int)INGAME_ABILITY_TYPE.RISROCK_MOVE_BEFORE_PIRATES ||
				 p.causeType == (int)INGAME_ABILITY_TYPE.RELAY_INFORMATION_TELESCOPE)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_LetsTravel"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.DIRECT_MOVE)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_CollectingSupport"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.GO_TO_THE_PRISON)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Pro_Gambler"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.ARRIVE_PRISON_BLOCK_TOLL_FREE)
			{
				StartCoroutine(destRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_BigMatch"));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Pro_Gambler"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.VISIT_ILLEGAL_0)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Illegal_Invention"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.RELAY_INFORMATION_TAX)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_TaxSubmission"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.OVER_NUMBER)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Scourge"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.REDUCE_MOVE_NUM)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Ghostcitymove"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.WORLD_TOUR || p.causeType == (int)ABILITY_TYPE.WORLD_TOUR_B)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_WorldTour1"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.JUMP || p.causeType == (int)ABILITY_TYPE.JUMP_LIST)
			{
				// The jump effect is not awaited, so it overlaps the "warp_open" animation that
				// follows.
				StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Jump1"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.GO_OR_COME)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_GoOrCome"));
				yield return StartCoroutine(destRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_GoOrCome_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.DISCOVER_TREASURE_MAP)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_TreasureMapFound"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.CAT_VISIT)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_VisitOfKitty"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.INVITATION || p.causeType == (int)ABILITY_TYPE.ENTER_INIT_VISIT)
			{
				// ENTER_INIT_VISIT always uses the first invitation effect. INVITATION uses it
				// only when IsGoodBlock accepts the destination type and falls back to the second
				// effect otherwise.
				if (IsGoodBlock(destBlock.BlockType()) || p.causeType != (int)ABILITY_TYPE.INVITATION)
				{
					yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_WeirdInvitation1"));		
				}
				else
				{
					yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_WeirdInvitation2"));	
				}
				
			}
			else if (p.causeType == (int)ABILITY_TYPE.TORNADO)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_CrazyTornado2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.BULLBULL)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_AngryCow"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.CAN_CARD)
			{
				// The effect runs on its own, and the fixed 1.0 wait sets how long this departure
				// lasts.
				StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Change"));
				yield return new WaitForSeconds(1.0f);
			}
			else if (p.causeType == (int)ABILITY_TYPE.POINT_AIRPLAN)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_rainbow_of_charm_1"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.POINT_HIDE)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_BubbleBubble"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.POINT_REFLECTION)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_IntoTheMirror"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.RIBBON_TARGET)
			{
				// The HUD target marker is deactivated in the background while the target effect
				// is awaited, so both play together.
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_target_character"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.TARGET)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Diceupchar_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.CAESAR_TARGET)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Diceupchar_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.MOVE_PREV)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Rubber3"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.MOVE_NEXT_B)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_rubber_reverse_3"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.NAVAL_BASE)
			{
				// Slot 1 of the start region's effects is cleared before the player effect plays.
				// The arrival clears the same slot again for causes equal to these values plus
				// 1000.
				buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
				buffEffectControl.ClearBuffEffect(1);
				
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_NavalBase_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.NAVY_ENFORCEMENT)
			{
				buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
				buffEffectControl.ClearBuffEffect(1);
				
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_NavyEnforcement_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.POINT_REFLECTION_LEVITATION || 
					 p.causeType == (int)ABILITY_TYPE.POINT_REFLECTION_B)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_IntoTheMirror"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.ARRIVE_PRISON_BLOCK_TOLL_FREE_B)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_IntoTheMirror"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.NO_ENTRY_ROCKDOWN)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_NoEntry2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.DOOMSDAY || p.causeType == (int)ABILITY_TYPE.DOOMSDAY_B)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_RevengeOfKuromi_3"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.DODONG_PIRATE)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_SeaFishing_2"));
			}
			else if (p.causeType == (int)ABILITY_TYPE.TORNADE || p.causeType == (int)ABILITY_TYPE.TORNADE_B || p.causeType == (int)ABILITY_TYPE.TORNADE_C || p.causeType == (int)INGAME_ABILITY_TYPE.MOVE_NEAR_GHOST_CITY)
			{
				// The player's tornado is awaited first. The same effect on the destination region
				// is then started without waiting, so it overlaps "warp_open".
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_SmallTornado_2"));
				StartCoroutine(destRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_SmallTornado_2"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.MOVE_TO_ESCAPE_JAIL)
			{
				buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
				yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_ExitOfPrison_3"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.TARGET_ESTIMATED_PIRATE_SHIP)
			{
				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_target_character"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_UP_DIMENSION_TELEPORT)
			{
				buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
				yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Dimension_Teleport"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.WHIRLPOOL ||
					 p.causeType == (int)INGAME_ABILITY_TYPE.WHIRLPOOL_ESCAPE ||
					 p.causeType == (int)INGAME_ABILITY_TYPE.WHIRLPOOL_ARMAGEDDON_ESCAPE ||
					 p.causeType == (int)INGAME_ABILITY_TYPE.WHIRLPOOL_GROUNDING_ESCAPE)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_goods_CharWhirlwind"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.CURSE_MONSTER)
			{
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_goods_Cursemove"));
			}
			else if (2000 <= p.causeType && p.causeType < 3000)
			{
				int abilityType = p.causeType - 2000;

				GameObject goAlert = null;

				if( abilityType == (int)protocol.ABILITY_TYPE.A_MOVE_TO_PIRATES_SECRET_PASSAGE )
				{
					 goAlert =  GetCharAlert( playerID ).OnShowItemAlert( "INGAME_ALERT_ITEM_STATUS_SECRET_PATH" );
				}
				else if( abilityType == (int)INGAME_ABILITY_TYPE.LUCKY_LOAD_JUMP)
				{
					goAlert = GetCharAlert(playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_LUCKY_LOAD_JUMP");
				}
				else if( abilityType == (int)INGAME_ABILITY_TYPE.BEST_TAX )
				{
					goAlert = GetCharAlert(playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_BEST_TAX");
				}
				else if( abilityType == (int)INGAME_ABILITY_TYPE.MISERY_MOVE_LUCKY )
				{
					goAlert = GetCharAlert(playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_MISERY_MOVE_LUCKY");
				}
				else if( abilityType == (int)INGAME_ABILITY_TYPE.START_MOVE_JAIL )
				{
					goAlert = GetCharAlert(playerID).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_START_MOVE_JAIL");
				}
				else
				{
				    goAlert = GetCharAlert(playerID).OnShowItemAlert(string.Format("INGAME_ALERT_ITEM_STATUS_Ability_{0}", abilityType) );
				}

				// The wait equals the combined length of the alert's "ingame_item_in" and
				// "ingame_item_out" clips, so departure continues once the alert has played
				// through.
				float delayTime = goAlert.GetComponent<Animation>()["ingame_item_in"].length + 
	                              goAlert.GetComponent<Animation>()["ingame_item_out"].length;
				yield return new WaitForSeconds(delayTime);
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.REGENERATES_LOCATION_MUMMY)
			{
				// A new water effect is added under the start region and deactivated, then the
				// method waits on DelayDeactiveByEffectAlive for it. The arrival branch for the
				// same cause does the same with the "_2" effect on the destination.
				GameObject goEffect = util.AddChild(startRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_summer_water_1"));
				goEffect.SetActive(false);
				yield return StartCoroutine(util.DelayDeactiveByEffectAlive(goEffect, false));
			}
			else if (p.causeType >= (int)INGAME_ABILITY_TYPE.RIBBON_CRIER &&
					 p.causeType <= (int)INGAME_ABILITY_TYPE.RIBBON_LIGHT_BULB &&
					 (int)INGAME_ABILITY_TYPE.RIBBON_BUTLER != p.causeType)
			{
				// The toast receives causeType with 100000 subtracted. The destination and then
				// the start block are highlighted, each awaited only if the region has a
				// buffEffect_control.
				ShowCharmActiveToast(p.causeType - 100000); //린본, 주인공 이름 출력

				buffEffect_control destBuffEffectControl = destRegion.GetComponent<buffEffect_control>();
				if (destBuffEffectControl != null)
				{
					yield return StartCoroutine(destBuffEffectControl.StartBuffEffect("eff_skill_target_block"));
				}

				StartCoroutine(util.DelayDeactive(util.Find(gPlayer.HUD, "eff_Target_hud"), 3));

				buffEffect_control startBuffEffectControl = startRegion.GetComponent<buffEffect_control>();
				if (startBuffEffectControl != null)
				{
					yield return StartCoroutine(startBuffEffectControl.StartBuffEffect("eff_skill_target_block"));
				}
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.CONCERT)
			{
				// The concert map effect is started without any wait, so departure goes straight
				// on to "warp_open".
				PlayConcertMapEffect("ingame__IdolSoccer_consert_live");
			}
			else if(p.causeType == (int)INGAME_ABILITY_TYPE.RESURRECTION)
			{
				// Only the named first-stage effect is cleared from slot 0 before the second stage
				// plays.
				gPlayer.BuffEffectControl.ClearBuffEffect(0, "eff_skill_already_dead_1");
				
				yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_already_dead_2"));
			}
			else if(150000 < p.causeType)
			{
				buffEffect_control startBuffEffectControl = startRegion.GetComponent<buffEffect_control>();

				StartCoroutine(startBuffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_spa_water_1", 0, true, false, 0, true));
			}

			//출발
			yield return StartCoroutine (PlayCharAnimation(playerID, "warp_open"));
			// Fixed pause after "warp_open" before the character is moved.
			yield return new WaitForSeconds (0.5f);
		}
		
		// Indexing _characters and GetPlayers() with playerID requires both to hold that id. A
		// missing key throws rather than skipping the move.
		GameObject character = _characters[playerID];
		GameObject nextRegion = GetRegion(destBlock.Next().Id());
		
		var render_object = util.Find(gPlayer.gameObject, "render_object");
		if (!ic.Use3D)
		{
			if (nextRegion.transform.position.x > destRegion.transform.position.x)
			{
				render_object.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				ic.FlipSprite(true);
			}
			else
			{
				render_object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				ic.FlipSprite(false);
			}
		}
		else
		{
			util.FlipMesh(render_object, (nextRegion.transform.position.x > destRegion.transform.position.x), ic.SrcScale);
		}
		
		// The move itself is instant: the character's position is set to the destination's
		// "char_mount". For the sliding YOU_ARE_TARGET causes this repeats the position
		// MovePosition already reached.
		Transform char_mount = util.FindChildRecursive(destRegion.transform, "char_mount");
		Vector3 dst = char_mount.transform.position;
		character.transform.position = dst;
		// The player record and the ingame_character both store the new block. They are updated
		// together so later lookups through either agree.
		GetPlayers()[playerID].OverwriteCurrentBlock(blockID);
		ic.CurrentBlock = blockID;

		// After leaving a balloon block, the players still standing on it are counted, skipping
		// bankrupt ones. The mover was already moved off at the previous step and is not counted.
		// For example, two players there and one leaves gives a count of 1, so the balloon returns
		// and then idles. If the only occupant leaves, the count is 0 and it stays away.
		if (startBlock.BlockType() == Block.Type.BT_RESERVE_MOVE_BLOCK)
		{
			int charCount = 0;
			foreach (var item in GetPlayers().Values)
			{
				if (!item.Bankruptcy && item.CurrentBlockId() == startBlock.Id())
				{
					charCount++;
				}
			}

			if (charCount > 0)
			{
				Animation aniAirBalloon = util.GetComponent<Animation>(startRegion, "block_ani/HOT_AIR_BALLOON");
				if (aniAirBalloon != null)
				{
					aniAirBalloon.Play("ingame_adventure_balloon_in");
					aniAirBalloon.PlayQueued("ingame_adventure_balloon_idle");
				}
			}
		}

		//도착
		if (p.causeType == (int)INGAME_ABILITY_TYPE.GO_PLANET_HOT_SPOT ||
			p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_AWAY_UNIVERSITY_MONSTER_B ||
			p.causeType == (int)INGAME_ABILITY_TYPE.GET_SPACETIME_DISCORD_MONSTER)
		{
			// Arrival mirror of the dimension-travel departure. The effect plays on the
			// destination and the character is shown again 0.7 into it, with the remainder of the
			// alive time waited afterward.
			buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Dimension_Travel"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.7f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(true);
			yield return new WaitForSeconds(aliveTime - 0.7f);
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.INCREASE_MOVE_NUMBER || 
					p.causeType == (int)INGAME_ABILITY_TYPE.INCREASE_GUILD_MOVE_NUMBER)
		{
			buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_City_Visit"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.9f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(true);
			yield return new WaitForSeconds(aliveTime - 0.9f);
		}
		else if (p.causeType == (int)ABILITY_TYPE.A_is_good_pirate_maru)
		{
			buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
			StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_PirateShipInvasion_2"));

			float aliveTime = util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]);
			yield return new WaitForSeconds(0.9f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(true);
			yield return new WaitForSeconds(aliveTime - 0.9f);
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.TOURIST_VISA ||
				 p.causeType == (int)INGAME_ABILITY_TYPE.WORLD_TOUR_NAVIGATION ||
				 (int)INGAME_ABILITY_TYPE.FOREIGN_FOOD_PARTY == p.causeType)
		{
			// These visa-style causes have no departure branch of their own, so they used the
			// generic "warp_open". Here the destination effect is awaited before "warp_close".
			yield return StartCoroutine(destRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_WorldTour2"));

			yield return StartCoroutine (PlayCharAnimation(playerID, "warp_close", true));
		}
		else if (p.causeType == (int)ABILITY_TYPE.GO_OR_COME)
		{
			yield return StartCoroutine(PlayCharAnimation(playerID, "warp_close", true));
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.VISA || p.causeType == (int)INGAME_ABILITY_TYPE.DIRECT_MOVE_VISA)
		{
			// The jump landing effect on the destination is not awaited and overlaps "warp_close".
			StartCoroutine(destRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_Jump2"));
			yield return StartCoroutine (PlayCharAnimation(playerID, "warp_close", true));
		}
		else if (p.causeType == (int)ABILITY_TYPE.MOVE || p.causeType == (int)ABILITY_TYPE.FIXED_MOVE)
		{
			yield return StartCoroutine (PlayCharAnimation(playerID, "push_back", true));
		}
		else if (p.causeType == (int)ABILITY_TYPE.SHADOW_JAIL_VISIT)
		{
			buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
			
			yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Teleport_2"));
			
			util.Find(gPlayer.gameObject, "render_object").SetActive(true);
		}
		else if (p.causeType == (int)ABILITY_TYPE.DOOMSDAY_EXECUTE)
		{
			//이미 끝냄
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.YOU_ARE_TARGET ||
				 p.causeType == (int)INGAME_ABILITY_TYPE.YOU_ARE_TARGET_B)
		{
			// Only YOU_ARE_TARGET and YOU_ARE_TARGET_B land with the camera animation.
			// YOU_ARE_TARGET_C is not listed and goes through the generic arrival with
			// "warp_close".
			_cameraControl.PlayAnim("anim_camera_monster2");
			yield return StartCoroutine (PlayCharAnimation(playerID, "spend_landing", true));
		}
		else if (p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_AWAY_MONSTER) //풍선타고 도착 마무리
		{
			// The balloon effect is looked up by name under the destination and created only if
			// absent. Naming the new object is what lets later arrivals on this block find and
			// reuse it.
			GameObject goEffect = util.Find(destRegion, "eff_Adventure_Balloon", true);
			if (goEffect == null)
			{
				goEffect = util.AddChild(destRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_Adventure_Balloon"));
				goEffect.name = "eff_Adventure_Balloon";
			}

			goEffect.SetActive(false);
			StartCoroutine(util.DelayDeactiveByEffectAlive(goEffect, false));

			// After 1.0 the hidden character reappears. "walk" starts in the background while
			// "walk_landing" is awaited, then normal animation playback is restored.
			yield return new WaitForSeconds(1.0f);
			util.Find(gPlayer.gameObject, "render_object").SetActive(true);

			ic.ActivePlayAni(false);
			StartCoroutine(ic.ForcePlayAni("walk"));
			yield return StartCoroutine(ic.ForcePlayAni("walk_landing"));
			ic.ActivePlayAni(true);
		}
		else
		{
			// Generic arrival: optional cause-specific work, then "warp_close" for every path in
			// this block.
			if( p.causeType == (int)ABILITY_TYPE.OBTAIN || p.causeType == (int)ABILITY_TYPE.OBTAIN_TALK ||
				p.causeType == (int)ABILITY_TYPE.KIDNAPPING_ORIGIN || p.causeType == (int)ABILITY_TYPE.OBTAIN_B )
			{
				util.Find(gPlayer.gameObject, "render_object").SetActive(true);
			}
			else if (p.causeType == (int)ABILITY_TYPE.CAT_VISIT)
			{
				buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
				yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_VisitOfKitty2"));
			}
			else if (p.causeType - 1000 == (int)ABILITY_TYPE.NAVAL_BASE || 
					 p.causeType - 1000 == (int)ABILITY_TYPE.NAVY_ENFORCEMENT)
			{
				buffEffect_control buffEffectControl = startRegion.GetComponent<buffEffect_control>();
				buffEffectControl.ClearBuffEffect(1);
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.MOVE_TO_ESCAPE_JAIL)
			{
				buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
				yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_ExitOfPrison_3"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.GIVE_UP_DIMENSION_TELEPORT)
			{
				buffEffect_control buffEffectControl = destRegion.GetComponent<buffEffect_control>();
				yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_Dimension_Teleport"));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.REGENERATES_LOCATION_MUMMY)
			{
				GameObject goEffect = util.AddChild(destRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_summer_water_2"));
				goEffect.SetActive(false);
				yield return StartCoroutine(util.DelayDeactiveByEffectAlive(goEffect, false));
			}
			else if (p.causeType == (int)INGAME_ABILITY_TYPE.REARRANGEMENT_GRAND_PRIX)
			{
				// The grand-prix effect is added to the destination and deactivated, and its
				// deactivation runs without being awaited.
				GameObject goEffect = util.AddChild(destRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_champion_superplay_selected"));
				goEffect.SetActive(false);
				StartCoroutine(util.DelayDeactiveByEffectAlive(goEffect, false));
			}
			else if(150000 < p.causeType)
			{
				buffEffect_control destBuffEffectControl = destRegion.GetComponent<buffEffect_control>();

				StartCoroutine(destBuffEffectControl.StartBuffEffect("Effect/Prefab/ingame/eff_spa_water_2", 0, true, false, 0, true));
			}
			
			yield return StartCoroutine (PlayCharAnimation(playerID, "warp_close", true));
			
			// This cause adds a further 1.0 pause after "warp_close" before the arrival hooks run.
			if ( p.causeType == (int)INGAME_ABILITY_TYPE.TO_THE_PRISON_ISLAND_IMMEDIATELY)
			{
				yield return new WaitForSeconds(1.0f);
			}
		}

		// The arrival hooks start after the character is on the new block and visible. The two
		// coroutines are not awaited, so the method can finish while they still run.
		StartCoroutine(CheckDropItemAtArriveBlock(playerID, blockID));
		StartCoroutine(PlayCharAnimationAtArriveBlock(playerID, blockID));
		PlayBlockAnimationAtArriveBlock(playerID, blockID);

		// Story-mode scripts run only while the story mode is playing. The script type follows the
		// destination block type, and the generic arrival script also receives that type.
		if (StorymodeManager.Instance._isPlaying)
		{
			if (destBlock.BlockType() == Block.Type.BT_GOLD_COW)
			{
				// isFirst takes GetAiUserEquipID for the moved player but is forced to 0 when that
				// player is the local one (CurrentMyPlayerID).
				int isFirst = StorymodeManager.Instance.GetAiUserEquipID(playerID);
				if (CurrentMyPlayerID == playerID)
				{
					isFirst = 0;
				}
				StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.GOLD_COW, isFirst);
			}
			else if (destBlock.BlockType() == Block.Type.BT_RESORT)
			{
				int isFirst = StorymodeManager.Instance.GetAiUserEquipID(playerID);
				if (CurrentMyPlayerID == playerID)
				{
					isFirst = 0;
				}
				StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.ARRIVE_RESORT, isFirst);
			}
			else
			{
				int isFirst = StorymodeManager.Instance.GetAiUserEquipID(playerID);
				if (CurrentMyPlayerID == playerID)
				{
					isFirst = 0;
				}
				StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.ARRIVE_BLOCK, isFirst, destBlock.BlockType());
			}
		}
	}
}
