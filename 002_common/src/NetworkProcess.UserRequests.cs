/*
 * Applies server pushes for privilege, charge, wallet, mission and equipment data to the shared
 * GameGlobal state, then refreshes whichever popups or HUD elements are open. It also builds and
 * posts client-to-server request packets through NetworkManager.Instance.Post_Send, plus two web
 * requests whose callbacks write their results back into GameGlobal. Most list requests send a
 * lastSeq read from the local inventory, so they depend on what earlier responses have already
 * stored. Several senders return false without sending when a precondition fails; the rest always
 * return true once the packet is posted.
 */
using System.Linq;

public partial class NetworkProcess
{
     /// <summary>
     /// Replaces the stored privilege info and recomputes the VIP info from vip_exp. The grade is
     /// read before the overwrite so the two can be compared: only a rise (for example grade 3
     /// becoming 4) sends Send_CH_USER_INFO_CHANGED. An equal or lower grade sends nothing.
     /// </summary>
     public void ReceivePrivileage(USER_PRIVILEGE_INFO userPrivilegeInfo)
    {
        int oldLV = GameGlobal.Instance().curUserVipInfo.grade;

        GameGlobal.Instance().privileageInfo = userPrivilegeInfo;
        GameGlobal.Instance().curUserVipInfo = DataManager.instance.ExpToVipInfo(userPrivilegeInfo.vip_exp);

        if (GameGlobal.Instance().curUserVipInfo.grade > oldLV)
        {
            NetworkProcess.Instance().Send_CH_USER_INFO_CHANGED();
        }
    }

    public void ReceiveUserChargeInfo(USER_CHARGE_INFO userChargeInfo)
    {
        GameGlobal.Instance().userChargeInfo = userChargeInfo;
    }

