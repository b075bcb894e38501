/*
 * Handles the tournament match scene. Entry clears any stored match result, and packets are acted
 * on only while a GUItournamentMatch is the root. Player info, match-table and error packets chain
 * further match-table requests and update the observer list.
 */
using UnityEngine;
using static Packet_GC;

public class TournamentMatchSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_TOURNAMENT_MATCH;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUItournamentMatch";
		}
	} 

	public override string _PrefabName
	{
		get
		{
			return "Prefab/GUI/Tournament/TOURNAMENT_CHRACTER_MATCH";
		}
	} 

	void OnEnable()
	{
		Initialize();

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		if (GameGlobal.Instance().tournamentInfo._tournametResult != Define.TOURNAMENT_MATCH_RESULT.TMR_NONE)
		{
			GameGlobal.Instance().tournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
		}
	}

	public  void ReceiverObj(int packetType, object packetObj)
	{
		GUItournamentMatch _guiTournamentMatch = null;

		_guiTournamentMatch = _CurrentRoot as GUItournamentMatch;
		// Every packet is dropped unless the current root is a GUItournamentMatch.
		if (_guiTournamentMatch == null)
		{
			return;
		}

		switch ((PACKET_GC)packetType)
		{
		case PACKET_GC.GC_TOURNAMENT_PLAYER_INFO:
		{
			// _isReloadUI is one-shot: it is cleared here, and the match table is requested only
			// when the player is not an applicant in the current round.
			if (_guiTournamentMatch._isReloadUI == true)
			{
				_guiTournamentMatch._isReloadUI = false;

				if (GameGlobal.Instance().tournamentInfo.IsCurrentRoundApplicant() == false)
				{
					NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance().tournamentInfo.stage);
				}
			}

			// A negative stageIndex such as -1 skips the observer list update.
			if (GameGlobal.Instance().tournamentInfo.stageIndex >= 0)
			{
				_guiTournamentMatch.SetMatchList_Observer();
			}
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_CANCEL:
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, false, false);
		}
		break;

		case PACKET_GC.GC_TOURNAMENT_MATCHTABLE_INFO:
		{
			NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_IN_GROUP();
		}
		break;

		case PACKET_GC.GC_ERROR:
		{
			P_GC_ERROR info = packetObj as P_GC_ERROR;
			// This error re-requests the match table, and that reply leads back to the in-group
			// request, so the exchange repeats for as long as the error keeps coming.
			if (info.errorCode == (int)PACKET_ERROR_CODE.ERROR_TOURNAMENT_MATCHTABLE_IN_GROUP)
			{
				//요청 토너먼트 단계의 참가 신청자가 없습니다. : REFRESH
				NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance().tournamentInfo.stage);
			}
		}
		break;
		}
	}
}
