/*
 * Holds the in-game controller's state properties, the Unity start-up and per-frame hooks, and the
 * map build step. Awake picks a dummy server for tutorial or test runs and starts the resource
 * download and LoadData coroutines. Update keeps game time and, while RequestIngameData is raised,
 * sends one in-game data request after a one-second wait. LoadMap reads the channel, map,
 * mini-battle and skin tables keyed by RoomInfo, instantiates the block and background prefabs,
 * builds the blocks, and preloads effect pools and popups, all inactive. The CurTurnPhase and
 * IsAutoPlay setters share the same sequence for cancelling open choice panels.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using static Define;
using LitJson;

/* 인게임 메인 오브젝트 */
public partial class ingame_main : MonoBehaviour
{
	/* 게임 진행 상태 제어 */
	public TURN_PHASE CurTurnPhase
	{
		get { return _curTurnPhase; }
		set
		{
			// Side effects run only on a real change, so assigning the current phase again cancels
			// nothing.
			if (_curTurnPhase != value)
			{
				_curTurnPhase = value;

				// The cleanup runs only when the dice phase begins on the local player's own turn
				// outside observer mode: it stops the dice time limit, cancels the skill-card wait
				// and closes any region, charm or scroll panel that exists.
				if (_curTurnPhase == TURN_PHASE.DICE_PHASE)	// 주사위 단계 시작
				{
					// 관찰모드 아니고 현재 내 턴이면
					if (GameGlobal.Instance().isObserverMode == false && CurrentMyPlayerID == _turnControl.CurrentTurnUserId() ) 
					{
						// 주사위 제한 시간 처리 중지
						_diceControl.StopProcessLimitTime();

						// 스킬 플레이어 대기등 초기화
						_skillCardOwnerHud.OnClick_Cancel();

						// 패널 닫아
						if (_selectRegion != null)
						{
							_selectRegion.Close();
						}
						if (_uiMsgCharm != null)
						{
							_uiMsgCharm.Cancel(false);
						}
						if ( _uiMsgScroll != null)
						{
							_uiMsgScroll.Cancel();
						}
					}
				}
			}
		}
	}
	public bool IsPausedTurn
	{
		get { return _isPausedTurn; }
		set { _isPausedTurn = value; }
	}
	public bool IsPausedTurnBySkill
	{
		get { return _isPausedTurnBySkill; }
		set { _isPausedTurnBySkill = value; }
	}
	/// <summary>
	/// Must be started with StartCoroutine. It keeps IsPausedTurnBySkill true for two seconds of
	/// scaled game time; if two runs overlap, the earlier one clears the flag while the later one
	/// is still waiting.
	/// </summary>
	public IEnumerator PausedTurnBySkill()
	{
		IsPausedTurnBySkill = true;
		yield return new WaitForSeconds(2f);
		IsPausedTurnBySkill = false;
	}

	public bool IsLoadEnd
	{
		get { return _isLoadEnd; }
		set { _isLoadEnd = value; }
	}
	public bool IsGameEnd
	{
		get { return _isGameEnd; }
		set { _isGameEnd = value; }
	}
	public bool IsInMovingMoney
	{
		get { return _isInMoveMoney; }
		set { _isInMoveMoney = value; }	
	}

	public long PreRankpointLadder{get;set;}
	public long LoseRankpointLadder { get; set; }

	/* 결과 계산에 필요한 정보 */
	public int GainExp{get;set;}

