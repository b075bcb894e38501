/*
 * Runs the shared base handling for each tutorial phase on the channel screen. A false result from
 * the base stops the phase. A CUSTOM phase named CHANNEL_SCROLL_DOWN is matched but changes
 * nothing, and every other phase reports success.
 */
using UnityEngine;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_ChannelScene : DirectionTutorialOutGame 
{
    public DirectionTutorialOutGame_ChannelScene() { }

    public override bool ProcessTutorialPhase(TutorialPhase phase)
    {
        // The cast gives null if the current root is not a GUIchannel; nothing below uses it.
        GUIchannel guiChannel = _scene._CurrentRoot as GUIchannel;

        util.Unused(guiChannel);

        if (false == base.ProcessTutorialPhase(phase))
            return false;

        if (phase.type == TUTORIAL_PHASE_TYPE.CUSTOM)
        {
            string customType = phase._argList[0];
            if (customType.Equals("CHANNEL_SCROLL_DOWN"))
            { } 
        }

        return true;
    }

}
