// Plain stand-in for the game's servers: matches. A match request seats the player with one opponent
// that the server plays, on the board of the map's data file (read into the client's own Block class,
// as the client's dummy_server reads it), with the map's rules from map_logic_info and the money of the
// play type's channel grade. It follows the rules the client's dummy_server plays offline: two dice of
// 1 to 5, a double gives another roll and the limit of doubles sends to prison, passing start raises
// the owner's deal blocks, an empty block is taken, an owned one is offered for betting, another's
// costs its toll (doubled on a group monopoly) with a buyout offered after it, tax and its payout,
// prison stays, loans and bankruptcy, two monopolies or one player left with money or the last cycle
// end the match. The opponent takes the plainest choice: it declines a buyout and bets nothing. The
// end records the game, exp and joy (from the channel grade) on the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;

public static class Match
{
	// Each player's end of a match (won or not) and the match's room, after his record is kept.
	public static event Action<GameSession, bool, ROOM_INFO> Ended;
	class Seat
	{
		public long Id;
		public GameSession Session;
		public USER_INFO Info;
		public USER_EQUIP_INFO Equip;
		public USER_PLAY_INFO Play = new USER_PLAY_INFO();
		public bool Loaded, Ready, Finished;
		/// <summary>
		/// Auto play: the stand-in plays the player's turns (rolls and choices) as the AI's.
		/// </summary>
		public bool Auto;
		public bool Asked => !Ai && !Auto;
		public long StartMoney;
		public int Bets;
		// The values of the start items paid for, by instance slot (-1 for none).
		public int[] StartItems = { -1, -1, -1, -1 };
		public bool Ai => Session == null;
	}

	class Room
	{
		public long Id;
		public ROOM_INFO Info;
		public MAP_LOGIC_INFO Logic;
		public CHANNEL_GRADE_INFO Grade;
		public List<Seat> Seats = new List<Seat>();
		public Dictionary<int, Block> Board = new Dictionary<int, Block>();
		public Dictionary<int, long> Monopolies = new Dictionary<int, long>();
		public int Cycle, Turn, Pending;
		public long Tax;
		public bool OneMore, Ended;
		public DateTime Began = DateTime.UtcNow;
		// A story match: told of each player's end (won or not) before the match's end goes out.
		public Action<GameSession, bool> StoryEnd;
		// A story match: told of each player at each turn given.
		public Action<GameSession> StoryTurn;
		public Seat Current => Seats[Turn];
	}

	// A waiting room: the host's account in slot 0 and the guests that joined it, by slot; the
	// accounts invited and not yet in.
	class Party
	{
		public GameSession Host;
		public int PlayType, MapId;
		public long[] Slots = new long[4];
		public Dictionary<long, GameSession> Guests = new Dictionary<long, GameSession>();
		public HashSet<long> Invited = new HashSet<long>();
	}

	static readonly Dictionary<GameSession, Room> Rooms = new Dictionary<GameSession, Room>();
	static readonly Dictionary<long, Party> Parties = new Dictionary<long, Party>();
	// What each account paid for at its match request or join, until its seat takes it.
	static readonly Dictionary<long, (int[] Items, USER_GUILD_SHOP[] Buffs)> Chosen = new Dictionary<long, (int[], USER_GUILD_SHOP[])>();
	static readonly Random Random = new Random();
	static long nextRoomId = 1;
	// Each room's packets as its players got them (the first seat's start), for the observer's replay.
	static readonly Dictionary<long, List<object>> Played = new Dictionary<long, List<object>>();

	internal static void Register()
	{
		Game.On<P_CG_SINGLE_MATCH>((s, p) => Start(s, p.playType, p.mapID, s.Account == null ? null : Login.Equip(s.Account), p.npcIdx[0]));
		// A match against players is found after a moment of matching (the client opens its matching popup first).
		Game.On<P_CG_AUTO_MATCH>((s, p) => { if (Choose(s, p.itemInfoID, p.userItemSeq_instance, p.guildItemBuyID)) System.Threading.Tasks.Task.Delay(3000).ContinueWith(t => Start(s, p.playType, p.mapID, s.Account == null ? null : Login.Equip(s.Account), 1,
			Tournament.Opponent(s, p.playType), null, Tournament.End(s, p.playType) ?? Middleware.SiegeEnd(s, p))); });
		// In-match chat: a line goes to every player of the room, as the sender's.
		Game.On<P_CG_INGAME_CHAT>((s, p) => InRoom(s, (room, seat) => Broadcast(room, new P_GC_INGAME_CHAT { playerID = seat.Id, isSameTeam = p.isSameTeam, chat = p.chat })));
		Game.On<P_CG_TESTMODE_MATCH>((s, p) => Start(s, (int)Define.PLAY_TYPE.PLAY_TYPE_SINGLE_TEST, p.mapID, TestEquip(p.testEquipInfo), 1));
		Game.On<P_CG_LOADING_SUCCESS>((s, p) => InRoom(s, OnLoaded));
		Game.On<P_CG_READY_OK>((s, p) => InRoom(s, OnReady));
		Game.On<P_CG_THROW_DICE>((s, p) => InRoom(s, (room, seat) => { if (room.Current == seat && room.Pending == 0) Roll(room); }));
		Game.On<P_CG_FINISH_TURN>((s, p) => InRoom(s, OnFinishTurn));
		Game.On<P_CG_BUYOUT>((s, p) => InRoom(s, (room, seat) => Buyout(room, seat, p._needBuyout, p._blockID)));
		Game.On<P_CG_BETTING>((s, p) => InRoom(s, (room, seat) => Betting(room, seat, p._bettingType, p._blockID)));
		Game.On<P_CG_LOAN>((s, p) => InRoom(s, (room, seat) => Loan(room, seat, p._useLoan)));
		Game.On<P_CG_SELECT_PRISON_BREAK_WAY>((s, p) => InRoom(s, (room, seat) => PrisonBreak(room, seat, p._byMoney)));
		Game.On<P_CG_EXIT_PLAY>((s, p) => InRoom(s, Exit));
		Game.On<P_CG_AUTO_PLAY>((s, p) => InRoom(s, AutoPlay(p._on)));
		Game.On<P_CG_INVITE_GUEST>(OnInvite);
		Game.On<P_CG_JOIN_HOST>(OnJoin);
		Game.On<P_CG_USER_INFO>(OnUserInfo);
		Game.On<P_CG_LEAVE_MATCH>(OnLeave);
	}

