/*
 * Runs the skill card mix screen with a mileage gauge. SetInfo receives a recipe chosen elsewhere
 * and sets the price button, the result preview, the gauge and six requirement slots. Cards enter
 * the slots by click, by drag and drop or by auto select, and each slot checks the card against
 * the recipe's card ID, grade or star range. The mix button opens a chain of confirm popups before
 * SendMixSkillCard sends the six card seqs and the recipe ID. The selected recipe and the slot
 * array are the shared state, so Initialize has to run before Show or SetInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Made through Create under a parent transform. The GUIskill owner passed to Initialize is used
/// for sorting, auto selection, the equip check and returning to the mix list.
/// </summary>
public class GUISkillMixMileage : MonoBehaviour
{
    GUIskill _guiSkill;
    GameObject _goBtnAutoSelect;
    GameObject _goBtnMix;
    GameObject _goBtnMix_Free;
    GameObject _goBtnMore;
    GameObject _goEff_skill_special_mix;
    GameObject _goResultCardList;
    GameObject _goResultString;
    UIGridReuse _gridResultList;
    bool _initialized;
    /// <summary>
    /// The selected recipe. It is null before the first SetInfo and after the back button, and
    /// every slot rule reads it. Only SetInfo and OnButton_BackBtn write it; other code reads it
    /// through _selectedProbInfo.
    /// </summary>
    SKILLCARD_MIX_PROB_INFO selectedProbInfo__;
    public SKILLCARD_MIX_PROB_INFO _selectedProbInfo
    {
        get { return selectedProbInfo__; }
    }
    /// <summary>
    /// Holds the six mix slots, one per prefab node SkillSlot_01 to SkillSlot_06. Entries stay null
    /// until InitComponent fills them. The count 6 also appears as a literal in InitComponent,
    /// GetSkillCardBySlotIndex and SendMixSkillCard.
    /// </summary>
    ITEM_skillcard_small_list[] _arrItemSkillCardSmallListMix = new ITEM_skillcard_small_list[6];
    /// <summary>
    /// Result card IDs that SetInfo parses from the recipe. The result grid reads them by row
    /// index, and the more popup gets this same list instance.
    /// </summary>
    List<int> _SkillCardIDList = new List<int>();

    UIProgressBar _mixMileageBar;
    GameObject _goMixMileageEff;
    GameObject _goBtnMileageReward;
    /// <summary>
    /// Sized once, when the component is constructed, from the number of mileage tiers in
    /// DataManager. Its entries are looked up again on every gauge refresh.
    /// </summary>
    GameObject[] _mileageRewardIcon = new GameObject[DataManager.instance._skillcardMixMileageList.Count]; //마일리지 아이콘
    
    public PopupInfo _mixMileageRewardPopup;
    public GameObject _goMixMileageRewardPopup;
    /// <summary>
    /// Gauge maximum, read once at construction. CheckMixMileagePoint compares against the same
    /// global entry but reads it fresh each time.
    /// </summary>
    long _MAX_MILEAGE_VALUE = DataManager.instance._globalDataList[14].value;
    /// <summary>
    /// Loads the mileage mix prefab, instantiates it under trParent and attaches a new component.
    /// Initialize must be called before Show or SetInfo, because no widget is found until then.
    /// </summary>
    public static GUISkillMixMileage Create(Transform trParent)
    {
        GameObject prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_MIX_MILEAGE") as GameObject;
        GameObject go = ResourceManager.Instantiate(prefab, trParent);
        return go.AddComponent<GUISkillMixMileage>();
    }

    /// <summary>
    /// Creates the six slot items and finds every widget by path under this object, so a renamed
    /// prefab node leaves the matching field unset. Slot clicks go to OnItemClick, and both mix
    /// buttons share one handler.
    /// </summary>
    void InitComponent()
    {
        GameObject prefabSkillCardSmallList = ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST") as GameObject;

        for (int i = 0; i < 6; ++i)
        {
            // The {0:00} format pads to two digits, so i = 0 gives mix/grid/SkillSlot_01 and i = 5
            // gives SkillSlot_06.
            string strName = string.Format("mix/grid/SkillSlot_{0:00}", i + 1);
            GameObject goSlot = util.Find(gameObject, strName);

            GameObject go = ResourceManager.Instantiate(prefabSkillCardSmallList, goSlot.transform);
            _arrItemSkillCardSmallListMix[i] = go.AddComponent<ITEM_skillcard_small_list>();
            _arrItemSkillCardSmallListMix[i].SetClickCb(OnItemClick);
            // Each slot starts empty with index i. The click and drop handlers later read this
            // back as _SlotIndex.
            _arrItemSkillCardSmallListMix[i].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, i);
            _arrItemSkillCardSmallListMix[i]._UsePressToDrag = true;
        }

        _goResultCardList = util.Find(gameObject, "mix_result/result_card_list");
        _goResultString = util.Find(gameObject, "mix_result/label_mix_result");
        _goBtnAutoSelect = util.Find(gameObject, "btn_auto");
        UIEventListener.Get(_goBtnAutoSelect).onClick = OnButton_btn_AutoSelect;
        _goBtnMore = util.Find(gameObject, "mix_result/result_card_list/btn_more");
        UIEventListener.Get(_goBtnMore).onClick = OnButton_MixMore;
        _goEff_skill_special_mix = util.Find(gameObject, "eff_skill_special_mix");

        _goBtnMix = util.Find(gameObject, "btn_mix");
        UIEventListener.Get(_goBtnMix).onClick = OnButton_btn_ConfirmMix;
        _goBtnMix_Free = util.Find(gameObject, "btn_mix_free");
        UIEventListener.Get(_goBtnMix_Free).onClick = OnButton_btn_ConfirmMix;

        GameObject go1 = util.Find(_goResultCardList, "Scroll View/Grid");
        // The reusable grid builds rows from the small card prefab and calls
        // OnGridItemActive_ResultCard to fill each row by its index.
        _gridResultList = util.GetOrAddComponent<UIGridReuse>(go1);
        _gridResultList._Prefab = ResourceManager.Load("Prefab/SKILLCARD_SMALL_LIST") as GameObject;
        _gridResultList.Initialize(OnGridItemActive_ResultCard);
        //마일리지

        _mixMileageBar = util.GetComponent<UIProgressBar>(gameObject, "mileage/progress");
        _goBtnMileageReward = util.Find(gameObject, "mileage/btn_reward");
        UIEventListener.Get(_goBtnMileageReward).onClick = OnButton_MixMileage_Reward;

        _goMixMileageEff = util.Find(gameObject, "mileage/progress/thumb/eff_gauge_flare");
    }

    /// <summary>
    /// Hides the special mix effect and plays a toast through PopupManager.
    /// </summary>
    public void SetActiveFalseEffect()
    {
        _goEff_skill_special_mix.SetActive(false);
        PopupManager.PlayToastLuxury();
    }

    /// <summary>
    /// Keeps the latest owner on every call but builds components only on the first call, so
    /// repeated calls do not duplicate the slot items.
    /// </summary>
    public void Initialize(GUIskill guiSkill)
    {
        _guiSkill = guiSkill;

        if (!_initialized)
        {
            InitComponent();
            _initialized = true;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The back button controller receives the handler by name, so renaming OnButton_BackBtn
        // means changing this string too.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_BackBtn", 0, null);

        // Both effects start hidden each time the screen opens.
        _goEff_skill_special_mix.SetActive(false);
        _goMixMileageEff.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the recipe, then updates the price, the result preview, the gauge and the slots in
    /// that order. ClearMixCardSlot must run after the assignment, since SetMixSlotSet reads the
    /// new recipe.
    /// </summary>
    public void SetInfo(SKILLCARD_MIX_PROB_INFO info)
    {
        selectedProbInfo__ = info;
        // A paid recipe needs both a positive item type and a positive price; otherwise the free
        // button shows. For example, type 0 with price 100 still shows the free button.
        if (_selectedProbInfo.sell_ItemType > 0 && _selectedProbInfo.sell_value > 0)
        {
            _goBtnMix.SetActive(true);
            _goBtnMix_Free.SetActive(false);

            UITexture texIcon = util.GetComponent<UITexture>(_goBtnMix, "price/ico");
            string strKey = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE) _selectedProbInfo.sell_ItemType);
            UtilForNGUI.SetTexture2(texIcon, strKey);
            
            UILabel lbLabel = util.GetComponent<UILabel>(_goBtnMix, "price/label");
            lbLabel.text = _selectedProbInfo.sell_value.ToString();
        }
        else
        {
            _goBtnMix.SetActive(false);
            _goBtnMix_Free.SetActive(true);
        }

        // A result string index other than "-1" wins over a card list. When both are "-1", the
        // label is shown empty.
        if (_selectedProbInfo.mixResultStringIndex != "-1")
        {
            _goResultCardList.SetActive(false);
            _goResultString.SetActive(true);
            UILabel lb = util.GetComponent<UILabel>(_goResultString);
            lb.text = StringManager.Instance().GetString(_selectedProbInfo.mixResultStringIndex);
        }
        else if (_selectedProbInfo.mixResultSkillCardID != "-1")
        {
            _goResultCardList.SetActive(true);
            _goResultString.SetActive(false);     
            _SkillCardIDList.Clear();
            // IDs are split on ';', so "101;205" gives 101 and 205 and a grid of 2 rows. An empty
            // piece, such as one left by a trailing ';', makes Convert.ToInt32 throw
            // FormatException.
            string[] arr = _selectedProbInfo.mixResultSkillCardID.Split(';');
            for (int i = 0; i < arr.Length; ++i)
            {
                _SkillCardIDList.Add(System.Convert.ToInt32(arr[i]));
            }
            // The list is rebuilt before the refresh because the grid callback reads it by index.
            // The grid then scrolls back to its first line.
            _gridResultList.Refresh(_SkillCardIDList.Count);
            _gridResultList.MoveToLineImmediately(0, UIGridReuse.LINE_PIVOT.CENTER);
        }
        else
        {
            _goResultCardList.SetActive(false);
            _goResultString.SetActive(true);
            UILabel lb = util.GetComponent<UILabel>(_goResultString);
            lb.text = string.Empty;
        }
        RefreshMixMileagePoint();
        ClearMixCardSlot();
    }

    /// <summary>
    /// Called by the grid for each row it shows. It builds a display-only card with seq -1 and
    /// limittime -1 from the ID at that index, and disables the item component.
    /// </summary>
    void OnGridItemActive_ResultCard(int index, GameObject go)
    {
        ITEM_skillcard_small_list item = util.GetOrAddComponent<ITEM_skillcard_small_list>(go);
        SkillCard card = SkillCard.Create(new USER_ITEM_SKILL() {seq = -1, iteminfo_skill_ID = _SkillCardIDList[index], limittime = -1});
        item.Initialize(card, -1, null, string.Empty);
        item.enabled = false;

        // UIDragScrollView lets a drag that starts on a result card scroll the list.
        util.GetOrAddComponent<UIDragScrollView>(go);
    }

    /// <summary>
    /// Empties every slot, then reapplies the recipe's requirement display. With no recipe
    /// selected, the slots are left plainly empty.
    /// </summary>
    public void ClearMixCardSlot()
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            _arrItemSkillCardSmallListMix[i].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, i);

            SetMixSlotSet(i);
        }
    }

    //마일리지 슬라이더
    public void RefreshMixMileagePoint()
    {
        int rewardIndex = -1;
        for (int i = 0; i < _mileageRewardIcon.Length; i++)
        {
            double setValue = ((double)DataManager.instance._skillcardMixMileageList[i].needMileagePoint / (double)_MAX_MILEAGE_VALUE);
            _mileageRewardIcon[i] = util.Find(_mixMileageBar.gameObject, "rewardList/ico_" + (i + 1)); //마일리지 보상아이콘 가져오기
            _mixMileageBar.value = (float)setValue;
            // ForceUpdate runs before the next line so that the thumb position it reads reflects
            // the value just set.
            _mixMileageBar.ForceUpdate();
            _mileageRewardIcon[i].transform.localPosition = _mixMileageBar.thumb.transform.localPosition;

            // rewardIndex keeps the last matching tier, which is the highest one reached when
            // thresholds ascend. If no tier is reached it stays -1 and every icon shows off.
            if (GameGlobal.Instance().WalletInfo.skillmix_mileage_value >= DataManager.instance._skillcardMixMileageList[i].needMileagePoint)
            {
                rewardIndex = i;
            }
        }

        for (int i = 0; i < _mileageRewardIcon.Length; i++)
        {
            util.Find(_mileageRewardIcon[i], "on").SetActive(rewardIndex == i);
            util.Find(_mileageRewardIcon[i], "off").SetActive(!(rewardIndex == i));
        }

        //현재값에 맞게 바 제일 뒤로 배치
        double mileagePoint = ((double)GameGlobal.Instance().WalletInfo.skillmix_mileage_value / (double)_MAX_MILEAGE_VALUE);
        // The final bar value is the wallet's share of the maximum, set after the icon loop moved
        // the bar around for layout.
        _mixMileageBar.value = (float)mileagePoint;
    }
    
    /// <summary>
    /// Restarts the gauge animation by name. Unity's string overload of StopCoroutine only stops
    /// coroutines started with the same string, so both calls must keep using the name.
    /// </summary>
    public void SetMileageEffect()
    {
        StopCoroutine("CoMixMileagePoint");
        StartCoroutine("CoMixMileagePoint");
    }

    /// <summary>
    /// Lays out and lights the tier icons the same way as RefreshMixMileagePoint. It then animates
    /// the bar from the previous wallet's mix mileage to the current one, one step per frame.
    /// </summary>
    public IEnumerator CoMixMileagePoint()
    {
            int rewardIndex = -1;
            for (int i = 0; i < _mileageRewardIcon.Length; i++)
            {
                double setValue = ((double)DataManager.instance._skillcardMixMileageList[i].needMileagePoint/ (double)_MAX_MILEAGE_VALUE);
                _mileageRewardIcon[i] = util.Find(_mixMileageBar.gameObject, "rewardList/ico_" + (i + 1)); //마일리지 보상아이콘 가져오기
                _mixMileageBar.value = (float)setValue;
                _mixMileageBar.ForceUpdate();
                _mileageRewardIcon[i].transform.localPosition = _mixMileageBar.thumb.transform.localPosition;

                if (GameGlobal.Instance().WalletInfo.skillmix_mileage_value >= DataManager.instance._skillcardMixMileageList[i].needMileagePoint)
                {
                    rewardIndex = i;
                }
            }

            for (int i = 0; i < _mileageRewardIcon.Length; i++)
            {
                util.Find(_mileageRewardIcon[i], "on").SetActive(rewardIndex == i);
                util.Find(_mileageRewardIcon[i], "off").SetActive(!(rewardIndex == i));
            }


            //마일리지 바 연출
            float beforeMileageValue = GameGlobal.Instance().PrevWalletInfo.skillmix_mileage_value;
            float currentMileageValue = GameGlobal.Instance().WalletInfo.skillmix_mileage_value;

            // Speed grows every frame, and because accel starts at 0 the first frame moves
            // nothing. At a steady 0.02 s frame the steps are 0, 0.25, 0.5 and 0.75 points and so
            // on, since accel rises by 0.5 per frame.
            float GUAGE_SPEED = 25.0f;
            float accel = 0.0f;
            float ACCEL_SPEED = 25.0f;

            // 날아오는 바.
            if (currentMileageValue < beforeMileageValue)
            {
                while (currentMileageValue < beforeMileageValue)
                {
                    beforeMileageValue -= Time.deltaTime * GUAGE_SPEED * accel;
                    accel += Time.deltaTime * ACCEL_SPEED;

                    UtilForNGUI.SetSliderValue(_mixMileageBar, beforeMileageValue, _MAX_MILEAGE_VALUE);
                    yield return null;
                }
                beforeMileageValue = currentMileageValue;
            }
            else if (beforeMileageValue < currentMileageValue)
            {
                // The loop ends on the first frame the animated value reaches or passes the
                // target, and the bar is then set to that animated value.
                while (beforeMileageValue < currentMileageValue)
                {
                    beforeMileageValue += Time.deltaTime * GUAGE_SPEED * accel;
                    accel += Time.deltaTime * ACCEL_SPEED;
                    UtilForNGUI.SetSliderValue(_mixMileageBar, beforeMileageValue, _MAX_MILEAGE_VALUE);
                    yield return null;
                }
            }

            // Also covers equal values: neither loop runs, and the bar is set straight to the
            // previous value.
            UtilForNGUI.SetSliderValue(_mixMileageBar, beforeMileageValue, _MAX_MILEAGE_VALUE);
    }

    /// <summary>
    /// Shows what the recipe asks of one slot: a fixed card ID, else a required grade passed along
    /// with the ID, else an empty slot marked with the recipe's min to max star range. With no
    /// recipe, the slot is just cleared.
    /// </summary>
    void SetMixSlotSet(int index)
    {
        if (_selectedProbInfo == null)
        {
            _arrItemSkillCardSmallListMix[index].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index);
            return;
        }

        if (_selectedProbInfo.slotSkillCardID[index] > 0)
        {
            _arrItemSkillCardSmallListMix[index].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index, 0, _selectedProbInfo.slotSkillCardID[index]);
        }
        else if (_selectedProbInfo.slotGrade[index] > 0)
        {
            _arrItemSkillCardSmallListMix[index].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index, _selectedProbInfo.slotGrade[index], _selectedProbInfo.slotSkillCardID[index]);
        }
        else
        {
            _arrItemSkillCardSmallListMix[index].Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index);
            _arrItemSkillCardSmallListMix[index].SetStarInfo(_selectedProbInfo.minGrade, _selectedProbInfo.maxGrade);
        }
    }

    /// <summary>
    /// Returns false only when no recipe is selected. Every other path returns true, whatever the
    /// slot's grade or card ID.
    /// </summary>
    public bool CheckSlotSkillCard(int index)
    {
        if (_selectedProbInfo == null)
        {
            return false;
        }

        //귀속,레전더리,레어
        if (_selectedProbInfo.slotGrade[index] > 1)
        {
            return true;
        }

        if (_selectedProbInfo.slotSkillCardID[index] > 0)
        {
            return true;
        }

        return true;
    }

    /// <summary>
    /// Looks for a slotted card with this seq across all six slots, skipping empty ones.
    /// ProcessCanDropMixSkill uses it to refuse the same card twice.
    /// </summary>
    public bool HasSkillCard(long cardSeq)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListMix[i];
            if (item._SkillCard == null)            
                continue;

            if (item._SkillCard.seq == cardSeq)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same search as HasSkillCard, but returns the matching slot item, or null when none holds the
    /// seq.
    /// </summary>
    public ITEM_skillcard_small_list GetSkillCardBySeq(long cardSeq)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListMix[i];
            if (item._SkillCard == null)
                continue;

            if (item._SkillCard.seq == cardSeq)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Indexes 6 and above give null. A negative index throws IndexOutOfRangeException from the
    /// array access.
    /// </summary>
    public ITEM_skillcard_small_list GetSkillCardBySlotIndex(int slotIndex)
    {
        if (slotIndex >= 6) 
            return null;

        return _arrItemSkillCardSmallListMix[slotIndex];
    }

    /// <summary>
    /// True when at least one slot is empty, which is the case ProcessCanSendMix blocks.
    /// </summary>
    public bool HasEmptySlot()
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            if (_arrItemSkillCardSmallListMix[i]._SkillCard == null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first empty slot whose rule the card meets, or -1. It reads _selectedProbInfo
    /// with no null check, so a recipe must be selected. The rules run in the same order as
    /// CanDropTarget: fixed card ID, then a grade above 1, then the recipe's level range.
    /// </summary>
    int GetEmptySlotIndex(SkillCard skillCard)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            if (_selectedProbInfo.slotSkillCardID[i] > 0)
            {
                if (_selectedProbInfo.slotSkillCardID[i] == skillCard.skillCardInfo.id
                    && _arrItemSkillCardSmallListMix[i]._SkillCard == null)
                    return i;
            }
            else if (_selectedProbInfo.slotGrade[i] > 1)
            {
                // Levels above 6 are clamped, so a level 7 card fits a grade 6 slot. A grade 1
                // slot skips this branch and falls to the range check.
                int nLevel = skillCard.skillCardInfo.level;
                if (nLevel >= 6)
                    nLevel = 6;

                if (_selectedProbInfo.slotGrade[i] == nLevel
                && _arrItemSkillCardSmallListMix[i]._SkillCard == null)
                    return i;
            }
            else if (_selectedProbInfo.minGrade <= skillCard.skillCardInfo.level
                && _selectedProbInfo.maxGrade >= skillCard.skillCardInfo.level
                && _arrItemSkillCardSmallListMix[i]._SkillCard == null)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Shows a toast and returns false while any slot is empty.
    /// </summary>
    bool ProcessCanSendMix()
    {
        if (HasEmptySlot())
        {
            PopupManager.ShowToastID("s_skill_mix_error1");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The test is level &gt;= star, so HasMoreThanStar(4) is already true for a level 4 card.
    /// </summary>
    bool HasMoreThanStar(int star)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            SkillCard skillCard = _arrItemSkillCardSmallListMix[i]._SkillCard;
            if (skillCard == null)
                continue;

            if (skillCard.skillCardInfo.level >= star)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when any slotted card has an enchant ability ID above 0.
    /// </summary>
    bool HasMoreThanEnchant()
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            SkillCard skillCard = _arrItemSkillCardSmallListMix[i]._SkillCard;
            if (skillCard == null)
                continue;

            if (skillCard.enchant_ability_id > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the wallet only for priced recipes and returns without sending if util.CheckWallet
    /// fails. Otherwise it sends the six slot seqs in slot order with the mix ID. Every slot must
    /// hold a card, as ProcessCanSendMix checked earlier, because an empty slot makes
    /// item._SkillCard.seq throw NullReferenceException.
    /// </summary>
    void SendMixSkillCard(int mixID)
    {
        if (_selectedProbInfo.sell_ItemType > 0) //가격욕구수치 있으면
        {
            if (!util.CheckWallet((Define.ITEM_TYPE)_selectedProbInfo.sell_ItemType, _selectedProbInfo.sell_value))
            {
                return;
            }
        }

        long[] seqs = new long[6];
        for (int i = 0; i < 6; ++i)
        {
            ITEM_skillcard_small_list item = GetSkillCardBySlotIndex(i);
            seqs[i] = item._SkillCard.seq;
        }

        NetworkProcess.Instance().Send_CG_MIX_SKILLCARD(seqs, mixID);
    }
    


    /// <summary>
    /// True only when all six slots are empty, the opposite test to HasEmptySlot.
    /// </summary>
    bool IsSlotEmpty()
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; i++)
        {
            ITEM_skillcard_small_list item = _arrItemSkillCardSmallListMix[i];
            if (item._SkillCard != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Places the card in the slot while keeping the slot's own index, plays the equip effect and
    /// asks the owner to re-sort.
    /// </summary>
    void SetMixSlot(int slotIndex, SkillCard skillCard)
    {
        ITEM_skillcard_small_list smallItem = GetSkillCardBySlotIndex(slotIndex);
        smallItem.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, skillCard, smallItem._SlotIndex);
        smallItem.PlayEquipEffect();
        _guiSkill.Sort();
    }

    /// <summary>
    /// Click path for a card in the large list. It finds the first slot the card fits and rejects
    /// equipped, already slotted or locked cards. It asks for confirmation before slotting a card
    /// whose breakthrough is 1.
    /// </summary>
    public void ProcessLargeItemClick(ITEM_skillcard_large_list largeItem)
    {
        int emptySlotIndex = GetEmptySlotIndex(largeItem._skillCard);
        // When no slot fits, it returns with no toast, while the drop path shows error5.
        if (emptySlotIndex == -1)
            return;

        if (!ProcessCanDropMixSkill(largeItem._skillCard))
            return;

        // The lambda captures the slot index found now, so the card goes to that slot even if the
        // popup is confirmed later.
        if (largeItem._skillCard.breakthrough == 1)
        {
            PopupManager.ShowPopupEx(
                new PopupInfo
                {
                    okAction = () =>
                    {
                        SetMixSlot(emptySlotIndex, largeItem._skillCard);
                    },
                    message = StringManager.Instance().GetString("s_skill_mix_select_SR"),
                    popupType = PopupManager.POPUPTYPE.OKCANCEL
                });
        }
        else
        {
            SetMixSlot(emptySlotIndex, largeItem._skillCard);
        }
    }

    /// <summary>
    /// Same flow as ProcessLargeItemClick, for cards from the simple list.
    /// </summary>
    public void ProcessSimpleItemClick(ITEM_skillcard_simple_list simpleItem)
    {
        int emptySlotIndex = GetEmptySlotIndex(simpleItem._skillCard);
        if (emptySlotIndex == -1)
            return;

        if (!ProcessCanDropMixSkill(simpleItem._skillCard))
            return;

        if (simpleItem._skillCard.breakthrough == 1)
        {
            PopupManager.ShowPopupEx(
                new PopupInfo
                {
                    okAction = () =>
                    {
                        SetMixSlot(emptySlotIndex, simpleItem._skillCard);
                    },
                    message = StringManager.Instance().GetString("s_skill_mix_select_SR"),
                    popupType = PopupManager.POPUPTYPE.OKCANCEL
                });
        }
        else
        {
            SetMixSlot(emptySlotIndex, simpleItem._skillCard);
        }
    }

    /// <summary>
    /// Clicking a slot empties it, restores the recipe's requirement display and re-sorts the
    /// owner's list.
    /// </summary>
    void OnItemClick(ITEM_skillcard_small_list item)
    {
        item.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, item._SlotIndex);
        SetMixSlotSet(item._SlotIndex);
        _guiSkill.Sort();
    }

    /// <summary>
    /// Checks, in order, that the card is not equipped, not already in a mix slot and not locked.
    /// The first failure shows its own toast.
    /// </summary>
    bool ProcessCanDropMixSkill(SkillCard skillCard)
    {
        if (_guiSkill._guiSkillEquip.HasSkillCard(skillCard.seq))
        {
            PopupManager.ShowToastID("s_skill_mix_error3");
            return false;
        }

        if (HasSkillCard(skillCard.seq))
        {
            PopupManager.ShowToastID("s_skill_mix_error4");
            return false;
        }

        if (skillCard.isLock)
        {
            PopupManager.ShowToastID("s_skill_mix_lock");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same slot rules as GetEmptySlotIndex, but for one given slot and without checking
    /// whether it is filled. A drop onto a filled slot therefore replaces its card.
    /// </summary>
    bool CanDropTarget(SkillCard skillCard, int slotIndex)
    {
        if (_selectedProbInfo.slotSkillCardID[slotIndex] > 0)
        {
            if (_selectedProbInfo.slotSkillCardID[slotIndex] == skillCard.skillCardInfo.id)
                return true;
        }
        else if (_selectedProbInfo.slotGrade[slotIndex] > 1)
        {
            int nLevel = skillCard.skillCardInfo.level;
            if (nLevel >= 6)
                    nLevel = 6;

            if (_selectedProbInfo.slotGrade[slotIndex] == nLevel)
                return true;
        }
        else if (_selectedProbInfo.minGrade <= skillCard.skillCardInfo.level
                && _selectedProbInfo.maxGrade >= skillCard.skillCardInfo.level)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Handles a drag that ends on targetItem, which may be null. Dragging a slot card anywhere
    /// except back onto itself empties that slot. Large or simple list cards are slotted only when
    /// dropped on a mix slot and when they pass both the card checks and the slot rule.
    /// </summary>
    public void OnSkillCardDrop(GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem)
    {
        if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX)
        {
            ITEM_skillcard_small_list srcItemSmall = srcItem as ITEM_skillcard_small_list;
            if (targetItem != null)
            {
                // Dropping a slot onto its own object leaves it unchanged.
                if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX &&
                    srcItem.gameObject.GetHashCode() == targetItem.gameObject.GetHashCode())
                    return;
            }

            srcItemSmall.Initialize(GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, srcItem._SlotIndex);
            _guiSkill.Sort();
        }
        else if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_LARGE)
        {
            ITEM_skillcard_large_list srcItemLarge = srcItem as ITEM_skillcard_large_list;
            if (targetItem == null)
                return;

            if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX)
            {
                if (ProcessCanDropMixSkill(srcItemLarge._skillCard))
                {
                    ITEM_skillcard_small_list targetItemSmall = targetItem as ITEM_skillcard_small_list;
                    // The card checks run before the slot rule, so an equipped or locked card gets
                    // its own toast rather than error5.
                    if (!CanDropTarget(srcItemLarge._skillCard, targetItemSmall._SlotIndex))
                    {
                        PopupManager.ShowToastID("s_skill_mix_error5");
                        return;
                    }

                    if (srcItemLarge._skillCard.breakthrough == 1)
                    {
                        PopupManager.ShowPopupEx(
                            new PopupInfo
                            {
                                okAction = () =>
                                {
                                    SetMixSlot(targetItemSmall._SlotIndex, srcItemLarge._skillCard);
                                },
                                message = StringManager.Instance().GetString("s_skill_mix_select_SR"),
                                popupType = PopupManager.POPUPTYPE.OKCANCEL
                            });
                    }
                    else
                    {
                        SetMixSlot(targetItemSmall._SlotIndex, srcItemLarge._skillCard);
                    }
                }
            }
        }
        else if (srcItem._Type == GUIGodDragDropItem.Type.SKILL_SIMPLE)
        {
            ITEM_skillcard_simple_list srcSimpleItem = srcItem as ITEM_skillcard_simple_list;
            if (targetItem == null)
                return;

            if (targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX)
            {
                if (ProcessCanDropMixSkill(srcSimpleItem._skillCard))
                {
                    ITEM_skillcard_small_list targetItemSmall = targetItem as ITEM_skillcard_small_list;
                    if (!CanDropTarget(srcSimpleItem._skillCard, targetItemSmall._SlotIndex))
                    {
                        PopupManager.ShowToastID("s_skill_mix_error5");
                        return;
                    }                 

                    if (srcSimpleItem._skillCard.breakthrough == 1)
                    {
                        PopupManager.ShowPopupEx(
                            new PopupInfo
                            {
                                okAction = () =>
                                {
                                    SetMixSlot(targetItemSmall._SlotIndex, srcSimpleItem._skillCard);
                                },
                                message = StringManager.Instance().GetString("s_skill_mix_select_SR"),
                                popupType = PopupManager.POPUPTYPE.OKCANCEL
                            });
                    }
                    else
                    {
                        SetMixSlot(targetItemSmall._SlotIndex, srcSimpleItem._skillCard);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills only empty slots, leaving the choice of card to the owner, then re-sorts once after
    /// all slots.
    /// </summary>
    void OnButton_btn_AutoSelect(GameObject go)
    {
        for (int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i)
        {
            if (_arrItemSkillCardSmallListMix[i]._SkillCard != null)
                continue;

            _guiSkill.SetAutoAddCard(i, _arrItemSkillCardSmallListMix[i]);           
        }
        _guiSkill.Sort();
    }

    /// <summary>
    /// Blocks while a slot is empty, then picks one warning text: enchanted cards first, then any
    /// card of level 4 or above, else the default text. OK leads to CheckMileagePoint, then
    /// CheckMixMileagePoint, then SendMixSkillCard.
    /// </summary>
    void OnButton_btn_ConfirmMix(GameObject goBtn)
    {
        if (!ProcessCanSendMix())
            return;

        string strText;

        if (HasMoreThanEnchant())
        {
            strText = StringManager.Instance().GetString("Skill_Enchant_MixAlert");
        }
        else if (HasMoreThanStar(4))
        {
            strText = StringManager.Instance().GetSpecialString("SKILL_MIX_CONFIRM_4STAR",4);
        }
        else
        {
            strText = StringManager.Instance().GetString("s1944");
        }

        PopupManager.ShowPopupEx(
            new PopupInfo
            {
                okAction = () =>
                {
                    CheckMileagePoint();
                },
                message = strText,
                popupType = PopupManager.POPUPTYPE.OKCANCEL
            });
    }

    //마일리지 확인
    private void CheckMileagePoint()
    {
        SKILLCARD_MIX_PROB_INFO info = _selectedProbInfo;
        if (GameGlobal.Instance().WalletInfo.mileage_value + info.mileage_value > DataManager.instance._globalDataList[10].value)
        {
            string text = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");
            PopupManager.ShowPopupEx(
                new PopupInfo
                {
                    okAction = () =>
                    {
                        CheckMixMileagePoint();
                    },
                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                    message = text,
                });
        }
        else
        {
            CheckMixMileagePoint();
        }
    }

    /// <summary>
    /// Same check for mix mileage against the gauge maximum. A wallet of 900 plus a recipe's 200
    /// against 1000 gives 1100, so the warning shows; exactly reaching 1000 goes straight to
    /// SendMixSkillCard.
    /// </summary>
    private void CheckMixMileagePoint()
    {
        SKILLCARD_MIX_PROB_INFO info = _selectedProbInfo;
        if (GameGlobal.Instance().WalletInfo.skillmix_mileage_value + info.mixMileagePoint > DataManager.instance._globalDataList[14].value)
        {
            string text = StringManager.Instance().GetString("OVER_MIX_MILEAGE_POINT_WARN");
            PopupManager.ShowPopupEx(
                new PopupInfo
                {
                    okAction = () =>
                    {
                        // The recipe is read when OK is pressed, not when the popup opened.
                        SendMixSkillCard(_selectedProbInfo.skillCardMixID);
                    },
                    popupType = PopupManager.POPUPTYPE.OKCANCEL,
                    message = text,
                });
        }
        else
        {
            SendMixSkillCard(_selectedProbInfo.skillCardMixID);
        }
    }

    /// <summary>
    /// Clears the recipe first so ClearMixCardSlot leaves plain empty slots. It then sets the owner
    /// back to the mix list state and swaps screens.
    /// </summary>
    void OnButton_BackBtn(GameObject btn)
    {
        selectedProbInfo__ = null;

        ClearMixCardSlot();

        _guiSkill.SetState(GUIskill.SKILL_STATE.MIX_LIST);
        _guiSkill._guiSkillMixList.Show();
        Hide();
    }

    /// <summary>
    /// Passes the result ID list itself, not a copy, so a later SetInfo that clears and refills it
    /// changes the list the popup holds.
    /// </summary>
    void OnButton_MixMore(GameObject go)
    {
        POPUP_skillcard_popup_mix_more.MixMoreArg arg = new POPUP_skillcard_popup_mix_more.MixMoreArg();
        arg._lstSkillCard = _SkillCardIDList;
        arg.descStr = "s3133";

        PopupManager.ShowPopupEx(
            new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.SKILLCARD_MIX_MORE,
                arg = arg
            });
    }

    /// <summary>
    /// Keeps both the popup info and the popup object returned by ShowPopupEx in public fields,
    /// replacing those from any earlier press.
    /// </summary>
    void OnButton_MixMileage_Reward(GameObject go)
    {
        _mixMileageRewardPopup = new PopupInfo();
        _mixMileageRewardPopup.popupType = PopupManager.POPUPTYPE.SKILLCARD_MIX_MILEAGE;
        _goMixMileageRewardPopup = PopupManager.ShowPopupEx(_mixMileageRewardPopup);
    }
}
