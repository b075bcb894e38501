/*
 * Fills one reusable row of the lobby banner-mall list with a name, icon, VIP badge, sell count
 * and a once-per-second countdown, and reports clicks by the row's grid index. Initialize can be
 * called again on the same row. It wires components only the first time, stops the running
 * countdown, blanks the widgets and then lets Refresh fill them from either a package (first-limit
 * and month-limit types) or a mall entry. The countdown coroutine reads the same _itemInfo and
 * _mallInfo that Initialize sets, so those must be assigned before Refresh runs.
 */
using System;
using UnityEngine;

public class ITEM_banner_mall_list : MonoBehaviour
{
    private ITEM_banner_mall_list.Comp _c = default(ITEM_banner_mall_list.Comp);
    /// <summary>
    /// Guards InitComponent so child lookup and click wiring happen once per row, even when the row
    /// is re-initialized for new data.
    /// </summary>
    private bool _initialized;
    [NonSerialized]
    public int _mallIndex;
    [NonSerialized]
    public MALL_INFO _mallInfo;
    [NonSerialized]
    public POPUP_lobby_popup_banner_mall.ItemInfo _itemInfo;
    /// <summary>
    /// Receives the UIGridReuseItem index of this row, not _mallIndex.
    /// </summary>
    private Action<int> _cbClick;

