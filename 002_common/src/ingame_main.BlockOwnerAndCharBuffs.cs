/*
 * Runs the in-game scene's reactions to server packets: a block changing owner, buffs being added
 * to or removed from a character, a player going bankrupt, and the camera and UI setup before the
 * local player moves. ChangeBlockOwner and ProcessBankrupt raise _curDirectionPlayCount when they
 * start and lower it when they finish, and ProcessBankrupt also holds _isWaitProcessBankrupt for
 * its whole run. AddBuffToChar first calls RemoveBuffFromChar, so the player's one BUFF_INFO has
 * its old visuals undone before it is refilled. Effects are played through buffEffect_control
 * components on block regions, on players or on the shared particle root. Where a later step needs
 * the block's new state, the code waits on util.Synchronizer objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Define;

public partial class ingame_main : MonoBehaviour
{
    #region Coroutine Function

    /// <summary>
    /// Lights up a block that the player now owns without buying it. A trail effect runs from the
    /// player's current region to the target region, and the code waits for the trail to finish
    /// before starting the region's auto-get effect. The region is un-darkened first, so the effect
    /// plays on a lit block.
    /// </summary>
    public IEnumerator PlayAutoGetEffect(int blockId, long playerID)
    {
        var block = _blocks[blockId];
        var goRegion = GetRegion(blockId);
        var isDark = block.IsDark;
        // The block's IsDark flag is reset together with the visuals, so that later code (for
        // example the max-grade check in ChangeBlockOwner) sees the block as lit.
        if (isDark) { ChangeObjectDark(goRegion, false); block.IsDark = false; }

        var pl = GetPlayers()[playerID];
        // The trail starts at the region of the block the player currently stands on, not at the
        // character object itself.
        yield return StartCoroutine(StartTrailEffect(GetRegion(pl.CurrentBlockId()).transform.position, goRegion.transform.position, "Effect/Prefab/eff_champion_autoget_trail"));
        // The region effect is started but not awaited, so the caller resumes as soon as the trail
        // ends.
        StartCoroutine(goRegion.GetComponent<buffEffect_control>().StartBuffEffect("Effect/Prefab/ingame/eff_champion_autoget", 0, true, false, 0f, true));
    }

    /// <summary>
    /// Applies one P_GC_CHANGE_BLOCK_OWNER packet. It first plays an effect chosen by causeType,
    /// then updates the building and the ownership according to grade and the previous owner, and
    /// last refreshes the toll UI. A newOwnerID of -1 means the block loses its owner.
    /// </summary>
    public IEnumerator ChangeBlockOwner(P_GC_CHANGE_BLOCK_OWNER p)
    {
        // A shield that another player's action triggers automatically only plays the shield
        // effect on the block. It exits before the direction counter is raised and before any
        // ownership change.
        if (p.causeType == (int)BUFF_TYPE.BFT_SHIELD_AUTO_FROM_OTHER)
        {
            StartCoroutine(GetRegion(p.blockID).GetComponent<buffEffect_control>().StartBuffEffect("eff_goods_BlockShield", 0, true));
            yield break;
        }

        // Counts this direction as in progress. The method has no exit after this point other than
        // reaching the matching decrement at the end, so the coroutine must run to completion for
        // the count to fall back.
        ++_curDirectionPlayCount;

        int		blockId		= p.blockID;
        long	playerID	= p.newOwnerID;
        int		grade		= p.grade;

        Block block 		= _blocks[blockId];
        // The previous owner is captured before any assignment, because every later branch
        // compares against it.
        long fromOwner 		= block.Owner;

        if (playerID != -1)
        {
            // The owner is assigned right away only for an unowned block or a ghost block.
            // Takeovers of another player's block change ownership later, through ClearOwner
            // followed by SetOwnerAndGrade.
            if (fromOwner == -1 || block.IsGhost)
            {
                block.Owner = playerID;
                block.SetGrade(grade);
            }
        }

        // In story mode, the story script gets AI equip IDs for both the old owner and the new
        // owner. The local player is always passed as 0.
        if (StorymodeManager.Instance._isPlaying)
        {
            int fromAiID = StorymodeManager.Instance.GetAiUserEquipID(fromOwner);
            if (CurrentMyPlayerID == fromOwner)
                fromAiID = 0;

            int toAiID = StorymodeManager.Instance.GetAiUserEquipID(playerID);
            if (CurrentMyPlayerID == playerID)
                toAiID = 0;

            StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.OWN_BLOCK, fromAiID, toAiID);
        }
        else
        {
            // This uses the packet's playerID field, not newOwnerID.
            StartCoroutine(ShowEmotionBalloon(p.playerID, EMOTION_TYPE.ET_BUYOUT));   // 땅 구매 이모티콘
        }

        GamePlayer toGP 			= GetPlayInfo(playerID);
        buffEffect_control buffEff 	= GetRegion(blockId).GetComponent<buffEffect_control>();

        // During the before-skill phase, any cause other than -1 that is below 1000 plays the
        // plain auto-get effect, and this branch wins over all the specific skill branches below
        // it. AddBuffToChar applies the same test when it treats a cause type as a skill ID.
        if (CurTurnPhase == TURN_PHASE.BEFORE_SKILL_PHASE && p.causeType != -1 && p.causeType < 1000)
        {
            yield return StartCoroutine(PlayAutoGetEffect(blockId, playerID));
        }
        else if (p.causeType == (int)BUFF_TYPE.BFT_BLOCK_THEFT_HERO)
        {
            toGP.EnlargeBuffUI();
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_Robbery_3", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_SET_NEW_STRONG_POINT)
        {
            // 임시 건물 설치 완료
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_SetNewStrongPoint_2", 1, true));
            // Falls back to color index 1 when the new owner has no in-game character. The tint
            // goes to effect slot 1, which is the slot this branch just started.
            var colorIndex = 1;
            var igc = GetIngameCharacter(playerID);
            if (igc != null)
                colorIndex = igc.ColorIndex;
            ApplyTeamColor(buffEff.CurBuffEffect[1], colorIndex);
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_REMOTELY_CONQUEST)
        {
            // 원격 지배
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_RemotelyConquest_3", 1, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_EMERGENCE_PIRATE_KING)
        {
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_EmergencePirateKing_2", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_LETS_TRAVEL)
        {
            StartCoroutine(toGP.BuffEffectControl.StartBuffEffect("eff_skill_LetsTravel", 0, true));
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_target_block", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_LUCK_OF_ALL)
        {
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_LuckforAll", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_CITY_CONQUEST)
        {
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_City_Conquest", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_ALL_KILL)
        {
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_AllKill", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_INTERCEPT)      
        {
            // Intercept waits a fixed half second instead of waiting for the effect. The takeover
            // branch further down starts the same effect again and tints it.
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_Intercept_1", 0, false));
            yield return new WaitForSeconds(0.5f);
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_REVENGE)
        {
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_Revenge", 0, true));
        }
        else if (p.causeType == (int)BUFF_TYPE.BFT_UNDERATTACK_HERO || p.causeType == (int)BUFF_TYPE.BFT_UNDERATTACK_SUPPORT_HERO || p.causeType == (int)BUFF_TYPE.BFT_URUMIA)
        {
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_target_block", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_BLOOD_SUCKING)
        {
            // Records the target block before the first blood-sucking effect. The second part of
            // the effect plays after the ownership steps, near the end of the method.
            _bloodSuckingSkillTargetID = p.blockID;
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_BloodSucking_1", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_PUBLIC_EXECUTION)
        {
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_PublicExecution", 0, true));
        }
        else if (p.causeType == (int)BUFF_TYPE.BFT_MAGICAL_CHARDE)
        {
            // The magical charge effect plays on the new owner's character only when the block was
            // taken from the player whose turn it is.
            if (fromOwner == _turnControl.CurrentTurnUserId())
            {
                yield return StartCoroutine(GetPlayInfo(playerID).BuffEffectControl.StartBuffEffect("eff_skill_target_character", 0, true));
            }
        }
        else if (p.causeType == (int)BUFF_TYPE.BFT_CHAMPION_AUTOGET || p.causeType == (int)BUFF_TYPE.DICE_CONTROL_PURCHASE_BLOCK)
        {
            // Map ability IDs 6, 7 and 8, and every dice-control purchase, play only the auto-get
            // effect.
            if (MapLogicInfo.mapAbilityID == 6 || MapLogicInfo.mapAbilityID == 7
                || MapLogicInfo.mapAbilityID == 8 || p.causeType == (int)BUFF_TYPE.DICE_CONTROL_PURCHASE_BLOCK)
            {
                yield return StartCoroutine(PlayAutoGetEffect(blockId, playerID));
            }
            else if (MapLogicInfo.mapAbilityID == 9)
            {
                // On map abilities 9 and 10, _isFinishAutoGetBlockByCharmBlock is false only while
                // the auto-get effect runs, so code that checks it can tell when the effect has
                // finished.
                _isFinishAutoGetBlockByCharmBlock = false;
                yield return StartCoroutine(PlayAutoGetEffect(blockId, playerID));
                _isFinishAutoGetBlockByCharmBlock = true;
            }
            else if (MapLogicInfo.mapAbilityID == 10)
            {
                _isFinishAutoGetBlockByCharmBlock = false;
                yield return StartCoroutine(PlayAutoGetEffect(blockId, playerID));
                _isFinishAutoGetBlockByCharmBlock = true;
            }
            else if (MapLogicInfo.mapAbilityID == 11 || MapLogicInfo.mapAbilityID == 12)
            {
                // Map abilities 11 and 12 play the target-block marker first and then the auto-get
                // effect. Any other map plays only the marker.
                yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_target_block", 0, true));
                yield return StartCoroutine(PlayAutoGetEffect(blockId, playerID));
            }
            else
            {
                yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_target_block", 0, true));
            }
        }
        else if (p.causeType == (int)BUFF_TYPE.BFT_BUILD_ADD)
        {
            // An automatic building upgrade shows a conquered alert on the block for 2 seconds,
            // and an item alert on the new owner's HUD.
            GetBlockAlert(blockId).OnShowAlert("INGAME_STATUS_ALERT_CITY_CONQUERED", 2f);
            StartCoroutine(ShowStartItemAlert(toGP, (int)GOODS_INFLUENCE_TYPE.GIT_AUTO_BUILDING_UPGRADE));
        }
        else if (p.causeType == (int)CHARM_BUFF_REASON.AUTO_BUILDING_UPGRADE)
        {
            ShowCharmActiveToast((int)CHARM_BUFF_REASON.AUTO_BUILDING_UPGRADE);
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_target_block", 0, true));
        }
        else if (p.causeType == (int)SKILL_TYPE.ST_CRITICAL_HIT)
        {
            StartCoroutine(buffEff.StartBuffEffect("eff_skill_critical_hit_1", 0, true));
        }

        // 땅의 건물을 건설 시키자..
        if(grade > 0)
        {
            if (playerID == -1)
            {
                // A building block with no new owner plays the bankrupt-block direction in the
                // background.
                StartCoroutine(_blockControl.DirectionBankruptBlock(blockId));
            }
            // 유령도시인 경우..(건물 새로 지어주기)
            else if(block.IsGhost)  
            {
                // The ghost flag is cleared before the rebuild. The owner was already set near the
                // top of the method because the block was a ghost.
                block.IsGhost = false;
                
                var goRegion = GetRegion(blockId);
               
                Transform goBuilding;
                // 리조트는 별도 처리
                if( block.BlockType() == Block.Type.BT_RESORT)
                {
                    goBuilding = util.FindChildRecursive(goRegion.transform, "INGAME_OBJECT_BUILDING");
                    
                    util.Find(goBuilding.gameObject, "eff_ghost_start_looping").SetActive(false);
                    // The resort ghost plays its end-in animation, and then the code waits for the
                    // resort to be handed to the new owner at the packet's grade.
                    yield return StartCoroutine(util.WaitAnimation(goBuilding.gameObject.GetComponent<Animation>(), "ingame_object_building_vacation_ghost_end_in"));

                    var sync = _blockControl.RecvGetResort(playerID, block.Id(), grade);
                    yield return StartCoroutine(sync.Wait());
                }
                else
                {
                    block.Owner = playerID;
                    goBuilding = util.FindChildRecursive(goRegion.transform, "INGAME_OBJECT_BUILDING");
                    util.Find(goBuilding.gameObject, "eff_ghost_start_looping").SetActive(false);
                    yield return StartCoroutine(util.WaitAnimation(goBuilding.gameObject.GetComponent<Animation>(), "ingame_object_building_ghost_end_in"));

                    // The old landmark character is detached before Destroy because Unity destroys
                    // objects only at the end of the frame. Detaching it at once keeps it out of
                    // the building4 hierarchy that receives the new landmark.
                    var building4 = util.FindChildRecursive(goBuilding, "INGAME_OBJECT_BUILDING4_CHAR");
                    if (building4 != null)
                    {
                        building4.parent = null;
                        Destroy(building4.gameObject);
                    }

                    var igc = GetIngameCharacter(playerID);
                    string landMarkName = "INGAME_OBJECT_BUILDING4_CHAR_01";
                    // Uses the character's own landmark prefab when it names one, and otherwise
                    // the default landmark INGAME_OBJECT_BUILDING4_CHAR_01.
                    if (igc.LandMarkPrefab.Length > 0)
                        landMarkName = igc.LandMarkPrefab;
                    NGUITools.AddChild(util.FindChildRecursive(goBuilding, "building4").gameObject, ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", landMarkName)));

                    // A dark block darkens the rebuilt building again only when the block is at
                    // its maximum grade.
                    if (block.IsDark && block.Grade() == block.MaxGrade())
                        ChangeObjectDark(goBuilding.gameObject, true);
                }
                // This runs for both resort and normal buildings. It tints the building by the new
                // owner's slot, sets it fully opaque, and then plays the matching ghost end-out
                // animation.
                ApplyTeamColor(goBuilding.gameObject, toGP.SlotIndex, block.IsDark);
               
                ApplyObjectAlpha(goBuilding.gameObject, 1f);

                if (block.BlockType() == Block.Type.BT_RESORT)
                {
                    goBuilding.gameObject.GetComponent<Animation>().Play("ingame_object_building_vacation_ghost_end_out");
                }
                else
                {
                    goBuilding.gameObject.GetComponent<Animation>().Play("ingame_object_building_ghost_end_out");
                }

                // Includes inactive children. Each color selector gets the team or individual
                // palette according to the room's play type.
                BuildingColorSelector[] bcs = goBuilding.GetComponentsInChildren<BuildingColorSelector>(true);
                if (bcs != null)
                {
                    for (int i = 0; i < bcs.Length; i++)
                        bcs[i].ApplyTeamColor(PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType), toGP.SlotIndex);
                }
            }
            else if (fromOwner == -1)   // 점령되지 않은 땅
            {
                util.Synchronizer sync = null;
                if (block.BlockType() == Block.Type.BT_RESORT)
                {
                    sync = _blockControl.RecvGetResort(playerID, p.blockID, grade);
                }
                else
                {

                    sync = block.SetOwnerAndGrade(playerID, grade);
                }
                yield return StartCoroutine(sync.Wait());
            }
            // 타인의 땅..(인수)
            else if (fromOwner != playerID) 
            {
                // For an intercept takeover, the smoke particles of effect slot 0 take the new
                // owner's slot color from the individual palette or the team palette.
                if (p.causeType == (int)SKILL_TYPE.ST_INTERCEPT)  // 가로채우
                {
                    StartCoroutine(buffEff.StartBuffEffect("eff_skill_Intercept_1", 0, false));
                    var ps = buffEff.CurBuffEffect[0].transform.Find("smoke").gameObject.GetComponent<ParticleSystem>();
                    var main = ps.main;
                    if (!PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                        main.startColor = (Color)_characterColors[toGP.SlotIndex];
                    else
                        main.startColor = (Color)_characterColors_Team[toGP.SlotIndex];
                }
                util.Synchronizer sync = null;
                // The previous owner is cleared, and the code waits for that to finish before the
                // block is handed to the new owner.
                sync = block.ClearOwner();
                yield return StartCoroutine(sync.Wait());

                // 리조트인 경우는 커미션 처리
                if (block.BlockType() == Block.Type.BT_RESORT)
                {
                    // A resort is reassigned at the packet's grade, and the former owner's resort
                    // grade is recalculated. The returned sync is not awaited here, so the HUD
                    // animation below plays while it runs.
                    sync = _blockControl.RecvGetResort(playerID, block.Id(), grade);
                    _blockControl.CalcResortGrade(fromOwner);
                }
                else
                {
                    // If the block still reports a nonzero grade after clearing, that grade takes
                    // the place of the packet's grade. For example, packet grade 1 with block
                    // grade 3 gives 3.
                    if( block.Grade() != 0)
                        grade = block.Grade();
                    sync = block.SetOwnerAndGrade(playerID, grade);
                }

                // 변경을 연출을 보여준다..
                GamePlayer fromGP = GetPlayInfo(fromOwner);
                _changeOwnershipEffect.SetActive(true);
                // The animation name comes from both HUD indices, each plus one, and only the
                // first index is zero-padded. For example, HUD 0 to HUD 2 gives
                // ingame_effect_change_ownership_hud_01_to_hud3.
                string strAni = string.Format("ingame_effect_change_ownership_hud_0{0}_to_hud{1}", GetHUDIndex(fromOwner) + 1, GetHUDIndex(playerID) + 1 );


                // Sprite possession_02_01 shows the previous owner's color.
                GameObject goChild = util.FindChildRecursive(_changeOwnershipEffect.transform, "possession_02_01").gameObject;
                if (PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                    goChild.GetComponent<UISprite>().color = _characterColors_Team[fromGP.SlotIndex];
                else
                    goChild.GetComponent<UISprite>().color = _characterColors[fromGP.SlotIndex];

                // The loop runs for i = 5, 6 and 7, so possession_05_01 to possession_07_01 show
                // the new owner's color.
                for (int i = 5; i < 8; ++i)
                {
                    goChild = util.FindChildRecursive(_changeOwnershipEffect.transform, string.Format("possession_0{0}_01", i)).gameObject;
                    if (PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                        goChild.GetComponent<UISprite>().color = _characterColors_Team[toGP.SlotIndex];
                    else
                        goChild.GetComponent<UISprite>().color = _characterColors[toGP.SlotIndex];
                }

                yield return StartCoroutine(
                    util.WaitAnimation(_changeOwnershipEffect.GetComponent<Animation>(), strAni)
                );


                // The intercept smoke is cleared only after the ownership animation has finished.
                if (p.causeType == (int)SKILL_TYPE.ST_INTERCEPT)    // 가로채우
                {
                    buffEff.ClearBuffEffect(0);
                }
            }
            else if(p.causeType == (int)SKILL_TYPE.ST_INTERCEPT)    // 가로채우
            {
                // An intercept on a block the player already owns plays only the second intercept
                // effect.
                StartCoroutine(buffEff.StartBuffEffect("eff_skill_Intercept_2", 0, true));
            }
            else if (p.causeType == (int)SKILL_TYPE.ST_LUCK_OF_ALL)
            {
                // Luck-of-all on an already owned block re-applies ownership at the grade read
                // before ClearOwner. The final sync is not awaited.
                int preGrade = block.Grade();

                util.Synchronizer sync = null;
                sync = block.ClearOwner();
                yield return StartCoroutine(sync.Wait());

                // 리조트인 경우는 커미션 처리
                if (block.BlockType() == Block.Type.BT_RESORT)
                {
                    sync = _blockControl.RecvGetResort(playerID, block.Id(), preGrade);
                }
                else
                {
                    sync = block.SetOwnerAndGrade(playerID, preGrade);
                }
            }

            // Runs for every branch with grade above 0. It shows the multiple-toll alert or hides
            // it, depending on whether the alert is active.
            BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(blockId);
            StartCoroutine(blockMultipleToll.Show(blockMultipleToll.IsEnableActive()));
        }
        else if (playerID == -1)
        {
            util.Synchronizer sync;
            sync = block.ClearOwner();

            yield return StartCoroutine(sync.Wait());
            block.GetBuffControl().ClearBuffByOwnerChange();
            BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(blockId);
            if (blockMultipleToll)
            {
                if (!blockMultipleToll.IsEnableActive())
                {
                    StartCoroutine(blockMultipleToll.Show(false));
                }
                else
                {
                    StartCoroutine(blockMultipleToll.OnChangeMultiplyBlockToll());
                }
            }
        }

        // The second half of the blood-sucking effect plays once the ownership steps are done.
        if(p.causeType == (int)SKILL_TYPE.ST_BLOOD_SUCKING)
            yield return StartCoroutine(buffEff.StartBuffEffect("eff_skill_BloodSucking_2", 0, true));

        // The dice toll overlay is switched off and on again so that it is rebuilt with the new
        // owner's tolls.
        if (IsOwnerTurn() && IsShowBlockTollUIByDice)
        {
            ShowBlockTollUIByDice(false);
            ShowBlockTollUIByDice(true);
        }

        if (p.causeType == (int)BUFF_TYPE.BFT_CHAMPION_AUTOGET)
        {
            // On map abilities 6 to 8 the region is un-darkened again, because the building steps
            // above can darken it.
            if (MapLogicInfo.mapAbilityID == 6 || MapLogicInfo.mapAbilityID == 7 || MapLogicInfo.mapAbilityID == 8)
            {
                var goRegion = GetRegion(blockId);
                var isDark = block.IsDark;
                if (isDark) { ChangeObjectDark(goRegion, false); block.IsDark = false; }
            }
 
        }


        --_curDirectionPlayCount;
    }
	
	/// <summary>
	/// Undoes the visible side of the player's current buff and then sets the buff type to
	/// BFT_NONE. The other BUFF_INFO fields are left as they are.
	/// </summary>
	public void RemoveBuffFromChar(Player pl)
    {
        // These buffs reverse movement, so the character sprite or mesh is turned to face the next
        // block again.
        if (pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_U_TURN || pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_CONFUSION || pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_DOLL_REVERSE)
        {
            Block block = GetBlock(pl.CurrentBlockId());
            GameObject goDestRegion = GetRegion(block.Next().Id());

            // The direction is judged from the char_mount point of the next block's region,
            // compared with the character's own position.
            Transform mount = util.FindChildRecursive(goDestRegion.transform, "char_mount");
            var dstPos      = mount.transform.position;

            GameObject goChar = _characters[pl.AccountId()];
            var goRender = util.Find(goChar, "render_object");
            var igc = GetIngameCharacter(pl.AccountId());
            if (!igc.Use3D)
            {
                // A destination to the right mirrors the 2D render object (x scale -1) and flips
                // the sprite. Otherwise both are reset to normal facing.
                if (dstPos.x > goChar.transform.position.x)
                {
                    goRender.transform.localScale = new Vector3(-1f, 1f, 1f);
                    igc.FlipSprite(true);
                }
                else
                {
                    goRender.transform.localScale = new Vector3(1f, 1f, 1f);
                    igc.FlipSprite(false);
                }
            }
            else
            {
                // 3D characters are flipped by util.FlipMesh, with the same right-of-character
                // test and the character's source scale.
                util.FlipMesh(goRender, dstPos.x > goChar.transform.position.x, igc.SrcScale);
            }
        }
        else if (pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_LONG_JUMP)
        {
            // Long jump uses slot 0 of the shared particle root, the same slot in which
            // AddBuffToChar starts eff_skill_longjump1.
            _particleEffectRoot.GetComponent<buffEffect_control>().ClearBuffEffect(0);
        }
        else if (pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_FREEZE)
        {
            var gp = GetPlayInfo(pl.AccountId());
            // Removing freeze plays the third freeze effect on the player, instead of clearing an
            // effect.
            StartCoroutine(gp.BuffEffectControl.StartBuffEffect("eff_skill_Freeze_3", 0, true));
        }
        else if (pl.GetBuffInfo().buffType == BUFF_TYPE.BFT_BET_WINNIG_MOVE)
        {
            // The bet-winning-move effects are cleared by name on every block region and on every
            // player, and null regions, controls or players are skipped.
            foreach (var block in GetBlocks().Values)
            {
                GameObject goRegion = GetRegion(block.Id());
                if (goRegion != null)
                {
                    buffEffect_control bec = goRegion.GetComponent<buffEffect_control>();
                    if (bec != null)
                    {
                        bec.ClearBuffEffect(0, "eff_skill_BetWinnigMove");
                        bec.ClearBuffEffect(0, "eff_skill_BetWinnigMove2");
                    }
                }
            }

            var ie = GetPlayers().GetEnumerator();
            while (ie.MoveNext())
            {
                var ip = ie.Current.Value;
                if (ip != null)
                {
                    var gp = GetPlayInfo(ip.AccountId());
                    if (gp != null)
                    {
                        gp.BuffEffectControl.ClearBuffEffect(0, "eff_skill_BetWinnigMove2");
                        gp.BuffEffectControl.ClearBuffEffect(0, "eff_skill_BetWinnigMove3");
                        gp.BuffEffectControl.ClearBuffEffect(1, "eff_skill_BetWinnigMove3");
                        gp.BuffEffectControl.ClearBuffEffect(1, "eff_skill_BetWinnigMove4");
                    }
                }
            }
        }

        // Only the type is reset. AddBuffToChar overwrites the remaining fields when the next buff
        // arrives.
        pl.GetBuffInfo().buffType = BUFF_TYPE.BFT_NONE;
    }

	/// <summary>
	/// Puts a server-sent buff on a player. The old buff is removed first, and the one BUFF_INFO is
	/// refilled from the data table and the packet. After that the code updates the turn player's
	/// dice, the buff UI and the local dice count.
	/// </summary>
	public void AddBuffToChar(P_GC_ADD_BUFF_TO_CHAR p)
	{
        Player pl       = GetPlayers()[p.targetPlayerID];
        RemoveBuffFromChar(pl);

        BUFF_INFO buff  = pl.GetBuffInfo();

        BUFF_TYPE type  = (BUFF_TYPE)p.buffType;
        BUFF_INFO info  = DataManager.instance.GetBuffInfo(type);
        buff.buffType           = type;
        buff.buffEffectType     = info.buffEffectType;
        buff.buffDesc           = info.buffDesc;
        buff.value              = p.buffValue;
        buff.triggerPlayerId    = p.triggerPlayerID;
        buff.remainTurnCount    = p.turnCount;
        buff.additionalData     = p.additionalData;

        // A cause type other than -1 and below 1000 is treated as a skill, and the buff takes that
        // skill's name. Any other cause uses the table name.
        if (p.causeType != -1 && p.causeType < 1000)
            buff.buffName = StringManager.Instance().GetSkillNameID(p.causeType, p.causeId);
        else
            buff.buffName = info.buffName;

        // Camera zoom suppression and the second dice are applied only when the buff is on the
        // player whose turn it is. PreProcessForMove reads _isIgnoreCameraZoom.
        if (p.targetPlayerID == _turnControl.CurrentTurnUserId())
        {
            if (IsIgnoreCameraZoomByBuff(buff.buffType))
            {
                _isIgnoreCameraZoom = true;
            }

            pl.EnableSecondDice = p.enableSecondDice;
            // A value of -1 means no second dice, so the main dice swap happens only when a second
            // dice is set and the dice control is active.
            if (_diceControl.IsActive() && pl.EnableSecondDice != -1)
            {
                _diceControl.ChangeMainDice();

                if (_changeSecondDicdEff != null)
                    _changeSecondDicdEff.SetActive(false);
            }
        }

        // 뷰에 반영 X 주사위 아이템 획득 가이드 라인 리스트 확인
        if (buff.buffType ==  BUFF_TYPE.BFT_GET_DROP_ITEM_ON_MOVE_ROUTE)
            return;

        GamePlayer gp = GetPlayInfo(p.targetPlayerID);
        StartCoroutine(gp.RefreshPlayerBuffUI(p.causeType));

        // Dice counts are changed only for the local player, and never in observer mode.
        if (!GameGlobal.Instance().isObserverMode)
        {
            if (p.targetPlayerID == CurrentMyPlayerID)
            {
                if ( type == BUFF_TYPE.BFT_FIX_DOUBLE_DICE || type == BUFF_TYPE.BFT_DICECONTROL || type == BUFF_TYPE.BFT_FIX_DOUBLE_DICE_BUFF)
                {
                    _diceControl.ChangeDiceCount(2);
                }
                else if (type == BUFF_TYPE.BFT_USE_TRIPLE_DICE)
                {
                    _diceControl.ChangeDiceCount(3);
                }
                else if (type == BUFF_TYPE.BFT_USE_SINGLE_DICE || type == BUFF_TYPE.BFT_SLOW ||  type == BUFF_TYPE.BFT_CONFUSION)
                {
                    _diceControl.ChangeDiceCount(1);
                }
                else
                {
                    // Any other buff gives 1 dice when the local player stands on a good block or
                    // a bad block, and 2 dice otherwise.
                    var me = GetPlayer(CurrentMyPlayerID);
                    if (me != null)
                    {
                        var block = GetBlock(me.CurrentBlockId());
                        if (IsGoodBlock(block.BlockType()) || IsBadBlock(block.BlockType()))
                        {
                            _diceControl.ChangeDiceCount(1);
                        }
                        else
                        {
                            _diceControl.ChangeDiceCount(2);
                        }

                        if (type == BUFF_TYPE.BFT_LONG_JUMP)
                        {
                        	StartCoroutine(_particleEffectRoot.GetComponent<buffEffect_control>().StartBuffEffect("eff_skill_longjump1", 0, false));
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Plays a player's bankruptcy. It waits until money animations have stopped and the player's
    /// money is exactly 0, then marks the player bankrupt. It cleans up buffs and tolls on the
    /// board, fades out the character, and for the local player, fills in the result values and
    /// shows the exit button.
    /// </summary>
    public IEnumerator ProcessBankrupt(P_GC_BANKRUPT p)
    {
		++_curDirectionPlayCount;
        Player pl = GetPlayers()[p.playerID];
        
        _isWaitProcessBankrupt = true;

        // Polls once per frame. Both conditions must clear before any bankruptcy state is written.
        while (IsInMovingMoney || pl.PlayMoney != 0)
        {
            yield return null;
        }

        pl.Bankruptcy = true;
        pl.BankruptCause = p.causeType;
        pl.BankruptCauseID = p.causeID;
        if (StorymodeManager.Instance._isPlaying)
        {
            int aiID = StorymodeManager.Instance.GetAiUserEquipID(p.playerID);
            if (CurrentMyPlayerID == p.playerID)
                aiID = 0;

            StorymodeManager.Instance.ProcessIngameScript(this, STORY_INGAME_SCRIPT_TYPE.BANKRUPT, aiID);
        }

        // 골드 암소를 가진 사람이 파산이면 부루마블 룰에 따라 다시 해제..
        if (p.playerID == GoldCowPlyerID)
        {
            // When the gold cow holder goes bankrupt, the holder ID is reset, and the gold cow
            // buff is removed from teammates' blocks (same team, different owner). Each affected
            // block's toll alert is refreshed.
            GoldCowPlyerID = -1;
            foreach (var block in GetBlocks().Values)
            {
                if (block.Owner != p.playerID && IsSameTeam(block.Owner, p.playerID))
                {
                    blockBuff_control bali = GetBlockBuff(block.Id());
                    bali.RemoveBuff(BUFF_TYPE.BFT_GOLD_COW);

                    BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(block.Id());
                    if (blockMultipleToll)
                    {
                        if (!blockMultipleToll.IsEnableActive())
                        {
                            StartCoroutine(blockMultipleToll.Show(false));
                        }
                        else
                        {
                            StartCoroutine(blockMultipleToll.OnChangeMultiplyBlockToll());
                        }
                    }
                }
            }
        }

        // 리조트 커미션 체크! 리조트인 경우 여행객이 늘텐데 grade 를 다시 계산 해줘야 한다..
        if (PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            foreach (var player in _players)
            {
                if (IsSameTeam(p.playerID, player.Value.AccountId()))
                {
                    _blockControl.CalcResortGrade(player.Value.AccountId());
                }
            }
        }

        foreach (var iterBlock in GetBlocks().Values)
        {
            // Blocks the bankrupt player owned play the bankrupt-block direction. Every other
            // block loses the buffs that the bankrupt player triggered, and its toll alert is
            // refreshed.
            if (iterBlock.Owner == p.playerID)
			{
                StartCoroutine(_blockControl.DirectionBankruptBlock(iterBlock.Id()));
			}
            else
            {
                iterBlock.GetBuffControl().ClearBuffByTriggerBankrupt(p.playerID);
                BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(iterBlock.Id());
                if (blockMultipleToll)
                {
                    if (!blockMultipleToll.IsEnableActive())
                    {
                        StartCoroutine(blockMultipleToll.Show(false));
                    }
                    else
                    {
                        StartCoroutine(blockMultipleToll.OnChangeMultiplyBlockToll());
                    }
                }
            }
        }

		// 소유 땅의 갯수를 초기화
		var bankrupt_player = GetPlayInfo(p.playerID);
		bankrupt_player.RefreshOwnedBlockCount();

		// 파산
        GetCharAlert(p.playerID).OffCurrentAlert(0, true);
        GetCharAlert(p.playerID).OnShowAlert("INGAME_STATUS_ALERT_BANKRUPTCY", 2f);
        StartCoroutine(PlayCharAnimation(p.playerID, "lose", true));
        StartCoroutine(ApplyCharacterFadeOut(util.Find(_characters[pl.AccountId()], "render_object"), 2f));
        
        var goHUD = GetPlayInfo(p.playerID).HUD;

        var goBankruptcy = util.FindChildRecursive(goHUD.transform, "bankruptcy").gameObject;
        goBankruptcy.SetActive(true);

        if (!GameGlobal.Instance().isObserverMode)
        {

            if (CurrentMyPlayerID == p.playerID)
            {
                // If the bankrupt local player holds the turn, the dice button is disabled and the
                // turn time limit is stopped.
                if (CurrentMyPlayerID == _turnControl.CurrentTurnUserId())
                {
                    _diceControl.ButtonEnable(false);
                    _diceControl.StopProcessLimitTime();
                }

                if (_uiMsgCharSkill != null) _uiMsgCharSkill.RefreshState();

                if (_uiMsgCharm != null)
                    _uiMsgCharm.ToggleActive(false);

                GainExp = p.exp;
                // The packet's ladder points are negated and capped at the points held before. For
                // example, ladderpoint -30 with PreRankpointLadder 20 gives a loss of 20.
                LoseRankpointLadder = p.ladderpoint * -1;   // 잃은 만큼 계산
                if (PreRankpointLadder < LoseRankpointLadder)
                    LoseRankpointLadder = PreRankpointLadder;

                // The counter and the wait flag stay set until the exit button coroutine finishes.
                yield return StartCoroutine(ShowExitButton());
            }
            else
            {
                // 요기서 나머지 유저가 지우지 못한 주사위 정보를 다시 갱신토록 한다..
                if (IsOwnerTurn() && IsShowBlockTollUIByDice)
                {
                    ShowBlockTollUIByDice(false);
                    ShowBlockTollUIByDice(true);
                }
            }
        }

        // Both values are restored only on this final line, so other code sees the bankruptcy as
        // in progress for the whole direction.
        --_curDirectionPlayCount;
		_isWaitProcessBankrupt = false;
    }

    /// <summary>
    /// Plays a push effect on the shared particle root. The variant is picked from the relative
    /// positions of the current and next regions, the effect is moved to the player's object, and
    /// the code waits out the particle lifetime.
    /// </summary>
    public IEnumerator ShowPushEffect(long playerID, GameObject nextRegion, string effectName)
    {
        var gPlayer = GetPlayInfo(playerID);
        var ic = GetIngameCharacter(playerID);
        GameObject curRegion = GetRegion(ic.CurrentBlock);
        buffEffect_control buffEffectControl = _particleEffectRoot.GetComponent<buffEffect_control>();
        // A next region to the right picks the _l_ variant and one to the left the _r_ variant. A
        // higher next region adds _down and a lower or level one adds _up. For example, up and to
        // the right gives eff_skill_{name}_l_down.
        if (curRegion.transform.position.x < nextRegion.transform.position.x)
        {
            if (curRegion.transform.position.y < nextRegion.transform.position.y)
                StartCoroutine(buffEffectControl.StartBuffEffect(string.Format("eff_skill_{0}_l_down", effectName), 0, true));
            else
                StartCoroutine(buffEffectControl.StartBuffEffect(string.Format("eff_skill_{0}_l_up", effectName), 0, true));
        }
        else
        {
            if (curRegion.transform.position.y < nextRegion.transform.position.y)
                StartCoroutine(buffEffectControl.StartBuffEffect(string.Format("eff_skill_{0}_r_down", effectName), 0, true));
            else
                StartCoroutine(buffEffectControl.StartBuffEffect(string.Format("eff_skill_{0}_r_up", effectName), 0, true));
        }

        // Slot 0 is read right after the effect coroutine is started, so it holds whatever
        // StartBuffEffect put there before its first yield.
        buffEffectControl.CurBuffEffect[0].transform.position = gPlayer.gameObject.transform.position;
        yield return new WaitForSeconds(util.GetParticleEffectAliveTime(buffEffectControl.CurBuffEffect[0]));
    }

    /// <summary>
    /// Prepares the view for the local player's move. The camera zooms to the character and starts
    /// tracking after 0.7 seconds, the toll toggle and block info popups are disabled, and the
    /// movable-block number markers are hidden.
    /// </summary>
    public void PreProcessForMove(long playerID)
    {
        // Nothing is done in observer mode, while the toll UI or block info popup is open, or when
        // a buff has set the camera-zoom suppression flag.
        if (!GameGlobal.Instance().isObserverMode && !IsShowBlockTollUI && !IsShowBlockInfoPopup && !_isIgnoreCameraZoom)
        {
            if (CurrentMyPlayerID == playerID)
            {
                _cameraControl._targetObj = _characters[playerID];
                _cameraControl._targetSize = 2.5f;
                StartCoroutine(_cameraControl.DelayTrace(0.7f));
                UIBtnToggleTolls.isEnabled = false;
                IsEnablePopupBlockInfo = false;
                for (int i = 0; i < _movableBlockNumber.Count; i++)
                {
                    _movableBlockNumber[i].SetActive(false);
                }
            }
        }
    }
    #endregion
}
