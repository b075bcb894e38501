/*
 * Drives the in-game visuals for board blocks, characters and the HUD. It shows color-monopoly
 * alerts and effects, colors and plays the brush effect, and tears down buff visuals when a
 * remove-buff packet arrives. It also moves the turn and arrival markers, shows emotion balloons,
 * runs the gold cow animations and refreshes HUD counters. Several pieces of state are shared
 * across calls: the lazily created brush instances and the guide popup, the `_turnMark` and
 * `_destMark` objects, and the `_characters` and `_players` dictionaries keyed by account id. The
 * gold cow methods share `_curGoldCowStep` and an idle coroutine that is started and stopped by
 * its string name. `CreateDirectionRoot` must run before either direction-object factory, because
 * both parent their instances under those roots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Newtonsoft.Json;

using static Define;

public partial class ingame_main : MonoBehaviour
{
    /// <summary>
    /// 컬러 독점 알림과 이펙트 보여주기
    /// </summary>
    void SetColorMonopoly(int blockID, GameObject goRegion, BUFF_INFO info)
    {
        // A monopoly day buff takes priority over the map ability, so on such a day the plain buff
        // alert is shown without any toll text.
        if (GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_MONOPOLY)
        {
            GetBlockAlert(blockID).OnShowAlert("INGAME_ALERT_COLOR_MONOPOLY_BUFF");
        }
        else
        {
            if (MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL)
            {
                // On the colorful map, the alert root is kept so that its "text_toll" child can be
                // filled with a localized format string. That string is fed the buffValue of the
                // SPECIAL_NUM_19 colorful-map entry.
                GameObject goRoot = GetBlockAlert(blockID).OnShowAlert("INGAME_ALERT_COLOR_MONOPOLY");
                MojitoLocalize tollLocalize = util.GetComponent<MojitoLocalize>(goRoot, "text_toll");
                tollLocalize.SetText(StringManager.Instance().Format("color_chain_alert_desc", DataManager.instance.GetMapColorfulProb(MapColorfulType.SPECIAL_NUM_19).buffValue));
            }
            else
            {
                GetBlockAlert(blockID).OnShowAlert("INGAME_ALERT_COLOR_MONOPOLY");
            }
        }

        // These two child names must match the ones `RemoveBuffFromBlock` switches off for
        // BFT_COLOR_MONOPOLY. Otherwise the effects would stay visible after the buff ends. A
        // missing child is skipped rather than failing.
        Transform goEffectColorMonopoly = util.FindChildRecursive(goRegion.transform, "eff_block_deal_color_monopoly");
        if (goEffectColorMonopoly)
            goEffectColorMonopoly.gameObject.SetActive(true);

        Transform goParticleColorMonopoly = util.FindChildRecursive(goRegion.transform, "eff_color_monopoly", true);
        if (goParticleColorMonopoly)
            goParticleColorMonopoly.gameObject.SetActive(true);

        // The extra toll item alert is shown only for the triggering player, and only when that
        // player's ability value is positive. A value of zero or less shows nothing.
        int abilityValue = GetCharAbilityValue(info.triggerPlayerId, ABILITY_TYPE.ABILITY_COLOR_MONOPOLY_TOLL_INCREASE);
        if (0 < abilityValue)
        {
            GameObject goAlert = GetCharAlert(info.triggerPlayerId).OnShowItemAlert("INGAME_ALERT_ITEM_STATUS_DEAL_TOLL_INCREASE");
            MojitoLocalize toll1 = util.GetComponent<MojitoLocalize>(goAlert, "main/text_01");
            toll1.Set("item_alert040_1");
            UILabel toll2 = util.FindChildRecursive(goAlert.transform, "text_02").gameObject.GetComponent<UILabel>();

            // The cast to float happens before dividing by 10, so fractions survive. For example,
            // a define value of 25 gives 2.5, and an ability value of 4 then displays 10.
            float percent = (float)DataManager.instance.GetUiDefineValue(UIDefine.TYPE.ABILITY_COLOR_MONOPOLY_TOLL_INCREASE) / 10;
            toll2.text = string.Format(StringManager.Instance().GetString("item_alert040_2"), abilityValue * percent);
        }
    }

    /// <summary>
    /// 컬러링 브러쉬 이펙트 보여주기
    /// </summary>
    void BrushEffect(Block block, int colorIndex)
    {
        // Each branch below assigns `go` and `changePlayColor`. `aniBrush` and `skmrBrush` start
        // as null so the later checks have a defined value.
        GameObject go;
        ChangeParticleStartColor changePlayColor;
        Animation aniBrush = null;
        SkinnedMeshRenderer skmrBrush = null;

        bool isTeam = PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);

        // The block group, 1 to 4, picks one of four brush prefabs. Each prefab is instantiated
        // only the first time it is needed and then cached in its field, so later calls reuse and
        // recolor the same object.
        if (block.Group() == 1)
        {
            if (_goColorfulBrush_R_down == null)
            {
                _goColorfulBrush_R_down = Instantiate(ResourceManager.Load<GameObject>("Effect/Prefab/map/3rd_Brush_R_down"));
            }

            go = _goColorfulBrush_R_down;
            changePlayColor = util.GetComponent<ChangeParticleStartColor>(go);
            changePlayColor.ApplyTeamColor(colorIndex, isTeam);
            aniBrush = util.GetComponent<Animation>(go, "main_3d");
            skmrBrush = util.GetComponent<SkinnedMeshRenderer>(go, "main_3d/M_Brush");
        }
        else if (block.Group() == 2)
        {
            if (_goColorfulBrush_L_down == null)
            {
                _goColorfulBrush_L_down = Instantiate(ResourceManager.Load<GameObject>("Effect/Prefab/map/3rd_Brush_L_down"));
            }
            go = _goColorfulBrush_L_down;
            changePlayColor = util.GetComponent<ChangeParticleStartColor>(go);
            changePlayColor.ApplyTeamColor(colorIndex, isTeam);
            aniBrush = util.GetComponent<Animation>(go, "main_3d");
            skmrBrush = util.GetComponent<SkinnedMeshRenderer>(go, "main_3d/M_Brush");
        }
        else if (block.Group() == 3)
        {
            if (_goColorfulBrush_L_up == null)
            {
                _goColorfulBrush_L_up = Instantiate(ResourceManager.Load<GameObject>("Effect/Prefab/map/3rd_Brush_L_up"));
            }

            go = _goColorfulBrush_L_up;
            changePlayColor = util.GetComponent<ChangeParticleStartColor>(go);
            changePlayColor.ApplyTeamColor(colorIndex, isTeam);
            aniBrush = util.GetComponent<Animation>(go, "main_3d");
            skmrBrush = util.GetComponent<SkinnedMeshRenderer>(go, "main_3d/M_Brush");
        }
        else if (block.Group() == 4)
        {
            if (_goColorfulBrush_R_up == null)
            {
                _goColorfulBrush_R_up = Instantiate(ResourceManager.Load<GameObject>("Effect/Prefab/map/3rd_Brush_R_up"));
            }
            go = _goColorfulBrush_R_up;
            changePlayColor = util.GetComponent<ChangeParticleStartColor>(go);
            changePlayColor.ApplyTeamColor(colorIndex, isTeam);
            aniBrush = util.GetComponent<Animation>(go, "main_3d");
            skmrBrush = util.GetComponent<SkinnedMeshRenderer>(go, "main_3d/M_Brush");
        }

        // Reading `Renderer.material` returns the renderer's own material instance. Changing its
        // "_ColorR" therefore recolors only this brush, not the shared asset. `colorIndex` must be
        // a valid index into whichever palette the team check selects.
        Material brushMaterial = skmrBrush.material;
        if (isTeam)
        {
            brushMaterial.SetColor("_ColorR", _characterColors_Team[colorIndex]);
        }
        else
        {
            brushMaterial.SetColor("_ColorR", _characterColors[colorIndex]);
        }
        skmrBrush.material = brushMaterial;

        if (aniBrush != null)
        {
            // `PlayQueued` appends the brush clip after whatever the Animation is playing, instead
            // of cutting it off. Repeated calls therefore line up rather than restart.
            aniBrush.PlayQueued("3rd_Brush_03");
        }
    }

    /// <summary>
    /// 컬러링 가이드 팝업 보여주기
    /// </summary>
    void ShowColorGuide(int type)
    {
        // The popup is created once and cached. If `InGamePopupManager.Show` returns null, nothing
        // is shown and the creation is retried on the next call.
        if (_goColorfulGuidePopup == null)
        {
            _goColorfulGuidePopup = InGamePopupManager.Show(INGAME_POPUP_TYPE.COLORFUL_GUIDE);
        }

        if (_goColorfulGuidePopup != null)
        {
            // `popup.Show` is called only while the popup reports `_isOpen` false. This keeps a
            // second request from re-running `Show` on a popup that is already open.
            popup_guide_color popup = util.GetOrAddComponent<popup_guide_color>(_goColorfulGuidePopup);
            if (popup._isOpen == false)
            {
                popup.Show(type);
            }
        }
    }

    /// <summary>
    /// 버프 삭제
    /// </summary>
    public IEnumerator RemoveBuffFromBlock(P_GC_REMOVE_BUFF_FROM_BLOCK p)
    {
        // The buff is removed from the block's buff list before any visual teardown. Later checks
        // such as `GetBuffByType` then see only the buffs that remain.
        BUFF_TYPE buffType = (BUFF_TYPE)p.buffType;
        BUFF_INFO buffInfo = DataManager.instance.GetBuffInfo(buffType);

        var buffControl = GetBlockBuff(p.blockID);
        buffControl.RemoveBuff(buffType);

        BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(p.blockID);
        // The toll-multiplier display is refreshed only when the packet carries -1 in
        // `refreshMultipleValue`. It uses the same logic as `RefreshMultipleValue`: hide it if it
        // is not enabled, otherwise recompute it. Neither coroutine is awaited.
        if (blockMultipleToll && p.refreshMultipleValue == -1)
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

        // Each buff type tears down its own visuals below. Types that match no branch get only the
        // overwrite check at the end.
        if (buffType == BUFF_TYPE.BFT_COLOR_MONOPOLY)
        {
            GameObject goRegion = GetRegion(p.blockID);

            Transform goEffectColorMonopoly = util.FindChildRecursive(goRegion.transform, "eff_block_deal_color_monopoly");
            if (goEffectColorMonopoly)
                goEffectColorMonopoly.gameObject.SetActive(false);

            Transform goParticleColorMonopoly = util.FindChildRecursive(goRegion.transform, "eff_color_monopoly", true);
            if (goParticleColorMonopoly)
                goParticleColorMonopoly.gameObject.SetActive(false);
        }
        else if (buffType == BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON)
        {
            GameObject goRegion = GetRegion(p.blockID);
            GameObject goMysteryEffect = util.Find(goRegion, "block_ani/block_mystery", true);
            // The close animation runs only if the mystery effect is currently active. The effect
            // is hidden afterwards only if no moon toll buff remains on the block. Because the
            // removal already happened, a second moon buff that is still present keeps the effect
            // showing.
            if(goMysteryEffect != null && goMysteryEffect.activeSelf == true)
            {
                yield return StartCoroutine(util.WaitAnimation(goMysteryEffect.GetComponent<Animation>(), "ingame_block_mystery_supermoon_close"));
                
                var increaseBuff = buffControl.GetBuffByType(BUFF_TYPE.BFT_INCREASE_TOLL_BY_MOON);
                if(increaseBuff == null)
                {
                    goMysteryEffect.SetActive(false);
                }
            }
        }
        else if (buffType == BUFF_TYPE.BFT_SANDCASTLE)
        {
            buffEffect_control buffEffectControl = GetRegion(p.blockID).GetComponent<buffEffect_control>();
            // This branch yields until the sandcastle effect coroutine finishes, so a caller that
            // waits on `RemoveBuffFromBlock` also waits for the effect.
            yield return StartCoroutine(buffEffectControl.StartBuffEffect("eff_skill_NeatlySandcastle_3", 0));
        }
        else if (buffType == BUFF_TYPE.BFT_CHARM_WALL)
        {
            buffEffect_control buffEffectControl = GetRegion(p.blockID).GetComponent<buffEffect_control>();
            // `ClearBuffEffect` takes a slot index. The charm wall, concert ticket and overwrite
            // cases each clear a different slot.
            buffEffectControl.ClearBuffEffect(3);
        }
        else if(buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM)
        {
            // Both curse charm variants start the same block animation on the GameGlobal instance.
            // The animation is not awaited here, and it is not tied to this component's
            // coroutines.
            GameGlobal.Instance().StartCoroutine(PlayCharmCurseBlockAnimation(p.blockID, string.Empty));
        }
        else if (buffType == BUFF_TYPE.BFT_PASS_BLOCK_CURSE_CHARM_SKILL)
        {
            GameGlobal.Instance().StartCoroutine(PlayCharmCurseBlockAnimation(p.blockID, string.Empty));
        }
        else if (buffType == BUFF_TYPE.BFT_BLACK_HOLE)
        {
            // The black hole and enemy black hole buffs look for the BOOM object under different
            // paths, then play the same exit clip. If the object is missing, nothing happens.
            GameObject block_ani = util.Find(GetRegion(p.blockID), "block_ani/adventure_mount/BOOM", true);
            if(block_ani != null)
            {
                block_ani.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_out");
            }
        }
        else if (buffType == BUFF_TYPE.BFT_ENEMY_BLACK_HOLE)
        {
            GameObject block_ani = util.Find(GetRegion(p.blockID), "block_ani/BOOM", true);
            if (block_ani != null)
            {
                block_ani.GetComponent<Animation>().Play("ingame_adventure_gimmick_boom_out");
            }
        }
        else if (buffType == BUFF_TYPE.BFT_CONCERT_TICKET)
        {
            buffEffect_control buffEffectControl = GetRegion(p.blockID).GetComponent<buffEffect_control>();
            buffEffectControl.ClearBuffEffect(2);
        }
        else if (buffType == BUFF_TYPE.BFT_CONCERT)
        {
            // The building lookup runs before the mount null check. When the mount exists, its
            // CONCERT effect is switched off.
            Transform transformBuildingMount = util.FindChildRecursive(GetRegion(p.blockID).transform, "building_mount");
            Transform buildings = util.FindChildRecursive(transformBuildingMount, "INGAME_OBJECT_BUILDING");

            if (transformBuildingMount != null)
            {
                GameObject concertEffect = util.Find(transformBuildingMount.gameObject, "CONCERT", true);
                if (concertEffect != null)
                {
                    concertEffect.SetActive(false);
                }
            }

            Block block = GetBlock(p.blockID);
            // The building is re-shown only for blocks at or above their max grade. For example,
            // grade 3 with max 3 restores it, while grade 2 leaves it untouched. The ranker mark
            // is then reset to the mount's origin.
            if (block.Grade() >= block.MaxGrade())
            {
                if (buildings != null)
                {
                    buildings.gameObject.SetActive(true);
                    Transform rankerMark = transformBuildingMount.Find("INGAME_RANKER_MARK");
                    if (rankerMark != null)
                        rankerMark.localPosition = Vector3.zero;
                }
            }
        }
        else if(buffType == BUFF_TYPE.BFT_MONOPOLY_COLORFUL)
        {
            GameObject goRegion = GetRegion(p.blockID);
            GameObject goMysteryEffect = util.Find(goRegion, "block_ani/PI_Paint", false);
            goMysteryEffect.SetActive(false); 
        }
        

        // This check runs after the type-specific branch, including any branch that was awaited.
        // Any buff whose effect type is block overwrite also clears effect slot 1.
        if (buffInfo.buffEffectType == BUFF_EFFECT_TYPE.BET_BLOCK_OVERWRITE)
        {
            buffEffect_control buffEffectControl = GetRegion(p.blockID).GetComponent<buffEffect_control>();
            buffEffectControl.ClearBuffEffect(1);
        }
    }

    /// <summary>
    /// Both display coroutines are started without waiting on them. The method yields a frame only
    /// when the block has no multiplier display. Otherwise it finishes within the same frame.
    /// </summary>
    public IEnumerator RefreshMultipleValue(P_GC_REFRESH_MULTIPLE_VALUE p)
    {
        BlockMultipleToll blockMultipleToll = GetBlockMultiplyTollAllert(p.blockID);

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
        else
            yield return null;
    }

    /// <summary>
    /// These two roots hold every object made by `CreateDirectionPlayerObject` and
    /// `CreateDirectionSkillcardObject`, so this method has to run first.
    /// </summary>
    public void CreateDirectionRoot()
    {
        _directionPlayerRoot = new GameObject();
        _directionPlayerRoot.name = "auto_direction_player_root";
        _directionSkillcardRoot = new GameObject();
        _directionSkillcardRoot.name = "auto_direction_skillcard_root";
    }

    /// <summary>
    /// Builds a direction player for one user, initializes it with the user's account id, parents
    /// it under the player root and records it by that id.
    /// </summary>
    direction_player CreateDirectionPlayerObject(GameUser user)
    {
        GameObject temp = Instantiate(ResourceManager.Load<GameObject>("Prefab/INGAME_DIRECTION_PLAYER"));
        direction_player dirPlayer = temp.GetComponent<direction_player>();
        dirPlayer.Init(user._userInfo.accountSeq, this);
        temp.transform.parent = _directionPlayerRoot.transform;
        // `Dictionary.Add` throws when the key is already present. Each account id can therefore
        // be registered only once per dictionary.
        _directionPlayerObjects.Add(user._userInfo.accountSeq, temp);

        return dirPlayer;
    }

    /// <summary>
    /// Mirrors `CreateDirectionPlayerObject` with the skill card prefab, root and dictionary.
    /// </summary>
    direction_skillcard CreateDirectionSkillcardObject(GameUser user)
    {
        GameObject temp = Instantiate(ResourceManager.Load<GameObject>("Prefab/INGAME_DIRECTION_SKILLCARD"));
        direction_skillcard dirSkillcard = temp.GetComponent<direction_skillcard>();
        dirSkillcard.Init(user._userInfo.accountSeq, this);
        temp.transform.parent = _directionSkillcardRoot.transform;
        _directionSkillcardObjects.Add(user._userInfo.accountSeq, temp);

        return dirSkillcard;
    }

    /// <summary>
    /// 3D characters play their clip on the "main_3d" child, with the "ingame_character_" prefix
    /// removed from the clip name. For example, "ingame_character_win" becomes "win". 2D characters
    /// play the full name on the render object.
    /// </summary>
    public void CharacterAnimation(long id, string name)
    {
        GameObject renderObject = util.Find(_characters[id], "render_object");

        ingame_character ingameChar = GetIngameCharacter(id);
        if(ingameChar.Use3D)
        {
            GameObject resistance = util.Find(renderObject, "main_3d", true);            
            name = name.Substring("ingame_character_".Length);
            resistance.GetComponent<Animation>().Play(name);
        }
        else
        {
            renderObject.GetComponent<Animation>().Play(name);
        }
    }

    /// <summary>
    /// Plays the named clip on the region's own Animation component. The region for `id` and that
    /// component must both exist.
    /// </summary>
    public void RegionAnimation(int id, string name)
    {
        GameObject region = GetRegion(id);
        region.GetComponent<Animation>().Play(name);
    }

    /// <summary>
    /// Delegates the movement over `time` to the character component. The `ingame_character` for
    /// `id` must exist.
    /// </summary>
    public void MoveCharacterPosition(long id, Vector3 dst, float time)
    {
        ingame_character ingameChar = GetIngameCharacter(id);
        ingameChar.SetDestination(dst, time);
    }

    /// <summary>
    /// An unknown id is ignored. Otherwise the character is reparented under `t`.
    /// </summary>
    public void AttachCharacterTo(long id, Transform t)
    {
        if (_characters.ContainsKey(id))
        {
            GameObject goCharacter = _characters[id];
            goCharacter.transform.parent = t;
        }
    }

    /// <summary>
    /// The parent is cleared only if it is still `t`. A later attach to some other parent is
    /// therefore not undone.
    /// </summary>
    public void DetachCharacterFrom(long id, Transform t)
    {
        if (_characters.ContainsKey(id))
        {
            GameObject goCharacter = _characters[id];
            if (goCharacter.transform.parent == t)
                goCharacter.transform.parent = null;
        }
    }

    /// <summary>
    /// The mark is placed at the mount's world position and then parented, which keeps that
    /// position. Its local scale is then reset to 1, so it follows the mount's scale. `sync` must
    /// be non-null, because it is signalled after the appear clip ends and the idle clip starts.
    /// </summary>
    public IEnumerator AttachTurnMarkToCharacter(util.Synchronizer sync, long id)
    {
        GameObject go = _characters[id];
        Transform markMount = util.FindChildRecursive(go.transform, "mark_mount");
        _turnMark.transform.position = markMount.transform.position;
        _turnMark.transform.parent = markMount;
        _turnMark.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        _turnMark.SetActive(true);

        ingame_character ic = GetIngameCharacter(id);
        ApplyTeamColor(_turnMark, ic.ColorIndex);

        yield return StartCoroutine(util.WaitAnimation(_turnMark.GetComponent<Animation>(), "ingame_cursor_turn_appear"));
        _turnMark.GetComponent<Animation>().Play("ingame_cursor_turn_idle");
        sync.SetFinish();
    }

    /// <summary>
    /// The mark is unparented and deactivated before the disappear clip is awaited.
    /// </summary>
    public IEnumerator DetachTurnMarkFromCharacter()
    {
        _turnMark.transform.parent = null;
        _turnMark.SetActive(false);
        yield return StartCoroutine(util.WaitAnimation(_turnMark.GetComponent<Animation>(), "ingame_cursor_turn_disappear"));
    }

    /// <summary>
    /// The turn-mark removal is started without waiting on it. The arrival mark is then mounted on
    /// the block region's "char_mount" in the same way as the turn mark. Here `sync` is optional.
    /// </summary>
    public IEnumerator AttachDestMarkToRegion(util.Synchronizer sync, long id, int bId)
    {
        GameObject go = GetRegion(bId);
        StartCoroutine(DetachTurnMarkFromCharacter());
        Transform markMount = util.FindChildRecursive(go.transform, "char_mount");
        _destMark.transform.position = markMount.transform.position;
        _destMark.transform.parent = markMount;
        _destMark.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        _destMark.SetActive(true);

        ingame_character ic = GetIngameCharacter(id);
        ApplyTeamColor(_destMark, ic.ColorIndex);

        yield return StartCoroutine(util.WaitAnimation(_destMark.GetComponent<Animation>(), "ingame_cursor_arrival_appear"));
        _destMark.GetComponent<Animation>().Play("ingame_cursor_arrival_idle");
        if (sync != null)
            sync.SetFinish();
    }

    /// <summary>
    /// The disappear clip finishes before the mark is unparented. The mark is not deactivated here.
    /// </summary>
    public IEnumerator DetachDestMarkFromRegion(util.Synchronizer sync)
    {
        yield return StartCoroutine(util.WaitAnimation(_destMark.GetComponent<Animation>(), "ingame_cursor_arrival_disappear"));
        _destMark.transform.parent = null;
        if (sync != null)
            sync.SetFinish();
    }

    /// <summary>
    /// Runs the pass actions registered on the block for this id, as added through
    /// `AddBlockAction`.
    /// </summary>
    public void OnPassRegion(int blockId, long id)
    {
        Block block = GetBlock(blockId);
        block.CastBlockAction(id);
    }

    /// <summary>
    /// Queues a callback and its packet on the block for the given id. `OnPassRegion` later
    /// triggers these through the block.
    /// </summary>
    public void AddBlockAction(int blockId, long id, Action<PACKET_GAME_BASE> a, PACKET_GAME_BASE packet)
    {
        Block block = GetBlock(blockId);
        block.AddBlockAction(id, a, packet);
    }

    /// <summary>
    /// The card is created under the drawn-card transform, then processed with its duration. Only
    /// after that is the dump-wait popup checked.
    /// </summary>
    public void CreateOwnerSkillCard(int skillId, int enchantAbilityId, float duration)
    {
        _skillCardOwnerHud.CreateMySkillCard(skillId, enchantAbilityId, _drawedSkillCard.transform);
        _skillCardOwnerHud.ProcessNewSkillCard(duration);
        _skillCardOwnerHud.ProcessPopupSkillCardDumpWait();
    }

    /// <summary>
    /// In observer mode, or when the player is not the local one, no card is removed. The dump-wait
    /// popup check still runs in every case.
    /// </summary>
    public void RemoveSkillCard(Player pl, int skillIdx)
    {
        if (!GameGlobal.Instance().isObserverMode)
        {
            if (CurrentMyPlayerID == pl.AccountId())
                _skillCardOwnerHud.RemoveMySkillCard(skillIdx);
        }
        _skillCardOwnerHud.ProcessPopupSkillCardDumpWait();
    }

    public void RefreshSkillHUD(long id)
    {
        // A HUD index of -1 means the player has no HUD slot, and then nothing is refreshed. Slot
        // 0 uses the "SkillInfo1" node and every other slot uses "SkillInfo".
        int idx = GetHUDIndex(id);
        if (idx > -1)
        {
            Transform skillInfo = null;
            if (idx == 0)
            {
                skillInfo = util.FindChildRecursive(_hudMainUI[idx].transform, "SkillInfo1", true);
            }
            else
            {
                skillInfo = util.FindChildRecursive(_hudMainUI[idx].transform, "SkillInfo", true);
            }

            if (skillInfo != null)
            {
                GameObject skillCount = skillInfo.gameObject.transform.Find("label").gameObject;
                // `id` must be present in `_players`, because the dictionary indexer throws on a
                // missing key.
                Player p = _players[id];
                skillCount.GetComponent<UILabel>().text = p.SkillCount().ToString();                
            }
        }
    }

    /// <summary>
    /// Works like `RefreshSkillHUD`, but shows the player's buyout count in the "BuyoutInfo" label
    /// of every slot.
    /// </summary>
    public void RefreshBuyoutHUD(long id)
    {
        int idx = GetHUDIndex(id);
        if (idx > -1)
        {
            Transform buyoutInfo = util.FindChildRecursive(_hudMainUI[idx].transform, "BuyoutInfo", true);

            if (buyoutInfo != null)
            {
                GameObject buyoutCount = buyoutInfo.gameObject.transform.Find("label").gameObject;
                Player p = _players[id];
                buyoutCount.GetComponent<UILabel>().text = p.GetBuyoutCount().ToString();
            }
        }
    }

    public void RefreshMapAbilityGrade(long id)
    {
        int idx = GetHUDIndex(id);
        if (idx > -1)
        {
            GameObject go = null;
            // On a toll-bonus map the grade goes into "TollBonusInfo"; on any other map it goes
            // into "mystery_info".
            if (MapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.TOLL_BONUS)
            {
                go = util.FindChildRecursive(_hudMainUI[idx].transform, "TollBonusInfo", true).gameObject;
            }
            else
            {
                go = util.FindChildRecursive(_hudMainUI[idx].transform, "mystery_info", true).gameObject;
            }


            if (go != null)
            {
                GameObject label = go.transform.Find("label").gameObject;
                Player p = _players[id];
                label.GetComponent<UILabel>().text = p.MapAbilityGrade.ToString();
            }
        }
    }

    public IEnumerator ShowEmotionBalloon(long id, EMOTION_TYPE eType, string content = "", int value = 0, bool bSystem = false)
    {
        // The balloon is shown only in the game scene and only for a known player. Otherwise the
        // coroutine ends at once.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
            yield break;

        GamePlayer gp = GetPlayInfo(id);

        if (gp == null)
        {
            yield break;
        }

        // The balloon name uses the HUD index plus one, so index 0 looks up
        // "HUD_01_emoticon_balloon". A missing balloon is logged and skipped.
        Transform transEmoticonBalloon = util.FindChildRecursive(GetUIRoot().transform, string.Format("HUD_0{0}_emoticon_balloon", GetHUDIndex(id) + 1), true);

        if(transEmoticonBalloon == null)
        {
            GodLib.MLog.Log("[ShowEmotionBalloon] transEmoticonBalloon == null id: " + id);
            yield break;
        }

        GameObject goEmoticonBalloon = transEmoticonBalloon.gameObject;
        UILabel uiLabel = util.Find(goEmoticonBalloon, "label_emo/Label").GetComponent<UILabel>();

        // ET_MAX marks a text-only balloon, where `content` is a string key. The special-string
        // formatter is used for "e_emotionguide" or any nonzero value. If the balloon is already
        // visible, only its text changes and its timer is not restarted.
        if (eType == EMOTION_TYPE.ET_MAX)
        {
            if (content == "e_emotionguide" || value != 0)
            {
                uiLabel.text = StringManager.Instance().GetSpecialString(content, value);
            }
            else
            {
                uiLabel.text = StringManager.Instance().GetString(content);
            }

            if (goEmoticonBalloon.activeSelf == true)
                yield break;
        }
        else if (eType < EMOTION_TYPE.ET_IMOTICON_START || EMOTION_TYPE.ET_IMOTICON_END < eType)
        {
            // Types outside the emoticon range are character emotions, looked up by the equipped
            // character's item id. Missing data ends the coroutine before anything is shown.
            EMOTION_INFO info = DataManager.instance.GetCharacterEmotionInfo(gp.EquipInfo.character.iteminfo_char_ID, eType);
            if (info == null)
                yield break;         

            if (!string.IsNullOrEmpty(info.soundName) && !bSystem)
            {                
                // System balloons never play sound. For types 21 to 24, the sound plays only when
                // the random draw is below 30. Every other type plays it each time.
                if ((int)eType >= 21 && (int)eType <= 24)
                {
                    if (util.GetRandomNum(0, 99) < 30)
                        SoundManager.instance.Play(new SoundInfo { soundName = string.Format("Sound/{0}", info.soundName), isBGM = false });
                }
                else
                {
                    SoundManager.instance.Play(new SoundInfo { soundName = string.Format("Sound/{0}", info.soundName), isBGM = false });
                }
            }
            uiLabel.text = StringManager.Instance().GetString(info.stringID);
        }

        goEmoticonBalloon.SetActive(true);

        // Emoticon types do not set the label text. Instead they play a clip numbered with two
        // digits; for example, type value 7 plays "ingame_hud_emoticon_balloon_07".
        if (EMOTION_TYPE.ET_IMOTICON_START <= eType && eType <= EMOTION_TYPE.ET_IMOTICON_END)
        {
            goEmoticonBalloon.GetComponent<Animation>().Play(string.Format("ingame_hud_emoticon_balloon_{0:D2}", (int)eType));
        }
        else
        {
            goEmoticonBalloon.GetComponent<Animation>().Play("ingame_hud_emoticon_balloon");
        }

        // The balloon stays up for two seconds and is then hidden by this same coroutine.
        yield return new WaitForSeconds(2.0f);
        goEmoticonBalloon.SetActive(false);
    }

    /// <summary>
    /// This overload finds the player by equipped character id rather than by account id. It scans
    /// `_characters` and stops at the first match.
    /// </summary>
    public IEnumerator ShowEmotionBalloon(int characterId, string stringKey, float showTime = 3.0f)
    {
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
            yield break;

        GamePlayer gp = null;

        var iter = _characters.GetEnumerator();
        while (iter.MoveNext())
        {
            GameObject go = iter.Current.Value;
            GamePlayer playerInfo = go.GetComponent<GamePlayer>();
            if(playerInfo.EquipInfo.character.iteminfo_char_ID == characterId)
            {
                gp = playerInfo;
                break;
            }
        }

        if (gp == null)
        {
            yield break;
        }

        // The HUD slot is taken from the found player's account id. Apart from that, the display
        // follows the text-only path of the other overload, with a caller-chosen duration.
        Transform transEmoticonBalloon = util.FindChildRecursive(GetUIRoot().transform, string.Format("HUD_0{0}_emoticon_balloon", GetHUDIndex(gp.UserInfo.accountSeq) + 1), true);
        if (transEmoticonBalloon == null)
            yield break;

        GameObject goEmoticonBalloon = transEmoticonBalloon.gameObject;        

        UILabel uiLabel = util.Find(goEmoticonBalloon, "label_emo/Label").GetComponent<UILabel>();
        uiLabel.text = StringManager.Instance().GetString(stringKey);

        goEmoticonBalloon.SetActive(true);
        goEmoticonBalloon.GetComponent<Animation>().Play("ingame_hud_emoticon_balloon");

        yield return new WaitForSeconds(showTime);
        goEmoticonBalloon.SetActive(false);
    }

    /// <summary>
    /// The cow plays pose 1 first, then takes a random step up or down among poses 1 to 3, wrapping
    /// at both ends. For example, 3 up wraps to 1, giving "switch_3to1", and 1 down wraps to 3.
    /// This loops forever, pausing five seconds after each pose, until it is stopped by name.
    /// </summary>
    public IEnumerator IdleGoldCow()
    {
        int prevStep = 1;

        yield return StartCoroutine(util.WaitAnimation(_goGoldCow.GetComponent<Animation>(), "ingame_gold_cow_pose_01"));
        while (true)
        {
            int nextStep = prevStep;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                nextStep++;
                if (nextStep == 4)
                    nextStep = 1;
            }
            else
            {
                nextStep--;
                if (nextStep == 0)
                    nextStep = 3;
            }

            yield return StartCoroutine(util.WaitAnimation(_goGoldCow.GetComponent<Animation>(), string.Format("ingame_gold_cow_pose_switch_{0}to{1}", prevStep, nextStep)));
            _goGoldCow.GetComponent<Animation>().Play(string.Format("ingame_gold_cow_pose_0{0}", nextStep));
            prevStep = nextStep;

            yield return new WaitForSeconds(5.0f);
        }
    }

    void PlayGoldCowLevelAnimation()
    {
        // Children 1 to 4 are checked, and only the one matching `_curGoldCowStep` stays active. A
        // step of 0 hides all of them.
        for (int i = 1; i < 5; ++i)
        {
            GameObject go = util.Find(_goGoldCowLevel, string.Format("pivot/gold_cow_level_0{0}", i));
            go.SetActive(_curGoldCowStep == i);
        }
        _goGoldCowLevel.GetComponent<Animation>().Play("ingame_gold_cow_level_up");		

        // 이펙트 연계
        if (3 < _curGoldCowStep)
        {
            GameObject burg = util.Find(_goGoldCow, "eff_gold_cow_burf_2");
            if (burg.activeSelf == false)
            {
                util.Find(_goGoldCow, "eff_gold_cow_burf_1").SetActive(false);
                burg.SetActive(true);
            }
        }
        else if (2 < _curGoldCowStep)
        {
            util.Find(_goGoldCow, "eff_gold_cow_burf_1").SetActive(true);
        }
    }

    /// <summary>
    /// On show, the level marker plays only once `_curGoldCowStep` is positive. The idle loop is
    /// started by string name, so that the `StopCoroutine` calls using that name can stop it.
    /// </summary>
    public IEnumerator ShowGoldCow(bool isShow)
    {        
        if(isShow)
        {
            _goGoldCow.SetActive(isShow);
            yield return StartCoroutine(util.WaitAnimation(_goGoldCow.GetComponent<Animation>(), "ingame_gold_cow_input"));
            _goGoldCowLevel.SetActive(true);

            if (0 < _curGoldCowStep)
                PlayGoldCowLevelAnimation();
            StartCoroutine("IdleGoldCow");
        }
        else
        {
            StopCoroutine("IdleGoldCow");
            _goGoldCowLevel.GetComponent<Animation>().Play("ingame_gold_cow_level_ouput");
            yield return StartCoroutine(util.WaitAnimation(_goGoldCow.GetComponent<Animation>(), "ingame_gold_cow_output"));
            // After the output clip, the cow and its level object are deactivated only when
            // `_goldCowPlyerID` is -1. Otherwise they stay active.
            if (-1 == _goldCowPlyerID)
            {
                _goGoldCowLevel.SetActive(false);
                _goGoldCow.SetActive(isShow);
            }
        }
    }

    /// <summary>
    /// The idle loop is stopped so the upgrade clip is not interrupted by pose switches. The level
    /// display is then refreshed and the loop restarted.
    /// </summary>
    public IEnumerator UpdateGoldCow()
    {
        StopCoroutine("IdleGoldCow");
        yield return StartCoroutine(util.WaitAnimation(_goGoldCow.GetComponent<Animation>(), "ingame_gold_cow_upgrade"));
        PlayGoldCowLevelAnimation();
        StartCoroutine("IdleGoldCow");
    }

    /// <summary>
    /// A character that is missing or inactive is skipped. Otherwise the coroutine waits until the
    /// character's animation coroutine ends.
    /// </summary>
    public IEnumerator PlayCharAnimation(long playerID, string aniName, bool reserveIdle = true)
    {
        ingame_character ic = GetIngameCharacter(playerID);
        if (ic == null || !ic.gameObject.activeSelf)
            yield break;

        yield return StartCoroutine(ic.PlayAni(aniName, reserveIdle));
    }
}
