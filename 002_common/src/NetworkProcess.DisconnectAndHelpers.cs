/*
 * Handles a lost or forced-off connection and also holds small helpers that packet handlers in the
 * NetworkProcess partial class use. DoDisconnect closes all sockets and stops every coroutine. It
 * then picks between the in-game handling, the reconnect popup and the lobby handling, based on
 * the reconnect flags and the current scene. The lock-packet helpers clear the single lock value
 * kept on NetworkManager and hide its wait popup. The rest are predicates and inventory or UI
 * updates passed as callbacks. RefreshGuildAgit and ReceiveGetObserverServerInfo return early
 * while _showDisconnectPopup is set.
 */
using UnityEngine;
using System;
using ICSharpCode.SharpZipLib;
using Newtonsoft.Json;
using common;
using GodLib;

public partial class NetworkProcess
{
	////////////////////////////////////////////////////////////////
	public void DoDisconnect(bool useDircetReconnect = true)
	{
		MLog.Log("DoDisconnect()");
		// Reset here; RefreshGuildAgit and ReceiveGetObserverServerInfo skip their work while this
		// flag is true.
		_showDisconnectPopup = false;

		try
		{
			// The cleanup sits in finally, so coroutines are stopped and scene routing still runs
			// when closing the sockets throws; the exception is only logged.
			NetworkManager.Instance.Disconnect_All();
		}
		catch(Exception e)
		{
			MLog.LogError("DoDisconnect Exception on Socket:" + e);
		}
		finally
		{
			CoroutineEx.StopAllCoroutineEx(GameGlobal.Instance());
			GameGlobal.Instance().isContinueGame = false;

			GameGlobal.Instance().HideLoadingPopup();
			// Coroutines are stopped on every active MonoBehaviour found, not only on GameGlobal,
			// so no running routine keeps using the closed connection.
			MonoBehaviour[] allScript = GameObject.FindObjectsOfType<MonoBehaviour>();
			if(allScript != null)
			{
				foreach(MonoBehaviour one in allScript)
				{
					one.StopAllCoroutines();
				}
			}

			// Observer mode, or a false argument as passed by DoAnotherClientLogin, skips
			// reconnect handling and goes straight to the lobby path.
			if(useDircetReconnect && GameGlobal.Instance().isObserverMode == false)
			{
				if(GameGlobal.Instance().useDirectReconnectGame == false)
				{
					// In-game handling applies only to a real match: the game scene, no in-game
					// tutorial, and not a practice play type.
					if(
						GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GAME &&
						GameGlobal.Instance().isIngameTutorial == false &&
						PlayTypeHelper.Instance().IsPlayTypePractice((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == false
					)
					{
						DisconnectInGame();
					}
				}
				else
				{
					ShowReconnectPopup();
				}
				
				// With direct reconnect off, the lobby path also runs, after any in-game handling
				// above; with it on, only the reconnect popup is shown.
				if(GameGlobal.Instance().useDirectReconnectGame == false)
				{
					DisconnectInLobby(useDircetReconnect);
				}
			}
			else
			{
				DisconnectInLobby(useDircetReconnect);
			}
		}
	}
	////////////////////////////////////////////////////////////////
	
	public void DoAnotherClientLogin()
	{
		// Another client took the session, so reconnect is turned off and only the lobby path
		// runs.
		DoDisconnect(false);	
	}
	////////////////////////////////////////////////////////////////
	public void DoOrderAccountLogin()
	{
		GameGlobal.Instance().SetActiveUICameraInput(false);				//사용자 인풋을 막는다
		DradevoController.instance.Logout();
	}

	bool IsLockedGCPacket(int packetType)
	{
		// Bounds are inclusive, so a packet equal to GC_PACKET_LOCK_TYPE_BEGIN or
		// GC_PACKET_LOCK_TYPE_END also counts as locking.
		int startIndex = (int)Packet_GC.PACKET_GC.GC_PACKET_LOCK_TYPE_BEGIN;
		int endIndex = (int)Packet_GC.PACKET_GC.GC_PACKET_LOCK_TYPE_END;

		if(startIndex <= packetType && packetType <= endIndex)
			return true;
		
		return false;
	}

	void ReleaseLockPacket(int packetType)
	{
		if( IsLockedGCPacket(packetType) )
		{
			// A response inside the locked range clears the pending lock by setting it back to the
			// CG range begin value; other packets leave the lock and the wait popup untouched.
			NetworkManager.Instance._curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
			PopupManager.HideWaitLockPacket();
		}
	}

	void ReleaseLockPacketCauseError()
	{
		// Unlike ReleaseLockPacket, this clears the lock whichever packet failed.
		NetworkManager.Instance._curLockPacket = Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN;
		PopupManager.HideWaitLockPacket();
	}



	//무한도전 경기 로그 팝업 강제클로즈
	void CloseIngameMatchPopup()
	{
		POPUP_common_match_popup popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMON_MATCH) as POPUP_common_match_popup;
		if(popup != null)
			popup.Close(false);
	}


	static bool HasInterLeague(USER_INTER_LEAGUE_DATA e)
	{
		// A league_id of 0 means there is no inter-league entry.
		return e.league_id != 0;
	}

	static void ResetMercenaryInfo(bool success, int result)
	{
		if( success == true )
		{
			// Only a successful response resets the mercenary state; on failure the result code is
			// ignored and the info is kept.
			GameGlobal.Instance().MercenaryInfo.state = (int)Define.MERCENARY_STATE.MER_NONE;
			GameGlobal.Instance().MercenaryInfo.guildSeq = 0;
			GameGlobal.Instance().MercenaryInfo.expireTime = 0;
		}
	}

	static void SetOnMercenaryReward(bool success, int errorCode)
	{
		if (success == true)
		{
			GameGlobal.Instance().MercenaryInfo.existenceOfReward = false;
		}
	}

	void LeaveMacthAndUpdateUserMercenary()
	{
		Send_CG_LEAVE_MATCH();
	}

	void UpdateUserMercenaryInfo(bool success, int errorCode)
	{
		if( success == true )
		{
			// Requests fresh mercenary info for the owner's own account, and only after a success.
			Send_CG_UPDATE_MERCENARY_USER_INFO(GameGlobal.Instance().OwnerInfo.accountSeq);
		}
	}



	static void RefreshMail(USER_MAIL_INFO x)
	{
		// Entries with seq 0 or below, and mails already in the inventory under the same seq, are
		// skipped, so a repeated list adds each mail once.
		if(x.seq > 0 && GameGlobal.Instance().Inventory.GetMail(x.seq) == null)
		{
			GameGlobal.Instance().Inventory.AddMail(x);
		}
	}

	static void RefreshMallUserInfo(USER_MALL_INFO x)
	{
		// 상점의 해당 상품에 대한 사용자가 구매한 USER_MALL_INFO를 유지한다.
		GameGlobal.Instance().AllMall.UpdateUserMallInfo(x);
	}
	



	static void PopupStoreList(USER_POPUPSTORE_INFO x)
	{
		// Same rule as RefreshMail, keyed on popupstoreID.
		if(x.popupstoreID > 0 && GameGlobal.Instance().Inventory.GetPopupStoreInfo(x.popupstoreID) == null)
		{
			GameGlobal.Instance().Inventory.AddPopupStoreInfo(x);
		}
	}

	static void ClearPrefsAndLogout()
	{
		// The three settings that must survive the wipe are read first, each with a default used
		// when its key is missing.
		int localPush = -1;
		if(PlayerPrefs.HasKey("LOCAL_PUSH"))
			localPush = PlayerPrefs.GetInt("LOCAL_PUSH");

		int lastVersion = 0;
		if(PlayerPrefs.HasKey("LAST_VERSION"))
			lastVersion = PlayerPrefs.GetInt("LAST_VERSION");

		string language = "kr";
		if(PlayerPrefs.HasKey("LOCAL_LANGUAGE"))
			language = PlayerPrefs.GetString("LOCAL_LANGUAGE");

		// Every PlayerPrefs key is removed, and the saved values are then written back.
		PlayerPrefs.DeleteAll();

		// Example: a stored language of "fr" is written back as "en", while "kr" is not written at
		// all, so that key stays absent and a later read here falls back to the "kr" default.
		if(string.Equals(language, "de") || string.Equals(language, "fr") || string.Equals(language, "vn"))
			language = "en";

		// -1 marks a push setting that was never stored, so it stays absent.
		if(localPush != -1)
			PlayerPrefs.SetInt("LOCAL_PUSH", localPush);

		if(lastVersion != -1)
			PlayerPrefs.SetInt("LAST_VERSION", lastVersion);

		if(language != "kr")
			PlayerPrefs.SetString("LOCAL_LANGUAGE", language);

		GameGlobal.Instance().SetActiveUICameraInput(false);
		DradevoController.instance.Logout();
	}

	static void MoveToHomeSceneFromAgit()
	{
		// Does nothing outside the guild agit scene.
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
			GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_LOBBY,false,false,false);
	}
	
	
	static void ShowGuestInvitePopup(P_GC_SUGGEST_GUEST recvPacket)
	{
		//메인 회면일때 초대 팝업을 표시한다.
		if(GameGlobal.Instance().currentSceneMsg != null)
		{
			// The invite popup is suppressed during a tutorial and in the room, game and login
			// scenes; if there is no current scene message, the packet is dropped.
			if( GameGlobal.Instance().currentSceneMsg.IsPlayingTutorial() == false &&
			   	GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_ROOM &&
			   	GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME &&
			   	GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOGIN )
			{
				PopupManager.ShowPopupEx(new PopupInfo(){ popupType = PopupManager.POPUPTYPE.GUEST_INVITE, arg = new POPUP_common_popup_invite.ARG(){ _Packet = recvPacket } });
			}
		}
	}

