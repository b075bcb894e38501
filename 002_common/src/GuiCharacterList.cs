/*
 * Maintains a character list panel. It fills _LstCharacter from the inventory, skipping any
 * sequence number in the exclusion set, and sorts it by recency or by grade. A reusable grid shows
 * the list, and its OnGridItemActive callback binds each visible cell to a character, choosing the
 * cell's look from the owning GUIcharacter's current state. A second grid lists the characters
 * picked as enchant feed, rebuilt from the equip panel's feed dictionary. Initialize must run
 * first because it finds the child objects and sets up both grids. LoadCharacterList and then Sort
 * must run before the main grid shows anything useful, since the refresh methods only hand the
 * grid the current list count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GUICharacterList : MonoBehaviour
{
    /// <summary>
    /// Sequence numbers that LoadCharacterList leaves out. Entries stay in effect until
    /// ClearExceptSeq empties the set.
    /// </summary>
    private HashSet<long> _hsExceptSeq = new HashSet<Int64>();
    /// <summary>
    /// Backs the main grid, where cell index i shows element i. After any change the grid needs a
    /// Refresh or ResetPosition with the new count, or visible cells keep showing old entries.
    /// </summary>
    public List<Character> _LstCharacter = new List<Character>();

    private GUIcharacter _guiCharacter;

    public UIGridReuse _GridReuse;
    public UIGridReuse _GridReuseEnchantConfirm; 

    /// <summary>
    /// Feed characters shown in the confirm grid. RefreshEnchantConfirm rebuilds this from the
    /// equip panel's feed dictionary.
    /// </summary>
    public List<Character> _LstCharacterEnchantConfirm = new List<Character>();

    /// <summary>
    /// Sort modes. NONE is the starting value, and Sort treats it as grade descending. The INC or
    /// DEC suffix picks the direction and the arrow sprite.
    /// </summary>
    enum SORT_STATE
    {
        NONE = 0,
        NEW_INC,
        NEW_DEC,
        GRADE_INC,
        GRADE_DEC,
    };

    /// <summary>
    /// One sort tab. Its "on" child marks the active tab, and its arrow sprite shows the sort
    /// direction.
    /// </summary>
    class SortButton
    {
        public GameObject _go;
        public GameObject _GoOn;
        public UISprite _spArrow;

        public void Init(GameObject go)
        {
            _go = go;
            _GoOn = util.Find(go, "on", false);
            _spArrow = util.GetComponent<UISprite>(go, "arrow_updown", false);
        }

        public void SetEnable(bool flag)
        {
            _GoOn.SetActive(flag);
        }

        public void SetArrowUp(bool flag)
        {
            if (flag)
                _spArrow.spriteName = "Skill_sort_up";
            else
                _spArrow.spriteName = "Skill_sort_down";
        }
    }

    SortButton _sortBtnNew = new SortButton();
    SortButton _sortBtnGrade = new SortButton();
    /// <summary>
    /// Starts as NONE, the enum's zero value, until a sort method records a mode.
    /// </summary>
    private SORT_STATE _sortState;
    private GameObject _goBtnBook;
    private GameObject _goBtnEnchantFeedSelect;
    private GameObject _goHiddenCardAlert;
    public GameObject _goBtnLockOn;
    public GameObject _goBtnLockOff;
   
    /// <summary>
    /// Looks up child objects by path and wires their click handlers. The grids and buttons are
    /// null until this runs.
    /// </summary>
    void InitComponent()
    {
        GameObject go = util.Find(gameObject, "ScrollView/ScrollView/Grid");
        _GridReuse = util.GetOrAddComponent<UIGridReuse>(go);
        _GridReuseEnchantConfirm = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/ScrollViewEnchantConfirm/Grid"));

        _sortBtnNew.Init(util.Find(gameObject, "tab/btn_recent"));

        go = util.Find(gameObject, "tab/btn_recent");
        _sortBtnNew.Init(go);
        UIEventListener.Get(go).onClick = OnButton_btn_new;

        go = util.Find(gameObject, "tab/btn_level");
        _sortBtnGrade.Init(go);
        UIEventListener.Get(go).onClick = OnButton_btn_grade;

        _goBtnBook = util.Find(gameObject, "btn_book");
        UIEventListener.Get(_goBtnBook).onClick = OnButton_btn_book;
        _goHiddenCardAlert = util.Find(_goBtnBook, "hiddencard_alert");

        _goBtnEnchantFeedSelect = util.Find(gameObject, "btn_enchant_feed_select");
        UIEventListener.Get(_goBtnEnchantFeedSelect).onClick = OnButton_btn_enchat_feed_select;


        _goBtnLockOn = util.Find(gameObject, "tab/btn_lock/on");
        _goBtnLockOff = util.Find(gameObject, "tab/btn_lock/off");
        UIEventListener.Get(util.Find(gameObject, "tab/btn_lock")).onClick = OnButton_btn_lock;
    }

    /// <summary>
    /// The owner is stored before the grids are set up because the grid callbacks query its state.
    /// Both grids use the same cell prefab and start at zero items until a list is loaded.
    /// </summary>
    public void Initialize(GUIcharacter guiCharacter)
    {
        _guiCharacter = guiCharacter;


        InitComponent();

        _GridReuse._Prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        _GridReuse.Initialize(OnGridItemActive, true);
        _GridReuse.ResetPosition(0);

        _GridReuseEnchantConfirm._Prefab = ResourceManager.Load("Prefab/CHARACTER_SMALL_LIST") as GameObject;
        _GridReuseEnchantConfirm.Initialize(OnEnchantConfirmGridItemActive, false);
        _GridReuseEnchantConfirm.ResetPosition(0);

    }

    /// <summary>
    /// Adding a sequence number that is already in the set does nothing.
    /// </summary>
    public void AddExceptSeq(long seq)
    {
        if(_hsExceptSeq.Contains(seq))
        {
            return;
        }

        _hsExceptSeq.Add(seq);
    }

    public void ClearExceptSeq()
    {
        _hsExceptSeq.Clear();
    }

    /// <summary>
    /// Excludes every locked inventory character from the next LoadCharacterList. Unlocked
    /// characters added earlier stay excluded.
    /// </summary>
    public void AddExceptSeqIfLocked()
    {
        foreach(var pair in GameGlobal.Instance().Inventory._characterList)
        {
            if(false == pair.Value.isLock)
            {
                continue;
            }
            AddExceptSeq(pair.Value.seq);
        }
    }


    /// <summary>
    /// Clears scroll momentum and disables any SpringPanel so an ongoing scroll or spring motion
    /// does not keep moving the view once the grid is rebuilt. It then refreshes the panel and
    /// rebuilds the grid through ResetPosition with the current count.
    /// </summary>
    public void RefreshCharacterList()
    {
        UIScrollView scrollbar = _GridReuse._ScrollView;
        scrollbar.currentMomentum = Vector3.zero;

        SpringPanel sp = scrollbar.transform.GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        UIPanel panel = _GridReuse._ScrollView.panel;
        if (panel != null)
        {
            panel.Refresh();
        }
  
        _GridReuse.ResetPosition(_LstCharacter.Count);
    }

    /// <summary>
    /// On the first call after creation the grid is built with ResetPosition. Later calls use
    /// Refresh, which rebinds the cells with the new count. _firstLoad becomes false after either
    /// branch.
    /// </summary>
    public void RefreshCharacterNoMove()
    {
        if(_firstLoad == false)
        {
            _GridReuse.Refresh(_LstCharacter.Count);
        }
        else
        {
            _GridReuse.ResetPosition(_LstCharacter.Count);
        }

        _firstLoad = false;
    }

    /// <summary>
    /// The index must already exist in the list. The character is replaced in place, so the count
    /// is unchanged.
    /// </summary>
    public void SetCharacter(int index, Character character)
    {
        _LstCharacter[index] = character;
        _GridReuse.Refresh(_LstCharacter.Count);
    }

    public void AddCharacter(Character character)
    {
        _LstCharacter.Add(character);

        UIPanel panel = _GridReuse._ScrollView.panel;
        if (panel != null)
        {
            panel.Refresh();
        }
        _GridReuse.Refresh(_LstCharacter.Count);
    }

    public void RemoveCharacter(int listIndex)
    {
        // listIndex must be a valid index, otherwise List.RemoveAt throws
        // ArgumentOutOfRangeException.
        UIPanel panel = _GridReuse._ScrollView.panel;

        _LstCharacter.RemoveAt(listIndex);

        if (panel != null)
        {
            panel.Refresh();
        }

        _GridReuse.Refresh(_LstCharacter.Count);
    }

    /// <summary>
    /// The grid is not told about the smaller count, so the caller must refresh it later.
    /// </summary>
    public void RemoveCharacterNoRefresh(int listIndex)
    {
        _LstCharacter.RemoveAt(listIndex);
    }

    /// <summary>
    /// Rebuilds the list in inventory iteration order. It neither sorts nor refreshes the grid, so
    /// Sort is the usual next call.
    /// </summary>
    public void LoadCharacterList()
    {
        _LstCharacter.Clear();
        foreach (var pair in GameGlobal.Instance().Inventory._characterList)
        {
            if (_hsExceptSeq.Contains(pair.Value.seq))
            {
                continue;
            }
            _LstCharacter.Add(pair.Value);
        }
    }

    public void SetHiddenCardAlert()
    {
        // The alert shows only when the stored value equals 1. A missing key reads as 0, which
        // hides it.
        _goHiddenCardAlert.SetActive(PlayerPrefs.GetInt(PlayerPrefsKey.CHARACTER_HIDDEN_CARD_OPEN, 0) == 1);
    }
    
    /// <summary>
    /// Grid callback for a cell bound to list index `index`. It first turns the pivot on and the
    /// upgrade effect off, undoing what the enchant effect may have left on this cell. The state is
    /// then chosen in priority order: EQUIP for the equipped character in any panel state; SELECT
    /// for characters already in the feed dictionary during feed selection; NORMAL otherwise.
    /// </summary>
    void OnGridItemActive(int index, GameObject itm_object)
    {
        util.Find(itm_object, "pivot").SetActive(true);
        util.Find(itm_object, "effectPivot/eff_upgrade_1").SetActive(false);

        ITEM_character_small_list item = util.GetOrAddComponent<ITEM_character_small_list>(itm_object);
        Character character = GetCharacterByIndex(index);
        item.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, character, index);
        item._UsePressToDrag = true;
        item.SetClickCb(OnItemClick);
        item.ClearDropPossibleType();
        // The cell accepts these four drop target types.
        item.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_LARGE);
        item.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_SMALL_MIX);
        item.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_SMALL_SELL);
        item.RegisterDropPossibleType(GUIGodDragDropItem.Type.CHARACTER_LARGE_SELL);
        item._DeltaWeightX = 2.7f;

        if (GameGlobal.Instance().EquipInfo.character.seq == character.seq )
        {
            item.SetState(ITEM_character_small_list.State.EQUIP);
        }
        else if (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED )
        {
            if (_guiCharacter._guiCharacterEquip._dicEnchantFeed.ContainsKey(item._Character.seq))
            {
                item.SetState(ITEM_character_small_list.State.SELECT);
            }
            else
            {
                item.SetState(ITEM_character_small_list.State.NORMAL);
            }
        }
        else
        {
            item.SetState(ITEM_character_small_list.State.NORMAL);
        }

        item.SetEvolve(CanEvolve(item._Character));

        // SetLockMessage gets whether the panel is in lock-edit state and whether this character
        // is currently unlocked.
        bool bLock = _guiCharacter.GetState() == GUIcharacter.State.EQUIP_LOCK;
        item.SetLockMessage( bLock, !item._Character.isLock);
    }

    /// <summary>
    /// Returns true only when every check passes: smelt_flag is nonzero, the owner is in one of
    /// three enchant states, the level has reached MaxLevel for the grade, the grade is below
    /// MaxGrade, and max_enchant is greater than the current grade. For example, with the other
    /// checks passing, grade 3 and max_enchant 3 gives false, while max_enchant 4 gives true.
    /// </summary>
    bool CanEvolve(Character character)
    {
        if(character.charaterInfo.smelt_flag == 0)
        {
            return false;
        }

        bool bSelectableState = (_guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_TARGET || _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED || _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM);
        if(bSelectableState == false)
        {
            return false;
        }

        bool bMax = character._level >= Character.MaxLevel(character.grade);
        if(bMax == false)
        {
            return false;
        }

        if (((int)character.grade) >= (int)Character.MaxGrade())
        {
            return false;
        }
        
        int targetGrade = ((int)character.grade);

        if (character.charaterInfo.max_enchant <= targetGrade) 
            return false;


        return true;
    }
    
    /// <summary>
    /// Remembers the clicked cell, then lets the owner handle the click.
    /// </summary>
    void OnItemClick(ITEM_character_small_list item)
    {
        _lastClickItem = item;
        _guiCharacter.OnItemClick( item);
    }
    
    /// <summary>
    /// Returns null instead of throwing when index is at or past the end of the list. Negative
    /// indexes are not checked.
    /// </summary>
    public Character GetCharacterByIndex(int index)
    {
        if(_LstCharacter.Count <= index )
        {
            return null;
        }
        return _LstCharacter[index];
    }

    /// <summary>
    /// Binds a confirm-grid cell. It has no press-to-drag and no drop targets, a click toggles feed
    /// membership, and its final state is SELECT.
    /// </summary>
    void OnEnchantConfirmGridItemActive(int index, GameObject go)
    {
        util.Find(go, "pivot").SetActive(true);
        util.Find(go, "effectPivot/eff_upgrade_1").SetActive(false);

        ITEM_character_small_list item = util.GetOrAddComponent<ITEM_character_small_list>(go);
        Character character = _LstCharacterEnchantConfirm[index];
        item.Initialize(GUIGodDragDropItem.Type.CHARACTER_SMALL_ALL, character, index);
        item._UsePressToDrag = false;
        item.SetClickCb(OnEnchantConfirmGridItemClick);
        item.ClearDropPossibleType();

        item.SetState(ITEM_character_small_list.State.NORMAL);
        item.SetState(ITEM_character_small_list.State.SELECT);
    }

    void OnEnchantConfirmGridItemClick(ITEM_character_small_list item)
    {
        // Adds or removes the character as feed. If this removes the last feed, the dictionary is
        // empty and the panel goes back to feed selection, just as the feed-select button does.
        _guiCharacter._guiCharacterEquip.AddOrRemoveEnchantFeed(item._Character);

        if(_guiCharacter._guiCharacterEquip._dicEnchantFeed.Count == 0)
        {
            OnButton_btn_enchat_feed_select(null);
        }
    }

    /// <summary>
    /// Orders feed by grade descending, then experience descending, then iteminfo_char_ID
    /// ascending. For example, two grade-5 characters with exp 100 and 300 list the 300 one first.
    /// The grid is refreshed, not reset.
    /// </summary>
    public void RefreshEnchantConfirm()
    {
        _LstCharacterEnchantConfirm.Clear();
        foreach (var pair in _guiCharacter._guiCharacterEquip._dicEnchantFeed)
        {
            _LstCharacterEnchantConfirm.Add(pair.Value);
        }

        _LstCharacterEnchantConfirm.Sort((Character lhs, Character rhs) => 
        {
            int compareResult = lhs.grade.CompareTo(rhs.grade);
            if (compareResult != 0)
                return -compareResult;

            compareResult = lhs._exp.CompareTo(rhs._exp);
            if (compareResult != 0)
                return -compareResult;

            compareResult = lhs.iteminfo_char_ID.CompareTo(rhs.iteminfo_char_ID);
            return compareResult;
        });

        _GridReuseEnchantConfirm.Refresh(_LstCharacterEnchantConfirm.Count);
    }

    // 실제 서버에서 증강 하지 않으며 연출을 위한 흉내만 낸다.
    public IEnumerator CoShowEnchantEffect()
    {
        // Reads the per-cell delay from the owner's key-value table before the loop starts.
        float effectDelay = _guiCharacter._kv.AsFloat("enchant_small_item_delay");

        // Only the cells the confirm grid currently binds, _startIndex through _endIndex
        // inclusive, get the effect. One cell starts every effectDelay seconds, and each hides its
        // pivot 0.8 seconds after it starts.
        for (int i = _GridReuseEnchantConfirm._startIndex; i <= _GridReuseEnchantConfirm._endIndex; i++)
        {
            ITEM_character_small_list item = _GridReuseEnchantConfirm.GetItemByIndex<ITEM_character_small_list>(i);
            util.Find(item.gameObject, "effectPivot/eff_upgrade_1").SetActive(true);
            StartCoroutine( CoWaitAndActiveFalseItem(item.gameObject)) ;
            yield return new WaitForSeconds(effectDelay);
        }

        // Waiting here means a caller that yields on this coroutine resumes only after the result
        // delay as well.
        yield return new WaitForSeconds(_guiCharacter._kv.AsFloat("enchant_result_delay")) ;
    }

    /// <summary>
    /// Hides the cell's pivot after a fixed 0.8 seconds. The grid bind callbacks turn the pivot
    /// back on when the cell is bound again.
    /// </summary>
    IEnumerator CoWaitAndActiveFalseItem(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        util.Find(go, "pivot").SetActive(false);
    }

    public void Show()
    {
        // Only one of the two grids is active at a time. The main grid, its scrollbar, the book
        // button and the sort tabs show outside the confirm state. The confirm grid, its scrollbar
        // and the feed-select button show only in that state. The lock tab is left as it is.
        bool bEnchantConfirm = _guiCharacter.GetState() == GUIcharacter.State.ENCHANT_SELECT_FEED_CONFIRM;

        _GridReuse._ScrollView.gameObject.SetActive(!bEnchantConfirm);
        _GridReuse._ScrollView.verticalScrollBar.gameObject.SetActive(!bEnchantConfirm);
        _goBtnBook.SetActive(!bEnchantConfirm);
        _sortBtnGrade._go.SetActive(!bEnchantConfirm);
        _sortBtnNew._go.SetActive(!bEnchantConfirm);


        _GridReuseEnchantConfirm._ScrollView.gameObject.SetActive(bEnchantConfirm);
        _GridReuseEnchantConfirm._ScrollView.verticalScrollBar.gameObject.SetActive(bEnchantConfirm);
        _goBtnEnchantFeedSelect.SetActive(bEnchantConfirm);
    }

    public void OnButton_btn_enchat_feed_select(GameObject go)
    {
        // The state is set before Show and Sort run, because Show reads it and the sort comparers
        // read it to push selected feed characters down. Sort(false) keeps the scroll position
        // once the grid has loaded.
        _guiCharacter.SetState(GUIcharacter.State.ENCHANT_SELECT_FEED);
        _guiCharacter._guiCharacterEquip.BackToState_ENCHANT_SELECT_FEED();

        Show();
        Sort(false);
    }


    /// <summary>
    /// Reapplies the last sort mode. NONE falls back to grade descending, and SortByGrade records
    /// that mode. With move true the grid is rebuilt through RefreshCharacterList, otherwise
    /// through RefreshCharacterNoMove.
    /// </summary>
    public void Sort(bool move = true)
    {
        if (_sortState == SORT_STATE.GRADE_DEC || _sortState == SORT_STATE.GRADE_INC)
        {
            SortByGrade(_sortState);
        }
        else if (_sortState == SORT_STATE.NEW_DEC || _sortState == SORT_STATE.NEW_INC)
        {
            SortByNew(_sortState);
        }
        else
        {
            SortByGrade(SORT_STATE.GRADE_DEC);
        }

        if (move)
        {
            RefreshCharacterList();
        }
        else
        {
            RefreshCharacterNoMove();
        }
    }

    /// <summary>
    /// Newest first, meaning highest seq first, then the grid is rebuilt.
    /// </summary>
    public void SortByTutorial()
    {
        SortByNew(SORT_STATE.NEW_DEC);
        RefreshCharacterList();
    }

    /// <summary>
    /// The owner state is read once before sorting, so every comparison uses the same state.
    /// Comparison order: the equipped character first; then, during feed selection, unselected
    /// characters before selected ones; then seq, ascending for NEW_INC and descending otherwise.
    /// For example, if seq 5 is equipped and the others are 7 and 9, NEW_DEC gives 5, 9, 7.
    /// </summary>
    void SortByNew(SORT_STATE sortState)
    {
        _sortState = sortState;
        _sortBtnGrade.SetEnable(false);
        _sortBtnNew.SetEnable(true);
        _sortBtnNew.SetArrowUp(_sortState == SORT_STATE.NEW_INC);

        GUIcharacter.State state = _guiCharacter.GetState();
        _LstCharacter.Sort((Character lhs, Character rhs) =>
        {
            bool bLeftEquip = lhs.seq == GameGlobal.Instance().EquipInfo.character.seq;
            bool bRightEquip = rhs.seq == GameGlobal.Instance().EquipInfo.character.seq;

            if (bLeftEquip != bRightEquip)
            {
                return bRightEquip ? 1 : -1;
            }
            
            if (state == GUIcharacter.State.ENCHANT_SELECT_FEED)
            {
                bool bLeftSelect = _guiCharacter._guiCharacterEquip._dicEnchantFeed.ContainsKey(lhs.seq);
                bool bRightSelect = _guiCharacter._guiCharacterEquip._dicEnchantFeed.ContainsKey(rhs.seq);

                if (bLeftSelect != bRightSelect)
                {
                    return bRightSelect ? -1 : 1;
                }
            }

            int compareResult = lhs.seq.CompareTo(rhs.seq);
            if (compareResult != 0)
            {           
                if (_sortState == SORT_STATE.NEW_INC)
                    return compareResult;
                return -compareResult;
            }
            return compareResult;
        });
    }

    /// <summary>
    /// Comparison order: the equipped character first; during feed selection, unselected before
    /// selected; then grade, the plus flag, exp, iteminfo_char_ID and seq. Each of these follows
    /// the chosen direction, ascending for GRADE_INC and descending for GRADE_DEC.
    /// </summary>
    void SortByGrade(SORT_STATE sortState)
    {
        _sortState = sortState;
        _sortBtnGrade.SetEnable(true);
        _sortBtnNew.SetEnable(false);
        _sortBtnGrade.SetArrowUp(_sortState == SORT_STATE.GRADE_INC);

        GUIcharacter.State state = _guiCharacter.GetState();
        _LstCharacter.Sort((Character lhs, Character rhs) =>
        {
            bool bLeftEquip = lhs.seq == GameGlobal.Instance().EquipInfo.character.seq;
            bool bRightEquip = rhs.seq == GameGlobal.Instance().EquipInfo.character.seq;

            if (bLeftEquip != bRightEquip)
            {
                return bRightEquip ? 1 : -1;
            }

            if (state == GUIcharacter.State.ENCHANT_SELECT_FEED )
            {
                bool bLeftSelect = _guiCharacter._guiCharacterEquip._dicEnchantFeed.ContainsKey(lhs.seq);
                bool bRightSelect = _guiCharacter._guiCharacterEquip._dicEnchantFeed.ContainsKey(rhs.seq);

                if (bLeftSelect != bRightSelect)
                {
                    return bRightSelect ? -1 : 1;
                }
            }

            int compareResult = lhs.grade.CompareTo(rhs.grade);
            if (compareResult != 0)
            {
                if (_sortState == SORT_STATE.GRADE_INC)
                    return compareResult;
                return -compareResult;
            }

            // 증강된 캐릭터가 위에
            {
                // In GRADE_INC order the plus flag is reversed, so characters without it come
                // first.
                bool bLeftPlus = lhs._isPlus;
                bool bRightPlus = rhs._isPlus;

                if (bLeftPlus != bRightPlus)
                {
                    if (_sortState == SORT_STATE.GRADE_DEC)
                        return bRightPlus ? 1 : -1;
                    return bRightPlus ? -1 : 1;
                }
            }

            // 경험치가 높은, 경험치 순서대로
            compareResult = lhs._exp.CompareTo(rhs._exp);
            // With equal grade and plus flag, GRADE_DEC puts higher exp first.
            if (compareResult != 0)
            {
                if (_sortState == SORT_STATE.GRADE_INC)
                    return compareResult;
                return -compareResult;
            }


            compareResult = lhs.iteminfo_char_ID.CompareTo(rhs.iteminfo_char_ID);
            if (compareResult != 0)
            {
                if (_sortState == SORT_STATE.GRADE_INC)
                    return compareResult;
                return -compareResult;
            }


            // 게임에서 캐릭터 아이템을 생성하면 seq의 순서대로 생성하므로 시간순으로 생각해도 무방하다.
            compareResult = lhs.seq.CompareTo(rhs.seq);
            if (compareResult != 0)
            {
                if (_sortState == SORT_STATE.GRADE_INC)
                    return compareResult;
                return -compareResult;
            }

            return compareResult;
        });
    }

    /// <summary>
    /// Toggles direction. From NEW_INC it goes to NEW_DEC, and from any other mode, grade modes
    /// included, it goes to NEW_INC. The scroll position is kept.
    /// </summary>
    void OnButton_btn_new(GameObject goBtn)
    {
        SORT_STATE state = (_sortState == SORT_STATE.NEW_INC) ? SORT_STATE.NEW_DEC : SORT_STATE.NEW_INC;
        SortByNew(state);
        RefreshCharacterNoMove();
    }


    /// <summary>
    /// From GRADE_INC it goes to GRADE_DEC, and from any other mode to GRADE_INC. The scroll
    /// position is kept.
    /// </summary>
    public void OnButton_btn_grade(GameObject goBtn)
    {
        SORT_STATE state = (_sortState == SORT_STATE.GRADE_INC) ? SORT_STATE.GRADE_DEC : SORT_STATE.GRADE_INC;
        SortByGrade(state);
        RefreshCharacterNoMove();
    }

    void OnButton_btn_book(GameObject btnobj)
    {
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.CHARACTER_BOOK,
        });
    }

    /// <summary>
    /// Affects only the main grid's scroll view. The confirm grid is untouched.
    /// </summary>
    public void SetScrollEnable(bool flag)
    {
        _GridReuse._ScrollView.enabled = flag;
    }

    /// <summary>
    /// Switches the owner between EQUIP_LOCK and EQUIP. Any state other than EQUIP_LOCK goes to
    /// EQUIP_LOCK. This handler does not refresh the grid itself.
    /// </summary>
    void OnButton_btn_lock(GameObject go)
    {
        if(_guiCharacter.GetState() == GUIcharacter.State.EQUIP_LOCK)
        {
            _guiCharacter.SetState(GUIcharacter.State.EQUIP);
        }
        else
        {
            _guiCharacter.SetState(GUIcharacter.State.EQUIP_LOCK);
        }
    }

    /// <summary>
    /// Component of the last main-grid cell clicked, set in OnItemClick. Nothing in this class
    /// clears it.
    /// </summary>
    public ITEM_character_small_list _lastClickItem;

    /// <summary>
    /// True until the first RefreshCharacterNoMove call.
    /// </summary>
    bool _firstLoad = true;

    public void OnReceive_GC_LOCK_USER_ITEM_CHARACTER(P_GC_LOCK_USER_ITEM_CHARACTER packet)
    {
        // Finds the list entry whose seq matches the packet's item sequence.
        int listIndex = _LstCharacter.FindIndex((Character x) => 
        { 
            return x.seq == packet.userItemSeq; 
        });

        // Nothing happens if the character is not in the list, for example because it was
        // excluded.
        if(listIndex == -1)
        {
            return;
        }

        // A null result means no cell is currently bound to that index, so no animation plays.
        ITEM_character_small_list target = _GridReuse.GetItemByIndex<ITEM_character_small_list>(listIndex);
        if(target == null)
        {
            return;
        }

        // Only the lock animation plays here. The character's isLock value is not changed by this
        // method.
        target.PlayLockAni(packet.isLock);
    }
}
