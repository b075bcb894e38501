/*
 * Runs the time box tutorial. Phases toggle scrolling or add a tutorial item by ID. A
 * GC_USE_TUTORIAL reply for tutorial_timebox_equip becomes a locally built reward packet: slot 0
 * is cleared and the reward mail comes from the tutorial's reward info. That packet goes to the
 * GUI's normal reward handler.
 */
using UnityEngine;
using System;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_TimeboxScene : DirectionTutorialOutGame
{
	public DirectionTutorialOutGame_TimeboxScene() { }
	
	public override bool ProcessTutorialPhase(TutorialPhase phase)
	{
		GUItimebox guiTimebox = _scene._CurrentRoot as GUItimebox;

		if(false == base.ProcessTutorialPhase(phase))
			return false;
		
		
		switch (phase.type) {
			case TUTORIAL_PHASE_TYPE.SCROLL_ENABLE:
				{
					string enableStr = phase._argList [0];
					// Only the exact text "TRUE" turns scrolling on.
					bool isEnable = (enableStr.Equals ("TRUE")) ? true : false;
					guiTimebox.SetScrollEnable (isEnable);
				}
				break;
			case TUTORIAL_PHASE_TYPE.CUSTOM:
				{
					string customType = phase._argList [0];
					if (customType.Equals ("CLIENT_TIMEBOX_TEMP")) {
						// int.Parse throws on text that is not a number, unlike the TryParse
						// checks used in the other scenes.
						int itemInfoID = int.Parse (phase._argList [1]);
						guiTimebox.AddTutorialItem (itemInfoID);
					}
				}
				break;
		}

	
		return true;
	}
	
	public override bool OnRecvPacket(PACKET_BASE packet)
	{
		if(false == base.OnRecvPacket(packet))
			return false;
		
		if (packet.type == (int)Packet_GC.PACKET_GC.GC_USE_TUTORIAL)
		{
			P_GC_USE_TUTORIAL	recvP = (P_GC_USE_TUTORIAL)packet;
			TUTORIAL_INFO tut = DataManager.instance.GetTutorial ("tutorial_timebox_equip");
			
			if(recvP.tutorialIndex == tut.tutorialIndex)
			{
				P_GC_REWARD_TIMEBOX recvData = new P_GC_REWARD_TIMEBOX();
				recvData.slotNo 					= 0;
				// The equip data is taken from the inventory, and slot 0 is then reset with item
				// 0, open time -1 and grade 0.
				recvData.userEquipTimeBox 			= GameGlobal.Instance ().Inventory._userEquipTimeBox;
				recvData.userEquipTimeBox.timeBoxOpenSlot[0].itemInfoID = 0;
				recvData.userEquipTimeBox.timeBoxOpenSlot[0].openTime   = -1;
				recvData.userEquipTimeBox.timeBoxOpenSlot[0].grade      = 0;

				// The three bonus mail slots are filled with empty mail entries.
				for(int i=0;i<3;i++){
					recvData.bonusRewardMailInfo[i] = new USER_MAIL_INFO ();
				}
				// The reward mail's type, ID and value come from the tutorial's reward info, and
				// its name and message are converted with Utility.StringToByte.
				recvData.rewardMailInfo.seq 		= 1;
				recvData.rewardMailInfo.itemType 	= tut.rewardItemInfo.reward_ItemType;
				recvData.rewardMailInfo.iteminfo_ID = tut.rewardItemInfo.reward_iteminfoID;
				recvData.rewardMailInfo.itemValue 	= tut.rewardItemInfo.reward_iteminfo_value;
				recvData.rewardMailInfo.nickName 	= Utility.StringToByte (tut.rewardItemInfo.nameIndex, -1, -1);
				recvData.rewardMailInfo.message 	= Utility.StringToByte (tut.rewardItemInfo.messageIndex, -1, -1);
				// The receiving GUI is taken from the GUIManager's current root UI, not from
				// _scene.
				GUItimebox ui		= GUIManager.Instance._goCurrentRootUI.GetComponent<GUItimebox> ();
				ui.OnReceive_GC_REWARD_TIMEBOX(recvData);

				return true;
			}
		}

		return true;
	}
}
