/*
 * Drives the dice screen. It gives the shared scene base its scene type, GUI component and prefab,
 * and routes server replies to the GUIdice root and to open dice popups. OnEnable registers two
 * packet delegates, ReceiverPrevObj and ReceiverObj, then chooses between tutorials, a pending
 * direct move and a delayed store popup. Both receivers handle the dust gacha packets:
 * ReceiverPrevObj saves the dust count and ReceiverObj shows the result. Treasure-reward and
 * powder-mall replies are applied to popups looked up through the popup managers, not held in
 * fields.
 */
using System.Collections;
using GodLib;
using UnityEngine;

public class DiceSceneMessage : SceneMessageEx
{
    public DiceSceneMessage()
    {
    }

    public override GameGlobal.SCENE _SceneType
    {
        get { return GameGlobal.SCENE.SCENE_DICE; }
    }

    public override string _ComponentName
    {
        get { return "GUIdice"; }
    }

    public override string _PrefabName
    {
        get { return "Prefab/DICE_UI_ROOT"; }
    }

    private void OnEnable()
    {
        // ReceiverPrevObj is registered through the separate previous-update hook, and ReceiverObj
        // through the normal update hook.
        NetworkProcess.Instance().SetDelegatePrevUpdateScene(ReceiverPrevObj);
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        Initialize();

        // The gacha tutorial is only attempted when it may be guided, because && short-circuits.
        // If it is tried and does not start, the buy tutorial is tried next, and the direct move
        // or popup follows only if that also fails. If the gacha tutorial does start, the
        // condition is false and control falls to the else-if branches, so the direct move or
        // popup still runs.
        if (util.CanGuideMissionTutorial("tutorial_dice_gacha") && !ProcessTutorial("tutorial_dice_gacha"))
        {
            if (!ProcessTutorial("tutorial_dice_buy"))
            {
                if (DirectMoveManager.Instance.HasWork())
                {
                    DirectMoveManager.Instance.DoWork();
                }
                else
                {
                    CheckPopup();
                }
            }
        }
        else if (DirectMoveManager.Instance.HasWork())
        {
            DirectMoveManager.Instance.DoWork();
        }
        else
        {
            CheckPopup();
        }
    }
    
    /// <summary>
    /// Runs ShowPopup as a coroutine for the dice scene.
    /// </summary>
    void CheckPopup()
    {
        StopCoroutine(ShowPopup(GameGlobal.SCENE.SCENE_DICE));
        StartCoroutine(ShowPopup(GameGlobal.SCENE.SCENE_DICE));

    }
    /// <summary>
    /// Yields one frame at a time until the global popup count is zero, then shows the scene-entry
    /// store popup. For example, with two popups open it keeps waiting until both close, and while
    /// the count stays non-zero nothing is shown.
    /// </summary>
    IEnumerator ShowPopup(GameGlobal.SCENE scene)
    {
        while (GameGlobal.Instance()._PopupCnt != 0)
        {
            yield return null;
        }

        IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
    }

    /// <summary>
    /// Runs the named tutorial with the dice-scene tutorial type; OnEnable treats false as not
    /// started.
    /// </summary>
    public override bool ProcessTutorial(string name)
    {
        return ProcessTutorial<DirectionTutorialOutGame_DiceScene>(name);
    }

