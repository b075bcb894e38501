/// <summary>
/// 동전 던지기 미니 배틀 게임
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using LitJson;

/// <summary>
/// Coin-toss mini battle popup. Init lays out either the examiner side or the participant side.
/// Show plays the intro and, for a player, enables the two coins. SelectCoin and SelectIndex record
/// one choice and send it through _main.OnMiniBattleSelect. ProcessResult compares the examiner's
/// coin in resultList[0] with each later entry, plays the money animations and closes.
/// </summary>
public class popup_mini_battle_coin : popup_mini_battle
{
    /// <summary>
    /// Waiting message. SelectIndex turns it on once a coin is picked, and ProcessResult turns it
    /// off as soon as the result arrives.
    /// </summary>
    GameObject _goWaiting;

    /// <summary>
    /// Clickable coin objects. Their BoxColliders are enabled at the end of Show for a player and
    /// disabled in SelectCoin. SelectCoin treats a click on _goCoinFront as index 0 and any other
    /// object as index 1.
    /// </summary>
    GameObject _goCoinFront;
    GameObject _goCoinBack;

    /// <summary>
    /// Maps account id to the object that shows that player. On the examiner side Init fills it
    /// with participant slots. On the participant side Init adds the examiner's figure, and
    /// MovePlayerPortraitCoinBattle adds the other participants' portraits. ShowMoneyArrow and
    /// ProcessResult index it by resultList ids, so each of those ids must already be present.
    /// Dictionary.Add throws on an existing key, which is why Init clears it before filling.
    /// </summary>
    private Dictionary<long, GameObject> _players = new Dictionary<long, GameObject>();
    /// <summary>
    /// OX outcome panel for the current participant count. It is set only on the examiner side
    /// outside observer mode, and ProcessResult enables one of its select children.
    /// </summary>
    private GameObject _goOXPanel;

    public override void Init(ingame_main main, P_GC_ON_MINI_BATTLE pOnMiniBattle)
    {
        // base.Init runs first. This class only reads the fields used below, such as _isPlayer,
        // _isExaminer, _curParticipantCount and _curMultiplyValueNum; it never assigns them.
        base.Init(main, pOnMiniBattle);

        // Local player's record. It is used below only for its PlayMoney in the two bankruptcy
        // warning checks.
        ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);

        _goWaiting = util.Find(gameObject, "art_4_panel/top_message");

        //player_01, 선택창
        _goCoinFront = util.Find(gameObject, "art_4_panel/coin_front");
        _goCoinBack = util.Find(gameObject, "art_4_panel/coin_back");
        // Only a player gets click handlers on the coins. Anyone else sees the coins but cannot
        // pick one.
        if (_isPlayer)
        {
            RegisterCoinEvent(_goCoinFront);
            RegisterCoinEvent(_goCoinBack);
        }

        //참여자 
        _players.Clear();
        UILabel MBLabel = util.Find(gameObject, "art_4_panel/tip_multiple/multiple/text_num").GetComponent<UILabel>();
        // Shows the current multiplier number on the tip panel for both sides.
        MBLabel.text = _curMultiplyValueNum.ToString();