	/* 황금소 플레이어 제어 */
	public long GoldCowPlyerID
	{
		get { return _goldCowPlyerID; }
		// -1 means no owner. Owned to -1 hides the cow; owned to another ID plays the takeover
		// voice and refreshes; unowned to an ID plays the get voice and shows the cow.
		// StartCoroutine runs each coroutine up to its first yield at once, so code before that
		// yield still sees the previous owner in _goldCowPlyerID.
		set
		{
			// 소유자가 바뀐 경우
			if (_goldCowPlyerID != value)
			{
				if (_goldCowPlyerID != -1)	// 다른 플레이어가 가지고 있을 경우
				{
					if (value == -1)	// 흩어짐
					{
						this.StartCoroutine(ShowGoldCow(false));
					}
					else		// 되찾아옴
					{
						SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Goldencow_Takeover", isBGM = false });

						// 소유권을 잃은 사람이 나일 경우
						if (CurrentMyPlayerID == _goldCowPlyerID && IsSameTeam(_goldCowPlyerID, value)==false)
						{
							this.StartCoroutine(util.DelayDeactiveByAnimation(_goGoldCowLoseAlert, "ingame_alert_gold_cow_lose"));
						}

						this.StartCoroutine(UpdateGoldCow());
					}
				}
				else	// 아무도 가지고 있지 않던 경우
				{
					SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Goldencow_Get", isBGM = false });
					this.StartCoroutine(ShowGoldCow(true));
				}

				_goldCowPlyerID = value;

				if (_goldCowPlyerID != -1)
				{
					// The result is used without a null check, so GetPlayInfo must find every
					// owner ID other than -1.
					GamePlayer play = GetPlayInfo(_goldCowPlyerID);
					ApplyTeamColor(_goGoldCow, play.SlotIndex);
				}
			}
			else
			{
				// 소유자가 변경되지 않은 상태일 경우 기타 처리
				if (value != -1)
				{
					SoundManager.instance.Play(new SoundInfo { soundName = "Sound/Voice_Ingame_Goldencow_Get", isBGM = false });
					this.StartCoroutine(UpdateGoldCow());
				}
			}
		}
	}

	// 황금소 갯수
	public int CurGoldCowStep
	{
		get { return _curGoldCowStep; }
	}

	// UI 관련
	public bool IsShowBlockTollUI
	{
		get { return _isShowBlockTollUI; }
		set { _isShowBlockTollUI = value; }
	}

	public bool IsShowBlockTollUIByDice
	{
		get { return _isShowBlockTollUIByDice; }
		set { _isShowBlockTollUIByDice = value; }
	}	
	public bool IsEnableBlockTollUIByDice
	{
		get { return _bEnableBlockTollUIByDice; }
		set { _bEnableBlockTollUIByDice = value; }
	}

	// UI 관련
	public bool IsShowBlockInfoPopup
	{
		get { return _isShowBlockInfoPopup; }
		set { _isShowBlockInfoPopup = value; }
	}
	public bool IsEnablePopupBlockInfo
	{
		get { return _bEnablePopupBlockInfo; }
		set { _bEnablePopupBlockInfo = value; }
	}

	public bool UsePlayerTurnLimiTime
	{
		get { return _bUsePlayerTurnLimiTime; }
		set { _bUsePlayerTurnLimiTime = value; }
	}

	public bool UseMyTurnDirection
	{
		get { return _bUseMyTurnDirection; }
		set { _bUseMyTurnDirection = value; }
	}

	// 현재 플레이어 턴이 나인지
	public bool IsOwnerTurn()
	{
		// Observer mode never owns a turn, even if CurrentMyPlayerID equals the turn holder's ID.
		if( GameGlobal.Instance().isObserverMode )
			return false;

		if (CurrentMyPlayerID == _turnControl.CurrentTurnUserId())
			return true;

		return false;
	}

	public SkillHistory SkillHistory
	{
		get { return _skillHistory; }
	}
	public SkillCardHud SkillHud
	{
		get { return _skillCardOwnerHud; }
	}

	public UIMessageCharSkill UIMsgCharSkill
	{
		get { return _uiMsgCharSkill; }
	}

	// 특정조건 블럭이 존재하는지?
	public bool IsExistBlock(ExistBlockCondition conditionFunc)
	{
		// Stops at the first block that matches, and returns false when GetBlocks() has no blocks.
		foreach (Block block in GetBlocks().Values)
		{
			if (conditionFunc(block))
			{
				return true;
			}
		}
		return false;
	}

	public int GetBlockCount(ExistBlockCondition conditionFunc)
	{
		int count = 0;
		// Visits every block with no early exit. For example, three matching blocks give 3, and
		// none gives 0.
		foreach (Block block in GetBlocks().Values)
		{
			if (conditionFunc(block))
			{
				count++;
			}
		}
		return count;
	}

