/*
 * Drives the in-game status panel: the remaining-turn counter, end-of-game warnings, skill-card
 * draw alerts and the running betting total. Init must run first, because it stores ingame_main,
 * finds the labels, sets the counter to the map's total cycle count and fills _skillDrawCycleList
 * with the remaining-cycle values at which cards are drawn. ChangeTurn is a coroutine that runs on
 * each turn change. It plays sound cues and animations and takes draw points off the front of that
 * list. AddBettingMoney adds to a total that ChangeTurn and ShowBettingHelp read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStatusAlert : MonoBehaviour
{
    private ingame_main _main = null;

    private UILabel _remainGameCycleLabel = null;
    private GameObject _impendPlayEnd = null;

    private long _totalBettingMoney = 0;
    private GameObject _curTxtTypeBetting = null;

    /// <summary>
    /// Groups a status line's root object, UITable and label so the line can be shown, hidden or
    /// given new text as one unit. If the table or label is missing, that step does nothing.
    /// </summary>
    private class STATUS_INFO
    {
        private GameObject _goRoot = null;
        private UITable _uiTable = null;
        private UILabel _uiLabelInfo = null;

        public void Init(GameObject goRoot, string tableName, string labelName)
        {
            _goRoot = goRoot;
            _uiTable = util.GetComponent<UITable>(_goRoot, tableName);
            _uiLabelInfo = util.GetComponent<UILabel>(_goRoot, labelName);
        }

        public void SetActive(bool isActive)
        {
            if (_goRoot != null)
                _goRoot.SetActive(isActive);
        }

        public void SetText(string strText)
        {
            if (_uiLabelInfo != null)
                _uiLabelInfo.text = strText;

            if (_uiTable != null)
                _uiTable.Reposition();
        }
    }

    private STATUS_INFO _drawSkillCardInfo = new STATUS_INFO();
    private STATUS_INFO _nextDrawSkillCardInfo = new STATUS_INFO();
    private STATUS_INFO _totalBettingMoneyInfo = new STATUS_INFO();
    private STATUS_INFO _remainDrawSkillCardInfo = new STATUS_INFO();

    private int _remainedCycle = -1;
    public int RemainedCycle
    {
        get
        {
            return _remainedCycle;
        }
        // Removes draw points at or above the new value from the front of the list. With the list
        // holding 20 and 10, setting 20 removes 20 and stops at 10. The setter reads _main, so it
        // only works after Init has stored it.
        set
        {
            _remainedCycle = value;

			// 이미 지난 기점은 삭제
			while (0 < _skillDrawCycleList.Count)
			{
				if (_skillDrawCycleList[0] < value)
					break;
				else
					_skillDrawCycleList.RemoveAt(0);
			}

            // While 15 or fewer cycles remain, every set asks for the map's third BGM track,
            // whereas ChangeTurn asks only when the count reaches exactly 15.
            if (_remainedCycle <= 15 && _main.MapSkinBGMInfo.useThirdSound)
			{
                SoundManager.instance.Play(new SoundInfo()
                {
                    isBGM = true,
                    soundName = string.Format("Sound/{0}_3", _main.MapSkinBGMInfo.mapBGMName)
                });
            }

            _remainGameCycleLabel.text = string.Format("{0}", _remainedCycle);
        }
    }

    private List<int> _skillDrawCycleList = new List<int>();


    public void Init(ingame_main main)
    {
        _main = main;
        _impendPlayEnd = util.FindChildRecursive(_main.GetUIRoot().transform, "INGAME_UI_EFFECT_DANGER_TURN_END").gameObject;

        _remainGameCycleLabel = util.GetComponent<UILabel>(gameObject, "remain_cycle_count_label");

        _remainDrawSkillCardInfo.Init(util.Find(gameObject, "txt_type/txt_type_turn_remaining"), "Table", "Table/draw_turn_remaining_label");
        _totalBettingMoneyInfo.Init(util.Find(gameObject, "txt_type/txt_type_betting"), "Table", "Table/total_betting_money_label");
        _totalBettingMoneyInfo.SetText(StringManager.Instance().GetStringFromMoney(_totalBettingMoney));
        _nextDrawSkillCardInfo.Init(util.Find(gameObject, "txt_type/txt_type_skillcard_next_drow"), "Table", "Table/next_drow_Label");

        _nextDrawSkillCardInfo.SetActive(false);

        // Runs before the list is built, so its pruning acts on the old contents, which the Clear
        // below then throws away.
        RemainedCycle = _main.MapLogicInfo.battleTotalCycle;

        _skillDrawCycleList.Clear();
        // Steps down from the total by the draw interval while the value stays above zero. A total
        // of 30 with an interval of 10 gives 20 and 10, so the list descends and ChangeTurn only
        // needs to look at its front.
        int cycle = _main.MapLogicInfo.battleTotalCycle - _main.MapLogicInfo.skillDrawInterval;
        while (0 < cycle)
        {
            _skillDrawCycleList.Add(cycle);
            cycle -= _main.MapLogicInfo.skillDrawInterval;
        }
    }

    /// <summary>
    /// Writes _remainedCycle directly, which bypasses the setter's pruning. When the value is
    /// unchanged, only the label is refreshed. Callers that yield on this coroutine wait for the
    /// warning and skill-card animations to finish.
    /// </summary>
    public IEnumerator ChangeTurn(int remainedCycle)
    {
        if (_remainedCycle != remainedCycle)
        {
            _remainedCycle = remainedCycle;

            if (_remainedCycle == 15 && _main.MapSkinBGMInfo.useThirdSound)
            {
                SoundManager.instance.Play(new SoundInfo()
                {
                    isBGM = true,
                    soundName = string.Format("Sound/{0}_3", _main.MapSkinBGMInfo.mapBGMName)
                });
            }

            // At 5 it shows the danger effect and waits for it, at 0 it plays the game-over voice,
            // and at 1 to 3 it plays a numbered voice, so 2 plays Sound/Voice_Ingame_Last2Turn.
            if (_remainedCycle == 5)
            {
                yield return StartCoroutine(VisibleImpendPlayEndAlert());
            }
            else if (_remainedCycle == 0)
            {
                SoundManager.instance.Play(new SoundInfo()
                {
                    soundName = "Sound/Voice_Ingame_Gameover",
                    isBGM = false
                });
            }
            else if (_remainedCycle < 4)
            {
                SoundManager.instance.Play(new SoundInfo()
                {
                    soundName = string.Format("Sound/Voice_Ingame_Last{0}Turn", _remainedCycle),
                    isBGM = false
                });
            }

            bool isShowAlert = true; // 스킬카드 관련 연출 보일지 결정
            // Tournament, league tournament, siege and observer play skip the skill-card
            // animations and the betting line, but the sounds still play.
            if (PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)
            || (GameGlobal.Instance().isObserverMode)
            || (PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            || (PlayTypeHelper.Instance().IsPlaySiege((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)))
            {
                isShowAlert = false;
            }

			// 스킬카드 알림
			if (0 < _skillDrawCycleList.Count)
			{
				// Counts the turns left until the next draw point. With 20 at the front, remaining
				// 21 gives 1, which is the advance warning. Remaining 20 gives 0, the draw itself,
				// and that point is removed.
				int diffSkillDrawCycle = _remainedCycle - _skillDrawCycleList[0];
				if (diffSkillDrawCycle < 2)
				{
					_totalBettingMoneyInfo.SetActive(false);

					if (diffSkillDrawCycle == 0)
					{
						_skillDrawCycleList.RemoveAt(0);

                        if (isShowAlert)
                        { 
                            // 스킬 카드 드로우 메시지 출력
                            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_uiobject_skillcard_drow"));
                        }
					}
					else if (diffSkillDrawCycle == 1)
					{
                        SoundManager.instance.Play(new SoundInfo()
                        {
                            soundName = "Sound/Voice_Ingame_SkillCard_Getturn1",
                            isBGM = false
                        });

                        if (isShowAlert)
                        { 
                            yield return StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_uiobject_skillcard_next_drow"));
                        }
                    }

                    // The betting line, hidden above, comes back only when alerts are allowed and
                    // some money has been bet.
                    if (isShowAlert)
                    { 
					    if (0 < _totalBettingMoney)
						    _totalBettingMoneyInfo.SetActive(true);
                    }
				}
			}
        }

        // Uses the parameter, so the label is refreshed even when the value did not change.
        _remainGameCycleLabel.text = string.Format("{0}", remainedCycle);
    }

    public void ShowBettingHelp()
    {
        if (_totalBettingMoney == 0)
            _main.InGamePopupManager.Show(INGAME_POPUP_TYPE.BETTING_HELP);
    }

    public void AddBettingMoney(long bettingMoney)
    {
        // Zero and negative amounts are ignored. The total grows in every mode, but the label
        // update and its animation are skipped in the same modes ChangeTurn treats as no-alert.
        if (0 < bettingMoney)
        {
            _totalBettingMoney += bettingMoney;

            if (!PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)
                && !GameGlobal.Instance().isObserverMode
                && !PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)
                && !PlayTypeHelper.Instance().IsPlaySiege((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType))
            {
                _totalBettingMoneyInfo.SetText(StringManager.Instance().GetStringFromMoney(_totalBettingMoney));
                StartCoroutine(util.WaitAnimation(gameObject.GetComponent<Animation>(), "ingame_uiobject_txt_type_betting"));
            }
        }
    }

    private IEnumerator VisibleImpendPlayEndAlert()
    {

        _impendPlayEnd.SetActive(true);
        yield return StartCoroutine(util.WaitAnimation(_impendPlayEnd.GetComponent<Animation>(), "ingame_ui_effect_danger"));
        _impendPlayEnd.SetActive(false);
    }
}
