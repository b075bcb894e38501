/*
 * Runs the skill-card equip panel: nine equip slots, three preset deck buttons, a guide popup with
 * two tabs, and buttons that open the gacha popup and today's card popup. Create instantiates the
 * panel, and Initialize must follow before anything else because it wires every child object,
 * builds the slots, fills them from the global equip list and marks the selected deck. The owning
 * GUIskill passes drags and clicks from its large and simple card lists to this panel. This panel
 * reads the owner's state and its pending clicked item, and calls back to it to sort, reset
 * highlights and send the equip list. Every placement of a list card into a slot first passes a
 * check that the card is equippable and that its type sits in no other slot. Deck buttons are
 * locked by VIP grade, and choosing a deck sends a network request.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUISkillEquip : MonoBehaviour
{
    /// <summary>
    /// Tab button with two child objects named "on" and "off" that SetOn always shows in opposite
    /// states, so exactly one of them is visible.
    /// </summary>
    private class BtnTab
    {
        public GameObject _Go;
        private GameObject _goOn;
        private GameObject _goOff;

        /// <summary>
        /// Init must run before SetOn, since SetOn uses the cached children.
        /// </summary>
        public void Init(GameObject go)
        {
            _Go = go;
            _goOn = util.Find(go, "on");
            _goOff = util.Find(go, "off");
        }

        public void SetOn(bool flag)
        {
            _goOn.SetActive(flag);
            _goOff.SetActive(!flag);
        }
    }

    /// <summary>
    /// Parent screen that supplies the current state and the pending clicked item, and receives the
    /// sort, reset and send calls.
    /// </summary>
    GUIskill _owner;
    GameObject _goFrameEquip;
    GameObject _goDescSkillEquipGuide;
    GameObject _goDescGuideStart;
    GameObject _goDescGuideAddCard;

    GameObject _goGachaNew;

    GameObject[] _goDeckSelectBtn;
    /// <summary>
    /// Starts as SkillDeckInfo.index in Initialize and is updated by ProcessItemClick after a deck
    /// switch request.
    /// </summary>
    int _selectDeckIndex;

    BtnTab _btnTabGuideStart = new BtnTab();
    BtnTab _btnTabGuideAddCard = new BtnTab();

    /// <summary>
    /// Index 0 to 2 are the start-deck slots and 3 to 8 the add-deck slots. The index is also each
    /// slot's _SlotIndex and the position in the equip list it mirrors.
    /// </summary>
    ITEM_skillcard_small_list[] _arrItemSkillCardSmallListEquip = new ITEM_skillcard_small_list[9];

    /// <summary>
    /// Only the prefab is loaded here and no children are wired, so the caller must call Initialize
    /// on the returned component before Show or any other method.
    /// </summary>
    public static GUISkillEquip Create(Transform trParent)
    {
        GameObject resSource = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_EQUIP") as GameObject;
        GameObject go = ResourceManager.Instantiate(resSource, trParent);
        return go.AddComponent<GUISkillEquip>();
    }

    /// <summary>
    /// Runs once from Initialize. It caches child objects, hooks every click handler and creates
    /// one small card item under each of the nine slot holders.
    /// </summary>
    void InitComponent()
    {
        _goFrameEquip = util.Find(gameObject, "Frame_equip", false);

        _goDescSkillEquipGuide = util.Find(gameObject, "popup_tip_01");
        _btnTabGuideStart.Init(util.Find(gameObject, "popup_tip_01/tab/tab_startcard"));
        _btnTabGuideAddCard.Init(util.Find(gameObject, "popup_tip_01/tab/tab_addcard"));
        _goDescGuideStart = util.Find(gameObject, "popup_tip_01/guide_start");
        _goDescGuideAddCard = util.Find(gameObject, "popup_tip_01/guide_addcard");

        // Each tab click shows its own guide page and hides the other one.
        UIEventListener.Get(_btnTabGuideStart._Go).onClick = OnButton_btn_tab_startCard_desc;
        UIEventListener.Get(_btnTabGuideAddCard._Go).onClick = OnButton_btn_tab_additionCard_desc;

        GameObject goBtn = util.Find(gameObject, "Add_deck/btn_todaycard", false);
        UIEventListener.Get(goBtn).onClick = OnButton_btn_todaycard;
        
        //카드 
        {
            GameObject resSource = ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST") as GameObject;

            // Slot i goes under holder SkillSlot_{i+1}, padded to two digits. For example, i = 2
            // gives "Start_deck/grid/SkillSlot_03", and i = 3 gives "Add_deck/grid/SkillSlot_04",
            // so add-deck numbering continues from 04 to 09.
            for (int i = 0; i < 9; ++i)
            {
                string path = string.Empty;

                if (i < 3)
                {
                    path = string.Format("Start_deck/grid/SkillSlot_{0:00}", i + 1);
                }
                else
                {
                    path = string.Format("Add_deck/grid/SkillSlot_{0:00}", i + 1);
                }

                GameObject targetHolder = util.Find(gameObject, path);
                GameObject go = ResourceManager.Instantiate(resSource, targetHolder.transform);
                _arrItemSkillCardSmallListEquip[i] = go.AddComponent<ITEM_skillcard_small_list>();
                // A click on any slot goes to OnItemClick, which checks the owner's state.
                _arrItemSkillCardSmallListEquip[i].SetClickCb(OnItemClick);
            }
        }

        _goGachaNew = util.Find(gameObject, "Btn_gacha/new", false);

        // All four colliders share one handler, which clears the equip frame and the slot
        // highlights.
        UIEventListener.Get(util.Find(gameObject, "Frame_equip/Collider/Collider1", false)).onClick = OnButton_collider;
        UIEventListener.Get(util.Find(gameObject, "Frame_equip/Collider/Collider2", false)).onClick = OnButton_collider;
        UIEventListener.Get(util.Find(gameObject, "Frame_equip/Collider/Collider3", false)).onClick = OnButton_collider;
        UIEventListener.Get(util.Find(gameObject, "Frame_equip/Collider/Collider4", false)).onClick = OnButton_collider;

        UIEventListener.Get(util.Find(gameObject, "Start_deck/btn_start_deck_desc", false)).onClick = OnButton_btn_start_deck_desc;
        UIEventListener.Get(util.Find(gameObject, "Add_deck/btn_add_deck_desc", false)).onClick = OnButton_btn_add_deck_desc;

        UIEventListener.Get(util.Find(gameObject, "Btn_gacha", false)).onClick = OnButton_Btn_gacha;

        GameObject close = util.Find(gameObject, "popup_tip_01/btn_close");
        // The lock-back object from AddLockBack gets the same close handler as the close button,
        // so a click on it also closes the guide popup.
        GameObject lockBack = util.AddLockBack(close);
        UIEventListener.Get(lockBack).onClick = OnButton_btn_start_deck_close;
        UIEventListener.Get(close).onClick = OnButton_btn_start_deck_close;

        // There are three deck buttons, and their index matches the deck index used by
        // SkillDeckInfo.seq_list and the VIP lock lookup.
        _goDeckSelectBtn = new GameObject[3];
        for (int i = 0; i < _goDeckSelectBtn.Length; ++i)
        {
            _goDeckSelectBtn[i] = util.Find(gameObject, string.Format("card_deck/deck_{0}", i + 1));
        }
        
        UIEventListener.Get(_goDeckSelectBtn[0]).onClick = OnButton_Btn_SelectDeck1;
        UIEventListener.Get(_goDeckSelectBtn[1]).onClick = OnButton_Btn_SelectDeck2;
        UIEventListener.Get(_goDeckSelectBtn[2]).onClick = OnButton_Btn_SelectDeck3;
    }

    /// <summary>
    /// The order matters. The deck index is read before InitComponent, and RefreshEquiplSkill and
    /// SetSelectDeckIcon both need the slot items and deck buttons that InitComponent creates.
    /// </summary>
    public void Initialize(GUIskill guiSkill)
    {
        _owner = guiSkill;
        _selectDeckIndex = GameGlobal.Instance().SkillDeckInfo.index;


        InitComponent();

        RefreshEquiplSkill();
        SetSelectDeckIcon(_selectDeckIndex);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        RefreshFreeGachaNew();
    }

    /// <summary>
    /// Shows the "new" badge on the gacha button only while util.IsAbleVipEnhanceFreeSkillCard
    /// returns true. Show calls it each time the panel opens.
    /// </summary>
    public void RefreshFreeGachaNew()
    {
        _goGachaNew.SetActive(util.IsAbleVipEnhanceFreeSkillCard());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds every slot from GameGlobal's equip list, so any unsent local change in the slots is
    /// discarded.
    /// </summary>
    public void RefreshEquiplSkill()
    {
        // Slot i follows entry i of the equip list. An entry whose seq is not in the inventory is
        // shown as an empty slot.
        for (int i = 0; i < GameGlobal.Instance().EquipInfo.skillList.skillList.Length; ++i)
        {
            long cardSeq = GameGlobal.Instance().EquipInfo.skillList.skillList[i].seq;
            SkillCard sc = GameGlobal.Instance().Inventory.GetSkillCard(cardSeq);

            // The slot gets a new SkillCard built from the inventory card's USER_ITEM_SKILL, not
            // the inventory instance itself.
            USER_ITEM_SKILL uis = sc != null ? sc.UserItemSkill : null;

            if (uis != null && uis.seq > 0)
            {
                SkillCard skillCard = SkillCard.Create(uis);
                _arrItemSkillCardSmallListEquip[i].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, skillCard, i);
            }
            else
            {
                _arrItemSkillCardSmallListEquip[i].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, null, i);
            }

            // Each refresh re-registers the slot as draggable on press and as a drop target for
            // equip slots, large list items and simple list items.
            _arrItemSkillCardSmallListEquip[i]._UsePressToDrag = true;
            _arrItemSkillCardSmallListEquip[i].RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP);
            _arrItemSkillCardSmallListEquip[i].RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_LARGE);
            _arrItemSkillCardSmallListEquip[i].RegisterDropPossibleType(GUIGodDragDropItem.Type.SKILL_SIMPLE);
        }
    }

    //같은 정수값의 카드를 가지고 있는지
    public bool HasSkillType(int skillType)
    {
        // Empty slots are skipped. The method returns true on the first slot whose card type
        // matches.
        for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
            if (item._SkillCard == null)
                continue;

            if (item._SkillCard.skillCardInfo.type == skillType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only the nine slots on screen, not the other saved decks.
    /// </summary>
    public bool HasSkillCard(long cardSeq)
    {
        ITEM_skillcard_small_list item = GetSkillCardBySeq(cardSeq);
        return item != null;
    }

    /// <summary>
    /// Checks the slots on screen first, then every saved deck in SkillDeckInfo.seq_list except the
    /// current one. The current deck is skipped because the slots on screen stand for it.
    /// </summary>
    public bool HasSkillCardInAllDeck(long cardSeq)
    {
        //현재 편성되어 있는지
        ITEM_skillcard_small_list item = GetSkillCardBySeq(cardSeq);
        if (item != null)
        {
            return true;
        }

        int current = GameGlobal.Instance().SkillDeckInfo.index;

        for (int i = 0; i < GameGlobal.Instance().SkillDeckInfo.seq_list.Length; ++i)
        {
            if (i == current)
                continue;

            for (int j = 0; j < GameGlobal.Instance().SkillDeckInfo.seq_list[i].Length; ++j)
            {
                if (cardSeq == GameGlobal.Instance().SkillDeckInfo.seq_list[i][j])
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Linear search over the nine slots. It returns the first slot whose card seq matches, or null
    /// when no slot holds that seq.
    /// </summary>
    public ITEM_skillcard_small_list GetSkillCardBySeq(long cardSeq)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
            if (item._SkillCard == null)
                continue;

            if (item._SkillCard.seq == cardSeq)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for an index of 9 or more. Callers use indices 0 to 8.
    /// </summary>
    public ITEM_skillcard_small_list GetSkillCardBySlotIndex(int slotIndex)
    {
        if (slotIndex >= 9)
        {
            return null;
        }

        return _arrItemSkillCardSmallListEquip[slotIndex];
    }

    /// <summary>
    /// An empty slot counts as seq 0. Example: slot 4 is empty and the equip list holds seq 0
    /// there, so they match. If slot 4 holds seq 120 while the list still holds 0, the result is
    /// true. The method stops at the first mismatch.
    /// </summary>
    public bool EquipSkillCardChanged()
    {
        for (int i = 0; i < 9; ++i)
        {
            long tmp = 0;
            if (_arrItemSkillCardSmallListEquip[i]._SkillCard != null)
            {
                tmp = _arrItemSkillCardSmallListEquip[i]._SkillCard.seq;
            }

            long seq = GameGlobal.Instance().EquipInfo.skillList.skillList[i].seq;

            if (tmp != seq)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hides the equip frame and returns all nine slots to NORMAL. It undoes both highlight methods
    /// below.
    /// </summary>
    public void SetNormal()
    {
        _goFrameEquip.SetActive(false);

        for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
            item.SetState(ITEM_skillcard_small_list.State.NORMAL);
        }
    }

    /// <summary>
    /// During a drag between equip slots, every slot is highlighted as a drop target. The dragged
    /// item gets no special handling.
    /// </summary>
    public void ProcessEquipItemDrag(ITEM_skillcard_small_list dragItem)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
            item.SetState(ITEM_skillcard_small_list.State.HIGHLIGHT);
        }
    }

    /// <summary>
    /// Shows where a list card can go. If a card of the same type is already equipped, only empty
    /// slots and slots of that type are highlighted, which matches what CanDropEquipSkill allows.
    /// Other slots are blinded. If no slot holds that type, every slot is highlighted. Highlighted
    /// slots are made non-draggable, and blinded slots keep their draggable flag.
    /// </summary>
    void SetBlindOrHighlight(ITEM_skillcard_large_list largeItem)
    {
        if (HasSkillType(largeItem._skillCard.skillCardInfo.type))
        {
            for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
            {
                ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
                if (item._SkillCard == null || item._SkillCard.skillCardInfo.type == largeItem._skillCard.skillCardInfo.type)
                {
                    item.SetState(ITEM_skillcard_small_list.State.HIGHLIGHT);
                    item.SetDraggable(false);
                }
                else
                {
                    item.SetState(ITEM_skillcard_small_list.State.BLIND);
                }
            }
        }
        else
        {
            for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
            {
                ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
                item.SetState(ITEM_skillcard_small_list.State.HIGHLIGHT);
                item.SetDraggable(false);
            }
        }
    }

    /// <summary>
    /// Same rule as the large-item version, keyed on the simple item's card type.
    /// </summary>
    void SetBlindOrHighlight(ITEM_skillcard_simple_list simpleItem)
    {
        if (HasSkillType(simpleItem._skillCard.skillCardInfo.type))
        {
            for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
            {
                ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
                if (item._SkillCard == null || item._SkillCard.skillCardInfo.type == simpleItem._skillCard.skillCardInfo.type)
                {
                    item.SetState(ITEM_skillcard_small_list.State.HIGHLIGHT);
                    item.SetDraggable(false);
                }
                else
                {
                    item.SetState(ITEM_skillcard_small_list.State.BLIND);
                }
            }
        }
        else
        {
            for (int i = 0; i < _arrItemSkillCardSmallListEquip.Length; ++i)
            {
                ITEM_skillcard_small_list item = _arrItemSkillCardSmallListEquip[i];
                item.SetState(ITEM_skillcard_small_list.State.HIGHLIGHT);
                item.SetDraggable(false);
            }
        }
    }

    public void ProcessLargeItemDrag(ITEM_skillcard_large_list largeItem)
    {
        SetBlindOrHighlight(largeItem);
    }

    public void ProcessSimpleItemDrag(ITEM_skillcard_simple_list simpleItem)
    {
        SetBlindOrHighlight(simpleItem);
    }

    /// <summary>
    /// Opens the equip frame and highlights slots only while the owner is in INVEN or INVEN_EQUIP
    /// state. In any other state a click does nothing here.
    /// </summary>
    public void ProcessLargeItemClick(ITEM_skillcard_large_list largeItem)
    {
        if (_owner._State == GUIskill.SKILL_STATE.INVEN || _owner._State == GUIskill.SKILL_STATE.INVEN_EQUIP)
        {
            _goFrameEquip.SetActive(true);
            SetBlindOrHighlight(largeItem);
        }
    }

    public void ProcessSimpleItemClick(ITEM_skillcard_simple_list simpleItem)
    {
        if (_owner._State == GUIskill.SKILL_STATE.INVEN || _owner._State == GUIskill.SKILL_STATE.INVEN_EQUIP)
        {
            _goFrameEquip.SetActive(true);
            SetBlindOrHighlight(simpleItem);
        }
    }

    /// <summary>
    /// In INVEN state, clicking a filled slot opens the detail view for the inventory's copy of the
    /// card, and does nothing when the inventory no longer has that seq. In INVEN_EQUIP state, it
    /// places the list card the owner last clicked into this slot. A pending large item takes
    /// precedence over a simple one.
    /// </summary>
    void OnItemClick(ITEM_skillcard_small_list item)
    {
        if (_owner._State == GUIskill.SKILL_STATE.INVEN)
        {
            if (item._SkillCard == null)
                return;

            SkillCard srcSkillCard = GameGlobal.Instance().Inventory.GetSkillCard(item._SkillCard.seq);
            if (srcSkillCard == null)
                return;

            _owner.ShowDetailInfo(srcSkillCard);
        }
        else if (_owner._State == GUIskill.SKILL_STATE.INVEN_EQUIP)
        {
            if (_owner._clickLargeItem == null
                && _owner._clickSimpleItem == null)
                return;

            // Highlights are cleared before the check, so they are reset even when the placement
            // is rejected.
            _owner.SetNormal();
            SetNormal();

            if (_owner._clickLargeItem != null)
            {
                bool can = ProcessCanDropEquipSkill(_owner._clickLargeItem._skillCard, item._SlotIndex);
                if (can == false)
                    return;

                EquipSkill(_owner._clickLargeItem, item);
            }
            else if (_owner._clickSimpleItem != null)
            {
                bool can = ProcessCanDropEquipSkill(_owner._clickSimpleItem._skillCard, item._SlotIndex);
                if (can == false)
                    return;

                EquipSkill(_owner._clickSimpleItem, item);
            }
        }
    }

    /// <summary>
    /// Locked decks only show a VIP toast. When the chosen deck has any empty entry (seq 0 or less)
    /// among its nine, the current equip list is sent as that deck's content and the method returns
    /// early, so the icon and _selectDeckIndex stay unchanged. Otherwise it sends a switch request
    /// for a different deck, or only shows a toast and refreshes for the deck already in use. After
    /// either of these, it moves the selected icon and sets the owner's preset change flag.
    /// </summary>
    void ProcessItemClick(int index)
    {
        if (IsLock(index))
        {
            PopupManager.ShowToastID("s_skill_preset_VIP", GetDeckOpenVipGrade(index));
            return;
        }

        // The owner's validity check must pass before any deck request is sent.
        if (_owner.IsValidEquipSkillCard() == false) return;

        for (int i = 0; i < 9; i++) {
            if (GameGlobal.Instance().SkillDeckInfo.seq_list[index][i] <= 0) {
                long[] seqList = new long[9];
                //현재 장착 정보를 보낸다.
                for (int j = 0; j < seqList.Length; j++)
                {
                    seqList[j] = GameGlobal.Instance().EquipInfo.skillList.skillList[j].seq;
                }
                NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD_DECK(index, seqList);
                return;
            }
        }

        if (index != GameGlobal.Instance().SkillDeckInfo.index)
        {
            NetworkProcess.Instance().Send_CG_EQUIP_USER_SKILLCARD(index);
        }
        else
        {
            // 이미 선택한 덱이면 알림만 띄운다.
            string name = StringManager.Instance().GetSpecialString("SKILL_PRESET_NAME2", (index + 1));
            PopupManager.ShowToastID("SKILL_PRESET_EQUIP", name);
            _owner.RefreshDeck();
        }

        SetSelectDeckIcon(index);

        _selectDeckIndex = index;
        _owner._isPresetChange = true;
    }

    /// <summary>
    /// A deck is open when the user's VIP grade is at least the grade GetDeckOpenVipGrade returns
    /// for it.
    /// </summary>
    bool IsLock(int index)
    {
        int openGrade = GetDeckOpenVipGrade(index);
        bool isOpen = GameGlobal.Instance().curUserVipInfo.grade >= openGrade;
        return !isOpen;
    }

    /// <summary>
    /// Returns the grade of the first VIP_INFO in list order whose skillcardDeckCount is at least
    /// deckIndex + 1. For example, deck index 2 needs a count of 3 or more. It returns -1 when no
    /// entry qualifies, which IsLock treats as open for any grade of -1 or more.
    /// </summary>
    int GetDeckOpenVipGrade(int deckIndex)
    {
        VIP_INFO vipInfo = DataManager.instance._vipInfoList.Find(x => x.skillcardDeckCount >= deckIndex + 1);
        return vipInfo == null ? -1 : vipInfo.grade;
    }

    /// <summary>
    /// Lock state is recomputed for all three buttons on each call. A locked button shows only
    /// "lock". An open one hides "lock" when that child exists and shows "on" only for the given
    /// index.
    /// </summary>
    void SetSelectDeckIcon(int index)
    {
        for (int i = 0; i < _goDeckSelectBtn.Length; i++)
        {
            if (IsLock(i))
            {
                util.Find(_goDeckSelectBtn[i], "lock").SetActive(true);
                util.Find(_goDeckSelectBtn[i], "on").SetActive(false);
                util.Find(_goDeckSelectBtn[i], "off").SetActive(false);

            }
            else
            {
                if (util.Find(_goDeckSelectBtn[i], "lock") != null)
                {
                    util.Find(_goDeckSelectBtn[i], "lock").SetActive(false);
                }
                util.Find(_goDeckSelectBtn[i], "on").SetActive(i == index);
                util.Find(_goDeckSelectBtn[i], "off").SetActive(!(i == index));
            }
        }
    }

    /// <summary>
    /// Rejects cards whose equip_flag is 0. It also rejects a card when a card of the same type
    /// sits in any slot other than the target. Example: a type-5 card is in slot 2. Dropping
    /// another type-5 card on slot 2 replaces it and is allowed, but dropping it on slot 4 is
    /// rejected. An empty slot never blocks.
    /// </summary>
    public bool CanDropEquipSkill(SkillCard skillCard, int targetSlotIndex)
    {
        if (skillCard.skillCardInfo.equip_flag == 0)
        {
            return false;
        }

        //모두 가져와서 중복 카드가 있는지 검사한다.
        for (int i = 0; i < 9; ++i)
        {
            ITEM_skillcard_small_list item = GetSkillCardBySlotIndex(i);

            // A missing slot item rejects the drop.
            if (item == null)
            {
                return false;
            }

            if (item._SkillCard == null)
                continue;

            if (skillCard.skillCardInfo.type == item._SkillCard.skillCardInfo.type)
            {
                if (targetSlotIndex != i)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Wraps CanDropEquipSkill with a toast on rejection. Error toast 5 is used when the card is
    /// not equippable, and error toast 2 for a type conflict.
    /// </summary>
    public bool ProcessCanDropEquipSkill(SkillCard skillCard, int targetSlotIndex)
    {
        if (CanDropEquipSkill(skillCard, targetSlotIndex) == false)
        {
            if (skillCard.skillCardInfo.equip_flag == 0)
            {
                PopupManager.ShowToastID("r_skill_set_error5");
            }
            else
            {
                PopupManager.ShowToastID("r_skill_set_error2");
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// The slot's card is replaced first, so the toast reads the new card's name and level. The
    /// level shown is capped at 6, so a level 8 card shows as 6. Each placement ends by asking the
    /// owner to send the equip list.
    /// </summary>
    void EquipSkill(ITEM_skillcard_large_list large, ITEM_skillcard_small_list small)
    {
        small.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, large._skillCard, small._SlotIndex);
        _owner.Sort();
        small.PlayEquipEffect();
        large.PlayEquipEffect();

        string fmt = StringManager.Instance().GetString("CHANGE_SKILLCARD");
        string skillName = StringManager.Instance().GetString(small._SkillCard.skillCardInfo.nameStrID);
        int level = small._SkillCard.skillCardInfo.level >= 6 ? 6 : small._SkillCard.skillCardInfo.level;
        string s = string.Format(fmt, level, skillName);
        PopupManager.ShowToast(s);
        _owner.SendEquipSkillcardItem();
    }

    /// <summary>
    /// Same as the large-item version, except only the slot plays the equip effect.
    /// </summary>
    void EquipSkill(ITEM_skillcard_simple_list simpleItem, ITEM_skillcard_small_list small)
    {
        small.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, simpleItem._skillCard, small._SlotIndex);
        _owner.Sort();
        small.PlayEquipEffect();

        string fmt = StringManager.Instance().GetString("CHANGE_SKILLCARD");
        string skillName = StringManager.Instance().GetString(small._SkillCard.skillCardInfo.nameStrID);
        int level = small._SkillCard.skillCardInfo.level >= 6 ? 6 : small._SkillCard.skillCardInfo.level;
        string s = string.Format(fmt, level, skillName);
        PopupManager.ShowToast(s);
        _owner.SendEquipSkillcardItem();
    }

    /// <summary>
    /// Both panels return to normal before the drop is handled. The "src" and "target" names follow
    /// the drag callback and do not always mean the card's direction. When an equip slot is the
    /// source and a list item is the target, the list item's card goes into the source slot.
    /// </summary>
    public void OnSkillCardDrop(GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem)
    {
        _owner.SetNormal();
        SetNormal();

        if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP)
        {
            //장착 슬롯 -> 장착 슬롯
            ITEM_skillcard_small_list src = srcItem as ITEM_skillcard_small_list;

            if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP)
            {
                ITEM_skillcard_small_list target = targetItem as ITEM_skillcard_small_list;
                // The source card is held in temp because the next Initialize overwrites
                // src._SkillCard before the target receives it. The swap skips the drop check and
                // sends the new order right away.
                SkillCard temp = src._SkillCard;

                src.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, target._SkillCard, src._SlotIndex);
                target.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP, temp, target._SlotIndex);

                src.PlayEquipEffect();
                target.PlayEquipEffect();

                _owner.SendEquipSkillcardItem();
            }
            else if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_LARGE)
            {
                //카드목록 -> 장착 슬롯
                ITEM_skillcard_large_list target = targetItem as ITEM_skillcard_large_list;

                bool can = ProcessCanDropEquipSkill(target._skillCard, srcItem._SlotIndex);
                if (can)
                {
                    EquipSkill(target, src);
                }
            }
            else if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SIMPLE)
            {
                //카드목록 -> 장착 슬롯
                ITEM_skillcard_simple_list target = targetItem as ITEM_skillcard_simple_list;
                bool can = ProcessCanDropEquipSkill(target._skillCard, srcItem._SlotIndex);
                if (can)
                {
                    EquipSkill(target, src);
                }
            }
        }
        else if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_LARGE)
        {
            //카드목록 -> 장착 슬롯
            ITEM_skillcard_large_list src = srcItem as ITEM_skillcard_large_list;

            if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP)
            {
                bool can = ProcessCanDropEquipSkill(src._skillCard, targetItem._SlotIndex);
                if (can)
                {
                    EquipSkill(src, targetItem as ITEM_skillcard_small_list);
                }
            }
        }
        else if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_SIMPLE)
        {
            ITEM_skillcard_simple_list src = srcItem as ITEM_skillcard_simple_list;

            if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_EQUIP)
            {
                bool can = ProcessCanDropEquipSkill(src._skillCard, targetItem._SlotIndex);
                if (can)
                {
                    EquipSkill(src, targetItem as ITEM_skillcard_small_list);
                }
            }
        }
    }

    /// <summary>
    /// The owner handles its own collider click, and this panel then clears the frame and
    /// highlights.
    /// </summary>
    void OnButton_collider(GameObject goBtn)
    {
        _owner.OnEquipColliderClick();
        SetNormal();
    }

    /// <summary>
    /// Waits for the "common_popup_out" animation to finish before it deactivates the object, so
    /// the close animation stays visible.
    /// </summary>
    IEnumerator CoClose(GameObject go)
    {
        yield return StartCoroutine(util.WaitAnimation(go.GetComponent<Animation>(), "common_popup_out"));
        go.SetActive(false);
    }

    /// <summary>
    /// Opens the guide on the start-card tab, plays the in-animation and registers the back button
    /// to call the close handler. The handler is passed by its method name as a string, so renaming
    /// OnButton_btn_start_deck_close would affect that call.
    /// </summary>
    void OnButton_btn_start_deck_desc(GameObject goBtn)
    {
        _goDescSkillEquipGuide.gameObject.SetActive(true);

        _goDescGuideStart.SetActive(true);
        _goDescGuideAddCard.SetActive(false);

        _btnTabGuideStart.SetOn(true);
        _btnTabGuideAddCard.SetOn(false);

		_goDescSkillEquipGuide.GetComponent<Animation>().Play("common_popup_in");

        BackButtonController.instance.AddComponentEvent(this, _goDescSkillEquipGuide, "OnButton_btn_start_deck_close");
    }

    /// <summary>
    /// The coroutine is started by its name, so the method name CoClose must stay in step with this
    /// string.
    /// </summary>
    void OnButton_btn_start_deck_close(GameObject goBtn)
    {
        StartCoroutine("CoClose", _goDescSkillEquipGuide);
    }

    void OnButton_btn_add_deck_desc(GameObject goBtn)
    {
    }

    void OnButton_btn_add_deck_close(GameObject goBtn)
    {
    }

    void OnButton_Btn_gacha(GameObject goBtn)
    {
        _owner.ActiveGachaPopup(true);
    }

    /// <summary>
    /// Each deck button passes its zero-based deck index to ProcessItemClick.
    /// </summary>
    void OnButton_Btn_SelectDeck1(GameObject go)
    {
        ProcessItemClick(0);
    }

    void OnButton_Btn_SelectDeck2(GameObject go)
    {
        ProcessItemClick(1);
    }

    void OnButton_Btn_SelectDeck3(GameObject go)
    {
        ProcessItemClick(2);
    }

    void OnButton_btn_tab_startCard_desc(GameObject go)
    {
        _goDescGuideStart.SetActive(true);
        _btnTabGuideStart.SetOn(true);

        _goDescGuideAddCard.SetActive(false);
        _btnTabGuideAddCard.SetOn(false);
    }

    void OnButton_btn_tab_additionCard_desc(GameObject go)
    {
        _goDescGuideAddCard.SetActive(true);
        _btnTabGuideAddCard.SetOn(true);

        _goDescGuideStart.SetActive(false);
        _btnTabGuideStart.SetOn(false);
    }

    /// <summary>
    /// Three checks lead to the same "empty" toast: a global setting of -1, no table entry for that
    /// setting, or an entry whose onOff is -1. The popup opens only when all three pass.
    /// </summary>
    void OnButton_btn_todaycard(GameObject go)
    {
        int todaySetting = GameGlobal.Instance().todaySkillSetting;

        if (todaySetting == -1)
        {
            PopupManager.ShowToastID("today_skillcard_empty_msg");
            return;
        }

        TODAY_SKILL_CARD_INFO tsci = DataManager.instance.GetTodaySkillCardInfo(todaySetting);

        if (tsci == null)
        {
            PopupManager.ShowToastID("today_skillcard_empty_msg");
            return;
        }

        if (tsci.onOff == -1)
        {
            PopupManager.ShowToastID("today_skillcard_empty_msg");
            return;
        }

        PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.TODAY_SKILLCARD});
    }

}