    private void InitComponent()
    {
        this._c.Initialize(base.gameObject);
        UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnButton_btn_click);
    }

    public void Initialize(int mallIndex, POPUP_lobby_popup_banner_mall.ItemInfo itemInfo, Action<int> clickCb)
    {
        if (!this._initialized)
        {
            this.InitComponent();
            this._initialized = true;
        }
        this._mallIndex = mallIndex;
        this._itemInfo = itemInfo;
        this._cbClick = clickCb;
        base.StopAllCoroutines();
        // Clears text and textures left over from the row's previous data, so an entry that skips
        // Refresh shows blanks rather than stale values.
        this.SetEmpty();
        // A BANNER_MALL entry with no mall info stays blank and starts no countdown; other types
        // always refresh.
        if (this._itemInfo._itemType == POPUP_lobby_popup_banner_mall.ITEM_TYPE.BANNER_MALL)
        {
            // Only BANNER_MALL rows assign _mallInfo; other types keep the previous value, and
            // neither Refresh nor the countdown reads it for them.
            this._mallInfo = itemInfo._mallIInfo;
            if (this._mallInfo != null)
            {
                this.Refresh();
            }
        }
        else
        {
            this.Refresh();
        }
    }

    private void SetEmpty()
    {
        this._c._lblName.text = string.Empty;
        this._c._lblRemainSellCount.text = string.Empty;
        this._c._lblRemainTime.text = string.Empty;
        this._c._texIco.mainTexture = null;
        this._c._texVip.mainTexture = null;
    }

    private void Refresh()
    {
        // These defaults remain when no branch below sets them, for example a banner-mall entry
        // with productID 0 or a _mallIndex other than 0 or 1: the name is null, the sprite name is
        // just "Sprite", and VIP id 0 is used for the badge.
        int vipId = 0;
        string iconTitle = null;
        string rewardName = null;
        if (this._itemInfo._itemType == POPUP_lobby_popup_banner_mall.ITEM_TYPE.FIRST_LIMIT || this._itemInfo._itemType == POPUP_lobby_popup_banner_mall.ITEM_TYPE.MONTH_LIMIT)
        {
            IAP_PACKAGE_INFO package = this._itemInfo._packageInfo;
            vipId = package.user_vip;
            iconTitle = package.iconTitle;
            rewardName = StringManager.GetDisplayString(package.nameIndex, package.rewardItemInfo);
            this._c._goRemainSellCountRepeat.SetActive(false);
            this._c._lblRemainSellCount.gameObject.SetActive(true);
            // Package types always show a count of 0 out of 1, with the repeat marker hidden.
            this._c._lblRemainSellCount.text = StringManager.Instance().GetSpecialString("Craft_MinMax_Count", 0, 1, null, null);
        }
        else if (this._itemInfo._itemType == POPUP_lobby_popup_banner_mall.ITEM_TYPE.BANNER_MALL)
        {
            // Package details are looked up only for mall indexes 0 and 1 with a positive
            // productID, and the dictionary indexer throws if that id is absent from
            // iapPackageMap.
            if (this._itemInfo._mallIInfo.productID > 0 && (this._mallIndex == 0 || this._mallIndex == 1))
            {
                IAP_PACKAGE_INFO info = DataManager.instance.iapPackageMap[this._itemInfo._mallIInfo.productID];
                vipId = info.user_vip;
                iconTitle = info.iconTitle;
                rewardName = StringManager.GetDisplayString(info.nameIndex, info.rewardItemInfo);
            }
            // A buyLimit of zero or less shows the repeat marker instead of a count; buyCount 2
            // with buyLimit 5 instead shows the count label formatted with 2 and 5.
            this._c._goRemainSellCountRepeat.SetActive(this._mallInfo.buyLimit <= 0);
            this._c._lblRemainSellCount.gameObject.SetActive(this._mallInfo.buyLimit > 0);
            this._c._lblRemainSellCount.text = StringManager.Instance().GetSpecialString("Craft_MinMax_Count", this._mallInfo.userInfo.buyCount, this._mallInfo.buyLimit, null, null);
        }
        this._c._lblName.text = rewardName;
        string spriteName = "Sprite" + iconTitle;
        UtilForNGUI.SetTexture2(this._c._texIco, spriteName);
        UtilForNGUI.SetTexture2(this._c._texVip, StringManager.Instance().GetTextureNameVIP(vipId));
        // Each Refresh starts a countdown coroutine; Initialize stops the previous one first, so a
        // reused row runs only one at a time.
        base.StartCoroutine(this.CoSetRemainTime());
    }

    private System.Collections.IEnumerator CoSetRemainTime()
    {
        while (true)
        {
            // The end time is re-read on every pass, so a changed endDate or _limitTime takes
            // effect on the next tick.
            long limitTime = 0L;
            if (this._itemInfo._itemType == POPUP_lobby_popup_banner_mall.ITEM_TYPE.BANNER_MALL)
            {
                limitTime = this._mallInfo.endDate;
            }
            else
            {
                limitTime = this._itemInfo._limitTime;
            }
            // For example, 90 seconds left shows TimeToStr(90), then 89 a second later; at zero or
            // below the label is hidden and the loop ends.
            long remainTime = limitTime - TimeManager.GetCurrntUTCTime();
            if (remainTime <= 0L)
            {
                this._c._lblRemainTime.gameObject.SetActive(false);
                break;
            }
            this._c._lblRemainTime.gameObject.SetActive(true);
            this._c._lblRemainTime.text = StringManager.Instance().TimeToStr(remainTime, true);
            yield return new WaitForSeconds(1f);
        }
        yield break;
    }

    public void SetSelect(bool flag)
    {
        this._c._goFrameSelect.SetActive(flag);
    }

    private void OnButton_btn_click(GameObject go)
    {
        if (this._cbClick != null)
        {
            // The grid's reuse index identifies the row's current slot, which the owner's callback
            // uses instead of _mallIndex.
            this._cbClick(base.GetComponent<UIGridReuseItem>()._Index);
        }
    }

    /// <summary>
    /// _c is a field, so calling Initialize on this._c fills the stored struct in place rather than
    /// a copy.
    /// </summary>
    private struct Comp
    {
        public void Initialize(GameObject go)
        {
            this._texIco = util.GetComponent<UITexture>(go, "bg_normal/Texture", false);
            this._texVip = util.GetComponent<UITexture>(go, "bg_normal/ico_vip", false);
            this._lblName = util.GetComponent<UILabel>(go, "bg_normal/name", false);
            this._lblRemainTime = util.GetComponent<UILabel>(go, "bg_normal/lbl_liimt_date", false);
            this._lblRemainSellCount = util.GetComponent<UILabel>(go, "limit_count/Label", false);
            this._goRemainSellCountRepeat = util.Find(go, "limit_count/Label_repetition", false);
            this._goFrameSelect = util.Find(go, "bg_select", false);
        }

        public UITexture _texIco;
        public UITexture _texVip;
        public UILabel _lblName;
        public UILabel _lblRemainTime;
        public UILabel _lblRemainSellCount;
        public GameObject _goRemainSellCountRepeat;
        public GameObject _goFrameSelect;
    }
}
