/*
 * Runs the screen where the user fills material slots with owned skill cards to craft a chosen
 * reward card, then sends the craft request and plays the result. A reward card and its recipe
 * arrive through SelectedRewardCard, which lays out one slot per required card in SortMixSlotGrid.
 * Card clicks or drops go through ProcessLargeItemClick into the first matching MixSlotInfo, and
 * UseMix packs the filled slots into a 10 by 30 parts array for the server. The reply reaches
 * OnReceive_GC_USE_SKILLCARD_EDITION_ITEM, which chains ShowEffect, WaitCheckEffectSlot and
 * ShowResultPopup before Init resets everything. Initialize must run once after Create and before
 * any other call, since every other method uses the objects it finds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUISkillEditionMix : MonoBehaviour
{
    private GUIskill _guiSkill = null;

    private PrefabInstance  _prefab_insatance = null;
    private GameObject      _not_select_group = null;
    private UIGrid          _mix_slot_grid    = null;
    private GameObject      _effect_main      = null;
    private GameObject      _editionmix_empty   = null;
    private GameObject _detail_info = null;

    /// <summary>
    /// Large card display for the chosen reward card. It is null if the prefab pivot had no
    /// instance, and SelectedRewardCard uses it without a check.
    /// </summary>
    private ITEM_skillcard_large_list _skill_card_large_list   = null;

    /// <summary>
    /// One entry per child of the slot grid, in child order. Slot index i here is the same i passed
    /// to MixSlotInfo.Init, and it picks that slot's effect object.
    /// </summary>
    private List<MixSlotInfo>    _mix_slot_list           = new List<MixSlotInfo>();

    /// <summary>
    /// Null means no reward card is chosen; ProcessLargeItemClick and CheckAbleEditionMixCard both
    /// refuse cards in that state.
    /// </summary>
    private REWARD_ITEM_INFO  _selected_reward_card         = null;
    private ITEM_SKILLCARD    _selected_reward_card_info    = new ITEM_SKILLCARD();
    public ITEM_SKILLCARD SelectRewardCardInfo { get { return _selected_reward_card_info; } }
    /// <summary>
    /// Recipe for the chosen reward. SortMixSlotGrid, UseMix and ShowResultPopup read its
    /// partsInfo, index and reward fields.
    /// </summary>
    private COMPLETE_ITEM_INFO _complete_item_info           = null;
    /// <summary>
    /// Holds the server reply between OnReceive and ShowResultPopup, which reads its consumed card
    /// seqs and then sets it back to null.
    /// </summary>
    private P_GC_USE_SKILLCARD_EDITION_ITEM _packet_edition_item = null;
    /// <summary>
    /// Total card count the recipe needs, capped at the number of slots; it sets how many slots
    /// SortMixSlotGrid activates.
    /// </summary>
    private long                               _use_item_count           = 0;

    /// <summary>
    /// Only loads, instantiates and attaches the component; the caller must still call Initialize
    /// with the owning GUIskill.
    /// </summary>
    public static GUISkillEditionMix Create (Transform parents)
    {
        GameObject gui_prefab   = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_EDITION_MIX") as GameObject;
        GameObject gui_instance = ResourceManager.Instantiate(gui_prefab, parents);

        return gui_instance.AddComponent<GUISkillEditionMix>();
    }

    public void Initialize (GUIskill gui_skill)
    {
        _guiSkill = gui_skill;

        _prefab_insatance     = util.Find(this.gameObject, "slot/PI_SKILL_PIVOT"          ).GetComponent<PrefabInstance>();
        _prefab_insatance.Initialize();

        if (_prefab_insatance.Instance != null)
        {
            _skill_card_large_list   = util.GetOrAddComponent<ITEM_skillcard_large_list>(_prefab_insatance.Instance);
            _skill_card_large_list.gameObject.SetActive(false);
        }

        _not_select_group     = util.Find(this.gameObject, "slot/select_skillcard"            );
        _mix_slot_grid        = util.Find(this.gameObject, "slot/skillcard_small_slot"        ).GetComponent<UIGrid>();

        // Clearing first keeps the list from doubling if Initialize runs a second time on the same
        // object.
        _mix_slot_list.Clear();
        for (int i=0; i < _mix_slot_grid.transform.childCount; ++i)
        {
            MixSlotInfo new_slot = new MixSlotInfo();
            new_slot.Init(this, _mix_slot_grid.transform.GetChild(i).gameObject, i);
            _mix_slot_list.Add(new_slot);
        }

        _effect_main          = util.Find(this.gameObject, "slot/PI_SKILL_PIVOT/eff_edition_list_main");
        _effect_main.SetActive(false);

        // 비었을때 
        _editionmix_empty = util.Find(this.gameObject, "editionmix_empty");
        _editionmix_empty.SetActive(false);

        _detail_info = util.Find(this.gameObject, "slot/btn_info/detail");
        UIEventListener.Get(util.Find(this.gameObject, "slot/select_skillcard"      )).onClick = OnButton_UnSelect_Card;
        UIEventListener.Get(util.Find(this.gameObject, "Btn_edition_mix"            )).onClick = OnButton_Use_Mix;
        UIEventListener.Get(util.Find(this.gameObject, "slot/btn_info"        )).onClick = OnButton_Detail_info;
        UIEventListener.Get(util.Find(this.gameObject, "slot/btn_info/detail/TouchClose/BC"      )).onClick = OnButton_Close_Detail_Info;
    }

    /// <summary>
    /// Checks run in order: first a reward card must be chosen, then the clicked card must be
    /// unlocked, then a free slot must accept it. Each failure shows its own toast and changes
    /// nothing.
    /// </summary>
    public void ProcessLargeItemClick (ITEM_skillcard_large_list largeItem)
    {
        if (_selected_reward_card == null)
        {
            PopupManager.ShowToastID("editionmix_no_selected");
            return;
        }

        if (largeItem._skillCard.isLock == true)
        {
            PopupManager.ShowToastID("s_skill_mix_lock");
            return;
        }

        MixSlotInfo able_slot = FindAblePushMixSlot(largeItem._skillCard.skillCardInfo.id,
                                                    largeItem._skillCard.skillCardInfo.type,
                                                    largeItem._skillCard.skillCardInfo.level);
        if (able_slot == null)
        {
            PopupManager.ShowToastID("editionmix_select_full");
            return;
        }

        // Fills the slot and then refreshes the owner's card list so the list can reflect the card
        // that is now in use.
        able_slot.Select(largeItem);
        RefreshSkillCard();
    }

    public void OnSkillCardDrop(GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem)
    {
        if ( srcItem != null) { 
            // Only the dragged item matters; the drop target is ignored, and the card goes to
            // whichever slot FindAblePushMixSlot picks.
            ProcessLargeItemClick(srcItem as ITEM_skillcard_large_list);
        }
    }

    /// <summary>
    /// 조합에 해당아이템 넣기 , - 빈 섯이 없을경우 Null 타입은 Slot에서 체크함 
    /// </summary>
    private MixSlotInfo FindAblePushMixSlot(int itemId, int itemType, int itemGrade)
    {
        // Scans in slot order and returns the first active, empty slot whose own recipe part
        // accepts the card. With two parts that take the same card, the slots of the earlier part
        // fill first.
        for (int i=0; i<_mix_slot_list.Count; ++i)
        {
            if (_mix_slot_list[i].IsActive == true && _mix_slot_list[i].Selected == false)
            {
                if (_mix_slot_list[i].IsAblePush(itemId, itemType, itemGrade))
                    return _mix_slot_list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 비어잇는 조합 슬롯 찾기, Null 반환
    /// </summary>
    private MixSlotInfo FindEmptyMixSlot()
    {
        // Returns the first active slot that holds no card. OnButton_Use_Mix treats a non-null
        // result as proof that the recipe is not fully filled.
        for (int i = 0; i < _mix_slot_list.Count; ++i)
        {
            if (_mix_slot_list[i].IsActive == true && _mix_slot_list[i].Selected == false)
            {
                return _mix_slot_list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 카드 선탣시 정보 바인딩
    /// </summary>
    /// <param name="info"> null 이면 선택해지 </param>
    public void SelectedRewardCard(REWARD_ITEM_INFO info, COMPLETE_ITEM_INFO complete_info)
    {
        // The null branch turns off every slot with Active(false), which also drops each slot's
        // part binding and shows its lock cover. Card data in the slots is cleared only by Init,
        // which unselects them before calling this.
        if (info == null)
        {
            _skill_card_large_list.gameObject.SetActive(false);
            _not_select_group.gameObject.SetActive(true);

            _selected_reward_card = null;
            _complete_item_info   = null;
            _use_item_count       = 0;

            for (int i=0; i < _mix_slot_list.Count; ++i)
            {
                _mix_slot_list[i].Active(false);
            }
        }
        else
        {
            _skill_card_large_list.gameObject.SetActive(true);
            _selected_reward_card   = info;
            _complete_item_info     = complete_info;
            // The recipe must be stored before SortMixSlotGrid runs, because that method reads
            // _complete_item_info.partsInfo.
            SortMixSlotGrid();

            // The item lookup fills _selected_reward_card_info, which the public
            // SelectRewardCardInfo property exposes. If the lookup fails, the slots are still laid
            // out but the large card keeps its old content.
            if (DataManager.instance.GetItemInfo(_selected_reward_card.reward_iteminfoID, out _selected_reward_card_info) == true)
            {
                SkillCard Card = SkillCard.Create(new USER_ITEM_SKILL() { iteminfo_skill_ID = _selected_reward_card.reward_iteminfoID });

                _skill_card_large_list.Initialize(Card, 0);
                _skill_card_large_list._UsePressToDrag = false;
                _skill_card_large_list.ShowEnchantGuage(false);
            }
            else
            {
                GodLib.MLog.LogError("[GUISkillEditionMix::SelectedRewardCard] Not Find SkillCard ID : " + _selected_reward_card.reward_iteminfoID);
            }
        }

        RefreshSkillCard();
    }

    /// <summary>
    /// Lets the owning GUIskill rebuild its card list, then shows the empty notice when that list
    /// has no cards left.
    /// </summary>
    private void RefreshSkillCard()
    {
        _guiSkill.RefreshSkillCard();

        if (_guiSkill.SkillCardListCount == 0)
        {
            ShowEmptyDesc(true);
        }
        else
        {
            ShowEmptyDesc(false);
        }
    }

    public void SortMixSlotGrid()
    {
        // Parts with itemValue -1 are skipped. The running sum is capped at the slot count each
        // time it overflows, so values 3 and 3 with 4 slots give 3, then 6 capped to 4 with one
        // error log.
        _use_item_count = 0;

        for ( int i=0; i< _complete_item_info.partsInfo.Length; ++i)
        {
            if (_complete_item_info.partsInfo[i].itemValue == -1) continue;

            _use_item_count += _complete_item_info.partsInfo[i].itemValue;

            if ( _use_item_count > _mix_slot_list.Count)
            {
                _use_item_count = _mix_slot_list.Count;
                GodLib.MLog.LogError("Overflow skillcard edtion mix parts Count!!");
            }
        }

        // Every slot is turned off first, so slots past the new recipe's count lose the part
        // binding left over from an earlier recipe.
        for ( int i=0; i< _mix_slot_list.Count; ++i)
        {
            _mix_slot_list[i].Active(false);
        }

        // Each part fills as many consecutive slots as its itemValue, in part order. So a recipe
        // of one part with itemValue 3 fills slots 0 to 2 from partsInfo[0].
        int slot = 0;
        for (int i = 0; i < _complete_item_info.partsInfo.Length; ++i)
        {
            if (_complete_item_info.partsInfo[i].itemValue == -1) continue;

            for (long n = 0; n < _complete_item_info.partsInfo[i].itemValue; ++n)
            {
                // Stops filling once the capped total or the physical slot count is reached. In
                // the 3 and 3 with 4 slots case, the second part gets only slot 3.
                if (slot >= _use_item_count || slot >= _mix_slot_list.Count) break;
                _mix_slot_list[slot++].Active(true, _complete_item_info.partsInfo[i]);
            }
        }

        _mix_slot_grid.Reposition();
    }

    /// <summary>
    /// 조합 가능 여부를 체크 true면 넣을 슬롯이 있다
    /// </summary>
    public bool CheckAbleEditionMixCard (SkillCard get_card)
    {
        // Returns true if at least one recipe part would take this card. Parts are skipped by
        // itemInfoID -1 here, while SortMixSlotGrid skips by itemValue -1.
        if (_selected_reward_card == null)
        {
            return false;
        }

        for (int i=0; i< _complete_item_info.partsInfo.Length; ++i)
        {
            MAKE_ITEM_PARTS_INFO parts_info = _complete_item_info.partsInfo[i];

            if ( parts_info.itemInfoID == -1) continue;

            // 보상 카드 번호가 같으면 넣으면 안된다
            if ( _selected_reward_card.reward_iteminfoID == get_card.iteminfo_skill_ID) return false;

            // 이미 들어간 카드 seq면 넣으면 안된다
            for( int j=0; j < _mix_slot_list.Count; ++j)
            {
                if ( _mix_slot_list[j].Selected == true && _mix_slot_list[j].card_seq == get_card.seq)
                {
                    return false;
                }
            }

            // existInfo is declared inside the loop, so the season match is worked out again for
            // each part.
            ITEM_SKILLCARD skillcard_info = new ITEM_SKILLCARD();
            bool existInfo = false;

            if (DataManager.instance.GetItemInfo(parts_info.itemInfoID, out skillcard_info) == true)
            {
                // 레벨이 존재하면 등급 카드로 체크
                if ( parts_info.grade > 0)
                {
                    // The season field is a ';' separated list of season numbers. For "3;5", a
                    // card of season 5 matches. An empty field splits into one empty entry and
                    // matches every season.
                    string[] seasonInfos = _complete_item_info.season.Split(';');
                    for( int idx=0; idx < seasonInfos.Length; ++idx)
                    {
                        if (string.IsNullOrEmpty(seasonInfos[idx]) == false &&
                            System.Convert.ToInt32(seasonInfos[idx]) == get_card.skillCardInfo.season)
                        {
                            existInfo = true;
                        }
                    }
                    if (seasonInfos.Length == 1 && string.IsNullOrEmpty(seasonInfos[0]))
                    {
                        existInfo = true;
                    }

                    // A graded part needs three things: a matching season, the same card type as
                    // the part's item, and a card level equal to the part grade. The part's exact
                    // item ID is not compared here.
                    if ((existInfo == true) &&
                        get_card.skillCardInfo.type == skillcard_info.type &&
                        get_card.skillCardInfo.level == parts_info.grade)
                    {
                        return true;
                    }
                }
                else
                {
                    // 레벨이 없으면 고정 카드 체크 
                    if (get_card.iteminfo_skill_ID == parts_info.itemInfoID)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Empties every slot's card and its placeholder first, then drops the reward and recipe
    /// binding, so the screen returns to its no-selection state.
    /// </summary>
    public void Init()
    {
        for ( int i=0; i < _mix_slot_list.Count; ++i)
        {
            _mix_slot_list[i].UnSelect();
        }

        SelectedRewardCard(null, null);
    }

    public void Show ()
    {
        // The back button is bound by method name as a string, so the compiler will not catch it
        // if OnButton_UnSelect_Card is renamed.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_UnSelect_Card");
        this.gameObject.SetActive(true);
        Init();
    }

    public void Hide ()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowEmptyDesc(bool flag)
    {
        _editionmix_empty.SetActive(flag);
    }

    /// <summary>
    /// Called by a slot after the user takes its card out, so the owner's card list is rebuilt.
    /// </summary>
    public void UnSelect_Mix_Slot()
    {
        RefreshSkillCard();
    }


    /// <summary>
    /// 조함  체크  인챈트 카드를 넣음으면  true 인챈트 경고 문구가 다르게 나옴
    /// </summary>
    private bool CheckEnchantSkillCard()
    {
        // Cards are looked up in the inventory by the seq stored in each filled slot. A missing
        // card, or one with enchant_ability_id of 0 or less, does not count.
        for (int i = 0; i < _mix_slot_list.Count; ++i)
        {
            if (_mix_slot_list[i].Selected == true)
            {
                SkillCard tmp_skill_card = GameGlobal.Instance().Inventory.GetSkillCard(_mix_slot_list[i].card_seq);
                if ((tmp_skill_card != null) && (tmp_skill_card.enchant_ability_id > 0))
                {
                    return true;
                }
            }
        }

        return false;
    }

    #region User Event
    private void OnButton_Close_Detail_Info(GameObject btn)
    {
        _detail_info.SetActive(false);
    }

    private void OnButton_Detail_info(GameObject btn)
    {
        _detail_info.SetActive(true);
    }

    private void OnButton_Use_Mix(GameObject btn)
    {
        // Crafting is allowed only when no active slot is still empty. Inactive slots never block
        // it.
        MixSlotInfo able_slot = FindEmptyMixSlot();

        if (able_slot != null)
        {
            PopupManager.ShowToastID("editionmix_slot_empty");
            return;
        }

        string message = CheckEnchantSkillCard() ? StringManager.Instance().GetString("Craft_Go_Alert_enchant") : StringManager.Instance().GetString("Craft_Go_Alert");

        PopupInfo popup_info = new PopupInfo();
        popup_info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
        popup_info.message = message;
        // UseMix runs only if the user confirms the OK/CANCEL popup; on cancel, nothing is sent
        // and the slots keep their cards.
        popup_info.okAction = UseMix;

        PopupManager.ShowPopupEx(popup_info);
    }
    #endregion

    private void UseMix ()
    {
        if (_complete_item_info!=null)
        {
            // Indexed as [recipe part index, nth card for that part]. The code therefore relies on
            // recipes having at most 10 parts and no part needing more than 30 cards.
            USE_MAKE_ITEM_PARTS[,] list = new USE_MAKE_ITEM_PARTS[10,30];

            for (int i=0; i < _complete_item_info.partsInfo.Length; ++i)
            {
                if (_complete_item_info.partsInfo[i].itemInfoID == -1) continue;

                int slot_index = 0;

                ITEM_SKILLCARD skillcard_info = new ITEM_SKILLCARD();
                if (DataManager.instance.GetItemInfo(_complete_item_info.partsInfo[i].itemInfoID, out skillcard_info) == true)
                {
                    // Filled slots are matched against each part in slot order, by what they hold
                    // rather than by which part laid them out. Example: part 0 needs 2 cards of
                    // grade 3 and part 1 needs one fixed card. Two grade 3 slots fill list[0,0]
                    // and list[0,1], and the fixed card fills list[1,0].
                    for (int k = 0; k < _mix_slot_list.Count; ++k)
                    {
                        if (_mix_slot_list[k].Selected == false) continue;

                        // slot_index restarts at 0 for each part and counts only the cards
                        // accepted for that part, so one part never takes more than its itemValue.
                        if (slot_index >= _complete_item_info.partsInfo[i].itemValue) break; // 더 이상 재료를 넣지 못하도록

                        // 레벨이 존재하면 등급 카드로 체크
                        if (_complete_item_info.partsInfo[i].grade > 0)
                        {
                            if (skillcard_info.type == _mix_slot_list[k].card_type &&
                                _complete_item_info.partsInfo[i].grade == _mix_slot_list[k].card_grade)
                            {
                                USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                                parts.itemType  = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD;
                                parts.itemValue = 1;
                                parts.seq       = _mix_slot_list[k].card_seq;

                                list[i, slot_index] = new USE_MAKE_ITEM_PARTS();
                                list[i, slot_index].Clone(parts);

                                // Clear drops the slot's card data so a later part cannot take the
                                // same card again. It leaves the slot's display as it is.
                                _mix_slot_list[k].Clear();
                                ++slot_index;
                            }
                        }
                        else
                        {
                            // 레벨이 없으면 고정 카드 체크 
                            if (skillcard_info.id == _mix_slot_list[k].card_id)
                            {
                                USE_MAKE_ITEM_PARTS parts = new USE_MAKE_ITEM_PARTS();
                                parts.itemType  = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD;
                                parts.itemValue = 1;
                                parts.seq       = _mix_slot_list[k].card_seq;

                                list[i, slot_index] = new USE_MAKE_ITEM_PARTS();
                                list[i, slot_index].Clone(parts);

                                _mix_slot_list[k].Clear();
                                ++slot_index;
                            }
                        }
                    }
                }
            }

            // Sent with the recipe's index; nothing in this class changes local inventory until
            // the reply arrives.
            NetworkProcess.Instance().Send_USE_SKILLCARD_EDITION_ITEM(_complete_item_info.index, ref list);
        }
    }




    /// 조합 완료후 결과 
    public void OnReceive_GC_USE_SKILLCARD_EDITION_ITEM (P_GC_USE_SKILLCARD_EDITION_ITEM packet)
    {
        // The packet is kept until ShowResultPopup, which still needs its consumed card list after
        // the effects finish.
        _packet_edition_item = packet;
        GameGlobal.Instance().Inventory.AddSkillCard(packet.userItemInfo);

        StartCoroutine(ShowEffect());
    }


    /// <summary>
    /// Input was turned off at the start of ShowEffect and comes back here, at the end of the
    /// effect chain.
    /// </summary>
    private void ShowResultPopup()
    {
        GameGlobal.Instance().SetActiveUICameraInput(true);

        PopupInfo popup_info = new PopupInfo();

        popup_info.popupType    = PopupManager.POPUPTYPE.COMPLETE_REWARD_INFO;
        // Popup arguments are positional: the reward info, then an icon sprite path or an empty
        // string, then a display message or an empty string.
        List<object> temP = new List<object>();

        temP.Add(_complete_item_info.rewardInfo);

        if (_complete_item_info.displayResource.Length > 0)
        {
            temP.Add(string.Format("Sprite/icon_group/{0}", _complete_item_info.displayResource));
        }
        else
        {
            temP.Add(string.Empty);
        }

        if (_complete_item_info.messageIndex.Length > 0)
        {
            REWARD_ITEM_INFO reward_info = _complete_item_info.rewardInfo;

            string _icon_text = StringManager.GetDisplayString(_complete_item_info.messageIndex, reward_info.reward_ItemType, reward_info.reward_iteminfoID, reward_info.reward_iteminfo_value);
            temP.Add(_icon_text);
           
        }
        else
        {
            temP.Add(string.Empty);
        }

        popup_info.arg = temP;

        // Confirming the popup resets this screen and returns to card selection.
        popup_info.okAction         = OnComplete_RewardInfo;

        GameObject go  = PopupManager.ShowPopupEx(popup_info);
        POPUP_complete_popup_reward_alert script = go.GetComponent<POPUP_complete_popup_reward_alert>();
        script.SelectGuildLabel(POPUP_complete_popup_reward_alert.Guide.EditionCard, true);

        // 서버 데이타 갱신
        for ( int i=0; i < 10; ++i)
        {
            for ( int j=0; j < 30; ++j)
            {
                // The reply uses the same 10 by 30 shape as the request, and a seq of 0 marks an
                // unused cell. Each other seq is a consumed card removed from the local inventory.
                if (_packet_edition_item.info[i, j].seq == 0) continue;

                GameGlobal.Instance().Inventory.RemoveSkillCard(_packet_edition_item.info[i, j].seq);
            }
        }

        GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(_packet_edition_item.userCompleteInfo);

        // Asks the server for the completed-item list starting from the last known sequence id,
        // right after the local state has been replaced with the server's.
        NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetLastSequenceId());

        _packet_edition_item = null;
    }

    private IEnumerator ShowEffect ()
    {
        GameGlobal.Instance().SetActiveUICameraInput(false);

        // 효과 hide mix slot - 하나씩 순차적인 이펙트를 만들어야한다 .

        for (int i = 0; i < _mix_slot_list.Count; ++i)
        {
            if (_mix_slot_list[i].IsActive == true)
            {
                yield return new WaitForSeconds(0.5f);  // 글로우 사라지는 타임 딜레이.
                StartCoroutine(util.DelayDeactiveByEffectAlive(_mix_slot_list[i].Effect_Slot));
                _mix_slot_list[i].UnSelect();
            }
        }

        // The main effect and the result popup must wait until every slot's effect object has
        // turned itself off.
        yield return StartCoroutine(WaitCheckEffectSlot());

        // display
        StartCoroutine(util.DelayDeactiveByEffectAlive(_effect_main, ShowResultPopup));
    }


    /// <summary>
    /// Polls once per frame until no slot's effect object is active. Inactive slots count too,
    /// which works because their effects were turned off in MixSlotInfo.Init.
    /// </summary>
    private IEnumerator WaitCheckEffectSlot()
    {
        while (true)
        {
            bool isFinish = true;

            for (int i=0; i < _mix_slot_list.Count; ++i)
            {
                if (_mix_slot_list[i].Effect_Slot.activeSelf == true)
                {
                    isFinish = false;
                }
            }

            if (isFinish == true)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Init must come first, so the slots and the reward binding are cleared before the selection
    /// panels are shown again.
    /// </summary>
    private void OnComplete_RewardInfo()
    {
        Init();

        OnButton_UnSelect_Card(this.gameObject);
    }

    /// <summary>
    /// Used by the card area button, the back button, and the end of a craft. It hands control back
    /// to the selection and inventory panels, hides the right panel, and hides this screen.
    /// </summary>
    private void OnButton_UnSelect_Card(GameObject btn)
    {
        _guiSkill._guiSkillSelectEditionMix.Show();
        _guiSkill._guiSkillSelectEditionMixInventory.Show();
        _guiSkill._guiSkillRight.Hide();

        this.Hide();
    }



    // ==============================
    // MixSlot Inst 슬롯 정보 관리
    // ==============================
    public class MixSlotInfo
    {
        /// <summary>
        /// Active means the current recipe uses this slot; Selected means the user has put a card
        /// in it. A slot can be active and empty, but cards are only placed into active slots.
        /// </summary>
        private bool    _active   = false;
        public bool     IsActive { get { return _active; } }

        private bool    _selected = false;
        public bool     Selected { get { return _selected; } }

        private int _slot_index = -1;

        private GUISkillEditionMix _parents   = null;
        private GameObject  _selfObject           = null;
        private UILabel     _small_want_select_comment = null;
        private ITEM_skillcard_small_list _small_card_list = null;

        /// <summary>
        /// -1 and 0 are the empty values; Clear restores them, and CheckAbleEditionMixCard reads
        /// card_seq only for selected slots.
        /// </summary>
        private long        _card_seq         = -1;
        public long         card_seq { get { return _card_seq; } }

        private int         _card_type        = 0;
        public int          card_type { get { return _card_type; } }

        private int         _card_id          = -1;
        public int          card_id { get { return _card_id; } }

        private int         _card_grade       = 0;
        public int          card_grade { get { return _card_grade; } }

        private GameObject  _effect_slot      = null;
        public GameObject   Effect_Slot { get { return _effect_slot; } }

        private GameObject  _lock             = null;
        private PrefabInstance _prefab_instance = null;

        private MAKE_ITEM_PARTS_INFO _make_item_parts_info = null;

        /// <summary>
        /// The effect object name counts from 1, so slot 0 uses eff_edition_list_sub_1. The small
        /// card starts empty, cannot be dragged or interacted with, and reports clicks to
        /// OnButton_Slot.
        /// </summary>
        public void Init (GUISkillEditionMix parents, GameObject baseObject, int slot)
        {
            _parents                  = parents;
            _slot_index               = slot;

            _selfObject               = baseObject;
            _lock                     = util.Find(_selfObject, "cover");
            _small_want_select_comment= util.Find(_selfObject, "label").GetComponent<UILabel>();
            _prefab_instance          = util.Find(_selfObject, "PI_SKILL_SMALL_LIST_PIVOT").GetComponent<PrefabInstance>();
            _prefab_instance.Initialize();

            _effect_slot              = util.Find(_selfObject, string.Format("eff_edition_list_sub_{0}", _slot_index + 1));
            _effect_slot.SetActive(false);

            _small_card_list          = util.GetOrAddComponent<ITEM_skillcard_small_list>(_prefab_instance.Instance);
            _small_card_list.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, _slot_index);
            _small_card_list.SetClickCb(OnButton_Slot);
            _small_card_list._UsePressToDrag = false;
            _small_card_list.interactable    = false;
            _small_card_list.SetBlindEmptyLabel(false);
        }

        /// <summary>
        /// Rebinds the recipe part, or null when turned off, and refreshes the placeholder. The
        /// cover shows only while inactive. It does not change any card already selected.
        /// </summary>
        public void Active (bool flag, MAKE_ITEM_PARTS_INFO info = null)
        {
            _active = flag;
            SetPartsInfo(info);

            _lock.SetActive(flag == false);
        }

        /// <summary>
        /// 넣을수 있는지 체크 , 보상 스킬카드랑은 같지 않아야하고 재료 슬롯에 같은정보의 카드가 들어잇지 않아야한다
        /// </summary>
        public bool IsAblePush (int id, int type, int grade)
        {
            if (_make_item_parts_info == null)
            {
                return false;
            }

            ITEM_SKILLCARD skillcard_info = new ITEM_SKILLCARD();
            bool exist_skillcard_info = DataManager.instance.GetItemInfo(_make_item_parts_info.itemInfoID, out skillcard_info);

            if (exist_skillcard_info == true)
            {
                // 레벨이 존재하면 등급 카드로 체크
                if ( _make_item_parts_info.grade > 0)
                {
                    if ( skillcard_info.type == type && _make_item_parts_info.grade == grade)
                    {
                        return true;
                    }
                }
                else
                {
                    // 레벨이 없으면 고정 카드 체크 
                    if (id == _make_item_parts_info.itemInfoID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        
        /// 아이템 정보 바인딩
        private void SetPartsInfo(MAKE_ITEM_PARTS_INFO info)
        {
            _make_item_parts_info = info;
            InitSkillCardInfo();
        }

        /// <summary>
        /// Copies the card's identity into the slot, so UseMix and CheckEnchantSkillCard can work
        /// from the stored seq, type, id and level. It also shows the real card unblinded.
        /// </summary>
        public void Select (ITEM_skillcard_large_list card)
        {
            _selected = true;
            _card_seq = card._skillCard.seq;
            _card_id  = card._skillCard.skillCardInfo.id;
            _card_type  = card._skillCard.skillCardInfo.type;
            _card_grade = card._skillCard.skillCardInfo.level;

            _small_card_list.gameObject.SetActive(true);
            _small_card_list.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, card._skillCard, _slot_index);
            _small_card_list.SetBlind(false);
            _small_want_select_comment.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets only the stored data. The slot keeps showing its last card until
        /// InitSkillCardInfo runs, as UnSelect does.
        /// </summary>
        public void Clear()
        {
            _selected = false;
            _card_seq = -1;
            _card_id  = -1;
            _card_type  = 0;
            _card_grade = 0;
        }

        public void UnSelect()
        {
            /// 해제
            Clear();
            InitSkillCardInfo();
        }

        /// 슬롯 정보 루팅
        private void InitSkillCardInfo()
        {
            // With a bound part, it shows a blinded placeholder of the part's card, with seq -1,
            // so the user sees what the slot needs. If that item is not found, the display is left
            // as it was.
            if ( _make_item_parts_info != null)
            {
                ITEM_SKILLCARD skillcard_info = new ITEM_SKILLCARD();
                bool exist_skillcard_info = DataManager.instance.GetItemInfo(_make_item_parts_info.itemInfoID, out skillcard_info);

                if ( exist_skillcard_info == true)
                {
                    SkillCard card = SkillCard.Create(new USER_ITEM_SKILL() { seq = -1, iteminfo_skill_ID = _make_item_parts_info.itemInfoID });
                    _small_card_list.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, card, _slot_index);
                    _small_card_list.SetBlind(true);
                    _small_want_select_comment.gameObject.SetActive(false);
                }
            }
            else
            {
                // Without a part, the slot is emptied, covered and shows its prompt label.
                _small_card_list.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, _slot_index);
                _lock.SetActive(true);
                _small_card_list.SetBlindEmptyLabel(false);
                _small_want_select_comment.gameObject.SetActive(true);
            }
        }

        public void OnButton_Slot(ITEM_skillcard_small_list item)
        {
            // Clicking an empty slot does nothing. A filled slot gives back its card and asks the
            // parent to refresh the card list.
            if (_selected == true)
            {
                UnSelect();
                _parents.UnSelect_Mix_Slot();
            }
        }
    }

}
