/*
 * Handles the main story mode scene. Entry clears StorymodeManager, registers ReceiverObj and then
 * runs a pending direct move or shows the store popup. Tutorial packets go to the direction
 * tutorial, and mission rewards refresh the story main UI.
 */
using UnityEngine;
using static Packet_GC;

public class StorymodeSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_STORYMODE;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUIstorymodeMain";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/STORY_UI_ROOT";
		}
	}

	void OnEnable()
	{
		StorymodeManager.Instance.Clear();

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		Initialize();

		if (ProcessTutorials())
		{
		}
		else
		{
			if (DirectMoveManager.Instance.HasWork())
			{
				DirectMoveManager.Instance.DoWork();
			}
			else
			{
				IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
			}
		}
	}

	private bool ProcessTutorials()
	{
		return false;
	}

	/// <summary>
	/// Runs tutorials in this scene as DirectionTutorialOutGame through the generic
	/// ProcessTutorial.
	/// </summary>
	public override bool ProcessTutorial(string name)
	{
		// 튜토리얼 곂침 방지
		return ProcessTutorial<DirectionTutorialOutGame>(name);
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		switch ((PACKET_GC)packetType)
		{
		case PACKET_GC.GC_USE_TUTORIAL:
		{
			P_GC_USE_TUTORIAL info = packetObj as P_GC_USE_TUTORIAL;

			if (_directionTutorial != null)
			{
				_directionTutorial.OnRecvPacket(info);
			}
		}
		break;

			// 스토리 진행중 미션 완료하면 이 패킷이 온다.
		case PACKET_GC.GC_REWARD_USER_MISSION:
		{
			// There is no null check here, so this case expects the current root to carry
			// GUIstorymodeMain.
			GUIstorymodeMain _guiStoryModeMain = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIstorymodeMain>();
			_guiStoryModeMain.Refresh();
		}
		break;
		}
	}
}