	/* 나만 굴릴 수 있기 때문에 즉 나만 전환할 수 있기 때문에 이 로컬정보에 방금 스펨한놈이 내가 하도록 건다 */
	public bool IsAutoPlay
	{
		set 
		{ 
			// Only switching auto play on has side effects. The panel cleanup sits inside the
			// _skillCardOwnerHud null check, so with no HUD the region, charm and scroll panels
			// stay open as well.
			if( _bIsAutoPlay != value )
			{
				_bIsAutoPlay = value;

				// 끊겨버리면 상점 앞에서 대기중인데 이걸 풀어주기
				if (_bIsAutoPlay && _skillCardOwnerHud != null )
				{
					_skillCardOwnerHud.OnClick_Cancel();

					// 패널 닫아
					if (_selectRegion != null)
					{
						_selectRegion.Close();
					}
					if (_uiMsgCharm != null)
					{
						_uiMsgCharm.Cancel(false);
					}
					if (_uiMsgScroll != null)
					{
						_uiMsgScroll.Cancel();
					}
				}
			}
		}
		get { return _bIsAutoPlay; }
	}

	private bool IsIgnoreCameraZoomByBuff(BUFF_TYPE buffType)
	{
		// True for exactly the fifteen buff types listed and false for any other BUFF_TYPE value.
		if (buffType == BUFF_TYPE.BFT_GET_MONEY_FROM_PASSED_CHAR ||		// 황혼
			buffType == BUFF_TYPE.BFT_SPEEDING ||						// 스피드
			buffType == BUFF_TYPE.BFT_LUCKY_SEVEN ||						// 럭키세븐
			buffType == BUFF_TYPE.BFT_GET_MONEY_BY_DICE ||				// 지진
			buffType == BUFF_TYPE.BFT_LOSE_MONEY_BY_DICE ||				// 가스누출
			buffType == BUFF_TYPE.BFT_MOVE_THE_BLESSING ||				// 신의 이동
			buffType == BUFF_TYPE.BFT_TOUR ||							// 망토
			buffType == BUFF_TYPE.BFT_PUSH_MAN ||						// 밀치기
			buffType == BUFF_TYPE.BFT_BAN_PASS_BY ||					// 안온다고
			buffType == BUFF_TYPE.BFT_KEROPPI_PUSH ||					// 인형사
			buffType == BUFF_TYPE.BFT_CONFUSION ||						// 혼란
			buffType == BUFF_TYPE.BFT_GET_DROP_ITEM_ON_MOVE_ROUTE ||	// 보물찾기
			buffType == BUFF_TYPE.BFT_RUN_AND_HEAT ||					// 달리고히트
			buffType == BUFF_TYPE.BFT_DAGGER_OF_DARKNESS ||				// 어둠의 단검
			buffType == BUFF_TYPE.BFT_SMASHING							// 스매싱
			)
		{
			return true;
		}
		return false;
	}
	
	// 경품 시스템 단계
	public MiniBattleMultiple MiniBattleStep
	{
		get { return _miniBattleMultiple; }
	}
	
	// 미니 게임 도박등으로 지불할 돈 계산
	public long GetCurMyBattleLoseMoney()
	{
		// Observers and a missing local player both get 0.
		if (GameGlobal.Instance().isObserverMode ) return 0L;

		Player myPlay = GetPlayer(CurrentMyPlayerID);
		if (myPlay == null)
		{
			return 0L;
		}

		// Base is the wallet's joy value, plus the equipped channel ticket's joy value when the
		// ticket ID is positive and the item is found, minus the player's in-game JoyMoney.
		long mySlotMoney = GameGlobal.Instance().WalletInfo.joy_value;

		if( 0 < myPlay.EquipInfo.channelTicket.iteminfo_ID )
		{
			ITEM_CHANNEL_TICKET ticketItem = DataManager.instance.GetChannelTicketItem(myPlay.EquipInfo.channelTicket.iteminfo_ID);
			if (ticketItem != null)
			{
				mySlotMoney += ticketItem.joyValue;
			}
		}

		// 채널 설정 따른 잃을 수 있는 최대 조이 캐시 설정
		if (0L < ChannelGradeInfo.lossJoyMax)
		{
			// A positive lossJoyMax caps the result. For example, a wallet of 1000, a ticket of
			// 200 and JoyMoney 300 give 900, and a lossJoyMax of 500 returns 500. Zero or a
			// negative value means no cap.
			return System.Math.Min(ChannelGradeInfo.lossJoyMax, mySlotMoney-myPlay.JoyMoney);
		}

		return (mySlotMoney-myPlay.JoyMoney);
	}
	
	// 영역 선택 컴포넌트 받아오기
	public SelectRegion SelectRegionObj
	{
		get { return _selectRegion; }
	}

