/*
 * Shows the skill card's enchant materials: it builds a list of unexpired enchant-material items
 * from the inventory, shows them in a reusable grid, and lets the player place them into six
 * selection slots. Selection changes from grid cells and slots come back through OnRefresh, which
 * calls PushMaterial or PopMaterial and then recalculates the gold cost and expected exp on
 * _guiSkill._guiSkillEnchant. Create must be followed by Initialize before Show, since every UI
 * reference is looked up there. Send_Enchant_Skill_Card sends the slotted item seqs, and
 * RefreshSelectedMaterial handles the reply by playing per-slot effects and number animations that
 * coroutines and LateUpdate later wind down. A coroutine watches the earliest item expiry and
 * rebuilds the list once it passes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using GodLib;

/// <summary>
/// 스킬 카드 재료 인벤토리 창 
/// </summary>
public class GUISkillEnchantIventory : MonoBehaviour {

    private UIGridReuse			_grid_reuse_materail  = null;
	private GUIskill			_guiSkill			  = null;
	private UITweener 			_tweener 			  = null;

	private UILabel				_inventory_count	  = null;
	private UnityEngine.GameObject		_empty_inventory	  = null;

	private UISprite			_sort_get_arrow		  = null;
	private UISprite			_sort_type_arrow	  = null;
    /// <summary>
    /// Number of slots whose number animation DisAppearSelectMaterial started; LateUpdate waits
    /// until none of the first that many slots is still playing, then plays their finish clip and
    /// resets this to zero.
    /// </summary>
    private int _playAnimationCount = 0;

	private bool				_sort_get			  = false;
	private bool				_sort_type			  = false;

	private List<MaterialInfo>				_material_info_list		= new List<MaterialInfo>();
	private List<SelectMaterial>			_select_material		= new List<SelectMaterial>();

    /// <summary>
    /// Slot effects still running after an enchant reply; each effect's completion callback
    /// decrements it and CheckEffectsAlive waits for it to reach zero.
    /// </summary>
    private int             _ref_effect_alive_count = 0;
    /// <summary>
    /// Non-null while CheckEffectsAlive runs, so only one watcher and one DisAppearSelectMaterial
    /// start per reply.
    /// </summary>
    private Coroutine       _check_alive_effects_iter = null;

    /// <summary>
    /// Earliest limittime among the listed materials, compared against
    /// TimeManager.GetCurrntUTCTime; 0 means none has been found yet.
    /// </summary>
    private long            _lessLimitTime = 0;
    /// <summary>
    /// Instantiates the prefab under trParent and attaches this component; Initialize must be
    /// called next because every field is still null.
    /// </summary>
    public static GUISkillEnchantIventory Create ( Transform trParent )
    {
        UnityEngine.GameObject resource = ResourceManager.Load ("Prefab/GUI/Skill/SKILL_UI_ENCHANT_MATERAIL_INVENTORY") as UnityEngine.GameObject;
        UnityEngine.GameObject inventory_obj		= ResourceManager.Instantiate(resource, trParent);

		return inventory_obj.AddComponent < GUISkillEnchantIventory >();
    }

	public void Initialize ( GUIskill gui_skill ) {

		_guiSkill     = gui_skill;
		_tweener      = gameObject.GetComponent < UITweener >();
		
		// The grid is sized from _material_info_list.Count through ResetPosition and asks
		// OnGridItemActive to fill each visible cell.
		_grid_reuse_materail = util.GetOrAddComponent <UIGridReuse>( util.Find( gameObject, "inventory/ScrollView/Grid", false ) );
		_grid_reuse_materail._Prefab = ResourceManager.Load ("Prefab/GUI/Skill/SKILL_UI_ENCHANT_MATERIAL") as UnityEngine.GameObject;
		_grid_reuse_materail.Initialize(OnGridItemActive);

		UnityEngine.GameObject selct_list = util.Find( gameObject, "select_material/list", false );
		_select_material.Clear();

		// Six slots are built here; Send_Enchant_Skill_Card also uses a six-element array indexed
		// by slot, so both counts must change together.
		for ( int i = 0; i < 6; ++i )
		{
			string img_slot     = string.Format("img_{0}", i);
			UnityEngine.GameObject img_obj    = util.Find( selct_list, img_slot, false );
			UnityEngine.GameObject resource   = ResourceManager.Load ("Prefab/GUI/Skill/SKILL_UI_ENCHANT_SELECT_MATERIAL_LIST") as UnityEngine.GameObject;
			UnityEngine.GameObject prop_obj      = NGUITools.AddChild ( img_obj, resource );

            UnityEngine.GameObject resource2 = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_ENCHANT_SELECT_MATERIAL_LIST_NUM") as UnityEngine.GameObject;
            UnityEngine.GameObject multi_obj = NGUITools.AddChild(prop_obj, resource2);
            // SelectMaterial.Init looks this object up by this exact name under the slot, so
            // renaming it breaks slot setup.
            multi_obj.name = "effect_number";

            SelectMaterial select_materail      = new SelectMaterial();
			// img_obj is passed as the parent where the "skillcard_en" effect is found, and
			// prop_obj as the slot holding the labels and icon.
			select_materail.Init( i, img_obj, prop_obj, OnRefresh );

			_select_material.Add( select_materail );
		}

        _inventory_count = util.Find(this.gameObject, "inventory/tab/btn_material_inventory/label_inventory_count", false).GetComponent<UILabel>();
        _empty_inventory = util.Find(this.gameObject, "inventory/empty", false);
        _empty_inventory.SetActive(false);

		_sort_type_arrow = util.Find( gameObject, "inventory/tab/btn_type/arrow_updown", false ).GetComponent<UISprite>();
		_sort_get_arrow  = util.Find( gameObject, "inventory/tab/btn_date/arrow_updown", false ).GetComponent<UISprite>();

		UIEventListener.Get (util.Find( gameObject, "inventory/tab/btn_type", false)).onClick               = OnButton_Sort_Type;
		UIEventListener.Get (util.Find( gameObject, "inventory/tab/btn_date", false)).onClick               = OnButton_Sort_Get;

		UIEventListener.Get (util.Find( gameObject, "select_material/btn_auto", false)).onClick             = OnButton_Auto_Select;
        UIEventListener.Get(util.Find(gameObject, "inventory/tab/btn_material_inventory", false)).onClick   = OnButton_btn_Show_Enchant_Materail;

        SetMaterialInventoryCount();
	}

    /// <summary>
    /// Refreshes every slot's remaining-time label each frame, then checks whether the enchant
    /// number animations have all stopped.
    /// </summary>
    private void LateUpdate()
    {
        for( int i = 0; i < _select_material.Count; ++i )
        {
            _select_material[i].UpdateLimitTime();
        }

        if (_playAnimationCount > 0)
        {
            bool isPlaying = false;
            for (int i = 0; i < _playAnimationCount; ++i)
            {
                if( _select_material.Count > i )
                {
                    if (_select_material[i].AniEffectNumber.isPlaying == true)
                    {
                        isPlaying = true;
                        break;
                    }
                }
            }

            // The finish clip plays only once no started animation is still running, so all slots
            // close together rather than one by one.
            if (isPlaying == false)
            {
                for (int i = 0; i < _playAnimationCount; ++i)
                {
                    if( _select_material.Count > i )
                    {
                        _select_material[i].PlayFinishEffectNumberAnimation();

                    }
                }
                _playAnimationCount = 0;
            }
        }
    }

	/// <summary>
	/// index is a position in _material_info_list; a cell with no EnchantMaterialInfo component is
	/// left unrefreshed.
	/// </summary>
	private void OnGridItemActive( int index, UnityEngine.GameObject item_object)
	{
		EnchantMaterialInfo controller = util.GetOrAddComponent <EnchantMaterialInfo>( item_object );

		if (controller == null)
		{
			return;
		}

		_material_info_list[index].Refresh( item_object, controller );
	}
	
	/// <summary>
	/// Rebuilds the list from the inventory, dropping items whose limittime is at or before now and
	/// tracking the smallest remaining limittime. Example: limittimes 500, 300 and 900 with the
	/// current time at 400 skip 300 and leave _lessLimitTime at 500.
	/// </summary>
	private void CreateMaterialInfo()
	{
		ReleaseMaterialInfo ();
		_lessLimitTime = 0;

		List<USER_ITEM_OTHER> list = GameGlobal.Instance().Inventory.GetOtherItemList ( Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL );

		//시간 제한 있는 아이템들.
		for ( int i = 0; i < list.Count; ++i )
		{
            MaterialInfo info = new MaterialInfo();
            // Init runs before the expiry test, so expired items are initialised and then dropped
            // without being added.
            info.Init(list[i], _guiSkill._guiSkillEnchant, OnRefresh);

			if( TimeManager.GetCurrntUTCTime() >= list[i].limittime)
			{
				continue;
			}

			_material_info_list.Add(info);

            // Zero serves as "none found yet", so the first unexpired item always sets the
            // minimum.
            if( _lessLimitTime == 0 )
            {
                _lessLimitTime = list[i].limittime;
            }
            else
            {
                if( _lessLimitTime > list[i].limittime)
                {
                    _lessLimitTime = list[i].limittime;
                }
            }
        }

        // The watcher starts only if some unexpired time exists; stopping by name first keeps a
        // single CoRefreshLessTime running.
        if( _lessLimitTime - TimeManager.GetCurrntUTCTime() > 0 )
        {
            StopCoroutine("CoRefreshLessTime");
            StartCoroutine("CoRefreshLessTime");
        }

		_grid_reuse_materail.ResetPosition (_material_info_list.Count);

        SetMaterialInventoryCount();
	}

    /// <summary>
    /// Polls every 0.5 seconds; once the earliest expiry is strictly in the past, it replays the
    /// tween, empties the slots and rebuilds the list, and the rebuild starts a new watcher for the
    /// next expiry.
    /// </summary>
    private IEnumerator     CoRefreshLessTime()
    {
        long remainTime = 0;

        while (true)
        {
            remainTime = _lessLimitTime - TimeManager.GetCurrntUTCTime();
            if (remainTime < 0)
            {
                _lessLimitTime = 0;
                _tweener.ResetToBeginning();
                _tweener.PlayForward();
                ClearSelectedMaterial();
                CreateMaterialInfo();
                break;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Replaces the list with exactly one item by itemInfoId, with no expiry check and no change to
    /// _lessLimitTime or the watcher.
    /// </summary>
    public void CreateTutorialMaterial(int itemInfoId)
    {
        ReleaseMaterialInfo();
        USER_ITEM_OTHER item = GameGlobal.Instance().Inventory.GetOtherItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL, itemInfoId);
        MaterialInfo info = new MaterialInfo();


        info.Init(item, _guiSkill._guiSkillEnchant, OnRefresh);
        _material_info_list.Add(info);

        _grid_reuse_materail.ResetPosition(_material_info_list.Count);
        SetMaterialInventoryCount();
    }
    
    /// <summary>
    /// Formats the owned count and capacity as NGUI colour-tagged text; for example, 3 owned with
    /// capacity 50 gives "[CCFF58FF]3[-]/50" with the first number coloured. The count comes from
    /// the inventory, not from the filtered _material_info_list.
    /// </summary>
    private void SetMaterialInventoryCount()
    {
        int invenCount = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL);
        string strInvenCount = string.Format("[CCFF58FF]{0}[-]/{1}", invenCount, DataManager.instance._skillEnchantInfo.inventoryCount);

        _inventory_count.text = strInvenCount;

        // The empty marker shows whenever the inventory count is zero or less.
        if (invenCount <= 0) 
        {
            _empty_inventory.SetActive(true);
        }
        else
        {
            _empty_inventory.SetActive(false);
        }
    }

	private void ReleaseMaterialInfo()
	{
		_material_info_list.Clear ();
	}

	/// <summary>
	/// Removes only the first entry with a matching seq; if no entry matches, the list is left as
	/// it was.
	/// </summary>
	private void ReleaseMaterialInfo( long seq )
	{
		for( int i = 0; i < _material_info_list.Count; ++i )
		{
			if(_material_info_list[i].Item_Info.seq == seq )
			{
				_material_info_list.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Returns true once any slot holds an item, and false when all six are empty.
	/// </summary>
	public bool CheckSelectedMaterial()
	{
		bool isSelected = false;
		for( int i = 0; i < _select_material.Count; ++i )
		{
			if( _select_material[i].SelectedItem != null)
			{
				isSelected = true;
				break;
			}
		}

		return isSelected;
	}

    /// <summary>
    /// Rejects a newly selected material when every slot is full or the card is already at max exp,
    /// calling info.UnSelect so the cell reverts; otherwise it fills the first empty slot.
    /// </summary>
    private void PushMaterial(MaterialInfo info)
    {
        if (!CheckEmptyMaterial())
        {
            PopupManager.ShowToastID("Skill_Enchant_CraftFull");
            info.UnSelect();
            return;
        }

        // The projection uses only materials already in slots, since info is not slotted yet.
        // Example: enchant_exp 80 and slotted exp 15 against maxExp 100 give 0.95, so the new
        // material is accepted even if it adds 30; with slotted exp 20 the result is 1.0 and it is
        // rejected.
        float now = (float)_guiSkill._guiSkillEnchant.Selected_Card._skillCard.enchant_exp / (float)DataManager.instance._skillEnchantInfo.maxExp;
        float plus = (float)CalculateEnchantValue() / (float)DataManager.instance._skillEnchantInfo.maxExp;
        float res = now + plus;
        if (res * 100.0f >= 100.0f)
        {
            PopupManager.ShowToastID("Skill_Enchant_NomoreCraft");
            info.UnSelect();

            return;
        }

        // A material already in a slot, matched by seq, is not slotted twice.
        SelectMaterial same = CheckSameMaterial(info);

        if (same == null)
        {
            for (int i = 0; i < _select_material.Count; ++i)
            {
                if (_select_material[i].SelectedItem == null)
                {
                    _select_material[i].SelectItem(info);
                    break;
                }
            }
        }       
    }

	/// <summary>
	/// UnSelectItem also calls UnSelect on the MaterialInfo, so the grid cell's state is reverted
	/// as well.
	/// </summary>
	private void PopMaterial( MaterialInfo info )
	{
		SelectMaterial same = CheckSameMaterial ( info );

		if( same != null )
		{
			same.UnSelectItem();
		}
	}

	private void ClearSelectedMaterial()
	{
		for( int i = 0; i < _select_material.Count; ++i )
		{
			_select_material[i].UnSelectItem();
		}
    }

    private bool CheckEmptyMaterial()
    {
    	for( int i = 0; i < _select_material.Count; ++i )
    	{
            if (_select_material[i].SelectedItem == null)
            {
                return true;
            }
    	}
        return false;
    }

    /// <summary>
    /// Matches by Item_Info.seq rather than by reference, so a rebuilt MaterialInfo for the same
    /// item still finds its slot.
    /// </summary>
    private SelectMaterial CheckSameMaterial( MaterialInfo info  )
	{
		for( int i = 0; i < _select_material.Count; ++i )
		{
			if( _select_material[i].SelectedItem == null )
				continue;

			if(info.Item_Info.seq == _select_material[i].SelectedItem.Item_Info.seq )
			{
				return _select_material[i];
			}
		}

		return null;
	}


	/// <summary>
	/// Shared callback for grid cells and slot clicks; it acts on info.Selected as already changed
	/// by the caller.
	/// </summary>
	private void OnRefresh( MaterialInfo info )
	{
		MLog.Log ("[GUISkillEnchantInventory::OnRefresh] Seq[ " + info.Item_Info.seq + " ], info._selected : " + info.Selected);

		if( info.Selected )
		{
            PushMaterial ( info );
		}
		else
		{
			PopMaterial( info );
			// Removal can leave a gap, so the remaining slotted items are shifted to the front.
			SortSelectMaterialList();
		}

        //강화액 계산.
        CalculateEnchantCost();

        //증가 예상치 
        int expectedEnchant = CalculateEnchantValue();
        _guiSkill._guiSkillEnchant.SetExpectedEnchant(expectedEnchant);   
    }

    /// <summary>
    /// Sums needGoldValue over the slotted materials; a material missing from the table adds
    /// nothing, and no slotted items give a cost of 0.
    /// </summary>
    private void CalculateEnchantCost()
    {
        int totalCost = 0;
        for (int i = 0; i < _select_material.Count; ++i)
        {
            if( _select_material[i].SelectedItem != null )
            {
                ITEM_SKILL_ENCHANT_MATERIAL material = DataManager.instance.GetSkillEnchantMaterial(_select_material[i].SelectedItem.Item_Info.iteminfo_ID);
                if( material != null )
                {
                    totalCost += material.needGoldValue;
                }
            }
        }

        _guiSkill._guiSkillEnchant.SetEnchantCost(totalCost);
    }

    /// <summary>
    /// Sums exp of the slotted materials, applying the card's percentage multiplier only when the
    /// material's group matches the card's bonus group. If that group is not in the table, the
    /// material adds nothing. Example: a matching exp 30 with multiplier 150 gives 45, and a
    /// non-matching exp 10 adds 10, for 55.
    /// </summary>
    private int CalculateEnchantValue()
    {
        int expectedEnchant = 0;
        for (int j = 0; j < _select_material.Count; ++j)
        {
            if (_select_material[j].SelectedItem != null)
            {
                ITEM_SKILL_ENCHANT_MATERIAL material = DataManager.instance.GetSkillEnchantMaterial(_select_material[j].SelectedItem.Item_Info.iteminfo_ID);
                if (material != null)
                {
                    int group = _guiSkill._guiSkillEnchant.Selected_Card._skillCard.enchant_material_bonus_group;
                    int multi_bonus_value = _guiSkill._guiSkillEnchant.Selected_Card._skillCard.enchant_material_bonus_multiply;

                    SKILL_ENCHANT_MATERIAL_GROUP skillMaterialGroup = DataManager.instance.GetEnchantMaterialGroup(group);
                    if (skillMaterialGroup != null)
                    {
                        if (skillMaterialGroup.group == material.group)
                        {
                            // multi_bonus_value is a percentage of the exp, rounded down only after
                            // the multiplication: a multiplier of 150 gives exp * 1.5. Example: exp
                            // 20 with multiplier 250 adds 20 * 250 / 100 = 50.
                            expectedEnchant += (material.exp * multi_bonus_value / 100);
                        }
                        else
                        {
                            expectedEnchant += material.exp;
                        }
                    }
                }
            }
        }

        return expectedEnchant;
    }

	/// <summary>
	/// Compacts slotted items to the front in slot order; for example, A, empty, C, empty, E, empty
	/// becomes A, C, E followed by three empty slots.
	/// </summary>
	private void SortSelectMaterialList()
	{
		List<SelectMaterial> selectlist = new List<SelectMaterial>();
		selectlist.Clear();
		for (int i = 0; i< _select_material.Count; ++i)
		{
			if (_select_material[i].SelectedItem == null)
				continue;

			selectlist.Add(_select_material[i]);
		}

		for (int i = 0; i < _select_material.Count; ++i)
		{
			if (i < selectlist.Count)
			{
				_select_material[i].SelectItem(selectlist[i].SelectedItem);
			}
			else
			{
				// RemoveSelectedItem clears the slot without calling UnSelect, because its item
				// has moved to an earlier slot and must stay selected.
				_select_material[i].RemoveSelectedItem();
			}
		}
	}

	/// <summary>
	/// Picks materials whose table group equals the card's enchant_material_bonus_group and selects
	/// the best of them into the slots, up to the slot count; if none qualify, it shows a toast and
	/// leaves the slots untouched.
	/// </summary>
	private void OnButton_Auto_Select( UnityEngine.GameObject btn )
	{
		int group = _guiSkill._guiSkillEnchant.Selected_Card._skillCard.enchant_material_bonus_group;

		List <MaterialInfo> _target_list = new List<MaterialInfo>();

		for(int i = 0; i < _material_info_list.Count; ++i )
		{
			ITEM_SKILL_ENCHANT_MATERIAL iteminfo = DataManager.instance.GetSkillEnchantMaterial( _material_info_list[i].Item_Info.iteminfo_ID );

			if( iteminfo != null )
			{
				if( iteminfo.group == group )
				{
					_target_list.Add( _material_info_list[i] );
				}
			}
		}

		if (_target_list.Count == 0)
		{
            PopupManager.ShowToastID("Skill_Enchant_SpecialCraftAlert");
            return;
		}

		// Higher exp comes first, and ties go to the earlier limittime. Example: (exp 50, 900),
		// (exp 30, 100), (exp 50, 300) sort to (50, 300), (50, 900), (30, 100).
		_target_list.Sort(delegate(MaterialInfo lhs, MaterialInfo rhs)
		{
			ITEM_SKILL_ENCHANT_MATERIAL lhs_st_info = DataManager.instance.GetSkillEnchantMaterial(lhs.Item_Info.iteminfo_ID);
			ITEM_SKILL_ENCHANT_MATERIAL rhs_st_info = DataManager.instance.GetSkillEnchantMaterial(rhs.Item_Info.iteminfo_ID);

			if(lhs_st_info.exp == rhs_st_info.exp)
			{
				return lhs.Item_Info.limittime.CompareTo(rhs.Item_Info.limittime);
			}
			return -lhs_st_info.exp.CompareTo(rhs_st_info.exp);
		});

		// Slots are emptied before the picks, so auto select replaces any manual selection.
		ClearSelectedMaterial();
		for( int i = 0; i < _select_material.Count; ++i )
		{
			if(i >= _target_list.Count)
			{
				break;
			}

			// Finds the list entry identical by reference to the chosen target and selects it
			// through its own OnButton_Select.
			for( int j = 0; j < _material_info_list.Count; ++j )
			{
				if( _material_info_list[j] == _target_list[i])
				{
					_material_info_list[j].OnButton_Select();
					break;
				}
			}
		}

		_grid_reuse_materail.ResetPosition (-1);

		_target_list.Clear();
    }

	/// <summary>
	/// The first press sorts by iteminfo_ID ascending and shows the down arrow; the next press
	/// sorts descending with the up arrow, alternating after that.
	/// </summary>
	private void OnButton_Sort_Type( UnityEngine.GameObject btn )
	{
		if (_sort_type == false)
		{
			_material_info_list.Sort(delegate(MaterialInfo lhs, MaterialInfo rhs) 
			{
				int ret = lhs.Item_Info.iteminfo_ID.CompareTo(rhs.Item_Info.iteminfo_ID);
				return ret;
			});

			_sort_type_arrow.spriteName = "Skill_sort_down";
			_sort_type = true;
		}
		else
		{
			_material_info_list.Sort(delegate(MaterialInfo lhs, MaterialInfo rhs) 
			{
				int ret = rhs.Item_Info.iteminfo_ID.CompareTo(lhs.Item_Info.iteminfo_ID);
				return ret;
			});

			_sort_type_arrow.spriteName = "Skill_sort_up";
			_sort_type = false;
		}

		_grid_reuse_materail.ResetPosition( _material_info_list.Count );
    }

	/// <summary>
	/// The first press puts the earliest limittime first with the down arrow, and the next press
	/// puts the latest first with the up arrow.
	/// </summary>
	private void OnButton_Sort_Get( UnityEngine.GameObject btn )
	{
		if (_sort_get == false)
		{
			_material_info_list.Sort( delegate(MaterialInfo lhs, MaterialInfo rhs) 
			{
				return lhs.Item_Info.limittime.CompareTo( rhs.Item_Info.limittime );                
			});

			_sort_get_arrow.spriteName = "Skill_sort_down";
			_sort_get = true;
		}
		else
		{
			_material_info_list.Sort( delegate(MaterialInfo lhs, MaterialInfo rhs) 
			{
				return rhs.Item_Info.limittime.CompareTo( lhs.Item_Info.limittime );                
			});

			_sort_get_arrow.spriteName = "Skill_sort_up";
			_sort_get = false;
		}

		_grid_reuse_materail.ResetPosition( _material_info_list.Count );
    }

    private void OnButton_btn_Show_Enchant_Materail(UnityEngine.GameObject btn)
    {
        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.SKILLCARD_ENCHANT_MATERIAL_INVENTORY;

        PopupManager.ShowPopupEx(info);
    }

    /// <summary>
    /// Activates the window and replays its tween, then empties the slots before rebuilding, so no
    /// slot keeps a MaterialInfo from the previous list.
    /// </summary>
    public void Show()
	{
		gameObject.SetActive(true);
		_tweener.ResetToBeginning();
		_tweener.PlayForward();

		ClearSelectedMaterial();
		CreateMaterialInfo();
        
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}


	/// <summary>
	/// Builds one seq per slot, in slot order, with 0 for an empty slot; the server reply's
	/// seq_list is read back with the same indexes.
	/// </summary>
	public void Send_Enchant_Skill_Card( long skillcard_seq )
	{
		long[] materail_list = new long[6];

		for( int i = 0; i< _select_material.Count; ++i )
		{
			if ( _select_material[i].SelectedItem == null )
            {
                materail_list[i] = 0;
            }
			else
			{
				materail_list[i] = _select_material[i].SelectedItem.Item_Info.seq;
			}
		}
		
		NetworkProcess.Instance ().Send_CG_ENCHANT_SKILL ( skillcard_seq, materail_list );
	}

	/// <summary>
	/// Reads packet.seq_list by slot index and skips zeros; for each consumed slot that is still
	/// filled, it shows the effect, stores the multiplier and schedules clean-up. Every nonzero seq
	/// is removed from the list, even when its slot index is out of range.
	/// </summary>
	public void RefreshSelectedMaterial( P_GC_ENCHANT_SKILL packet )
	{
        _ref_effect_alive_count = 0;
        for (int i = 0; i < packet.seq_list.Length; ++i)
        {
            if (packet.seq_list[i] == 0)
            {
                continue;
            }

			if (i < _select_material.Count && _select_material[i].SelectedItem != null )
			{
                _ref_effect_alive_count++;
				_select_material[i].ShowEffect ( true ); 
                _select_material[i].SetEnchantGrade(packet.enchantMultiply[i]);
                
                // Only the first consumed slot starts the alive watcher and the staggered icon
                // hiding; later slots only add to the counter.
                if( _check_alive_effects_iter == null )
                {
                    _check_alive_effects_iter = StartCoroutine(CheckEffectsAlive());
                    StartCoroutine(DisAppearSelectMaterial());
                }

                // When this slot's effect ends, the callback lowers the alive count and finds the
                // slot by its effect object to hide the effect and empty the slot.
                StartCoroutine (util.DelayDeactiveByEffectAlive( _select_material[i].EffectObject,
                    (effect)=>{
                        _ref_effect_alive_count--;

                        //알아서 찾아 반환
                        for (int j = 0; j < _select_material.Count; ++j)
                        {
                            if (_select_material[j].EffectObject == effect)
                            {
                                Debug.Log("find : " + j);
                                _select_material[j].ShowEffect(false);
                                _select_material[j].UnSelectItem();
                                break;
                            }
                        }
                    }, false)
                );
			}

			ReleaseMaterialInfo( packet.seq_list[i] );		
        }

        _grid_reuse_materail.ResetPosition (_material_info_list.Count);
        SetMaterialInventoryCount();
    }

    /// <summary>
    /// Walks the slots with a 0.3 s wait after each one, empty or not, so six slots take about 1.8
    /// s; each filled slot swaps its icon for the number display and adds to _playAnimationCount.
    /// </summary>
    private IEnumerator DisAppearSelectMaterial()
    { 
        for (int i = 0; i < _select_material.Count; ++i)
        {
            if (_select_material[i].SelectedItem != null)
            {
                _select_material[i].ShowMaterialIcon(false);
                _select_material[i].ShowEnchantValeUI(true);

                ++_playAnimationCount;
                SoundManager.instance.PlayEffect("FX_SkillUpgrade_GemUse");
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Yields one frame at a time until every slot effect has reported completion, then turns UI
    /// camera input back on and clears the handle so the next reply can start a new watcher.
    /// </summary>
    private IEnumerator CheckEffectsAlive()
    {
        while( _ref_effect_alive_count > 0 )
        {
            yield return null;
        }

        GameGlobal.Instance().SetActiveUICameraInput(true);
        _ref_effect_alive_count = 0;
        _check_alive_effects_iter = null;
    }

	//슬롯 묶음
	private class SelectMaterial
	{
		/// <summary>
		/// Slot clicks report through this callback into the outer OnRefresh.
		/// </summary>
		public delegate void onRefresh ( MaterialInfo info );


		private bool						_playEffect               = false;
		private int							_index					  = 0;
        /// <summary>
        /// Multiplier from the enchant reply; ShowEnchantValeUI shows it and uses it to pick the
        /// animation tier.
        /// </summary>
        private int                         _multi_bonus_value        = 0;
		private UnityEngine.GameObject		_parents				  = null;
		private UnityEngine.GameObject		_slot					  = null;

		private UnityEngine.GameObject		_effect					  = null;
		private UILabel						_not_select_label		  = null;
		private UILabel						_remindTime				  = null;
		private UILabel						_gold_value				  = null;
		private UILabel						_siver_value			  = null;
		private UnityEngine.GameObject				_on_item				  = null;
		private UnityEngine.GameObject				_bg_grade				  = null;
        private UnityEngine.GameObject              _bonus                    = null;
        private UnityEngine.GameObject              _effect_number            = null;
        private Animation                   _ani_effect_number        = null; 

		private UITexture					_material_image			  = null;

		private MaterialInfo				_material_info			  = null;

		private onRefresh					OnRefresh				  = null;

        public Animation AniEffectNumber
        {
            get { return _ani_effect_number; }
        }

		public MaterialInfo SelectedItem 
		{ 
			get { return _material_info; } 
		}

		public GameObject EffectObject
		{
			get { return _effect;}
		}

		public bool IsPlayEffect
        {
			get { return _playEffect;}
		}

		public int Index
        {
			get { return _index; }
        }


        /// <summary>
        /// Looks up every child of the slot once; the effect sits under parents, while the labels,
        /// icon and number display sit under slot. A click on the slot deselects its item.
        /// </summary>
        public void Init ( int index, UnityEngine.GameObject parents, UnityEngine.GameObject slot, onRefresh callback )
        {
			_index			     = index;
            _multi_bonus_value   = 0; // 초기화.
			_parents		     = parents;
			_slot			     = slot;

			_effect			     = util.Find( _parents, "skillcard_en", false );

			// 비어 있을 때
			_not_select_label				= util.Find( _slot, "label_not_select" , false).GetComponent < UILabel > ();
			// The empty slot shows its 1-based number, so slot 0 reads "1".
			_not_select_label.text			= string.Format( "{0}", _index + 1 );
            _effect_number                  = util.Find(_slot, "effect_number", false);
            _effect_number.SetActive(false);
            _ani_effect_number              = _effect_number.GetComponent<Animation>();
            _gold_value = util.Find(_slot, "effect_number/gold/scail/Label_gold", false).GetComponent<UILabel>();
            _siver_value = util.Find(_slot, "effect_number/silver/scail/Label_silver", false).GetComponent<UILabel>();

            //선택 됐을 경우.
            _on_item = util.Find( _slot, "on_item", false);
            _material_image  = util.Find( _on_item, "img_item", false).GetComponent<UITexture>();

            _remindTime				= util.Find( _slot, "on_item/Label_limit_time" , false).GetComponent < UILabel > ();
			_bg_grade = util.Find(_on_item, "Bg_Enchant_Grade", false);
            _bonus = util.Find(_on_item, "Label_Bonus", false);

            ShowEffect ( false );

            OnRefresh = callback;

			UIEventListener.Get(_slot).onClick = OnButton_Selected_Material;
		}

		public void ShowEffect( bool flag )
		{
			_playEffect = flag;
			_effect.SetActive(flag);
        }

		/// <summary>
		/// true shows the empty look; false shows the icon and, when an item is held, its remaining
		/// time and bonus markers.
		/// </summary>
		public void ShowSeletObject( bool flag )
		{
			_not_select_label.gameObject.SetActive(flag);
			ShowMaterialIcon(!flag);

			if (flag == false && _material_info != null)
			{
				UpdateLimitTime();

				bool bOnBonus = CheckBonus();
				SetBonusUI(bOnBonus);
			}
		}

		public void ShowMaterialIcon( bool flag )
		{
			_on_item.SetActive(flag);
		}

		/// <summary>
		/// Stores the item and shows its icon without touching the item's own selected state or
		/// unselecting any item it replaces.
		/// </summary>
		public void SelectItem( MaterialInfo info )
		{
			_material_info = info;

			ShowSeletObject(false);
			string iconName = StringManager.Instance().GetTextureNameFromItemType( (Define.ITEM_TYPE)info.Item_Info.itemtype, info.Item_Info.iteminfo_ID );		
			UtilForNGUI.SetTexture2 ( _material_image, iconName);
        }

		/// <summary>
		/// Unlike RemoveSelectedItem, this also calls UnSelect on the held MaterialInfo before
		/// dropping it.
		/// </summary>
		public void UnSelectItem()
		{
			ShowSeletObject(true);

			if (_material_info != null)
			{
				_material_info.UnSelect();
			}

			_material_info = null;
        }

        public void PlayFinishEffectNumberAnimation()
        {
            _ani_effect_number.Play("skill_ui_enchant_material_list_num_off");
        }

		/// <summary>
		/// Picks a clip by multiplier: 0–100 plays num_1, 101–300 plays num_2, and anything else,
		/// including negative values, plays num_3; for example, 250 plays num_2.
		/// </summary>
		public void ShowEnchantValeUI(bool flag)
        {
            if (flag)
            {
                _effect_number.SetActive(true);
                _gold_value.text = _multi_bonus_value.ToString();
                _siver_value.text = _multi_bonus_value.ToString();

                if (_multi_bonus_value >= 0 && _multi_bonus_value <= 100)
                {
                    _ani_effect_number.Play("skill_ui_enchant_material_list_num_1");
                }
                else if (_multi_bonus_value >= 101 && _multi_bonus_value <= 300)
                {
                    _ani_effect_number.Play("skill_ui_enchant_material_list_num_2");
                }
                else // 301 ~ .
                {
                    _ani_effect_number.Play("skill_ui_enchant_material_list_num_3");
                }
            }
            else
            {
                _effect_number.SetActive(flag);
            }
		}

		public void RemoveSelectedItem()
		{
			ShowSeletObject(true);
			_material_info = null;
        }

        public void SetEnchantGrade(int multiplyValue)
        {
            _multi_bonus_value = multiplyValue;
        }

		/// <summary>
		/// Clears Selected before calling back, so OnRefresh takes the removal path, unslots the
		/// item and compacts the slots.
		/// </summary>
		private void OnButton_Selected_Material( UnityEngine.GameObject btn )
		{
			if (_material_info != null)
			{
				_material_info.Selected = false;
                OnRefresh ( _material_info );
			}
		}

		/// <summary>
		/// Uses the same group rule as CalculateEnchantValue, so the bonus marker appears exactly
		/// where the multiplier applies.
		/// </summary>
		private bool CheckBonus()
		{
			if (_material_info == null)
			{
				MLog.LogError("[GUISkillEnchantInventory::CheckBonus] _material_info is NULL!!!");
				return false;
			}

			ITEM_SKILL_ENCHANT_MATERIAL material = DataManager.instance.GetSkillEnchantMaterial(_material_info.Item_Info.iteminfo_ID);
			if (material != null)
			{
				int group = _material_info.GUISkillEnchant.Selected_Card._skillCard.enchant_material_bonus_group;
				SKILL_ENCHANT_MATERIAL_GROUP skillMaterialGroup = DataManager.instance.GetEnchantMaterialGroup(group);
				if (skillMaterialGroup != null)
				{
					if (skillMaterialGroup.group == material.group)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			return false;
		}

		private void SetBonusUI(bool flag)
		{
			_bg_grade.SetActive(flag);
			_bonus.SetActive(flag);
		}

		/// <summary>
		/// Remaining time is limittime minus the current UTC time, formatted by StringManager;
		/// empty slots keep their previous text.
		/// </summary>
		public void UpdateLimitTime()
        {
			if (_material_info != null)
			{
				long remain_Time = _material_info.Item_Info.limittime - TimeManager.GetCurrntUTCTime();
				_remindTime.text = StringManager.Instance().TimeToStrDayOrHourMin(remain_Time);
			}
        }
	}
}
