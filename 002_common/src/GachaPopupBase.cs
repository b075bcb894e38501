/*
 * Runs one gacha shop popup over an NGUI hierarchy. InitComponent binds the widgets and click
 * handlers, and it must run before MakeScrollButtons, whose coroutine fills _grid with one
 * ScrollButton per product group from the player's gacha mall data. The coroutine then picks an
 * initial entry through the same click handler a tap uses. Selecting an entry fills the two
 * PurchaseButtons, sets the on, off and sold-out visuals, and updates the background, event line
 * and bonus-box balloon. The popup and every ScrollButton poll the current UTC time each frame to
 * update countdown labels, and the popup's Update resets an expired counted purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Define;
using GodLib;

public class GachaPopupBase : MonoBehaviour
{
    /// <summary>
    /// Gacha mall this popup shows. GetRewardType, GetBuyCount and ClosePopup branch on it; each
    /// handles the character, skill card and goods cases.
    /// </summary>
    protected GACHA_MALL_INDEX _mallIndex;
    /// <summary>
    /// Integer form of the mall, used as the key into _gachaMallMap and the AllMall lookups. It is
    /// read alongside _mallIndex and is expected to name the same mall.
    /// </summary>
    protected int _iMallIndex;

    private GameObject _goButtonCapture;
    private GameObject _goCaptureReward;
    private UIGrid _grid;
    /// <summary>
    /// Scroll entries keyed by GACHA_MALL_INFO.group, with one entry per group. MakeScrollButtons
    /// clears and rebuilds it.
    /// </summary>
    protected Dictionary<int, ScrollButton> _scrollButtonList = new Dictionary<int, ScrollButton>();
    /// <summary>
    /// Entry whose products the purchase buttons show. It stays null until the first selection, and
    /// SetPurchaseButton dereferences it.
    /// </summary>
    protected ScrollButton _currentScrollButton;

    // For Purchase.
    protected PurchaseButton[] _purchaseButton = new PurchaseButton[(int)PurchaseButtonType.MAX];

    // Lux
    private UILabel _lblMileage;
    private UIProgressBar _pgbMileage;

    /// <summary>
    /// SetBackground shows one of these two: the texture for a specific image, or the default
    /// object as the fallback.
    /// </summary>
    private UITexture _texBackground;
    private GameObject _goBackgroundDefault;

    /// <summary>
    /// Scrolling event banner, shown only when the selected product has an eventScroll string key.
    /// </summary>
    protected GameObject _goEventLine;
    protected ScrollText _lblEventLine;

    protected UILabel _lblSkillCount;

    // For Event
    protected GameObject _goEventBalloon;
    /// <summary>
    /// Keys 0 to 2 hold the three balloon boxes. They exist only when the event balloon was found,
    /// and CheckEvent shows the box whose key equals the current buy count.
    /// </summary>
    protected Dictionary<int, GameObject> _goBoxArray = new Dictionary<int, GameObject>();
    protected Dictionary<int, UILabel> _lblBoxRemainTime = new Dictionary<int, UILabel>();

    // For Button AD Hard Code
    protected GameObject _goButtonAd;
    /// <summary>
    /// Cleared when a rebuild starts and set once CreateButtonAd has added the ad entry to the
    /// grid.
    /// </summary>
    public bool _isCreatedAd = false;

    // For Reward List
    private GameObject _goRewardListButton;

    /// <summary>
    /// Looks up every widget by its path under this popup. Paths that fail to resolve leave fields
    /// null, and later code checks only some of them for null. The capture button and capture
    /// reward start hidden.
    /// </summary>
    public virtual void InitComponent()
    {
        _goButtonCapture = util.Find(gameObject, "AnchorTopRight/btn_capture", true);
        if( _goButtonCapture != null )
        {
            _goButtonCapture.SetActive(false);
        }

        _goCaptureReward = util.Find(gameObject, "AnchorTopRight/cpature_reward", true);
        if( _goCaptureReward != null )
        {
            _goCaptureReward.SetActive(false);
        }

        // The grid that MakeScrollButtons fills. Its parent must carry the UIScrollView that is
        // reset at the end of the rebuild.
        _grid = util.GetComponent<UIGrid>( gameObject, "Anchor/ScrollView/Grid" );
        
        // For Purchase.
        _purchaseButton[(int)PurchaseButtonType.PACK] = new PurchaseButton();
        // Slot PACK binds to "10_button" and slot ONCE to "1_button". The same slot numbers index
        // ScrollButton._gachaInfo, which ties each product slot to its on-screen button.
        _purchaseButton[(int)PurchaseButtonType.PACK].BindUI( gameObject, "Anchor/10_button");

        _purchaseButton[(int)PurchaseButtonType.ONCE] = new PurchaseButton();
        _purchaseButton[(int)PurchaseButtonType.ONCE].BindUI( gameObject, "Anchor/1_button");

        // For Lux.
        _lblMileage = util.GetComponent<UILabel>( util.Find(gameObject, "Anchor/luxury/progress/lblMileage"));
        _pgbMileage = util.GetComponent<UIProgressBar>( gameObject, "Anchor/luxury/progress");
        _texBackground = util.GetComponent<UITexture>( gameObject, "Anchor/img_texture/img" );
        _goBackgroundDefault = util.Find( gameObject, "Anchor/img_texture/img_default" );
        _goEventLine = util.Find( gameObject, "Anchor/event" );
        _lblEventLine = util.GetComponent<ScrollText>( util.Find( _goEventLine, "panelText") );
        _lblSkillCount = util.GetComponent<UILabel>( gameObject, "AnchorTopLeft/item_count/ico_gold/lblCount" );

        _goEventBalloon = util.Find( gameObject, "Anchor/event_balloon", true );
        if (_goEventBalloon != null)
        {
            // Boxes "box1/1" to "box1/3" are stored under keys 0 to 2, each with its optional
            // "time" label.
            for (int i = 0; i < 3; i++)
            {
                _goBoxArray[i] = util.Find(_goEventBalloon, string.Format("box1/{0}", i + 1));
                _lblBoxRemainTime[i] = util.GetComponent<UILabel>(_goBoxArray[i], "time", true);
            }
        }

        _goRewardListButton = util.Find( gameObject, "Anchor/btn_rewardlist" );
        // Assigning onClick replaces any earlier handler, so calling InitComponent again does not
        // stack the handlers.
        UIEventListener.Get( _goRewardListButton ).onClick = this.OnButton_btn_rewardlist;

        UIEventListener.Get( util.Find( gameObject, "Anchor/btn_luxury" ) ).onClick = this.OnButton_btn_luxury;
        UIEventListener.Get( util.Find( gameObject, "AnchorTopLeft/title_title/btn_back" ) ).onClick = this.OnButton_btn_back;

        // EVENT_BACKBUTTON
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_back");
    }

    // Update is called once per frame
    void Update()
    {
        // For each bound purchase slot whose product is a counted ticket with a nonzero buy count,
        // this refreshes the description and countdown every frame. When the window has run out,
        // it zeroes the cached count and rebuilds the button.
        for (int i = 0; i < (int)PurchaseButtonType.MAX; i++)
        {
            // A slot whose SetButton call received no product has nothing to update.
            if (_purchaseButton[i]._gachaInfo == null)
                continue;

            if (IsCounting((int)(GetRewardType(_mallIndex)), _purchaseButton[i]._gachaInfo.productID) == false)
                continue;

            // GetBuyCount gives 0 once the counting window has passed or the count has reached 3,
            // and such slots are skipped here.
            int nowBuyCount = GetBuyCount(_mallIndex, _purchaseButton[i]._mallInfo);
            if (nowBuyCount == 0)
                continue;

            _purchaseButton[i].lblDescription.text = StringManager.Instance().GetString(_purchaseButton[i]._gachaInfo.purchase_index);
            // Time left in the counting window, measured in the units that limitTime and
            // TimeManager share. A negative value means the window has passed.
            long eventRemainTime = _purchaseButton[i]._mallInfo.userInfo.limitTime - TimeManager.GetCurrntUTCTime();

            // The same remaining time is written to all three box labels, whichever box is
            // currently visible.
            foreach (var iter in _lblBoxRemainTime)
            {
                UILabel lblTime = iter.Value;
                if (lblTime != null)
                    lblTime.text = StringManager.Instance().TimeToStr(eventRemainTime, true);
            }

            if (eventRemainTime < 0)
            {
                _purchaseButton[i]._mallInfo.userInfo.buyCount = 0;
                // Rebuilds the slot from _currentScrollButton so that the price is looked up again
                // with the zeroed count.
                SetPurchaseButton((GACHA_MALL_INDEX)_mallIndex, i);
            }
        }
    }
    /// <summary>
    /// Picks the discount price when today's entry in discount_wday equals 1, and the regular price
    /// otherwise. buyCount indexes both price arrays, so it must lie within their length. For
    /// example, with a discount on today's weekday index and buyCount 1, the result is
    /// discountPrice[1].
    /// </summary>
    protected long GetPrice(GACHA_MALL_INFO gachaInfo, int buyCount)
    {
        return ((gachaInfo.discount_wday[(int)TimeManager.NowDayOfWeek()] == 1) ? gachaInfo.discountPrice[buyCount] : gachaInfo.priceItemValue[buyCount]);
    }

    /// <summary>
    /// The mall index selects an entry in both the VIP privilege table and the player's used-count
    /// array. The result is false without VIP info or without a reward item for this mall. Once
    /// vip_privilege_limittime has passed, all three used counters are reset to 0 and the result is
    /// true. Otherwise the result is true while the used count is below the allowance; for example,
    /// with an allowance of 3, a used count of 2 gives true and 3 gives false.
    /// </summary>
    public static bool IsAbleVipEnhanceFree(GACHA_MALL_INDEX mallIndex)
    {
        int _index = (int)mallIndex;

        VIP_INFO vip_info = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);
        if (vip_info != null)
        {
            if (vip_info.vipPrivilege[_index].iteminfoID > 0)
            {
                if (TimeManager.GetCurrntUTCTime() > GameGlobal.Instance().privileageInfo.vip_privilege_limittime)
                {
                    // This query resets the shared counters as a side effect, so callers such as
                    // PurchaseButton.SetButton can change player state just by checking.
                    GameGlobal.Instance().privileageInfo.vip_privilege[0] = 0;
                    GameGlobal.Instance().privileageInfo.vip_privilege[1] = 0;
                    GameGlobal.Instance().privileageInfo.vip_privilege[2] = 0;

                    return true;
                }

                if (GameGlobal.Instance().privileageInfo.vip_privilege[_index] < vip_info.vipPrivilege[_index].count)
                    return true;
            }
        }

        return false;
    }
    /// <summary>
    /// True only when the product is flagged isVipUI and IsAbleVipEnhanceFree allows the popup's
    /// mall. The product is looked up by _iMallIndex and the productID from mallInfo.
    /// </summary>
    protected bool IsVipFree(MALL_INFO mallInfo)
    {
        GACHA_MALL_INFO _gachaMallInfo = DataManager.instance._gachaMallMap[(int)_iMallIndex][mallInfo.productID];
        if (_gachaMallInfo == null)
            return false;

        if ((_gachaMallInfo != null) && _gachaMallInfo.isVipUI && IsAbleVipEnhanceFree(_mallIndex))
            return true;
        return false;
    }

    /// <summary>
    /// Writes the mileage as "current / max" with the current value coloured through NGUI markup,
    /// and sets the bar to their ratio; for example, 250 of 1000 gives 0.25. This is float
    /// division, so a max of 0 yields Infinity or NaN instead of an exception.
    /// </summary>
    public virtual void Refresh()
    {
        long curValue = GameGlobal.Instance().WalletInfo.mileage_value;
        long maxValue = DataManager.instance._globalDataList[(int)GLOBAL_DATA_TYPE.GACHA_MILEAGE_MAX_VALUE].value;

        if (_lblMileage != null)
            _lblMileage.text = string.Format("[ec416d]{0}[-] / {1}", curValue, maxValue);

        if (_pgbMileage != null)
            _pgbMileage.value = (float)curValue / (float)maxValue;
    }

    /// <summary>
    /// Empty hook that derived popups can override.
    /// </summary>
    public virtual void OnInitialized()
    {
    }

    /// <summary>
    /// Closes the popup through the current root UI screen that matches the mall. The character and
    /// goods screens hide their gacha popup. The skill screen rebinds and moves from
    /// GOTO_SKILLGOODS back to INVEN. Any other mall value does nothing.
    /// </summary>
    void ClosePopup()
    {
        switch (_mallIndex)
        {
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN:
                {
                    GUIcharacter guiChar = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIcharacter>();
                    guiChar.ActiveGachaPopup(false);
                }
                break;
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD:
                {
                    GUIskill guiSkill = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIskill>();
                    guiSkill.GUIBind();

                    if (guiSkill._State == GUIskill.SKILL_STATE.GOTO_SKILLGOODS)
                    {
                        guiSkill.SetState(GUIskill.SKILL_STATE.INVEN);
                    }
                }
                break;
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS:
                {
                    GUIgoods guiGoods = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
                    guiGoods.ActiveGachaPopup(false);
                }
                break;
        }
    }
    /// <summary>
    /// Also registered with BackButtonController by the string "OnButton_btn_back", so renaming
    /// this method breaks the hardware back button.
    /// </summary>
    protected virtual void OnButton_btn_back(GameObject go)
    {
        ClosePopup();
    }

    /// <summary>
    /// Does nothing until an entry is selected. Groups 1 and 2 open the skill book for the entry's
    /// season. Every other group opens the reward list, using the group and the title text of the
    /// entry's ON label.
    /// </summary>
    void OnButton_btn_rewardlist(GameObject go)
    {
        if (_currentScrollButton == null)
            return;

        if ((_currentScrollButton._group != 1) && (_currentScrollButton._group != 2))
        {
            PopupManager.ShowPopupEx(new PopupInfo()
                                    {
                                        popupType = PopupManager.POPUPTYPE.GACHA_POPUP_REWARD,
                                        arg = new POPUP_gacha_popup_reward.ARG()
                                              {
                                                  mallType = _iMallIndex,
                                                  groupId = _currentScrollButton._group,
                                                  itemName = _currentScrollButton._lblText1[0].text
                                              }
                                    }
            );
        }
        else
        {
            PopupManager.ShowPopupEx(new PopupInfo()
                                      {
                                          popupType = PopupManager.POPUPTYPE.SKILL_BOOK,
                                          arg = new POPUP_skillcard_popup_book.ARG()
                                                {
                                                    _skillGacha = true,
                                                    _CurrentSeason = _currentScrollButton._season
                                                }
                                      }
            );
        }
    }

    /// <summary>
    /// Leaves the popup by navigating to the luxury shop through DirectMoveManager.
    /// </summary>
    void OnButton_btn_luxury(GameObject go)
    {
        DirectMoveManager.Instance.StartMove(DirectMoveManager.TYPE.SHOP_NAVIGATION, UIDefine.DIRECT_MOVE_TYPE.LUXURY_SHOP, string.Empty);
    }

    /// <summary>
    /// Rebuilds the scroll list from scratch. The player's mall products are merged with the local
    /// gacha table by productID and grouped by group id. An initial entry is then selected, the
    /// grid is sorted, and the mileage is refreshed.
    /// </summary>
    IEnumerator MakeScrollButtons(string prefabPath, bool ienumerator)
    {
        _grid.transform.DestroyChildren();
        _scrollButtonList.Clear();

        // Waits one frame so that the children destroyed above have left the grid before the new
        // buttons are added and positioned.
        yield return null;

        // Example: two products in group 5, with purchaseButtonPosition 1 and 2, produce a single
        // "ITEM_BUTTON_GACHA_5" entry with both slots filled. Products missing from the local
        // table are skipped.
        if (GameGlobal.Instance().AllMall.IsExistMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex))
        {
            GameObject scrollButtonPrefab = ResourceManager.Load(prefabPath) as GameObject;
            foreach( KeyValuePair<int, MALL_INFO> pairIter in GameGlobal.Instance().AllMall.GetMallInfoDictionary(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex) )
            {
                if (DataManager.instance._gachaMallMap[_iMallIndex].ContainsKey(pairIter.Value.productID))
                {
                    GACHA_MALL_INFO gachaMallInfo = DataManager.instance._gachaMallMap[_iMallIndex][pairIter.Value.productID];
                    bool isExistButton = false;
                    if( _scrollButtonList.ContainsKey(gachaMallInfo.group) )
                    {
                        isExistButton = true;
                    }

                    ScrollButton scrollButton = null;
                    if (isExistButton == false)
                    {
                        // The new button takes the grid's layer so that the grid's UI camera
                        // renders it. Its UIDragScrollView lets a drag that starts on the button
                        // scroll the list.
                        GameObject buttonGo = ResourceManager.Instantiate(scrollButtonPrefab, _grid.transform);
                        buttonGo.name = string.Format("ITEM_BUTTON_GACHA_{0}", gachaMallInfo.group);
                        NGUITools.SetLayer(buttonGo, _grid.gameObject.layer);
                        scrollButton = buttonGo.AddComponent<ScrollButton>();
                        scrollButton._group = gachaMallInfo.group;
                        scrollButton._season = gachaMallInfo.season;
                        
                        UIDragScrollView scrollDrag = buttonGo.AddComponent<UIDragScrollView>();
                        scrollDrag.scrollView = _grid.transform.GetComponent<UIScrollView>();

                        // The prefab holds several variants named btn_N. scrollButtonIndex chooses
                        // the one that InitComponent activates and reads labels from.
                        scrollButton.InitComponent(util.Find(buttonGo, string.Format("btn_{0}", gachaMallInfo.scrollButtonIndex)));
                        UIEventListener.Get(buttonGo).onClick = this.OnButton_btn_scroll_button;

                        _scrollButtonList.Add(gachaMallInfo.group, scrollButton);
                    }
                    else
                    {
                        scrollButton = _scrollButtonList[gachaMallInfo.group].GetComponent<ScrollButton>();
                    }

                    // Position 1 fills slot 0 (PACK) and position 2 fills slot 1 (ONCE). Other
                    // values are not stored, and a later product with the same group and position
                    // overwrites the earlier one.
                    if (gachaMallInfo.purchaseButtonPosition == 1)
                    {
                        scrollButton._gachaInfo[0] = DataManager.instance._gachaMallMap[_iMallIndex][pairIter.Value.productID];
                    }
                    else if (gachaMallInfo.purchaseButtonPosition == 2)
                    {
                        scrollButton._gachaInfo[1] = DataManager.instance._gachaMallMap[_iMallIndex][pairIter.Value.productID];
                    }
                }
            }

            // The ad entry is added after the product buttons. It has no ScrollButton, so
            // SortByDisplayOrder places it after them.
            CreateButtonAd(prefabPath);
        }
        else
        {
            // With no mall data for this mall, the popup interrupts any running tutorial, closes
            // itself and shows a toast. The list stays empty, so the selection step is skipped.
            if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
            {
                GameGlobal.Instance().currentSceneMsg.BreakTutorial();
            }

            ClosePopup();
            PopupManager.ShowToast(StringManager.Instance().GetString("s2840"), POPUP_common_popup_resize_toast.TYPE.COMMON);
        }

        if (0 < _scrollButtonList.Count)
        {
            foreach (KeyValuePair<int, ScrollButton> iter in _scrollButtonList)
            {
                // Each entry is initialised before selection so that its labels and icons are set.
                iter.Value.Initialize(_mallIndex, this);
            }

            GameObject default_open = null;
            // If several products are flagged isDefaultButton, the last one met in this loop is
            // opened.
            foreach( KeyValuePair<int, ScrollButton> iter in _scrollButtonList )
            {
                for( int i = 0; i < 2; ++ i )
                {
                    GACHA_MALL_INFO  serverdate = iter.Value._gachaInfo[i];
                    if(serverdate == null)
                        continue;

                    if(serverdate.isDefaultButton)
                    {
                        default_open = iter.Value.gameObject;
                    }
                }
            }

            if(default_open != null)
            {
                this.OnButton_btn_scroll_button(default_open);
            }
            else
            {
                // Entries start in ON state, and only CheckSoldOut, which runs on selection, marks
                // an entry SOLD_OUT. Until then this picks the first entry in iteration order.
                foreach (KeyValuePair<int, ScrollButton> iter in _scrollButtonList)
                {
                    if (iter.Value._state != ScrollButton.State.SOLD_OUT)
                    {
                        OnButton_btn_scroll_button(iter.Value.gameObject);
                        break;
                    }
                }
            }

            // The grid is sorted with SortByDisplayOrder and then repositioned, so the order
            // applies immediately.
            _grid.sorting = UIGrid.Sorting.Custom;
            _grid.onCustomSort = SortByDisplayOrder;
            _grid.Reposition();

            Refresh();
        }
        // Runs in both branches and scrolls the list back to its start.
        _grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Returns true as soon as the coroutine starts, before any button exists. Callers must not
    /// expect the list to be filled when this returns.
    /// </summary>
    protected bool MakeScrollButtons(string prefabPath)
    {
        _isCreatedAd = false;

        StartCoroutine(MakeScrollButtons(prefabPath, true));
        return true;
    }

    /// <summary>
    /// Adds the ad entry from the same prefab and shows its "btn_4" variant in the on state, with
    /// the info background, timer and on background hidden. No click handler or ScrollButton is
    /// attached here.
    /// </summary>
    private void CreateButtonAd(string prefabPath)
    {
        GameObject buttonAdPrefab = ResourceManager.Load(prefabPath) as GameObject;
        _goButtonAd = NGUITools.AddChild(_grid.gameObject, buttonAdPrefab);
        _goButtonAd.name = "ITEM_BUTTON_GACHA_AD";
        NGUITools.SetLayer(_goButtonAd, _grid.gameObject.layer);

        util.Find(_goButtonAd, "btn_4", false).SetActive(true);
        util.Find(_goButtonAd, "btn_4/on").SetActive(true);
        util.Find(_goButtonAd, "btn_4/off").SetActive(false);
        util.Find(_goButtonAd, "btn_4/sold_out").SetActive(false);
        util.Find(_goButtonAd, "btn_4/on/info_bg").SetActive(false);
        util.Find(_goButtonAd, "btn_4/on/time").SetActive(false);
        util.Find(_goButtonAd, "btn_4/on/on_bg").SetActive(false);

        _isCreatedAd = true;
    }

    /// <summary>
    /// Sorts entries without a ScrollButton, such as the ad entry, after the others. Each entry is
    /// compared by its slot-1 product, or by its slot-0 product when slot 1 is empty. During a
    /// tutorial, productID 1 sorts first. Otherwise displayOrder decides in ascending order; for
    /// example, 3 against 7 returns -1, so the entry with 3 comes first.
    /// </summary>
    private int SortByDisplayOrder(Transform lhs, Transform rhs)
    {
        ScrollButton lhsButton = lhs.GetComponent<ScrollButton>();
        ScrollButton rhsButton = rhs.GetComponent<ScrollButton>();

        if (lhsButton == null)
            return 1;

        if (rhsButton == null)
            return -1;

        GACHA_MALL_INFO lhsGachaMallInfo = (lhsButton._gachaInfo[1] == null) ? lhsButton._gachaInfo[0] : lhsButton._gachaInfo[1];
        GACHA_MALL_INFO rhsGachaMallInfo = (rhsButton._gachaInfo[1] == null) ? rhsButton._gachaInfo[0] : rhsButton._gachaInfo[1];

        if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
        {
            bool isLhsTut = (lhsGachaMallInfo.productID == 1);
            bool isRhsTut = (rhsGachaMallInfo.productID == 1);
            bool isEqaulTutPosition = (isLhsTut == isRhsTut);
            if (isEqaulTutPosition == false)
            {
                return isRhsTut ? 1 : -1;
            }
        }

        return lhsGachaMallInfo.displayOrder.CompareTo(rhsGachaMallInfo.displayOrder);
    }

    /// <summary>
    /// buttonPosition indexes both the selected entry's product slots and _purchaseButton, so slot
    /// 0 drives the PACK button. An empty slot hides its button by passing nulls to SetButton.
    /// </summary>
    private void SetPurchaseButton( GACHA_MALL_INDEX mallIndex, int buttonPosition)
    {
        GACHA_MALL_INFO gachaInfo = _currentScrollButton._gachaInfo[buttonPosition];

        if (gachaInfo != null)
        {
            MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, (int)mallIndex, gachaInfo.productID);
            _purchaseButton[buttonPosition].SetButton(mallIndex, gachaInfo, mallInfo);
        }
        else
        {
            _purchaseButton[buttonPosition].SetButton(mallIndex, null, null);
        }
    }
    /// <summary>
    /// Maps each mall to the ticket item type used to look up counted products. An unknown mall
    /// logs a warning and returns ITEM_TYPE_BEGIN.
    /// </summary>
    public static ITEM_TYPE GetRewardType(GACHA_MALL_INDEX mallIndex)
    {
        switch ((int)mallIndex)
        {
            case (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN:
                return ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET;
            case (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD:
                return ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET;
            case (int)GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS:
                return ITEM_TYPE.ITEM_TYPE_GOODS_TICKET;
        }

        Debug.LogWarning("Invalided Mall Index");
        return ITEM_TYPE.ITEM_TYPE_BEGIN;
    }
    /// <summary>
    /// _currentScrollButton must be assigned before the two SetPurchaseButton calls, because they
    /// read from it. CheckSoldOut can move the entry to SOLD_OUT here.
    /// </summary>
    void SetPurchaseButtons(ScrollButton scrollButton)
    {
        _currentScrollButton = scrollButton;
        _currentScrollButton.CheckSoldOut();

        SetPurchaseButton( scrollButton._mallIndex, (int)PurchaseButtonType.ONCE );
        SetPurchaseButton( scrollButton._mallIndex, (int)PurchaseButtonType.PACK );
    }

    /// <summary>
    /// The selected entry becomes ON even if CheckSoldOut has just marked it SOLD_OUT. Every other
    /// entry becomes OFF unless it is sold out, in which case it keeps its sold-out overlay.
    /// </summary>
    void RefreshScrollButtonState(ScrollButton selectButton)
    {
        foreach( var iter in _scrollButtonList )
        {
            if (selectButton == iter.Value)
            {
                // set on
                iter.Value.SetState(ScrollButton.State.ON);
            }
            else
            {
                if (iter.Value._state == ScrollButton.State.SOLD_OUT)
                    continue;

                // set off
                iter.Value.SetState(ScrollButton.State.OFF);
            }
        }
    }

    /// <summary>
    /// Takes the entry's first non-empty slot. When the server mall info for that product is
    /// missing, the background is left as it was, but the event line and the reward list button are
    /// still updated.
    /// </summary>
    void SetBackground(ScrollButton scrollButton)
    {
        GACHA_MALL_INFO gachaInfo = null;
        for (int i = 0; i < (int)PurchaseButtonType.MAX; ++i)
        {
            gachaInfo = scrollButton._gachaInfo[i];
            if (gachaInfo != null)
            {
                break;
            }
        }

        if (gachaInfo != null)
        {
            MALL_INFO mallInfo = null;
            mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, scrollButton._iMallIndex, gachaInfo.productID);

            if (mallInfo != null)
            {
                // An empty backgroundPath falls back to a web display image looked up by group.
                // When no such image exists, both the texture and the default object are hidden.
                if (string.IsNullOrEmpty(gachaInfo.backgroundPath))
                {
                    WebDataManager.ImageType imageType = WebDataManager.GetImageType( Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex );

                    MISC_DISPLAY_IMAGE_INFO displayImageInfo = WebDataManager.instance.GetDisplayImageInfo(imageType, gachaInfo.group);

                    if (displayImageInfo != null)
                    {
                        TextureManager.instance.SetMallImage(displayImageInfo, _texBackground, _goBackgroundDefault);
                    }
                    else
                    {
                        _texBackground.gameObject.SetActive(false);
                        _goBackgroundDefault.SetActive(false);
                    }
                }
                else
                {
                    _texBackground.gameObject.SetActive(true);
                    _goBackgroundDefault.SetActive(false);
                    UtilForNGUI.SetTexture2(_texBackground, string.Format("{0}{1}", StringManager.Instance().SpriteLocal, gachaInfo.backgroundPath));
                }
            }

            // The event line is shown only for a non-empty eventScroll key, but its text is set in
            // either case.
            _goEventLine.SetActive(string.IsNullOrEmpty(gachaInfo.eventScroll) == false);
            _lblEventLine.SetText(StringManager.Instance().GetString(gachaInfo.eventScroll));

            switch (scrollButton._mallIndex)
            {
                case GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN:
                    _goRewardListButton.SetActive(DataManager.instance._mapGachaDetail_Character.ContainsKey(gachaInfo.group));
                    break;
                case GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD:
                    _goRewardListButton.SetActive(DataManager.instance._mapGachaDetail_SkillCard.ContainsKey(gachaInfo.group));
                    // For skill cards, a non-empty season forces the reward list button on, even
                    // when the detail table has no entry for the group.
                    if (string.IsNullOrEmpty(gachaInfo.season) == false)
                    {
                        _goRewardListButton.SetActive(true);
                    }
                    break;
                case GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS:
                    _goRewardListButton.SetActive(DataManager.instance._mapGachaDetail_Goods.ContainsKey(gachaInfo.group));
                    break;
            }
        }
    }
    /// <summary>
    /// Shows the bonus-box balloon for a counted ticket product that has bonus data. A counted
    /// product without bonus data for this mall returns early and leaves the balloon hidden. Slots
    /// are checked PACK first, then ONCE, so when both qualify the ONCE product is the one shown.
    /// </summary>
    void CheckEvent(ScrollButton scrollButton)
    {
        if (_goEventBalloon == null)
            return;

        _goEventBalloon.SetActive(false);

        GACHA_MALL_INFO eventGachaInfo = null;
        for (int i = 0; i < (int)PurchaseButtonType.MAX; i++)
        {
            if (scrollButton._gachaInfo[i] == null)
                continue;

            if (IsCounting((int)(GetRewardType(scrollButton._mallIndex)), scrollButton._gachaInfo[i].productID))
            {
                Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> productBonusInfoList =
                    GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL);

                if ((productBonusInfoList.ContainsKey(_iMallIndex) == false)
                    || (productBonusInfoList[_iMallIndex].ContainsKey(scrollButton._gachaInfo[i].productID) == false))
                    return;

                _goEventBalloon.SetActive(true);
                eventGachaInfo = scrollButton._gachaInfo[i];
            }
        }

        if( eventGachaInfo != null )
        {
            for (int i = 0; i < 3; ++i)
            {
                _goBoxArray[i].SetActive(false);
            }

            MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, eventGachaInfo.productID);
            // GetBuyCount maps a count of 3 or an elapsed window to 0. The result indexes
            // _goBoxArray, which holds only keys 0 to 2.
            int nowBuyCount = GetBuyCount(_mallIndex, mallInfo);

            GameObject go = _goBoxArray[nowBuyCount];
            go.SetActive(true);

            bool _isPurchaseTurn = true;

            Dictionary<int, Dictionary<int, List<PRODUCT_BONUS_INFO>>> productBonusInfoList =
    GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_GACHA_MALL);

            // If any bonus entry falls on the next purchase (nowBuyCount + 1), the box shows the
            // reward icon. Otherwise it shows prices. For example, with nowBuyCount 1 and a bonus
            // entry at buyCount 2, the reward icon comes from rewardItemInfoID[1].
            foreach (PRODUCT_BONUS_INFO info in productBonusInfoList[_iMallIndex][eventGachaInfo.productID])
            {
                if (info.buyCount == nowBuyCount + 1)
                    _isPurchaseTurn = false;
            }

            if (_isPurchaseTurn == true)
            {
                // ico1 shows the largest of the first three price values and ico2 shows the price
                // at the current count. For example, with prices 100, 200 and 300 and nowBuyCount
                // 1, ico1 shows 300 and ico2 shows 200. priceItemValue needs at least three
                // entries.
                long onceMaxValue;
                onceMaxValue = -1;
                for (int i = 0; i < 3; ++i)
                {
                    if( onceMaxValue < eventGachaInfo.priceItemValue[i] )
                    {
                        onceMaxValue = eventGachaInfo.priceItemValue[i];
                    }
                }

                UITexture _texPriceIcon = util.GetComponent<UITexture>(go, "ico1");
                string strIcon = StringManager.Instance().GetTextureNameFromItemType((ITEM_TYPE)eventGachaInfo.priceItemType, 0);
                UtilForNGUI.SetTexture2(_texPriceIcon, strIcon);

                UILabel _lblprice = util.GetComponent<UILabel>(go, "ico1/price");
                if (_lblprice == null)
                    return;
                _lblprice.text = onceMaxValue.ToString();
                UILabel _lblprice2 = util.GetComponent<UILabel>(go, "ico2/price");
                _lblprice2.text = eventGachaInfo.priceItemValue[nowBuyCount].ToString();
            }
            else
            {
                UITexture _texItemIcon = util.GetComponent<UITexture>(go, "img_char");
                if (_texItemIcon == null)
                    return;
                string strBoundIcon = StringManager.Instance().GetTextureNameFromItemType((ITEM_TYPE)eventGachaInfo.rewardItemType, eventGachaInfo.rewardItemInfoID[nowBuyCount]);
                UtilForNGUI.SetTexture2(_texItemIcon, strBoundIcon);
            }
        }
    }

    /// <summary>
    /// The order matters. SetPurchaseButtons sets _currentScrollButton and runs CheckSoldOut before
    /// RefreshScrollButtonState sets the visuals, and the background and event balloon are then
    /// drawn for the same entry.
    /// </summary>
    protected void SelectScrollButton(ScrollButton scrollButton)
    {
        SetPurchaseButtons(scrollButton);
        RefreshScrollButtonState(scrollButton);
        SetBackground(scrollButton);
        CheckEvent(scrollButton);
    }

    /// <summary>
    /// Finds the tapped entry by its GameObject. A sold-out entry shows a toast and stays
    /// unselected. Otherwise a tracker log is sent with a code chosen by mall index 0, 1 or 2,
    /// using the first product's scroll_index1, and then the entry is selected.
    /// </summary>
    void OnButton_btn_scroll_button( GameObject go )
    {
        foreach( var iter in _scrollButtonList )
        {
            if( go == iter.Value.gameObject )
            {
                GACHA_MALL_INFO curInfo = null;
                for (int i = 0; i < (int)PurchaseButtonType.MAX; ++i)
                {
                    curInfo = iter.Value._gachaInfo[i];
                    if (curInfo != null)
                    {
                        break;
                    }
                }

                if( iter.Value._state == ScrollButton.State.SOLD_OUT )
                {
                    PopupManager.ShowToastID( "s2841" );
                    return;
                }
                if(_iMallIndex == 0)
                {
                    WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(4001, curInfo.scroll_index1, -1, -1, "none");
                }
                else if(_iMallIndex == 2)
                {
                    WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(7002, curInfo.scroll_index1, -1, -1, "none");
                }
                else if (_iMallIndex == 1)
                {
                    WebNetworkMgr.instance.SendPostDradevoTrackerGameLog(5001, curInfo.scroll_index1, -1, -1, "none");
                }

                SelectScrollButton( iter.Value );
                break;
            }
        }
    }

    /// <summary>
    /// Non-counted products cap at 11; for example, 15 purchases give 11 and 5 give 5. For counted
    /// tickets, the count drops to 0 when the window has passed or the count equals exactly 3. The
    /// result indexes price arrays, so those arrays need enough entries to cover the cap. An
    /// unknown mall logs and returns 999999. mallInfo must not be null.
    /// </summary>
    public static int GetBuyCount( GACHA_MALL_INDEX mallIndex, MALL_INFO mallInfo )
    {
        ITEM_TYPE rewardItemType = ITEM_TYPE.ITEM_TYPE_BEGIN;
        switch (mallIndex)
        {
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_BEGIN:
                rewardItemType = ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET;
                break;
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD:
                rewardItemType = ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET;
                break;
            case GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS:
                rewardItemType = ITEM_TYPE.ITEM_TYPE_GOODS_TICKET;
                break;
            default:
                MLog.Log(string.Format("Wrong Mall Index!!!  : {0}", mallIndex));
                return 999999;
        }

        if (IsCounting((int)rewardItemType, mallInfo.productID) == false)
        {
            if( 12 <= mallInfo.userInfo.buyCount )
            {
                return 11;
            }

            return mallInfo.userInfo.buyCount;
        }
        else
        {
            int nowBuyCount = mallInfo.userInfo.buyCount;

            if (mallInfo.userInfo.limitTime - TimeManager.GetCurrntUTCTime() < 0)
            {
                nowBuyCount = 0;
            }
            else
            {
                if (mallInfo.userInfo.buyCount == 3)
                    nowBuyCount = 0;
            }
            return nowBuyCount;
        }
    }
    /// <summary>
    /// Scans _buyTicketInfoList linearly and returns true at the first entry that matches both the
    /// item type and the product id.
    /// </summary>
    public static bool IsCounting(int itemType, int productID)
    {
        foreach (var iter in DataManager.instance._buyTicketInfoList)
        {
            if (iter.itemType == itemType)
            {
                if (iter.gachaMall_ProductID == productID)
                {
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// PACK (0) and ONCE (1) also serve as the slot indices into ScrollButton._gachaInfo, and MAX
    /// sizes the arrays that hold one element per slot.
    /// </summary>
    public enum PurchaseButtonType
    {
        PACK,
        ONCE,
        MAX
    }

    /// <summary>
    /// One entry in the scroll list, holding up to two products of the same group. It switches
    /// between its on, off and sold-out child objects, and each frame it writes a countdown to the
    /// later end date of its products.
    /// </summary>
    public class ScrollButton : MonoBehaviour
    {
        // State
        public enum State
        {
            ON,
            OFF,
            SOLD_OUT,
            MAX
        };
        /// <summary>
        /// Indexes the paired labels and icons that exist under both the "on" and "off" children.
        /// </summary>
        private enum OnOff
        {
            ON,
            OFF,
            MAX
        }
        /// <summary>
        /// Starts as ON, and MakeScrollButtons relies on that when it picks a fallback entry.
        /// </summary>
        public State _state = State.ON;

        private GachaPopupBase _owner;

        private GameObject _goButton;
        private GameObject[] _goButtonState = new GameObject[(int)State.MAX];

        public GACHA_MALL_INDEX  _mallIndex;
        public int _iMallIndex;
        public int _group;
        public string _season;

        private UILabel[] _lblTime = new UILabel[(int)OnOff.MAX];
        public UILabel[] _lblText1 = new UILabel[(int)OnOff.MAX];
        private UILabel[] _lblText2 = new UILabel[(int)OnOff.MAX];
        private UILabel[] _lblText3 = new UILabel[(int)OnOff.MAX];
        private UITexture[] _texIcon = new UITexture[(int)OnOff.MAX];

        /// <summary>
        /// Slot 0 comes from purchaseButtonPosition 1 and feeds the PACK button; slot 1 comes from
        /// position 2 and feeds the ONCE button.
        /// </summary>
        public GACHA_MALL_INFO[] _gachaInfo = new GACHA_MALL_INFO[2];

        /// <summary>
        /// Requires InitComponent to have run. Time labels are hidden when any present product has
        /// a negative endDate. Text comes from slot 0, or from slot 1 when slot 0 is empty, and
        /// fills both the on and off labels. The icon loads "Sprite" plus scrollButtonPath, or is
        /// hidden when the path is empty.
        /// </summary>
        public void Initialize(GACHA_MALL_INDEX mallIndex, GachaPopupBase owner)
        {
            _owner = owner;
            util.Unused(_owner);

            _mallIndex = mallIndex;
            _iMallIndex = (int)_mallIndex;

            long endDateFirst = -1;
            long endDateSecond = -1;

            if (_gachaInfo[0] != null)
            {
                endDateFirst = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[0].productID).endDate;
            }
            if (_gachaInfo[1] != null)
            {
                endDateSecond = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[1].productID).endDate;
            }

            if ((_gachaInfo[0] != null) && (endDateFirst < 0)
                || (_gachaInfo[1] != null) && (endDateSecond < 0))
            {
                for (int stateIndex = 0; stateIndex < (int)OnOff.MAX; stateIndex++)
                {
                    if (_lblTime[stateIndex] != null)
                        _lblTime[stateIndex].gameObject.SetActive(false);
                }
            }

            // set text
            GACHA_MALL_INFO currentMallInfo = null;
            if (_gachaInfo[0] != null)
            {
                currentMallInfo = _gachaInfo[0];
            }
            if (_gachaInfo[1] != null)
            {
                if (currentMallInfo == null)
                {
                    currentMallInfo = _gachaInfo[1];
                }
            }

            // ScrollButton Text
            if (currentMallInfo != null)
            {
                if (_lblText1[(int)OnOff.OFF] != null)
                    _lblText1[(int)OnOff.OFF].text = StringManager.Instance().GetString(currentMallInfo.scroll_index1);
                if (_lblText1[(int)OnOff.ON] != null)
                    _lblText1[(int)OnOff.ON].text = StringManager.Instance().GetString(currentMallInfo.scroll_index1);

                if (_lblText2[(int)OnOff.OFF] != null)
                    _lblText2[(int)OnOff.OFF].text = StringManager.Instance().GetString(currentMallInfo.scroll_index2);
                if (_lblText2[(int)OnOff.ON] != null)
                    _lblText2[(int)OnOff.ON].text = StringManager.Instance().GetString(currentMallInfo.scroll_index2);

                if (_lblText3[(int)OnOff.OFF] != null)
                    _lblText3[(int)OnOff.OFF].text = StringManager.Instance().GetString(currentMallInfo.scroll_index3);
                if (_lblText3[(int)OnOff.ON] != null)
                    _lblText3[(int)OnOff.ON].text = StringManager.Instance().GetString(currentMallInfo.scroll_index3);
            }

            // Icon Texture Set
            if (currentMallInfo != null && string.IsNullOrEmpty(currentMallInfo.scrollButtonPath) == false)
            {
                for (int nOnOff = 0; nOnOff < (int)OnOff.MAX; ++nOnOff)
                {
                    if (_texIcon[nOnOff] != null)
                    {
                        UtilForNGUI.SetTexture2(_texIcon[nOnOff], string.Format("Sprite{0}", currentMallInfo.scrollButtonPath));
                        _texIcon[nOnOff].gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                for (int nOnOff = 0; nOnOff < (int)OnOff.MAX; ++nOnOff)
                {
                    if (_texIcon[nOnOff] != null)
                    {
                        _texIcon[nOnOff].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Activates the chosen prefab variant and caches its state children and labels. Labels
        /// that are not found stay null, and Initialize checks for that, but SetState uses the
        /// state children without a check.
        /// </summary>
        public void InitComponent(GameObject goButton)
        {
            _goButton = goButton;
            _goButton.SetActive(true);

            _goButtonState[(int)State.ON] = util.Find(_goButton, "on");
            _goButtonState[(int)State.OFF] = util.Find(_goButton, "off");
            _goButtonState[(int)State.SOLD_OUT] = util.Find(_goButton, "sold_out");

            _lblTime[(int)OnOff.ON] = util.GetComponent<UILabel>(_goButtonState[(int)State.ON], "time", true);
            _lblTime[(int)OnOff.OFF] = util.GetComponent<UILabel>(_goButtonState[(int)State.OFF], "time", true);

            _texIcon[(int)OnOff.ON] = util.GetComponent<UITexture>(_goButtonState[(int)State.ON], "icon", true);
            _texIcon[(int)OnOff.OFF] = util.GetComponent<UITexture>(_goButtonState[(int)State.OFF], "icon", true);

            _lblText1[(int)OnOff.ON] = util.GetComponent<UILabel>(_goButtonState[(int)State.ON], "text", true);
            _lblText1[(int)OnOff.OFF] = util.GetComponent<UILabel>(_goButtonState[(int)State.OFF], "text", true);

            _lblText2[(int)OnOff.ON] = util.GetComponent<UILabel>(_goButtonState[(int)State.ON], "info_bg/text", true);
            _lblText2[(int)OnOff.OFF] = util.GetComponent<UILabel>(_goButtonState[(int)State.OFF], "info_bg/text", true);

            _lblText3[(int)OnOff.ON] = util.GetComponent<UILabel>(_goButtonState[(int)State.ON], "info_bg/text2", true);
            _lblText3[(int)OnOff.OFF] = util.GetComponent<UILabel>(_goButtonState[(int)State.OFF], "info_bg/text2", true);
        }

        /// <summary>
        /// A slot counts as available when its buyLimit is 0 or less, meaning no limit, or when the
        /// buy count is below the limit. An empty slot counts as unavailable. The entry becomes
        /// SOLD_OUT only when neither slot is available; for example, a pack with limit 5 bought 5
        /// times and no once product. This method never moves an entry back out of SOLD_OUT.
        /// </summary>
        public void CheckSoldOut()
        {
            bool isExistOnce = false;
            bool isExistPack = false;

            if (_gachaInfo[(int)PurchaseButtonType.PACK] != null)
            {
                MALL_INFO pack = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[(int)PurchaseButtonType.PACK].productID);
                if (0 < pack.buyLimit)
                {
                    isExistPack = (pack.userInfo.buyCount < pack.buyLimit);
                }
                else
                {
                    isExistPack = true;
                }
            }

            if (_gachaInfo[(int)PurchaseButtonType.ONCE] != null)
            {
                MALL_INFO once = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[(int)PurchaseButtonType.ONCE].productID);
                if (0 < once.buyLimit)
                {
                    isExistOnce = (once.userInfo.buyCount < once.buyLimit);
                }
                else
                {
                    isExistOnce = true;
                }
            }

            if( false == isExistOnce && false == isExistPack)
            {
                SetState(State.SOLD_OUT);
            }
        }

        /// <summary>
        /// SOLD_OUT shows the off visual with the sold-out overlay on top.
        /// </summary>
        public void SetState(State state)
        {
            _state = state;

            switch (_state)
            {
                case State.ON:
                    _goButtonState[(int)State.ON].SetActive(true);
                    _goButtonState[(int)State.OFF].SetActive(false);
                    _goButtonState[(int)State.SOLD_OUT].SetActive(false);
                    break;

                case State.OFF:
                    _goButtonState[(int)State.ON].SetActive(false);
                    _goButtonState[(int)State.OFF].SetActive(true);
                    _goButtonState[(int)State.SOLD_OUT].SetActive(false);
                    break;

                case State.SOLD_OUT:
                    _goButtonState[(int)State.ON].SetActive(false);
                    _goButtonState[(int)State.OFF].SetActive(true);
                    _goButtonState[(int)State.SOLD_OUT].SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Returns without doing anything only when both slots are empty. The countdown uses the
        /// later end date; for example, end dates 500 and 800 at time 300 give 500. An empty slot
        /// keeps -1 and so loses that comparison. The text is written even to labels that
        /// Initialize hid.
        /// </summary>
        void Update()
        {
            long endDateFirst = -1;
            long endDateSecond = -1;
            long nowDate = TimeManager.GetCurrntUTCTime();

            if (_gachaInfo[0] != null)
            {
                MALL_INFO Info1 = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[0].productID);
                endDateFirst = Info1.endDate;
            }
            if (_gachaInfo[1] != null)
            {
                MALL_INFO Info2 = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, _gachaInfo[1].productID);
                endDateSecond = Info2.endDate;
            }

            if ((endDateFirst == -1) && (endDateSecond == -1))
                return;

            string remainTime = StringManager.Instance().TimeToStr( endDateFirst > endDateSecond ? (endDateFirst - nowDate) : (endDateSecond - nowDate), true);

            for (int stateIndex = 0; stateIndex < (int)OnOff.MAX; stateIndex++)
            {
                if (_lblTime[stateIndex] != null)
                    _lblTime[stateIndex].text = StringManager.Instance().GetSpecialString("Craft_Day_Time2", remainTime);
            }
        }
    }

    /// <summary>
    /// Plain wrapper around one purchase button's widgets: BindUI caches them once, and SetButton
    /// redraws them for a product.
    /// </summary>
    public class PurchaseButton
    {
        public GameObject goButton;
        private GameObject goSaleIcon;
        private UILabel lblOriginalPrice;
        public UILabel lblPrice;
        private UITexture texIcon;

        private GameObject goBuyLimit;
        private UILabel lblBuyLimit;

        private UITexture texVIP;
        private UILabel lblVIP;

        public UILabel lblDescription;

        public GACHA_MALL_INFO _gachaInfo;
        public MALL_INFO _mallInfo;

        /// <summary>
        /// Every path resolves under the button found at buttonPath, and the buy-limit label
        /// resolves under its "num" child.
        /// </summary>
        public void BindUI( GameObject gameObject, string buttonPath )
        {
            goButton = util.Find(gameObject, buttonPath);

            goSaleIcon = util.Find(goButton, "icon_sale");
            lblOriginalPrice = util.GetComponent<UILabel>(goButton, "btn_gacha/price/original_price");
            lblPrice = util.GetComponent<UILabel>(goButton, "btn_gacha/price/label");
            texIcon = util.GetComponent<UITexture>(goButton, "btn_gacha/price/ico");

            goBuyLimit = util.Find(goButton, "num");
            lblBuyLimit = util.GetComponent<UILabel>(goBuyLimit, "label");

            texVIP = util.GetComponent<UITexture>(goButton, "btn_gacha/price/vip");
            lblVIP = util.GetComponent<UILabel>(goButton, "btn_gacha/price/vip/Label");

            lblDescription = util.GetComponent<UILabel>(goButton, "btn_gacha/Label");
        }

        /// <summary>
        /// Hides the button when there is no product. Otherwise it shows the regular or discounted
        /// price for the current buy count and the price item icon. The "bought/limit" badge is
        /// shown only when the limit is above 0. The VIP area ends with the product's description.
        /// </summary>
        public void SetButton( GACHA_MALL_INDEX mallIndex, GACHA_MALL_INFO gachaInfo, MALL_INFO mallInfo )
        {
            _gachaInfo = gachaInfo;
            _mallInfo = mallInfo;

            goButton.SetActive(gachaInfo != null);

            if (gachaInfo == null)
                return;

            // The discount applies when today's entry in discount_wday is 1. The sale icon and the
            // original price are then shown beside the discounted price.
            bool isDiscount = (gachaInfo.discount_wday[(int)TimeManager.NowDayOfWeek()] == 1);
            goSaleIcon.SetActive(isDiscount);
            lblOriginalPrice.gameObject.SetActive(isDiscount);

            int nowBuyCount = (isDiscount) ? GetBuyCount(mallIndex, mallInfo) : GetBuyCount(mallIndex, mallInfo);
            if (isDiscount)
            {
                lblOriginalPrice.text = gachaInfo.priceItemValue[nowBuyCount].ToString();
            }
            lblPrice.text = (isDiscount ? gachaInfo.discountPrice[nowBuyCount] : gachaInfo.priceItemValue[nowBuyCount]).ToString();
            string strIcon = StringManager.Instance().GetTextureNameFromItemType((ITEM_TYPE)gachaInfo.priceItemType, 0);

            UtilForNGUI.SetTexture2(texIcon, strIcon);

            goBuyLimit.SetActive(0 < mallInfo.buyLimit);
            // The text is set even when the badge is hidden because the limit is 0 or less.
            lblBuyLimit.text = string.Format("{0}/{1}", mallInfo.userInfo.buyCount, mallInfo.buyLimit);

            // VIP 할인에 대한 표기 부분 Special Method 처리 방식 
            if (((gachaInfo != null) && gachaInfo.isVipUI) && GachaPopupBase.IsAbleVipEnhanceFree(mallIndex))
            {
                VIP_INFO vip_info = DataManager.instance.ExpToVipInfo(GameGlobal.Instance().privileageInfo.vip_exp);

                texVIP.gameObject.SetActive(vip_info != null);
                if (vip_info != null)
                {
                    int _index = (int)mallIndex;
                    // The price is replaced by the number of free uses left; for example, an
                    // allowance of 3 with 1 used gives 2.
                    lblPrice.text = string.Format(StringManager.Instance().GetString("s2881"),
                        vip_info.vipPrivilege[_index].count - GameGlobal.Instance().privileageInfo.vip_privilege[_index]);
                    UtilForNGUI.SetTexture2(texVIP, StringManager.Instance().GetTextureNameNewVip(util.GetVipDispLevel(vip_info.grade)));
                    string color = StringManager.Instance().GetSpecialString("VIP_CN_String_38", util.GetVipDispLevel(vip_info.grade));
                    // The colour tag comes before the text and "[-]" closes it: black below grade
                    // 6, white from grade 6 up.
                    lblVIP.text = string.Format("{1}{0}[-]", color, vip_info.grade<6?"[000000]":"[ffffff]");
                }
            }
            else
            {
                // Without free VIP uses, the VIP badge shows the product's own vipGrade and is
                // visible only when that grade is above 1.
                texVIP.gameObject.SetActive(1 < gachaInfo.vipGrade);
                UtilForNGUI.SetTexture2(texVIP, StringManager.Instance().GetTextureNameNewVip(util.GetVipDispLevel(gachaInfo.vipGrade)));
                string color = StringManager.Instance().GetSpecialString("VIP_CN_String_38", util.GetVipDispLevel(gachaInfo.vipGrade));
                lblVIP.text = string.Format("{1}{0}[-]", color, gachaInfo.vipGrade < 6 ? "[000000]" : "[ffffff]");
            }

            lblDescription.text = StringManager.Instance().GetString(gachaInfo.purchase_index);
        }
    }
}
