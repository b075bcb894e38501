/*
 * Handles the tournament lobby scene. It toasts the result of an application, records that result,
 * refreshes the lobby UI on player info, and returns to the lobby on cancel.
 */
using UnityEngine;
using static Packet_GC;

public class TournamentLobbySceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUItournamentLobby";
		}
	} 

	public override string _PrefabName
	{
		get
		{
			return "Prefab/GUI/Tournament/TOURNAMENT_LOBBY_RECEIPT";
		}
	}

	void OnEnable()
	{
		Initialize();

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		switch ((PACKET_GC)packetType)
		{
		case PACKET_GC.GC_TOURNAMENT_APPLY:
		{
			P_GC_TOURNAMENT_APPLY info = packetObj as P_GC_TOURNAMENT_APPLY;

			if (info.result == true)
			{
				PopupManager.ShowToastID("Tournament_28"); //토너먼트 참가 신청이 완료되었습니다.	

			}
			else
			{
				// Without a root the handler returns here, so neither the failure toast nor the
				// isApplyed update happens.
				if (_CurrentRoot == null)
					return;
				
				GUItournamentLobby _guiTournamentLobby = _CurrentRoot as GUItournamentLobby;
				_guiTournamentLobby._wasApply = false;
				
				PopupManager.ShowToastID("Tournament_29"); //토너먼트 참가 신청에 실패하였습니다.
			}


			// Reached on success, or on failure when a root exists, and stores the server's
			// result.
			GameGlobal.Instance().tournamentInfo._tournamentPlayInfo.isApplyed = info.result;
		}
		break;
		case PACKET_GC.GC_TOURNAMENT_PLAYER_INFO:
		{
			GUItournamentLobby _guiApplicantInfo = _CurrentRoot as GUItournamentLobby;

			// Skips the update when the root is not a GUItournamentLobby.
			if (_guiApplicantInfo != null)
				_guiApplicantInfo.SetLobbyUI();
		}
		break;
		
		case PACKET_GC.GC_TOURNAMENT_CANCEL:
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
		}
		break;
		}

	}
}
