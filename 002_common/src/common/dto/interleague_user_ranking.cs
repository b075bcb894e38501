/*
 * Data record for one player's row in an interleague ranking. The w2c replies use it both for list
 * entries and for the requester's own row. The first eight properties give one account's league
 * figures, in the same layout as the nation ranking.
 */
using System;
using common.msg;
using common.def.siege;

namespace common.dto
{
	public class interleague_user_ranking
	{
		public System.Int32 rank { get; set; }
		public System.Int32 league_id { get; set; }
		public System.Int32 nation { get; set; }
		public System.Int64 account_seq { get; set; }
		public System.Int32 game_count { get; set; }
		public System.Int32 total_win { get; set; }
		public System.Int32 total_lose { get; set; }
		public System.Single win_rate { get; set; }

		/// <summary>
		/// From here on, the fields describe the player's profile rather than league results. Login
		/// and logout times are doubles, unlike the 64-bit times in interleague_info.
		/// </summary>
		public System.Int64 userkey { get; set; }
		public string nickname { get; set; }
		public System.Int64 exp { get; set; }
		public string picture_url { get; set; }
		public System.Int32 picture_reject_flag { get; set; }
		public System.Double logout_time { get; set; }
		public System.Double login_time { get; set; }
		public System.Int32 mcc { get; set; }
		public string week_rankname { get; set; }
		public System.Int64 week_rankpoint { get; set; }
		public System.Int32 iteminfo_char_ID { get; set; }
		public System.Int32 grade { get; set; }
		public System.Int64 charexp { get; set; }
		public System.Int32 title_ID { get; set; }
		public System.Int64 guildseq { get; set; }
		public string guildname { get; set; }
		public System.Int32 sex { get; set; }
		public System.Int32 detail_info_type { get; set; }
		public System.Int32 friend_search_flag { get; set; }
		public System.Int64 vip_exp { get; set; }
		public System.Int32 lang_type { get; set; }
	}
}
