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


public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// Predicate used to pick blocks that meet a condition.
	/// </summary>
	public delegate bool ExistBlockCondition(Block b);
	
	public enum TURN_PHASE
	{
		BEFORE_SKILL_PHASE = 0,
		SKILL_PHASE,
		BEFORE_DICE_PHASE,
		DICE_PHASE,
	}

	// 블록에 지속적인 스킬데이타 표시
	private void ProcessAddBuffToBlock(PACKET_GAME_BASE packet){
		var p = packet as P_GC_ADD_BUFF_TO_BLOCK;
		var type = (BUFF_TYPE)p.buffType;
		
		BUFF_INFO buffInfo = DataManager.instance.GetBuffInfo(type);
		// The info from GetBuffInfo is filled in with the packet's values before it is added to
		// the block.
		buffInfo.value				= p.buffValue;
		buffInfo.triggerPlayerId	= p.triggerPlayerID;
		buffInfo.remainTurnCount	= p.turnCount;
		buffInfo.isImmortal			= p.isImmortal;
		buffInfo.additionalData		= p.additionalData;

		// Passing false makes AddBuffToBlock add a new buff; the modify handler passes true to
		// replace the one already there.
		StartCoroutine(AddBuffToBlock(p.blockID, buffInfo, p.causeType, false, p.additionalData));
		
		if( type == BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER ) {
			// Only the summer toll buff turns the block info popup on and clears the skill waiting
			// alert of the player who cast it.
			IsEnablePopupBlockInfo = true;	//< 클라에서는 true/false 값만 알고있기 때문에
											//< 해당 스킬 적용된 playerID 저장해 놓고 해당 스킬 그만두는 값이 들어오면
											//< 클라에서도 alert 끄도록 하는 로직은 불가능함.
		
			var _charAlert = GetCharAlert(p.playerID);
			_charAlert.Off("INGAME_STATUS_ALERT_SKILL_WAITING");
		}
	}
	
	// 블록에 있는 스킬데이타 교체
	private void ProcessModifyBuffFromBlock(PACKET_GAME_BASE packet){
		var mb = packet as P_GC_MODIFY_BUFF_FROM_BLOCK;
		var type = (BUFF_TYPE)mb.buffType;
		
		var buffInfo = DataManager.instance.GetBuffInfo(type);
		buffInfo.value				= mb.buffValue;
		buffInfo.triggerPlayerId	= mb.triggerPlayerID;
		buffInfo.remainTurnCount	= mb.turnCount;
		buffInfo.isImmortal			= mb.isImmortal;
		buffInfo.additionalData		= mb.additional;

		// True tells AddBuffToBlock to replace the buff already on the block.
		StartCoroutine(AddBuffToBlock(mb.blockID, buffInfo, mb.causeType, true));
		
		if( type == BUFF_TYPE.BFT_INCREASE_TOLL_BY_SUMMER ) {
			IsEnablePopupBlockInfo = true;	//< 클라에서는 true/false 값만 알고있기 때문에
											//< 해당 스킬 적용된 playerID 저장해 놓고 해당 스킬 그만두는 값이 들어오면
											//< 클라에서도 alert 끄도록 하는 로직은 불가능함.
		
			var _charAlert = GetCharAlert(mb.playerID);
			_charAlert.Off("INGAME_STATUS_ALERT_SKILL_WAITING");
		}
	}
	
	// 플레이어에 지속적인 스킬데이타 표시
	private void OnAddBuffToCharBlockAction(PACKET_GAME_BASE packet){
		// NetworkLoop defers these buffs (cause 100004, charm 4) to this block action, so charm 4's toast shows.
		ShowCharmActiveToast( 4 );
	
		var p = packet as P_GC_ADD_BUFF_TO_CHAR;
		AddBuffToChar(p);
	}
	
	// 무료 아이템(Goods)에 대한 알림을 처리한다.
	private void ProcessRunGoods(PACKET_GAME_BASE packet) {
		var p = packet as P_GC_RUN_GOODS;
		
		ITEM_GOODS itemInfo;
		if( DataManager.instance.GetItemInfo( p.goodsID, out itemInfo ) ) {
			GamePlayer aGamePlayer  = GetPlayInfo(p.targetPlayerID);
			
			GamePlayer.GOODS_ALERT_TYPE alertType = (GamePlayer.GOODS_ALERT_TYPE)DataManager.instance.GetGoodsIngameEffectId(itemInfo.type);
			StartCoroutine(aGamePlayer.ShowGoodsAlert(itemInfo, alertType, p.transcendAbilityId));

			// 0 이상일때는 초월 Goods이므로 처리해준다.
			if( 0 <= p.slotIdx ) {
				Player targetPlayer = GetPlayers()[p.playerID];

				// Only a slot with a count still above zero takes the server's remaining count, so
				// a slot already at zero stays at zero.
				if (0 < targetPlayer.PlayInfo._curGoodsActiveCount[p.slotIdx]) {
					targetPlayer.PlayInfo._curGoodsActiveCount[p.slotIdx] = p.remainCount;
					aGamePlayer.UpdateGoodsActiveCount();
				}
			}
		}
	}
	
	private bool IsNoPlayer(P_GC_CHARM_ACTIVE_COUNT.CountData x) {
		return x.playerID == CurrentMyPlayerID;
	}
	
	private bool IsPlayerNull (long x) {
		var To_Continue = true;
		// The bank, an unknown id and a bankrupt player all count as no player here.
		return x == -1L || GetPlayer(x) == null || (GetPlayer(x) != null && GetPlayer(x).Bankruptcy == To_Continue);
	}

	// 실제 돈을 이전한다. NetworkLoop runs it for GC_MOVE_MONEY at once or as a block action.
	// 은행 -> 플레이어, 플레이어 -> 은행, 플레이어 간에 돈이 이전 된다.
	private void ProcessMoveMoney(PACKET_GAME_BASE packet) {
		var p = packet as P_GC_MOVE_MONEY;

		// 무적이 발동했을때..
		// Ids of zero or more, or of -10 or less, are players; -1 is the bank and -2 the money box.
		if( (0 <= p.fromId) || (p.fromId <= -10) ) {
			Player fromPlayer = GetPlayers()[ p.fromId ];
			if (fromPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_UNBEATABLE) {
				StartCoroutine( GetPlayInfo(p.fromId).BuffEffectControl.StartBuffEffect("eff_goods_JOYDefence") );
			}
		}

		if( ((0 <= p.fromId) || (p.fromId <= -10)) && ((0 <= p.toId) || (p.toId <= -10)) ) {
			Player toPlayer = GetPlayers()[ p.toId ];

			if (p.fromId == p.toId) {
				// Equal from and to ids mean the money comes from the player's own joy.
				toPlayer.GetMoneyFromJoy(p.toBeforeMoney, p.amount);
			} else {
				Player fromPlayer = GetPlayers()[ p.fromId ];
				if ( p.fromJoy ) {
					fromPlayer.UpdateJoyMoveMoney(toPlayer, p.fromBeforeMoney, p.toBeforeMoney, p.amount);
				} else {
					fromPlayer.MoveMoney(toPlayer, p.fromBeforeMoney, p.toBeforeMoney, p.amount);
				}
			}
		} else if (p.fromId == -1) {
			Player toPlayer = GetPlayers()[ p.toId ];
			toPlayer.GetMoneyFromBank(p.toBeforeMoney, p.amount);
		} else if (p.toId == -2) {
			Player fromPlayer = GetPlayers()[ p.fromId ];
			fromPlayer.SendMoneyToMoneyBox(p.fromBeforeMoney, -p.amount);
		}
	}

	// 게임내 시작 지점 효과 (MABT_STACK_BUFF of GC_SHOW_POPUP, run as a block action on the start block)
	private void OnStackBuffBlockAction(PACKET_GAME_BASE packet, MAP_ABILITY_INFO abilityInfo) {
		P_GC_SHOW_POPUP p = packet as P_GC_SHOW_POPUP;

		int current = p.arg2;

		// Solo play reads conditionValue1 and team play reads conditionValue2 as the number of
		// crystal tiers.
		int count = abilityInfo.conditionValue1;

		if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)(GameGlobal.Instance().RoomInfo.playType))) {
			count = abilityInfo.conditionValue2;
		}

		GameObject startObj = GetRegion(Block.Type.BT_START);
		if (null != startObj) {
			GameObject effectObj = util.Find(startObj, "block_ani/eff_icecity_start");
			if (null != effectObj) {
				StartCoroutine(util.DelayDeactiveByEffectAlive(effectObj, false));
			}

			// The climax effect shows only on the last tier.
			GameObject climaxObj = util.Find(startObj, "block_ani/eff_icecrystal_climax");
			if (null != climaxObj) {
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
			// arg3 holds milliseconds.
			double remainTime = p.arg3 / 1000d;

			Dictionary<string, string> toast_param = new Dictionary<string, string>();
			toast_param.Add("title", StringManager.Instance().GetString("icecity_map_name_1"));
			toast_param.Add("desc", string.Format(StringManager.Instance().GetString("icecity_map_ability_1"), remainTime));
			StartCoroutine( coShowCommonToast(toast_param, 2.0f) );

			System.Action<Animation> func2 = f => {
				_isFinishCrystalAnimation = true;
				StartCoroutine( ResetCrystal() );
			};

			_isFinishCrystalAnimation = false;

			StartCoroutine( util.ProgressivePlayAnimation(crystalAni, new string[] { string.Format("anim_icecity_crystal_tier{0}", (current)) } , func2) );
		} else {
			crystalAni.Play( string.Format("anim_icecity_crystal_tier{0}", (current) ) );

			crystalAni.PlayQueued( string.Format("anim_icecity_crystal_idle_tier{0}", (current) ), QueueMode.CompleteOthers);
		}
	}

	// 능력 획득 연출: ability 28 (ABILITY_TAKE_DROP_ITEM) takes the drop item of block arg when the block action fires.
	private void OnInvokeAbilityBlockAction(PACKET_GAME_BASE packet, P_GC_INVOKE_ABILITY invokeAbility) {
		StartCoroutine( CheckDropItemAtArriveBlock(invokeAbility.targetPlayerID, invokeAbility.arg) );

		GetCharAlert(invokeAbility.playerID).OnShowItemAlert ("INGAME_ALERT_ITEM_STATUS_Ability_" + invokeAbility.abilityType.ToString());
	}

	/// <summary>
	/// Picks the map ability that runs on the first skill card draw.
	/// </summary>
	private static bool IsSkillDrawMapAbility(MAP_ABILITY_INFO x) {
		return x.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_FIRST_SKILL_DRAW;
	}

	private static bool IsTakeSkillCardArg(string arg, P_GC_TAKE_SKILLCARD p) {
		return arg == p.skillID.ToString();
	}
}
