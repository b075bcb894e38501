/*
 * Runs the powder mall popup, an eight-slot shop that spends mystic powder. Slot state comes from
 * GameGlobal's userPowderMallInfo and prices and rewards from DataManager tables. Unlocking a
 * slot, buying an item and refreshing the list each ask for confirmation and then send a network
 * request. The public ProcessBuySlot, ProcessBuyItem and Refresh methods redraw the view from the
 * current state. LateUpdate ticks the free-refresh countdown each frame, and _is_send_refersh
 * keeps the expiry popup from opening more than once until Refresh clears the flag.
 */
using GodLib;
using UnityEngine;

public class POPUP_powder_mall : POPUP_Base
{
    private UILabel _ui_powder_value;
    private UILabel _ui_free_refresh_time = null;
    private UILabel _ui_refresh_value = null;
    /// <summary>
    /// Set when the free-refresh popup is shown, from the countdown or from a buy click, and
    /// cleared by Initialize and Refresh. Without it the popup would reopen every frame while the
    /// remaining time stays at or below zero.
    /// </summary>
    private bool _is_send_refersh = false;
    /// <summary>
    /// Filled by name as SlotList/slot_0 to slot_7. Index i here is the same index used for
    /// powderMallInfo[i] and GetPowderMallSlotInfo(i).
    /// </summary>
    private GameObject[] _slot_list = new GameObject[8];

    public override void Initialize()
    {
        InitComponent();

        // The back key reaches the close handler by method name, and clicks on the back board go
        // to the same handler.
        BackButtonController.instance.AddComponentEvent(this, "OnButton_btn_close");
        _cbClickBackBoard = OnButton_btn_close;

        UpdatePowderValue();
        UpdateRefreshCost();

        // Must run after InitComponent, because it writes into the slot objects that InitComponent
        // found.
        InitSlotItems();

        _is_send_refersh = false;
    }

    private void InitComponent()
    {
        _ui_powder_value = util.GetComponent<UILabel>(this.gameObject, "powder_info/NEW/powder_count/Label");
        _ui_free_refresh_time = util.GetComponent<UILabel>(this.gameObject, "powder_info/NEW/free_refresh_time/Label");
        _ui_refresh_value = util.GetComponent<UILabel>(this.gameObject, "powder_info/NEW/btn_refresh/Cost");

        for (int i = 0; i < 8; i++)
        {
            _slot_list[i] = util.Find(this.gameObject, "SlotList/slot_" + i);
            // Both the open slot's buy button and the one under its lock node go to
            // OnButton_btn_buy, which chooses between unlocking and buying from the slot state.
            UIEventListener.Get(util.Find(_slot_list[i], "btn_buy")).onClick = this.OnButton_btn_buy;
            UIEventListener.Get(util.Find(_slot_list[i], "lock/btn_buy")).onClick = this.OnButton_btn_buy;
        }

        GameObject btn_close = util.Find(this.gameObject, "btn_close");
        UIEventListener.Get(btn_close).onClick = this.OnButton_btn_close;

        GameObject btn_refresh = util.Find(this.gameObject, "powder_info/NEW/btn_refresh");
        UIEventListener.Get(btn_refresh).onClick = this.OnButton_btn_refresh;
    }

    private void InitSlotItems()
    {
        // Loops over the server array's length. Entry i is paired with slot table row i and slot
        // object i.
        for (int i = 0; i < GameGlobal.Instance().userPowderMallInfo.powderMallInfo.Length; i++)
        {
            POWDER_MALL_INFO info = GameGlobal.Instance().userPowderMallInfo.powderMallInfo[i];
            POWDER_MALL_SLOT_INFO slot_info = DataManager.instance.GetPowderMallSlotInfo(i);

            POWDER_MALL_ITEM_INFO item_info = DataManager.instance.GetPowderMallItemInfo(info.probIndex, info.itemIndex);
            // A missing item row is logged with its prob and item indices, and that slot's display
            // is left as it was.
            if (item_info == null)
            {
                MLog.LogError(string.Format("[POPUP_powder_mall] InitSlotItems: {0} : {1}", info.probIndex, info.itemIndex));
                continue;
            }

            ITEM_powder_mall_slot_info slot = util.GetOrAddComponent<ITEM_powder_mall_slot_info>(_slot_list[i]);
            // InitComponent hands the slot its reward info and VIP flag before the Set calls that
            // follow.
            slot.InitComponent(item_info.rewardItemInfo, slot_info.vipSlogFlag);

            slot.SetName();
            slot.SetTexture();
            slot.SetCount();
            slot.SetSlotOpen(info.isOpen);

            slot.SetSoldOut(info.isSoldOut);

            // The slot cost is the price of unlocking the slot. The item cost is the price of the
            // item inside it.
            slot.SetSlotCost(slot_info.sellItemType, slot_info.sellItemValue);
            slot.SetItemCost(item_info.sellItemType, item_info.sellItemValue);
        }
    }

