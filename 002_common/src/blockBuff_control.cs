/*
 * Holds the list of buffs attached to one board block and keeps the block's effects and turn-count
 * alert in line with that list. Init stores the block id and finds ingame_main on the
 * "MainMessage" object, so it must run before any method that uses _main. Add, modify and remove
 * calls edit the list. UpdateBuff counts down turns, and the two Clear methods drop buffs together
 * with their visual effects. Most of these calls end in ShowBuffAlert, which chooses one buff to
 * show in slot 0 of the block's alert_control, or hides a turn-count alert there when no buff
 * qualifies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class blockBuff_control
{
	int						_blockId;
	ingame_main				_main;

	//블록에 적용된 BUFF를 저장하는 리스트
	public List<BUFF_INFO>	_attachedBuffInfoList = new List<BUFF_INFO>();	
	
	public void Init(int id)
	{
		_blockId = id;
		_main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
	}
	
	//블록의 현재 버프는 info object, status에서 flag 추가
	//hasBuff, !hasBuff, modified
	//buff info 수정 및 착지시 알리기
	public void AddBuff(BUFF_INFO info, bool showAlert = true)
	{
		// No duplicate check is made. The modify, remove and lookup methods act only on the first
		// entry of a given type.
		_attachedBuffInfoList.Add(info);
		if(showAlert)
			ShowBuffAlert();
	}
	
	public void ModifyBuff(BUFF_INFO info, bool showAlert = true)
	{
		// Only the first entry with the same type is replaced. If none exists, nothing is added,
		// but the alert is still refreshed.
		for(int i = 0; i < _attachedBuffInfoList.Count; ++i)
		{
			if(_attachedBuffInfoList[i].buffType == info.buffType)
			{
				if (info.buffType == BUFF_TYPE.BFT_GROWTH_PANDA) // 판다는 triggerPlayerID가 다를 수 있다.
				{
					// A panda buff keeps the stored trigger player id, so UpdateBuff keeps
					// counting its turns against the original player.
					info.triggerPlayerId = _attachedBuffInfoList[i].triggerPlayerId;
				}

				_attachedBuffInfoList[i] = info;
				break;
			}
		}

		if(showAlert)
			ShowBuffAlert();
	}
	
	public void RemoveBuff(BUFF_TYPE buffType)
	{
		for(int i = 0; i < _attachedBuffInfoList.Count; ++i)
		{
			BUFF_INFO info = _attachedBuffInfoList[i];
			if(info.buffType == buffType)
			{
				_attachedBuffInfoList.RemoveAt(i);
				break;
			}
		}

		ShowBuffAlert();
	}

	public int GetAttachedBuffCount()
	{
		return _attachedBuffInfoList.Count;
	}

	public BUFF_INFO GetBuffByIdx(int idx)
	{
		// Returns null when idx is at or past the count.
		if ( idx < _attachedBuffInfoList.Count )
			return _attachedBuffInfoList[idx];
		
		return null;
	}

	public BUFF_INFO GetBuffByType(BUFF_TYPE buffType)
	{
		for (int i = 0; i < _attachedBuffInfoList.Count ; ++i)
		{
			BUFF_INFO info = _attachedBuffInfoList[i];
			if(info.buffType == buffType)
			{
				return _attachedBuffInfoList[i];
			}
		}

		return null;
	}
	
	//버프 턴수 갱신
	public bool UpdateBuff(long triggerPlayerId)
	{
		bool status = false;

		// The index moves forward only when an entry is kept, because RemoveAt shifts the later
		// entries down into slot i.
		for(int i = 0; i < _attachedBuffInfoList.Count; )
		{
			BUFF_INFO info = _attachedBuffInfoList[i];
			// A negative count never expires and is skipped unchanged.
			if(info.remainTurnCount < 0) // InfiniteTurnCount
			{
				++i;
				continue;
			}

			// Only buffs triggered by this player lose a turn. The decrement changes the stored
			// entry, since entries are reference objects (lookups return null). For example, a
			// count of 1 with a matching id becomes 0 and is removed. An entry already at 0 is
			// removed even when its trigger differs.
			if(info.triggerPlayerId == triggerPlayerId)
				info.remainTurnCount -= 1;
			
			if(info.remainTurnCount == 0)
			{
				//block overwrite buff effect 해제
				if(info.buffEffectType == BUFF_EFFECT_TYPE.BET_BLOCK_OVERWRITE)
				{
					buffEffect_control buffEffectCtrl = _main.GetRegion(_blockId).GetComponent<buffEffect_control>();
					buffEffectCtrl.ClearBuffEffect(1);
				}

				if(info.buffType == BUFF_TYPE.BFT_CHARM_WALL)
				{
					// When a charm wall expires and a plain wall buff is still on the block, only
					// the charm's looping sub-effect stops. Otherwise the whole effect layer 3 is
					// cleared.
					blockBuff_control	controlGimmickBuff	= _main.GetBlockBuff(_blockId);
					bool				existGimmickBuff	= (controlGimmickBuff.GetBuffByType(BUFF_TYPE.BFT_WALL) != null);

					if(existGimmickBuff)
					{
						buffEffect_control buffEffectCtrl = _main.GetRegion(_blockId).GetComponent<buffEffect_control>();
						buffEffectCtrl.StopSubBuffEffect(1, "Effect/Prefab/map/eff_skill_Charm_invoke_loop");
					}
					else
					{
						buffEffect_control buffEffectCtrl = _main.GetRegion(_blockId).GetComponent<buffEffect_control>();
						buffEffectCtrl.ClearBuffEffect(3);
					}
				}
				else if(info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM || info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM_SKILL)
				{
					// This class is not a MonoBehaviour, so the animation coroutine runs on
					// GameGlobal.
					GameGlobal.Instance().StartCoroutine(_main.PlayCharmCurseBlockAnimation(_blockId));
				}
				else if(info.buffType == BUFF_TYPE.BFT_BLACK_HOLE)
				{
					GameObject boom = util.Find(_main.GetRegion(_blockId), "block_ani/adventure_mount/BOOM");
					if(boom != null)
						boom.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_out");
				}
				else if(info.buffType == BUFF_TYPE.BFT_ENEMY_BLACK_HOLE)
				{
					GameObject boom = util.Find(_main.GetRegion(_blockId), "block_ani/BOOM");
					if(boom != null)
						boom.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_out");
				}

				_attachedBuffInfoList.RemoveAt(i);

				// The return value is true when at least one buff expired during this pass.
				status = true;
			}
			else
			{
				++i;
			}
		}

		ShowBuffAlert();

		return status;
	}

	//토지 소유자 변경시 적용된 버프 해제
	public void ClearBuffByOwnerChange()
	{
		GameObject goEffectBase = _main.GetRegion(_blockId);
		buffEffect_control buffEffectCtrl = goEffectBase.GetComponent<buffEffect_control>();
		
		for(int i = 0; i < _attachedBuffInfoList.Count; )
		{
			BUFF_INFO info = _attachedBuffInfoList[i];
			// Immortal buffs survive an owner change.
			if(info.isImmortal)
			{
				++i;
				continue;
			}

			// Reserved-get and curse-charm buffs are kept while their count is not 0. At 0 they
			// are removed like any other buff.
			if ( info.remainTurnCount != 0 )	// 자신이 또 선택가능하다는 조건과 턴수가 1째리인건 제외
			{
				if ( info.buffType == BUFF_TYPE.BFT_RESERVED_GET || 
					 info.buffType == BUFF_TYPE.BFT_RESERVED_GET_2 || 
					 info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM )
				{
					++i;
					continue;
				}
			}
			
			//block overwrite buff effect 해제
			if(info.buffEffectType == BUFF_EFFECT_TYPE.BET_BLOCK_OVERWRITE)
			{
				buffEffectCtrl.ClearBuffEffect(1);
			}
			//달의 부활 오너 체인지 할 경우 달 마크 끈다.
			if(info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON)
			{
				GameObject moon = util.Find(goEffectBase, "block_ani/block_mystery");
				if(moon != null)
					moon.SetActive(false);
			}
			
			_attachedBuffInfoList.RemoveAt(i);
		}

		// Effect layer 0 is cleared after the loop, whether or not any buff was removed.
		buffEffectCtrl.ClearBuffEffect(0);
		ShowBuffAlert();
	}

	public void ClearBuffByTriggerBankrupt(long bankruptID)
	{
		for(int i = 0; i < _attachedBuffInfoList.Count;)
		{
			BUFF_INFO info = _attachedBuffInfoList[i];
			if(info.isImmortal)
			{
				++i;
				continue;
			}

			// Only buffs triggered by the bankrupt player are removed, and their block effects are
			// undone the same way as on an owner change.
			if ( info.triggerPlayerId == bankruptID )
			{
				GameObject goEffectBase = _main.GetRegion(_blockId);
				buffEffect_control buffEffectCtrl = goEffectBase.GetComponent<buffEffect_control>();
				if(info.buffEffectType == BUFF_EFFECT_TYPE.BET_BLOCK_OVERWRITE)
				{
					buffEffectCtrl.ClearBuffEffect(1);
				}
				//달의 부활 오너 체인지 할 경우 달 마크 끈다.
				if(info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON)
				{
					GameObject moon = util.Find(goEffectBase, "block_ani/block_mystery");
					if(moon != null)
						moon.SetActive(false);
				}
				else if ( info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM || info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM_SKILL )
				{
					GameGlobal.Instance().StartCoroutine(_main.PlayCharmCurseBlockAnimation(_blockId));
				}

				_attachedBuffInfoList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
		ShowBuffAlert();
	}

	//턴수 알리기
	public void ShowBuffAlert()
	{
		// The first buff of a type that ends the loop with break wins outright. Toll buffs do not
		// break: they keep the highest count, and a later entry wins a tie. A later break type
		// still overrides a toll choice. For example, a toll buff at 3 followed by a wall buff at
		// 2 shows the wall alert with 2.
		string popupName = string.Empty;
		int remainTurnCount = 0;
		BUFF_INFO buffInfo = null;

		for(int i = 0; i < _attachedBuffInfoList.Count; ++i)
		{
			BUFF_INFO info = _attachedBuffInfoList[i];

			if(info.buffType == BUFF_TYPE.BFT_RESERVED_GET)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_MY_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if(info.buffType == BUFF_TYPE.BFT_RESERVED_DESTORY)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_DESTROY_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if(info.buffType == BUFF_TYPE.BFT_MOVE_RANDOM_AT_ARRIVE || info.buffType == BUFF_TYPE.BFT_MOVE_PRISON_AT_ARRIVE)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_BLOCK_CHANGE";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_OWNER_CHANGE)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_COW_CHANGE";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_LIMIT_ACQUISITION_BLOCK)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_ACQUISITION_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_RECONSTRUCTION)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_LIMIT_UPGRADE_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_GROWTH_PANDA)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_PANDA_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_WALL)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_WALL_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if (info.buffType == BUFF_TYPE.BFT_RESERVED_GET_2)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_REMOTELYCONQUEST";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if 
			(
				 info.buffType == BUFF_TYPE.BFT_INCREASE_BLOCK_TOLL
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_GOODS
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BUFF_BLOCK
				 ||	info.buffType == BUFF_TYPE.BFT_MULTIPLY_BLOCK_TOLL
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_CHARM_BLOCK
				 ||	info.buffType == BUFF_TYPE.BFT_CHARM_BLOCK_GROUP
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_DICE_NUM
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_TAROT_BLOCK
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BANKRUP
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_WIN_MINIBATTLE
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_BT_BUFF_SLOT
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_ARRIVE_BFT_CONCERT
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MACT_SPECIFIC_TURN
				 ||	info.buffType == BUFF_TYPE.BFT_CONCERT
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_TWO_SPA
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_FIX_DOUBLE_DICE_BUFF
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_GTT_DOUBLE_TRAP
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BT_SPA_ABILITY
				 ||	info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_PERSEVERANCE
				 ||	info.buffType == BUFF_TYPE.BFT_INCREASE_TOLL_UNLIMIT_COLOR_FUL
			)
			{
				// The running count starts at 0, so a toll buff with a negative count is only
				// chosen if an earlier toll buff raised the count to a negative value, which
				// cannot happen here. Such a buff never shows an alert.
				if(remainTurnCount <= info.remainTurnCount)
				{
					popupName = "INGAME_ALERT_SKILL_TURNCOUNT_TOLL_INCREASE";
					remainTurnCount = info.remainTurnCount;
					buffInfo = info;
				}
			}

			else if(info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM || info.buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM_SKILL)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_CHARM_CURSE";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if(info.buffType == BUFF_TYPE.BFT_CHARM_WALL)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_CHARM_WALL_BLOCK";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
			else if(info.buffType == BUFF_TYPE.BFT_INCRESE_TOLL_BY_LOSE_MINIBATTLE)
			{
				if(remainTurnCount <= info.remainTurnCount)
				{
					popupName = "INGAME_ALERT_SKILL_TURNCOUNT_TOLL_DECREASE";
					remainTurnCount = info.remainTurnCount;
					buffInfo = info;
				}
			}
			else if(info.buffType == BUFF_TYPE.BFT_MINI_BLACK_HOLE)
			{
				popupName = "INGAME_ALERT_SKILL_TURNCOUNT_SUMMON_ENEMY";
				remainTurnCount = info.remainTurnCount;
				buffInfo = info;
				break;
			}
		}
		
		
		alert_control alertCtrl = _main.GetBlockAlert(_blockId);
		// A count of 0 means either no buff was chosen or the chosen buff has no turns left, so
		// the turn-count alert is hidden. A negative count from a break type shows the alert
		// without a number.
		if(remainTurnCount != 0)
		{
			GameObject goAlert = alertCtrl.OnShowAlert(popupName, 0);
			if(0 < remainTurnCount)
			{
				GameObject goTurn = util.FindChildRecursive(goAlert.transform, "text_num").gameObject;
				goTurn.SetActive(true);
				goTurn.GetComponent<UILabel>().text = remainTurnCount.ToString();
			}
			// Color 1 is used when the trigger player has no in-game character.
			int color = 1;
			ingame_character character = _main.GetIngameCharacter(buffInfo.triggerPlayerId);
			if(character != null)
				color = character.ColorIndex;
			_main.ApplyTeamColorForUI(goAlert, color); // UI에도 팀 컬러 적용
		}
		else
		{
			if(alertCtrl.CurAlerts[0] != null)
			{
				// Only turn-count alerts are hidden, so any other alert in slot 0 stays visible.
				if(alertCtrl.CurAlerts[0].name.Contains("INGAME_ALERT_SKILL_TURNCOUNT"))
				{
					alertCtrl.OffCurrentAlert();
				}
			}
		}
	}
}
