/*
 * Drives a detail panel for one goods type inside a goods book popup. Initialize wires the child
 * UI nodes once and stores the owner, and Show then fills the panel and plays the open animation.
 * Show lists the goods of that type that fall in the book's grade range and are not banned, reuses
 * or creates grid cells for them, and selects the first cell so the description and star marker
 * match it. The user's own rating picks which rating button appears, while the average rating
 * arrives later from the server and redraws the five star bars. The owner's drag input is off
 * while the panel is open and comes back only after the close animation finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_goods_popup_book_detail : MonoBehaviour
{
    private POPUP_goods_popup_book _owner;
    /// <summary>
    /// Asks the owner on every read, so _owner must be set and _goodsType assigned first;
    /// RefreshBtns treats zero as no rating yet.
    /// </summary>
    private float _ownerRating { get { return _owner.GetOwnerRating(_goodsType); } }
    private int _goodsType;
    /// <summary>
    /// Cached in Show from the inventory; together with _ownerRating it picks which of the three
    /// rating buttons is visible.
    /// </summary>
    private bool _hasGoodsType;

    private UIScrollView _scrollView;
    private UIGrid _grid;
    /// <summary>
    /// Star marker objects keyed by the integer name of each child under des/star; OnClickItem
    /// shows only the one whose key equals the selected goods' star value.
    /// </summary>
    private Dictionary<int, GameObject> _dicGoStar = new Dictionary<int, GameObject>();
    private UILabel _lblStarPoint;
    /// <summary>
    /// Five sliders: index 0 is the first star and index 4 the fifth, each filled by RefreshRating.
    /// </summary>
    private List<UISlider> _lstPgbStarPoint = new List<UISlider>();

    private UILabel _lblDescContent;
    private UILabel _lblDescTitle;
    private UILabel _lblDescActiveCount;

    private GameObject _goBtnStarPoint;
    private GameObject _goBtnStarPointRe;
    private GameObject _goBtnStarPointDisable;

    UITexture _texRewardIco;
    private UILabel _lblRewardValue;

    /// <summary>
    /// Cells that currently hold goods, in sorted order; OnClickItem walks them to move the
    /// selection highlight.
    /// </summary>
    private List<ITEM_goods_small_list> _lstSmallList = new List<ITEM_goods_small_list>();

    private bool _initialized;
    /// <summary>
    /// Every child name under des/star must parse as an integer, or int.Parse throws, and a
    /// repeated name makes Dictionary.Add throw.
    /// </summary>
    private void InitComponent()
    {
        _scrollView = util.GetComponent<UIScrollView>(this.gameObject, "ScrollView", false);
        _grid = util.GetComponent<UIGrid>(this.gameObject, "ScrollView/grid", false);

        _dicGoStar.Clear();
        GameObject goStar = util.Find(gameObject, "des/star", false);
        for (var i = 0; i < goStar.transform.childCount; i++)
        {
            var child = goStar.transform.GetChild(i).gameObject;
            _dicGoStar.Add(int.Parse(child.name), child);
        }

        _lblStarPoint = util.GetComponent<UILabel>(this.gameObject, "rating/label", false);
        // Sliders are added for stars 1 to 5 in order, so list index i belongs to star i+1.
        for (var i = 1; i <= 5; i++)
        {
            var sp = util.GetComponent<UISlider>(this.gameObject, string.Format("rating/5star/{0}", i), false);
            _lstPgbStarPoint.Add(sp);
        }

        _goBtnStarPoint = util.Find(this.gameObject, "rating/btn_rating", false);
        _goBtnStarPointRe = util.Find(this.gameObject, "rating/btn_rating_re", false);
        _goBtnStarPointDisable = util.Find(this.gameObject, "rating/btn_rating_disable", false);

        _lblDescContent = util.GetComponent<UILabel>(this.gameObject, "des/lb_desc", false);
        _lblDescTitle = util.GetComponent<UILabel>(this.gameObject, "des/lb_name", false);
        _lblDescActiveCount = util.GetComponent<UILabel>(this.gameObject, "des/lb_num", false);

        // The reward icon and value sit under the first-rating button, so only that button
        // previews the reward.
        _texRewardIco = util.GetComponent<UITexture>(_goBtnStarPoint, "reward_dia/ico", false);
        _lblRewardValue = util.GetComponent<UILabel>(_goBtnStarPoint, "reward_dia/Label", false);

        // All three rating buttons call the same handler, which checks the state to either refuse
        // or open the rating popup.
        UIEventListener.Get(util.Find(_goBtnStarPoint, "Background", false)).onClick = OnButton_btn_star_point;
        UIEventListener.Get(util.Find(_goBtnStarPointRe, "Background", false)).onClick = OnButton_btn_star_point;
        UIEventListener.Get(util.Find(_goBtnStarPointDisable, "Background", false)).onClick = OnButton_btn_star_point;
        // Tapping the background blocker closes the panel.
        GameObject goLockBack = util.AddLockBack(this.gameObject);
        UIEventListener.Get(goLockBack).onClick = OnButton_btn_close;
    }

    /// <summary>
    /// InitComponent runs only on the first call because it appends to _lstPgbStarPoint and binds
    /// click handlers; the owner is replaced on every call and must be set before Show.
    /// </summary>
    public void Initialize(POPUP_goods_popup_book owner)
    {
        if (!_initialized)
        {
            InitComponent();
            _initialized = true;
        }
        _owner = owner;
    }

    public void Show(int type)
    {
        // Keeps the owner from getting drag events while this panel is open; CoClose turns them
        // back on.
        _owner._DragEventReceiver.enabled = false;
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        // Starts at the pop-in start scale; CoShow then plays the opening animation.
        this.transform.localScale = UIDefine.CommonPopupInAniStartScale;
        gameObject.SetActive(true);
        _goodsType = type;
        // Must be set before RefreshBtns, which reads it.
        _hasGoodsType = GameGlobal.Instance().Inventory.HasGoodsType(type);
        RefreshBtns();
        // Shows 0.0 and empty stars until the server's average arrives.
        RefreshRating(0f);
        MakeGoodsList();
        SendAndRefreshAveragePoint();
        // MakeGoodsList sorts by descending grade, so the first cell holds the highest-graded
        // goods.
        OnClickItem(GetGridItem(0));
        StartCoroutine(CoShow());
    }
    private IEnumerator CoShow()
    {
        // The open animation is played one frame after the object is activated.
        yield return null;
        Animation ani = GetComponent<Animation>();
        ani.Play("common_popup_in");
    }

    public void RefreshBtns()
    {
        // Exactly one button shows: a nonzero rating shows the re-rate button, no rating while
        // owning the type shows the rewarded rating button, and no rating without owning shows the
        // disabled one.
        _goBtnStarPoint.SetActive(_hasGoodsType && _ownerRating == 0);
        _goBtnStarPointDisable.SetActive(!_hasGoodsType && _ownerRating == 0);
        _goBtnStarPointRe.SetActive(_ownerRating != 0);

        if (_goBtnStarPoint.activeSelf)
        {
            // Reward details are strings in misc server data; a missing key throws
            // KeyNotFoundException and a non-numeric value makes int.Parse throw.
            int itemType = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemType.ToString()]);
            int itemInfo = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemInfo.ToString()]);
            int itemCount = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemValue.ToString()]);
            string iconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)itemType, itemInfo);
            UtilForNGUI.SetTexture2(_texRewardIco, iconName);
            _lblRewardValue.text = string.Format("+{0}", itemCount);
        }
    }

    public void SendAndRefreshAveragePoint()
    {
        // The callback returns early if the component is disconnected or the request failed, so
        // the previous stars stay in place.
        WebNetworkMgr.instance.SendMiscGoodsRatingAveragePoint((ObveVik.PacketWrapper pw) =>
        {
            if (util.Disconnected(this))
            {
                return;
            }

            if (pw._Success == false)
            {
                return;
            }

            ObveVik.Packet.PacketReceiveMiscGoodsRatingAveragePoint packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveMiscGoodsRatingAveragePoint;
            RefreshRating(packet.item.rating);
        }, _goodsType, false);
    }

    /// <summary>
    /// Slider i covers the span from i to i+1: it is full if the rating reaches i+1, empty if the
    /// rating is at or below i, and otherwise takes the fraction. For 3.4, sliders 0 to 2 are 1,
    /// slider 3 is about 0.4 (3.4 - 3), slider 4 is 0, and the label reads 3.4.
    /// </summary>
    private void RefreshRating(float ratingPoint)
    {
        _lblStarPoint.text = string.Format("{0:F1}", ratingPoint);
        for (var i = 0; i < _lstPgbStarPoint.Count; i++)
        {
            var pgb = _lstPgbStarPoint[i];
            float index = (float)i;
            float desIndex = index + 1f;
            if (desIndex <= ratingPoint)
            {
                pgb.value = 1;
            }
            else if (index >= ratingPoint)
            {
                pgb.value = 0;
            }
            else
            {
                pgb.value = ratingPoint - index;
            }
        }
    }

    /// <summary>
    /// Returns the grid child at gridIndex, adding ITEM_goods_small_list if it is missing;
    /// otherwise it creates a new cell from the prefab at the end of the grid. Callers ask for
    /// indices in order from 0, so the new cell lands at the index they asked for.
    /// </summary>
    private ITEM_goods_small_list GetGridItem(int gridIndex)
    {
        if (_grid.transform.childCount > gridIndex)
        {
            var item = _grid.transform.GetChild(gridIndex);
            return util.GetOrAddComponent<ITEM_goods_small_list>(item.gameObject);
        }

        var prefab = ResourceManager.Load("Prefab/GUI/Goods/ITEM_GOODS_SMALL") as GameObject;
        GameObject goGrid = ResourceManager.Instantiate(prefab, _grid.transform, _grid.gameObject.layer, false);
        var scroll = goGrid.AddComponent<ITEM_goods_small_list>();
        // The drag-scroll component and a collider one grid cell in size, scaled by the grid's x
        // scale, are added only when the prefab lacks UIDragScrollView. For cellWidth 120,
        // cellHeight 140 and scale 0.5, the collider is 60 by 70.
        if (goGrid.GetComponent<UIDragScrollView>() == null)
        {
            goGrid.AddComponent<UIDragScrollView>();
            var boxCollider = goGrid.AddComponent<BoxCollider>();
            float gridScale = _grid.transform.localScale.x;
            boxCollider.size = new Vector3(_grid.cellWidth * gridScale, _grid.cellHeight * gridScale, 0);
            scroll._clickCb = OnClickItem;
        }

        return scroll;
    }

    /// <summary>
    /// Hides every grid child from startIndex on, so cells left over from a longer list stay in the
    /// grid but cannot be seen.
    /// </summary>
    private void ActiveFalseGridItems(int startIndex)
    {
        for (var i = startIndex; i < _grid.transform.childCount; i++)
        {
            if (_grid.transform.GetChild(i).gameObject.activeSelf)
            {
                _grid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps goods of this type whose grade is within the book's inclusive min_grade to max_grade
    /// range and whose itemInfoID is not banned, then binds them to cells in sorted order.
    /// </summary>
    private void MakeGoodsList()
    {
        GoodsBookInfo goodsBookInfo = DataManager.instance._goodsBookInfoList.Find(x => x.type == _goodsType);
        if (goodsBookInfo == null)
        {
            // With no book entry for the type, every cell is hidden and no goods are listed.
            ActiveFalseGridItems(0);
            return;
        }

        List<ITEM_GOODS> temp = new List<ITEM_GOODS>();
        var enu = DataManager.instance._itemGoodsMap.GetEnumerator();
        while (enu.MoveNext())
        {
            if (enu.Current.Value.type != _goodsType)
            {
                continue;
            }

            if (goodsBookInfo.min_grade > enu.Current.Value.grade)
            {
                continue;
            }

            if (goodsBookInfo.max_grade < enu.Current.Value.grade)
            {
                continue;
            }

            if (goodsBookInfo.lst_ban_id != null)
            {
                if (goodsBookInfo.lst_ban_id.Contains(enu.Current.Value.itemInfoID))
                {
                    continue;
                }
            }

            temp.Add(enu.Current.Value);
        }

        // Highest grade first, then highest itemInfoID within a grade; grades 3, 5, 5 with IDs 10,
        // 20, 30 sort as (5,30), (5,20), (3,10).
        temp.Sort((lhs, rhs) =>
        {
            var gradeCompare = lhs.grade.CompareTo(rhs.grade);
            if (gradeCompare != 0)
            {
                return -gradeCompare;
            }

            return -lhs.itemInfoID.CompareTo(rhs.itemInfoID);
        });

        int gridIndex = 0;
        _lstSmallList.Clear();
        for (var i = 0; i < temp.Count; i++)
        {
            var item = GetGridItem(gridIndex);
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
            }

            // Each entry is a display-only goods built at maximum exp; seq is the cell index, so
            // it is unique within this list.
            USER_ITEM_GOODS userGoods = new USER_ITEM_GOODS();
            userGoods.iteminfo_ID = temp[i].itemInfoID;
            userGoods.seq = gridIndex;
            userGoods.exp = Goods.MaxExp(userGoods.iteminfo_ID);
            Goods goods = Goods.Create(userGoods, false);

            item.OnInitialized(goods);
            item._clickCb = OnClickItem;
            _lstSmallList.Add(item);
            gridIndex++;
        }

        // Hides the cells past the new count.
        ActiveFalseGridItems(gridIndex);

        // The grid is repositioned and the scroll reset at the end of the frame, after the cells
        // have been activated and bound.
        StartCoroutine(CoReposition());
    }

    private IEnumerator CoReposition()
    {
        yield return new WaitForEndOfFrame();
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private IEnumerator CoClose()
    {
        // Waits for the out animation, then destroys all grid cells so the next Show creates new
        // ones, hides the panel, resets the scale for the next open, and hands drag input back to
        // the owner.
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out", null));

        _grid.transform.DestroyChildren();
        this.gameObject.SetActive(false);
        this.transform.localScale = UIDefine.CommonPopupInAniStartScale;

        _owner._DragEventReceiver.enabled = true;
    }

    /// <summary>
    /// Fills the description from the clicked goods, highlights only the cell whose _seq matches,
    /// and shows only the star marker whose key equals its _star; with no matching key, all markers
    /// are hidden.
    /// </summary>
    private void OnClickItem(ITEM_goods_small_list item)
    {
        _lblDescTitle.text = item._goods._name;
        _lblDescContent.text = item._goods._desc;
        _lblDescActiveCount.text = StringManager.Instance().GetGoodsActiveCount(item._goods._activeCount);

        for (var i = 0; i < _lstSmallList.Count; i++)
        {
            if (_lstSmallList[i]._goods._seq == item._goods._seq)
            {
                _lstSmallList[i].SetSelect(true);
            }
            else
            {
                _lstSmallList[i].SetSelect(false, true);
            }
        }

        var enu = _dicGoStar.GetEnumerator();
        while (enu.MoveNext())
        {
            var active = enu.Current.Key == item._goods._star;
            enu.Current.Value.SetActive(active);
        }
    }

    private void OnButton_btn_close(GameObject goBtn)
    {
        StartCoroutine(CoClose());
    }

    /// <summary>
    /// Refuses when the owner reports the misc server dead, or when the user neither owns this type
    /// nor has a rating. Otherwise it opens the owner's rating popup, in re-rate mode when a
    /// positive rating exists.
    /// </summary>
    private void OnButton_btn_star_point(GameObject goBtn)
    {
        if (_owner._IsMiscServerDead)
        {
            PopupManager.ShowToastID("ERROR_SKILLCARD_RATING_FAIL3");
            return;
        }

        if (!_hasGoodsType && _ownerRating == 0)
        {
            PopupManager.ShowToastID("GOODS_ERROR_RATING_FAIL1");
            return;
        }

        _owner._PopupRating.Show(_goodsType, _ownerRating > 0);
    }

    private void OnButton_btn_web_help(GameObject go)
    {
        GoodsBookInfo goodsBookInfo = DataManager.instance._goodsBookInfoList.Find(x => x.type == _goodsType);
        if (goodsBookInfo == null || string.IsNullOrEmpty(goodsBookInfo.web_desc_param))
        {
            return;
        }

        PopupInfo popupInfo = new PopupInfo();
        popupInfo.popupType = PopupManager.POPUPTYPE.ITEM_WEB_HELP;
        popupInfo.arg = goodsBookInfo.web_desc_param;
        PopupManager.ShowPopupEx(popupInfo);
    }
}
