/*
 * Builds and wires up each player taking part in a match, and holds the shared state and colour
 * rules used across the in-game scene. JoinUser is the entry point for each user: CreateCharacter
 * spawns the character object at the start block and stores it in _characters keyed by account
 * sequence. JoinUser then subscribes the player's events to the direction objects and the turn,
 * dice, block and money controls. InitControls must have run first, because JoinUser binds
 * handlers on those control components. GetDestinationBlockID and GetHUDIndex are pure lookups
 * over the board and the user list; the colour helpers recolour sprites by slot index, using the
 * team palette in team play types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GodLib;

public partial class ingame_main : MonoBehaviour {
	/// <summary>
	/// InitControls overwrites these with freshly added components, so any value assigned in the
	/// inspector is replaced.
	/// </summary>
	public turn_control				_turnControl;
	public dice_control				_diceControl;
	public block_control			_blockControl;
	public money_control			_moneyControl;
	public camera_control			_cameraControl;

	public bool UseDummyServer;
	[HideInInspector]
	public dummy_server DummyServer;
	public float ElapsedTimeSinceGameStart;
	public bool RequestIngameData;
	public float ElapsedTimeSinceRequestIngameData;
	
	/// <summary>
	/// Each palette has four entries, one per slot index 0–3; the _Team variants are the matching
	/// palettes for team play types.
	/// </summary>
	public Color32[] 		_groundColors			= {new Color32(231,188,163,255), new Color32(216,207,194,255), new Color32(210,223,167,255),new Color32(233,211,160,255)};
	public Color32[] 		_groundColors_Team		= {new Color32(231,188,163,255), new Color32(247,197,213,255), new Color32(216,207,194,255), new Color32(210,227,224,255)};
	public Color32[] 		_buildingColors			= {new Color32(255,097,078,255), new Color32(109,173,255,255), new Color32(143,219,087,255), new Color32(255,169,077,255)};
	public Color32[] 		_buildingColors_Team	= {new Color32(255,097,078,255), new Color32(255,108,200,255), new Color32(109,173,255,255), new Color32(069,221,255,255)};
	public Color32[] 		_characterColors		= {new Color32(255,097,078,255), new Color32(059,135,233,255), new Color32(143,219,087,255), new Color32(255,199,077,255)};
	public Color32[] 		_characterColors_Team	= {new Color32(255,097,078,255), new Color32(255,139,171,255), new Color32(059,135,233,255), new Color32(114,211,254,255)};
	public Color32[] 		_markColors				= {new Color32(255,097,078,255), new Color32(059,135,233,255), new Color32(143,219,087,255), new Color32(255,199,077,255)};
	public Color32[] 		_markColors_Team		= {new Color32(255,097,078,255), new Color32(255,139,171,255), new Color32(059,135,233,255), new Color32(114,211,254,255)};

	/// <summary>
	/// Filled by CreateCharacter, keyed by account sequence; Dictionary.Add throws if the same
	/// account joins twice.
	/// </summary>
	Dictionary<long, GameObject> _characters = new Dictionary<long, GameObject>(); 
	public Dictionary<long, GameObject> Characters { 	get { return _characters; }	}

	Queue<PACKET_GAME_BASE> _packetQueue = new Queue<PACKET_GAME_BASE>();

	/// <summary>
	/// Starts at 1, so the first recording sequence expected is 1 rather than 0.
	/// </summary>
	public int 		ReceivedRecordingSeq = 1;
	/// <summary>
	/// Stays -1 until CreateCharacter builds the character whose account matches CurrentMyPlayerID.
	/// </summary>
	int 			_ownerSlotIndex = -1;
	/// <summary>
	/// Must be set before JoinUser runs, since both JoinUser and CreateCharacter compare each
	/// joining account against it to decide owner-only wiring.
	/// </summary>
	public	long 			CurrentMyPlayerID = -1;
	
	Dictionary<int, GameObject> _regionMap = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> _regionLineMap = new Dictionary<int, GameObject>();
	List<GameObject> _goldCowTrailEffectList = new List<GameObject>();
	/// <summary>
	/// Only the array of four slots is created here; each list element starts null until assigned
	/// elsewhere.
	/// </summary>
	List<GameObject>[] _goldCowStandEffectList = new List<GameObject>[4];
	List<GameObject> _dropItemSpawnEffectList = new List<GameObject>();
	string _spawnDropItemEffectName = string.Empty;

	List<GameObject> _movableBlockNumber = new List<GameObject>();

	ingame_popup_manager _popupManager = new ingame_popup_manager();

	int _curDropItemblockID = -1;
	long _goldCowPlyerID = -1;

	bool	_bEnableBlockTollUIByDice = true;
	bool	_bEnablePopupBlockInfo = true;
	bool	_bUsePlayerTurnLimiTime = true;
	bool	_bUseMyTurnDirection = true;

	// 서버가 알려주는 이번이 마지막 턴인지 알려주는 정보 (-1은 정보요청을 하지 않았다는 의미)
	int		_serverRemainedCycle = -1;
	// 서버로부터 가장 최근에 갱신된 현재 플레이어ID. 게임이 시작되면 마지막에 -1로 된다.
	long	_serverCurPlayerID = -1;
	// 해당턴에 autoPlay off가 호출되었는지의 체크(같은턴 두번 호출 불가)
	int		_autoPlayOffCalledTurn = -1;		// autoPlayOffCalledTurn

	Dictionary<int, GameObject> _regionLightMap = new Dictionary<int, GameObject>();
	
	// 모든 크리스탈 공통 이펙트 - 짧게 번쩍~
	Dictionary<string, List<GameObject>>	_trailEffectMap		= new Dictionary<string, List<GameObject>>();	
	bool	_isFinishCrystalAnimation = true;
	// 블리자드 : 현재는 플레이어 하나
	long	_blizzardCurPlayerID = -1;
	// 구조 리팩토링 참고 : 값은 2개가 넘어가면 안됨. 1또는 2여야함
	int		_continueDataStackBuffCount = -1;
	
	// 어빌리티 - 랜덤지역블럭 - 도착했을시 솜사탕 블러업 이펙트
	bool	_isFinishArriveRandomBlockEffect	= true;
	public BuffBlockMultiple 	_arriveRandomBlockBuffMultiple;
	
	// charm 블럭에 도착한 경우 자동으로 뽑힌 블럭에게 effect를 보여주기 위한 map
	public Dictionary<int, KeyValuePair<int, long>>	_attachCharmBlockMap = new Dictionary<int, KeyValuePair<int, long>>();
	// 좋은 경우이건 나쁜 경우이건, Charm블럭에 인한 자동 땅구입이 끝났다면..
	bool	_isFinishAutoGetBlockByCharmBlock = true;

	Dictionary<Int64, UIMessageScroll>	_mapPlayerMsgScroll = new Dictionary<Int64, UIMessageScroll>();
	float 	_lastSendEmotioconTime = -10f;
	
	/// <summary>
	/// Four entries, the same 0–3 range that GetHUDIndex returns.
	/// </summary>
	GameObject[] _hudMainUI	= new GameObject[4];
	
	Dictionary<long, Player> _players			= new Dictionary<long, Player>();
	Dictionary<int, Block> _blocks 				= new Dictionary<int, Block>();

	Dictionary<long, GameObject> _directionPlayerObjects = new Dictionary<long, GameObject>();
	Dictionary<long, GameObject> _directionSkillcardObjects = new Dictionary<long, GameObject>();
	
	/// <summary>
	/// Stops with an error log when no character item can be resolved, so no Player or event wiring
	/// exists for that user.
	/// </summary>
	public void JoinUser(GameUser user) {
		if (!CreateCharacter(user)) {
			MLog.LogError("Not found Users CharacterID");
			return;
		}
		// The Player is created only after the character object exists in _characters.
		Player player = CreatePlayer(user);
		
		direction_player directionPlayer = CreateDirectionPlayerObject(user);
		// The direction objects subscribe first, so for each event they sit ahead of the control
		// handlers added below in the delegate's invocation list.
		player.msgMoveForward += new Func<object, int, int, util.Synchronizer>(directionPlayer.OnMoveForward);
		player.msgMoveBackward += new Func<object, int, int, util.Synchronizer>(directionPlayer.OnMoveBackward);
		player.msgLostTurn += new Func<object, util.Synchronizer>(directionPlayer.OnLostTurn);
		player.msgGetTurn += new Func<object, util.Synchronizer>(directionPlayer.OnGetTurn);

		direction_skillcard directionSkillcard = CreateDirectionSkillcardObject(user);
		player.msgTakeSkillCard += new Func<object, int, int, bool, util.Synchronizer>(directionSkillcard.OnTakeSkillCard);
		player.msgTakeSkillCardByInfinity += new Func<object, int, int, util.Synchronizer>(directionSkillcard.OnTakeSkillCardByInfinity);
		player.msgRemoveSkillCard += new Func<object, int, util.Synchronizer>(directionSkillcard.OnRemoveSkillCard);

		// These bind to components added by InitControls, which therefore has to run before any
		// user joins.
		player.msgGetTurn += new Func<object, util.Synchronizer>(_turnControl.OnGetTurn);
		player.msgLostTurn += new Func<object, util.Synchronizer>(_turnControl.OnLostTurn);
		player.msgGetTurn += new Func<object, util.Synchronizer>(_diceControl.OnGetTurn);
		player.msgLostTurn += new Func<object, util.Synchronizer>(_diceControl.OnLostTurn);
		player.msgPauseTurn += new Func<object, bool, util.Synchronizer>(_diceControl.OnPauseTurn);
		player.msgOnPrison += new Func<object, util.Synchronizer>(_blockControl.OnPrison);

		player.msgUpdateMoney += new Func<object, long, long, bool, util.Synchronizer>(_moneyControl.OnUpdateMoney);
		player.msgUpdateJoy += new Func<object, long, util.Synchronizer>(_moneyControl.OnUpdateJoy);

		player.msgPayToll += new Func<object, object, double, long[], util.Synchronizer>(_moneyControl.OnPayToll);
		player.msgMoveMoney += new Func<object, object, long[], util.Synchronizer>(_moneyControl.OnMoveMoney);
		player.msgGetReward += new Func<object, long, long, util.Synchronizer>(_moneyControl.OnGetReward);
		player.msgGetMoneyFromBank += new Func<object, long, long, util.Synchronizer>(_moneyControl.OnGetMoneyFromBank);
		player.msgSendMoneyToMoneyBox += new Func<object, long, long, util.Synchronizer>(_moneyControl.OnSendMoneyToMoneyBox);
		player.msgPayPrisonBreakCharge += new Func<object, long, long, util.Synchronizer>(_moneyControl.OnPayPrisonBreakCharge);
		
		// Owner-only handlers are attached just for the local account, and never in observer mode;
		// other players get only the shared handlers above.
		if (!GameGlobal.Instance().isObserverMode && CurrentMyPlayerID == user._userInfo.accountSeq) {
			player.msgGetTurn += new Func<object, util.Synchronizer>(_diceControl.OnOwnerGetTurn);
			player.msgGetTurn += new Func<object, util.Synchronizer>(directionPlayer.OnOwnerGetTurn);
			player.msgLostTurn += new Func<object, util.Synchronizer>(_turnControl.OnOwnerLostTurn);
		}
 
		player.msgReadyForPlay += new Action<object>(_moneyControl.OnReadyForPlay);
	}

	/// <summary>
	/// Returns false only when neither the equipped character item nor item id 1 is found. The
	/// final return converts the new GameObject to bool through UnityEngine.Object's implicit
	/// operator, which gives true for a live object.
	/// </summary>
	bool CreateCharacter(GameUser user){
		ITEM_CHARACTER itemChar;
		// Falls back to item 1 when the equipped character id has no item entry; the second lookup
		// runs only if the first fails.
		if(!DataManager.instance.GetItemInfo(user._equipInfo.character.iteminfo_char_ID, out itemChar) &&
		   !DataManager.instance.GetItemInfo(1, out itemChar)){
			return false;
		}
		// Create ingame_character component
		Transform charMount = util.FindChildRecursive(_startBlock.transform, "char_mount", false);
		// The spawn position comes from the start block's char_mount child, so _startBlock must be
		// assigned before any user joins.
		Vector3 startPos = charMount.transform.position;

		// A positive use3D picks the Prefab/3D folder and, later, the 3D colour pass.
		bool use3D = (itemChar.use3D > 0) ? true : false;
		// Named by slot index, for example Char_2 for slot 2.
		GameObject goChar = new GameObject(string.Format("Char_{0}", user._playInfo._slotIndex));
		goChar.transform.position = startPos;
		float fCharSize = 1f;
		// Only challenger-grade players with a positive size rate are scaled; a rate of 120 gives
		// 120 × 0.01 = 1.2 times the base scale.
		if(user._gameRecordInfo.ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_CHALENGER && DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHALENGER_CHAR_SIZE_RATE) > 0){
			fCharSize = DataManager.instance.GetUiDefineValue(UIDefine.TYPE.CHALENGER_CHAR_SIZE_RATE) * 0.01f;
		}
		goChar.transform.localScale = goChar.transform.localScale * fCharSize;

		GameObject goBodyRender = null;
		// A fixCharID other than -1 overrides every player's own character prefab; id 3 loads
		// INGAME_CHARACTER_03 through the D2 format.
		if(GameGlobal.Instance().fixCharID != -1){
			GameObject goFixChar = ResourceManager.Load<GameObject>(string.Format("Prefab/3D/INGAME_CHARACTER_{0:D2}",GameGlobal.Instance().fixCharID));
			goBodyRender = util.AddChild(goChar, goFixChar);

			var goScale = goFixChar.transform.localScale;
			// Reapplies the prefab's own localScale to the instance under the scaled root.
			goBodyRender.transform.localScale = goScale;
		}
		else{
			GameObject goRender  = null;
			if (use3D) {
				goRender = ResourceManager.Load<GameObject>(string.Format("Prefab/3D/{0}", itemChar.prefabName));
			} else {
				goRender = ResourceManager.Load<GameObject>(string.Format("Prefab/{0}", itemChar.prefabName));
			}

			// The prefab's scale is read before AddChild and written back onto the instance
			// afterwards.
			var goScale = goRender.transform.localScale;
			goBodyRender = util.AddChild(goChar, goRender);
			goBodyRender.transform.localScale = goScale;
		}
		goBodyRender.name = "render_object";

		ingame_character ingameChar = goChar.AddComponent<ingame_character>();
		ingameChar.CurrentBlock = user._playInfo._currentBlockId;
		ingameChar.ColorIndex = user._playInfo._slotIndex;
		ingameChar.Use3D = use3D;
		if (ingameChar.Use3D) {
			// SrcScale is recorded only for 3D bodies, after the prefab scale has been restored.
			ingameChar.SrcScale = goBodyRender.transform.localScale;
		}

		ingameChar.LandMarkPrefab = itemChar.landmarkPrefabName;

		GamePlayer gplayer = goChar.AddComponent<GamePlayer>();
		gplayer.Init(this, user._userInfo, user._playInfo, user._equipInfo, user._mercenaryInfo, user._gameRecordInfo, user._guildInfo);

		alert_control ac = goChar.AddComponent<alert_control>();
		ac.Init(this, "mark_mount");

		int slotIndex = user._playInfo._slotIndex;
		// The owner's slot is remembered here, so _ownerSlotIndex depends on CurrentMyPlayerID
		// being set before this call.
		if(CurrentMyPlayerID == user._userInfo.accountSeq)
		{
			_ownerSlotIndex = slotIndex;
		}
		// The sprite colour pass always runs; the 3D pass is added only for 3D bodies, both keyed
		// by slot index.
		ApplyTeamColor(goChar, slotIndex);
		if(ingameChar.Use3D){ApplyTeamColor3D(goChar, slotIndex);}
		ingameChar.ActiveIdleAni(true);

		_characters.Add(user._userInfo.accountSeq, goChar);

		return goChar;
		
	}
	
	/// <summary>
	/// Returns null when the account has no character entry.
	/// </summary>
	public ingame_character GetIngameCharacter(long id) {
		if (_characters.ContainsKey(id))
			return _characters[id].GetComponent<ingame_character>();
		return null;
	}

	/// <summary>
	/// Walks step blocks from the player's current block and returns the id reached; a step of 0
	/// returns the current block id. Moving backward always follows Prev.
	/// </summary>
	public int GetDestinationBlockID(Player player, int step, bool forward = true, int causeType = -1)
	{
		Block destBlock		= GetBlock(player.CurrentBlockId());
		Block block			= GetBlock(player.CurrentBlockId());
		if (forward)
		{
            for (int i = 0; i < step; i++) {
                // Only the first step uses the special rule. It takes Next when an ICX_STEP or
                // ICX_LOST_TURN effect moves a player outside their own turn, or when causeType is
                // DIRECTION_USING_SKILLCARD_DEST; every other cause takes NextAtFirst.
                if (i != 0) {
                    // For ICX_BACK_TWO, later steps jump by area whenever an area link exists and
                    // the starting block and the current destination are both good or both bad
                    // blocks.
                    if (causeType == (int) CODE.ITEM_CATEGORY_XML.ICX_BACK_TWO) {
                        if (destBlock.NextByArea() != null) {
                            // block stays the starting block for the whole walk; only destBlock
                            // advances.
                            if ((IsGoodBlock(block.BlockType()) && IsGoodBlock(destBlock.BlockType())) || (IsBadBlock(block.BlockType()) && IsBadBlock(destBlock.BlockType()))) {
                                destBlock = destBlock.NextByArea();
                                continue;
                            }
                        }
                    }
                    destBlock = destBlock.Next();
                }
                else if (((causeType == (int) CODE.ITEM_CATEGORY_XML.ICX_STEP || causeType == (int) CODE.ITEM_CATEGORY_XML.ICX_LOST_TURN) && _turnControl.CurrentTurnUserId() != player.AccountId())
                         || (causeType == (int) util.DIRECTION_TYPE.DIRECTION_USING_SKILLCARD_DEST)) {
                    destBlock = destBlock.Next();
                }
                else {
                    //first time (1-2-3 에 1의 위치에서 3.1.2.3 이렇게 한칸 더 가야함.)
                    destBlock = destBlock.NextAtFirst();
                }
            }
		}
		else
		{
			for (int i = 0; i < step; i++) {
				destBlock = destBlock.Prev();
			}
		}

		// A null Next, NextAtFirst or Prev result would throw here or on the next step, so the
		// board links must be complete.
		return destBlock.Id();
	}

	/// <summary>
	/// Maps an account to a HUD slot relative to the local player, who always lands on slot 0. It
	/// returns -1 outside the game scene, with no users, when either account is missing from Users,
	/// or for a play type with no table.
	/// </summary>
	public int GetHUDIndex(long accId) {
		if(GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
			return -1;

		GameUser[] users = GameGlobal.Instance().Users;
		if(users == null)
			return -1;
		if(users.Length == 0)
			return -1;
		
		// Order in GameGlobal Users decides relative seats, not slot indices.
		int ordinal = -1;
		for(int i = 0; i < users.Length; ++i) {
			if (CurrentMyPlayerID == users[i]._userInfo.accountSeq) {
				ordinal = i;
				break;
			}
		}
		
		int inOrdinal = -1;
		for(int i = 0; i < users.Length; ++i) {
			if(accId == users[i]._userInfo.accountSeq) {
				inOrdinal = i;
				break;
			}
		}

        if (ordinal == -1 || inOrdinal == -1){
            MLog.Log("[GetHUDIndex] ownerOrdinal: " + ordinal + " inOrdinal: " + inOrdinal);
            return -1;
        }

        // Each table is indexed by how many places after the local player the target sits in
        // Users.
        int[] indexs = null;//already 자신의 시점은 인덱스 0번에 두는 로직
        PlayTypeHelper.PlayTypeCategory playType = PlayTypeHelper.Instance().GetPlayTypeCategory((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType);
        if (playType != null) {
            if (playType.maxUserCount == (int) Define.PlayerCount.TWO) {
                // Two players: the opponent always sits on HUD slot 2.
                indexs = new int[(int) Define.PlayerCount.TWO] { 0, 2 };
            } else if (playType.maxUserCount == (int) Define.PlayerCount.THREE) {
                indexs = new int[(int) Define.PlayerCount.THREE] { 0, 2, 3 };
            } else if (playType.maxUserCount == (int) Define.PlayerCount.FOUR) {
                if (playType.isTeam == false) {
                    indexs = new int[(int) Define.PlayerCount.FOUR] { 0, 1, 2, 3 };
                } else // TEAM
                {
                    // Team tables differ per local ordinal. With ordinal 0, the player two places
                    // later (index 2 in Users) maps to slot 1.
                    if (ordinal == 0) {
                        indexs = new int[(int) Define.PlayerCount.FOUR] { 0, 2, 1, 3 };
                    } else if (ordinal == 1) {
                        indexs = new int[(int) Define.PlayerCount.FOUR] { 0, 3, 1, 2 };
                    } else if (ordinal == 2) {
                        indexs = new int[(int) Define.PlayerCount.FOUR] { 0, 2, 3, 1 };
                    } else if (ordinal == 3) {
                        indexs = new int[(int) Define.PlayerCount.FOUR] { 0, 1, 3, 2 };
                    }
                }
            }
        }

        if (indexs == null) {
            return -1;
        }

        // Wraps the seat difference into the table range; with 4 players, ordinal 3 and inOrdinal
        // 1 give diff -2, then (-2 + 4) % 4 = 2, so the result is indexs[2].
        int diff = inOrdinal - ordinal;
        int index = (diff + indexs.Length) % (indexs.Length);

        return indexs[index];
	}
	
	/// <summary>
	/// Coroutine that lowers sprite alpha from 1 by deltaTime / fadeTime each frame and deactivates
	/// the object once alpha reaches 0 or below.
	/// </summary>
	public IEnumerator ApplyCharacterFadeOut(GameObject go, float fadeTime)
    {        
        // fadeTime 0.5 gives 2 per second, about 30 frames at 60 fps; a fadeTime of 0 yields
        // infinity and ends after one frame.
        float fadeSpeed = 1 / fadeTime;
        float alpha = 1.0f;
        while (alpha > 0f) {
		    ApplyObjectAlpha(go, alpha);
            alpha -= fadeSpeed * Time.deltaTime;
			yield return null;
		}
		// The last alpha written is still above zero; deactivating the object is what finally
		// hides it.
		go.SetActive(false);
	}
	
	public void ApplyObjectAlpha(GameObject go, float alpha)
	{
		// The true argument includes inactive children, so hidden sprites are faded too and stay
		// consistent when shown.
		var sprites = go.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer spr in sprites) {
			// Keeps each sprite's RGB and replaces only alpha.
			spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
		}
	}

    /// <summary>
    /// Colours every ModifyColor child that has a SpriteRenderer from its own palette at slot idx;
    /// children without a SpriteRenderer are skipped.
    /// </summary>
    public void ApplyTeamColor(GameObject go, int idx, bool isDarak = false){
        var targetObjs = go.GetComponentsInChildren<ModifyColor>(true);

        if(targetObjs.Length <= 0)
            return;

        foreach (ModifyColor targetObj in targetObjs)
        {
            SpriteRenderer spriteRenderer = targetObj.gameObject.GetComponent<SpriteRenderer>();

            if(spriteRenderer != null) {                
                // The isDarak branch halves RGB from the chosen palette and forces full opacity.
                if (isDarak) {
                    Color color;
                    if ( ! PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
                        color = targetObj._colors[idx];
                    } else {
                        color = targetObj._colors_Team[idx];
                    }
                    spriteRenderer.color = new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, 1f);
                } else {
                    if ( ! PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType)) {
                        spriteRenderer.color = targetObj._colors[idx];
                    } else {
                        spriteRenderer.color = targetObj._colors_Team[idx];
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Delegates to each Modify3DColor, passing whether the room's play type is a team type.
	/// </summary>
	public void ApplyTeamColor3D(GameObject go, int idx, bool isDarak = false){
		var targetObjs = go.GetComponentsInChildren<Modify3DColor>(true);

		foreach (Modify3DColor targetObj in targetObjs)
		{
			targetObj.Apply(idx, PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType));
		}
	}

	/// <summary>
	/// Same palette choice as ApplyTeamColor but for UISprite children, with no darkened variant.
	/// </summary>
	public void ApplyTeamColorForUI(GameObject go, int idx){
        var targetObjs = go.GetComponentsInChildren<ModifyColor>(true);

        foreach (ModifyColor targetObj in targetObjs)
        {
            UISprite spriteRenderer = targetObj.gameObject.GetComponent<UISprite>();

            if(spriteRenderer != null) {
                if ( ! PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE) GameGlobal.Instance().RoomInfo.playType)) {
                    spriteRenderer.color = targetObj._colors[idx];
                } else {
                    spriteRenderer.color = targetObj._colors_Team[idx];
                }
            }
        }
    }

    /// <summary>
    /// Resets ModifyColor sprites to white, or to 50% grey when isDarak is set, regardless of slot.
    /// </summary>
    public void ClearTeamColor(GameObject go, bool isDarak = false){
        var targetObjs = go.GetComponentsInChildren<ModifyColor>(true);

        foreach (ModifyColor targetObj in targetObjs)
        {
            SpriteRenderer spriteRenderer = targetObj.gameObject.GetComponent<SpriteRenderer>();

            if(spriteRenderer != null) {                
                if (isDarak) {
                    spriteRenderer.color = new Color(.5f, .5f, .5f, 1f);
                } else {
                    spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }
    }

	/// <summary>
	/// Routes through the local player's alert component, so it depends on the local character
	/// already existing.
	/// </summary>
	public void SendOnceInTurn_CG_SHARED_STATUS(string status){
		GetCharAlert(CurrentMyPlayerID).SendOnceInTurn_CG_SHARED_STATUS(status);
	}

	public void RollButtonLock(bool isLock) {
		_diceControl.ButtonLock(isLock);
	}

	/// <summary>
	/// Each control is added to this GameObject and then given this manager; the order is turn,
	/// dice, block, money, camera.
	/// </summary>
	public void InitControls()
	{
		_turnControl = gameObject.AddComponent<turn_control>();
		_turnControl.Init(this);
		_diceControl = gameObject.AddComponent<dice_control>();
		_diceControl.Init(this);
        _blockControl = gameObject.AddComponent<block_control>();
        _blockControl.Init(this);
		_moneyControl = gameObject.AddComponent<money_control>();
		_moneyControl.Init(this);
		_cameraControl = gameObject.AddComponent<camera_control>();
		_cameraControl.Init(this);
	}
	
	public GameObject _uiRoot;
	public GameObject _uiPopupPanel;

	public GameObject GetUIRoot()
	{
		return _uiRoot;
	}

	public GameObject GetUIPopupPanel() {
		return _uiPopupPanel;
	}

	// Effect Root
	GameObject _particleEffectRoot = null;
	public GameObject ParticleEffectRoot { get { return _particleEffectRoot; } }

	GameObject _goGoldCow = null;
	GameObject _goGoldCowLevel = null;
	GameObject _goDropItemSender = null;
	GameObject _goDropItemGet = null;  

	GameObject _changeOwnershipEffect = null;

	GameObject _startBlock = null;

	GameObject _turnMark = null;
	GameObject _destMark = null;
	
	GameObject _goIngameChat = null;
	ingame_chat _ingame_chat;
	public ingame_chat Ingame_chat{get {return _ingame_chat;}}
    
	observer_chat _observer_chat;
	/// <summary>
	/// Created lazily on first access: it reuses an existing INGAME_OBSERVER_CHAT clone under the
	/// pivot, or instantiates the prefab there. Unity's null check also treats a destroyed
	/// component as null, so a destroyed chat is rebuilt on next access.
	/// </summary>
	public observer_chat Observer_chat {
		get {
			if(_observer_chat == null)
			{
				GameObject parent = util.Find(_uiRoot, "Anchor/Panel/observer_chat_pivot", false);
				GameObject observerChat = util.Find(parent, "INGAME_OBSERVER_CHAT(Clone)", true);
				if(observerChat == null)
				{
					GameObject prefab = ResourceManager.Load("Prefab/GUI/Tournament/Ingame/INGAME_OBSERVER_CHAT") as GameObject;
					observerChat = ResourceManager.Instantiate(prefab, parent.transform, parent.layer);
				}

				// Initialize runs each time the cache is filled, including when an existing clone
				// is reused.
				_observer_chat = util.GetOrAddComponent<observer_chat>(observerChat);
				_observer_chat.Initialize();
			}            
			return _observer_chat;
		}
	}

	/// <summary>
	/// Ignored while the chat object is inactive in the hierarchy.
	/// </summary>
	void ActiveChat(bool active) {
		if(_goIngameChat.activeInHierarchy) {
			_ingame_chat.Active(active);
		}		
	}

	/// <summary>
	/// Reports false whenever the chat object is inactive, without asking the chat component.
	/// </summary>
	bool IsActiveChat() {
		if(_goIngameChat.activeInHierarchy == false) {
			return false;
		}
		return _ingame_chat.IsActiveGuiChat();	
	}

	CHANNEL_GRADE_INFO _channelGradeInfo;
	public CHANNEL_GRADE_INFO ChannelGradeInfo{get{return _channelGradeInfo;}}

	MAP_BASE_INFO _mapBaseInfo;
	MAP_LOGIC_INFO _mapLogicInfo;
	MINI_BATTLE_SETTING_INFO _miniBattleSettingInfo;
	MAP_SKIN_INFO _mapSkinBGMInfo;
	public MAP_BASE_INFO MapBaseInfo { get { return _mapBaseInfo; } }
	public MAP_LOGIC_INFO MapLogicInfo { get { return _mapLogicInfo; } }
	public MINI_BATTLE_SETTING_INFO MiniBattleSettingInfo { get { return _miniBattleSettingInfo; } }
	public MAP_SKIN_INFO MapSkinBGMInfo { get { return _mapSkinBGMInfo; } }

	public GameObject _goMapBG;

	GameObject _goEventDrawSkillToastPopup;
	GameObject _goGetDropItemToastPopup;
	GameObject _goGetDropItemToastPopupTextSub;
	GameObject _goMapAbilityToastPopup;
	GameObject _goWaitingOtherPlayerPopup;
	GameObject _goCommonToastPopup;
	public ingame_popup_manager InGamePopupManager { get { return _popupManager; } }

	TURN_PHASE _curTurnPhase;
	bool _isPausedTurn;

	bool _isPausedTurnBySkill;

	bool _isLoadEnd;
	bool _isGameEnd;

	bool _isInMoveMoney;

	popup_mini_battle _curMiniBattle = null;
	popup_draw _curDrawPopup = null;
	GameObject _goBtnExit;
	GameObject _goBtnStoryExit;
	GameObject _goGoldCowLoseAlert;
	int		_curGoldCowStep = 0;

	bool _isShowBlockTollUI;
	bool _isShowBlockTollUIByDice = false;

	GameObject			_blockInfoPopup;
	bool				_isShowBlockInfoPopup;
	int _applyStartItemCount;
	int _curDirectionPlayCount = 0;

	//mini battle multi
	MiniBattleMultiple _miniBattleMultiple;
	public int RecentlyUseMiniBattleMultiple;

	int		_rouletteEffctCount = 0;
	
	int		_bloodSuckingSkillTargetID;
	
	SkillHistory	_skillHistory;
	SkillCardHud	_skillCardOwnerHud	= null;
	
	UIMessageCharSkill	_uiMsgCharSkill	= null;
	GameObject			_goCharSkillAlert	= null;
	
	bool	_bIsAutoPlay = false;
	
	bool 			_isGameStart			= false;
	SelectRegion	_selectRegion;
	
	// Charm
	UIMessageCharm		_uiMsgCharm						= null;
	GameObject			_goWaitingSelectCharmBlockPopup	= null;
	GameObject			_goCharmSelectEffect			= null;
	
	GameObject			_goTodayLoanBuffAlert			= null;
	bool				_isIgnoreCameraZoom		= false;

	GameObject _goStartBlockBuffEffect;
	GameObject _goBuffCrystal;
	GameObject _goBlizzardEffect;
	GameObject _goCrystalBuffDesc;
	bool _isShowCrystalBuffDesc = false;
	GameObject _goArriveRandomBlockEffect;
	GameObject _goSuperPlayEffect;
	public GameObject _goTakeOverFailEffect;

	GameObject _goTurnMoneyInfo;
	GameObject _goGameMoney;
	GameObject _goGameMoneyAlert;

	GameObject _goStoryMode = null;
	GameObject _goTarotSelectTime = null;
	GameObject _goTarotSelect = null;
	GameObject _goTarotSelectWait = null;
	public GameObject _goSeletctBlockWait = null;

	GameObject _goBuffSlotObj;
	GameObject _goIOSRecord;

	public bool _isObserveFinish = false;

	public popup_bankrupt_cause _popupBankruptCause;

	public Texture2D _textureNickName;

	GameObject _goConcertEffect;

	UIMessageScroll	_uiMsgScroll	= null;
	GameObject			_goUseQuestScroll = null;

	public GameObject _goSelectColorfulBlock = null;
	GameObject _goColorfulBrush_R_down;
	GameObject _goColorfulBrush_L_down;
	GameObject _goColorfulBrush_L_up;
	GameObject _goColorfulBrush_R_up;
	GameObject 		_goColorfulGuideBtn = null;
	public GameObject _goColorfulGuidePopup = null;

	GameObject _infinitySkillPopup = null;
	GameObject _changeSecondDicdEff = null;

	GameObject _reconnectedInfo = null;

	GameObject _uiBlackBox;
	UIButton _uiBtnToggleTolls	= null;
	
	GameObject 	_uiBtnEmoticon		= null;
	bool 		_bShowEmoticonSelect = false;

	// 스토리모드 퀘스트 갱신 표시 UI
	GameObject _uiBtnStorymodeQuest				= null;
	GameObject _uiHudStorymodeQuest				= null;

	GameStatusAlert _gameStatusAlert = null;

	GameObject 		_uiBtnStopAutoPlay = null;

	GameObject 	_drawedSkillCard = null;
	GameObject	_abilityBuffAlert = null;
	bool		_isFirst5ChainedEff = false;
	int			_first5ChainCount = 0;
	bool _isFirstColor_guide1 = false;
	bool _isFirstColor_guide2 = false;
	
	GameObject _directionPlayerRoot;
	GameObject _directionSkillcardRoot;

	bool _isWaitProcessBankrupt = false;
	int _checkAnimationCount = 0;
}
