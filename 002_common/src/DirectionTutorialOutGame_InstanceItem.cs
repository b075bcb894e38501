/*
 * Handles the tutorial-use packet for the instance-item tutorial. Once the base handler accepts a
 * packet, a type 20070 packet whose index matches this tutorial marks it done.
 */
using UnityEngine;

public class DirectionTutorialOutGame_InstanceItem : DirectionTutorialOutGame
{
    public override bool OnRecvPacket(PACKET_BASE packet)
    {
        // A base rejection returns false at once, so the tutorial flag is never set.
        if (false == base.OnRecvPacket(packet))
            return false;

        if (packet.type == 20070)
        {
            P_GC_USE_TUTORIAL packetTemp = (P_GC_USE_TUTORIAL)packet;
            if (packetTemp.tutorialIndex == DataManager.instance.GetTutorial("tutorial_instance_item").tutorialIndex)
            {
                GameGlobal.Instance().privileageInfo.tutorial[packetTemp.tutorialIndex] = 1;

                return true; 
            }
        }
        return false;
    }
}
