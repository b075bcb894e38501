/*
 * Lists the promotion products that are active now in a fixed set of pre-placed grid slots.
 * InitComponent adds an Item to each slot and hides it. Refresh filters the web promotion data by
 * language and time window, sorts it by display_order, and fills as many slots as it can. Each
 * Item counts down once a second, and at zero it tells the owner. The owner waits until no buy
 * popup is open, then shows an expiry message whose OK closes this popup. Clicking an item opens
 * the buy popup for that promotion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class POPUP_lobby_popup_promotion : POPUP_Base
{
    UIGrid _grid;
    /// <summary>
    /// Attached to each existing grid child. It keeps the promotion it shows and a reference back
    /// to the popup.
    /// </summary>
    public class Item : MonoBehaviour
    {
        PromotionCharacterInfo _info;
        POPUP_lobby_popup_promotion _owner;

        UILabel _lblTitle;
        UITexture _texImg;
        UILabel _lblRemainTime;
        UILabel _lblPrice;

        /// <summary>
        /// The buy button and the whole item both route to the same buy handler.
        /// </summary>
        public void InitComponent(POPUP_lobby_popup_promotion owner)
        {
            _owner = owner;

            util.MyCardOnOff(util.Find(gameObject, "btn_buy/ico_mycard"));

            _lblTitle = util.GetComponent<UILabel>(gameObject, "title_label");
            _texImg = util.GetComponent<UITexture>(gameObject, "item_texture");
            _lblRemainTime = util.GetComponent<UILabel>(gameObject, "time/Label");
            _lblPrice = util.GetComponent<UILabel>(gameObject, "btn_buy/price_Label");

            UIEventListener.Get(util.Find(gameObject, "btn_buy")).onClick = OnButton_btn_buy;
            UIEventListener.Get(gameObject).onClick = OnButton_btn_buy;
        }

        /// <summary>
        /// Restarts the countdown by name, so initializing the item again does not leave two
        /// countdowns running.
        /// </summary>
        public void Init(PromotionCharacterInfo info)
        {
            _info = info;

            _lblTitle.text = StringManager.Instance().GetString(info.string_index1);

            _lblPrice.text = DataManager.instance.GetPriceTierString(info.display_price);

            string uri = string.Format("{0}/promotion_product/{1}", StringManager.Instance().SpriteLocal, _info.character_img_name);
            UtilForNGUI.SetTexture2(_texImg, uri);

            StopCoroutine("CoRemainTime");
            StartCoroutine("CoRemainTime");
        }

        /// <summary>
        /// Remaining time is end_datetime minus the current UTC time, clamped at zero. With an end
        /// of 1000 and a current time of 1003, it shows zero, notifies the owner once, and stops.
        /// Otherwise it updates the label every second.
        /// </summary>
        IEnumerator CoRemainTime()
        {
            while (true)
            {
                Int64 curTime = TimeManager.GetCurrntUTCTime();
                Int64 remainTime = _info.end_datetime - curTime;
                remainTime = Math.Max(0, remainTime);

                string strRemainTime = StringManager.Instance().TimeToStr(remainTime, true);
                _lblRemainTime.text = StringManager.Instance().GetSpecialString("PROMOTION_REMAIN_TIME", strRemainTime);

                if (remainTime == 0)
                {
                    _owner.OnTimeExpired(_info);
                    yield break;
                }

                yield return new WaitForSeconds(1.0f);
            }
        }

        void OnButton_btn_buy(GameObject go)
        {
            _owner.OnClickItem(_info);
        }
    }

    List<Item> _lstItem = new List<Item>();

    void InitComponent()
    {
        _grid = util.GetComponent<UIGrid>(gameObject, "ScrollView/grid");

        // The number of children caps how many promotions can be shown. Every slot stays hidden
        // until Refresh fills it.
        for (int i = 0; i < _grid.transform.childCount; i++)
        {
            GameObject go = _grid.transform.GetChild(i).gameObject;
            Item item = go.AddComponent<Item>();
            item.InitComponent(this);
            go.SetActive(false);

            _lstItem.Add(item);
        }

        UIEventListener.Get(util.Find(gameObject, "btn_close")).onClick = OnButton_btn_close;

        _cbClickBackBoard = OnButton_btn_close;
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        this.InitComponent();

        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");

        this.Refresh();
    }

    /// <summary>
    /// The start time counts as active and the end time does not. With a window of 100 to 200, a
    /// time of 100 is shown and 200 is not. After sorting, promotions beyond the slot count are
    /// dropped, so the lowest display_order values win. Unused slots stay hidden.
    /// </summary>
    void Refresh()
    {
        Int64 curTime = TimeManager.GetCurrntUTCTime();

        List<PromotionCharacterInfo> pList = new List<PromotionCharacterInfo>();
        for(int i = 0; i < WebDataManager.instance._lstPromotionCharacterInfo.Count; i++)
        {
            PromotionCharacterInfo info = WebDataManager.instance._lstPromotionCharacterInfo[i];
            if (!info.HasLangType())
                continue;
            if(info.start_datetime <= curTime && curTime < info.end_datetime)
            {
                pList.Add(info);
            }
        }
        pList.Sort((PromotionCharacterInfo lhs, PromotionCharacterInfo rhs) => { return lhs.display_order.CompareTo(rhs.display_order); });

        for (int i = 0, count = Mathf.Min(pList.Count, _lstItem.Count); i < count; i++ )
        {
            _lstItem[i].gameObject.SetActive(true);
            _lstItem[i].Init(pList[i]);
        }
        
    }

    /// <summary>
    /// The buy popup is refreshed with the promotion only if it carries the expected component.
    /// </summary>
    public void OnClickItem(PromotionCharacterInfo info)
    {
        GameObject goPopup = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.PROMOTION_CHARACTER_BUY });
        POPUP_lobby_popup_promotion_character_buy buyPopup = goPopup.GetComponent<POPUP_lobby_popup_promotion_character_buy>();
        if(null != buyPopup)
            buyPopup.Refresh(info);
    }

    public void OnTimeExpired(PromotionCharacterInfo info)
    {
        // Restarting by name keeps at most one wait coroutine running.
        StopCoroutine("CoWaitAndClose");
        StartCoroutine("CoWaitAndClose");
    }

    /// <summary>
    /// Polls every frame until no buy popup root is found, so the expiry message does not appear
    /// over a purchase in progress.
    /// </summary>
    IEnumerator CoWaitAndClose()
    {
        POPUP_lobby_popup_promotion_character_buy popupBuy = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_promotion_character_buy>();
        while (null != popupBuy)
        {
            popupBuy = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_promotion_character_buy>();
            yield return null;
        }

        PopupManager.ShowPopupEx(new PopupInfo
        {
            popupType = PopupManager.POPUPTYPE.OK,
            message = StringManager.Instance().GetString("PROMOTION_CHARACTER_PRODUCT_EXPIRED"),
            okAction = () => 
            {
                // The OK action can run after this popup is destroyed. Unity's overloaded null
                // check catches a destroyed component, and in that case it returns without
                // closing.
                if (null == this || null == gameObject)
                    return;
                Close();
            }
        });
        
    }

    /// <summary>
    /// Closes through this popup's own _PopupInfo. The close button, back key and expiry OK all end
    /// here.
    /// </summary>
    void Close()
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    void OnButton_btn_close(GameObject go)
    {
        Close();
    }
}
