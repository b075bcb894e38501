/*
 * Gift point reward popup. It reads the wallet's social value and the first gift-point mall entry
 * to show the current balance, the draw price (red when unaffordable) and today's remaining draw
 * count. It attaches a view panel and a draw panel as components on child objects, initializes
 * both in OnInitialized, and opens them from the view and gacha buttons. After a reward is taken,
 * ReceivedTakeReward refreshes the labels and then forwards the product id to the draw panel.
 */
using UnityEngine;

public class POPUP_common_popup_gift_point_reward : POPUP_Base
{
    private GUIPopupGiftPointRewardView _guiView;
    private GUIPopupGiftPointRewardDraw _guiDraw;

    private UILabel _lblCurGp;
    private UILabel _lblRemainedDrawCount;
    private UILabel _lblPrice;

    void InitComponent()
    {
        _lblCurGp = util.GetComponent<UILabel>(gameObject, "GiftPointInfo/lblGiftPoint");
        _lblRemainedDrawCount = util.GetComponent<UILabel>(gameObject, "GiftPointInfo/lblTodayCountValue");
        _lblPrice = util.GetComponent<UILabel>(gameObject, "btn_gacha/price/label");

        // The panels are attached at runtime and initialized in OnInitialized right after this
        // method returns, before SetInfo runs.
        _guiView = util.Find(gameObject, "popup_gift_item").AddComponent<GUIPopupGiftPointRewardView>();

        _guiDraw = util.Find(gameObject, "popup_draw").AddComponent<GUIPopupGiftPointRewardDraw>();

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;
        UIEventListener.Get(util.Find(gameObject, "btn_view")).onClick = OnButton_btn_view;
        UIEventListener.Get(util.Find(gameObject, "btn_gacha")).onClick = OnButton_btn_gacha;

        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        InitComponent();

        // Registers the close handler by method name for the device back button.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        _guiView.Initialize();
        _guiDraw.Initialize();

        SetInfo();
    }

    void SetInfo()
    {
        long curGp = GameGlobal.Instance().WalletInfo.social_value;
        long price = DataManager.instance._giftPointMallInfo[0].sellValue;

        // For example, a price of 1,000 with a balance of 800 shows the price in red; an equal
        // balance shows white.
        if (price > curGp)
            _lblPrice.color = Color.red;
        else
            _lblPrice.color = Color.white;

        // N0 formats with group separators and no decimals, using the culture from
        // ResourceManager.
        _lblPrice.text = price.ToString("N0", ResourceManager.GetCultureInfo());
        _lblCurGp.text = GameGlobal.Instance().WalletInfo.social_value.ToString("N0", ResourceManager.GetCultureInfo());
        _lblRemainedDrawCount.text = util.GetRemainedGpRewardDrawCount().ToString();
    }

    public void ReceivedTakeReward(int productID)
    {
        SetInfo();
        _guiDraw.ReceivedTakeReward(productID);
    }

    void OnButton_btn_close(GameObject go)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_view(GameObject go)
    {
        _guiView.Show();
    }

    void OnButton_btn_gacha(GameObject go)
    {
        // A false result from the wallet check against the mall sell value stops the draw here.
        if (util.CheckWallet(Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, DataManager.instance.GetGiftPointMallSellValue()) == false)
            return;

        // The usage limit applies only while the current UTC time is before limitchargetime_gift.
        // For example, with a limit of 5 and usecount_gift at 5 the toast shows, but once that
        // time has passed the count no longer blocks a draw.
        if(TimeManager.GetCurrntUTCTime() < GameGlobal.Instance().userChargeInfo.limitchargetime_gift
            && GameGlobal.Instance().userChargeInfo.usecount_gift >= DataManager.instance.GetGiftPointMallLimitCount())
        {
            PopupManager.ShowToastID("GP_REWARD_BUY_LIMIT");
            return;
        }

        _guiDraw.Show();        
    }
}
