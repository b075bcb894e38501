// Plain stand-in for the game's servers: the chat servers. The web login server hands out each one's
// address with a token per account (GetChatServerInfo, GetGuildChatServerInfo); on the chat socket
// (the game socket's framing, CH packets in, HC out) a client logs in with that token, joins a numbered
// room and its lines go to everyone in the room, itself included; a megaphone goes to everyone. The
// guild chat socket does the same for the members of one guild. The observer socket (its address from
// GetObserverServerInfo) replays a match the stand-in played to whoever joins its room, and carries the
// watchers' chat; a player in a match is told how many watch it (ObserverRoomJoinCount).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public static class Chat
{
	public const int WorldPort = 2600, GuildPort = 2601, ObserverPort = 2602;
	const int Rooms = 10;

	static readonly Dictionary<long, string> Tokens = new Dictionary<long, string>();
	static readonly Dictionary<GameSession, long> RoomOf = new Dictionary<GameSession, long>(), GuildOf = new Dictionary<GameSession, long>();
	static readonly PacketServer World = new PacketServer(WorldPort, () => new P_HC_CONNECT_OK { connectedChatServerID = 1 }, session => new P_HC_PING());
	static readonly PacketServer Guild = new PacketServer(GuildPort, () => new P_HC_CONNECT_OK { connectedChatServerID = 2 }, session => new P_HC_PING());
	static readonly PacketServer Observer = new PacketServer(ObserverPort, () => new P_OC_CONNECT_OK { connectedObserverServerID = 3 }, session => new P_OC_PING());
	static readonly Dictionary<GameSession, (long Room, long Start)> Watching = new Dictionary<GameSession, (long, long)>();

	internal static void Register()
	{
		Web.On("GetChatServerInfo", request => ServerInfo(request, 1, WorldPort));
		Web.On("GetGuildChatServerInfo", request => ServerInfo(request, 2, GuildPort));
		World.On<P_CH_LOGIN>((s, p) => Login(s, p.accountSeq, p.authdata, new P_HC_LOGIN()));
		World.On<P_CH_JOIN_ROOM>(OnJoinRoom);
		World.On<P_CH_LEAVE_ROOM>((s, p) => { RoomOf.Remove(s); s.Send(new P_HC_LEAVE_ROOM { roomID = p.roomID }); });
		World.On<P_CH_CHAT>((s, p) => ToRoom(World, s, new P_HC_CHAT { chatSize = p.chatData.Length, chatData = p.chatData, guildSeq = p.guildSeq,
			accountSeq = s.AccountSeq, sex = s.Account?.Sex ?? 0, nickName = Wire.Text(s.Account?.Nickname, 61) }));
		World.On<P_CH_USER_MEGAPHONE>((s, p) => { foreach (GameSession to in World.Sessions.Where(RoomOf.ContainsKey)) to.Send(new P_HC_USER_MEGAPHONE { chatSize = p.chatData.Length, chatData = p.chatData }); });
		Guild.On<P_CH_GUILD_LOGIN>((s, p) => { if (Login(s, p.accountSeq, p.authdata, new P_HC_GUILD_LOGIN())) GuildIn(s, p.guildSeq); });
		Guild.On<P_CH_GUILD_JOIN_ROOM>(OnJoinGuildRoom);
		Guild.On<P_CH_LEAVE_ROOM>((s, p) => { RoomOf.Remove(s); s.Send(new P_HC_LEAVE_ROOM { roomID = p.roomID }); });
		Guild.On<P_CH_GUILD_CHAT>((s, p) => ToRoom(Guild, s, new P_HC_GUILD_CHAT { chatSize = p.chatData.Length, chatData = p.chatData,
			accountSeq = s.AccountSeq, sex = s.Account?.Sex ?? 0, nickName = Wire.Text(s.Account?.Nickname, 61) }));
		Web.On("GetObserverServerInfo", request => new JObject { ["result"] = 0, ["chatServerInfo"] = JObject.Parse(ServerInfo(request, 3, ObserverPort))["lstChatServerInfo"]?[0] }.ToString());
		Observer.On<P_CO_LOGIN>((s, p) => Login(s, p.accountSeq, p.authdata, new P_OC_LOGIN()));
		Observer.On<P_CO_JOIN_ROOM>(OnWatch);
		Observer.On<P_CO_INGAME_ROOM_INFO>((s, p) => Replay(s, 0));
		Observer.On<P_CO_INGAME_CONTINUE_DATA>((s, p) => s.Send(new P_OC_CONTINUE_DATA_END()));
		Observer.On<P_CO_INGAME_DATA>((s, p) => Replay(s, p.seq));
		Observer.On<P_CO_LEAVE_ROOM>((s, p) => { Watching.Remove(s); s.Send(new P_OC_LEAVE_ROOM()); });
		Observer.On<P_CO_CHAT>((s, p) => ToWatchers(s, new P_OC_CHAT { chatSize = p.chatData.Length, chatData = p.chatData, accountSeq = s.AccountSeq, sex = s.Account?.Sex ?? 0, nickName = Wire.Text(s.Account?.Nickname, 61) }));
		Observer.On<P_CO_EMOTICON>((s, p) => ToWatchers(s, new P_OC_EMOTICON { emoticon = p.emoticon, accountSeq = s.AccountSeq, sex = s.Account?.Sex ?? 0, nickName = Wire.Text(s.Account?.Nickname, 61) }));
		Observer.On<P_CO_PONG>((s, p) => { });
		Web.On("ObserverRoomJoinCount", request => new JObject { ["result"] = 0,
			["roomJoinCount"] = Observer.Sessions.Count(o => Watching.TryGetValue(o, out var watched) && watched == (request.Long("gameRoomId"), request.Long("gameRoomStartTime"))) }.ToString());
		foreach (PacketServer server in new[] { World, Guild })
		{
			server.On<P_CH_PONG>((s, p) => { });
			server.On<P_CH_USER_INFO_CHANGED>((s, p) => { });
		}
	}

	internal static void Start()
	{
		World.Start();
		Guild.Start();
		Observer.Start();
	}

	internal static void Stop()
	{
		World.Stop();
		Guild.Stop();
		Observer.Stop();
		Watching.Clear();
		RoomOf.Clear();
		GuildOf.Clear();
	}

	/// <summary>
	/// The one chat server of this machine, its rooms for every language, and the caller's token.
	/// </summary>
	static string ServerInfo(WebRequest request, int serverId, int port)
	{
		long seq = request.Long("senderUserKey");
		if (Server.State.Find(seq) == null)
			return new JObject { ["result"] = -1 }.ToString();
		if (!Tokens.TryGetValue(seq, out string token))
			Tokens[seq] = token = Guid.NewGuid().ToString("N");
		var rooms = new JArray(new[] { "kr", "en", "jp", "cs", "ct" }.Select(lang => new JObject { ["startRoomID"] = 1, ["endRoomID"] = Rooms, ["langType"] = lang }));
		var info = new JObject { ["serverID"] = serverId, ["authData"] = token, ["address"] = "127.0.0.1", ["port"] = port, ["lstChannelInfo"] = rooms };
		return new JObject { ["result"] = 0, ["lstChatServerInfo"] = new JArray(info) }.ToString();
	}

	static bool Login(GameSession session, long seq, byte[] authData, PACKET_BASE reply)
	{
		if (!Tokens.TryGetValue(seq, out string token) || Wire.Text(authData) != token || Server.State.Find(seq) == null)
		{
			session.Send(new P_HC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_LOGIN_ERROR });
			return false;
		}
		session.AccountSeq = seq;
		session.Account = Server.State.Find(seq);
		session.Send(reply);
		return true;
	}

	static void OnJoinRoom(GameSession session, P_CH_JOIN_ROOM packet)
	{
		if (session.Account == null || packet.roomID < 1 || packet.roomID > Rooms)
		{
			session.Send(new P_HC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_CHAT_JOIN_ROOM });
			return;
		}
		RoomOf[session] = packet.roomID;
		Server.Log("chat: " + session.Account.Nickname + " joins room " + packet.roomID);
		session.Send(new P_HC_JOIN_ROOM { roomID = packet.roomID });
	}

	/// <summary>
	/// A member signed in to his guild's chat: the guild's other members there are told.
	/// </summary>
	static void GuildIn(GameSession session, long guild)
	{
		GuildOf[session] = guild;
		var notice = new P_HC_GUILD_NOTIFICATION_LOGIN { accountSeq = session.AccountSeq, sex = session.Account.Sex, nickName = Wire.Text(session.Account.Nickname, 61) };
		foreach (GameSession to in Guild.Sessions.Where(o => o != session && GuildOf.TryGetValue(o, out long g) && g == guild))
			to.Send(notice);
	}

	/// <summary>
	/// A guild's room is the guild itself: the one the session logged in with.
	/// </summary>
	static void OnJoinGuildRoom(GameSession session, P_CH_GUILD_JOIN_ROOM packet)
	{
		if (packet.roomID <= 0 || !GuildOf.TryGetValue(session, out long guild) || guild != packet.roomID)
		{
			session.Send(new P_HC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_CHAT_JOIN_ROOM });
			return;
		}
		RoomOf[session] = packet.roomID;
		session.Send(new P_HC_JOIN_ROOM { roomID = packet.roomID });
	}

	/// <summary>
	/// A watcher joins a match the stand-in played (by its room and start time); another room is gone.
	/// </summary>
	static void OnWatch(GameSession session, P_CO_JOIN_ROOM packet)
	{
		object[] played = session.Account == null ? null : Match.Replay(packet.gameRoomID, packet.gameRoomStartTime);
		if (played == null)
		{
			session.Send(new P_OC_LEAVE_ROOM { isBreak = true });
			return;
		}
		Watching[session] = (packet.gameRoomID, packet.gameRoomStartTime);
		session.Send(new P_OC_JOIN_ROOM());
	}

	/// <summary>
	/// The watched match as its first player got it: the room info (its match and start), or the play
	/// recorded after the seq asked for (so far, for a match still playing) and the end of the data.
	/// </summary>
	static void Replay(GameSession session, int after)
	{
		if (!Watching.TryGetValue(session, out var room))
			return;
		foreach (object packet in Match.Replay(room.Room, room.Start))
			if (packet is PACKET_GAME_BASE game)
			{
				if (after > 0 && game.recordingSeq > after)
					session.Send(game);
			}
			else if (after == 0)
				session.Send((PACKET_BASE)packet);
		if (after > 0)
			session.Send(new P_OC_INGAME_DATA_END());
	}

	/// <summary>
	/// A watcher's line or emoticon goes to everyone watching the same match.
	/// </summary>
	static void ToWatchers(GameSession from, PACKET_BASE line)
	{
		if (Watching.TryGetValue(from, out var room))
			foreach (GameSession to in Observer.Sessions.Where(o => Watching.TryGetValue(o, out var watched) && watched == room))
				to.Send(line);
	}

	/// <summary>
	/// A line from a session in a room goes to everyone in that room.
	/// </summary>
	static void ToRoom(PacketServer server, GameSession from, PACKET_BASE line)
	{
		if (!RoomOf.TryGetValue(from, out long room))
			return;
		Server.Log("chat: a line from " + from.Account.Nickname + " to room " + room);
		foreach (GameSession to in server.Sessions.Where(s => RoomOf.TryGetValue(s, out long r) && r == room))
			to.Send(line);
	}
}