	public long GetBlizzardPlayerID()
	{
		return _blizzardCurPlayerID;
	}

	public GameObject GoodsActiveAlert
	{
		get;
		set;
	}	

	public UIMessageCharm UIMsgCharm
	{
		get { return _uiMsgCharm; }
	}

	public GUIIOSRecordComp IOSRecord { get; set; }

	public UIMessageScroll UIMsgScroll
	{
		get { return _uiMsgScroll; }
	}
	#region [ unity event ]
	void Awake()
	{
		// 튜토리얼 체크
		if( UseDummyServer == false )
			UseDummyServer = GameGlobal.Instance().isIngameTutorial;

		// UseDummyServer can only be turned on here: a preset true stays true, and otherwise it
		// copies the tutorial flag. The scene must contain a dummy_server, because the as-cast
		// gives null when none is found and the Init call follows unchecked.
		if( UseDummyServer )
		{
			DummyServer = FindObjectOfType(typeof(dummy_server)) as dummy_server;

			if (GameGlobal.Instance().isIngameTutorial)
			{
				DummyServer.InitTutorialEnv();
			}
			else
			{
				DummyServer.InitTestEnv();
			}
		}

		BackButtonController.instance.Wait = true;

		// Awake itself doesn't make LoadData wait for the download. Any ordering between the two
		// coroutines must come from inside them.
		StartCoroutine(ResourceManager.DownloadAndCache());
		StartCoroutine(LoadData());
	}

	void Update() {
		// Accumulates scaled frame time from the first Update onward.
		ElapsedTimeSinceGameStart += Time.deltaTime;

		// While the flag is set, a timer runs. Once it exceeds one second, the flag and timer
		// reset and one CO_INGAME_DATA request is sent with ReceivedRecordingSeq. If observing has
		// finished, the flag is still cleared, so no request is retried.
		if( RequestIngameData )
		{
			ElapsedTimeSinceRequestIngameData += Time.deltaTime;
			if( 1f < ElapsedTimeSinceRequestIngameData )
			{
				ElapsedTimeSinceRequestIngameData = 0f;
				RequestIngameData = false;

				if (!_isObserveFinish)
				{
					NetworkProcess.Instance().Send_CO_INGAME_DATA(ReceivedRecordingSeq);
				}
			}
		}
	}
	#endregion