    /// <summary>
    /// Called with the server state after a slot purchase. If the slot is now open it shows a toast
    /// and redraws that slot. Otherwise it only logs.
    /// </summary>
    public void ProcessBuySlot(int slot_index)
    {
        POWDER_MALL_INFO info = GameGlobal.Instance().userPowderMallInfo.powderMallInfo[slot_index];

        MLog.Log("[ProcessBuySlot] open:" + info.isOpen + " sold: " + info.isSoldOut);

        if (info.isOpen == true)
        {
            PopupManager.ShowToastID("s2585");

            ITEM_powder_mall_slot_info slot = util.GetOrAddComponent<ITEM_powder_mall_slot_info>(_slot_list[slot_index]);
            slot.SetSlotOpen(true);
            slot.SetSoldOut(info.isSoldOut);
        }
        else
        {
            MLog.LogError("[POPUP_powder_mall] BuySlot error");
        }
    }

    private void UpdatePowderValue()
    {
        // With the "N0" format and the culture from ResourceManager the number gets group
        // separators and no decimals, for example 12345 becomes "12,345" under a comma-grouping
        // culture.
        _ui_powder_value.text = GameGlobal.Instance().WalletInfo.mystic_powder_value.ToString("N0", ResourceManager.GetCultureInfo());
    }

    /// <summary>
    /// Redraws the powder balance first, because the purchase spent powder. It then shows the
    /// bought item's name through the POWDERMALL_BUY_RESULT format and marks the slot sold out or
    /// not from the current info.
    /// </summary>
    public void ProcessBuyItem(int slot_index)
    {
        UpdatePowderValue();

        POWDER_MALL_INFO info = GameGlobal.Instance().userPowderMallInfo.powderMallInfo[slot_index];
        POWDER_MALL_ITEM_INFO item_info = DataManager.instance.GetPowderMallItemInfo(info.probIndex, info.itemIndex);
        ITEM_powder_mall_slot_info slot = util.GetOrAddComponent<ITEM_powder_mall_slot_info>(_slot_list[slot_index]);

        string item_name = StringManager.Instance().GetItemTypeString(
                                                    (Define.ITEM_TYPE)item_info.rewardItemInfo.reward_ItemType, 
                                                    item_info.rewardItemInfo.reward_iteminfoID
                                                    );

        string toast_str = string.Format(StringManager.Instance().GetString("POWDERMALL_BUY_RESULT"), item_name);
        PopupManager.ShowToast(toast_str, POPUP_common_popup_resize_toast.TYPE.COMMON);

        slot.SetSoldOut(info.isSoldOut);
    }

    public void Refresh()
    {
        // Clearing the flag first lets the next expiry of the new limit_time open the free-refresh
        // popup again.
        _is_send_refersh = false;
        UpdateRefreshCost();
        UpdateFreeRefreshTime();
        RefreshItems();
    }

