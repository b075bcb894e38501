/*
 * Runs a rock-paper-scissors mini battle popup on top of the shared mini battle base, driving the
 * UI through a chain of coroutines. Show plays the intro, moves the portraits, counts the stake
 * labels up and then calls ReadySelectRSP, which unlocks the three coin colliders for a
 * participating player. A coin pick goes through SelectCoin to SelectIndex, which locks the choice
 * in _select and reports it through _main. ProcessResult later reveals both picks: on a draw it
 * raises the multiplier and stakes, clears _select and loops back to ReadySelectRSP, and otherwise
 * it plays the win or lose sequence and closes. Observer mode swaps in its own animations and
 * bankruptcy grid, and an emoticon path shows rock, scissors or paper balloons over either
 * portrait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Define;
using System;

/// <summary>
/// The coin index order 0 rock, 1 scissors, 2 paper is shared by SelectCoin, SelectIndex and
/// ProcessResult, and the win test in ProcessResult depends on it.
/// </summary>
public class popup_mini_battle_rsp : popup_mini_battle
{
    /// <summary>
    /// Clickable coin objects. Their BoxColliders are the input gate, turned off while animations
    /// play and after a pick.
    /// </summary>
    GameObject _goRock;
    GameObject _goScissors;
    GameObject _goPaper;

    /// <summary>
    /// Time of the last emoticon sent, in realtimeSinceStartup seconds. Starting at -10 lets the
    /// first emoticon pass the one-second limit in SelectEmoticon.
    /// </summary>
    float _lastSendEmotioconTime = -10f;


	public popup_mini_battle_rsp ()
	{
	}

	/// <summary>
	/// Must run before Show, because it caches the coin objects that ReadySelectRSP, SelectCoin and
	/// SelectIndex use without null checks. Only a participating player gets click handlers on the
	/// coins and on the balloon emoticon buttons.
	/// </summary>
	public override void Init( ingame_main main, P_GC_ON_MINI_BATTLE pOnMiniBattle ) {
        base.Init( main, pOnMiniBattle );

        _goRock = util.Find( this.gameObject, "select_coin/rock_coin", false );
        _goScissors = util.Find( this.gameObject, "select_coin/scissors_coin", false );
        _goPaper = util.Find( this.gameObject, "select_coin/paper_coin", false );
        if( _isPlayer ) {
                
            RegisterCoinEvent( _goRock );
            RegisterCoinEvent( _goScissors );
            RegisterCoinEvent( _goPaper );
    
            RegisterEmoticonEvent( util.Find( this.gameObject, "player_portrait_me/select_balloon/rock_coin", false ) );
            RegisterEmoticonEvent( util.Find( this.gameObject, "player_portrait_me/select_balloon/scissors_coin", false ) );
            RegisterEmoticonEvent( util.Find( this.gameObject, "player_portrait_me/select_balloon/paper_coin", false ) );
        }

        // Shows the starting multiplier. ProcessResult rewrites the same label after each counted
        // draw.
        UILabel TxtMultiple = util.Find( this.gameObject, "tip_multiple/text_num", false ).GetComponent<UILabel>();
        TxtMultiple.text = _curMultiplyValueNum.ToString();
        ingame_main.Player player = _main.GetPlayer( _main.CurrentMyPlayerID );
        // Seat index 0 gets a different table sprite, and other seats keep the prefab's default.
        if (player.PlayInfo._slotIndex == 0)
        {
            util.Find(this.gameObject, "background/table", false).GetComponent<UISprite>().spriteName = "ingame_img_rsp_table_02";
        }
	}
    /// <summary>
    /// Moves the local portrait, then the portrait of the first non-bankrupt player who is not on
    /// the local player's team. When more than one qualifies, the dictionary's order decides. Both
    /// moves run as separate coroutines, so the caller only waits the fixed 0.3 seconds, and not at
    /// all when the local play info is null.
    /// </summary>
    IEnumerator MovePlayerPortraitRSPBattle() {

        GamePlayer gPlayer = _main.GetPlayInfo( _main.CurrentMyPlayerID );
        if( gPlayer != null ) {
            StartCoroutine( MovePlayerPortrait( gPlayer, util.Find( this.gameObject, "player_portrait_me", false ) ) );
            Dictionary<long, ingame_main.Player>.Enumerator iter = _main.GetPlayers().GetEnumerator();
            while( iter.MoveNext() ) {
                ingame_main.Player player = iter.Current.Value;
                if (!player.Bankruptcy)
                {
                    if (!_main.IsSameTeam(player.AccountId(), _main.CurrentMyPlayerID))
                    {
                        gPlayer = _main.GetPlayInfo(player.AccountId());
                        StartCoroutine(MovePlayerPortrait(gPlayer, util.Find(this.gameObject, "player_portrait", false)));
                        break;
                    }
                }
            }

            yield return new WaitForSeconds( 0.3f );
        }
    }
    /// <summary>
    /// Marks who cannot cover their possible loss, then unlocks the coins once the selection
    /// animation ends. An examiner's loss is the fail reward and anyone else's loss is the success
    /// reward, which matches how ProcessResult pays out. For example, an examiner holding 800
    /// against a fail reward of 1000 is flagged.
    /// </summary>
    IEnumerator ReadySelectRSP() {
        if (GameGlobal.Instance().isObserverMode)
        {
            Dictionary<long, ingame_main.Player>.Enumerator iter = _main.GetPlayers().GetEnumerator();
            while (iter.MoveNext())
            {
                ingame_main.Player player = iter.Current.Value;
                if (!player.Bankruptcy)
                {
                    bool isBankrupt;
                    if (player.AccountId() == _examinerID)
                    {
                        isBankrupt = player.PlayMoney < _curMiniBattleFailReward;
                    }
                    else
                    {
                        isBankrupt = player.PlayMoney < _curMiniBattleSuccessReward;
                    }
                    if (isBankrupt)
                    {
                        GamePlayer gPlayer = _main.GetPlayInfo(player.AccountId());
                        string valueName = string.Empty;
                        if (!PlayTypeHelper.Instance().IsPlayTypeTeam((PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
                        {
                            // Grid entries are named by seat color, using the team palette in team
                            // play and the normal palette otherwise.
                            valueName = string.Format("reward_alert/tournament_observer/grid/player_{0}", util.NormalColorName[gPlayer.SlotIndex]);
                        }
                        else
                        {
                            valueName = string.Format("reward_alert/tournament_observer/grid/player_{0}", util.TeamColorName[gPlayer.SlotIndex]);
                        }
                        GameObject goFail = util.Find(this.gameObject, valueName, false);
                        goFail.SetActive(true);

                        string nickName = gPlayer.NickName();
                        UILabel txtFail = util.Find(goFail, "name", false).GetComponent<UILabel>();
                        txtFail.text = nickName;
                        txtFail.UseArial = StringManager.Instance().IsExistMismatchedLanguage(nickName);
                    }
                }
            }
            // Repositions the grid so that the entries switched on above are laid out together.
            util.Find(this.gameObject, "reward_alert/tournament_observer/grid", false).GetComponent<UIGrid>().Reposition();
        }
        else
        {
            ingame_main.Player player = _main.GetPlayer(_main.CurrentMyPlayerID);
            if (_isExaminer)
            {
                util.Find(this.gameObject, string.Format("reward_alert/fail/fail_bankruptcy"), false).SetActive(player.PlayMoney < _curMiniBattleFailReward);
            }
            else
            {
                util.Find(this.gameObject, string.Format("reward_alert/fail/fail_bankruptcy"), false).SetActive(player.PlayMoney < _curMiniBattleSuccessReward);
            }
        }

        // Colliders stay off during the animation so that no coin can be picked before it
        // finishes.
        _goRock.GetComponent<BoxCollider>().enabled = false;
        _goScissors.GetComponent<BoxCollider>().enabled = false;
        _goPaper.GetComponent<BoxCollider>().enabled = false;
        if (GameGlobal.Instance().isObserverMode)
        {
            yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "02_coin_select_observer"));
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "02_coin_select_appear"));
        }
        // Observers and non-players keep the coins locked.
        _goRock.GetComponent<BoxCollider>().enabled = _isPlayer;
        _goScissors.GetComponent<BoxCollider>().enabled = _isPlayer;
        _goPaper.GetComponent<BoxCollider>().enabled = _isPlayer;
        if( _isPlayer ) {
            // Started by name so that SelectCoin's StopCoroutine("CheckTime") can stop it, since
            // Unity stops a coroutine by string only when it was started by string.
            StartCoroutine( "CheckTime" );
        }
    }

    /// <summary>
    /// Entry sequence. Its last step hands over to ReadySelectRSP, so selection opens only after
    /// all the intro animations end.
    /// </summary>
    public override IEnumerator Show() {
		yield return StartCoroutine( util.WaitAnimation( this.gameObject.GetComponent<Animation>() , "common_popup_in" ) );

        // 부진의 일점무게 미니배틀 참가비 추가
        GameObject goAlertCharItem = null;
        GameObject goAlertDiceItem = null;
        if (_examinerID == _main.CurrentMyPlayerID)
        {
            // Only the examiner's own client shows the ability bonus alert. The text shows half
            // the ability value, so 20 appears as 10.
            int miniBattleAddReward = _main.GetCharAbilityValue(_examinerID, Define.ABILITY_TYPE.ABILITY_MINI_BATTLE_REWARD_INCREASE, true);
            if (0 < miniBattleAddReward)
            {
                goAlertCharItem = util.Find(this.gameObject, "item_alert_r/INGAME_ALERT_ITEM_STATUS_ACTIVATE_ITEM", false);
                goAlertCharItem.SetActive(true);

                UILabel txtAlert = util.FindChildRecursive(goAlertCharItem.transform, "text_02", false).gameObject.GetComponent<UILabel>();
                txtAlert.text = string.Format(StringManager.Instance().GetString("item_alert030"), miniBattleAddReward * 0.5f);
            }
        }
        // Any dice multiplier other than 1 turns on the dice alert.
        if (_multiplyValueByDice != 1)
        {
            goAlertDiceItem = util.Find(this.gameObject, "item_alert_l/INGAME_ALERT_ITEM_STATUS_MINIGAME_FIGHTER", false);
            goAlertDiceItem.SetActive(true);
        }

        yield return StartCoroutine( MovePlayerPortraitRSPBattle());
        if (GameGlobal.Instance().isObserverMode)
        {
            util.Find(this.gameObject, "reward_alert/tournament_observer/tip_multiple/text_num", false).GetComponent<UILabel>().text = _curMultiplyValueNum.ToString();
            yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "01_game_open_observer"));
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "01_game_open_reward_alert"));
            util.Find(this.gameObject, "reward_alert/fail", false).GetComponent<Animation>().Play("reward_alert_number_change");
            util.Find(this.gameObject, "reward_alert/success", false).GetComponent<Animation>().Play("reward_alert_number_change");

            // The fail label shows what this player stands to lose and the success label what they
            // stand to win, so the two rewards swap places for a non-examiner. Both labels count
            // up from 0 over the same duration, and only the second is awaited.
            if (_isExaminer)
            {
                StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/fail/text_money", false).GetComponent<UILabel>(),
                    0, _curMiniBattleFailReward, 2));
                yield return StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/success/text_money", false).GetComponent<UILabel>(),
                    0, _curMiniBattleSuccessReward, 2));
            }
            else
            {
                StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/fail/text_money", false).GetComponent<UILabel>(),
                    0, _curMiniBattleSuccessReward, 2));
                yield return StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/success/text_money", false).GetComponent<UILabel>(),
                    0, _curMiniBattleFailReward, 2));
            }
            util.Find(this.gameObject, "reward_alert/fail", false).GetComponent<Animation>().Play("reward_alert_number_stand");
            util.Find(this.gameObject, "reward_alert/success", false).GetComponent<Animation>().Play("reward_alert_number_stand");
        }

        yield return StartCoroutine(ReadySelectRSP());
    }

    /// <summary>
    /// resultList index 0 is read as the examiner and index 1 as the other side. With 0 rock, 1
    /// scissors and 2 paper, a pick wins when (pick + 1) % 3 equals the opponent's pick: paper 2
    /// gives (2+1)%3 = 0, which is rock.
    /// </summary>
    public override IEnumerator ProcessResult( P_GC_MINI_BATTLE_RESULT pMiniBattleResult ) {
        int mySel = 0;
        int enemySel = 0;
        if( _isExaminer ) {
            mySel = pMiniBattleResult.resultList[0]._select;
            enemySel = pMiniBattleResult.resultList[1]._select;
        } else {
            mySel = pMiniBattleResult.resultList[1]._select;
            enemySel = pMiniBattleResult.resultList[0]._select;
        }
        if (!GameGlobal.Instance().isObserverMode)
        {
            //적군 선택 보여줌
            GameObject goEnemy = util.Find(this.gameObject, "oppenent_coin_in", false);
            util.Find(goEnemy, "select/img_rock", false).SetActive(enemySel == 0);
            util.Find(goEnemy, "select/img_scissors", false).SetActive(enemySel == 1);
            util.Find(goEnemy, "select/img_paper", false).SetActive(enemySel == 2);
            // Ends the loading animation started by SelectIndex by revealing the opponent's coin,
            // then hides it before the bottom summary appears.
            yield return StartCoroutine(util.WaitAnimation(goEnemy.GetComponent<Animation>(), "oppenent_coin_select"));
            goEnemy.SetActive(false);
        }

        //전체 숨김
        util.Find(this.gameObject, "select_coin", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait_me/select_balloon", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait_me/balloon", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait_me/balloon/balloon_01", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait_me/balloon/balloon_02", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait/balloon", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait/balloon/balloon_01", false).SetActive(false);
        util.Find(this.gameObject, "player_portrait/balloon/balloon_02", false).SetActive(false);

        //하단 선택 표시
        util.Find(this.gameObject, "coin_battle", false).SetActive(true);
        util.Find(this.gameObject, "coin_battle/oppenent_coin/img_rock", false).SetActive(enemySel == 0);
        util.Find(this.gameObject, "coin_battle/oppenent_coin/img_scissors", false).SetActive(enemySel == 1);
        util.Find(this.gameObject, "coin_battle/oppenent_coin/img_paper", false).SetActive(enemySel == 2);
        util.Find(this.gameObject, "coin_battle/me_coin/img_rock", false).SetActive(mySel == 0);
        util.Find(this.gameObject, "coin_battle/me_coin/img_scissors", false).SetActive(mySel == 1);
        util.Find(this.gameObject, "coin_battle/me_coin/img_paper", false).SetActive(mySel == 2);

        //승패 여부
        if (mySel == enemySel)
        {
            // A draw raises the stakes only while the draw count is below the configured maximum.
            // Past it, the draw-end animation plays and the stakes stay unchanged, but selection
            // still reopens below.
            if (_curMiniBattleDrawCount < _main.MiniBattleSettingInfo.miniBattleMaxDraw)
            {
                _curMiniBattleDrawCount++;
                // For example, multiplier 1 with a draw multiple of 2 becomes 2, and then 4 after
                // a second counted draw.
                _curMultiplyValueNum *= _main.MiniBattleSettingInfo.miniBattleDrawMultiple;

                UILabel TxtMultiple = util.Find(this.gameObject, "tip_multiple/text_num", false).GetComponent<UILabel>();
                TxtMultiple.text = _curMultiplyValueNum.ToString();
                if (GameGlobal.Instance().isObserverMode)
                {
                    UILabel TxtObserverMultiple = util.Find(this.gameObject, "reward_alert/tournament_observer/tip_multiple/text_num", false).GetComponent<UILabel>();
                    TxtObserverMultiple.text = _curMultiplyValueNum.ToString();
                }
                yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_draw"));

                if (!GameGlobal.Instance().isObserverMode)
                {
                    yield return StartCoroutine(util.WaitAnimation(util.Find(this.gameObject, "reward_alert", false).GetComponent<Animation>(), "reward_alert_size_up"));
                    util.Find(this.gameObject, "reward_alert/fail", false).GetComponent<Animation>().Play("reward_alert_number_change");
                    util.Find(this.gameObject, "reward_alert/success", false).GetComponent<Animation>().Play("reward_alert_number_change");
                    // Labels count from the current stake to the multiplied one, using the same
                    // role swap as Show.
                    if (_isExaminer)
                    {
                        StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/fail/text_money", false).GetComponent<UILabel>(),
                            _curMiniBattleFailReward, _curMiniBattleFailReward * _main.MiniBattleSettingInfo.miniBattleDrawMultiple, 2));
                        yield return StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/success/text_money", false).GetComponent<UILabel>(),
                            _curMiniBattleSuccessReward, _curMiniBattleSuccessReward * _main.MiniBattleSettingInfo.miniBattleDrawMultiple, 2));
                    }
                    else
                    {
                        StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/fail/text_money", false).GetComponent<UILabel>(),
                            _curMiniBattleSuccessReward, _curMiniBattleSuccessReward * _main.MiniBattleSettingInfo.miniBattleDrawMultiple, 2));
                        yield return StartCoroutine(util.ChangeNumberLabel(util.Find(this.gameObject, "reward_alert/success/text_money", false).GetComponent<UILabel>(),
                            _curMiniBattleFailReward, _curMiniBattleFailReward * _main.MiniBattleSettingInfo.miniBattleDrawMultiple, 2));
                    }
                    util.Find(this.gameObject, "reward_alert/fail", false).GetComponent<Animation>().Play("reward_alert_number_stand");
                    util.Find(this.gameObject, "reward_alert/success", false).GetComponent<Animation>().Play("reward_alert_number_stand");

                    yield return StartCoroutine(util.WaitAnimation(util.Find(this.gameObject, "reward_alert", false).GetComponent<Animation>(), "reward_alert_size_normal"));
                }
                // Stakes are multiplied only after the label animation, which reads the old values
                // as its start. For example, a fail reward of 1000 with a multiple of 2 animates
                // from 1000 to 2000 and then becomes 2000. Observers skip the animation but still
                // get the update.
                _curMiniBattleSuccessReward *= _main.MiniBattleSettingInfo.miniBattleDrawMultiple;
                _curMiniBattleFailReward *= _main.MiniBattleSettingInfo.miniBattleDrawMultiple;
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_draw_end"));
            }
            // Clearing _select lets SelectIndex accept a new pick in the next round. Without it,
            // the guard would drop every later pick.
            _select = -1;
            yield return StartCoroutine(ReadySelectRSP());
        }
        else
        {
            //승패여부에 따른 출력
            bool isMyWin = false;
            // Any pick that is not a draw and fails this test is treated as a loss.
            if ((mySel + 1) % 3 == enemySel)
            {
                isMyWin = true;
            }

            if (!GameGlobal.Instance().isObserverMode)
            {
                //승패여부에 따른 참가비 표시
                long money = 0;
                // The examiner wins the success reward or loses the fail reward, and the other
                // side wins the fail reward or loses the success reward. Comparing isMyWin with
                // _isExaminer selects exactly this.
                if (isMyWin == _isExaminer)
                {
                    money = _curMiniBattleSuccessReward;
                }
                else
                {
                    money = _curMiniBattleFailReward;
                }

                GameObject goMoveMoney = null;
                //승리하면~
                if (isMyWin)
                {
                    util.Find(this.gameObject, "result/success/text_money", false).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(money, true);
                    yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_win"));
                    goMoveMoney = util.Find(this.gameObject, "minibattle_move_money/plus", false);
                }
                else//진 경우
                {
                    util.Find(this.gameObject, "result/fail/text_money", false).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(money, true);
                    yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_lose"));
                    goMoveMoney = util.Find(this.gameObject, "minibattle_move_money/minus", false);
                }

                //날라가는 돈 애니매이션 시작
                goMoveMoney.SetActive(true);
                // The same amount goes on the result label and on the flying money, which uses the
                // plus object on a win and the minus object on a loss.
                util.Find(goMoveMoney, "money/txt_money", false).GetComponent<UILabel>().text = StringManager.Instance().GetStringFromMoney(money, true);
                yield return StartCoroutine(util.WaitAnimation(goMoveMoney.GetComponent<Animation>(), "ingame_hud_minibattle_move_money"));
            }
            else
            {
                if (isMyWin)
                {
                    // Observers see only which side won, with no money labels or money animation.
                    yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_win_1_observer"));
                }
                else
                {
                    yield return StartCoroutine(util.WaitAnimation(this.gameObject.GetComponent<Animation>(), "03_battle_win_2_observer"));
                }
            }

            // Close is started, not awaited, so ProcessResult ends right after it starts.
            StartCoroutine(Close());
        }
    }

    /// <summary>
    /// Locks the coins and stops the countdown before picking, so a click and the timer cannot both
    /// start a selection. A null object picks a random index, because the int overload of
    /// Random.Range excludes 3 and gives 0, 1 or 2. Any object that is neither rock nor scissors
    /// counts as paper.
    /// </summary>
    protected override void SelectCoin( GameObject obj ) {
        if( _isPlayer ) {
            _goRock.GetComponent<BoxCollider>().enabled = false;
            _goScissors.GetComponent<BoxCollider>().enabled = false;
            _goPaper.GetComponent<BoxCollider>().enabled = false;
            StopCoroutine( "CheckTime" );
            // _goTimeCount is checked first because it may be unset.
            if( _goTimeCount ) {
                _goTimeCount.SetActive( false );
            }
            if( obj == null ) {
                StartCoroutine( SelectIndex( UnityEngine.Random.Range( 0, 3 ) ) );
            }
            else if( obj == _goRock ) {
                StartCoroutine( SelectIndex( 0 ) );
            }
            else if( obj == _goScissors ) {
                StartCoroutine( SelectIndex( 1 ) );
            }
            else {
                StartCoroutine( SelectIndex( 2 ) );
            }
        }
    }

    /// <summary>
    /// The guard lets only one pick through until ProcessResult resets _select to -1. The other two
    /// coins play their clips in parallel, and only the paper coin's clip is awaited. The opponent
    /// coin then slides in and loops its loading clip until ProcessResult reveals it. The pick is
    /// sent through _main only for a participating player.
    /// </summary>
    public override IEnumerator SelectIndex( int select ) {
        if( _select != -1 ) {
            yield break;
        }

        _select = select;
        if( select == 0 ) {
            _goRock.GetComponent<Animation>().Play( "rock_select" );
            _goScissors.GetComponent<Animation>().Play( "non_select" );
            yield return StartCoroutine( util.WaitAnimation( _goPaper.GetComponent<Animation>(), "non_select" ) );
        }
        else if( select == 1 ) {
            _goRock.GetComponent<Animation>().Play( "non_select" );
            _goScissors.GetComponent<Animation>().Play( "scissors_select" );
            yield return StartCoroutine( util.WaitAnimation( _goPaper.GetComponent<Animation>(), "non_select" ) );
        }
        else if( select == 2 ) {
            _goRock.GetComponent<Animation>().Play( "non_select" );
            _goScissors.GetComponent<Animation>().Play( "non_select" );
            yield return StartCoroutine( util.WaitAnimation( _goPaper.GetComponent<Animation>(), "paper_select" ) );
        }

        GameObject goEnemy = util.Find( this.gameObject, "oppenent_coin_in", false );
        goEnemy.SetActive( true );
        yield return StartCoroutine( util.WaitAnimation( goEnemy.GetComponent<Animation>(), "oppenent_coin_in" ) );
        goEnemy.GetComponent<Animation>().Play( "oppenent_coin_loading" );
        if( _isPlayer ) {
            _main.OnMiniBattleSelect( select );
        }
    }

    /// <summary>
    /// Acts only when miniBattleType is 1. The emoticon type comes from whether the clicked
    /// object's name contains rock, scissors or paper. If no name matches, eType stays 0 and
    /// nothing is sent.
    /// </summary>
    public void SelectEmoticon( GameObject obj )
    {
        if (1 == _main.MiniBattleSettingInfo.miniBattleType)
        {
            int eType = 0;
            if (obj.name.Contains("rock"))
            {
                eType = (int)EMOTION_TYPE.ET_MINI_BATTLE_START;
            }
            else if (obj.name.Contains("scissors"))
            {
                eType = (int)EMOTION_TYPE.ET_MINI_BATTLE_SIZER;
            }
            else if (obj.name.Contains("paper"))
            {
                eType = (int)EMOTION_TYPE.ET_MINI_BATTLE_PAPER;
            }

            // Sending is limited to one emoticon per second of real time, which timeScale does not
            // affect. The local balloon is still shown on every click, even when sending is
            // skipped.
            float LIMIT_EMOTICON_TIME = 1.0f;
            float curTime = Time.realtimeSinceStartup;
            if (0 != eType && _lastSendEmotioconTime + LIMIT_EMOTICON_TIME < curTime)
            {
                _main.OnEmoticon(eType);
                _lastSendEmotioconTime = Time.realtimeSinceStartup;
                Debug.Log("OnEmoticon");
            }
            // directCall true bypasses ShowEmoticon's local-player filter.
            ShowEmoticon(_main.CurrentMyPlayerID, (EMOTION_TYPE)eType, true);
        }
    }

    /// <summary>
    /// Calls for the local player are ignored unless directCall is set, so the local balloon is
    /// shown only from SelectEmoticon. Each portrait has two balloons, and repeating the emoticon
    /// already shown moves it to the other balloon instead of redrawing the same one.
    /// </summary>
    public override void ShowEmoticon( long id, EMOTION_TYPE eType, bool directCall = false) {
        if ( _main.CurrentMyPlayerID == id && !directCall)
        {
            return;
        }

        int balloonType = 0;
        GameObject goBalloon = null;
        GameObject goBalloon_0 = null;
        if(_main.CurrentMyPlayerID != id)
        {
            goBalloon = util.Find(this.gameObject, "player_portrait/balloon/balloon_01", false);
            goBalloon_0 = util.Find(this.gameObject, "player_portrait/balloon/balloon_02", false);
        }
        else
        {
            goBalloon = util.Find(this.gameObject, "player_portrait_me/balloon/balloon_01", false);
            goBalloon_0 = util.Find(this.gameObject, "player_portrait_me/balloon/balloon_02", false);
        }

        //풍선 종류 찾기.(어떤 종류로 떠있나.)
        if (goBalloon.activeSelf)
        {
            balloonType = 1;
        }
        else if (goBalloon_0.activeSelf)
        {
            balloonType = 2;
        }

        GameObject goImgRock = null;
        GameObject goImgScissors = null;
        GameObject goImgPaper = null;

        //빈 풍선을 를 찾아 세팅함. 똑같은 걸 2개 찾아서 설정하지 않음.
        if (balloonType == 0 || balloonType == 1)
        {
            goBalloon.SetActive(false);
            goImgRock = util.Find(goBalloon, "back_01/img_rock", false);
            goImgScissors = util.Find(goBalloon, "back_01/img_scissors", false);
            goImgPaper = util.Find(goBalloon, "back_01/img_paper", false);

            if ((goImgRock.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_START) ||
                (goImgScissors.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_SIZER) ||
                (goImgPaper.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_PAPER))
            {//1번 풍선에 가위바위보가 있고 2번 풍선에서 보내온 이모지와 같으면 2번 풍선 설정.
                goBalloon = goBalloon_0;
                goImgRock = util.Find(goBalloon, "back_02/img_rock", false);
                goImgScissors = util.Find(goBalloon, "back_02/img_scissors", false);
                goImgPaper = util.Find(goBalloon, "back_02/img_paper", false);
            }
        }
        else
        {
            // The second balloon is showing. It is reused if it already shows the same emoticon;
            // otherwise the code falls back to the first balloon's back_01 images.
            goBalloon_0.SetActive(false);
            goImgRock = util.Find(goBalloon_0, "back_02/img_rock", false);
            goImgScissors = util.Find(goBalloon_0, "back_02/img_scissors", false);
            goImgPaper = util.Find(goBalloon_0, "back_02/img_paper", false);

            if ((goImgRock.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_START) ||
                (goImgScissors.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_SIZER) ||
                (goImgPaper.activeSelf && eType == EMOTION_TYPE.ET_MINI_BATTLE_PAPER))
            {//2번 풍선에 가위바위보가 있고 1번 풍선에서 보내온 이모지와 같으면 2번 풍선 설정.
                goBalloon = goBalloon_0;
            }
            else
            {
                goImgRock = util.Find(goBalloon, "back_01/img_rock", false);
                goImgScissors = util.Find(goBalloon, "back_01/img_scissors", false);
                goImgPaper = util.Find(goBalloon, "back_01/img_paper", false);
            }
        }

        // One image stays on for each of the three known types, and for type 0 all three are
        // hidden.
        goImgRock.SetActive( eType == EMOTION_TYPE.ET_MINI_BATTLE_START );
        goImgScissors.SetActive( eType == EMOTION_TYPE.ET_MINI_BATTLE_SIZER );
        goImgPaper.SetActive( eType == EMOTION_TYPE.ET_MINI_BATTLE_PAPER );
        // The balloon was deactivated above, so this turns it on afresh.
        goBalloon.SetActive( true );
    }

    /// <summary>
    /// Picks the draw effect from the count that ProcessResult increments. Below 2 it shows the
    /// first effect, and at 2 the second effect replaces the first.
    /// </summary>
    void OnDrawEffect() {
        if (_curMiniBattleDrawCount < 2) {
            util.Find(this.gameObject, "draw_eff_1", false).SetActive(true);
        }
        else if (_curMiniBattleDrawCount == 2) {
            util.Find(this.gameObject, "draw_eff_1", false).SetActive(false);
            util.Find(this.gameObject, "draw_eff_2", false).SetActive(true);
        }
        else {
            util.Find(this.gameObject, "draw_eff_2", false).SetActive(false);
            util.Find(this.gameObject, "draw_eff_2", false).SetActive(true);
        }
    }
}