	#region [ Load Functions ] 
	// load block
	private void LoadMap()
	{
		// data load
		_channelGradeInfo = DataManager.instance.GetChannelGradeInfo(GameGlobal.Instance().RoomInfo.playType);
		// Map base and logic info are keyed by the room's map ID, while the channel grade above is
		// keyed by play type.
		_mapBaseInfo = DataManager.instance.GetMapBaseInfo(GameGlobal.Instance().RoomInfo.mapID);
		_mapLogicInfo = DataManager.instance.GetMapLogicInfo(GameGlobal.Instance().RoomInfo.mapID);

		// 미니게임 타입 결정 mapinfo
		PlayTypeHelper.PlayTypeCategory playCategory = PlayTypeHelper.Instance().GetPlayTypeCategory((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
		// Rooms whose category max isn't 2 users take the map's mini-battle type only when it is 2
		// or 3, and fall back to setting 0 otherwise. Two-user rooms use the map's type as is. For
		// example, map type 1 loads setting 0 in a four-user room and setting 1 in a two-user
		// room.
		if (playCategory.maxUserCount != 2)
		{
			if (_mapLogicInfo.miniBattleType == 2
				|| _mapLogicInfo.miniBattleType == 3)
			{
				_miniBattleSettingInfo = DataManager.instance.GetMiniBattleSettingInfo(_mapLogicInfo.miniBattleType);
			}
			else
			{
				_miniBattleSettingInfo = DataManager.instance.GetMiniBattleSettingInfo(0);
			}
		}
		else
		{
			_miniBattleSettingInfo = DataManager.instance.GetMiniBattleSettingInfo(_mapLogicInfo.miniBattleType);
		}
	
		// Skin and BGM info depends on both map ID and play type, so the same map can look
		// different per channel.
		_mapSkinBGMInfo = 	DataManager.instance.GetMapSkinBGMInfo(GameGlobal.Instance().RoomInfo.mapID,GameGlobal.Instance().RoomInfo.playType);

		// 튜토리얼 예외처리
		if (GameGlobal.Instance().isIngameTutorial)
		{
			// The tutorial overrides the table's background image and BGM names with fixed ones.
			_mapSkinBGMInfo.mapBGImageName = "ingame_sprite_background_00";
			_mapSkinBGMInfo.mapBGMName = "BGM_Ingame_map01";
		}

		// block
		GameObject blockPrefab = GameObject.Instantiate(ResourceManager.Load<GameObject>("Prefab/" +_mapBaseInfo.blockPrefabPath) );
		blockPrefab.name = "map_block";
		blockPrefab.transform.position = new Vector3(0, 0, -200);
		
		// With mini-battle type 1, the minigame block shows name01_02 instead of name01_01. Each
		// child is looked up once to test for null and again to toggle it, so a prefab lacking
		// either child skips that step.
		if (_miniBattleSettingInfo.miniBattleType == 1)
		{
			if (util.Find(blockPrefab, "BLOCK_MINIGAME/block_ani/name01_01", true) != null)
			{
				util.Find(blockPrefab, "BLOCK_MINIGAME/block_ani/name01_01", false).SetActive(false);
			}	
			if (util.Find(blockPrefab, "BLOCK_MINIGAME/block_ani/name01_02", true) != null)
			{
				util.Find(blockPrefab, "BLOCK_MINIGAME/block_ani/name01_02", false).SetActive(true);
			}
		}

		// background
		_goMapBG = GameObject.Instantiate( ResourceManager.Load<GameObject>("Prefab/" + _mapBaseInfo.bgPrefabPath));
		_goMapBG.transform.position = new Vector3(0f, 0f, 3f);

		// 스킨검색
		// 맵 이미지 변경
		if( !string.Equals(_mapSkinBGMInfo.mapBGImageName, "-1") && _mapSkinBGMInfo.mapBGImageName.Length > 0 )
		{
			Texture2D spriteTex = ResourceManager.Load<Texture2D>(string.Format("Sprite/{0}",_mapSkinBGMInfo.mapBGImageName));
			if (spriteTex != null)
			{
				Sprite empireImage = Sprite.Create(
						spriteTex, new Rect(0.0F, 0.0F, spriteTex.width, spriteTex.height),
						Vector2.one * 0.5F);

				_goMapBG.transform.Find("background").gameObject.GetComponent<SpriteRenderer>().sprite = empireImage;
			}
		}

		// 배경prefab
		if (_mapSkinBGMInfo.useVignetting)
		{
			Vector3 cur_pos;

			cur_pos = _goMapBG.transform.Find("background_shadow_top_1").transform.position;
			_goMapBG.transform.Find("background_shadow_top_1").position = new Vector3(cur_pos.x, _cameraControl._camOriginSize, cur_pos.z);

			cur_pos = _goMapBG.transform.Find("background_shadow_top_2").position;
			_goMapBG.transform.Find("background_shadow_top_2").position = new Vector3(cur_pos.x, _cameraControl._camOriginSize, cur_pos.z);

			cur_pos = _goMapBG.transform.Find("background_shadow_bottom_1").position;
			_goMapBG.transform.Find("background_shadow_bottom_1").position = new Vector3(cur_pos.x, -_cameraControl._camOriginSize, cur_pos.z);

			cur_pos = _goMapBG.transform.Find("background_shadow_bottom_2").position;
			_goMapBG.transform.Find("background_shadow_bottom_2").position = new Vector3(cur_pos.x, -_cameraControl._camOriginSize, cur_pos.z);

		}
		else
		{
			util.Find(_goMapBG, "background_shadow_top_1", false).SetActive(false);
			util.Find(_goMapBG, "background_shadow_top_2", false).SetActive(false);
			util.Find(_goMapBG, "background_shadow_bottom_1", false).SetActive(false);
			util.Find(_goMapBG, "background_shadow_bottom_2", false).SetActive(false);
		}

		// Four map abilities start a named idle clip on the background when it has an Animation
		// component. Other maps, or backgrounds without one, play nothing here.
		Animation background_ani = _goMapBG.GetComponent<Animation>();
		if (background_ani != null)
		{
			// 맵별로 독특한 배경 BG
			if (_mapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_HONGKONG) 
			{
				background_ani.Play("ingame_hongkong_A_idle");
			}
			else if (_mapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_IDOL) 
			{
				background_ani.Play("ingame__IdolSoccer_A_idle");
			}
			else if (_mapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_SPA) 
			{
				background_ani.Play("ingame_Hot_spring_A_idle");
			}
			else if (_mapLogicInfo.mapAbilityID == (int)MAP_ABILITY_TYPE.MAT_COLORFUL) 
			{
				background_ani.Play("ingame_Hot_spring_A_idle");
			}
		}

		// 시작 위치 찾기
		_startBlock = util.Find(blockPrefab,"START");
		
		// 구역별 위치 저장
		AllocBlockID(_regionMap, _startBlock);
		
		// 블록 생성
		CreateBlocks();

		// 블록 설정
		SettingBlocks();
		
		// 블록 선들 로드
		LoadBlockLineMap();

		// Runs after the START lookup, AllocBlockID, CreateBlocks, SettingBlocks and
		// LoadBlockLineMap above, so the picker starts with the blocks built. Block_Pick must
		// already be on this GameObject, since nothing adds it.
		gameObject.GetComponent<Block_Pick>().Init(this);

		// 황금소 데이터 초기화
		for (int i = 0; i < 4; ++i)
		{
			// One list per stand effect variant, indexed 0 to 3, matching the four upgrade3
			// prefabs loaded below as index plus one.
			_goldCowStandEffectList[i] = new List<GameObject>();
		}
		
		// 경로 이펙트 로드 
		_particleEffectRoot = new GameObject("ParticleEffectRoot");
		_particleEffectRoot.transform.position = new Vector3(0, 0, 0);
		_particleEffectRoot.AddComponent<buffEffect_control>();
		// Pools 10 trail effects plus 10 copies of each of the 4 stand effects, so 50 inactive
		// objects under ParticleEffectRoot.
		for (int i = 0; i < 10; ++i)
		{
			// 경로
			GameObject goTrail = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/eff_gold_cow_trail"));
			goTrail.SetActive(false);
			_goldCowTrailEffectList.Add(goTrail);

			for (int effIndex = 0; effIndex < 4; ++effIndex)
			{
				GameObject goStanding = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(string.Format("Effect/Prefab/eff_gold_cow_upgrade3_{0}", effIndex+1)));
				goStanding.SetActive(false);
				_goldCowStandEffectList[effIndex].Add(goStanding);
			}
		}

		// 아이템 상자 이펙트 로딩부
		_goDropItemSender = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(string.Format("Effect/Prefab/ingame/{0}", MapBaseInfo.dropEffectMainPath)));
		// Only the path of the drop trail effect is kept here; it is used right below to fill the
		// pool.
		_spawnDropItemEffectName = string.Format("Effect/Prefab/ingame/{0}", MapBaseInfo.dropEffectTrailPath);
		_goDropItemSender.SetActive(false);

		// The pickup effect is only loaded as a prefab, not instantiated, unlike the sender and
		// the gift boxes.
		_goDropItemGet = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_pirate_gift_box_get");
        // Pools 10 inactive gift-box spawn effects built from the map's drop trail prefab.
        for (int counter = 0; counter < 10; ++counter)
		{
			GameObject giftBox = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>(_spawnDropItemEffectName));
			giftBox.SetActive(false);
			_dropItemSpawnEffectList.Add(giftBox);
		}

