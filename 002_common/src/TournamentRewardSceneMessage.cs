/*
 * Handles the tournament reward scene. The reward packet gets no action here, and a cancel returns
 * the player to the lobby.
 */
using UnityEngine;
using static Packet_GC;

public class TournamentRewardSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_TOURNAMENT_REWARD;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUItournamentReward";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/GUI/Tournament/TOURNAMENT_REWARD_UI_ROOT";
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
		case PACKET_GC.GC_TOURNAMENT_REWARD:
		{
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
