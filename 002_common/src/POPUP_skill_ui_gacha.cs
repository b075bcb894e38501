/*
 * Drives the skill card gacha popup: it wires the buy, extend and ad buttons, checks whether a
 * purchase may go ahead, asks the player to confirm, and then sends the gacha purchase or the VIP
 * free-draw request. A purchase runs through CheckCondition, then ShowBuyOKPopup, then
 * CheckMileagePoint, then SendBuySkillcard. A redraw runs through RedrawByPopupResult, then
 * ProcessCanDraw, then CheckMileagePoint with redraw set, then RedrawByPopupResultProcess.
 * _retryCount is shared between the two paths: a normal purchase resets it, and each redraw
 * increments it. Refresh updates the skill card count label and starts a coroutine that counts
 * down the time until the next ad draw.
 */
using GodLib;
using UnityEngine;
using System.Collections;

public class POPUP_skill_ui_gacha : GachaPopupBase
{
    /// <summary>
    /// Zeroed on open and by every CheckCondition, and raised by each redraw;
    /// RedrawByPopupResultProcess uses it to decide whether a redraw still needs a confirmation
    /// popup.
    /// </summary>
    public int _retryCount = 0;

    public override void InitComponent()
    {
        base.InitComponent();

        // Slot 0 of _purchaseButton buys the pack through gacha entry 0, and slot 1 buys a single
        // draw through gacha entry 1.
        UIEventListener.Get(_purchaseButton[0].goButton).onClick = OnButton_btn_buy_pack;
        UIEventListener.Get(_purchaseButton[1].goButton).onClick = OnButton_btn_buy_once;
        UIEventListener.Get(util.Find(gameObject, "AnchorTopLeft/item_count/btn_extend")).onClick = OnButton_btn_extend;
    }