		// ui popup load
		_goWaitingOtherPlayerPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_WAITING_OPPONENT"));
		_goWaitingOtherPlayerPopup.SetActive(false);
		
		// These popups are created only when the map logic enables the feature; otherwise this
		// method never assigns them.
		if (_mapLogicInfo.skillRandomDrawID != 0)
		{
			_goEventDrawSkillToastPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_UI_SKILLCARD_DRAW_TOAST"));
			_goEventDrawSkillToastPopup.SetActive(false);
		}

		if (_mapLogicInfo.useDropItem == 1)
		{
			_goGetDropItemToastPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_EVENT_TOAST"));
			// Caches the text_sub child so the toast's subtitle can be set without another search.
			_goGetDropItemToastPopupTextSub = util.Find(_goGetDropItemToastPopup, "text_sub",false);
			_goGetDropItemToastPopup.SetActive(false);
		}

		if (_mapLogicInfo.mapAbilityID != 0)
		{
			_goMapAbilityToastPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TREASURE_ISLAND"));
			_goMapAbilityToastPopup.SetActive(false);
		}

		_goCommonToastPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_TREASURE_ISLAND"));
		_goCommonToastPopup.SetActive(false);

		// dice
		_diceControl.LoadPrefab();

		// block
		_blockControl.LoadPrefab();

