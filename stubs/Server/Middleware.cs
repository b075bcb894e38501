// Plain stand-in for the game's middleware servers (port 9300): the interleague and the siege. The
// interleague's season is the stand-in's row (data/Server/interleague.txt) from the stand-in's start;
// an account joins it for a nation on the game socket, and the ranks of nations and of a nation's
// players are counted from the accounts' records (wins, then games). The siege: each office of the
// stand-in's siege rows (data/Server/siege.txt) goes through the siege states at the row's offsets from
// the stand-in's start; its rewards are the rows of data/Server/siege_reward.txt; bids, match entries
// and results come from the guilds' bids, and an account without a guild has none. Replies are the
// client's own reply types as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using common.def.siege;
using common.dto;
using common.msg;
using Newtonsoft.Json;

public static class Middleware
{
	public static long Anchor;

	internal static void Register()
	{
		Anchor = Server.Now() - 1;
		Web.On("middle_interleague_info", r => JsonConvert.SerializeObject(new w2c.rep_interleague_info { info = Season() == null ? new List<interleague_info>() : new List<interleague_info> { Reward(Season()) } }));
		Web.On("middle_interleague_nation_ranking", r => JsonConvert.SerializeObject(NationRanking((int)r.Json["league_id"])));
		Web.On("middle_interleague_user_ranking", r => JsonConvert.SerializeObject(UserRanking((int)r.Json["league_id"], (long)r.Json["account_seq"], (int)r.Json["nation_code"])));
		Game.On<P_CG_INTERLEAGUE_NATION_SELECT>(OnNationSelect);
		Web.On("siege_info", r => JsonConvert.SerializeObject(new sg2c.rep_siege_info { offices = Offices().ToDictionary(o => o.office_id),
			time_table = TimeTable(), my_siege_auction_bid_info = Bids.Where(b => b.user_seq == (long)r.Json["user_seq"]).GroupBy(b => (b.office_id, b.season_id))
				.Select(g => new siege_auction_bid { office_id = g.Key.office_id, season_id = g.Key.season_id, user_seq = g.Last().user_seq, guild_seq = g.Last().guild_seq,
					point = g.Sum(b => b.point), bid_time = g.Last().bid_time, bid_count = g.Count() }).ToList() }));
		Web.On("siege_time_table", r => JsonConvert.SerializeObject(new sg2c.rep_seige_time_table { time_table = TimeTable() }));
		Web.On("siege_get_reward_info", r => JsonConvert.SerializeObject(new sg2c.rep_seige_reward_info { rewards_info = Tables.Rows("Server/siege_reward",
			b => (office: b.ReadInt32(), reward: new siege_reward_info { index = b.ReadInt32(), reward_type = (siege_reward_type)b.ReadInt32(), item_type = b.ReadInt32(),
				item_id = b.ReadInt32(), item_value = b.ReadInt64(), mail_title = Wire.Text(b.ReadBytes(32)) })).Where(x => x.office == (int)r.Json["office_id"]).Select(x => x.reward).ToList() }));
		Web.On("siege_auction_bidding", r => JsonConvert.SerializeObject(Bid((long)r.Json["user_seq"], (long)r.Json["guild_seq"], (int)r.Json["office_id"], (long)r.Json["point"])));
		Web.On("siege_auction_result", r => JsonConvert.SerializeObject(new sg2c.rep_siege_auction_result { auction_result = Auction((int)r.Json["office_id"]) }));
		Web.On("siege_match_entry", r => JsonConvert.SerializeObject(new sg2c.rep_siege_match_entry { office_id = (branch_office_name)(int)r.Json["office_id"],
			season_id = (int)r.Json["season_id"], match_entry = Entry((int)r.Json["office_id"]), match_records = Records.Where(m => (int)m.office_id == (int)r.Json["office_id"]).ToList() }));
		Web.On("siege_result", r => JsonConvert.SerializeObject(new sg2c.rep_siege_result { office_id = (branch_office_name)(int)r.Json["office_id"], season_id = (int)r.Json["season_id"],
			office_data = Offices().FirstOrDefault(o => o.office_id == (branch_office_name)(int)r.Json["office_id"]),
			siege_result = Records.Where(m => (int)m.office_id == (int)r.Json["office_id"]).GroupBy(m => m.user_seq).Select(g => new siege_result { office_id = g.First().office_id,
				season_id = g.First().season_id, user_seq = g.Key, guild_seq = g.First().guild_seq, game_point = SuccessPoint() * g.Sum(m => m.win) }).ToList() }));
		Web.On("siege_office_bid_info", r => JsonConvert.SerializeObject(new sg2c.rep_siege_office_bid_info { office_name = (branch_office_name)(int)r.Json["office_id"],
			season_id = (int)r.Json["season_id"], office_bid_info = OfficeBid((int)r.Json["office_id"], (int)r.Json["season_id"], (long)r.Json["guild_seq"]) }));
		Game.LoggedIn += session =>
		{
			if (session.Account.Interleague != null)
				session.Send(new P_GC_INTERLEAGUE_RECORD_UPDATED { _interleague_data = session.Account.Interleague });
		};
	}

