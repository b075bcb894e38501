/*
 * Renders one goods row in the inventory lists, with a basic item view and a set of action buttons
 * chosen by the row's TYPE. Initialize stores the type, callbacks and goods, and builds the child
 * references on the first call. It then redraws the item and lets SetBtns choose which buttons
 * appear. Button clicks go to the matching callback in CallbackInfo, with the row's Goods as the
 * argument. A missing callback turns its button into a no-op, and sell and smelt can stop early
 * with a toast.
 */
using System;
using UnityEngine;

public class ITEM_GoodsLarge : MonoBehaviour
{
    /// <summary>
    /// INVENTORY shows the equip, sell, enchant and smelt buttons. INVENTORY_LOCK shows only the
    /// lock toggle. ENCHANT and SELL show none of these.
    /// </summary>
    public enum TYPE
    {
        INVENTORY,
        INVENTORY_LOCK,
        ENCHANT,
        SELL,
    }
    TYPE _type;

    /// <summary>
    /// Any callback left null makes its button do nothing.
    /// </summary>
    public class CallbackInfo
    {
        public Action<Goods> _cbClickEquip;
        public Action<Goods> _cbClickUnEquip;

        public Action<Goods> _cbClickSell;
        public Action<Goods> _cbClickEnchant;
        public Action<Goods> _cbClickSmelt;
        public Action<Goods> _cbClickSelect;
        public Action<Goods> _cbClickUnselect;
        public Action<Goods> _cbClickIcon;
    }
    CallbackInfo _cbInfo;

    Goods _goods;

    public int _seq;
    public int _itemInfoID;

    ITEM_GoodsBasic _itemBasic;
    GameObject _goBtnSell;
    GameObject _goBtnEquiped;
    GameObject _goBtnEnchant;
    GameObject _goBtnSmelt;
    GameObject _goBtnEnchantMax;
    GameObject _goBtnEquip;
    GameObject _goBtnUnEquip;
    GameObject _goBtnSelect;
    GameObject _goBtnUnselect;
    GameObject _goBlind;
    GameObject _goSelect;
    GameObject _goEquiped;
    GameObject _goNew;
    GameObject _goBtnLock;
    GameObject _goBtnUnLock;
    UITexture _texSellType;

    bool _initialized = false;

    void InitComponent()
    {
        // The item prefab is instantiated before the basic item component is fetched or added on
        // the new instance.
        PrefabInstance instance = util.GetComponent<PrefabInstance>(this.gameObject, "PI_ITEM");
        instance.Initialize();
        
        _itemBasic = util.GetOrAddComponent<ITEM_GoodsBasic>(instance.Instance);

        // IPointClickHandler is not working.
        UIEventListener.Get(_itemBasic.gameObject).onClick = OnButton_btn_icon;

        _goBtnSell = util.Find(this.gameObject, "btns/btn_sell");
        _goBtnEquiped = util.Find(this.gameObject, "btns/btn_equiped");
        _goBtnEnchant = util.Find(this.gameObject, "btns/btn_enchant");
        _goBtnSmelt = util.Find(this.gameObject, "btns/btn_elevate");
        _goBtnEnchantMax = util.Find(this.gameObject, "btns/btn_enchant_max");
        _goBtnEquip = util.Find(this.gameObject, "btns/btn_equip");
        _goBtnUnEquip = util.Find(this.gameObject, "btns/btn_unequip");
        _goBtnSelect = util.Find(this.gameObject, "btns/btn_select");
        _goBtnUnselect = util.Find(this.gameObject, "btns/btn_unselect");
        _goBlind = util.Find(this.gameObject, "black_cover");
        _goSelect = util.Find(this.gameObject, "select");
        _goEquiped = util.Find(this.gameObject, "use");
        _goNew = util.Find(this.gameObject, "new");
        _goBtnLock = util.Find(this.gameObject, "lock/btn_lock_on");
        _goBtnUnLock = util.Find(this.gameObject, "lock/btn_lock_off");
        _texSellType = util.GetComponent<UITexture>(this.gameObject, "btns/btn_sell/ico_sell_type");

        UIEventListener.Get(_goBtnEquip).onClick = OnButton_btn_equip;
        UIEventListener.Get(_goBtnUnEquip).onClick = OnButton_btn_unequip;
        UIEventListener.Get(_goBtnSell).onClick = OnButton_btn_sell;
        UIEventListener.Get(_goBtnEnchant).onClick = OnButton_btn_enchant;
        UIEventListener.Get(_goBtnSmelt).onClick = OnButton_btn_smelt;
        UIEventListener.Get(_goBtnSelect).onClick = OnButton_btn_select;
        UIEventListener.Get(_goBtnUnselect).onClick = OnButton_btn_unselect;
        UIEventListener.Get(_goBtnLock).onClick = OnButton_btn_lock;
        UIEventListener.Get(_goBtnUnLock).onClick = OnButton_btn_lock;
    }

    public void Initialize(TYPE type, CallbackInfo cbInfo, Goods goods)
    {
        _type = type;
        _cbInfo = cbInfo;
        _goods = goods;
        // Seq and id are copied out so callers can match rows without reading the Goods; _seq is
        // narrowed to int.
        _seq = (int)_goods._seq;
        _itemInfoID = _goods._id;

        if (_initialized == false)
        {
            InitComponent();

            _initialized = true;
        }

        _itemBasic.Initialize(goods, false);
        // The equipped badge and the new marker are refreshed from the goods on every Initialize.
        _goEquiped.SetActive(_goods.IsEquiped());
        _goNew.SetActive(_goods._isNew);

        SetBtns();
    }

