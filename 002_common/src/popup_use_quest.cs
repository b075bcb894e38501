/*
 * Shows a quest scroll in game, either the local player's own scroll or an alert when another
 * player uses one. ShowOwnScroll finds its pieces through InitComponent, fills in the quest texts,
 * colors the scroll by whether the quest is at its group's top level, and sets the use button from
 * the quest state; RefreshUseState later updates only the button and mission group. Pressing use
 * plays an animation and hands control to SkillHud.ProcessQuestUse with the selected quest and
 * this popup. The close paths run CloseOwnScroll and then Close, which fires the callback and
 * hides the popup. ActiveScroll plays the monkey dance for another player's use and closes through
 * popup_base's Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class popup_use_quest : popup_base
{
    /// <summary>
    /// Holds labels for the "mission" and "mission_clear" text groups. Both groups get the same
    /// title and description, and the quest state decides which group is visible.
    /// </summary>
    class QUEST_TEXT
    {
        public UILabel _uiLebelTitle;
        public UILabel _uiLebelDesc;
        public UILabel _uiLebelTitleClear;
        public UILabel _uiLebelDescClear;
    };

    /// <summary>
    /// The scroll root and its tap collider. Tapping the collider closes the scroll, and the
    /// collider is turned off while using or closing so it cannot be tapped twice.
    /// </summary>
    GameObject _goQuestScrollUse;
    GameObject _goQuestScrollUseCollider;

    GameObject _goMission;
    GameObject _goMissionClear;

    QUEST_TEXT _questTextUse = new QUEST_TEXT();
    /// <summary>
    /// colorType 1 uses _mScrollBlue and any other value uses _mScrollRed; SetScrollColor applies
    /// them.
    /// </summary>
    public Material _mScrollBlue;
    public Material _mScrollRed;

    /// <summary>
    /// After InitComponent, each list holds one renderer. SetScrollColor loops over every entry, so
    /// more renderers could be added here.
    /// </summary>
    List<MeshRenderer> _listQuestScrollUseMeshRenderer = new List<MeshRenderer>();
    List<SpriteRenderer> _listQuestPaperUseSpriteRenderer = new List<SpriteRenderer>();
    /// <summary>
    /// SetScrollColor reads _sprites[0] to _sprites[3], so the container must hold at least four
    /// sprites.
    /// </summary>
    MultipleSpriteContainer _multiSpriteContainer;

    int[] _questList = new int[2];
    /// <summary>
    /// Set by ShowOwnScroll and passed to ProcessQuestUse when the scroll is used.
    /// </summary>
    int _selectId = -1;
    int _colorType = 1;

    /// <summary>
    /// Runs at the start of both ShowOwnScroll and ActiveScroll. It hides the scroll, collider, the
    /// cls object and both mission groups, and it clears the renderer lists so repeated calls don't
    /// keep adding entries.
    /// </summary>
    private void InitComponent()
    {
        _goQuestScrollUse = util.Find(gameObject, "art_1_panel/quest_scroll_use");
        if(_goQuestScrollUse != null)
        {
            _goQuestScrollUse.SetActive(false);
        }

        _goQuestScrollUseCollider = util.Find(gameObject, "art_1_panel/quest_scroll_use/Sprite");
        if (_goQuestScrollUseCollider != null)
        {
            _goQuestScrollUseCollider.SetActive(false);
        }
        // Tapping the scroll's collider runs the same close path as the close button, which also
        // unlocks the roll button.
        UIEventListener.Get(_goQuestScrollUseCollider).onClick = OnButton_btn_scroll_close;

        cls.SetActive(false);

        _questTextUse._uiLebelTitle = util.GetComponent<UILabel>(gameObject, "art_1_panel/quest_scroll_use/text/mission/lb_reward");
        _questTextUse._uiLebelDesc = util.GetComponent<UILabel>(gameObject, "art_1_panel/quest_scroll_use/text/mission/lb_mission");
        _questTextUse._uiLebelTitleClear = util.GetComponent<UILabel>(gameObject, "art_1_panel/quest_scroll_use/text/mission_clear/lb_reward");
        _questTextUse._uiLebelDescClear = util.GetComponent<UILabel>(gameObject, "art_1_panel/quest_scroll_use/text/mission_clear/lb_mission");

        _goMission = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/mission");
        _goMission.SetActive(false);
        _goMissionClear = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/mission_clear");
        _goMissionClear.SetActive(false);

        _listQuestScrollUseMeshRenderer.Clear();
        // Only this path is searched, so a scroll without the eff_scroll renderer adds a null
        // entry that SetScrollColor later uses.
        _listQuestScrollUseMeshRenderer.Add(util.GetComponent<MeshRenderer>(gameObject, "art_1_panel/quest_scroll_use/scrolls/scroll_use/quest_scroll/scroll_main/scroll/scroll_rot/eff_scroll"));
        _listQuestPaperUseSpriteRenderer.Clear();
        _listQuestPaperUseSpriteRenderer.Add(util.GetComponent<SpriteRenderer>(gameObject, "art_1_panel/quest_scroll_use/scrolls/scroll_use/quest_scroll/paper/Quad"));

        _multiSpriteContainer = util.GetComponent<MultipleSpriteContainer>(gameObject);
    }

    /// <summary>
    /// base.Show runs first, then InitComponent resets the pieces that this method then reveals.
    /// Unity's StopCoroutine with a string stops only coroutines started under the name
    /// "CheckTime", so no such timer keeps running while the scroll is open.
    /// </summary>
    public void ShowOwnScroll(int questId, int questState)
    {
        base.Show();
        
        InitComponent();

        StopCoroutine("CheckTime");

        _selectId = questId;
        

        _main.UIBlackBox.SetActive(false);
        cls.SetActive(false);

        _goQuestScrollUse.SetActive(true);
        if (_goQuestScrollUseCollider != null)
        {
            _goQuestScrollUseCollider.SetActive(true);
        }
        _goMission.SetActive(false);
        _goMissionClear.SetActive(false);

        // The quest record is used without a null check, so questId must exist in the map quest
        // data.
        MAP_QUEST_DATA data = DataManager.instance.GetMapQuestData(questId);
        _questTextUse._uiLebelTitle.text = StringManager.Instance().GetString(data.titileStringKey);
        _questTextUse._uiLebelTitleClear.text = StringManager.Instance().GetString(data.titileStringKey);
        _questTextUse._uiLebelDesc.text = StringManager.Instance().GetString(data.descStringKey);
        _questTextUse._uiLebelDescClear.text = StringManager.Instance().GetString(data.descStringKey);

        // The monkey dance is hidden here; only its reward label is filled, which ActiveScroll
        // also does when it shows the dance.
        GameObject goMonkeyDance = util.Find(gameObject, "art_2_panel/monkey_main");
        if (goMonkeyDance != null)
        {
            UILabel uiLabelReward = util.GetComponent<UILabel>(goMonkeyDance, "Alert_reward/lb_reward");
            if (uiLabelReward != null)
            {
                uiLabelReward.text = StringManager.Instance().GetString(data.descStringKey);                
            }
            goMonkeyDance.SetActive(false);
        }

        // colorType is 1 when the group's maximum level is no higher than this quest's level, and
        // 2 otherwise. Example: maximum 3 and level 3 gives 1, a blue scroll; level 2 gives 2, a
        // red scroll.
        int colorType = DataManager.instance.GetMapQuestGroupMaxLevelData(data._group) <= data._groupLevel ? 1 : 2;
        _colorType = colorType;
        SetScrollColor(colorType, questState);

        // The open animation is started but not waited on, so the buttons and mission groups below
        // are set while it plays.
        StartCoroutine(util.WaitAnimation(_goQuestScrollUse.GetComponent<Animation>(), "ingame_quest_scroll_use_open"));

        // Both buttons are hidden, then exactly one is shown: the disabled button with a message
        // for LOCKED, BUSY or INVALID, or the enabled button for any other state.
        GameObject goDesable = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/btn_use_dis");
        goDesable.SetActive(false);
        GameObject goEnable = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/btn_use");
        goEnable.SetActive(false);
        if (questState == (int)Quest.LocalState.LOCKED)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");
            localize.SetText(StringManager.Instance().GetString("NEED_COMPLETE_QUEST"));
        }
        else if (questState == (int)Quest.LocalState.BUSY)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");
            localize.SetText(StringManager.Instance().GetString("USE_MY_TURN"));
        }
        else if (questState == (int)Quest.LocalState.INVALID)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");
            localize.SetText(StringManager.Instance().GetString(data.scriptErrorStringKey));
        }
        else
        {
            goEnable.SetActive(true);
            // Assigning onClick replaces the previous handler, so opening the scroll repeatedly
            // does not stack several use calls.
            UIEventListener.Get(goEnable).onClick = OnButton_btn_enable;
        }

        // This depends on enum order: any state above READY shows the cleared mission group and
        // sets the cleared paper sprite in SetScrollColor.
        if (questState > (int)Quest.LocalState.READY)
        {
            _goMissionClear.SetActive(true);

        }
        else
        {
            _goMission.SetActive(true);
        }

        // 롤 버튼 락
        _main.RollButtonLock(true);
    }

    /// <summary>
    /// Does nothing while the popup is hidden. It reapplies the button and mission group logic of
    /// ShowOwnScroll but leaves texts, color and the other mission group unchanged.
    /// </summary>
    public void RefreshUseState(int questId, int questState)
    {
        if (IsShow == false)
            return;

        GameObject goDesable = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/btn_use_dis");
        goDesable.SetActive(false);
        GameObject goEnable = util.Find(gameObject, "art_1_panel/quest_scroll_use/text/btn_use");
        goEnable.SetActive(false);
        if (questState == (int)Quest.LocalState.LOCKED)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");
            localize.SetText(StringManager.Instance().GetString("NEED_COMPLETE_QUEST"));
        }
        else if (questState == (int)Quest.LocalState.BUSY)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");
            localize.SetText(StringManager.Instance().GetString("USE_MY_TURN"));
        }
        else if (questState == (int)Quest.LocalState.INVALID)
        {
            goDesable.SetActive(true);
            MojitoLocalize localize = util.GetOrAddComponent<MojitoLocalize>(goDesable, "lb_message");

            // INVALID reads the quest record here because this method receives only the ID and
            // keeps no data from ShowOwnScroll.
            var mapQuestData = DataManager.instance.GetMapQuestData(questId);
            localize.SetText(StringManager.Instance().GetString(mapQuestData.scriptErrorStringKey));
        }
        else
        {
            goEnable.SetActive(true);
            UIEventListener.Get(goEnable).onClick = OnButton_btn_enable;
        }

        if (questState > (int)Quest.LocalState.READY)
        {
            _goMissionClear.SetActive(true);

        }
        else
        {
            _goMission.SetActive(true);
        }
    }

    /// <summary>
    /// Only ActiveScroll resets this flag to false here.
    /// </summary>
    public bool IsPlayUse { get; set; }

    /// <summary>
    /// The collider is turned off first so taps during the animation are ignored. The close clip
    /// plays only if the scroll is visible, and then Close(true) runs.
    /// </summary>
    public IEnumerator CloseOwnScroll()
    {
        if (_goQuestScrollUseCollider != null)
        {
            _goQuestScrollUseCollider.SetActive(false);
        }
        if (_goQuestScrollUse.activeSelf)
        {
            yield return StartCoroutine(util.WaitAnimation(_goQuestScrollUse.GetComponent<Animation>(), "ingame_quest_scroll_use_close"));
        }
        yield return StartCoroutine(Close(true));
    }

    /// <summary>
    /// IsShow is cleared before the out animation and checked again after the callback. If the
    /// callback opened the popup again, IsShow is true and the final hide and reset are skipped.
    /// </summary>
    protected override IEnumerator Close(bool bOk)
    {
        IsShow = false;
        StopCoroutine("CheckTime");
        StopCoroutine("HideShowMapDesc");

        if (_isShowMap == true)
        {
            HideMap();
        }

        // The out animation plays only when the popup animation exists and has that clip;
        // otherwise the close continues at once.
        if (_popupAni != null && _popupAni.GetClip("common_popup_out"))
        {
            yield return StartCoroutine(util.WaitAnimation(_popupAni, "common_popup_out"));
        }

        if (_callBackFunc != null)
            _callBackFunc(bOk);

        if (IsShow == false)
        {
            _main.ActiveBaseUI(true);
            // The current popup is reset only when it is still OWN_QUEST, so a different popup
            // opened in the meantime is not cleared.
            if (_main.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.OWN_QUEST)
            {
                _main.InGamePopupManager.ResetCurPopup();
            }
            gameObject.SetActive(false);
        }
        
        yield break;
    }

    /// <summary>
    /// Material: type 1 uses blue and any other type uses red. Paper sprite: type 1 uses index 0,
    /// or 2 once past READY; other types use 1, or 3 once past READY.
    /// </summary>
    void SetScrollColor(int scrollType, int questState)
    {
        int Count = _listQuestScrollUseMeshRenderer.Count;
        for (int i = 0; i < Count; i++)
        {
            if (scrollType == 1)
            {
                _listQuestScrollUseMeshRenderer[i].material = _mScrollBlue;

            }
            else
            {
                _listQuestScrollUseMeshRenderer[i].material = _mScrollRed;
            }
        }
        Count = _listQuestPaperUseSpriteRenderer.Count;
        for (int i = 0; i < Count; i++)
        {
            if (scrollType == 1)
            {
                if (questState > (int)Quest.LocalState.READY)
                {
                    _listQuestPaperUseSpriteRenderer[i].sprite = _multiSpriteContainer._sprites[2];
                }
                else
                {
                    _listQuestPaperUseSpriteRenderer[i].sprite = _multiSpriteContainer._sprites[0];
                }

            }
            else
            {
                if (questState > (int)Quest.LocalState.READY)
                {
                    _listQuestPaperUseSpriteRenderer[i].sprite = _multiSpriteContainer._sprites[3];
                }
                else
                {
                    _listQuestPaperUseSpriteRenderer[i].sprite = _multiSpriteContainer._sprites[1];
                }
            }
        }
    }

    void OnButton_btn_enable(GameObject go)
    {
        // Clicks during the skill and dice phases do nothing, and the scroll stays open with the
        // button still active.
        if (_main.CurTurnPhase == ingame_main.TURN_PHASE.SKILL_PHASE || _main.CurTurnPhase == ingame_main.TURN_PHASE.DICE_PHASE)
        {
            return;
        }
        StartCoroutine(UseScroll());
    }

    /// <summary>
    /// The collider and cls are turned off before the use animation so the scroll can't be closed
    /// or used again mid-way. ProcessQuestUse starts only after the animation ends.
    /// </summary>
    IEnumerator UseScroll()
    {
        // 다시 클릭 막기
        if (_goQuestScrollUseCollider != null)
        {
            _goQuestScrollUseCollider.SetActive(false);
        }

        cls.SetActive(false);
        yield return StartCoroutine(util.WaitAnimation(_goQuestScrollUse.GetComponent<Animation>(), "ingame_quest_scroll_use"));

        yield return StartCoroutine(_main.SkillHud.ProcessQuestUse(_selectId, this));
    }

    void OnButton_btn_scroll_close(GameObject go)
    {
        // Unlocks the roll button that ShowOwnScroll locked before the scroll starts closing.
        _main.RollButtonLock(false);
        StartCoroutine(CloseOwnScroll());
    }

    
    /// <summary>
    /// colorType 1 plays "monkey_dance_red" and any other value plays "monkey_dance". Once the
    /// dance ends, the use flags are cleared and popup_base's Close runs with false, skipping this
    /// class's own Close override.
    /// </summary>
    public IEnumerator ActiveScroll(int questId)  // 다른사람이 사용 했을때
    {
        base.Show();
        InitComponent();

        StopCoroutine("CheckTime");

        _main.UIBlackBox.SetActive(false);
        cls.SetActive(false);

        var mapQuestData = DataManager.instance.GetMapQuestData(questId);
        var colorType = DataManager.instance.GetMapQuestGroupMaxLevelData(mapQuestData._group) <= mapQuestData._groupLevel ? 1 : 2;

        var goMonkeyDance = util.Find(gameObject, "art_2_panel/monkey_main");
        if (goMonkeyDance != null)
        {
            goMonkeyDance.SetActive(true);

            var uiLabelAlertReward = util.GetComponent<UILabel>(goMonkeyDance, "Alert_reward/lb_reward");
            if (uiLabelAlertReward != null)
            {
                uiLabelAlertReward.text = StringManager.Instance().GetString(mapQuestData.descStringKey);
            }

            if (colorType == 1)
            {
                yield return StartCoroutine(util.WaitAnimation(goMonkeyDance.GetComponent<Animation>(), "monkey_dance_red"));
            }
            else
            {
                yield return StartCoroutine(util.WaitAnimation(goMonkeyDance.GetComponent<Animation>(), "monkey_dance"));
            }
        }

        _main.SkillHud.IsUseQuestScroll = false;
        IsPlayUse = false;

        // The base close is started but not waited on, so this coroutine ends while the close is
        // still running.
        StartCoroutine(base.Close(false));
	}


}   // Class popup_use_quest