	/// <summary>
	/// The season the clock is in: in progress from the stand-in's start for the row's length, then
	/// counted and ended.
	/// </summary>
	public static interleague_info Season()
	{
		var row = Tables.Rows("Server/interleague", r => new { Id = r.ReadInt32(), Length = r.ReadInt32(), CalcPeriod = r.ReadInt32() }).FirstOrDefault();
		if (row == null)
			return null;
		long end = Anchor + row.Length;
		var state = Server.Now() < end ? InterleagueManager.league_state.in_progress : InterleagueManager.league_state.end;
		return new interleague_info { id = row.Id, state = (int)state, start_time = Anchor, end_time = end, calc_time = end, calc_period = row.CalcPeriod };
	}

	static IEnumerable<Account> Players(int leagueId) => Server.State.Accounts.Values.Where(a => a.Interleague != null && a.Interleague.league_id == leagueId);

	/// <summary>
	/// Wins in percent of games.
	/// </summary>
	static float Rate(int win, int games) => games == 0 ? 0 : 100f * win / games;

	static w2c.rep_interleague_nation_ranking NationRanking(int leagueId)
	{
		var reply = new w2c.rep_interleague_nation_ranking();
		var nations = Players(leagueId).GroupBy(a => a.Interleague.nation)
			.Select(g => new interleague_nation_ranking { league_id = leagueId, nation = g.Key, game_count = g.Sum(a => a.Interleague.game_count),
				total_win = g.Sum(a => a.Interleague.win), total_lose = g.Sum(a => a.Interleague.lose) })
			.OrderByDescending(n => n.total_win).ThenByDescending(n => n.game_count).ToList();
		for (int i = 0; i < nations.Count; i++)
		{
			nations[i].rank = i + 1;
			nations[i].win_rate = Rate(nations[i].total_win, nations[i].game_count);
			reply.nations_ranking.Add(nations[i]);
			reply.top_rankers_by_nation.Add(UserRanking(leagueId, 0, nations[i].nation).users_ranking[0]);
		}
		return reply;
	}

	static w2c.rep_interleague_users_ranking UserRanking(int leagueId, long accountSeq, int nation)
	{
		var reply = new w2c.rep_interleague_users_ranking();
		List<Account> players = Players(leagueId).Where(a => a.Interleague.nation == nation)
			.OrderByDescending(a => a.Interleague.win).ThenByDescending(a => a.Interleague.game_count).ThenBy(a => a.Seq).ToList();
		for (int i = 0; i < players.Count; i++)
		{
			USER_INTER_LEAGUE_DATA data = players[i].Interleague;
			var rank = new interleague_user_ranking { rank = i + 1, league_id = leagueId, nation = nation, account_seq = players[i].Seq, userkey = players[i].Seq,
				nickname = players[i].Nickname, exp = players[i].Exp, mcc = players[i].Mcc, game_count = data.game_count, total_win = data.win,
				total_lose = data.lose, win_rate = Rate(data.win, data.game_count) };
			reply.users_ranking.Add(rank);
			if (players[i].Seq == accountSeq)
				reply.my_ranking = rank;
		}
		return reply;
	}

