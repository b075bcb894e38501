/*
 * Reply messages for the siege requests in c2sg. Each derives from rep_base, whose constructor
 * presets result to code.ok, so a reply reads as success unless the sender overwrites it. The
 * constructors leave every collection and object property null, so a reply whose data was never
 * filled in holds nulls rather than empty lists or dictionaries.
 */
using System;
using System.Collections.Generic;
using common.msg.result;
using common.dto;
using common.def.siege;
using common.def;

namespace common.msg
{
	public static class sg2c
	{
		public class rep_base
		{
			public rep_base()
			{
				// Because ok is the default, error paths have to set result explicitly.
				result = code.ok;
			}

			/// <summary>
			/// A public field rather than a property, unlike the reply data in the derived classes.
			/// </summary>
			public common.msg.result.code result;
		}
#region rep_siege
		public sealed class rep_siege_info : rep_base
		{
			public rep_siege_info()
			{
			}

			public System.Collections.Generic.Dictionary<common.def.siege.branch_office_name, common.dto.siege_office> offices { get; set; }
			/// <summary>
			/// Maps each office to one timestamp per siege state; DateTimeOffset keeps the offset
			/// along with the time.
			/// </summary>
			public System.Collections.Generic.Dictionary<common.def.siege.branch_office_name, System.Collections.Generic.Dictionary<common.def.siege.siege_state, System.DateTimeOffset>> time_table { get; set; }
			public System.Collections.Generic.List<common.dto.siege_auction_bid> my_siege_auction_bid_info { get; set; }
		}
#endregion
#region rep_seige_office_bid_info
		public sealed class rep_siege_office_bid_info : rep_base
		{
			public rep_siege_office_bid_info()
			{
			}

			/// <summary>
			/// Named office_name where the other replies use office_id. The totals in
			/// office_bid_info set this guild's points against the points and guild count of all
			/// bidders.
			/// </summary>
			public common.def.siege.branch_office_name office_name { get; set; }
			public int season_id { get; set; }
			public long guild_seq { get; set; }
			public common.dto.siege_auction_office_guild_bid office_bid_info { get; set; }
		}
#endregion
#region req_siege_offices
		public sealed class rep_siege_offices : rep_base
		{
			public rep_siege_offices()
			{
			}

			public System.Collections.Generic.List<common.dto.siege_office> offices { get; set; }
		}
#endregion
#region req_siege_time_table
		/// <summary>
		/// Has the same time_table shape as rep_siege_info, but comes without the office and bid
		/// data.
		/// </summary>
		public sealed class rep_seige_time_table : rep_base
		{
			public rep_seige_time_table()
			{
			}

			public System.Collections.Generic.Dictionary<common.def.siege.branch_office_name, System.Collections.Generic.Dictionary<common.def.siege.siege_state, System.DateTimeOffset>> time_table { get; set; }
		}
#endregion
#region rep_seige_reward_info
		public sealed class rep_seige_reward_info : rep_base
		{
			public rep_seige_reward_info()
			{
			}

			public System.Collections.Generic.List<common.dto.siege_reward_info> rewards_info { get; set; }
		}
#endregion
#region rep_siege_auction_bidding_info
		public sealed class rep_siege_auction_bidding : rep_base
		{
			public rep_siege_auction_bidding()
			{
			}

			/// <summary>
			/// Returns a full siege_auction_bid record, including the point, bid time and bid
			/// count.
			/// </summary>
			public common.dto.siege_auction_bid bidding_result { get; set; }
		}
#endregion
#region rep_siege_auction_result
		public sealed class rep_siege_auction_result : rep_base
		{
			public rep_siege_auction_result()
			{
			}

			/// <summary>
			/// One entry per guild, each with its rank, total bid count and total bid points.
			/// </summary>
			public System.Collections.Generic.List<common.dto.siege_auction_result> auction_result { get; set; }
		}
#endregion
#region rep_siege_result
		public sealed class rep_siege_match_entry : rep_base
		{
			public rep_siege_match_entry()
			{
			}

			// 지사 id.
			public common.def.siege.branch_office_name office_id { get; set; }
			// 지즌 id.
			public int season_id { get; set; }
			// user record.
			public System.Collections.Generic.List<common.dto.match_user> match_entry { get; set; }
			// 매치정보.
			public System.Collections.Generic.List<common.dto.match_record> match_records { get; set; }
		}
#endregion
#region rep_siege_result
		public sealed class rep_siege_result : rep_base
		{
			public rep_siege_result()
			{
			}

			// 지사.
			public common.def.siege.branch_office_name office_id { get; set; }
			// 시즌.
			public int season_id { get; set; }
			// 공성 정보.
			public common.dto.siege_office office_data { get; set; }
			// 유저 결과.
			public System.Collections.Generic.List<common.dto.siege_result> siege_result { get; set; }
		}
#endregion
#region rep_siege_check_daily_reward
		public sealed class rep_siege_check_daily_reward : rep_base
		{
			public rep_siege_check_daily_reward()
			{
			}

			/// <summary>
			/// A DateTime, unlike the DateTimeOffset values in the time tables, so no offset
			/// travels with it.
			/// </summary>
			public System.DateTime timeLimit { get; set; }
		}
#endregion
#region rep_siege_get_daily_reward
		/// <summary>
		/// Has no payload: the inherited result alone reports whether the claim worked.
		/// </summary>
		public sealed class rep_siege_get_daily_reward : rep_base
		{
			public rep_siege_get_daily_reward()
			{
			}
		}
#endregion
#region rep_siege_get_guild_history
		public sealed class rep_siege_get_guild_history : rep_base
		{
			public rep_siege_get_guild_history()
			{
			}

			/// <summary>
			/// In these rows office_id is a long, whereas the other siege types use
			/// branch_office_name.
			/// </summary>
			public System.Collections.Generic.List<common.dto.siege_guild_history> guild_history {get; set;}
		}
#endregion
	}
}
