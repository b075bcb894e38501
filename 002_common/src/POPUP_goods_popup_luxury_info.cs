/*
 * Shows the goods that one ticket product can yield, as a grid of small goods items. OnInitialized
 * reads the ticket product id from the popup argument and starts a coroutine. The coroutine checks
 * that id against the local ticket-detail table and asks the server for item probability info for
 * that ticket. It then turns every item id with a positive probability into a grid entry. Clicking
 * an entry opens the goods info popup with only an OK button.
 */
using Newtonsoft.Json;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GodLib;
using UnityEngine;

public class POPUP_goods_popup_luxury_info : POPUP_Base {
    private UIGrid _grid;

    /// <summary>
    /// Boxed int taken from the popup argument; it keys both the local ticket-detail check and the
    /// server request.
    /// </summary>
    private int _ticket_productID;
    
    public override void OnInitialized() {
        base.OnInitialized();

        InitComponent();

        // The popup argument must be a boxed int; unboxing any other type throws here.
        _ticket_productID = (int)_PopupInfo.arg;
        
        StartCoroutine(MakeGoodsItemList());
    }

    private void InitComponent() {
        _grid = util.GetComponent<UIGrid>(this.gameObject, "ScrollView/Grid");

        UIEventListener.Get(util.Find(this.gameObject, "btn_close")).onClick = OnButton_btnClose;

        // The back button and clicks on the backdrop go to the same close handler as the close
        // button.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
        this._cbClickBackBoard = OnButton_btnClose;
    }
    
    private IEnumerator MakeGoodsItemList() {        
        GameObject prefab_item_goods_small = (GameObject)ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_SMALL");
        
        // Stops before any network call when the ticket is unknown locally, and the grid stays
        // empty.
        if (DataManager.instance._mapTicketDetail_Goods.ContainsKey(_ticket_productID) == false) {
            PopupManager.ShowToast("Invalid ticket detail ID:" + _ticket_productID, POPUP_common_popup_resize_toast.TYPE.COMMON);
            MLog.LogWarning("MakeGoodsItemList Fail. ticket_productID:" + _ticket_productID);
            yield break;
        }

        List<int> lstGoods = new List<int>();
        bool waitData = true;

        // The response holds a map of arrays of entries. Each entry's itemInfoID and probValue
        // fields are parsed. An id is kept once, in the order the response lists it, if its
        // probability is above zero. For example, entries (101,5), (101,3), (102,0) yield just
        // 101.
        WebNetworkMgr.instance.SendMiscGetItemProbabilityInfo(delegate (ObveVik.PacketWrapper pw) {
            if (util.Disconnected(this) == true) {
                return;
            }

            if (pw._Success == false) {
                return;
            }

            SimpleJSON.JSONNode res = pw._JsonRoot;
            JSONClass lstItemProbablityInfo = res["lstItemProbablityInfo"].AsObject;
            if (lstItemProbablityInfo != null) {
                foreach (KeyValuePair<string, JSONNode> item in lstItemProbablityInfo) {
                    JSONArray lstItemProbablity = item.Value.AsArray;
                    for (int i = 0; i < lstItemProbablity.Count; i++) {
                        int itemInfoID = -1;
                        int probValue = 0;
                        
                        JSONClass _item = lstItemProbablity[i] as JSONClass;
                        foreach (KeyValuePair<string, JSONNode> field in _item) {
                            if (field.Key == "itemInfoID") {
                                itemInfoID = int.Parse(field.Value.Value);
                            } else if (field.Key == "probValue") {
                                probValue = int.Parse(field.Value.Value);
                            }
                        }
                        if (probValue > 0 && lstGoods.Contains(itemInfoID) == false) {
                            lstGoods.Add(itemInfoID);
                        }
                    }

                    lstGoods.OrderByDescending(i => { return i; });
                }
            }

            waitData = false;
        }, 23, _ticket_productID);

        // Polls once per frame until the callback clears the flag, so the grid is only built after
        // the response is handled.
        while (waitData) {
            yield return null;
        }
        
        for (int i = 0; i < lstGoods.Count; i++) {
            int goodsId = lstGoods[i];

            // Ids missing from the local goods table are reported and skipped, and the remaining
            // ids still get items.
            if (DataManager.instance._itemGoodsMap.ContainsKey(goodsId) == false) {
                PopupManager.ShowToast("Invalid goodsId:" + goodsId + " at ticket detail ID:" + _ticket_productID, POPUP_common_popup_resize_toast.TYPE.COMMON);
                MLog.LogWarning("Invalid goodsId:" + goodsId + " at _ticket_productID:" + _ticket_productID);
                continue;
            }

            GameObject go = ResourceManager.Instantiate(prefab_item_goods_small, _grid.transform);
            NGUITools.SetLayer(go, _grid.gameObject.layer);

            ITEM_goods_small_list item = go.AddComponent<ITEM_goods_small_list>();
            // Display-only goods record: seq -1 and zero exp, with only the item id filled in.
            Goods goods = Goods.Create(new USER_ITEM_GOODS() {
                seq = -1,
                iteminfo_ID = goodsId,
                exp = 0
            });
            item.OnInitialized(goods);
            item._clickCb = OnClickSmallList; 
        }
        // Lays out all the added items in one pass.
        _grid.Reposition();
    }
    
    private void OnClickSmallList(ITEM_goods_small_list item) {
        POPUP_goods_popup_info.PopupArg arg = new POPUP_goods_popup_info.PopupArg();
        arg._goods = item._goods;
        arg._isOnlyOkBtn = true;

        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.GOODS_POPUP_INFO;
        info.arg = arg;
        PopupManager.ShowPopupEx(info);
    }
    
    private void OnButton_btnClose(GameObject goBtn) {
        PopupManager.ClosePopupEx(_PopupInfo, this.gameObject);
    }
}
