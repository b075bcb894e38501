/*
 * Handles the siege scene: it registers ReceiverObj, then runs a pending direct move or shows the
 * store popup. Each siege-state notification refreshes the siege UI.
 */
using UnityEngine;
using static Packet_GC;

public class SiegeSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_SIEGE;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUIsiege";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/SIEGE_UI_ROOT";
		}
	}

	void OnEnable()
	{
		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		Initialize();

		if (DirectMoveManager.Instance.HasWork())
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
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_SIEGE)
		{
			return;
		}

		PACKET_GC packet = (PACKET_GC)packetType;
		switch (packet)
		{
			// NTF
		case PACKET_GC.GC_NTF_SIEGE_STATE:
			{
			GUIsiege guiSiege = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIsiege>();

			// A missing GUIsiege on the current root skips the refresh without error.
			if (guiSiege != null)
				guiSiege.Refresh();
			}
			break;
		}
	}
}