    public override void OnInitialized()
    {
        // The mall index is assigned before base.OnInitialized runs, and _mallIndex is the enum
        // form of the same value used by GetBuyCount.
        _iMallIndex = 1;
        _mallIndex = (GACHA_MALL_INDEX)_iMallIndex;

        base.OnInitialized();

        InitComponent();

        MakeScrollButtons("Prefab/ITEM_BUTTON_GACHA");

        // The ad button object may not exist yet, so its click handler is bound by a coroutine
        // rather than here.
        StartCoroutine(BindADButton());
        _retryCount = 0;
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SKILLCARD_GACHA, "none", -1, -1,"none");
    }

    IEnumerator BindADButton()
    {
        // Polls once per frame until _isCreatedAd turns true, then attaches the handler.
        while(_isCreatedAd == false) 
        {
            yield return null;
        }

        UIEventListener.Get(_goButtonAd).onClick = OnButton_btn_show_ad;
    }

    private bool CheckCondition(int position)
    {
        // Starting a normal purchase clears the redraw counter, so the next redraw after it asks
        // for confirmation again.
        _retryCount = 0;
        GACHA_MALL_INFO info = _currentScrollButton._gachaInfo[position];

        if (info != null)
        {
            MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, info.productID);
            // The buy count selects the current price tier through GetPrice, and ShowBuyOKPopup
            // uses the same count to index the reward arrays.
            int buyCount = GetBuyCount(_mallIndex, mallInfo);

            if (!util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, info.rewardItemValue))
            {
                return false;
            }

            // A VIP free draw skips the wallet, VIP grade and buy-limit checks and goes straight
            // to confirmation.
            if (IsVipFree(mallInfo))
            {
                ShowBuyOKPopup(_currentScrollButton._gachaInfo[position]);
                return true;
            }

            if (!util.CheckWallet((Define.ITEM_TYPE)info.priceItemType, GetPrice(info, buyCount)))
            {
                return false;
            }

            if (GameGlobal.Instance().curUserVipInfo.grade < info.vipGrade)
            {
                PopupManager.ShowToastID("s2653");
                return false;
            }

            // A buyLimit of 0 or less means no limit; with a limit of 3 and 3 purchases made, the
            // toast is shown and the purchase is refused.
            if (mallInfo.buyLimit > 0 && mallInfo.buyLimit <= mallInfo.userInfo.buyCount)
            {
                PopupManager.ShowToastID("s2841");
                return false;
            }

            ShowBuyOKPopup(_currentScrollButton._gachaInfo[position]);
            return true;

        }

        return false;
    }

    void OnButton_btn_buy_pack(GameObject go)
    {
        CheckCondition(0);
    }

    void OnButton_btn_buy_once(GameObject go)
    {
        // The single-draw button does nothing while a tutorial is playing; the pack button has no
        // such guard.
        if (GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial())
            return;

        CheckCondition(1);
    }

    public override void Refresh()
    {
        base.Refresh();

        int skillCardCount = GameGlobal.Instance().Inventory._skillCardList.Count;
        int skillCardMax = GameGlobal.Instance().InventoryCount.max_skillcard;

        // The MAX string is used only when the count equals the maximum exactly; for example, 50
        // of 50 picks SKILL_COUNT_MAX, while 49 of 50 picks SKILL_COUNT.
        _lblSkillCount.text = StringManager.Instance().GetSpecialString(((skillCardCount == skillCardMax) ? ("SKILL_COUNT_MAX") : ("SKILL_COUNT")),
                                                                            skillCardCount.ToString(), skillCardMax);

        SelectScrollButton(_currentScrollButton);

        bool enableAd = CheckAdvertisingStatus();
        _goButtonAd.SetActive(enableAd);          

        // Each call to Refresh starts its own countdown coroutine.
        StartCoroutine(Co_RemainTime());
    }

    IEnumerator Co_RemainTime()
    {
        while(_isCreatedAd == false) 
        {
            yield return null;
        }

        UILabel lbl = util.GetComponent<UILabel>(_goButtonAd, "btn_4/on/time");

        bool canDraw = AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.SKILLCARD);
        // The time label is shown only while a free ad draw is unavailable.
        lbl.gameObject.SetActive(canDraw == false);

        if (canDraw)
            yield break;

        while (true)
        {
            // The remaining time is limitTime minus the current UTC time. For example, 3725 left
            // is formatted as hours, minutes and seconds and re-read after one second.
            long remainTime = GameGlobal.Instance().userAdvertisingInfo.limitTime - TimeManager.GetCurrntUTCTime();

            // Once the limit has passed, the label is hidden and the loop ends. It does not switch
            // the button back to a drawable state by itself.
            if (remainTime < 0)
            {
                lbl.gameObject.SetActive(false);
                yield break;
            }

            lbl.text = StringManager.Instance().TimeToStrHMS(remainTime);
            yield return new WaitForSeconds(1.0f);
        }
    }

    private bool CheckAdvertisingStatus()
    {
        return false;
    }

    private void ShowBuyOKPopup(GACHA_MALL_INFO gachaInfo)
    {
        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);
        string name = StringManager.Instance().GetString(gachaInfo.purchase_index);
        string regacy = StringManager.Instance().GetString("s_buy_popup");
        int buyCount = GetBuyCount(_mallIndex, mallInfo);

        if (IsVipFree(mallInfo))
        {
            // For a VIP free draw, the generic purchase text below the product name is replaced
            // with the free-gacha text.
            regacy = StringManager.Instance().GetString("vip_free_gacha");
        }

        string msg = string.Format("{0}\n{1}", name, regacy);
        PopupManager.ShowPopupEx(new PopupInfo()
        {
            okAction = delegate()
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SKILLCARD_GACHA_BUY_ITEM, gachaInfo.purchase_index, -1, -1, "none");
                // Only confirming the popup continues to the mileage check and the purchase; both
                // confirming and cancelling send a tracker log.
                CheckMileagePoint(gachaInfo, mallInfo);
            },
            cancelAction = delegate()
            {
                WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SKILLCARD_GACHA_BUY_CANCEL_ITEM, gachaInfo.purchase_index, -1, -1, "none");

            },
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = gachaInfo.probOpenID,
                _type = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET,
                _id = gachaInfo.rewardItemInfoID[buyCount],
                _count = gachaInfo.rewardItemValue,
            },
            message = msg
        });
    }

    private void CheckMileagePoint(GACHA_MALL_INFO gachaInfo, MALL_INFO mallInfo, bool redraw = false)
    {
        int buyCount = GetBuyCount(_mallIndex, mallInfo);
        // A zero or negative bonus for this buy count needs no mileage check; the code goes
        // straight to buying, or to the redraw confirmation when redraw is set.
        if (gachaInfo.bonusMileage[buyCount] <= 0)
        {
            if (!redraw)
            {
                SendBuySkillcard(mallInfo);
            }
            else
            {
                RedrawByPopupResultProcess(gachaInfo, mallInfo);
            }

            return;
        }

        // Warns when the current mileage plus this bonus would exceed the limit read from
        // _globalDataList[10]. For example, 950 plus 100 against a limit of 1000 triggers the
        // popup.
        if (GameGlobal.Instance().WalletInfo.mileage_value + gachaInfo.bonusMileage[buyCount] >
            DataManager.instance._globalDataList[10].value)
        {
            string msg = StringManager.Instance().GetString("OVER_MILEAGE_POINT_WARN");
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                okAction = delegate()
                {
                    // Accepting the warning calls SendBuySkillcard directly, even on the redraw
                    // path, so no redraw confirmation follows.
                    SendBuySkillcard(mallInfo);
                },
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                message = msg,
            });
        }
        else
        {
            if (!redraw)
            {
                SendBuySkillcard(mallInfo);
            }
            else
            {
                RedrawByPopupResultProcess(gachaInfo, mallInfo);
            }
        }
    }

    private void SendBuySkillcard(MALL_INFO mallInfo)
    {
        long currentTime = TimeManager.GetCurrntUTCTime();
        // An endDate of 0 or less means the sale has no end. Otherwise the sale is refused if it
        // ends before now plus 3; for example, an end of 1000 at a current time of 998 gives 1000
        // < 1001, so the toast is shown.
        if (mallInfo.endDate > 0 &&
            mallInfo.endDate < currentTime + 3)
        {
            PopupManager.ShowToastID("shop_0980");
            return;
        }

        if (IsVipFree(mallInfo))
        {
            // A VIP free draw spends the VIP privilege instead of buying the mall item.
            NetworkProcess.Instance().Send_CG_USE_VIP_PRIVILEGE(Define.VIP_PRIVILEGE_TYPE.VIP_PRIVILEGE_SKILLCARD_TICKET);
        }
        else
        {
            NetworkProcess.Instance().Send_CG_BUY_GACHA_MALL(mallInfo.seq, mallInfo.productID);
        }
    }

    public void RedrawByPopupResult(GACHA_MALL_INFO gachaInfo)
    {
        // The counter is raised before the checks, so a redraw that fails ProcessCanDraw still
        // counts.
        _retryCount++;
        MALL_INFO mallInfo = GameGlobal.Instance().AllMall.GetMallInfo(Define.MALL_TYPE.MALL_TYPE_GACHA, _iMallIndex, gachaInfo.productID);
        if (ProcessCanDraw(gachaInfo, mallInfo) == false)
            return;

        CheckMileagePoint(gachaInfo, mallInfo, true);
    }

    public bool ProcessCanDraw(GACHA_MALL_INFO gachaInfo, MALL_INFO mallInfo)
    {
        // Unlike CheckCondition, this check uses the skill card ticket type, and it also skips the
        // VIP grade and buy-limit checks.
        if (!util.CanReceiveItem(Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET, gachaInfo.rewardItemValue))
        {
            return false;
        }

        if (IsVipFree(mallInfo))
        {
            return true;
        }

        int buyCount = GetBuyCount(_mallIndex, mallInfo);

        if (!util.CheckWallet((Define.ITEM_TYPE)gachaInfo.priceItemType, GetPrice(gachaInfo, buyCount)))
        {
            return false;
        }

        return true;
    }

    private void RedrawByPopupResultProcess(GACHA_MALL_INFO gachaInfo, MALL_INFO mallInfo)
    {
        string name = StringManager.Instance().GetString(gachaInfo.purchase_index);
        string regacy = StringManager.Instance().GetString("s_buy_popup");

        string message = string.Format("{0}\n{1}", name, regacy);

        int buyCount = GetBuyCount(_mallIndex, mallInfo);

        // Null when no skill card result popup is open, and that decides how the confirmation is
        // shown below.
        POPUP_skillcard_gacha_result popup = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.SKILLCARD_GACHA_RESULT)) as POPUP_skillcard_gacha_result;
        PopupInfo nextPopupInfo = new PopupInfo()
        {
            okAction = delegate()
            {
                SendBuySkillcard(mallInfo);
            },
            popupType = PopupManager.POPUPTYPE.OKCANCEL,
            arg = new POPUP_common_popup_resize_yes_no.GACHA_INFO()
            {
                _probOpenID = gachaInfo.probOpenID,
                _type = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET,
                _id = gachaInfo.rewardItemInfoID[buyCount],
                _count = gachaInfo.rewardItemValue,
            },
            message = message
        };

        // Starting from 0 after a normal purchase, the first redraw raises the count to 1 and
        // shows a confirmation. The second redraw raises it to 2 and buys with no confirmation.
        if (_retryCount > 1)
        {
            SendBuySkillcard(mallInfo);
        }
        else if (popup == null)
        {
            PopupManager.ShowPopupEx(nextPopupInfo);
        }
        else
        {
            // Replaces the open result popup with the confirmation instead of stacking the two.
            PopupManager.CloseAndShowPopupEx(popup._PopupInfo, popup.gameObject, nextPopupInfo);
        }
    }

    private void OnButton_btn_show_ad(GameObject btnobj)
    {
        int skillCardCount = GameGlobal.Instance().Inventory._skillCardList.Count;
        int skillCardMax = GameGlobal.Instance().InventoryCount.max_skillcard;
        // The inventory counts as full at or above the maximum, so an ad draw is refused before
        // the ad availability check.
        if (skillCardCount >= skillCardMax)
        {
            string msg = StringManager.Instance().GetString("ERROR_Advertising");
            PopupManager.ShowToast(msg, POPUP_common_popup_resize_toast.TYPE.COMMON);
            return;
        }

        if (AdManager.Instance.CanFreeDraw(AdManager.ADTYPE.SKILLCARD) == false)
        {
            PopupManager.ShowToastID("ERROR_Advertising2");
            return;
        }            

        // The ad is shown only from the confirmation's OK action, and only when
        // CheckAdvertisingStatus returns true; otherwise the attempt is only logged.
        if (CheckAdvertisingStatus())
        {
            PopupManager.ShowPopupEx(new PopupInfo()
            {
                popupType = PopupManager.POPUPTYPE.OKCANCEL,
                alwaysOnTop = true,
                message = StringManager.Instance().GetString("Advertising_FreeSkill"),
                okAction = delegate()
                {
                    AdManager.Instance.ShowAd(AdManager.ADTYPE.SKILLCARD);
                }
            });
        }
        else
        {
            MLog.Log("[GUIGachaSkill::OnButton_btn_show_ad] advertising status false");
        }
    }

    void OnButton_btn_extend(GameObject btnobj)
    {
        // If the skill card inventory is already at its top extension level, only an error toast
        // is shown.
        if(SkillCard.IsMaxLevelInventory())
        {
            PopupManager.ShowToastID("GOODS_EXTEND_INVEN_ERROR1");
            return;
        }

        PopupManager.ShowPopupEx(new PopupInfo()
        {
            popupType = PopupManager.POPUPTYPE.EXTEND_INVENTORY,
            arg = POPUP_common_popup_extend_inventory.TYPE.SKILL
        });
    }

    protected override void OnButton_btn_back(GameObject go)
    {
        // The close event is logged before the base class handles the back button.
        WebNetworkMgr.instance.SendPostDradevoTrackerGameLog((long)UIDefine.GAME_LOG_CATEGORY_TYPE.SKILLCARD_GACHA_CLOSE, "none", -1, -1, "none");
        base.OnButton_btn_back(go);
    }
}