	// --- waiting rooms and invites ---

	// The host's room (made at its first invite) keeps the invite; an invited account that is online
	// is asked to join.
	static void OnInvite(GameSession session, P_CG_INVITE_GUEST packet)
	{
		Account guest = Server.State.Find(packet.accountSeq);
		if (session.Account == null || guest == null || packet.slot < 1 || packet.slot > 3)
		{
			session.Send(new P_GC_MATCHING_NOTICE { cause = (int)Define.MatchingNoticeCause.CAUSE_GUEST_INVITE_CANCLE });
			return;
		}
		if (!Parties.TryGetValue(session.Account.Seq, out Party party) || party.Host != session)
			Parties[session.Account.Seq] = party = new Party { Host = session };
		party.Slots[0] = session.Account.Seq;
		party.PlayType = packet.pt;
		party.MapId = packet.mapID;
		party.Invited.Add(guest.Seq);
		GameSession online = Game.SessionOf(guest.Seq);
		online?.Send(new P_GC_SUGGEST_GUEST { pt = packet.pt, mapID = packet.mapID, hostServerID = 1, hostID = session.Account.Seq, slot = packet.slot });
		Server.Log("room of " + session.Account.Seq + ": invite to " + guest.Seq + " (" + guest.Nickname + ") for slot " + packet.slot + (online == null ? ", not online" : ", sent"));
	}

	static void OnJoin(GameSession session, P_CG_JOIN_HOST packet)
	{
		if (session.Account == null || !Parties.TryGetValue(packet.hostID, out Party party) || !party.Invited.Contains(session.Account.Seq) || party.Slots[packet.slot] != 0)
		{
			session.Send(new P_GC_MATCHING_NOTICE { cause = (int)Define.MatchingNoticeCause.MNC_JOIN_FAILED });
			return;
		}
		if (!Choose(session, packet.itemInfoID, packet.userItemSeq_instance, packet.guildItemBuyID))
			return;
		party.Invited.Remove(session.Account.Seq);
		party.Slots[packet.slot] = session.Account.Seq;
		party.Guests[session.Account.Seq] = session;
		var friends = new P_GC_FRIENDS_INFO { friends = (long[])party.Slots.Clone() };
		party.Host.Send(friends);
		foreach (GameSession guest in party.Guests.Values)
			guest.Send(friends);
	}

	static void OnUserInfo(GameSession session, P_CG_USER_INFO packet)
	{
		Account account = Server.State.Find(packet.guestAccID);
		if (account != null)
			session.Send(new P_GC_USER_INFO { userInfo = Login.Info(account), equipInfo = Login.Equip(account), gameRecordInfo = account.Record });
	}

	// Leaving a waiting room: a host closes it, a guest gives up its slot.
	static void OnLeave(GameSession session, P_CG_LEAVE_MATCH packet)
	{
		if (session.Account != null)
		{
			Parties.Remove(session.Account.Seq);
			foreach (Party party in Parties.Values.Where(p => p.Guests.ContainsKey(session.Account.Seq)))
			{
				party.Guests.Remove(session.Account.Seq);
				party.Slots[Array.IndexOf(party.Slots, session.Account.Seq)] = 0;
				party.Host.Send(new P_GC_FRIENDS_INFO { friends = (long[])party.Slots.Clone() });
			}
		}
		session.Send(new P_GC_MATCHING_NOTICE { cause = (int)Define.MatchingNoticeCause.CAUSE_CANCEL_WAIT });
	}

	// --- seating and start ---

	// A refused start: the player and the guests of his waiting room are told by the matching notice,
	// which their clients read (GC_GAME_START's error is only logged).
	static void Refuse(GameSession session, Define.MatchingNoticeCause cause)
	{
		var notice = new P_GC_MATCHING_NOTICE { cause = (int)cause };
		session.Send(notice);
		if (session.Account != null && Parties.Remove(session.Account.Seq, out Party party))
			foreach (GameSession guest in party.Guests.Values)
				guest.Send(notice);
	}

