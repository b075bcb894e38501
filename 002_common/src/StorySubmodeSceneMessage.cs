/*
 * Handles the story sub-mode scene. On entry it clears StorymodeManager, registers ReceiverObj and
 * initializes, then runs a pending direct move or shows the store popup. Tutorial packets are
 * forwarded to the active direction tutorial, if there is one.
 */
using UnityEngine;
using static Packet_GC;
using GodLib;

public class StorySubmodeSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_STORYMODE_SUB;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUIstorymode";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/STORY_SUB_UI_ROOT";
		}
	}

	void OnEnable()
	{
		StorymodeManager.Instance.Clear();

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		Initialize();

		// ProcessTutorials returns false, so entry always goes on to the direct-move or
		// store-popup check.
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

	public void ReceiverObj(int packetType, object packetObj)
	{
		PACKET_GC packet = (PACKET_GC)packetType;
		switch (packet)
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
		}
	}
}