    /// <summary>
    /// Handles only the two dust gacha packets, saving the dust count from the received item info;
    /// ReceiverObj shows the gacha result for the same packets. A missing GUIdice root is logged
    /// and the packet is dropped.
    /// </summary>
    public void ReceiverPrevObj(int packetType, object packetObj)
    {
        var guiDice = _CurrentRoot as GUIdice;
        if (guiDice == null)
        {
            GodLib.MLog.LogError("guiDice == null");
            return;
        }

        switch ((Packet_GC.PACKET_GC) packetType)
        {
            case Packet_GC.PACKET_GC.GC_BUY_ITEM_OTHER:
                var pGcBuyOther = packetObj as P_GC_BUY_ITEM_OTHER;
                guiDice.OnResultDiceDustGacha_SaveDiceDustCount(pGcBuyOther.userItemInfo);
                break;
            case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_OTHER:
                var pGcBuyGachaMallOther = packetObj as P_GC_BUY_GACHA_MALL_OTHER;
                guiDice.OnResultDiceDustGacha_SaveDiceDustCount(pGcBuyGachaMallOther.userItemInfo);
                break;
        }
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        var guiDice = _CurrentRoot as GUIdice;
        if (guiDice == null)
        {
            GodLib.MLog.LogError("guiDice == null");
            return;
        }

        switch ((Packet_GC.PACKET_GC) packetType)
        {
            // Enchanting and buying a dice share the compose-result path and differ only in the
            // toast, ENCHANTED or CREATED.
            case Packet_GC.PACKET_GC.GC_ENCHANT_DICE:
                var pEnchantDice = packetObj as P_GC_ENCHANT_DICE;
                guiDice.OnResultComposeDiceDust(pEnchantDice.userItemInfo,
                    POPUP_dice_dust_compose.COMPOSE_RESULT_TOAST.ENCHANTED);
                break;
            case Packet_GC.PACKET_GC.GC_BUY_ITEM_DICE:
                var pBuyDice = packetObj as P_GC_BUY_ITEM_DICE;
                guiDice.OnResultComposeDiceDust(pBuyDice.userItemInfo_Dice,
                    POPUP_dice_dust_compose.COMPOSE_RESULT_TOAST.CREATED);
                break;

            case Packet_GC.PACKET_GC.GC_REWARD_DICE:
                var pRewardDice = packetObj as P_GC_REWARD_DICE;
                {
                    // The mail info's item type, item info ID and value are copied into a
                    // REWARD_ITEM_INFO for the treasure reward popup.
                    var rewardInfo = new REWARD_ITEM_INFO();
                    rewardInfo.reward_ItemType = pRewardDice.userMailInfo.itemType;
                    rewardInfo.reward_iteminfoID = pRewardDice.userMailInfo.iteminfo_ID;
                    rewardInfo.reward_iteminfo_value = pRewardDice.userMailInfo.itemValue;

                    // treasure reward UI System
                    var popupTreasureRewardAll = GUIManager.Instance.GetPopupRoot<POPUP_dice_treasure_reward_all>();
                    // If the treasure reward popup is not open, it is shown and then looked up
                    // again; while it stays open, later reward packets reuse the same instance.
                    if (popupTreasureRewardAll == null)
                    {
                        PopupManager.ShowPopupEx(new PopupInfo
                        {
                            popupType = PopupManager.POPUPTYPE.DICE_TREASURE_REWARD_ALL
                        });

                        popupTreasureRewardAll = GUIManager.Instance.GetPopupRoot<POPUP_dice_treasure_reward_all>();
                    }
                    // The reward counts as the last one when its dice seq equals the stored
                    // last-treasure seq, which is then reset to 0. For example, with 42 stored and
                    // reward seq 42 the flag is true and the stored value becomes 0.
                    var lastTreasure = GameGlobal.Instance()._lasgTreasureSeq == pRewardDice.userItemDice.seq;
                    if (lastTreasure)
                    {
                        GameGlobal.Instance()._lasgTreasureSeq = 0;
                    }
                    popupTreasureRewardAll.Refresh(pRewardDice.userItemDice.iteminfo_dice_ID, rewardInfo, lastTreasure);                    
                }

                // The GUI is told about the rewarded dice after the popup is updated, whether or
                // not it was the last one.
                guiDice.OnRewardDice(pRewardDice.userItemDice);
                break;

            case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_DICE:
                var pDice = packetObj as P_GC_EQUIP_USER_ITEM_DICE;
                // Passes both the equipped dice's seq and the second dice's seq from the packet,
                // and forwards the reply to the tutorial director when one is active.
                guiDice.SuccesssEquipDice(pDice.userItemInfo.seq, pDice.userItemSecondDiceInfo.seq);

                if (_directionTutorial != null)
                {
                    _directionTutorial.OnRecvPacket(pDice);
                }

                break;

            case Packet_GC.PACKET_GC.GC_RESELL_DICE_DUST:
                var pResellDice = packetObj as P_GC_RESELL_DICE_DUST;
                guiDice.OnResultSellDiceDust(pResellDice.userItemInfo);
                break;
            case Packet_GC.PACKET_GC.GC_BUY_ITEM_OTHER:
                var pBuyDustCashGacha = packetObj as P_GC_BUY_ITEM_OTHER;
                guiDice.OnResultDiceDustGacha(pBuyDustCashGacha.userItemInfo);
                break;

            case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_OTHER:
                var pBuyDustMallGacha = packetObj as P_GC_BUY_GACHA_MALL_OTHER;
                guiDice.OnResultDiceDustGacha(pBuyDustMallGacha.userItemInfo);
                break;

            case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
                var pUseTutorial = packetObj as P_GC_USE_TUTORIAL;
                if (_directionTutorial != null)
                {
                    _directionTutorial.OnRecvPacket(pUseTutorial);
                }

                break;

            case Packet_GC.PACKET_GC.GC_REFRESH_POWDER_MALL:
                var pGcRefreshPowderMall = packetObj as P_GC_REFRESH_POWDER_MALL;
                util.Unused(pGcRefreshPowderMall);
                {
                    // The powder mall popup is refreshed only when it is open; no field of the
                    // packet is read.
                    var popupRoot = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.POWDER_MALL) as POPUP_powder_mall;
                    if (popupRoot != null)
                        popupRoot.Refresh();
                }
                break;

            case Packet_GC.PACKET_GC.GC_BUY_SLOT_POWDER_MALL:
                var pGcBuySlot = packetObj as P_GC_BUY_SLOT_POWDER_MALL;
                {
                    var popupRoot = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.POWDER_MALL) as POPUP_powder_mall;
                    // The packet's slotIndex is lowered by one before use, so slot 1 reaches the
                    // popup as index 0; the item purchase case below does the same.
                    if (popupRoot != null)
                        popupRoot.ProcessBuySlot(pGcBuySlot.slotIndex - 1);
                }
                break;

            case Packet_GC.PACKET_GC.GC_BUY_ITEM_POWDER_MALL:
            {
                var pGcBuyItem = packetObj as P_GC_BUY_ITEM_POWDER_MALL;
                var popupRoot = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.POWDER_MALL) as POPUP_powder_mall;
                if (popupRoot != null)
                    popupRoot.ProcessBuyItem(pGcBuyItem.slotIndex - 1);
            }
                break;
        }
    }
}
