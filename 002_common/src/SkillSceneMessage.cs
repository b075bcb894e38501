/*
 * Runs the skill-card scene. It supplies the scene type, UI component name and prefab path through
 * overrides. On enable it registers the phase actions, plays the init phase and registers
 * ReceiverObj as the network delegate for scene updates. It then either starts a skill-card
 * tutorial or plays the action phase. ReceiverObj sends each server packet to the GUIskill held in
 * _CurrentRoot and drops the packet with an error log if that root is missing. Mission
 * complete-item lists arrive in pages of up to 20 entries, and the next page is requested from the
 * last sequence id received.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GodLib;

public class SkillSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_SKILL; } }
    public override string _ComponentName { get { return "GUIskill"; } }
    public override string _PrefabName { get { return "Prefab/SKILL_UI_ROOT"; } }

    private static Action brd;

    public SkillSceneMessage()
    {
    }

    void OnEnable()
    {
        // SetAction runs before PlayActionInit so that the Init and Else actions are already
        // registered when the phase calls begin.
        Initialize();
        SetAction();

        PlayActionInit();

        // From here on, scene update packets from NetworkProcess are delivered to ReceiverObj.
        NetworkProcess.Instance().SetDelegateUpdateScene(this.ReceiverObj);

        // The gacha tutorial is checked before the equip tutorial. In each branch, if
        // ProcessTutorial returns false the normal action phase plays, so the scene never ends up
        // with neither a tutorial nor the action phase.
        if (util.CanGuideMissionTutorial("tutorial_skillcard_gacha"))
        {
            if (ProcessTutorial("tutorial_skillcard_gacha") == false)
                PlayActionPhase();
        }
        else if (util.CanGuideMissionTutorial("tutorial_skillcard_equip"))
        {
            if (ProcessTutorial("tutorial_skillcard_equip") == false)
                PlayActionPhase();
        }
        else
            PlayActionPhase();

        // Requests the skill-card ad type with no callback once the phase and tutorial setup is
        // done.
        AdManager.Instance.LoadAd(AdManager.ADTYPE.SKILLCARD, null);
    }

    /// <summary>
    /// Uses the skill-scene tutorial direction type. OnEnable reads the returned bool to decide
    /// whether it still has to play the action phase.
    /// </summary>
    public override bool ProcessTutorial(string name)
    {
        return ProcessTutorial<DirectionTutorialOutGame_SkillScene>(name);
    }

    private bool SkillCardTutorials()
    {
        return false;
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        // The as cast yields null when the current root is not a GUIskill, which the check below
        // handles by logging and ignoring the packet.
        GUIskill guiSkill = _CurrentRoot as GUIskill;
        if (guiSkill == null)
        {
            GodLib.MLog.LogError("guiSkill == null");
            return;
        }

        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_ERROR:
                P_GC_ERROR _pErr = packetObj as P_GC_ERROR;
                // Only this one error code is handled here. It resets the edition-mix panel and
                // shows a craft error toast with the code appended. Every other error code falls
                // through with no effect.
                if (_pErr.errorCode == 77)
                {
                    guiSkill._guiSkillEditionMix.Init();
                    PopupManager.ShowToast(StringManager.Instance().GetString("Craft_Error") + "code:" + _pErr.errorCode, POPUP_common_popup_resize_toast.TYPE.COMMON);
                }
                break;
            case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_SKILLCARD:
                P_GC_EQUIP_USER_ITEM_SKILLCARD _pEuisc = packetObj as P_GC_EQUIP_USER_ITEM_SKILLCARD;
                guiSkill.OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD(_pEuisc);
                break;
            case Packet_GC.PACKET_GC.GC_EQUIP_USER_ITEM_SKILLCARD_DECK:
                P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK _pEuid = packetObj as P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK;
                guiSkill.OnReceive_GC_EQUIP_USER_ITEM_SKILLCARD_DECK(_pEuid);
                break;
            case Packet_GC.PACKET_GC.GC_BUY_GACHA_MALL_SKILLCARD:
                P_GC_BUY_GACHA_MALL_SKILLCARD _pBgmsc = packetObj as P_GC_BUY_GACHA_MALL_SKILLCARD;
                // The purchase path passes the product id and 1. The ad and VIP reward paths below
                // reuse the same handler but pass -1 and 0 instead.
                guiSkill.OnReceive_GC_BUY_GACHA_MALL_SKILLCARD(_pBgmsc.userItemInfo, _pBgmsc.productID, 1, null);
                if (guiSkill._popupGacha != null) guiSkill._popupGacha.Refresh();
                break;
            case Packet_GC.PACKET_GC.GC_USE_ADVERTISING:
                P_GC_USE_ADVERTISING _packetAD = packetObj as P_GC_USE_ADVERTISING;
                // Only ads of the skill-card type are processed. The single skill item they carry
                // is wrapped in a one-element array so the gacha result handler can take it.
                if (_packetAD.advertisingType == (int)ADVERTISING_TYPE.ADVERTISING_TYPE_SKILLCARD)
                {
                    List<USER_ITEM_SKILL> array = new List<USER_ITEM_SKILL>();
                    array.Add(_packetAD.userItemInfo_skill);
                    guiSkill.OnReceive_GC_BUY_GACHA_MALL_SKILLCARD(array.ToArray(), -1, 0, null);
                    if (guiSkill._popupGacha != null) guiSkill._popupGacha.Refresh();
                }
                break;
            case Packet_GC.PACKET_GC.GC_MIX_SKILLCARD:
                P_GC_MIX_SKILLCARD _packetMixSkillCard = packetObj as P_GC_MIX_SKILLCARD;
                util.Unused(_packetMixSkillCard);
                guiSkill.OnReceive_GC_MIX_SKILLCARD(_packetMixSkillCard.userItemInfo.seq);
                break;
            case Packet_GC.PACKET_GC.GC_USE_TUTORIAL:
                P_GC_USE_TUTORIAL _packetUseTutorial = packetObj as P_GC_USE_TUTORIAL;
                // Tutorial packets are forwarded only while a tutorial direction object exists.
                // Otherwise they are ignored.
                if (_directionTutorial != null) _directionTutorial.OnRecvPacket(_packetUseTutorial);
                break;

            case Packet_GC.PACKET_GC.GC_USE_VIP_PRIVILEGE:
                {
                    P_GC_USE_VIP_PRIVILEGE packet = packetObj as P_GC_USE_VIP_PRIVILEGE;
                    guiSkill.OnReceive_GC_BUY_GACHA_MALL_SKILLCARD(packet.userItemInfo_Skill, -1, 0, null);
                    if (guiSkill._popupGacha != null) guiSkill._popupGacha.Refresh();
                }
                break;

            case Packet_GC.PACKET_GC.GC_BUY_SKILLCARD_INVENTORY:
                {
                    P_GC_BUY_SKILLCARD_INVENTORY _P = (P_GC_BUY_SKILLCARD_INVENTORY)packetObj;
                    guiSkill.OnReceive_GC_BUY_SKILLCARD_INVENTORY(_P);
                    if (guiSkill._popupGacha != null) guiSkill._popupGacha.Refresh();
                }
                break;
            case Packet_GC.PACKET_GC.GC_REFRESH_WEB_DATA:
                {
                    P_GC_REFRESH_WEB_DATA _packet = packetObj as P_GC_REFRESH_WEB_DATA;
                    // When product bonus data or all mall info is refreshed while the gacha popup
                    // is open, every popup is destroyed, the gacha popup is deactivated and an OK
                    // notice is shown. The popup is therefore closed rather than left showing data
                    // the server has replaced.
                    if (_packet.webRefreshType == (int)Define.WEB_REFRESH_TYPE.PRODUCT_BONUS || _packet.webRefreshType == (int)Define.WEB_REFRESH_TYPE.ALL_MALL_INFO)
                    {
                        if (guiSkill.IsEnableGachaPopup() == true)
                        {
                            GUIManager.Instance.DestroyAllPopup();
                            guiSkill.ActiveGachaPopup(false);
                            PopupManager.ShowPopupEx(new PopupInfo()
                            {
                                popupType = PopupManager.POPUPTYPE.OK,
                                message = StringManager.Instance().GetString("s2839"),
                                okAction = null
                            });
                        }
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_LOCK_USER_ITEM_SKILL:
                P_GC_LOCK_USER_ITEM_SKILL _packetLockSkill = packetObj as P_GC_LOCK_USER_ITEM_SKILL;
                guiSkill.OnReceive_GC_LOCK_USER_ITEM_SKILL(_packetLockSkill);
                break;

            case Packet_GC.PACKET_GC.GC_ENCHANT_SKILL:
                P_GC_ENCHANT_SKILL _packetEnchantSkill = packetObj as P_GC_ENCHANT_SKILL;
                guiSkill.OnReceive_GC_ENCHANT_SKILL(_packetEnchantSkill);
                break;

            case Packet_GC.PACKET_GC.GC_ENCHANT_SKILL_ABILITY_CHANGE:
                P_GC_ENCHANT_SKILL_ABILITY_CHANGE _packetEnchantSkillAbilityChange = packetObj as P_GC_ENCHANT_SKILL_ABILITY_CHANGE;
                guiSkill.OnReceive_GC_ENCHANT_SKILL_ABILITY_CHANGE(_packetEnchantSkillAbilityChange);
                MLog.Log("[SkillSceneMessage::GC_ENCHANT_SKILL_ABILITY_CHANGE]");
                break;

            case Packet_GC.PACKET_GC.GC_USE_SKILLCARD_EDITION_ITEM:
                {
                    P_GC_USE_SKILLCARD_EDITION_ITEM packet = packetObj as P_GC_USE_SKILLCARD_EDITION_ITEM;
                    guiSkill._guiSkillEditionMix.OnReceive_GC_USE_SKILLCARD_EDITION_ITEM(packet);
                }
                break;

            case Packet_GC.PACKET_GC.GC_USER_MISSION_COMPLETE_ITEM_LIST:
                {
                    P_GC_USER_MISSION_COMPLETE_ITEM_LIST packet = packetObj as P_GC_USER_MISSION_COMPLETE_ITEM_LIST;
                    MLog.Log("GC_USER_MISSION_COMPLETE_ITEM_LIST: maxCount: " + packet.maxCount);
                    // When maxCount is 20 or less, the whole list is in this packet and its first
                    // maxCount entries are stored. Larger totals are paged against the manager's
                    // received count: more than 20 remaining stores 20 entries and requests the
                    // next page, while 20 or fewer stores just the remainder and stops. For
                    // example, with maxCount 45 and counts of 0, 20 and 40 on successive packets,
                    // the remainders are 45, 25 and 5, and the last packet stores only 5 entries.
                    // Entries whose seq is 0 are skipped in every branch.
                    if (packet.maxCount > 0) {
                        if (packet.maxCount <= 20 ) {
                            for (int i = 0; i < packet.maxCount;++i)
                            {
                                if( packet.itemlList[i].seq == 0) continue;
                                GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet.itemlList[i]);
                            }
                            // Dirty is called once after the batch rather than once for each
                            // stored item.
                            GameGlobal.Instance()._completeItemManager.Dirty();
                        }
                        else{
                            long count = GameGlobal.Instance()._completeItemManager.GetRecvCount();
                            if (count < packet.maxCount)
                            {
                                long remainCount = packet.maxCount - count;
                                if (remainCount > 20)
                                {
                                    for (int i = 0; i < 20;++i)
                                    {
                                        if( packet.itemlList[i].seq == 0) continue;
                                        GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet.itemlList[i]);
                                    }
                                    GameGlobal.Instance()._completeItemManager.Dirty();
                                    // The next page is requested starting after the last sequence
                                    // id the manager holds, so the loop ends only when a packet
                                    // finds 20 or fewer entries left.
                                    NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetLastSequenceId());                                         
                                }
                                else{
                                    // The loop bound is the remaining count, not the packet's full
                                    // list, so entries past the expected total are not stored.
                                    for (long i = 0; i < remainCount ; ++i)
                                    {
                                        if( packet.itemlList[i].seq == 0) continue;
                                        GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet.itemlList[i]);
                                    }
                                    GameGlobal.Instance()._completeItemManager.Dirty();
                                }
                            }
                        }
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_SKILLMIX_MILEAGE_REWARD:
                {
                    // The mileage points are refreshed before the OK notice is shown and the
                    // reward popup is closed.
                    guiSkill._guiSkillMixMileage.RefreshMixMileagePoint();
                    PopupManager.ShowPopupEx(new PopupInfo()
                    {
                        popupType = PopupManager.POPUPTYPE.OK,
                        message = StringManager.Instance().GetString("s_MixMileage_Reward")
                    });
                    PopupManager.ClosePopupEx(guiSkill._guiSkillMixMileage._mixMileageRewardPopup, guiSkill._guiSkillMixMileage._goMixMileageRewardPopup);
                }
                break;
        }
    }

    private void SetAction()
    {
        // Existing actions are cleared first so that a repeated OnEnable does not register the
        // Init and Else actions a second time.
        ClearAction();

        AddAction(PhaseType.Init, () =>
        {
            // The Init action binds the GUI elements and then initializes them with this scene as
            // the owner.
            GUIskill guiSkill = _CurrentRoot as GUIskill;
            guiSkill.GUIBind();
            guiSkill.GUIInitialize(this);
            
        });

        AddAction(PhaseType.Else, () => {
            // A pending direct move takes priority. The entry store popup is shown only when there
            // is no direct-move work, so each run of this action does just one of the two.
            if( DirectMoveManager.Instance.HasWork())
            {
                DirectMoveManager.Instance.DoWork();
            }
            else
            {
                IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
            }
        }
        );


    }
}
