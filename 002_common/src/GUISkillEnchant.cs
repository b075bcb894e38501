/*
 * Runs the skill card enchant panel. It switches between a no-card state and a selected-card
 * state, and for the chosen card it fills the experience gauges, cost labels, buttons and ability
 * list. It also handles the server replies for enchanting and for changing an ability. Initialize
 * must run before Show or any other member because it finds every child widget and wires the
 * button clicks. A card comes in through ProcessLargeItemClick, directly or from OnSkillCardDrop,
 * and the confirm popups' OK actions send the requests. The reply handlers animate gauges through
 * UpdateProgressBar and share the coroutine handles and target fields, so a newer animation can
 * stop an older one and snap its gauge first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Define;
using GodLib;

public class GUISkillEnchant : MonoBehaviour
{
    /// <summary>
    /// NOT_SELECT shows the drop tip and the one-time enchant button, while SELECTED shows the card
    /// tip, the info button and the layout chosen by SetEnchantButton.
    /// </summary>
    public enum ENCHANT_STATE { NOT_SELECT, SELECTED}
    /// <summary>
    /// Owning skill GUI, set only by Initialize; it gives access to the right panel, the material
    /// inventory, card refresh and the reserved state.
    /// </summary>
    private GUIskill _guiSkill = null;
    /// <summary>
    /// Component on the prefab instance's object that shows a copy of the chosen card. It is null
    /// until the first selection and is kept after returning to NOT_SELECT.
    /// </summary>
    private ITEM_skillcard_large_list _selected_card = null;

    /// <summary>
    /// Spawned card view; Initialize calls its Initialize so that ProcessLargeItemClick can read
    /// Instance.
    /// </summary>
    PrefabInstance _prefab_instance = null;

    /// <summary>
    /// One wrapper per active ability slot, rebuilt by SetEnchantAblity, where entry 0 is swapped
    /// to hold the card's current ability.
    /// </summary>
    List<AbilityInfo> _ability_info_list = new List<AbilityInfo>();

    private GameObject _btn_selected_group = null;
    private GameObject _not_select_card_tip = null;
    private GameObject _selected_card_tip = null;
    private GameObject _selected_card_info = null;
    /// <summary>
    /// Completion effect under the gauge. It is hidden in Initialize and deactivated by a delayed
    /// coroutine after the main gauge fills.
    /// </summary>
    private GameObject _effect_enchant_complete = null;

    private GameObject _btn_reinforce_off = null;
    private GameObject _btn_reinforce_on = null;
    private GameObject _btn_once_enchant = null;
    private GameObject _btn_ticket = null;
    private GameObject _btn_Desc_Info = null;

    private UILabel _bonus_material_value = null;
    private UITexture _bonus_material_icon = null;

    /// <summary>
    /// Card's current enchant experience as a fraction of the configured maxExp.
    /// </summary>
    private UIProgressBar _enchant_exp_gauge = null;
    /// <summary>
    /// Preview gauge showing the main gauge value plus the experience the chosen materials would
    /// add, capped at 1.
    /// </summary>
    private UIProgressBar _exam_exp_gauge = null;
    private UILabel _enchant_exp_label = null;
    /// <summary>
    /// Count label on the disabled reinforce button; _enchant_change_count_on is the same text on
    /// the enabled one.
    /// </summary>
    private UILabel _enchant_change_count_off = null;
    private UILabel _enchant_change_count_on = null;
    private UILabel _lbl_enchant_cost = null;
    private UILabel _lbl_enchant_once_cost = null;

    private UILabel _change_ability_cost = null;
    private UITexture _change_ability_cost_icon = null;

    /// <summary>
    /// OnSkillCardDrop tests the drop target against this collider's bounds.
    /// </summary>
    private BoxCollider _drop_collder = null;
    private ITEM_large_list _drop_area = null;

    /// <summary>
    /// Skill info from the last result popup, passed to the selected card's RefreshInfo in
    /// OnRefresh_Info.
    /// </summary>
    private USER_ITEM_SKILL _temp_user_item_skill = null;
    /// <summary>
    /// True when the last result popup came from an ability change, so OnRefresh_Info keeps the
    /// gauges instead of zeroing them.
    /// </summary>
    private bool _isUseTicket = false;
    
    /// <summary>
    /// Gold amount checked against the wallet before the enchant confirm popup. It is set by
    /// SetEnchantCost and zeroed by SetEnchantInfo.
    /// </summary>
    private int _enchant_cost = 0;
    /// <summary>
    /// Last target of the preview animation, used to snap the preview gauge when a running
    /// animation is interrupted.
    /// </summary>
    private float _exam_target_value = 0f;
    /// <summary>
    /// UpdateProgressBar writes the animated gauge's value here every frame. OnReceive_Use_Enchant
    /// snaps the main gauge to it when it stops a running animation.
    /// </summary>
    private float _enchant_target_value = 0f;

    private bool _isTutorial = false;

    /// <summary>
    /// Write-only flag. While it is set, OnButton_Enchant and OnButton_Change_Enchant ignore
    /// clicks, and Show recomputes it every time.
    /// </summary>
    public bool IsTutorial
    {
        set
        {
            _isTutorial = value;
        }
    }


    private Coroutine _update_exam_guage = null;
    private Coroutine _update_enchant_guage = null;

    UIScrollView _abilityList = null;
    UIGrid _ability_grid = null;

    /// <summary>
    /// Binds one ability slot object to a data row; Init looks up the slot's "title", "desc",
    /// "select" and "No" children.
    /// </summary>
    public class AbilityInfo 
    {
        GameObject _selfObject = null;
        SKILL_ENCHANT_ABILITY _info = null;

        UILabel _title = null;
        UILabel _desc = null;

        GameObject _disable = null;
        GameObject _select = null;

        public GameObject SelfObject
        {
            get { return _selfObject; }
            set { _selfObject = value; }
        }

        public int AbilityId
        {
            get { return _info.id; }
        }

        /// <summary>
        /// Must run before AbilityId, Swap, ActiveAbility or SetInfo, since they all read the
        /// fields it sets.
        /// </summary>
        public void Init( GameObject selfObject , SKILL_ENCHANT_ABILITY ability )
        {
            _info = ability;
            _selfObject = selfObject;

            _title = util.Find( _selfObject, "title" ).GetComponent<UILabel>();
            _desc = util.Find( _selfObject, "desc" ).GetComponent<UILabel>();
            _select = util.Find( _selfObject, "select" );
            _disable = util.Find( _selfObject, "No" );
        }

        /// <summary>
        /// Exchanges only the data rows while the slot objects stay in place, so this slot now
        /// shows dst's ability and both are relabeled. Swapping with itself only relabels.
        /// </summary>
        public void Swap( AbilityInfo dst )
        {
            SKILL_ENCHANT_ABILITY info = dst._info;
            dst._info = _info;
            _info = info;

            SetInfo();
            dst.SetInfo();
        }

        /// <summary>
        /// Shows the select marker and hides "No" for true, and the reverse for false, so one of
        /// the two is visible.
        /// </summary>
        public void ActiveAbility( bool flag )
        {
            _select.SetActive( flag );
            _disable.SetActive( !flag );
        }

        public void SetInfo()
        {
            _title.text = StringManager.Instance().GetString( _info.titleStringIndex );
            // The description string is a format template that takes the first two ability values,
            // so abilityValue needs at least two entries.
            _desc.text = string.Format( StringManager.Instance().GetString( _info.descStringIndex ) , _info.abilityValue[0], _info.abilityValue[1] );
        }
    }

    private ENCHANT_STATE _state = ENCHANT_STATE.NOT_SELECT;
    public ENCHANT_STATE State { get { return _state; } }

    public ITEM_skillcard_large_list Selected_Card { get { return _selected_card; } }
   
    /// <summary>
    /// Loads the panel prefab, instantiates it under parents and attaches a fresh component; the
    /// caller still has to call Initialize.
    /// </summary>
    public static GUISkillEnchant Create(Transform parents)
    {
        GameObject pref = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_SELECT_ENCHNAT") as GameObject;
        GameObject temp = ResourceManager.Instantiate(pref, parents);
        return temp.AddComponent<GUISkillEnchant>();
    }

    /// <summary>
    /// Activates the panel and applies the state. Tutorial mode is turned on only when the guide
    /// check passes and the scene processes the tutorial, and cleared otherwise. The cast assumes
    /// the current scene message is a SkillSceneMessage.
    /// </summary>
    public void Show(ENCHANT_STATE state)
    {
        gameObject.SetActive(true);

        SetState(state);

        SkillSceneMessage scene = GameGlobal.Instance().currentSceneMsg as SkillSceneMessage;

        // Short-circuit evaluation means ProcessTutorial is called only after the guide mission
        // check succeeds.
        if( util.CanGuideMissionTutorial( "tutorial_skillcard_enchant" ) &&
            scene.ProcessTutorial( "tutorial_skillcard_enchant" ) )
        { _isTutorial = true; }
        else
        { _isTutorial = false; }
    }

    /// <summary>
    /// use is true only for NOT_SELECT and drives the three visibility toggles at the end. SELECTED
    /// also registers a back-button handler so that back returns to card selection.
    /// </summary>
    private void SetState( ENCHANT_STATE state )
    {
        bool use = true;
        _state = state;
        switch (state)
        {
            case ENCHANT_STATE.NOT_SELECT:
                {
                    use = true;

                    _btn_once_enchant.SetActive( true );
                    _btn_reinforce_off.SetActive( false );
                    _btn_reinforce_on.SetActive(false);
                    _btn_ticket.SetActive( false );

                    // Resets both cost labels to zero and clears _enchant_cost, so a leftover
                    // amount cannot reach the wallet check.
                    SetEnchantCost( 0 );
                    _guiSkill._guiSkillRight._c._gridReuse.ResetPosition( -1 );

                    break;
                }
            case ENCHANT_STATE.SELECTED:
                {
                    BackButtonController.instance.AddComponentEvent( this , "OnButton_Back_To_Select" , 0 , null );
                    use = false;
                    break;
                }
        }

        _not_select_card_tip.SetActive( use );
        _selected_card_tip.SetActive( !use );
        _btn_Desc_Info.SetActive( !use );
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every path must exist in the panel prefab. Both reinforce buttons and the one-time button
    /// route to OnButton_Enchant, and the effect button routes to the ticket flow.
    /// </summary>
    public void Initialize( GUIskill gui_skill )
    {
        _guiSkill = gui_skill;
        _btn_selected_group = util.Find(this.gameObject, "btn_select_card_group", false);
        _lbl_enchant_cost = util.Find(_btn_selected_group, "btn_reinforce/lblPrice", false).GetComponent<UILabel>();
        _lbl_enchant_once_cost = util.Find( _btn_selected_group, "btn_once_enchant/lblPrice" , false ).GetComponent<UILabel>();
        _change_ability_cost = util.Find(_btn_selected_group, "btn_effect/lblPrice", false).GetComponent<UILabel>();
        _change_ability_cost_icon = util.Find(_btn_selected_group, "btn_effect/ico_flour", false).GetComponent<UITexture>();

        _not_select_card_tip = util.Find(this.gameObject, "not_select_card", false);
        _selected_card_tip = util.Find(this.gameObject, "select_card", false);
        _enchant_exp_gauge = util.Find(_selected_card_tip, "gauge", false).GetComponent<UIProgressBar>();
        _exam_exp_gauge = util.Find( _selected_card_tip, "exam_gauge" , false).GetComponent<UIProgressBar>();
        _enchant_exp_label = util.Find(_selected_card_tip, "gauge/lblMileage", false).GetComponent<UILabel>();
        _enchant_change_count_off =  util.Find(_btn_selected_group, "btn_reinforce_off/label" , false).GetComponent<UILabel>();
        _enchant_change_count_on =  util.Find(_btn_selected_group, "btn_reinforce/label" , false).GetComponent<UILabel>();

        _bonus_material_value = util.Find(_selected_card_tip, "bonus_material_label", false).GetComponent<UILabel>();
        util.Unused(_bonus_material_value);
        _bonus_material_icon = util.Find(_selected_card_tip, "bonus_material", false).GetComponent<UITexture>();

        _effect_enchant_complete = util.Find( _selected_card_tip, "gauge/skillcard_full" , false);
        _effect_enchant_complete.SetActive(false);

        _prefab_instance = util.Find(_selected_card_tip, "PI_SKILL", false).GetComponent<PrefabInstance>();
        _prefab_instance.Initialize();

        _drop_collder = util.Find(_not_select_card_tip, "card", false).GetComponent<BoxCollider>();
        _drop_area = util.Find(_not_select_card_tip, "card", false).GetComponent<ITEM_large_list>();
        // The drop area is display only; drops are handled by OnSkillCardDrop against the collider
        // found above.
        _drop_area.interactable = false;

        _btn_reinforce_off = util.Find( _btn_selected_group, "btn_reinforce_off" , false);
        _btn_reinforce_on = util.Find(_btn_selected_group, "btn_reinforce", false);
        _btn_once_enchant = util.Find(_btn_selected_group, "btn_once_enchant", false);
        _btn_ticket = util.Find(_btn_selected_group, "btn_effect", false);
        _btn_Desc_Info = util.Find(this.gameObject, "btn_start_deck_desc", false);

        _abilityList = util.Find(this.gameObject, "select_card/ScrollView").GetComponent<UIScrollView>();
        _ability_grid = util.Find(this.gameObject, "select_card/ScrollView/Grid").GetComponent<UIGrid>();

        UIEventListener.Get(_btn_Desc_Info).onClick = OnButton_Show_Enchant_Detail_Info;
        UIEventListener.Get(util.Find(_btn_selected_group, "btn_reinforce", false)).onClick = OnButton_Enchant;
        UIEventListener.Get(util.Find(_btn_selected_group, "btn_once_enchant", false)).onClick = OnButton_Enchant;
        UIEventListener.Get(util.Find(_btn_selected_group, "btn_effect", false)).onClick = OnButton_Change_Enchant;
    }

    /// <summary>
    /// Hides every existing slot, then for each id in the card's probability list whose ability row
    /// exists, reuses the grid child at that index or creates one. It then swaps the card's current
    /// ability into entry 0. For example, with ids [11,12,13] and current ability 13, findIndex is
    /// 2, so slot 0 shows 13 and slot 2 shows 11. If no entry matches, findIndex stays 0 and the
    /// swap is with itself.
    /// </summary>
    void SetEnchantAblity()
    {
        _ability_info_list.Clear();
        _abilityList.gameObject.SetActive( true );
        for (int i = 0; i < _ability_grid.transform.childCount; i++)
        {
            _ability_grid.transform.GetChild(i).gameObject.SetActive(false);
        }

        int abilityProbId = _selected_card._skillCard.skillCardInfo.enchantProbId;
        SKILL_ENCHANT_ABLITIY_LIST abilityProb = DataManager.instance.GetSkillEnchantAbilityList(abilityProbId);

        if (abilityProb != null)
        {
            for (int i = 0; i < abilityProb.enchantID.Count; ++i)
            {
                SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility(abilityProb.enchantID[i]);

                if (ability != null)
                {
                    GameObject gridChild = null;
                    // The grid grows lazily and keeps extra children hidden for later cards with
                    // shorter lists.
                    if (_ability_grid.transform.childCount <= i)
                    {
                        gridChild = CreateEnchantAblityList(i);
                    }
                    else
                    {
                        gridChild = _ability_grid.transform.GetChild(i).gameObject;
                    }
                    
                    gridChild.SetActive(true);

                    AbilityInfo info = new AbilityInfo();
                    info.Init( gridChild , ability );
                
                    _ability_info_list.Add( info );
                }

            }

            if ( _selected_card != null )
            {
                int findIndex = 0;
                for (int i = 0; i < _ability_info_list.Count; i++)
                {
                    if ( _ability_info_list[i].AbilityId == _selected_card._skillCard.enchant_ability_id )
                    {
                        findIndex = i;
                        break;
                    }
                }

                _ability_info_list[0].Swap( _ability_info_list[findIndex] );
            }

            
            // Highlights the card's ability, then repositions the grid and resets the scroll view
            // to the top.
            SetInfoAbliltyListUI();
            _ability_grid.Reposition();
            _abilityList.ResetPosition();
        }
        else
        {
            MLog.Log("[GUIskillEnchant::SetEnchantAblity]Not Find AblilityList!!!! ProbId : " + abilityProbId );
        }
    }

    /// <summary>
    /// Clears every highlight first, then highlights the entries matching the card's ability id and
    /// refreshes all labels. With no selected card, only the clearing happens.
    /// </summary>
    void SetInfoAbliltyListUI()
    {
        for (int i = 0; i < _ability_info_list.Count; i++)
        {
            _ability_info_list[i].ActiveAbility( false );
        }

        if ( _selected_card != null )
        {
            for (int i = 0; i < _ability_info_list.Count; i++)
            {
                if ( _ability_info_list[i].AbilityId == _selected_card._skillCard.enchant_ability_id )
                {
                    _ability_info_list[i].ActiveAbility(true);
                }

                _ability_info_list[i].SetInfo();
            }
        }
    }

    /// <summary>
    /// count is used only to name the new slot object.
    /// </summary>
    GameObject CreateEnchantAblityList( int count )
    {
        GameObject prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_ENCHANT_ABILITY_LIST") as GameObject;
        GameObject temp = NGUITools.AddChild( _ability_grid.gameObject , prefab );
        temp.name = string.Format( "{0}_ability_slot" , count );

        return temp;
    }

    /// <summary>
    /// The icon changes only when the bonus material group is found; otherwise the previous icon
    /// stays.
    /// </summary>
    void SetBonusMaterialInfo()
    {
        SKILL_ENCHANT_MATERIAL_GROUP bonusEnchantMaterial = DataManager.instance.GetEnchantMaterialGroup(_selected_card._skillCard.enchant_material_bonus_group);

        if ( bonusEnchantMaterial != null)
        {
            string spriteName = string.Format("Sprite{0}", bonusEnchantMaterial.displayResource);
            UtilForNGUI.SetTexture2( _bonus_material_icon , spriteName );
        }
    }

    /// <summary>
    /// There are three layouts. A maxed card gets the disabled reinforce button plus the ticket. A
    /// first enchant (count 0) gets only the one-time button. Any other card gets the reinforce
    /// button plus the ticket. A card with max 0 and count 0 gets the maxed layout because
    /// CheckAbleEnchant fails first.
    /// </summary>
    void SetEnchantButton()
    {
        if ( CheckAbleEnchant() == false )
        {
            _btn_reinforce_off.SetActive(true);
            _btn_reinforce_on.SetActive(false);
            _btn_once_enchant.SetActive( false );
            _btn_ticket.SetActive(true);
        }
        else
        {
            // 최초 강화부분.
            if ( _selected_card._skillCard.enchant_count == 0 )
            {
                _btn_once_enchant.SetActive( true );
                _btn_reinforce_off.SetActive(false);
                _btn_reinforce_on.SetActive(false);
                _btn_ticket.SetActive( false );
            }
            else
            {
                _btn_once_enchant.SetActive( false );
                _btn_reinforce_off.SetActive( false );
                _btn_reinforce_on.SetActive( true );
                _btn_ticket.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets both gauges to the current experience fraction and shows a maxed card as full. For
    /// example, exp 250 with maxExp 1000 gives 0.25 and "25.0%". The count labels are hidden when
    /// max is 0; otherwise the enabled label is activated and both texts are set.
    /// </summary>
    void SetEnchantInfo()
    {
        SKILL_ENCHANT_INFO enchantInfo = DataManager.instance._skillEnchantInfo;

        float exp = _selected_card._skillCard.enchant_exp;
        if ( _selected_card._skillCard.enchant_count >= _selected_card._skillCard.max_enchant_count )
        {
            exp = enchantInfo.maxExp;
        }

        _enchant_exp_gauge.value = exp / enchantInfo.maxExp;
        _exam_exp_gauge.value = _enchant_exp_gauge.value;
        string value = string.Format( "{0:F1}%" , _enchant_exp_gauge.value * 100f );
        _enchant_exp_label.text = value;

        string count_enchant = string.Format( StringManager.Instance().GetString( "Skill_Enchant_Button1" ) , 
        _selected_card._skillCard.enchant_count , _selected_card._skillCard.max_enchant_count );

        if ( _selected_card._skillCard.max_enchant_count == 0 )
        {
            _enchant_change_count_on.gameObject.SetActive(false);
            _enchant_change_count_off.gameObject.SetActive(false);
        }
        else
        {
            _enchant_change_count_on.gameObject.SetActive(true);
            _enchant_change_count_on.text = count_enchant;
            _enchant_change_count_off.text = count_enchant;
        }
        

        SetShowEnchantGuage();

        _enchant_cost = 0;
    }

    /// <summary>
    /// Returns false once enchant_count reaches max_enchant_count, which includes any card whose
    /// max is 0.
    /// </summary>
    public bool CheckAbleEnchant()
    {
        if ( _selected_card._skillCard.enchant_count >= _selected_card._skillCard.max_enchant_count  )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Calls ShowEnchantGuage(false) on the card copy only when its current ability row exists.
    /// </summary>
    void SetShowEnchantGuage()
    {
        SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility( _selected_card._skillCard.enchant_ability_id );
        if ( ability != null )
        {
            _selected_card.ShowEnchantGuage( false );
        }
    }

    /// <summary>
    /// If a preview animation is running, it is stopped and the preview gauge snaps to its target
    /// so the new one starts from a settled value. The added fraction is value/maxExp on top of the
    /// main gauge. For example, main 0.25 plus 500/1000 gives 0.75, while 900/1000 gives 1.15,
    /// capped to 1.0.
    /// </summary>
    public void SetExpectedEnchant( int value )
    {
        if ( _update_exam_guage != null )
        {
            StopCoroutine( _update_exam_guage );
            _update_exam_guage = null;

            _exam_exp_gauge.value = _exam_target_value;
        }

        SKILL_ENCHANT_INFO enchantInfo = DataManager.instance._skillEnchantInfo;
        float target_value = ( (float)value ) / ((float)enchantInfo.maxExp);
        target_value = _enchant_exp_gauge.value + target_value;
        if ( target_value >= 1.0f )
        {
            target_value = 1.0f;
        }

        _update_exam_guage = StartCoroutine( UpdateProgressBar( _exam_exp_gauge , target_value ) );
        _exam_target_value = target_value;
    }

    /// <summary>
    /// Both the reinforce and one-time labels show the same amount with thousands grouping.
    /// </summary>
    public void SetEnchantCost( int cost )
    {
        _lbl_enchant_cost.text = StringManager.Instance().GetStringThousandMarking( cost );
        _lbl_enchant_once_cost.text = StringManager.Instance().GetStringThousandMarking( cost );
        _enchant_cost = cost;
    }

    /// <summary>
    /// The icon comes from the configured ability-change cost item, and the label shows how many of
    /// that item the user owns, not a price.
    /// </summary>
    public void SetChangeAbilityCost()
    {
        SKILL_ENCHANT_INFO enchantInfo = DataManager.instance._skillEnchantInfo;

        string textureName = StringManager.Instance().GetTextureNameFromItemType( 
            (Define.ITEM_TYPE)enchantInfo.changeAbilityCost.itemType , 
            enchantInfo.changeAbilityCost.itemInfoID   );

        UtilForNGUI.SetTexture2( _change_ability_cost_icon , textureName );

        int materialCount =  GameGlobal.Instance().Inventory.GetOtherItemCount( 
            (Define.ITEM_TYPE)enchantInfo.changeAbilityCost.itemType , 
            enchantInfo.changeAbilityCost.itemInfoID , false );

        _change_ability_cost.text = materialCount.ToString();
    }

    /// <summary>
    /// Order matters: the state switches to SELECTED, the material inventory is shown and the right
    /// panel hidden, and only then is the card copy set up if the prefab instance exists. The cost
    /// is reset before the buttons are laid out, and the ability list is built last. Clicking the
    /// copy returns to NOT_SELECT.
    /// </summary>
    public void ProcessLargeItemClick( ITEM_skillcard_large_list largeItem )
    {
        SetState( ENCHANT_STATE.SELECTED );
        _guiSkill._guiSkillEnchantInventory.Show();
        _guiSkill._guiSkillRight.Hide();

        _selected_card_info = _prefab_instance.Instance;

        if (_selected_card_info != null)
        {
            _selected_card = util.GetOrAddComponent<ITEM_skillcard_large_list>( _selected_card_info );
            // The copy is initialized from the source item's card and slot index.
            _selected_card.Initialize( largeItem._skillCard , largeItem._SlotIndex );
            // Press-to-drag is disabled so the displayed copy cannot be dragged.
            _selected_card._UsePressToDrag = false;
            _selected_card.ShowEnchantGuage( false );

            SetBonusMaterialInfo();
            SetEnchantInfo();
            SetEnchantCost( 0 );
            SetChangeAbilityCost();
            SetEnchantButton();
            SetEnchantAblity();

            UIEventListener.Get(_selected_card.gameObject).onClick = OnButton_Back_To_Select;
        }
    }

    void OnButton_Show_Enchant_Detail_Info( GameObject btn )
    {
        _guiSkill.ShowEnchantTutorial( true );
    }

    /// <summary>
    /// Reverses a selection: it refreshes the skill cards, shows the right panel and hides the
    /// inventory and ability list. _selected_card is left assigned.
    /// </summary>
    public void OnNotSelectState()
    {
        SetState( ENCHANT_STATE.NOT_SELECT );

        _guiSkill.RefreshSkillCard();

        _guiSkill._guiSkillRight.Show();
        _guiSkill._guiSkillEnchantInventory.Hide();

        _abilityList.gameObject.SetActive( false );
    }

    /// <summary>
    /// Ignored in tutorial mode. With no card it shows a toast. With a card it requires selected
    /// materials and then checks the wallet for _enchant_cost gold; if that passes, a confirm popup
    /// sends the request, and otherwise ENCHANT is stored as the skill GUI's reserved state.
    /// </summary>
    void OnButton_Enchant(GameObject btn)
    {
        if ( _isTutorial == true )
        { return; }

        // 강화 버튼.
        if ( _state == ENCHANT_STATE.NOT_SELECT )
        {
            PopupManager.ShowToastID("Skill_Enchant_NoSelectCard");
        }
        else
        {
            if ( _state == ENCHANT_STATE.SELECTED )
            {
                if (_guiSkill._guiSkillEnchantInventory.CheckSelectedMaterial() == false)
                {
                    PopupManager.ShowToastID("Skill_Enchant_NoSelectCraft");
                }
                else
                {
                    string message = StringManager.Instance().GetString("Skill_Enchant_DoEnchant");
                    if (util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_GOLD, _enchant_cost) == true)
                    {
                        PopupManager.Instance.ShowPopup(new PopupInfo()
                        {
                            popupType = PopupManager.POPUPTYPE.OKCANCEL,
                            message = message,
                            okAction = new System.Action(OnButton_Send_Enchant)
                        });
                    }
                    else
                    {
                        _guiSkill._ReservedState = GUIskill.SKILL_STATE.ENCHANT;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns UI camera input off before sending. In the shown code it is turned back on only in
    /// UpdateProgressBar, once a completion-flagged gauge reaches 1.
    /// </summary>
    void OnButton_Send_Enchant()
    {
        GameGlobal.Instance().SetActiveUICameraInput( false );
        _guiSkill._guiSkillEnchantInventory.Send_Enchant_Skill_Card( _selected_card._skillCard.seq );
    }

    /// <summary>
    /// Ignored in tutorial mode. It needs at least one enchant ticket in the inventory before the
    /// confirm popup opens.
    /// </summary>
    void OnButton_Change_Enchant(GameObject btn)
    {
        if ( _isTutorial == true )
        { return; }

        // 강화복원 버튼.
        if (_state == ENCHANT_STATE.NOT_SELECT)
        {
            PopupManager.ShowToastID("Skill_Enchant_NoSelectCard");
        }
        else
        {
            if ( _state == ENCHANT_STATE.SELECTED )
            {
                List<USER_ITEM_OTHER> user_items = GameGlobal.Instance().Inventory.GetOtherItemList(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET);

                if ( user_items.Count <= 0 )
                {
                    PopupManager.ShowToastID("Skill_Enchant_NeedTicket");
                }
                else
                {
                    // 이미 강화한 부분입니다. 재강화하시겠습니까?
                    string message = StringManager.Instance().GetString( "Skill_Enchant_ChangeAbility");

                    PopupManager.ShowPopupEx(new PopupInfo()
                    {
                        popupType = PopupManager.POPUPTYPE.OKCANCEL,
                        message = message,
                        okAction = new System.Action(OnUseTicket)
                    });
                }
            }
        }
    }

    /// <summary>
    /// Reads the ticket list again at confirm time and sends the first ticket's seq together with
    /// the card's seq; with no tickets, nothing is sent.
    /// </summary>
    void OnUseTicket()
    {
        List<USER_ITEM_OTHER> user_items = GameGlobal.Instance().Inventory.GetOtherItemList(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_TICKET);

        if (user_items.Count > 0)
        {
            NetworkProcess.Instance().Send_CG_ENCHANT_SKILL_ABILITY_CHANGE(_selected_card._skillCard.seq, user_items[0].seq);
        }
    }

    public void OnSkillCardRelease(GUIGodDragDropItem item)
    {
    }

    /// <summary>
    /// Selects the dragged card only when the drop target intersects the drop collider's bounds.
    /// </summary>
    public void OnSkillCardDrop(GUIGodDragDropItem srcItem, GUIGodDragDropItem targetItem)
    {
        if ( targetItem.IsIntersects( _drop_collder.bounds ) )
        {
            ITEM_skillcard_large_list item = srcItem as ITEM_skillcard_large_list;
            ProcessLargeItemClick( item );
        }
    }

    public void OnButton_Back_To_Select( GameObject btn )
    {
        OnNotSelectState();
    }

    /// <summary>
    /// Updates the consumed ticket item in the inventory, shows the result popup flagged as a
    /// ticket use, then refreshes the owned-ticket count label.
    /// </summary>
    public void OnReceive_Change_Enchant_Ability( P_GC_ENCHANT_SKILL_ABILITY_CHANGE packet )
    {
        GameGlobal.Instance().Inventory.UpdateOtherItem( packet.userItemOther );

        ShowResultEnchantEffect( packet.userItemInfo , true );

        SetChangeAbilityCost();
    }

    public void OnReceive_Use_Enchant( P_GC_ENCHANT_SKILL packet )
    {
        GameGlobal.Instance().SetActiveUICameraInput( false );

        SKILL_ENCHANT_INFO enchantInfo = DataManager.instance._skillEnchantInfo;

        // The count text uses the card copy's counts before this reply is applied, since the copy
        // is refreshed later in OnRefresh_Info.
        string count_enchant = string.Format( StringManager.Instance().GetString( "Skill_Enchant_Button1" ) , _selected_card._skillCard.enchant_count , _selected_card._skillCard.max_enchant_count );
        _enchant_change_count_on.text = count_enchant;
        _enchant_change_count_off.text = count_enchant;

        // For example, with maxExp 1000, an exp of 300 gives a target of 0.3, so the animation
        // ends at 0.3 without the completion branch. An exp of 0 is treated as full and gives 1.0,
        // which triggers the effect and the result popup.
        float exp = packet.userItemInfo.enchant_exp;
        if ( _selected_card._skillCard.enchant_count >= _selected_card._skillCard.max_enchant_count )
        {
            exp = enchantInfo.maxExp;
        }
        // 만렙이 아니고 EXP가 0인 경우. (증강&리트리 후 GUI갱신이 느려서 문제가 생긴다.)
        if ( packet.userItemInfo.enchant_exp == 0 )
        {
            exp = enchantInfo.maxExp;
        }

        // Stops a running main-gauge animation and snaps the gauge to the last written value
        // before starting a new one.
        if ( _update_enchant_guage != null )
        {
            StopCoroutine( _update_enchant_guage );
            _update_enchant_guage = null;

            _enchant_exp_gauge.value = _enchant_target_value ;
        }

        float target_value = exp / enchantInfo.maxExp;
        _update_enchant_guage = StartCoroutine( UpdateProgressBar( _enchant_exp_gauge , target_value , true , packet.userItemInfo ) );
        // The preview is cleared because the materials were spent, and the cost is reset to zero
        // below.
        _exam_exp_gauge.value = 0f;

        SetEnchantCost(0);
    }

    /// <summary>
    /// Moves the gauge toward the target at 0.6 per second, so going from 0.25 to 1.0 takes about
    /// 1.25 seconds. Each frame it writes _enchant_target_value and the shared percentage label,
    /// even when animating the preview gauge. With completeEffect, reaching 1 shows the result
    /// popup, deactivates the effect after a delay and turns input back on; otherwise it stops once
    /// the gauge approximately equals the target.
    /// </summary>
    IEnumerator UpdateProgressBar( UIProgressBar guage , float target_value , bool completeEffect = false , USER_ITEM_SKILL skillInfo = null )
    {
        float speed = 0.6f;

        while (true)
        {
            guage.value = Mathf.MoveTowards(guage.value, target_value, speed * Time.deltaTime );

            _enchant_target_value = guage.value;

            _enchant_exp_label.text = string.Format( "{0:F1}%" , guage.value * 100f );

            if ( completeEffect == true && guage.value >= 1.0f )
            {
                ShowResultEnchantEffect( skillInfo );
                StartCoroutine( util.DelayDeactiveByEffectAlive( _effect_enchant_complete , false ) );
                GameGlobal.Instance().SetActiveUICameraInput(true);
                break;
            }
            if ( Mathf.Approximately( guage.value , target_value ) )
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing for null skillInfo. Otherwise it stores the ticket flag and info for
    /// OnRefresh_Info and opens the completion popup, whose OK calls OnRefresh_Info. The card,
    /// title and description are filled only when the ability row exists.
    /// </summary>
    void ShowResultEnchantEffect( USER_ITEM_SKILL skillInfo , bool isUseTicket = false )
    {
        if ( skillInfo != null )
        {
            GameGlobal.Instance().SetActiveUICameraInput( false );
            _isUseTicket = isUseTicket;
            _temp_user_item_skill = skillInfo;

            PopupInfo popup = new PopupInfo();
            POPUP_complete_popup_skillcard_alert.EnchantInfo enchantInfo = new POPUP_complete_popup_skillcard_alert.EnchantInfo();

            popup.popupType = PopupManager.POPUPTYPE.SKILLCARD_ENCHANT_COMPLETE;
            popup.arg = enchantInfo;
            popup.okAction = OnRefresh_Info;

            enchantInfo.user_item_skill = skillInfo;
            SKILL_ENCHANT_ABILITY ability = DataManager.instance.GetSkillEnchantAbility( skillInfo.enchantAbilityID );
            if ( ability != null )
            {
                enchantInfo.skillcard = _selected_card._skillCard;
                enchantInfo.ablility_title = StringManager.Instance().GetString( ability.titleStringIndex );
                enchantInfo.ablility_desc = string.Format( StringManager.Instance().GetString( ability.descStringIndex ) , ability.abilityValue[0] , ability.abilityValue[1] );
            }

            PopupManager.ShowPopupEx( popup );
        }
    }

    /// <summary>
    /// A maxed card gets both animations stopped, the main gauge full and the preview cleared. A
    /// non-maxed enchant result zeroes both gauges for the new level, while a ticket change keeps
    /// them. After that it re-lays out the buttons, the gauge visibility and the ability list, then
    /// refreshes the card copy with the stored skill info.
    /// </summary>
    void OnRefresh_Info()
    {
        if ( CheckAbleEnchant() == false)
        {
            // 카드 만렙 (MAX)
            if (_update_enchant_guage != null)
            {
                StopCoroutine(_update_enchant_guage);
                _update_enchant_guage = null;
            }

            if (_update_exam_guage != null)
            {
                StopCoroutine(_update_exam_guage);
                _update_exam_guage = null;
            }

            _enchant_exp_gauge.value = 1f;
            _enchant_exp_label.text = "100.0%";
            _exam_exp_gauge.value = 0f;
        }
        else
        {
            if ( _isUseTicket == false )
            {
                if (_update_enchant_guage != null)
                {
                    StopCoroutine(_update_enchant_guage);
                    _update_enchant_guage = null;
                }

                if (_update_exam_guage != null)
                {
                    StopCoroutine(_update_exam_guage);
                    _update_exam_guage = null;
                }

                _enchant_exp_gauge.value = 0f;
                _exam_exp_gauge.value = 0f;
                _enchant_exp_label.text = "0.0%";
            }
        }

        SetEnchantButton();
        SetShowEnchantGuage();

        SetEnchantAblity();

        if ( _selected_card != null )
        {
            _selected_card.RefreshInfo( _temp_user_item_skill );
        }
    }
}
