/*
 * Shows one selected skill-card mix recipe: six input slots, the result it can produce, and the
 * price or free mix button. The owning skill screen calls Create, then Initialize, then SetInfo
 * with a recipe; SetInfo redraws the buttons and result area and resets the slots to that recipe's
 * requirements. Cards arrive by clicking items in other lists, by drag and drop, or by
 * auto-select; every placement path checks the card against the recipe and shared rules before
 * filling a slot. Confirming checks that all slots are full, asks the user up to two times, and
 * then sends the six card sequence numbers with the recipe ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUISkillMix : MonoBehaviour {

    /// <summary>
    /// Owning skill screen; replaced on every Initialize call and used for re-sorting, state
    /// changes and the equip panel's card check.
    /// </summary>
    private GUIskill _guiSkill;

    GameObject _goEff_skill_special_mix;

    GameObject _goResultCardList;
    GameObject _goResultString;
    GameObject _goBtnAutoSelect;
    GameObject _goBtnMore;
    GameObject _goBtnMix;
    GameObject _goBtnMix_Free;

    /// <summary>
    /// Index i always equals the slot's _SlotIndex; the length 6 matches the hard-coded 6 in
    /// InitComponent, GetSkillCardBySlotIndex and SendMixSkillCard.
    /// </summary>
    ITEM_skillcard_small_list[] _arrItemSkillCardSmallListMix = new ITEM_skillcard_small_list[6];

    UIGridReuse _gridResultList;
    /// <summary>
    /// Filled by SetInfo and read by the grid callback by row index; the mix-more popup gets this
    /// same list object, not a copy.
    /// </summary>
    List<int> _SkillCardIDList = new List<int>();

    /// <summary>
    /// Keeps InitComponent to one run, so slots and click handlers are built once even if
    /// Initialize is called again.
    /// </summary>
    private bool _initialized = false;

    /// <summary>
    /// Null until SetInfo and again after the back button; slot rules and the mix send both read
    /// it.
    /// </summary>
    SKILLCARD_MIX_PROB_INFO selectedProbInfo__;
    public SKILLCARD_MIX_PROB_INFO _selectedProbInfo
    {
        get
        {
            return selectedProbInfo__;
        }
    }

    /// <summary>
    /// The component is added at runtime, so its fields stay null until Initialize runs
    /// InitComponent; callers must call Initialize before Show or SetInfo.
    /// </summary>
    public static GUISkillMix Create( Transform trParent )
    {
        GameObject resObj = ResourceManager.Load( "Prefab/GUI/Skill/SKILL_UI_MIX" ) as GameObject;
        GameObject inst = ResourceManager.Instantiate( resObj, trParent );
        return inst.AddComponent<GUISkillMix>();
    }

    void InitComponent()
    {
        // One loaded prefab is instantiated once per slot under that slot's anchor.
        GameObject resObj = ResourceManager.Load( "Prefab/SKILLCARD_SMALL_LIST" ) as GameObject;
        for( int i = 0; i < 6; ++i )
        {
            // Slot anchors are numbered from 1 with two digits: i = 0 gives
            // "mix/grid/SkillSlot_01", i = 5 gives "mix/grid/SkillSlot_06".
            string path = string.Format( "mix/grid/SkillSlot_{0:00}", i + 1 );
            GameObject goItem = util.Find( this.gameObject, path );
            GameObject goSmallList = ResourceManager.Instantiate( resObj, goItem.transform );
            _arrItemSkillCardSmallListMix[i] = goSmallList.AddComponent<ITEM_skillcard_small_list>();
            _arrItemSkillCardSmallListMix[i].SetClickCb( OnItemClick );
            // Every slot starts empty with its own index, so later drop and click handlers can
            // find it by _SlotIndex.
            _arrItemSkillCardSmallListMix[i].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, i );
            _arrItemSkillCardSmallListMix[i]._UsePressToDrag = true;
        }
        _goResultCardList = util.Find( this.gameObject, "mix_result/result_card_list" );
        _goResultString = util.Find( this.gameObject, "mix_result/label_mix_result" );
        _goBtnAutoSelect = util.Find( this.gameObject, "btn_auto" );
        // onClick is assigned, not added to, so the button has only this handler.
        UIEventListener.Get( _goBtnAutoSelect ).onClick = OnButton_btn_AutoSelect;

        _goBtnMore = util.Find( this.gameObject, "mix_result/result_card_list/btn_more" );
        UIEventListener.Get( _goBtnMore ).onClick = OnButton_MixMore;

        _goEff_skill_special_mix = util.Find( gameObject, "eff_skill_special_mix" );

        _goBtnMix = util.Find( this.gameObject, "btn_mix" );
        UIEventListener.Get( _goBtnMix ).onClick = OnButton_btn_ConfirmMix;

        _goBtnMix_Free = util.Find( this.gameObject, "btn_mix_free" );
        // The priced and free buttons share one handler; SetInfo shows just one of them.
        UIEventListener.Get( _goBtnMix_Free ).onClick = OnButton_btn_ConfirmMix;

        GameObject goGrid = util.Find( _goResultCardList, "Scroll View/Grid" );
        _gridResultList = util.GetOrAddComponent<UIGridReuse>( goGrid );
        _gridResultList._Prefab = ResourceManager.Load( "Prefab/SKILLCARD_SMALL_LIST" ) as GameObject;
        // The reusable grid calls OnGridItemActive_ResultCard with a row index into
        // _SkillCardIDList whenever it fills a row.
        _gridResultList.Initialize( OnGridItemActive_ResultCard );
    }

    /// <summary>
    /// Hides the special mix effect and plays the luxury toast.
    /// </summary>
    public void SetActiveFalseEffect()
    {
        _goEff_skill_special_mix.SetActive( false );
        PopupManager.PlayToastLuxury();
    }


    public void Initialize( GUIskill guiSkill )
    {
        // The owner reference is updated on every call, but the UI is built only on the first.
        _guiSkill = guiSkill;
        if( !_initialized )
        {
            InitComponent();
            _initialized = true;
        }
    }

    public void Show()
    {
        gameObject.SetActive( true );
        // The back handler is registered by method name, so it must stay equal to
        // OnButton_BackBtn.
        BackButtonController.instance.AddComponentEvent( this, "OnButton_BackBtn" );

        _goEff_skill_special_mix.SetActive( false );
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

    /// <summary>
    /// Call after Initialize; info must not be null, because its fields are read right away.
    /// </summary>
    public void SetInfo( SKILLCARD_MIX_PROB_INFO info )
    {
        selectedProbInfo__ = info;
        // Shows the priced button only when both item type and amount are positive. For example,
        // type 2 with value 300 shows that type's icon and "300"; a zero in either field shows the
        // free button.
        if( _selectedProbInfo.sell_ItemType > 0 && _selectedProbInfo.sell_value > 0 )
        {
            _goBtnMix.SetActive( true );
            _goBtnMix_Free.SetActive( false );

            UITexture ico = util.GetComponent<UITexture>( _goBtnMix, "price/ico" );

            string strImg = StringManager.Instance().GetTextureNameFromItemType( ( Define.ITEM_TYPE )_selectedProbInfo.sell_ItemType );
            UtilForNGUI.SetTexture2( ico, strImg );

            UILabel label = util.GetComponent<UILabel>( _goBtnMix, "price/label" );
            label.text = _selectedProbInfo.sell_value.ToString();
        }
        else
        {
            _goBtnMix.SetActive( false );
            _goBtnMix_Free.SetActive( true );
        }


        // 合成结果处理
        if( _selectedProbInfo.mixResultStringIndex != "-1" )
        {
            // "-1" marks an unused field. A result string index wins over result card IDs even
            // when both are set.
            _goResultCardList.SetActive( false );
            _goResultString.SetActive( true );
            util.GetComponent<UILabel>( _goResultString ).text = StringManager.Instance().GetString( _selectedProbInfo.mixResultStringIndex );
        }
        else if( _selectedProbInfo.mixResultSkillCardID != "-1" )
        {
            _goResultCardList.SetActive( true );
            _goResultString.SetActive( false );

            // For example, "101;205" becomes [101, 205] and the grid refreshes with 2 rows.
            _SkillCardIDList.Clear();
            string[] temp2 = _selectedProbInfo.mixResultSkillCardID.Split( ';' );
            for( int i = 0; i < temp2.Length; ++i )
            {
                // Each entry must be a decimal integer; an empty entry, such as one left by a
                // trailing ';', makes Convert.ToInt32 throw.
                _SkillCardIDList.Add( System.Convert.ToInt32( temp2[i] ) );
            }

            _gridResultList.Refresh( _SkillCardIDList.Count );
            // Scrolls to the first row right after the refresh, so the view does not keep the
            // previous recipe's scroll position.
            _gridResultList.MoveToLineImmediately( 0, UIGridReuse.LINE_PIVOT.CENTER );
        }
        else
        {
            // When both fields are "-1", the result label is shown but empty.
            _goResultCardList.SetActive( false );
            _goResultString.SetActive( true );
            util.GetComponent<UILabel>( _goResultString ).text = string.Empty;
        }

        // Runs last, so the slots are emptied and redrawn with the new recipe's requirements.
        ClearMixCardSlot();
    }

    /// <summary>
    /// The card ID must exist in _itemSkillCardMap, or the dictionary lookup throws.
    /// </summary>
    void OnGridItemActive_ResultCard( int index, GameObject go )
    {
        // Lets a drag that starts on a result card scroll the result list.
        UIDragScrollView dragScrollView = util.GetOrAddComponent<UIDragScrollView>( go );


        ITEM_SKILLCARD info = DataManager.instance._itemSkillCardMap[_SkillCardIDList[index]];
        // 카드 이미지
        string strName = StringManager.Instance().GetFullTextureName(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, info.spriteName);
        UITexture texture = util.GetComponent<UITexture>( util.Find( go, "texture" ) );
        UtilForNGUI.SetTexture2( texture, strName );

        //커스텀
        util.Find( go, "custom_star" ).SetActive( info.scriptListWhenDrawSkill.Count != 0 );

        if( info.scriptListWhenDrawSkill.Count == 0 )
        {
            // 등급
            for( int i = 2; i <= 6; ++i )
            {
                // Levels of 6 and above display as 6 stars. For example, level 8 turns on only
                // "6star", and level 1 turns on none of 2star through 6star.
                int grade = ( info.level >= 6 ) ? 6 : info.level;
                util.Find( go, string.Format( "{0}star", i ), false ).SetActive( grade == i );
            }
        }


        //mark
        if(!string.IsNullOrEmpty(info.water_mark_display))
        {
            util.Find(go, "water_mark", false).SetActive(true);
            // The watermark texture name is "Sprite" followed by the card's water_mark_display
            // value.
            string strMarkName = "Sprite" + info.water_mark_display;
            texture = util.GetComponent<UITexture>(util.Find(go, "water_mark/pivot_04/img", false));

            UtilForNGUI.SetTexture2( texture, strMarkName );

        }
        else
        {
            util.Find(go, "water_mark", false).SetActive(false);
        }


    }

    /// <summary>
    /// Clears each slot, then lets SetMixSlotSet redraw its requirement hint from the current
    /// recipe.
    /// </summary>
    public void ClearMixCardSlot()
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            _arrItemSkillCardSmallListMix[i].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, i );
            SetMixSlotSet( i );
        }
    }

    /// <summary>
    /// Redraws an empty slot's hint. A required card ID wins over a required grade; a slot with
    /// neither shows the recipe's min to max star range.
    /// </summary>
    void SetMixSlotSet( int index )
    {
        if( _selectedProbInfo == null )
        {
            _arrItemSkillCardSmallListMix[index].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index );
            return;
        }

        if( _selectedProbInfo.slotSkillCardID[index] > 0 )
        {
            // Shows the required card with a grade of 0.
            _arrItemSkillCardSmallListMix[index].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index, 0, _selectedProbInfo.slotSkillCardID[index] );
        }
        else if( _selectedProbInfo.slotGrade[index] > 0 )
        {
            // Reached only when slotSkillCardID is 0 or less, so the card argument here never
            // names a real card.
            _arrItemSkillCardSmallListMix[index].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index, _selectedProbInfo.slotGrade[index], _selectedProbInfo.slotSkillCardID[index] );
        }
        else
        {
            _arrItemSkillCardSmallListMix[index].Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, index );
            _arrItemSkillCardSmallListMix[index].SetStarInfo( _selectedProbInfo.minGrade, _selectedProbInfo.maxGrade );
        }
    }

    public bool CheckSlotSkillCard( int index )
    {
        if( _selectedProbInfo == null )
            return false;

        if( _selectedProbInfo.slotGrade[index] > 1 )
            return true;

        if( _selectedProbInfo.slotSkillCardID[index] > 0 )
            return true;
        return true;
    }

    /// <summary>
    /// Matches on seq, the owned card's instance number, so a second copy of the same card type is
    /// not a match.
    /// </summary>
    public bool HasSkillCard( long cardSeq )
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            ITEM_skillcard_small_list smallItem = _arrItemSkillCardSmallListMix[i];
            if( smallItem._SkillCard == null )
                continue;

            if( smallItem._SkillCard.seq == cardSeq )
                return true;
        }
        return false;
    }

    public ITEM_skillcard_small_list GetSkillCardBySeq( long cardSeq )
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            ITEM_skillcard_small_list smallItem = _arrItemSkillCardSmallListMix[i];
            if( smallItem._SkillCard == null )
                continue;

            if( smallItem._SkillCard.seq == cardSeq )
                return smallItem;
        }
        return null;
    }

    /// <summary>
    /// Only indexes of 6 or more return null; other indexes go straight to the array.
    /// </summary>
    public ITEM_skillcard_small_list GetSkillCardBySlotIndex( int slotIndex )
    {
        if( slotIndex >= 6 )
            return null;
        return _arrItemSkillCardSmallListMix[slotIndex];
    }

    /// <summary>
    /// True as soon as any slot holds no card.
    /// </summary>
    public bool HasEmptySlot()
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            if( _arrItemSkillCardSmallListMix[i]._SkillCard == null )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first empty slot, in slot order, whose rule fits the card. The rule is a card ID
    /// match, else an exact clamped grade when slotGrade &gt; 1, else the recipe's level range. A
    /// slotGrade of 1 falls through to the range check, although SetMixSlotSet still draws it as a
    /// grade slot. Returns -1 if no slot fits.
    /// </summary>
    int GetEmptySlotIndex( SkillCard skillCard )
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            if( _selectedProbInfo.slotSkillCardID[i] > 0 ) //필요한 카드이름설정
            {
                if( _selectedProbInfo.slotSkillCardID[i] == skillCard.skillCardInfo.id )
                {
                    if( _arrItemSkillCardSmallListMix[i]._SkillCard == null )
                        return i;
                }
            }
            else if( _selectedProbInfo.slotGrade[i] > 1 )
            {
                // Clamped like the display: a level 7 card counts as grade 6 and fits a slotGrade
                // of 6.
                int grade = skillCard.skillCardInfo.level;
                if( grade >= 6 )
                    grade = 6;

                if( _selectedProbInfo.slotGrade[i] == grade )
                {
                    if( _arrItemSkillCardSmallListMix[i]._SkillCard == null )
                        return i;
                }
            }
            else
            {
                // This range uses the raw level. For example, with min 3 and max 5, a level 7 card
                // does not fit.
                if( _selectedProbInfo.minGrade <= skillCard.skillCardInfo.level && _selectedProbInfo.maxGrade >= skillCard.skillCardInfo.level )
                {
                    if( _arrItemSkillCardSmallListMix[i]._SkillCard == null )
                        return i;
                }
            }


        }
        // 빈 슬롯 없음
        return -1;
    }

    /// <summary>
    /// Shows a toast and blocks the mix while any slot is empty.
    /// </summary>
    bool ProcessCanSendMix()
    {
        if( HasEmptySlot() )
        {
            PopupManager.ShowToastID( "s_skill_mix_error1" );
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses &gt;=, so HasMoreThanStar(4) is true for a level 4 card.
    /// </summary>
    bool HasMoreThanStar( int star )
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            SkillCard card = _arrItemSkillCardSmallListMix[i]._SkillCard;
            if( card == null )
                continue;

            if( card.skillCardInfo.level >= star )
                return true;
        }

        return false;
    }

    /// <summary>
    /// True if any placed card has an enchant ability ID above 0.
    /// </summary>
    bool HasMoreThanEnchant()
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            SkillCard card = _arrItemSkillCardSmallListMix[i]._SkillCard;
            if( card == null )
                continue;

            if( card.enchant_ability_id > 0 )
                return true;
        }

        return false;
    }

    /// <summary>
    /// The wallet is checked only for priced recipes. All six slots must hold a card, because each
    /// slot's seq is read without a null check; ProcessCanSendMix confirms this before the popups.
    /// </summary>
    void SendMixSkillCard( int mixID )
    {
        if( _selectedProbInfo.sell_ItemType > 0 )
            if( !util.CheckWallet( ( Define.ITEM_TYPE )_selectedProbInfo.sell_ItemType, _selectedProbInfo.sell_value ) )
                return;

        // The seq array is in slot order, so index i is the card in slot i.
        long[] cardSeqs = new long[6];
        for( int i = 0; i < 6; ++i )
        {
            ITEM_skillcard_small_list smallItem = GetSkillCardBySlotIndex( i );
            cardSeqs[i] = smallItem._SkillCard.seq;
        }

        NetworkProcess.Instance().Send_CG_MIX_SKILLCARD( cardSeqs, mixID );
    }

    /// <summary>
    /// True only when all six slots are empty.
    /// </summary>
    bool IsSlotEmpty()
    {
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            ITEM_skillcard_small_list small = _arrItemSkillCardSmallListMix[i];
            if( small._SkillCard != null )
                return false;
        }

        return true;
    }

    /// <summary>
    /// Keeps the slot's index, plays the equip effect, then re-sorts the owner's card list.
    /// </summary>
    void SetMixSlot( int slotIndex, SkillCard skillCard )
    {
        ITEM_skillcard_small_list small = GetSkillCardBySlotIndex( slotIndex );
        small.Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, skillCard, small._SlotIndex );
        small.PlayEquipEffect();
        _guiSkill.Sort();
    }

    /// <summary>
    /// The slot is found before the shared checks run, so a card that fits no empty slot is ignored
    /// without a toast.
    /// </summary>
    public void ProcessLargeItemClick( ITEM_skillcard_large_list largeItem )
    {
        int slotIndex = GetEmptySlotIndex( largeItem._skillCard );

        if( slotIndex == -1 )
            return;

        if( !ProcessCanDropMixSkill( largeItem._skillCard ) )
            return;

        // SR일때
        if( largeItem._skillCard.breakthrough == 1 )
        {
            // Cards with breakthrough == 1 need an OK/Cancel confirmation. The slot index is fixed
            // now, but the card is placed only when OK is pressed; Cancel changes nothing.
            PopupManager.ShowPopupEx( new PopupInfo()
            {
                okAction = delegate()
                {
                    SetMixSlot( slotIndex, largeItem._skillCard );
                },

                message = StringManager.Instance().GetString( "s_skill_mix_select_SR" ),
                popupType = PopupManager.POPUPTYPE.OKCANCEL
            } );
        }
        else
        {
            SetMixSlot( slotIndex, largeItem._skillCard );
        }
    }

    /// <summary>
    /// Same steps as ProcessLargeItemClick, for items in the simple card list.
    /// </summary>
    public void ProcessSimpleItemClick( ITEM_skillcard_simple_list simpleItem )
    {
        int slotIndex = GetEmptySlotIndex( simpleItem._skillCard );

        if( slotIndex == -1 )
            return;

        if( !ProcessCanDropMixSkill( simpleItem._skillCard ) )
            return;

        // SR일때
        if( simpleItem._skillCard.breakthrough == 1 )
        {
            PopupManager.ShowPopupEx( new PopupInfo()
            {
                okAction = delegate()
                {
                    SetMixSlot( slotIndex, simpleItem._skillCard );
                },

                message = StringManager.Instance().GetString( "s_skill_mix_select_SR" ),
                popupType = PopupManager.POPUPTYPE.OKCANCEL
            } );
        }
        else
        {
            SetMixSlot( slotIndex, simpleItem._skillCard );
        }
    }

    /// <summary>
    /// Clicking a filled slot removes its card and restores the recipe hint for that slot.
    /// </summary>
    void OnItemClick( ITEM_skillcard_small_list item )
    {
        item.Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, item._SlotIndex );
        SetMixSlotSet( item._SlotIndex );
        _guiSkill.Sort();
    }

    /// <summary>
    /// The checks run in order, and the first failure shows its own toast: card equipped, card
    /// already in a mix slot, card locked.
    /// </summary>
    bool ProcessCanDropMixSkill( SkillCard skillCard )
    {
        if( _guiSkill._guiSkillEquip.HasSkillCard( skillCard.seq ) )
        {
            PopupManager.ShowToastID( "s_skill_mix_error3" );
            return false;
        }

        if( HasSkillCard( skillCard.seq ) )
        {
            PopupManager.ShowToastID( "s_skill_mix_error4" );
            return false;
        }

        if( skillCard.isLock == true )
        {
            PopupManager.ShowToastID( "s_skill_mix_lock" );
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same slot rule as GetEmptySlotIndex but ignores whether the slot is filled, so
    /// dropping onto a filled slot replaces its card.
    /// </summary>
    bool CanDropTarget( SkillCard skillCard, int slotIndex )
    {
        if( _selectedProbInfo.slotSkillCardID[slotIndex] > 0 ) //필요한 카드이름설정
        {
            if( _selectedProbInfo.slotSkillCardID[slotIndex] == skillCard.skillCardInfo.id )
                return true;
        }
        else if( _selectedProbInfo.slotGrade[slotIndex] > 1 )
        {
            int grade = skillCard.skillCardInfo.level;
            if( grade >= 6 )
                grade = 6;

            if( _selectedProbInfo.slotGrade[slotIndex] == grade )
            {
                return true;
            }
        }
        else
        {
            if( _selectedProbInfo.minGrade <= skillCard.skillCardInfo.level && _selectedProbInfo.maxGrade >= skillCard.skillCardInfo.level )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handles drops that start from a mix slot, the large list or the simple list; drops from
    /// other source types are ignored.
    /// </summary>
    public void OnSkillCardDrop( GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem )
    {
        if( srcItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX )
        {
            ITEM_skillcard_small_list srcItemSmall = srcItem as ITEM_skillcard_small_list;

            // 타겟이 있을때
            if( targetItem != null &&
                targetItem._Type == srcItem._Type &&
                srcItem.gameObject.GetHashCode() == targetItem.gameObject.GetHashCode() )
            {
                return;
            }

            // Dropping a slot card anywhere else, including on nothing, empties the source slot;
            // the requirement hint is not redrawn here.
            srcItemSmall.Initialize( GUIGodDragDropItem.Type.SKILL_SMALL_MIX, null, srcItem._SlotIndex );
            _guiSkill.Sort();
        }
        else if( srcItem._Type == GUIGodDragDropItem.Type.SKILL_LARGE )
        {
            ITEM_skillcard_large_list srcItemLarge = srcItem as ITEM_skillcard_large_list;

            // A drop from a list with no target does nothing.
            if( targetItem == null )
                return;

            if( targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX )
            {
                bool ret = ProcessCanDropMixSkill( srcItemLarge._skillCard );

                if( ret )
                {
                    ITEM_skillcard_small_list targetItemSmall = targetItem as ITEM_skillcard_small_list;

                    // Shared checks come first with their own toasts; only a card that passes them
                    // but breaks this slot's rule shows error5.
                    if( !CanDropTarget( srcItemLarge._skillCard, targetItemSmall._SlotIndex ) )
                    {
                        PopupManager.ShowToastID( "s_skill_mix_error5" );
                        return;
                    }

                    // SR일때
                    if( srcItemLarge._skillCard.breakthrough == 1 )
                    {
                        PopupManager.ShowPopupEx( new PopupInfo()
                        {
                            okAction = delegate()
                            {
                                SetMixSlot( targetItemSmall._SlotIndex, srcItemLarge._skillCard );
                            },

                            message = StringManager.Instance().GetString( "s_skill_mix_select_SR" ),
                            popupType = PopupManager.POPUPTYPE.OKCANCEL
                        } );
                        // Returns here so the card is placed only by the popup's OK action.
                        return;
                    }

                    SetMixSlot( targetItemSmall._SlotIndex, srcItemLarge._skillCard );
                }
            }
        }
        else if( srcItem._Type == GUIGodDragDropItem.Type.SKILL_SIMPLE )
        {
            ITEM_skillcard_simple_list srcSimpleItem = srcItem as ITEM_skillcard_simple_list;

            // Same flow as the large-list branch, for a simple-list source.
            if( targetItem == null )
                return;

            if( targetItem._Type == GUIGodDragDropItem.Type.SKILL_SMALL_MIX )
            {
                bool ret = ProcessCanDropMixSkill( srcSimpleItem._skillCard );

                if( ret )
                {
                    ITEM_skillcard_small_list targetItemSmall = targetItem as ITEM_skillcard_small_list;

                    if( !CanDropTarget( srcSimpleItem._skillCard, targetItemSmall._SlotIndex ) )
                    {
                        PopupManager.ShowToastID( "s_skill_mix_error5" );
                        return;
                    }

                    // SR일때
                    if( srcSimpleItem._skillCard.breakthrough == 1 )
                    {
                        PopupManager.ShowPopupEx( new PopupInfo()
                        {
                            okAction = delegate()
                            {
                                SetMixSlot( targetItemSmall._SlotIndex, srcSimpleItem._skillCard );
                            },

                            message = StringManager.Instance().GetString( "s_skill_mix_select_SR" ),
                            popupType = PopupManager.POPUPTYPE.OKCANCEL
                        } );
                        return;
                    }

                    SetMixSlot( targetItemSmall._SlotIndex, srcSimpleItem._skillCard );
                }
            }
        }
    }

    /// <summary>
    /// Only empty slots are passed to the owner to fill, and the list is sorted once after the
    /// loop.
    /// </summary>
    void OnButton_btn_AutoSelect( GameObject go )
    {
        //빈슬롯찾기
        for( int i = 0; i < _arrItemSkillCardSmallListMix.Length; ++i )
        {
            if( _arrItemSkillCardSmallListMix[i]._SkillCard != null )
                continue;

            _guiSkill.SetAutoAddCard( i, _arrItemSkillCardSmallListMix[i] );
        }
        _guiSkill.Sort();
    }

    /// <summary>
    /// Any empty slot stops this before a popup opens.
    /// </summary>
    void OnButton_btn_ConfirmMix( GameObject goBtn )
    {
        if( !ProcessCanSendMix() )
            return;

        string strMessage;
        // The enchant warning takes precedence over the 4-star warning; if neither applies, a
        // generic confirm text is used.
        if( HasMoreThanEnchant() )
        {
            strMessage = StringManager.Instance().GetString( "Skill_Enchant_MixAlert" );
        }
        else
        {
            if( HasMoreThanStar( 4 ) )
                strMessage = StringManager.Instance().GetSpecialString( "SKILL_MIX_CONFIRM_4STAR", 4 );
            else
                strMessage = StringManager.Instance().GetString( "s1944" );
        }

        // Confirming leads to the mileage check, which then sends the mix or asks again.
        PopupManager.ShowPopupEx( new PopupInfo()
        {
            okAction = delegate()
            {
                CheckMileagePoint();
            },
            message = strMessage,
            popupType = PopupManager.POPUPTYPE.OKCANCEL
        } );
    }

    /// <summary>
    /// Warns when the mileage after the mix would be above the value at index 10 of the global data
    /// list. For example, 900 held + 200 from the recipe = 1100 &gt; 1000 warns, while a total of
    /// exactly 1000 sends at once.
    /// </summary>
    private void CheckMileagePoint()
    {
        var selectedProbInfo = _selectedProbInfo;
        if( ( GameGlobal.Instance().WalletInfo.mileage_value + selectedProbInfo.mileage_value ) > DataManager.instance._globalDataList[10].value )
        {
            string message = StringManager.Instance().GetString( "OVER_MILEAGE_POINT_WARN" );

            PopupManager.ShowPopupEx( new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = message,
                okAction = delegate()
                {
                    // Reads _selectedProbInfo again when OK is pressed, not the local copy taken
                    // above.
                    SendMixSkillCard( _selectedProbInfo.skillCardMixID );
                },
            } );
        }
        else 
            SendMixSkillCard( _selectedProbInfo.skillCardMixID );
    }

    /// <summary>
    /// The recipe is cleared first, so ClearMixCardSlot gives plain empty slots with no requirement
    /// hints before the list screen is shown.
    /// </summary>
    void OnButton_BackBtn( GameObject btn )
    {
        selectedProbInfo__ = null;
        ClearMixCardSlot();
        _guiSkill.SetState( GUIskill.SKILL_STATE.MIX_LIST );
        _guiSkill._guiSkillMixList.Show();
        Hide();
    }

    /// <summary>
    /// Opens the popup with the result card IDs from SetInfo; the list is passed by reference.
    /// </summary>
    void OnButton_MixMore( GameObject go )
    {
        POPUP_skillcard_popup_mix_more.MixMoreArg arg = new POPUP_skillcard_popup_mix_more.MixMoreArg();
        arg._lstSkillCard = _SkillCardIDList;
        arg.descStr = "s3133";

        PopupManager.ShowPopupEx( new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.SKILLCARD_MIX_MORE,
            arg = arg
        } );
    }
}