		// 영역 선택
		GameObject goSelectRegionTimer = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_UI_SELECT_REGION_TIME"));
		_selectRegion = goSelectRegionTimer.GetComponent<SelectRegion>();
		
		// 영역 선택
		int maxTime = _mapLogicInfo.regionBlockSelectTime;
		// Selection time defaults to the region time. Ability 6 uses the teleport time, and
		// ability 9 or 10 uses the charm time. For example, ability 9 with a charmBlockSelectTime
		// of 15 gives Init a limit of 15.
		if (_mapLogicInfo.mapAbilityID == 6)
		{
			maxTime = _mapLogicInfo.teleportBlockSelectTime;
		}
		// 참 선택
		if (_mapLogicInfo.mapAbilityID == 9)
		{
			maxTime = _mapLogicInfo.charmBlockSelectTime;
		}
		// 참 선택
		if (_mapLogicInfo.mapAbilityID == 10)
		{
			maxTime = _mapLogicInfo.charmBlockSelectTime;
		}
		// Init runs while the timer panel is still active; the panel is hidden right after.
		_selectRegion.Init(this, maxTime);

		goSelectRegionTimer.SetActive(false);

		_goWaitingSelectCharmBlockPopup = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/COMMON_WAITING_CHARM"));
		_goWaitingSelectCharmBlockPopup.SetActive(false);

		// 맵별 기능
		if (_mapLogicInfo.mapAbilityID == 6)
		{
			// 불빛 맵 조정
			LoadBlockLightMap();

			// 챔피언 감옥 휴게실
			_goStartBlockBuffEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_champion_prison_stage"));
			_goStartBlockBuffEffect.SetActive(false);

			// 슈퍼 플레이어
			_goSuperPlayEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_champion_superplay_stage"));
			_goSuperPlayEffect.SetActive(false);
		}
		// 얼음 도시 크리스탈
		if (_mapLogicInfo.mapAbilityID == 7) 
		{
			_goBuffCrystal = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_icecity_crystal"));
			_goBuffCrystal.SetActive(false);

			_goBlizzardEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_icecity_blizzard"));
			_goBlizzardEffect.SetActive(false);

			_goCrystalBuffDesc = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_CRYSTAL_GAUGE"));
			_goCrystalBuffDesc.SetActive(false);

			// 처음 2번만 자동노출된다.
			int showCount = 2;
			// The crystal help shows automatically while the stored SHOW_CRYSTAL_DESC_COUNT is
			// under 2. A missing key counts as 0. This method only reads the count and never
			// raises it.
			_isShowCrystalBuffDesc = UnityEngine.PlayerPrefs.GetInt("SHOW_CRYSTAL_DESC_COUNT", 0) < showCount ? true : false;
		}
		// 지그재그
		if (_mapLogicInfo.mapAbilityID == 8)
		{
			// 불빛 맵 조정
			LoadBlockLightMap();

			// 랜덤 위치 안내 이펙트
			_goArriveRandomBlockEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_map_lostcity"));
			_goArriveRandomBlockEffect.SetActive(false);

			_goSuperPlayEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_lostcity_superplay_stage"));
			_goSuperPlayEffect.SetActive(false);
		}
		// 참
		if (_mapLogicInfo.mapAbilityID == 9)
		{
			_goCharmSelectEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/map/eff_charm_start"));
			_goCharmSelectEffect.SetActive(false);
		}
		// 저주
		else if (_mapLogicInfo.mapAbilityID == 10)
		{
			_goCharmSelectEffect = NGUITools.AddChild(_particleEffectRoot, ResourceManager.Load<GameObject>("Effect/Prefab/map/eff_Grave_start"));
			_goCharmSelectEffect.SetActive(false);
		}

		// The loan alert is created only on rooms whose day buff is the loan event; otherwise this
		// method never assigns it.
		if (GameGlobal.Instance().RoomInfo.dayBuffIndex == (int)Define.DAY_BUFF_EVENT.DAY_BUFF_LOAN)
		{
			_goTodayLoanBuffAlert = util.AddChild(GetUIPopupPanel(), ResourceManager.Load<GameObject>("Prefab/INGAME_ALERT_LOAN_BUFF"));
			_goTodayLoanBuffAlert.SetActive(false);
		}

