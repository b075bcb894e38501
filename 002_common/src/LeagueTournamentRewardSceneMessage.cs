/*
 * Handles the league tournament reward screen. OnEnable initializes and routes packets to
 * ReceiverObj. A winner packet is handed to the GUILeagueTournamentReward root. On the winner
 * error all popups are cleared and the player returns to the lobby.
 */
using UnityEngine;

public class LeagueTournamentRewardSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_REWARD; } }
    public override string _ComponentName { get { return "GUILeagueTournamentReward"; } }
    public override string _PrefabName { get { return "Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_REWARD_UI_ROOT"; } }
	
    void OnEnable() 
	{
        Initialize();
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_WINNER:
                {
                    P_GC_LEAGUE_TOURNAMENT_WINNER packet = packetObj as P_GC_LEAGUE_TOURNAMENT_WINNER;
                    GUILeagueTournamentReward gui = _CurrentRoot as GUILeagueTournamentReward;
                    gui.LoadWinnerPacket(packet);
                }
                break;
            case Packet_GC.PACKET_GC.GC_ERROR:
                {
                    P_GC_ERROR packet = packetObj as P_GC_ERROR;
                    if (packet.errorCode == (int)PACKET_ERROR_CODE.ERROR_LEAGUE_TOURNAMENT_WINNER)//대회 보상 이후 리셋이라 보상을 받을 수 없음. 
                    {
                        // Popups are cleared before the scene change so none remain open over the
                        // lobby.
                        GUIManager.Instance.ClearAllPopup();
                        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                    }
                }
                break;
        }
    }
}
