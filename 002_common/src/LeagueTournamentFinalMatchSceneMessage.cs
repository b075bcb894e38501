/*
 * Controls the final-match screen of the league tournament. OnEnable initializes, routes packets
 * to ReceiverObj and resets any stored match result to TMR_NONE. ReceiverObj drops every packet
 * unless the current root is a GUILeagueTournamentFinalMatch. A player-info reply may request the
 * match table, and that reply in turn requests the in-group table. Detail replies fill the
 * matching finalist slot, and a cancel returns to the lobby.
 */
using UnityEngine;

public class LeagueTournamentFinalMatchSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_FINAL_MATCH; } }
    public override string _ComponentName { get { return "GUILeagueTournamentFinalMatch"; } }
    public override string _PrefabName { get { return "Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_FINAL_MATCH"; } }
	
    void OnEnable() 
	{
        Initialize();
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        // Resets the result on entry so a value left from an earlier match is not read on this
        // screen.
        if (GameGlobal.Instance()._leagueTournamentInfo._tournametResult != Define.TOURNAMENT_MATCH_RESULT.TMR_NONE)
        {
            GameGlobal.Instance()._leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
        }
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        GUILeagueTournamentFinalMatch _guiMatch = null;
        _guiMatch = _CurrentRoot as GUILeagueTournamentFinalMatch;
        
        if (_guiMatch == null)
        {
            return;
        }

        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_PLAYER_INFO:
                // _isReloadUI makes the table request one-shot: the flag is cleared on the first
                // player-info reply, and the request goes out only when the player is not an
                // applicant of the current round.
                if (_guiMatch._isReloadUI)
                {
                    _guiMatch._isReloadUI = false;
                    if (!GameGlobal.Instance()._leagueTournamentInfo.IsCurrentRoundApplicant())
                    {
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
                    }
                }

                // A negative stageIndex skips filling the observer list.
                if (GameGlobal.Instance()._leagueTournamentInfo.stageIndex >= 0)
                {
                    _guiMatch.SetMatchList_Observer();
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO:
                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(false);
                break;

            case Packet_GC.PACKET_GC.GC_USER_DETAIL_INFO:
                {
                    P_GC_USER_DETAIL_INFO packet = packetObj as P_GC_USER_DETAIL_INFO;
                    if (_guiMatch != null)
                    {
                        // Every finalist slot whose account matches gets the same info; if none
                        // matches, the slots stay unchanged.
                        for (int i = 0; i < _guiMatch._finalUser.Length; ++i)
                        {
                            if (_guiMatch._finalUser[i]._tournamentPlayerInfo.accountSeq == packet.userInfo.accountSeq)
                            {
                                _guiMatch._finalUser[i].SetInfo(packet);
                            }
                        }
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_CANCEL:
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                break;

            case Packet_GC.PACKET_GC.GC_ERROR:
                {
                    P_GC_ERROR packet = packetObj as P_GC_ERROR;
                    // Only the in-group error is handled. It falls back to asking for the whole
                    // match table of the current stage, whose reply leads back to the in-group
                    // request above.
                    if(packet.errorCode == (int)PACKET_ERROR_CODE.ERROR_TOURNAMENT_MATCHTABLE_IN_GROUP)
                    {
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
                    }
                }
                break;
        }
    }
}
