/*
 * Handles the board-side presentation for one match: gift-box drop items, pooled trail and
 * gold-cow particle effects, dimming of block regions, and the toll and reachable-step previews,
 * plus several HUD pieces (emoticon picker, story-mode quest panel, block info popup, ping icon).
 * Drop items live only as child objects named with a "gift_box_" prefix and a trailing grade
 * digit. StartDropItemSpawnEffect and AttachDropItem create them, and CheckDropItemAtArriveBlock
 * finds and consumes them. Effects are reused from pools, either indexed by a caller-supplied
 * count or keyed by prefab path, and are deactivated rather than destroyed. The dice preview
 * darkens every region and then brightens only the reachable ones; the Block.IsDark flags keep the
 * darkening from being applied twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ingame_main : MonoBehaviour
{
    /// <summary>
    /// Coroutine run when a player lands on a block. It consumes that block's gift box, if any, and
    /// for the local player shows a pickup toast that hides itself after two seconds.
    /// </summary>
    public IEnumerator CheckDropItemAtArriveBlock(long playerID, int blockID)
    {
        ingame_main.Block curBlock = GetBlock(blockID);
        // An ice barrier on the block leaves the gift box in place, with no sound, effect or
        // toast.
        if (curBlock.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_ICE_BARRIER) != null)
        {
            yield break;
        }

        GameObject goRegion = GetRegion(blockID);
        Transform dropItem = util.FindChildRecursive(goRegion.transform, "gift_box_", false);

        if (dropItem != null)
        {
            // 아이템 획득 사운드.
            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/FX_Ingame_GiftGet", isBGM = false });

            // The pickup effect is created once per region and then reused; the name it is given
            // is what lets the Find call locate it on later pickups.
            GameObject goDropItemGet = util.Find(goRegion, "drop_item_get_effect", true);
            if (goDropItemGet == null)
            {
                goDropItemGet = GameObject.Instantiate(_goDropItemGet, new Vector3(dropItem.position.x, dropItem.position.y, -20.0f), Quaternion.identity);
                goDropItemGet.transform.parent = goRegion.transform;
                goDropItemGet.name = "drop_item_get_effect";
            }

            StartCoroutine(util.DelayDeactiveByEffectAlive(goDropItemGet, false));

            // Unparenting first makes later recursive searches in this frame stop finding the box,
            // because Destroy only takes effect at the end of the frame. That deferral is also why
            // dropItem.name can still be read below.
            dropItem.parent = null;
            GameObject.Destroy(dropItem.gameObject);

            if (GameGlobal.Instance().isObserverMode == false)
            {
                if (CurrentMyPlayerID == playerID)
                {
                    // Records the latest pickup so that the delayed hide at the end only closes
                    // the toast if no newer pickup has taken it over.
                    _curDropItemblockID = blockID;

                    // The grade is the last character of the box name, e.g. "gift_box_3" gives
                    // grade 3 and setting index 2. A name that does not end in a digit makes
                    // Convert.ToInt32 throw.
                    int grade = Convert.ToInt32(dropItem.name.Substring(dropItem.name.Length - 1));
                    int itemIndex = grade - 1;
                    DROP_ITEM_SETTING_INFO settingInfo = DataManager.instance._dropItemSettingInfoList[itemIndex];

                    // The sub text is hidden only for the DROP_ITEM_POS_SHIP_DELETE item type. The
                    // itemtype read here is the value AttachDropItem last wrote into this shared
                    // setting entry.
                    bool bGetItem = settingInfo.itemtype != (int)ITEM_CODE.DROP_ITEM_POS_SHIP_DELETE;
                    _goGetDropItemToastPopup.SetActive(true);
                    _goGetDropItemToastPopupTextSub.SetActive(bGetItem);

                    // Rewinding to time 0 at speed 1 restarts the toast animation from the
                    // beginning, even if it is already playing.
                    _goGetDropItemToastPopup.GetComponent<Animation>()["ingame_toast_alert"].time = 0.0f;
                    _goGetDropItemToastPopup.GetComponent<Animation>()["ingame_toast_alert"].speed = 1.0f;
                    _goGetDropItemToastPopup.GetComponent<Animation>().Play("ingame_toast_alert");

                    util.Find(_goGetDropItemToastPopup, "icons/icon_01", false).GetComponent<UITexture>().mainTexture = 
                        ResourceManager.Load(string.Format("Sprite{0}", settingInfo.iconTextureName)) as Texture;

                    util.Find(_goGetDropItemToastPopup, "text_title", false).GetComponent<UILabel>().text = 
                        StringManager.Instance().GetString(settingInfo.toastString, null);

                    yield return new WaitForSeconds(2.0f);
                    if (_goGetDropItemToastPopup.activeSelf && _curDropItemblockID == blockID)
                    {
                        // Sets the clip to its end with speed -1 so it plays in reverse. The popup
                        // is deactivated straight after starting the clip.
                        _goGetDropItemToastPopup.GetComponent<Animation>()["ingame_toast_alert"].time = _goGetDropItemToastPopup.GetComponent<Animation>()["ingame_toast_alert"].length;
                        _goGetDropItemToastPopup.GetComponent<Animation>()["ingame_toast_alert"].speed = -1.0f;
                        _goGetDropItemToastPopup.GetComponent<Animation>().Play("ingame_toast_alert");
                        _goGetDropItemToastPopup.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a grade-specific gift box prefab under the region and names it
    /// "gift_box_&lt;grade&gt;", which is what the lookups elsewhere search for. Grade must be 1 or
    /// more, because it indexes the setting list at grade - 1.
    /// </summary>
    private void AttachDropItem(GameObject goTarget, int grade, int itemtype)
    {
        GameObject goGiftBox = util.AddChild(goTarget, ResourceManager.Load<GameObject>(string.Format("Effect/Prefab/ingame/eff_object_gift_box_{0}", grade)));
        goGiftBox.name = string.Format("gift_box_{0}", grade);

        int itemIndex = grade - 1;
        // Overwrites the item type in the shared per-grade setting, so every box of this grade
        // reports the most recently attached type when it is picked up.
        DataManager.instance._dropItemSettingInfoList[itemIndex].itemtype = itemtype;
        DROP_ITEM_SETTING_INFO settingInfo = DataManager.instance._dropItemSettingInfoList[itemIndex];

        Texture texture = ResourceManager.Load(string.Format("Sprite{0}", settingInfo.effectTextureName)) as Texture;
        // Sets the texture on the particle renderer's shared material, so the change applies to
        // every renderer using that material and not only to this box.
        util.Find(goGiftBox, "gift_box", false).GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
    }

    /// <summary>
    /// Plays a spawn effect over the region and replaces any gift box already there with a new one
    /// of the given grade and type.
    /// </summary>
    private void StartDropItemSpawnEffect(GameObject targetRegion, int effectCount, int dropItemGrade, int dropItemType)
    {
        GameObject spawnEffect = null;
        // Pool slots are chosen by effectCount so that effects started together use different
        // objects. When the index is at or past the pool size, a new effect is created and
        // appended.
        if (effectCount < _dropItemSpawnEffectList.Count)
        {
            spawnEffect = _dropItemSpawnEffectList[effectCount];
        }
        else
        {
            spawnEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(_spawnDropItemEffectName));
            _dropItemSpawnEffectList.Add(spawnEffect);
        }

        spawnEffect.transform.position = new Vector3(targetRegion.transform.position.x, targetRegion.transform.position.y, -50.0f);
        StartCoroutine(util.DelayDeactiveByEffectAlive(spawnEffect, true));

        Transform dropItem = util.FindChildRecursive(targetRegion.transform, "gift_box_", false);
        if (dropItem != null)
        {                            
            dropItem.parent = null;
            GameObject.Destroy(dropItem.gameObject);
        }

        AttachDropItem(targetRegion, dropItemGrade, dropItemType);
    }

    /// <summary>
    /// Moves a pooled copy of the given effect prefab from start to dest, then clears its particles
    /// and hides it. The pool is keyed by prefab path.
    /// </summary>
    private IEnumerator StartTrailEffect(Vector3 start, Vector3 dest, string effect)
    {
        GameObject effectObject = null;
        // Takes the first inactive copy; copies still active belong to trails that are still
        // running.
        if (_trailEffectMap.ContainsKey(effect))
        {
            for (int ix = 0; ix < _trailEffectMap[effect].Count; ++ix)
            {
                if (_trailEffectMap[effect][ix].activeSelf == false)
                {
                    effectObject = _trailEffectMap[effect][ix];
                    break;
                }
            }
        }

        // With no free copy, a new one is created and added to the pool list, and the list itself
        // is created on first use of this prefab.
        if (effectObject == null)
        {
            List<GameObject> listEffects = null;
            if (_trailEffectMap.TryGetValue(effect, out listEffects) == false)
            {
                listEffects = new List<GameObject>();
                _trailEffectMap[effect] = listEffects;
            }

            effectObject = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(effect));
            listEffects.Add(effectObject);
        }
        
        effectObject.transform.position = new Vector3(start.x, start.y, -20.0f);
        // Activating before the move starts marks the copy as busy, so concurrent calls will not
        // pick it.
        effectObject.SetActive(true);
        yield return StartCoroutine(util.MovePosition(effectObject, new Vector3(dest.x, dest.y, -20.0f), 1));

        // Clearing the particles, inactive children included, stops leftover particles from
        // showing when this copy is reused.
        ParticleSystem[] ps = effectObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem iter in ps)
        {
            iter.Clear();
        }
        effectObject.SetActive(false);
    }

    /// <summary>
    /// Gold-cow variant of the trail. It uses a pool indexed by effectCount instead of the
    /// first-inactive search, so each caller index keeps its own object.
    /// </summary>
    private IEnumerator StartTrailEffect(Vector3 start, Vector3 dest, int effectCount)
    {
        GameObject effect = null;
        if (effectCount < _goldCowTrailEffectList.Count)
        {
            effect = _goldCowTrailEffectList[effectCount];
        }
        else
        {            
            effect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/eff_gold_cow_trail"));
            _goldCowTrailEffectList.Add(effect);
        }
        
        effect.transform.position = new Vector3(start.x, start.y, -20.0f);
        effect.SetActive(true);
        yield return StartCoroutine(util.MovePosition(effect, new Vector3(dest.x, dest.y, -20.0f), 1));

        ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem iter in ps)
        { 
            iter.Clear();
        }
        effect.SetActive(false);
    }

    /// <summary>
    /// Runs the gold-cow trail to dest, then plays the stand effect for the current gold-cow step
    /// there and hides it once its particles have finished.
    /// </summary>
    private IEnumerator StartGoldCowTrailEffect(Vector3 start, Vector3 dest, int effectCount)
    {
        yield return StartCoroutine(StartTrailEffect(start, dest, effectCount));
        GameObject effect = null;
        // _curGoldCowStep is 1-based; each step has its own pool list and prefab, e.g. step 2 uses
        // list index 1 and the prefab path ending in "_2".
        if (effectCount < _goldCowStandEffectList[_curGoldCowStep - 1].Count)
        {
            effect = _goldCowStandEffectList[_curGoldCowStep - 1][effectCount];
        }
        else
        {
            effect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(string.Format("Effect/Prefab/eff_gold_cow_upgrade3_{0}", _curGoldCowStep)));
            _goldCowStandEffectList[_curGoldCowStep - 1].Add(effect);
        }
        
        effect.transform.position = dest;
        effect.SetActive(true);
        yield return StartCoroutine(util.WaitParticleEffectAlive(effect));
        effect.SetActive(false);
    }

    /// <summary>
    /// Starts one gold-cow trail from the gold-cow block to every occupied block owned by the
    /// buffed player's team. The trails run in parallel.
    /// </summary>
    private void ShowGoldCowEffect(long goldCowBuffPlyerID)
    {
        GameObject fromObject = GetRegion(ingame_main.Block.Type.BT_GOLD_COW);

        int effectCount = 0;
        foreach (KeyValuePair<int, Block> iter in _blocks)
        {
            Block block = iter.Value;
            if (block.IsEmpty() == false)
            {
                if (IsSameTeam(block.Owner, goldCowBuffPlyerID))
                {
                    GameObject destObject = GetRegion(block.Id());
                    StartCoroutine(StartGoldCowTrailEffect(fromObject.transform.position, destObject.transform.position, effectCount));
                    // Each trail gets a distinct effectCount, so concurrent trails draw separate
                    // objects from the indexed pools.
                    effectCount++;
                }
            }
        }
    }

    /// <summary>
    /// Halves or doubles the RGB of every sprite under the region; alpha is left unchanged. Calls
    /// must alternate, e.g. 0.8 becomes 0.4 when dark and 0.8 again when restored.
    /// ChangeAllBlockDark and the dice preview keep that order through Block.IsDark.
    /// </summary>
    public void ChangeObjectDark(GameObject go, bool isDark)
    {
        // The mount is detached during the loop so its sprites keep their colour. Afterwards it is
        // reattached under the "block_ani" child.
        Transform mount = util.FindChildRecursive(go.transform, "char_mount", false);
        if (mount != null)
        {
            mount.parent = null;
        }

        SpriteRenderer[] sprs = go.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer iter in sprs)
        {
            SpriteRenderer spr = iter;
            Color color = spr.color;
            if (isDark == true)
            {
                color.r *= 0.5f;
                color.g *= 0.5f;
                color.b *= 0.5f;
            }
            else
            {
                color.r *= 2.0f;
                color.g *= 2.0f;
                color.b *= 2.0f;
            }
            spr.color = color;
        }

        if (mount != null)
        {
            mount.parent = util.FindChildRecursive(go.transform, "block_ani", false);
        }
    }

    /// <summary>
    /// Applies the dark state to each region whose block flag differs, so repeated calls do not
    /// darken the same region twice. Every region key must also exist in _blocks.
    /// </summary>
    public void ChangeAllBlockDark(bool isDark)
    {
        foreach (KeyValuePair<int, GameObject> iter in _regionMap)
        {
            if (_blocks[iter.Key].IsDark != isDark)
            {
                GameObject go = iter.Value;
                ChangeObjectDark(go, isDark);
                _blocks[iter.Key].IsDark = isDark;
            }
        }
    }

    /// <summary>
    /// Flips the general toll overlay; the actual work happens in ShowBlockTollUI.
    /// </summary>
    public void ToggleShowBlockTollUI()
    {
        ShowBlockTollUI(!IsShowBlockTollUI);
    }

    /// <summary>
    /// Shows or hides toll alerts on every owned block that currently charges a toll, along with
    /// each character's owned-block and goods info. Calls that do not change the state return
    /// early.
    /// </summary>
    public void ShowBlockTollUI(bool bShow)
    {
        if (IsShowBlockTollUI == bShow)
            return;
        IsShowBlockTollUI = bShow;

        // 지역 통행료 UI 보이기
        foreach (KeyValuePair<int, Block> iter in _blocks)
        {
            ingame_main.Block block = iter.Value;

            long currentToll = GetBlockCurrentToll(block);
            if (block.IsEmpty() == false && currentToll > 0)
            {
                GameObject goRegion = GetRegion(block.Id());
                alert_control ac = goRegion.GetComponent<alert_control>();

                if (bShow == true)
                {
                    GameObject goAlert = null;
                    // Blocks owned by the local player's team get the safety alert, and all other
                    // owned blocks get the danger alert.
                    if (IsSameTeam(CurrentMyPlayerID, block.Owner) == true)
                    {
                        goAlert = ac.OnShowAlert("INGAME_ALERT_MOVABLE_TOLLS_SAFETY", (int)alert_control.AlertType.AT_MOVABLE_TOLLS);
                    }
                    else
                    {
                        goAlert = ac.OnShowAlert("INGAME_ALERT_MOVABLE_TOLLS_DANGER", (int)alert_control.AlertType.AT_MOVABLE_TOLLS);
                    }

                    if (goAlert != null)
                    {
                        goAlert.transform.Find("text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(currentToll, true);
                    }
                }
                else
                {
                    // Removes the toll alert only when it is one of the two toll alerts. Other
                    // alerts that share the AT_MOVABLE_TOLLS slot stay up.
                    if (ac.CurAlerts[(int)alert_control.AlertType.AT_MOVABLE_TOLLS] != null)
                    {
                        if (ac.CurAlerts[(int)alert_control.AlertType.AT_MOVABLE_TOLLS].name.Equals("INGAME_ALERT_MOVABLE_TOLLS_DANGER")
                            || ac.CurAlerts[(int)alert_control.AlertType.AT_MOVABLE_TOLLS].name.Equals("INGAME_ALERT_MOVABLE_TOLLS_SAFETY"))
                        {
                            ac.OffCurrentAlert((int)alert_control.AlertType.AT_MOVABLE_TOLLS, IsShowBlockTollUIByDice);
                        }
                    }
                }
            }
        }

        // 유저 통행료 UI 보이기
        foreach (KeyValuePair<long, GameObject> iter in _characters)
        {
            GameObject go = iter.Value;
            GamePlayer gamePlayerScript = go.GetComponent<GamePlayer>();
            // Players who are choosing a skill are skipped, so their toll display is not touched.
            if (gamePlayerScript.WaitingSkillSelect == false)
            {
                gamePlayerScript.ShowOwnedBlockCount(bShow);
                gamePlayerScript.IncreseTollByCharmBlockCount();
            }
        }

        // Hiding above also removed the danger alerts that belong to an active dice preview, so
        // the preview is rebuilt.
        if (IsShowBlockTollUIByDice && bShow == false)
        {
            ShowBlockTollUIByDice(true);
        }

        StartCoroutine(ShowUserGoodsInfo(bShow));
    }

    /// <summary>
    /// Shows instantly, but waits for the out animation before deactivating. Nothing happens when
    /// the object is already in the requested state.
    /// </summary>
    IEnumerator ShowBlockNumber(GameObject go, bool bShow)
    {
        if (go.activeSelf != bShow)
        {
            Animation _anim = go.transform.Find("main").gameObject.GetComponent<Animation>();
            if (bShow)
            {
                go.SetActive(true);
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(_anim, "ingame_alert_out"));
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Walks up to step blocks from the player's block and, for each step count that survives the
    /// buff filters, undarkens that region and places a numbered marker with a danger or safety
    /// arrow. A danger toll alert is also shown on enemy blocks.
    /// </summary>
    public void ShowBlockTollUIByDice(Player pl, int step, int minStep, bool isForward = true, int blockNumOffset = 0)
    {
        // 정찰드론 등으로 캐릭터가 유저가 아닌 다른 캐릭터를 가지고 있을 때는 해당 케릭터를 기준으로 하여 처리한다.
        foreach (KeyValuePair<long, Player> iter in GetPlayers())
        {
            Player tmpPlayer = iter.Value;
            if (tmpPlayer != pl && tmpPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_DOLL && tmpPlayer.GetBuffInfo().triggerPlayerId == pl.AccountId())
            {
                pl = tmpPlayer;
                break;
            }
            else if (tmpPlayer != pl && tmpPlayer.GetBuffInfo().buffType == BUFF_TYPE.BFT_DOLL_REVERSE && tmpPlayer.GetBuffInfo().triggerPlayerId == pl.AccountId())
            {
                pl = tmpPlayer;
                isForward = false;
                break;
            }
        }

        BUFF_INFO curBuffInfo = pl.GetBuffInfo();

        ingame_main.Block block = GetBlock(pl.CurrentBlockId());
        // The block advances on every iteration, even ones skipped by a continue, so block is
        // always i + 1 steps away and matches label i + 1.
        for (int i = 0; i < step; i++)
        {
            if (isForward)
            {
                if (i != 0)
                {
                    block = block.Next();
                }
                else
                {
                    // NOTE: 횡단보도에서 가는 것은 이 이후로 처리 한다.
                    block = block.NextAtFirst();
                }
            }
            else
            {
                block = block.Prev();
            }

            // NOTE: 실제로 나오는 숫자와 같아야 함.
            if (minStep < i)
            {
                if (curBuffInfo.buffType == BUFF_TYPE.BFT_DICECONTROL)
                {
                    // Dice control shows only the single fixed total, e.g. a value of 7 keeps only
                    // i = 6.
                    if ((int)curBuffInfo.value != (i+1))
                    {
                        continue;
                    }
                }
                else if (curBuffInfo.buffType == BUFF_TYPE.BFT_AVOID_ENEMY_CITY)
                {
                    // The avoid-enemy-city buff hides occupied blocks owned by another team.
                    if (block.IsEmpty() == false)
                    {
                        if (IsSameTeam(block.Owner, pl.AccountId()) == false)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    if (curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE_AND_JUMP)
                    {
                        // With this buff only multiples of four are shown: i = 3, 7, 11 and so on
                        // give 4, 8, 12.
                        if (((i + 1) % 4) != 0)
                        {
                            continue;
                        }
                    }
                    else if ((i % 2) == 0)
                    {
                        // Fixed double and even buffs skip even i, which leaves only even totals.
                        if (curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE 
                            || curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_EVEN_DICE
                            || curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE_BUFF)
                        {
                            continue;
                        }
                    }
                    else if (curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_ODD_DICE)
                    {
                        // The odd buff skips odd i; even i passes the check above untouched, which
                        // leaves odd totals 1, 3, 5 and so on.
                        continue;
                    }
                }

                GameObject toRegion = GetRegion(block.Id());
                // Everything was darkened first, so each reachable region is restored here and its
                // flag cleared. This keeps the later ChangeAllBlockDark(false) from doubling it.
                if (block.IsDark)
                {
                    ChangeObjectDark(toRegion, false);
                    block.IsDark = false;
                }

                bool isBad = false;
                long tollToDisplay = GetBlockCurrentToll(block);
                if (block.IsEmpty() == false && tollToDisplay > 0)
                {
                    // NOTE: 내 땅에 입장할 경우 공연권 효과가 있으면 탈출할 수 있음.
					long ownerForConcert = -1;
					blockBuff_control tgtBlockBuffControl = block.GetBuffControl();
					if (tgtBlockBuffControl != null)
				    {
						BUFF_INFO resultBuffInfo = tgtBlockBuffControl.GetBuffByType(BUFF_TYPE.BFT_CONCERT_TICKET);
						if (resultBuffInfo != null)
						{
							ownerForConcert = resultBuffInfo.triggerPlayerId;
						}
					}

                    // An enemy block is bad unless a concert ticket on it was triggered by the
                    // player's team. Only this case shows the danger alert.
                    if (IsSameTeam(pl.AccountId(), block.Owner) == false)
                    {
                        isBad = true;
						if (ownerForConcert != -1 && IsSameTeam(pl.AccountId(), ownerForConcert))
						{
							isBad = false;
						}

						if (isBad)
						{
	                        alert_control real_ac = toRegion.GetComponent<alert_control>();
	                        GameObject goAlert = real_ac.OnShowAlert("INGAME_ALERT_MOVABLE_TOLLS_DANGER", (int)alert_control.AlertType.AT_MOVABLE_TOLLS);
	                        if (goAlert != null)
	                        {
	                            goAlert.transform.Find("text_money").gameObject.GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(tollToDisplay, true);
	                        }
						}
                    }
                    else
                    {
						// An own-team block is bad only if a concert ticket on it came from
						// another team. The arrow turns red, but no toll alert is shown.
						if (ownerForConcert != -1 && IsSameTeam(pl.AccountId(), ownerForConcert) == false)
						{
							isBad = true;
						}
                    }
                }

                // Markers are indexed by step plus offset. The confusion pass uses offset 12, so
                // its backward markers occupy different entries from the forward ones.
                GameObject realToRegionNumber = _movableBlockNumber[i + blockNumOffset];
                realToRegionNumber.SetActive(true);

                UILabel number = util.Find(realToRegionNumber, "text_num", false).GetComponent<UILabel>();
                number.text = (i + 1).ToString();

                util.TransToUIWorldPoint(realToRegionNumber, toRegion);
                util.Find(realToRegionNumber, "img_danger_arrow", false).SetActive(isBad);
                util.Find(realToRegionNumber, "img_safety_arrow", false).SetActive(!isBad);
            }
        }
    }

    /// <summary>
    /// Entry point for the reachable-step preview. It applies only on the local player's own turn,
    /// outside observer mode and the dummy server, and only when the preview is enabled.
    /// </summary>
    public void ShowBlockTollUIByDice(bool bShow)
    {
        if (IsOwnerTurn() == false)
            return;

        if (UseDummyServer)
        {
            return;
        }

        if (IsEnableBlockTollUIByDice == false)
        {
            return;
        }

        if (GameGlobal.Instance().isObserverMode)
        {
            return;
        }

        // The flag is stored before the prison check, so a jailed player still counts as showing
        // even though nothing is drawn.
        IsShowBlockTollUIByDice = bShow;

        if (bShow)
        {
            Player pl = GetPlayer(CurrentMyPlayerID);

            if (pl == null || pl.PrisonRemainedCount() != 0)
            {
                return;
            }

            ChangeAllBlockDark(true);

            // Defaults fit two dice (labels 2 to 12). One die gives minStep -1 and step 6; three
            // dice give minStep 1 and step 18.
            int minStep = 0;
            int step = 12;

            if (_diceControl.CurrentDiceCount == 1)
            {
                minStep -= 1;
                step -= 6;
            }
            else if (_diceControl.CurrentDiceCount == 3)
            {
                minStep += 1;
                step += 6;
            }

            BUFF_INFO curBuffInfo = pl.GetBuffInfo();

            // NOTE: 버프 처리.
            if (curBuffInfo.buffType == BUFF_TYPE.BFT_HIGH_JUMP)
            {
                // High-jump and slow-with-goods buffs extend the walk by the buff value, e.g. 12 +
                // 3 checks 15 steps.
                step += (int)curBuffInfo.value;
            }
            else if (curBuffInfo.buffType == BUFF_TYPE.BFT_SLOW_N_DECREASE_GOODS_ACTIVE_RATE)
            {
                step += (int)curBuffInfo.value;
            }
            else if (curBuffInfo.buffType == BUFF_TYPE.BFT_SLOW
                || curBuffInfo.buffType == BUFF_TYPE.BFT_CONFUSION)
            {
                // Slow and confusion replace the walk length with the buff value. A
                // double-with-jump walks 24, which needs every marker entry.
                step = (int)curBuffInfo.value;
            }
            else if (curBuffInfo.buffType == BUFF_TYPE.BFT_FIX_DOUBLE_DICE_AND_JUMP)
            {
                step = 24;
            }

            // U-turn previews backwards. Confusion adds a second backward pass on the marker
            // entries from index 12.
            ShowBlockTollUIByDice(pl, step, minStep, (curBuffInfo.buffType != BUFF_TYPE.BFT_U_TURN), 0);

            if (curBuffInfo.buffType == BUFF_TYPE.BFT_CONFUSION)
            {
                ShowBlockTollUIByDice(pl, step, minStep, false, 12);
            }
        }
        else
        {
            ChangeAllBlockDark(false);
            // Hides all 24 markers, which covers every entry either pass can use.
            for (int i = 0; i < 24; ++i)
            {
                _movableBlockNumber[i].SetActive(false);
            }

            foreach (KeyValuePair<int, GameObject> iter in _regionMap)
            {
                GameObject go = iter.Value;
                alert_control ac = go.GetComponent<alert_control>();
                if (ac.CurAlerts[(int)alert_control.AlertType.AT_MOVABLE_TOLLS] != null)
                {
                    // Only danger alerts are removed here, which are the only kind the preview
                    // creates. Safety alerts from the general toll overlay stay.
                    if (ac.CurAlerts[(int)alert_control.AlertType.AT_MOVABLE_TOLLS].name.Equals("INGAME_ALERT_MOVABLE_TOLLS_DANGER"))
                    {
                        ac.OffCurrentAlert((int)alert_control.AlertType.AT_MOVABLE_TOLLS, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates goods info on every character that has a GamePlayer, then yields one frame.
    /// </summary>
    public IEnumerator ShowUserGoodsInfo(bool bShow)
    {
        foreach (KeyValuePair<long, GameObject> iter in _characters)
        {
            GameObject go = iter.Value;
            GamePlayer gamePlayerScript = go.GetComponent<GamePlayer>();
            if (gamePlayerScript != null)
            {
                gamePlayerScript.UpdateGoodsActiveCount(bShow);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Opens or closes the emoticon popup. It returns at once if the popup is already in the
    /// requested state.
    /// </summary>
    public IEnumerator ShowEmoticonSelect(bool bShow)
    {
        if (_bShowEmoticonSelect == bShow)
        {
            yield break;
        }

        _bShowEmoticonSelect = bShow;

        GameObject goEmoPopup = util.Find(_uiBtnEmoticon, "emo_popup", false);
        if (_bShowEmoticonSelect)
        {
            goEmoPopup.SetActive(true);
            goEmoPopup.GetComponent<Animation>().Play("ingame_ui_emo_popup_in");
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(goEmoPopup.GetComponent<Animation>(), "ingame_ui_emo_popup_out"));
            // Uses the flag rather than false, so a reopen requested while the out animation
            // played keeps the popup visible.
            goEmoPopup.SetActive(_bShowEmoticonSelect);
        }
    }

    private void ToggleShowEmoticonSelect()
    {
        // Emoticons have a 3-second cooldown on unscaled real time. During it, a guide balloon
        // shows the remaining whole seconds, e.g. last send 10.0 and now 11.5 gives (int)(10.0 -
        // 11.5 + 3 + 1) = 2.
        float emoCooltime = 3.0f;
        float curTime = Time.realtimeSinceStartup;
        if (curTime < _lastSendEmotioconTime + emoCooltime)
        {
            StartCoroutine(ShowEmotionBalloon(CurrentMyPlayerID, EMOTION_TYPE.ET_MAX, "e_emotionguide", (int)(_lastSendEmotioconTime - curTime + emoCooltime + 1.0f)));
            return;
        }

        StartCoroutine(ShowEmoticonSelect(_bShowEmoticonSelect == false));
    }

    private void SendEmoticon(GameObject obj)
    {
        // The characters after the first eight of the button name must form an integer id;
        // otherwise Convert.ToInt32 throws.
        string str = obj.name.Substring(8);
        OnEmoticon(Convert.ToInt32(str));
        StartCoroutine(ShowEmoticonSelect(false));
        // The cooldown starts from the moment of sending, not from when the popup closes.
        _lastSendEmotioconTime = Time.realtimeSinceStartup;
    }

    private void ToggleShowStorymodeQuest(GameObject go)
    {
        // Flips the quest panel's visibility based on whether it is active right now, without
        // auto-hiding it.
        util.StartSingleCoroutine(this, Co_ToggleShowStorymodeQuest(!_uiHudStorymodeQuest.activeSelf, false));
    }

    /// <summary>
    /// Waits one second and opens the waiting popup only if the game has not started by then.
    /// </summary>
    public System.Collections.IEnumerator ShowWaitingOtherPlayerPopup()
    {
        yield return new WaitForSeconds(1);
        if (_isGameStart) { yield break; }

        if (_goWaitingOtherPlayerPopup != null)
        {
            _goWaitingOtherPlayerPopup.SetActive(true);
        }
    }

    private IEnumerator Co_ToggleShowStorymodeQuest(bool isShow, bool isHideAfterShow)
    {
        // Deactivating first means the panel goes through a fresh enable even when it is already
        // active.
        _uiHudStorymodeQuest.SetActive(false);
        _uiHudStorymodeQuest.SetActive(isShow);

        // The panel hides itself after three seconds only when it was shown with auto-hide.
        if (isShow == true && isHideAfterShow == true)
        {
            yield return new WaitForSeconds(3);
            _uiHudStorymodeQuest.SetActive(false);
        }
    }

    public void HideBlockInfoPopup()
    {
        StartCoroutine(ShowBlockInfoPopup(false));
    }

    /// <summary>
    /// Fills the story-mode quest panel from the quest definition and player progress. A null
    /// progress list counts every quest as 0 and none as cleared; otherwise the list needs at least
    /// MAX_QUEST_ITEM_COUNT entries.
    /// </summary>
    public void RefreshStoryMode(STORYMODE_INFO storyInfo, List<STORYMODE_QUEST_ITEM_INFO> lstQuestItemInfo, bool showBubble)
    {
        GameObject uiHud = _uiHudStorymodeQuest;
        if (uiHud == null)
        {
            return;
        }

        UILabel uiTitle = util.GetComponent<UILabel>(uiHud, "main/txt_name", false);
        uiTitle.text = StringManager.Instance().GetString(storyInfo.title);

        int visibleCount = 0;
        for (int loop = 0; loop < (int)QUEST.MAX_QUEST_ITEM_COUNT; ++loop)
        {
            STORYMODE_QUEST_ITEM_INFO tmp = lstQuestItemInfo == null ? null : lstQuestItemInfo[loop];
            GameObject uiRoot = util.Find(uiHud, string.Format("main/txt_0{0}", (loop + 1).ToString()), false);

            long value = tmp == null ? 0 : tmp.value;
            // A slot is shown only when its quest id is positive. Any other slot is hidden and
            // does not count.
            bool visible = storyInfo.questItemInfo[loop].id > 0;
            bool clear = false;

            if (visible && tmp != null)
            {
                // Gold-card quests are never marked cleared here, while every other quest clears
                // when progress reaches its target.
                if (storyInfo.questItemInfo[loop].id != (int)ITEM_NUMBER.GOLD_CARD)
                {
                    clear = value >= storyInfo.questItemInfo[loop].value;
                }
            }

            uiRoot.SetActive(visible);
            util.Find(uiRoot, "clear", false).SetActive(clear);
            util.Find(uiRoot, "normal", false).SetActive(!clear);

            if (visible == true)
            {
                visibleCount++;
                UILabel uiValue = util.GetComponent<UILabel>(uiRoot, "txt", false);

                //U동전도 N동전과 같이 남은 개수 노출. 기획의도까지는 몰라서, 여기서만 그런 규칙 생김
                if (storyInfo.questItemInfo[loop].id == (int)ITEM_NUMBER.GOLD_CARD)
                {
                    // Gold-card quests show what is left instead of progress, e.g. a target of 10
                    // with 3 collected shows 7.
                    value = storyInfo.questItemInfo[loop].value - value;
                }

                uiValue.text = StorymodeManager.Instance.GetQuestString(
                    storyInfo.questItemInfo[loop].id,
                    storyInfo.questItemInfo[loop].value,
                    value);

                uiValue.color = clear ? util.GetColorFromHexStr("FED841FF") : Color.white;
            }
        }

        // The background variant matches the number of visible quests. A count of zero or more
        // than three hides all three.
        util.Find(uiHud, "main/black_01", false).SetActive(visibleCount == 1);
        util.Find(uiHud, "main/black_02", false).SetActive(visibleCount == 2);
        util.Find(uiHud, "main/black_03", false).SetActive(visibleCount == 3);

        // NOTE: 최대로 줄어들고 있는 경우 잠시 켜줬다 끄자.
        if (showBubble == true)
        {
            // If the panel was hidden, it pops up and hides again after three seconds; if it was
            // already open, it stays open.
            bool isHideAfterShow = !_uiHudStorymodeQuest.activeSelf;
            util.StartSingleCoroutine(this, Co_ToggleShowStorymodeQuest(true, isHideAfterShow));
        }
    }

    private void StopAutoPlay()
    {
        OnAutoPlay(false);
    }

    /// <summary>
    /// When a popup is already open, its out animation plays and it is deactivated before the new
    /// block is shown. Nothing is shown while block info popups are disabled.
    /// </summary>
    public IEnumerator ShowBlockInfoPopup(bool bShow, int blockID = 0)
    {
        popup_block_info popupScript = _blockInfoPopup.GetComponent<popup_block_info>();
        if (bShow)
        {
            if (IsShowBlockInfoPopup)
            {
                yield return StartCoroutine(util.WaitAnimation(popupScript.gameObject.GetComponent<Animation>(), "common_popup_out"));
                popupScript.gameObject.SetActive(false);
            }

            if (IsEnablePopupBlockInfo)
            {
                popupScript.Show(true, GetBlock(blockID));
            }
        }
        else
        {
            popupScript.Show(false, null);
        }
    }

    /// <summary>
    /// Story mode swaps chat and the emoticon button for story controls. The exit button also needs
    /// the ingame tutorial to be cleared.
    /// </summary>
    public void ShowIngameChatOrStoryBtns()
    {
        bool bPlayingStoryMode = StorymodeManager.Instance._isPlaying;
        _goIngameChat.SetActive(!bPlayingStoryMode);
        ActiveChat(!bPlayingStoryMode);

		_goBtnStoryExit.SetActive(bPlayingStoryMode && util.IsClearIngameTutorial());
        // Outside the tutorial, the quest panel is refreshed with zero progress and shown for
        // three seconds.
        if (bPlayingStoryMode && StorymodeManager.Instance._isTutorial == false)
        {
            _uiBtnStorymodeQuest.SetActive(StorymodeManager.Instance._isPlaying);
            RefreshStoryMode(StorymodeManager.Instance._curInfo, null, true);
            util.StartSingleCoroutine(this, Co_ToggleShowStorymodeQuest(true, true));
        }
        else
        {
            _uiBtnStorymodeQuest.SetActive(false);
        }
        _uiBtnEmoticon.SetActive(!bPlayingStoryMode);
    }

    /// <summary>
    /// Returns false while a choose-first-player popup exists under the popup panel, so the boast
    /// toast waits until it is gone.
    /// </summary>
    public bool CanShowWinningBoastToast()
    {
        Transform winnerFirstToastObj = util.FindChildRecursive(_uiPopupPanel.transform, "INGAME_POPUP_CHOOSE_FIRST_PLAYER", false);
        if (winnerFirstToastObj != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Updates only the first main HUD's ping sprite. Each lookup is null-checked, so a missing
    /// HUD, child or sprite leaves the display unchanged.
    /// </summary>
    public void UpdateLatency(long latency)
    {
        if (_hudMainUI[0] != null)
        {
            Transform ping = util.FindChildRecursive(_hudMainUI[0].transform, "ping", false);
            if (ping != null)
            {
                UISprite pingSprite = ping.GetComponent<UISprite>();
                if (pingSprite != null)
                {
                    pingSprite.spriteName = util.GetPingSpriteName(latency);
                }
            }
        }
    }
}
