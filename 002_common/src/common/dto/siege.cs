using System;
using common.msg;
using common.def.siege;

namespace common.dto
{
#region form_online_siege_offices
	/// <summary>
	/// The current holder of one branch office for a season, and the siege state of that office.
	/// </summary>
	public class siege_office
	{
		public siege_office()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; } // 지사 id
		public long guild_seq { get; set; } // 지사장
		public int season_id { get; set; } // season_id
		public common.def.siege.siege_state state { get; set; } // 공성 상태
	}

#endregion
#region form_online_siege_schedule
	public class siege_schedule
	{
		/// <summary>
		/// Every time string starts empty rather than null and office_id starts at na, so an
		/// unfilled schedule prints blanks.
		/// </summary>
		public siege_schedule()
		{
			office_id = common.def.siege.branch_office_name.na;
			auction_ready = System.String.Empty;
			auction_ingress = System.String.Empty;
			auction_egress = System.String.Empty;
			auction_result_open = System.String.Empty;
			siege_make_match_table = System.String.Empty;
			siege_ready = System.String.Empty;
			siege_ingress = System.String.Empty;
			siege_egress = System.String.Empty;
			siege_calc_result = System.String.Empty;
			siege_end = System.String.Empty;
		}

		public common.def.siege.branch_office_name office_id {	get; set; } // 지사 id
		/// <summary>
		/// The times are declared in the order of the cycle: auction phases, match table creation,
		/// then siege phases.
		/// </summary>
		public System.String auction_ready {	get; set; } // 경매 준비 시간
		public System.String auction_ingress {	get; set; } // 경매 입장 시간
		public System.String auction_egress {	get; set; } // 경매 퇴장 시간
		public System.String auction_result_open {	get; set; } // 경매결과 발표시간
		public System.String siege_make_match_table {	get; set; } // 대진표 생성 시간
		public System.String siege_ready {	get; set; } // 행성공성 준비시간
		public System.String siege_ingress {	get; set; } // 행성공성 입장시간
		public System.String siege_egress {	get; set; } // 행성공성 퇴장시간
		public System.String siege_calc_result {	get; set; } // 행성공성 결과계산시간
		public System.String siege_end {	get; set; } // 행성공성 종료시간

		/// <summary>
		/// This is lowercase and separate from object.ToString, so formatting the object itself
		/// does not call it.
		/// </summary>
		public string to_string()
		{
			return string.Format("office_id[{0}]auction_ready[{1}]auction_ingress[{2}]auction_egress[{3}]auction_result_open[{4}]siege_make_match_table[{5}]siege_ready[{6}]siege_ingress[{7}]siege_egress[{8}]siege_calc_result[{9}]siege_end[{10}]"

			                     , office_id
			                     , auction_ready
			                     , auction_ingress
			                     , auction_egress
			                     , auction_result_open
			                     , siege_make_match_table
			                     , siege_ready
			                     , siege_ingress
			                     , siege_egress
			                     , siege_calc_result
			                     , siege_end
			                     );
		}
	}

#endregion
#region form_online_siege_auction
	/// <summary>
	/// The auction for one office in one season, where a season lasts one week, and the guild that
	/// won it.
	/// </summary>
	public class siege_auction
	{
		public siege_auction()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; } // 지사명
		public int season_id { get; set; } // 시즌 id.(주 1회)
		public System.DateTime start_time { get; set; } // 시작.
		public System.DateTime end_time { get; set; } // 종료.
		public long winner_guild_seq { get; set; } // 낙찰 받은 길드.
	}

#endregion
#region form_online_siege_auction_bid
	/// <summary>
	/// One user's bid for their guild on an office; point is the amount bid and bid_count is the
	/// number of bids.
	/// </summary>
	public class siege_auction_bid
	{
		public siege_auction_bid()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; }// 지사명
		public int season_id { get; set; }// 시즌 id
		public long user_seq { get; set; }// 유저 seq
		public long guild_seq { get; set; }// 길드 seq
		public long point { get; set; }// 거 포인트
		public System.DateTime bid_time { get; set; }// 거 시간
		public int bid_count { get; set; }// 거 건수
	}

	/// <summary>
	/// The guild's share of an office auction, for example a guild_point of 300 against a
	/// total_point of 1200 across 4 guilds is a quarter.
	/// </summary>
	public class siege_auction_office_guild_bid
	{
		public siege_auction_office_guild_bid()
		{
		}

		public long guild_point { get; set; }// 우리 길드 거 포인트
		public long total_point { get; set; }// 전체 거 포인트
		public int guild_cnt { get; set; }// 거 참여 길드.
	}
