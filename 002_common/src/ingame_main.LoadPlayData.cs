/*
 * Builds the in-game scene in two stages and provides lookups over the players and board built
 * there. The LoadData coroutine waits for resources, releases the previous scene's assets, creates
 * the UI root, wires its buttons and hidden prefabs, then leaves the base UI inactive.
 * LoadGamePlayData runs after that, since it looks up _uiRoot, _uiPopupPanel and the HUD slots set
 * by LoadData; it loads the map, joins users, fills HUDs and skill UI, requests profile data from
 * the web server and picks how the match starts. OnFinishSendGetUsersInfo receives that profile
 * data and opens the choose-first-player popup if one was added. AllocBlockID numbers board blocks
 * by walking their links and fills the region map that the GetRegion family reads.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;
using ObveVik;
using ObveVik.Packet;
using LitJson;
using Newtonsoft.Json;


public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// Sets up the match on top of the UI that LoadData built; calling it before LoadData fails
	/// because every util.Find here starts from _uiRoot.
	/// </summary>
	public void LoadGamePlayData()
	{
		Define.PLAY_TYPE playType = (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType;
		bool isTournament = PlayTypeHelper.Instance().IsPlayTournamentMode(playType);
		bool isLeagueTournament = PlayTypeHelper.Instance().IsPlayLeagueTournamentMode(playType);
		// League and regular tournaments share the same timer and observer-count UI, so they are
		// merged into one flag here.
		bool isPresentTournamentTime = isTournament || isLeagueTournament;
		bool isSiegeMode = PlayTypeHelper.Instance().IsPlaySiege(playType);

		// UI 에 경기시간 표시할지?
		bool bShowTimer = isPresentTournamentTime || isSiegeMode;
		util.Find( _uiRoot, "AnchorTop/bg_turn_new/tornament_time").SetActive(bShowTimer);

		// UI 에 관전인원수 보일지?
		bool dump = GameGlobal.Instance().isObserverMode == false && isPresentTournamentTime;
		util.Find( _uiRoot, "AnchorTop/tornament_observe_num").SetActive(dump);

		// At most one remaining-time coroutine starts; the tournament check comes first, so it
		// wins if a play type satisfies more than one helper.
		if( isTournament ) {
			StartCoroutine( CheckRemainedBattleTime() );
		}
		else if( isLeagueTournament ) {
			StartCoroutine( CheckRemainedLeagueBattleTime() );
		}
		else if( isSiegeMode ) {
			StartCoroutine( CheckRemainedSiegeTime() );
		}

		// Observers have no seat of their own, so the view follows the user in slot 0; if no user
		// has slot 0, CurrentMyPlayerID keeps its previous value.
		if ( GameGlobal.Instance().isObserverMode ) {
			GameUser[] users = GameGlobal.Instance().Users;
			for (int i = 0; i < users.Length; ++i) {
				if (users [i]._playInfo._slotIndex == 0) {
					CurrentMyPlayerID = users [i]._userInfo.accountSeq;
                    break;
				}
			}
		}
		else {
			CurrentMyPlayerID = GameGlobal.Instance().OwnerInfo.accountSeq;
			// Only a playing user, not an observer, starts the coroutine that reports the observer
			// room join count.
			StartCoroutine(RepeatSendObserverRoomJoinCount());
		}

		LoadMap();
		_cameraControl.SetCameraSize();

		StartCoroutine(NetworkLoop());

		// The status alert lives on bg_turn_new, the same object whose tornament_time child was
		// toggled above.
		_gameStatusAlert = util.FindChildRecursive( _uiRoot.transform, "bg_turn_new", false ).gameObject.GetComponent<GameStatusAlert>();
		_gameStatusAlert.Init(this);

		_popupManager.Init(this);
		// The block info popup is created once under the popup panel and kept hidden until it is
		// needed.
		_blockInfoPopup = NGUITools.AddChild( _uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_BLOCK_INFO") );
		popup_block_info script_Bp = _blockInfoPopup.GetComponent<popup_block_info>();
		script_Bp.Init(this, null);
		_blockInfoPopup.SetActive(false);

		// Both branches register Receiver, but only the real-server branch joins users and assigns
		// HUDs, so later code that reads a player's HUD must be skipped in dummy mode.
		if (UseDummyServer) {
			DummyServer.SetInGame(this);
			NetworkProcess.Instance().SetDelegateUpdateScene(Receiver);
		}
		else {
			NetworkProcess.Instance().SetDelegateUpdateScene(Receiver);

			GameUser[] users = GameGlobal.Instance().Users;
			if(users != null) {
				for (int i = 0; i < users.Length; i++) {
					JoinUser(users[i]);
				}
			}
			SetupPlayerHUD();
		}

		// Sorting runs after the joins so that every character exists and the order is relative to
		// the followed player.
		SortCharacterPos (CurrentMyPlayerID);

		_skillHistory = util.FindChildRecursive( _uiRoot.transform, "skill_history", false ).gameObject.GetComponent<SkillHistory>();
		_skillHistory.Init(this);

		_skillCardOwnerHud = util.FindChildRecursive(_uiRoot.transform, "Skill_bottom", false).gameObject.GetComponent<SkillCardHud>();
		_skillCardOwnerHud.LoadPrefab(_uiRoot);

		// Skill cards, character skill, charm and bankrupt popup are built only for a playing
		// user.
		if (false == GameGlobal.Instance().isObserverMode) {
			ingame_main.Player player = GetPlayer (GameGlobal.Instance()._account_Seq);

			// Starting hands are built only for a new game; a continued game skips this step. The
			// loop reads exactly three equipped slots, and an ID of -1 marks an empty slot, which
			// gets no card.
			if(false == GameGlobal.Instance().isContinueGame) {
				for(int i=0; i<3; ++i) {
					USER_ITEM_SKILL skill = player.EquipInfo.skillList.skillList[i];

					if (skill.iteminfo_skill_ID != -1) {
						_skillCardOwnerHud.CreateMySkillCard(skill.iteminfo_skill_ID, skill.enchantAbilityID, null);
					}
				}

				if (0 != player.SkillCount()) {
					_skillCardOwnerHud.ProcessNewSkillCard (0f);
				}
			}

			CHARACTER_SKILL_INFO charSkillInfo = null;
			// A positive hidden_card takes priority over the lookup by character ID and grade; if
			// neither lookup finds data, no character skill button is created.
			if( player.EquipInfo.character.hidden_card > 0 )
			{
				charSkillInfo = DataManager.instance.GetCharacterSkillInfoBySkillId( player.EquipInfo.character.hidden_card );
			}
			else
			{
				charSkillInfo = DataManager.instance.GetCharacterSkillInfo( player.EquipInfo.character.iteminfo_char_ID, player.EquipInfo.character.grade );
			}

			if (null != charSkillInfo) {
                GameObject msgCharSkillButton = NGUITools.AddChild( util.Find( _uiRoot, "AnchorBottom/CharacterSkill_btn_point" ), ResourceManager.Load<GameObject>("Prefab/INGAME_BTN_CHARACTER_SKILL") );
			    _uiMsgCharSkill = msgCharSkillButton.GetComponent<UIMessageCharSkill>();
			    _uiMsgCharSkill.Init(this);
			}

			// The charm button appears only when the map allows charm use; map ability ID 10 swaps
			// in the tomb prefab, mounted at the same point.
			if (_mapLogicInfo.charmActiveCount > 0)
			{
				GameObject charmObj = null;
				if (_mapLogicInfo.mapAbilityID == 10)
				{
					charmObj = NGUITools.AddChild(util.Find(_uiRoot, "AnchorBottom/charm_btn_point"), ResourceManager.Load<GameObject>("Prefab/INGAME_BTN_TOMB"));
				}
				else
				{
					charmObj = NGUITools.AddChild(util.Find(_uiRoot, "AnchorBottom/charm_btn_point"), ResourceManager.Load<GameObject>("Prefab/INGAME_BTN_CHARM"));
				}
				
				if (null != charmObj)
				{
					_uiMsgCharm = charmObj.GetComponent<UIMessageCharm>();
					_uiMsgCharm.Init(this);
				}
			}

			GameObject objPopup = util.Find (_uiRoot, "AnchorRight/popup_lose_cause");
			// GetOrAddComponent ensures the popup script exists on the scene object even if the
			// prefab lacks it; the popup starts hidden.
			_popupBankruptCause = util.GetOrAddComponent <popup_bankrupt_cause>( objPopup );
			objPopup.SetActive (false);
		}

		//dice
		_diceControl.SetupDice ();

		// Cleared first so the per-player scroll buttons added below start from an empty map.
		_mapPlayerMsgScroll.Clear();
		StringBuilder strPlayerIdArray = new StringBuilder();
		// Builds the ID list for the web request: players 101 and 202 yield "101,202," with a
		// trailing comma. Players whose account ID is not positive are not requested and instead
		// take their country code from their own UserInfo.mcc.
		foreach( ingame_main.Player __player in GetPlayers().Values )
		{
			GamePlayer playerInfo = GetPlayInfo( __player.AccountId() );
			if (0 < __player.AccountId())
				strPlayerIdArray.Append(string.Format("{0},", __player.AccountId()));
			else
			{
				playerInfo.CountryCode = playerInfo.UserInfo.mcc;
			}

			__player.ReadyForPlay();

			// HUDs are assigned only by SetupPlayerHUD, which runs only on the real-server path,
			// so the money label is reset only there.
			if( UseDummyServer == false ) {
				UILabel txt_money = util.FindChildRecursive(playerInfo.HUD.transform, "txt_money", true).gameObject.GetComponent<UILabel>();

				txt_money.text = StringManager.Instance().GetStringFromMoney( 0, false );
			}

			// Scroll buttons exist only on maps that contain a spa block; each player's button is
			// keyed by account ID, and the followed player's is also kept in _uiMsgScroll.
			if( GetBlock(ingame_main.Block.Type.BT_SPA) != null )
			{
				GameObject scrollRoot = util.FindChildRecursive(playerInfo.HUD.transform, "scroll_btn_point", true).gameObject;
				if (null != scrollRoot)
				{
					GameObject msgScrollButton = NGUITools.AddChild(scrollRoot, ResourceManager.Load<GameObject>("Prefab/INGAME_BTN_SCROLL"));
					if( null != msgScrollButton )
					{
						UIMessageScroll msgScroll = msgScrollButton.GetComponent<UIMessageScroll>();
					    msgScroll.Init(this, __player.AccountId());

					    if (__player.AccountId() == CurrentMyPlayerID) {
						    _uiMsgScroll = msgScroll;
					    }

					    _mapPlayerMsgScroll.Add(__player.AccountId(), msgScroll);
					}
				}
			}
		}
		
		// Profile data arrives asynchronously in OnFinishSendGetUsersInfo; with the empty list of
		// a game without positive IDs the request still goes out.
		WebNetworkMgr.instance.SendGetUsersInfo(new Action<PacketWrapper>(OnFinishSendGetUsersInfo), strPlayerIdArray.ToString(), true);

		// Preloads the map skin's BGM tracks _1 and _2, plus _3 when the third track is enabled.
		SoundManager.instance.PreLoadAudioClip(string.Format("Sound/{0}_1", _mapSkinBGMInfo.mapBGMName));
		SoundManager.instance.PreLoadAudioClip(string.Format("Sound/{0}_2", _mapSkinBGMInfo.mapBGMName));
		if (MapSkinBGMInfo.useThirdSound)
			SoundManager.instance.PreLoadAudioClip(string.Format("Sound/{0}_3", _mapSkinBGMInfo.mapBGMName));
		
		// Three ways to start: the dummy server shows the base UI and starts tutorial phase 0; a
		// continued game or an observer plays BGM and asks the server for the current state;
		// otherwise a choose-first-player popup is added, its variant chosen by guild and team
		// mode.
		if (true == UseDummyServer) {
			GameGlobal.Instance().HideLoadingPopup();

			ActiveBaseUI( true );

			// play play BGM first
			SoundManager.instance.Play( new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_1", _mapSkinBGMInfo.mapBGMName) } );
			// isNext queues the second track to follow the first instead of replacing it.
			SoundManager.instance.Play( new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_2", _mapSkinBGMInfo.mapBGMName), isNext = true } );

            if ( null != DummyServer._tutorialManager ) {
                DummyServer._tutorialManager.ProcessPhase( 0 );
            }
        }
		else if ( GameGlobal.Instance().isContinueGame || GameGlobal.Instance().isObserverMode ) {
			// play play BGM first
			SoundManager.instance.Play( new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_1", _mapSkinBGMInfo.mapBGMName) } );
			SoundManager.instance.Play( new SoundInfo { isBGM = true, soundName = string.Format("Sound/{0}_2", _mapSkinBGMInfo.mapBGMName), isNext = true } );

			if( GameGlobal.Instance().isContinueGame ) {
				NetworkProcess.Instance().Send_CG_CONTINUE_INGAME();
			}else {
				// Observers use the delayed continue-data request, while a reconnecting player
				// sends the continue packet at once.
				NetworkProcess.Instance().DelaySend_CO_INGAME_CONTINUE_DATA();
			}

		}else {
			if( PlayTypeHelper.Instance().IsGuildMatch( (Define.PLAY_TYPE) GameGlobal.Instance().RoomInfo.playType) ) {
				if( PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) ) {
					util.AddChild( _uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_CHOOSE_FIRST_PLAYER_GUILD") );
				} else {
					util.AddChild( _uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_CHOOSE_FIRST_PLAYER_GUILD_INDIVIDUAL") );
				}
			} else {
				util.AddChild( _uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_CHOOSE_FIRST_PLAYER") );
			}
		}

		UpdateLatency( 200 );	// dummy data

		GameGlobal.Instance().SetActiveUICameraInput(true);

		// Set only after handlers, HUDs and the start popup are in place.
		IsLoadEnd = true;

		StartCoroutine(ShowStopAutoPlayButton(IsAutoPlay));

		// Keeps the ladder points from before the match as a baseline and zeroes the per-match
		// loss and experience counters.
		PreRankpointLadder = GameGlobal.Instance().gameRecordInfo.ladder_point;
		LoseRankpointLadder = 0;
		GainExp = 0;

		util.Unused (_goIOSRecord);

		if (StorymodeManager.Instance._isPlaying && StorymodeManager.Instance._isTutorial) {
			ShowIngameChatOrStoryBtns ();
        }
	}

	/// <summary>
	/// Called when the profile request finishes; it does nothing if the scene has already left the
	/// game.
	/// </summary>
	private void OnFinishSendGetUsersInfo(ObveVik.PacketWrapper packetWrapper)
	{
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
			return;
	
		// On a failed request the profile update is skipped but the popup step below still runs,
		// so the match can start.
		if (packetWrapper._Success)
		{
			ReceiveGetUsersInfoPacket packet = packetWrapper._ReceivePacket as ReceiveGetUsersInfoPacket;
			for (int i = 0; i < packet.lstUserInfo.Count; i++)
			{
				UserInfo _userInfo = FriendManager.instance.UpdateUserPic(packet.lstUserInfo[i]);
				_userInfo.picture_reject_flag = packet.lstUserInfo[i].picture_reject_flag;
				_userInfo.picture_url = packet.lstUserInfo[i].picture_url;

				if (false == packet.lstUserInfo[i].picture_reject_flag)
				{
					// Pictures are downloaded or read from cache only when the user has not
					// rejected picture display.
					StartCoroutine(TextureManager.instance.CoDownloadOrCashingTexture(packet.lstUserInfo[i].picture_url));
				}		

				// Users not present in _characters get null here and keep their profile fields
				// unchanged.
				GamePlayer gameplayer = GetPlayInfo(packet.lstUserInfo[i].userkey);

				if (null != gameplayer)
				{
					gameplayer.Rank = packet.lstUserInfo[i].rank;
					gameplayer.Rankpoint = packet.lstUserInfo[i].rankpoint;
					gameplayer.CountryCode = packet.lstUserInfo[i].mcc;
				}
			}
		}

		// Only the new-game path adds this popup, so on that path the loading popup stays up until
		// the profile reply arrives.
		var popupBuffIconTransform = util.FindChildRecursive(_uiPopupPanel.transform, "INGAME_POPUP_CHOOSE_FIRST_PLAYER", false);
		if (null != popupBuffIconTransform)
		{
			GameGlobal.Instance().HideLoadingPopup();
			
			popup_choose_first_player popupChooseFirstPlayer = popupBuffIconTransform.GetComponent<popup_choose_first_player>();
			StartCoroutine( popupChooseFirstPlayer.Show(this) );
		}
	}

	/// <summary>
	/// Coroutine that builds the in-game UI; with the dummy server and no in-game tutorial it
	/// continues straight into LoadGamePlayData.
	/// </summary>
	IEnumerator LoadData()
	{
        // Checks once per frame until the resource manager reports ready.
        while(!ResourceManager.IsReady())
        {
            yield return null;
        }

		// The previous scene's GUI, cached textures and unused assets are released, then a
		// collection is forced, before the in-game prefabs are loaded.
		GUIManager.Destroy();

		TextureManager.instance.ReleaseCachingTexture();
	    ResourceManager.Unload(false);

		System.GC.Collect();

		// Resets the stored joy recovery popup time for playing users in any mode except free
		// play.
		if (GameGlobal.Instance().isObserverMode == false && false == PlayTypeHelper.Instance().IsPlayTypeFree( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType ) ) {
			PlayerPrefs.SetString(PlayerPrefsKey.LAST_JOY_RECOVERY_POPUP_OPEN_TIME, "0");
		}

		_uiRoot = Instantiate( ResourceManager.Load<GameObject>("Prefab/INGAME_UI_ROOT") );
		_uiPopupPanel = util.FindChildRecursive( _uiRoot.transform, "popup_panel", false ).gameObject;
		_uiBlackBox = util.FindChildRecursive( _uiPopupPanel.transform, "img_blackbox", false ).gameObject;
		GameObject anchorTop = util.Find ( _uiRoot, "AnchorTop", false );
		GameObject anchorTopRight = util.Find ( _uiRoot, "AnchorTopRight", false );
		GameObject anchorBottom = util.Find ( _uiRoot, "AnchorBottom", false );

		// HUD slots 0 and 1 are HUD_01 and HUD_02 under AnchorBottom, and slots 2 and up are
		// HUD_03 onward under AnchorTop; all start hidden until SetupPlayerHUD activates the ones
		// in use.
		for( int i=0; i<_hudMainUI.Length; ++i ) {
			if( i < 2 ) {
				_hudMainUI[i] = util.Find( anchorBottom, string.Format("HUD_0{0}",i+1), false );
			}else {
				_hudMainUI[i] = util.Find( anchorTop, string.Format("HUD_0{0}",i+1), false );
			}
			_hudMainUI[i].SetActive(false);
		}
		
		_goGoldCowLoseAlert = util.FindChildRecursive( _uiRoot.transform, "gold_cow_lose_alert", true ).gameObject;
		
		_goBtnStoryExit = util.FindChildRecursive( _uiRoot.transform, "btn_story_mode_exit", true ).gameObject;
		_goBtnStoryExit.SetActive(false);
		UIEventListener.Get( _goBtnStoryExit ).onClick = (go) =>
		{
			ShowExitPopup();
		};
		
		_goBtnExit = util.FindChildRecursive( _uiRoot.transform, "btn_exit", true ).gameObject;
		_goBtnExit.SetActive(false);
		UIButton uiBtnExit = util.Find(_goBtnExit, "main/btn_exit").GetComponent<UIButton>();
		// This delegate is reused below for the extra exit button, so both buttons call
		// ShowExitPopup.
		EventDelegate buttonEventExit = new EventDelegate();
		buttonEventExit.Set( this, "ShowExitPopup" );
		uiBtnExit.onClick.Add( buttonEventExit );

		UIButton uiBtnQuickStart = util.Find(_goBtnExit, "main/btn_quick_start").gameObject.GetComponent<UIButton>();
		EventDelegate buttonEventQuickStart = new EventDelegate();
		buttonEventQuickStart.Set(this, "OnQuickStartBtnClick");
		uiBtnQuickStart.onClick.Add(buttonEventQuickStart);
		
		// Observers and the death note, restriction and only-one modes get an extra exit button at
		// the top right, except during story mode.
		if( GameGlobal.Instance().isObserverMode || GameGlobal.Instance().RoomInfo.playType == (int)Define.PLAY_TYPE.PT_DEATH_NOTE
			|| GameGlobal.Instance().RoomInfo.playType == (int)Define.PLAY_TYPE.PT_RESTRICTION || GameGlobal.Instance().RoomInfo.playType == (int)Define.PLAY_TYPE.PT_ONLY_ONE)
		{
			if (StorymodeManager.Instance._isPlaying == false)
			{
				GameObject btn_exit = NGUITools.AddChild( util.Find(anchorTopRight, "ai_mode_btn_exit"), ResourceManager.Load<GameObject>("Prefab/tutorial/INGAME_TUTORIAL_BTN_EXIT") );
				UIEventTrigger ui_btn_exit = util.Find(btn_exit, "btn_exit").AddComponent<UIEventTrigger>();
				ui_btn_exit.onClick.Add(buttonEventExit);
			}
		}

		_uiBtnToggleTolls = util.FindChildRecursive( _uiRoot.transform, "btn_movable_tolls", false ).gameObject.GetComponent<UIButton>();
		EventDelegate buttonEventToggleShowBlockTollUI = new EventDelegate();
		buttonEventToggleShowBlockTollUI.Set( this, "ToggleShowBlockTollUI" );
		_uiBtnToggleTolls.onClick.Add( buttonEventToggleShowBlockTollUI );

		_uiBtnEmoticon = util.FindChildRecursive( _uiRoot.transform, "new_emoticon", true ).gameObject;
		_uiBtnEmoticon.SetActive(!GameGlobal.Instance().isObserverMode && !StorymodeManager.Instance._isPlaying);
		if (GameGlobal.Instance().isObserverMode)
		{
			Observer_chat.Initialize();
		}
		else
		{
			UIButton uiBtnEmoticon = util.FindChildRecursive( _uiBtnEmoticon.transform, "btn_emoticon", true ).gameObject.GetComponent<UIButton>();
			EventDelegate buttonEventEmoticon = new EventDelegate();
			buttonEventEmoticon.Set( this, "ToggleShowEmoticonSelect" );
			uiBtnEmoticon.onClick.Add( buttonEventEmoticon );
			// Emoticon buttons emo_btn_0 to emo_btn_18 each pass their own GameObject to
			// SendEmoticon, so one handler can tell which emoticon was picked.
			for (int i = 0; i < 19; ++i)
			{
				GameObject tmp = util.FindChildRecursive( _uiBtnEmoticon.transform, string.Format("emo_btn_{0}", i), true ).gameObject;
				UIEventTrigger uiEtEmoticon = tmp.AddComponent<UIEventTrigger>();
				EventDelegate etEventEmoticon = new EventDelegate();
				etEventEmoticon.Set(this, "SendEmoticon");
				etEventEmoticon.parameters[0] = util.MakeParameter(tmp, typeof(GameObject));
				uiEtEmoticon.onClick.Add(etEventEmoticon);
			}
		}

		_uiBtnStorymodeQuest = util.FindChildRecursive( _uiRoot.transform, "btn_story_mode_quest", true ).gameObject;
		_uiBtnStorymodeQuest.SetActive(false);
		UIEventListener.Get( _uiBtnStorymodeQuest ).onClick = ToggleShowStorymodeQuest;
		_uiHudStorymodeQuest = util.Find( _uiBtnStorymodeQuest, "quest" );

		// 자동 진행 UI
		_uiBtnStopAutoPlay = util.FindChildRecursive( _uiRoot.transform, "auto_progress", false ).gameObject;
		UIEventTrigger uiEtStopAutoPlay = util.FindChildRecursive( _uiBtnStopAutoPlay.transform, "btn_auto_progress", false ).gameObject.AddComponent<UIEventTrigger>();
		EventDelegate etStopAutoPlay = new EventDelegate();
		etStopAutoPlay.Set( this, "StopAutoPlay" );
		uiEtStopAutoPlay.onClick.Add( etStopAutoPlay );
		_uiBtnStopAutoPlay.SetActive(false);

		// Creates 24 hidden movable dice number alerts under alert_mount and stores them in order
		// in _movableBlockNumber.
		for( int i=0; i<24; ++i ) {
			GameObject goMountAlert = util.FindChildRecursive(GetUIRoot().transform, "alert_mount", false).gameObject;

			GameObject go = NGUITools.AddChild( goMountAlert, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_MOVABLE_DICE_NUM") );
			if( null != go ) {
				go.SetActive(false);
				_movableBlockNumber.Add(go);
			}
		}

		InitControls();
		CreateDirectionRoot();
		LoadPrefab();

		_changeOwnershipEffect = NGUITools.AddChild ( _uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_EFFECT_CHANGE_OWNERSHIP") );
		_changeOwnershipEffect.SetActive ( false );

		// Both a reconnecting player and an observer see the reconnect overlay while the game
		// state is loaded.
		if( GameGlobal.Instance().isContinueGame ) {
			ShowReconnectedInfo();
		} else if ( GameGlobal.Instance().isObserverMode ) {
			ShowReconnectedInfo();
		}

		_goIngameChat = util.FindChildRecursive (_uiRoot.transform, "ingame_chat", false).gameObject;
		_ingame_chat = _goIngameChat.GetComponent<ingame_chat> ();
		_ingame_chat.Init ();

		// The base UI stays hidden here; on the dummy-server path LoadGamePlayData turns it back
		// on.
		ActiveBaseUI( false );

		if ( UseDummyServer ) {
			if( false == GameGlobal.Instance().isIngameTutorial ) {
				LoadGamePlayData();
			}
		}

		// The back button stays blocked until the whole UI is built.
		BackButtonController.instance.Wait = false;
	}

	/// <summary>
	/// Creates the reconnect overlay on first use under AlwaysOnTop/Panel; it shares the field with
	/// ShowReconnectedInfo, so only one overlay is ever made.
	/// </summary>
	public GameObject ReconnectedInfo 
	{
		get {
			if (_reconnectedInfo == null) {
				_reconnectedInfo = util.AddChild ( util.Find( GetUIRoot (), "AlwaysOnTop/Panel" ), ResourceManager.Load<GameObject> ("Prefab/COMMON_RECONNECTED"));
			}

			return _reconnectedInfo;
		}
	}

	public void ShowReconnectedInfo() {
		if (_reconnectedInfo == null) {
			_reconnectedInfo = util.AddChild ( util.Find( GetUIRoot (), "AlwaysOnTop/Panel" ), ResourceManager.Load<GameObject> ("Prefab/COMMON_RECONNECTED"));
		}

		_reconnectedInfo.SetActive( true );
		// The Sprite child is moved to the world origin before the reconnecting animation plays.
		util.Find( _reconnectedInfo	, "Sprite" ).transform.position = Vector3.zero;
		_reconnectedInfo.GetComponent<Animation>().Play( "common_reconnecting" );
	}

	public GameObject UIBlackBox {
		get { return _uiBlackBox; }
	}
	
	public UIButton UIBtnToggleTolls 
	{
		get { return _uiBtnToggleTolls; }
	}

	public bool IsShowEmoticonSelect
	{
		get { return _bShowEmoticonSelect; }
	}

	public GameStatusAlert GameStatus 
	{
		get { return _gameStatusAlert; }
	}

	public GameObject DrawedSkillCard 
	{
		get { return _drawedSkillCard; }
	}
	
	/// <summary>
	/// Returns null for an unknown ID; GetCharAlert, GetRegionLine, GetBlockAlert and
	/// GetBlockMultiplyTollAllert index their maps directly and throw KeyNotFoundException instead.
	/// </summary>
	public GamePlayer GetPlayInfo( long playerID ) {
		if( _characters.ContainsKey(playerID) ) {
			return _characters[playerID].GetComponent<GamePlayer>();
		}
		return null;
	}

	public alert_control GetCharAlert( long playerID ) {
		return _characters[playerID].GetComponent<alert_control>();
	}

	public GameObject GetRegion( int blockID ) {
		if (_regionMap.ContainsKey (blockID)) {
			return _regionMap [blockID];
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first region in dictionary enumeration order whose link type
	/// matches, or null if none matches.
	/// </summary>
	public GameObject GetRegion( ingame_main.Block.Type type )
	{
		foreach( KeyValuePair<int,GameObject> pair in _regionMap )
		{
			GameObject go = pair.Value;
			block_link linkScript = go.GetComponent<block_link>();
			if( linkScript.blockType == type ) {
				return go;
			}
		}
		return null;
	}

	public GameObject GetRegionLine( int blockID ) {
		return _regionLineMap[blockID];
	}

	public alert_control GetBlockAlert( int blockID ) {
		return _regionMap[blockID].GetComponent<alert_control>();
	}

	public blockBuff_control GetBlockBuff( int blockID ) {
		return GetBlock(blockID).GetBuffControl();
	}

	/// <summary>
	/// Null when the block has no multiple-price effect child.
	/// </summary>
	public BlockMultipleToll GetBlockMultiplyTollAllert( int blockID ) {
		GameObject go = _regionMap [blockID];
		Transform tf = util.FindChildRecursive(go.transform, "INGAME_EFFECT_MULTIPLE_PRICE", false );
		if( tf ) {
			return tf.GetComponent<BlockMultipleToll>();
		}
		return null;
	}
	
	/// <summary>
	/// Creates the turn and arrival cursors and the drawn skill card once, all hidden, for reuse
	/// during play.
	/// </summary>
	void LoadPrefab()
	{
		_turnMark = Instantiate( ResourceManager.Load<GameObject>("Prefab/INGAME_CURSOR_TURN") );
		_turnMark.SetActive( false );

		_destMark = Instantiate( ResourceManager.Load<GameObject>("Prefab/INGAME_CURSOR_ARRIVAL") );
		_destMark.SetActive( false );

		_drawedSkillCard = NGUITools.AddChild( _uiRoot, ResourceManager.Load<GameObject>("Prefab/COMMON_SKILLCARD") );
		_drawedSkillCard.SetActive( false );

		_drawedSkillCard.GetComponent<UIMessageSkillCard>().IsDummy = true;
		_drawedSkillCard.GetComponent<UIMessageSkillCard>().UseIngameString = false;

		_abilityBuffAlert = NGUITools.AddChild( _drawedSkillCard, ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_ITEM_STATUS_SKILL_ABILITYBUFF") );
		_abilityBuffAlert.SetActive( false );
		
		// Includes inactive children, so the ability buff alert attached above is also raised.
		UIWidget[] widgets = _drawedSkillCard.GetComponentsInChildren<UIWidget>( true );
		foreach( UIWidget widget in widgets ) {	// to overlap popup and skillcard.
			widget.depth += 100;
		}
	}

	/// <summary>
	/// HUD slot 0 always shows the owner; the other slots take players in seat order after the
	/// owner, wrapping to seat 0. Example: three players, owner in seat 1, so seat 2 goes to HUD 2,
	/// then index 3 wraps to seat 0 for HUD 3. A two-player room fills HUD 2 only; four players
	/// fill HUD 1 to 3. An unknown player count, or no category data, leaves both bounds at 0, so
	/// only the owner's HUD is set.
	/// </summary>
	public void SetupPlayerHUD()
	{
		int player_index = 0;
		int hud_index = 0;
		int last_hud_index = 0;

		GameUser[] users = GameGlobal.Instance().Users;

		PlayTypeHelper.PlayTypeCategory data = PlayTypeHelper.Instance().GetPlayTypeCategory( (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType, false );
		if( null != data ) {
			if( data.maxUserCount == (int)Define.PlayerCount.TWO ) {
				player_index = _ownerSlotIndex+1;
				hud_index = 2;
				last_hud_index = 3;
			}else if( data.maxUserCount == (int)Define.PlayerCount.THREE ) {
				player_index = _ownerSlotIndex+1;
				hud_index = 2;
				last_hud_index = 4;
			}else if( data.maxUserCount == (int)Define.PlayerCount.FOUR ) {
				if (data.isTeam == false) {
					player_index = _ownerSlotIndex + 1;
					hud_index = 1;
					last_hud_index = 4;
				} else {
					player_index = GameGlobal.Instance().FindNextTeamSlot(_ownerSlotIndex);
					hud_index = 1;
					last_hud_index = 4;
				}
			}else {
				MLog.LogError( string.Format("ERROR: unknown play type : {0}", (Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) );
			}
		}

		// _ownerSlotIndex must be a valid seat whose account already has a character, since
		// JoinUser runs before this call.
		GamePlayer ownerInfo = _characters[users[_ownerSlotIndex]._userInfo.accountSeq].GetComponent<GamePlayer>();
		ownerInfo.HUD = _hudMainUI[0];
		ownerInfo.HUD.SetActive(true);
		ownerInfo.SetupPlayerHUD();
		RefreshBuyoutHUD( users[_ownerSlotIndex]._userInfo.accountSeq );
		RefreshMapAbilityGrade( users[_ownerSlotIndex]._userInfo.accountSeq );

		// The wrap check runs before use, so a next-team slot past the end also restarts at seat
		// 0.
		for( int i=hud_index; i<last_hud_index; ++i ) {
			if( player_index >= users.Length ) {
				player_index = 0;
			}
			GamePlayer info = _characters[users[player_index]._userInfo.accountSeq].GetComponent<GamePlayer>();
			info.HUD = _hudMainUI[i];
			info.HUD.SetActive(true);
			info.SetupPlayerHUD();
			RefreshBuyoutHUD( users[player_index]._userInfo.accountSeq );
			RefreshMapAbilityGrade( users[player_index]._userInfo.accountSeq );

			// Team modes step to the next team seat instead of the next seat number, so players
			// are placed on the HUDs by team.
			if( PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) ) {
				player_index = GameGlobal.Instance().FindNextTeamSlot(player_index);
			} else {
				++player_index;
			}
		}
		
		_moneyControl.RefreshIngameRankUI();
	}
	
	/// <summary>
	/// Only blocks that have a By link show the forked arrow effect; blocks without one are left
	/// unchanged.
	/// </summary>
	public void VisibleBlockArrow( bool active ) {
		foreach( Block block in GetBlocks().Values ) {
			if( block.By() != null ) {
				GameObject goPresentBlock = GetRegion( block.Id() );
				GameObject goForkedLordArrow = util.FindChildRecursive( goPresentBlock.transform, "effect_forked_lord_arrow", false ).gameObject;
				goForkedLordArrow.SetActive( active );
			}
		}
	}

	/// <summary>
	/// Waits until the money transfer animation between the two HUD slots has finished.
	/// </summary>
	public IEnumerator TestHudMoneyAni(int fromSlotIndex, int toSlotIndex, int fromMoney_start, int fromMoney_end, int toMoney_start, int toMoney_end) {
		yield return StartCoroutine(_moneyControl.PlayMoveMoney(fromSlotIndex, toSlotIndex, fromMoney_start, fromMoney_end, toMoney_start, toMoney_end));
	}
		
	/// <summary>
	/// Numbers the board in two passes. The first follows Next from start around the main loop
	/// until it reaches an object named like start, so block names in the loop must be unique for
	/// it to stop. The value returned by SetBlockID becomes the key and the base for the next ID.
	/// </summary>
	public static void AllocBlockID(Dictionary<int, GameObject> regionMap, GameObject start)
	{
		int i = 0;

		regionMap.Clear();

		i = start.GetComponent<block_link>().SetBlockID(i);
		regionMap.Add(i, start);

		GameObject physcical = start.GetComponent<block_link>().Next();
		while( physcical.name != start.name ) {
			i++;
			i = physcical.GetComponent<block_link>().SetBlockID(i);
			regionMap.Add( i, physcical );
			physcical = physcical.GetComponent<block_link>().Next();
		}

		// The second pass follows each main-loop block's By branch and numbers the branch blocks
		// in turn. Example, if SetBlockID returns its argument: a main loop numbered 0 to 3 and a
		// two-block branch that rejoins at block 3 give the branch IDs 4 and 5.
		physcical = start.GetComponent<block_link>().Next();
		while( physcical.name != start.name ) {
			GameObject logical = physcical.GetComponent<block_link>().By();
			if( null == logical ) {
				physcical = physcical.GetComponent<block_link>().Next();
				continue;
			}

			// 중간에 합류하는 경로 처리 
			do {
				i++;
				i = logical.GetComponent<block_link>().SetBlockID(i);
				regionMap.Add( i, logical );
				logical = logical.GetComponent<block_link>().Next();
			} while( false == regionMap.ContainsKey( logical.GetComponent<block_link>().GetBlockID() ) );

			physcical = physcical.GetComponent<block_link>().Next();
		}
	}
}
