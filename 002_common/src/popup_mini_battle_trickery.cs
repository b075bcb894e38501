/*
 * Runs a two-cup guessing minigame popup. Init caches the alert and cup objects, registers both
 * cup outlines for coin events and builds per-player portrait maps keyed by account id. Show plays
 * the intro animation, then enables the cup colliders only for a local player who is neither
 * bankrupt nor observing, and starts CheckTime. A tap or a null pick reaches SelectCoin, which
 * locks the cups and passes 0 (left) or 1 (right) to SelectIndex; SelectIndex records the pick
 * once and reports it to _main. ProcessResult later reveals who picked which cup, plays the win
 * and lose cup animations and closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class popup_mini_battle_trickery : popup_mini_battle
{
    /// <summary>
    /// Account id to that player's slot in the participant grid; filled in SetPlayerPortraitBattle.
    /// </summary>
    private Dictionary<long, GameObject> _players = new Dictionary<long, GameObject>();
    /// <summary>
    /// Account id to the portrait under the left cup, created hidden and shown in ProcessResult for
    /// players whose _select is 0; the right-cup map below works the same way for every other pick.
    /// </summary>
    private Dictionary<long, GameObject> _mapSelectLeftCupPlayer = new Dictionary<long, GameObject>();
    private Dictionary<long, GameObject> _mapSelectRightCupPlayer = new Dictionary<long, GameObject>();

    private Animation _ani;

    private GameObject _goWaiting;
    private GameObject _goSelectCup;
    private GameObject _goLeftCup;
    private GameObject _goRightCup;

    override public void Init(ingame_main main, P_GC_ON_MINI_BATTLE pOnMiniBattle)
    {
        base.Init(main, pOnMiniBattle);

        ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);
        util.Unused<ingame_main.Player>(player);

        _ani = util.GetComponent<Animation>(gameObject);
        util.Unused<Animation>(_ani);

        _goWaiting = util.Find(gameObject, "art_1_panel/waiting_player_alert");
        _goSelectCup = util.Find(gameObject, "art_1_panel/select_cup_alert");

        _goLeftCup = util.Find(gameObject, "art_1_panel/pivot_left/select_cup/cup/select_outline");
        _goRightCup = util.Find(gameObject, "art_1_panel/pivot_right/select_cup/cup/select_outline");
        // SelectCoin compares its argument against _goLeftCup, so the registered objects must be
        // these same outline objects for a tap to map to the right index.
        RegisterCoinEvent(_goLeftCup);
        RegisterCoinEvent(_goRightCup);
        
        // The maps are filled with Dictionary.Add, which throws on a duplicate key, so they are
        // emptied before the portraits are rebuilt.
        _players.Clear();
        _mapSelectLeftCupPlayer.Clear();
        _mapSelectRightCupPlayer.Clear();
        SetPlayerPortraitBattle();

        // The multiplier stays 1 unless the map has an ability with the win-minigame condition;
        // then the third argument of its first script is parsed as the multiplier. For example,
        // CurMultiplyValue 3 with an argument of "2" shows 6 on the reward label.
        int reward_multiple = 1;
        var mapId = main.MapLogicInfo.mapAbilityID;
        var ruleInfos = DataManager.instance.GetMapAbilityInfoList(mapId);
        MAP_ABILITY_INFO mapInfo = ruleInfos.Find(x => { return x.conditionType == (int)MAP_ABILTIY_CONDITION_TYPE.MACT_WIN_MINIGAME; });
        if(mapInfo != null)
        {
            reward_multiple = int.Parse(mapInfo.scriptList[0].args[2]);
        }

        int value = main.MiniBattleStep.CurMultiplyValue;
        var reward_label = util.GetComponent<UILabel>(gameObject, "art_2_panel/reward_txt/num");
        reward_label.text = string.Format(StringManager.Instance().GetString("new_minibattle_str_2"), value * reward_multiple);
    }

    private void SetPlayerPortraitBattle()
    {
        // The order only advances for non-bankrupt players, so slots player_1, player_2 and so on
        // are filled without gaps and bankrupt players get no entry in any map.
        int playerOrder = 1;
        foreach(var iterPlayer in _main.GetPlayers())
        {
            ingame_main.Player processPlayer = iterPlayer.Value;

            if(processPlayer.Bankruptcy) continue;

            GamePlayer gameUserInfo = _main.GetPlayInfo(processPlayer.AccountId());

            GameObject playerUI = util.Find(gameObject, string.Format("art_1_panel/participant/grid/player_{0}", playerOrder));
            playerUI.SetActive(true);

            _players.Add(processPlayer.AccountId(), playerUI);

            SetPlayerPortrait(gameUserInfo, util.Find(playerUI, "pivot"));

            playerUI = util.Find(gameObject, string.Format("art_1_panel/portrait_select_01/grid/player_{0}", playerOrder));
            SetPlayerPortrait(gameUserInfo, util.Find(playerUI, "pivot"));
            playerUI.SetActive(false);
            _mapSelectLeftCupPlayer.Add(processPlayer.AccountId(), playerUI);

            playerUI = util.Find(gameObject, string.Format("art_1_panel/portrait_select_02/grid/player_{0}", playerOrder));
            SetPlayerPortrait(gameUserInfo, util.Find(playerUI, "pivot"));
            playerUI.SetActive(false);
            _mapSelectRightCupPlayer.Add(processPlayer.AccountId(), playerUI);

            playerOrder++;
        }

        // Activated slots are laid out again so the visible participants close up in the grid.
        UIGrid grid = util.GetComponent<UIGrid>(gameObject, "art_1_panel/participant/grid");
        if(grid != null)
        {
            grid.Reposition();
        }
    }

    private void SetPlayerPortrait(GamePlayer gPlayer, GameObject portraitObject)
    {
        portraitObject.SetActive(true);

        util.Find(portraitObject, "Label").GetComponent<UILabel>().text = gPlayer.NickName();
        // Arial is switched on when StringManager reports the nickname as containing
        // mismatched-language text.
        util.Find(portraitObject, "Label").GetComponent<UILabel>().UseArial = StringManager.Instance().IsExistMismatchedLanguage(gPlayer.NickName());

        ITEM_CHARACTER eqInfo;
        // The portrait texture is replaced only when the equipped character's item info is found;
        // otherwise the existing texture stays.
        if(DataManager.instance.GetItemInfo(gPlayer.EquipInfo.character.iteminfo_char_ID, out eqInfo))
        {
            util.Find(portraitObject, "player_portrait/img_portrait").GetComponent<UITexture>().mainTexture = ResourceManager.Load(string.Format("Sprite{0}", eqInfo.portraitName)) as Texture;
        }

        // Team rooms pick the frame color from TeamColorName and other rooms from NormalColorName,
        // both indexed by the player's SlotIndex.
        if(!PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
        {
            util.Find(portraitObject, "player_portrait/bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.NormalColorName[gPlayer.SlotIndex]);
        }
        else
        {
            util.Find(portraitObject, "player_portrait/bg_character").gameObject.GetComponent<UISprite>().spriteName = string.Format("ingame_frame_character_{0}", util.TeamColorName[gPlayer.SlotIndex]);
        }
    }

    override public IEnumerator Show()
    {
        // The pick portraits and success markers are hidden before the intro so nothing from the
        // result state shows early.
        GameObject goLeftParticipant = util.Find(gameObject, "art_1_panel/portrait_select_01");
        GameObject goRightParticipant = util.Find(gameObject, "art_1_panel/portrait_select_02");
        goLeftParticipant.SetActive(false);
        goRightParticipant.SetActive(false);

        GameObject goSuccessLeft = util.Find(gameObject, "art_1_panel/pivot_left/select_cup/success");
        GameObject goSuccessRight = util.Find(gameObject, "art_1_panel/pivot_right/select_cup/success");
        goSuccessLeft.SetActive(false);
        goSuccessRight.SetActive(false);

        _goSelectCup.SetActive(false);
        _goWaiting.SetActive(false);

        // The cups are not enabled until the intro animation has finished.
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "minibattle_goldcow_in"));

        _goSelectCup.SetActive(true);
        // Bankrupt players and observers get no clickable cups, and the select alert is hidden
        // again for them.
        if(!_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy && !GameGlobal.Instance().isObserverMode)
        {
            _goLeftCup.GetComponent<BoxCollider>().enabled = true;
            _goRightCup.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            _goSelectCup.SetActive(false);
            _goLeftCup.GetComponent<BoxCollider>().enabled = false;
            _goRightCup.GetComponent<BoxCollider>().enabled = false;
        }

        // Started by name so that StopCoroutine("CheckTime") in SelectCoin can stop it.
        StartCoroutine("CheckTime");
    }

    /// <summary>
    /// Waits delayTime seconds of scaled game time, then sets the object's active state.
    /// </summary>
    IEnumerator DelayObjectActive(GameObject go, bool active, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        go.SetActive(active);
    }

    override public IEnumerator ProcessResult(P_GC_MINI_BATTLE_RESULT pMiniBattleResult)
    {
        _goWaiting.SetActive(false);

        GameObject goMainParticipant = util.Find(gameObject, "art_1_panel/participant");
        GameObject goLeftParticipant = util.Find(gameObject, "art_1_panel/portrait_select_01");
        GameObject goRightParticipant = util.Find(gameObject, "art_1_panel/portrait_select_02");
        goMainParticipant.SetActive(false);
        goLeftParticipant.SetActive(false);
        goRightParticipant.SetActive(false);

        GameObject goSuccess = null;
        // Entries with _playerId -1 are skipped. Every other id must be one added in
        // SetPlayerPortraitBattle, since the maps are read by indexer.
        for(int i = 0; i < pMiniBattleResult.resultList.Length; ++i)
        {
            if(pMiniBattleResult.resultList[i]._playerId == -1)
                continue;

            // Only the first entry that picked the winning cup chooses the success marker, so the
            // marker appears only if at least one player guessed right.
            if(pMiniBattleResult.selectResult == pMiniBattleResult.resultList[i]._select 
                && goSuccess == null)
            {
                if(pMiniBattleResult.selectResult == 0)
                {
                    goSuccess = util.Find(gameObject, "art_1_panel/pivot_left/select_cup/success");
                }
                else
                {
                    goSuccess = util.Find(gameObject, "art_1_panel/pivot_right/select_cup/success");
                }
            }

            // A _select of 0 counts as the left cup and any other value as the right, and the
            // cup's portrait panel is shown as soon as one player picked it.
            if(pMiniBattleResult.resultList[i]._select == 0)
            {
                goLeftParticipant.SetActive(true);
                _mapSelectLeftCupPlayer[pMiniBattleResult.resultList[i]._playerId].SetActive(true);
            }
            else
            {
                goRightParticipant.SetActive(true);
                _mapSelectRightCupPlayer[pMiniBattleResult.resultList[i]._playerId].SetActive(true);
            }
        }

        // For selectResult 0 the left cup plays cup_success_left and the right plays
        // cup_fail_right; any other value mirrors this with cup_success_right and cup_fail_left.
        string successAnimation = "cup_success_left";
        string failAnimation = "cup_fail_left";

        GameObject goResultSuccessCup = null;
        GameObject goResultFailCup = null;
        if(pMiniBattleResult.selectResult == 0)
        {
            goResultSuccessCup = util.Find(gameObject, "art_1_panel/pivot_left/select_cup");
            goResultFailCup = util.Find(gameObject, "art_1_panel/pivot_right/select_cup");
            successAnimation = "cup_success_left";
            failAnimation = "cup_fail_right";
        }
        else
        {
            goResultSuccessCup = util.Find(gameObject, "art_1_panel/pivot_right/select_cup");
            goResultFailCup = util.Find(gameObject, "art_1_panel/pivot_left/select_cup");
            successAnimation = "cup_success_right";
            failAnimation = "cup_fail_left";
        }

        if(goSuccess != null)
        {
            goSuccess.SetActive(true);
        }

        // Both cup animations start together, but only the fail animation is awaited before Close
        // runs.
        StartCoroutine(util.WaitAnimation(goResultSuccessCup.GetComponent<Animation>(), successAnimation));
        yield return StartCoroutine(util.WaitAnimation(goResultFailCup.GetComponent<Animation>(), failAnimation));

        yield return StartCoroutine(Close());
    }

    override protected void SelectCoin(GameObject obj)
    {
        // The colliders are turned off first so a second tap cannot start another selection.
        _goLeftCup.GetComponent<BoxCollider>().enabled = false;
        _goRightCup.GetComponent<BoxCollider>().enabled = false;

        // Stopping the timer here keeps CheckTime from firing after the player has already picked.
        StopCoroutine("CheckTime");

        if(_goTimeCount) _goTimeCount.SetActive(false);

        if(!_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy && !GameGlobal.Instance().isObserverMode)
        {
            // A null object picks at random; Random.Range with int bounds excludes the upper
            // bound, so the result is 0 or 1. Any object other than the left cup counts as the
            // right cup.
            if(obj == null)
                StartCoroutine(SelectIndex(UnityEngine.Random.Range(0, 2)));
            else if(obj == _goLeftCup)
                StartCoroutine(SelectIndex(0));
            else
                StartCoroutine(SelectIndex(1));
        }
    }

    override public IEnumerator SelectIndex(int select)
    {
        // Repeats the bankrupt and observer check, so a call that bypasses SelectCoin still does
        // nothing for these players.
        if(_main.GetPlayers()[_main.CurrentMyPlayerID].Bankruptcy || GameGlobal.Instance().isObserverMode)
            yield break;
        // The pick is taken only while _select is still -1, so a later call after a choice returns
        // without effect.
        if(_select != -1) yield break;

        _select = select;

        Animation goLeftAnimation = util.GetComponent<Animation>(gameObject, "art_1_panel/pivot_left/select_cup");
        Animation goRightAnimation = util.GetComponent<Animation>(gameObject, "art_1_panel/pivot_right/select_cup");
        if(_select == 0)
        {
            goLeftAnimation.Play("cup_select_left");
            goRightAnimation.Play("cup_unselect_right");
        }
        else
        {
            goRightAnimation.Play("cup_select_right");
            goLeftAnimation.Play("cup_unselect_left");
        }

        // After the pick, the waiting alert replaces the select alert and the chosen index is sent
        // to _main.
        _goWaiting.SetActive(true);
        _goSelectCup.SetActive(false);

        _main.OnMiniBattleSelect(select);
    }
}
