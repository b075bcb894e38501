/*
 * Message component for the my-card-pack scene. On enable it clears StorymodeManager, registers
 * ReceiverObj, initializes, and requests the card-pack rank only when no rank info is cached.
 * ReceiverObj handles just GC_USE_MY_CARD_PACK, passing it to the GUImycardPack root.
 */
using UnityEngine;

public class MycardPackSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType {
		get {
			return GameGlobal.SCENE.SCENE_MYCARD_PACK;
		}
	}

	public override string _ComponentName {
		get {
			return "GUImycardPack";
		}
	}
	
	public override string _PrefabName {
		get {
			return "Prefab/SKILL_MYPACK_UI_ROOT";
		}
	}

	void OnEnable()
	{
		StorymodeManager.Instance.Clear();
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		Initialize();

		if( WebDataManager.instance._lstMyCardPackRankInfo.Count == 0 )
			WebDataManager.instance.SendMyCardPackRank();
	}

	//Network Delegate
	
	//Receive From Server
	public void ReceiverObj(int packetType, System.Object packetObj)
	{
		GUImycardPack gui = _CurrentRoot as GUImycardPack;

		switch ((Packet_GC.PACKET_GC)packetType)
		{
		case Packet_GC.PACKET_GC.GC_USE_MY_CARD_PACK:
			P_GC_USE_MY_CARD_PACK packet = packetObj as P_GC_USE_MY_CARD_PACK;
			gui.OnReceive_GC_USE_MY_CARD_PACK(packet);
			break;
		}

	}
}
