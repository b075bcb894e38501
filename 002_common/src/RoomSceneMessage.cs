/*
 * Message component for the room scene. On enable it registers ReceiverObj and initializes.
 * ReceiverObj needs a GUIroom root and forwards user-info and friends-info packets to it; other
 * packet types are ignored.
 */
using GodLib;
using UnityEngine;

public class RoomSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType {
		get {
			return GameGlobal.SCENE.SCENE_ROOM;
		}
	}

	public override string _ComponentName {
		get {
			return "GUIroom";
		}
	}
	
	public override string _PrefabName {
		get {
			return "Prefab/ROOM_UI_ROOT";
		}
	}

	void OnEnable()
	{
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		Initialize();
	}
	
	//Network Delegate
	
	//Receive From Server
	public void ReceiverObj(int packetType, System.Object packetObj)
	{
		GUIroom guiRoom = null;
		guiRoom = _CurrentRoot as GUIroom;
		// With no room root the packet is logged as an error and dropped, not kept for later.
		if(guiRoom == null) {
			MLog.LogError("guiRoom == null");
			return;
		}

		switch ((Packet_GC.PACKET_GC)packetType) {
		case Packet_GC.PACKET_GC.GC_USER_INFO:
			P_GC_USER_INFO userinfo = packetObj as P_GC_USER_INFO;
			MLog.Log("recevPacket : " + userinfo.userInfo.accountSeq);
			guiRoom.OnReceiveUserInfo(userinfo);
			break;
		case Packet_GC.PACKET_GC.GC_FRIENDS_INFO:
			P_GC_FRIENDS_INFO friend = packetObj as P_GC_FRIENDS_INFO;
			guiRoom.OnReceiveFriendInfo(friend);
			break;
		}
	}

	public override void Release()
	{
		base.Release();
	}
}
