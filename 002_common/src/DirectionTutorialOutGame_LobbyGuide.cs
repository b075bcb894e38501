/*
 * For the lobby guide tutorial, a LOBBY_CHECKPOPUPS phase is logged and the lobby scene runs its
 * popup check, but only after the base handling accepts the phase.
 */
using UnityEngine;
using GodLib;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_LobbyGuide : DirectionTutorialOutGame 
{
    public DirectionTutorialOutGame_LobbyGuide() { }

    public override bool ProcessTutorialPhase(TutorialPhase phase)
    {
        // _scene is cast directly to the lobby scene, not to a GUI root.
        LobbySceneMessage lobby = _scene as LobbySceneMessage;

        if (false == base.ProcessTutorialPhase(phase))
            return false;

        if (phase.type == TUTORIAL_PHASE_TYPE.LOBBY_CHECKPOPUPS)
        {
            MLog.Log ("TUTORIAL_PHASE_TYPE.LOBBY_CHECKPOPUPS");
            lobby.CheckPopups();

        }

        return true;
    }
}
