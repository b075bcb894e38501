/*
 * Describes the free mode scene, which reuses the GUImode component with its own prefab. Awake
 * runs Initialize and then registers ReceiverObj with NetworkProcess as the scene's packet
 * handler. An auto match packet moves to the room scene, and every other packet is ignored.
 */
using UnityEngine;
using static Define;

public class ModeFreeSceneMessage : SceneMessageEx
{
    public override GameGlobal.SCENE	_SceneType {  get { return GameGlobal.SCENE.SCENE_MODE_FREE; } }
    public override string				_ComponentName		{ get { return typeof(GUImode).Name; } }
    public override string				_PrefabName			{ get { return "Prefab/MODE_FREE_UI_ROOT"; } }

	Define.PLAY_TYPE	playType;
	GameObject			_instancePopup;

	// 매칭 팝업
	GameObject	_matchingPlane;

    void Awake()
	{
		util.Unused(playType);
		util.Unused(_instancePopup);
		util.Unused(_matchingPlane);

		Initialize();
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
	}

	void Start()
	{
	}
	
	void Update()
	{
	} 

	public void ReceiverObj(int packetType, object packetObj)
	{
		Packet_GC.PACKET_GC packetId = (Packet_GC.PACKET_GC)packetType;
		switch(packetId)
		{
			case Packet_GC.PACKET_GC.GC_AUTO_MATCH:
					GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_ROOM, false);
				break;
		}
	}

    override public void    Release()
    {
        base.Release();
    }
}
