/*
 * Holds one enchant material's item, its selection flag and the view component it is currently
 * drawn with. Refresh binds a view either as selectable, wiring in OnButton_Select, or as
 * display-only with both toggles off. OnButton_Select flips the flag and notifies the optional
 * callback, unless the owning enchant GUI reports that no more enchanting is possible.
 */
using UnityEngine;

public class MaterialInfo {
    public delegate void onRefresh(MaterialInfo info);

    private bool _selected = false;

    private EnchantMaterialInfo _component = null;
    private USER_ITEM_OTHER _user_item = null;
    private GUISkillEnchant _guiSkillEnchant = null;

    private onRefresh OnRefresh = null;

    public GUISkillEnchant GUISkillEnchant {
        get { return _guiSkillEnchant; }
    }

    public bool Selected {
        get { return _selected; }
        set { _selected = value; }
    }

    public USER_ITEM_OTHER Item_Info {
        get { return _user_item; }
    }

    public void Init(USER_ITEM_OTHER item_info, GUISkillEnchant skillEnchant, onRefresh callback = null) {
        _guiSkillEnchant = skillEnchant;
        _user_item = item_info;
        OnRefresh = callback;
    }

    public void Refresh(GameObject baseObject, EnchantMaterialInfo component) {
        _component = component;

        _component.InitComponent(OnButton_Select, _user_item);
        _component.SetToggle(_selected);
    }

    /// <summary>
    /// This is a display-only binding: no click handler is set, and both toggles are cleared
    /// regardless of _selected.
    /// </summary>
    public void Refresh(EnchantMaterialInfo component) {
        _component = component;

        _component.InitComponent(null, _user_item);
        _component.SetToggle(false);
        _component.SetUseToggle(false);
    }

    /// <summary>
    /// 버튼 선택(토글)
    /// </summary>
    public void OnButton_Select()
    {
        // When enchanting is blocked, the material is forced to unselected and the callback is not
        // invoked, so listeners only hear about real toggles.
        if (_guiSkillEnchant != null && !_guiSkillEnchant.CheckAbleEnchant())
        {
            _selected = false;
            if (_component != null)
                _component.SetToggle(false);

            PopupManager.ShowToastID("Skill_Enchant_NoMoreEnchant");
            
            return;
        }
        
        
        _selected = !_selected;

        if (_component != null)
            _component.SetToggle(_selected);

        if (OnRefresh != null)
            OnRefresh(this);
    }   

    /// <summary>
    /// Clears the selection without invoking the callback.
    /// </summary>
    public void UnSelect() {
        _selected = false;

        if (_component != null) 
            _component.SetToggle(false);
    }

    public void UpdateLimitTime() {
        if (_component != null)
            _component.UpdateLimitTime();
    }
}
