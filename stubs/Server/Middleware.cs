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
	static long anchor;

	internal static void Register()
	{
		anchor = Server.Now() - 1;
		Web.On("middle_interleague_info", r => JsonConvert.SerializeObject(new w2c.rep_interleague_info { info = Season() == null ? new List<interleague_info>() : new List<interleague_info> { Season() } }));
		Web.On("middle_interleague_nation_ranking", r => JsonConvert.SerializeObject(NationRanking((int)r.Json["league_id"])));
		Web.On("middle_interleague_user_ranking", r => JsonConvert.SerializeObject(UserRanking((int)r.Json["league_id"], (long)r.Json["account_seq"], (int)r.Json["nation_code"])));
		Game.On<P_CG_INTERLEAGUE_NATION_SELECT>(OnNationSelect);
		Web.On("siege_info", r => JsonConvert.SerializeObject(new sg2c.rep_siege_info { offices = Offices().ToDictionary(o => o.office_id),
			time_table = TimeTable(), my_siege_auction_bid_info = new List<siege_auction_bid>() }));
		Web.On("siege_time_table", r => JsonConvert.SerializeObject(new sg2c.rep_seige_time_table { time_table = TimeTable() }));
		Web.On("siege_get_reward_info", r => JsonConvert.SerializeObject(new sg2c.rep_seige_reward_info { rewards_info = Tables.Rows("Server/siege_reward",
			b => (office: b.ReadInt32(), reward: new siege_reward_info { index = b.ReadInt32(), reward_type = (siege_reward_type)b.ReadInt32(), item_type = b.ReadInt32(),
				item_id = b.ReadInt32(), item_value = b.ReadInt64(), mail_title = Wire.Text(b.ReadBytes(32)) })).Where(x => x.office == (int)r.Json["office_id"]).Select(x => x.reward).ToList() }));
		Web.On("siege_auction_result", r => JsonConvert.SerializeObject(new sg2c.rep_siege_auction_result { auction_result = new List<siege_auction_result>() }));
		Web.On("siege_match_entry", r => JsonConvert.SerializeObject(new sg2c.rep_siege_match_entry { office_id = (branch_office_name)(int)r.Json["office_id"],
			season_id = (int)r.Json["season_id"], match_entry = new List<match_user>(), match_records = new List<match_record>() }));
		Web.On("siege_result", r => JsonConvert.SerializeObject(new sg2c.rep_siege_result { office_id = (branch_office_name)(int)r.Json["office_id"], season_id = (int)r.Json["season_id"],
			office_data = Offices().FirstOrDefault(o => o.office_id == (branch_office_name)(int)r.Json["office_id"]), siege_result = new List<siege_result>() }));
		Web.On("siege_office_bid_info", r => JsonConvert.SerializeObject(new sg2c.rep_siege_office_bid_info { office_name = (branch_office_name)(int)r.Json["office_id"],
			season_id = (int)r.Json["season_id"], office_bid_info = new siege_auction_office_guild_bid() }));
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
		long end = anchor + row.Length;
		var state = Server.Now() < end ? InterleagueManager.league_state.in_progress : InterleagueManager.league_state.end;
		return new interleague_info { id = row.Id, state = (int)state, start_time = anchor, end_time = end, calc_time = end, calc_period = row.CalcPeriod };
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
	/// Each office in the last state whose time has come.
	/// </summary>
	static IEnumerable<siege_office> Offices() => SiegeRows().Select(row => new siege_office
	{
		office_id = (branch_office_name)row.Office, season_id = row.Season,
		state = (siege_state)Enumerable.Range(1, (int)siege_state.siege_end).LastOrDefault(s => anchor + row.Offsets[s] <= Server.Now()),
	});

	static Dictionary<branch_office_name, Dictionary<siege_state, DateTimeOffset>> TimeTable() => SiegeRows().ToDictionary(row => (branch_office_name)row.Office,
		row => Enumerable.Range(1, (int)siege_state.siege_end).ToDictionary(s => (siege_state)s, s => DateTimeOffset.FromUnixTimeSeconds(anchor + row.Offsets[s])));
}
