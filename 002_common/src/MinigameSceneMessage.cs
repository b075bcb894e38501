/*
 * Message component for the minigame scene. When enabled, it initializes, registers ReceiverObj
 * for server packets, and then either runs a pending DirectMoveManager job or shows the entry
 * store popup. ReceiverObj applies minigame packets to the GUIminigame root: a score packet
 * returns to the select tab, a start packet flags the game as starting and copies each slot's
 * limit time, end and reward packets add mail (the reward is also listed), pause mirrors the
 * server flag, and a tutorial packet is forwarded to any active tutorial and clears the tutorial
 * stop.
 */
using UnityEngine;

public class MinigameSceneMessage : SceneMessageEx
{
	public override GameGlobal.SCENE _SceneType {
		get {
			return GameGlobal.SCENE.SCENE_MINIGAME;
		}
	}

	public override string _ComponentName {
		get {
			return "GUIminigame";
		}
	}
	
	public override string _PrefabName {
		get {
			return "Prefab/MINIGAME_UI_ROOT";
		}
	}

	void OnEnable()
	{
		Initialize();
		NetworkProcess.Instance().SetDelegateUpdateScene(ReceiverObj);
		if(DirectMoveManager.Instance.HasWork()){
			DirectMoveManager.Instance.DoWork();
		}else{
			IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);
		}
	}

	//Network Delegate
	
	//Receive From Server
	public void ReceiverObj(int packetType, System.Object packetObj)
	{
		switch ((Packet_GC.PACKET_GC)packetType)
		{
		case Packet_GC.PACKET_GC.GC_MINIGAME_SCORE:
			GUIminigame guiScore = _CurrentRoot as GUIminigame;
			guiScore.SetTab(GUIminigame.TABS.SELECT);
			break;
		case Packet_GC.PACKET_GC.GC_MINIGAME_START:
			P_GC_MINIGAME_START minigameStart = packetObj as P_GC_MINIGAME_START;
			GUIminigame guiStart = _CurrentRoot as GUIminigame;
			guiStart.IsStarting = true;

			// Exactly three slots are copied, pairing SelectedSeq[i] with the packet's
			// userItemCharacter[i] by index.
			for(int i = 0; i < 3; ++i)
			{
				Character character = GameGlobal.Instance().Inventory.GetCharacter(guiStart.SelectedSeq[i]);
				character.userItemCharacter.minigame_limittime = minigameStart.userItemCharacter[i].minigame_limittime;
			}
			break;
		case Packet_GC.PACKET_GC.GC_MINIGAME_END:
			P_GC_MINIGAME_END minigameEnd = packetObj as P_GC_MINIGAME_END;

			GameGlobal.Instance().Inventory.AddMail(minigameEnd.userMailInfo_finalReward);
			break;
		case Packet_GC.PACKET_GC.GC_MINIGAME_REWARD:
			P_GC_MINIGAME_REWARD minigameReward = packetObj as P_GC_MINIGAME_REWARD;
			GUIminigame guiReward = _CurrentRoot as GUIminigame;
			GameGlobal.Instance().Inventory.AddMail(minigameReward.userMailInfo);
			// The display name is built from the mail's item type, info ID and value using the
			// NONE##TRUE##TRUE format.
			guiReward.RewardList.Add(new REWARD_ITEM_INFO { reward_ItemType = minigameReward.userMailInfo.itemType, reward_iteminfoID = minigameReward.userMailInfo.iteminfo_ID, reward_iteminfo_value = minigameReward.userMailInfo.itemValue, nameIndex = StringManager.GetDisplayString("NONE##TRUE##TRUE", minigameReward.userMailInfo.itemType, minigameReward.userMailInfo.iteminfo_ID, minigameReward.userMailInfo.itemValue) , messageIndex = Utility.ByteToString(minigameReward.userMailInfo.message) });
			break;
		case Packet_GC.PACKET_GC.GC_MINIGAME_PAUSE:

			P_GC_MINIGAME_PAUSE minigamePause = packetObj as P_GC_MINIGAME_PAUSE;
			GUIminigame guiPause = _CurrentRoot as GUIminigame;
			guiPause.IsGameStop = minigamePause.isPause;
			break;
		case Packet_GC.PACKET_GC.GC_USE_TUTORIAL :
			P_GC_USE_TUTORIAL tutorial = packetObj as P_GC_USE_TUTORIAL;
			if(_directionTutorial != null)
			{
				_directionTutorial.OnRecvPacket(tutorial);
			}

			GUIminigame guiPauseTutorial = _CurrentRoot as GUIminigame;
			guiPauseTutorial.IsTutorialStop = false;

			break;
		}
	}

	/// <summary>
	/// Tutorials in this scene run as DirectionTutorialOutGame.
	/// </summary>
	public override bool ProcessTutorial(string name)
	{
		return ProcessTutorial<DirectionTutorialOutGame>(name);
	}
}
