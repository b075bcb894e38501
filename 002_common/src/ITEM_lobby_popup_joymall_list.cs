/*
 * Renders one joy-mall product row and runs its purchase flow. Initialize stores the product and
 * the user's mall entry (which may be null), resolves child widgets and click handlers, and then
 * SetItem fills lock state, buy limit, remaining time, icon, name, price and VIP badge. Update
 * keeps the remaining-time label current. Buying passes from either button through ProcessCanBuy,
 * an optional grade-drop confirmation and a buy confirmation, runs ProcessCanBuy again, and
 * finally sends a network request. Price and LP requirement are both read from per-purchase arrays
 * indexed by the user's buy count, so each purchase can change them.
 */
using GodLib;
using UnityEngine;

public class ITEM_lobby_popup_joymall_list : MonoBehaviour
{
    private GameObject _goFrameLock;
    private GameObject _goFrameLockJoy;
    private MojitoLocalize _mllFrameLockLP;
    private UILabel _lblName;
    private UILabel _lblPrice;
    private UITexture _texPriceIcon;
    private ITEM_alltype_icon _item;
    private UITexture _texVipGrade;
    private GameObject _goBonus;
    private UILabel _lblBonus;
    private GameObject _goPackage;
    private GameObject _goPackageList;
    private GameObject _goBtnPrice;
    private GameObject _goLimit;
    private GameObject _goSoldOut;
    private GameObject _goSellCount;
    private GameObject _goRemainTime;
    private UILabel _lblSellCount;
    private UILabel _lblRemainTime;
    /// <summary>
    /// The product definition: reward, name index, VIP grade and the per-purchase price and LP
    /// arrays.
    /// </summary>
    public ALL_MALL_INFO _joymallInfo;
    private POPUP_lobby_popup_joymall _owner;
    /// <summary>
    /// The user's entry for this product, holding buy limit, buy count, end date and seq; null when
    /// GetMallInfo finds none.
    /// </summary>
    private MALL_INFO _mallInfo;
    /// <summary>
    /// Set by Update once the end date has passed, and checked by SendBuyJoyMall to refuse the
    /// purchase.
    /// </summary>
    private bool _isTimeOver;
    private const float UPDATE_TIME = 0f;
    /// <summary>
    /// Update always resets this to zero once it drops below zero, so the remaining-time label is
    /// refreshed on every frame.
    /// </summary>
    private float _updateRemainTime;
    /// <summary>
    /// Latches to true the first time endDate is positive and never resets, so later frames keep
    /// updating the timer.
    /// </summary>
    private bool _isTimeItem;

