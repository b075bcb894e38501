/*
 * Interleague replies to the c2w requests. The ranking replies create their lists and my_ranking
 * at construction, so these start empty rather than null, while the info list starts null. None
 * derives from rep_base, so none carries a result code.
 */
using System.Collections.Generic;
using common.msg.result;
using common.dto;
using common.def.siege;
using common.def;

namespace common.msg
{
	public static class w2c
	{
#region interleague
		public class rep_interleague_info
		{
			public List<common.dto.interleague_info> info { get; set; }
		}

		public class rep_interleague_users_ranking
		{
			public List<common.dto.interleague_user_ranking> users_ranking = new List<common.dto.interleague_user_ranking>();
			/// <summary>
			/// Starts as a record with zero numbers and null strings until the sender fills it in.
			/// </summary>
			public common.dto.interleague_user_ranking my_ranking = new common.dto.interleague_user_ranking();
		}

		public class rep_interleague_nation_ranking
		{
			public List<common.dto.interleague_nation_ranking> nations_ranking = new List<common.dto.interleague_nation_ranking>();
			public List<common.dto.interleague_user_ranking> top_rankers_by_nation = new List<common.dto.interleague_user_ranking>();
		}
#endregion
	}
}
