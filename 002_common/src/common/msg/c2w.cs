/*
 * Interleague requests from the client: league info with no parameters, a user ranking filtered by
 * account, league and nation, and a nation ranking for one league.
 */
using System;
using common.msg;
using common.def;
using common.dto;

namespace common.msg
{
	public static class c2w
	{
#region interleague
		[MWRequst]
		public class req_interleague_info
		{
		}

		[MWRequst]
		public class req_interleage_users_ranking
		{
			public System.Int64 account_seq { get; set; }
			public System.Int32 league_id { get; set; }
			public common.def.nation_code nation_code { get; set; }
		}

		[MWRequst]
		public class req_interleague_nation_ranking
		{
			public System.Int32 league_id { get; set; }
		}
#endregion
	}
}
