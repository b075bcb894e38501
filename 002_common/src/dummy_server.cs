/*
 * Stands in for the game server during local, test and tutorial play. It builds the board from a
 * JSON map, keeps turn, money, ownership and monopoly state, and feeds server-style packets
 * straight into ingame_main.Receiver. SetInGame must run first, since it loads the map, seeds the
 * players and gives the first turn. A turn runs ThrowDice, then MoveForward, then ArriveAtBlock. A
 * landing that needs a player's choice raises _postProcessCount and sends a prompt packet. The
 * matching public ...ResultProcess method lowers the count, and GC_TURN_END is sent when it is
 * back at zero. NextTurn then picks the next slot through CalcTurn, and it ends the game when the
 * cycles run out or one player at most still has money.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using GodLib;
using GAME_SERVER_PACKET = Packet_GC.PACKET_GC;

public class dummy_server : MonoBehaviour {
	//--------------------------------------------------------------------------
	public int diceNum1;
	public int diceNum2;
	public int diceNum3;
	/// <summary>
	/// Slot indices and money values passed unchanged to ingame_main.TestHudMoneyAni when M is
	/// pressed in Update.
	/// </summary>
	public int fromSlotIndex;
	public int toSlotIndex;
	public int fromMoney_start;
	public int fromMoney_end;
	public int toMoney_start;
	public int toMoney_end;

	private ingame_main _inGame;

	/// <summary>
	/// Board blocks keyed by their map id. The keys are the values stored in users' _currentBlockId
	/// and sent as blockId in packets.
	/// </summary>
	public Dictionary<int, Block> _blockMap = new Dictionary<int, Block> ();
	/// <summary>
	/// Cycles left in the game. CalcTurn lowers it by one each time the turn comes back to
	/// _cycleCriterionSlot. It is sent as remainedCycle and drives the tax multiplier in
	/// ArriveAtBlock.
	/// </summary>
	public int _gameCycle = 25;
	/// <summary>
	/// Slot whose turn marks the start of a new cycle. SetInGame sets it to the first player's
	/// slot.
	/// </summary>
	private int _cycleCriterionSlot = -1;

	/// <summary>
	/// Maps each BT_DEAL group id to the account that holds the whole group, or -1 when nobody
	/// does. GatherBlockGroup seeds every group, and ChangeBlockOwnerProcess and ArriveAtBlock
	/// index it directly, so a group missing from this map would throw.
	/// </summary>
	private Dictionary<int, long> _monopolies = new Dictionary<int, long> ();

	/// <summary>
	/// Pot of all tax charged on BT_TAX blocks. The next player to land on BT_REWARD receives it,
	/// and the pot drops back to zero.
	/// </summary>
	private long _chargedTax = 0;
	/// <summary>
	/// Read from the map's BT_PRISON entry and charged when a prisoner chooses to pay in
	/// PrisonBreakResultProcess.
	/// </summary>
	private long _prisonBreakCharge = 0;
	/// <summary>
	/// Number of player decisions still open in the current turn. Each prompt adds one and each
	/// matching result removes one, and GC_TURN_END waits for zero.
	/// </summary>
	private int _postProcessCount = 0;
	/// <summary>
	/// Set by OneMoreTurn when a double is rolled outside prison. CalcTurn reads it to keep the
	/// same slot, then clears it.
	/// </summary>
	private bool _oneMoreTurn = false;

	/// <summary>
	/// Index into GameGlobal.Users of the player whose turn it is. Most handlers read and charge
	/// this slot rather than looking up the playerID they are given.
	/// </summary>
	private int _currentTurnSlot;

	/// <summary>
	/// Non-null only in the in-game tutorial. Many methods check it to hand input to the tutorial
	/// instead of running the normal rule, and NextTurn does nothing while it is set.
	/// </summary>
	[HideInInspector]
	public direction_tutorial _directionTutorial;

	[HideInInspector]
	public TutorialManager _tutorialManager;

	//--------------------------------------------------------------------------
	public void SetInGame(ingame_main ingame) {
		// The map must be loaded before users join, because IsByBlock and MoveForward later look
		// up each user's _currentBlockId in _blockMap.
		_inGame = ingame;
		LoadMap (0);
		GatherBlockGroup ();
		GameUser[] users = GameGlobal.Instance ().Users;
		for (int i = 0; i < users.Length; ++i) {
			// Slot index equals array position, and every player starts on block 0 with the same
			// money and one buyout.
			users [i]._playInfo._slotIndex = i;
			users [i]._playInfo._currentBlockId = 0;
			users [i]._playInfo._joyMoney = 250000000;
			users [i]._playInfo._playMoney = 10000000;
			users [i]._playInfo._buyoutCount = 1;
			
			// Clears all nine skill slots to id -1 before the equipment below is assigned.
			for (int skillIndex=0; skillIndex<9; skillIndex++) {
				users[i]._equipInfo.skillList.skillList[skillIndex] = new USER_ITEM_SKILL();
				users[i]._equipInfo.skillList.skillList[skillIndex].iteminfo_skill_ID = -1;
			}

			// Slot 1 is the local owner's seat, so outside the tutorial it copies the owner's
			// equipped character and dice, while the other seat gets fixed equipment.
			if(GameGlobal.Instance().isIngameTutorial){
				if(i==1){
					users [i]._equipInfo.character.iteminfo_char_ID = 1;
					users [i]._equipInfo.character.grade = 1;
					users [i]._equipInfo.dice.iteminfo_dice_ID = 1;

					users [i]._playInfo._joyMoney = 260000000;
					users [i]._playInfo._playMoney = 0;
				}
				else{
					users [i]._equipInfo.character.iteminfo_char_ID = 22;
					users [i]._equipInfo.character.grade = 1;
					users [i]._equipInfo.dice.iteminfo_dice_ID = 2;
				}
			}
			else{

				if (i == 1) {
					users [i]._equipInfo.character.iteminfo_char_ID = GameGlobal.Instance ().EquipInfo.character.iteminfo_char_ID;
					users [i]._equipInfo.character.grade = GameGlobal.Instance ().EquipInfo.character.grade;
					users [i]._equipInfo.dice.iteminfo_dice_ID = GameGlobal.Instance ().EquipInfo.dice.iteminfo_dice_ID;
				} else {
					users [i]._equipInfo.character.iteminfo_char_ID = 5;
					users [i]._equipInfo.character.grade = 2;
					users [i]._equipInfo.dice.iteminfo_dice_ID = 3;
				}
			}
			
			_inGame.JoinUser (users [i]);
		}

		// 첫차례 주기 (게임 시작)
		_currentTurnSlot = 1;
		// The first player's slot also becomes the cycle criterion, so _gameCycle drops each time
		// play returns to slot 1.
		_cycleCriterionSlot = _currentTurnSlot;
		_inGame.SetupPlayerHUD ();

		// In the tutorial the tutorial components run the flow, and the opening turn broadcast
		// below is skipped because _tutorialManager is then non-null.
		if(GameGlobal.Instance().isIngameTutorial){
			_directionTutorial = gameObject.AddComponent<direction_tutorial> ();
			_directionTutorial.Init (_inGame ,this);

			_tutorialManager = gameObject.AddComponent<TutorialManager> ();
			_tutorialManager.Init ( _directionTutorial );
			_tutorialManager.LoadPhaseList ( "tutorial_ingame" );
		}

		if (_tutorialManager == null) {
			var u_info = users[_currentTurnSlot];
			// Gives the opening turn from the player to itself with two dice, then lifts the pause
			// so the roll can start.
			BroadcastGiveTurn ( u_info._userInfo.accountSeq, u_info._userInfo.accountSeq, 2 );
			BroadcastPauseTurn ( u_info._userInfo.accountSeq, false );
		}
		
	}

	#region TestEnvironment

	/// <summary>
	/// Owner setup runs first because InitTestRoom numbers the accounts from the owner's
	/// accountSeq.
	/// </summary>
	public void InitTestEnv ()
	{
		InitTestOwner ();
		InitTestRoom ();
	}
	
	public void InitTestRoom ()
	{
		GameGlobal.Instance().RoomInfo = new ROOM_INFO() {
			mapID = 1,
			nowUserCount = 2,
			playType = (int)Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_2,
			maxUserCount = 2,
			state = (int)Define.ROOM_STATE.ROOM_STATE_PLAY
		};

		// Gives the room's users consecutive account numbers starting at the owner's. With
		// InitTestOwner run first, slot 0 gets 1 and slot 1 gets 2.
		long accountSeq = GameGlobal.Instance().OwnerInfo.accountSeq;
		
		for (int n = 0; n < GameGlobal.Instance().RoomInfo.nowUserCount; ++n)
		{
			GameGlobal.Instance().Users[n]._userInfo.accountSeq = accountSeq;
			GameGlobal.Instance().Users[n]._userInfo.nickName = Utility.StringToByte(string.Format("Test_{0}", n + 1));
			accountSeq += 1;
		}


	}

	public void InitTestOwner ()
	{
		// Sets the owner's account to 1 and clears the connection fields for play without a real
		// server.
		GameGlobal.Instance().OwnerInfo.accountSeq = 1;
		GameGlobal.Instance()._account_Seq = 1;
		GameGlobal.Instance()._ip = string.Empty;
		GameGlobal.Instance()._port = 0;
		GameGlobal.Instance()._gameDBNo = 0;
		GameGlobal.Instance().connectedGameServerID = -1;
	}

	#endregion


	//--------------------------------------------------------------------------
	public void InitTutorialEnv()
	{
		InitTutorialRoom();
	}

	public void InitTutorialRoom()
	{
		// Same two-player room as InitTestRoom. The accounts below are assigned in reverse slot
		// order.
		GameGlobal.Instance().RoomInfo = new ROOM_INFO() {
			mapID = 1,
			nowUserCount = 2,
			playType = (int)Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_2,
			maxUserCount = 2,
			state = (int)Define.ROOM_STATE.ROOM_STATE_PLAY
		};
		
		long accountSeq = GameGlobal.Instance().OwnerInfo.accountSeq;
		
		// Counting down puts the owner's accountSeq in the highest slot, slot 1 for two users,
		// which is the seat SetInGame treats as the owner's and gives the first turn. The other
		// slot gets owner + 1.
		for (int n = GameGlobal.Instance().RoomInfo.nowUserCount-1; 0 <= n; --n)
		{
			GameGlobal.Instance().Users[n]._userInfo.accountSeq = accountSeq;

			if( GameGlobal.Instance().OwnerInfo.accountSeq == accountSeq )
			{
				// Copies the owner's nickname bytes into the seat's existing buffer, so that
				// buffer must be at least as long as the owner's nickname.
				System.Buffer.BlockCopy(GameGlobal.Instance().OwnerInfo.nickName, 0, GameGlobal.Instance().Users[n]._userInfo.nickName, 0, GameGlobal.Instance().OwnerInfo.nickName.Length);
			}
			else
			{
				// The computer opponent is named after the character with item id 22.
				ITEM_CHARACTER itemCharacter = DataManager.instance._itemCharacterMap[22];
				GameGlobal.Instance().Users[n]._userInfo.nickName = Utility.StringToByte( StringManager.Instance().GetString(itemCharacter.nameIndex));
			}
			accountSeq += 1;
		}
		
	}

	//--------------------------------------------------------------------------
	private void LoadMap(int mapID) {
		// Loads the world_map text asset and builds the board from it. If parsing or building
		// fails, the block map is cleared, the error is logged, and the game is left with an empty
		// board.
		TextAsset asset = ResourceManager.Load<TextAsset> ("Map_Data/world_map");

		JSONNode node = JSONNode.Parse (asset.text);
		if (node != null && BuildBlockMap (node)) {
			GatherBlockGroup();
			return;
		}

		_blockMap.Clear ();
		MLog.Log ("error Load Json MapData");
	}

	/// <summary>
	/// Works in two passes. The first reads each entry of the BLOCKS array into a Block, and the
	/// second links next, prev and by through their ids. Any required field that is absent makes
	/// the whole load fail. Optional fields keep these defaults: by -1, group -1, tolls all zero.
	/// </summary>
	private bool BuildBlockMap(JSONNode node) {
		JSONNode blocks_node = node ["BLOCKS"];
		int blcok_node_count = blocks_node.Count;
		if (blcok_node_count <= 0)
			return false;
				
		for (int n=0; n<blcok_node_count; ++n) {
			int id = -1;
			Block.Type type;

			int nextTileId = -1;
			int prevTileId = -1;
			int byTileId = -1;

			long[] tolls = new long[4];
			long price = 0;

			int groupId = -1;
			int playMoney = 0;

			string idValue = blocks_node [n] ["id"].Value;
			if (idValue == null)
				return false;
			id = Convert.ToInt32 (idValue);

			string typeValue = blocks_node [n] ["type"].Value;
			if (typeValue == null)
				return false;
			type = (Block.Type)Convert.ToInt32 (typeValue);

			string nameValue = blocks_node [n] ["name"].Value;
			if (nameValue == null)
				return false;
			// The block name is checked as required, but the value is written to this component's
			// own name rather than to the Block.
			this.name = nameValue;
			
			string nextValue = blocks_node [n] ["next"].Value;
			if (nextValue == null)
				return false;
			nextTileId = Convert.ToInt32 (nextValue);
			
			string prevValue = blocks_node [n] ["prev"].Value;
			if (prevValue == null)
				return false;
			prevTileId = Convert.ToInt32 (prevValue);

			JSONNode byNode = blocks_node [n] ["by"];
			if (byNode != null)
				byTileId = Convert.ToInt32 (blocks_node [n] ["by"].Value);

			JSONNode tollsNode = blocks_node [n] ["tolls"];
			if (tollsNode != null) {
				int node_n = tollsNode.Count;
				// A tolls array must hold exactly four entries, one per element of the tolls
				// array. Three or five entries fail the load.
				if (node_n <= 0 || node_n != tolls.Length)
					return false;
				
				for( int i=0; i<node_n; ++i )
				{
					string tollValue = tollsNode [i].Value;
					if (tollValue == null)
						return false;
					tolls [i] = Convert.ToInt64 ( tollValue );
				}
			}

			JSONNode groupNode = blocks_node [n] ["group"];
			if (groupNode != null)
				groupId = Convert.ToInt32 (blocks_node [n] ["group"].Value);

			// Only a BT_PRISON entry can supply the prison break charge. When several prisons
			// carry one, the last entry read wins.
			if (type == Block.Type.BT_PRISON) {
				JSONNode prisonBreakNode = blocks_node [n] ["prisonBreakCharge"];
				if (prisonBreakNode != null)
					_prisonBreakCharge = Convert.ToInt32 (blocks_node [n] ["prisonBreakCharge"].Value);

			}

			Block b = new Block ();
			b._id = id;
			b._type = type;
			b._nextId = nextTileId;
			b._prevId = prevTileId;
			b._byId = byTileId;
			
			b.SetPrices (tolls, price);
			b._group = groupId;
			b._playMoney = playMoney;
			_blockMap.Add (id, b);
		}

		// The linking pass looks blocks up by the keys 0 to Count-1, so map ids are expected to
		// run from 0 with no gaps.
		for (int i=0; i<_blockMap.Count; ++i) {
			Block b = _blockMap [i];
			if (b._nextId == -1 || b._prevId == -1)
				return false;

			Block block = _blockMap [b._nextId];
			if (block == null)
				return false;
			b._next = block;

			block = _blockMap [b._prevId];
			if (block == null)
				return false;
			b._prev = block;

			// A block with no by link has id -1 and keeps _by unset. IsByBlock and
			// GetRandomByBlock treat such a block as an ordinary one.
			if (b._byId == -1)
				continue;

			block = _blockMap [b._byId];
			if (block == null)
				return false;
			b._by = block;
		}

		return true;
	}

	//--------------------------------------------------------------------------
	private void Update() {
		// Keyboard testing for the dummy server. It is skipped in the tutorial, which drives the
		// dice itself.
		if(_inGame != null && _inGame.UseDummyServer && _directionTutorial == null)	//튜토리얼에선 다이스룰 관리 안함
		{
			if( Input.GetKeyUp(KeyCode.Space) )
			{
				// Space rolls when no decision is open. Otherwise it answers the open prompt as a
				// declined buyout, lowering _postProcessCount by one.
				if (_postProcessCount == 0)
					DiceProcess ();
				else
					BuyoutResultProcess(false, 0);
			}
			else if( Input.GetKeyUp(KeyCode.T) )
				NextTurn();
			else if( Input.GetKeyUp(KeyCode.M) )
			{
				StartCoroutine( _inGame.TestHudMoneyAni( fromSlotIndex , toSlotIndex , fromMoney_start , fromMoney_end , toMoney_start , toMoney_end ) );
			}
		}
	}

	//--------------------------------------------------------------------------
	public void ThrowDice() {
		// Rolls only in the game scene. It resets the open-decision count for the new turn before
		// anything can raise it.
		if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
			return;
		_postProcessCount = 0;

		long p_id = GameGlobal.Instance ().Users [_currentTurnSlot]._userInfo.accountSeq;
		
		P_GC_THROW_DICE packet = new P_GC_THROW_DICE();
		packet.type = (int)GAME_SERVER_PACKET.GC_THROW_DICE;
		packet.playerID = p_id;

		int diceCount = 2;
		// Standing on a block with a by link or on a cross-event block gives a single die. dice2
		// and dice3 are then left unset by this method.
		if (IsByBlock () || IsGoodOrBadBlock ())
			diceCount = 1;

		// Random.Range(int, int) excludes the upper bound, so each die here lands on 1 to 6.
		packet.dice1 = UnityEngine.Random.Range (1, 7);
		if (1 < diceCount) {
			packet.dice2 = UnityEngine.Random.Range (1, 7);
			if (2 < diceCount)
				packet.dice3 = UnityEngine.Random.Range (1, 7);
		}

		// The inspector values from diceNum1 to diceNum3 override the random result after it is
		// drawn, so the forced faces are the ones sent and moved.
		if (diceNum1 > 0)
			packet.dice1 = diceNum1;
		if (diceNum2 > 0)
			packet.dice2 = diceNum2;
		if (diceNum3 > 0) {
			diceCount = 3;
			packet.dice3 = diceNum3;
		}

		_inGame.Receiver(packet.type, packet);

		// Matching first and second dice count as a double, and the third double in a row sends
		// the player to prison instead of moving.
		if (packet.dice1 == packet.dice2)
			GameGlobal.Instance().Users [_currentTurnSlot]._playInfo._doubleDiceCount++;

		if (GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._doubleDiceCount == 3) {
			SharedStatus (p_id, "INGAME_STATUS_ALERT_JAILBREAK_DOUBLE_OVER");

			MoveToTargetBlockByType (p_id, Block.Type.BT_PRISON);
		} else {
			// A prisoner who rolls a double walks out and moves the full total at once. Otherwise
			// one waiting turn is used up and the player stays put.
			if (GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount > 0) {
				if (packet.dice1 == packet.dice2) {
					GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount = 0;
					SendPrisonState (p_id);
					MoveForward (packet.dice1 + packet.dice2 + packet.dice3);
				} else {
					GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount--;
					SendPrisonState (p_id);
				} 
			} else {
				MoveForward (packet.dice1 + packet.dice2 + packet.dice3);
			}
			
			// The bonus turn needs a double and no prison time left. A double that freed a
			// prisoner qualifies, because the count was just set to 0.
			if (packet.dice1 == packet.dice2 && GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount == 0)
				OneMoreTurn ();
		}

		// Ends the turn at once only when neither the move nor the landing opened a decision.
		// Otherwise the last ...ResultProcess call sends GC_TURN_END.
		if (_postProcessCount == 0) {
			P_GC_TURN_END p = new P_GC_TURN_END ();
			p.type = (int)GAME_SERVER_PACKET.GC_TURN_END;
			p.playerID = p_id;
			_inGame.Receiver (p.type, p);
		}
	}

	//--------------------------------------------------------------------------
	public void RollBtnPress() {
		// Only reports the roll button press to the tutorial. Outside the tutorial the press does
		// nothing here.
		if (_directionTutorial) {
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.ROLL_BTN_PRESS );
		}
	}

	//--------------------------------------------------------------------------
	public void DiceProcess() {
		// In the tutorial the click only advances the tutorial phase. Otherwise it rolls.
		if (_directionTutorial) {
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.ROLL_BTN_CLICK );
		} else {
			ThrowDice();
		}
	
	}

	//--------------------------------------------------------------------------
	public void MoveForward(int dice) {
		// Steps one block at a time so that each crossing of BT_START is seen. Landing exactly on
		// it counts as well.
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;
		int tileId = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
		Block block = _blockMap[tileId];

		for(int n=0; n<dice; ++n) {
			if(n != 0) {
				block = block.Next();
			}
			else {
				// The first step goes through NextAtFirst and every later step through Next.
				block = block.NextAtFirst();
			}

			if(block.GetBlockType() == Block.Type.BT_START) {
				P_GC_PASS_START p = new P_GC_PASS_START();
				p.type = (int)GAME_SERVER_PACKET.GC_PASS_START;
				p.playerID = p_id;
				p.blockId = block.GetId();
				p.increaseGrade = 1;
				_inGame.Receiver(p.type, p);

				// Each BT_DEAL block the mover owns gets an Upgrade call on every pass of the
				// start block.
				foreach(Block b in _blockMap.Values) {
					if (b.GetBlockType () != Block.Type.BT_DEAL)
						continue;
					if (b.GetOwner () != p_id)
						continue;
					if (b.Upgrade ())
						continue;
				}
			}
		}

		// The step packet is sent after any pass-start packets, and the stored position is updated
		// before the landing is resolved.
		P_GC_MOVE_FORWARD p1 = new P_GC_MOVE_FORWARD();
		p1.type = (int)GAME_SERVER_PACKET.GC_MOVE_FORWARD;
		p1.playerID = p_id;
		p1.step = dice;
		_inGame.Receiver(p1.type, p1);

		GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId = block.GetId ();

		// The tutorial resolves landings itself, so no arrival effects run here.
		if( null == _directionTutorial )
		{
			ArriveAtBlock (p_id, block);
		}
	}

	//--------------------------------------------------------------------------
	private int GetRandomByBlock() {
		// Collects every block with a by link and returns one id picked uniformly, or -1 when the
		// map has none.
		ArrayList arr = new ArrayList ();
		foreach (Block block in _blockMap.Values) {
			if (block._by == null)
				continue;
			arr.Add (block.GetId ());
		}
		if (arr.Count <= 0)
			return -1;

		int index = UnityEngine.Random.Range (0, arr.Count);
		return (int)arr [index];
	}

	/// <summary>
	/// Picks uniformly among unowned BT_DEAL and BT_RESORT blocks, or returns -1 when all are
	/// owned.
	/// </summary>
	private int GetRandomEmptyBlock() {
		ArrayList arr = new ArrayList ();
		foreach (Block block in _blockMap.Values) {
			if (block.GetOwner () != -1)
				continue;
			else if (block.GetBlockType () == Block.Type.BT_DEAL || block.GetBlockType () == Block.Type.BT_RESORT) {
				arr.Add (block.GetId ());
			}
		}
		if (arr.Count <= 0)
			return -1;
		
		int index = UnityEngine.Random.Range (0, arr.Count);
		return (int)arr [index];
	}

	/// <summary>
	/// Opens a buyout prompt. BuyoutResultProcess closes it.
	/// </summary>
	private void BuyoutProcess(long playerID, int blockID) {
		_postProcessCount++;

		P_GC_BUYOUT p = new P_GC_BUYOUT();
		p.type = (int)GAME_SERVER_PACKET.GC_BUYOUT;
		p.playerID = playerID;
		p.blockId = blockID;
		_inGame.Receiver (p.type, p);
	}

	/// <summary>
	/// With needBuyout, one buyout is spent and the block passes to the current player through
	/// ChangeBlockOwnerProcess, which also re-checks monopolies.
	/// </summary>
	public void BuyoutResultProcess(bool needBuyout, int blockID) {
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;

		if (needBuyout)
		{
			GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._buyoutCount--;
			ChangeBlockOwnerProcess(p_id, _blockMap[blockID]);
		}

		_postProcessCount--;

		if (_postProcessCount == 0) {
			P_GC_TURN_END p = new P_GC_TURN_END();
			p.type = (int)GAME_SERVER_PACKET.GC_TURN_END;
			p.playerID = p_id;
			_inGame.Receiver(p.type, p);
		}
	}

	/// <summary>
	/// A betting prompt opens only while the player's own block lacks the BETTING_TYPE_2 buff and
	/// joy money covers the fee. When it is not opened, the count is untouched and the turn can end
	/// normally.
	/// </summary>
	private void BettingProcess(long playerID, int blockID) {
		Block block = _blockMap [blockID];
		
		if (block.GetBuff (BUFF_TYPE.BFT_BETTING_TYPE_2) == null && block._bettingFee <= GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._joyMoney) {
			
			_postProcessCount++;

			P_GC_BETTING p = new P_GC_BETTING();
			p.type = (int)GAME_SERVER_PACKET.GC_BETTING;
			p.playerID = playerID;
			p.blockId = blockID;
			_inGame.Receiver(p.type, p);
		}
	}

	public void BettingResultProcess(int bettingType, int blockID) {
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;

		// Zero declines. 2 selects BETTING_TYPE_2 and any other non-zero value selects
		// BETTING_TYPE_1.
		if (bettingType != 0) {
			BUFF_TYPE bf_type = BUFF_TYPE.BFT_BETTING_TYPE_1;
			if (bettingType == 2)
				bf_type = BUFF_TYPE.BFT_BETTING_TYPE_2;
			
			BUFF_INFO buffInfo = DataManager.instance.GetBuffInfo(bf_type);
			if (buffInfo != null) {
				P_GC_ADD_BUFF_TO_BLOCK p5 = new P_GC_ADD_BUFF_TO_BLOCK ();
				p5.type = (int)GAME_SERVER_PACKET.GC_ADD_BUFF_TO_BLOCK;
				p5.playerID = p_id;
				p5.blockID = blockID;
				p5.buffType = (int)buffInfo.buffType;
				p5.buffValue = buffInfo.value;
				p5.triggerPlayerID = p_id;
				p5.turnCount = -1;
				p5.isImmortal = true;
				p5.additionalData = 0;
				
				Block block = _blockMap [blockID];
				// TYPE_1 costs the fee. TYPE_2 costs double, unless the block already has TYPE_1,
				// in which case it costs one fee. With a fee of 100: TYPE_2 on a fresh block costs
				// 200, and TYPE_2 after TYPE_1 costs 100.
				if (block.GetBuff (BUFF_TYPE.BFT_BETTING_TYPE_1) != null || bf_type == BUFF_TYPE.BFT_BETTING_TYPE_1)
					GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._joyMoney -= block._bettingFee;
				else
					GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._joyMoney -= block._bettingFee * 2;
				
				block.AddBuff (buffInfo);
				_inGame.Receiver (p5.type, p5);
			}
		}
		
		if (_directionTutorial != null) {
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.BETTING_CLICK );
		}
		
		_postProcessCount--;
		
		if (_postProcessCount == 0) {
			P_GC_TURN_END p = new P_GC_TURN_END ();
			p.type = (int)GAME_SERVER_PACKET.GC_TURN_END;
			p.playerID = p_id;
			_inGame.Receiver (p.type, p);
		}
	}

	/// <summary>
	/// Answers the prison-break prompt sent by NextTurn. This prompt paused the turn rather than
	/// raising _postProcessCount, so it only lifts the pause and sends no turn end.
	/// </summary>
	public void PrisonBreakResultProcess(bool byMoney) {
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;

		if (byMoney)
		{
			P_GC_PAY_PRISON_BREAK_CHARGE p = new P_GC_PAY_PRISON_BREAK_CHARGE();
			p.type = (int)GAME_SERVER_PACKET.GC_PAY_PRISON_BREAK_CHARGE;
			p.playerID = p_id;
			p.charge = _prisonBreakCharge;
			_inGame.Receiver(p.type, p);

			// Paying can push play money below zero, and CalcPlayMoney may then open a loan or
			// declare bankruptcy.
			CalcPlayMoney(p_id, -p.charge);

			GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._prisonRemainedCount = 0;
			SendPrisonState(p_id);
		}

		BroadcastPauseTurn(p_id, false);
	}

	/// <summary>
	/// Opens a loan prompt. LoanResultProcess closes it.
	/// </summary>
	private void LoanProcess(long playerID) {
		_postProcessCount++;

		P_GC_LOAN p = new P_GC_LOAN();
		p.type = (int)GAME_SERVER_PACKET.GC_LOAN;
		p.playerID = playerID;
		_inGame.Receiver(p.type, p);
	}

	public void LoanResultProcess(bool needLoan) {
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;

		if (needLoan)
		{
			// A loan always moves 5000000 from joy money to play money, which it sets from 0, as
			// CalcPlayMoney has already taken the shortfall from joy money. Refusing it means
			// bankruptcy.
			GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._playMoney = 5000000;
			// Joy money drops by a further 5000000 on top of the shortfall CalcPlayMoney already
			// took.
			GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._joyMoney -= 5000000;

			P_GC_LOAN_RESULT p = new P_GC_LOAN_RESULT();
			p.type = (int)GAME_SERVER_PACKET.GC_LOAN_RESULT;
			p.playerID = p_id;
			p.amount = 5000000;
			_inGame.Receiver(p.type, p);
		}
		else
		{
			BankruptProcess(p_id);
		}

		_postProcessCount--;

		if (_postProcessCount == 0) {
			P_GC_TURN_END p = new P_GC_TURN_END();
			p.type = (int)GAME_SERVER_PACKET.GC_TURN_END;
			p.playerID = p_id;
			_inGame.Receiver(p.type, p);
		}
	}

	//--------------------------------------------------------------------------
	private void BankruptProcess(long playerID) {
		// Flags the first user with this account as bankrupt, then frees every block they own.
		foreach (GameUser gameUser in GameGlobal.Instance().Users) {
			if (gameUser._userInfo.accountSeq == playerID) {
				gameUser._playInfo._isBankrup = true;
				break;
			}
		}

		P_GC_BANKRUPT p = new P_GC_BANKRUPT ();
		p.type = (int)GAME_SERVER_PACKET.GC_BANKRUPT;
		p.playerID = playerID;
		_inGame.Receiver (p.type, p);

		foreach (Block block in _blockMap.Values) {
			if(block.GetOwner() != playerID)
				continue;

			ClearBlockOwner (block);
		}
	}
	
	//--------------------------------------------------------------------------
	public void CrossBlockProcess(bool enable) {
		// Applies the effect of the cross-event block the current player stands on, when the popup
		// was accepted. Either way it closes one decision. Effects that move the player run
		// ArriveAtBlock again, which may open more decisions before the count drops here.
		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;

		if( enable )
		{
			Block block = null;
			foreach (GameUser gameUser in GameGlobal.Instance().Users) {
				if(gameUser._userInfo.accountSeq == p_id) {
					block = _blockMap[gameUser._playInfo._currentBlockId];
					break;
				}
			}

			Block.Type type = block.GetBlockType ();
			if (type == Block.Type.BT_GET_ACQUIRING) {
				// BT_GET_ACQUIRING adds one buyout and announces the new count.
				GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._buyoutCount++;

				P_GC_CHANGE_BUYOUT_COUNT packet = new P_GC_CHANGE_BUYOUT_COUNT ();
				packet.type = (int)GAME_SERVER_PACKET.GC_CHANGE_BUYOUT_COUNT;
				packet.playerID = p_id;
				packet.buyoutCount = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._buyoutCount;
				packet.causeType = -1;
				_inGame.Receiver (packet.type, packet);
			}
			else if(type == Block.Type.BT_GET_BLOCK) {
				// BT_GET_BLOCK moves the player to a random unowned BT_DEAL block, which they then
				// claim on arrival.
				List<Block> arr = new List<Block> ();
				
				foreach (Block b in _blockMap.Values) {
					if (b.GetBlockType () == Block.Type.BT_DEAL && b.GetOwner() == -1) {
						arr.Add (b);
					}
				}
				
				int index = UnityEngine.Random.Range (0, arr.Count - 1);

				MoveToTargetBlockByID(p_id, arr[index].GetId());
			}
			else if(type == Block.Type.BT_LOTTO) {
				P_GC_LOTTO p = new P_GC_LOTTO();
				p.type = (int)GAME_SERVER_PACKET.GC_LOTTO;
				p.playerID = p_id;
				p.lottoMoney = 5000000;
				_inGame.Receiver(p.type, p);

				// The lotto pays a fixed 5000000 into play money.
				CalcPlayMoney(p_id, p.lottoMoney);
			}
			else if(type == Block.Type.BT_GO_TAX) {
				MoveToTargetBlockByType(p_id, Block.Type.BT_TAX);
			}
			else if(type == Block.Type.BT_DONATE_BLOCK) {
				List<Block> myBlocks = new List<Block> ();
				
				foreach (Block b in _blockMap.Values) {
					if(b.GetBlockType() == Block.Type.BT_DEAL && b.GetOwner() == p_id) {
						myBlocks.Add(b);
					}
				}

				// BT_DONATE_BLOCK gives one of the player's BT_DEAL blocks to another player. Each
				// other player goes into the draw list once or more, and more often when more
				// players have more play money than they do.
				int otherCount = GameGlobal.Instance().Users.Length - 1;
				
				List<GameUser> others = new List<GameUser>();
				foreach (GameUser gameUser in GameGlobal.Instance().Users) {
					if(gameUser._userInfo.accountSeq == p_id)
						continue;
					
					// With a single opponent there is no weighting, and that opponent is the only
					// candidate.
					if( otherCount == 1 )
					{
						others.Add(gameUser);
						break;
					}
					
					// Counts the other players who hold more play money than this candidate.
					int numOthers = 0;
					foreach (GameUser gameUser2 in GameGlobal.Instance().Users) {
						if(gameUser2._userInfo.accountSeq == p_id)
							continue;
						if( gameUser2._playInfo._playMoney > gameUser._playInfo._playMoney) {
							numOthers++;
						}
					}
					
					
					if( otherCount == 2 )
					{
						if( numOthers == 1 )
						{
							for( int i=0; i<2; ++i)
								others.Add(gameUser);
						}
						else
						{
							others.Add(gameUser);
						}
					}
					else
					{
						// With three or more opponents, entries are 6 when two are richer, 3 when
						// one is richer, and 1 otherwise. Holdings of 100, 200 and 300 give 6, 3
						// and 1 entries.
						if( numOthers == 2 )
						{
							for( int i=0; i<6; ++i)
								others.Add(gameUser);
						}
						else if( numOthers == 1 )
						{
							for( int i=0; i<3; ++i)
								others.Add(gameUser);
						}
						else
						{
							others.Add(gameUser);
						}
					}
				}
				
				int index2 = UnityEngine.Random.Range (0, myBlocks.Count - 1);
				int index3 = UnityEngine.Random.Range (0, others.Count - 1);

				ChangeBlockOwnerProcess(others[index3]._userInfo.accountSeq, myBlocks[index2]);
			}
			else if(type == Block.Type.BT_TORNADO) {
				// BT_TORNADO moves the player onto a random BT_DEAL block owned by someone else,
				// so arrival charges a toll.
				List<Block> arr = new List<Block> ();
				
				foreach (Block b in _blockMap.Values) {
					if (b.GetBlockType () == Block.Type.BT_DEAL && b.GetOwner() != -1 && b.GetOwner() != p_id) {
						arr.Add (b);
					}
				}
				
				int index = UnityEngine.Random.Range (0, arr.Count - 1);
				
				MoveToTargetBlockByID(p_id, arr[index].GetId());
			}
		}

		_postProcessCount--;

		if (_postProcessCount == 0) {
			P_GC_TURN_END p = new P_GC_TURN_END();
			p.type = (int)GAME_SERVER_PACKET.GC_TURN_END;
			p.playerID = p_id;
			_inGame.Receiver(p.type, p);
		}
	}

	//--------------------------------------------------------------------------
	private void ClearBlockOwner(Block b) {
		// Resets the block's grade and owner. Any group the previous owner monopolised goes back
		// to -1, so a single lost block ends that monopoly.
		long beforeOwner = b.GetOwner ();
		b.SetGrade (0);
		b.SetOwner (-1);
		
		// Iterating a copy of the keys keeps the loop off the dictionary it assigns to.
		foreach (int k in new List<int> (_monopolies.Keys))
			if (_monopolies[k] == beforeOwner)
				_monopolies [k] = -1;
	}

	//--------------------------------------------------------------------------
	private int CalcResortGrade(long playerId)
	{
		// A resort's grade is the number of resorts its owner holds. Every resort owned by
		// playerId is set to that count, so owning three gives each one grade 3.
		int grade = 0;
		foreach (Block b in _blockMap.Values) {
			if (b.GetBlockType() != Block.Type.BT_RESORT)
				continue;
			
			if( b.GetOwner() == playerId )
				grade++;
		}
		
		foreach (Block b in _blockMap.Values) {
			if (b.GetBlockType() != Block.Type.BT_RESORT)
				continue;
			
			if( b.GetOwner() == playerId )
				b.SetGrade(grade);
		}

		return grade;
	}

	//--------------------------------------------------------------------------
	private void CalcPlayMoney(long playerID, long amount) {
		// Adds amount to the first matching user's play money. If the result is negative, the
		// shortfall is taken from joy money. Example: 1000000 play money and a 3000000 toll leave
		// -2000000 play money and 2000000 less joy money.
		foreach (GameUser gameUser in GameGlobal.Instance().Users) {
			if (gameUser._userInfo.accountSeq == playerID) {
				gameUser._playInfo._playMoney += amount;
				if (gameUser._playInfo._playMoney < 0) {
					gameUser._playInfo._joyMoney += gameUser._playInfo._playMoney;

					// A loan is offered only under the map's loan limit and with more than 5000000
					// joy money left after the shortfall. Otherwise the player goes bankrupt.
					if( gameUser._playInfo._loanCount < _inGame.MapLogicInfo.maxLoanCount && 5000000 < gameUser._playInfo._joyMoney )
					{
						LoanProcess(playerID);
					}
					else
					{
						BankruptProcess(playerID);
					}
				}
				break;
			}
		}
	}

	//--------------------------------------------------------------------------
	private void FinishPlay() {
		// Sends the game-end packet. State is not changed here.
		P_GC_GAME_END p = new P_GC_GAME_END ();
		p.type = (int)GAME_SERVER_PACKET.GC_GAME_END;
		_inGame.Receiver (p.type, p);
	}

	//--------------------------------------------------------------------------
	private bool CalcTurn() {
		// Normal play moves to the next slot and wraps to 0. Team play asks GameGlobal for the
		// next team slot. A pending bonus turn restores the old slot.
		int beforeTurn = _currentTurnSlot;
		if( PlayTypeHelper.Instance().IsPlayTypeTeam((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) ) {
			_currentTurnSlot = GameGlobal.Instance().FindNextTeamSlot(_currentTurnSlot);
		} else {
			_currentTurnSlot++;
			if(_currentTurnSlot >= GameGlobal.Instance().Users.Length) {
				_currentTurnSlot = 0;
			}
		}

		if (_oneMoreTurn)
			_currentTurnSlot = beforeTurn;

		// The double streak is cleared only when the turn really changes hands, so doubles in a
		// row on bonus turns still count toward prison.
		if (beforeTurn != _currentTurnSlot)
			GameGlobal.Instance ().Users [beforeTurn]._playInfo._doubleDiceCount = 0;
		
		// A cycle ends when play comes back to the criterion slot, but not on a bonus turn. With
		// two players starting at slot 1, going from slot 0 to slot 1 takes 25 to 24.
		if(_currentTurnSlot == _cycleCriterionSlot && !_oneMoreTurn) {
			_gameCycle--;
		}
		
		_oneMoreTurn = false;
		
		if(_gameCycle <= 0) {
			return false;
		}

		return true;
	}

	//--------------------------------------------------------------------------
	private void NextTurn() {
		// Does nothing in the tutorial.
		if( null == _directionTutorial)
		{
			long p_id_before = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;
			// Skips slots whose play money is 0 or less. Each skip still runs CalcTurn, so
			// skipping can use up cycles and end the game.
			do {
				if(!CalcTurn()) {
					FinishPlay ();
					return;
				}

			} while(GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._playMoney <= 0);


			// The game ends when one player or none still has positive play money.
			int remainMoneyPlayer = 0;
			foreach (GameUser gameUser in GameGlobal.Instance().Users) {
				if(0 < gameUser._playInfo._playMoney) {
					remainMoneyPlayer++;
				}
			}

			if(remainMoneyPlayer <= 1) {
				FinishPlay (); 
				return;
			}

			long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;
			// The dice count is worked out from the block of the player now taking the turn, with
			// the same rule ThrowDice uses.
			int diceCount = 2;
			if (IsByBlock())
				diceCount = 1;
			if (IsGoodOrBadBlock ())
				diceCount = 1;

			BroadcastGiveTurn( p_id_before , p_id, diceCount );

			// A prisoner who still has money is asked how to break out. Otherwise the pause is
			// lifted straight away.
			if (GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount > 0 && 0 < GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._playMoney) {
				SendSelectPrisonBreakWay (p_id);
				BroadcastPauseTurn (p_id, true);
			} else {
				BroadcastPauseTurn ( p_id , false );
			}
		}
	}

	/// <summary>
	/// Only sets the flag. CalcTurn applies it on the next NextTurn.
	/// </summary>
	private void OneMoreTurn() {
		_oneMoreTurn = true;
	}

	#region public interface

	/// <summary>
	/// The setter changes the slot directly, with none of CalcTurn's cycle counting or
	/// double-streak reset.
	/// </summary>
	public int CurrentTurnSlot
	{
		get{ return _currentTurnSlot; }
		set{ _currentTurnSlot = value; }
	}
	//--------------------------------------------------------------------------
	public void BroadcastGiveTurn(long from, long to, int diceNum) {
		// playerID carries the previous holder and toId the new one. The remaining cycle count
		// goes out with every turn change.
		P_GC_GIVE_TURN p = new P_GC_GIVE_TURN();
		p.type = (int)GAME_SERVER_PACKET.GC_GIVE_TURN;
		p.playerID = from;
		p.toId = to;
		p.remainedCycle = _gameCycle;
		p.diceNum = diceNum;
		_inGame.Receiver(p.type, p);
	}

	//--------------------------------------------------------------------------
	public void BroadcastPauseTurn(long playerID, bool bIs) {
		P_GC_PAUSE_TURN p = new P_GC_PAUSE_TURN();
		p.type = (int)GAME_SERVER_PACKET.GC_PAUSE_TURN;
		p.playerID = playerID;
		p.bIs = bIs;
		_inGame.Receiver(p.type, p);
	}

	#endregion

	//--------------------------------------------------------------------------
	private void GatherBlockGroup() {
		// Seeds one -1 entry per BT_DEAL group. Groups already present keep their holder, so
		// repeated calls change nothing.
		foreach (Block block in _blockMap.Values) {
			if(block.GetBlockType () != Block.Type.BT_DEAL)
				continue;
			if (!_monopolies.ContainsKey (block.GetGroup ())) {
				_monopolies [block.GetGroup ()] = -1;
			}
		}
	}

	//--------------------------------------------------------------------------
	private void MonopolyProcess(long playerID, Block newBlock) {
		// Only BT_DEAL blocks form monopolies. The player must own every BT_DEAL block in the new
		// block's group.
		if (newBlock.GetBlockType () != Block.Type.BT_DEAL)
			return;
		
		bool enableMonopoly = true;
		foreach (Block block in _blockMap.Values) {
			if (block.GetBlockType () != Block.Type.BT_DEAL)
				continue;
			if (block.GetGroup () != newBlock.GetGroup ())
				continue;
			if (block.GetOwner () != playerID) {
				enableMonopoly = false;
				break;
			}
		}
		if (!enableMonopoly)
			return;
		
		_monopolies [newBlock.GetGroup ()] = playerID;

		// Counts every group this player holds, and a second one ends the game at once. Example:
		// completing group 3 while already holding group 1 gives a count of 2, so FinishPlay runs.
		int monopolyCount = 0;
		foreach (long l in _monopolies.Values) {
			if(l == playerID)
				monopolyCount++;
		}

		if( monopolyCount >= 2 )
			FinishPlay ();
	}

	//--------------------------------------------------------------------------
	private void ChangeBlockOwnerProcess(long playerID, Block block) {
		// A BT_DEAL block keeps its grade, and a monopoly held by the old owner is released first.
		// A BT_RESORT block recomputes the grades of both the old and new owner's resorts, and the
		// new owner's count is sent.
		int grade = 0;
		if (block.GetBlockType () == Block.Type.BT_DEAL) {
			grade = block.GetGrade();
			if (_monopolies [block.GetGroup ()] == block.GetOwner ())
				_monopolies [block.GetGroup ()] = -1;
			block.SetOwner (playerID);
		}
		else if (block.GetBlockType () == Block.Type.BT_RESORT) {
			long beforeOwner = block.GetOwner();
			
			block.SetOwner (playerID);

			CalcResortGrade(beforeOwner);
			grade = CalcResortGrade(playerID);
		}

		P_GC_CHANGE_BLOCK_OWNER p3 = new P_GC_CHANGE_BLOCK_OWNER ();
		p3.type = (int)GAME_SERVER_PACKET.GC_CHANGE_BLOCK_OWNER;
		// The acting player is the one whose turn it is, which differs from newOwnerID when a
		// block is donated.
		p3.playerID = GameGlobal.Instance().Users [_currentTurnSlot]._userInfo.accountSeq;
		p3.newOwnerID = playerID;
		p3.blockID = block.GetId ();
		p3.grade = grade;
		_inGame.Receiver (p3.type, p3);
		
		// The monopoly check is run for newOwnerID. For a donated block this is the receiver.
		MonopolyProcess (playerID, block);
	}

	//--------------------------------------------------------------------------
	public void SharedStatus( long playerId , string status , int loopType=0 ) {
		// Sends a status string key, encoded by Utility.StringToByte, for the client to display.
		P_GC_SHARED_STATUS p = new P_GC_SHARED_STATUS ();
		p.type = (int)GAME_SERVER_PACKET.GC_SHARED_STATUS;
		p.playerID = playerId;
		p.status = Utility.StringToByte( status );
		p.loopType = loopType;
		_inGame.Receiver (p.type, p);
	}

	//--------------------------------------------------------------------------
	public void UseSkillCard(int skillID, int targetBlockID, long targetPlayerID) {
		// Reports the tutorial step when in the tutorial, then sends the card use back with result
		// 0 and skillIndex -1.
		if(_directionTutorial != null) {
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.SKILL_CARD_TARGET_CLICK );
		}

		long p_id = GameGlobal.Instance().Users[_currentTurnSlot]._userInfo.accountSeq;
		
		P_GC_USE_SKILLCARD p = new P_GC_USE_SKILLCARD();
		p.type = (int)GAME_SERVER_PACKET.GC_USE_SKILLCARD;
		p.result = (byte)0;
		p.playerID = p_id;
		p.skillId = skillID;
		p.skillIndex = -1;
		p.targetBlockID = targetBlockID;
		p.targetPlayerID = targetPlayerID;
		_inGame.Receiver(p.type, p);
	}

	//--------------------------------------------------------------------------
	public void GiveUp() {
		// Bankrupts the current player and moves straight on to the next turn.
		BankruptProcess (GameGlobal.Instance ().Users [_currentTurnSlot]._userInfo.accountSeq);
		NextTurn ();
	}

	/// <summary>
	/// True when the current player's block has a by link, which limits the roll to one die.
	/// </summary>
	private bool IsByBlock() {
		int tileId = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
		if (_blockMap[tileId]._by != null)
			return true;
		return false;
	}
	/// <summary>
	/// True on any of the six cross-event block types handled by CrossBlockProcess, which also
	/// limits the roll to one die.
	/// </summary>
	private bool IsGoodOrBadBlock() {
		int tileId = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
		Block cur_block = _blockMap[tileId];
		if (cur_block.GetBlockType () == Block.Type.BT_GET_ACQUIRING ||
			cur_block.GetBlockType () == Block.Type.BT_GET_BLOCK ||
			cur_block.GetBlockType () == Block.Type.BT_LOTTO ||
			cur_block.GetBlockType () == Block.Type.BT_GO_TAX ||
			cur_block.GetBlockType () == Block.Type.BT_DONATE_BLOCK ||
			cur_block.GetBlockType () == Block.Type.BT_TORNADO)
			return true;
		return false;
	}

	//--------------------------------------------------------------------------
	private Block GetBlockByType(Block.Type type)
	{
		// Returns the first block of the type in dictionary order, or null when the map has none.
		foreach (Block block in _blockMap.Values) {
			if(block.GetBlockType() == type) {
				return block;
			}
		}

		return null;
	}

	public void MoveToTargetBlockByID(long playerID, int targetBlockId)
	{
		// Finds the slot through the player's GamePlayer component, so playerID must have a
		// character in _inGame.Characters.
		int slotIndex = _inGame.Characters [playerID].GetComponent<GamePlayer> ().SlotIndex;
		
		GameGlobal.Instance().Users[slotIndex]._playInfo._currentBlockId = targetBlockId;

		P_GC_MOVE_TO_BLOCK p1 = new P_GC_MOVE_TO_BLOCK();
		p1.type = (int)GAME_SERVER_PACKET.GC_MOVE_TO_BLOCK;
		p1.playerID = playerID;
		p1.blockID = targetBlockId;
		_inGame.Receiver(p1.type, p1);
		
		// A jump resolves the target block like a normal landing, with no start-block pass or
		// upgrades on the way.
		ArriveAtBlock(playerID, _blockMap[targetBlockId]);
	}

	/// <summary>
	/// Reads the block and prison count of the current turn slot, so playerID is expected to be
	/// that slot's account.
	/// </summary>
	public void SendPrisonState(long playerID) {
		P_GC_ON_PRISON p1 = new P_GC_ON_PRISON();
		p1.type = (int)GAME_SERVER_PACKET.GC_ON_PRISON;
		p1.playerID = playerID;
		p1.blockId = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
		p1.remainedCount = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._prisonRemainedCount;
		_inGame.Receiver(p1.type, p1);
	}

	public void SendSelectPrisonBreakWay(long playerID) {
		P_GC_SELECT_PRISON_BREAK_WAY p = new P_GC_SELECT_PRISON_BREAK_WAY ();
		p.type = (int)GAME_SERVER_PACKET.GC_SELECT_PRISON_BREAK_WAY;
		p.playerID = playerID;
		_inGame.Receiver(p.type, p);
	}

	/// <summary>
	/// The enable flag tells the client whether the event can take effect. The client's reply
	/// arrives through CrossBlockProcess.
	/// </summary>
	public void SendCrossBlockPopup(long playerID, Block.Type type, bool enable) {
		P_GC_ON_CROSS_BLOCK p = new P_GC_ON_CROSS_BLOCK();
		p.type = (int)GAME_SERVER_PACKET.GC_ON_CROSS_BLOCK;
		p.playerID = playerID;
		p.blockType = (int)type;
		p.enable = enable;
		_inGame.Receiver(p.type, p);
	}

	public void ArriveAtBlock(long playerID, Block block) {
		// Both stay false in this method, so the toll branches below depend only on ownership.
		bool bForceMove = false;
		bool bSkip = false;

		Block.Type type = block.GetBlockType ();
		if (type == Block.Type.BT_DEAL) {
			// An unowned BT_DEAL block is claimed for free at grade 1, which can complete a group.
			if (block.GetOwner () == -1) {
				block.SetOwner (playerID);
				block.SetGrade (1);

				P_GC_GET_BLOCK p1 = new P_GC_GET_BLOCK();
				p1.type = (int)GAME_SERVER_PACKET.GC_GET_BLOCK;
				p1.playerID = playerID;
				p1.blockID = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
				p1.grade = block.GetGrade();
				_inGame.Receiver(p1.type, p1);
				
				MonopolyProcess(playerID, block);
			}
			else if( block.GetOwner() == playerID) {

				// Landing on one's own BT_DEAL block offers a bet instead of a toll.
				BettingProcess(playerID, block._id);
			}
			else if(!bForceMove && !bSkip) {
				long monopolyOwner = _monopolies [block.GetGroup ()];

				P_GC_PAY_TOLL p1 = new P_GC_PAY_TOLL();
				p1.type = (int)GAME_SERVER_PACKET.GC_PAY_TOLL;
				p1.playerID = playerID;
				p1.toId = block.GetOwner();
				
				// The toll doubles when the group is monopolised by anyone, including the owner of
				// this block.
				long toll = block.CurrentToll();
				if (monopolyOwner != -1)
					toll *= 2;
					
				p1.amount = toll;
				_inGame.Receiver(p1.type, p1);

				// The payer is charged before the owner is paid. Either call can open a loan or
				// declare bankruptcy.
				CalcPlayMoney(playerID, -p1.amount);
				CalcPlayMoney(p1.toId, p1.amount);

				// A buyout is offered only if the payer's play money stayed non-negative and they
				// have buyouts left, so a payer waiting on a loan gets no offer.
				if (0 <= GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._playMoney && 0<GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._buyoutCount) {
					BuyoutProcess(playerID, block._id);
				}
			}
		}
		else if( type == Block.Type.BT_RESORT ) {
			// A free resort raises the grade of all the player's resorts to the new resort count.
			// Resort tolls are never doubled.
			if (block.GetOwner () == -1) {
				block.SetOwner (playerID);

				P_GC_GET_BLOCK p1 = new P_GC_GET_BLOCK();
				p1.type = (int)GAME_SERVER_PACKET.GC_GET_BLOCK;
				p1.playerID = playerID;
				p1.grade = CalcResortGrade(playerID);
				p1.blockID = GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._currentBlockId;
				_inGame.Receiver(p1.type, p1);
			}
			else if(block.GetOwner() != playerID && !bForceMove && !bSkip) {
				P_GC_PAY_TOLL p1 = new P_GC_PAY_TOLL();
				p1.type = (int)GAME_SERVER_PACKET.GC_PAY_TOLL;
				p1.playerID = playerID;
				p1.toId = block.GetOwner();

				long toll = block.CurrentToll();
				p1.amount = toll;
				_inGame.Receiver(p1.type, p1);

				CalcPlayMoney(playerID, -p1.amount);
				CalcPlayMoney(p1.toId, p1.amount);

				if (0 <= GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._playMoney && 0<GameGlobal.Instance().Users[_currentTurnSlot]._playInfo._buyoutCount) {
					BuyoutProcess(playerID, block._id);
				}
			}
		}
		else if (type == Block.Type.BT_PRISON) {
			// Landing in prison, including being sent there, sets three waiting turns.
			GameGlobal.Instance ().Users [_currentTurnSlot]._playInfo._prisonRemainedCount = 3;
			SendPrisonState (playerID);
		}
		else if ( type == Block.Type.BT_MINI_BATTLE ) {
			P_GC_ON_MINI_BATTLE p = new P_GC_ON_MINI_BATTLE ();
			p.type = (int)GAME_SERVER_PACKET.GC_ON_MINI_BATTLE;
			p.playerID = playerID;
			p.curMiniBattleMultiplyValue = 1;
			p.curMiniBattleSuccessReward = 1000000000;
			p.curMiniBattleFailReward = 500000000;
			p.curMiniBattlePlayerCount = 2;
			_inGame.Receiver (p.type, p);
		}
		else if (type == Block.Type.BT_TAX) {
			P_GC_PAY_TAX p = new P_GC_PAY_TAX();
			p.type = (int)GAME_SERVER_PACKET.GC_PAY_TAX;
			p.playerID = playerID;

			int dealCount = 0;
			foreach (Block b in _blockMap.Values) {
				if(b.GetBlockType() != Block.Type.BT_DEAL && b.GetBlockType() != Block.Type.BT_RESORT)
					continue;
				if(b.GetOwner() != playerID)
					continue;
				dealCount++;
			}

			// The tax per owned BT_DEAL or BT_RESORT block grows every three cycles played: pay =
			// ceil((26 - _gameCycle) / 3) * 100000. At _gameCycle 25, three blocks cost 300000. At
			// 20, pay is 200000 each.
			double multi = (double)(25 - _gameCycle + 1) / 3;
			multi = Math.Ceiling (multi);

			int pay = (int)(multi * 100000);

			p.curAmount = (dealCount * pay);
			_inGame.Receiver(p.type, p);

			_chargedTax += p.curAmount;

			CalcPlayMoney (playerID, -p.curAmount);
		}
		else if( type == Block.Type.BT_REWARD ) {
			// The whole pot goes to the player who lands here, and the pot restarts at zero.
			if (_chargedTax > 0) {
				P_GC_GET_REWARD p1 = new P_GC_GET_REWARD();
				p1.type = (int)GAME_SERVER_PACKET.GC_GET_REWARD;
				p1.playerID = playerID;
				p1.amount = _chargedTax;
				_inGame.Receiver(p1.type, p1);
				
				CalcPlayMoney(playerID, _chargedTax);
				_chargedTax = 0;
			}
		}
		else if( type == Block.Type.BT_GET_ACQUIRING ) {
			// Each cross-event block opens one decision that CrossBlockProcess will close. The
			// popup is disabled when the event has no valid target.
			_postProcessCount++;
			SendCrossBlockPopup (playerID, type, true);
		}
		else if( type == Block.Type.BT_GET_BLOCK ) {
			_postProcessCount++;

			List<Block> arr = new List<Block> ();
			foreach (Block b in _blockMap.Values) {
				if(b.GetBlockType () == Block.Type.BT_DEAL && b.GetOwner() == -1) {
					arr.Add(b);
				}
			}

			SendCrossBlockPopup(playerID, type, arr.Count != 0);
		}
		else if( type == Block.Type.BT_LOTTO ) {
			_postProcessCount++;
			SendCrossBlockPopup(playerID, type, true);
		}
		else if( type == Block.Type.BT_GO_TAX ) {
			_postProcessCount++;
			SendCrossBlockPopup(playerID, type, true);
		}
		else if( type == Block.Type.BT_DONATE_BLOCK ) {
			_postProcessCount++;
			List<Block> arr = new List<Block> ();
			foreach (Block b in _blockMap.Values) {
				if(b.GetBlockType () == Block.Type.BT_DEAL && b.GetOwner()==playerID) {
					arr.Add(b);
				}
			}
			SendCrossBlockPopup(playerID, type, arr.Count != 0);
		}
		else if( type == Block.Type.BT_TORNADO ) {
			_postProcessCount++;
			List<Block> arr = new List<Block> ();
			foreach (Block b in _blockMap.Values) {
				if(b.GetBlockType () == Block.Type.BT_DEAL && b.GetOwner()!=-1 && b.GetOwner()!=playerID) {
					arr.Add(b);
				}
			}
			SendCrossBlockPopup(playerID, type, arr.Count != 0);
		}
	}

	public void MoveToTargetBlockByType(long playerID, Block.Type blockType)
	{
		// Does nothing when the map has no block of the type.
		Block block = GetBlockByType(blockType);
		if (block == null)
			return;
		
		MoveToTargetBlockByID(playerID, block.GetId());
	}

	#region 정치인 튜토리얼
	/// <summary>
	/// Each of these only reports its click to the tutorial and does nothing outside it.
	/// </summary>
	public void ClickSkillCard()
	{
		if( _directionTutorial != null)
		{
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.SKILL_CARD_CLICK );
		}
	}

	public void ClickSkillCardUse()
	{
		if(_directionTutorial != null)
		{
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.SKILL_CARD_USE_CLICK );
		}
	}
	
	public void ClickBettingSelect()
	{
		if(_directionTutorial != null)
		{
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.BETTING_SELECT_CLICK );
		}
	}
	
	public void ClickBuyoutUse()
	{
		if(_directionTutorial != null)
		{
			_directionTutorial.OnClick_EndTrigger( TUTORIAL_PHASE_END_TRIGGER_TYPE.BUYOUT_USE_CLICK );
		}
	}

	#endregion
}
