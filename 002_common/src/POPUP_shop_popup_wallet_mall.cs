/*
 * Shows a tabbed shop list: in-app items under CASH, gold shop items under GOLD, and, only in
 * Apple review mode, packages under REVIEW. MakeList filters and sorts the lists from DataManager.
 * Refresh highlights the current tab and tells the reusable grid how many rows to draw. The grid
 * then calls OnGridItemActive for each visible row, which fills it from the current tab's list. A
 * GC_UPDATE_IAP_INFO packet rebuilds and redraws the lists.
 */
using GodLib;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_shop_popup_wallet_mall : POPUP_Base
{
    /// <summary>
    /// Stays CASH, the enum's first value, when the popup is opened without an arg.
    /// </summary>
    private TAB_TYPE _tabType;

    private class Comp 
    {
        public UIGridReuse _gridReuse;
        public Dictionary<TAB_TYPE, UIDefine.BtnTab> _dicTab = new Dictionary<TAB_TYPE, UIDefine.BtnTab>();
    };

    private Comp _c = new Comp();

    private List<IAP_INFO> _lstInapInfo = new List<IAP_INFO>();

    private List<SHOP_INFO> _lstShopInfo = new List<SHOP_INFO>();

    private List<IAP_PACKAGE_INFO> _lstIapPackage_AppleReview = new List<IAP_PACKAGE_INFO>();

    public enum TAB_TYPE
    {
        CASH,
        GOLD,
        REVIEW
    }

    private void InitComponent()
    {
        _c._dicTab[TAB_TYPE.CASH] = new UIDefine.BtnTab();
        _c._dicTab[TAB_TYPE.GOLD] = new UIDefine.BtnTab();
        _c._dicTab[TAB_TYPE.REVIEW] = new UIDefine.BtnTab();

        // Review mode uses the three-tab set and otherwise the two-tab set. The REVIEW tab is
        // bound to tab_3set/tab03 in both cases, and that set is hidden outside review mode.
        bool is_apple_review = util.IsAppleReview();
        if (is_apple_review == true)
        {
            _c._dicTab[TAB_TYPE.CASH].Init(util.Find(gameObject, "tab_3set/tab01"));
            _c._dicTab[TAB_TYPE.GOLD].Init(util.Find(gameObject, "tab_3set/tab02"));
        }
        else
        {
            _c._dicTab[TAB_TYPE.CASH].Init(util.Find(gameObject, "tab_2set/tab01"));
            _c._dicTab[TAB_TYPE.GOLD].Init(util.Find(gameObject, "tab_2set/tab02"));
        }

        _c._dicTab[TAB_TYPE.REVIEW].Init(util.Find(gameObject, "tab_3set/tab03"));
        util.Find(gameObject, "tab_3set").SetActive(is_apple_review);
        util.Find(gameObject, "tab_2set").SetActive(!is_apple_review);

        _c._gridReuse = util.GetOrAddComponent<UIGridReuse>(gameObject, "ScrollView/Grid");
        _c._gridReuse._Prefab = ResourceManager.Load("Prefab/SHOP_LIST") as GameObject;
        _c._gridReuse._isApplyGridLayer = false;
        _c._gridReuse.Initialize(OnGridItemActive);

        UIEventListener.Get(_c._dicTab[TAB_TYPE.CASH]._Go).onClick = OnButton_btn_tab;
        // The stored parameter is read back in OnButton_btn_tab to know which tab was clicked.
        UIEventListener.Get(_c._dicTab[TAB_TYPE.CASH]._Go).parameter = TAB_TYPE.CASH;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.GOLD]._Go).onClick = OnButton_btn_tab;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.GOLD]._Go).parameter = TAB_TYPE.GOLD;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.REVIEW]._Go).onClick = OnButton_btn_tab;
        UIEventListener.Get(_c._dicTab[TAB_TYPE.REVIEW]._Go).parameter = TAB_TYPE.REVIEW;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        _cbClickBackBoard = OnButton_btn_close;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // arg must hold a boxed TAB_TYPE, or the cast throws.
        if (_PopupInfo.arg != null)
            _tabType = (TAB_TYPE)_PopupInfo.arg;

        UIViewport uiClipping = util.GetComponent<UIViewport>(gameObject, "ScrollViewClip/CameraClipping");
        uiClipping.sourceCamera = GUIManager.Instance._CameraUIRoot;

        UIViewport uiClipping2 = util.GetComponent<UIViewport>(gameObject, "ScrollViewClipArtCam/art_cam_3");
        uiClipping2.sourceCamera = GUIManager.Instance._CameraUIRoot;

        MakeList();
        Refresh();
    }

    /// <summary>
    /// Switches tab from outside, rebuilding the lists before redrawing.
    /// </summary>
    public void Refresh(TAB_TYPE tabType)
    {
        _tabType = tabType;
        MakeList();
        Refresh();
    }

    private void MakeList()
    {
        _lstInapInfo.Clear();
        {
            foreach(var pair in DataManager.instance._iapInfoMap)
            {
                // Only entries with saleType 1 are listed.
                if (pair.Value.saleType != 1)
                    continue;

                // Items with reward type 16 appear only while CanBuyDayPass is true.
                if(pair.Value.rewardItemInfo.reward_ItemType == 16) //if daypassask
                {
                    if (!GameGlobal.Instance().CanBuyDayPass())
                        continue;
                }

                // The limit is inclusive: a player at level 10 sees an item with limitLevel 10.
                bool isCurLevel = GameGlobal.Instance().GetMyLevel() >= pair.Value.limitLevel;
                if (isCurLevel)
                    _lstInapInfo.Add(pair.Value);
            }

            // Sorted by displayOrder, ascending. List.Sort gives no fixed order between equal
            // values.
            _lstInapInfo.Sort((IAP_INFO lhs, IAP_INFO rhs) =>
            {
                int compareResult = lhs.displayOrder.CompareTo(rhs.displayOrder);
                return compareResult;
            });
        }

        _lstShopInfo.Clear();
        {
            DataManager.instance._shopInfoMap.Each(x => 
            {
                // A gold entry needs saleType 1 and reward type 3.
                bool isGold = x.Value.saleType == 1 && x.Value.rewardItemInfo.reward_ItemType == 3/*GOLD*/;
                bool isCurLevel = GameGlobal.Instance().GetMyLevel() >= x.Value.limitLevel;

                if(isGold && isCurLevel)
                    _lstShopInfo.Add(x.Value);
            });

            _lstShopInfo.Sort((SHOP_INFO lhs, SHOP_INFO rhs) =>
            {
                int compareResult = lhs.displayOrder.CompareTo(rhs.displayOrder);
                return compareResult;
            });
        }

        // The review list is refilled only in review mode and keeps the map's value order, with no
        // sorting.
        if (util.IsAppleReview() == true)
        {
            _lstIapPackage_AppleReview.Clear();

            foreach (var package in DataManager.instance._reviewPackageMap.Values)
            {
                _lstIapPackage_AppleReview.Add(package);
            }
        }
    }

    /// <summary>
    /// index points into the current tab's list, so the count given to the grid in Refresh must
    /// come from that same list.
    /// </summary>
    private void OnGridItemActive(int index, GameObject go)
    {
        ITEM_shop_list comp = util.GetOrAddComponent<ITEM_shop_list>(go);
        switch (_tabType)
        {
            case TAB_TYPE.CASH:
                {
                    IAP_INFO info = _lstInapInfo[index];
                    comp.Initialize(info, _PopupInfo.gameLogEnter);
                }
                break;
            case TAB_TYPE.GOLD:
                {
                    SHOP_INFO info = _lstShopInfo[index];
                    comp.Initialize(info, _PopupInfo.gameLogEnter);
                }
                break;
            case TAB_TYPE.REVIEW:
                {
                    IAP_PACKAGE_INFO info = _lstIapPackage_AppleReview[index];
                    comp.Initialize(info, _PopupInfo.gameLogEnter);
                }
                break;
        }
    }

    private void Refresh()
    {
        foreach (var pair in _c._dicTab)
        {
            pair.Value.SetOn(pair.Key == _tabType);
        }

        // CASH uses the in-app list, GOLD the shop list, and any other tab the review list.
        int grid_count = _tabType == TAB_TYPE.CASH
            ? _lstInapInfo.Count
            : _tabType == TAB_TYPE.GOLD
            ? _lstShopInfo.Count
            : _lstIapPackage_AppleReview.Count;

        _c._gridReuse.Refresh(grid_count);
    }

    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);

        switch (packetType)
        {
            case Packet_GC.PACKET_GC.GC_UPDATE_IAP_INFO:
                {
                    MakeList();
                    Refresh();
                }
                break;
            default: break;
        }
    }

    private void OnButton_btn_close(GameObject go)
    {
        // Sends a tracker game log before closing.
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(3004, "none", -1, -1, "none");
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_tab(GameObject go)
    {
        // Reads the tab stored as the button's parameter in InitComponent. The lists are not
        // rebuilt here, only redrawn.
        _tabType = (TAB_TYPE)UIEventListener.Get(go).parameter;
        Refresh();
    }
}
