/*
 * Lists the user's craft items in a reusable grid. On initialization it reads craft-type items
 * from the inventory and looks up each one's craft data. It drops entries with no data or a passed
 * end time, and gives the remaining count to the grid. The grid calls OnGridItemActive for each
 * row it shows, binding an ITEM_Craft to the list entry at that index. Clicking an entry opens the
 * item info popup for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_common_popup_craft : POPUP_Base
{
    UIGridReuse _gridReuse;
    GameObject _goEmpty;
    List<ITEM_CRAFT> _lstItemCraft = new List<ITEM_CRAFT>();

    void InitComponent()
    {
        _gridReuse = util.GetOrAddComponent<UIGridReuse>(util.Find(gameObject, "ScrollView/grid"));
        _gridReuse._Prefab = ResourceManager.Load("Prefab/ITEM_CRAFT") as GameObject;
        _gridReuse.Initialize(OnGridItemActive, false);

        _goEmpty = util.Find(gameObject, "empty");

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        long curTime = TimeManager.GetCurrntUTCTime();
        List<USER_ITEM_OTHER> lstData = GameGlobal.Instance().Inventory.GetOtherItemList(Define.ITEM_TYPE.ITEM_TYPE_CRAFT);
        for (int i = 0; i < lstData.Count; i++)
        {
            ITEM_CRAFT itemCraft = DataManager.instance.GetItemCraftInfo(lstData[i].iteminfo_ID);
            if (itemCraft == null)
                continue;
            // An endTime of -1 never expires; any other value is kept only while it is not earlier
            // than the current UTC time, e.g. endTime 100 with curTime 150 is skipped.
            if (itemCraft.endTime != -1 && itemCraft.endTime < curTime)
                continue;

            _lstItemCraft.Add(itemCraft);
        }

        _gridReuse.Refresh(_lstItemCraft.Count);

        // The empty notice shows only when every inventory entry was filtered out or none existed.
        _goEmpty.SetActive(_lstItemCraft.Count == 0);
    }

    void OnGridItemActive(int index, GameObject go)
    {
        ITEM_CRAFT itemCraft = _lstItemCraft[index];
        ITEM_Craft item = util.GetOrAddComponent<ITEM_Craft>(go);
        item.Initialize(itemCraft, OnItemClick);
    }

    void OnItemClick(ITEM_CRAFT itemCraft)
    {
        util.ShowPopupItemGetInfo(26, itemCraft.itemInfoID, 0, 1);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }
}
