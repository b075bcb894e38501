/*
 * Manages the player's hand of skill cards on the in-game HUD, and the target picking that follows
 * when a skill card, a tarot effect or a quest scroll is used. Awake binds to the in-game
 * controller, and LoadPrefab must then run once to find the slot anchors, buttons and popups.
 * After that, cards are created with CreateMySkillCard, laid out by Show, VisibleUISkillDeck or
 * ProcessNewSkillCard, and removed by RemoveMySkillCard or Recv_GC_USE_SKILLCARD. Each use
 * coroutine resets the shared target fields, walks the item's script arguments, and polls every
 * frame until OnClick_BlockPick or SetSkillTargetPlayerId stores a target, or until a cancel puts
 * SkillPickPhase back to NONE_PICK. The chosen block and player ids are then passed to the game or
 * the network layer. A separate coroutine posts a JSON snapshot of the board to an AI server and
 * caches the recommended skill id for IsRecommendSkillCard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

/// <summary>
/// 스킬카드 UI.
/// </summary>
public class SkillCardHud : MonoBehaviour
{
    /// <summary>
    /// Every pick loop in the use coroutines waits while the phase is BLOCK_PICK or CHAR_PICK.
    /// OnClick_BlockPick, SetSkillTargetPlayerId and OnClick_Cancel all set it back to NONE_PICK,
    /// and a loop that sees NONE_PICK while its target is still -1 treats the use as cancelled.
    /// </summary>
    public enum SKILL_PICK_PHASE
    {
        NONE_PICK = 0,
        BLOCK_PICK,
        CHAR_PICK
    };

    /// <summary>
    /// Root of the bottom slot bar, found under "Skill_bottom". Show plays its in and out clips
    /// through its Animation, and the slot anchors and the "SB" child are looked up beneath it.
    /// </summary>
    GameObject _mySkillRoot = null;
    GameObject _hudMySkillCancel = null;
    GameObject _hudMySkillSB = null;
    GameObject _hudMyScrollCancel = null;
    /// <summary>
    /// Full-screen click catcher. It is switched on whenever a card is enlarged, so a tap outside
    /// the card reaches Empty_Click. Every target pick switches it off so that taps go to the board
    /// or to player HUDs instead.
    /// </summary>
    private GameObject _emptyCLick = null;
    /// <summary>
    /// The card currently shown enlarged, or null. Only SetVisibleSkillCardObj sets it; Empty_Click
    /// clears it, and so does Recv_GC_USE_SKILLCARD when it destroys that card.
    /// </summary>
    public GameObject VisibleSkillCard
    {
        get { return _visibleSkillCard; }
    }

    private GameObject _visibleSkillCard = null;
    /// <summary>
    /// The card whose use was last submitted. Recv_GC_USE_SKILLCARD uses it to resolve a skill
    /// index of -1 and to reject a server index that points at another card. OnClick_Cancel
    /// restores it when it differs from the enlarged card.
    /// </summary>
    private GameObject _curUseSkillCard = null;

    /// <summary>
    /// Five small-slot anchors and their five enlarged counterparts, filled by
    /// LoadSkillHudSlotbData. A hand of one card uses index 2, two cards use 1 and 3, and three
    /// cards use 0, 2 and 4.
    /// </summary>
    Transform[] _hudMySkillCardsLocation = new Transform[5];
    Transform[] _hudMySkillCardsLocationLarge = new Transform[5];
    /// <summary>
    /// Cards in hand, kept in creation order. ProcessSkillUse sends a list index to OnUseSkillCard
    /// and Recv_GC_USE_SKILLCARD removes by index, so the list must not be reordered while a use is
    /// pending.
    /// </summary>
    List<GameObject> _mySkills = new List<GameObject>();
    /// <summary>
    /// Waiting popup, created once in LoadPrefab. It is shown while another player must discard
    /// skill cards.
    /// </summary>
    private GameObject _popupSkillCardDumpWait = null;

    public GameObject PopupSkillCardDumpWait
    {
        get { return _popupSkillCardDumpWait; }
    }


    /// <summary>
    /// 인게임 레퍼런스
    /// </summary>
    private ingame_main _inGame = null;

    /// <summary>
    /// 스킬 카드 사용시 타겟 블럭 선택 단계인지..
    /// </summary>
    private SkillCardHud.SKILL_PICK_PHASE _skillPickPhase = SkillCardHud.SKILL_PICK_PHASE.NONE_PICK;

    /// <summary>
    /// Setter has no side effects. Assigning NONE_PICK here is how clicks and cancels end the
    /// polling loops in the use coroutines.
    /// </summary>
    public SkillCardHud.SKILL_PICK_PHASE SkillPickPhase
    {
        get { return _skillPickPhase; }
        set
        {
            _skillPickPhase = value;
        }
    }

    /// <summary>
    /// -1 means no block has been chosen yet. Each use coroutine resets it before reading scripts,
    /// and its block wait loops poll it until OnClick_BlockPick stores a block id.
    /// </summary>
    int _skillTargetBlockId = -1;
    /// <summary>
    /// -1L means no player has been chosen. SetSkillTargetPlayerId overwrites it, and the character
    /// wait loops end as soon as it changes.
    /// </summary>
    long _skillTargetPlayerId = -1L;
    /// <summary>
    /// Account ids that may be picked for the current script. VisibleUIPlayerSelect walks this list
    /// to move and shade those players' HUDs, so the list must hold the same ids when the selection
    /// is hidden again.
    /// </summary>
    List<long> _skillTargetCandidateIdList = new List<long>();

    /// <summary>
    /// Set at the start of ProcessSkillUse and cleared by OnClick_Cancel. It is checked only after
    /// the use animation, so a cancel during the animation makes the coroutine call OnClick_Cancel
    /// and stop before any pick begins.
    /// </summary>
    [HideInInspector]
    public bool InUseSkill = false;

    /// <summary>
    /// True from the start of ProcessQuestUse until a cancel button clears it. The quest wait loops
    /// also stop when it turns false, and the quest is sent at the end only while it is still true.
    /// </summary>
    public bool IsUseQuestScroll { get; set; }

    /// <summary>
    /// 스킬 카드 슬롯 나타나기, 사라지기..
    /// </summary>
    public IEnumerator Show(bool bShow)
    {
        if (bShow)
        {
            // The slot bar animation finishes before any card is activated, so cards never appear
            // on a bar that is still sliding in.
            yield return StartCoroutine(util.WaitAnimation(_mySkillRoot.GetComponent<Animation>(), "ingame_skill_bottomslot_in"));

            for (int i = 0; i < _mySkills.Count; ++i)
            {
                if (_mySkills[i] != null)
                {
                    _mySkills[i].SetActive(bShow);

                    _mySkills[i].GetComponent<Animation>().Play("ingame_skillcard_normal");

                    // The slot depends on hand size. With two cards, i=0 gives slot 1 and i=1
                    // gives slot 3. With three cards, i=0,1,2 give slots 0, 2 and 4. A single card
                    // sits at slot 2, and hand sizes outside one to three keep slot 0.
                    int _location = 0;
                    if (_mySkills.Count == 1)
                    {
                        _location = 2;
                    }
                    else if (_mySkills.Count == 2)
                    {
                        _location = i * 2 + 1;
                    }
                    else if (_mySkills.Count == 3)
                    {
                        _location = i * 2;
                    }

                    // Cards snap straight to the anchor's scale, rotation and position here,
                    // whereas VisibleUISkillDeck moves them over time.
                    _mySkills[i].transform.localScale = _hudMySkillCardsLocation[_location].localScale;
                    _mySkills[i].transform.rotation = _hudMySkillCardsLocation[_location].rotation;
                    _mySkills[i].transform.position = _hudMySkillCardsLocation[_location].position;
                    // Each card stores its anchors so it can later return to its slot or grow into
                    // the matching enlarged anchor.
                    _mySkills[i].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[_location];
                    _mySkills[i].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[_location];
                }
            }

            // Usability is checked again once every card is in place; this also refreshes the
            // character skill button.
            ProcessSkillCardActive();
        }
        else
        {
            // Hiding runs in the reverse order of showing: the cards go inactive first, then the
            // slot bar plays its out clip.
            for (int i = 0; i < _mySkills.Count; ++i)
            {
                if (_mySkills[i] != null)
                {
                    _mySkills[i].SetActive(bShow);
                }
            }

            yield return StartCoroutine(util.WaitAnimation(_mySkillRoot.GetComponent<Animation>(), "ingame_skill_bottomslot_out"));
        }
    }

    /// <summary>
    /// Deactivates and destroys every card and empties the hand; null entries are skipped.
    /// _visibleSkillCard, _curUseSkillCard and _skillDepthCount are left unchanged.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < _mySkills.Count; ++i)
        {
            if (_mySkills[i] != null)
            {
                _mySkills[i].SetActive(false);
                NGUITools.Destroy(_mySkills[i]);
            }
        }

        _mySkills.Clear();
    }

    /// <summary>
    /// 매니져 얻기..
    /// </summary>
    void Awake()
    {
        // Needs a scene object named "MainMessage" carrying both ingame_main and Block_Pick.
        // _inGame must be set here because LoadSkillHudSlotbData, which LoadPrefab calls, reads
        // the map data through it.
        GameObject goMainMessage = GameObject.Find("MainMessage");
        _inGame = goMainMessage.GetComponent<ingame_main>();

        Block_Pick block_pick = goMainMessage.GetComponent<Block_Pick>();
        block_pick.SkilldHud = this;
    }

    /// <summary>
    /// 스킬카드를 선택했을 때 영역 밖을 터치하면 뽑았던 스킬카드가 원래 자리로 돌아 가고 Empty_Click가 활성화되어 있는데
    /// 아이템 사용 또는 테이블에 간 시점에서 해당 UI가 인게임에서 되살아나며 의도치 않게 클릭이 필요한 상황에서 사용될 수 있다. 해당 문제 처리
    /// </summary>
    /// <param name="active"></param>
    public void SetActiveEmptyClick(bool active)
    {
        _emptyCLick.SetActive(active);
    }

    private void LoadSkillHudSlotbData()
    {
        // The alternate layout is chosen only when the map ability id is one of the listed values
        // and the room's play type allows exactly two users. Every other case falls through to the
        // default five-slot layout below.
        if (_inGame.MapLogicInfo.mapAbilityID == 8 ||
            _inGame.MapLogicInfo.mapAbilityID == 9 ||
            _inGame.MapLogicInfo.mapAbilityID == 13 ||
            _inGame.MapLogicInfo.mapAbilityID == 14 ||
            _inGame.MapLogicInfo.mapAbilityID == 17 ||
            _inGame.MapLogicInfo.mapAbilityID == 10)
        {
            if (PlayTypeHelper.Instance().GetPlayTypeCategory((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, false).maxUserCount == (int)Define.PlayerCount.TWO)
            {
                // The alternate layout hides the default slot children and the "bg_skill"
                // background, then takes its anchors from the "SkillCard_1_1" group instead.
                _mySkillRoot.transform.Find("SkillCard_small_left01").gameObject.SetActive(false);
                _mySkillRoot.transform.Find("SkillCard_small_left02").gameObject.SetActive(false);
                _mySkillRoot.transform.Find("SkillCard_small_right02").gameObject.SetActive(false);
                _mySkillRoot.transform.Find("SkillCard_small_center").gameObject.SetActive(false);
                _mySkillRoot.transform.Find("SkillCard_small_right01").gameObject.SetActive(false);
                _mySkillRoot.transform.Find("bg_skill").gameObject.SetActive(false);

                _hudMySkillCardsLocation[0] = _mySkillRoot.transform.Find("SkillCard_1_1/SkillCard_small_left01");
                _hudMySkillCardsLocation[0].gameObject.SetActive(false);
                _hudMySkillCardsLocation[1] = _mySkillRoot.transform.Find("SkillCard_1_1/SkillCard_small_left02");
                _hudMySkillCardsLocation[1].gameObject.SetActive(false);
                _hudMySkillCardsLocation[2] = _mySkillRoot.transform.Find("SkillCard_1_1/SkillCard_small_center");
                _hudMySkillCardsLocation[2].gameObject.SetActive(false);
                _hudMySkillCardsLocation[3] = _mySkillRoot.transform.Find("SkillCard_1_1/SkillCard_small_right02");
                _hudMySkillCardsLocation[3].gameObject.SetActive(false);
                _hudMySkillCardsLocation[4] = _mySkillRoot.transform.Find("SkillCard_1_1/SkillCard_small_right01");
                _hudMySkillCardsLocation[4].gameObject.SetActive(false);

                GameObject skillcard_select = util.FindChildRecursive(_uiRoot.transform, "skillcard_select_center", false).gameObject;

                // All five enlarged anchors resolve to the same "SkillCard_large_center" child, so
                // in this layout a card from any slot enlarges at the center.
                _hudMySkillCardsLocationLarge[0] = skillcard_select.transform.Find("SkillCard_large_center");
                _hudMySkillCardsLocationLarge[0].gameObject.SetActive(false);
                _hudMySkillCardsLocationLarge[1] = skillcard_select.transform.Find("SkillCard_large_center");
                _hudMySkillCardsLocationLarge[1].gameObject.SetActive(false);
                _hudMySkillCardsLocationLarge[2] = skillcard_select.transform.Find("SkillCard_large_center");
                _hudMySkillCardsLocationLarge[2].gameObject.SetActive(false);
                _hudMySkillCardsLocationLarge[3] = skillcard_select.transform.Find("SkillCard_large_center");
                _hudMySkillCardsLocationLarge[3].gameObject.SetActive(false);
                _hudMySkillCardsLocationLarge[4] = skillcard_select.transform.Find("SkillCard_large_center");
                _hudMySkillCardsLocationLarge[4].gameObject.SetActive(false);
                // Returning here keeps "SkillCard_1_1" active; the default path below deactivates
                // that group.
                return;
            }
        }
        
        // The default layout hides the alternate "SkillCard_1_1" group and takes its anchors
        // directly under the slot root.
        _mySkillRoot.transform.Find("SkillCard_1_1").gameObject.SetActive(false);

        // Anchor objects are deactivated because only their transforms serve as layout targets;
        // the cards are separate objects moved onto them.
        _hudMySkillCardsLocation[0] = _mySkillRoot.transform.Find("SkillCard_small_left01");
        _hudMySkillCardsLocation[0].gameObject.SetActive(false);
        _hudMySkillCardsLocation[1] = _mySkillRoot.transform.Find("SkillCard_small_left02");
        _hudMySkillCardsLocation[1].gameObject.SetActive(false);
        _hudMySkillCardsLocation[2] = _mySkillRoot.transform.Find("SkillCard_small_center");
        _hudMySkillCardsLocation[2].gameObject.SetActive(false);
        _hudMySkillCardsLocation[3] = _mySkillRoot.transform.Find("SkillCard_small_right02");
        _hudMySkillCardsLocation[3].gameObject.SetActive(false);
        _hudMySkillCardsLocation[4] = _mySkillRoot.transform.Find("SkillCard_small_right01");
        _hudMySkillCardsLocation[4].gameObject.SetActive(false);

        GameObject skillcard_select2 = util.FindChildRecursive(_uiRoot.transform, "skillcard_select_center", false).gameObject;

        _hudMySkillCardsLocationLarge[0] = skillcard_select2.transform.Find("SkillCard_large_left01");
        _hudMySkillCardsLocationLarge[0].gameObject.SetActive(false);
        _hudMySkillCardsLocationLarge[1] = skillcard_select2.transform.Find("SkillCard_large_left02");
        _hudMySkillCardsLocationLarge[1].gameObject.SetActive(false);
        _hudMySkillCardsLocationLarge[2] = skillcard_select2.transform.Find("SkillCard_large_center");
        _hudMySkillCardsLocationLarge[2].gameObject.SetActive(false);
        _hudMySkillCardsLocationLarge[3] = skillcard_select2.transform.Find("SkillCard_large_right02");
        _hudMySkillCardsLocationLarge[3].gameObject.SetActive(false);
        _hudMySkillCardsLocationLarge[4] = skillcard_select2.transform.Find("SkillCard_large_right01");
        _hudMySkillCardsLocationLarge[4].gameObject.SetActive(false);
    }

    private GameObject _uiRoot = null;

    //스킬 깊이는 나중에 생성할수록 앞에 나오게..
    private int _skillDepthCount = 0;
    /// <summary>
    /// Caches the UI root and finds every child object the HUD uses. A null root returns before any
    /// lookup, which leaves all the HUD fields null. Each lookup expects the named child to exist
    /// under the root.
    /// </summary>
    public void LoadPrefab(GameObject uiRoot)
    {
        _uiRoot = uiRoot;

        if (!_uiRoot)
        {
            return;
        }

        _mySkillRoot = util.FindChildRecursive(_uiRoot.transform, "Skill_bottom", false).gameObject;
        LoadSkillHudSlotbData();

        _hudMySkillCancel = util.FindChildRecursive(_uiRoot.transform, "btn_SkillCancel", false).gameObject;
        // NGUI's EventDelegate binds by method name, so OnClick_Cancel and OnClick_ScrollCancel
        // must keep these exact names for the buttons to reach them.
        EventDelegate ed = new EventDelegate();
        ed.Set(this, "OnClick_Cancel");
        _hudMySkillCancel.GetComponent<UIButton>().onClick.Add(ed);
        _hudMySkillCancel.SetActive(false);

        _hudMyScrollCancel = util.FindChildRecursive(_uiRoot.transform, "btn_ScrollCancel", false).gameObject;
        ed = new EventDelegate();
        ed.Set(this, "OnClick_ScrollCancel");
        _hudMyScrollCancel.GetComponent<UIButton>().onClick.Add(ed);
        _hudMyScrollCancel.SetActive(false);

        _hudMySkillSB = _mySkillRoot.transform.Find("SB").gameObject;
        _hudMySkillSB.SetActive(false);

        _emptyCLick = util.FindChildRecursive(_uiRoot.transform, "Empty_Click", false).gameObject;
        // The Empty_Click component receives this HUD so that its tap can call back into the
        // Empty_Click method here.
        _emptyCLick.GetComponent<Empty_Click>().SkilldHud = this;
        _emptyCLick.SetActive(false);

        // The dump-wait popup is instantiated once under the in-game popup panel;
        // ProcessPopupSkillCardDumpWait toggles it later.
        _popupSkillCardDumpWait = NGUITools.AddChild(_inGame.GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_SKILLCARD_DUMP_WAIT"));
        _popupSkillCardDumpWait.SetActive(false);

        _goSelectTargetAlert = util.FindChildRecursive(_uiRoot.transform, "select_target_alert", false).gameObject;
    }

    /// <summary>
    /// Most recent card from CreateMySkillCard. ProcessNewSkillCard shows or hides this card, so
    /// the two must be called in that order.
    /// </summary>
    GameObject _newCard = null;

    /// <summary>
    /// True while ProcessBlockPick has a range highlight up. OnClick_BlockPick then leaves the
    /// highlight alone, because ProcessBlockPick removes its own range after its wait ends.
    /// </summary>
    private bool _isVisibleBlockLineRange = false;

    /// <summary>
    /// 스킬 카드 슬롯에 카드 추가.
    /// </summary>
    public void CreateMySkillCard(int skillId, int enchantAbilityId, Transform transform = null)
    {
        // The card is parented to the UI root, not to a slot. The optional transform only sets its
        // start position, so a later move can animate from there.
        _newCard = NGUITools.AddChild(_uiRoot, ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD"));

        if (transform)
        {
            _newCard.transform.position = transform.position;
        }

        UIMessageSkillCard uiScheduleCard = _newCard.GetComponent<UIMessageSkillCard>();
        uiScheduleCard.SetSkillData(skillId, enchantAbilityId);
        uiScheduleCard.SetSkillHud(this);
        uiScheduleCard.ProcessSkillCardActive();
        

        // Depth offset: every widget of the nth created card, counting from 0, gets +10*n, so the
        // third card gets +20. The counter is never reset in this class.
        UIWidget[] widgets = _newCard.GetComponentsInChildren<UIWidget>(true);

        foreach (UIWidget widget in widgets)
        {
            widget.depth += _skillDepthCount * 10;
        }

        _skillDepthCount++;

        // The card is appended at the end of the hand and stays in its prefab state until
        // ProcessNewSkillCard or Show activates and places it.
        _mySkills.Add(_newCard);
    }

    /// <summary>
    /// 스킬 카드 슬롯에 카드 삭제..
    /// </summary>
    public void RemoveMySkillCard(int skillIdx)
    {
        // skillIdx must be a valid hand index. After removal, Show(true) lays out the remaining
        // cards again unless auto play is on.
        _mySkills[skillIdx].SetActive(false);
        NGUITools.Destroy(_mySkills[skillIdx]);
        _mySkills.RemoveAt(skillIdx);

        if (_inGame.IsAutoPlay == false)
        {
            StartCoroutine(Show(true));
        }
    }

    /// <summary>
    /// Moves cards to their slot anchors over time seconds, using the same index pattern as Show,
    /// and updates each card's stored anchors. Hands of other sizes are not moved.
    /// </summary>
    void VisibleUISkillDeck(float time)
    {
        if (_mySkills.Count == 1)
        {
            StartCoroutine(util.UIMoveTo(_mySkills[0], _hudMySkillCardsLocation[2], time));

            _mySkills[0].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[2];
            _mySkills[0].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[2];
        }
        else if (_mySkills.Count == 2)
        {
            StartCoroutine(util.UIMoveTo(_mySkills[0], _hudMySkillCardsLocation[1], time));
            StartCoroutine(util.UIMoveTo(_mySkills[1], _hudMySkillCardsLocation[3], time));

            _mySkills[0].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[1];
            _mySkills[1].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[3];
            _mySkills[0].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[1];
            _mySkills[1].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[3];
        }
        else if (_mySkills.Count == 3)
        {
            StartCoroutine(util.UIMoveTo(_mySkills[0], _hudMySkillCardsLocation[0], time));
            StartCoroutine(util.UIMoveTo(_mySkills[1], _hudMySkillCardsLocation[2], time));
            StartCoroutine(util.UIMoveTo(_mySkills[2], _hudMySkillCardsLocation[4], time));
            
            _mySkills[0].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[0];
            _mySkills[1].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[2];
            _mySkills[2].GetComponent<UIMessageSkillCard>().Location = _hudMySkillCardsLocation[4];
            _mySkills[0].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[0];
            _mySkills[1].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[2];
            _mySkills[2].GetComponent<UIMessageSkillCard>().LocationLarge = _hudMySkillCardsLocationLarge[4];
        }
    }

    public void ProcessNewSkillCard(float time)
    {
        // In auto play the new card is only hidden; no layout or popup follows.
        if (_inGame.IsAutoPlay)
        {
            _newCard.SetActive(false);
        }
        else
        {
            // Any enlarged card is closed first so the new layout or the dump popup does not sit
            // under it.
            if (_visibleSkillCard)
            {
                Empty_Click();
            }
            
            // 스킬카드 바자회 가능 체크
            if (_mySkills.Count == 4)
            {
                // Four cards means the hand is over its three-slot limit. The slot bar is hidden
                // and the dump popup receives the whole list, including the new card, which stays
                // inactive.
                StartCoroutine(Show(false));

                GameObject popupObj = _inGame.InGamePopupManager.Show(INGAME_POPUP_TYPE.SKILLCARD_DUMP);
                if (popupObj != null)
                {
                    // An open scroll message is cancelled before the dump popup is filled, so only
                    // one of the two is active.
                    if (_inGame.UIMsgScroll != null && _inGame.UIMsgScroll.IsShow())
                        _inGame.UIMsgScroll.Cancel();
                                            
                    popup_skillcard_dump popup = popupObj.GetComponent<popup_skillcard_dump>();
                    // The popup also receives the owner's level, computed from the owner's current
                    // experience.
                    popup.Show(_inGame, _mySkills, DataManager.instance.ExpToUserLevel(GameGlobal.Instance().OwnerInfo.exp));
                }
            }
            else
            {
                _newCard.SetActive(true);
                VisibleUISkillDeck(time);
            }
        }
    }

    public void ProcessPopupSkillCardDumpWait()
    {
        // ProcessPopupSkillCardDumpWait: Does nothing while this player's own dump popup is open.
        if (_inGame.InGamePopupManager.CurPopupType == INGAME_POPUP_TYPE.SKILLCARD_DUMP)
        {
            return;
        }

        // Only other, non-bankrupt players are checked. The first one holding more than three
        // skills shows the waiting popup; the popup and its animation are started only once.
        foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
        {
            if (player.Bankruptcy || _inGame.CurrentMyPlayerID == player.AccountId())
            {
                continue;
            }

            // Example: an opponent holding four skills keeps the popup up and returns early; once
            // every opponent holds three or fewer, the loop finishes and the popup is hidden
            // below.
            if (player.SkillCount() > 3)
            {
                if (!_popupSkillCardDumpWait.activeSelf)
                {
                    _popupSkillCardDumpWait.SetActive(true);
                    _popupSkillCardDumpWait.GetComponent<Animation>().Play("ingame_popup_skillcard_dump_waiting");
                }

                return;
            }
        }

        // Hides the popup only if it is showing, stopping its animation first.
        if (_popupSkillCardDumpWait.activeSelf)
        {
            _popupSkillCardDumpWait.GetComponent<Animation>().Stop();
            _popupSkillCardDumpWait.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true if at least one card reports itself usable.
    /// </summary>
    public bool ProcessSkillCardActive()
    {
        bool isSkillActive = false;

        // The loop never stops early, so every card refreshes its own active state even after one
        // has already returned true.
        foreach (GameObject goSkillCard in _mySkills)
        {
            UIMessageSkillCard uiMsgSkillCard = goSkillCard.GetComponent<UIMessageSkillCard>();
            if (uiMsgSkillCard.ProcessSkillCardActive() == true)
            {
                isSkillActive = true;
            }
        }

        // The character skill button is refreshed as well, when the game has one.
        if (_inGame.UIMsgCharSkill != null)
        {
            _inGame.UIMsgCharSkill.RefreshState();
        }

        return isSkillActive;
    }

    public void SetVisibleSkillCardObj(GameObject obj)
    {
        // Opening a card while another is enlarged closes the old one first through Empty_Click,
        // which also hides the catcher and unlocks the roll button.
        if (_visibleSkillCard != null && obj != null)
        {
            Empty_Click();
        }

       // Passing null only clears the field; it does not play the close animation of the
       // previously enlarged card.
       _visibleSkillCard = obj;
       
       if (_visibleSkillCard)
       {
           _emptyCLick.SetActive(true);
       }
    }

    /// <summary>
    /// Restores a card after a cancelled use.
    /// </summary>
    public void CancelSkillCard(GameObject goCard)
    {
        UIMessageSkillCard uiMsgSkillCard = goCard.GetComponent<UIMessageSkillCard>();

        // A character skill has no card object to reactivate, so its button plays the stand clip
        // instead. A regular card is reactivated, because ProcessSkillUse hid it, and plays its
        // normal clip.
        if (uiMsgSkillCard.IsCharSkill)
        {
            StartCoroutine(_inGame.UIMsgCharSkill.PlayAnim("btn_character_skill_stand"));
        }
        else
        {
            goCard.SetActive(true);
            goCard.GetComponent<Animation>().Play("ingame_skillcard_normal");
        }

        // Usability is checked again so the restored card shows the correct state.
        uiMsgSkillCard.ProcessSkillCardActive();
    }

    public void OnClick_Cancel()
    {
        // During a quest scroll, a cancel only ends the quest: ProcessQuestUse sees the flag turn
        // false, and the skill state below is left untouched.
        if (IsUseQuestScroll == true)
        {
            IsUseQuestScroll = false;
            return;
        }
        
        // Nothing to cancel when no card is enlarged or in use.
        if (_visibleSkillCard == null && _curUseSkillCard == null)
        {
            return;
        }
        
        // Clearing this lets a ProcessSkillUse still inside its use animation detect the cancel.
        InUseSkill = false;
        
        // The highlight matching the current phase is removed. Resetting the phase afterwards
        // makes any waiting pick loop exit on its next frame.
        if (SkillPickPhase == SKILL_PICK_PHASE.BLOCK_PICK)
        {
            _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, 0, -1, false, false, null);
        }
        else if (SkillPickPhase == SKILL_PICK_PHASE.CHAR_PICK)
        {
        	VisibleUIPlayerSelect(false);
        }
        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;

        // Block info popups were switched off while picking; they are switched back on here.
        _inGame.IsEnablePopupBlockInfo = true;
        _hudMySkillCancel.SetActive(false);
        
        if (_visibleSkillCard != null)
        {
            CancelSkillCard(_visibleSkillCard);
        }

        // The current card is restored separately only when it is not the enlarged card, so no
        // card is restored twice.
        if (_curUseSkillCard != null && _visibleSkillCard != _curUseSkillCard)
        {
            CancelSkillCard(_curUseSkillCard);
        }

        Empty_Click();

        // Unlocks the roll button for both the cancel and the close paths.
        _inGame.RollButtonLock(false);
    }

    /// <summary>
    /// Only acts during a quest scroll. It ends the quest wait and unlocks the roll button, and is
    /// ignored otherwise.
    /// </summary>
    public void OnClick_ScrollCancel()
    {
        if (IsUseQuestScroll == true)
        {
            IsUseQuestScroll = false;
            _inGame.RollButtonLock(false);
            return;
        }
    }

    /// <summary>
    /// Use runs as a coroutine because it waits for animations and for target picks across frames.
    /// </summary>
    public void OnClick_Use(GameObject goSkillCard, int skillCardID, bool isCharSkill = false)
    {
        StartCoroutine(ProcessSkillUse(goSkillCard, skillCardID, isCharSkill));
    }

    /// <summary>
    /// 스킬카드 사용 처리..
    /// </summary>
    public IEnumerator ProcessSkillUse(GameObject goSkillCard, int skillCardID, bool isCharSkill)
    {
        // ProcessSkillUse: Plays the use effect, then reads each script of the skill; any script
        // with "pick" as its third argument waits for a block or a player. At the end it hands the
        // chosen targets to OnUseSkillCard, or cancels if the card is no longer in hand.
        InUseSkill = true;

        UIMessageSkillCard uiMsgSkillCard = goSkillCard.GetComponent<UIMessageSkillCard>();

        // The yellow disappear effect is used when the card's best-active effect is showing.
        // Otherwise the normal disappear effect is shown, but only for regular cards.
        if (util.Find(goSkillCard, "EFFECT_CARD_ACTIVE_BEST").activeSelf == true)
        {
            util.Find(goSkillCard, "skillcard_disappear_yellow").SetActive(true);
        }
        else if (uiMsgSkillCard.IsCharSkill == false)
        {
            util.Find(goSkillCard, "skillcard_disappear").SetActive(true);
        }

        GameObject goWaterMark = util.Find(goSkillCard, "water_mark");
        if (goWaterMark != null)
            goWaterMark.SetActive(false);

        // The coroutine waits for the whole use animation before checking for a cancel.
        if (uiMsgSkillCard.IsCharSkill)
        {
            yield return StartCoroutine(_inGame.UIMsgCharSkill.PlayAnim("btn_character_skill_use"));
        }
        else
        {
            yield return StartCoroutine(util.WaitAnimation(goSkillCard.GetComponent<Animation>(), "ingame_skillcard_use"));
        }
        
        // In auto play, or after a cancel during the animation, the use is undone through
        // OnClick_Cancel and nothing is sent.
        if (_inGame.IsAutoPlay || InUseSkill == false)
        {
            OnClick_Cancel();
            yield break;
        }

        // The card is hidden, not destroyed. Recv_GC_USE_SKILLCARD destroys it later, or
        // CancelSkillCard brings it back.
        goSkillCard.SetActive(false);

        ITEM_SKILLCARD skillInfo;
        DataManager.instance.GetItemInfo(skillCardID, out skillInfo);

        // Every wait loop below relies on these sentinels, so they must be reset before any script
        // is read.
        _skillTargetBlockId = -1;
        _skillTargetPlayerId = -1L;
        _skillTargetCandidateIdList.Clear();

        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
        // Block info popups stay off for the whole pick. They are switched back on after the
        // scripts, or by OnClick_Cancel.
        _inGame.IsEnablePopupBlockInfo = false;

        // Scripts and use restrictions are looked up for the item together with the room start
        // time.
        List<SKILL_SCRIPT> scriptList = util.GetSkillScript(skillInfo, GameGlobal.Instance().RoomInfo.roomStartTime);
        List<SKILL_USE_RESTRICTION> useRestrictionList = util.GetSkillUseRestriction(skillInfo, GameGlobal.Instance().RoomInfo.roomStartTime);
        // Script arguments: args[0] is a direction ("forward", "back", "side", "outside") or an
        // owner kind; args[1] is a step count or a target kind; args[2] must be "pick"; args[3]
        // may be "block" or "skill_count", with args[4] as the count. Scripts with fewer than
        // three arguments, or without "pick", need no target.
        foreach (SKILL_SCRIPT sScript in scriptList)
        {
            if (sScript.args.Length > 2)
            {
                if (sScript.args[2] == "pick")
                {
                    if (sScript.args[0] == "forward" || sScript.args[0] == "back" || sScript.args[0] == "side" || sScript.args[0] == "outside")
                    {
                        // For skill types 18 and 204, the candidates start with every non-bankrupt
                        // player on my character's block, me included, before the direction-based
                        // players are added.
                        if (skillInfo.type == 18 || skillInfo.type == 204) // 범위 캐릭터 선택
                        {
                            ingame_character _mycharacterObj = _inGame.GetIngameCharacter(_inGame.CurrentMyPlayerID);
                            ingame_main.Block _mycharacterBlock = _inGame.GetBlock(_mycharacterObj.CurrentBlock);
                            foreach( ingame_main.Player player in _inGame.GetPlayers().Values)
                            {
                                if (!player.Bankruptcy && player.CurrentBlockId() == _mycharacterBlock.Id())
                                {
                                    _skillTargetCandidateIdList.Add(player.AccountId());
                                }
                            }
                        }

                        // Convert.ToInt32 throws a FormatException if args[1] is not numeric.
                        int step = Convert.ToInt32(sScript.args[1]);

                        // The "block" variant delegates to ProcessBlockPick. If that returns with
                        // the phase at NONE_PICK and no block stored, the pick was cancelled or my
                        // character or block was not found, and the use stops without sending.
                        if (sScript.args.Length > 3 && sScript.args[3] == "block")
                        {
                            yield return StartCoroutine(ProcessBlockPick(sScript, skillInfo.type, useRestrictionList));
                            if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK && _skillTargetBlockId == -1)
                            {
                                yield break;
                            }
                        }
                        else
                        {
                            // "side" gathers the players in both directions into the same
                            // candidate list.
                            if (sScript.args[0] == "side")
                            {
                                _inGame.GetTargetListForwardOrBack(step, true, ref _skillTargetCandidateIdList);
                                _inGame.GetTargetListForwardOrBack(step, false, ref _skillTargetCandidateIdList);
                            }
                            else if (sScript.args[0] == "outside")
                            {
                                // "outside" finds an end block step blocks behind my character. It
                                // then walks from NextAtFirst of my block and collects every
                                // non-bankrupt player up to, but not including, that end block.
                                // The walk takes a block's By() branch only when that block and
                                // the end block are both good or both bad.
                                ingame_character _mycharacterObj = _inGame.GetIngameCharacter(_inGame.CurrentMyPlayerID);
                                if (_mycharacterObj != null)
                                {
                                    ingame_main.Block _mycharacterBlock = _inGame.GetBlock(_mycharacterObj.CurrentBlock);
                                    ingame_main.Block backOutsideBlock = _mycharacterBlock;
                                    for (int i = 0; i < step; ++i)
                                    {
                                        backOutsideBlock = backOutsideBlock.Prev();
                                    }

                                    // Example with step 1: the end is my block's Prev(). The walk
                                    // starts at NextAtFirst(), advances one block, then collects
                                    // players block by block until it reaches the end.
                                    ingame_main.Block outsideBlock = _mycharacterBlock.NextAtFirst();
                                    for (int i = 0; i < step; ++i) // by()에 빠지지 않게 하기 위해 step만큼 먼저 빙고 체크.
                                    {
                                        if (outsideBlock.By() != null)
                                        {
                                            if ((_inGame.IsGoodBlock(backOutsideBlock.BlockType()) && _inGame.IsGoodBlock(outsideBlock.BlockType())) ||
                                                (_inGame.IsBadBlock(backOutsideBlock.BlockType()) && _inGame.IsBadBlock(outsideBlock.BlockType())))
                                            {
                                                outsideBlock = outsideBlock.By();
                                                continue;
                                            }
                                        }
                                        outsideBlock = outsideBlock.Next();
                                    }
                                    
                                    // The loop stops only when the walk reaches the end block's
                                    // id. Contains keeps a player from being added twice.
                                    while (outsideBlock.Id() != backOutsideBlock.Id())
                                    {
                                        foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                        {
                                            if (!player.Bankruptcy && player.CurrentBlockId() == outsideBlock.Id() && !_skillTargetCandidateIdList.Contains(player.AccountId()))
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        
                                        if (outsideBlock.By() != null)
                                        {
                                            if ((_inGame.IsGoodBlock(backOutsideBlock.BlockType()) && _inGame.IsGoodBlock(outsideBlock.BlockType())) ||
                                                (_inGame.IsBadBlock(backOutsideBlock.BlockType()) && _inGame.IsBadBlock(outsideBlock.BlockType())))
                                            {
                                                outsideBlock = outsideBlock.By();
                                                continue;
                                            }
                                            outsideBlock = outsideBlock.Next();
                                        }
                                        else
                                        {
                                            outsideBlock = outsideBlock.Next();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _inGame.GetTargetListForwardOrBack(step, sScript.args[0] == "forward", ref _skillTargetCandidateIdList);
                            }

                            // With no candidates, the character pick is skipped and the use goes
                            // on with the player id still -1L.
                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                _hudMySkillCancel.SetActive(true);
                                _emptyCLick.SetActive(false);

                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false });

                                // Polled once a frame. SetSkillTargetPlayerId ends the wait with
                                // an id. A cancel sets NONE_PICK while the id is still -1L, and
                                // the coroutine then stops without sending.
                                while (_skillTargetPlayerId == -1L)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Owner-based targets also show the skill cancel button and switch off the
                        // outside-tap catcher.
                        _hudMySkillCancel.SetActive(true);
                        _emptyCLick.SetActive(false);

                        // Owner kind mapping: my=1, enemy=2, other=3, empty=4, owned=5; anything
                        // else stays 0.
                        int ownerType = 0;
                        if (sScript.args[0] == "my")
                        {
                            ownerType = 1;
                        }
                        else if (sScript.args[0] == "enemy")
                        {
                            ownerType = 2;
                        }
                        else if (sScript.args[0] == "other")
                        {
                            ownerType = 3;
                        }
                        else if (sScript.args[0] == "empty")
                        {
                            ownerType = 4;
                        }
                        else if (sScript.args[0] == "owned")
                        {
                            ownerType = 5;
                        }

                        // For "char" targets, only kinds 0 (every non-bankrupt player), 2
                        // (non-bankrupt players outside my team) and 3 (every non-bankrupt player
                        // but me) add candidates. Other kinds leave the list empty, and the pick
                        // is skipped.
                        if (sScript.args[1] == "char")
                        {
                            if (ownerType == 0)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy)
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }
                            else if (ownerType == 2)
                            {
                                // My own player is read once here; it is used as the comparison
                                // value in the branch that compares JoyMoney.
                                ingame_main.Player mine = _inGame.GetPlayer(_inGame.CurrentMyPlayerID);
                                
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && !_inGame.IsSameTeam(player.AccountId(), _inGame.CurrentMyPlayerID))
                                    {
                                        // Skill type 6 keeps only enemies who own at least one
                                        // block on the board.
                                        if (skillInfo.type == 6) //강탈.. 소유지가 적어도 하나 이상 있는.
                                        {
                                            ingame_main.ExistBlockCondition condition = new ingame_main.ExistBlockCondition((b) => { return b.Owner == player.AccountId(); });

                                            if (_inGame.IsExistBlock(condition))
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else if (skillInfo.type == 29) // 역사왜곡, 상대방 캐릭터가 세금징수소에 없어야 함
                                        {
                                            // Skill type 29 keeps an enemy only if the block they
                                            // stand on is not of type BT_TAX.
                                            ingame_main.Block currentBlock = _inGame.GetBlock(player.CurrentBlockId());
                                            if (currentBlock.BlockType() != ingame_main.Block.Type.BT_TAX)
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else if (skillInfo.type == 55 || skillInfo.type == 166)
                                        {
                                            // Skill types 55 and 166 keep an enemy only if they
                                            // own at least one BT_DEAL block.
                                            ingame_main.ExistBlockCondition condition = new ingame_main.ExistBlockCondition((b) => { return b.Owner == player.AccountId() && b.BlockType() == ingame_main.Block.Type.BT_DEAL; });
                                            if (_inGame.IsExistBlock(condition))
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else if (skillInfo.type == 179) // 뽑기에 당첨되었을 경우에만
                                        {
                                            // Skill type 179 keeps an enemy only if their current
                                            // buff effect is BET_BUFF.
                                            if (player.GetBuffInfo().buffEffectType == BUFF_EFFECT_TYPE.BET_BUFF)
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else if (useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_ALL_ENEMY_EMPTY_OUTSIDE_JOY)))
                                        {
                                            // The limit is 0, so any enemy with positive JoyMoney
                                            // qualifies. The branch runs only when the
                                            // type-specific checks above did not match.
                                            const long outSideJoyLimit = 0;
                                            ingame_main.Player player1 = _inGame.GetPlayer(player.AccountId());
                                            if (player1 != null && player1.JoyMoney > outSideJoyLimit)
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else if (useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_ENEMY_UP_MY_OUTSIDE_JOY)))
                                        {
                                            ingame_main.Player player1 = _inGame.GetPlayer(player.AccountId());
                                            // Example: if my JoyMoney is 100, an enemy with 150 is
                                            // added and one with 100 is not.
                                            if (player1 != null && player1.JoyMoney > mine.JoyMoney)
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else
                                        {
                                            _skillTargetCandidateIdList.Add(player.AccountId());
                                        }
                                    }
                                }
                            }
                            else if (ownerType == 3)
                            {
                                ingame_main.Player mine = _inGame.GetPlayer(_inGame.CurrentMyPlayerID);
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && player.AccountId() != _inGame.CurrentMyPlayerID)
                                    {
                                        // Skill type 13 leaves out players standing on the same
                                        // block as me.
                                        if (skillInfo.type == 13)
                                        {
                                            if (player.CurrentBlockId() != mine.CurrentBlockId())
                                            {
                                                _skillTargetCandidateIdList.Add(player.AccountId());
                                            }
                                        }
                                        else
                                        {
                                            _skillTargetCandidateIdList.Add(player.AccountId());
                                        }
                                    }
                                }
                            }

                            // "skill_count" removes every candidate holding more skills than
                            // args[4]. Example with max 2: candidates holding 3 and 1 skills
                            // become just the one holding 1.
                            if (sScript.args.Length > 4 && sScript.args[3] == "skill_count")
                            {
                                int maxSkillCount = Convert.ToInt32(sScript.args[4]);
                                // The index advances only when nothing is removed, so RemoveAt
                                // never skips the candidate that slides into position i.
                                for (int i = 0; i < _skillTargetCandidateIdList.Count;)
                                {
                                    // The dictionary indexer throws if a candidate id is not a key
                                    // of GetPlayers().
                                    ingame_main.Player player = _inGame.GetPlayers()[_skillTargetCandidateIdList[i]];
                                    if (maxSkillCount < player.SkillCount())
                                    {
                                        _skillTargetCandidateIdList.RemoveAt(i);
                                    }
                                    else
                                    {
                                        ++i;
                                    }
                                }
                            }
                            
                            // The character pick runs only if a candidate survived the filters.
                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false});

                                while (_skillTargetPlayerId == -1L)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }
                            }
                        }
                        else
                        {
                            if (sScript.args[1] == "city")
                            {
                                // The highlight receives the ids of my BT_DEAL blocks whose group
                                // matches the group of none of the enemy BT_DEAL blocks.
                                if (useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_ENEMY_MONOPOLY_CITY_SAME_MY_CITY) )) // 모든 상대 독점도시가 내 도시와 같은 독점타입일 경우에 선택 불가능
                                {
                                    // 내 그룹 몇개인지..
                                    List<int> _limitGroups = new List<int>();
                                    // The list is named after groups but holds blocks; the group
                                    // comparison below uses Group() on each one.
                                    List<ingame_main.Block> mineGroupCount = new List<ingame_main.Block>();
                                    foreach (ingame_main.Block block in _inGame.GetBlocks().Values)
                                    { 
                                        if ((block.BlockType() == ingame_main.Block.Type.BT_DEAL) && (block.Owner == _inGame.CurrentMyPlayerID) )
                                        {
                                            mineGroupCount.Add(block);
                                        }
                                    }

                                    // 적 그룹 몇개인지..
                                    List<ingame_main.Block> enemyGroupCount = new List<ingame_main.Block>();
                                    foreach (ingame_main.Block block in _inGame.GetBlocks().Values)
                                    {
                                        if ((block.BlockType() == ingame_main.Block.Type.BT_DEAL) && (block.IsEnemyBlock(_inGame.CurrentMyPlayerID)))
                                        {
                                            enemyGroupCount.Add(block);
                                        }
                                    }

                                    // 그룹 모두 같은 경우인지?
                                    bool isSameGroups = false;
                                    // Example: my blocks are in groups A and B and enemy blocks
                                    // only in group A. The A block finds a match; the B block
                                    // finds none, so its id goes into _limitGroups.
                                    int myG = mineGroupCount.Count;
                                    int enemyG = enemyGroupCount.Count;
                                    for ( int idx = 0; idx < myG; idx++ )
                                    {
                                        isSameGroups = false;

                                        for ( int jdx = 0; jdx< enemyG; jdx++ )
                                        {
                                            if ( enemyGroupCount[jdx].Group() == mineGroupCount[idx].Group() )
                                            {
                                                isSameGroups = true;
                                                break;
                                            }
                                        }

                                        if (isSameGroups == false)
                                        {
                                            _limitGroups.Add(mineGroupCount[idx].Id());
                                        }
                                    }

                                    _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_DEAL, ownerType, skillInfo.type, true, false, _limitGroups);
                                }
                                else if (useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_BLOCK_BUFF_CONCERT)))  // 지구 정복(변동축), 내가 가진 공연장이 폐업버프를 받은 상태
                                {
                                    // 공연장 버프 걸린 도시들 ..
                                    List<int> _limitGroups = new List<int>();
                                    // For the concert-buff restriction, the list holds the ids of
                                    // BT_DEAL blocks that carry a BFT_CONCERT buff.
                                    foreach (ingame_main.Block block in _inGame.GetBlocks().Values)
                                    {
                                        if ((block.BlockType() == ingame_main.Block.Type.BT_DEAL) && (block.GetBuffControl().GetBuffByType(BUFF_TYPE.BFT_CONCERT) != null))
                                        {
                                            _limitGroups.Add(block.Id());
                                        }
                                    }

                                    _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_DEAL, ownerType, skillInfo.type, true, false, _limitGroups);
                                }
                                else
                                {
                                    _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_DEAL, ownerType, skillInfo.type, true, false, null);
                                }
                            }
                            else if (sScript.args[1] == "resort")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_RESORT, ownerType, skillInfo.type, true, false, null);
                            }
                            else if (sScript.args[1] == "block")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, ownerType, skillInfo.type, true, false, null);
                            }

                            // The block pick starts only after a highlight has been set up for the
                            // target kind. "city", "resort" and "block" each pick their own block
                            // type.
                            _inGame.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TARGET_CITY");
                            SkillPickPhase = SKILL_PICK_PHASE.BLOCK_PICK;
                            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillBlockSelect", isBGM = false});

                            // OnClick_BlockPick ends this wait with an id. A cancel returns
                            // NONE_PICK while the id is still -1, and the use stops.
                            while (_skillTargetBlockId == -1)
                            {
                                if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                {
                                    yield break;
                                }

                                yield return null;
                            }
                        }
                    }
                }
            }
        }
        
        // Reached only after every pick script got a target or needed none.
        InUseSkill = false;

        _inGame.IsEnablePopupBlockInfo = true;
        _curUseSkillCard = goSkillCard;

        int listIndex = -1;
        
        // Character skills are not in the hand, so they keep index -1. A regular card must still
        // be found in _mySkills.
        if (isCharSkill == false)
        {
            for (int i = 0; i < _mySkills.Count; ++i)
            {
                if (_mySkills[i] == _curUseSkillCard)
                {
                    listIndex = i;
                    break;
                }
            }
        }
        
        // Submits the use with the collected targets and pauses the turn, then hides the catcher
        // and the cancel button because the card is now committed.
        if (isCharSkill == true || listIndex != -1)
        {
            _inGame.OnUseSkillCard(listIndex, skillCardID, _skillTargetBlockId, _skillTargetPlayerId, isCharSkill);
            StartCoroutine(_inGame.PausedTurnBySkill());
            _emptyCLick.SetActive(false);
            _hudMySkillCancel.SetActive(false);
        }
        else
        {
            // A regular card that is no longer in the hand is treated as cancelled.
            // _curUseSkillCard is cleared first so OnClick_Cancel restores only the enlarged card.
            _curUseSkillCard = null;
            OnClick_Cancel();
        }
    }

    /// <summary>
    /// 블럭 선택.
    /// </summary>
    public void OnClick_BlockPick(int blockID)
    {
        // OnClick_BlockPick: Storing the id and resetting the phase ends both the BLOCK_PICK loop
        // and the ProcessBlockPick loop on their next frame.
        SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/FX_Skill_Character" });

        _skillTargetBlockId = blockID;
        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;

        // The full-board highlight is cleared here only outside range mode; ProcessBlockPick
        // clears its own range after its loop.
        if (_isVisibleBlockLineRange == false)
        {
            _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, 0, -1, false, false, null);
        }
    }

    /// <summary>
    /// 캐릭터 선택.
    /// </summary>
    public void SetSkillTargetPlayerId(long playerID)
    {
        // SetSkillTargetPlayerId: Storing a non-negative id and resetting the phase ends every
        // character wait loop on its next frame.
        SoundManager.instance.Play(new SoundInfo() { isBGM = false, soundName = "Sound/FX_Skill_Character" });

        _skillTargetPlayerId = playerID;
        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
    }

    /// <summary>
    /// 캐릭터 선택 UI 나타내기..
    /// </summary>
    public void VisibleUIPlayerSelect(bool active)
    {
        // Showing the selection also sends a shared status once per turn, shows the target alert
        // and hides the goods info.
        if (active)
        {
            _inGame.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TARGET_PLAYER");
            _goSelectTargetAlert.SetActive(true);

            StartCoroutine(_inGame.ShowUserGoodsInfo(false));
        }
        else
        {
            _goSelectTargetAlert.SetActive(false);
        }

        // My own HUD is never shaded. Each other candidate gets ChangeDark(false) while the
        // selection is shown and ChangeDark(true) when it is hidden, and every candidate's HUD,
        // mine included, moves for the pick.
        foreach (long accountId in _skillTargetCandidateIdList)
        {
            GamePlayer gamePlayer = _inGame.GetPlayInfo(accountId);
            if (_inGame.CurrentMyPlayerID != accountId)
            {
                gamePlayer.ChangeDark(!active);
            }

            StartCoroutine(gamePlayer.MovePlayerHUDForSkill(active));
        }
    }

    public void Empty_Click()
    {
        // Empty_Click: Does nothing when no card is enlarged.
        if (_visibleSkillCard == null)
        {
            return;
        }

        // The card plays its own close coroutine; then the field and the catcher are cleared and
        // the roll button is unlocked.
        UIMessageSkillCard tempSkillCard = _visibleSkillCard.GetComponent<UIMessageSkillCard>();
        StartCoroutine(tempSkillCard.DisableSkillCard());

        _visibleSkillCard = null;
        _emptyCLick.SetActive(false);

        _inGame.RollButtonLock(false);
    }

    public void Recv_GC_USE_SKILLCARD(int result, int skillIndex, int skillId, float time)
    {
        // Recv_GC_USE_SKILLCARD: A server index of -1 is resolved by finding _curUseSkillCard in
        // the hand. Example: in hand [A, B, C] with B pending, the index becomes 1.
        if (skillIndex == -1)
        {
            for (int i = 0; i < _mySkills.Count; ++i)
            {
                if (_mySkills[i] == _curUseSkillCard)
                {
                    skillIndex = i;
                    break;
                }
            }
        }

        // An index that is still -1, or beyond the hand, is logged and leaves everything
        // unchanged.
        if (skillIndex < 0 || _mySkills.Count <= skillIndex)
        {
            MLog.Log(string.Format("recv use skillcard Error skillid {0}", skillId));
            return;
        }

        // If a card is pending, the index must point at that card; with nothing pending, any valid
        // index is accepted.
        if (_curUseSkillCard != null && _mySkills[skillIndex] != _curUseSkillCard)
        {
            MLog.Log(string.Format("recv use skillcard Error skillid {0}", skillId));
            return;
        }
       
        _curUseSkillCard = null;

        // The enlarged-card reference is dropped if it is the card about to be destroyed.
        if (_visibleSkillCard == _mySkills[skillIndex])
        {
            _visibleSkillCard = null;
        }
        
        _mySkills[skillIndex].SetActive(false);
        NGUITools.Destroy(_mySkills[skillIndex]);
        _mySkills.RemoveAt(skillIndex);
        
        // The remaining cards slide into place over time seconds. Example: [A, B, C] minus B
        // leaves A and C moving to slots 1 and 3.
        VisibleUISkillDeck(time);
        ProcessSkillCardActive();
    }

    public void ProcessSkillCardState(P_GC_SKILL_STATE p)
    {
        // ProcessSkillCardState: Only the first three cards get state, and the packet arrays must
        // hold at least that many entries.
        for (int i = 0; i < _mySkills.Count; ++i)
        {
            if( i >= 3)
            {
                break;
            }

            UIMessageSkillCard uiMsgSkillCard = _mySkills[i].GetComponent<UIMessageSkillCard>();
            // The probability flag is true at 50 or above: 50 gives true, 49 gives false.
            uiMsgSkillCard.SetSkillState(p.useRestriction[i], (p.useProbability[i] >= 50));
        }
    }

    public void ResetSkillCardViewData()
    {
        // ResetSkillCardViewData: Refreshes view data for the first three cards only.
        for (int i = 0; i < _mySkills.Count; ++i)
        {
            if (i >= 3)
            {
                break;
            }

            UIMessageSkillCard uiMsgSkillCard = _mySkills[i].GetComponent<UIMessageSkillCard>();
            uiMsgSkillCard.SetViewData();
        }
    }
    
    private IEnumerator ProcessBlockPick(SKILL_SCRIPT sScript, int causeType, List<SKILL_USE_RESTRICTION> useRestrictionList = null)
    {
        // ProcessBlockPick: If my character or its block is missing, it returns with the phase
        // still NONE_PICK and no block, which ProcessSkillUse treats as a cancel.
        ingame_character MyCharacter = _inGame.GetIngameCharacter(_inGame.CurrentMyPlayerID);
        if (MyCharacter == null)
            yield break;

        ingame_main.Block MyBlock = _inGame.GetBlock(MyCharacter.CurrentBlock);
        if (MyBlock == null)
            yield break;

        // A causeType of -1 comes from tarot and quest picks, which do not show the skill cancel
        // button.
        if( causeType != -1 )
        {
            _hudMySkillCancel.SetActive(true);
        }
       
        _emptyCLick.SetActive(false);

        //  팝업이 나오는 버그 수정
        _inGame.HideBlockInfoPopup();

        // Block info stays off for the pick; toll labels and their toggle button are hidden or
        // disabled so they do not overlay the range.
        _inGame.IsEnablePopupBlockInfo = false;

        //  상대방 통행료 숨기기. 내부에서 'BlockInfo'를 호출하고 있어서 팝업 활성화 상태를 바꿔줘야 한다.
        _inGame.ShowBlockTollUIByDice(false);
        _inGame.ShowBlockTollUI(false);

        _inGame.UIBtnToggleTolls.isEnabled = false;
        _isVisibleBlockLineRange = true;

        // The range is step blocks from my character's block; "back" flips the direction, and
        // "side" highlights both directions.
        int step = Convert.ToInt32(sScript.args[1]);
        bool isForward = true;

        if (sScript.args[0] == "side")
        {
            // With this restriction, only BT_DEAL blocks are highlighted, in both directions, with
            // the restriction's value2 passed on to the highlight.
            if (useRestrictionList != null && useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_CITY_SIDE_N_PLAYER))) // 둘러보기(변동축), 내 위치 좌우 N칸 이내에 도시와 캐릭터가 없을 경우에만
            {
                SKILL_USE_RESTRICTION limit = useRestrictionList.Find( x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_NOT_EXIST_CITY_SIDE_N_PLAYER) );
                _inGame.VisibleBlockLineRange(MyBlock, step, true, ingame_main.Block.Type.BT_DEAL, 1, true, limit.value2, causeType, true);
                _inGame.VisibleBlockLineRange(MyBlock, step, false, ingame_main.Block.Type.BT_DEAL, 1, true, limit.value2, causeType, true);
            }
            else if (useRestrictionList != null && useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_BLOCK_BUFF_CONCERT) ) ) // 지구 정복 - 전체공연장
            {
                // With the concert restriction, the highlight filters on the BFT_CONCERT buff;
                // otherwise BFT_NONE is passed.
                _inGame.VisibleBlockLineRange(MyBlock, step, true, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_CONCERT );
                _inGame.VisibleBlockLineRange(MyBlock, step, false, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_CONCERT );
            }
            else
            {
                _inGame.VisibleBlockLineRange(MyBlock, step, true, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_NONE);
                _inGame.VisibleBlockLineRange(MyBlock, step, false, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_NONE);
            }
        }
        else
        {
            if (sScript.args[0] == "back")
            {
                isForward = false;
            }

            if (useRestrictionList != null && useRestrictionList.Exists(x => (x.type == SKILL_USE_RESTRICTIONS_TYPE.SUT_EXIST_BLOCK_BUFF_CONCERT) )) // 지구 정복 - 전체공연장
            {
                _inGame.VisibleBlockLineRange(MyBlock, step, isForward, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_CONCERT);
            }
            else
            {
                _inGame.VisibleBlockLineRange(MyBlock, step, isForward, ingame_main.Block.Type.BT_NONE, 0, causeType, true, BUFF_TYPE.BFT_NONE);
            }
        }
		
		// The status is sent and the phase set only after the range is visible, so a click always
		// lands on highlighted blocks.
		_inGame.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TARGET_CITY");
        SkillPickPhase = SKILL_PICK_PHASE.BLOCK_PICK;
        SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillBlockSelect", isBGM = false});

        // The loop uses break, not yield break, so the cleanup below runs after both a pick and a
        // cancel.
        while (_skillTargetBlockId == -1)
        {
            if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
            {
                break;
            }

            yield return null;
        }

        // The range flag is cleared before the highlight is removed, matching the check in
        // OnClick_BlockPick.
        _isVisibleBlockLineRange = false;

        if (sScript.args[0] == "side")
        {
            _inGame.VisibleBlockLineRange(MyBlock, step, true, ingame_main.Block.Type.BT_NONE, 0, causeType, false, BUFF_TYPE.BFT_NONE );
            _inGame.VisibleBlockLineRange(MyBlock, step, false, ingame_main.Block.Type.BT_NONE, 0, causeType, false, BUFF_TYPE.BFT_NONE );
        }
        else
        {
            _inGame.VisibleBlockLineRange(MyBlock, step, isForward, ingame_main.Block.Type.BT_NONE, 0, causeType, false, BUFF_TYPE.BFT_NONE );
        }
        
        // Block info, dice tolls and the toll toggle are restored.
        _inGame.IsEnablePopupBlockInfo = true;
        _inGame.ShowBlockTollUIByDice(true);

        _inGame.UIBtnToggleTolls.isEnabled = true;
    }

    public IEnumerator ProcessTarotUse(int tarotID)
    {
        // ProcessTarotUse: Works like ProcessSkillUse without the "outside" direction or the type
        // filters, and always ends by sending the tarot selection unless a character or block wait
        // is cancelled.
        TAROT_DATA tarotData = DataManager.instance.GetTarotData(tarotID);

        _skillTargetBlockId = -1;
        _skillTargetPlayerId = -1L;
        _skillTargetCandidateIdList.Clear();

        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
        _inGame.IsEnablePopupBlockInfo = false;

        // Missing tarot data gives an empty script list, so the selection is sent right away with
        // -1 and -1L.
        List<SKILL_SCRIPT> scriptList = tarotData != null ? tarotData.tarotScript : new List<SKILL_SCRIPT>();
        foreach (SKILL_SCRIPT sScript in scriptList)
        {
            if (sScript.args.Length > 2)
            {
                if (sScript.args[2] == "pick")
                {
                    if (sScript.args[0] == "forward" || sScript.args[0] == "back" || sScript.args[0] == "side")
                    {
                        int step = Convert.ToInt32(sScript.args[1]);

                        if (sScript.args.Length > 3 && sScript.args[3] == "block")
                        {
                            // The outcome of the block pick is not inspected here; the loop moves
                            // on, and the final send carries whatever block id was stored, -1 if
                            // none.
                            yield return StartCoroutine(ProcessBlockPick(sScript, -1));
                        }
                        else
                        {
                            if (sScript.args[0] == "side")
                            {
                                _inGame.GetTargetListForwardOrBack(step, true, ref _skillTargetCandidateIdList);
                                _inGame.GetTargetListForwardOrBack(step, false, ref _skillTargetCandidateIdList);
                            }
                            else
                            {
                                _inGame.GetTargetListForwardOrBack(step, sScript.args[0] == "forward", ref _skillTargetCandidateIdList);
                            }

                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                _hudMySkillCancel.SetActive(true);
                                _emptyCLick.SetActive(false);

                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false });

                                while (_skillTargetPlayerId == -1L)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The owner branch switches off the catcher but shows no skill cancel
                        // button.
                        _emptyCLick.SetActive(false);

                        // Tarot adds two owner kinds to the skill mapping: our=7 and none_enemy=8.
                        int ownerType = 0;
                        if (sScript.args[0] == "my")
                        {
                            ownerType = 1;
                        }
                        else if (sScript.args[0] == "enemy")
                        {
                            ownerType = 2;
                        }
                        else if (sScript.args[0] == "other")
                        {
                            ownerType = 3;
                        }
                        else if (sScript.args[0] == "empty")
                        {
                            ownerType = 4;
                        }
                        else if (sScript.args[0] == "owned")
                        {
                            ownerType = 5;
                        }
                        else if (sScript.args[0] == "our")
                        {
                            ownerType = 7;
                        }
                        else if (sScript.args[0] == "none_enemy")
                        {
                            ownerType = 8;
                        }

                        // Character candidates use the same owner rules as skill cards, without
                        // the type-specific filters.
                        if (sScript.args[1] == "char")
                        {
                            if (ownerType == 0)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy)
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }
                            else if (ownerType == 2)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && !_inGame.IsSameTeam(player.AccountId(), _inGame.CurrentMyPlayerID))
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }
                            else if (ownerType == 3)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && player.AccountId() != _inGame.CurrentMyPlayerID)
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }

                            if (sScript.args.Length > 4 && sScript.args[3] == "skill_count")
                            {
                                int maxSkillCount = Convert.ToInt32(sScript.args[4]);
                                for (int i = 0; i < _skillTargetCandidateIdList.Count; )
                                {
                                    ingame_main.Player player = _inGame.GetPlayers()[_skillTargetCandidateIdList[i]];
                                    if (maxSkillCount < player.SkillCount())
                                    {
                                        _skillTargetCandidateIdList.RemoveAt(i);
                                    }
                                    else
                                    {
                                        ++i;
                                    }
                                }
                            }

                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false });

                                while (_skillTargetPlayerId == -1L)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }
                            }
                        }
                        else
                        {
                            // A timed wait applies only to the "block" kind, and only if the
                            // selection timer popup exists when the pick starts.
                            bool checkSelectBlockTime = false;
                            float elapsedSelectTime = 0f;

                            if (sScript.args[1] == "city")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_DEAL, ownerType, -1, true, false, null);
                            }
                            else if (sScript.args[1] == "resort")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_RESORT, ownerType, -1, true, false, null);
                            }
                            else if (sScript.args[1] == "block")
                            {
                                if (_inGame._goSeletctBlockWait != null)
                                {
                                    _inGame._goSeletctBlockWait.SetActive(true);
                                    popup_select_block_timer popup = _inGame._goSeletctBlockWait.GetComponent<popup_select_block_timer>();
                                    popup.Show();
                                    checkSelectBlockTime = true;
                                    elapsedSelectTime = 0f;
                                }

                                // Only the "block" kind passes true as the fifth highlight
                                // argument.
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, ownerType, -1, true, true, null);
                            }

                            _inGame.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TARGET_CITY");
                            SkillPickPhase = SKILL_PICK_PHASE.BLOCK_PICK;
                            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillBlockSelect", isBGM = false });

                            while (_skillTargetBlockId == -1)
                            {
                                if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                {
                                    yield break;
                                }

                                // While the timer popup exists, its closing ends the wait. If the
                                // popup object is gone, a five-second count of frame times ends it
                                // instead.
                                if (checkSelectBlockTime)
                                {
                                    if (_inGame._goSeletctBlockWait != null)
                                    {
                                        popup_select_block_timer waitTimer = _inGame._goSeletctBlockWait.GetComponent<popup_select_block_timer>();
                                        if (!waitTimer.IsShow)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Example: at 60 frames a second, about 300 frames pass
                                        // before the wait gives up.
                                        elapsedSelectTime += Time.deltaTime;
                                        if (elapsedSelectTime >= 5f)
                                        {
                                            break;
                                        }
                                    }
                                }

                                yield return null;
                            }

                            // A wait that ended by timeout leaves no block, so the highlight is
                            // cleared here and the send below carries -1.
                            if (_skillTargetBlockId == -1)
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, ownerType, -1, false, false, null);
                            }

                            // After a pick made before the timer closed, the timer popup is
                            // cancelled.
                            if (checkSelectBlockTime && _inGame._goSeletctBlockWait != null)
                            {
                                popup_select_block_timer selectTimer = _inGame._goSeletctBlockWait.GetComponent<popup_select_block_timer>();
                                if (selectTimer.IsShow)
                                {
                                    selectTimer.Cancel();
                                }
                            }
                        }
                    }
                }
            }
        }

        _inGame.IsEnablePopupBlockInfo = true;
        // The selection is sent with the stored ids; for untargeted scripts they stay -1 and -1L.
        NetworkProcess.Instance().Send_CG_SELECT_TAROT(tarotID, _skillTargetBlockId, _skillTargetPlayerId);
    }

    public IEnumerator ProcessQuestUse(int questId, popup_use_quest popupUseQuest)
    {
        MAP_QUEST_DATA questData = DataManager.instance.GetMapQuestData(questId);
        // ProcessQuestUse: The flag is raised before any pick. Both cancel buttons clear it, which
        // ends the waits below and blocks the final send.
        IsUseQuestScroll = true;

        _skillTargetBlockId = -1;
        _skillTargetPlayerId = -1L;
        _skillTargetCandidateIdList.Clear();

        SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
        _inGame.IsEnablePopupBlockInfo = false;

        List<SKILL_SCRIPT> scriptList = questData._questScript;
        bool isUsePick = false;
        foreach (SKILL_SCRIPT sScript in scriptList)
        {
            if (sScript.args.Length > 2)
            {
                if (sScript.args[2] == "pick")
                {
                    isUsePick = true;
                    // The directional picks follow the tarot flow, but show the scroll cancel
                    // button instead of the skill cancel button.
                    if (sScript.args[0] == "forward" || sScript.args[0] == "back" || sScript.args[0] == "side")
                    {
                        int step = Convert.ToInt32(sScript.args[1]);

                        if (sScript.args.Length > 3 && sScript.args[3] == "block")
                        {
                            yield return StartCoroutine(ProcessBlockPick(sScript, -1));
                        }
                        else
                        {
                            if (sScript.args[0] == "side")
                            {
                                _inGame.GetTargetListForwardOrBack(step, true, ref _skillTargetCandidateIdList);
                                _inGame.GetTargetListForwardOrBack(step, false, ref _skillTargetCandidateIdList);
                            }
                            else
                            {
                                _inGame.GetTargetListForwardOrBack(step, sScript.args[0] == "forward", ref _skillTargetCandidateIdList);
                            }

                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                _hudMyScrollCancel.SetActive(true);
                                _emptyCLick.SetActive(false);

                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false });

                                // The wait also ends once IsUseQuestScroll turns false.
                                while (_skillTargetPlayerId == -1L && IsUseQuestScroll)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }

                                // On a quest cancel, the selection is hidden and the phase reset.
                                // Then break leaves the script loop, so no later script is read.
                                if (IsUseQuestScroll == false)
                                {
                                    VisibleUIPlayerSelect(false);
                                    SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        _emptyCLick.SetActive(false);

                        int ownerType = 0;
                        if (sScript.args[0] == "my")
                        {
                            ownerType = 1;
                        }
                        else if (sScript.args[0] == "enemy")
                        {
                            ownerType = 2;
                        }
                        else if (sScript.args[0] == "other")
                        {
                            ownerType = 3;
                        }
                        else if (sScript.args[0] == "empty")
                        {
                            ownerType = 4;
                        }
                        else if (sScript.args[0] == "owned")
                        {
                            ownerType = 5;
                        }
                        else if (sScript.args[0] == "our")
                        {
                            ownerType = 7;
                        }
                        else if (sScript.args[0] == "none_enemy")
                        {
                            ownerType = 8;
                        }

                        if (sScript.args[1] == "char")
                        {
                            if (ownerType == 0)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy)
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }
                            else if (ownerType == 2)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && !_inGame.IsSameTeam(player.AccountId(), _inGame.CurrentMyPlayerID))
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }
                            else if (ownerType == 3)
                            {
                                foreach (ingame_main.Player player in _inGame.GetPlayers().Values)
                                {
                                    if (!player.Bankruptcy && player.AccountId() != _inGame.CurrentMyPlayerID)
                                    {
                                        _skillTargetCandidateIdList.Add(player.AccountId());
                                    }
                                }
                            }

                            if (sScript.args.Length > 4 && sScript.args[3] == "skill_count")
                            {
                                int maxSkillCount = Convert.ToInt32(sScript.args[4]);
                                for (int i = 0; i < _skillTargetCandidateIdList.Count;)
                                {
                                    ingame_main.Player player = _inGame.GetPlayers()[_skillTargetCandidateIdList[i]];
                                    if (maxSkillCount < player.SkillCount())
                                    {
                                        _skillTargetCandidateIdList.RemoveAt(i);
                                    }
                                    else
                                    {
                                        ++i;
                                    }
                                }
                            }

                            if (_skillTargetCandidateIdList.Count != 0)
                            {
                                VisibleUIPlayerSelect(true);

                                SkillPickPhase = SKILL_PICK_PHASE.CHAR_PICK;
                                SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillCharacterSelect", isBGM = false });

                                while (_skillTargetPlayerId == -1L && IsUseQuestScroll)
                                {
                                    if (SkillPickPhase == SKILL_PICK_PHASE.NONE_PICK)
                                    {
                                        yield break;
                                    }

                                    yield return null;
                                }

                                if (IsUseQuestScroll == false)
                                {
                                    VisibleUIPlayerSelect(false);
                                    SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (sScript.args[1] == "city")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_DEAL, ownerType, -1, true, false, null);
                            }
                            else if (sScript.args[1] == "resort")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_RESORT, ownerType, -1, true, false, null);
                            }
                            else if (sScript.args[1] == "block")
                            {
                                _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, ownerType, -1, true, false, null);
                            }

                            _inGame.SendOnceInTurn_CG_SHARED_STATUS("INGAME_STATUS_ALERT_SKILL_TARGET_CITY");
                            // The scroll cancel button appears only after the highlight is up.
                            _hudMyScrollCancel.SetActive(true);

                            SkillPickPhase = SKILL_PICK_PHASE.BLOCK_PICK;
                            SoundManager.instance.Play(new SoundInfo() { soundName = "Sound/Voice_Ingame_SkillBlockSelect", isBGM = false });

                            // This wait has no phase check: it ends on a block pick or on a quest
                            // cancel, and the highlight is cleared in both cases.
                            while (_skillTargetBlockId == -1 && IsUseQuestScroll)
                            {
                                yield return null;
                            }
                            SkillPickPhase = SKILL_PICK_PHASE.NONE_PICK;

                            _inGame.VisibleBlockLine(ingame_main.Block.Type.BT_NONE, -1, -1, false, false, null);
                        }
                    }
                }
            }
        }

        // Restores block info and the dice toll labels, then hides the scroll cancel button.
        _inGame.IsEnablePopupBlockInfo = true;
        _inGame.IsEnableBlockTollUIByDice = true;
        _inGame.ShowBlockTollUIByDice(true);

        _hudMyScrollCancel.SetActive(false);

        // The owned-quest popup gets a popup_use_quest component if it lacks one, and is closed
        // when showing.
        popup_use_quest popupQuestComp = util.GetOrAddComponent<popup_use_quest>(_inGame.InGamePopupManager.GetPopup(INGAME_POPUP_TYPE.OWN_QUEST));

        if (popupQuestComp != null)
        {
            if (popupQuestComp.IsShow == true)
            {
                StartCoroutine(popupQuestComp.CloseOwnScroll());
            }
        }

        // The quest is sent only when no cancel cleared the flag during the picks.
        if (IsUseQuestScroll == true)
        {
            NetworkProcess.Instance().Send_CG_USE_QUEST(questId, _skillTargetBlockId, _skillTargetPlayerId);
        }
    }

#region AI 스킬카드 추천 로직

    /// <summary>
    /// Board snapshot reused between requests; player data is cleared before each refill.
    /// </summary>
    private AI_INGAME_INFO _aiIngameInfo = new AI_INGAME_INFO();
    /// <summary>
    /// Skill id from the last successful response; -1 when the response named none.
    /// </summary>
    private int _recommendSkill = -1;
    /// <summary>
    /// Set only after a response without error; IsRecommendSkillCard uses it to choose between the
    /// server answer and the caller's fallback.
    /// </summary>
    private bool _isSkillCardRecommendGetSuccess = false;


    /// <summary>
    /// 스킬미카드 추천 보드의 정보 준비.
    /// </summary>
    public IEnumerator ProcessSkillCardRecommend(float timeOutTime )
    {
        // ProcessSkillCardRecommend: The success flag is cleared first, so a disabled, failed or
        // timed-out request leaves IsRecommendSkillCard using the caller's fallback.
        _isSkillCardRecommendGetSuccess = false;
        if (DataManager.instance.GetUiDefineValue(UIDefine.TYPE.USE_AI_SKILL_CARD_RECOMMEND) == 0)
        {
            yield break;
        }

    #region 데이터 준비
        // Base data is the map id, the remaining cycles, the dice double count and the room's game
        // start value.
        _aiIngameInfo.SetBaseData(_inGame.MapLogicInfo.mapID, _inGame.GameStatus.RemainedCycle, _inGame._diceControl.DiceDoubleCount, GameGlobal.Instance().RoomInfo.roomGameStart);

        GameUser[] users = GameGlobal.Instance().Users;
        List<GameUser> gameUserList = new List<GameUser>();

        // My user goes first, followed by every other user not yet added and not marked -1L.
        // Example: users [B, me, -1L, C] give the order [me, B, C], sent as players 1, 2 and 3.
        for (int i = 0; i < users.Length; ++i)
        {
            if (users[i]._userInfo.accountSeq == _inGame.CurrentMyPlayerID)
            {
                gameUserList.Add(users[i]);
                break;
            }
        }
        for (int i = 0; i < users.Length; ++i)
        {
            if (users[i]._userInfo.accountSeq == (-1L))
            {
                continue;
            }
            
            if (gameUserList.Exists(x => (x._userInfo.accountSeq == (users[i]._userInfo.accountSeq))) == false)
            {
                gameUserList.Add(users[i]);
            }
        }

        _aiIngameInfo.ClearPlayerInfoData();

        for (int i = 0; i < gameUserList.Count; i++)
        {
            GameUser user = gameUserList[i];
            AI_PLAYER_INFO playerInfo = new AI_PLAYER_INFO();

            playerInfo.bankruptcy = user._playInfo._isBankrup;
            // Only the first entry of _buffInfo is sent, so each user needs at least one buff
            // entry.
            playerInfo.buff = user._playInfo._buffInfo[0]._buffType;
            playerInfo.buyoutCount = user._playInfo._buyoutCount;
            playerInfo.currentBlockId = user._playInfo._currentBlockId;
            playerInfo.loanCount = user._playInfo._loanCount;
            playerInfo.playMoney = user._playInfo._playMoney;

            // 나에 대해서만 스킬카드 정보 추가..
            if (user._userInfo.accountSeq == _inGame.CurrentMyPlayerID)
            {
                // Skill cards are listed only for my player, one entry per non-null card that has
                // a UIMessageSkillCard.
                int skillCount = _mySkills.Count;
                for ( int jdx = 0; jdx < skillCount; jdx++ )
                {
                    if (_mySkills[jdx] != null)
                    {
                        UIMessageSkillCard uiMsgSkillCard = _mySkills[jdx].GetComponent<UIMessageSkillCard>();
                        if ( uiMsgSkillCard != null)
                        {
                            AI_INGAME_PLAYER_SKILL skillInfo = new AI_INGAME_PLAYER_SKILL();
                            skillInfo.id = uiMsgSkillCard.SkillID;
                            playerInfo.skills.Add(skillInfo);
                        }
                    }
                }
            }

            playerInfo.teamType = user._playInfo._teamType;

            _aiIngameInfo.SetPlayerInfoData(i, playerInfo);
        }

        // Every block is converted. A non-empty block also gets its grade, its toll at that grade
        // and its owner's player number; an owner not found in the user list leaves the default.
        Dictionary<int, ingame_main.Block>.Enumerator iter = _inGame.GetBlocks().GetEnumerator();
        while (iter.MoveNext())
        {
            KeyValuePair<int, ingame_main.Block> pair = iter.Current;
            ingame_main.Block block = pair.Value;

            AI_INGAME_MAP_BLOCK_INFO blockInfo = new AI_INGAME_MAP_BLOCK_INFO();
            blockInfo.id = block.Id();
            blockInfo.type = (int)block.BlockType();
            if (block.IsEmpty() == false)
            {
                blockInfo.grade = block.Grade();
                blockInfo.toll = block.GetToll(block.Grade());

                int idx =  gameUserList.FindIndex(x => (x._userInfo.accountSeq == block.Owner));
                if ( idx != -1 )
                {
                    blockInfo.owner = idx+1;         // AI서버에서는 유저번호는 결국 배열인덱스 +1
                }
                
            }

            blockBuff_control blockBuffControl = block.GetBuffControl();
            // A block is added to the snapshot only when it has a buff control object.
            if (blockBuffControl != null)
            {
                int buffCount = blockBuffControl._attachedBuffInfoList.Count;
                for (int i = 0; i < buffCount; i++)
                {
                    AI_INGAME_MAP_BLOCK_BUFF_INFO blockBuffInfo = new AI_INGAME_MAP_BLOCK_BUFF_INFO();
                    blockBuffInfo.type = (int)blockBuffControl._attachedBuffInfoList[i].buffType;
                    blockBuffInfo.turn = blockBuffControl._attachedBuffInfoList[i].remainTurnCount;
                    blockBuffInfo.value = blockBuffControl._attachedBuffInfoList[i].value;
                    blockInfo.buffs.Add(blockBuffInfo);
                }

                _aiIngameInfo.SetMapBlockData(blockInfo);
            }
        }

        // Gold cow data is sent only when its holder is in the user list, using the same player
        // numbering.
        int findGoldCowIndex = gameUserList.FindIndex(x => (x._userInfo.accountSeq == _inGame.GoldCowPlyerID));
        if (findGoldCowIndex != -1)
        {
            _aiIngameInfo.SetGoldCowData(findGoldCowIndex+1, _inGame.CurGoldCowStep);
        }

    #endregion
        
        string aiserverUrl = WebDefineURL.AIServer;

        Dictionary<string, string> postHeaders = new Dictionary<string, string>();
        postHeaders.Add("Content-Type", "application/json");

        
        // The JSON is built by Unity's JsonUtility, so only fields that JsonUtility serializes
        // reach the server.
        string jsonStr = JsonUtility.ToJson(_aiIngameInfo);

        if (jsonStr.Length <= 0)
        {
            yield break;
        }
        if (jsonStr.ToCharArray() == null)
        {
            yield break;
        }

        // The request body is the JSON encoded as ASCII bytes and posted with a JSON content type.
        byte[] formData = System.Text.Encoding.ASCII.GetBytes(jsonStr.ToCharArray());
        if (jsonStr.ToCharArray() == null)
        {
            yield break;
        }
        if (formData == null)
        {
            yield break;
        }


        // 웹에 요청..
        bool isTimeOut = false;
        // The timeout counts from this moment using Time.time.
        float sendTime = Time.time;
        using (WWW www = new WWW(aiserverUrl, formData, postHeaders))
        {
            while (www.isDone == false && string.IsNullOrEmpty(www.error))
            {
                // Times out only when timeOutTime has passed and nothing has been received yet.
                // Example: sent at 10.0 with a timeout of 3, still at zero progress at 13.01 means
                // the request is abandoned; a request already receiving data keeps waiting.
                if ( ((sendTime + timeOutTime) < Time.time) && ( www.progress < float.Epsilon ) )
                {
                    isTimeOut = true;
                    break;
                }
                yield return null;
            }

            if (isTimeOut == true)
            {
                _isSkillCardRecommendGetSuccess = false;
                yield break;
            }

            string result = string.Empty;
            // Only an error-free response is parsed.
            if (www.error == null)
            {
                result = www.text;
                
                var N = SimpleJSON.JSON.Parse(result);

                // The recommendation is reset before the "skill" field is read; a lookup that
                // yields null leaves it at -1.
                _recommendSkill = -1;

                var recommendSkill = N["skill"];
                if (recommendSkill != null)
                {
                    _recommendSkill = recommendSkill.AsInt;
                }

                _isSkillCardRecommendGetSuccess = true;

                MLog.Log(result);
            }
            else
            {
                // A request error marks the attempt failed, so the fallback answer applies.
                _isSkillCardRecommendGetSuccess = false;
                MLog.LogError(www.error);
            }
        }
    }

    /// <summary>
    /// 추천 스킬카드인지 확인.
    /// </summary>
    public bool IsRecommendSkillCard(int skillId, bool isLegacyRecommend )
    {
        // IsRecommendSkillCard: Without a successful response, the caller's legacy answer is
        // returned unchanged.
        if (_isSkillCardRecommendGetSuccess == false)
        {
            return isLegacyRecommend;
        }

        // A successful response that named no skill recommends nothing.
        if (_recommendSkill == -1)
        {
            return false;
        }

        // Example: with a recommendation of 42, skill id 42 returns true and any other id returns
        // false.
        return (_recommendSkill == skillId);
    }

#endregion

    /// <summary>
    /// Target selection alert, found in LoadPrefab; VisibleUIPlayerSelect shows it while a player
    /// pick is open.
    /// </summary>
    private GameObject _goSelectTargetAlert = null;
}
