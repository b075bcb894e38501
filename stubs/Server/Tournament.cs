// Plain stand-in for the game's servers: the tournament. Its schedule is the stand-in's tournament row
// (data/Server/tournament.txt: registration, preparation, one period a stage, the result) run in cycles
// from the stand-in's start; its rewards by win count are the rows of data/Server/tournament_reward.txt.
// Entrants take the bracket's seats in the order they applied. When a stage ends, a lone player of a
// pair wins by default and a pair that played no game goes to the earlier entrant. The champion's
// mails carry the rewards of each entrant's wins when the results are shown.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Tournament
{
	public class Schedule
	{
		public int Id, Players, Stages, MapId;
		public long RegistBegin, RegistEnd, MatchBegin, MatchEnd, ResultBegin, ResultEnd;
		public long[] StageBegin = new long[8], StageEnd = new long[8];
		public int[] Wait = new int[8];
		public string Name, Description, Rule;
	}

	/// <summary>
	/// When the first cycle's registration opened: the stand-in's start.
	/// </summary>
	public static long Anchor;

	internal static void Register()
	{
		Anchor = Server.Now() - 1;
		Game.LoggedIn += session => session.Send(Info(Current()));
		Game.On<P_CG_TOURNAMENT_PLAYER_INFO>((s, p) => s.Send(PlayerInfo(Current(), s.Account)));
		Game.On<P_CG_TOURNAMENT_APPLY>(OnApply);
		Game.On<P_CG_TOURNAMENT_MATCHTABLE_INFO>((s, p) => s.Send(new P_GC_TOURNAMENT_MATCHTABLE_INFO { groupCount = Math.Max(1, (Seats(Current()).Count + 7) / 8), playernumInGroup = 8 }));
		Game.On<P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP>(OnGroup);
		Game.On<P_CG_TOURNAMENT_GET_OPPONENT>(OnOpponent);
		Game.On<P_CG_TOURNAMENT_WINNER>(OnWinner);
	}

	/// <summary>
	/// The schedule of the cycle that the clock is in.
	/// </summary>
	public static Schedule Current()
	{
		var row = Tables.Rows("Server/tournament", r => new { Id = r.ReadInt32(), Players = r.ReadInt32(), Stages = r.ReadInt32(), MapId = r.ReadInt32(),
			Regist = r.ReadInt32(), Prepare = r.ReadInt32(), Stage = r.ReadInt32(), Wait = r.ReadInt32(), Result = r.ReadInt32(),
			Name = Wire.Text(r.ReadBytes(32)), Description = Wire.Text(r.ReadBytes(32)), Rule = Wire.Text(r.ReadBytes(32)) }).FirstOrDefault();
		if (row == null)
			return null;
		long length = row.Regist + row.Prepare + row.Stages * row.Stage + 2L * row.Result;
		long cycle = Math.Max(0, Server.Now() - Anchor) / length;
		var schedule = new Schedule { Id = row.Id + (int)cycle, Players = row.Players, Stages = row.Stages, MapId = row.MapId,
			Name = row.Name, Description = row.Description, Rule = row.Rule };
		schedule.RegistBegin = Anchor + cycle * length;
		schedule.RegistEnd = schedule.RegistBegin + row.Regist;
		schedule.MatchBegin = schedule.RegistEnd + row.Prepare;
		// Index 0 is the final; the first round has the highest index.
		for (int i = row.Stages - 1; i >= 0; i--)
		{
			schedule.StageBegin[i] = schedule.MatchBegin + (row.Stages - 1 - i) * row.Stage;
			schedule.StageEnd[i] = schedule.StageBegin[i] + row.Stage;
			schedule.Wait[i] = row.Wait;
		}
		schedule.MatchEnd = schedule.StageEnd[0];
		schedule.ResultBegin = schedule.MatchEnd + row.Result;
		schedule.ResultEnd = schedule.ResultBegin + row.Result;
		return schedule;
	}

	static P_GC_TOURNAMENT_INFO Info(Schedule t)
	{
		var info = new P_GC_TOURNAMENT_INFO { tournamentID = t.Id, maxPlayerCount = t.Players, maxStageCount = t.Stages, mapID = t.MapId,
			sName = Wire.Text(t.Name, 32), sDescription = Wire.Text(t.Description, 32), sRule = Wire.Text(t.Rule, 32),
			timestampForRegistrationBegin = t.RegistBegin, timestampForRegistrationEnd = t.RegistEnd,
			timestampForDoingMatchBegin = t.MatchBegin, timestampForDoingMatchEnd = t.MatchEnd,
			timestampForShowResultBegin = t.ResultBegin, timestampForShowResultEnd = t.ResultEnd,
			timestampForStageBegin = t.StageBegin, timestampForStageEnd = t.StageEnd, timeForWaiting = t.Wait };
		for (int wins = 0; wins < info.rewards.Length; wins++)
		{
			info.rewards[wins] = new ITEM_BASE[5];
			ITEM_BASE[] items = Rewards(wins);
			for (int i = 0; i < 5; i++)
				info.rewards[wins][i] = i < items.Length ? items[i] : new ITEM_BASE();
		}
		return info;
	}

	static ITEM_BASE[] Rewards(int wins) => Tables.Rows("Server/tournament_reward", r => (wins: r.ReadInt32(), item: new ITEM_BASE { itemType = r.ReadInt32(), itemInfoID = r.ReadInt32(), itemValue = r.ReadInt64() }))
		.Where(r => r.wins == wins).Select(r => r.item).ToArray();

	/// <summary>
	/// The entrants of this cycle in the order they applied: the bracket's seats.
	/// </summary>
	static List<Account> Seats(Schedule t) => Server.State.Accounts.Values.Where(a => a.TournamentId == t.Id).OrderBy(a => a.TournamentApplied).ThenBy(a => a.Seq).ToList();

	/// <summary>
	/// The stage each seat has reached (Stages+1 before the first round, 0 for the champion) after
	/// the stages that have ended.
	/// </summary>
	public static int[] Reached(Schedule t, int seats)
	{
		var reached = Enumerable.Repeat(t.Stages, seats).ToArray();
		long now = Server.Now();
		for (int stage = t.Stages; stage >= 1 && now >= t.StageEnd[stage - 1]; stage--)
		{
			int block = 1 << (t.Stages - stage + 1);
			for (int start = 0; start < seats; start += block)
			{
				// The first seat of the block still in this stage goes on: a lone one by default, of a
				// pair the earlier entrant.
				int winner = Enumerable.Range(start, Math.Min(block, seats - start)).FirstOrDefault(i => reached[i] == stage, -1);
				if (winner >= 0)
					reached[winner] = stage - 1;
			}
		}
		return reached;
	}

	static P_GC_TOURNAMENT_PLAYER_INFO PlayerInfo(Schedule t, Account account)
	{
		List<Account> seats = Seats(t);
		int seat = seats.IndexOf(account);
		if (seat < 0)
			return new P_GC_TOURNAMENT_PLAYER_INFO { tindex = -1 };
		int[] reached = Reached(t, seats.Count);
		int stage = Math.Max(reached[seat], 1);
		bool lost = Server.Now() >= t.StageEnd[stage - 1] && reached[seat] > 0;
		return new P_GC_TOURNAMENT_PLAYER_INFO { tindex = seat, isApplyed = true, group = seat / 8 + 1, stage = stage,
			matchResult = (int)(reached[seat] == 0 ? Define.TOURNAMENT_MATCH_RESULT.TMR_WIN : lost ? Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE : Define.TOURNAMENT_MATCH_RESULT.TMR_NONE) };
	}

	static void OnApply(GameSession session, P_CG_TOURNAMENT_APPLY packet)
	{
		Schedule t = Current();
		long now = Server.Now();
		bool open = t != null && now > t.RegistBegin && now <= t.RegistEnd && session.Account.TournamentId != t.Id && Seats(t).Count < t.Players;
		if (open)
		{
			session.Account.TournamentId = t.Id;
			session.Account.TournamentApplied = now;
			Server.State.Save();
		}
		session.Send(new P_GC_TOURNAMENT_APPLY { result = open });
	}

	public static USER_TOURNAMENT_PLAYER_INFO Player(Account account, int stage) => new USER_TOURNAMENT_PLAYER_INFO
	{
		accountSeq = account.Seq, nickName = Wire.Text(account.Nickname, 61), exp = account.Exp, stage = stage, mcc = account.Mcc,
	};

	static void OnGroup(GameSession session, P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP packet)
	{
		Schedule t = Current();
		List<Account> seats = Seats(t);
		int[] reached = Reached(t, seats.Count);
		int first = (Math.Max(packet.group, 1) - 1) * 8;
		var reply = new P_GC_TOURNAMENT_MATCHTABLE_IN_GROUP { group = Math.Max(packet.group, 1), beginStage = t.Stages, playernumInGroup = Math.Clamp(seats.Count - first, 0, 8) };
		for (int i = 0; i < reply.playernumInGroup; i++)
			reply.players[i] = Player(seats[first + i], reached[first + i]);
		session.Send(reply);
	}

	/// <summary>
	/// The other player of the account's pair in the stage it is in; none gives the default win.
	/// </summary>
	static void OnOpponent(GameSession session, P_CG_TOURNAMENT_GET_OPPONENT packet)
	{
		Schedule t = Current();
		List<Account> seats = Seats(t);
		int seat = seats.IndexOf(session.Account);
		if (seat < 0)
			return;
		int[] reached = Reached(t, seats.Count);
		int stage = reached[seat];
		int half = 1 << (t.Stages - stage);
		int start = seat / (2 * half) * 2 * half + (seat / half % 2 == 0 ? half : 0);
		int opponent = Enumerable.Range(start, Math.Max(0, Math.Min(half, seats.Count - start))).FirstOrDefault(i => reached[i] == stage, -1);
		if (opponent < 0)
			session.Send(new P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN { state = (int)Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT, stage = stage, haveDefaultWin = true });
		else
			session.Send(new P_GC_TOURNAMENT_GET_OPPONENT { opponentSeq = seats[opponent].Seq });
	}

	/// <summary>
	/// The champion; on the first ask of the results, each entrant's rewards for his wins by mail.
	/// </summary>
	static void OnWinner(GameSession session, P_CG_TOURNAMENT_WINNER packet)
	{
		Schedule t = Current();
		List<Account> seats = Seats(t);
		if (Server.Now() < t.ResultBegin || seats.Count == 0)
			return;
		int[] reached = Reached(t, seats.Count);
		Account champion = seats[Array.IndexOf(reached, 0)];
		for (int i = 0; i < seats.Count; i++)
		{
			if (seats[i].TournamentRewarded == t.Id)
				continue;
			seats[i].TournamentRewarded = t.Id;
			foreach (ITEM_BASE item in Rewards(t.Stages - reached[i]))
				seats[i].Mails.Add(new USER_MAIL_INFO { seq = Server.State.NewSeq(), nickName = Wire.Text(t.Name, 61), sendTime = Server.Now(),
					limitTime = Server.Now() + 7 * 86400, itemType = item.itemType, iteminfo_ID = item.itemInfoID, itemValue = item.itemValue });
		}
		Server.State.Save();
		session.Send(new P_GC_TOURNAMENT_WINNER { accountSeq = champion.Seq, mcc = champion.Mcc, nickName = Wire.Text(champion.Nickname, 61),
			equiped_char_ID = champion.Characters.FirstOrDefault(c => c.seq == champion.EquippedCharacter)?.iteminfo_char_ID ?? 0 });
	}
}