#endregion
#region form_online_siege_auction_result
	/// <summary>
	/// One guild's total in an office auction and its rank among the bidding guilds.
	/// </summary>
	public class siege_auction_result
	{
		public siege_auction_result()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; }// 지사명
		public int season_id { get; set; }// 시즌 id
		public long guild_seq { get; set; }// 길드 seq
		public int total_bid_count { get; set; }// 총 낙찰 건수.
		public long total_bid_point { get; set; }// 총 낙찰 포인트.
		public int rank { get; set; }// 순위.

		/// <summary>
		/// Without override this hides object.ToString, so it runs only when called through a
		/// siege_auction_result reference.
		/// </summary>
		public string ToString()
		{
			return string.Format("office_id[{0}] season_id[{1}] guild_seq[{2}] total_bid_count[{3}] total_bid_point[{4}] rank[{5}]",
			                     office_id, season_id, guild_seq, total_bid_count, total_bid_point, rank);
		}
	}

#endregion
#region form_online_match_user
	/// <summary>
	/// One user entered in an office's match table, with game points and the bid points earned.
	/// </summary>
	public class match_user
	{
		public match_user()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; } // 지사 id
		public int season_id { get; set; } // 시즌 id
		public long guild_seq { get; set; } // 지사 seq
		public long user_seq { get; set; } // 유저 seq
		public long game_point { get; set; } // 게임 포인트
		public long reward_bid_point { get; set; } // 거 획득 포인트
	}
#endregion
#region form_online_match_record
	/// <summary>
	/// One user's game in a room; the match times are DateTime values, while game_start_time is a
	/// long.
	/// </summary>
	public class match_record
	{
		public match_record()
		{
		}

		public long match_key { get; set; } // 게임 key
		public common.def.siege.branch_office_name office_id { get; set; } // 지사 id
		public int season_id { get; set; } // 시즌 id
		public long user_seq { get; set; } // 유저 seq
		public long guild_seq { get; set; } // 지사 seq
		public int room_id { get; set; } // 방 id
		public System.DateTime match_start_time { get; set; }// 방 그제정 시작
		public System.DateTime match_end_time { get; set; }// 방 끝 시간
		public int win { get; set; } // 승리
		public long point { get; set; } // 점수
		public int server_id { get; set; } // 방 갱신 id
		public long game_start_time { get; set; }// 게임 시작 시간
	}
#endregion
#region form_online_siege_result
	/// <summary>
	/// Game points earned by one user of a guild in the siege of an office.
	/// </summary>
	public class siege_result
	{
		public siege_result()
		{
		}

		public common.def.siege.branch_office_name office_id { get; set; } // 지사 id
		public int season_id { get; set; } // 시즌 id
		public long user_seq { get; set; } // 유저 seq
		public long guild_seq { get; set; } // 길드 seq
		public long game_point { get; set; } // 게임 포인트 
	}
#endregion
#region form_online_user_reward
	/// <summary>
	/// One reward line; the item is described by type, id and value, along with the mail title and
	/// text.
	/// </summary>
	public class siege_reward_info
	{
		public siege_reward_info()
		{
		}

		public int index { get; set; }
		public common.def.siege.siege_reward_type reward_type { get; set; }
		public int item_type { get; set; }
		public int item_id { get; set; }
		public long item_value { get; set; }
		public string mail_title { get; set; }
		public string mail_contens { get; set; }
	}
#endregion

#region online_siege_guild_history
	/// <summary>
	/// Past siege of a guild; office_id is a long here, while the other siege types use
	/// branch_office_name.
	/// </summary>
	public class siege_guild_history
	{
		public siege_guild_history()
		{
		}

		public long office_id { get; set; }
		public int season_id { get; set; }
		public System.DateTime start_time { get; set; }
		public System.DateTime end_time { get; set; }
		public long defense_seq { get; set; }
		public long offense_seq { get; set; }
		public long winner_seq { get; set; }
		public long bid_point { get; set; }
		public long game_point { get; set; }
	}
#endregion
}
