/*
 * Popup showing one goods item: its cell, name, description, active count and, when it has one, a
 * transcend ability. The PopupArg in the popup info supplies the goods, an optional callback and
 * flags that choose the buttons. An equip flag of zero shows a single OK button and hides the
 * active count; otherwise OK plus equip or unequip appears, unless only OK is requested. Equip and
 * unequip run the same callback and then close.
 */
using System;
using UnityEngine;

public class POPUP_goods_popup_info : POPUP_Base
{
    private GameObject _goBtnSet1;
    private GameObject _goBtnOk1;
    private GameObject _goBtnSet2;
    private GameObject _goBtnEquip;
    private GameObject _goBtnUnEquip;
    private GameObject _goBtnOk2;

    private ITEM_goods_small_list _itemSmallList;
    private UILabel _lblName;
    private UILabel _lblDesc;

    private GameObject _goSpecial;
    private UILabel _lblSpecialName;
    private UILabel _lblSpecialDesc;

    private UILabel _lblActiveCount;

    private PopupArg _popupArg;

    /// <summary>
    /// _cbClick runs for both equip and unequip, _isUnEquip picks which of the two is shown, and
    /// _isOnlyOkBtn forces the single-button set.
    /// </summary>
    public class PopupArg
    {
        public Action _cbClick = null;
        public Goods _goods;
        public bool _isUnEquip = false;
        public bool _isOnlyOkBtn;
    }

    private void InitComponent()
    {
        _goBtnSet1 = util.Find(gameObject, "btn_1set");
        _goBtnOk1 = util.Find(gameObject, "btn_1set/btn_ok");
        _goBtnSet2 = util.Find(gameObject, "btn_2set");
        _goBtnEquip = util.Find(gameObject, "btn_2set/btn_equip");
        _goBtnUnEquip = util.Find(gameObject, "btn_2set/btn_unequip");
        _goBtnOk2 = util.Find(gameObject, "btn_2set/btn_ok");

        // The PrefabInstance is initialized before its Instance is read for the cell component.
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "item_info/PI_ITEM");
        prefabInstance.Initialize();
        _itemSmallList = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        _lblName = util.GetComponent<UILabel>(gameObject, "item_info/lb_name");
        _lblDesc = util.GetComponent<UILabel>(gameObject, "item_info/lb_info");

        _goSpecial = util.Find(gameObject, "item_info/special");
        _lblSpecialName = util.GetComponent<UILabel>(gameObject, "item_info/special/label_title");
        _lblSpecialDesc = util.GetComponent<UILabel>(gameObject, "item_info/special/lb_info");

        _lblActiveCount = util.GetComponent<UILabel>(gameObject, "item_info/lb_num");

        UIEventListener.Get(_goBtnOk1).onClick = OnButton_btn_ok;
        UIEventListener.Get(_goBtnOk2).onClick = OnButton_btn_ok;
        UIEventListener.Get(_goBtnEquip).onClick = OnButton_btn_equip;
        UIEventListener.Get(_goBtnUnEquip).onClick = OnButton_btn_unequip;

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_ok", 0);
        _cbClickBackBoard = OnButton_btn_ok;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // arg must be a PopupArg with a non-null _goods, since SetInfo reads it straight away.
        _popupArg = (PopupArg)_PopupInfo.arg;

        SetInfo();
    }

    private void SetInfo()
    {
        bool isUnEquip = true;
        _itemSmallList.OnInitialized(_popupArg._goods);
        _lblName.text = _popupArg._goods._name;
        _lblDesc.text = _popupArg._goods._desc;
        _lblActiveCount.text = StringManager.Instance().GetGoodsActiveCount(_popupArg._goods._activeCount);
        if (_popupArg._goods._equipFlag == 0)
        {
            _goBtnSet1.SetActive(true);
            _goBtnSet2.SetActive(false);
            _lblActiveCount.gameObject.SetActive(false);
        }
        else
        {
            _goBtnSet1.SetActive(false);
            _goBtnSet2.SetActive(true);
            _lblActiveCount.gameObject.SetActive(true);
        }

        // This overrides only the button sets; the active count label still follows _equipFlag.
        if (_popupArg._isOnlyOkBtn)
        {
            _goBtnSet1.SetActive(true);
            _goBtnSet2.SetActive(false);
        }

        // isUnEquip is always true, so _isUnEquip true shows unequip and false shows equip; both
        // live in the two-button set and stay hidden when it is hidden.
        _goBtnEquip.SetActive(_popupArg._isUnEquip != isUnEquip);
        _goBtnUnEquip.SetActive(_popupArg._isUnEquip == isUnEquip);

        // A positive _transcendAbility must be a key in _goodsTranscendAbilityMap, or the lookup
        // throws.
        if (_popupArg._goods._transcendAbility > 0)
        {
            _goSpecial.SetActive(true);
            GOODS_TRANSCEND_ABILITY transcendAbility =
                DataManager.instance._goodsTranscendAbilityMap[_popupArg._goods._transcendAbility];
            _lblSpecialName.text = StringManager.Instance().GetString(transcendAbility.ability_Name);
            _lblSpecialDesc.text = StringManager.Instance().GetGoodsTranscendAbilityDesc(_popupArg._goods._transcendAbility);
        }
        else
        {
            _goSpecial.SetActive(false);
        }
    }

    private void OnButton_btn_equip(GameObject go)
    {
        // The callback is optional; the popup closes whether or not one was given.
        if (_popupArg._cbClick != null)
        {
            _popupArg._cbClick();
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_unequip(GameObject go)
    {
        if (_popupArg._cbClick != null)
        {
            _popupArg._cbClick();
        }

        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_ok(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
