/*
 * Shows one topaz shop product row: its reward icon, name, price, VIP badge, purchase count limit,
 * ladder point requirement, time limit and up to three bonus rewards. Initialize looks up the
 * product's table entry by mall index and product ID, and SetItem fills the row from it. The buy
 * button asks for confirmation and then sends the purchase request, and OnFinishBuy is called
 * afterwards to refresh the lock and count. Update counts down the remaining sale time every frame
 * and marks the row as expired, which SendBuyTopazMall checks before sending.
 */
using UnityEngine;

public class ITEM_topaz_shop_list : MonoBehaviour
{
    private MALL_INFO _mallInfo;
    private ALL_MALL_INFO _topazShopInfo;
    private GameObject _goFrameLock;
    private UILabel _lblName;
    private UILabel _lblPrice;
    private UITexture _texVipGrade;
    private ITEM_alltype_icon _item;
    private GameObject _goPackage;
    private GameObject _goPackageList;
    private GameObject _go_btn_price;
    private GameObject _go_sell_count;
    private GameObject _go_remain_time;
    private UILabel _ui_label_sell_count;
    private UILabel _ui_label_remain_time;
    private MojitoLocalize _mlLPLimit;
    private GameObject _goLPLimit;
    private bool _isTimeOver;
    /// <summary>
    /// With zero here, the countdown in Update resets to 0 and so refreshes the time label every
    /// frame.
    /// </summary>
    private const float UPDATE_TIME = 0f;
    private float _updateRemainTime;
    private bool _isTimeItem;

    private GameGlobal.SHOP_SLOT_TYPES curSlot = GameGlobal.SHOP_SLOT_TYPES.TOPAZ;
    /// <summary>
    /// These three-element arrays hold the event1 to event3 bonus slots that
    /// ShowBuyProductWithReward fills.
    /// </summary>
    private GameObject[] _goEvent = new GameObject[3];
    private UILabel[] _lblEvent = new UILabel[3];
    private UILabel[] _lblDescription = new UILabel[3];
    private UITexture[] _texIconEvent = new UITexture[3];
    public MALL_INFO MallInfo
    {
        get
        {
            return _mallInfo;
        }
    }

    /// <summary>
    /// The price depends on how many times the user has already bought the product, and the index
    /// is capped at 11. For example, a buyCount of 15 reads sell_value[11].
    /// </summary>
    public long GetPrice()
    {
        int remainCount = _mallInfo.userInfo.buyCount;
        if (12 <= remainCount) {
            remainCount = 11;
        }
        return _topazShopInfo.sell_value[remainCount];
    }

    public void Initialize(MALL_INFO topazInfo)
    {
        InitComponent();
        curSlot = GameGlobal.SHOP_SLOT_TYPES.TOPAZ;
        util.Unused(curSlot);
        _mallInfo = topazInfo;
        // Throws if the mall index or product ID is not in the topaz mall table.
        _topazShopInfo = DataManager.instance._topazMallMap[_mallInfo.mallIndex][_mallInfo.productID];
        SetItem();

        ShowBuyProductWithReward(_topazShopInfo.productID);
    }

    private void InitComponent()
    {
        _goFrameLock = util.Find(gameObject, "Anchor/complete");
        _lblName = util.GetComponent<UILabel>(gameObject, "Anchor/ItemInfo/ItemName/lblItemName");
        _lblPrice = util.GetComponent<UILabel>(gameObject, "Anchor/btn_purchase/lblPrice");
        _texVipGrade = util.GetComponent<UITexture>(gameObject, "Anchor/ItemInfo/vip/ico_vip");
        _goPackage = util.Find(gameObject, "Anchor/btn_view");
        _goPackageList = util.Find(gameObject, "Anchor/btn_view_list");
        _go_sell_count = util.Find(gameObject, "Anchor/count");
        _go_remain_time = util.Find(gameObject, "Anchor/day");
        _ui_label_sell_count = util.GetComponent<UILabel>(_go_sell_count, "Label");
        _ui_label_remain_time = util.GetComponent<UILabel>(_go_remain_time, "Label");
        _go_btn_price = util.Find(gameObject, "Anchor/btn_purchase");
        UIEventListener.Get(_go_btn_price).onClick = OnButton_btn_buy;
        UIEventListener.Get(_goPackage).onClick = OnButton_btn_shop_enter;
        UIEventListener.Get(_goPackageList).onClick = OnButton_btn_shop_enter;

        PrefabInstance pi = util.GetComponent<PrefabInstance>(gameObject, "Anchor/ItemInfo/PI_ALLTYPE");
        pi.Initialize();
        _item = util.GetOrAddComponent<ITEM_alltype_icon>(pi.Instance);

        for (int i = 0; i < 3; ++i)
        {
            _goEvent[i] = util.Find(gameObject, string.Format("Anchor/ItemInfo/art_cam_4_panel/events/event{0}", i + 1));
            _lblEvent[i] = util.GetComponent<UILabel>(_goEvent[i], "Label");
            _lblDescription[i] = util.GetComponent<UILabel>(_goEvent[i], "tit");
            _texIconEvent[i] = util.GetComponent<UITexture>(_goEvent[i], "icon");
        }

        _mlLPLimit = util.GetComponent<MojitoLocalize>(gameObject, "Anchor/LP/lblLPLimit");
        _goLPLimit = util.Find(gameObject, "Anchor/LP");
    }