	static bool IsHiddenCardOfSkill(USER_HIDDEN_CARD x, CHARACTER_SKILL_INFO skillInfo)
	{
		return x.hiddenCardID == skillInfo.skillID;
	}

	static void AddHiddenCard(Inventory inven, USER_HIDDEN_CARD x)
	{
		// Records with seq 0 or below are not added; the next three helpers follow the same rule.
		if (x.seq > 0)
			inven._hiddenCardList.Add(x);
	}

	static void AddTitle(Inventory inven, USER_TITLE x)
	{
		if (x.seq > 0)
			inven.AddTitle(x);
	}

	static void AddDice(Inventory inven, USER_ITEM_DICE x)
	{
		if (x.seq > 0)
			inven.AddDice(x);
	}

	static void AddOtherItem(Inventory inven, USER_ITEM_OTHER x)
	{
		if (x.seq > 0)
			inven.AddOrUpdateOtherItem(x);
	}

	static bool IsBoughtGuildShopBuff(GUILD_SHOP_INFO_BUFF x, P_GC_BUY_GUILD_SHOP recvPacket)
	{
		return x.id == recvPacket.userGuildShop.productID;
	}

	static bool IsBoughtGuildShopNormal(GUILD_SHOP_INFO_NORMAL x, P_GC_BUY_GUILD_SHOP recvPacket)
	{
		return x.id == recvPacket.guildShopNormalID;
	}