	// A match request or join pays for its start items, each by the instance slot's price in the
	// account's vip_info row (as the instance popup reads it) or with one of the account's own, and
	// for its guild buffs (Guild.PayBuffs); the items' values (data/Server/start_item) and the buffs
	// wait for the account's seat. A request that cannot pay is refused.
	static bool Choose(GameSession session, int[] itemIds, long[] itemSeqs, int[] buffIds)
	{
		Account account = session.Account;
		if (account == null)
			return true;
		LoadTables();
		VIP_INFO vip = DataManager.instance.ExpToVipInfo(account.VipExp);
		WALLET_INFO wallet = Newtonsoft.Json.JsonConvert.DeserializeObject<WALLET_INFO>(Newtonsoft.Json.JsonConvert.SerializeObject(account.Wallet));
		var owned = new List<USER_ITEM_OTHER>();
		var items = new int[4];
		bool paid = true;
		for (int i = 0; i < 4; i++)
		{
			USER_ITEM_OTHER own = account.Others.FirstOrDefault(o => o.seq == itemSeqs[i] && o.itemtype == (int)Define.ITEM_TYPE.ITEM_TYPE_INSTANCE && o.value > 0);
			VIP_ITEM_INSTANCE_INFO row = vip.instanceItem[i];
			int id = own?.iteminfo_ID ?? itemIds[i];
			if (own != null)
				owned.Add(own);
			else if (id > 0)
				paid &= row.iteminfoID_instance == id && Guild.Pay(wallet, (Define.ITEM_TYPE)row.sell_ItemType, row.sell_value);
			items[i] = id <= 0 ? -1 : Tables.Find("Server/start_item", "itemInfoID", id) is Dictionary<string, object> value ? (int)Tables.Int(value, "value") : 0;
		}
		USER_GUILD_SHOP[] buffs = paid ? Guild.PayBuffs(session, buffIds) : null;
		if (!paid || buffs == null)
		{
			Server.Log("match: " + account.Seq + " cannot pay the start items or guild buffs chosen");
			Refuse(session, paid ? Define.MatchingNoticeCause.MNC_GUILD_SHOP_UNSUITABLE : Define.MatchingNoticeCause.MNC_INSTANCE_UNSUITABLE);
			return false;
		}
		account.Wallet = wallet;
		foreach (USER_ITEM_OTHER own in owned)
		{
			own.value--;
			session.Send(new P_GC_UPDATE_OTHER_ITEM { otherItemInfo = own });
		}
		session.Send(new P_GC_UPDATE_WALLET_INFO { walletInfo = wallet });
		Chosen[account.Seq] = (items, buffs);
		Server.State.Save();
		return true;
	}

	static USER_EQUIP_INFO TestEquip(USER_TEST_EQUIP_INFO test)
	{
		var equip = new USER_EQUIP_INFO();
		equip.character.iteminfo_char_ID = test.characterID;
		equip.character.grade = test.characterGrade;
		equip.dice.iteminfo_dice_ID = test.diceID;
		for (int i = 0; i < equip.skillList.skillList.Length && i < test.skillList.Length; i++)
			equip.skillList.skillList[i] = new USER_ITEM_SKILL { iteminfo_skill_ID = test.skillList[i] };
		return equip;
	}

	// The client's own table loader reads the packed tables (in the client's process, they are loaded already).
	static void LoadTables()
	{
		if (DataManager.instance.isLoad)
			return;
		UnityEngine.Engine.ResourcesPath = Path.GetDirectoryName(Path.GetFullPath(Tables.DataDir));
		BuildSetting._useResources = true;
		DataManager.instance.LoadData();
	}

	// A story match names its opponent, sends its own start made from the match's, and hears the end.
	internal static void Start(GameSession session, int playType, int mapId, USER_EQUIP_INFO equip, int npcIndex,
		(USER_INFO info, USER_EQUIP_INFO equip) opponent = default, Func<P_GC_GAME_START, PACKET_BASE> storyStart = null, Action<GameSession, bool> storyEnd = null,
		Action<GameSession> storyTurn = null)
	{
		LoadTables();
		CHANNEL_GRADE_INFO grade = DataManager.instance.GetChannelGradeInfo(playType) ?? Tournament.Grade(playType);
		MAP_LOGIC_INFO logic = DataManager.instance.GetMapLogicInfo(mapId);
		MAP_BASE_INFO map = DataManager.instance.GetMapBaseInfo(mapId);
		if (session.Account == null || grade == null || logic == null || map == null || equip == null)
		{
			Server.Log("match: no play type " + playType + " or map " + mapId + " in the tables");
			Refuse(session, Define.MatchingNoticeCause.MNC_START_FAILED);
			return;
		}
		var room = new Room { Id = nextRoomId++, Logic = logic, Grade = grade, Cycle = logic.battleTotalCycle };
		room.Info = new ROOM_INFO { mapID = mapId, playType = playType, state = (int)Define.ROOM_STATE.ROOM_STATE_PLAY, roomStartTime = Server.Now() };
		room.Info.roomID = room.Id;
		LoadBoard(room, map.dataPath);
		Account account = session.Account;
		room.Seats.Add(NewSeat(room, account.Seq, session, Login.Info(account), equip, account.Wallet.joy_value));
		// The guests of the player's waiting room play too; alone, the player meets the opponent. A
		// team play type seats its category's count, the room's half (red) against opponents (blue),
		// each the next single-NPC row.
		if (Parties.Remove(account.Seq, out Party party))
			foreach (GameSession guest in party.Guests.Values)
				room.Seats.Add(NewSeat(room, guest.Account.Seq, guest, Login.Info(guest.Account), Login.Equip(guest.Account), guest.Account.Wallet.joy_value));
		PlayTypeHelper.PlayTypeCategory category = PlayTypeHelper.Instance().GetPlayTypeCategory((Define.PLAY_TYPE)playType, false);
		int count = category != null && category.isTeam ? category.maxUserCount : 2;
		if (room.Seats.Count == 1 && opponent.info != null)
			room.Seats.Add(NewSeat(room, opponent.info.accountSeq, null, opponent.info, opponent.equip, grade.startJoy));
		for (int npc = npcIndex; room.Seats.Count < count; npc++)
			room.Seats.Add(Opponent(room, account, npc));
		if (count > 2)
			foreach (Seat seat in room.Seats)
				seat.Play._teamType = (int)(seat.Play._slotIndex < count / 2 ? Define.TEAM_TYPE.TEAM_RED : Define.TEAM_TYPE.TEAM_BLUE);
		room.StoryEnd = storyEnd;
		room.StoryTurn = storyTurn;
		room.Info.nowUserCount = room.Info.maxUserCount = room.Seats.Count;
		room.Info.roomGameStart = grade.startJoy;
		room.Info.roomGameMoney = grade.startJoy;
		var start = new P_GC_GAME_START { startMoney = grade.startJoy, gameMoney = grade.startJoy, multiplyValue = grade.multipleValue * 100 };
		for (int i = 0; i < 4; i++)
		{
			Seat seat = i < room.Seats.Count ? room.Seats[i] : null;
			start.userInfo[i] = seat?.Info ?? new USER_INFO();
			start.equipInfo[i] = seat?.Equip ?? new USER_EQUIP_INFO();
			start.playInfo[i] = seat?.Play ?? new USER_PLAY_INFO();
			start.gameRecordInfo[i] = seat == null || seat.Ai ? new USER_GAME_RECORD() : seat.Session.Account.Record;
			start.guildInfo[i] = new USER_GUILD_INFO { guildSkinID = seat == null || seat.Ai ? 0 : Guild.Of(seat.Session.Account.Seq)?.Skin ?? 0 };
		}
		Keep(room, new P_GC_AUTO_MATCH { userId = room.Seats[0].Id, roomInfo = room.Info });
		Keep(room, start);
		foreach (Seat seat in room.Seats.Where(s => !s.Ai))
		{
			lock (Rooms)
				Rooms[seat.Session] = room;
			seat.Session.Send(new P_GC_AUTO_MATCH { userId = seat.Id, roomInfo = room.Info });
			seat.Session.Send(storyStart?.Invoke(start) ?? start);
		}
		Server.Log("match " + room.Id + ": " + account.Seq + " against " + room.Seats[1].Id + ", play type " + playType + ", map " + mapId);
	}

