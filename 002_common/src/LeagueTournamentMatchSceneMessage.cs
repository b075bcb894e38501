/*
 * Controls the character match screen of the league tournament. OnEnable initializes, routes
 * packets to ReceiverObj and clears any stored match result. ReceiverObj drops packets unless the
 * root is a GUILeagueTournamentMatch. A player-info reply may request the match table once, then
 * either switches to the final-stage scene or shows the observer list. The match-table reply
 * decides which in-group table to ask for, and a cancel packet is accepted but does nothing here.
 */
using UnityEngine;

public class LeagueTournamentMatchSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_MATCH; } }
    public override string _ComponentName { get { return "GUILeagueTournamentMatch"; } }
    public override string _PrefabName { get { return "Prefab/GUI/Tournament/LEAGUE_TOURNAMENT_CHRACTER_MATCH"; } }

    void OnEnable()
    {
        Initialize();
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

        if (GameGlobal.Instance()._leagueTournamentInfo._tournametResult != Define.TOURNAMENT_MATCH_RESULT.TMR_NONE)
        {
            GameGlobal.Instance()._leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
        }
    }

    public void ReceiverObj(int packetType, object packetObj)
    {
        GUILeagueTournamentMatch _guiMatch = null;
        _guiMatch = _CurrentRoot as GUILeagueTournamentMatch;

        if (_guiMatch == null)
        {
            return;
        }

        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_PLAYER_INFO:
                // _isReloadUI is cleared on first use, so later player-info replies never
                // re-request the table.
                if (_guiMatch._isReloadUI)
                {
                    _guiMatch._isReloadUI = false;
                    if (!GameGlobal.Instance()._leagueTournamentInfo.IsCurrentRoundApplicant())
                    {
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance()._leagueTournamentInfo.stage);
                    }
                }

                if (GameGlobal.Instance()._leagueTournamentInfo.stageIndex >= 0)
                {
                    // In the final stage the scene change is left to ChangeSceneLeagueTournament
                    // instead of filling this screen's list.
                    if (GameGlobal.Instance()._leagueTournamentInfo.IsFinalStage())
                    {
                        GameGlobal.Instance().ChangeSceneLeagueTournament();
                    }
                    else
                    {
                        _guiMatch.SetMatchList_Observer();
                    }
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO:
                // Stays -1 unless some group has players; the search stops early when the
                // player's own ladder grade has entries.
                int rankLadderGroup = -1;
                // Example with ladder_grade 2: groups {0,3,0,5} set rankLadderGroup to 1, then 3,
                // so group 3 is requested. Groups {0,3,4,5} reach the own grade at index 2 with
                // entries, so the my-player request is sent and the loop stops.
                for (int i = 0; i < GameGlobal.Instance()._leagueTournamentInfo._rankLadderInfo.rankLadderGroup.Length; i++)
                {
                    if (i == GameGlobal.Instance().gameRecordInfo.ladder_grade && GameGlobal.Instance()._leagueTournamentInfo._rankLadderInfo.rankLadderGroup[i] > 0)
                    {
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP_MY_PLAYER();
                        // Resetting here skips the group request below; without it a group found
                        // at a lower index would be sent as well.
                        rankLadderGroup = -1;
                        break;
                    }
                    else if (GameGlobal.Instance()._leagueTournamentInfo._rankLadderInfo.rankLadderGroup[i] > 0)
                    {
                        rankLadderGroup = i;
                    }
                }
                // Otherwise the highest-index group with entries is requested, index 0 included.
                if (rankLadderGroup >= 0)
                {
                    NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(GameGlobal.Instance()._leagueTournamentInfo.stage, 1, rankLadderGroup, 0);
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_CANCEL:
                break;
        }
    }
}