	/// <summary>
	/// Once a season has ended, each of its players is mailed once the rows of his nation's rank
	/// (inter_wolrd_rank_reward) and of his own rank in the nation (inter_person_rank_reward).
	/// </summary>
	static interleague_info Reward(interleague_info season)
	{
		if (season.state != (int)InterleagueManager.league_state.end)
			return season;
		List<interleague_nation_ranking> nations = NationRanking(season.id).nations_ranking;
		foreach (Account account in Players(season.id).Where(a => a.InterleagueRewarded != season.id).ToList())
		{
			account.InterleagueRewarded = season.id;
			RankRewards(account, "inter_wolrd_rank_reward", nations.First(n => n.nation == account.Interleague.nation).rank);
			RankRewards(account, "inter_person_rank_reward", UserRanking(season.id, account.Seq, account.Interleague.nation).my_ranking.rank);
		}
		Server.State.Save();
		return season;
	}

	/// <summary>
	/// The rows whose rank band holds the rank, else the -1 row, as the client reads them.
	/// </summary>
	static void RankRewards(Account account, string table, int rank)
	{
		var rows = Tables.Rows(table);
		var band = rows.Where(r => Convert.ToInt32(r["minRank"]) <= rank && rank <= Convert.ToInt32(r["maxRank"])).ToList();
		foreach (var row in band.Count > 0 ? band : rows.Where(r => Convert.ToInt32(r["minRank"]) == -1).ToList())
			Rewards.Mail(account, row["messageIndex"].ToString(), Convert.ToInt32(row["itemType"]), Convert.ToInt32(row["itemInfoID"]), Convert.ToInt64(row["value"]));
	}

	/// <summary>
	/// Joins the season in progress for the chosen nation, once.
	/// </summary>
	static void OnNationSelect(GameSession session, P_CG_INTERLEAGUE_NATION_SELECT packet)
	{
		interleague_info season = Season();
		if (season == null || season.state != (int)InterleagueManager.league_state.in_progress || packet.nation <= 0
			|| (session.Account.Interleague != null && session.Account.Interleague.league_id == season.id))
			return;
		session.Account.Interleague = new USER_INTER_LEAGUE_DATA { league_id = season.id, account_seq = session.Account.Seq, nation = packet.nation };
		session.Account.Mcc = packet.nation;
		Server.State.Save();
		session.Send(new P_GC_INTERLEAGUE_NATION_SELECT { _interleague_data = session.Account.Interleague });
	}

	class SiegeRow
	{
		public int Office, Season;
		public int[] Offsets = new int[(int)siege_state.eof];
	}

	static List<SiegeRow> SiegeRows() => Tables.Rows("Server/siege", r =>
	{
		var row = new SiegeRow { Office = r.ReadInt32(), Season = r.ReadInt32() };
		for (int state = (int)siege_state.auction_ready; state <= (int)siege_state.siege_end; state++)
			row.Offsets[state] = r.ReadInt32();
		return row;
	});

	/// <summary>
	/// Each office in the last state whose time has come; once the results are counted, held by the
	/// guild whose members won the most of its siege games.
	/// </summary>
	static IEnumerable<siege_office> Offices() => SiegeRows().Select(row =>
	{
		var state = (siege_state)Enumerable.Range(1, (int)siege_state.siege_end).LastOrDefault(s => Anchor + row.Offsets[s] <= Server.Now());
		return new siege_office { office_id = (branch_office_name)row.Office, season_id = row.Season, state = state,
			guild_seq = state < siege_state.siege_calc_result ? 0 : Records.Where(m => (int)m.office_id == row.Office && m.win > 0).GroupBy(m => m.guild_seq)
				.OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault() };
	});

	static Dictionary<branch_office_name, Dictionary<siege_state, DateTimeOffset>> TimeTable() => SiegeRows().ToDictionary(row => (branch_office_name)row.Office,
		row => Enumerable.Range(1, (int)siege_state.siege_end).ToDictionary(s => (siege_state)s, s => DateTimeOffset.FromUnixTimeSeconds(Anchor + row.Offsets[s])));

	// The bids of this run and the siege games' records, kept in memory.
	static readonly List<siege_auction_bid> Bids = new List<siege_auction_bid>();
	static readonly List<match_record> Records = new List<match_record>();

