/*
 * Lists the player's skill enchant materials in a reusable scrolling grid inside a popup.
 * Initialize sets up the grid with its item prefab and the close handlers. OnInitialized then
 * takes the skill screen from the current root UI and builds one MaterialInfo per inventory item
 * of the enchant material type, which the grid draws on demand through OnGridItemActive. A count
 * label and an empty marker show the inventory against its capacity.
 */
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skill_popup_material_inventory :  POPUP_Base
{
    private GUIskill _guiSkill = null;

    private List<MaterialInfo> _material_info_list = new List<MaterialInfo>();

    private GameObject _empty_inventory = null;
    private UILabel _inventory_count = null;

    UIGridReuse _grid_reuse_materail = null;

    public override void Initialize()
    {
        base.Initialize();
        InitComponent();
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        // _guiSkill must be set before CreateMaterialInfo, which passes its enchant GUI to every
        // MaterialInfo.
        _guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
        CreateMaterialInfo();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_Close");
    }

    private void InitComponent()
    {
        _empty_inventory = util.Find(gameObject, "inventory/empty");
        _inventory_count = util.Find(gameObject, "inventory/label_inventory_count").GetComponent<UILabel>();
        _grid_reuse_materail = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "inventory/ScrollView/Grid"));

        _grid_reuse_materail._Prefab = ResourceManager.Load("Prefab/GUI/Skill/SKILL_UI_ENCHANT_MATERIAL") as GameObject;
        // OnGridItemActive fills each visible row, and ResetPosition in CreateMaterialInfo sets
        // how many rows exist.
        _grid_reuse_materail.Initialize(OnGridItemActive, true);

        UIEventListener.Get(util.Find(gameObject, "inventory/btn_close")).onClick = OnButton_Close;

        // Clicking the back board closes the popup just like the close button.
        _cbClickBackBoard = OnButton_Close;
    }

    /// <summary>
    /// 강화 재료 생성
    /// </summary>
    private void CreateMaterialInfo()
    {
        // The list is rebuilt from scratch, so calling this again does not duplicate entries.
        ReleaseMaterialInfo();

        List<USER_ITEM_OTHER> item_list = GameGlobal.Instance().Inventory.GetOtherItemList(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL);
        for (int i = 0; i < item_list.Count; i++)
        {
            MaterialInfo info = new MaterialInfo();
            info.Init(item_list[i], _guiSkill._guiSkillEnchant);
            _material_info_list.Add(info);
        }

        _grid_reuse_materail.ResetPosition(_material_info_list.Count);

        SetMaterialInventoryCount();
    }

    private void SetMaterialInventoryCount()
    {
        int current_count = GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL);
        // Shows the current count over the capacity from the enchant data, with the current count
        // wrapped in NGUI color markup; 3 of 50 renders as 3/50 with the 3 colored.
        string count_str = string.Format("[CCFF58FF]{0}[-]/{1}", current_count, DataManager.instance._skillEnchantInfo.inventoryCount);

        _inventory_count.text = count_str;
        // The empty marker shows when the count is zero or less.
        if (current_count <= 0)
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
        _material_info_list.Clear();
    }

    //재료 하나 Reset.
    private void ReleaseMaterialInfo(long seq)
    {
        for (int i = 0; i < _material_info_list.Count; i++)
        {
            if (_material_info_list[i].Item_Info.seq == seq)
            {
                _material_info_list.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// index is the row the grid is drawing and must lie within _material_info_list. The row's
    /// EnchantMaterialInfo is added on first use and then refreshed from that entry.
    /// </summary>
    private void OnGridItemActive(int index, GameObject item_object)
    {
        EnchantMaterialInfo enchant_material_info = util.GetOrAddComponent<EnchantMaterialInfo>(item_object);
        if (enchant_material_info == null)
            return;
        
        _material_info_list[index].Refresh(enchant_material_info);
    }

    private void OnSelect_Enchant_Material()
    {
    }

    private void OnButton_Close(GameObject btn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
