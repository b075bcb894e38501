/*
 * Shows the goods collection book as pages of 15 reusable cells drawn from DataManager's book
 * list. Page dots, left and right buttons and horizontal drags move between pages, and a name
 * toggle is kept in PlayerPrefs. On start the popup asks the server for the user's rating list. A
 * cell is covered when its goods type is neither rated nor owned, and it is marked new when the
 * type is owned but unrated and the server has answered. A count label shows how many book entries
 * are uncovered out of the total, and clicking a cell opens the detail popup once the rating reply
 * has arrived.
 */
using GodLib;
using ObveVik;
using ObveVik.Packet;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_goods_popup_book : POPUP_Base
{
    /// <summary>
    /// One book cell, created per slot in OnInitialized and reused on every page, which reports its
    /// clicks back to its owner.
    /// </summary>
    public class Item : MonoBehaviour
    {
        POPUP_goods_popup_book _owner;
        public Goods _Goods { get; private set; }
        UITexture _texIco;
        UILabel _lblName;
        GameObject _goBlind;
        GameObject _goNew;

        public void Initialize(POPUP_goods_popup_book owner)
        {
            _owner = owner;
            _texIco = util.GetComponent<UITexture>(gameObject, "icon");
            _lblName = util.GetComponent<UILabel>(gameObject, "name/lb_name");
            _goBlind = util.Find(gameObject, "black_cover");
            _goNew = util.Find(gameObject, "new");
            UIEventListener.Get(gameObject).onClick = OnButton_btn_click;
            WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7005, "none", -1, -1, "none");
        }

        void OnButton_btn_click(GameObject go)
        {
            _owner.OnClickItem(this);
        }

        /// <summary>
        /// A null goods hides the cell; otherwise the cell shows the icon and the name. The cover
        /// and new markers are set separately by RefreshRatingIcon.
        /// </summary>
        public void Set(Goods goods)
        {
            _Goods = goods;
            if (goods == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            UtilForNGUI.SetTexture2(_texIco, goods._icoPath);
            _lblName.text = goods._name;
        }

        public void SetBlind(bool flag)
        {
            _goBlind.SetActive(flag);
        }

        public void SetNew(bool flag)
        {
            _goNew.SetActive(flag);
        }
    }

    #region [기본정보]
    public POPUP_goods_popup_book_detail _PopupDetail;
    public POPUP_goods_popup_book_rating _PopupRating;
    GameObject _goAni;
    public DragEventReceiver _DragEventReceiver;
    UIGrid _gridItem;
    UIGrid _gridPage;
    UIToggle _tgShowName;
    UILabel _lblCount;

    List<Item> _lstItem = new List<Item>();
    List<UIDefine.PageDot> _lstPageDot = new List<UIDefine.PageDot>();
    int _curPage = 1;
    /// <summary>
    /// Set once any rating reply arrives, even a failed one, and used to gate OnClickItem.
    /// </summary>
    bool _isGoodsRatingItemReceived = false;

    /// <summary>
    /// Starts true and turns false only after a successful rating reply, so the new markers stay
    /// off until then.
    /// </summary>
    public bool _IsMiscServerDead = true;
    #endregion

    #region [계산식]
    int _pageItemCount { get { return 15; } }
    int _maxGoods { get { return DataManager.instance._goodsBookInfoList.Count; } }
    /// <summary>
    /// Ceiling of the book size divided by 15. For example, 31 entries give 31 % 15 = 1, so 2 + 1 =
    /// 3 pages, while 30 entries give exactly 2.
    /// </summary>
    int _maxPage { get { return _maxGoods % _pageItemCount == 0 ? _maxGoods / _pageItemCount : _maxGoods / _pageItemCount + 1; } }
    #endregion

    void InitComponent()
    {
        _PopupDetail = util.Find(gameObject, "popup_detail").AddComponent<POPUP_goods_popup_book_detail>();
        _PopupDetail.Initialize(this);
        _PopupDetail.gameObject.SetActive(false);
        _PopupRating = util.Find(gameObject, "popup_rating").AddComponent<POPUP_goods_popup_book_rating>();
        _PopupRating.Initialize(this);
        _PopupRating.gameObject.SetActive(false);
        _DragEventReceiver = util.GetOrAddComponent<DragEventReceiver>(gameObject);
        _DragEventReceiver._cbDrag = OnTouch_Dragged;
        _goAni = util.Find(gameObject, "item_panel/aniPivot");
        _gridItem = util.GetComponent<UIGrid>(gameObject, "item_panel/aniPivot/grid_item");
        _gridPage = util.GetComponent<UIGrid>(gameObject, "grid_page");
        _tgShowName = util.GetComponent<UIToggle>(gameObject, "name_check/checkbox");
        _lblCount = util.GetComponent<UILabel>(gameObject, "count/Label");
        // Dots beyond _maxPage are hidden. With 3 pages and five dot children, dots 4 and 5 are
        // turned off.
        for (int i = 0; i < _gridPage.transform.childCount; ++i)
        {
            GameObject go = _gridPage.transform.GetChild(i).gameObject;
            var pageDot = new UIDefine.PageDot();
            pageDot.Init(go);
            pageDot._Go.SetActive(i + 1 <= _maxPage);
            _lstPageDot.Add(pageDot);
        }
        _gridPage.Reposition();

        UIEventListener.Get(_tgShowName.gameObject).onClick = OnButton_btn_tg_show_name;

        UIEventListener.Get(util.Find(gameObject, "btn_left")).onClick = OnButton_btn_left;
        UIEventListener.Get(util.Find(gameObject, "btn_right")).onClick = OnButton_btn_right;
        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        // The back button and the backboard both route to the same close handler.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();

        InitComponent();

        // Names are shown by default when the preference has never been saved.
        int showNameFlag = PlayerPrefs.GetInt("GOODS_BOOK_SHOW_NAME", 1);
        _tgShowName.value = (showNameFlag == 1) ? true : false;

        // The request goes out before any cells exist. A reply that arrives that early finds no
        // cells to update, and Refresh below applies the markers again.
        SendMiscGoodsRatingUserPointListAndRefreshIcon();

        _curPage = 1;

        GameObject goDefaultItem = ResourceManager.Load("Prefab/GUI/Goods/GOODS_POPUP_BOOK_LIST") as GameObject;
        // Builds exactly one page of cells, and every later page reuses them.
        for (int i = 0; i < _pageItemCount; i++)
        {
            GameObject go = ResourceManager.Instantiate(goDefaultItem, _gridItem.transform, _gridItem.gameObject.layer);
            var item = go.AddComponent<Item>();
            item.Initialize(this);
            _lstItem.Add(item);
        }        

        Refresh();
    }

    void SendMiscGoodsRatingUserPointListAndRefreshIcon()
    {
        WebNetworkMgr.instance.SendMiscGoodsRatingUserPointList((pw) =>
        {
            // A reply is dropped when util.Disconnected reports this popup.
            if (util.Disconnected(this))
            {
                return;
            }

            _isGoodsRatingItemReceived = true;
            if (!pw._Success)
            {
                return;
            }

            _IsMiscServerDead = false;
            PacketReceiveMiscGoodsRatingUserPointList packet = pw._ReceivePacket as PacketReceiveMiscGoodsRatingUserPointList;
            // Copies the received list into the inventory, where GetOwnerRating reads it.
            GameGlobal.Instance().Inventory._lstGoodsRatingItem = new List<GoodsRatingItem>(packet.lstItem);

            RefreshRatingIcon();
        });
    }

    void Refresh()
    {
        // For page 3 of 31 entries, startIn is 30 and endEx is min(31, 45) = 31, so one cell is
        // filled and the other 14 are hidden.
        int startIn = (_curPage - 1) * _pageItemCount;
        int endEx = Mathf.Min(_maxGoods, startIn + _pageItemCount);
        int itemIndex = 0;
        for (int i = startIn; i < endEx; ++i)
        {
            GoodsBookInfo info = DataManager.instance._goodsBookInfoList[i];
            ITEM_GOODS itemGoods = GetItemGoods(info);
            // A missing entry is logged and skipped without using a cell, so the entries after it
            // move up one cell.
            if (itemGoods == null)
            {
                MLog.LogError(string.Format("Goods book refresh failed. Invalid goods type:{0}, grade:{1}", info.type, info.max_grade));
                continue;
            }
            // Only reached when the lookup above found the item.
            Goods goods = Goods.Create(new USER_ITEM_GOODS() { iteminfo_ID = itemGoods.itemInfoID });
            _lstItem[itemIndex].Set(goods);
            ++itemIndex;
        }

        for (int i = itemIndex; i < _lstItem.Count; ++i)
        {
            _lstItem[i].gameObject.SetActive(false);
        }

        RefreshRatingIcon();

        // The first number counts uncovered entries across the whole book, not just this page.
        _lblCount.text = string.Format("[ffd941]{0}[-] / {1}", _maxGoods - GetBlindCount(), _maxGoods);

        for (int i = 0; i < _lstPageDot.Count; ++i)
        {
            _lstPageDot[i].SetOn(_curPage == i + 1);
        }
    }

    /// <summary>
    /// Covers every cell, including hidden ones, which still hold the item of an earlier page; a
    /// cell that never got an item is skipped.
    /// </summary>
    public void RefreshRatingIcon()
    {
        for (int i = 0; i < _lstItem.Count; ++i)
        {
            if (_lstItem[i]._Goods == null)
            {
                continue;
            }
            float rating = GetOwnerRating(_lstItem[i]._Goods._type);
            bool hasItem = GameGlobal.Instance().Inventory.HasGoodsType(_lstItem[i]._Goods._type);
            // A cell is covered when it has no rating and the type isn't owned. It is marked new
            // when the type is owned and unrated and the server has answered, so rating 0 with the
            // type owned gives no cover and, after a good reply, the new marker.
            _lstItem[i].SetBlind(rating == 0 && !hasItem);
            _lstItem[i].SetNew(!_IsMiscServerDead && rating == 0 && hasItem);

            GameObject goName = util.Find(_lstItem[i].gameObject, "name");
            // The name toggle is applied here, which is why changing the toggle calls Refresh.
            goName.SetActive(_tgShowName.value);
        }
    }

    /// <summary>
    /// A positive displayID is a direct map lookup that yields null when the key is absent.
    /// Otherwise the first map entry whose type matches and whose grade equals max_grade is
    /// returned, in dictionary enumeration order.
    /// </summary>
    ITEM_GOODS GetItemGoods(GoodsBookInfo info)
    {
        if (info.displayID > 0)
        {
            ITEM_GOODS item;
            DataManager.instance._itemGoodsMap.TryGetValue(info.displayID, out item);
            return item;
        }

        foreach (KeyValuePair<int, ITEM_GOODS> kv in DataManager.instance._itemGoodsMap)
        {
            if (kv.Value.type == info.type)
            {
                if (kv.Value.grade == info.max_grade)
                {
                    return kv.Value;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 both when the list hasn't arrived and when the type has no entry, so callers treat
    /// those two cases like a real rating of 0.
    /// </summary>
    public float GetOwnerRating(int goodsType)
    {
        if (GameGlobal.Instance().Inventory._lstGoodsRatingItem == null)
        {
            return 0;
        }

        GoodsRatingItem owner = GameGlobal.Instance().Inventory._lstGoodsRatingItem.Find((GoodsRatingItem x) => { return x.goodsType == goodsType; });
        if(owner == null)
        {
            return 0;
        }

        return owner.rating;
    }

    /// <summary>
    /// Applies the same cover rule as RefreshRatingIcon, but to every book entry rather than to the
    /// visible cells.
    /// </summary>
    int GetBlindCount()
    {
        int blind = 0;
        for (int i = 0; i < DataManager.instance._goodsBookInfoList.Count; ++i)
        {
            GoodsBookInfo info = DataManager.instance._goodsBookInfoList[i];
            float rating = GetOwnerRating(info.type);
            bool hasItem = GameGlobal.Instance().Inventory.HasGoodsType(DataManager.instance._goodsBookInfoList[i].type);
            if (rating == 0 && !hasItem)
            {
                blind++;
            }
        }

        return blind;
    }

    void OnClickItem(Item item)
    {
        if (!_isGoodsRatingItemReceived) // 서버에서 user rating 패킷 안날라옴 
        {
            return;
        }

        _PopupDetail.Show(item._Goods._type);
    }

    /// <summary>
    /// A drag toward the left turns to the next page and a drag toward the right to the previous
    /// one; other directions are ignored.
    /// </summary>
    void OnTouch_Dragged(DragEventReceiver.DIRECTION direction)
    {
        switch (direction)
        {
            case DragEventReceiver.DIRECTION.TOLEFT:
                OnButton_btn_right(null);
                break;
            case DragEventReceiver.DIRECTION.TORIGHT:
                OnButton_btn_left(null);
                break;
        }
    }

    /// <summary>
    /// Wraps from page 1 to the last page before redrawing.
    /// </summary>
    void OnButton_btn_left(GameObject goBtn)
    {
        _curPage--;
        if (_curPage <= 0)
        {
            _curPage = _maxPage;
        }
        Refresh();
        _goAni.GetComponent<Animation>().Play("skillcard_book_left_to_right");
    }

    /// <summary>
    /// Wraps from the last page back to page 1 before redrawing.
    /// </summary>
    void OnButton_btn_right(GameObject goBtn)
    {
        _curPage++;
        if (_curPage > _maxPage)
        {
            _curPage = 1;
        }
        Refresh();
        _goAni.GetComponent<Animation>().Play("skillcard_book_right_to_left");
    }

    /// <summary>
    /// Closing also notifies the mission manager with the goods-book log type.
    /// </summary>
    void OnButton_btn_close(GameObject goBtn)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
        GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_GOODS_BOOK);
    }

    /// <summary>
    /// Saves 1 or 0 so that the next opening restores the toggle.
    /// </summary>
    void OnButton_btn_tg_show_name(GameObject goBtn)
    {
        int showNameFlag = _tgShowName.value ? 1 : 0;
        PlayerPrefs.SetInt("GOODS_BOOK_SHOW_NAME", showNameFlag);
        Refresh();
    }
}
