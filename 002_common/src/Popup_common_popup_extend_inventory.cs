/*
 * Lets the player buy more slots for one of three inventories (goods, characters or skill cards),
 * chosen by the TYPE passed in _PopupInfo.arg. OnInitialized reads the type and binds labels and
 * buttons. Refresh then copies the current, next and maximum slot counts, plus the price type and
 * amount, from the matching static source into public fields and writes them to the labels. The
 * extend button checks the cap and the wallet, sends the matching buy request with the next count,
 * and closes the popup once that purchase reaches the maximum.
 */
using UnityEngine;

public class POPUP_common_popup_extend_inventory : POPUP_Base
{
    public enum TYPE
    {
        GOODS,
        CHARACTER,
        SKILL,
    }

    /// <summary>
    /// Holds the four widgets found under the popup root; Initialize must run before SetInfo reads
    /// them.
    /// </summary>
    struct Comp
    {
        public UITexture _texIco;
        public UILabel   _lblPrice;
        public UILabel   _lblCurInvenCount;
        public UILabel   _lblNextInvenCount;

        public void Initialize(GameObject go)
        {
            _texIco = util.GetComponent<UITexture>(go, "btn_extend/sell/Texture");
            _lblPrice = util.GetComponent<UILabel>(go, "btn_extend/sell/Label");
            _lblCurInvenCount = util.GetComponent<UILabel>(go, "info/now/Count");
            _lblNextInvenCount = util.GetComponent<UILabel>(go, "info/add/Count");
        }
    }

    Comp _c;
    TYPE _type;

    /// <summary>
    /// These fields are filled by CalcInventoryCount and keep their previous values if _type
    /// matches none of its three branches.
    /// </summary>
    public int      _curInventoryCount;
    public int      _nextInventoryCount;
    public int      _maxInventoryCount;
    public Define.ITEM_TYPE _priceType;
    public long     _priceValue;

    void InitComponent()
    {
        _c = new Comp();
        _c.Initialize(gameObject);
        UIEventListener.Get(util.Find(gameObject, "btn_cancel")).onClick = OnButton_btn_cancel;
        UIEventListener.Get(util.Find(gameObject, "btn_extend")).onClick = OnButton_btn_extend;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel");
        _cbClickBackBoard = OnButton_btn_cancel;
    }
    public override void OnInitialized()
    {
        base.OnInitialized();

        // The arg is unboxed straight to TYPE, so callers must pass a TYPE value. It is set before
        // Refresh because CalcInventoryCount branches on it.
        _type = (TYPE)_PopupInfo.arg;
        InitComponent();
        Refresh();
    }
    /// <summary>
    /// The popup recalculates counts and price before writing the labels, so calling this again
    /// shows fresh values.
    /// </summary>
    public void Refresh()
    {
        CalcInventoryCount();
        SetInfo();
    }
    void CalcInventoryCount()
    {
        if (_type == TYPE.GOODS)
        {
            _curInventoryCount = GameGlobal.Instance().InventoryCount.max_goods;
            _nextInventoryCount = Goods.GetNextLevelInventoryCount();
            _maxInventoryCount = Goods.GetMaxLevelInventory();
            _priceType = Goods._buyInvenPriceType;
            _priceValue = Goods._buyInvenPrice;
        }
        else if(_type == TYPE.CHARACTER)
        {
            _curInventoryCount = GameGlobal.Instance().InventoryCount.max_character;
            _nextInventoryCount = Character.GetNextLevelInventoryCount();
            _maxInventoryCount = Character.GetMaxLevelInventory();
            _priceType = Character._buyInvenPriceType;
            _priceValue = Character._buyInvenPrice;
        }
        else if(_type == TYPE.SKILL)
        {
            _curInventoryCount = GameGlobal.Instance().InventoryCount.max_skillcard;
            _nextInventoryCount = SkillCard.GetNextLevelInventoryCount();
            _maxInventoryCount = SkillCard.GetMaxLevelInventory();
            _priceType = SkillCard._buyInvenPriceType;
            _priceValue = SkillCard._buyInvenPrice;
        }
    }
    void SetInfo()
    {
        _c._lblCurInvenCount.text = _curInventoryCount.ToString();
        _c._lblNextInvenCount.text = _nextInventoryCount.ToString();
        // The price is shown with group separators and no decimals in the resource manager's
        // culture, for example 12000 as 12,000 under an English culture.
        _c._lblPrice.text = _priceValue.ToString("N0", ResourceManager.GetCultureInfo());
        
        // The price icon follows the price item type, not the inventory type.
        string textureName = StringManager.Instance().GetTextureNameFromItemType(_priceType);
        UtilForNGUI.SetTexture2(_c._texIco, textureName);
    }
    void OnButton_btn_cancel(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    void OnButton_btn_extend(GameObject go)
    {
        // Buying stops at the cap, so with current 50 and max 50 nothing is sent. The wallet check
        // runs next, so no request goes out if the player cannot pay.
        if (_curInventoryCount >= _maxInventoryCount) return;
        if (!util.CheckWallet(_priceType, _priceValue)) return;
        
        if (_type == TYPE.GOODS)
        {
            NetworkProcess.Instance().Send_CG_BUY_GOODS_INVENTORY(_nextInventoryCount);
        }
        else if (_type == TYPE.CHARACTER)
        {
            NetworkProcess.Instance().Send_CG_BUY_CHARACTER_INVENTORY(_nextInventoryCount);
        }
        else if (_type == TYPE.SKILL)
        {
            NetworkProcess.Instance().Send_CG_BUY_SKILLCARD_INVENTORY(_nextInventoryCount);
        }

        // This uses the counts read before sending. If next is 60 and max is 60, this buy fills
        // the inventory and the popup closes; otherwise it stays open.
        if (_nextInventoryCount >= _maxInventoryCount)
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    
}
