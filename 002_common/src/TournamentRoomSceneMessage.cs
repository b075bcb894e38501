/*
 * Runs one tournament room for as long as a GUItournamentRoom is the root. A group-table reply
 * sets the room data and requests the opponent; the opponent's seq leads to a user-detail request,
 * and those details fill the opponent side. The _isRoom field carries a default-win confirmation
 * over to the next player-info reply, which either returns to the previous scene or requests the
 * group table again.
 */
using UnityEngine;
using static Packet_GC;
using GodLib;

public class TournamentRoomSceneMessage : SceneMessageEx
{
	/// <summary>
	/// Set to true only in the default-win OK action, and reset by the next
	/// GC_TOURNAMENT_PLAYER_INFO that acts on it.
	/// </summary>
	private bool _isRoom = false;

	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_TOURNAMENT_ROOM;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUItournamentRoom";
		}
	} 

	public override string _PrefabName
	{
		get
		{
			return "Prefab/GUI/Tournament/TOURNAMENT_ROOM_UI";
		}
	}

	void OnEnable()
	{
		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		Initialize();
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		GUItournamentRoom guiRoom = null;

		guiRoom = _CurrentRoot as GUItournamentRoom;
		// Every packet is logged and dropped unless the current root is a GUItournamentRoom.
		if (guiRoom == null)
		{
			MLog.LogError("guiRoom == null");
			return;
		}

		switch ((PACKET_GC)packetType)
		{
		case PACKET_GC.GC_TOURNAMENT_NOTICE_DEFAULT_WIN:
		{
			P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN info = packetObj as P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN;
			if (info.haveDefaultWin == true)
			{
				PopupManager.ShowPopupEx(new PopupInfo()   
				{
					isLock=true,
					popupType=PopupManager.POPUPTYPE.OK,
					message= StringManager.Instance().GetString("Tournament_36"),
					okAction = () =>
					{
						// On OK the match is left, and _isRoom is set before player info is
						// requested so that the reply takes the restart branch.
						NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
						_isRoom = true;
						NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
						guiRoom._isMatch = false;
					}
				});
			}
		}
		break;

		case PACKET_GC.GC_USER_DETAIL_INFO:
		{
			// 참가자의 정보가 여러번 요청 되는 경우가 있음
			P_GC_USER_DETAIL_INFO info = packetObj as P_GC_USER_DETAIL_INFO;
			// The player's own details update the trophy. Any other user is treated as the
			// opponent, and once the in-game match is over the winner display runs as a coroutine.
			if (info.userInfo.accountSeq == GameGlobal.Instance().OwnerInfo.accountSeq)
			{
				guiRoom.SetMyTrophy(info.userInfo);
			}
			else
			{
				guiRoom.SetGameUser2(info.userInfo);
				guiRoom.SetUser2EquipInfo(info.equipInfo);

				if (GameGlobal.Instance().tournamentInfo._isIngameFinish == true)
				{
					StartCoroutine(guiRoom.SetWinner(info.userInfo));
				}
			}
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_MATCHTABLE_IN_GROUP:
		{
			// Only the first group-table reply sets data and asks for the opponent; any later
			// reply returns to the previous scene.
			if (guiRoom._isTournamentGroupData == false)
			{
				guiRoom._isTournamentGroupData = true;

				guiRoom.SetData();
				NetworkProcess.Instance().Send_CG_TOURNAMENT_GET_OPPONENT();
			}
			else
			{
				GameGlobal.Instance().PrevScene();  // 오퍼레이터 문제! 다시 보내기!
			}
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_GET_OPPONENT:
		{
			P_GC_TOURNAMENT_GET_OPPONENT info = packetObj as P_GC_TOURNAMENT_GET_OPPONENT;
			NetworkProcess.Instance().Send_CG_USER_DETAIL_INFO(info.opponentSeq);
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_PLAYER_INFO:
		{
			// Acts only after a default-win confirmation while no winner is set. Stage 0 goes
			// back; any other stage requests its group table.
			if (_isRoom == true && guiRoom._isSetWinner == false)
			{   // 게임 시작
				if (GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.stage == 0)
				{
					GameGlobal.Instance().PrevScene();
				}
				else
				{
					NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP(GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.stage, GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.group);
				}

				_isRoom = false;
			}
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_CANCEL:
		{
			if (guiRoom._isMatch == true)
			{
				NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
				guiRoom._isMatch = false;
			}

			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
		}
		break;

		case PACKET_GC.GC_ERROR:
		{
			P_GC_ERROR info = packetObj as P_GC_ERROR;

			if (info.errorCode == (int)PACKET_ERROR_CODE.ERROR_AUTO_MATCH)
			{
				//상대를 찾지 못함. 자동 대기 상태닫기 후 새로 Match를 얻어온다
				// 서버에서는 그런것이 필요하지 않습니다.
				guiRoom._isMatch = false;
				// After an auto-match failure, the group table is requested again and the match is
				// left.
				NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
				NetworkProcess.Instance().Send_CG_LEAVE_MATCH();
			}
			else if (info.errorCode == 1) // 자기 턴이 아님.
			{
				PopupManager.ShowPopupEx(new PopupInfo()   
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("Tournament_94"),
					okAction = () =>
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