        UILabel countTextLabel = util.Find(gameObject, "art_4_panel/tip_multiple/tip_money/text_get_money").GetComponent<UILabel>();
        UILabel failTextLabel = util.Find(gameObject, "art_4_panel/tip_multiple/tip_money/text_pay_money").GetComponent<UILabel>();
        // Examiner side. Rule 1 shows the success reward as the gain and rule 2 the fail reward as
        // the payment. One figure is placed per eligible opponent.
        if (_isExaminer)
        {
            countTextLabel.text = string.Format(StringManager.Instance().GetString("MINIBATTLE_RULE_1"), StringManager.Instance().GetStringFromMoney(pOnMiniBattle.curMiniBattleSuccessReward));
            failTextLabel.text = string.Format(StringManager.Instance().GetString("MINIBATTLE_RULE_2"), StringManager.Instance().GetStringFromMoney(pOnMiniBattle.curMiniBattleFailReward));

            GameObject goParticipant = util.Find(gameObject, "art_2_panel/participant");
            goParticipant.SetActive(true);
            int i = 1;
            // Skips bankrupt players and anyone IsSameTeam reports as on pOnMiniBattle.playerID's
            // team. i counts only placed figures, so skipped players leave no gaps in the slot
            // numbers.
            foreach (ingame_main.Player p in _main.GetPlayers().Values)
            {
                if (p.Bankruptcy == true || _main.IsSameTeam(p.AccountId(), pOnMiniBattle.playerID))
                {
                    continue;
                }

                GameObject goPlayer = null;
                // With two participants the slots start at player_04: i=1 gives player_04 and i=2
                // gives player_05. Otherwise i maps straight to player_01, player_02 and so on.
                if (_curParticipantCount == 2)
                {
                    // 총 4명에서 2명이 게임 진행 할시 
                    goPlayer = goParticipant.transform.Find(string.Format("player_0{0}", (i + 3))).gameObject;
                }
                else
                {
                    goPlayer = goParticipant.transform.Find(string.Format("player_0{0}", i)).gameObject;
                }
                // Random.Range with int arguments excludes the upper bound, so the suffix is 01 or
                // 02. ProcessResult later swaps "nomal" in this sprite name for "frustration" or
                // "pleasure".
                util.Find(goPlayer, "player_ani/img_player").GetComponent<UISprite>().spriteName = string.Format("ingame_img_minibattle_participant_nomal_0{0}", UnityEngine.Random.Range(1, 3));
                goPlayer.SetActive(true);
                goPlayer.transform.Find("player_ani").GetComponent<Animation>().Play("ingame_minibattle_player_idle");
                // Add throws if the same account id comes up twice. Each id from
                // GetPlayers().Values is expected once.
                _players.Add(p.AccountId(), goPlayer);
                ++i;
            }

            if (GameGlobal.Instance().isObserverMode == false)
            {
                // The panel is chosen by participant count, e.g. three participants give "OX/3p".
                _goOXPanel = util.Find(goParticipant, string.Format("OX/{0}p", _curParticipantCount));
                _goOXPanel.SetActive(true);

                // Each label is the examiner's net money for one outcome. O is a participant whose
                // pick differed (examiner gains the success reward) and X one whose pick matched
                // (examiner pays the fail reward), as ProcessResult counts them. Example with
                // success 100, fail 60 and three participants: OXX = 100 - 120 = -20, OOX = 200 -
                // 60 = 140, OOO = 300, XXX = -180. Any other count leaves the labels untouched.
                switch (_curParticipantCount)
                {
                    case 1:
                        SetResultMoneyText(_goOXPanel, "O", pOnMiniBattle.curMiniBattleSuccessReward);
                        SetResultMoneyText(_goOXPanel, "X", -pOnMiniBattle.curMiniBattleFailReward);
                        break;
                    case 2:
                        SetResultMoneyText(_goOXPanel, "OX", pOnMiniBattle.curMiniBattleSuccessReward - pOnMiniBattle.curMiniBattleFailReward);
                        SetResultMoneyText(_goOXPanel, "OO", pOnMiniBattle.curMiniBattleSuccessReward * 2);
                        SetResultMoneyText(_goOXPanel, "XX", -pOnMiniBattle.curMiniBattleFailReward * 2);
                        break;
                    case 3:
                        SetResultMoneyText(_goOXPanel, "OXX", pOnMiniBattle.curMiniBattleSuccessReward - pOnMiniBattle.curMiniBattleFailReward * 2);
                        SetResultMoneyText(_goOXPanel, "OOX", pOnMiniBattle.curMiniBattleSuccessReward * 2 - pOnMiniBattle.curMiniBattleFailReward);
                        SetResultMoneyText(_goOXPanel, "OOO", pOnMiniBattle.curMiniBattleSuccessReward * 3);
                        SetResultMoneyText(_goOXPanel, "XXX", -pOnMiniBattle.curMiniBattleFailReward * 3);
                        break;
                }

                util.Find(gameObject, "art_1_panel/img_back").GetComponent<UISprite>().spriteName = "ingame_img_minibattle_back_participant";
                util.Find(gameObject, "art_4_panel/message/text").GetComponent<UILabel>().text = StringManager.Instance().GetString("s2324");

                // Warns a player examiner whose money cannot cover the worst case of paying every
                // participant. Example: three participants and fail 60 show the warning below 180.
                util.Find(goParticipant, string.Format("OX/fail_bankruptcy", _curParticipantCount)).SetActive(player.PlayMoney < _curParticipantCount * pOnMiniBattle.curMiniBattleFailReward && _isPlayer);
            }
        }
        else
        {
            // Participant side mirrors the rules: rule 3 uses the fail reward and rule 4 the
            // success reward, because a participant's win is the examiner's payment and vice
            // versa.
            countTextLabel.text = string.Format(StringManager.Instance().GetString("MINIBATTLE_RULE_3"), StringManager.Instance().GetStringFromMoney(pOnMiniBattle.curMiniBattleFailReward));
            failTextLabel.text = string.Format(StringManager.Instance().GetString("MINIBATTLE_RULE_4"), StringManager.Instance().GetStringFromMoney(pOnMiniBattle.curMiniBattleSuccessReward));

            GameObject goParticipant = util.Find(gameObject, "art_2_panel/examiner");
            goParticipant.SetActive(true);

            // From the participant's view, success earns the fail reward and failure costs the
            // success reward, shown as a negative amount.
            util.Find(goParticipant, "success/text_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(pOnMiniBattle.curMiniBattleFailReward, true);
            util.Find(goParticipant, "fail/text_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(-pOnMiniBattle.curMiniBattleSuccessReward, true);

            // Indexes the players dictionary directly by the examiner id. The record is used only
            // for the nickname in the message below.
            ingame_main.Player Pilot = _main.GetPlayers()[pOnMiniBattle.playerID];
            GameObject goPlayer = goParticipant.transform.Find("player").gameObject;
            goPlayer.transform.Find("player_ani").GetComponent<Animation>().Play("ingame_minibattle_player_idle");
            // Only the examiner's figure is registered here. The other participants are added in
            // MovePlayerPortraitCoinBattle after Show opens the curtain. ProcessResult later looks
            // up this entry with resultList[0]._playerId.
            _players.Add(pOnMiniBattle.playerID, goPlayer);

            if (GameGlobal.Instance().isObserverMode == false)
            {
                util.Find(gameObject, "art_4_panel/message/text").GetComponent<UILabel>().text = string.Format(StringManager.Instance().GetString("Minibattle_art4_message"), Pilot.NickName());
                // Warns a participant player whose money is below one success reward, the most a
                // single participant can lose.
                util.Find(goParticipant, string.Format("fail/fail_bankruptcy", _curParticipantCount)).SetActive(player.PlayMoney < pOnMiniBattle.curMiniBattleSuccessReward && _isPlayer);
            }
        }
    }

    /// <summary>
    /// Writes the same amount into both the normal and the select variant of an outcome, so the
    /// label is correct whichever one is visible. ProcessResult activates select/&lt;name&gt; for
    /// the actual outcome.
    /// </summary>
    private void SetResultMoneyText(GameObject parent, string name, long money)
    {
        util.Find(parent, string.Format("normal/{0}/money", name)).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(money, true);
        util.Find(parent, string.Format("select/{0}/money", name)).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(money, true);
    }

    /// <summary>
    /// Starts each portrait move as its own coroutine without waiting on it, then returns after 0.3
    /// seconds. Show therefore continues while portraits may still be moving.
    /// </summary>
    IEnumerator MovePlayerPortraitCoinBattle()
    {
        if (_isExaminer)
        {
            // Examiner side: the examiner's own portrait goes to portrait_me, then one portrait
            // per slot registered in Init.
            GamePlayer info = _main.GetPlayInfo(_examinerID);
            StartCoroutine(MovePlayerPortrait(info, util.Find(gameObject, "art_4_panel/pivot/portrait_me")));

            foreach (KeyValuePair<long, GameObject> value in _players)
            {
                info = _main.GetPlayInfo(value.Key);
                StartCoroutine(MovePlayerPortrait(info, util.Find(value.Value, "pivot/player_portrait")));
            }
        }
        else
        {
            // Participant side: the examiner's portrait goes into the examiner figure that Init
            // registered.
            GamePlayer defenderInfo = _main.GetPlayInfo(_examinerID);
            StartCoroutine(MovePlayerPortrait(defenderInfo, util.Find(gameObject, "art_2_panel/examiner/player/pivot/player_portrait")));

            ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);
            // A missing or bankrupt local player gets no portrait_me.
            if (player != null && player.Bankruptcy == false)
            {
                defenderInfo = _main.GetPlayInfo(_main.CurrentMyPlayerID);
                StartCoroutine(MovePlayerPortrait(defenderInfo, util.Find(gameObject, "art_4_panel/pivot/portrait_me")));
            }

            // Uses the same filter as Init's examiner branch but also skips the local player.
            // nCount numbers participant_portrait_0, _1 and so on in GetPlayers order. The local
            // player is never added to _players on this side, so ShowMoneyArrow and ProcessResult
            // handle CurrentMyPlayerID separately.
            int nCount = 0;
            foreach (ingame_main.Player p in _main.GetPlayers().Values)
            {
                if (p.Bankruptcy == false && _main.IsSameTeam(p.AccountId(), _examinerID) == false && _main.CurrentMyPlayerID != p.AccountId())
                {
                    GamePlayer participantInfo = _main.GetPlayInfo(p.AccountId());
                    GameObject goPlayer = util.Find(gameObject, string.Format("art_4_panel/participant_portrait_{0}", nCount));
                    goPlayer.SetActive(true);
                    _players.Add(p.AccountId(), goPlayer);

                    StartCoroutine(MovePlayerPortrait(participantInfo, util.Find(goPlayer, "pivot/player_portrait")));
                    ++nCount;
                }
            }
        }

        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Sequence: popup-in, then item alerts (player or examiner view) or the observer list, curtain
    /// open, portraits, a role-specific hat animation, and finally coin input for a player. Each
    /// step is yielded so that the next waits for it.
    /// </summary>
    public override IEnumerator Show()
    {
        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "common_popup_in"));

