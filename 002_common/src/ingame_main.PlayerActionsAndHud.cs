/*
 * Keeps each player's money, skill count and board position for the in-game scene. It also runs
 * the scene's arrival, toast and HUD-money sequences. Player's action methods first update local
 * state, such as play money, joy or the current block, and then raise a matching event whose
 * handler returns a util.Synchronizer. Every money change goes through AddPlayMoney, which
 * rebuilds the balance from a caller-supplied "before" value and moves any shortfall into joy. At
 * game start, PlayHudMoneyAnimation runs PrePlayHUDAnimation for each player and waits on the
 * shared _checkAnimationCount. PlayJoyAnimation then starts PostPlayHUDAnimation for each player.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using GodLib;

#pragma warning disable 0618

/// <summary>
/// 인게임 메인 로직
/// </summary>
public partial class ingame_main : MonoBehaviour
{
    /// <summary>
    /// 내부적으로 사용할 플레이어 클래스 
    /// </summary>
    public partial class Player
    {
        /// <summary>
        /// 장착 장비
        /// </summary>
        public USER_EQUIP_INFO EquipInfo { get { return _equipInfo; } }
        USER_EQUIP_INFO _equipInfo;
        /// <summary>
        /// 유저 정보
        /// </summary>
        public USER_INFO UserInfo { get { return _userInfo; } }
        USER_INFO _userInfo;
        /// <summary>
        /// 플레이 정보
        /// </summary>
        public USER_PLAY_INFO PlayInfo { get { return _playInfo; } }
        USER_PLAY_INFO _playInfo;
        /// <summary>
        /// 게임 기록
        /// </summary>
        public USER_GAME_RECORD GameRecord { get { return _gameRecord; } }
        USER_GAME_RECORD _gameRecord;

        /// <summary>
        /// Incremented by TakeSkillCard and decremented by RemoveSkillCard with no lower bound;
        /// SetSkillCount overwrites it directly to resynchronise.
        /// </summary>
        int _skillCount = 0;                                // 스킬 갯수
        /// <summary>
        /// Changed only through SetBuyoutCount in the code shown here; GetBuyoutCount just reads it
        /// back.
        /// </summary>
        int _buyoutCount = 0;                               // 빌딩 팔 수 있는 횟수

        Define.TEAM_TYPE _teamType;                         // 팀 타입

        /// <summary>
        /// Receives the negative remainder whenever AddPlayMoney pushes play money below zero, so
        /// joy can shrink through ordinary payments as well as through UpdateJoy.
        /// </summary>
        long _joyMoney = 0L;                                // 조이 금액
        public long JoyMoney                                // 조이
        {
            get { return _joyMoney; }
            set { _joyMoney = value; }
        }

        /// <summary>
        /// AddPlayMoney clamps this at zero, but GetMoneyFromJoy sets it without clamping.
        /// </summary>
        long _playMoney = 0L;                               // 플레이 금액
        public long PlayMoney
        {
            get { return _playMoney; }
            set { _playMoney = value; }
        }

        /// <summary>
        /// Like every msg* event here, a handler must be subscribed before the matching method
        /// runs; invoking an event with no subscriber throws NullReferenceException. With several
        /// subscribers, only the last handler's Synchronizer is returned.
        /// </summary>
        public event Func<object, object, double, long[], util.Synchronizer> msgPayToll;
        /// <summary>
        /// Debits this player and credits `to`, each starting from the caller's before values, then
        /// raises msgPayToll. Both AddPlayMoney calls raise msgUpdateMoney first. The array order
        /// is {payer before, payer after, receiver before, receiver after}. The payer's "after" is
        /// unclamped. With fBefore 100 and amount 300, fAfter is -200, while play money becomes 0
        /// and joy drops by 200. discountValue is only passed through.
        /// </summary>
        public util.Synchronizer PayToll(Player to, long fBefore, long tBefore, long amount, double discountValue)
        {
            long fAfter;
            AddPlayMoney(out fAfter, fBefore, -amount);
            long tAfter;
            to.AddPlayMoney(out tAfter, tBefore, amount);
            long[] moneys = { fBefore, fAfter, tBefore, tAfter };

            return msgPayToll(this, to, discountValue, moneys);
        }

        /// <summary>
        /// -1 until the first OverwriteCurrentBlock call with a different id.
        /// </summary>
        int _curBlock = -1;
        public int CurrentBlockId() { return _curBlock; }   // 현재 블럭 R,C 프로퍼티 제공하지 않는 이유, Teleport시 불확실성 때문에 값을 리턴
        /// <summary>
        /// Does nothing when v equals the current block. Otherwise the prison check must run before
        /// _curBlock is replaced, because it inspects the block being left.
        /// </summary>
        public void OverwriteCurrentBlock(int v)            // 데이터 동기화를 위한 이동 시그널
        {
            if (_curBlock != v)
            {
                // Only on maps whose mapAbilityID is 3: leaving a prison block restores the
                // character's look. A 2D character gets unit scale back, and a 3D character's mesh
                // is un-flipped using its SrcScale.
                if (_main.MapLogicInfo.mapAbilityID == 3)
                {
                    if (_main.GetBlock(_curBlock).BlockType() == Block.Type.BT_PRISON)
                    {
                        var pl = _main.Characters[AccountId()];
                        ingame_character ic = _main.GetIngameCharacter(AccountId());
                        if(ic.Use3D == false)
                        {
                            pl.transform.localScale = new Vector3(1, 1, 1);
                        }
                        else
                        {
                            GameObject goBody = util.Find(pl, "render_object");
                            util.FlipMesh(goBody, false, ic.SrcScale);
                        }
                    }
                }
                _curBlock = v;
            }
        }

        ingame_main _main;
        //
        // 정보
        //
        BUFF_INFO _buffInfo = new BUFF_INFO();               // 비 사용
        int _enableSecondDiceState = -1;                    // 세컨 주사위 활성화 상태 - 활성화 true, 비 활성화 false, Nothing -1
        int _diceControlBuffValue;                          // 주사위 버프 (numeric type)
        bool _doubleDiceAtFirstTurn;
        int _activeCharmCount;
        int _increseTollByCharmBlockCount;

        int _prisonRemainedCount;                           // 감옥에 갇혀있는 시간
        int _prisonCheckCount;                              // 갇힘, 체크

        public event Func<object, int, int, util.Synchronizer> msgMoveForward;
        /// <summary>
        /// 캐릭터를 전달받은 값만큼 이동
        /// </summary>        
        /// <param name="v"> 이동할 블럭 id</param>
        /// <param name="step"> 몇 칸 이동인지</param>
        /// <param name="causeType"> 이동 원인</param>
        /// <returns> util.Synchronizer </returns>
        public util.Synchronizer MoveForward(int v, int step, int causeType)
        {
            // The logical position is updated before the event fires, so handlers that call
            // CurrentBlockId already see the destination block.
            OverwriteCurrentBlock(v);
            return msgMoveForward(this, step, causeType);
        }

        public event Func<object, int, int, util.Synchronizer> msgMoveBackward;
        /// <summary>
        /// 캐릭터를 전달 받은 블럭으로 뒤로 이동 시키는 함수
        /// </summary>
        /// <param name="v"> 이동할 블럭의 id</param>
        /// <param name="step"> 몇 칸 이동인지</param>
        /// <param name="causeType"> 이동 원인</param>
        /// <returns></returns>
        public util.Synchronizer MoveBackward(int v, int step, int causeType)
        {
            // The position is updated before notifying, as in MoveForward; the step count and
            // cause are only forwarded.
            OverwriteCurrentBlock(v);
            return msgMoveBackward(this, step, causeType);
        }

        public event Func<object, int, int, bool, util.Synchronizer> msgTakeSkillCard;
        public event Func<object, int, int, util.Synchronizer> msgTakeSkillCardByInfinity;
        /// <summary>
        /// 스킬 획득 (인피니티 스킬인지)
        /// </summary>        
        /// <param name="skillId"> 스킬 id </param>
        /// <param name="enchantAbilityId"> 인챈트 id</param>
        /// <param name="useSkillWhenDraw"> 스킬을 꺼낸 순간 사용할 여부</param>
        /// <param name="isInfinitySkill"> 인피니티 스킬 여부</param>
        /// <returns> util.Synchronizer </returns>
        public util.Synchronizer TakeSkillCard(int skillId, int enchantAbilityId, bool useSkillWhenDraw, bool isInfinitySkill)
        {
            // The count rises before dispatch on both paths. The infinity path does not forward
            // useSkillWhenDraw.
            ++_skillCount;

            if (isInfinitySkill)
            {
                return msgTakeSkillCardByInfinity(this, skillId, enchantAbilityId);
            }
            else
            {
                return msgTakeSkillCard(this, skillId, enchantAbilityId, useSkillWhenDraw);
            }
        }

        public event Func<object, int, util.Synchronizer> msgRemoveSkillCard;
        public util.Synchronizer RemoveSkillCard(int skillIdx)
        {
            // No check that a card was held, so an unmatched call can drive the count below zero
            // until SetSkillCount corrects it.
            --_skillCount;
            return msgRemoveSkillCard(this, skillIdx);
        }

        /// <summary>
        /// 스킬 갯수
        /// </summary>
        public int SkillCount()
        {
            return _skillCount;
        }
        public void SetSkillCount(int c)
        {
            _skillCount = c;
        }

        /// <summary>
        /// buyoutCount
        /// </summary>
        public int GetBuyoutCount()
        {
            return _buyoutCount;
        }
        public void SetBuyoutCount(int c)
        {
            _buyoutCount = c;
        }

        /// <summary>
        /// LostTurn, GetTurn and PauseTurn change no Player state; they only raise their events.
        /// </summary>
        public event Func<object, util.Synchronizer> msgLostTurn;
        /// <summary>
        /// 차례 잃음
        /// </summary>
        /// <returns></returns>
        public util.Synchronizer LostTurn()
        {
            return msgLostTurn(this);
        }

        public event Func<object, util.Synchronizer> msgGetTurn;
        /// <summary>
        /// 차례 획득
        /// </summary>
        /// <returns></returns>
        public util.Synchronizer GetTurn()
        {
            return msgGetTurn(this);
        }

        public event Func<object, bool, util.Synchronizer> msgPauseTurn;
        public util.Synchronizer PauseTurn(bool bIs)
        {
            return msgPauseTurn(this, bIs);
        }

        /// <summary>
        /// 팀 타입 
        /// </summary>
        public Define.TEAM_TYPE TeamType
        {
            get { return _teamType; }
            set { _teamType = value; }
        }

        public event Func<object, long, long, util.Synchronizer> msgGetReward;
        /// <summary>
        /// The amount is applied with its sign by AddPlayMoney; the handler receives before and the
        /// unclamped after.
        /// </summary>
        public util.Synchronizer GetReward(long before, long amount)
        {
            long after;
            AddPlayMoney(out after, before, amount);
            return msgGetReward(this, before, after);
        }

        public event Func<object, long, long, util.Synchronizer> msgGetMoneyFromBank;
        /// <summary>
        /// Same flow as GetReward, but raises msgGetMoneyFromBank.
        /// </summary>
        public util.Synchronizer GetMoneyFromBank(long before, long amount)
        {
            long after;
            AddPlayMoney(out after, before, amount);
            return msgGetMoneyFromBank(this, before, after);
        }

        public event Func<object, long, long, util.Synchronizer> msgUseLoan;
        /// <summary>
        /// Sets play money to before + amount without the zero clamp and reports it through
        /// msgGetMoneyFromBank. In non-free play types, the amount is also taken from joy. For
        /// example, with before 0, amount 500 and joy 2000, play money becomes 500, joy becomes
        /// 1500, and msgUpdateMoney gets (500, -500, true). In free play types, joy is untouched
        /// and the joy delta is 0.
        /// </summary>
        public util.Synchronizer GetMoneyFromJoy(long before, long amount)
        {
            util.Unused(msgUseLoan);
            _playMoney = before;
            _playMoney += amount;
            long after = _playMoney;
            if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == true)
            {
                msgUpdateMoney(this, amount, 0, true);
            }
            else
            {
                long before_joy = JoyMoney;
                JoyMoney -= amount;
                msgUpdateMoney(this, amount, JoyMoney - before_joy, true);
            }

            return msgGetMoneyFromBank(this, before, after);
        }

        public event Func<object, long, long, util.Synchronizer> msgSendMoneyToMoneyBox;
        /// <summary>
        /// Adds the amount as given, so the caller chooses its sign; handlers receive before and
        /// the unclamped after.
        /// </summary>
        public util.Synchronizer SendMoneyToMoneyBox(long before, long amount)
        {
            long after;
            AddPlayMoney(out after, before, amount);
            return msgSendMoneyToMoneyBox(this, before, after);
        }
        public event Func<object, long, long, util.Synchronizer> msgPayPrisonBreakCharge;
        /// <summary>
        /// The charge is added exactly as passed, so the sign rests with the caller; the flow
        /// matches SendMoneyToMoneyBox.
        /// </summary>
        public util.Synchronizer PayPrisonBreakCharge(long before, long amount)
        {
            long after;
            AddPlayMoney(out after, before, amount);
            return msgPayPrisonBreakCharge(this, before, after);
        }

        /// <summary>
        /// Plain flag; this code only stores it together with BankruptCause and BankruptCauseID.
        /// </summary>
        bool _bankruptcy = false;             // 파산
        public bool Bankruptcy { get { return _bankruptcy; } set { _bankruptcy = value; } }
        /// <summary>
        /// 왜 파산했는지
        /// </summary>
        public int BankruptCause { get; set; }
        /// <summary>
        /// 왜 파산했는지, 에 대한 id
        /// </summary>
        public int BankruptCauseID { get; set; }

        public event Func<object, long, long, bool, util.Synchronizer> msgUpdateMoney;
        /// <summary>
        /// 돈이 추가됨에 따른 UI 값 변경
        /// </summary>        
        /// <param name="after"> 변경된 값</param>
        /// <param name="before"> 변경 전 값</param>
        /// <param name="amount"> 추가된 금액</param>
        /// <param name="joyFirst"> 조이부터 차감 여부</param>
        /// <returns> util.Synchronizer </returns>
        public util.Synchronizer AddPlayMoney(out long after, long before, long amount, bool joyFirst = false)
        {
            _playMoney = before;
            _playMoney += amount;
            after = _playMoney;

            // Joy is snapshotted so the event can report only the change this call made.
            long before_joy = JoyMoney;
            if (_playMoney < 0)
            {
                JoyMoney += _playMoney;
                _playMoney = 0;
            }

            // joyFirst is only forwarded to the handler; the deduction order here is always play
            // money first, then joy.
            return msgUpdateMoney(this, amount, JoyMoney - before_joy, joyFirst);
        }

        public event Func<object, long, util.Synchronizer> msgUpdateJoy;
        /// <summary>
        /// Changes joy alone; play money is not touched.
        /// </summary>
        public util.Synchronizer UpdateJoy(long amount)
        {
            JoyMoney += amount;
            return msgUpdateJoy(this, amount);
        }


        /// <summary>
        /// The payer pays from joy, while the receiver is credited through AddPlayMoney. In the
        /// array, the second slot is the payer's joy after the deduction, not play money. fBefore
        /// passes through unchanged because the payer's play money is never modified.
        /// </summary>
        public util.Synchronizer UpdateJoyMoveMoney(Player to, long fBefore, long tBefore, long amount)
        {
            UpdateJoy(-amount);

            // Read after UpdateJoy so that it holds the post-deduction joy.
            long fBefore_joy = JoyMoney;
            long tAfter;
            to.AddPlayMoney(out tAfter, tBefore, amount);
            long[] moneys = { fBefore, fBefore_joy, tBefore, tAfter };

            return msgMoveMoney(this, to, moneys);
        }

        public event Func<object, object, long[], util.Synchronizer> msgMoveMoney;                     // 돈 이동
        /// <summary>
        /// The same debit and credit sequence as PayToll, without a discount, reported through
        /// msgMoveMoney in the same array layout.
        /// </summary>
        public util.Synchronizer MoveMoney(Player to, long fBefore, long tBefore, long amount)
        {
            long fAfter;
            AddPlayMoney(out fAfter, fBefore, -amount);
            long tAfter;
            to.AddPlayMoney(out tAfter, tBefore, amount);
            long[] moneys = { fBefore, fAfter, tBefore, tAfter };

            return msgMoveMoney(this, to, moneys);
        }
    }

    /// <summary>
    /// Runs after a player's move ends. The camera zoom-out happens only for the local player's own
    /// move, outside observer mode, when no toll UI or block-info popup is open and the zoom was
    /// not suppressed. The arrival effects then run for every player.
    /// </summary>
    public IEnumerator PostProcessForMove(long playerID)
    {
        if ((GameGlobal.Instance().isObserverMode == false) && IsShowBlockTollUI == false && IsShowBlockInfoPopup == false && _isIgnoreCameraZoom == false && CurrentMyPlayerID == playerID)
        {
            // The dice-toll overlay is hidden during the zoom-out and shown again afterwards, but
            // only if it was visible before.
            bool isShowDiceNumber = IsShowBlockTollUIByDice;
            if (isShowDiceNumber == true)
            {
                ShowBlockTollUIByDice(false);
            }

            // Tracing stops before zooming out so the camera does not keep following the character
            // during the zoom; the target is cleared once the zoom ends.
            _cameraControl._traceTarget = false;
            
            yield return StartCoroutine(_cameraControl.ZommOut(0.3f));
            _cameraControl._targetObj = null;
            UIBtnToggleTolls.isEnabled = true;

            IsEnablePopupBlockInfo = true;

            if (isShowDiceNumber == true)
            {
                ShowBlockTollUIByDice(true);
            }
        }

        // Reset on every call, so a zoom suppression covers only one move.
        _isIgnoreCameraZoom = false;

        var pl = _players[playerID];

        // Uses the block already stored by OverwriteCurrentBlock. The drop-item check and
        // character animation run as separate coroutines and are not awaited; the block animation
        // runs immediately.
        StartCoroutine(CheckDropItemAtArriveBlock(playerID, pl.CurrentBlockId()));

        StartCoroutine(PlayCharAnimationAtArriveBlock(playerID, pl.CurrentBlockId()));
        PlayBlockAnimationAtArriveBlock(playerID, pl.CurrentBlockId());

        // In story mode, the block type picks the script: gold cow, resort, or generic arrival.
        // The last argument is the AI's equip id, or 0 when the mover is the local player.
        if (StorymodeManager.Instance._isPlaying == true)
        {
            if (GetBlock(pl.CurrentBlockId()).BlockType() == Block.Type.BT_GOLD_COW)
            {
                int a = StorymodeManager.Instance.GetAiUserEquipID(playerID);
                if (CurrentMyPlayerID == playerID)
                    a = 0;
                StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.GOLD_COW, a);
            }
            else if (GetBlock(pl.CurrentBlockId()).BlockType() == Block.Type.BT_RESORT)
            {
                int a = StorymodeManager.Instance.GetAiUserEquipID(playerID);
                if (CurrentMyPlayerID == playerID)
                    a = 0;
                StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.ARRIVE_RESORT, a);
            }
            else
            {
                int a = StorymodeManager.Instance.GetAiUserEquipID(playerID);
                if (CurrentMyPlayerID == playerID)
                    a = 0;
                StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.ARRIVE_BLOCK, a, GetBlock(pl.CurrentBlockId()).BlockType());
            }
        }
    }

    /// <summary>
    /// Plays the arrival reaction for the given block type. The whole switch is skipped while the
    /// block carries an ice barrier buff.
    /// </summary>
    public void PlayBlockAnimationAtArriveBlock(long playerID, int blockID)
    {
        var block = GetBlock(blockID);
        if(block.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_ICE_BARRIER) == null)  //비활성화 된 상태에서는 동작하지 않음.
        {
            switch (block.BlockType())
            {
                case Block.Type.BT_REGION_BUFF:
                    GameObject goTarget = GetRegion(blockID);
                    // The dolphin plays one random idle, and the looping idle is queued after it;
                    // blocks without the child are skipped.
                    var animator = util.Find(goTarget, "block_ani/DOLPHIN");
                    if(animator != null)
                    {
                        animator.GetComponent<Animation>().Play("ingame_summer_event_dolphin_idle_random");
                        animator.GetComponent<Animation>().PlayQueued("ingame_summer_event_dolphin_idle");
                    }
                    break;
                case Block.Type.BT_SELECT_TELEPORT:
                    GameObject gObj = GetRegion(blockID);

                    // Both the scene-wide superplay effect and the block's own superplay effect
                    // are turned off when a select-teleport block is reached.
                    if (_goSuperPlayEffect != null)
                    {
                        StartCoroutine(util.DelayDeactiveByEffectAlive(_goSuperPlayEffect, false));
                    }

                    GameObject goEffect6 = util.Find(gObj, "block_ani/eff_champion_superplay_on");
                    if (goEffect6 != null)
                    {
                        goEffect6.SetActive(false);
                        StartCoroutine(util.DelayDeactiveByEffectAlive(goEffect6, false));
                    }
                    break;
                case Block.Type.BT_BLIZZARD:
                    // The blizzard alert is shown only when the arriving player is the one whose
                    // turn it is.
                    if(playerID == _turnControl.CurrentTurnUserId())
                    {
                        GetCharAlert(playerID).OnShowAlert("INGAME_STATUS_ALERT_BLIZZARD", 2.0f, 0);
                    }
                    break;
                case Block.Type.BT_BUFF_BLOCK:
                    SoundManager.instance.Play(new SoundInfo
                    {
                        soundName = "Sound/FX_Lostcity_TollUp",
                        isBGM = false
                    });

                    ShowCommonToast("lostcity_map_ability_name_1", "lostcity_map_ability_desc_1");

                    GameObject goRegion = GetRegion(blockID);

                    // The start effect is instantiated under block_ani only when the lookup
                    // returns null, and is otherwise reused.
                    Transform tf = util.FindChildRecursive(goRegion.transform, "block_ani/eff_lostcity_burf_start");
                    if (tf == null)
                    {
                        GameObject goEffect = util.AddChild(util.Find(goRegion, "block_ani"), ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_lostcity_burf_start"));
                        goEffect.name = "eff_lostcity_burf_start";
                        goEffect.SetActive(false);

                        tf = goEffect.transform;
                    }

                    // Held false until the effect finishes, so other code can wait on this flag
                    // for the lost-city buff effect.
                    _isFinishArriveRandomBlockEffect = false;

                    StartCoroutine(util.DelayDeactiveByEffectAlive(tf.gameObject, delegate ()
                    {
                        _isFinishArriveRandomBlockEffect = true;
                    }, false));
                    break;
                case Block.Type.BT_RESORT:
                    // When the map keeps resort grades and the resort has an owner, it is raised
                    // one grade, capped at MaxGrade. For example, with MaxGrade 3, grade 1 becomes
                    // 2 and grade 3 stays 3.
                    if (MapLogicInfo.useKeepGradeResort == 1 && block.Owner != -1)
                    {
                        int grade = block.Grade() + 1;
                        if (grade >= block.MaxGrade())
                        {
                            grade = block.MaxGrade();
                        }
                        _blockControl.RecvGetResort(block.Owner, block.Id(), grade);
                    }

                    break;
                case Block.Type.BT_RESERVE_MOVE_BLOCK:
                    GameObject goTargetReserveMoveBlock = GetRegion(blockID);

                    // The balloon plays its entry animation and then its queued idle; a missing
                    // balloon or Animation component is skipped.
                    var balloon = util.Find(goTargetReserveMoveBlock, "block_ani/HOT_AIR_BALLOON");
                    if (balloon != null)
                    {
                        var ani = balloon.GetComponent<Animation>();
                        if(ani != null)
                        {
                            ani.Play("ingame_adventure_balloon_in");
                            ani.PlayQueued("ingame_adventure_balloon_idle");
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the crystal animation reports done, then shows the blizzard toast
    /// and waits for the blizzard effect to deactivate.
    /// </summary>
    IEnumerator ProcessBlizzardEffect()
    {
        while(_isFinishCrystalAnimation == false)
        {
            yield return null;
        }

        ShowCommonToast("icecity_map_name_2", "icecity_map_ability_2");

        yield return StartCoroutine(util.DelayDeactiveByEffectAlive(_goBlizzardEffect, false));
    }


    /// <summary>
    /// 공통 토스트 팝업 표시
    /// </summary>
    /// <param name="titleKey">타이틀에 해당하는 id(s~)</param>
    /// <param name="descKey">설명에 해당하는 id(s~)</param>
    /// <param name="showTime">토스트 팝업 보여지는 시간</param>
    public void ShowCommonToast(string titleKey, string descKey, float showTime = 2f)
    {
        // The toast is dropped rather than queued while any in-game popup is open.
        if(InGamePopupManager.CurPopupObject != null)
            return;

        // Both keys are resolved through StringManager before the shared coroutine runs.
        // ShowCommonToastString skips this lookup and the popup check.
        Dictionary<string, string> commonToastEvent = new Dictionary<string, string>();
        commonToastEvent.Add("title", StringManager.Instance().GetString(titleKey, null));
        commonToastEvent.Add("desc", StringManager.Instance().GetString(descKey, null));

        StartCoroutine(coShowCommonToast(commonToastEvent, showTime));
    }
    /// <summary>
    /// 공통 토스트 팝업 표시
    /// </summary>
    /// <param name="titleString">타이틀에 해당하는 텍스트</param>
    /// <param name="descString">설명에 해당하는 텍스트</param>
    /// <param name="showTime">토스트 팝업 보여지는 시간</param>
    public void ShowCommonToastString(string titleString, string descString, float showTime = 2f)
    {
        Dictionary<string, string> commonToastEvent = new Dictionary<string, string>();
        commonToastEvent.Add("title", titleString);
        commonToastEvent.Add("desc", descString);

        StartCoroutine(coShowCommonToast(commonToastEvent, showTime));
    }
    /// <summary>
    /// 공통 토스트 팝업 표시
    /// </summary>
    /// <param name="commonToastEvent">타이틀과 설명 텍스트 정보</param>
    /// <param name="showTime">토스트 팝업 보여지는 시간</param>
    /// <returns></returns>
    IEnumerator coShowCommonToast(Dictionary<string, string> commonToastEvent, float showTime = 2f)
    {
        //맵기술 알림창이 보여질 경우 대기
        if (_goMapAbilityToastPopup != null && _goMapAbilityToastPopup.activeSelf == true)
        {
            // A single fixed wait, not a poll, so a map-ability toast that is still showing after
            // 1.8 seconds will overlap this one.
            yield return new WaitForSeconds(1.8f);
        }

        //번짐 알림창이 보여질 경우 무조건 Off
        if(_goSelectColorfulBlock != null && _goSelectColorfulBlock.activeSelf == true)
        {
            // The colorful-block selection is forced off so it cannot sit under the toast.
            popup_select_colorful_block colorfulBlock = util.GetOrAddComponent<popup_select_colorful_block>(_goSelectColorfulBlock);
            colorfulBlock.AllOff();
        }

        // Without a "main" child, nothing is shown, and the coroutine just ends.
        GameObject goMain = util.Find(_goCommonToastPopup, "main");
        if (goMain != null)
        {
            util.Find(goMain, "text_title").GetComponent<UILabel>().text = commonToastEvent["title"];
            GameObject goIcon = util.Find(goMain, "text_sub/Sprite");
            if (goIcon != null)
            {
                // The optional icon next to the description is always hidden for common toasts.
                goIcon.SetActive(false);
            }
            util.Find(goMain, "text_sub").GetComponent<UILabel>().text = commonToastEvent["desc"];
            _goCommonToastPopup.SetActive(true);

            goMain.GetComponent<Animation>().Play("ingame_alert_in");

            // The toast stays up for showTime seconds before the out animation starts; the default
            // is 2 seconds.
            yield return new WaitForSeconds(showTime);

            goMain.GetComponent<Animation>().Play("ingame_alert_out");
        }

        yield return null;
    }




    /// <summary>
    /// Waits for the crystal opening animation, then picks the idle state. A stored stack count is
    /// consumed and reset to -1. For example, 2 plays "anim_icecity_crystal_tier2" and then the
    /// queued "anim_icecity_crystal_idle_tier2"; with no count, the plain idle plays.
    /// </summary>
    IEnumerator ResetCrystal()
    {
        Animation crystalAnimationComp = util.GetComponent<Animation>(_goBuffCrystal, "ani");
        if (crystalAnimationComp != null)
        {
            yield return StartCoroutine(util.WaitAnimation(crystalAnimationComp, "anim_icecity_crystal_opening"));

            if(_continueDataStackBuffCount != -1)
            {
                crystalAnimationComp.Play(string.Format("anim_icecity_crystal_tier{0}", _continueDataStackBuffCount));
                crystalAnimationComp.PlayQueued(string.Format("anim_icecity_crystal_idle_tier{0}", _continueDataStackBuffCount));
                _continueDataStackBuffCount = -1;
            }
            else
            {
                crystalAnimationComp.Play("anim_icecity_crystal_idle");
            }

            // The description is shown for 2 seconds, once per flag. Each showing increments a
            // persistent PlayerPrefs counter.
            if (_isShowCrystalBuffDesc == true)
            {
                _isShowCrystalBuffDesc = false;
                int viewCount = PlayerPrefs.GetInt("SHOW_CRYSTAL_DESC_COUNT", 0);
                viewCount++;
                PlayerPrefs.SetInt("SHOW_CRYSTAL_DESC_COUNT", viewCount);
                _goCrystalBuffDesc.SetActive(true);
                yield return new WaitForSeconds(2f);
                _goCrystalBuffDesc.SetActive(false);
            }
        }
    }

    private void ShowCharmActiveToast(int charmId)
    {
        var charmData = DataManager.instance.GetCharmData(charmId);
        // Charms with no data, or with a groupID of 0 or less, show no toast.
        if (charmData != null && charmData.groupID > 0)
        {
            ShowCommonToast(charmData.stringTitleIndex, charmData.stringDescIndex);
        }
    }

    /// <summary>
    /// Animates one player's HUD as the starting money is placed. In paid modes, the joy label
    /// counts down from JoyMoney + roomGameStart to JoyMoney while play money counts up from 0 to
    /// roomGameStart. For example, with joy 9000 and start 1000, joy shows 10000 then 9000, and
    /// play money shows 0 then 1000.
    /// </summary>
    public IEnumerator PrePlayHUDAnimation(Player pl)
    {
        var gp = GetPlayInfo(pl.AccountId());

        UILabel playMoneyLabel = util.Find(gp.HUD, "main/txt_money", true).gameObject.GetComponent<UILabel>();

        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
        {
            UILabel joyMoneyLabel = util.FindChildRecursive(gp.HUD.transform, "move_txt_joy").gameObject.GetComponent<UILabel>();
            long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;
            joyMoneyLabel.text = StringManager.Instance().GetStringFromMoney(pl.JoyMoney + startJoy);
            // HUD indices 0 and 1 use the bottom animation set; higher indices use the top set.
            if (GetHUDIndex(pl.AccountId()) < 2)
            {
                yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_in"));
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_top_move_joy_in"));
            }
            if (CurrentMyPlayerID == pl.AccountId())
            {
                SoundManager.instance.PlayEffectLoopSound("FX_Money_Up");
            }
            // The joy countdown is not awaited; the play-money count-up is awaited and sets how
            // long this coroutine runs.
            StartCoroutine(util.ChangeNumberLabel(joyMoneyLabel, pl.JoyMoney + startJoy, pl.JoyMoney));
            yield return StartCoroutine(util.ChangeNumberLabel(playMoneyLabel, 0, startJoy));

            if (CurrentMyPlayerID == pl.AccountId())
            {
                SoundManager.instance.StopEffectLoopSound("FX_Money_Up");
            }
        }
        else
        {
            if(CurrentMyPlayerID == pl.AccountId())
            {
                SoundManager.instance.PlayEffectLoopSound("FX_Money_Up");
            }

            long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;
            yield return StartCoroutine(util.ChangeNumberLabel(playMoneyLabel, 0, startJoy));

            if (CurrentMyPlayerID == pl.AccountId())
            {
                SoundManager.instance.StopEffectLoopSound("FX_Money_Up");
            }
        }
        // Reported back to PlayHudMoneyAnimation, which waits until this count reaches the number
        // of players.
        _checkAnimationCount++;
    }

    /// <summary>
    /// Plays the move-joy out animation in paid modes. It then records roomGameStart as the money
    /// currently displayed, so later HUD updates begin from that value.
    /// </summary>
    public IEnumerator PostPlayHUDAnimation(Player pl)
    {
        var gp = GetPlayInfo(pl.AccountId());

        long startJoy = GameGlobal.Instance().RoomInfo.roomGameStart;
        if (PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
        {
            if (GetHUDIndex(pl.AccountId()) < 2)
            {
                yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_bottom_move_joy_out"));
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(gp.HUD.GetComponent<Animation>(), "ingame_hud_top_move_joy_out"));
            }
        }

        gp.CurPlayMoneyOnHud = startJoy;
        _checkAnimationCount++;
    }

    /// <summary>
    /// Runs the start-of-game money sequence. First it sets up the money alert or the free-play
    /// turn label. Then it runs each player's HUD count-up in parallel and highlights the
    /// lowest-joy player. Finally it hands off to PlayJoyAnimation.
    /// </summary>
    IEnumerator PlayHudMoneyAnimation()
    {
        bool isFreePlay = PlayTypeHelper.Instance().IsPlayTypeFree((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

        if (isFreePlay == false)
        {
            _goGameMoneyAlert.SetActive(true);

            UITable uiTableTurn = util.GetComponent<UITable>(_goTurnMoneyInfo, "txt_type_default");

            Define.PLAY_TYPE roomPlayType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;

            MojitoLocalize mojitoLocalizeTurnMoneyTag = util.GetComponent<MojitoLocalize>(_goTurnMoneyInfo, "txt_type_default/txt_time");
            // Guild matches use their own turn-money caption; story mode overrides it and hides
            // the number.
            if (PlayTypeHelper.Instance().IsGuildMatch(roomPlayType) &&
                mojitoLocalizeTurnMoneyTag != null)
            {
                mojitoLocalizeTurnMoneyTag.SetText(StringManager.Instance().GetString("b1263"));
            }

            if (StorymodeManager.Instance._isPlaying == true)
            {
                GameObject goTxtNum = util.Find(_goTurnMoneyInfo, "txt_type_default/txt_num");
                if (goTxtNum != null)
                {
                    goTxtNum.SetActive(false);
                }
                if (mojitoLocalizeTurnMoneyTag != null)
                {
                    mojitoLocalizeTurnMoneyTag.SetText(StringManager.Instance().GetString("s3381"));
                }
            }
            else
            {
                UILabel uiLabelTurnMoney = util.GetComponent<UILabel>(_goTurnMoneyInfo, "txt_type_default/txt_num");
                if (uiLabelTurnMoney != null)
                {
                    uiLabelTurnMoney.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().RoomInfo.roomGameMoney);
                }
            }

            if (uiTableTurn != null)
            {
                uiTableTurn.Reposition();
            }

            UILabel uiLabelStartMoneyAlert = util.GetComponent<UILabel>(_goGameMoneyAlert, "start_joy/txt_start_joy_num");
            if (uiLabelStartMoneyAlert != null)
            {
                uiLabelStartMoneyAlert.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().RoomInfo.roomGameStart);
            }

            UILabel uiLabelGameMoneyAlert = util.GetComponent<UILabel>(_goGameMoneyAlert, "game_joy/txt_start_joy_num");
            if (uiLabelGameMoneyAlert != null)
            {
                uiLabelGameMoneyAlert.text = StringManager.Instance().GetStringFromMoney(GameGlobal.Instance().RoomInfo.roomGameMoney);
            }

            yield return StartCoroutine(util.WaitAnimation(_goGameMoneyAlert.GetComponent<Animation>(), "ingame_ui_game_joy_alert_1"));
        }
        else
        {
            if (_goTurnMoneyInfo != null)
            {
                _goTurnMoneyInfo.SetActive(true);

                GameObject goTxtNum = util.Find(_goTurnMoneyInfo, "txt_type_default/txt_num");
                if (goTxtNum != null)
                {
                    goTxtNum.SetActive(false);
                }

                UITable uiTableTurn = util.GetComponent<UITable>(_goTurnMoneyInfo, "txt_type_default");
                Define.PLAY_TYPE roomPlayType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;

                MojitoLocalize mojitoLocalizeTurnMoneyTag = util.GetComponent<MojitoLocalize>(_goTurnMoneyInfo, "txt_type_default/txt_time");

                if (StorymodeManager.Instance._isPlaying == true)
                {
                    if (mojitoLocalizeTurnMoneyTag != null)
                    {
                        mojitoLocalizeTurnMoneyTag.SetText(StringManager.Instance().GetString("s3381"));
                    }
                }
                else
                {
                    if (mojitoLocalizeTurnMoneyTag != null)
                    {
                        // The AI_2 check comes first, so it keeps its own caption even if that
                        // type also counts as free.
                        if (roomPlayType == Define.PLAY_TYPE.PLAY_TYPE_AI_2)
                        {
                            mojitoLocalizeTurnMoneyTag.SetText(StringManager.Instance().GetString("s3168"));
                        }
                        else if (PlayTypeHelper.Instance().IsPlayTypeFree(roomPlayType))
                        {
                            mojitoLocalizeTurnMoneyTag.SetText(StringManager.Instance().GetString("s3164"));
                        }
                    }
                }

                if (uiTableTurn != null)
                {
                    uiTableTurn.Reposition();
                }
            }
        }

        var iter = _players.GetEnumerator();
        // The pivot starts at Int64.MaxValue so the first player always replaces it. The strict <
        // keeps the first player found on ties, and the id stays -1 when there are no players.
        long pivotMoney = Int64.MaxValue;
        long lowestJoyPlayerId = -1;

        while (iter.MoveNext())
        {
            var pl = iter.Current.Value;

            if (pl.JoyMoney < pivotMoney)
            {
                pivotMoney = pl.JoyMoney;
                lowestJoyPlayerId = pl.AccountId();
            }

            // The HUD animations run in parallel. The wait below completes only if
            // _checkAnimationCount was zero when this sequence began.
            StartCoroutine(PrePlayHUDAnimation(pl));
        }
        while (_players.Count != _checkAnimationCount) yield return null;

        if (isFreePlay == false)
        {
            GamePlayer lowestPlayer = GetPlayInfo(lowestJoyPlayerId);
            if (lowestPlayer != null)
            {
                UILabel uiLabelLowestPlayerJoy = util.GetComponent<UILabel>(_goGameMoneyAlert, "game_joy/txt_user_joy_num");
                if (uiLabelLowestPlayerJoy != null)
                {
                    uiLabelLowestPlayerJoy.text = StringManager.Instance().GetStringFromMoney(pivotMoney);
                }

                if (GetHUDIndex(lowestJoyPlayerId) < 2)
                {
                    yield return StartCoroutine(util.WaitAnimation(lowestPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_joy_lowest_in"));
                }
                else
                {
                    yield return StartCoroutine(util.WaitAnimation(lowestPlayer.HUD.GetComponent<Animation>(), "ingame_hud_top_joy_lowest_in"));
                }
            }
            yield return StartCoroutine(util.WaitAnimation(_goGameMoneyAlert.GetComponent<Animation>(), "ingame_ui_game_joy_alert_2"));
        }


        // Not awaited, so alert step 3 runs while the lowest-player highlight is hidden and each
        // player's post animation starts.
        StartCoroutine(PlayJoyAnimation(isFreePlay, lowestJoyPlayerId));

        if (isFreePlay == false)
        {
            yield return StartCoroutine(util.WaitAnimation(_goGameMoneyAlert.GetComponent<Animation>(), "ingame_ui_game_joy_alert_3"));
            // The final alert step is started without waiting, and the turn-money info is shown at
            // the same time.
            StartCoroutine(util.WaitAnimation(_goGameMoneyAlert.GetComponent<Animation>(), "ingame_ui_game_joy_alert_4"));
            _goTurnMoneyInfo.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the lowest-joy highlight in paid modes, then starts PostPlayHUDAnimation for each
    /// player without waiting for any of them.
    /// </summary>
    IEnumerator PlayJoyAnimation(bool isFreePlay, long lowestJoyPlayerId)
    {
        if (isFreePlay == false)
        {
            GamePlayer lowestPlayer = GetPlayInfo(lowestJoyPlayerId);
            if (lowestPlayer != null)
            {
                if (GetHUDIndex(lowestJoyPlayerId) < 2)
                {
                    yield return StartCoroutine(util.WaitAnimation(lowestPlayer.HUD.GetComponent<Animation>(), "ingame_hud_bottom_joy_lowest_out"));
                }
                else
                {
                    yield return StartCoroutine(util.WaitAnimation(lowestPlayer.HUD.GetComponent<Animation>(), "ingame_hud_top_joy_lowest_out"));
                }
            }
        }

        var iter = _players.GetEnumerator();
        while (iter.MoveNext())
        {
            var pl = iter.Current.Value;
            StartCoroutine(PostPlayHUDAnimation(pl));
        }
    }
}