    private void OnButton_btn_buy(GameObject btnobj)
    {
        if (util.ProcessCanBuyAllMall(_mallInfo, _topazShopInfo) == false)
            return;

        string message = string.Format("\"{0}\"\n{1}", _lblName.text, StringManager.Instance().GetString("s_buy_popup"));
        // GetRewardCount returns only 0 or 1.
        int rewardDisplayCount = GetRewardCount();
        if (rewardDisplayCount > 1)
        {
            message = StringManager.Instance().GetPopupMessage("p_popup3_package", _lblName.text);
        }

        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            okAction = () =>
            {
                SendBuyTopazMall();
            },
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = _topazShopInfo.probOpenID,
                _type = 0
            },
            message = message
        });
    }
    /// <summary>
    /// RefreshLock runs before RefreshCount, so the count limit in SetCount has the final say on
    /// the lock frame.
    /// </summary>
    public void OnFinishBuy()
    {
        string key = StringManager.Instance().GetString(_lblName.text);
        string message = StringManager.Instance().GetSpecialString("JOYMALL_BUY_SUCCESS", key);
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.OK,
            message = message
        });

        RefreshLock();
        RefreshCount();
    }

    public void SendBuyTopazMall()
    {
        // _isTimeOver is set by Update once the end date has passed.
        if (_isTimeOver == true)
        {
            PopupManager.ShowToastID("TIME_OVER_SELLING_ITEM");
            return;
        }

        NetworkProcess.Instance().Send_CG_BUY_TOPAZ_MALL(_mallInfo.seq, _mallInfo.productID);
    }

    private void OnButton_btn_shop_enter(GameObject btnobj)
    {
        util.OnPackageOrItemGetInfo(_topazShopInfo.rewardItemInfo);
    }

    private void Update()
    {
        //한정판매 시간 갱신하는곳
        if (_mallInfo != null)
        {
            _updateRemainTime -= Time.deltaTime;

            if (_updateRemainTime < 0)
            {
                _updateRemainTime = UPDATE_TIME;

                // Any positive end date makes the row a timed item for good. An end date of 0 or
                // less leaves the label untouched.
                if (0 < _mallInfo.endDate)
                {
                    _isTimeItem = true;
                }

                if (_isTimeItem == true)
                {
                    long curTime = TimeManager.GetCurrntUTCTime();
                    long remainTime = _mallInfo.endDate - curTime;

                    // Once expired, the label changes to the time-over text and stays there,
                    // because each later frame takes this branch again.
                    if (remainTime < 0)
                    {
                        _isTimeOver = true;
                        _ui_label_remain_time.text = StringManager.Instance().GetString("TIME_OVER_ITEM");
                        return;
                    }

                    string str = StringManager.Instance().TimeToStr(remainTime);

                    // Remaining times of a day or more, counted as 86400 units, are wrapped in the
                    // HOTDEAL_TIME format.
                    if (remainTime >= 86400)
                    {
                        str = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", str);
                    }

                    _ui_label_remain_time.text = str;
                }
            }
        }
    }

    private void SetDisplayData()
    {
        REWARD_ITEM_INFO rewardInfo = _topazShopInfo.rewardItemInfo;
        _item.Initialize(rewardInfo);

        // A single reward picks the detail-list or info button by package type. A count of 0 shows
        // the list button.
        int rewardCount = GetRewardCount();
        if (rewardCount == 1)
        {
            switch (util.IsPackage(_topazShopInfo.rewardItemInfo))
            {
                case util.PACKAGE_TYPE.DETAIL:
                    _goPackage.SetActive(false);
                    _goPackageList.SetActive(true);
                    break;
                case util.PACKAGE_TYPE.INFO:
                    _goPackage.SetActive(true);
                    _goPackageList.SetActive(false);
                    break;
                case util.PACKAGE_TYPE.NONE:
                    _goPackage.SetActive(false);
                    _goPackageList.SetActive(false);
                    break;
            }
        }
        else
        {
            _goPackage.SetActive(false);
            _goPackageList.SetActive(true);
        }

        SetName();
    }

    int GetRewardCount()
    {
        int rewardCount = 0;
        // A reward type of -1 or lower counts as no reward.
        if (_topazShopInfo.rewardItemInfo.reward_ItemType > -1)
        {
            ++rewardCount;
        }
        return rewardCount;
    }
    private void SetName()
    {
        _lblName.text = StringManager.GetDisplayString(_topazShopInfo.nameIndex, _topazShopInfo.rewardItemInfo);
    }

    private void SetLimitedItem()
    {
        // RefreshCount already sets the price label, so it is set twice here with the same value.
        RefreshCount();
        _lblPrice.text = StringManager.Instance().GetStringThousandMarking(GetPrice());

        SetDisplayData();
    }

    private void SetItem()
    {
        //잠금
        RefreshLock();

        long remainTime = _mallInfo.endDate - TimeManager.GetCurrntUTCTime();
        // The remaining time is divided by 60, 60, 24 and 365, with integer division. The time
        // label is hidden when that result is above 10 or the end date is negative. For example,
        // 400000000 becomes 12, so the label is hidden.
        bool infinitTime = 10 < remainTime / 60 / 60 / 24 / 365 || _mallInfo.endDate < 0;
        _go_remain_time.SetActive(!infinitTime);

        ///brief VIP 표시해주기
        bool isActive = 1 < util.GetVipDispLevel(_topazShopInfo.vipGrade);
        _texVipGrade.gameObject.SetActive(isActive);

        if (isActive)
        {
            UtilForNGUI.SetTexture2(_texVipGrade, StringManager.Instance().GetTextureNameVIP(_topazShopInfo.vipGrade));
        }

        SetLimitedItem();
    }

    private int GetLimitedProductBuyCount()
    {
        return _mallInfo != null ? _mallInfo.userInfo.buyCount : 0;
    }

    public void RefreshLock()
    {
        // Locks the row whenever the current price is more than the wallet's topaz.
        bool canBuy = GetPrice() <= GameGlobal.Instance().WalletInfo.topaz_vlaue;
        _goFrameLock.SetActive(!canBuy);
    }

    public void RefreshCount()
    {
        int buy_count = GetLimitedProductBuyCount();
        SetCount(buy_count, _mallInfo.buyLimit);

        // The same cap at 11 as GetPrice keeps the lp_limit index matched to the price tier.
        if (buy_count >= 12)
        {
            buy_count = 11;
        }

        // The ladder point notice is shown only when the limit is positive and the player's ladder
        // points are below it. A zero limit leaves the notice as it was.
        if (_topazShopInfo.lp_limit[buy_count] > 0)
        {
            _mlLPLimit.Set(new object[] { _topazShopInfo.lp_limit[buy_count] });
            _goLPLimit.SetActive(GameGlobal.Instance().gameRecordInfo.ladder_point < _topazShopInfo.lp_limit[buy_count]);
        }

        _lblPrice.text = StringManager.Instance().GetStringThousandMarking(GetPrice());
    }

    /// <summary>
    /// A max of -1 means unlimited, which hides the counter and the lock. A max of 0 never counts
    /// as reached, so the counter shows "current/0". Otherwise, once current reaches max, the buy
    /// button is hidden and the lock is shown. For example, with a limit of 3 the button disappears
    /// after the third purchase.
    /// </summary>
    public void SetCount(int current_count, int max_count)
    {
        if (max_count == -1)//무제한
        {
            _go_btn_price.SetActive(true);
            _go_sell_count.SetActive(false);
            _goFrameLock.SetActive(false);

            return;
        }

        if (max_count != 0 && max_count <= current_count)//최대치 도달?
        {
            _go_btn_price.SetActive(false);
            _go_sell_count.SetActive(false);
            _goFrameLock.SetActive(true);
        }
        else
        {
            _go_btn_price.SetActive(true);
            _go_sell_count.SetActive(true);
            _goFrameLock.SetActive(false);
            _ui_label_sell_count.text = string.Format(StringManager.Instance().GetString("SKILL_COUNT"), current_count, max_count);
        }
    }

    private void ShowBuyProductWithReward(int productID)
    {
        var bonusList = GameGlobal.Instance().AllMall.GetBonusInfoList(Define.PRODUCT_TYPE.PRODUCT_TYPE_TOPAZ_MALL);
        // The bonus table is keyed by 0 and then by product ID. Products with no entry show no
        // bonus slots.
        if (bonusList == null || bonusList.ContainsKey(0) == false || bonusList[0].ContainsKey(productID) == false)
        {
            return;
        }
        var bonus = LinqEx.FirstOrDefault<PRODUCT_BONUS_INFO>(bonusList[0][productID]);

        for (int i = 0; i < 3; ++i)
        {
            // Walks the first bonus entry's rewards in order and stops at the first reward with
            // type 0, so only the slots before that gap are filled and shown.
            REWARD_ITEM_INFO reward = bonus.bonusReward[i];
            if (reward.reward_ItemType == 0)
            {
                break;
            }

            string count = StringManager.Instance().GetItemCountString(reward);
            _lblEvent[i].text = count;
            _lblDescription[i].text = StringManager.Instance().GetString("s2224");

            string texName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)reward.reward_ItemType, reward.reward_iteminfoID);
            UtilForNGUI.SetTexture2(_texIconEvent[i], texName);

            _goEvent[i].SetActive(true);
        }
    }
}
