/*
 * Star-picking popup for submitting or changing the rating of one goods type. Show starts from the
 * owner's rating, fills five star sprites, and picks either the first-rating button, which
 * previews a reward, or the re-rate button. Tapping a star sets the rating to that star's number.
 * Submitting sends a rate-and-reward request or an update request, and on success stores the
 * returned rating in the inventory, refreshes the owner, the detail panel and the goods GUI, then
 * closes. _isClosing blocks further submits and repeated closes until the out animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class POPUP_goods_popup_book_rating : MonoBehaviour
{
    /// <summary>
    /// True when a rating already exists; it selects the visible submit button and the request
    /// type.
    /// </summary>
    private bool _re;
    private float _curRating;
    private int _goodsType;

    private POPUP_goods_popup_book _owner;
    private List<UISprite> _lstSpStarPoint = new List<UISprite>();

    private GameObject _goBtnRating;
    private GameObject _goBtnRatingRe;
    UITexture _texRewardIco;
    private UILabel _lblRewardValue;
    private bool _isClosing;
    private bool _initialized;

    private void InitComponent()
    {
        // Star i+1 goes to list index i, and the click listener sits on the Foreground sprite's
        // parent, whose name OnButton_btn_star parses as the star count.
        for (var i = 1; i <= 5; i++)
        {
            UISprite sp = util.GetComponent<UISprite>(this.gameObject, string.Format("background/5star/{0}/Foreground", i), false);
            _lstSpStarPoint.Add(sp);

            UIEventListener.Get(sp.transform.parent.gameObject).onClick = OnButton_btn_star;
        }

        _goBtnRating = util.Find(this.gameObject, "background/btn_rating", false);
        _goBtnRatingRe = util.Find(this.gameObject, "background/btn_re", false);
        _texRewardIco = util.GetComponent<UITexture>(_goBtnRating, "gem/Texture", false);
        _lblRewardValue = util.GetComponent<UILabel>(_goBtnRating, "gem/Label", false);

        GameObject goLockBack = util.AddLockBack(this.gameObject);
        UIEventListener.Get(goLockBack).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(this.gameObject, "btn_close", false)).onClick = OnButton_btn_close;
        UIEventListener.Get(_goBtnRating).onClick = OnButton_btn_rating;
        UIEventListener.Get(_goBtnRatingRe).onClick = OnButton_btn_rating_re;
    }

    public void Initialize(POPUP_goods_popup_book owner)
    {
        if (!_initialized)
        {
            InitComponent();
            _initialized = true;
        }
        _owner = owner;
    }

    public void Show(int goodsType, bool re)
    {
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close", 0);
        _goodsType = goodsType;
        _re = re;
        _isClosing = false;
        gameObject.SetActive(true);
        // When the detail panel opens this for a first rating, the owner's rating is 0, and
        // SendRating refuses 0 until a star is tapped.
        _curRating = _owner.GetOwnerRating(goodsType);
        RefreshRating();
        _goBtnRating.SetActive(!_re);
        _goBtnRatingRe.SetActive(_re);

        if (_goBtnRating.activeSelf)
        {
            // The reward preview reads the GoodsRating entries, as the detail panel does.
            int itemType = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemType.ToString()]);
            int itemInfo = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemInfo.ToString()]);
            int itemCount = int.Parse(DataManager.instance._mapMiscServerData[MISC_SERVER_DATA.GoodsRating_Reward_ItemValue.ToString()]);
            string iconName = StringManager.Instance().GetTextureNameFromItemType((Define.ITEM_TYPE)itemType, itemInfo);
            UtilForNGUI.SetTexture2(_texRewardIco, iconName);
            _lblRewardValue.text = string.Format("+{0}", itemCount);
        }
    }

    /// <summary>
    /// Uses the detail panel's span rule on sprite fillAmount; star taps give whole numbers, so
    /// only a fractional owner rating gives a partial fill.
    /// </summary>
    private void RefreshRating()
    {
        for (var i = 0; i < _lstSpStarPoint.Count; i++)
        {
            var sp = _lstSpStarPoint[i];
            float index = (float)i;
            float desIndex = index + 1f;
            if (desIndex <= _curRating)
            {
                sp.fillAmount = 1;
            }
            else if (index >= _curRating)
            {
                sp.fillAmount = 0;
            }
            else
            {
                sp.fillAmount = _curRating - index;
            }
        }
    }

    private void RefreshOwner(int goodsType, float rating)
    {
        // The returned rating goes into the inventory before the owner and the detail panel
        // refresh, and the detail panel also asks the server for the average again.
        GameGlobal.Instance().Inventory.AddOrUpdateGoodsRating(goodsType, rating);
        _owner.RefreshRatingIcon();
        _owner._PopupDetail.SendAndRefreshAveragePoint();
        _owner._PopupDetail.RefreshBtns();

        // The goods GUI is refreshed only when it is the current root UI.
        GUIgoods gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIgoods>();
        if (gui != null)
        {
            gui._guiGoodsRight.RefreshGoodsBookNew();
        }
    }

    private void SendRating(bool re)
    {
        // Ignores a submit while the out animation runs.
        if (_isClosing)
        {
            return;
        }

        // A rating of 0 means no star has been chosen.
        if (_curRating == 0f)
        {
            PopupManager.ShowToastID("ERROR_SKILLCARD_RATING_FAIL2");
            return;
        }

        if (!re)
        {
            // If the response is a failure or comes after disconnect, the popup stays open and
            // nothing changes.
            WebNetworkMgr.instance.SendMiscGoodsRatingAndReward((ObveVik.PacketWrapper pw) =>
            {
                if (util.Disconnected(this))
                {
                    return;
                }

                if (pw._Success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("SKILLCARD_RATING_SUCCESS");
                ObveVik.Packet.PacketReceiveMiscGoodsRatingAndReward packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveMiscGoodsRatingAndReward;
                RefreshOwner(packet.item.goodsType, packet.item.rating);
                Close();
            }, _goodsType, _curRating, true);
        }
        else
        {
            WebNetworkMgr.instance.SendMiscGoodsRatingUpdate((ObveVik.PacketWrapper pw) =>
            {
                if (util.Disconnected(this))
                {
                    return;
                }

                if (pw._Success == false)
                {
                    return;
                }

                PopupManager.ShowToastID("SKILLCARD_RATING_SUCCESS");
                ObveVik.Packet.PacketReceiveMiscGoodsRatingUpdate packet = pw._ReceivePacket as ObveVik.Packet.PacketReceiveMiscGoodsRatingUpdate;
                RefreshOwner(packet.item.goodsType, packet.item.rating);
                Close();
            }, _goodsType, _curRating, true);
        }
    }

    private IEnumerator CoClose()
    {
        // The flag is cleared only after the popup is hidden; Show also clears it when the popup
        // is reused.
        yield return StartCoroutine(util.WaitAnimation(GetComponent<Animation>(), "common_popup_out", null));
        this.gameObject.SetActive(false);
        _isClosing = false;
    }

    private void Close()
    {
        // Calling Close again while closing does nothing, so the out animation starts only once.
        if (_isClosing)
        {
            return;
        }

        _isClosing = true;
        StartCoroutine(CoClose());
    }

    private void OnButton_btn_close(GameObject goBtn)
    {
        Close();
    }

    private void OnButton_btn_rating(GameObject goBtn)
    {
        SendRating(false);
    }

    private void OnButton_btn_rating_re(GameObject goBtn)
    {
        SendRating(true);
    }

    private void OnButton_btn_star(GameObject goBtn)
    {
        int starCount;
        // A non-numeric name leaves starCount at 0, which SendRating then refuses.
        int.TryParse(goBtn.name, out starCount);
        _curRating = starCount;
        RefreshRating();
    }
}
