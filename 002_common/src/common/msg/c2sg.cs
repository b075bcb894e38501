/*
 * Request messages a client sends for siege features, each marked with MWRequst and holding only
 * the keys that request needs. Each has a matching reply in sg2c: office state with schedule and
 * own bids, an office's bid totals, the office list, the time table, rewards, bidding, auction
 * results, match entries, siege results, daily reward check and claim, and guild history.
 * Identifiers are plain longs for users and guilds, and branch_office_name for offices.
 */
using common.def.siege;
using common.msg;
using common.dto;

namespace common.msg
{
	public static class c2sg
	{
#region req_siege_info
		[MWRequst]
		public sealed class req_siege_info
		{
			public req_siege_info()
			{
			}
			public long user_seq { get; set; }
			public long guild_seq { get; set; }
		}
#endregion
#region req_siege_office_bid_info
		[MWRequst]
		public sealed class req_siege_office_bid_info
		{
			public req_siege_office_bid_info()
			{
			}

			/// <summary>
			/// Office and season pick one auction; guild_seq chooses whose totals come back in
			/// rep_siege_office_bid_info.
			/// </summary>
			public common.def.siege.branch_office_name office_id { get; set; }
			public int season_id { get; set; }
			public long user_seq { get; set; }
			public long guild_seq { get; set; }
		}
#endregion
#region req_siege_offices
		/// <summary>
		/// Has no fields, so it asks for the office list with no filter.
		/// </summary>
		[MWRequst]
		public sealed class req_siege_offices
		{
			public req_siege_offices()
			{
			}
		}
#endregion

#region req_siege_time_table
		[MWRequst]
		public sealed class req_siege_time_table
		{
			public req_siege_time_table()
			{
			}
		}
#endregion

#region req_siege_reward_info
		[MWRequst]
		public sealed class req_siege_reward_info
		{
			public req_siege_reward_info()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; }
		}
#endregion
#region req_siege_auction_bidding
		[MWRequst]
		public sealed class req_siege_auction_bidding
		{
			public req_siege_auction_bidding()
			{
			}

			public long user_seq { get; set; }
			public long guild_seq { get; set; }
			public common.def.siege.branch_office_name office_id { get; set; } // 지사명
			/// <summary>
			/// The amount of bid points to place on the office; unlike the other office requests,
			/// no season_id is sent.
			/// </summary>
			public long point { get; set; }
		}
#endregion
#region req_siege_auction_result
		/// <summary>
		/// 경매 결과를 요청한다.
		/// </summary>
		[MWRequst]
		public sealed class req_siege_auction_result
		{
			public req_siege_auction_result()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; } // 지사명
			public int season_id { get; set; } // 시즌 id
		}
#endregion
#region req_siege_match_entry
		/// <summary>
		/// 대진표를 요청한다.
		/// </summary>
		[MWRequst]
		public sealed class req_siege_match_entry
		{
			public req_siege_match_entry()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; } // 지사명
			public int season_id { get; set; } // 시즌 id
		}
#endregion
#region req_siege_result
		[MWRequst]
		public sealed class req_siege_result
		{
			public req_siege_result()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; } // 지사명
			public int season_id { get; set; } // 시즌 id
		}
#endregion
#region req_siege_check_daily_reward
		[MWRequst]
		public sealed class req_siege_check_daily_reward
		{
			public req_siege_check_daily_reward()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; } // 공성섭ID
			public int season_id { get; set; } // 시즌
			public long guild_seq { get; set; } // 일일 보상 체크 길드
			public long user_seq { get; set; } // 일일 보상 체크 유저 번호
		}
#endregion
#region req_siege_get_daily_reward
		/// <summary>
		/// Carries the same four keys as the daily reward check; the check reply returns a time
		/// limit, while this one's reply holds only the result code.
		/// </summary>
		[MWRequst]
		public sealed class req_siege_get_daily_reward
		{
			public req_siege_get_daily_reward()
			{
			}

			public common.def.siege.branch_office_name office_id { get; set; } // 공성섭ID
			public int season_id { get; set; } // 시즌
			public long guild_seq { get; set; } // 일일 보상 체크 길드
			public long user_seq { get; set; } // 일일 보상 체크 유저 번호
		}
#endregion
	
#region req__siege_get_guild_history
		/// <summary>
		/// Keyed by guild alone, with no office or season filter.
		/// </summary>
		[MWRequst]
		public sealed class req_siege_get_guild_history
		{
			public req_siege_get_guild_history()
			{
			}

			public long guild_seq { get; set; }
		}
#endregion
	}
}