    /// <summary>
    /// Runs on every Initialize; the onClick handlers are assigned with =, which replaces any
    /// earlier handler, so repeated initialization does not stack clicks.
    /// </summary>
    private void InitComponent()
    {
        this._goFrameLock = util.Find(base.gameObject, "Pivot/Lock", false);
        this._goFrameLockJoy = util.Find(base.gameObject, "Pivot/Lock/lblJoyLimit", false);
        this._mllFrameLockLP = util.GetComponent<MojitoLocalize>(base.gameObject, "Pivot/Lock/lblLPLimit", false);
        this._lblName = util.GetComponent<UILabel>(base.gameObject, "Pivot/ItemName/lblItemName", false);
        this._lblPrice = util.GetComponent<UILabel>(base.gameObject, "Pivot/btn_Price/label", false);
        this._texPriceIcon = util.GetComponent<UITexture>(base.gameObject, "Pivot/btn_Price/Texture", false);
        PrefabInstance iconPrefab = util.GetComponent<PrefabInstance>(base.gameObject, "Pivot/Item/PI_ALLTYPE", false);
        iconPrefab.Initialize();
        this._item = util.GetOrAddComponent<ITEM_alltype_icon>(iconPrefab.Instance);
        this._texVipGrade = util.GetComponent<UITexture>(base.gameObject, "Pivot/ico_vip", false);
        this._goPackage = util.Find(base.gameObject, "Pivot/package", false);
        this._goPackageList = util.Find(base.gameObject, "Pivot/btn_view_list", false);
        this._goBonus = util.Find(base.gameObject, "Pivot/Item_Bonus", false);
        this._lblBonus = util.GetComponent<UILabel>(base.gameObject, "Pivot/Item_Bonus/lblItem", false);
        this._goLimit = util.Find(base.gameObject, "Pivot/limit", false);
        this._goSoldOut = util.Find(base.gameObject, "Pivot/limit/cover", false);
        this._goSellCount = util.Find(base.gameObject, "Pivot/limit/count", false);
        this._goRemainTime = util.Find(base.gameObject, "Pivot/remain_time", false);
        // Looked up relative to _goSellCount, so that object must be found on the line above
        // first.
        this._lblSellCount = util.GetComponent<UILabel>(this._goSellCount, "Label", false);
        this._lblRemainTime = util.GetComponent<UILabel>(base.gameObject, "Pivot/remain_time/remain_time_label", false);
        this._goBtnPrice = util.Find(base.gameObject, "Pivot/btn_Price", false);
        UIEventListener.Get(this._goBtnPrice).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_buy);
        UIEventListener.Get(util.Find(base.gameObject, "Pivot/package/btn_view", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_shop_enter);
        UIEventListener.Get(util.Find(base.gameObject, "Pivot/btn_view_list", false)).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_shop_enter);
    }

    public void Initialize(POPUP_lobby_popup_joymall owner, int mallIndex, ALL_MALL_INFO joymallInfo)
    {
        this._owner = owner;
        this._joymallInfo = joymallInfo;
        util.Unused(this._owner);
        // May return null; Update, SetItem, RefreshCount and the price and LP getters handle that.
        this._mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_JOYMALL, mallIndex, this._joymallInfo.productID);
        this.InitComponent();
        this.SetItem();
    }

    /// <summary>
    /// A grade of -1 hides the badge; any other value shows that grade's VIP texture.
    /// </summary>
    private void SetVipGrade(int grade)
    {
        if (grade == -1)
        {
            this._texVipGrade.gameObject.SetActive(false);
        }
        else
        {
            this._texVipGrade.gameObject.SetActive(true);
            UtilForNGUI.SetTexture2(this._texVipGrade, StringManager.Instance().GetTextureNameVIP(grade));
        }
    }

    /// <summary>
    /// With a positive max and current at or above it (5 of 5) the item is sold out and the price
    /// button is hidden; a negative max hides the count; otherwise (3 of 5, or a max of 0) the
    /// count is shown, though RefreshCount hides its parent when the limit is not positive.
    /// </summary>
    private void SetCount(int current_count, int max_count)
    {
        if (0 < max_count && max_count <= current_count)
        {
            this._goBtnPrice.SetActive(false);
            this._goSellCount.SetActive(false);
            this._goSoldOut.SetActive(true);
        }
        else if (max_count < 0)
        {
            this._goBtnPrice.SetActive(true);
            this._goSellCount.SetActive(false);
            this._goSoldOut.SetActive(false);
        }
        else
        {
            this._goBtnPrice.SetActive(true);
            this._goSellCount.SetActive(true);
            this._goSoldOut.SetActive(false);
            this._lblSellCount.text = string.Format(StringManager.Instance().GetString("SKILL_COUNT", null), current_count, max_count);
        }
    }

    private bool IsPackage()
    {
        return this._joymallInfo.rewardItemInfo.reward_ItemType != (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD;
    }

    public string GetItemName()
    {
        return this._lblName.text;
    }

    private long GetSellValue()
    {
        // The buy count picks the entry for the next purchase, capped at 11; a buy count of 3
        // reads index 3, and 15 reads index 11.
        int index = Mathf.Min(11, this.GetLimitedProductBuyCount());
        if (this._mallInfo == null)
        {
            return 0L;
        }
        return this._joymallInfo.sell_value[index];
    }

    private int GetLPLimit()
    {
        int index = Mathf.Min(11, this.GetLimitedProductBuyCount());
        if (this._mallInfo == null)
        {
            return 0;
        }
        return this._joymallInfo.lp_limit[index];
    }

    private bool IsLpLimit()
    {
        // The LP lock applies when ladder_point is below the required value, for example 1200
        // against a limit of 1500.
        bool flag = GameGlobal.Instance().gameRecordInfo.ladder_point >= this.GetLPLimit();
        return !flag;
    }

    private void RefreshLock()
    {
        JOY_MALL_GRADE_INFO joy_MALL_GRADE_INFO = DataManager.instance._joymallGradeList[0];
        // The joy check passes only if the wallet, after paying, stays at or above the first grade
        // entry's limit_use_joy; with 1000 joy, a price of 300 and a limit of 800, 700 is below
        // 800, so the row locks.
        bool flag = joy_MALL_GRADE_INFO.limit_use_joy <= GameGlobal.Instance().WalletInfo.joy_value - this.GetSellValue();
        this._goFrameLock.SetActive(!flag || this.IsLpLimit());
        this._mllFrameLockLP.gameObject.SetActive(this.IsLpLimit());
        // The joy message shows only when there is no LP lock, so the LP reason takes precedence
        // and only one reason is visible.
        this._goFrameLockJoy.SetActive(!flag && !this.IsLpLimit());
        if (this.IsLpLimit())
        {
            this._mllFrameLockLP.Set(new object[]
            {
                this.GetLPLimit().ToString("N0", ResourceManager.GetCultureInfo())
            });
        }
    }

    private void RefreshCount()
    {
        if (this._mallInfo == null)
        {
            this._goLimit.SetActive(false);
            return;
        }
        // _goLimit contains both the count and the sold-out cover, so a buyLimit of zero or less
        // hides both whatever SetCount chooses.
        this._goLimit.SetActive(0 < this._mallInfo.buyLimit);
        this.SetCount(this.GetLimitedProductBuyCount(), this._mallInfo.buyLimit);
    }

    private void Update()
    {
        if (this._mallInfo != null)
        {
            this._updateRemainTime -= Time.deltaTime;
            if (this._updateRemainTime < 0f)
            {
                this._updateRemainTime = 0f;
                // Products without a positive end date never start the timer and leave the label
                // untouched.
                if (!this._isTimeItem && 0L < this._mallInfo.endDate)
                {
                    this._isTimeItem = true;
                }
                if (this._isTimeItem)
                {
                    long currntUTCTime = TimeManager.GetCurrntUTCTime();
                    long num = this._mallInfo.endDate - currntUTCTime;
                    // An endDate of -1 is excluded from timing out; once the time is over the
                    // label shows the time-over text on every later frame.
                    if (num < 0L && this._mallInfo.endDate != -1L)
                    {
                        this._isTimeOver = true;
                        this._lblRemainTime.text = StringManager.Instance().GetString("TIME_OVER_ITEM", null);
                        return;
                    }
                    string str = StringManager.Instance().TimeToStr(num, true);
                    // 86400 is one day in seconds, so remaining times of a day or more are wrapped
                    // in the HOTDEAL_TIME text.
                    if (num >= 86400L)
                    {
                        str = StringManager.Instance().GetSpecialString("HOTDEAL_TIME", str, null, null, null);
                    }
                    this._lblRemainTime.text = str;
                }
            }
        }
    }

    private int GetLimitedProductBuyCount()
    {
        if (this._mallInfo != null)
        {
            return this._mallInfo.userInfo.buyCount;
        }
        return 0;
    }

    private void SetItem()
    {
        this.RefreshLock();
        this.RefreshCount();
        this._goBonus.SetActive(false);
        // A missing entry or a negative end date hides the remaining-time area.
        if (this._mallInfo == null || this._mallInfo.endDate < 0L)
        {
            this._goRemainTime.SetActive(false);
        }
        else
        {
            long currntUTCTime = TimeManager.GetCurrntUTCTime();
            long remainTime = this._mallInfo.endDate - currntUTCTime;
            // 31536000 is a 365-day year in seconds; five years left gives 5 and shows the area,
            // twenty years gives 20 and hides it, and an end date already passed also shows it.
            this._goRemainTime.SetActive(10L >= remainTime / 31536000L);
        }
        this.SetDisplayData();
        int rewardCount = this.GetRewardCount();
        // A count of 1 means the reward type is not -1; the package type then picks the list
        // button (DETAIL), the package button (INFO) or neither (NONE), while a type of -1 shows
        // the list button.
        if (rewardCount == 1)
        {
            switch (util.IsPackage(this._joymallInfo.rewardItemInfo))
            {
                case util.PACKAGE_TYPE.DETAIL:
                    this._goPackage.SetActive(false);
                    this._goPackageList.SetActive(true);
                    break;
                case util.PACKAGE_TYPE.INFO:
                    this._goPackage.SetActive(true);
                    this._goPackageList.SetActive(false);
                    break;
                case util.PACKAGE_TYPE.NONE:
                    this._goPackage.SetActive(false);
                    this._goPackageList.SetActive(false);
                    break;
            }
        }
        else
        {
            this._goPackage.SetActive(false);
            this._goPackageList.SetActive(true);
        }
        this.SetName();
        if (this._joymallInfo.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD)
        {
            int bonusGold = 0;
            this._goBonus.SetActive(bonusGold > 0);
            this._lblBonus.text = StringManager.Instance().GetSpecialString("MALL_GOLD_BONUS", bonusGold.ToString("N0", ResourceManager.GetCultureInfo()), null, null, null);
        }
        // The price comes from sell_value at the current buy count, or 0 when there is no mall
        // entry.
        string text = StringManager.Instance().GetStringFromMoney(this.GetSellValue(), false);
        this._lblPrice.text = text;
        string textureNameFromItemType = StringManager.Instance().GetTextureNameFromItemType(Define.ITEM_TYPE.ITEM_TYPE_JOY, 0);
        UtilForNGUI.SetTexture2(this._texPriceIcon, textureNameFromItemType);
        UtilForNGUI.SetTexture2(this._texVipGrade, StringManager.Instance().GetTextureNameVIP(-1));
        // VIP grades of 1 or lower hide the badge.
        if (1 < this._joymallInfo.vipGrade)
        {
            this.SetVipGrade(this._joymallInfo.vipGrade);
        }
        else
        {
            this.SetVipGrade(-1);
        }
    }

    private void SetDisplayData()
    {
        REWARD_ITEM_INFO rewardItemInfo = this._joymallInfo.rewardItemInfo;
        this._item.Initialize(rewardItemInfo);
    }

    private void SetName()
    {
        this._lblName.text = StringManager.GetDisplayString(this._joymallInfo.nameIndex, this._joymallInfo.rewardItemInfo);
    }

    private long GetRewardItemValue()
    {
        long rewardValue = 0L;
        // The reward value counts only when the reward type is nonzero; otherwise 0 is returned.
        if (this._joymallInfo.rewardItemInfo.reward_ItemType != 0)
        {
            rewardValue += this._joymallInfo.rewardItemInfo.reward_iteminfo_value;
        }
        return rewardValue;
    }

    /// <summary>
    /// Checks run in order: the shared all-mall check, joy left after paying, matching ladder
    /// grade, then the joy-mall time window. Each check after the first shows its own toast on
    /// failure and stops the rest.
    /// </summary>
    public bool ProcessCanBuy()
    {
        if (!util.ProcessCanBuyAllMall(this._mallInfo, this._joymallInfo))
        {
            return false;
        }
        JOY_MALL_GRADE_INFO joy_MALL_GRADE_INFO = DataManager.instance._joymallGradeList[0];
        // Uses the same formula as RefreshLock, so a row shown locked for joy also fails here.
        if (joy_MALL_GRADE_INFO.limit_use_joy > GameGlobal.Instance().WalletInfo.joy_value - this.GetSellValue())
        {
            PopupManager.ShowToastID("r_low_joy2", new object[0]);
            return false;
        }
        // When the owner's grade is NONE the grade check is skipped; otherwise the player's
        // ladder_grade must equal it.
        if (this._owner._curGrade != Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE && GameGlobal.Instance().gameRecordInfo.ladder_grade != (int)this._owner._curGrade)
        {
            string ladderGradeString = StringManager.Instance().GetLadderGradeString(this._owner._curGrade);
            PopupManager.ShowToastID("joymall_grade_error_no_sell", new object[]
            {
                ladderGradeString
            });
            return false;
        }
        if (util.IsJoymallLimitTime())
        {
            PopupManager.ShowToastID("joymall_timeout_error_no_sell", new object[0]);
            return false;
        }
        return true;
    }

    private int GetRewardCount()
    {
        int count = 0;
        // Returns 1 for any reward type above -1 and 0 otherwise.
        if (this._joymallInfo.rewardItemInfo.reward_ItemType > -1)
        {
            count++;
        }
        return count;
    }

    private void OnButton_btn_buy(GameObject btnobj)
    {
        POPUP_lobby_popup_joymall popup_lobby_popup_joymall = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        if (popup_lobby_popup_joymall == null)
        {
            return;
        }
        if (!this.ProcessCanBuy())
        {
            return;
        }
        // When buying at this price would lower the channel grade, an extra confirmation appears
        // first, and its OK opens the usual buy confirmation.
        if (popup_lobby_popup_joymall.IsGradeDownIfBuyProduct(this.GetSellValue()))
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                okAction = delegate
                {
                    this.ShowBuyOkCancelPopup();
                },
                arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
                {
                    _probOpenID = this._joymallInfo.probOpenID,
                    _type = 0
                },
                message = StringManager.Instance().GetSpecialString("joymall_buy_alert", popup_lobby_popup_joymall.GetCurChannelGradeString(), null, null, null)
            });
        }
        else
        {
            this.ShowBuyOkCancelPopup();
        }
    }

    private void OnButton_btn_shop_enter(GameObject btnobj)
    {
        REWARD_ITEM_INFO rewardItemInfo = this._joymallInfo.rewardItemInfo;
        // If util.OnPackage returns true, that call takes over and the purchase flow does not
        // start.
        if (util.OnPackage(rewardItemInfo))
        {
            return;
        }
        POPUP_lobby_popup_joymall popup_lobby_popup_joymall = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        if (popup_lobby_popup_joymall == null)
        {
            return;
        }
        if (!this.ProcessCanBuy())
        {
            return;
        }
        if (popup_lobby_popup_joymall.IsGradeDownIfBuyProduct(this.GetSellValue()))
        {
            PopupManager.ShowPopupEx(new PopupInfo
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                okAction = delegate
                {
                    this.ShowBuyOkCancelPopup();
                },
                message = StringManager.Instance().GetSpecialString("joymall_buy_alert", popup_lobby_popup_joymall.GetCurChannelGradeString(), null, null, null)
            });
        }
        else
        {
            this.ShowBuyOkCancelPopup();
        }
    }

    private void ShowBuyOkCancelPopup()
    {
        // The message is the quoted item name on one line, followed by the localized buy prompt.
        string text = string.Format("\"{0}\"\n{1}", this._lblName.text, StringManager.Instance().GetString("s_buy_popup", null));
        int rewardCount = this.GetRewardCount();
        if (rewardCount > 1)
        {
            text = StringManager.Instance().GetPopupMessage("p_popup3_package", this._lblName.text);
        }
        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            okAction = delegate
            {
                this.RequestBuyJoymallItem();
            },
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO
            {
                _probOpenID = this._joymallInfo.probOpenID,
                _type = 0
            },
            message = text
        });
    }

    /// <summary>
    /// Runs the ProcessCanBuy checks again at confirmation time, so a wallet or grade change while
    /// the popups were open still blocks the request.
    /// </summary>
    public void RequestBuyJoymallItem()
    {
        if (this._joymallInfo == null)
        {
            MLog.LogError("_joymallInfo == null");
            return;
        }
        if (!this.ProcessCanBuy())
        {
            return;
        }
        this.SendBuyJoyMall();
    }

    private void SendBuyJoyMall()
    {
        // Uses the time-over flag that Update sets once the end date has passed.
        if (this._isTimeOver)
        {
            PopupManager.ShowToastID("TIME_OVER_SELLING_ITEM", new object[0]);
            return;
        }
        POPUP_lobby_popup_joymall popup_lobby_popup_joymall = GUIManager.Instance.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall;
        if (null == popup_lobby_popup_joymall)
        {
            return;
        }
        // Identifies the purchase to the server by the mall entry's seq and productID.
        NetworkProcess.Instance().Send_CG_BUY_JOY_MALL(this._mallInfo.seq, this._mallInfo.productID);
    }
}
