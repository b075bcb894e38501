/*
 * Runs the lobby scene. OnEnable resets state left by the previous scene, starts the lobby music
 * and registers ReceiverObj as the packet delegate. It then sends many server and web requests,
 * and their callbacks refresh the lobby GUI only while the scene is still the lobby. CoStart waits
 * for the EULA flag, then either starts the in-game tutorial or runs ShowPopups. ShowPopups works
 * through its candidate popups in a fixed order, waiting one frame at a time for
 * GameGlobal._PopupCnt to reach zero before most of them. ReceiverObj routes incoming packets by
 * type to popups, inventory and GUI, then usually refreshes the whole lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GodLib;
using static Packet_GC;
using UnityEngine;
using ObveVik;
using ObveVik.Packet;

/// <summary>
/// Scene controller for the lobby. The three overrides give the base class the scene id
/// SCENE_LOBBY, the component name "GUIlobby" and the prefab path.
/// </summary>
public class LobbySceneMessage : SceneMessageEx
{
	/// <summary>
	/// Set in OnEnable by casting _CurrentRoot. It stays unset when OnEnable returns early because
	/// no root exists. Later steps, coroutines and packet handlers reach the lobby GUI through it.
	/// </summary>
	private GUIlobby _guiLobby;

	public override GameGlobal.SCENE _SceneType
	{
		get { return GameGlobal.SCENE.SCENE_LOBBY; }
	}

	public override string _ComponentName
	{
		get { return "GUIlobby"; }
	}

	public override string _PrefabName
	{
		get { return "Prefab/LOBBY_UI_ROOT"; }
	}

	/// <summary>
	/// Runs on every lobby entry. Steps before the _CurrentRoot check run even when no lobby root
	/// exists. Everything after that check needs _guiLobby. If isAllowedEULA is already true,
	/// CoStart (started near the end) never yields, so it runs to completion inside this method
	/// before the later guild mission, ranking and siege requests are sent.
	/// </summary>
	private void OnEnable()
	{
		StorymodeManager.Instance.Clear();

		// Coming from guild creation, the previous-scene record is cleared first. The GetPrevScene
		// checks below, in CoStart and in ShowPopups all read the record after this call.
		if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE)
		{
			GameGlobal.Instance().ClearPrevScene();
		}
		// ClearChat runs only when arriving from login. Arrivals from other scenes leave
		// ChatManager's chat as it is.
		if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_LOGIN)
		{
			ChatManager.Instance.ClearChat();
		}

		BackButtonController.instance.Wait = false;

		// The EULA prompt applies only to device builds on Android or iOS, never in the editor,
		// and needs a LocalUser. The review clause reduces to "not (REVIEW and
		// patch_review_hide)". For example, REVIEW with patch_review_hide true skips the prompt,
		// while any other server type with hide set still shows it.
		if (!Application.isEditor)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (DradevoUser.Instance.LocalUser != null && 
					(GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW ||
					(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == false)
					)
				)
				{
					// Only an unaccepted EULA opens the WRAP popup. CoStart later polls
					// isAllowedEULA every frame before running tutorials or popups.
					if(DradevoController.instance.isAllowedEULA == false)
						PopupManager.ShowPopupEx(new PopupInfo
						{
							popupType = PopupManager.POPUPTYPE.WRAP
						});
				}
			}
		}
		
		// Initialize and the local login packet are sent before the root check, so they happen
		// even if this method returns early below.
		Initialize();
		NetworkProcess.Instance().Send_CG_LOCALLOGIN();

		// The current BGM is stopped explicitly only when returning from a game. The lobby track
		// is requested in every case.
		if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GAME)
			SoundManager.instance.StopBGM();

		SoundManager.instance.Play(new SoundInfo {isBGM = true, soundName = "Sound/BGM_Lobby"});
        // The delegate is registered before the many Send_ calls further down, and ReceiverObj
        // handles replies such as GC_USER_MAIL_LIST and the item list pages.
        NetworkProcess.Instance().SetDelegateUpdateScene(new DelegateUpdateScene(ReceiverObj));

        // Without a root UI, nothing after this point runs: no countdown coroutines, web data
        // load, mail, guild or mercenary requests, and no CoStart.
        if(_CurrentRoot == null)
		{
			return;
		}

		_guiLobby = _CurrentRoot as GUIlobby;
		_guiLobby.Initialize();

        // The match table for the stored stage is requested only when both tournamentInfo and its
        // inner info are loaded.
        if (GameGlobal.Instance().tournamentInfo != null && GameGlobal.Instance().tournamentInfo.info != null)
        {
            NetworkProcess.Instance().Send_CG_TOURNAMENT_MATCHTABLE_INFO(GameGlobal.Instance().tournamentInfo.stage);
        }

        // The coroutines are stopped and restarted by name so that re-entering the lobby does not
        // leave two copies running. String-based StopCoroutine stops only coroutines that were
        // started with the same string, which is why these are started by name too.
        StopCoroutine("CheckTournamentRemainTime");
		StartCoroutine("CheckTournamentRemainTime");

		StopCoroutine("CheckLeagueTournamentRemainTime");
		StartCoroutine("CheckLeagueTournamentRemainTime");

		// The callback may arrive after the lobby is gone. Unity's overloaded == makes "this ==
		// null" true for a destroyed component, and the scene check skips the refresh once another
		// scene is current.
		WebDataManager.instance.Load(() =>
		{
			if(this == null || this.gameObject == null)
			{
				return;
			}

			if( GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
			{
				return;
			}

			_guiLobby.Refresh();
		}, true);

		// The mail list and popup store list are requested on every lobby entry, whatever is
		// already cached.
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();	
		NetworkProcess.Instance().Send_CG_USER_POPUPSTORE_LIST();

		// The manager is reset before the first page request, which passes -1. ReceiverObj fills
		// it from GC_USER_MISSION_COMPLETE_ITEM_LIST and GC_USER_MAKE_ITEM_LIST and asks for later
		// pages with GetLastSequenceId.
		GameGlobal.Instance()._completeItemManager.Init();
		NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(-1);
		NetworkProcess.Instance().Send_CG_USER_MAKE_ITEM_LIST(-1);

		// The badge is set at once from the cached count. When that count is 0 or less, notices
		// are fetched, and the callback looks up GUIlobby again through GUIManager rather than
		// _guiLobby before setting the new count.
		_guiLobby._c._guiImageNotice.SetImageNoticeCount(DradevoController.instance.GetImageNoticeCount());
		if (DradevoController.instance.GetImageNoticeCount() <= 0 )
        {
			DradevoController.instance.GetImageNotice(() => 
			{
				if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY) 
                {
					return;
				}
				GUIlobby gui = GUIManager.Instance._goCurrentRootUI.GetComponent<GUIlobby>();
				if(gui == null)
				{
					return;
				}

				gui._c._guiImageNotice.SetImageNoticeCount(DradevoController.instance.GetImageNoticeCount());
			});
        }

        // Each chat connection is opened only if the NetworkManager reports it as not connected,
        // so repeated lobby entries do not reconnect.
        if (NetworkManager.Instance.IsChatServerConnected() == false)
        {
			ChatManager.Instance.ConnectServer();
		}

		if (NetworkManager.Instance.IsGuildChatServerConnected() == false)
            GuildChatManager.Instance.ConnectServer();

		GameGlobal.Instance().SendPromoReward();

		GuildManager.instance.SendGuildSchedule(null, false);
		
		// The guild block runs only for a positive OwnerGuildSeq.
		if (GameGlobal.Instance().OwnerGuildSeq > 0)
		{
			GuildManager.instance.SendGetGuildSkinMissionReward(null, false);
			GuildManager.instance.SendOwnerGuildInfo(()=>
			{
				if (util.Disconnected(this)) return;

				if( GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
                    return;

				// The loop looks for the first skin in skin_id_list that is not yet in
				// _lstShownDirectionSkin, and break limits it to one request. For example, skins
				// {3, 7} with shown {3} send one SendGetSkinDirectList call for the missing 7.
				if( GuildManager.instance._ownerGuildInfo != null )
				{
					foreach (int skinID in GuildManager.instance._ownerGuildInfo.skin_id_list)
						if(GuildManager.instance._lstShownDirectionSkin.Contains(skinID) == false)
                        {
							GuildManager.instance.SendGetSkinDirectList(null, false);
							break;
                        }
				}
			}, false);

			// Owner info is requested only while it is not cached. Its callback only checks the
			// disconnect and scene guards and does nothing else.
			if( GuildManager.instance._ownerInfo == null )
			{
				GuildManager.instance.SendOwnerInfo((bool success) =>
				{
					if (util.Disconnected(this)) return;

					if( GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
                        return;
				}, false);
			}
			// This refresh runs right away, before any of the guild requests above have answered.
			_guiLobby.Refresh();

			NetworkProcess.Instance().Send_CG_UPDATE_USER_GUILD_INFO();

			// 만료된 용병이면 갱신 요청
			if( GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_HIRED &&
				GameGlobal.Instance().MercenaryInfo.expireTime <= TimeManager.GetCurrntUTCTime() )
			{
				// The mercenary update is sent for a hired mercenary whose expireTime is at or
				// before the current UTC time. Equal times count as expired, so expireTime 1000
				// with the current time at 1000 sends the update.
				NetworkProcess.Instance().Send_CG_UPDATE_MERCENARY_USER_INFO( GameGlobal.Instance().OwnerInfo.accountSeq );
			}

			// The flag is cleared before the popup is shown, so FIRED_BY_GUILD appears once for
			// each time the flag is set.
			if (GameGlobal.Instance()._isShowDismissMercenary)
			{
				GameGlobal.Instance()._isShowDismissMercenary = false;
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = StringManager.Instance().GetString("FIRED_BY_GUILD")
				});
			}
		}

		// This check sits outside the guild block. A mercenary in the MER_APPLY_MARKET state
		// fetches its guild request list whether or not the user owns a guild.
		if (GameGlobal.Instance().MercenaryInfo.state == (int)Define.MERCENARY_STATE.MER_APPLY_MARKET)
		{
			GuildManager.instance.SendMercenaryRequestList((List<long> requestGuildList) =>
			{
				if (util.Disconnected(this)) return;

				_guiLobby.Refresh();	// 팝업 개수 표시해야 하므로 갱신
			}, GameGlobal.Instance().OwnerInfo.accountSeq, true);
		}

		_guiLobby.ShowRecommendMark();
		GameGlobal.Instance().SetActiveUICameraInput(true);

		// DRADEVO_USE is written as 1 only when the key is missing. An existing value is never
		// overwritten here.
		if (PlayerPrefs.HasKey("DRADEVO_USE") == false) 
			PlayerPrefs.SetInt("DRADEVO_USE", 1);

        // If the EULA wait loop in CoStart does not yield, the whole coroutine runs synchronously
        // before the next statement.
        StartCoroutine(CoStart());
		if(GameGlobal.Instance().OwnerGuildSeq > 0)
		{
			NetworkProcess.Instance().Send_CG_USER_GUILD_MISSION_LIST(-1);
		}


		// The right menu is refreshed only for a successful ladder reply while this component
		// still exists.
		FriendManager.instance.SendGetMyRankLadderInfo((bool success) => 
		{
			if (util.Disconnected(this))
				return;

			if(success == false)
			{
				return;
			}
			this._guiLobby._c._guiRightMenu.Refresh();
		});

		// SendAll is issued only while the interleague info id is 0. Its callback refreshes only
		// the interleague lobby button.
		if (InterleagueManager.instance._info.id == 0) 
		{
			InterleagueManager.instance.SendAll (() => 
			{
				if( util.Disconnected(this) ) return;
				this._guiLobby._c._guiInterLeagueLobbyButton.Refresh();
			});
		}

		// Siege default info is requested only when the siege dictionary is empty, so one
		// successful load is not repeated on later entries.
		if (SiegeManager.instance._dicData.Count == 0) 
		{
			SiegeManager.instance.SendSiegeDefaultInfo(null);
		}
	}

	/// <summary>
	/// Returns true only when the in-game story tutorial was started. CoStart then skips
	/// CheckPopups entirely for this entry.
	/// </summary>
	private bool ProcessTutorials()
	{
		if (ProcessTutorialInGame())
			return true;

		return false;
	}

	/// <summary>
	/// Runs the second phase of entry. It shows the chat room info after a game, counts the entry
	/// and waits for the EULA, then runs either the tutorial or the popup queue. After that it
	/// clears direct moves and lazily loads data whose caches are still empty. Every callback
	/// checks util.Disconnected before touching the GUI.
	/// </summary>
	private IEnumerator CoStart()
    {
		if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			ChatManager.Instance.DisplayRoomInfo();
		}

		// The entry counter is raised before ShowPopups reads it. For example, 19 earlier entries
		// become 20 here, and 20 % 20 == 0 then triggers the app review popup.
		AddLobbyEnterCount();

		// The loop polls once per frame. Nothing after it runs until isAllowedEULA is true.
		while (DradevoController.instance.isAllowedEULA == false)
		{
			yield return null;
		}

		if (ProcessTutorials() == false)
		{
			CheckPopups();
		}

		// Direct-move work is cleared after CheckPopups has had its chance to run it, except when
		// the current scene is already SCENE_GAME.
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
		{
			DirectMoveManager.Instance.Clear();
		}

		// LoadFriend is started by name, like the other named coroutines of this class.
		StartCoroutine("LoadFriend");

		// Rankers are fetched again whenever fewer than 3 are cached. For example, 2 cached
		// entries send a request, while 3 do not.
		if (FriendManager.instance._lstLastWeekRanker.Count < 3)
		{
			FriendManager.instance.SendGetLastWeekRanker(null);
		}

		if (GuildManager.instance._lstLastWeekRanker.Count < 3)
		{
			GuildManager.instance.SendGuildLastWeekRanker(null);
		}

		// A null list means the data has not been loaded. The callback copies lstItem into a new
		// List, so the inventory does not share the packet's list object. A failed reply leaves
		// the list null, and the next lobby entry asks again.
		if (GameGlobal.Instance().Inventory._lstSkillCardRatingItem == null)
		{
			WebNetworkMgr.instance.SendMiscSkillCardRatingUserPointList((pw) =>
			{
				if (util.Disconnected(this))
				{
					return;
				}
				if (pw._Success == false)
				{					
					return;
				}
				PacketReceiveMiscSkillCardRatingUserPointList packet = pw._ReceivePacket as PacketReceiveMiscSkillCardRatingUserPointList;
				GameGlobal.Instance().Inventory._lstSkillCardRatingItem = new List<SkillCardRatingItem>(packet.lstItem);

				_guiLobby.Refresh(); // 인벤토리 갱신


			}, false);

			
		}
		// Handled the same way as the skill card list: requested only while null, stored as a
		// fresh copy, then followed by a lobby refresh.
		if (GameGlobal.Instance().Inventory._lstGoodsRatingItem == null)
		{
			WebNetworkMgr.instance.SendMiscGoodsRatingUserPointList((pw) =>
			{
				if (util.Disconnected(this))
				{
					return;
				}
				if (pw._Success == false)
				{
					return;
				}
				PacketReceiveMiscGoodsRatingUserPointList packet = pw._ReceivePacket as PacketReceiveMiscGoodsRatingUserPointList;
				GameGlobal.Instance().Inventory._lstGoodsRatingItem = new List<GoodsRatingItem>(packet.lstItem);

				_guiLobby.Refresh(); // 인벤토리 갱신
			}, false);
		}

		// The daily buff and map requests go out only after their stored limit times have passed.
		GetTodayBuffEvent();

		NetworkProcess.Instance().Send_CG_USER_RECOMMEND_INFO();
		_guiLobby.Refresh();
	}

	/// <summary>
	/// Sends the friend request list, yields once and ends. Its callback refreshes the lobby when
	/// the reply comes back.
	/// </summary>
	IEnumerator LoadFriend()
	{
		FriendManager.instance.SendGetFriendRequestList((x) =>
		{
			_guiLobby.Refresh();
		}, false);

		yield return null;
	}

	/// <summary>
	/// One current time is used for both checks. Each request is sent only when its limit is
	/// strictly below that time. For example, a limit of 500 with a current time of 600 sends the
	/// request, while a limit of 600 does not.
	/// </summary>
	private void GetTodayBuffEvent()
	{
		long currentUTCTime = TimeManager.GetCurrntUTCTime();
		if (GameGlobal.Instance().todayBuffEventLimitTime < currentUTCTime)
		{
			NetworkProcess.Instance().Send_CG_DAY_BUFF_EVENT();
		}

		if (GameGlobal.Instance()._dayMapLimitTime < currentUTCTime)
        {
			NetworkProcess.Instance().Send_CG_TODAY_MAP_INFO();
        }
	}

	/// <summary>
	/// Scales the JOYMALL_TUTORIAL_LIMIT_JOY define by 100000000 and compares it with the wallet
	/// joy_value using &gt;=. For example, a define of 3 gives a limit of 300000000, and a
	/// joy_value of exactly 300000000 already returns true.
	/// </summary>
	private bool IsJoymallTutorialEnable()
	{
		long joy = GameGlobal.Instance().WalletInfo.joy_value;
		long limit = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.JOYMALL_TUTORIAL_LIMIT_JOY) * 100000000;

		if (joy >= limit)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// A running ShowPopups is stopped first, so a second call restarts the queue instead of
	/// running two at once. Pending direct-move work takes priority, and no popup queue starts
	/// during a call that finds work.
	/// </summary>
	public void CheckPopups()
	{
		StopCoroutine("ShowPopups");

		if (DirectMoveManager.Instance.HasWork())
		{
			DirectMoveManager.Instance.DoWork();
		}
		else
		{
			StartCoroutine("ShowPopups");
		}
	}

	/// <summary>
	/// Reads the goods, craft and guild limits in that order. A missing limit for any of them
	/// returns false for every name, even unrelated ones. A name matching one of the three checked
	/// names returns false when the level from OwnerInfo.exp is below limitLevel or the tutorial
	/// flag is off. For example, "tutorial_guild_tab" with limitLevel 10 at level 8 returns false.
	/// Any other name goes to the generic ProcessTutorial with DirectionTutorialOutGame_LobbyGuide.
	/// </summary>
	public override bool ProcessTutorial(string name)
	{
		ContentLevelLimitInfo limitInfo = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GOODS);

		if (limitInfo == null)
		{
			return false;
		}

		if (name.Equals("tutorial_lobby_goods_open"))
		{
			if (util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < limitInfo.limitLevel || limitInfo.tutorial == false)
			{
				return false;
			}
		}

		limitInfo = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_CRAFT);

		if (limitInfo == null)
		{
			return false;
		}

		if (name.Equals("tutorial_complete_tab"))
		{
			if (util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < limitInfo.limitLevel || limitInfo.tutorial == false)
			{
				return false;
			}
		}

		limitInfo = DataManager.instance.GetContentLevelLimitInfo(Define.CONTENT_LEVEL_LIMIT.LL_GUILD);

		if (limitInfo == null)
		{
			return false;
		}

		if (name.Equals("tutorial_guild_tab"))
		{
			if (util.GetUserLevel(GameGlobal.Instance().OwnerInfo.exp) < limitInfo.limitLevel || limitInfo.tutorial == false)
			{
				return false;
			}
		}

		return this.ProcessTutorial<DirectionTutorialOutGame_LobbyGuide>(name);
	}

	/// <summary>
	/// Returns false once util reports the in-game tutorial as cleared. Otherwise it starts story
	/// mode with arguments 0, 1 and false and returns true.
	/// </summary>
	bool ProcessTutorialInGame()
    {
		if (util.IsClearIngameTutorial()) return false;

		//스토리 모드
		StorymodeManager.Instance.Start(0, 1, false);

		return true;
    }

	/// <summary>
	/// Shows the lobby popups in a fixed order. Each "while _PopupCnt != 0" block waits frame by
	/// frame until no popup is counted as open, so each step runs only after the popups before it
	/// have closed. Reordering steps or removing a wait can stack popups. Restarting through
	/// CheckPopups begins again at the top, but the flags and PlayerPrefs keys written below stop
	/// one-time popups from repeating.
	/// </summary>
	private IEnumerator ShowPopups()
	{
		GUIManager.Instance.UpdateBaseHud();

		// UpdateBaseHud has already run when _SkipLobbyPopup ends the queue here.
		if(GameGlobal.Instance()._SkipLobbyPopup == true)
		{
			yield break;
		}

		// When GUIManager.Instance is null, the queue restarts itself by name and this run ends.
		if (GUIManager.Instance == null)
		{
			StartCoroutine("ShowPopups");
			yield break;
		}

		// UI camera input is turned off while waiting for the root UI and turned back on once
		// _CurrentRoot exists.
		GameGlobal.Instance().SetActiveUICameraInput( false );

		while( _CurrentRoot == null )
		{
			yield return null;
		}

		GameGlobal.Instance().SetActiveUICameraInput( true );

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		//스토어 복구 구매 테스트
		if( GameGlobal.Instance()._RestoreItemExcuted == false )
		{
			// The flag is set before RestoreItem is called, so the restore runs only once for as
			// long as GameGlobal keeps _RestoreItemExcuted true.
			GameGlobal.Instance()._RestoreItemExcuted = true;
			DradevoBillingController.instance.RestoreItem(null);
		}

		// The same review rule as in OnEnable: everything in this block is skipped only on a
		// REVIEW server with patch_review_hide set.
		if (GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW ||
			(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == false)
			)
		{
			while (GameGlobal.Instance()._PopupCnt != 0)
			{
				yield return null;
			}

			int imageNoticeCount = DradevoController.instance.GetImageNoticeCount();
			
			// 조이플 팝업 처리
			if (imageNoticeCount > 0 && GameGlobal.Instance()._IsImageNoticeShowed == false )
			{
				// The stored check time defaults to "0". On a first run the difference is the
				// whole current time, and any value above 86400 passes. For example, a stored 1000
				// with a current time of 90000 gives 89000, which passes. A stored value that
				// fails to parse skips the notice. _IsImageNoticeShowed is set even when
				// SHOW_LOBBY_WEBVIEW is 0 or less and no web view opens.
				string strLobbyNotificationCheckTime = PlayerPrefs.GetString("LOBBY_NOTIFICATION_CHECK_TIME", "0");
				long lobbyLastCheckUTCTime = 0;
				
				if (long.TryParse(strLobbyNotificationCheckTime, out lobbyLastCheckUTCTime))
				{
					long currUTCTime = TimeManager.GetCurrntUTCTime();

					if (currUTCTime - lobbyLastCheckUTCTime > 86400)
					{
						if (DataManager.instance.GetUiDefineValue(UIDefine.TYPE.SHOW_LOBBY_WEBVIEW) > 0)
						{
							DradevoController.instance.ShowWebView();
						}

						GameGlobal.Instance()._IsImageNoticeShowed = true;
					}
				}
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// All four conditions must hold. For example, newbeStampCount 6 with 7 stamp entries shows
		// the popup, while 7 of 7 does not.
		if ( util.IsNewbeStampUser() && GameGlobal.Instance().IsTimeNewbeStamp() == false && TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.newbeStampTime) && GameGlobal.Instance().monthStampInfo.newbeStampCount < DataManager.instance._newbeStampList.Count)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.NEWBIE_STAMP });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// A comeback-stamp user outside the timed comeback period never gets the monthly stamp on
		// this pass. That holds even when no comeback popup appears because a day has not passed
		// or all comeback stamps are used.
		bool is_month_stamp = true;

		if (util.IsCombackStampUser() && GameGlobal.Instance().IsTimeCombackStamp() == false)
        {
			is_month_stamp = false;
			if ( TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.comebackuserStampTime) && GameGlobal.Instance().monthStampInfo.comebackuserStampCount < DataManager.instance._comebackStampList.Count)
			{
				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMEBACK_STAMP });
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// The monthly stamp shows when a day has passed since stampTime and stampCount is below
		// the entry count for the current month.
		if (is_month_stamp && TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.stampTime) && GameGlobal.Instance().monthStampInfo.stampCount < DataManager.instance.GetMonthStampListCount(GameGlobal.Instance().monthStampInfo.month))
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.STAMP });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// levelUp is set to -1 before the popup is shown, so the level-up popup appears once per
		// positive value.
		if (GameGlobal.Instance().levelUp > 0)
		{
			int level = GameGlobal.Instance().levelUp;
			GameGlobal.Instance().levelUp = -1;
			while (GameGlobal.Instance()._PopupCnt != 0)
			{
				yield return null;
			}
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.USER_LEVEL_UP, arg = level });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// 자동접속해제후 해당 팝업을 안보였을경우 표기
		bool joyRecoveryPrevPopupShowed = false;
		// The flag records whether one of the popups in this chain was shown. Beginner reward and
		// giveup both show LOWLEVEL_REWARD. A disconnect with a joy shield shows
		// DISCONNECT_RESULT. A disconnect without one only sends the clear-record packet and
		// leaves the flag false. Any other non-normal end type shows nothing.
		if (GameGlobal.Instance()._beginnerReward)
		{
			// 초보자 보상 팝업이 있을땐 조이복구 X
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.LOWLEVEL_REWARD
			});

			joyRecoveryPrevPopupShowed = true;
		}
		else if (GameGlobal.Instance().gameRecordInfo.lastType != (int)Define.GAME_END_TYPE.GET_NORMAL)
		{
			if (GameGlobal.Instance().gameRecordInfo.lastType == (int)Define.GAME_END_TYPE.GET_GIVEUP)
			{
				// 포기승패도 조이복구 팝업 X
				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.LOWLEVEL_REWARD
				});

				joyRecoveryPrevPopupShowed = true;
			}
			else if (GameGlobal.Instance().gameRecordInfo.lastType == (int)Define.GAME_END_TYPE.GET_DISCONNECTED)
			{
				// 접속해제의 경우 조이보호권 보유시 강제종료결과팝업 표시
				if (GameGlobal.Instance().GetJoyShieldCount() > 0)
				{
					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.DISCONNECT_RESULT
					});

					joyRecoveryPrevPopupShowed = true;
				}
				else
				{
					// 조이보호권 미보유시 조이 환원 기회 종료 처리
					NetworkProcess.Instance().Send_CG_CLEAR_LAST_GAME_RECORD();
				}
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// With JOY_RECOVERY pending, the sequence is reset to NONE and the popup shows whenever
		// recoverable joy is above 0, whatever the flag says. Otherwise it needs the flag to be
		// false, recoverable joy above 0 and LAST_JOY_RECOVERY_POPUP_OPEN_TIME still at its
		// default of 0.
		if (GameGlobal.Instance()._lackPropertyPreviousSequence == GameGlobal.LACK_PROPERTY_PREVIOUS_SEQUENCE.JOY_RECOVERY)
        {
			GameGlobal.Instance()._lackPropertyPreviousSequence = GameGlobal.LACK_PROPERTY_PREVIOUS_SEQUENCE.NONE;

			if ( util.GetRecoverableJoy() > 0)
			{
				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.JOY_RECOVERY, arg = false});
			}
		}
		else if (joyRecoveryPrevPopupShowed == false) 
		{
			// 재오픈했으나 팝업이 사라진 경우 보여줘야 한다
			long isShowed = long.Parse( PlayerPrefs.GetString(PlayerPrefsKey.LAST_JOY_RECOVERY_POPUP_OPEN_TIME, "0"));
			if ( util.GetRecoverableJoy() > 0 && isShowed == 0 )
			{
				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.JOY_RECOVERY, arg = false});
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// The guide popup shows while the custom event end time is still ahead and
		// tentenRewardReceived is set. For example, end time 2000 with a current time of 1500
		// leaves 500 and shows it. Ten or more continuous master wins also send a TENTEN_EVENT
		// megaphone with the owner's nickname.
		long expiredTime = GameGlobal.Instance().customEventInfo.eventEndTime;
		long remainTime = expiredTime - TimeManager.GetCurrntUTCTime();
		if (GameGlobal.Instance().tentenRewardReceived && remainTime > 0)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.USER_GUIDE_POPUP, arg = true});

			if (GameGlobal.Instance().gameRecordInfo.continuous_master_win >= 10 )
			{
				string name = Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName, -1);

				ChatManager.Instance.SendMegaPhone(ChatManager.MEGAPHONE_TYPE.TENTEN_EVENT, new object[] { name });
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		//이전 씬이 인게임이었을 경우 조이 팝업 체크
		if (GameGlobal.Instance().GetPrevScene() == GameGlobal.SCENE.SCENE_GAME)
		{
			// The threshold comes from the PLAY_TYPE_FREE_INDIVIDUAL_2 channel grade entry. The
			// dictionary indexer throws KeyNotFoundException if that entry is missing, which ends
			// this coroutine.
			CHANNEL_GRADE_INFO limitInfo = DataManager.instance._channelGradeInfoMap[(int)Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_2];

			if (GameGlobal.Instance().WalletInfo.joy_value < limitInfo.limitJoyMin)
			{
				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.FREE_CHARGE });
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		if (GameGlobal.Instance().emergencyJoy != 0)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.EMERGENCY_TICKET });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// Only exactly 3 shows the lose-streak reward popup. Counts of 2 or 4 do not.
		if (GameGlobal.Instance().continuosLoseCountForReward == 3)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.CONTINUOS_LOSE_REWARD });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		if (GameGlobal.Instance().needDropRewardPopup)
		{
			PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.DROP_REWARD });
		}



		if (GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW || 
			(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == false)
			)
		{
			while (GameGlobal.Instance()._PopupCnt != 0)
			{
				yield return null;
			}

			// The review popup is skipped on China builds and after app_review is set. It is
			// locked and appears on every 20th counted lobby entry, such as 20, 40 and 60.
			if (!BuildSetting._isChina && GameGlobal.Instance().privileageInfo.app_review == false)
			{
				int nLobbyEnterCount = PlayerPrefs.GetInt(PlayerPrefsKey.LOBBY_ENTER_COUNT, 0);

				if (nLobbyEnterCount % 20 == 0)
				{
					PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.APP_REVIEW, isLock = true });
				}
			}
		}
		
		// The scene-entry popup store is skipped on the first lobby entry after login.
		if (GameGlobal.Instance().GetPrevScene() != GameGlobal.SCENE.SCENE_LOGIN)
		{
			if (GameGlobal.Instance()._versionServerType != GameGlobal.VersionServerType.REVIEW ||
				(GameGlobal.Instance()._versionServerType == GameGlobal.VersionServerType.REVIEW && GameGlobal.Instance().patch_review_hide == false)
				)
			{
				while (GameGlobal.Instance()._PopupCnt != 0)
				{
					yield return null;
				}

				IapPopupStoreHelper.ShowPopupStore(IAP_POPUP_STORE_APPEAR_CONDITION.ENTER_SCENE);
			}
		}
		
		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// A pending popup store id shows its guide once and is then reset to 0.
		if (	  GameGlobal.Instance()._popupStoreID > 0)
		{
			IapPopupStoreHelper.ShowPopupStoreGuide(GameGlobal.Instance()._popupStoreID, false);
			GameGlobal.Instance()._popupStoreID = 0;
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		IapPopupStoreHelper.ShowPopup(IapPopupStoreHelper.CHECK_TYPE.ENTER_SCENE);

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// The guide shows when NowDayTime is greater than the stored value. The current UTC time
		// is then stored, so another show needs NowDayTime to pass that value. The default "0"
		// converts to 0, so the first check passes for any positive NowDayTime.
		long nowMidNigtTime = TimeManager.NowDayTime();
		long saveTime = Convert.ToInt64(PlayerPrefs.GetString("USER_GUIDE_POPUP", "0"));

		if (nowMidNigtTime > saveTime)
		{
			PlayerPrefs.SetString("USER_GUIDE_POPUP", TimeManager.GetCurrntUTCTime().ToString());
			PopupManager.Instance.ShowPopup(new PopupInfo { popupType = PopupManager.POPUPTYPE.USER_GUIDE_POPUP });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// Keeps only banner malls that GetMallInfo still resolves. A mall with productID above -1
		// is kept only for mallIndex 0 or 1 whose package exists and passes CheckSubDollarPricing.
		// A reached buyLimit drops the mall. For example, buyLimit 1 with buyCount 1 is skipped,
		// and buyLimit 0 skips the limit test.
		List<MALL_INFO> mallList = new List<MALL_INFO>();

		var iterMallIndex = GameGlobal.Instance().AllMall._lstMallInfo.GetEnumerator();
		while (iterMallIndex.MoveNext())
		{
			MALL_INFO mallInfo = iterMallIndex.Current.Value;
			if (GameGlobal.Instance().AllMall.GetMallInfo((Define.MALL_TYPE) mallInfo.mallType, mallInfo.mallIndex,
					mallInfo.productID) == null)
				continue;

			if (mallInfo.mallType != (int) Define.MALL_TYPE.MALL_TYPE_BANNER)
				continue;

			if (mallInfo.productID > -1)
			{
				if (mallInfo.mallIndex == 0 || mallInfo.mallIndex == 1)
				{
					if (!DataManager.instance.iapPackageMap.ContainsKey(mallInfo.productID))
						continue;
					if (!util.CheckSubDollarPricing(DataManager.instance.iapPackageMap[mallInfo.productID]))
						continue;
				}
				else
					continue;
			}

			if (mallInfo == null)
				continue;

			if (mallInfo.buyLimit > 0 && mallInfo.userInfo.buyCount >= mallInfo.buyLimit)
				continue;

			mallList.Add(mallInfo);
		}

		// Each mall seq gets a "{seq}_BANNER_MALL_POPUP" key set to 1 the first time it is seen,
		// and any new one raises isAlertPopup. The key is written even below level 5, when no
		// popup shows, so that mall never triggers the alert later.
		bool isAlertPopup = false;

		for (int iMall = 0; iMall < mallList.Count; iMall++)
		{
			if (PlayerPrefs.GetInt(string.Format("{0}_BANNER_MALL_POPUP", mallList[iMall].seq), 0) == 0)
			{
				isAlertPopup = true;
				PlayerPrefs.SetInt(string.Format("{0}_BANNER_MALL_POPUP", mallList[iMall].seq), 1);
			}
		}

		if (isAlertPopup == true && GameGlobal.Instance().GetMyLevel() >= 5)
		{
			PopupManager.Instance.ShowPopup(new PopupInfo { popupType = PopupManager.POPUPTYPE.BANNER_MALL });
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// The mission alert is checked only when no new banner mall was found. It uses the same
		// first-seen key scheme per mission_seq and only counts valid missions with a non-zero
		// display_order. The popup needs level 5 or higher, and keys are written regardless of
		// level.
		if (isAlertPopup == false)
		{
			List<MissionInfo> lstMission = new List<MissionInfo>();

			MissionManager mm = GameGlobal.Instance()._missionManager;

			List<MissionInfo> missionList =
				mm.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_MEGAPHONE,
					Define.MISSION_CATEGORY.MC_SPECIAL_EVENT, Define.MISSION_CATEGORY.MC_DAILY,
					Define.MISSION_CATEGORY.MC_EVENT);
			for (int iMission = 0; iMission < missionList.Count; iMission++)
			{
				if (GameGlobal.Instance()._missionManager.IsValidMission(missionList[iMission]) == false ||
				    missionList[iMission].display_order == 0)
				{
					continue;
				}

				lstMission.Add(missionList[iMission]);
			}


			List<MissionInfo> linkMissionList = mm.GetMissionList(Define.MISSION_CATEGORY.MC_SPECIAL_LINK, Define.MISSION_CATEGORY.MC_LINK);
			for (int iMission = 0; iMission < linkMissionList.Count; iMission++)
			{
				if (GameGlobal.Instance()._missionManager.IsValidMission(linkMissionList[iMission]) == false ||
					linkMissionList[iMission].display_order == 0)
				{
					continue;
				}

				lstMission.Add(linkMissionList[iMission]);
			}

			for (int iMission = 0; iMission < lstMission.Count; iMission++)
			{
				if (PlayerPrefs.GetInt(string.Format("{0}_MISSION_POPUP", lstMission[iMission].mission_seq), 0) == 0)
				{
					isAlertPopup = true;
					PlayerPrefs.SetInt(string.Format("{0}_MISSION_POPUP", lstMission[iMission].mission_seq), 1);
				}
			}

			if (isAlertPopup == true && GameGlobal.Instance().GetMyLevel() >= 5)
			{
				PopupManager.Instance.ShowPopup(new PopupInfo { popupType = PopupManager.POPUPTYPE.MISSION });
			}
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		{
			// Both messages use one key per tournamentID, so at most one of them ever appears for
			// a given tournament. A playing user with tindex above -1 gets Tournament_41. An
			// applicant still at tindex -1 gets Tournament_91.
			TOURNAMENT_INFO TournamentInfo = GameGlobal.Instance().tournamentInfo;
			if (TournamentInfo.info != null)
			{
				// 중복 팝업 처리 하지 않는다
				string key_LastTournament = PlayerPrefsKey.TOURNAMENT_APPLICANT(TournamentInfo.info.tournamentID);

				if (TournamentInfo.state == Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT &&
				   TournamentInfo._tournamentPlayInfo.tindex > -1 &&
				   !PlayerPrefs.HasKey(key_LastTournament))
				{
					
					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.OK,
						message = StringManager.Instance().GetString("Tournament_41")
					});

					PlayerPrefs.SetInt(key_LastTournament, 1);
				}
				else if (TournamentInfo.state == Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT &&
					     TournamentInfo._tournamentPlayInfo.isApplyed == true &&
					     TournamentInfo._tournamentPlayInfo.tindex == -1 &&
					     !PlayerPrefs.HasKey(key_LastTournament))
				{
					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.OK,
						message = StringManager.Instance().GetString("Tournament_91")
					});

					PlayerPrefs.SetInt(key_LastTournament, 1);
				}
			}
		}

		// The tournament icon animation plays once while _isTournamentAnimation is false. The
		// league icon is handled next by LeagueTournamentRefresh with its own flag.
		if (_guiLobby._tournamentButton._tournamentState != Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE)
		{
			while (GameGlobal.Instance()._PopupCnt != 0)
			{
				yield return null;
			}

			if (GameGlobal.Instance()._isTournamentAnimation == false)
			{
				_guiLobby.ActiveTournamentIcon();
				GameGlobal.Instance()._isTournamentAnimation = true;
			}
		}
		LeagueTournamentRefresh();

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		//--이부분이 선택으로 바뀔때까지는 참여상태가 아니면 체크안한다.
		if (InterleagueManager.instance.CanPlayerJoinLeague())
		{
			// The select popup shows on every pass where CanPlayerJoinLeague is true. No key or
			// flag here limits it to once.
			PopupManager.ShowPopupEx(new PopupInfo
			{
				popupType = PopupManager.POPUPTYPE.INTERLEAGE_SELECT,
				isLockBlack = false,
				arg = false
			});
		}

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		//가이드 미션 강제 팝업
		util.ShowGuideMissionPopupForce();

		GUIManager.Instance.UpdateBaseHud();

		while (GameGlobal.Instance()._PopupCnt != 0)
		{
			yield return null;
		}

		// The package alert runs as a coroutine of this component, started only when at least one
		// popup store item exists.
		if (GameGlobal.Instance().Inventory.GetPopupStoreCount() > 0)
		{
			StartCoroutine(_guiLobby._c._guiSideMenu.ShowPackageAlert());
		}
	}

	/// <summary>
	/// Refreshes the whole lobby first, so the league button state it reads is current. Then it
	/// plays the league icon animation once, setting the flag before the call. It is called from
	/// ShowPopups and, after a delay, from CoRefreshLeagueTournamentLobby.
	/// </summary>
	public void LeagueTournamentRefresh()
	{
		_guiLobby.Refresh();
		if (_guiLobby._leagueTournamentButton._tournamentState != Define.TOURNAMENT_LOBBY_STATE.TOURNAMENT_NONE)
		{
			if (GameGlobal.Instance()._isLeagueTournamentAnimation == false)
			{
				GameGlobal.Instance()._isLeagueTournamentAnimation = true;
				_guiLobby.ActiveLeagueTournamentIcon();
			}
		}
	}

	/// <summary>
	/// Packet delegate set in OnEnable. Packets are ignored outside the lobby scene. After the
	/// switch, every packet except GC_PING refreshes the whole lobby, but cases that return early
	/// inside the switch skip that refresh.
	/// </summary>
	public void ReceiverObj(int packetType, object packetObj)
	{
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_LOBBY)
		{
			return;
		}
        
		switch (packetType)
		{
		case (int)PACKET_GC.GC_USE_DAILY_REWARD:
			P_GC_USE_DAILY_REWARD packet_GC_USE_DAILY_REWARD = packetObj as P_GC_USE_DAILY_REWARD;
			// Only a packet of the expected type requests the mail list again and shows the VIP
			// popup info.
			if ( packet_GC_USE_DAILY_REWARD != null)
			{
				// 메일 갱신
				NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
				GameGlobal.Instance().ShowVipPopupInfo();
			}

			break;
			
		// A maxCount of 0 returns at once. An open mailbox gets OnMailItemReceive and also
		// returns. Both paths skip the final lobby refresh.
		case (int)PACKET_GC.GC_USER_MAIL_LIST:
		{
			P_GC_USER_MAIL_LIST packet_GC_USER_MAIL_LIST = packetObj as P_GC_USER_MAIL_LIST;

			if (packet_GC_USER_MAIL_LIST.maxCount == 0)
			{
				return;
			}

			POPUP_common_popup_mailbox mailbox =
					 PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;

			if (mailbox != null)
			{
				mailbox.OnMailItemReceive();
				return;
			}
		}
			break;
			
		// Handled like the mail list: it needs a non-null cast, a non-zero maxCount and an open
		// mailbox, and both early returns skip the final refresh.
		case (int)PACKET_GC.GC_USER_SPOINT_LIST:
		{
			P_GC_USER_MAIL_LIST packet_GC_USER_SPOINT_LIST = packetObj as P_GC_USER_MAIL_LIST;

			if (packet_GC_USER_SPOINT_LIST != null)
			{
				if (packet_GC_USER_SPOINT_LIST.maxCount == 0)
				{
					return;
				}

				POPUP_common_popup_mailbox mailbox = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;

				if (mailbox == null)
				{
					return;
				}

				mailbox.OnMailItemReceive();
			}
		}
			break;
			
		// The gacha result shows when no mailbox is open, or when one is open but not in an
		// all-receive run. Characters are looked up by seq, and a seq of 0 or less or a missing
		// character is skipped. GetMail is read before DelMail, so the ticket grade can still be
		// found. The mail is deleted in every case before the mailbox is told.
		case (int)PACKET_GC.GC_RECEIVE_MAIL_CHARACTER:
		{
			P_GC_RECEIVE_MAIL_CHARACTER packet_GC_RECEIVE_MAIL_CHARACTER = packetObj as P_GC_RECEIVE_MAIL_CHARACTER;
			POPUP_common_popup_mailbox mailbox =
					 PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;

			if (mailbox == null || mailbox._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE)
			{
				List<Character> lstCharacter = new List<Character>();
				for (int i = 0; i < packet_GC_RECEIVE_MAIL_CHARACTER.userItemInfo.Length; ++i)
				{
					if (packet_GC_RECEIVE_MAIL_CHARACTER.userItemInfo[i].seq <= 0)
					{
						continue;
					}

					Character character = GameGlobal.Instance().Inventory.GetCharacter(packet_GC_RECEIVE_MAIL_CHARACTER.userItemInfo[i].seq);

					if (character == null)
					{
						continue;
					}

					lstCharacter.Add(character);
				}

				POPUP_common_gacha_result.ARG ARG_Popup;
				ARG_Popup = new POPUP_common_gacha_result.ARG();

				// The movie defaults to char_gacha_1_1. A character-ticket mail whose ticket grade
				// is non-zero switches it to char_gacha_1_2.
				ARG_Popup._MovieName = "char_gacha_1_1.mp4";

				USER_MAIL_INFO mail = GameGlobal.Instance().Inventory.GetMail(packet_GC_RECEIVE_MAIL_CHARACTER.mailSeq);

				if (mail != null && mail.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET)
				{
					ITEM_CHARACTER_TICKET item = DataManager.instance._itemCharacterTicketMap[mail.iteminfo_ID];					
					if (item.grade != 0)
					{
						ARG_Popup._MovieName = "char_gacha_1_2.mp4";
					}
				}

				ARG_Popup._lstCharacter = lstCharacter;

				// Two or more characters use CHARACTER_SEVERAL. One character, or none when every
				// entry was skipped, uses CHARACTER_ONE.
				if (ARG_Popup._lstCharacter.Count > 1)
				{
					ARG_Popup._Type = POPUP_common_gacha_result.TYPE.CHARACTER_SEVERAL;
				}
				else
				{
					ARG_Popup._Type = POPUP_common_gacha_result.TYPE.CHARACTER_ONE;
				}

				PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMON_GACHA_RESULT, arg = ARG_Popup });
			}

			GameGlobal.Instance().Inventory.DelMail(packet_GC_RECEIVE_MAIL_CHARACTER.mailSeq);

			if (mailbox != null)
			{
				mailbox.OnMailItemCharacterReceive(packet_GC_RECEIVE_MAIL_CHARACTER);
			}
		}

			break;
			
		// Outside an all-receive run, the grade and box resource come from the ticket when the
		// mail is a skill card ticket, otherwise from the first card's display_grade. Grade 0 uses
		// the plain result popup, deletes the mail and notifies the mailbox. Any other grade uses
		// the _ui popup with the packet attached and only deletes the mail. During an all-receive
		// run, only the delete and the mailbox notify run.
		case (int)PACKET_GC.GC_RECEIVE_MAIL_SKILLCARD:
		{
			P_GC_RECEIVE_MAIL_SKILLCARD packet_GC_RECEIVE_MAIL_SKILLCARD = packetObj as P_GC_RECEIVE_MAIL_SKILLCARD;

			POPUP_common_popup_mailbox mailbox =
					 PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;

			if (mailbox == null || mailbox._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE)
			{
				List<SkillCard> lstSkillCard = new List<SkillCard>();
				for (int i = 0; i < packet_GC_RECEIVE_MAIL_SKILLCARD.userItemInfo.Length; ++i)
				{
					if (packet_GC_RECEIVE_MAIL_SKILLCARD.userItemInfo[i].seq <= 0)
					{
						continue;
					}

					SkillCard skillCard = GameGlobal.Instance().Inventory.GetSkillCard(packet_GC_RECEIVE_MAIL_SKILLCARD.userItemInfo[i].seq);
					lstSkillCard.Add(skillCard);
				}

				if (lstSkillCard.Count >= 0)
				{
					int grade = 0;
					string gachaBox_displayResource;

					USER_MAIL_INFO mail = GameGlobal.Instance().Inventory.GetMail(packet_GC_RECEIVE_MAIL_SKILLCARD.mailSeq);

					if (mail != null && mail.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET)
					{
						ITEM_SKILLCARD_TICKET item_Ticket = DataManager.instance._itemSkillcardTicketMap[mail.iteminfo_ID];

						grade = item_Ticket.grade;
						gachaBox_displayResource = item_Ticket.gachabox_displayResource;
					}
					else
					{
						ITEM_SKILLCARD item_card = DataManager.instance._itemSkillCardMap[lstSkillCard[0].iteminfo_skill_ID];

						grade = item_card.display_grade;
						gachaBox_displayResource = item_card.gachabox_displayResource;
					}

					if(grade == 0)
					{
						POPUP_skillcard_gacha_result.ARG arg_skillcard = new POPUP_skillcard_gacha_result.ARG();
						arg_skillcard._OneMore = false;
						arg_skillcard._gachaInfo = null;
						arg_skillcard._Grade = grade;
						arg_skillcard._GachaDisplayResource = gachaBox_displayResource;
						arg_skillcard._LstSkillCard = lstSkillCard;

						PopupManager.ShowPopupEx(new PopupInfo
						{
							popupType = PopupManager.POPUPTYPE.SKILLCARD_GACHA_RESULT,
							arg = arg_skillcard
						});

						GameGlobal.Instance().Inventory.DelMail(packet_GC_RECEIVE_MAIL_SKILLCARD.mailSeq);

						if (mailbox != null)
						{
							mailbox.OnMailItemSkillReceive(packet_GC_RECEIVE_MAIL_SKILLCARD);
						}
					}
					else
					{
						POPUP_skillcard_gacha_result_ui.ARG arg_skillcard = new POPUP_skillcard_gacha_result_ui.ARG();
						arg_skillcard._OneMore = false;
						arg_skillcard._gachaInfo = null;
						arg_skillcard._LstSkillCard = lstSkillCard;
						arg_skillcard._packet = packet_GC_RECEIVE_MAIL_SKILLCARD;

						PopupManager.ShowPopupEx(new PopupInfo
						{
							popupType = PopupManager.POPUPTYPE.SKILLCARD_GACHA_RESULT_UI,
							arg = arg_skillcard,
							isLock = false
						});

						GameGlobal.Instance().Inventory.DelMail(packet_GC_RECEIVE_MAIL_SKILLCARD.mailSeq);
					}
				}
			}
			else
			{
				GameGlobal.Instance().Inventory.DelMail(packet_GC_RECEIVE_MAIL_SKILLCARD.mailSeq);
				if (mailbox != null)
				{
					mailbox.OnMailItemSkillReceive(packet_GC_RECEIVE_MAIL_SKILLCARD);
				}
			}
		}

			break;
			
		// Converts the nickname bytes and passes them to the community popup, but only if that
		// popup is open.
		case (int)PACKET_GC.GC_BUY_ITEM_CHANGE_NICKNAME:
		{
			var packet_GC_BUY_ITEM_CHANGE_NICKNAME = packetObj as P_GC_BUY_ITEM_CHANGE_NICKNAME;
			string nickName = Utility.ByteToString(packet_GC_BUY_ITEM_CHANGE_NICKNAME.nickName);

			POPUP_common_popup_community popup_common_popup_community =
					 PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY) as POPUP_common_popup_community;

			if (popup_common_popup_community != null)
			{
				popup_common_popup_community.SetNickName(nickName);
			}
		}

			break;

		// The stamp animation plays with the count already held in monthStampInfo, and nothing
		// happens when the stamp popup is closed.
		case (int)PACKET_GC.GC_USE_MONTH_STAMP:
		{
            var popup_lobby_popup_stamp =
                     PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.STAMP) as POPUP_lobby_popup_stamp;

            if (popup_lobby_popup_stamp != null)
            {
                popup_lobby_popup_stamp.PlayStamp(GameGlobal.Instance().monthStampInfo.stampCount);
            }
		}

			break;

		case (int)PACKET_GC.GC_USE_NEWBE_STAMP:
			(PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NEWBIE_STAMP) as POPUP_lobby_popup_newbie_stamp)?.PlayStamp(GameGlobal.Instance().monthStampInfo.newbeStampCount);
			break;

		case (int)PACKET_GC.GC_USE_COMEBACK_STAMP:
			(PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMEBACK_STAMP) as POPUP_lobby_popup_stamp_comeback)?.PlayStamp(GameGlobal.Instance().monthStampInfo.comebackuserStampCount);
			break;

		// The push time stamp is set whenever the banner guide popup is open, even when its
		// _bannerGuideStamp is null and no animation plays. The newbie and comeback cases below
		// follow the same pattern with their own counts.
		case (int)PACKET_GC.GC_USE_TIME_STAMP_NORMAL:
		{
			var popup_lobby_popup_banner_guide =
						  PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.USER_GUIDE_POPUP) as POPUP_lobby_popup_banner_guide;

			if (popup_lobby_popup_banner_guide != null)
			{
				if (popup_lobby_popup_banner_guide._bannerGuideStamp != null)
				{
					popup_lobby_popup_banner_guide._bannerGuideStamp.PlayStamp(GameGlobal.Instance().monthStampInfo.normalStampCount);
				}

				LocalPushController.SetPushTimeStamp(LocalPushController.TYPE.TIME_NORMAL_STAMP, GameGlobal.Instance().monthStampInfo.normalStampCount );
			}
		}
			break;

		case (int)PACKET_GC.GC_USE_TIME_STAMP_NEWBE:
		{
			var popup_lobby_popup_banner_guide =
						  PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.USER_GUIDE_POPUP) as POPUP_lobby_popup_banner_guide;

			if (popup_lobby_popup_banner_guide != null)
			{
				if (popup_lobby_popup_banner_guide._bannerGuideStamp != null)
				{
					popup_lobby_popup_banner_guide._bannerGuideStamp.PlayStamp(GameGlobal.Instance().monthStampInfo.newbeStampCount);
				}

				LocalPushController.SetPushTimeStamp(LocalPushController.TYPE.TIME_NEWBIE_STAMP, GameGlobal.Instance().monthStampInfo.newbeStampCount );
			}
		}
			break;

		case (int)PACKET_GC.GC_USE_TIME_STAMP_COMEBACK:
		{
			var popup_lobby_popup_banner_guide =
						  PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.USER_GUIDE_POPUP) as POPUP_lobby_popup_banner_guide;

			if (popup_lobby_popup_banner_guide != null)
			{
				if (popup_lobby_popup_banner_guide._bannerGuideStamp != null)
				{
					popup_lobby_popup_banner_guide._bannerGuideStamp.PlayStamp(GameGlobal.Instance().monthStampInfo.comebackuserStampCount);
				}

				LocalPushController.SetPushTimeStamp(LocalPushController.TYPE.TIME_COMBACK_STAMP, GameGlobal.Instance().monthStampInfo.comebackuserStampCount );
			}
		}
			break;

		case (int)PACKET_GC.GC_BUY_ITEM_WALLET:
		{
			POPUP_common_popup_gift_point_reward popupGiftPoint = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD) as POPUP_common_popup_gift_point_reward;

			var productID = packetObj as P_GC_BUY_ITEM_WALLET;

			MLog.Log(String.Format("GC_BUY_ITEM_WALLET:product id: {0}", productID.productID));
			// The OK message joins the product name and the s1174 text on two lines. It shows only
			// when no COMMUNITY_GIFTPOINT_REWARD popup is open.
			if (popupGiftPoint == null)
			{
				string productResValue = StringManager.Instance().GetProductName(productID.productID);
				string successText = StringManager.Instance().GetString("s1174");

				// 조이 XXX 개를 지급하였습니다.
				// {0}\n{1}
				string msg = string.Format("{0}\n{1}", productResValue, successText);

				PopupManager.ShowPopupEx(new PopupInfo
				{
					popupType = PopupManager.POPUPTYPE.OK,
					message = msg
				});
			}
		}
			break;

		case (int)PACKET_GC.GC_USE_TUTORIAL:
		{
			P_GC_USE_TUTORIAL packet = packetObj as P_GC_USE_TUTORIAL;

			// The tutorial packet is forwarded only while a direction tutorial is active.
			if (_directionTutorial != null)
				_directionTutorial.OnRecvPacket(packet);
		}
			break;

		case (int)PACKET_GC.GC_UPDATE_GAME_RECORD_INFO:
		{
			var packet = packetObj as P_GC_UPDATE_GAME_RECORD_INFO;
			_guiLobby._c._guiRightMenu.OnReceive_GC_UPDATE_GAME_RECORD_INFO(packet);
		}
		break;
		case (int)PACKET_GC.GC_USE_RANK_REWARD_SCORE:
		{
			var packet = packetObj as P_GC_USE_RANK_REWARD_SCORE;
			_guiLobby._c._guiRightMenu.OnReceive_CG_USE_RANK_REWARD_SCORE(packet);
		}
		break;
		case (int)PACKET_GC.GC_USE_RANK_REWARD_LADDER:
		{
			var packet = packetObj as P_GC_USE_RANK_REWARD_LADDER;
			_guiLobby._c._guiRightMenu.OnReceive_CG_USE_RANK_REWARD_LADDER(packet);
		}
		break;

		case (int)PACKET_GC.GC_USE_JOY_RECOVERY:
			{
				GameGlobal.Instance().gameRecordInfo.recovery_able_joy = 0;
			}
			break;

		// Each server time packet refreshes the countdown of the disconnect result and joy
		// recovery popups, if either is open.
		case (int)PACKET_GC.GC_SERVER_TIME:
			{
				{
					POPUP_common_popup_disconnect_result popup_disconnect_result = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_disconnect_result>();
					if (popup_disconnect_result != null)
						popup_disconnect_result.RefreshTime();
				}

				{
					POPUP_common_popup_joy_recovery popup_joy_recovery = GUIManager.Instance.GetPopupRoot<POPUP_common_popup_joy_recovery>();
					if (popup_joy_recovery != null)
						popup_joy_recovery.RefreshTime();
				}
			}
			break;

		// The toast shows the stored resell value first. ClearCharacterResellValue then runs, in
		// both resell cases.
		case (int)PACKET_GC.GC_RESELL_CHARACTER:
			PopupManager.ShowToastResellResult(GameGlobal.Instance().Inventory._recellValue, Define.ITEM_TYPE.ITEM_TYPE_GOLD);
			GameGlobal.Instance().Inventory.ClearCharacterResellValue();
			break;

		case (int)PACKET_GC.GC_RESELL_GOODS:
			PopupManager.ShowToastResellResult(GameGlobal.Instance().Inventory._goods_sell_price, Define.ITEM_TYPE.ITEM_TYPE_GOLD);
			GameGlobal.Instance().Inventory.ClearCharacterResellValue();
			break;

		case (int)PACKET_GC.GC_USER_ITEM_CHARACTER_LIST:
			// 프로모션 캐릭터 구매 상태인지?
			if( GameGlobal.Instance().Inventory._IsPromotionCharacterBuyState )
				{
					POPUP_lobby_popup_promotion_character_buy popup_promotion_character_buy = GUIManager.Instance.GetPopupRoot<POPUP_lobby_popup_promotion_character_buy>();
					if (popup_promotion_character_buy != null)
						popup_promotion_character_buy.SetState(POPUP_lobby_popup_promotion_character_buy.STATE.REBUY);
				}
			break;

		// Up to 20 entries arrive per page, and entries with seq 0 are skipped. When maxCount is
		// 20 or less, all entries are stored and marked Dirty. Otherwise remain = maxCount -
		// GetRecvCount(). If remain is over 20, 20 entries are stored and the next page is
		// requested from GetLastSequenceId. If not, remain entries are stored and marked Dirty.
		// For example, maxCount 45 with GetRecvCount returning 0, 20 and then 40 gives remains of
		// 45, 25 and 5. That means two follow-up requests and a Dirty call on the third page.
		case (int)PACKET_GC.GC_USER_MISSION_COMPLETE_ITEM_LIST:
		{
			var packet_GC_USER_MISSION_COMPLETE_ITEM_LIST = packetObj as P_GC_USER_MISSION_COMPLETE_ITEM_LIST;
			if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount > 0)
			{
				if(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount <= 20)
                {
					for(int i = 0; i<packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount; ++i)
                    {
						if( packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
						continue;

						GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
                    }
					GameGlobal.Instance()._completeItemManager.Dirty();
				}
				else
				{
					long recvCount = GameGlobal.Instance()._completeItemManager.GetRecvCount();
					if (recvCount < packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount)
					{
						long remain = packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount - recvCount;
						if (remain > 20)
						{
							for (long i=0; i<20;  ++i)
							{
								if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
									continue;

								GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
							}

							NetworkProcess.Instance().Send_CG_USER_MISSION_COMPLETE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetLastSequenceId());
						}
						else
                        {
							for (long i=0; i<remain; ++i)
							{
								if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
									continue;

								GameGlobal.Instance()._completeItemManager.SetCompleteItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
							}

							GameGlobal.Instance()._completeItemManager.Dirty();
						}
					}
					else
                    {
						GameGlobal.Instance()._completeItemManager.Dirty();
					}
				}
			}
		}
		break;
			
			// The goods result shows under the same mailbox rule as characters. Entries with seq 0
			// or less are skipped. The mail is then deleted and an open mailbox is notified,
			// whether or not the popup was shown.
			case (int)PACKET_GC.GC_RECEIVE_MAIL_GOODS:
		{
			P_GC_RECEIVE_MAIL_GOODS packet_GC_RECEIVE_MAIL_GOODS = packetObj as P_GC_RECEIVE_MAIL_GOODS;

			POPUP_common_popup_mailbox mailbox = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.MAIL) as POPUP_common_popup_mailbox;
			if (mailbox == null || mailbox._allReceiveState == POPUP_common_popup_mailbox.ALL_RECEIVE_STATE.NONE)
			{
				List<Goods> lstGoods = new List<Goods>();
				for (int i = 0; i < packet_GC_RECEIVE_MAIL_GOODS.userItemInfo.Length; ++i)
				{
					if (packet_GC_RECEIVE_MAIL_GOODS.userItemInfo[i].seq <= 0)
					{
						continue;
					}

					Goods goods = GameGlobal.Instance().Inventory.GetGoods(packet_GC_RECEIVE_MAIL_GOODS.userItemInfo[i].seq);
					lstGoods.Add(goods);
				}

				if (lstGoods.Count >= 0)
				{
					POPUP_goods_gacha_result_new.ARG arg_goods = new POPUP_goods_gacha_result_new.ARG();
					arg_goods._goodsList = lstGoods;
					arg_goods._minRateId = packet_GC_RECEIVE_MAIL_GOODS.minRateGoodsId;
					arg_goods._lowestRateId = packet_GC_RECEIVE_MAIL_GOODS.lowestGoodsId;

					PopupManager.ShowPopupEx(new PopupInfo
					{
						popupType = PopupManager.POPUPTYPE.GOODS_GACHA_RESULT,
						arg = arg_goods
					});
				}
			}

			GameGlobal.Instance().Inventory.DelMail(packet_GC_RECEIVE_MAIL_GOODS.mailSeq);

			if (mailbox != null)
			{
				mailbox.OnMailItemGoodsReceive(packet_GC_RECEIVE_MAIL_GOODS);
			}
		}
		break;

		// Only skill card or goods point refreshes with the luxury shop open do anything. If the
		// luxury gacha is also open, it is told to close after the purchase. Otherwise every popup
		// is destroyed and the s2839 OK message is shown.
		case (int)PACKET_GC.GC_REFRESH_WEB_DATA:
			{
				P_GC_REFRESH_WEB_DATA packet = packetObj as P_GC_REFRESH_WEB_DATA;
				// 스킬카드 상점 스킬 카드 갱신된 경우
				if (packet.webRefreshType == (int)Define.WEB_REFRESH_TYPE.WRT_SKILLCARD_POINT ||
					packet.webRefreshType == (int)Define.WEB_REFRESH_TYPE.WRT_GOODS_POINT)
				{
					POPUP_skillcard_popup_luxury popup = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_SHOP) as POPUP_skillcard_popup_luxury;
					POPUP_popup_luxury_gacha popup2 = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.LUXURY_GACHA) as POPUP_popup_luxury_gacha;

					if (popup != null)
					{
						if (popup2 != null)
						{
							// 뽑기창 오픈된경우 구매후 닫기 처리
							popup2.ClosePopupWaitForPurchase();
						}
						else
						{
							GUIManager.Instance.DestroyAllPopup();
							PopupManager.ShowPopupEx(new PopupInfo
							{
								popupType = PopupManager.POPUPTYPE.OK,
								message = StringManager.Instance().GetString("s2839"),
								okAction = null
							});
						}
					}
				}
			}
			break;

		// Paged like the complete-item list, but it uses GetMakeItemRecvCount and
		// SetMakeItemFromServer. Unlike that case, nothing is marked Dirty when the received count
		// already reaches maxCount.
		case (int)PACKET_GC.GC_USER_MAKE_ITEM_LIST:
		{
			var packet_GC_USER_MISSION_COMPLETE_ITEM_LIST = packetObj as P_GC_USER_MAKE_ITEM_LIST;
			if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount > 0)
			{
				if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount <= 20)
				{
					for (int i = 0; i < packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount; ++i)
					{
						if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
							continue;

						GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
					}
					GameGlobal.Instance()._completeItemManager.Dirty();
				}
				else
				{
					long recvCount = GameGlobal.Instance()._completeItemManager.GetMakeItemRecvCount();
					if (recvCount < packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount)
					{
						long remain = packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.maxCount - recvCount;
						if (remain > 20)
						{
							for (long i = 0; i < 20; ++i)
							{
								if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
									continue;

								GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
							}

							NetworkProcess.Instance().Send_CG_USER_MAKE_ITEM_LIST(GameGlobal.Instance()._completeItemManager.GetLastSequenceId());
						}
						else
						{
							for (long i = 0; i < remain; ++i)
							{
								if (packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i].seq == 0)
									continue;

								GameGlobal.Instance()._completeItemManager.SetMakeItemFromServer(packet_GC_USER_MISSION_COMPLETE_ITEM_LIST.itemlList[i]);
							}

							GameGlobal.Instance()._completeItemManager.Dirty();
						}
					}
				}
			}
		}
		break;

			
		// Both packets restart the tournament countdown coroutine by name, so only one copy runs,
		// and then refresh the tournament button.
		case (int)PACKET_GC.GC_TOURNAMENT_INFO:
        case (int)PACKET_GC.GC_TOURNAMENT_MATCHTABLE_INFO:
            if (_guiLobby != null)
            {
				StopCoroutine("CheckTournamentRemainTime");
				StartCoroutine("CheckTournamentRemainTime");
				_guiLobby.RefreshTournament();
			}
            break;

        // The tournament scene opens only while _isEntireTournament is set. The flag is cleared
        // after the change is requested.
        case (int)PACKET_GC.GC_TOURNAMENT_MATCHTABLE_IN_GROUP:
            if (_guiLobby._isEntireTournament)
            {
                GameGlobal.Instance().ChangeSceneTournament();
                _guiLobby._isEntireTournament = false;
            }
                
            break;

		// Restarting the delayed refresh on every info packet means a burst of packets ends in one
		// refresh, 0.5 seconds after the last one.
		case (int)PACKET_GC.GC_LEAGUE_TOURNAMENT_INFO:
			if (_guiLobby != null)
			{
				StopCoroutine("CoRefreshLeagueTournamentLobby");
				StartCoroutine("CoRefreshLeagueTournamentLobby");
				StopCoroutine("CheckLeagueTournamentRemainTime");
				StartCoroutine("CheckLeagueTournamentRemainTime");
				_guiLobby.RefreshLeagueTournament();
			}
			break;

		case (int)PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO:
			if (_guiLobby != null)
			{
				StopCoroutine("CheckLeagueTournamentRemainTime");
				StartCoroutine("CheckLeagueTournamentRemainTime");
				_guiLobby.RefreshLeagueTournament();
			}
			break;

		

		// The league counterpart of the tournament case: the scene changes once per set
		// _isEntireLeagueTournament flag.
		case (int)PACKET_GC.GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP:
			if (_guiLobby._isEntireLeagueTournament)
			{
				GameGlobal.Instance().ChangeSceneLeagueTournament();
				_guiLobby._isEntireLeagueTournament = false;
			}
			break;


		case (int)PACKET_GC.GC_REWARD_USER_MISSION:
			{
				_guiLobby.Refresh();
			}
			break;
        }

        // This runs for every packet that reaches the end of the switch. GC_REWARD_USER_MISSION
        // therefore refreshes twice, and the early returns above are the only way to skip it.
        if (packetType != (int)PACKET_GC.GC_PING && _guiLobby != null)
        {
            _guiLobby.Refresh();
        }
	}

	public override void Release()
	{
		base.Release();
	}

	/// <summary>
	/// Counts lobby entries in PlayerPrefs for the every-20th review check. Nothing is counted once
	/// privileageInfo.app_review is set, and ShowPopups skips the review check in that state too.
	/// </summary>
	void AddLobbyEnterCount()
	{
		if (GameGlobal.Instance().privileageInfo.app_review) return;
		int nLobbyEnterCount = PlayerPrefs.GetInt(PlayerPrefsKey.LOBBY_ENTER_COUNT, 0);
		nLobbyEnterCount += 1;
		PlayerPrefs.SetInt(PlayerPrefsKey.LOBBY_ENTER_COUNT, nLobbyEnterCount);
	}

	/// <summary>
	/// WaitForSeconds uses scaled game time, so the 0.5-second delay stretches or shrinks with
	/// Time.timeScale before LeagueTournamentRefresh runs.
	/// </summary>
	IEnumerator CoRefreshLeagueTournamentLobby()
	{
		yield return new WaitForSeconds(0.5f);
		LeagueTournamentRefresh();
	}
}
