// Plain stand-in for the game's servers: the tournament. Its schedule is the stand-in's tournament row
// (data/Server/tournament.txt: registration, preparation, one period a stage, the result) run in cycles
// from the stand-in's start; its rewards by win count are the rows of data/Server/tournament_reward.txt.
// Entrants take the bracket's seats in the order they applied. A tournament match (auto match of the
// tournament's play type) seats the entrant's opponent of the stage, played by the server; the winner of
// its game goes on. When a stage ends, a lone player of a pair wins by default and a pair that played no
// game goes to the earlier entrant. The champion's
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
		Game.LoggedIn += session => { session.Send(Info(Current())); session.Send(PlayerInfo(Current(), session.Account)); };
		Game.On<P_CG_TOURNAMENT_PLAYER_INFO>((s, p) => s.Send(PlayerInfo(Current(), s.Account)));
		Game.On<P_CG_TOURNAMENT_APPLY>(OnApply);
		Game.On<P_CG_TOURNAMENT_MATCHTABLE_INFO>((s, p) => s.Send(new P_GC_TOURNAMENT_MATCHTABLE_INFO { groupCount = Math.Max(1, (Seats(Current()).Count + 7) / 8), playernumInGroup = 8 }));
		Game.On<P_CG_TOURNAMENT_MATCHTABLE_IN_GROUP>(OnGroup);
		Game.On<P_CG_TOURNAMENT_GET_OPPONENT>(OnOpponent);
		Game.On<P_CG_TOURNAMENT_WINNER>(OnWinner);
		Game.LoggedIn += session => { if (League() != null) session.Send(new P_GC_LEAGUE_TOURNAMENT_INFO { tournamentID = Wire.Text("league_" + League().registStartTime, 32) }); };
		Game.On<P_CG_LEAGUE_TOURNAMENT_PLAYER_INFO>((s, p) => s.Send(LeaguePlayerInfo(s.Account)));
		Game.On<P_CG_LEAGUE_TOURNAMENT_APPLY>(OnLeagueApply);
		Game.On<P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_INFO>((s, p) => s.Send(new P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_INFO { rankLadderGroup = s.Account.LadderGrade, groupCount = 1, playernumInGroup = 16 }));
		Game.On<P_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO>(OnRankLadder);
		Game.On<P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP>(OnLeagueGroup);
		Game.On<P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT>(OnLeagueOpponent);
		Game.On<P_CG_LEAGUE_TOURNAMENT_WINNER>(OnLeagueWinner);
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
	static int[] Reached(Schedule t, List<Account> seats) => Reached(t.Stages, t.StageEnd, seats.Count, (seat, stage) => seats[seat].TournamentWins.Contains(stage));

	static int[] Reached(int stages, long[] stageEnd, int seats, Func<int, int, bool> won = null)
	{
		var reached = Enumerable.Repeat(stages, seats).ToArray();
		long now = Server.Now();
		for (int stage = stages; stage >= 1 && now >= stageEnd[stage - 1]; stage--)
		{
			int block = 1 << (stages - stage + 1);
			for (int start = 0; start < seats; start += block)
			{
				// The seat of the block still in this stage that won its game goes on; else the first: a
				// lone one by default, of a pair the earlier entrant.
				var left = Enumerable.Range(start, Math.Min(block, seats - start)).Where(i => reached[i] == stage).ToList();
				int winner = left.Where(i => won != null && won(i, stage)).DefaultIfEmpty(left.FirstOrDefault(-1)).First();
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
		int[] reached = Reached(t, seats);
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
			session.Account.TournamentWins.Clear();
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
		int[] reached = Reached(t, seats);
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
		(Account opponent, int stage) = OpponentOf(session.Account);
		if (stage < 0)
			return;
		if (opponent == null)
			session.Send(new P_GC_TOURNAMENT_NOTICE_DEFAULT_WIN { state = (int)Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT, stage = stage, haveDefaultWin = true });
		else
			session.Send(new P_GC_TOURNAMENT_GET_OPPONENT { opponentSeq = opponent.Seq });
	}

	/// <summary>
	/// The stage the account is in (-1 when it has no seat) and the other player of its pair there (once
	/// the stage has ended, the one who went on): in the tournament, or with league set in the league
	/// of its ladder grade.
	/// </summary>
	static (Account opponent, int stage) OpponentOf(Account account, bool league = false)
	{
		Schedule t = league ? null : Current();
		LEAGUE_TOURNAMENT_TIME_INFO day = league ? League() : null;
		if (t == null && day == null)
			return (null, -1);
		List<Account> seats = league ? LeagueSeats(day, account.LadderGrade) : Seats(t);
		int stages = league ? day.stageEndTime.Length : t.Stages;
		int seat = seats.IndexOf(account);
		if (seat < 0)
			return (null, -1);
		int[] reached = Reached(stages, league ? day.stageEndTime : t.StageEnd, seats.Count, (i, stage) => Wins(seats[i], league).Contains(stage));
		int stage = reached[seat];
		int half = 1 << (stages - stage);
		int start = seat / (2 * half) * 2 * half + (seat / half % 2 == 0 ? half : 0);
		int opponent = Enumerable.Range(start, Math.Max(0, Math.Min(half, seats.Count - start))).FirstOrDefault(i => reached[i] <= stage, -1);
		return (opponent < 0 ? null : seats[opponent], stage);
	}

	static List<int> Wins(Account account, bool league) => league ? account.LeagueWins : account.TournamentWins;

	static bool IsTournament(int playType) => playType == (int)Define.PLAY_TYPE.PLAY_TYPE_TOURNAMENT_INDIVIDUAL || IsLeague(playType);

	static bool IsLeague(int playType) => playType == (int)Define.PLAY_TYPE.PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL;

	/// <summary>
	/// A tournament or league match's opponent: the entrant's opponent of the stage, as his account plays.
	/// </summary>
	public static (USER_INFO, USER_EQUIP_INFO) Opponent(GameSession session, int playType)
	{
		Account opponent = IsTournament(playType) && session.Account != null ? OpponentOf(session.Account, IsLeague(playType)).opponent : null;
		return opponent == null ? default : (Login.Info(opponent), Login.Equip(opponent));
	}

	/// <summary>
	/// A tournament or league match's end: the winner of the pair's game is marked for the stage.
	/// </summary>
	public static Action<GameSession, bool> End(GameSession session, int playType)
	{
		if (!IsTournament(playType) || session.Account == null)
			return null;
		bool league = IsLeague(playType);
		(Account opponent, int stage) = OpponentOf(session.Account, league);
		return (player, win) =>
		{
			Account winner = win ? player.Account : opponent;
			if (winner != null)
				Wins(winner, league).Add(stage);
			Server.State.Save();
		};
	}

	/// <summary>
	/// The channel grade a tournament, league or siege match is played on (their play types have no
	/// row): the first two-player row.
	/// </summary>
	public static CHANNEL_GRADE_INFO Grade(int playType) => IsTournament(playType) || playType == (int)Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL
		? DataManager.instance._channelGradeInfoMap.Values.FirstOrDefault(g => g.maxuser == 2) : null;

	/// <summary>
	/// The champion; on the first ask of the results, each entrant's rewards for his wins by mail.
	/// </summary>
	static void OnWinner(GameSession session, P_CG_TOURNAMENT_WINNER packet)
	{
		Schedule t = Current();
		List<Account> seats = Seats(t);
		if (Server.Now() < t.ResultBegin || seats.Count == 0)
			return;
		int[] reached = Reached(t, seats);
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

	/// <summary>
	/// Today's league schedule: the first league_tnm_time_info row of this weekday whose registration
	/// to result window holds the clock, its times made absolute from the start of the day.
	/// </summary>
	public static LEAGUE_TOURNAMENT_TIME_INFO League()
	{
		long now = Server.Now(), day = now - now % 86400;
		int weekday = (int)DateTimeOffset.FromUnixTimeSeconds(now).DayOfWeek;
		return Tables.Rows("league_tnm_time_info", r =>
		{
			var row = new LEAGUE_TOURNAMENT_TIME_INFO { userCount = r.ReadInt32(), matchingWaitTime = r.ReadInt32(), startWeek = r.ReadInt32(),
				registStartTime = day + r.ReadInt64(), registEndTime = day + r.ReadInt64(), matchStartTime = day + r.ReadInt64() };
			for (int i = row.stageStartTime.Length - 1; i >= 0; i--)
			{
				row.stageStartTime[i] = day + r.ReadInt64();
				row.stageEndTime[i] = day + r.ReadInt64();
			}
			row.matchEndTime = day + r.ReadInt64();
			row.resultGuideStartTime = day + r.ReadInt64();
			row.resultGuideEndTime = day + r.ReadInt64();
			return row;
		}).FirstOrDefault(row => row.startWeek == weekday && row.registStartTime <= now && now <= row.resultGuideEndTime);
	}

	/// <summary>
	/// The league's entrants of the account's ladder grade, in the order they applied.
	/// </summary>
	static List<Account> LeagueSeats(LEAGUE_TOURNAMENT_TIME_INFO league, int grade) => Server.State.Accounts.Values
		.Where(a => a.LeagueApplied >= league.registStartTime && a.LadderGrade == grade).OrderBy(a => a.LeagueApplied).ThenBy(a => a.Seq).ToList();

	static P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO LeaguePlayerInfo(Account account)
	{
		LEAGUE_TOURNAMENT_TIME_INFO league = League();
		List<Account> seats = league == null ? new List<Account>() : LeagueSeats(league, account.LadderGrade);
		int seat = seats.IndexOf(account);
		if (seat < 0)
			return new P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO { tindex = -1, rankLadderGrade = account.LadderGrade };
		int stages = league.stageStartTime.Length;
		int[] reached = Reached(stages, league.stageEndTime, seats.Count, (i, s) => seats[i].LeagueWins.Contains(s));
		int stage = Math.Max(reached[seat], 1);
		bool lost = Server.Now() >= league.stageEndTime[stage - 1] && reached[seat] > 0;
		return new P_GC_LEAGUE_TOURNAMENT_PLAYER_INFO { tindex = seat, isApplyed = true, group = 1, stage = stage, rankLadderGrade = account.LadderGrade,
			matchResult = (int)(reached[seat] == 0 ? Define.TOURNAMENT_MATCH_RESULT.TMR_WIN : lost ? Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE : Define.TOURNAMENT_MATCH_RESULT.TMR_NONE) };
	}

	/// <summary>
	/// Applying costs the league_tnm_apply_info row of the account's ladder grade, taken from the wallet.
	/// </summary>
	static void OnLeagueApply(GameSession session, P_CG_LEAGUE_TOURNAMENT_APPLY packet)
	{
		Account account = session.Account;
		LEAGUE_TOURNAMENT_TIME_INFO league = League();
		var fee = Tables.Rows("league_tnm_apply_info", r => new { Grade = r.ReadInt32(), Type = r.ReadInt32(), Info = r.ReadInt32(), Value = r.ReadInt64(), Rest = r.ReadBytes(64) })
			.FirstOrDefault(f => f.Grade == account.LadderGrade);
		long now = Server.Now();
		bool ok = league != null && fee != null && now > league.registStartTime && now <= league.registEndTime && account.LeagueApplied < league.registStartTime
			&& Pay(account.Wallet, (Define.ITEM_TYPE)fee.Type, fee.Value);
		if (ok)
		{
			account.LeagueApplied = now;
			account.LeagueWins.Clear();
			Server.State.Save();
		}
		session.Send(new P_GC_LEAGUE_TOURNAMENT_APPLY { result = ok, walletInfo = account.Wallet });
	}

	internal static bool Pay(WALLET_INFO wallet, Define.ITEM_TYPE type, long price)
	{
		switch (type)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH when wallet.cash_value >= price: wallet.cash_value -= price; return true;
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD when wallet.gold_value >= price: wallet.gold_value -= price; return true;
			case Define.ITEM_TYPE.ITEM_TYPE_JOY when wallet.joy_value >= price: wallet.joy_value -= price; return true;
		}
		return false;
	}

	static void OnRankLadder(GameSession session, P_CG_LEAGUE_TOURNAMENT_RANK_LADDER_INFO packet)
	{
		LEAGUE_TOURNAMENT_TIME_INFO league = League();
		var reply = new P_GC_LEAGUE_TOURNAMENT_RANK_LADDER_INFO();
		for (int grade = 0; league != null && grade < reply.rankLadderGroup.Length; grade++)
			reply.rankLadderGroup[grade] = LeagueSeats(league, grade).Count;
		session.Send(reply);
	}

	static void OnLeagueGroup(GameSession session, P_CG_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP packet)
	{
		LEAGUE_TOURNAMENT_TIME_INFO league = League();
		if (league == null)
			return;
		List<Account> seats = LeagueSeats(league, packet.rankLadderGroup);
		int stages = league.stageStartTime.Length;
		int[] reached = Reached(stages, league.stageEndTime, seats.Count, (i, s) => seats[i].LeagueWins.Contains(s));
		var reply = new P_GC_LEAGUE_TOURNAMENT_MATCHTABLE_IN_GROUP { rankLadderGroup = packet.rankLadderGroup, group = 1, beginStage = stages, playernumInGroup = Math.Min(seats.Count, 8) };
		for (int i = 0; i < reply.playernumInGroup; i++)
			reply.players[i] = Player(seats[i], reached[i]);
		session.Send(reply);
	}

	static void OnLeagueOpponent(GameSession session, P_CG_LEAGUE_TOURNAMENT_GET_OPPONENT packet)
	{
		(Account opponent, int stage) = OpponentOf(session.Account, true);
		if (stage < 0)
			return;
		if (opponent == null)
			session.Send(new P_GC_LEAGUE_TOURNAMENT_NOTICE_DEFAULT_WIN { state = (int)Define.TOURNAMENT_STATE.TST_DOING_TOURNAMENT, stage = stage, haveDefaultWin = true });
		else
			session.Send(new P_GC_LEAGUE_TOURNAMENT_GET_OPPONENT { accountSeq = opponent.Seq });
	}

	/// <summary>
	/// The grade's champion; from the result guide on, each entrant of the grade is mailed once the
	/// grade's league_tnm_reward rows of his wins (five a tier, the most wins first).
	/// </summary>
	static void OnLeagueWinner(GameSession session, P_CG_LEAGUE_TOURNAMENT_WINNER packet)
	{
		LEAGUE_TOURNAMENT_TIME_INFO league = League();
		if (league == null || Server.Now() < league.resultGuideStartTime)
			return;
		List<Account> seats = LeagueSeats(league, packet.rankLadderGrade);
		int stages = league.stageEndTime.Length;
		int[] reached = Reached(stages, league.stageEndTime, seats.Count, (i, s) => seats[i].LeagueWins.Contains(s));
		var reply = new P_GC_LEAGUE_TOURNAMENT_WINNER { rankLadderGrade = packet.rankLadderGrade };
		if (seats.Count > 0)
			reply.accountSeq[0] = seats[Array.IndexOf(reached, 0)].Seq;
		var rewards = Tables.Rows("league_tnm_reward_" + packet.rankLadderGrade);
		for (int i = 0; i < seats.Count; i++)
		{
			if (seats[i].LeagueRewarded >= league.registStartTime)
				continue;
			seats[i].LeagueRewarded = league.registStartTime;
			int tier = rewards.Count / 5 - 1 - (stages - reached[i]);
			foreach (var item in rewards.Skip(Math.Max(0, tier) * 5).Take(tier < 0 ? 0 : 5).Where(r => Convert.ToInt32(r["itemType"]) != 0))
				global::Rewards.Mail(seats[i], item["messageIndex"].ToString(), Convert.ToInt32(item["itemType"]), Convert.ToInt32(item["itemInfoID"]), Convert.ToInt64(item["value"]));
		}
		Server.State.Save();
		session.Send(reply);
	}
}