	/// <summary>
	/// A bid of the account's own guild while the office's auction is open, within the siege_bid
	/// row's bounds, paid from the wallet in the row's item; the charged wallet goes to the bidder's
	/// game session, the packet the client reads for a wallet change.
	/// </summary>
	static sg2c.rep_siege_auction_bidding Bid(long user, long guild, int office, long point)
	{
		var reply = new sg2c.rep_siege_auction_bidding();
		var rule = Tables.Rows("siege_bid").FirstOrDefault();
		Account account = Server.State.Find(user);
		siege_office data = Offices().FirstOrDefault(o => (int)o.office_id == office);
		if (data == null || data.state != siege_state.auction_ingress)
			reply.result = common.msg.result.code.siege_auction_not_time_to_bid;
		else if (guild <= 0 || Guild.Of(user)?.Seq != guild)
			reply.result = common.msg.result.code.siege_auction_not_a_guild_member;
		else if (rule == null || point < Convert.ToInt64(rule["bidMin"]) || point > Convert.ToInt64(rule["bidMax"]))
			reply.result = common.msg.result.code.siege_auction_bid_amount_is_invalid;
		else if (!Tournament.Pay(account.Wallet, (Define.ITEM_TYPE)Convert.ToInt32(rule["bidItemType"]), point))
			reply.result = common.msg.result.code.siege_auction_not_enough_bid_point;
		else
		{
			reply.bidding_result = new siege_auction_bid { office_id = (branch_office_name)office, season_id = data.season_id, user_seq = user, guild_seq = guild, point = point,
				bid_time = DateTime.UtcNow, bid_count = Bids.Count(b => b.guild_seq == guild && (int)b.office_id == office) + 1 };
			Bids.Add(reply.bidding_result);
			Server.State.Save();
			Game.SessionOf(user)?.Send(new P_GC_UPDATE_WALLET_INFO { walletInfo = account.Wallet });
		}
		return reply;
	}

	/// <summary>
	/// The guild's bids' total on the office in the season, beside all guilds' total and how many guilds bid.
	/// </summary>
	static siege_auction_office_guild_bid OfficeBid(int office, int season, long guild)
	{
		var bids = Bids.Where(b => (int)b.office_id == office && b.season_id == season).ToList();
		return new siege_auction_office_guild_bid { guild_point = bids.Where(b => b.guild_seq == guild).Sum(b => b.point), total_point = bids.Sum(b => b.point),
			guild_cnt = bids.Select(b => b.guild_seq).Distinct().Count() };
	}

	/// <summary>
	/// The office's bidding guilds ranked by their bids' total.
	/// </summary>
	static List<siege_auction_result> Auction(int office) => Bids.Where(b => (int)b.office_id == office).GroupBy(b => b.guild_seq)
		.OrderByDescending(g => g.Sum(b => b.point)).Select((g, i) => new siege_auction_result { office_id = (branch_office_name)office, season_id = g.First().season_id,
			guild_seq = g.Key, total_bid_count = g.Count(), total_bid_point = g.Sum(b => b.point), rank = i + 1 }).ToList();

	/// <summary>
	/// The match entries: the members of the auction's winning guild.
	/// </summary>
	static List<match_user> Entry(int office)
	{
		siege_auction_result winner = Auction(office).FirstOrDefault();
		GuildRecord guild = winner == null ? null : Server.State.Guilds.GetValueOrDefault(winner.guild_seq);
		return guild == null ? new List<match_user>() : guild.Members.Select(m => new match_user { office_id = (branch_office_name)office, season_id = winner.season_id,
			guild_seq = guild.Seq, user_seq = m.Seq }).ToList();
	}

	static int SuccessPoint() => Tables.Rows("siege_matching").Select(r => Convert.ToInt32(r["successPoint"])).FirstOrDefault();

	/// <summary>
	/// A siege match's end: the player's game is recorded for the office, won or lost.
	/// </summary>
	public static Action<GameSession, bool> SiegeEnd(GameSession session, P_CG_AUTO_MATCH packet)
	{
		if (packet.playType != (int)Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL)
			return null;
		DateTime start = DateTime.UtcNow;
		return (player, win) => Records.Add(new match_record { match_key = Records.Count + 1, office_id = (branch_office_name)packet.siege_office_id, season_id = packet.siege_season_id,
			user_seq = player.Account.Seq, guild_seq = Guild.Of(player.Account.Seq)?.Seq ?? 0, match_start_time = start, match_end_time = DateTime.UtcNow, win = win ? 1 : 0 });
	}
}
