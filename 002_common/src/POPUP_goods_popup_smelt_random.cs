/*
 * Shows a random smelt for one goods item, with its price and the star count it can reach, and
 * sends the smelt request on confirm. OnInitialized wires the views, reads the selected Goods from
 * the popup argument and runs SetInfo. The smelt button checks the tutorial, funds and lock before
 * sending and closing.
 */
using UnityEngine;

public class POPUP_goods_popup_smelt_random : POPUP_Base
{
    public Goods _selectGoods = null;
  
    #region component
    ITEM_goods_small_list _leftGoods;
    ITEM_goods_small_list _rightGoods;
    GameObject _goBtnSmelt;
    GameObject _goClose;

    UILabel _lblSmeltPrice;
    UILabel _lblDesc;
    UITexture _textureSmeltPriceType;


   
    void InitComponent()
    {
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "content/goods_left");
        prefabInstance.Initialize();
        _leftGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "content/goods_right");
        prefabInstance.Initialize();
        _rightGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        _goBtnSmelt = util.Find(gameObject, "btn_random_smelt");
        UIEventListener.Get(_goBtnSmelt).onClick = OnButton_btn_smelt;

        _lblSmeltPrice = util.GetComponent<UILabel>(gameObject, "btn_random_smelt/lblPrice");
        _lblDesc = util.GetComponent<UILabel>(gameObject, "content/label");
        _textureSmeltPriceType = util.GetComponent<UITexture>(gameObject, "btn_random_smelt/ico_flour");

        _goClose = util.Find(gameObject, "btn_close");
        UIEventListener.Get(_goClose).onClick = OnButton_btn_cancel;

		BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_cancel", 0);
        _cbClickBackBoard = OnButton_btn_cancel;
    }
    #endregion
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        _selectGoods = (Goods)_PopupInfo.arg;

        SetInfo();
    }
    void SetInfo()
    {
        _leftGoods.OnInitialized(_selectGoods);

        _lblSmeltPrice.text = StringManager.Instance().GetStringThousandMarking(_selectGoods._smeltPrice);
        // The currency icon comes from the static Goods._smeltPriceType, which every item shares,
        // while the amount comes from each item.
        string texName = StringManager.Instance().GetTextureNameFromItemType(Goods._smeltPriceType);
        UtilForNGUI.SetTexture2(_textureSmeltPriceType, texName);
    
        // The right slot shows a star count rather than an item: one above the current star,
        // capped at 6. Star 4 shows 5, and star 6 shows 6.
        if (_selectGoods._star == 6)
            _rightGoods.OnInitialized(_selectGoods._star);
        else
            _rightGoods.OnInitialized(_selectGoods._star + 1);

        // The description uses the same cap: star 4 formats the text with (4, 5), and star 6 with
        // (6, 6).
        int check = _selectGoods._star;
        if (check != 6)
            ++check;
        _lblDesc.text = StringManager.Instance().Format("s_goods_smelt_check", _selectGoods._star, check) ;
    }

    void OnButton_btn_smelt(GameObject go)
    {
        // During a tutorial the button only closes the popup, without sending anything.
        if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
        {
            PopupManager.ClosePopupEx(_PopupInfo, gameObject);
            return;
        }

        // Funds are checked before the lock, so an item that is both locked and unaffordable stops
        // here.
        bool hasMoney = util.CheckWallet(Goods._smeltPriceType, _selectGoods._smeltPrice, null, false);
        if (!hasMoney)
            return;

        if (_selectGoods._isLock)
        {
            PopupManager.ShowToastID("Item_Lock04");
            return;
        }


        // The -1 in the kit argument means a random smelt sends no kit.
        NetworkProcess.Instance().Send_CG_SMELT_GOODS(_selectGoods._seq, -1);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    void OnButton_btn_cancel(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