	static Seat NewSeat(Room room, long id, GameSession session, USER_INFO info, USER_EQUIP_INFO equip, long joy)
	{
		var seat = new Seat { Id = id, Session = session, Info = info, Equip = equip, StartMoney = room.Grade.startJoy };
		if (session != null && Chosen.Remove(id, out var chosen))
		{
			seat.StartItems = chosen.Items;
			equip.userGuildShop = chosen.Buffs;
		}
		seat.Play._slotIndex = room.Seats.Count;
		seat.Play._orderNum = room.Seats.Count;
		seat.Play._playMoney = room.Grade.startJoy;
		seat.Play._joyMoney = joy;
		seat.Play._walletJoy = joy;
		seat.Play._buyoutCount = room.Logic.baseBuyoutCount;
		// An empty skill slot is -1 in a match, as dummy_server seats it.
		foreach (USER_ITEM_SKILL skill in equip.skillList.skillList.Where(s => s.iteminfo_skill_ID == 0))
			skill.iteminfo_skill_ID = -1;
		return seat;
	}

	// The opponent: the single-match NPC row asked for (the first when none is), with its character,
	// dice and skill cards; its account id is negative, as no account holds it.
	static Seat Opponent(Room room, Account account, int npcIndex)
	{
		SINGLE_NPC npc = DataManager.instance._singleNpcMap.TryGetValue(npcIndex, out SINGLE_NPC row) ? row : DataManager.instance._singleNpcMap.Values.FirstOrDefault() ?? new SINGLE_NPC();
		var equip = new USER_EQUIP_INFO();
		equip.character.iteminfo_char_ID = npc.character_index;
		equip.character.grade = npc.character_grade;
		equip.dice.iteminfo_dice_ID = npc.dice_index;
		equip.dice.grade = npc.dice_grade;
		for (int i = 0; i < equip.skillList.skillList.Length; i++)
			equip.skillList.skillList[i] = new USER_ITEM_SKILL { iteminfo_skill_ID = npc.skill_index[i] };
		ITEM_CHARACTER character = DataManager.instance._itemCharacterMap.TryGetValue(npc.character_index, out ITEM_CHARACTER c) ? c : null;
		var info = new USER_INFO { accountSeq = -npc.index - 1, nickName = Wire.Text(character?.nameIndex ?? "npc", 61), exp = account.Exp };
		return NewSeat(room, info.accountSeq, null, info, equip, room.Grade.startJoy);
	}

