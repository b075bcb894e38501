/*
 * Data record for one nation's row in an interleague ranking: its rank, league, game count, wins,
 * losses, a floating-point win rate and a fluctuation value.
 */
using System;
using common.msg;
using common.def.siege;

namespace common.dto
{
	public class interleague_nation_ranking
	{
		public System.Int32 rank { get; set; }
		public System.Int32 league_id { get; set; }
		public System.Int32 nation { get; set; }
		public System.Int32 game_count { get; set; }
		public System.Int32 total_win { get; set; }
		public System.Int32 total_lose { get; set; }
		public System.Single win_rate { get; set; }
		public System.Int32 fluctuation { get; set; }
	}
}
