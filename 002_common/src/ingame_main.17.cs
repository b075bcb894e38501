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
		StartCoroutine(AddBuffToBlock((int)p.blockID, buffInfo, (int)p.causeType, false, p.additionalData));
		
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
		StartCoroutine(AddBuffToBlock((int)mb.blockID, buffInfo, (int)mb.causeType, true));
		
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
}