	static bool IsSameInterLeague(USER_INTER_LEAGUE_DATA x, P_GC_INTERLEAGUE_NATION_SELECT recvPacket)
	{
		return x.league_id == recvPacket._interleague_data.league_id;
	}

	static bool IsSameInterLeague(USER_INTER_LEAGUE_DATA x, P_GC_INTERLEAGUE_RECORD_UPDATED recvPacket)
	{
		return x.league_id == recvPacket._interleague_data.league_id;
	}

	static bool IsSameInterLeagueInfo(common.dto.interleague_info x, P_GC_INTERLEAGUE_INFO recvPacket)
	{
		return x.id == recvPacket.data.id;
	}

	static bool IsSameInterLeague(USER_INTER_LEAGUE_DATA x, P_GC_INTERLEAGUE_NATION_CHANGE recvPacket)
	{
		return x.league_id == recvPacket._interleague_data.league_id;
	}

	////////////////////////////////////////////////////////////////
	/// 응답처리 부분
	////////////////////////////////////////////////////////////////

	static void RefreshGuildAgit(bool sucess)
	{
		// Skipped once a disconnect popup is up; otherwise only the agit UI is redrawn, and only
		// if it is the current root UI.
		if(Instance()._showDisconnectPopup == true)
			return;
		
		if(GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT)
		{
			GUIAgit guiAgit = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIAgit>();
			if(guiAgit != null)
				guiAgit.RefreshUI();
		}
		
		return;
	}

	static void MoveToHomeScene()
	{
		GameGlobal.Instance().ChangeScene( GameGlobal.SCENE.SCENE_LOBBY,false,false,false);

	}

	////////////////////////////////////////////////////////////////
	private static bool IsGuildReward1(GUILD_COMMON_REWARD x)
	{
		return x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_COIN_DONATE;
	}
	private static bool IsGuildReward2(GUILD_COMMON_REWARD x)
	{
		return x.type == (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_EMBLEM_CHARGE;
	}
	////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////

	private static void ReceiveGetObserverServerInfo(ObveVik.PacketWrapper pw, P_GC_TOURNAMENT_TOP_RECORD recvPacket)
	{
		if(NetworkProcess.Instance()._showDisconnectPopup == true)
			return;
		
		// The web response supplies the chat server address and auth data, while the room to watch
		// comes from the replay fields of the tournament record.
		ObveVik.Packet.ReceiveGetObserverServerInfo serverInfoPacket = pw._ReceivePacket as ObveVik.Packet.ReceiveGetObserverServerInfo;

		ObserverHelper._chatServerInfo = serverInfoPacket.chatServerInfo;

		// Replaces any earlier target; _type is not changed here, so OnReceive_OC_LOGIN uses
		// whatever type was set last.
		ObserverHelper._observerInfo = new ObserverHelper.ObserverInfo();
		ObserverHelper._observerInfo.gameroomID = recvPacket.record.replayGameroomID;
		ObserverHelper._observerInfo.gameserverID = recvPacket.record.replayGameserverID ;
		ObserverHelper._observerInfo.roomStartTime = recvPacket.record.replayRoomStartTime;

		// Connecting starts the observer chain in ObserverHelper: OC_CONNECT_OK sends the login,
		// and OC_LOGIN joins the room.
		NetworkManager.Instance.Connect_Observer(serverInfoPacket.chatServerInfo.address, serverInfoPacket.chatServerInfo.port);
	}
}
