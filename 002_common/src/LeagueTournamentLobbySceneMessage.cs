/*
 * Handles the league tournament lobby and receipt screen. OnEnable initializes and routes packets
 * to ReceiverObj. ReceiverObj reports application results, refreshes the lobby on player info and
 * returns to the lobby scene when the tournament is cancelled.
 */
using UnityEngine;

public class LeagueTournamentLobbySceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_LOBBY; } }
    public override string _ComponentName { get { return "GUILeagueTournamentLobby"; } }
    public override string _PrefabName { get { return "Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_LOBBY_RECEIPT"; } }
	
    void OnEnable() 
	{
        Initialize();
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
    }
    public void ReceiverObj(int packetType, object packetObj)
    {
        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_APPLY:
                {
                    P_GC_LEAGUE_TOURNAMENT_APPLY packet = packetObj as P_GC_LEAGUE_TOURNAMENT_APPLY;
                    // On success no UI is touched. On failure the GUI's _wasApply flag is reset,
                    // but if no root UI exists the method returns before isApplyed is written, so
                    // the stored state keeps its previous value.
                    if (packet.result == true)
                    {
                        PopupManager.ShowToastID("Tournament_28");
                    }
                    else
                    {
                        if (_CurrentRoot == null)
                        {
                            return;
                        }

                        GUILeagueTournamentLobby gui = _CurrentRoot as GUILeagueTournamentLobby;
                        gui._wasApply = false;
                        PopupManager.ShowToastID("Tournament_29");
                    }

                    // The shared tournament info stores the server's result, so a failed apply
                    // clears isApplyed as well.
                    GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.isApplyed = packet.result;

                    
                }
                break;
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_PLAYER_INFO:
                {
                    // Player info is ignored when the root is not a GUILeagueTournamentLobby.
                    GUILeagueTournamentLobby gui = _CurrentRoot as GUILeagueTournamentLobby;
                    if (gui != null)
                        gui.SetLobbyUI();
                }
                break;
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_CANCEL:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                break;
        } 
    }
}
