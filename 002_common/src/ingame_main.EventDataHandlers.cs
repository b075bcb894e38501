/*
 * Coroutine handlers that each cast their packet, start its client effects and end with yield
 * break, never awaiting the effects they start. They cover money transfers with hero and
 * invincibility effects, the ice map's start-block and crystal animations, and the alerts for a
 * gained ability. Player ids of 0 and above or -10 and below index GetPlayers directly, while ids
 * between them are compared with FXDefine.BANKID and DONATION_BOXID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GodLib;
using static Define;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

// Packet handlers of another version of the program, moved unchanged from ingame_main.BlockActions.cs. They take
// GodLib.EventReceiveMap.EventData, a packet dispatch this version does not have (NetworkLoop in ingame_main.NetworkLoop.cs
// plays these packets; the handlers that fit its block actions stay joined in ingame_main.BlockActions.cs), and use names that
// exist nowhere (Define.GAME_CAUSE, FXDefine, NPC_KIND, MAP_ABILITY, Define.MAP_CONDITION, coShowAlert, findNpc, ...).
// Nothing calls them. The file stays out of the build.
public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// causeType carries the hero cause offset by 1000, so 1000 plus GC_HERO_SPEED plays the
	/// speeding effect on the sender. Values below 1000 skip the effects and only move money.
	/// </summary>
	private IEnumerator HandlePacketMoveMoney(GodLib.EventReceiveMap.EventData e, PACKET_GAME_BASE packet) {
		P_GC_MOVE_MONEY p = packet as P_GC_MOVE_MONEY;

		if (1000 <= p.causeType) {
			switch( p.causeType - 1000 ) {

				case (int)Define.GAME_CAUSE.GC_HERO_BLOCK_STEPPED:         // 영웅 발동 (치료)	
				case (int)Define.GAME_CAUSE.GC_JAIL_BREAK_USE_HERO_ITEM:   // 영웅 발동 (탈옥시 사용)
				case (int)Define.GAME_CAUSE.GC_JAIL_BREAK_PARTY_CARD:      // 영웅 발동 (만남카드 영웅 조우)
				{
					// These three causes enlarge the receiver's buff UI but play the ambush effect
					// on the sender.
					GamePlayer aPlayer = GetPlayInfo(p.toId);
					aPlayer.EnlargeBuffUI();

					StartCoroutine( GetPlayInfo(p.fromId).BuffEffectControl.StartBuffEffect("eff_skill_Ambush_2") );
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_SPEED:
				{
					GamePlayer aPlayer = GetPlayInfo(p.fromId);
					aPlayer.EnlargeBuffUI();

					StartCoroutine( aPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Speeding_2") );
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_LUCKY7:
				{
					GamePlayer aPlayer = GetPlayInfo(p.fromId);
					aPlayer.EnlargeBuffUI();

					StartCoroutine( aPlayer.BuffEffectControl.StartBuffEffect("eff_skill_Lucky_Seven_2") );
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_BLESSINGDICE_BEGINNING_ROUND:
				{
					GamePlayer aPlayer = GetPlayInfo(p.toId);
					aPlayer.EnlargeBuffUI();

					// Blessing dice and divine judgement play on the shared particle root instead
					// of a player's own effect control.
					StartCoroutine( _particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_Dice_of_blessing_2") );
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_DIVINE_JUDGEMENT:
				{
					GamePlayer aPlayer = GetPlayInfo(p.fromId);
					aPlayer.EnlargeBuffUI();

					StartCoroutine( _particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_Divine_Judgment_2") );
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_DEVINE_STEAL:
				{
					GamePlayer aPlayer = GetPlayInfo(p.fromId);
					aPlayer.EnlargeBuffUI();

					buffEffect_control control = GetPlayInfo(p.fromId).BuffEffectControl;
					
					StartCoroutine( control.StartBuffEffect("eff_skill_YourStop_2", 0, false) );

					// The second effect is delayed by the alive time of the first, read from
					// CurBuffEffect[0], so it relies on the StartBuffEffect call above having
					// filled that slot.
					float aliveTime = util.GetParticleEffectAliveTime(control.CurBuffEffect[0]);
					StartCoroutine(control.DelayCharStartBuffEffect(aliveTime, p.fromId, "eff_skill_YourStop_1", 0, false, false));
				}
					break;

				case (int)Define.GAME_CAUSE.GC_HERO_SPECIAL_GIFT:
				{
					GamePlayer aPlayer = GetPlayInfo(p.toId);
					aPlayer.EnlargeBuffUI();

					buffEffect_control control = GetPlayInfo(p.toId).BuffEffectControl;

					StartCoroutine(control.StartBuffEffect("eff_skill_XmarsMoney_2", 0, false));

					float aliveTime = util.GetParticleEffectAliveTime(control.CurBuffEffect[0]);
					StartCoroutine(control.DelayCharStartBuffEffect(aliveTime, p.toId, "eff_skill_XmarsMoney_1", 0, false, false));
				}
					break;

			}
		}

		// 무적이 발동했을때.. 
		if( (0 <= p.fromId) || (p.fromId <= -10) ) {
			// Only a sender in the player id ranges is checked; with the unbeatable buff the
			// defence effect is shown, and the transfer below still runs.
			Player fromPlayer = GetPlayers()[ p.fromId ];
			if (fromPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_UNBEATABLE) {

				// 무적 버프에 대한 방어 효과를 띄운다.
				StartCoroutine( GetPlayInfo(p.fromId).BuffEffectControl.StartBuffEffect("eff_goods_JOYDefence") );
			}
		}

		// 실제 돈을 이전한다.
		// 은행 -> 플레이어, 플레이어 -> 은행, 플레이어 간에 돈이 이전 된다.
		if( ((0 <= p.fromId) || (p.fromId <= -10)) && ((0 <= p.toId) || (p.toId <= -10)) ) {
			Player toPlayer = GetPlayers()[ p.toId ];

			// A sender equal to the receiver takes the amount from the joy source; otherwise
			// fromJoy picks the joy transfer over the plain one, and both get each side's balance
			// before the move.
			if (p.fromId == p.toId) {
				toPlayer.GetMoneyFromJoy(p.toBeforeMoney, p.amount);
			} else {
				Player fromPlayer = GetPlayers()[ p.fromId ];
				if ( p.fromJoy ) {
					fromPlayer.UpdateJoyMoveMoney(toPlayer, p.fromBeforeMoney, p.toBeforeMoney, p.amount);
				} else {
					fromPlayer.MoveMoney(toPlayer, p.fromBeforeMoney, p.toBeforeMoney, p.amount);
				}
			}
		} else if (p.fromId == FXDefine.BANKID) {
			Player toPlayer = GetPlayers()[ p.toId ];
			toPlayer.GetMoneyFromBank(p.toBeforeMoney, p.amount);
		} else if (p.toId == FXDefine.DONATION_BOXID) {
			Player fromPlayer = GetPlayers()[ p.fromId ];
			fromPlayer.SendMoneyToMoneyBox(
				p.fromBeforeMoney,
				-p.amount
				);
		}
		yield break;    // 더 이상 이펙트 연출 없음		
	}
	
	/// <summary>
	/// Predicate for map abilities whose condition type is ICE.
	/// </summary>
	private static bool IsCrystalAbility(MAP_ABILITY_INFO x) {
		return x.conditionType == (int)Define.MAP_CONDITION.ICE;
	}
	
	private IEnumerator HandlePacketShowPopup(GodLib.EventReceiveMap.EventData e, PACKET_GAME_BASE packet) {
		P_GC_SHOW_POPUP p = packet as P_GC_SHOW_POPUP;
		
		// 게임내 시작 지점 효과
		int current = p.arg2;
		
		// The crystal's tier count comes from conditionValue1, or from conditionValue2 in team
		// play.
		MAP_ABILITY_INFO abilityInfo = DataManager.instance.GetMapAbilityInfo(p.abilityID);
		int count = abilityInfo.conditionValue1;
		
		if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)(GameGlobal.Instance().RoomInfo.playType))) {
			count = abilityInfo.conditionValue2;	
		}
		
		GameObject startObj = GetRegion(Block.Type.BT_START);
		if (null != startObj) {
			// eff_icecity_start
			
			GameObject effectObj = util.Find(startObj, "block_ani/eff_icecity_start");
			if (null != effectObj) {
				StartCoroutine(util.DelayDeactiveByEffectAlive(effectObj, false));
			}
			
			// eff_icecrystal_climax
			GameObject climaxObj = util.Find(startObj, "block_ani/eff_icecrystal_climax");
			if (null != climaxObj) {
				// The climax effect shows only on the last tier below count: with count 5, only
				// when current is 4.
				if( current == count - 1 ) {
					climaxObj.SetActive(true);
				}else{
					climaxObj.SetActive(false);
				}
			}
		}
		
		
		// 남극의 얼음 수정구
		Animation crystalAni = util.GetComponent<Animation>(_goBuffCrystal, "ani");
		if( p.arg3 > 0 ) {
			// arg3 is in milliseconds, so 2500 shows 2.5 in the toast, which stays up for 2 s.
			double remainTime = p.arg3 / 1000d;
			
			Dictionary<string, string> toast_param = new Dictionary<string, string>();
			toast_param.Add("title", StringManager.Instance().GetString("icecity_map_name_1"));
			toast_param.Add("desc", string.Format(StringManager.Instance().GetString("icecity_map_ability_1"), remainTime));
			StartCoroutine( coShowCommonToast(toast_param, 2.0f) );

			System.Action<Animation> func2 = f => {
				_isFinishCrystalAnimation = true;
				StartCoroutine( ResetCrystal() );
			};

			// The flag stays false until the tier animation's callback sets it and starts
			// ResetCrystal.
			_isFinishCrystalAnimation = false;
			
			StartCoroutine( util.ProgressivePlayAnimation(crystalAni, new string[] { string.Format("anim_icecity_crystal_tier{0}", (current)) } , func2) );
		} else {
			// With no time left, the tier animation plays directly, and that tier's idle animation
			// follows once it completes.
			crystalAni.Play( string.Format("anim_icecity_crystal_tier{0}", (current) ) );
			
			crystalAni.PlayQueued( string.Format("anim_icecity_crystal_idle_tier{0}", (current) ), QueueMode.CompleteOthers);
		}
		yield break;
	}
	
	// 능력 획득 연출
	private IEnumerator HandlePacketInvokeAbility(GodLib.EventReceiveMap.EventData e, PACKET_GAME_BASE packet) {
		var p = packet as P_GC_INVOKE_ABILITY;
		
		// 지형 폭탄 능력일때 
		if( (int)MAP_ABILITY.FORCED_MOVE_LOST == p.abilityType
			|| (int)MAP_ABILITY.FORCED_MOVE_GAME_START == p.abilityType ) {

			// Lost and game-start forced moves show a bomb alert at the bomb NPC's position; all
			// other ability types run the drop item check and the item status alert.
			if( (int)MAP_ABILITY.FORCED_MOVE_LOST == p.abilityType ) {
				long goods_id = 284;
				
				// 수수께끼의 블록일때는 소멸 골든키로 대체한다.
				if( IsSkillMoreJJG() ) {
					goods_id = 388;
				}

				NPC_KIND kind = NPC_KIND.BOMB_GET;
				StartCoroutine( coShowAlert( xyToWorldPosition( findNpc( (int)kind ) ), kind, goods_id, 300 ) );

			} else if( (int)MAP_ABILITY.FORCED_MOVE_GAME_START == p.abilityType ) {
				// The game-start alert appears only on turn 1.
				if( GetTurnCount() == 1 ) {
					NPC_KIND kind = NPC_KIND.BOMB_GET;

					// 탐욕(400)을 표시한다.
					StartCoroutine( coShowAlert( xyToWorldPosition( findNpc( (int)kind ) ), kind, 400, 350 ) );
				}
			}
			
		}else{
			StartCoroutine( CheckDropItemAtArriveBlock(p.targetPlayerID, p.arg) );
			
			// The alert key ends with the ability type, so type 7 gives
			// INGAME_ALERT_ITEM_STATUS_Ability_7.
			GetCharAlert(p.playerID).OnShowItemAlert ("INGAME_ALERT_ITEM_STATUS_Ability_" + p.abilityType.ToString());
		}
		
		yield break;
	}
}
