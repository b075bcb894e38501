/*
 * Restores the match scene after a lost connection and handles several map-event visuals.
 * Disconnect clears pending packets, popups, coroutines and camera state. It then rebuilds the map
 * blocks and the effect objects for the current map ability, restarts NetworkLoop and reconnects
 * to the game server. The remaining coroutines drive betting and charm popups, server-sent block
 * type changes, countdown labels, observer-count polling and background or charm animations. The
 * betting and charm popups wait on the `_isFinishCrystalAnimation` flag, which Disconnect sets to
 * true on crystal maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObveVik;
using ObveVik.Packet;
using UnityEngine;

public partial class ingame_main : MonoBehaviour
{
	/// <summary>
	/// Resets play in two stages split by `yield return null`: it first tears down transient UI,
	/// coroutines and camera tracking, then rebuilds the board from `_mapBaseInfo` and
	/// `_mapLogicInfo`. Only after that does it restart networking. Effect objects that already
	/// exist are kept, and only null ones are created, so repeated reconnects do not stack
	/// duplicates.
	/// </summary>
	public 	IEnumerator	Disconnect()
	{
		// Restores normal time scale in case the session dropped while play was sped up or paused.
		Time.timeScale = 1;
		SoundManager.instance._MuteEffectSound = true;
		_curTurnPhase =	TURN_PHASE.BEFORE_SKILL_PHASE;
		_diceControl.ButtonEnable( false );
		_goWaitingOtherPlayerPopup.SetActive( false );
		_goCommonToastPopup.SetActive( false );
		if( _goWaitingSelectCharmBlockPopup != null )
		{
			_goWaitingSelectCharmBlockPopup.SetActive( false );
		}
		_skillCardOwnerHud.PopupSkillCardDumpWait.SetActive( false );

		util.Find( _uiBtnStopAutoPlay, "main/alert_reconnect", false ).SetActive( false );

		// The choose-first-player popup is destroyed rather than only hidden, and the loading
		// popup it may have raised is dismissed with it.
		Transform chooseFirstPlayerPopup =	util.FindChildRecursive( _uiPopupPanel.transform, "INGAME_POPUP_CHOOSE_FIRST_PLAYER", false );
		if( chooseFirstPlayerPopup != null )
		{
			GameGlobal.Instance().HideLoadingPopup();
			chooseFirstPlayerPopup.gameObject.SetActive( false );
			Destroy( chooseFirstPlayerPopup.gameObject );
		}
		
		ShowReconnectedInfo();

		// Stops this component's coroutines and each direction player's coroutines, so no
		// animation or turn sequence from the old session keeps running into the rebuilt board.
		StopAllCoroutines();
		IsAutoPlay = false;
		var iter = _directionPlayerObjects.GetEnumerator();
		while( iter.MoveNext() )
		{
			GameObject curPlayerObject = iter.Current.Value;
			curPlayerObject.GetComponent<direction_player>().StopAllCoroutines();
		}
		_cameraControl._traceTarget	= false;
		StartCoroutine( _cameraControl.ZommOut( 0.0f ) );
		_cameraControl._targetObj = null;
		_isIgnoreCameraZoom	=	false;

		// Pending packets belong to the lost session; clearing them before the yield keeps
		// NetworkLoop from replaying stale state.
		_packetQueue.Clear();

		// One frame passes here, so objects destroyed above are gone before the popup and board
		// cleanup below runs.
		yield return null;

		_curMiniBattle = null;
		_curGoldCowStep	= 0;
		GoldCowPlyerID = -1;
		
		HideBlockInfoPopup();
		// A cancellable popup_base is cancelled through its own path. Any other popup object is
		// hidden and destroyed, and the manager's current popup is then reset in both cases.
		if( InGamePopupManager.CurPopupObject != null )
		{
			ActiveBaseUI( true );

			popup_base goPopupBase = InGamePopupManager.CurPopupObject.GetComponent<popup_base>();
			if( goPopupBase != null )
			{
				goPopupBase.Cancel();
			}
			else
			{
				InGamePopupManager.CurPopupObject.SetActive( false );
				Destroy( InGamePopupManager.CurPopupObject );
			}
			InGamePopupManager.ResetCurPopup();
		}
		
		if( _skillCardOwnerHud != null )
		{
			_skillCardOwnerHud.OnClick_Cancel();
			_skillCardOwnerHud.Clear();
		}
		
		if( _selectRegion != null )
		{
			_selectRegion.Close();
		}
		if( _uiMsgCharm != null )
		{
			_uiMsgCharm.Cancel( true );
		}

		// Each character is detached from its parent and has its render object shown, because the
		// blocks it may be parented to are about to be destroyed. Its start-bonus marks are hidden
		// and its play animation is reactivated.
		var iter2 =	_characters.GetEnumerator();
		while( iter2.MoveNext() )
		{
			GameObject goChar =	iter2.Current.Value;
			util.Find( goChar, "render_object", false ).SetActive( true );
			goChar.transform.parent =	null;
			GameObject goStartBonus	=	util.Find( GetPlayInfo( iter2.Current.Key ).HUD, "START_BONUS", false );
			for (int i = 0; i < goStartBonus.transform.childCount; i++)
			{
				GameObject goMark = goStartBonus.transform.GetChild( i ).gameObject;
				goMark.SetActive( false );
			}
			
			goChar.GetComponent<ingame_character>().ActivePlayAni( true );
		}
		// The destination mark is unparented for the same reason before the old map_block is
		// destroyed.
		_destMark.transform.parent =	null;
		_destMark.SetActive( false );

		GameObject goAlert =	util.FindChildRecursive( GetUIRoot().transform, "alert_mount", false ).gameObject;
		for (int i = 0; i < goAlert.transform.childCount; i++)
		{
			GameObject goChild	=	goAlert.transform.GetChild( i ).gameObject;
			goChild.SetActive( false );
		}

		// The region and block dictionaries are emptied before AllocBlockID and CreateBlocks
		// refill them from the new map_block instance.
		_regionMap.Clear();
		_blocks.Clear();
		_startBlock	=	null;

		// Destroy is deferred to the end of the frame, so the old and new map_block briefly
		// coexist. The second yield below lets the old one disappear before networking resumes.
		GameObject goMapBlock	=	GameObject.Find("map_block");
		Destroy( goMapBlock );
		goMapBlock	=	Instantiate(ResourceManager.Load<GameObject>("Prefab/" + _mapBaseInfo.blockPrefabPath));
		goMapBlock.name	= "map_block";
		goMapBlock.transform.position = new Vector3(0.0f, 0.0f, -200);
		_startBlock	=	util.Find(goMapBlock, "START", false);
		
		// AllocBlockID starts from the START child of the fresh prefab, so `_startBlock` must be
		// found first.
		AllocBlockID(_regionMap, _startBlock);
		
		CreateBlocks();
		SettingBlocks();
			
		if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_BUFF_SLOT)
		{
			// Builds one hidden highlight per region, so `_regionMap` must already be filled by
			// AllocBlockID.
			LoadBlockLightMap();
			// `_goSuperPlayEffect` is shared with the ghost-city branch. Whichever map creates it
			// first keeps its prefab, because both branches only create it when null.
			if(_goStartBlockBuffEffect==null)
			{
				_goStartBlockBuffEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_champion_prison_stage") as GameObject);
				_goStartBlockBuffEffect.SetActive(false);
			}
			if(_goSuperPlayEffect==null)
			{
				_goSuperPlayEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_champion_superplay_stage") as GameObject);
				_goSuperPlayEffect.SetActive(false);
			}
		}
		
		if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_CRYSTAL)
		{
			if(_goBuffCrystal==null)
			{
				_goBuffCrystal	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_icecity_crystal") as GameObject);
				_goBuffCrystal.SetActive(false);
			}
			if(_goBlizzardEffect==null)
			{
				_goBlizzardEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_icecity_blizzard") as GameObject);
				_goBlizzardEffect.SetActive(false);
			}
			// Set to true so the betting and charm-select coroutines, which spin until this flag
			// is true, are not held waiting for a crystal animation from the lost session.
			_isFinishCrystalAnimation	= true;
			if (_goCrystalBuffDesc == null) 
			{
				_goCrystalBuffDesc	= util.AddChild(GetUIPopupPanel(), ResourceManager.Load("Prefab/INGAME_ALERT_CRYSTAL_GAUGE") as GameObject);
				_goCrystalBuffDesc.SetActive(false);
			}
			int showCrystalDescCount	= 2;
			// The description is shown while the stored count is below 2. With no saved value the
			// default 0 gives true, a stored 1 gives true, and a stored 2 gives false.
			_isShowCrystalBuffDesc		= (PlayerPrefs.GetInt("SHOW_CRYSTAL_DESC_COUNT", 0) < showCrystalDescCount);
			
			_blizzardCurPlayerID = -1;
			
			// Every region's blizzard-ice effect is hidden, so the rebuilt board starts with no
			// frozen blocks.
			var blockIter = _blocks.GetEnumerator();
			while(blockIter.MoveNext())
			{
				KeyValuePair<int, Block> pair = blockIter.Current;
				Block block = pair.Value;
				GameObject regionObj = GetRegion(block.Id());
				if(regionObj != null)
				{
					Transform icedisk = regionObj.transform.Find("eff_icecity_blizzardice");
					if(icedisk != null)
					{
						icedisk.gameObject.SetActive(false);
					}
				}
			}
		}
		
		if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_GHOSTCITY)
		{
			LoadBlockLightMap();
			if (_goArriveRandomBlockEffect == null) 
			{
				_goArriveRandomBlockEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_map_lostcity") as GameObject);
				_goArriveRandomBlockEffect.SetActive(false);
			}
			if(_goSuperPlayEffect==null)
			{
				_goSuperPlayEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/ingame/eff_lostcity_superplay_stage") as GameObject);
				_goSuperPlayEffect.SetActive(false);
			}
		}
		
		// Only the charm and grave maps create this object, each with its own prefab. On other
		// maps it stays null.
		if (_goCharmSelectEffect == null)
		{
			if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_CHARM)
			{
				_goCharmSelectEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/map/eff_charm_start") as GameObject);
				_goCharmSelectEffect.SetActive(false);

			}
			else if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_GRAVE)
			{
				_goCharmSelectEffect	= NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load("Effect/Prefab/map/eff_Grave_start") as GameObject);
				_goCharmSelectEffect.SetActive(false);
			}
		}
		
		if (_goTakeOverFailEffect == null) 
		{
			_goTakeOverFailEffect	= NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load("Effect/Prefab/skill/eff_char_ability_takeover_fail") as GameObject);
			_goTakeOverFailEffect.SetActive(false);
		}
		
		// Both tarot map variants share the timer, the select panel, the wait popup and the
		// block-select timer. The TAROT2 variant swaps in its own card and wait prefabs.
		if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_TAROT ||
			 _mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_TAROT2	)
		{
			if (_goTarotSelectTime == null) 
			{
				_goTarotSelectTime = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load("Prefab/INGAME_TAROTCARD_TIMER") as GameObject);
				popup_select_tarot_timer goComponent = util.GetOrAddComponent<popup_select_tarot_timer>(_goTarotSelectTime);
				goComponent.Init(this, null);
				_goTarotSelectTime.SetActive(false);
			}
			
			if (_goTarotSelect == null) 
			{
				if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_TAROT2)
				{
					_goTarotSelect = NGUITools.AddChild(ParticleEffectRoot, ResourceManager.Load("Prefab/INGAME_TAROTCARD2") as GameObject);

				}
				else
				{
					_goTarotSelect	= NGUITools.AddChild(ParticleEffectRoot, ResourceManager.Load("Prefab/INGAME_TAROTCARD") as GameObject);

				}
				popup_select_tarot goComponent	=	util.GetOrAddComponent<popup_select_tarot>( _goTarotSelect );
				goComponent.Init(this);
				_goTarotSelect.SetActive(false);
			}
			
			if(_goTarotSelectWait == null)
			{
				if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_TAROT2)
				{
					_goTarotSelectWait	= NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load("Prefab/INGAME_WAITING_TAROT2") as GameObject);
				}
				else
				{
					_goTarotSelectWait	= NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load("Prefab/INGAME_WAITING_TAROT") as GameObject);
				}
				_goTarotSelectWait.SetActive(false);
			}
			
			if(_goSeletctBlockWait == null)
			{
				_goSeletctBlockWait		= NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load("Prefab/INGAME_POPUP_EVENT_SELECT_CITY_TAROT") as GameObject);
				popup_select_block_timer goComponent	=	util.GetOrAddComponent<popup_select_block_timer>( _goSeletctBlockWait	);
				goComponent.Init(this, null);
				_goSeletctBlockWait.SetActive(false);
			}
		}
		
		// The hologram is created only when the board actually contains a buff-slot block.
		if(_goBuffSlotObj==null)
		{
			Block nBlock = GetBlock(Block.Type.BT_BUFF_SLOT);
			if(nBlock != null)
			{
				GameObject goBuffSlot = ResourceManager.Load("Effect/Prefab/ingame/eff_HonKong_Hologram") as GameObject;
				if(goBuffSlot != null)
				{
					_goBuffSlotObj	= NGUITools.AddChild(_particleEffectRoot, goBuffSlot);
					// Copies the prefab's own local position onto the instance, so the hologram
					// sits where the prefab places it rather than at the parent's origin.
					_goBuffSlotObj.transform.localPosition = goBuffSlot.transform.localPosition;
					_goBuffSlotObj.name	= "eff_buff_slot";
					_goBuffSlotObj.SetActive(false);
				}
			}	
		}
		
		// Charm attachments refer to the destroyed blocks, so they are cleared. CheckActiveCharm
		// then has no stale entries until the server resends them.
		_attachCharmBlockMap.Clear();
		
		// One more frame passes before NetworkLoop starts and the server connection is requested,
		// so incoming packets meet the fully rebuilt board.
		yield return null;
		StartCoroutine(NetworkLoop());
		NetworkManager.Instance.ConnectGameServer();
		
		// After reconnecting, asks ResourceManager to unload and forces a garbage collection to
		// reclaim what the discarded map and effects held.
		ResourceManager.Unload(false);
		System.GC.Collect();
	}
	/// <summary>
	/// Attaches one inactive copy of the superplay selection effect to every region and records it
	/// by region id. Clearing first keeps Dictionary.Add from throwing on ids left from an earlier
	/// board.
	/// </summary>
	void LoadBlockLightMap()
	{
		_regionLightMap.Clear();
		GameObject regionLightPrefab = ResourceManager.Load( "Effect/Prefab/ingame/eff_champion_superplay_selection" ) as GameObject;
		
		foreach( KeyValuePair<int, GameObject> pair in _regionMap )
		{
			GameObject goRegion	= pair.Value;
			GameObject goChild = NGUITools.AddChild( goRegion, regionLightPrefab );
			goChild.SetActive( false );
			int regionId = pair.Key;
			_regionLightMap.Add( regionId, goChild );
		}
	}

	/// <summary>
	/// Waits on `_isFinishCrystalAnimation`, then shows the betting popup with the player's money
	/// and the level derived from their experience. The lookup in GetPlayers throws if the id is
	/// absent.
	/// </summary>
	IEnumerator	ShowBettingPopup( long playerID, int blockID )
	{
		while( _isFinishCrystalAnimation == false )
		{
			yield return null; //얼음지형 조각 날아가는 이펙트 시간 딜레이
		}
		Player curPlayer = GetPlayers()[ playerID ];
		GameObject goPopup = InGamePopupManager.Show( INGAME_POPUP_TYPE.BETTING );
		if( goPopup != null )
		{
			popup_betting popupComponent = goPopup.GetComponent<popup_betting>();
			popupComponent.Show( blockID, curPlayer.JoyMoney, DataManager.instance.ExpToUserLevel( curPlayer.UserInfo.exp ) );
		}
	}
	
	/// <summary>
	/// Same wait as ShowBettingPopup, but opens the stack-betting popup and passes the stack count
	/// and the second-stage flag instead of money.
	/// </summary>
	IEnumerator	ShowStackBettingPopup( long playerID, int blockID, int stackCount, bool enableStackBetting2 )
	{
		while( _isFinishCrystalAnimation == false )
		{
			yield return null; //얼음지형 조각 날아가는 이펙트 시간 딜레이
		}
		Player curPlayer = GetPlayers()[ playerID ];
		GameObject goPopup = InGamePopupManager.Show( INGAME_POPUP_TYPE.BETTING_STACK );
		if( goPopup != null )
		{
			popup_betting_stack popupComponent = goPopup.GetComponent<popup_betting_stack>();
			popupComponent.Show( blockID, stackCount, enableStackBetting2, DataManager.instance.ExpToUserLevel( curPlayer.UserInfo.exp ) );
		}
	}
	
	/// <summary>
	/// The first entry's type alone chooses the symbol and colour of the central random-block
	/// effect, which exists only on the ghost-city map. Every listed block that exists in `_blocks`
	/// then changes type and starts its own pictogram coroutine. Ids not on the board are skipped.
	/// </summary>
	void ProcessChangeBlockType( P_GC_CHANGE_BLOCK_TYPE p )
	{
		int	cntBlock = p.blockList.Count;
		if( cntBlock > 0)
		{
			if( _goArriveRandomBlockEffect != null )
			{
				Block.Type changeBlockType = (Block.Type)p.blockList[0].blockType;

				//각각 심볼 세팅
				SpriteRenderer symbolRenderer = util.GetComponent<SpriteRenderer>( _goArriveRandomBlockEffect, "lostcity_random_block_center/lostcity_random_block_center/pictogram", false );
				if( symbolRenderer != null )
				{
					MultipleSpriteContainer spriteContainer = util.GetComponent<MultipleSpriteContainer>( _goArriveRandomBlockEffect, "lostcity_random_block_center/lostcity_random_block_center/pictogram", false );
					if( spriteContainer != null )
						symbolRenderer.sprite = util.FindSpriteByName( spriteContainer._sprites, ((int)changeBlockType).ToString() );
				}
				
				StartCoroutine( ProcessRandomBlockEffect( changeBlockType ) );
			}

			for( int i = 0; i < cntBlock; ++i )
			{
				if( _blocks.ContainsKey( p.blockList[i].blockID ) )
				{
					_blocks[ p.blockList[i].blockID ].ChangeBlockType( (Block.Type)p.blockList[i].blockType );
					// Started by name, so it can also be stopped by the name
					// ChangeBlockPictogtram.
					StartCoroutine( "ChangeBlockPictogtram" , p.blockList[i].blockID );
				}
			}
		}
	}
	
	/// <summary>
	/// Gray is the default animation. Acquiring, robbery and select-teleport play yellow, while
	/// donate and tornado play black. Once the animator-driven deactivation finishes, the buff
	/// multiplier is updated.
	/// </summary>
	IEnumerator ProcessRandomBlockEffect( Block.Type changeBlockType )
	{
		Transform arriveEffectAnimationTrans = util.FindChildRecursive(_goArriveRandomBlockEffect.transform, "lostcity_random_block_center", false);
		if(arriveEffectAnimationTrans != null)
		{
			Animator arriveEffectAnimator = arriveEffectAnimationTrans.GetComponent<Animator>();
			string playAnimationName		= "anim_lostcity_center_block_gray";
			if(arriveEffectAnimator != null)
			{
				SoundManager.instance.Play(new SoundInfo { soundName = "Sound/FX_Lostcity_Change", isBGM = false});

				if(changeBlockType == Block.Type.BT_GET_ACQUIRING ||
					changeBlockType == Block.Type.BT_ROBBERY ||
					changeBlockType == Block.Type.BT_SELECT_TELEPORT)
				{
					playAnimationName	=	"anim_lostcity_center_block_yellow";
				}
				else if(changeBlockType == Block.Type.BT_DONATE_BLOCK ||
					changeBlockType == Block.Type.BT_TORNADO)
				{
					playAnimationName	=	"anim_lostcity_center_block_black";
				}
				yield return StartCoroutine( util.DelayDeactiveByAnimator( _goArriveRandomBlockEffect, arriveEffectAnimator, playAnimationName ) );
				_arriveRandomBlockBuffMultiple.UpdateMultiplyValue();
			}
		}
	}

	/// <summary>
	/// Picks the transform effect and base sprite by the new type, using the same yellow and black
	/// groups as ProcessRandomBlockEffect with gray as the default. It hides the effect for 0.7 s,
	/// shows it for 2 s, hides it again, and then swaps sprites. The pictogram sprite is looked up
	/// by the type's integer as text, so a value of 12 looks up "12".
	/// </summary>
	IEnumerator ChangeBlockPictogtram( int blockId )
	{
		Block block = GetBlock( blockId );
		GameObject regionObj = GetRegion(blockId);
		//변신 이펙트
		string blockBaseSpriteName = "blocks_gray";
		GameObject goChangeEffect = util.Find( regionObj, "block_ani/eff_block_2" );
		Block.Type blockType = block.BlockType();
		
		if(blockType == Block.Type.BT_GET_ACQUIRING ||
			blockType == Block.Type.BT_ROBBERY ||
			blockType == Block.Type.BT_SELECT_TELEPORT)
		{
			goChangeEffect = util.Find( regionObj, "block_ani/eff_block_1" );
			blockBaseSpriteName = "blocks_good";
		}
		else if(blockType == Block.Type.BT_DONATE_BLOCK ||
			blockType == Block.Type.BT_TORNADO)
		{
			goChangeEffect = util.Find( regionObj, "block_ani/eff_block_3" );
			blockBaseSpriteName = "blocks_bad";
		}
		
		if( goChangeEffect != null )
		{
			goChangeEffect.SetActive( false );
		}
		
		yield return new WaitForSeconds( 0.7f );
	
		if( goChangeEffect != null )
		{
			goChangeEffect.SetActive( true );
		}
	
		yield return new WaitForSeconds( 2 );
		
		if( goChangeEffect != null )
		{
			goChangeEffect.SetActive( false );
		}
		
		SpriteRenderer pictogramRenderer = util.GetComponent<SpriteRenderer>(regionObj, "block_ani/tile00_d_01_03");
		if(pictogramRenderer!=null)
		{
			MultipleSpriteContainer spriteContainer = util.GetComponent<MultipleSpriteContainer>(regionObj, "block_ani/tile00_d_01_03");
			if(spriteContainer != null)
			{
				pictogramRenderer.sprite = util.FindSpriteByName( spriteContainer._sprites, ((int)blockType).ToString() );
			}
		}
		
		SpriteRenderer blockRenderer = util.GetComponent<SpriteRenderer>(regionObj, "block_ani/block_good");
		if(blockRenderer != null)
		{
			MultipleSpriteContainer spriteContainer = util.GetComponent<MultipleSpriteContainer>(regionObj, "block_ani/block_good");
			if(spriteContainer != null)
			{
				blockRenderer.sprite = util.FindSpriteByName( spriteContainer._sprites, blockBaseSpriteName );
			}
		}
	}

	/// <summary>
	/// Updates the tournament timer label once a second with the time left until this stage's end
	/// timestamp. For example, an end of 1000 and a current time of 940 show 60. It stops, showing
	/// zero, when the end is reached, and stops silently if the tournament info becomes null. The
	/// stage index is read once at start.
	/// </summary>
	IEnumerator	CheckRemainedBattleTime()
	{
		UILabel timeLabel	=	util.Find( _uiRoot, "AnchorTop/bg_turn_new/tornament_time/txt_num" ).GetComponent<UILabel>();
		
		long remainedTime				= 0;
		int stageIndex					= GameGlobal.Instance().tournamentInfo.stageIndex;
		
		while(true)
		{
			if( GameGlobal.Instance().tournamentInfo.info == null )
				break;
			remainedTime = GameGlobal.Instance().tournamentInfo.info.timestampForStageEnd[stageIndex] - TimeManager.GetCurrntUTCTime();

			if( remainedTime <= 0 )
			{
				timeLabel.text = StringManager.Instance().TimeToStrHMS( 0 );
				break;	
			}
			else
				timeLabel.text = StringManager.Instance().TimeToStrHMS( remainedTime );
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// League counterpart of CheckRemainedBattleTime. It reads the end time from the league time
	/// info and stops when the league info is null or the time runs out.
	/// </summary>
	IEnumerator	CheckRemainedLeagueBattleTime()
	{
		UILabel timeLabel	=	util.Find( _uiRoot, "AnchorTop/bg_turn_new/tornament_time/txt_num" ).GetComponent<UILabel>();
		
		long remainedTime				= 0;
		int stageIndex					= GameGlobal.Instance()._leagueTournamentInfo.stageIndex;
		
		while(true)
		{
			if( GameGlobal.Instance()._leagueTournamentInfo.info == null )
				break;
			remainedTime = GameGlobal.Instance()._leagueTournamentInfo.timeInfo.stageEndTime[stageIndex] - TimeManager.GetCurrntUTCTime();

			if( remainedTime <= 0 )
			{
				timeLabel.text = StringManager.Instance().TimeToStrHMS( 0 );
				break;	
			}
			else
				timeLabel.text = StringManager.Instance().TimeToStrHMS( remainedTime );
			yield return new WaitForSeconds(1);
		}
	}
	
	IEnumerator	CheckRemainedSiegeTime()
	{
		UILabel timeLabel	=	util.Find( _uiRoot, "AnchorTop/bg_turn_new/tornament_time/txt_num" ).GetComponent<UILabel>();
		
		// The limit is multiplied by 60 before being added to the room start time, so a limit of
		// 10 adds 600.
		long limitTime = GameGlobal.Instance().RoomInfo.roomStartTime + DataManager.instance._siegeMatchInfo.matching_time_limit * 60;
		
		long remainedTime				= 0;
		
		while(true)
		{
			remainedTime	= limitTime - TimeManager.GetCurrntUTCTime();

			if( remainedTime <= 0 )
			{
				timeLabel.text = StringManager.Instance().TimeToStrHMS( 0 );
				break;	
			}
			else
				timeLabel.text = StringManager.Instance().TimeToStrHMS( remainedTime );
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Every 5 seconds until the game ends, sends an observer-count request and writes the count to
	/// the label only on a successful reply. The loop does not wait for replies, so requests can
	/// overlap.
	/// </summary>
	IEnumerator	RepeatSendObserverRoomJoinCount()
	{
		UILabel countLabel	=	util.Find( _uiRoot, "AnchorTop/tornament_observe_num/txt_num" ).GetComponent<UILabel>();
		countLabel.text	= 0.ToString();
		
		while( IsGameEnd == false )
		{
			WebNetworkMgr.instance.SendObserverRoomJoinCount( pw =>
			{
				if( pw._Success )
				{
					ObveVik.Packet.ReceiveObserverRoomJoinCount response = pw._ReceivePacket as ObveVik.Packet.ReceiveObserverRoomJoinCount;
					countLabel.text = response.roomJoinCount.ToString();
				}
			
			},
			GameGlobal.Instance().RoomInfo.gameServerID,
			GameGlobal.Instance().RoomInfo.roomID,
			GameGlobal.Instance().RoomInfo.roomStartTime
			);
			yield return new WaitForSeconds(5);	
		}
	}
	
	/// <summary>
	/// Plays the monster-change background animation, waits 4 s, then plays its end animation. It
	/// exits early if the background or its Animation is missing.
	/// </summary>
	public IEnumerator GhostCityChangeMapBG()
	{
		if (_goMapBG == null) yield break;

		Animation bgAnimation = util.GetComponent<Animation>( _goMapBG, "background/event_back" );
		if( bgAnimation == null ) yield break;

		string activeCharmAni = "monster_change";
		string toNormalAni = "monster_change_end";

		bgAnimation.Play(activeCharmAni);
		yield return new WaitForSeconds(4);
		bgAnimation.Play(toNormalAni);
	}

	/// <summary>
	/// Requires the background, its eff_event child and the chain object, and exits early if any is
	/// missing. It plays the chain skill animation and a camera animation at size 3.7 with tracking
	/// on. It then waits on DelayDeactive for the event effect, stops tracking, zooms out and
	/// returns the chain to idle.
	/// </summary>
	public IEnumerator CastleChangeMapBG()
	{
		if (_goMapBG == null) yield break;

		GameObject effEventObj = util.Find( _goMapBG, "eff_event" );
		if (effEventObj == null) yield break;

		GameObject goChain = util.Find(_goMapBG, "chain");
		if (goChain == null) yield break;

		Animation animChain;
		animChain	= goChain.GetComponent<Animation>();
		if(animChain != null)
		{
			animChain.Play("chain_skill");
		}

		_cameraControl._traceTarget = true;
		_cameraControl._targetObj = null;
		_cameraControl._targetSize = 3.7f;
		_cameraControl.PlayAnim("anim_camera_monster2");
		
		yield return util.DelayDeactive( effEventObj, 4 );

		_cameraControl._traceTarget = false;
		StartCoroutine(_cameraControl.ZommOut( 0.0f ) );
		if(animChain != null)
		{
			animChain.Play("chain_idle");
		}
	}

	/// <summary>
	/// The popup_select_charm component is added and initialised only the first time. Later calls
	/// reuse it and only pass the character's colour index and the offered charms.
	/// </summary>
	IEnumerator	ShowCharmSelectPopup( long playerID, int[] selectCharmList )
	{
		while( _isFinishCrystalAnimation == false )
		{
			yield return null;//얼음지형 조각 날아가는 이펙트 시간 딜레이
		}
		GameObject goPopup = InGamePopupManager.Show( INGAME_POPUP_TYPE.SELECT_CHARM );

		if( goPopup != null )
		{
			popup_select_charm	popupComponent;

			popupComponent = goPopup.GetComponent<popup_select_charm>();
			if( popupComponent == null )
			{
				popupComponent = goPopup.AddComponent<popup_select_charm>();
				popupComponent.Init(this, null);
			}

			ingame_character ingameChar = GetIngameCharacter(playerID);
			popupComponent.Show( ingameChar.ColorIndex, selectCharmList );
		}
	}
	
	/// <summary>
	/// A charm block counts as active only when its type is in the activation list, its owner is
	/// the local player, and it is the local player's turn. Missing regions or effect components
	/// are skipped. The charm button is enabled if any block was active. For example, with types 3
	/// and 5 activated and two of my blocks of types 3 and 7 on my turn, only the first glows and
	/// the button is on.
	/// </summary>
	IEnumerator	CheckActiveCharm( List<int> activationCharmList, long currentTurnPlayerID )
	{
		bool		activeCharmBtn	= false;
		var iter	= _attachCharmBlockMap.GetEnumerator();
		while( iter.MoveNext() )
		{
			int blockId				= iter.Current.Key;
			int charmBlockType		= iter.Current.Value.Key;
			long charmOwnerID		= iter.Current.Value.Value;
			GameObject goRegion = GetRegion(blockId);
			if( goRegion == null )
			{
				continue;
			}
			
			buffEffect_control regionEffectComponent	= goRegion.GetComponent<buffEffect_control>();
			if(regionEffectComponent == null)
			{
				continue;
			}
				
			bool isBlockActiveCharm	= (activationCharmList.Contains( charmBlockType ) && charmOwnerID == CurrentMyPlayerID && currentTurnPlayerID == CurrentMyPlayerID);
			if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_CHARM)
			{
				StartCoroutine(		regionEffectComponent.ActiveChildBuffEffect( 
																			(int)buffEffect_control.EFFECT_TYPE.ACTIVE_ANIMATION,
																			"Effect/Prefab/map/eff_skill_Charm_Special",
																			"eff_active",
																			isBlockActiveCharm
																			)	);
			}
			else if(_mapLogicInfo.mapAbilityID == (int)Map.MapAbility.MA_GRAVE)
			{
				StartCoroutine(		regionEffectComponent.ActiveChildBuffEffect( 
																			(int)buffEffect_control.EFFECT_TYPE.ACTIVE_ANIMATION,
																			"Effect/Prefab/map/eff_skill_Grave_Special",
																			"eff_active",
																			isBlockActiveCharm
																			)	);
			}
		
			
			if(				isBlockActiveCharm &&
				activeCharmBtn == false	)
			{
				activeCharmBtn = true;
			}
		}
		
		if(	_uiMsgCharm != null )
		{
			_uiMsgCharm.ActivationSpecailCharm( activeCharmBtn );
		}
		yield return null;
	}
	
	/// <summary>
	/// The effect child is created once and named, so later calls find and reuse it. "act" plays
	/// the activation and then queues idle, "idle" plays idle only, and any other value, including
	/// the default empty string, hides the effect.
	/// </summary>
	public IEnumerator PlayCharmCurseBlockAnimation(int blockID, string aniType = "")
	{
		GameObject goRegion		= GetRegion( blockID );
		GameObject goEffectRoot			= util.Find( goRegion, "eff_Charm_curse", true );
		if(goEffectRoot == null)
		{
			goEffectRoot	= util.AddChild( goRegion, ResourceManager.Load("Effect/Prefab/map/eff_Charm_curse") as GameObject );
			goEffectRoot.name	= "eff_Charm_curse";
		}
		Animation aniEffectRoot	= goEffectRoot.GetComponent<Animation>();
		
		if(aniEffectRoot != null)
		{
			if(string.Equals(aniType, "act"))
			{
				goEffectRoot.SetActive(true);
				aniEffectRoot.Play("anim_charm_curse_act");
				aniEffectRoot.PlayQueued("anim_charm_curse_idle");	
			}
			else if(string.Equals(aniType, "idle"))
			{
				goEffectRoot.SetActive(true);
				aniEffectRoot.Play("anim_charm_curse_idle");
			}
			else
			{
				goEffectRoot.SetActive(false);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Returns without effect if the fixed item id is not in the item table. Otherwise each player
	/// gets the special-ability display and the tour effect, reusing that effect child by name and
	/// deactivating it when it stops being alive.
	/// </summary>
	public void	TestShowCharSpecialAbilityAlert()
	{
		ITEM_GOODS item;
		if( DataManager.instance.GetItemInfo( 50001 , out item ) == false )
		{
			return;
		}
		
		var iter = _players.GetEnumerator();
		while( iter.MoveNext() )
		{
			GamePlayer player = GetPlayInfo( iter.Current.Key );
			StartCoroutine( player.ShowCharSpecialAbility( item ) );
			
			GameObject effectObject = null;
			effectObject =	util.Find( player.gameObject, "eff_char_ability_tour", true );
			if( effectObject == null )
			{
				effectObject = util.AddChild( player.gameObject, ResourceManager.Load("Effect/Prefab/skill/eff_char_ability_tour") as GameObject );
				effectObject.name	= "eff_char_ability_tour";
			}
			
			if( effectObject != null )
			{
				StartCoroutine( util.DelayDeactiveByEffectAlive( effectObject, false ) );
			}
		}
	}
}