    void SetBtns()
    {
        // Example: an unequipped goods at max experience but below max grade shows sell, equip and
        // smelt. At max grade it shows enchant-max instead of smelt, and below max experience it
        // shows enchant.
        if (_type == TYPE.INVENTORY)
        {
            bool isEquiped = _goods.IsEquiped();
            bool isMaxExp = _goods.IsMaxExp();
            bool isMaxGrade = _goods.IsMaxGrade();

            _goBtnSell.SetActive(!isEquiped);
            _goBtnEquiped.SetActive(isEquiped);
            _goBtnEnchant.SetActive(isMaxExp == false);
            _goBtnSmelt.SetActive(isMaxExp && isMaxGrade == false);
            _goBtnEnchantMax.SetActive(isMaxExp && isMaxGrade);
            _goBtnEquip.SetActive(isEquiped == false);
            _goBtnUnEquip.SetActive(isEquiped);
        }
        else
        {
            _goBtnSell.SetActive(false);
            _goBtnEquiped.SetActive(false);
            _goBtnEnchant.SetActive(false);
            _goBtnSmelt.SetActive(false);
            _goBtnEnchantMax.SetActive(false);
            _goBtnEquip.SetActive(false);
            _goBtnUnEquip.SetActive(false);
        }

        // The lock and unlock buttons appear only in INVENTORY_LOCK, one at a time, by the goods
        // lock flag.
        _goBtnLock.SetActive( ( _type == TYPE.INVENTORY_LOCK ) && ( _goods._isLock == false ) );
        _goBtnUnLock.SetActive( ( _type == TYPE.INVENTORY_LOCK ) && ( _goods._isLock == true ) );

        // The sell currency icon is set only when the sell button is shown, so it must run after
        // the button visibility above.
        if (_goBtnSell.activeSelf)
        {
            string textureName = StringManager.Instance().GetTextureNameFromItemType(_goods._sellPriceType, 0);
            UtilForNGUI.SetTexture2(_texSellType, textureName);
        }
    }

    public void SetBlind(bool flag)
    {
        _goBlind.SetActive(flag);
    }

    public void SetSelect(bool flag)
    {
        _goSelect.SetActive(flag);
    }

    /// <summary>
    /// true shows the unselect button and hides the select button; false does the reverse.
    /// </summary>
    public void SetBtnSelected(bool flag)
    {
        _goBtnSelect.SetActive(!flag);
        _goBtnUnselect.SetActive(flag);
    }

    public void PlayLockAni(bool isLock)
    {
        // Buttons follow the isLock passed in, not _goods._isLock, so the display can change
        // before the goods data does.
        _goBtnLock.SetActive((_type == TYPE.INVENTORY_LOCK) && (isLock == false) );
        _goBtnUnLock.SetActive((_type == TYPE.INVENTORY_LOCK) && (isLock == true) );

        _itemBasic._itemIcon.PlayLockAni(isLock);
    }

    void OnButton_btn_equip(GameObject go)
    {
        if (_cbInfo._cbClickEquip == null)
        {
            // noop
            return;
        }

        _cbInfo._cbClickEquip(_goods);
    }

    void OnButton_btn_unequip(GameObject go)
    {
        if (_cbInfo._cbClickUnEquip == null)
        {
            // noop
            return;
        }

        _cbInfo._cbClickUnEquip(_goods);
    }

    void OnButton_btn_sell(GameObject go)
    {
        if (_cbInfo._cbClickSell == null)
        {
            // noop
            return;
        }

        // The sell callback is checked first, so a locked item shows the toast only when a sell
        // callback exists.
        if( _goods._isLock == true )
        {
            PopupManager.ShowToastID( "Item_Lock04" );

            return;
        }

        _cbInfo._cbClickSell(_goods);
    }

    void OnButton_btn_enchant(GameObject go)
    {
        if (_cbInfo._cbClickEnchant == null)
        {
            return;
        }

        _cbInfo._cbClickEnchant(_goods);
    }

    void OnButton_btn_smelt(GameObject go)
    {
        // The equipped check comes before the callback check, so an equipped item shows the toast
        // even with no smelt callback.
        if (_goods.IsEquiped() == true)
        {
            PopupManager.ShowToastID("GOODS_SMELT_ERROR1");
            return;
        }

        if (_cbInfo._cbClickSmelt == null)
        {
            return;
        }

        _cbInfo._cbClickSmelt(_goods);
    }

    void OnButton_btn_select(GameObject go)
    {
        if (_cbInfo._cbClickSelect == null)
        {
            return;
        }

        _cbInfo._cbClickSelect(_goods);
    }

    void OnButton_btn_unselect(GameObject go)
    {
        if (_cbInfo._cbClickUnselect == null)
        {
            return;
        }

        _cbInfo._cbClickUnselect(_goods);
    }

    void OnButton_btn_lock(GameObject go)
    {
        // Both lock buttons share this handler and send a request with the opposite of the current
        // lock flag; the flag and the buttons are not changed here.
        NetworkProcess.Instance().Send_CG_LOCK_USER_ITEM_GOODS(_goods._seq, !_goods._isLock );
    }

    void OnButton_btn_icon(GameObject go)
    {
        if (_cbInfo._cbClickIcon == null)
        {
            // noop
            return;
        }

        _cbInfo._cbClickIcon(_goods);
    }
}