	// The board as the client's dummy_server reads it: blocks with type, next, prev, by, tolls and group.
	static void LoadBoard(Room room, string dataPath)
	{
		JSONNode blocks = JSONNode.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>(dataPath).text)["BLOCKS"];
		for (int n = 0; n < blocks.Count; n++)
		{
			JSONNode node = blocks[n];
			var block = new Block { _id = node["id"].AsInt, _type = (Block.Type)node["type"].AsInt, _nextId = node["next"].AsInt, _prevId = node["prev"].AsInt, _byId = node["by"].AsInt, _group = node["group"].AsInt };
			var tolls = new long[node["tolls"].Count];
			for (int i = 0; i < tolls.Length; i++)
				tolls[i] = node["tolls"][i].AsLong;
			block.SetPrices(tolls, 0);
			block._bettingFee = room.Grade.bettingPrice[0];
			room.Board[block._id] = block;
			if (block._type == Block.Type.BT_DEAL)
				room.Monopolies[block._group] = -1;
		}
		foreach (Block block in room.Board.Values)
		{
			block._next = room.Board[block._nextId];
			block._prev = room.Board[block._prevId];
			block._by = block._byId >= 0 ? room.Board[block._byId] : null;
		}
	}

	static void InRoom(GameSession session, Action<Room, Seat> action)
	{
		Room room;
		lock (Rooms)
			if (!Rooms.TryGetValue(session, out room))
				return;
		if (!room.Ended)
			action(room, room.Seats.First(s => s.Session == session));
	}

	static void Broadcast(Room room, PACKET_GAME_BASE packet)
	{
		Keep(room, packet);
		foreach (Seat seat in room.Seats)
			seat.Session?.Send(packet);
	}

	static void Keep(Room room, object packet)
	{
		lock (Played)
		{
			if (!Played.TryGetValue(room.Id, out List<object> list))
				Played[room.Id] = list = new List<object>();
			// A game packet carries its place in the record and its time since the start (the watcher's pacing).
			if (packet is PACKET_GAME_BASE game)
			{
				game.recordingSeq = list.Count;
				game.elapsedTimeSinceGameStart = (long)(DateTime.UtcNow - room.Began).TotalMilliseconds;
			}
			list.Add(packet);
		}
	}

	/// <summary>
	/// The packets of the match played in this room and started at this time; null for no such match.
	/// </summary>
	internal static object[] Replay(long roomId, long startTime)
	{
		lock (Played)
			return Played.TryGetValue(roomId, out List<object> list) && ((P_GC_AUTO_MATCH)list[0]).roomInfo.roomStartTime == startTime ? list.ToArray() : null;
	}

	/// <summary>
	/// The room and start time of the last match played with this account; zeros for none.
	/// </summary>
	internal static (long Room, long Start) LastPlayed(long account)
	{
		lock (Played)
			return Played.Where(p => p.Value.OfType<P_GC_GAME_START>().Any(start => start.userInfo.Any(u => u.accountSeq == account)))
				.Select(p => (p.Key, ((P_GC_AUTO_MATCH)p.Value[0]).roomInfo.roomStartTime)).LastOrDefault();
	}

	static Seat SeatOf(Room room, long id) => room.Seats.First(s => s.Id == id);

	/// <summary>
	/// What the session's player has done in the match he plays (a story match's quests count it): his play
	/// info (money, passes of start, buyouts left), his start's money and buyouts, the cycles begun, the deal
	/// and resort blocks he holds, the opponents bankrupt and his bets; null out of a match.
	/// </summary>
	internal static (USER_PLAY_INFO Play, long StartMoney, int Buyouts, int Cycles, int Deals, int Resorts, int Bankrupt, int Bets)? Progress(GameSession session)
	{
		Room room;
		lock (Rooms)
			if (!Rooms.TryGetValue(session, out room))
				return null;
		Seat seat = room.Seats.First(s => s.Session == session);
		return (seat.Play, seat.StartMoney, room.Logic.baseBuyoutCount, room.Logic.battleTotalCycle - room.Cycle + 1,
			room.Board.Values.Count(b => b._type == Block.Type.BT_DEAL && b._owner == seat.Id), room.Board.Values.Count(b => b._type == Block.Type.BT_RESORT && b._owner == seat.Id),
			room.Seats.Count(s => s != seat && s.Play._isBankrup), seat.Bets);
	}

	// A seat's side: its team in a team match, else itself.
	static long Side(Seat seat) => seat.Play._teamType != 0 ? seat.Play._teamType : seat.Id;

	static void OnLoaded(Room room, Seat seat)
	{
		seat.Loaded = true;
		if (!room.Seats.All(s => s.Ai || s.Loaded))
			return;
		// Each player's start items by slot (-1 in the empty ones); the first three add their percent
		// of the start money (the first in tenths), as the client's ApplyStartItem counts it on the HUD.
		var items = new P_GC_APPLY_START_ITEM();
		for (int i = 0; i < 16; i++)
			items.startItemValue[i / 4, i % 4] = -1;
		foreach (Seat player in room.Seats)
			for (int i = 0; i < 4; i++)
			{
				items.startItemValue[player.Play._slotIndex, i] = player.StartItems[i];
				if (i < 3 && player.StartItems[i] != -1)
					player.Play._playMoney += room.Grade.startJoy * player.StartItems[i] / 100 / (i == 0 ? 10 : 1);
			}
		Broadcast(room, items);
	}

	static void OnReady(Room room, Seat seat)
	{
		seat.Ready = true;
		if (room.Seats.All(s => s.Ai || s.Ready))
			GiveTurn(room, room.Current.Id);
	}

	// --- turns ---

	static void GiveTurn(Room room, long from)
	{
		Seat seat = room.Current;
		foreach (Seat player in room.Seats.Where(s => !s.Ai))
			room.StoryTurn?.Invoke(player.Session);
		Broadcast(room, new P_GC_GIVE_TURN { playerID = from, toId = seat.Id, remainedCycle = room.Cycle, diceNum = 2, diceId = seat.Equip.dice.iteminfo_dice_ID });
		if (seat.Play._prisonRemainedCount > 0 && seat.Play._playMoney > 0 && seat.Asked)
		{
			seat.Session.Send(new P_GC_SELECT_PRISON_BREAK_WAY { playerID = seat.Id, breakCharge = room.Logic.prisonBreakCharge });
			Broadcast(room, new P_GC_PAUSE_TURN { playerID = seat.Id, bIs = true });
		}
		else
			Broadcast(room, new P_GC_PAUSE_TURN { playerID = seat.Id, bIs = false });
		foreach (Seat s in room.Seats)
			s.Finished = false;
		if (!seat.Asked)
			Roll(room);
	}

	/// <summary>
	/// Auto play switched on or off, confirmed to the player's client (which waits for the off); on his
	/// turn, not rolled yet, the stand-in rolls at once.
	/// </summary>
	static Action<Room, Seat> AutoPlay(bool on) => (room, seat) =>
	{
		seat.Auto = on;
		Server.Log("match " + room.Id + ": " + seat.Id + " auto play " + (on ? "on" : "off"));
		Broadcast(room, new P_GC_AUTO_PLAY { playerID = seat.Id, on = on });
		if (on && room.Current == seat && room.Pending == 0)
			Roll(room);
	};

	static void Roll(Room room)
	{
		Seat seat = room.Current;
		USER_PLAY_INFO play = seat.Play;
		var dice = new P_GC_THROW_DICE { playerID = seat.Id, dice1 = Random.Next(1, 6), throwDiceId = seat.Equip.dice.iteminfo_dice_ID };
		if (room.Board[play._currentBlockId]._by == null)
			dice.dice2 = Random.Next(1, 6);
		Broadcast(room, dice);
		Server.Log("match " + room.Id + ": " + seat.Id + " rolls " + dice.dice1 + "+" + dice.dice2 + " from block " + play._currentBlockId + ", money " + play._playMoney);
		bool isDouble = dice.dice1 == dice.dice2;
		if (isDouble)
			play._doubleDiceCount++;
		if (play._doubleDiceCount == room.Logic.doubleDiceLimitCount)
			MoveTo(room, seat, room.Board.Values.First(b => b._type == Block.Type.BT_PRISON));
		else
		{
			if (play._prisonRemainedCount > 0)
			{
				play._prisonRemainedCount = isDouble ? 0 : play._prisonRemainedCount - 1;
				Broadcast(room, new P_GC_ON_PRISON { playerID = seat.Id, blockId = play._currentBlockId, remainedCount = play._prisonRemainedCount });
				if (isDouble)
					MoveForward(room, seat, dice.dice1 + dice.dice2);
			}
			else
				MoveForward(room, seat, dice.dice1 + dice.dice2);
			if (isDouble && play._prisonRemainedCount == 0)
				room.OneMore = true;
		}
		EndTurnIfSettled(room);
	}

	static void EndTurnIfSettled(Room room)
	{
		if (room.Pending == 0 && !room.Ended)
			Broadcast(room, new P_GC_TURN_END { playerID = room.Current.Id });
	}

	// Every player's client has played the turn out; the next turn follows.
	static void OnFinishTurn(Room room, Seat seat)
	{
		seat.Finished = true;
		if (room.Pending == 0 && room.Seats.All(s => s.Ai || s.Finished))
			NextTurn(room);
	}

	static void NextTurn(Room room)
	{
		long before = room.Current.Id;
		do
		{
			if (!CalcTurn(room))
			{
				Finish(room, null);
				return;
			}
		} while (room.Current.Play._playMoney <= 0);
		if (room.Seats.Where(s => s.Play._playMoney > 0).Select(Side).Distinct().Count() <= 1)
		{
			Finish(room, null);
			return;
		}
		GiveTurn(room, before);
	}

	static bool CalcTurn(Room room)
	{
		int before = room.Turn;
		if (!room.OneMore)
			room.Turn = (room.Turn + 1) % room.Seats.Count;
		if (before != room.Turn)
			room.Seats[before].Play._doubleDiceCount = 0;
		if (room.Turn == 0 && !room.OneMore)
			room.Cycle--;
		room.OneMore = false;
		return room.Cycle > 0;
	}

	// --- moves and blocks ---

	static void MoveForward(Room room, Seat seat, int steps)
	{
		Block block = room.Board[seat.Play._currentBlockId];
		for (int n = 0; n < steps; n++)
		{
			block = n == 0 ? block.NextAtFirst() : block.Next();
			if (block._type != Block.Type.BT_START)
				continue;
			Broadcast(room, new P_GC_PASS_START { playerID = seat.Id, blockId = block._id, increaseGrade = 1 });
			seat.Play._countOfPassStartBlock++;
			foreach (Block owned in room.Board.Values.Where(b => b._type == Block.Type.BT_DEAL && b._owner == seat.Id))
				owned.Upgrade();
		}
		Broadcast(room, new P_GC_MOVE_FORWARD { playerID = seat.Id, step = steps });
		seat.Play._currentBlockId = block._id;
		Arrive(room, seat, block);
	}

	static void MoveTo(Room room, Seat seat, Block block)
	{
		seat.Play._currentBlockId = block._id;
		Broadcast(room, new P_GC_MOVE_TO_BLOCK { playerID = seat.Id, blockID = block._id });
		Arrive(room, seat, block);
	}

	static void Arrive(Room room, Seat seat, Block block)
	{
		switch (block._type)
		{
			case Block.Type.BT_DEAL:
			case Block.Type.BT_RESORT:
				if (block._owner == -1)
				{
					block.SetOwner(seat.Id);
					block.SetGrade(1);
					Broadcast(room, new P_GC_GET_BLOCK { playerID = seat.Id, blockID = block._id, grade = block._grade });
					Monopoly(room, seat.Id, block);
				}
				else if (block._owner == seat.Id)
				{
					if (block._type == Block.Type.BT_DEAL && block._bettingFee <= seat.Play._joyMoney && seat.Asked)
					{
						room.Pending++;
						seat.Session.Send(new P_GC_BETTING { playerID = seat.Id, blockId = block._id, enable = true });
					}
				}
				else
					PayToll(room, seat, block);
				break;
			case Block.Type.BT_PRISON:
				seat.Play._prisonRemainedCount = room.Logic.maxPrisonStay;
				Broadcast(room, new P_GC_ON_PRISON { playerID = seat.Id, blockId = block._id, remainedCount = seat.Play._prisonRemainedCount });
				break;
			case Block.Type.BT_TAX:
			{
				int owned = room.Board.Values.Count(b => (b._type == Block.Type.BT_DEAL || b._type == Block.Type.BT_RESORT) && b._owner == seat.Id);
				// The dummy server's rate: 100000 a block, times a third of the cycles played, rounded up.
				long tax = owned * (long)(Math.Ceiling((room.Logic.battleTotalCycle - room.Cycle + 1) / 3.0) * 100000);
				Broadcast(room, new P_GC_PAY_TAX { playerID = seat.Id, fromBeforeMoney = seat.Play._playMoney, baseTax = tax, buildingCount = owned, originalAmount = tax, curAmount = tax });
				room.Tax += tax;
				AddMoney(room, seat, -tax);
				break;
			}
			case Block.Type.BT_REWARD:
				if (room.Tax > 0)
				{
					Broadcast(room, new P_GC_GET_REWARD { playerID = seat.Id, toBeforeMoney = seat.Play._playMoney, amount = room.Tax });
					AddMoney(room, seat, room.Tax);
					room.Tax = 0;
				}
				break;
		}
	}

	static void PayToll(Room room, Seat seat, Block block)
	{
		Seat owner = SeatOf(room, block._owner);
		long toll = block.CurrentToll();
		if (block._type == Block.Type.BT_DEAL && room.Monopolies[block._group] != -1)
			toll *= 2;
		Broadcast(room, new P_GC_PAY_TOLL { playerID = seat.Id, toId = owner.Id, fromBeforeMoney = seat.Play._playMoney, toBeforeMoney = owner.Play._playMoney, amount = toll });
		AddMoney(room, seat, -toll);
		AddMoney(room, owner, toll);
		if (seat.Play._playMoney >= 0 && seat.Play._buyoutCount > 0 && seat.Asked && !room.Ended)
		{
			room.Pending++;
			seat.Session.Send(new P_GC_BUYOUT { playerID = seat.Id, blockId = block._id });
		}
	}

	static void Monopoly(Room room, long playerId, Block block)
	{
		if (block._type != Block.Type.BT_DEAL || room.Board.Values.Any(b => b._type == Block.Type.BT_DEAL && b._group == block._group && b._owner != playerId))
			return;
		room.Monopolies[block._group] = playerId;
		if (room.Monopolies.Values.Count(owner => owner == playerId) >= 2)
			Finish(room, SeatOf(room, playerId));
	}

	// A negative balance is taken from joy; a loan is offered while the map allows one and the joy
	// covers it, else the player is bankrupt.
	static void AddMoney(Room room, Seat seat, long amount)
	{
		USER_PLAY_INFO play = seat.Play;
		play._playMoney += amount;
		if (play._playMoney >= 0)
			return;
		play._joyMoney += play._playMoney;
		if (play._loanCount < room.Logic.maxLoanCount && room.Logic.loanAmount < play._joyMoney)
		{
			if (!seat.Asked)
				TakeLoan(room, seat);
			else
			{
				room.Pending++;
				seat.Session.Send(new P_GC_LOAN { playerID = seat.Id, amount = room.Logic.loanAmount });
			}
		}
		else
			Bankrupt(room, seat);
	}

	// The shortfall is already taken from joy, so the loan sets the play money from 0 (as the client reads it).
	static void TakeLoan(Room room, Seat seat)
	{
		seat.Play._loanCount++;
		seat.Play._playMoney = room.Logic.loanAmount;
		seat.Play._joyMoney -= room.Logic.loanAmount;
		Broadcast(room, new P_GC_LOAN_RESULT { playerID = seat.Id, amount = room.Logic.loanAmount });
	}

	static void Bankrupt(Room room, Seat seat)
	{
		seat.Play._isBankrup = true;
		// No skill card or goods caused it: the cause lies past both of their bands (the result's cause popup stays hidden).
		Broadcast(room, new P_GC_BANKRUPT { playerID = seat.Id, causeType = 100000 });
		foreach (Block block in room.Board.Values.Where(b => b._owner == seat.Id))
		{
			block.Clear();
			foreach (int group in room.Monopolies.Keys.Where(g => room.Monopolies[g] == seat.Id).ToList())
				room.Monopolies[group] = -1;
		}
	}

	// --- answers to the popups ---

	static void Settle(Room room)
	{
		room.Pending--;
		EndTurnIfSettled(room);
	}

	static void Buyout(Room room, Seat seat, bool need, int blockId)
	{
		if (room.Current != seat || room.Pending == 0)
			return;
		Block block = room.Board[blockId];
		if (need && seat.Play._buyoutCount > 0 && block._owner != seat.Id)
		{
			seat.Play._buyoutCount--;
			block.SetOwner(seat.Id);
			Broadcast(room, new P_GC_CHANGE_BLOCK_OWNER { playerID = seat.Id, newOwnerID = seat.Id, blockID = blockId, grade = block._grade, causeType = -1 });
			Monopoly(room, seat.Id, block);
		}
		Settle(room);
	}

	static void Betting(Room room, Seat seat, int bettingType, int blockId)
	{
		if (room.Current != seat || room.Pending == 0)
			return;
		BUFF_INFO buff = bettingType == 0 ? null : DataManager.instance.GetBuffInfo(bettingType == 2 ? BUFF_TYPE.BFT_BETTING_TYPE_2 : BUFF_TYPE.BFT_BETTING_TYPE_1);
		Block block = room.Board[blockId];
		if (buff != null)
		{
			seat.Play._joyMoney -= block.GetBuff(BUFF_TYPE.BFT_BETTING_TYPE_1) != null || bettingType == 1 ? block._bettingFee : block._bettingFee * 2;
			block.AddBuff(buff);
			seat.Bets++;
			Broadcast(room, new P_GC_ADD_BUFF_TO_BLOCK { playerID = seat.Id, blockID = blockId, buffType = (int)buff.buffType, buffValue = buff.value, triggerPlayerID = seat.Id, turnCount = -1, isImmortal = true });
		}
		Settle(room);
	}

	static void Loan(Room room, Seat seat, bool use)
	{
		if (room.Current != seat && seat.Play._playMoney >= 0 || room.Pending == 0)
			return;
		if (use)
			TakeLoan(room, seat);
		else
			Bankrupt(room, seat);
		Settle(room);
	}

	static void PrisonBreak(Room room, Seat seat, bool byMoney)
	{
		if (room.Current != seat || seat.Play._prisonRemainedCount == 0)
			return;
		if (byMoney)
		{
			Broadcast(room, new P_GC_PAY_PRISON_BREAK_CHARGE { playerID = seat.Id, fromBeforeMoney = seat.Play._playMoney, charge = room.Logic.prisonBreakCharge });
			AddMoney(room, seat, -room.Logic.prisonBreakCharge);
			seat.Play._prisonRemainedCount = 0;
			Broadcast(room, new P_GC_ON_PRISON { playerID = seat.Id, blockId = seat.Play._currentBlockId, remainedCount = 0 });
		}
		// Either answer lets the turn go on, as the dummy server's does.
		Broadcast(room, new P_GC_PAUSE_TURN { playerID = seat.Id, bIs = false });
	}

	// Leaving loses the match.
	static void Exit(Room room, Seat seat)
	{
		Seat winner = room.Seats.First(s => Side(s) != Side(seat));
		seat.Play._isExit = true;
		Finish(room, winner, seat);
	}

	// --- the end ---

	// The winner: the one given, else the one with the most money (in a team match, with his team).
	// Each player's joy moves by the money won or lost, within the channel grade's limits; exp is the
	// grade's win or lose exp.
	static void Finish(Room room, Seat winner, Seat leaver = null)
	{
		if (room.Ended)
			return;
		room.Ended = true;
		winner = winner ?? room.Seats.OrderByDescending(s => s.Play._playMoney).First();
		var end = new P_GC_GAME_END { roomInitPlaySuccess = true };
		for (int i = 0; i < end.playResultInfoList.Length; i++)
			end.playResultInfoList[i] = new BATTLE_RESULT_PLAYER_INFO { _playerId = -1 };
		foreach (Seat seat in room.Seats)
		{
			bool win = Side(seat) == Side(winner);
			long change = Math.Max(-room.Grade.lossJoyMax, Math.Min(room.Grade.gainJoyMax, seat.Play._playMoney - seat.StartMoney));
			var result = new BATTLE_RESULT_PLAYER_INFO { _playerId = seat.Id, _isWin = win, _originalJoy = seat.Play._walletJoy, _currentJoy = Math.Max(0, seat.Play._walletJoy + change), _exp = win ? room.Grade.win_exp : room.Grade.lose_exp };
			end.playResultInfoList[seat.Play._slotIndex] = result;
			if (seat.Ai)
				continue;
			Account account = seat.Session.Account;
			account.Exp += result._exp;
			account.Wallet.joy_value = result._currentJoy;
			USER_GAME_RECORD record = account.Record;
			record.playCount++;
			if (win) { record.totalWin++; record.weekWin++; } else { record.totalLose++; record.weekLose++; }
			record.lastWin = win ? 1 : 0;
			record.lastGameType = room.Info.playType;
			record.lastJoyValue = change;
			record.lastGainEXP = result._exp;
			record.lastRoomStartTime = room.Info.roomStartTime;
			Server.Log("match " + room.Id + ": " + account.Seq + (win ? " wins" : " loses") + ", joy " + change + ", exp " + result._exp);
			room.StoryEnd?.Invoke(seat.Session, win);
			Ended?.Invoke(seat.Session, win, room.Info);
			if (seat == leaver)
				seat.Session.Send(new P_GC_EXIT_PLAY { playerID = seat.Id, userId = seat.Id, playResult = result });
		}
		Server.State.Save();
		// A match left ends in the record too, for its watchers.
		if (leaver == null)
			Broadcast(room, end);
		else
			Keep(room, end);
		lock (Rooms)
			foreach (Seat seat in room.Seats.Where(s => !s.Ai))
				Rooms.Remove(seat.Session);
	}
}
