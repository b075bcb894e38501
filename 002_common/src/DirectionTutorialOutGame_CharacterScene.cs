/*
 * Drives the character screen's tutorial on the client by placing made-up characters in the
 * inventory and feeding the GUI fake results, so gacha and enchant can be shown step by step.
 * Phases arrive through ProcessTutorialPhase and server replies through OnRecvPacket. Both run the
 * base handler first and stop if it returns false. The ENCHANT_FEED custom phase must come before
 * ENCHANT: it adds a dummy target at _dummySeq and records each feed character's seq in
 * _lstEnchantFeedSeq, and ENCHANT later removes those seqs and rewrites the _dummySeq entry. Once
 * the server answers, real records replace the dummies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GodLib;

//아웃게임 다이렉션 튜토리얼
public class DirectionTutorialOutGame_CharacterScene : DirectionTutorialOutGame 
{

	/// <summary>
	/// All dummy handlers share this seq (long.MaxValue - 1) as the dummy target, and OnRecvPacket
	/// removes it after the enchant tutorial. It sits just below the feed seqs, which start at
	/// long.MaxValue - 10.
	/// </summary>
	long _dummySeq = long.MaxValue - 1; // 재료로 올린 캐릭터 
	/// <summary>
	/// Holds the feed seqs from the latest ENCHANT_FEED phase so that ENCHANT can take them out of
	/// the inventory again.
	/// </summary>
	List <long>	_lstEnchantFeedSeq = new List<long> ();
	
	public DirectionTutorialOutGame_CharacterScene() { }

	public override bool ProcessTutorialPhase(TutorialPhase phase)
	{
		GUIcharacter guiCharacter = _scene._CurrentRoot as GUIcharacter;

		if(false == base.ProcessTutorialPhase(phase))
			return false;

		if (phase.type == TUTORIAL_PHASE_TYPE.SCROLL_ENABLE) 
		{
			string enableStr = phase._argList[0];
			// The match is exact and case-sensitive, so only "TRUE" turns scrolling on. Any other
			// text, "true" included, turns it off.
			bool 	isEnable = (enableStr.Equals("TRUE"))? true : false;
			guiCharacter.SetScrollEnable(isEnable);
		} 
		else if(phase.type == TUTORIAL_PHASE_TYPE.CUSTOM)
		{
			string customType = phase._argList[0];
			if(customType.Equals("CLIENT_CHARACTER_ENCHANT_FEED"))
			{
				// A custom phase returns the sub-handler's result, so a parse error here fails the
				// whole phase.
				return ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED(phase);
			}
			else if(customType.Equals("CLIENT_CHARACTER_ENCHANT"))
			{
				return ProcessCustom_CLIENT_CHARACTER_ENCHANT(phase);
			}
		}
		
		return true;

	}

	/// <summary>
	/// Builds one dummy character at _dummySeq from argList[1..3] (char ID, grade, exp) and shows
	/// it as a gacha result. If any parse fails, the method logs it and returns false before the
	/// inventory is touched.
	/// </summary>
	bool ProcessCustom_CLIENT_CHARACTER_GACHA_1EA(TutorialPhase phase)
	{
		GUIcharacter guiCharacter = _scene._CurrentRoot as GUIcharacter;

		USER_ITEM_CHARACTER 		userItemInfo = new USER_ITEM_CHARACTER ();
		userItemInfo.seq				= _dummySeq;

		if(false == int.TryParse(phase._argList[1], out userItemInfo.iteminfo_char_ID))
		{
			MLog.LogError ("CLIENT_CHARACTER_GACHA_1EA parsing Error.");
			return false;
		}

		if(false == int.TryParse(phase._argList[2], out userItemInfo.grade))
		{
			MLog.LogError ("CLIENT_CHARACTER_GACHA_1EA parsing Error.");
			return false;
		}

		if(false == long.TryParse(phase._argList[3], out userItemInfo.exp))
		{
			MLog.LogError ("CLIENT_CHARACTER_GACHA_1EA parsing Error.");
			return false;
		}


		GameGlobal.Instance ().Inventory.AddCharacter (userItemInfo, true);

		// The GUI gets a 10-slot array. Slot 0 holds the dummy and the other nine are
		// default-constructed entries.
		USER_ITEM_CHARACTER[] userItemInfos = new USER_ITEM_CHARACTER[10];
		for(int i=0;i<userItemInfos.Length;i++)
		{
			userItemInfos[i] = new USER_ITEM_CHARACTER ();
		}

		userItemInfos [0] 				= userItemInfo;
		guiCharacter.OnFinishGacha (userItemInfos, -1, false);

		guiCharacter._GuiCharacterList.SortByTutorial ();
		return true;
	}

	/// <summary>
	/// Reads the feed count from argList[1], then that many triples of char ID, grade and exp. Feed
	/// n reads argList[3n+2], [3n+3] and [3n+4]. With a count of 2, it reads args 2 to 7, so
	/// argList needs at least 8 entries. The enchant target is fixed at char ID 23, grade 2, exp 0.
	/// </summary>
	bool ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED(TutorialPhase phase)
	{
		GUIcharacter guiCharacter = _scene._CurrentRoot as GUIcharacter;
		
		int feedTotalCount = 0;
		// A bad count returns false before any dummy is added.
		if(false == int.TryParse(phase._argList[1], out feedTotalCount))
		{
			MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED parsing Error.");
			return false;
		}

		USER_ITEM_CHARACTER 		srcUserItemInfo = new USER_ITEM_CHARACTER ();
		srcUserItemInfo.seq			= _dummySeq;
		srcUserItemInfo.iteminfo_char_ID = 23;
		srcUserItemInfo.grade 		= 2;
		srcUserItemInfo.exp 		= 0;
		
		GameGlobal.Instance ().Inventory.AddCharacter (srcUserItemInfo, true);

		// Clearing first means the list holds only this call's feeds, so a repeated phase does not
		// keep old seqs around.
		_lstEnchantFeedSeq.Clear ();

		for (int idx=0; idx<feedTotalCount; idx++) 
		{
			USER_ITEM_CHARACTER 		feedSrcInfo = new USER_ITEM_CHARACTER ();
			// Feed 0 gets long.MaxValue - 10, feed 1 gets long.MaxValue - 11, and so on. This
			// keeps them apart from _dummySeq at long.MaxValue - 1.
			feedSrcInfo.seq				= long.MaxValue - (idx+10); // !클라 더미 시퀀스 10 넘지 않게 
		
			if(false == int.TryParse(phase._argList[idx*3+2], out feedSrcInfo.iteminfo_char_ID))
			{
				MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED parsing Error.");
				// A failure partway through leaves the earlier feeds in the inventory and in
				// _lstEnchantFeedSeq while the phase reports false.
				return false;
			}
			
			if(false == int.TryParse(phase._argList[idx*3+3], out feedSrcInfo.grade))
			{
				MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED parsing Error.");
				return false;
			}
			
			if(false == long.TryParse(phase._argList[idx*3+4], out feedSrcInfo.exp))
			{
				MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT_FEED parsing Error.");
				return false;
			}

			_lstEnchantFeedSeq.Add(feedSrcInfo.seq);
			GameGlobal.Instance ().Inventory.AddCharacter (feedSrcInfo, true);

		}

		// After all the dummies are in, the count, list contents and tutorial sort order are
		// refreshed in this order.
		guiCharacter.RefreshCharacterCount ();
		guiCharacter._GuiCharacterList.LoadCharacterList ();
		guiCharacter._GuiCharacterList.RefreshCharacterNoMove ();
		guiCharacter._GuiCharacterList.SortByTutorial ();


		return true;

	}

	/// <summary>
	/// Makes a local enchant result from argList[1..3] (char ID, grade, exp). It removes the feed
	/// characters, replaces the _dummySeq inventory entry with a character built from those values,
	/// and passes the packet to the GUI's normal enchant-result handler. No server request is sent.
	/// </summary>
	bool ProcessCustom_CLIENT_CHARACTER_ENCHANT(TutorialPhase phase)
	{
		GUIcharacter guiCharacter = _scene._CurrentRoot as GUIcharacter;

		USER_ITEM_CHARACTER 		retUserItemInfo = new USER_ITEM_CHARACTER ();
		retUserItemInfo.seq			= _dummySeq;
		

		P_GC_ENCHANT_CHARACTER p 	= new P_GC_ENCHANT_CHARACTER ();
		p.userItemInfo 		= retUserItemInfo;
		p.walletInfo 		= GameGlobal.Instance ().WalletInfo;
		p.titleID 			= GameGlobal.Instance ().EquipInfo.titleID;
		// The result packet reuses the global wallet and equipped title, so the GUI shows current
		// values.
		p.enchantType 		= 0;


		if(false == int.TryParse(phase._argList[1], out retUserItemInfo.iteminfo_char_ID))
		{
			MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT parsing Error.");
			return false;
		}
		
		if(false == int.TryParse(phase._argList[2], out retUserItemInfo.grade))
		{
			MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT parsing Error.");
			return false;
		}
		
		if(false == long.TryParse(phase._argList[3], out retUserItemInfo.exp))
		{
			MLog.LogError ("ProcessCustom_CLIENT_CHARACTER_ENCHANT parsing Error.");
			return false;
		}
		
		// 되돌아온 강화의 결과 페킷을 만듬 
		for(int idx=0; idx<_lstEnchantFeedSeq.Count; idx++)
		{
			// 이전 합성 재료들 제거 
			GameGlobal.Instance().Inventory.RemoveCharacter(_lstEnchantFeedSeq[idx]);
		}
		// The dummy entry is replaced only if ENCHANT_FEED (or another step) already put it in the
		// inventory. Otherwise the inventory keeps no grown character, but the GUI is still
		// called.
		if(GameGlobal.Instance().Inventory._characterList.ContainsKey(_dummySeq))
		{
			// 더미 리소스 성장 
			GameGlobal.Instance().Inventory._characterList[_dummySeq] = null;
			GameGlobal.Instance().Inventory._characterList[_dummySeq] = Character.Create (retUserItemInfo, false);
		}

		guiCharacter.OnReceive_GC_ENCHANT_CHARACTER (p);

		return true;
		
	}

	/// <summary>
	/// Takes the server's answer to the character tutorials and swaps the client-side dummies for
	/// the returned record. Packet types that are not handled still return true.
	/// </summary>
	public override bool OnRecvPacket(PACKET_BASE packet)
	{
		if(false == base.OnRecvPacket(packet))
			return false;

		GUIcharacter guiCharacter = _scene._CurrentRoot as GUIcharacter;

		if (packet.type == (int)Packet_GC.PACKET_GC.GC_USE_TUTORIAL)
		{
			P_GC_USE_TUTORIAL	recvP = (P_GC_USE_TUTORIAL)packet;
			
			// For the gacha tutorial, the entry at the server's seq is cleared and the server's
			// character is then added with AddCharacter, followed by a title refresh and the gacha
			// result screen.
			if(recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_character_gacha").tutorialIndex)
			{
				// 인벤토리에서 더미로 넣은 캐릭터 정보를 업데이트 해야함.
				
				// 먼저 이전에 있던 더미 캐릭터 제거
				if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvP.userItemInfo_character[0].seq))
				{
					GameGlobal.Instance().Inventory._characterList[recvP.userItemInfo_character[0].seq] = null;			
				}

				GameGlobal.Instance().Inventory.AddCharacter(recvP.userItemInfo_character[0], true);

				GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
				GameGlobal.Instance().Inventory.RefreshCharacterTitle();

				// The whole userItemInfo_character array from the packet goes to the GUI, while
				// only element 0 is put into the inventory.
				guiCharacter.OnFinishGacha(recvP.userItemInfo_character, -1, false);
				guiCharacter._GuiCharacterList.SortByTutorial ();
				return true;

			}
			else if(recvP.tutorialIndex == DataManager.instance.GetTutorial("tutorial_character_enchant").tutorialIndex)
			{

				// For the enchant tutorial, the entry at the server's seq is cleared and the
				// _dummySeq character is removed before the real one is added. The GUI is then
				// shown a smelt result built from it.
				if(GameGlobal.Instance().Inventory._characterList.ContainsKey(recvP.userItemInfo_character[0].seq))
				{
					GameGlobal.Instance().Inventory._characterList[recvP.userItemInfo_character[0].seq] = null;			
				}
	
				GameGlobal.Instance().Inventory.RemoveCharacter(_dummySeq);
				GameGlobal.Instance().Inventory.AddCharacter(recvP.userItemInfo_character[0], true);

				GameGlobal.Instance().Inventory.RefreshNewCharacterTitle();
				GameGlobal.Instance().Inventory.RefreshCharacterTitle();

				P_GC_SMELT_CHARACTER p = new P_GC_SMELT_CHARACTER();
				p.userItemInfo = recvP.userItemInfo_character[0];
			
				guiCharacter.OnReceive_GC_SMELT_CHARACTER (p);
				return true;
				
			}

		}
		else if(packet.type == (int)Packet_GC.PACKET_GC.GC_USER_ITEM_CHARACTER_LIST)
		{
			return true;
		}

		return true;
	}



}