		// 테이크오버 실패 이팩트
		_goTakeOverFailEffect = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Effect/Prefab/skill/eff_char_ability_takeover_fail"));
		_goTakeOverFailEffect.SetActive(false);

		// These HUD objects are found under the UI root rather than instantiated, and the results
		// are used without null checks, so each path must exist in the UI.
		_goGameMoneyAlert = util.Find( GetUIRoot(), "Anchor/Panel/game_joy_alert", false );
		_goGameMoneyAlert.SetActive( false );

		// 턴 시작 자금 표시
		_goTurnMoneyInfo = util.Find(GetUIRoot(), "AnchorTop/bg_turn_new", false);
		_goTurnMoneyInfo.SetActive(false);

		_goGameMoney = util.Find(GetUIRoot(), "AnchorTop/bg_turn_new/game_money", false);
		_goGameMoney.SetActive(false);

		_goStoryMode = util.Find(GetUIRoot(), "AnchorTop/bg_turn_new/story_mode",false);
		_goStoryMode.SetActive(false);

		// Abilities 11 and 12 share the tarot timer, the card popup, its wait popup and the
		// block-select wait popup; ability 12 only swaps the card and wait prefabs.
		if (_mapLogicInfo.mapAbilityID == 11 ||
			_mapLogicInfo.mapAbilityID == 12)
		{
			// 타로 카드 선택 남은 시간
			_goTarotSelectTime = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_TAROTCARD_TIMER"));
			popup_select_tarot_timer tarotSelectTime = util.GetOrAddComponent<popup_select_tarot_timer>(_goTarotSelectTime);
			tarotSelectTime.Init(this);
			_goTarotSelectTime.SetActive(false);

			// 타로 카드 선택 팝업
			if (_mapLogicInfo.mapAbilityID == 12)
			{
				// Tarot cards go under ParticleEffectRoot, while the timers and wait popups go
				// under the UI popup panel.
				_goTarotSelect = NGUITools.AddChild(ParticleEffectRoot, ResourceManager.Load<GameObject>("Prefab/INGAME_TAROTCARD2"));
				_goTarotSelectWait = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_WAITING_TAROT2"));
			}
			else
			{
				_goTarotSelect = NGUITools.AddChild(ParticleEffectRoot, ResourceManager.Load<GameObject>("Prefab/INGAME_TAROTCARD"));
				_goTarotSelectWait = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_WAITING_TAROT"));
			}

			// GetOrAddComponent ensures each controller exists, and it is initialized before its
			// object is hidden.
			popup_select_tarot tarot = util.GetOrAddComponent<popup_select_tarot>(_goTarotSelect);
			tarot.Init(this);
			_goTarotSelect.SetActive(false);
			_goTarotSelectWait.SetActive(false);

			// 영역 및 목적지를 선택하도록 기다림 (구매, 융자, 매각, 강제융자 등)
			_goSeletctBlockWait = NGUITools.AddChild(_uiPopupPanel, ResourceManager.Load<GameObject>("Prefab/INGAME_POPUP_EVENT_SELECT_CITY_TAROT"));
			popup_select_block_timer selectTimer = util.GetOrAddComponent<popup_select_block_timer>(_goSeletctBlockWait);
			selectTimer.Init(this);
			_goSeletctBlockWait.SetActive(false);
		}

		// The hologram is created once, only when some BT_BUFF_SLOT block exists and the field is
		// still null. Its local position is copied from the prefab onto the instance.
		if (_goBuffSlotObj == null && GetBlock(ingame_main.Block.Type.BT_BUFF_SLOT) != null)
		{
			GameObject buffSlotEffect = ResourceManager.Load<GameObject>("Effect/Prefab/ingame/eff_HonKong_Hologram");
			if (buffSlotEffect != null)
			{
				_goBuffSlotObj = NGUITools.AddChild(_particleEffectRoot, buffSlotEffect);
				_goBuffSlotObj.transform.localPosition = buffSlotEffect.transform.localPosition;
				_goBuffSlotObj.name = "eff_buff_slot";
				_goBuffSlotObj.SetActive(false);
			}
		}
	}	
	#endregion
}