    private void UpdateRefreshCost()
    {
        // The price row is looked up by refreshCount, so the cost shown can change after each
        // refresh.
        var info = DataManager.instance.GetPowderMallRefreshInfo(GameGlobal.Instance().userPowderMallInfo.refreshCount);
        _ui_refresh_value.text = StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.itemType, info.itemValue);
    }

    private void UpdateFreeRefreshTime()
    {
        // Remaining time is limit_time minus the current UTC time. For example, with limit 1000
        // and now 940 it shows 60 formatted as H:M:S. With now 1010 the result is -10, which is
        // clamped to 0 and shown in red.
        long remain_time = GameGlobal.Instance().userPowderMallInfo.limit_time - TimeManager.GetCurrntUTCTime();
        if(remain_time <= 0)
        {
            remain_time = 0;
            // [FF0000]...[-] is NGUI color markup that turns the text red.
            _ui_free_refresh_time.text = string.Format("[FF0000]{0}[-]", StringManager.Instance().TimeToStrHMS(remain_time));

            if (_is_send_refersh == false)
            {
                _is_send_refersh = true;
                ShowFreeRefreshPopup();
            }
        }
        else
        {
            _ui_free_refresh_time.text = StringManager.Instance().TimeToStrHMS(remain_time);
        }
    }

    /// <summary>
    /// An OK-only popup. Confirming sends the refresh request with true, while the paid refresh
    /// button sends false.
    /// </summary>
    private void ShowFreeRefreshPopup()
    {
        PopupInfo info = new PopupInfo();
        info.popupType = PopupManager.POPUPTYPE.OK;
        info.message = StringManager.Instance().GetString("Item_List_Refresh");
        info.okAction = () =>
        {
            NetworkProcess.Instance().Send_CG_REFRESH_POWDER_MALL(true);
            return;
        };
        PopupManager.ShowPopupEx(info);
    }

    /// <summary>
    /// Redraws every slot from the current server state, in the same order of steps as
    /// InitSlotItems.
    /// </summary>
    private void RefreshItems()
    {
        for (int i = 0; i < GameGlobal.Instance().userPowderMallInfo.powderMallInfo.Length; i++)
        {
            POWDER_MALL_INFO info = GameGlobal.Instance().userPowderMallInfo.powderMallInfo[i];
            POWDER_MALL_ITEM_INFO item_info = DataManager.instance.GetPowderMallItemInfo(info.probIndex, info.itemIndex);
            POWDER_MALL_SLOT_INFO slot_info = DataManager.instance.GetPowderMallSlotInfo(i);
            ITEM_powder_mall_slot_info slot = util.GetOrAddComponent<ITEM_powder_mall_slot_info>(_slot_list[i]);
            slot.InitComponent(item_info.rewardItemInfo, slot_info.vipSlogFlag);

            slot.SetName();
            slot.SetTexture();
            slot.SetCount();
            slot.SetSlotOpen(info.isOpen);

            slot.SetSoldOut(info.isSoldOut);
            slot.SetItemCost(item_info.sellItemType, item_info.sellItemValue);
            slot.SetSlotCost(slot_info.sellItemType, slot_info.sellItemValue);
        }
    }

    private void OnButton_btn_close(GameObject btnobj)
    {
        PopupManager.ClosePopupEx(_PopupInfo, gameObject);
    }

    private void OnButton_btn_refresh(GameObject btn_obj)
    {
        // Uses the same refreshCount lookup as UpdateRefreshCost, so the price in the confirmation
        // matches the label.
        var info = DataManager.instance.GetPowderMallRefreshInfo(GameGlobal.Instance().userPowderMallInfo.refreshCount);

        // If CheckWallet fails, the method returns without showing a confirmation.
        if (util.CheckWallet((Define.ITEM_TYPE)info.itemType, info.itemValue) == false)
            return;

        string refresh_str = string.Format(StringManager.Instance().GetString("POWDERMALL_REFRESH"), StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)info.itemType), StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)info.itemType, info.itemValue));

        PopupInfo popup_info = new PopupInfo();
        popup_info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
        popup_info.message = StringManager.Instance().GetString(refresh_str);
        popup_info.okAction = () =>
        {
            NetworkProcess.Instance().Send_CG_REFRESH_POWDER_MALL(false);
            return;
        };
        PopupManager.ShowPopupEx(popup_info);
    }

    /// <summary>
    /// Runs every frame while the popup is active. The countdown shown, and the free-refresh popup
    /// on expiry, come from this call.
    /// </summary>
    void LateUpdate()
    {
        UpdateFreeRefreshTime();
    }

    private void OnButton_btn_buy(GameObject btn_obj)
    {
        // Refresh popup
        long free_refresh_time = GameGlobal.Instance().userPowderMallInfo.limit_time - TimeManager.GetCurrntUTCTime();
        // Once free refresh time has run out and no refresh popup has been shown yet, a buy click
        // opens the refresh popup instead of buying.
        if (free_refresh_time <= 0 && _is_send_refersh == false)
        {
            _is_send_refersh = true;
            ShowFreeRefreshPopup();
            return;
        }

        Transform parent = btn_obj.transform;
        // Walks up to the slot node. For slot_3/lock/btn_buy the grandparent is slot_3. For
        // slot_3/btn_buy the parent is slot_3.
        if (parent.parent.name.Contains("lock"))
        {
            parent = parent.parent.parent;
        }
        else if (parent.parent.name.Contains("slot"))
        {
            parent = parent.parent;
        }

        if (parent.name.Contains("slot"))
        {
            // The index is the text after the first underscore: "slot_3" gives "3", which becomes
            // 3. int.Parse throws if that text is not a number.
            string index_str = parent.name.Substring(parent.name.IndexOf('_') + 1);
            int slot_index = int.Parse(index_str);

            BuyItem(slot_index);
        }
    }

    /// <summary>
    /// A locked slot leads to an unlock confirmation. An open slot leads to an item purchase,
    /// unless the item is sold out.
    /// </summary>
    private void BuyItem(int slot_index)
    {
        POWDER_MALL_INFO info = GameGlobal.Instance().userPowderMallInfo.powderMallInfo[slot_index];

        if (info.isOpen == false)
        {
            POWDER_MALL_SLOT_INFO slot_info = DataManager.instance.GetPowderMallSlotInfo(slot_index);
            if (util.CheckWallet((Define.ITEM_TYPE)slot_info.sellItemType, slot_info.sellItemValue, this) == false)
                return;

            string slot_str = string.Format(StringManager.Instance().GetString("POWDERMALL_BUY_SLOT"),
                                            StringManager.Instance().GetItemTypeString((Define.ITEM_TYPE)slot_info.sellItemType), 
                                            StringManager.Instance().GetCountStringFromItemType((Define.ITEM_TYPE)slot_info.sellItemType, slot_info.sellItemValue));

            PopupInfo popup_info = new PopupInfo();
            popup_info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
            popup_info.message = StringManager.Instance().GetString(slot_str);
            popup_info.okAction = () =>
            {
                // Sends the table's slotIndex, not the UI index directly.
                NetworkProcess.Instance().Send_CG_BUY_SLOT_POWDER_MALL(slot_info.slotIndex);
                return;
            };
            PopupManager.ShowPopupEx(popup_info);
        }
        else
        {
            if (info.isSoldOut == true) 
                return;

            POWDER_MALL_ITEM_INFO item_info = DataManager.instance.GetPowderMallItemInfo(info.probIndex, info.itemIndex);

            // Balance 50 against price 80 opens the shortage popup. The <= 0 test also catches a
            // zero balance when the price is 0.
            if (GameGlobal.Instance().WalletInfo.mystic_powder_value <= 0 || GameGlobal.Instance().WalletInfo.mystic_powder_value < item_info.sellItemValue)
            {
                PopupInfo lack_popup_info = new PopupInfo();
                lack_popup_info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
                lack_popup_info.message = StringManager.Instance().GetString("s2586");
                lack_popup_info.okAction = () =>
                {
                    // Confirming the shortage closes this mall and opens the dice dust gacha popup
                    // in its place.
                    PopupManager.ClosePopupEx(_PopupInfo, gameObject);
                    PopupManager.ShowWaitPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DICE_DUST_GACHA, isLock = true });
                };
                PopupManager.ShowPopupEx(lack_popup_info);
                return;
            }

            string item_name = StringManager.Instance().GetItemTypeString(
                (Define.ITEM_TYPE)item_info.rewardItemInfo.reward_ItemType,
                item_info.rewardItemInfo.reward_iteminfoID
            );


            // A character ticket is named after its character, but only when the ticket map has an
            // entry with a positive itemCharacterID. Otherwise the generic item name stays.
            if (item_info.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
            {
                if (DataManager.instance._itemCharacterTicketMap.ContainsKey(item_info.rewardItemInfo.reward_iteminfoID) &&
                    0 < DataManager.instance._itemCharacterTicketMap[item_info.rewardItemInfo.reward_iteminfoID].itemCharacterID)
                {
                    ITEM_CHARACTER_TICKET itemCharacterTicket = DataManager.instance._itemCharacterTicketMap[item_info.rewardItemInfo.reward_iteminfoID];
                    ITEM_CHARACTER itemCharacter;

                    DataManager.instance.GetItemInfo(itemCharacterTicket.itemCharacterID, out itemCharacter);

                    item_name = StringManager.Instance().GetString(itemCharacter.nameIndex);
                }
            }
            else if(item_info.rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD)
            {
                ITEM_SKILLCARD itemSkill;
                DataManager.instance.GetItemInfo(item_info.rewardItemInfo.reward_iteminfoID, out itemSkill);
                item_name = StringManager.Instance().GetString(itemSkill.nameStrID);
            }
                
            string item_str = string.Format(StringManager.Instance().GetString("POWDERMALL_BUY"), item_name);

            PopupInfo popup_info = new PopupInfo();
            popup_info.popupType = PopupManager.POPUPTYPE.OKCANCEL;
            popup_info.message = StringManager.Instance().GetString(item_str);
            popup_info.okAction = () =>
            {
                // The slot row is read when the player confirms. The prob and item indices come
                // from the info captured when the popup was built.
                POWDER_MALL_SLOT_INFO slot_info = DataManager.instance.GetPowderMallSlotInfo(slot_index);
                NetworkProcess.Instance().Send_CG_BUY_ITEM_POWDER_MALL(slot_info.slotIndex, info.probIndex, info.itemIndex);
                return;
            };
            PopupManager.ShowPopupEx(popup_info);
        }
    }
}
