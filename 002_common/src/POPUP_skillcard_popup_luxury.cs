/*
 * Mileage shop popup with four tabbed grids. SKILL, GOODS and CHARACTER list old-mall mileage
 * products for mall index 0, 1 and 2, and DECIDED lists the current mileage mall. OnInitialized
 * wires the UI, loads the shared row prefab, starts the light loop and opens the tab held in
 * _tabState. A grid is filled the first time its tab is shown while it has no children. The rows
 * are kept in two lists so that Refresh can update prices and the mileage label, and purchase
 * packets update counts.
 */
using GodLib;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_skillcard_popup_luxury : POPUP_Base
{

    #region UI
    private UIScrollView _scroll_view;

    private UILabel _lblMileage;

    private GameObject _prefabItemLuxurySkillCard;

    private Animation _animation;
    #endregion




    #region 변수
    /// <summary>
    /// The first three values, 0 to 2, double as old-mall indexes: MakeOldMileageItemList takes
    /// them, and MakeItem casts the index back to TabState to find the grid. Keep this order.
    /// </summary>
    public enum TabState
    {
        SKILL,
        GOODS,
        CHARACTER,
        DECIDED,
        MAX
    }



    /// <summary>
    /// Left at its default, SKILL, so the popup opens on the first tab.
    /// </summary>
    private TabState _tabState;
    private Dictionary<TabState, UIGrid> _dicGrid = new Dictionary<TabState, UIGrid>();
    private List<ITEM_skillcard_popup_luxury> _itemList = new List<ITEM_skillcard_popup_luxury>();
    private List<ITEM_mileage_oldmall> _oldItemList = new List<ITEM_mileage_oldmall>();
    private Dictionary<TabState, UIDefine.BtnTab> _dicTab = new Dictionary<TabState, UIDefine.BtnTab>();
    #endregion



    #region 초기화
    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();
        // The prefab must be loaded before MakeItemList, because both MakeItem overloads
        // instantiate it.
        _prefabItemLuxurySkillCard = ResourceManager.Load("Prefab/ITEM_SKILLCARD_POPUP_LUXURY") as GameObject;
        _animation.Play("popup_luxury_gacha_light_idle_loop");

        MakeItemList();
        Refresh();
    }



    private void InitComponent()
    {
        _lblMileage = util.GetComponent<UILabel>(gameObject, "lblMileage");
        _scroll_view = util.GetComponent<UIScrollView>(gameObject, "ScrollView");

        _dicGrid[TabState.DECIDED] = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid_decide");
        _dicGrid[TabState.SKILL] = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid_skill");
        _dicGrid[TabState.GOODS] = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid_goods");
        _dicGrid[TabState.CHARACTER] = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid_character");

        _animation = util.GetComponent<Animation>(gameObject, "light_deco");

        UIEventListener.Get(util.Find(gameObject, "tabs/tab1")).onClick = OnButton_btn_tab1;
        UIEventListener.Get(util.Find(gameObject, "tabs/tab2")).onClick = OnButton_btn_tab2;
        UIEventListener.Get(util.Find(gameObject, "tabs/tab3")).onClick = OnButton_btn_tab3;
        UIEventListener.Get(util.Find(gameObject, "tabs/tab4")).onClick = OnButton_btn_tab4;

        _dicTab[TabState.SKILL] = new UIDefine.BtnTab();
        _dicTab[TabState.SKILL].Init(util.Find(gameObject, "tabs/tab1"), null, null);

        _dicTab[TabState.GOODS] = new UIDefine.BtnTab();
        _dicTab[TabState.GOODS].Init(util.Find(gameObject, "tabs/tab2"), null, null);

        _dicTab[TabState.CHARACTER] = new UIDefine.BtnTab();
        _dicTab[TabState.CHARACTER].Init(util.Find(gameObject, "tabs/tab3"), null, null);

        _dicTab[TabState.DECIDED] = new UIDefine.BtnTab();
        _dicTab[TabState.DECIDED].Init(util.Find(gameObject, "tabs/tab4"), null, null);

        UIEventListener.Get(util.Find(gameObject, "light_deco/btn_close")).onClick = OnButton_btnClose;

        // The back button and taps on the back board both close the popup. The handler is passed
        // by name as a string.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btnClose");
        _cbClickBackBoard = OnButton_btnClose;
    }
    #endregion



    #region tab
    private void SetTab(TabState tabState)
    {
        _tabState = tabState;
        // The tab buttons and grids are toggled together, so only the selected tab is on and only
        // its grid is visible.
        foreach (var kv in _dicTab)
            kv.Value.SetOn(_tabState == kv.Key);
        foreach (var kv in _dicGrid)
            kv.Value.gameObject.SetActive(_tabState == kv.Key);

        switch (_tabState)
        {
            // A grid is filled only while it has no children. A tab whose mall list came back
            // empty, or whose products were all skipped, is tried again on its next visit.
            case TabState.DECIDED: if (_dicGrid[_tabState].transform.childCount == 0) MakeSkillCardItemList(); break;
            case TabState.SKILL: if (_dicGrid[_tabState].transform.childCount == 0) MakeOldMileageItemList(0); break;
            case TabState.GOODS: if (_dicGrid[_tabState].transform.childCount == 0) MakeOldMileageItemList(1); break;
            case TabState.CHARACTER: if (_dicGrid[_tabState].transform.childCount == 0) MakeOldMileageItemList(2); break;
        }

        // The scroll view is reset before the new grid is repositioned, so each tab switch starts
        // at the top.
        _scroll_view.ResetPosition();
        _dicGrid[_tabState].Reposition();
    }
    #endregion



    #region 리스트 생성
    private void MakeItemList()
    {
        SetTab(_tabState);
    }



    private void MakeSkillCardItemList()
    {
        List<MALL_INFO> listSorted = GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_MILEAGE);
        // With no mileage mall entries, the grid stays empty and no sort is done.
        if (listSorted.Count == 0)
            return;
        util.SortAllMall(ref listSorted, Define.MALL_TYPE.MALL_TYPE_MILEAGE);

        foreach (MALL_INFO mallInfo in listSorted)
        {
            // The mall entry's endDate is passed to the row as its expiry time.
            long expiredTime = mallInfo.endDate;

            // Products without mileage mall table data are skipped.
            MILEAGE_MALL_INFO refMileageMallInfo = DataManager.instance.GetMileageMallInfo(mallInfo.productID);
            if (refMileageMallInfo == null)
                continue;

            ITEM_skillcard_popup_luxury item = MakeItem(refMileageMallInfo, expiredTime);
            if (item != null)
                _itemList.Add(item);
        }
    }



    private void MakeOldMileageItemList(int index)
    {
        // Same flow as above, but for the old mileage mall, selected by index.
        List<MALL_INFO> listSorted = GameGlobal.Instance().AllMall.GetMallInfoList(Define.MALL_TYPE.MALL_TYPE_MILEAGE_OLD, index);
        if (listSorted.Count == 0)
            return;
        util.SortAllMall(ref listSorted, Define.MALL_TYPE.MALL_TYPE_MILEAGE_OLD, index);

        foreach (MALL_INFO mallInfo in listSorted)
        {
            long expiredTime = mallInfo.endDate;

            // A product missing from the map yields null and is skipped.
            DataManager.instance._mileageOldMallMap[index].TryGetValue(mallInfo.productID, out ALL_MALL_INFO refOldmallInfo);
            if (refOldmallInfo == null)
                continue;

            ITEM_mileage_oldmall item = MakeItem(refOldmallInfo, index, expiredTime);
            if (item != null)
                _oldItemList.Add(item);
        }
    }





    /// <summary>
    /// Builds a DECIDED-tab row only if the product still has a live mall entry, and returns null
    /// otherwise. The PI_ALLTYPE node under the row is hidden for this list.
    /// </summary>
    private ITEM_skillcard_popup_luxury MakeItem(MILEAGE_MALL_INFO mileageMallInfo, long expiredTime = -1)
    {
        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_MILEAGE, 0, mileageMallInfo.productID);
        if (mallInfo == null)
            return null;

        ITEM_skillcard_popup_luxury item = null;
        GameObject go = ResourceManager.Instantiate(_prefabItemLuxurySkillCard, _dicGrid[TabState.DECIDED].transform);
        NGUITools.SetLayer(go, _dicGrid[TabState.DECIDED].gameObject.layer);
        item = go.AddComponent<ITEM_skillcard_popup_luxury>();
        item.Initialize(mileageMallInfo, mallInfo, expiredTime);
        util.Find(go, "Pivot/Item/PI_ALLTYPE").SetActive(false);

        return item;
    }



    private ITEM_mileage_oldmall MakeItem(ALL_MALL_INFO oldmallInfo, int index, long expiredTime = -1)
    {
        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_MILEAGE_OLD, index, oldmallInfo.productID);
        if (mallInfo == null)
            return null;

        // UserLevelLimit Check
        if (DataManager.instance._mileageOldMallMap[mallInfo.mallIndex].TryGetValue(mallInfo.productID, out ALL_MALL_INFO refMallInfo) == false)
            return null;

        if (util.IsUserLevelLimitAllMall(mallInfo, refMallInfo))
            return null;

        ITEM_mileage_oldmall item = null;
        // The mall index becomes the grid's TabState, so index 1 places the row in the GOODS grid.
        UIGrid grid = _dicGrid[(TabState)index];
        GameObject go = ResourceManager.Instantiate(_prefabItemLuxurySkillCard, grid.transform);
        NGUITools.SetLayer(go, grid.gameObject.layer);
        item = go.AddComponent<ITEM_mileage_oldmall>();
        item.Initialize(oldmallInfo, mallInfo, expiredTime);

        return item;
    }
    #endregion



    #region RePosition & Refresh
    public void Refresh()
    {
        // Shows current mileage against the stock maximum from global data; the first number is
        // wrapped in an NGUI colour tag. The item loops then refresh prices only on rows already
        // created.
        _lblMileage.text = string.Format("[ec416d]{0}[-] / {1}", GameGlobal.Instance().WalletInfo.mileage_value, DataManager.instance._globalDataList[(int)GlobalSDefine.GlobalSymbol.MAXIMUM_STOCK_VALUE1].value); // 마일리지
        
        foreach (ITEM_skillcard_popup_luxury item in _itemList)
            item.RefreshPrice();

        foreach (ITEM_mileage_oldmall item in _oldItemList)
            item.RefreshPrice();
    }
    #endregion



    #region 버튼
    private void OnButton_btnClose(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_tab1(GameObject goBtn)
    {
        SetTab(TabState.SKILL);
    }

    private void OnButton_btn_tab2(GameObject goBtn)
    {
        SetTab(TabState.GOODS);
    }

    private void OnButton_btn_tab3(GameObject goBtn)
    {
        SetTab(TabState.CHARACTER);
    }

    private void OnButton_btn_tab4(GameObject goBtn)
    {
        SetTab(TabState.DECIDED);
    }
    #endregion



    #region 패킷 리시브
    public override void OnReceiveGCPacket(Packet_GC.PACKET_GC packetType, System.Object packetObj)
    {
        base.OnReceiveGCPacket(packetType, packetObj);
        switch (packetType)
        {
            // An old-mall purchase refreshes counts and shows a confirmation popup; a current-mall
            // purchase only refreshes counts.
            case Packet_GC.PACKET_GC.GC_BUY_MILEAGE_OLDMALL: OnFinishBuy(true); break;
            case Packet_GC.PACKET_GC.GC_BUY_MILEAGE_MALL: OnFinishBuy(); break;
        }
    }

    public void OnFinishBuy(bool isOldmall = false)
    {
        RefreshCount();

        if (isOldmall)
            PopupManager.ShowPopupEx(new PopupInfo() { popupType = PopupManager.POPUPTYPE.OK, message = StringManager.Instance().GetString("COMPELTE_BUY_MILEAGE_MALL") });
    }

    private void RefreshCount()
    {
        foreach (ITEM_skillcard_popup_luxury item in _itemList)
            item.RefreshCount();

        foreach (ITEM_mileage_oldmall item in _oldItemList)
            item.RefreshCount();
    }
    #endregion
}
