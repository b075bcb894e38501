/*
 * Plays the board presentation for the start of a match and for each arrival on a block. On
 * arrival, it shows the active buff's effect, sets how many dice the next roll uses and picks the
 * character animations. At game start, it plays each player's start-item alerts in order and
 * raises that player's HUD money. It then shows the room's day-buff and day skill-card alerts and
 * marks the affected blocks. Each public method is a coroutine that the caller must run with
 * StartCoroutine. The `yield` points decide which effects finish before the next step begins and
 * which only run alongside it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;


public partial class ingame_main : MonoBehaviour
{
//////////////////////////////////////////////////////////////////////////////
// 보드판 애니메이션.

  public IEnumerator PlayCharAnimationAtArriveBlock(long playerID, int blockID)
  {
    var curBlock = GetBlock(blockID);
    // A concert buff on the block, like an ice barrier, skips the whole arrival-effect section
    // below, including the dice-count change. The owner animations after that section still play.
    bool isConcertBuff = curBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_CONCERT) != null;

    if (curBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_ICE_BARRIER) == null &&
      !isConcertBuff)
    {
      // 자원 선반입
      if (curBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_RESERVED_GET_2) != null)
      {
        // The reserved-get effect is started without waiting, so it plays alongside the rest of
        // the arrival presentation.
        GameObject goRegon = GetRegion(blockID);
        buffEffect_control buffEffectControl = goRegon.GetComponent<buffEffect_control>();
        StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_RemotelyConquest_2", 1, true, false));
      }

      // 프리패스일때 특별 연출.
      if (playerID == _turnControl.CurrentTurnUserId())
      {
        // Only the player whose turn it is gets buff effects and a dice-count change. Arrivals for
        // any other player skip straight to the blizzard check.
        Player pl = _players[playerID];
        GamePlayer gPlayer = GetPlayInfo(playerID);
        BUFF_INFO plBuffInfo = pl.GetBuffInfo();

        // 시티투어 연출.
        if (plBuffInfo.buffType == BUFF_TYPE.BFT_CITY_TOUR)
        {
          // The city-tour effect is skipped on deal and prison blocks. Elsewhere it plays on the
          // region of the player's stored current block, and this coroutine waits for it to
          // finish.
          if (curBlock.BlockType() != Block.Type.BT_DEAL &&
            curBlock.BlockType() != Block.Type.BT_PRISON)
          {
            gPlayer.EnlargeBuffUI();
            yield return StartCoroutine(GetRegion(pl.CurrentBlockId()).GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_City_Visit", 0, true, false));
          }
        }
        // 파워빌드 연출.
        else if (plBuffInfo.buffType == BUFF_TYPE.BFT_POWER_BUILD)
        {
          if (curBlock.BlockType() == Block.Type.BT_DEAL)
          {
            gPlayer.EnlargeBuffUI();
            // The second power-build effect is awaited first. The first is then started without
            // waiting and is left running.
            yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_PowerBuild2", 0, true, false));
            StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_PowerBuild1", 0, false, false));
          }
        }
        // 금고털이 연출.
        else if (plBuffInfo.buffType == BUFF_TYPE.BFT_CRAPSHOOT_OF_KITTY)
        {
          // The kitty effect plays only while the turn is in the dice phase and the player owns
          // the block they reached.
          if (CurTurnPhase == TURN_PHASE.DICE_PHASE &&
            curBlock.Owner == pl.AccountId())
          {
            gPlayer.EnlargeBuffUI();
            yield return StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_CrapshootOfKitty_2", 0, true, false));
          }
        }
        // 내기 우승 이동 연출.
        else if (plBuffInfo.buffType == BUFF_TYPE.BFT_BET_WINNIG_MOVE)
        {
          // Every deal block owned by another team is updated. The one the player stands on gets
          // the effect in slot 0, and the rest have slot 0 cleared, so an earlier highlight does
          // not linger.
          foreach (var b in GetBlocks().Values)
          {
            if (b.BlockType() == Block.Type.BT_DEAL)
            {
              if (!b.IsEmpty() && !IsSameTeam(playerID, b.Owner))
              {
                GameObject goRegion = GetRegion(b.Id());
                if (pl.CurrentBlockId() == b.Id())
                  StartCoroutine(goRegion.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_BetWinnigMove2", 0, true, false));
                else
                  goRegion.GetComponent<buffEffect_control>().ClearBuffEffect(0);
              }
            }
          }

          var iter = GetPlayers().GetEnumerator();
          while (iter.MoveNext())
          {
            Player temp_pl = iter.Current.Value;
            // Among opponents who are not bankrupt, only the owner of the reached block shows the
            // slot-1 effect. Every other opponent has slot 1 cleared.
            if (!temp_pl.Bankruptcy && !IsSameTeam(temp_pl.AccountId(), playerID))
            {
              if (curBlock.Owner == temp_pl.AccountId())
              {
                GamePlayer temp_gPlayer = GetPlayInfo(temp_pl.AccountId());
                StartCoroutine(temp_gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_BetWinnigMove4", 1, true, false));
              }
              else
              {
                GamePlayer temp_gPlayer = GetPlayInfo(temp_pl.AccountId());
                temp_gPlayer.BuffEffectControl.ClearBuffEffect(1);
              }
            }
          }
        }
        // 수도권 회피 / 아군 이용회수 : 나 혼자 이용한 블럭일때 반복연출(미러 연출)
        else if (((curBlock.Owner == playerID) && (plBuffInfo.buffType == BUFF_TYPE.BFT_INTO_THE_MIRROR)) //수도권 회피
           || ((curBlock.Owner == playerID) && (plBuffInfo.buffType == BUFF_TYPE.BFT_AVOID_ENEMY_BLOCK_MYBLOCK_SUMMON_ENEMY))) //아군 이용회수
        {
          // This branch runs only when the player owns the reached block and holds one of the two
          // listed buffs. The effect is not awaited.
          StartCoroutine(gPlayer.BuffEffectControl.StartBuffEffect("eff_skill_IntoTheMirror", 0, true, false));
        }

        // 대형 버프 사용시 주사위를 1개만 굴려야 한다.
        if (IsGoodBlock(curBlock.BlockType()) ||
          IsBadBlock(curBlock.BlockType()) ||
          plBuffInfo.buffType == BUFF_TYPE.BFT_USE_SINGLE_DICE ||
          plBuffInfo.buffType == BUFF_TYPE.BFT_SLOW ||
          plBuffInfo.buffType == BUFF_TYPE.BFT_CONFUSION)
        {
          // One die is used on any good or bad special block and under the single-dice, slow or
          // confusion buffs. In every other case, two dice are used and the block arrow is hidden.
          _diceControl.ChangeDiceCount(1);
        }
        else
        {
          VisibleBlockArrow(false);
          _diceControl.ChangeDiceCount(2);
        }
      }

      // 초특급 한파 취소.
      {
        // This runs for any arriving player, not only the current one, as long as neither the
        // ice-barrier nor the concert buff is on the block.
        GameObject goCurBlockRegeon = GetRegion(blockID);
        if (goCurBlockRegeon != null)
        {
          // 도착지점에 초특급 한파가 있다면 취소한다.
          Transform callBlizzard = goCurBlockRegeon.transform.Find("eff_icecity_blizzardice");
          if (callBlizzard != null)
          {
            // The toll UI is hidden only when the blizzard effect object is active in the
            // hierarchy and belongs to the arriving player. A blizzard object that is present but
            // inactive changes nothing.
            if (_blizzardCurPlayerID == playerID &&
                callBlizzard.gameObject.activeInHierarchy)
            {
              ShowBlockTollUIByDice(false);
            }
          }
        }
      }
    }

    // 플레이어 블럭
    if (!curBlock.IsEmpty())
    {
      // 상대방 블럭이면.
      if (!IsSameTeam(curBlock.Owner, playerID))
      {
        // The player's buff decides the animations. A steal-block buff makes the owner look beaten
        // and the arriving player pleased. Otherwise the owner looks pleased and the visitor looks
        // beaten, as with a toll.
        BUFF_INFO plBuffInfo = _players[playerID].GetBuffInfo();
        // 도둑.
        if (plBuffInfo.buffType == BUFF_TYPE.BFT_STEAL_BLOCK)
        {
          // 우호적으로 보이게.
          StartCoroutine(PlayCharAnimation(curBlock.Owner, "bad", true));
          StartCoroutine(PlayCharAnimation(playerID, "good", true));
        }
        else
        {
          // 약탈을 하자.
          StartCoroutine(PlayCharAnimation(curBlock.Owner, "good", true));
          StartCoroutine(PlayCharAnimation(playerID, "bad", true));
        }
      }
    } // 각종 특수 블럭.
    else
    {
      // Empty block types not listed below play no character animation.
      switch (curBlock.BlockType())
      {
        case Block.Type.BT_GOOD_CROSS:           //! 황금 사거리(건물 지을 수 있다.)
        case Block.Type.BT_REWARD:										//! 보상.
        case Block.Type.BT_GOLD_COW:             //! 황금소 (3번 방문시 건설할 수 있다.)
          StartCoroutine(PlayCharAnimation(playerID, "good", true));
          break;
        case Block.Type.BT_PRISON:		        //! 감옥.
        case Block.Type.BT_BAD_CROSS:            //! 구속 위기.
        case Block.Type.BT_TAX:				          //! 국세청.
          StartCoroutine(PlayCharAnimation(playerID, "bad", true));
          break;
        case Block.Type.BT_REGION_BUFF:
          StartCoroutine(PlayCharAnimation(playerID, "build", true));
          break;
      }
    }
  }

  // 게임 시작시 아이템 적용.
  public IEnumerator ShowStartItemAlert(GamePlayer gp, int itemIdx, int value = 0)
  {
    // Index 0 uses these defaults. The shown value is divided by 10, so a value of 15 is formatted
    // as 1.5.
    var alertName = "INGAME_START_ITEM_START_MONEY_BONUS";
    var contentText = string.Format(StringManager.Instance().GetString("item_alert002"), value / 10.0f);
    switch (itemIdx)
    {
      case 1:   // 투자지원.
        alertName = "INGAME_START_ITEM_SUPPORT_INVESTMENT";
        contentText = string.Format(StringManager.Instance().GetString("item_alert014"), value);
        break;
      case 2:   // 자금의 힘.
        alertName = "INGAME_START_ITEM_INSTANCES_INCREASE";
        contentText = string.Format(StringManager.Instance().GetString("item_alert024"), value);
        break;
      case 3:   // 수도권.
        alertName = "INGAME_START_ITEM_INSTANCES_FACTOR";
        break;
      // This index is taken from the goods enum, while the other cases use plain numbers. Like
      // index 3, it only swaps the alert name and keeps the default text, which it never shows.
      case (int)GOODS_INFLUENCE_TYPE.GIT_AUTO_BUILDING_UPGRADE:   // 광역시.
        alertName = "INGAME_START_ITEM_INSTANCES_CITY_CONQUERED";
        break;
    }
    // The alert object is looked up by name under the player's HUD. The descriptive label must be
    // a child named text_02.
    GameObject goAlert = util.FindChildRecursive(gp.HUD.transform, alertName, false).gameObject;
    goAlert.SetActive(true);
    UILabel descLabel = util.FindChildRecursive(goAlert.transform, "text_02", false).gameObject.GetComponent<UILabel>();

    // Only indices 0 to 2 change money. Higher indices just play the alert's animations.
    if (itemIdx < 3)
    {
      descLabel.text = contentText;

      if (CurrentMyPlayerID == gp.PlayerID)
      {
        SoundManager.instance.PlayEffectLoopSound("FX_Money_Up");
      }

      UILabel cashLabel = util.FindChildRecursive(gp.HUD.transform, "txt_money", true).gameObject.GetComponent<UILabel>();
      long initMoney = GameGlobal.Instance().RoomInfo.roomGameStart;
      // The bonus is a percentage of the room's starting money, and index 0 takes a further tenth.
      // For example, with a start of 1,000,000 and a value of 50, indices 1 and 2 add 500,000 and
      // index 0 adds 50,000.
      long addMoney = (initMoney * value) / 100;
      if (itemIdx == 0)
        addMoney /= 10;

      // The money label counts up over the length of the alert's in-animation, so the number lands
      // as the alert settles.
      StartCoroutine(util.ChangeNumberLabel(cashLabel, gp.CurPlayMoneyOnHud,
                                            gp.CurPlayMoneyOnHud + addMoney,
                                            goAlert.GetComponent<Animation>()["ingame_item_in"].length));
      // The HUD money total is updated at once. The next alert, or a later change, then counts
      // from the new total, not from the value still shown mid-animation.
      gp.CurPlayMoneyOnHud += addMoney;
    }

    // The money loop sound is stopped only after the in-animation ends. It is started and stopped
    // only for the local player's own HUD.
    yield return StartCoroutine(util.WaitAnimation(goAlert.GetComponent<Animation>(), "ingame_item_in"));

    if (itemIdx < 3 &&
        CurrentMyPlayerID == gp.PlayerID)
    {
      SoundManager.instance.StopEffectLoopSound("FX_Money_Up");
    }

    yield return StartCoroutine(util.WaitAnimation(goAlert.GetComponent<Animation>(), "ingame_item_out"));
  }

  /// <summary>
  /// Plays one player's start-item alerts one after another, then marks the player ready. The
  /// shared counter rises once per player when all of their alerts have played.
  /// </summary>
  public IEnumerator ApplyStartItem(Player pl, int[] startItemValue)
  {
    GamePlayer gp = GetPlayInfo(pl.AccountId());

    // 순차적으로 연출.
    for (int cnt = 0; cnt < 4; cnt++)
    {
      // startItemValue needs at least four entries, one per alert index. An entry of -1 means the
      // player has no such item, so its alert is skipped.
      if (startItemValue[cnt] != -1)
      {
        yield return StartCoroutine(ShowStartItemAlert(gp, cnt, startItemValue[cnt]));
      }
    }

    pl.ReadyForPlay();
    // This is reached only after every alert for this player has finished, so the counter can tell
    // when all players have finished their start-item alerts.
    _applyStartItemCount++;
  }

  /// <summary>
  /// Shows the room's day-buff event as an alert and applies its board changes. In story mode
  /// nothing happens.
  /// </summary>
  public IEnumerator ApplyTodayEffect(P_GC_APPLY_START_ITEM p)
  {
    if (StorymodeManager.Instance._isPlaying)
    {
      yield break;
    }

    // The toll buff settings are prepared before the event is known, but only the toll and resort
    // cases add the buff to blocks. It uses a value of 2, no triggering player, no turn limit and
    // is immortal.
    BUFF_INFO info = DataManager.instance.GetBuffInfo(BUFF_TYPE.BFT_INCREASE_TOLL_BY_TODAY_EFFECT);
    info.value = 2;
    info.triggerPlayerId = -1;
    info.remainTurnCount = -1;
    info.isImmortal = true;

    switch ((Define.DAY_BUFF_EVENT)GameGlobal.Instance().RoomInfo.dayBuffIndex)
    {
      case Define.DAY_BUFF_EVENT.DAY_BUFF_MINI_BATTLE:
        {
          GameObject goRegion = GetRegion(Block.Type.BT_MINI_BATTLE);
          if (goRegion != null)
          {
            GameObject curAlert = goRegion.GetComponent<alert_control>().OnShowAlert("INGAME_ALERT_TODAYBUFF_MINIBATTLE");
            yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
            curAlert.SetActive(false);

            if (_miniBattleMultiple != null)
            {
              // When the multiplier object exists, the mini-battle multiplier is raised once by
              // the configured amount. This happens only after the alert has finished and only if
              // a mini-battle region exists.
              _miniBattleMultiple.SetMultiplyValue(_miniBattleMultiple.CurMultiplyValue + _miniBattleSettingInfo.miniBattleIncreaseMultiple);
            }
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_BETTING:
        {
          GameObject goRegion = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_BETTING"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_TOLL:
        {
          float animLength = 0;
          List<GameObject> alertList = new List<GameObject>();
          for (int i = 0; i < 2; i++)
          {
            // The buff coroutines and alert animations for both cities start without waiting, so
            // the two alerts play at the same time. The packet must carry at least two city ids,
            // and each must be in the region map.
            StartCoroutine(AddBuffToBlock(p.todayEffectCity[i], info));

            GameObject goRegion = _regionMap[p.todayEffectCity[i]];
            GameObject curAlert = goRegion.GetComponent<alert_control>().OnShowAlert("INGAME_ALERT_TODAYBUFF_CITY");
            StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
            animLength = curAlert.GetComponent<Animation>()["ingame_alert_todaybuff"].length;
            alertList.Add(curAlert);
          }

          // Both alerts play for the same length, so waiting for the last one's animation length
          // covers both before they are hidden.
          yield return new WaitForSeconds(animLength);

          for (int i = 0; i < alertList.Count; i++)
          {
            alertList[i].SetActive(false);
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_GOLD_COW:
        {
          GameObject goRegion = GetRegion(Block.Type.BT_GOLD_COW);
          // The golden-ox loop effect is added to the block's block_ani child whether or not an
          // alert is returned. It is not removed here.
          util.AddChild(util.Find(goRegion, "block_ani"), ResourceManager.Load<GameObject>("Effect/Prefab/ingame/block_loop_ani_goldenox"));
          GameObject curAlert = goRegion.GetComponent<alert_control>().OnShowAlert("INGAME_ALERT_TODAYBUFF_GOLDENOX");
          if (curAlert != null)
          {
            yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
            curAlert.SetActive(false);
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_RESORT:
        {
          float animLength = 0;
          List<GameObject> alertList = new List<GameObject>();
          // Every resort block gets the buff and an alert at once. If the board has no resort
          // block, animLength stays 0 and the wait ends almost at once.
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;

            if (temp_block.BlockType() == Block.Type.BT_RESORT)
            {
              StartCoroutine(AddBuffToBlock(temp_block.Id(), info));

              GameObject goRegion = _regionMap[temp_block.Id()];
              GameObject curAlert = goRegion.GetComponent<alert_control>().OnShowAlert("INGAME_ALERT_TODAYBUFF_RESORT");
              StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
              animLength = curAlert.GetComponent<Animation>()["ingame_alert_todaybuff"].length;
              alertList.Add(curAlert);
            }
          }
          yield return new WaitForSeconds(animLength);

          for (int i = 0; i < alertList.Count; i++)
          {
            alertList[i].SetActive(false);
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_MONOPOLY:
        {
          GameObject goRegion = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_MONOPOLY"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_LOAN:
        {
          GameObject goRegion = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_LOAN"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_CHARM:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          // Like the other popup-panel events, the alert is created fresh under the popup panel
          // and then only deactivated, not destroyed.
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_CHARM"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          // The day-buff marker effect is added to each charm block after the alert closes. It
          // stays on the block for the rest of the game.
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            if (temp_block.BlockType() == Block.Type.BT_CHARM)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_TAROT:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_TAROT"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            if (temp_block.BlockType() == Block.Type.BT_TAROT)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_BLACKHOLE:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_BLACKHOLE"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            // Both black-hole blocks and reserve-move blocks get the marker for this event.
            if (temp_block.BlockType() == Block.Type.BT_BLACK_HOLE ||
                temp_block.BlockType() == Block.Type.BT_RESERVE_MOVE_BLOCK)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_HONGKONG:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_HONGKONG"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            // The Hongkong event marks buff-slot blocks.
            if (temp_block.BlockType() == Block.Type.BT_BUFF_SLOT)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;

      case Define.DAY_BUFF_EVENT.DAY_BUFF_IDOL:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_IDOL"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            // The idol event marks concert blocks.
            if (temp_block.BlockType() == Block.Type.BT_CONCERT)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;
      case Define.DAY_BUFF_EVENT.DAY_BUFF_SPA:
        {
          GameObject goUIPopup = GetUIPopupPanel();
          GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAYBUFF_SPA"));
          yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
          curAlert.SetActive(false);
        }

        {
          var iter = _blocks.GetEnumerator();
          while (iter.MoveNext())
          {
            var temp = iter.Current;
            Block temp_block = temp.Value;
            // The spa event marks spa blocks.
            if (temp_block.BlockType() == Block.Type.BT_SPA)
            {
              GameObject goRegion = _regionMap[temp_block.Id()];
              NGUITools.AddChild(goRegion, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_special_block_todaybuff"));
            }
          }
        }
        break;
    }
  }

  /// <summary>
  /// Shows the room's day skill cards. Nothing is shown in story mode, when the room has no setting
  /// index (-1), when no card info exists for it, or when the info is switched off with -1.
  /// </summary>
  public IEnumerator ApplyTodaySkillCard(P_GC_APPLY_START_ITEM p)
  {
    if (StorymodeManager.Instance._isPlaying)
    {
      yield break;
    }

    if (GameGlobal.Instance().RoomInfo.daySkillSettingIndex == -1)
    {
      yield break;
    }

    TODAY_SKILL_CARD_INFO info = DataManager.instance.GetTodaySkillCardInfo(GameGlobal.Instance().RoomInfo.daySkillSettingIndex);
    if (info == null)
    {
      yield break;
    }

    if (info.onOff == -1)
    {
      yield break;
    }

    GameObject goUIPopup = GetUIPopupPanel();
    GameObject curAlert = NGUITools.AddChild(goUIPopup, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TODAY_SKILLCARD"));
    if (curAlert != null)
    {
      // 큰 카드.
      GameObject goSrcSkillCard = ResourceManager.Load("Prefab/SKILLCARD_LARGE_LIST") as GameObject;

      // This count covers only non -1 entries, but the layouts below read the first one to three
      // array entries by position.
      int todaySkillCardCount = 0;
      for (int i = 0; i < info.skillCardIndex.Length; i++)
      {
        if (info.skillCardIndex[i] == -1)
        {
          continue;
        }
        todaySkillCardCount++;
      }

      // All five anchor slots are hidden first. Only the slots in the chosen layout are shown
      // again, so unused slots never show a card.
      GameObject goCenterSkillRoot = util.Find(curAlert, "skillcard_pos_center");
      goCenterSkillRoot.SetActive(false);

      GameObject goLeft01SkillRoot = util.Find(curAlert, "skillcard_pos_left_01");
      goLeft01SkillRoot.SetActive(false);

      GameObject goRight01SkillRoot = util.Find(curAlert, "skillcard_pos_right_01");
      goRight01SkillRoot.SetActive(false);

      GameObject goLeft02SkillRoot = util.Find(curAlert, "skillcard_pos_left_02");
      goLeft02SkillRoot.SetActive(false);

      GameObject goRight02SkillRoot = util.Find(curAlert, "skillcard_pos_right_02");
      goRight02SkillRoot.SetActive(false);

      // One card sits in the centre, two sit at the inner left and right, and three use the centre
      // plus the outer left and right. Any other count leaves every slot empty, but the alert
      // still plays.
      if (todaySkillCardCount == 1)
      {
        goCenterSkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goCenterSkillRoot.transform, info.skillCardIndex[0]);
      }
      else if (todaySkillCardCount == 2)
      {
        goLeft01SkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goLeft01SkillRoot.transform, info.skillCardIndex[0]);

        goRight01SkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goRight01SkillRoot.transform, info.skillCardIndex[1]);
      }
      else if (todaySkillCardCount == 3)
      {
        goCenterSkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goCenterSkillRoot.transform, info.skillCardIndex[0]);

        goLeft02SkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goLeft02SkillRoot.transform, info.skillCardIndex[1]);

        goRight02SkillRoot.SetActive(true);
        SetDaySkillCard(goSrcSkillCard, goRight02SkillRoot.transform, info.skillCardIndex[2]);
      }

      // The caller is held until the card alert's animation ends. The alert is then hidden, not
      // destroyed.
      yield return StartCoroutine(util.WaitAnimation(curAlert.GetComponent<Animation>(), "ingame_alert_todaybuff"));
      curAlert.SetActive(false);
    }
  }

  /// <summary>
  /// Builds one large skill-card view under the given anchor. A skill id of -1 leaves the anchor
  /// empty.
  /// </summary>
  void SetDaySkillCard(GameObject goSrcObj, Transform root, int skillId)
  {
    if (skillId == -1)
    {
      return;
    }

    // The copy takes the anchor's layer so it draws with the rest of the alert.
    GameObject goSkillCard = ResourceManager.Instantiate(goSrcObj, root, root.gameObject.layer);
    ITEM_skillcard_large_list itemSkillCard = goSkillCard.AddComponent<ITEM_skillcard_large_list>();
    // The skill id must exist in the skill-card map, because the dictionary indexer is used.
    ITEM_SKILLCARD info = DataManager.instance._itemSkillCardMap[skillId];
    // A stand-alone user-skill record is built from the id, with sequence -1 and not tied to an
    // owned item, only to fill the card's display.
    SkillCard skillCardInfo = SkillCard.Create(new USER_ITEM_SKILL() { seq = -1, iteminfo_skill_ID = skillId });

    itemSkillCard.Initialize(skillCardInfo, -1);
  }
}