    /// <summary>
    /// Refreshes completed-item state only while the guide mission popup or the mission popup is
    /// open; the guide popup is checked first. With neither open, this does nothing.
    /// </summary>
    public void ReceiveMail()
    {
        if (null != PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUIDE_MISSION))
        {
            GameGlobal.Instance()._completeItemManager.RefreshAll();
        }
        else if (null != PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MISSION))
        {
            GameGlobal.Instance()._completeItemManager.RefreshAll();
        }
    }

    /// <summary>
    /// Copies each currency field from the server wallet into the existing WalletInfo object rather
    /// than replacing the object. A null argument is logged and ignored, so nothing changes.
    /// </summary>
    public void ReceiveWallet(WALLET_INFO getWallet)
    {
        if (getWallet == null)
        {
            GodLib.MLog.LogError("getWallet == null");
            return;
        }

        // Captured before any field below is overwritten, so the luxury toast and the mailbox
        // popup can compare pre-update values with the new ones. PrevWalletInfo is a separate
        // capture kept on GameGlobal.
        WALLET_INFO oldWallet = GameGlobal.Instance().WalletInfo.ShallowCopy();

        GameGlobal.Instance().PrevWalletInfo = GameGlobal.Instance().WalletInfo.ShallowCopy();

        GameGlobal.Instance().WalletInfo.cash_p_value   = getWallet.cash_p_value;
        GameGlobal.Instance().WalletInfo.cash_value     = getWallet.cash_value;
        GameGlobal.Instance().WalletInfo.dust_value     = getWallet.dust_value;
        GameGlobal.Instance().WalletInfo.gold_value     = getWallet.gold_value;

        // This must run before joy_value is assigned, because the logged difference is new minus
        // stored. For example, stored 100 and received 130 logs 30; after the assignment it would
        // log 0.
        GodLib.MLog.Log("get joy point : " + (getWallet.joy_value - GameGlobal.Instance().WalletInfo.joy_value));

        GameGlobal.Instance().WalletInfo.joy_value      = getWallet.joy_value;
        GameGlobal.Instance().WalletInfo.social_value   = getWallet.social_value;
        GameGlobal.Instance().WalletInfo.mileage_value  = getWallet.mileage_value;

        GodLib.MLog.Log("MileagePoint old:" + oldWallet.mileage_value + ", updated:" + GameGlobal.Instance().WalletInfo.mileage_value);
        GameGlobal.Instance().WalletInfo.mystic_powder_value = getWallet.mystic_powder_value;
        GameGlobal.Instance().WalletInfo.topaz_vlaue = getWallet.topaz_vlaue;
        GameGlobal.Instance().WalletInfo.skillmix_mileage_value = getWallet.skillmix_mileage_value;

        // The base HUD is not refreshed during the in-game scene.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
        {
            GUIManager.Instance.UpdateBaseHud();
        }

        POPUP_common_popup_community Popup_community = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community);
        if (Popup_community != null)
        {
            Popup_community.Refresh();
        }

        // The mileage toast is suppressed in the skill and dice scenes. Elsewhere OpenToastLuxury
        // decides from the old mileage whether to show it.
        if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SKILL &&
            GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_DICE)
        {
            OpenToastLuxury(oldWallet);
        }

		// // 메일 우편 팝업 갱신
		POPUP_common_popup_mailbox mailBoxPopup = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox);
        if (mailBoxPopup != null)
        {
            // The mailbox receives the pre-update wallet so it can work out what the mail payout
            // changed.
            mailBoxPopup.OnMailItemWalletReceive( oldWallet );
        }
    }

    private void ReceiveUserPowderMallInfo(USER_POWDER_MALL_INFO userPowderMallInfo)
    {
        GameGlobal.Instance().userPowderMallInfo = userPowderMallInfo;
    }
    
    /// <summary>
    /// Entries with mission_seq zero or negative are skipped. Every other entry is added, or
    /// replaces the one already held by the mission manager.
    /// </summary>
    private void ReceiveUserMissionInfo(USER_MISSION_INFO[] infoArray)
    {
        foreach ( USER_MISSION_INFO info in infoArray )
        {
            if ( info.mission_seq <= 0 )
                continue;

            GameGlobal.Instance()._missionManager.AddOrUpdateUserMissionInfo( info );
        }
    }

    /// <summary>
    /// Replaces an equipped goods entry in place at the index whose seq matches. A null argument or
    /// an unmatched seq changes nothing; the item is never appended.
    /// </summary>
    void UpdateEquipInfo(USER_ITEM_GOODS userItemGoods)
    {
        if (userItemGoods == null)
        {
            return;
        }

        int idx = GameGlobal.Instance().EquipInfo.goodsList.goodsList.FindIndex(x => x.seq == userItemGoods.seq);
        if (idx != -1)
        {
            GameGlobal.Instance().EquipInfo.goodsList.goodsList[idx] = userItemGoods.ShallowCopy();
        }
    }

    /// <summary>
    /// Updates the equipped dice only when its seq matches the incoming one; otherwise the equipped
    /// dice stays as it is.
    /// </summary>
    void UpdateEquipInfo(USER_ITEM_DICE userItemDice)
    {
        if (userItemDice == null)
        {
            return;
        }

        if (GameGlobal.Instance().EquipInfo.dice.seq == userItemDice.seq)
        {
            GameGlobal.Instance().EquipInfo.dice = userItemDice.ShallowCopy();
        }
    }

    /// <summary>
    /// Updates the equipped character only when its seq matches the incoming one; a null argument
    /// or a different seq leaves it unchanged.
    /// </summary>
    void UpdateEquipInfo(USER_ITEM_CHARACTER userItemCharacter)
    {
        if (userItemCharacter == null)
        {
            return;
        }

        if (GameGlobal.Instance().EquipInfo.character.seq == userItemCharacter.seq)
        {
            GameGlobal.Instance().EquipInfo.character = userItemCharacter.ShallowCopy();
        }
    }

    /// <summary>
    /// Expects WalletInfo to be updated already, as ReceiveWallet does before calling it. If
    /// mileage did not change, no toast appears.
    /// </summary>
    private void OpenToastLuxury(WALLET_INFO oldWalletInfo)
    {
        if (oldWalletInfo.mileage_value == GameGlobal.Instance().WalletInfo.mileage_value)
            return;

        // An open toast is refreshed to the new mileage and is not reopened. Otherwise a new toast
        // animates from the old value to the new one and closes itself after the autoCloseTime of
        // 3.5.
        POPUP_common_toast_luxury toast = GUIManager.Instance.GetPopupRoot<POPUP_common_toast_luxury>();
        if (toast != null)
        {
            toast.Refresh(GameGlobal.Instance().WalletInfo.mileage_value);
        }
        else
        {
            POPUP_common_toast_luxury.InitialData initData = new POPUP_common_toast_luxury.InitialData();
            initData.autoCloseTime = 3.5f;
            initData.fromMileageValue = oldWalletInfo.mileage_value;
            initData.toMileageValue = GameGlobal.Instance().WalletInfo.mileage_value;
            PopupManager.ShowToastLuxury(initData);
        }
    }
    
    /// <summary>
    /// Refreshes mall popups after a purchase. The gacha popup is refreshed only while the luxury
    /// shop is open, so a gacha popup without the shop is not updated.
    /// </summary>
    private void ProcessMallData(int productID, int mileageRewardID = 0)
    {
        POPUP_lobby_popup_joymall joymall = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.JOYMALL) as POPUP_lobby_popup_joymall);
        if (joymall != null)
        {
            joymall.SetUserInfo();
        }

        POPUP_skillcard_popup_luxury luxuryShop = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP) as POPUP_skillcard_popup_luxury);
        if (luxuryShop != null)
        {
            luxuryShop.Refresh();
            POPUP_popup_luxury_gacha gachaPopup = (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_GACHA) as POPUP_popup_luxury_gacha);
            if (gachaPopup != null)
                gachaPopup.Refresh(productID, mileageRewardID);
        }
    }

    /// <summary>
    /// Looks up bonus rewards in a nested map: first by platform key 0, then by the product ID
    /// stored in _productID_For_productWithReward. Returns silently if any level is missing.
    /// </summary>
    private void ShowToastBuyProductWithReward()
    {
        int platformType = 0;
        var productRewardList = GameGlobal.Instance().AllMall.GetBonusInfoList(_prodcutWithRewardType);
        if ( productRewardList == null || productRewardList.ContainsKey(platformType) == false || productRewardList[platformType].ContainsKey(_productID_For_productWithReward) == false )
            return;

        PRODUCT_BONUS_INFO productBonusInfo = productRewardList[platformType][_productID_For_productWithReward].FirstOrDefault();
        // Reads at most three bonus slots and stops at the first one whose item type equals
        // ITEM_TYPE_BEGIN. For example, two real rewards followed by ITEM_TYPE_BEGIN queue exactly
        // two toasts, each shown for 2.
        for (int i = 0 ; i < 3 ; ++i)
        {
            REWARD_ITEM_INFO rewardItemInfo = productBonusInfo.bonusReward[i];
            if (rewardItemInfo.reward_ItemType == (int)Define.ITEM_TYPE.ITEM_TYPE_BEGIN)
                break;

            string itemCountString = StringManager.Instance().GetItemCountString(rewardItemInfo, true);
            string toastMsg = string.Format(StringManager.Instance().GetString("MISSION_BUY_PRODUCT_WITH_REWARD_TOAST_MSG"), itemCountString, string.Empty, string.Empty);
            PopupManager.ShowToastQueue(toastMsg, 2f);
        }        
    }

    /// <summary>
    /// Returns false without sending when the server is not connected. Otherwise it posts the ping
    /// and then records the delayed ping-pong on GameGlobal.
    /// </summary>
    public bool Send_CG_DELAYED_PINGPONG()
    {
        if (!NetworkManager.Instance.IsServerConnected())
        {
            return false;
        }

        P_CG_DELAYED_PINGPONG sendData = new P_CG_DELAYED_PINGPONG();

        NetworkManager.Instance.Post_Send(sendData);
        GameGlobal.Instance().SetDelayedPingPong();
        return true;
    }

    /// <summary>
    /// Builds the login packet from the account seq, checksum and device or environment data, each
    /// copied as bytes into a fixed-size packet field.
    /// </summary>
    public bool Send_CG_LOGIN()
    {
        P_CG_LOGIN sendData = new P_CG_LOGIN();

        sendData.accountSeq = GameGlobal.Instance()._account_Seq;
        sendData.checkSum = GameGlobal.Instance()._checkSum;
        sendData.IAPType = (int)Welmeza.DradevoInfoSettings.DRADEVO_CLIENT_SDK_MARKET;

        string profileUrl = DradevoController.instance.GetProfileImage();
        byte[] ProfileUrl = Utility.StringToByte(profileUrl);
        // A profile URL longer than 512 bytes is logged and not copied at all, so picURL is left
        // as it is rather than truncated.
        if (ProfileUrl.Length > 512)
        {
            GodLib.MLog.LogCritical(string.Format("Too long pic url length:{0}, accout_seq:{1}", ProfileUrl.Length, GameGlobal.Instance()._account_Seq));
        }
        else
        {
            System.Buffer.BlockCopy(ProfileUrl, 0, sendData.picURL, 0, ProfileUrl.Length);
        }        

        byte[] MCC = Utility.StringToByte(DradevoController.instance.GetMCC());
        System.Buffer.BlockCopy(MCC, 0, sendData.env.mcc, 0, MCC.Length);

        sendData.env.platform = (int)E_PLATFORM.PC;
        sendData.env.os = (int)E_OS.ANDROID;
        sendData.env.deviceName = 1;				// 디바이스명
        
        byte[] BUILD_VERSION = Utility.StringToByte(BuildSetting.MajorVersion + "." + BuildSetting.MinorVersion);
        // The copy length is the smaller of the source and the field length, so an over-long
        // string is cut off. For example, 20 bytes into a 16-byte field copies 16.
        System.Buffer.BlockCopy(BUILD_VERSION, 0, sendData.env.build_version, 0, (BUILD_VERSION.Length > sendData.env.build_version.Length ? sendData.env.build_version.Length : BUILD_VERSION.Length));

        sendData.env.marketID = (int)Welmeza.DradevoInfoSettings.DradevoTrackerMarket;     //마켓아이디

        // A null tracker value is sent as the literal text "null", so the field always carries
        // some bytes. The same clamped copy follows, as for the fields after it.
        byte[] TRACKING_ID = Utility.StringToByte(AppsFlyer.getAppsFlyerId() == null ? "null" : AppsFlyer.getAppsFlyerId());
        System.Buffer.BlockCopy(TRACKING_ID, 0, sendData.env.dradevoTrackerID, 0, TRACKING_ID.Length > sendData.env.dradevoTrackerID.Length ? sendData.env.dradevoTrackerID.Length : TRACKING_ID.Length);

        byte[] ADID = Utility.StringToByte(DradevoTracker.GetDeviceADID() == null ? "null" : DradevoTracker.GetDeviceADID());
        System.Buffer.BlockCopy(ADID, 0, sendData.env.dradevoTrackerADID, 0, ADID.Length > sendData.env.dradevoTrackerADID.Length ? sendData.env.dradevoTrackerADID.Length : ADID.Length);

        byte[] DEVICE_MODEL = Utility.StringToByte(DradevoTracker.GetDeviceModel() == null ? "null" : DradevoTracker.GetDeviceModel());
        System.Buffer.BlockCopy(DEVICE_MODEL, 0, sendData.env.deviceModel, 0, DEVICE_MODEL.Length > sendData.env.deviceModel.Length ? sendData.env.deviceModel.Length : DEVICE_MODEL.Length);

        byte[] OS_VERSION = Utility.StringToByte(DradevoTracker.GetDeviceOsVersion());
        System.Buffer.BlockCopy(OS_VERSION, 0, sendData.env.os_version, 0, OS_VERSION.Length > sendData.env.os_version.Length ? sendData.env.os_version.Length : OS_VERSION.Length);

        byte[] UDID = Utility.StringToByte(DradevoTracker.GetDeviceUDID());
        System.Buffer.BlockCopy(UDID, 0, sendData.env.udid, 0, UDID.Length > sendData.env.udid.Length ? sendData.env.udid.Length : UDID.Length);

        sendData.env.langType = (int)ResourceManager.LangType;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }
    
    /// <summary>
    /// Returns false and sends nothing when selectChar maps to no create-scene character. Otherwise
    /// the character's item ID, sex, checksum and nickname bytes go out.
    /// </summary>
    public bool Send_CG_CREATE_USER(string name, int selectChar, int sex = 0)
    {
        P_CG_CREATE_USER sendData = new P_CG_CREATE_USER();

        CREATE_SCENE_CHRACTER_INFO infoCharacter = DataManager.instance.GetCreateSceneCharacter(selectChar);
        if ( infoCharacter == null )
            return false;

        sendData.itemInfoID_Char = infoCharacter.itemInfoID_Char;

        sendData.sex = sex;
        sendData.checkSum = GameGlobal.Instance()._checkSum;

        byte[] uName = Utility.StringToByte(name);
        System.Buffer.BlockCopy(uName, 0, sendData.nickName, 0, uName.Length);

        GodLib.MLog.Log("Send_CG_CREATE_USER : " + name + " : " + selectChar+ " : " + sex);

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_CONTINUE_INGAME()
    {
        P_CG_CONTINUE_INGAME sendData = new P_CG_CONTINUE_INGAME();

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_SERVER_TIME()
    {
        P_CG_SERVER_TIME sendData = new P_CG_SERVER_TIME();

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// lastSeq is the seq of the final character in the dictionary's enumeration order, or 0 when
    /// the inventory is empty. The other list requests below use the same lastSeq pattern on their
    /// own collections.
    /// </summary>
    public bool Send_CG_USER_ITEM_CHARACTER_LIST()
    {
        P_CG_USER_ITEM_CHARACTER_LIST sendData = new P_CG_USER_ITEM_CHARACTER_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._characterList.Values.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }
    
    public bool Send_CG_USER_ITEM_HIDDEN_CARD_LIST()
    {
        P_CG_USER_ITEM_HIDDEN_CARD_LIST sendData = new P_CG_USER_ITEM_HIDDEN_CARD_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._hiddenCardList.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_TITLE_LIST()
    {
        P_CG_USER_TITLE_LIST sendData = new P_CG_USER_TITLE_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._titleList.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_ITEM_DICE_LIST()
    {
        P_CG_USER_ITEM_DICE_LIST sendData = new P_CG_USER_ITEM_DICE_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._diceList.Values.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_ITEM_GOODS_LIST()
    {
        P_CG_USER_ITEM_GOODS_LIST sendData = new P_CG_USER_ITEM_GOODS_LIST();

        // Goods entries expose _seq rather than seq. As elsewhere, an empty list yields a lastSeq
        // of 0.
        long lastSeq = GameGlobal.Instance().Inventory._lstGoods.Select(x => x._seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_EQUIP_USER_GOODS(long[] userItemSeq)
    {
        P_CG_EQUIP_USER_GOODS sendData = new P_CG_EQUIP_USER_GOODS();
        sendData.userItemSeq = userItemSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_ENCHANT_GOODS(long userItemSeq, long[] seq_list)
    {
        P_CG_ENCHANT_GOODS sendData = new P_CG_ENCHANT_GOODS();
        sendData.userItemSeq = userItemSeq;
		sendData.seq_list = seq_list;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// userItemSeq_fixed defaults to -1 when the caller passes no fixed item.
    /// </summary>
    public bool Send_CG_SMELT_GOODS(long userItemSeq, long userItemSeq_fixed = -1)
    {
        P_CG_SMELT_GOODS sendData = new P_CG_SMELT_GOODS();
        sendData.userItemSeq = userItemSeq;
        sendData.userItemSeq_fixed = userItemSeq_fixed;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }
    
    public bool Send_CG_BUY_GOODS_INVENTORY(int maxInventory)
    {
        P_CG_BUY_GOODS_INVENTORY sendData = new P_CG_BUY_GOODS_INVENTORY();
        sendData.max_inventory = maxInventory;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_BUY_CHARACTER_INVENTORY(int maxInventory)
    {
        P_CG_BUY_CHARACTER_INVENTORY sendData = new P_CG_BUY_CHARACTER_INVENTORY();
        sendData.max_inventory = maxInventory;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_BUY_SKILLCARD_INVENTORY(int maxInventory)
    {
        P_CG_BUY_SKILLCARD_INVENTORY sendData = new P_CG_BUY_SKILLCARD_INVENTORY();
        sendData.max_inventory = maxInventory;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_ITEM_SKILLCARD_LIST()
    {
        P_CG_USER_ITEM_SKILLCARD_LIST sendData = new P_CG_USER_ITEM_SKILLCARD_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._skillCardList.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }
    
    public bool Send_CG_USER_ITEM_OTHER_LIST()
    {
        P_CG_USER_ITEM_OTHER_LIST sendData = new P_CG_USER_ITEM_OTHER_LIST();

        long lastSeq = GameGlobal.Instance().Inventory._otherItemList.Values.Select(x => x.seq).LastOrDefault();
        sendData.lastSeq = lastSeq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_ACCOUNT_WITHDRAWAL()
    {
        P_CG_ACCOUNT_WITHDRAWAL sendData = new P_CG_ACCOUNT_WITHDRAWAL();

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    #region Web Part
    /// <summary>
    /// Sends the request asynchronously. On success the callback stores the total billing amount
    /// and the last billing date on GameGlobal; on failure nothing is changed.
    /// </summary>
    public void SendGetWebUserBillingInfo()
    {
        WebNetworkMgr.instance.SendGetUserBillingInfo((p) =>
        {
            if (!p._Success)
                return;

            ObveVik.Packet.PacketReceiveGetUserBillingInfo re = p._ReceivePacket as ObveVik.Packet.PacketReceiveGetUserBillingInfo;
            GameGlobal.Instance()._total_billing_value = re.total_amount;
            GameGlobal.Instance()._last_billing_date = re.last_date;

            GodLib.MLog.Log("[SendGetWebUserBillingInfo] total_billing_value(" + GameGlobal.Instance()._total_billing_value + ") last_billing_date(" + GameGlobal.Instance()._last_billing_date + ")");
        });
    }

    /// <summary>
    /// On success the monthly package list is cleared first and then refilled from the response in
    /// order, so it ends up matching the server list. On failure the existing packages are kept.
    /// </summary>
    public void SendGetWebDataMonthlyLimitedPackage()
    {
        WebNetworkMgr.instance.SendGetWebDataMonthlyLimitedPackage((p) =>
        {
            if (!p._Success)
                return;

            ObveVik.Packet.PacketReceiveGetWebDataMonthlyLimitedPackage re = p._ReceivePacket as ObveVik.Packet.PacketReceiveGetWebDataMonthlyLimitedPackage;

            AllMall allMall = GameGlobal.Instance().AllMall;
            allMall.PackageClear();

            for (int i = 0; i < re.packageList.Count; ++i)
            {
                MONTHLY_LIMITED_PACKAGE pInfo = new MONTHLY_LIMITED_PACKAGE();
                pInfo = re.packageList[i];
                allMall.AddPackageItem(pInfo);
            }
        });
    }
    #endregion

    public bool Send_CG_USER_MALL_INFO_LIST()
    {
        P_CG_USER_MALL_INFO_LIST sendData = new P_CG_USER_MALL_INFO_LIST();
        sendData.lastSeq = 0;

        var userMallInfoList = GameGlobal.Instance().AllMall._lstUserMallInfo;
        // Sorts the shared mall-info list in place by ascending seq, so the last element has the
        // highest seq. The list stays sorted afterwards. For example, seqs 7, 3, 9 become 3, 7, 9
        // and lastSeq is 9; an empty list keeps lastSeq 0.
        userMallInfoList.Sort((USER_MALL_INFO lhs, USER_MALL_INFO rhs) => { return lhs.seq.CompareTo(rhs.seq); });
        if (0 < userMallInfoList.Count)
            sendData.lastSeq = userMallInfoList[userMallInfoList.Count - 1].seq;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_MAIL_LIST()
    {
        // In the lobby, while the mailbox popup is running a receive-all (its state is not NONE),
        // the request is refused with false so the list is not reloaded mid-operation.
        if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
        {
            var mailPopup = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_mailbox>();
            if (mailPopup != null && mailPopup._allReceiveState != POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE)
                return false;
        }

        P_CG_USER_MAIL_LIST sendData = new P_CG_USER_MAIL_LIST();
        sendData.lastSeq = GameGlobal.Instance().Inventory.GetMaliLastSeq();

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_RECIVE_MAIL(USER_MAIL_INFO mailInfo)
    {
        P_CG_RECEIVE_MAIL sendData = new P_CG_RECEIVE_MAIL();
        sendData.userMailInfo = mailInfo;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// Uses the same packet type as Send_CG_RECIVE_MAIL and adds the chosen option indices.
    /// selectIndex must hold at least five entries, since exactly five are copied.
    /// </summary>
    public bool Send_CG_RECIVE_MAIL_SELECTION(USER_MAIL_INFO mailInfo, int[] selectIndex)
    {
        P_CG_RECEIVE_MAIL sendData = new P_CG_RECEIVE_MAIL();
        sendData.userMailInfo = mailInfo;

        for ( int i = 0; i < 5; ++i )
        {
            sendData.selectIndex[i] = selectIndex[i];
        }

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_RECIVE_MAIL_SPOINT(USER_MAIL_SPOINT_INFO mailSpointInfo)
    {
        P_CG_RECEIVE_MAIL_SPOINT sendData = new P_CG_RECEIVE_MAIL_SPOINT();
        sendData.userMailSpointInfo = mailSpointInfo;

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    public bool Send_CG_USER_POPUPSTORE_LIST()
    {
        P_CG_USER_POPUPSTORE_LIST sendData = new P_CG_USER_POPUPSTORE_LIST();

        sendData.lastID = GameGlobal.Instance().Inventory.GetPopupStoreLastID();

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// The account seq is sent in the guestAccID field.
    /// </summary>
    public bool Send_CG_USER_INFO(long accountSeq)
    {
        P_CG_USER_INFO sendData = new P_CG_USER_INFO();

        sendData.guestAccID = accountSeq;

        GodLib.MLog.Log("Send_CG_USER_INFO " + accountSeq);

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// The chat flag is set before validation, so it stays set even when the method returns false
    /// because the equipped skill cards are invalid.
    /// </summary>
    public bool Send_CG_AUTO_MATCH(Define.PLAY_TYPE playType, int mapID, int rankLadderGroup = -1, int rankLadderGroupIndex = -1)
    {
        ChatManager.Instance._isIgnoreChangedBundle = true;

        //이퀄 스킬카드 검사->스킬카드가 비어 있거나 토너먼트 상황 배제하고 이퀄 스킬 카드 슬롯이 잠겨 있으면 패킷 보내지 않고 리턴
        if (!util.IsValidEquipSkillCard())
            {
            PopupManager.ShowToastID("r_skill_set_error");
            return false;
        }

        P_CG_AUTO_MATCH sendData = new P_CG_AUTO_MATCH();
        sendData.playType = (int)playType;
        sendData.rankLadderGroup = rankLadderGroup;
        sendData.rankLadderGroupIndex = rankLadderGroupIndex;
        if (PlayTypeHelper.Instance().IsPlaySiege(playType))
        {
            // Siege office and season IDs are filled only for siege play types.
            sendData.siege_office_id = (int)SiegeManager.instance._curOfficeID;
            sendData.siege_season_id = SiegeManager.instance._curSeasonID;
        }

        bool useInstanceIAP = GameGlobal.Instance().privileageInfo.freeInstanceItemIAP;
        // Each of the four instance slots starts as -1 for both seq and item info ID. Tournament
        // and league-tournament modes leave all slots at -1, as do empty slots.
        for (int i = 0; i < 4; ++i)
        {
            sendData.userItemSeq_instance[i] = -1;
            sendData.itemInfoID[i] = -1;

            if (PlayTypeHelper.Instance().IsPlayTournamentMode(playType) || PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
                continue;

            if (GameGlobal.Instance()._curInstanceDic.ContainsKey(i) == false)
                continue;

            var item = GameGlobal.Instance()._curInstanceDic[i];
            // For the dice slot, an entry whose Key is true sends the owned item seq; otherwise
            // its Value is sent as an item info ID.
            if ((int)Define.INSTANCE_SLOT_INDEX.IDX_DICE_ITEM == i)
            {
                if (item.Key == true)
                    sendData.userItemSeq_instance[i] = item.Value;
                else
                    sendData.itemInfoID[i] = (int)item.Value;
            }
            else
            {
                // With the freeInstanceItemIAP privilege, every non-dice slot is sent by item info
                // ID, even when Key is true. For example, slot 1 holding (true, 55) sends
                // itemInfoID[1] = 55 and userItemSeq_instance[1] = -1.
                if (useInstanceIAP == false && item.Key == true)
                    sendData.userItemSeq_instance[i] = item.Value;
                else
                    sendData.itemInfoID[i] = (int)item.Value;
            }
        }

        // Guild data is filled only when the user has a guild seq and both guild info objects are
        // loaded. Each of the five slots starts at -1; a TYPE_BUY entry fills the buy ID, a
        // TYPE_ITEM entry fills the use seq, and any other key leaves both at -1.
        if (GameGlobal.Instance().OwnerGuildSeq != 0 && GuildManager.instance._ownerGuildInfo != null && GuildManager.instance._ownerInfo != null)
        {
            sendData.guildCoinSeq = GameGlobal.Instance().Inventory.GetGuildCoinSeq();
            sendData.guildLevel = GuildManager.instance.GetGuildLevel();

            for (int i = 0; i < 5; ++i)
            {
                sendData.guildItemBuyID[i] = -1;
                sendData.guildItemUseSeq[i] = -1;

                if (PlayTypeHelper.Instance().IsPlayTournamentMode(playType) || PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType))
                    continue;

                if (GameGlobal.Instance()._curGuildShopItemDic.ContainsKey(i) == false)
                    continue;

                var item = GameGlobal.Instance()._curGuildShopItemDic[i];
                if (item.Key == (int)Define.PURCHASE_ITEM_TYPE.TYPE_BUY)
                    sendData.guildItemBuyID[i] = (int)item.Value;
                else if (item.Key == (int)Define.PURCHASE_ITEM_TYPE.TYPE_ITEM)
                    sendData.guildItemUseSeq[i] = item.Value;
            }
        }

        sendData.userItemSeq_ticket = 0;

        sendData.mapID = mapID;

        // dayMapState is 1 only for grade play types whose map is the current day map; every other
        // case sends 0.
        if (PlayTypeHelper.Instance().IsPlayTypeGrade(playType))
        {
            if (mapID == GameGlobal.Instance()._dayMapIndex)
                sendData.dayMapState = 1;
            else
                sendData.dayMapState = 0;
        }
        else
        {
            sendData.dayMapState = 0;
        }

        GodLib.MLog.Log(string.Format("Send_CG_AUTO_MATCH : {0}, {1}", playType, mapID));

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// Sets the chat flag and validates equipped skill cards the same way as Send_CG_AUTO_MATCH,
    /// then sends the play type, two NPC indices and the map.
    /// </summary>
    public bool Send_CG_SINGLE_MATCH(Define.PLAY_TYPE playType, int npcIdx, int npcIdx2, int mapID = 1)
    {
        ChatManager.Instance._isIgnoreChangedBundle = true;

        //이퀄 스킬카드 검사->스킬카드가 비어 있거나 이퀄 스킬 카드 슬롯이 잠겨 있으면 패킷 보내지 않고 리턴
        if (!util.IsValidEquipSkillCard())
        { 
            PopupManager.ShowToastID("r_skill_set_error");  
            return false;
        }

        P_CG_SINGLE_MATCH sendData = new P_CG_SINGLE_MATCH();
        sendData.playType = (int)playType;
        sendData.npcIdx[0] = npcIdx;
        sendData.npcIdx[1] = npcIdx2;
        sendData.mapID = mapID;

        GodLib.MLog.Log("Send_CG_SINGLE_MATCH : " + playType);

        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }

    /// <summary>
    /// The play type and map come from the current RoomInfo and the slot from roomInviteIndex. The
    /// ticket seq is looked up for that room's play type.
    /// </summary>
    public bool Send_CG_INVITE_GUEST(long accountSeq)
    {
        P_CG_INVITE_GUEST sendData = new P_CG_INVITE_GUEST();

        sendData.accountSeq = accountSeq;

        sendData.pt = GameGlobal.Instance().RoomInfo.playType;
        sendData.mapID = GameGlobal.Instance().RoomInfo.mapID;
        sendData.slot = GameGlobal.Instance().roomInviteIndex;
        sendData.userItemSeq_ticket = util.GetUserItemChannelTicketSeq((Define.PLAY_TYPE)sendData.pt);

        GodLib.MLog.Log("Send_CG_INVITE_GUEST : playtype : " + (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
        GodLib.MLog.Log("Sender : " + GameGlobal.Instance().OwnerInfo.accountSeq);
        NetworkManager.Instance.Post_Send(sendData);

        return true;
    }
}
