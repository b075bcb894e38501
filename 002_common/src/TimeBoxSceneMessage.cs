/*
 * Handles the timebox scene. On entry it may start or report the timebox equip guide tutorial;
 * otherwise it runs a pending direct move or shows the store popup. ReceiverObj passes each
 * timebox packet to the matching handler on the GUItimebox root, and tutorial packets to the
 * direction tutorial.
 */
using UnityEngine;
using static Packet_GC;

public class TimeBoxSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType
	{
		get
		{
			return GameGlobal.SCENE.SCENE_TIMEBOX;
		}
	}

	public override string _ComponentName
	{
		get
		{
			return "GUItimebox";
		}
	}

	public override string _PrefabName
	{
		get
		{
			return "Prefab/TIMEBOX_UI_ROOT";
		}
	}

	void OnEnable()
	{
		Initialize();

		NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

		string tutorialName = "tutorial_timebox_equip";
		// The guide is handled only when allowed and not yet completed. In every other case entry
		// falls through to the direct-move or store-popup check.
		if (util.CanGuideMissionTutorial(tutorialName) && !IsTutorialCompleted(tutorialName))
		{
			// If an item is already equipped, the tutorial is reported to the server by
			// tutorialIndex instead of being played. A missing TUTORIAL_INFO sends nothing.
			if (IsEquipSlotExist())
			{
				TUTORIAL_INFO info = DataManager.instance.GetTutorial(tutorialName);
				if (info != null)
					NetworkProcess.Instance().Send_CG_USE_TUTORIAL(info.tutorialIndex, 1, 0, 0, 0, 0);
			}
			else
			{
				ProcessTutorial(tutorialName);
			}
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

	private bool IsEquipSlotExist()
	{
		// Returns true at the first open slot whose itemInfoID is above 0. For IDs 0, 0, 12 it
		// stops at the third slot; all zeros or an empty array give false.
		for (int i = 0; i < GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot.Length; ++i)
		{
			TIMEBOX_OPENSLOT_INFO timeboxOpenSlotItem = GameGlobal.Instance().Inventory._userEquipTimeBox.timeBoxOpenSlot[i];
			if (timeboxOpenSlotItem.itemInfoID > 0)
				return true;
		}

		return false;
	}

	public override bool ProcessTutorial(string name)
	{
		// 튜토리얼 곂침 방지
		return ProcessTutorial<DirectionTutorialOutGame_TimeboxScene>(name);
	}

	/// <summary>
	/// An empty override, so base Release is not called for this scene.
	/// </summary>
	public override void Release()
	{
	}

	public void ReceiverObj(int packetType, object packetObj)
	{
		// The four timebox cases use this cast without a null check, so they expect the current
		// root to be a GUItimebox.
		GUItimebox _guitimebox = _CurrentRoot as GUItimebox;

		PACKET_GC packet = (PACKET_GC)packetType;
		switch (packet)
		{
			case PACKET_GC.GC_USER_TIMEBOX_INFO:
			{
				P_GC_USER_TIMEBOX_INFO info = packetObj as P_GC_USER_TIMEBOX_INFO;
				_guitimebox.OnReceive_GC_USER_TIMEBOX_INFO(info);
			}
			break;

			case PACKET_GC.GC_USE_TIMEBOX:
			{
				P_GC_USE_TIMEBOX info = packetObj as P_GC_USE_TIMEBOX;
				_guitimebox.OnReceive_GC_USE_TIMEBOX(info);
			}
			break;

			case PACKET_GC.GC_REWARD_TIMEBOX:
			{
				P_GC_REWARD_TIMEBOX info = packetObj as P_GC_REWARD_TIMEBOX;
				_guitimebox.OnReceive_GC_REWARD_TIMEBOX(info);
			}
			break;

			case PACKET_GC.GC_USE_GIFTPOINT_TIMEBOX:
			{
				P_GC_USE_GIFTPOINT_TIMEBOX info = packetObj as P_GC_USE_GIFTPOINT_TIMEBOX;
				_guitimebox.OnReceive_GC_USE_GIFTPOINT_TIMEBOX(info);
			}
			break;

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
