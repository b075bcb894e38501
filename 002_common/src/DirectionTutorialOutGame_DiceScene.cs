/*
 * Runs the dice screen's tutorial. After the base phase handling, a SCROLL_ENABLE phase sets the
 * dice list's scrolling from argList[0]. For GC_USE_TUTORIAL replies from the server, the tutorial
 * index picks the branch. The dust-gacha and dice-buy tutorials apply the returned items to the
 * inventory and show the matching GUI result. The instance-item and hidden-dice-equip tutorials,
 * the dice list packet and all other packets return true with no further work.
 */
using UnityEngine;
using System;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_DiceScene : DirectionTutorialOutGame 
{
    public DirectionTutorialOutGame_DiceScene() { }

    public override bool ProcessTutorialPhase(TutorialPhase phase)
    {
        if (false == base.ProcessTutorialPhase(phase))
            return false;

        // Unlike some other scenes, the GUI is fetched only after the base check passes.
        GUIdice guiDice = _scene._CurrentRoot as GUIdice;

        if (phase.type == TUTORIAL_PHASE_TYPE.SCROLL_ENABLE)
        {
            string enableStr = phase._argList[0];
            // Only the exact text "TRUE" turns scrolling on.
            bool isEnable = (enableStr.Equals("TRUE")) ? true : false;
            guiDice.SetScrollEnable(isEnable);
        }

        return true;
    }

    public override bool OnRecvPacket(PACKET_BASE packet)
    {
        if (false == base.OnRecvPacket(packet))
            return false;

        if (packet.type == (int)Packet_GC.PACKET_GC.GC_USE_TUTORIAL)
        {
            P_GC_USE_TUTORIAL recvP = (P_GC_USE_TUTORIAL)packet;

            if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_dice_gacha").tutorialIndex)
            {
                GUIdice guiDice = _scene._CurrentRoot as GUIdice;

                // The dust count is saved on the GUI before the inventory is updated, and the
                // result is shown after the update.
                guiDice.OnResultDiceDustGacha_SaveDiceDustCount(recvP.userItemInfo_other);
                GameGlobal.Instance().Inventory.AddOrUpdateOtherItem(recvP.userItemInfo_other);
                guiDice.OnResultDiceDustGacha(recvP.userItemInfo_other);

                return true;
            }
            else if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_dice_buy").tutorialIndex)
            {
                GUIdice guiDice = _scene._CurrentRoot as GUIdice;

                // The new dice and the changed other item both come from the server packet before
                // the created toast is shown.
                GameGlobal.Instance().Inventory.AddDice(recvP.userItemInfo_dice);
                GameGlobal.Instance().Inventory.UpdateOtherItem(recvP.userItemInfo_other);

                guiDice.OnResultComposeDiceDust(recvP.userItemInfo_dice, POPUP_dice_dust_compose.COMPOSE_RESULT_TOAST.CREATED);
                return true;
            }
            else if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_instance_item").tutorialIndex)
            {
                return true;
            }
            else if (recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_hidden_dice_equip").tutorialIndex)
            {
                return true;
            }
        }
        else if (packet.type == (int)Packet_GC.PACKET_GC.GC_USER_ITEM_DICE_LIST)
        {
            return true;
        }

        return true;
    }
}
