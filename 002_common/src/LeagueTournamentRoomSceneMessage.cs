/*
 * Runs the league tournament room where a player waits for and meets an opponent. OnEnable routes
 * packets to ReceiverObj and initializes, and ReceiverObj logs and drops each packet while the
 * root is not a GUILeagueTournamentRoom. The first in-group table reply fills the room and asks
 * for the opponent, whose account seq is used to request detail info for the second user slot. The
 * _isRoom flag links a confirmed default-win popup to the next player-info reply, which either
 * goes back or re-requests the in-group table.
 */
using UnityEngine;

public class LeagueTournamentRoomSceneMessage : SceneMessageEx
{
    /// <summary>
    /// Set only when the default-win popup is confirmed, and cleared when a player-info reply
    /// arrives while no winner is set; other player-info replies are ignored.
    /// </summary>
    bool _isRoom = false;
    public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_LEAGUE_TOURNAMENT_ROOM; } }
    public override string _ComponentName { get { return "GUILeagueTournamentRoom"; } }
    public override string _PrefabName { get { return "Prefab/GUI/Tournament/TOURNAMENT_ROOM_UI"; } }

    void OnEnable() 
	{
        NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		
        Initialize();
    }
    public void ReceiverObj(int packetType, object packetObj)
    {
        GUILeagueTournamentRoom guiRoom = null;
        guiRoom = _CurrentRoot as GUILeagueTournamentRoom;
        if (guiRoom == null)
        {
            GodLib.MLog.LogError("guiRoom == null");
            return;
        }

        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN:
                {
                    P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN packet = packetObj as P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN;

                    if (packet.haveDefaultWin == true)
                    {
                        // Nothing happens until the player presses OK; only then is the match
                        // left, player info requested and the flags changed.
                        PopupManager.ShowPopupEx(new PopupInfo()
                        {
                            isLock = true,
                            popupType = PopupManager.POPUPTYPE.OK,
                            message = StringManager.Instance().GetString("Tournament_36"),
                            okAction = delegate()
                            {
                                NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
                                // _isRoom is set before player info is requested, so the reply is
                                // handled by the GC_LEAGUE_TOURNAMENT_PLAYER_INFO case below.
                                _isRoom = true;

                                NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
                                guiRoom._isMatch = false;
                            }
                        });

                    }
                }
                break;

            case Packet_GC.PACKET_GC.GC_USER_DETAIL_INFO:
                {
                    P_GC_USER_DETAIL_INFO packet = packetObj as P_GC_USER_DETAIL_INFO;
                    // Details for the local account are ignored; only another account's info fills
                    // the user-2 slot and equipment.
                    if (packet.userInfo.accountSeq == GameGlobal.Instance().OwnerInfo.accountSeq)
                    {
                    }
                    else
                     {
                        guiRoom.SetGameUser2(packet.userInfo);
                        guiRoom.SetUser2EquipInfo(packet.equipInfo);

                        // When the in-game match has already finished, the winner display is
                        // started as a coroutine on this component rather than on the GUI.
                        if (GameGlobal.Instance()._leagueTournamentInfo._isIngameFinish == true)
                        {
                            StartCoroutine(guiRoom.SetWinner(packet.userInfo));
                        }
                    }
                }
                break;
            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP:
                // _isTournamentGroupData makes only the first table reply set up the room and
                // fetch the opponent; any later reply sends the player back to the previous scene.
                if (guiRoom._isTournamentGroupData == false)
                {
                    guiRoom._isTournamentGroupData = true;
                    guiRoom.SetData();

                    NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_GET_OPPONENT();
                }
                else
                {
                    GameGlobal.Instance().PrevScene();
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_GET_OPPONENT:
                {
                    P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT packet = packetObj as P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT;
                    NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(packet.accountSeq);
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_PLAYER_INFO:
                if (_isRoom && !guiRoom._isSetWinner)
                {
                    // With stored stage 0 the scene goes back. Otherwise the in-group table is
                    // requested with the stage, group and ladder values kept from the last player
                    // info.
                    if (GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo.stage == 0)
                    {
                        GameGlobal.Instance().PrevScene();
                    }
                    else
                    {
                        P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO packet = GameGlobal.Instance()._leagueTournamentInfo._tournamentPlayInfo;
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(packet.stage, packet.group, packet.rankLadderGrade, packet.rankLadderGroupIndex);
                    }
                    _isRoom = false;
                }
                break;

            case Packet_GC.PACKET_GC.GC_LEAGUE_TOURNAMENT_CANCEL:
                // The match is left only if this room marked one as open, and the lobby change
                // happens in either case.
                if (guiRoom._isMatch == true)
                {
                    NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
                    guiRoom._isMatch = false;
                }

                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                break;

            case Packet_GC.PACKET_GC.GC_ERROR:
                {
                    P_GC_ERROR packet = packetObj as P_GC_ERROR;
                    // An auto-match error clears the match flag, asks for the in-group table and
                    // leaves the match. Error code 1 shows a popup and waits for OK before leaving
                    // and returning to the lobby, and other codes are ignored.
                    if (packet.errorCode == (int)PACKET_ERROR_CODE.ERROR_AUTO_MATCH)
                    {
                        guiRoom._isMatch = false;
                        NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP(false);
                        NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
                    }
                    else if (packet.errorCode == 1)
                    {
                        PopupManager.ShowPopupEx(new PopupInfo()
                        {
                            popupType = PopupManager.POPUPTYPE.OK,
                            message = StringManager.Instance().GetString("Tournament_94"),
                            okAction = delegate()
                            {
                                guiRoom._isMatch = false;
                                NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
                                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
                            }
                        });
                    }
                }
                break;
        }
    }

    public override void Release()
    {
        base.Release();
    }
}