        if (GameGlobal.Instance().isObserverMode == false)
        {
            GameObject goAlertCharItem = null;
            GameObject goAlertDiceItem = null;
            // The ability alert is only shown when the local player is the examiner and has a
            // positive reward-increase ability.
            if (_examinerID == _main.CurrentMyPlayerID)
            {
                int increaseRewardValue = _main.GetCharAbilityValue(_examinerID, Define.ABILITY_TYPE.ABILITY_MINI_BATTLE_REWARD_INCREASE);
                if (increaseRewardValue > 0)
                {
                    goAlertCharItem = util.Find(gameObject, "art_4_panel/INGAME_ALERT_ITEM_STATUS_ACTIVATE_ITEM");
                    UILabel lbltext = util.FindChildRecursive(goAlertCharItem.transform, "text_02").gameObject.GetComponent<UILabel>();
                    // Shows the ability value times 0.5 as a float, e.g. an ability value of 30 is
                    // shown as 15.
                    lbltext.text = string.Format(StringManager.Instance().GetString("item_alert030"), increaseRewardValue * 0.5f);
                }
            }

            // The dice alert appears whenever the dice multiplier is anything other than 1.
            if (_multiplyValueByDice != 1)
            {
                goAlertDiceItem = util.Find(gameObject, "art_4_panel/INGAME_ALERT_ITEM_STATUS_MINIGAME_FIGHTER");
            }

            // When both alerts are shown they are moved to x = -200 and x = 200 so they sit side
            // by side. y and z are kept.
            if (goAlertCharItem != null && goAlertDiceItem != null)
            {
                goAlertCharItem.transform.localPosition = new Vector3(-200, goAlertCharItem.transform.localPosition.y, goAlertCharItem.transform.localPosition.z);
                goAlertDiceItem.transform.localPosition = new Vector3(200, goAlertDiceItem.transform.localPosition.y, goAlertDiceItem.transform.localPosition.z);
            }

            if (goAlertCharItem != null)
            {
                goAlertCharItem.SetActive(true);
                goAlertCharItem.GetComponent<Animation>().Play("ingame_item_in");
            }

            if (goAlertDiceItem != null)
            {
                goAlertDiceItem.SetActive(true);
                goAlertDiceItem.GetComponent<Animation>().Play("ingame_item_in");
            }

            // The alerts stay on screen while this effect plays. Their out animations are then
            // started without waiting.
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_multiple_effect"));

            if (goAlertCharItem != null)
            {
                goAlertCharItem.GetComponent<Animation>().Play("ingame_item_out");
            }

            if (goAlertDiceItem != null)
            {
                goAlertDiceItem.GetComponent<Animation>().Play("ingame_item_out");
            }
        }
        else
        {
            // Observer branch: fills the tournament observer panel instead of the alerts.
            UILabel MBLabel = util.Find(gameObject, "art_3_panel/tournament_observer/tip_multiple/text_num").GetComponent<UILabel>();
            MBLabel.text = _curMultiplyValueNum.ToString();

            foreach (ingame_main.Player p in _main.GetPlayers().Values)
            {
                // Lists the examiner and the eligible participants. Skips bankrupt players and
                // examiner teammates other than the examiner.
                if (p.Bankruptcy == true || (_main.IsSameTeam(p.AccountId(), _examinerID) == true && _examinerID != p.AccountId()))
                {
                    continue;
                }

                // A row is shown only for someone who may not cover their loss. For the examiner
                // the loop stops at the first i whose total fail payment exceeds their money.
                // Example: three participants, fail 60, money 150: i=1 needs 60 and i=2 needs 120,
                // both covered; i=3 needs 180, so the notice is shown. A participant needs one
                // success reward.
                bool needProhibitNotice = false;
                if (p.AccountId() == _examinerID)
                {
                    for (int i = 1; i <= _curParticipantCount; ++i)
                    {
                        if (p.PlayMoney < _curMiniBattleFailReward * i)
                        {
                            needProhibitNotice = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (p.PlayMoney < _curMiniBattleSuccessReward)
                    {
                        needProhibitNotice = true;
                    }
                }

                if (needProhibitNotice == false)
                {
                    continue;
                }

                //들어갈 놈.
                GamePlayer playerInfo = _main.GetPlayInfo(p.AccountId());
                string playerRowPath = string.Empty;
                // The row name comes from the slot's colour. Team play types use the team colour
                // table and others the normal one.
                if (PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false)
                {
                    playerRowPath = string.Format("art_3_panel/tournament_observer/grid/player_{0}", util.NormalColorName[playerInfo.SlotIndex]);
                }
                else
                {
                    playerRowPath = string.Format("art_3_panel/tournament_observer/grid/player_{0}", util.TeamColorName[playerInfo.SlotIndex]);
                }
                GameObject goPlyer = util.Find(gameObject, playerRowPath);
                goPlyer.SetActive(true);

                string str = playerInfo.NickName();
                UILabel lbl = util.Find(goPlyer, "name").GetComponent<UILabel>();
                lbl.text = str;
                // Switches the label to Arial when StringManager reports the nickname as a
                // mismatched language.
                lbl.UseArial = StringManager.Instance().IsExistMismatchedLanguage(str);
            }

            // Repositions the grid after rows are toggled, so the active rows are laid out
            // together.
            util.Find(gameObject, "art_3_panel/tournament_observer/grid").GetComponent<UIGrid>().Reposition();
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_multiple_effect_observer"));
        }

        yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_cutain_open"));

        // Waits for MovePlayerPortraitCoinBattle, which itself returns after its fixed 0.3 second
        // delay.
        yield return StartCoroutine(MovePlayerPortraitCoinBattle());

        // Observers get the hat appearance, then a looping loading animation and a fixed
        // one-second wait. Examiners and participants each get their own hat animation.
        if (GameGlobal.Instance().isObserverMode == true)
        {
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_observer_hat_apper"));
            gameObject.GetComponent<Animation>().Play("ingame_minibattle_both_hat_loading");
            yield return new WaitForSeconds(1f);
        }
        else if (_isExaminer == true)
        {
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_examiner_hat_appear"));
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_participant_hat_appear"));
        }

        if (_isPlayer)
        {
            // Arrows and colliders are turned on only here, after the intro, so a coin can be
            // picked only once the intro has finished.
            util.Find(gameObject, "art_4_panel/coin_front/select_coin_arrow").SetActive(true);
            util.Find(gameObject, "art_4_panel/coin_back/select_coin_arrow").SetActive(true);

            _goCoinFront.GetComponent<BoxCollider>().enabled = true;
            _goCoinBack.GetComponent<BoxCollider>().enabled = true;

            // CheckTime is started by name because SelectCoin stops it with
            // StopCoroutine("CheckTime"). The string form of StopCoroutine only stops coroutines
            // that were started by string.
            StartCoroutine("CheckTime");
        }
    }

    /// <summary>
    /// Sets the object's active state after the delay, independent of any animation on it.
    /// </summary>
    IEnumerator DelayObjectActive(GameObject go, bool active, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        go.SetActive(active);
    }

    IEnumerator ShowMoneyArrow(P_GC_MINI_BATTLE_RESULT pMiniBattleResult)
    {

        // resultList[0] is the examiner. The loop starts at 1 and skips entries whose _playerId is
        // -1.
        if (_isExaminer == true)
        {
            for (int i = 1; i < pMiniBattleResult.resultList.Length; i++)
            {
                if (pMiniBattleResult.resultList[i]._playerId == -1)
                {
                    continue;
                }

                GameObject player = _players[pMiniBattleResult.resultList[i]._playerId];

                // Hides the result coin icon on the figure before the money arrow plays.
                util.Find(player, "img_result_coin").SetActive(false); //SetActive(false) 해 줘야함.

                GameObject go = null;
                // From the examiner's view a differing pick is a plus and a matching pick a minus.
                // player.name selects the arrow group named after the slot object, e.g.
                // move_money_player_04.
                if (pMiniBattleResult.resultList[0]._select != pMiniBattleResult.resultList[i]._select)
                {
                    go = util.Find(gameObject, string.Format("art_4_panel/minibattle_move_money/move_money_{0}/plus", player.name));
                }
                else
                {
                    go = util.Find(gameObject, string.Format("art_4_panel/minibattle_move_money/move_money_{0}/minus", player.name));
                }
                go.SetActive(true);
                go.GetComponent<Animation>().Play("ingame_hud_minibattle_move_money");
                util.Find(go, "money/txt_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(pMiniBattleResult.resultList[i]._amount, true);
                StartCoroutine(DelayObjectActive(go, false, 1f)); //완료 후 ani가 끝나기 전에 SetActive(false) 가 되기 때문에 animationEvent의 activeEvent를 사용할 수 없음. 코드를 통해 ani 끝난뒤에 SetActive(false) 처리.
            }
        }
        else
        {
            // playerNumber starts at 5 and is incremented before use, so other participants take
            // move_money_player_06, 07 and so on in list order. The local player always uses
            // player_01. Example: entries [examiner, A, me, B] give A 06, me 01 and B 07.
            int playerNumber = 5;

            for (int i = 1; i < pMiniBattleResult.resultList.Length; i++)
            {
                if (pMiniBattleResult.resultList[i]._playerId == -1)
                {
                    continue;
                }

                GameObject goMoveMoney = null;
                if (pMiniBattleResult.resultList[i]._playerId != _main.CurrentMyPlayerID)
                {
                    GameObject player = _players[pMiniBattleResult.resultList[i]._playerId];

                    util.Find(player, "img_result_coin").SetActive(false); //SetActive(false) 해 줘야함.
                    playerNumber++;

                    // From a participant's view a matching pick is a plus, the reverse of the
                    // examiner branch.
                    if (pMiniBattleResult.resultList[0]._select == pMiniBattleResult.resultList[i]._select)
                    {
                        goMoveMoney = util.Find(gameObject, string.Format("art_4_panel/minibattle_move_money/move_money_player_0{0}/plus", playerNumber));
                    }
                    else
                    {
                        goMoveMoney = util.Find(gameObject, string.Format("art_4_panel/minibattle_move_money/move_money_player_0{0}/minus", playerNumber));
                    }
                }
                else
                {
                    if (pMiniBattleResult.resultList[0]._select == pMiniBattleResult.resultList[i]._select)
                    {
                        goMoveMoney = util.Find(gameObject, "art_4_panel/minibattle_move_money/move_money_player_01/plus");
                    }
                    else
                    {
                        goMoveMoney = util.Find(gameObject, "art_4_panel/minibattle_move_money/move_money_player_01/minus");
                    }
                }
                goMoveMoney.SetActive(true);
                goMoveMoney.GetComponent<Animation>().Play("ingame_hud_minibattle_move_money");
                util.Find(goMoveMoney, "money/txt_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(pMiniBattleResult.resultList[i]._amount, true);
                StartCoroutine(DelayObjectActive(goMoveMoney, false, 1f)); //완료 후 ani가 끝나기 전에 SetActive(false) 가 되기 때문에 animationEvent의 activeEvent를 사용할 수 없음. 코드를 통해 ani 끝난뒤에 SetActive(false) 처리.
            }
        }

        // Waits one second, the same delay after which each arrow is hidden.
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// resultList[0] holds the examiner's coin. Later entries hold the participants, and _playerId
    /// -1 marks an empty entry.
    /// </summary>
    public override IEnumerator ProcessResult(P_GC_MINI_BATTLE_RESULT pMiniBattleResult)
    {
        _goWaiting.SetActive(false);
        {
            GameObject goResultCoin = null;
            // 0 is front. Any other value is treated as back here and below.
            if (pMiniBattleResult.resultList[0]._select == 0) // front
            {
                goResultCoin = util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_result_front");
            }
            else //back
            {
                goResultCoin = util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_result_back");
            }

            // The revealed coin is only visible while the hat disappear animation plays.
            goResultCoin.SetActive(true);

            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_hat_disappear"));
            goResultCoin.SetActive(false);
        }

        if (GameGlobal.Instance().isObserverMode == false)
        {
            // Outside observer mode the revealed coin then stays shown in its idle form.
            if (pMiniBattleResult.resultList[0]._select == 0) // front
            {
                util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_result_idle_front").SetActive(true);
            }
            else
            {
                util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_result_idle_back").SetActive(true);
            }
        }

        if (_isExaminer)
        {
            // resultAmount is the examiner's net and oCount the number of participants whose pick
            // differed. Example: success 100, fail 60, three participants with two differing:
            // resultAmount = 200 - 60 = 140 and oCount = 2.
            long resultAmount = 0;
            int oCount = 0;

            for (int i = 1; i < pMiniBattleResult.resultList.Length; i++)
            {
                if (pMiniBattleResult.resultList[i]._playerId == -1)
                {
                    continue;
                }

                // Throws if a listed participant was not placed in Init. Every non -1 id in the
                // result must be one of the figures registered there.
                GameObject goPlayer = _players[pMiniBattleResult.resultList[i]._playerId];
                if (pMiniBattleResult.resultList[i]._select == 0) // front
                {
                    util.Find(goPlayer, "img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_sun";
                }
                else //back
                {
                    util.Find(goPlayer, "img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_moon";
                }

                UISprite imgPlayer = util.Find(goPlayer, "player_ani/img_player").GetComponent<UISprite>();
                string imgPlayerName = imgPlayer.spriteName;
                // A differing pick makes the participant's figure frustrated and counts toward the
                // examiner's gain. A matching pick makes it pleased and costs the examiner one
                // fail reward.
                if (pMiniBattleResult.resultList[0]._select != pMiniBattleResult.resultList[i]._select)
                {
                    imgPlayer.spriteName = imgPlayerName.Replace("nomal", "frustration");
                    util.Find(goPlayer, "participant_balloon/participant_balloon_text").GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_FAIL_BUBBLE");

                    resultAmount += _curMiniBattleSuccessReward;
                    oCount += 1;
                }
                else
                {
                    imgPlayer.spriteName = imgPlayerName.Replace("nomal", "pleasure");
                    util.Find(goPlayer, "participant_balloon/participant_balloon_text").GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_SUCCESS_BUBBLE");

                    resultAmount -= _curMiniBattleFailReward;
                }
            }

            if (GameGlobal.Instance().isObserverMode == false)
            {
                // Builds the outcome key with every O before every X, the same order Init used.
                // oCount 2 with three participants gives "OOX".
                var sb = new StringBuilder();
                for (var i = 0; i < oCount; ++i)
                {
                    sb.Append("O");
                }

                for (var i = oCount; i < _curParticipantCount; ++i)
                {
                    sb.Append("X");
                }

                util.Find(_goOXPanel, string.Format("select/{0}", sb.ToString())).SetActive(true);
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), string.Format("ingame_minibattle_examiner_result_{0}p", _curParticipantCount)));
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_examiner_ox_result"));
                yield return StartCoroutine(ShowMoneyArrow(pMiniBattleResult));

                // A total of zero counts as success, and the success panel is used.
                if (resultAmount < 0)
                {
                    util.Find(gameObject, "art_4_panel/fail/text_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(resultAmount, true);
                    yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_fail"));
                }
                else
                {
                    util.Find(gameObject, "art_4_panel/success/text_money").GetComponent<UILabel>().text =
                        StringManager.Instance().GetStringFromMoney(resultAmount, true);
                    yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_success"));
                }
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_observer_result"));
                yield return StartCoroutine(ShowMoneyArrow(pMiniBattleResult));
            }

        }
        else
        {
            if (GameGlobal.Instance().isObserverMode == false)
            {
                // A non-observer participant sees their own choice again in its idle form, from
                // the _select set in SelectIndex.
                if (_select == 0) // front
                {
                    util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_sellect_idle_front").SetActive(true);
                }
                else
                {
                    util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_sellect_idle_back").SetActive(true);
                }
            }
            else
            {
                if (pMiniBattleResult.resultList[0]._select == 0) // front
                {
                    util.Find(gameObject, "art_2_panel/examiner/player/img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_sun";
                }
                else //back
                {
                    util.Find(gameObject, "art_2_panel/examiner/player/img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_moon";
                }

                // The examiner's bubble shows success if any participant's pick differs from the
                // examiner's coin, and failure if all match.
                bool participantWin = false;
                for (int i = 1; i < pMiniBattleResult.resultList.Length; i++)
                {
                    if (pMiniBattleResult.resultList[0]._select != pMiniBattleResult.resultList[i]._select)
                    {
                        participantWin = true;
                        break;
                    }
                }

                if (participantWin == true)
                {
                    util.Find(gameObject, "art_2_panel/examiner/player/participant_balloon/participant_balloon_text").
                        GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_SUCCESS_BUBBLE");
                }
                else
                {
                    util.Find(gameObject, "art_2_panel/examiner/player/participant_balloon/participant_balloon_text").
                        GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_FAIL_BUBBLE");
                }
            }

            GameObject goPlyer = null;
            // Fills each participant's coin icon and bubble. Outside observer mode the local
            // player's entry is skipped, because the own coin was shown above. In observer mode
            // the local id maps to portrait_me.
            for (int i = 1; i < pMiniBattleResult.resultList.Length; i++)
            {
                if (pMiniBattleResult.resultList[i]._playerId == -1)
                {
                    continue;
                }

                if (pMiniBattleResult.resultList[i]._playerId != _main.CurrentMyPlayerID || GameGlobal.Instance().isObserverMode)
                {
                    if (pMiniBattleResult.resultList[i]._playerId == _main.CurrentMyPlayerID)
                    {
                        goPlyer = util.Find(gameObject, "art_4_panel/pivot/portrait_me");
                    }
                    else
                    {
                        goPlyer = _players[pMiniBattleResult.resultList[i]._playerId];
                    }

                    if (pMiniBattleResult.resultList[i]._select == 0) // front
                    {
                        util.Find(goPlyer, "img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_sun";
                    }
                    else //back
                    {
                        util.Find(goPlyer, "img_result_coin").GetComponent<UISprite>().spriteName = "ingame_icon_minibattle_coin_moon";
                    }

                    // For participants a matching pick is a success bubble.
                    if (pMiniBattleResult.resultList[0]._select == pMiniBattleResult.resultList[i]._select)
                    {
                        util.Find(goPlyer, "participant_balloon/participant_balloon_text").GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_SUCCESS_BUBBLE");
                    }
                    else
                    {
                        util.Find(goPlyer, "participant_balloon/participant_balloon_text").GetComponent<UILabel>().text = StringManager.Instance().GetString("MINIBATTLE_FAIL_BUBBLE");
                    }
                }
            }

            if (GameGlobal.Instance().isObserverMode == false)
            {
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_participant_result"));
                yield return StartCoroutine(ShowMoneyArrow(pMiniBattleResult));
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_observer_result"));
                yield return StartCoroutine(ShowMoneyArrow(pMiniBattleResult));
            }

            // The examiner's figure is the entry Init added for pOnMiniBattle.playerID. Its sprite
            // name has "nomal" replaced according to the local result.
            goPlyer = _players[pMiniBattleResult.resultList[0]._playerId];
            UISprite charSprite = util.Find(goPlyer, "player_ani/img_player").GetComponent<UISprite>();
            string charSpriteName = charSprite.spriteName;
            if (GameGlobal.Instance().isObserverMode == false)
            {
                // Matching the examiner's coin is the local win. The win shows the fail reward as
                // the gain and the loss shows the success reward, mirroring the amounts Init
                // labelled.
                if (pMiniBattleResult.resultList[0]._select == _select)
                {
                    charSprite.spriteName = charSpriteName.Replace("nomal", "frustration");
                    util.Find(gameObject, "art_4_panel/success/text_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_curMiniBattleFailReward, true);
                    yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_success"));
                }
                else
                {
                    charSprite.spriteName = charSpriteName.Replace("nomal", "pleasure");
                    util.Find(gameObject, "art_4_panel/fail/text_money").GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(_curMiniBattleSuccessReward, true);
                    yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_both_fail"));
                }
            }
        }

        // Close is started without waiting, so ProcessResult ends as the close begins.
        StartCoroutine(Close());
    }

    /// <summary>
    /// For a player, disables both colliders and stops CheckTime before choosing, so no second
    /// click or timeout can follow.
    /// </summary>
    protected override void SelectCoin(GameObject obj)
    {
        if (_isPlayer == true)
        {
            _goCoinFront.GetComponent<BoxCollider>().enabled = false;
            _goCoinBack.GetComponent<BoxCollider>().enabled = false;
            StopCoroutine("CheckTime");

            // Unity's bool conversion is false for a null or destroyed object, so a missing timer
            // is skipped.
            if (_goTimeCount)
            {
                _goTimeCount.SetActive(false);
            }

            if (obj == null)
            {
                //드래그 된것 본인 or 시간 초과
                StartCoroutine(SelectIndex(UnityEngine.Random.Range(0, 2)));
            }
            else if (obj == _goCoinFront)
            {
                StartCoroutine(SelectIndex(0));
            }
            else
            {
                StartCoroutine(SelectIndex(1));
            }
        }
    }

    /// <summary>
    /// _select equal to -1 means nothing has been chosen yet. The first call sets it and later
    /// calls return at once, so only one choice is ever reported.
    /// </summary>
    public override IEnumerator SelectIndex(int select)
    {
        if (_select != -1)
        {
            yield break;
        }
        _select = select;

        util.Find(gameObject, "art_4_panel/coin_front/select_coin_arrow").SetActive(false);
        util.Find(gameObject, "art_4_panel/coin_back/select_coin_arrow").SetActive(false);

        util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_appear_front").SetActive(false);
        util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_appear_back").SetActive(false);

        // The examiner waits for the hat-select animation before continuing. A participant only
        // swaps the coin objects and does not wait.
        if (_isExaminer)
        {
            if (select == 0) // front
            {
                util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_sellect_front").SetActive(true);
                util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_disappear_back").SetActive(true);
            }
            else //back
            {
                util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_sellect_back").SetActive(true);
                util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_disappear_front").SetActive(true);
            }

            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_minibattle_examiner_hat_coin_sellect"));
        }
        else
        {
            if (select == 0) // front
            {
                util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_sellect_idle_front").SetActive(true);
                util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_disappear_back").SetActive(true);
            }
            else
            {
                util.Find(gameObject, "art_4_panel/coin_back/ingame_minibattle_coin_sellect_idle_back").SetActive(true);
                util.Find(gameObject, "art_4_panel/coin_front/ingame_minibattle_coin_disappear_front").SetActive(true);
            }
        }

        // Starts the looping hat animation and the waiting message, which stay up until
        // ProcessResult arrives.
        gameObject.GetComponent<Animation>().Play("ingame_minibattle_both_hat_loading");
        _goWaiting.SetActive(true);

        if (_isPlayer == true)
        {
            // The choice is reported to _main only for a player, after _select and the visuals are
            // set.
            _main.OnMiniBattleSelect(select);
        }
    }
}
