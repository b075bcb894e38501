/*
 * Handles the interleague scene. On enable it routes packets to ReceiverObj, initializes, then
 * either runs a pending direct move or checks the store popup on entry. While this scene is
 * current, a GC_INTERLEAGUE_INFO packet shows the interleague result and other packets are
 * ignored.
 */
using UnityEngine;

public class InterleagueSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType { get { return GameGlobal.SCENE.SCENE_INTERLEAGUE; } }
	public override string _ComponentName { get { return "GUIinterleague"; } }
	public override string _PrefabName { get { return "Prefab/INTERLEAGUE_UI_ROOT"; } }

	void OnEnable()
	{
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);

		Initialize();

		if(DirectMoveManager.Instance.HasWork())
		{
			DirectMoveManager.Instance.DoWork();
		}
		else
		{
			IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
		}
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_INTERLEAGUE)
			return;

		switch ( (Packet_GC.PACKET_GC)packetType )
		{
			case Packet_GC.PACKET_GC.GC_INTERLEAGUE_INFO:
			{
				util.ShowInterleagueResult();
			}
			break;
		}
	}
}
