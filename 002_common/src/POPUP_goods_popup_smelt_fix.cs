/*
 * Shows a fixed smelt for one goods item: the item on the left, the fixed result on the right and
 * the required kit in the centre. It sends the smelt request when the player confirms.
 * OnInitialized wires the child views, reads the selected Goods from the popup argument and fills
 * the views through SetInfo. The smelt button checks the tutorial, lock and kit state before
 * calling Send_CG_SMELT_GOODS and closing. The result and the kit are shown as template Goods that
 * MakeDummyGoods builds from the item tables, not as inventory entries.
 */
using UnityEngine;

public class POPUP_goods_popup_smelt_fix : POPUP_Base
{
    public Goods _selectGoods = null;

    #region component
    ITEM_goods_small_list _leftGoods;
    ITEM_goods_small_list _metarialGoods;
    ITEM_goods_small_list _rightGoods;
    GameObject _goBtnSmelt;
    GameObject _goClose;
    GameObject _goDisable;

    void InitComponent()
    {
        PrefabInstance prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "content/goods_left");
        prefabInstance.Initialize();
        _leftGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "content/goods_right");
        prefabInstance.Initialize();
        _rightGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        prefabInstance = util.GetComponent<PrefabInstance>(gameObject, "content/goods_center");
        prefabInstance.Initialize();
        _metarialGoods = util.GetOrAddComponent<ITEM_goods_small_list>(prefabInstance.Instance);

        _goBtnSmelt = util.Find(gameObject, "btn_fix_smelt");
        UIEventListener.Get(_goBtnSmelt).onClick = OnButton_btn_smelt;
        _goDisable = util.Find(gameObject, "content/goods_center/disable");

        _goClose = util.Find(gameObject, "btn_close");
        UIEventListener.Get(_goClose).onClick = OnButton_btn_cancel;



        // Routes the device back button to the cancel handler, and the back board callback does
        // the same, so every way out closes through PopupManager.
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
        // Either call can receive null from MakeDummyGoods when the ID is not in _itemGoodsMap.
        _rightGoods.OnInitialized(MakeDummyGoods(_selectGoods.fixedSmeltResultID));
        _metarialGoods.OnInitialized(MakeDummyGoods(_selectGoods.fixedSmeltKitID));

        // The disable overlay on the kit slot appears only when the inventory lookup returns a
        // negative value for the kit's item ID.
        if (GameGlobal.Instance().Inventory.GetGoodsItemInfoID(_selectGoods.fixedSmeltKitID) < 0)
            _goDisable.SetActive(true);
        else
            _goDisable.SetActive(false);
    }

    void OnButton_btn_smelt(GameObject go)
    {
        if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
            return;

        if (_selectGoods._isLock)
        {
            PopupManager.ShowToastID("Item_Lock04");
            return;
        }

        // Stays -1 when fixedSmeltKitID is 0 or less, so no kit is sent and both kit checks are
        // skipped.
        long goodsSeq = -1;
        if (0 < _selectGoods.fixedSmeltKitID)
        {
            goodsSeq = GameGlobal.Instance().Inventory.GetGoodsItemInfoID(_selectGoods.fixedSmeltKitID);
            // Any value at or below zero counts as no kit owned.
            if (0 >= goodsSeq)
            {
                PopupManager.ShowToastID("s_no_material_smelt");
                return;
            }

            // A kit is owned but may be locked. This second lookup gives the sequence the server
            // receives, and a negative result means no unlocked kit.
            goodsSeq = GameGlobal.Instance().Inventory.GetUnlockGoodsItemInfoID(_selectGoods.fixedSmeltKitID);
            if (0 > goodsSeq)
            {
                PopupManager.ShowToastID("Item_Lock04");
                return;
            }
            
        }

        NetworkProcess.Instance().Send_CG_SMELT_GOODS(_selectGoods._seq, goodsSeq);
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
    void OnButton_btn_cancel(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    /// <summary>
    /// Builds a Goods for display only: sequence, exp and limit time are zero, and the grade comes
    /// from the ITEM_GOODS table entry.
    /// </summary>
    private Goods MakeDummyGoods(int itemInfoID)
    {
        if (!DataManager.instance._itemGoodsMap.ContainsKey(itemInfoID))
            return null;

        ITEM_GOODS goodsInfo = DataManager.instance._itemGoodsMap[itemInfoID];

        USER_ITEM_GOODS ugi = new USER_ITEM_GOODS();
        ugi.seq = 0;
        ugi.iteminfo_ID = itemInfoID;
        ugi.grade = goodsInfo.grade;
        ugi.exp = 0;
        ugi.limittime = 0;

        return Goods.Create(ugi);
    }
}
