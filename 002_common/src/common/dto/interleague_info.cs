/*
 * Plain data record for one interleague entry: an id, a state, three 64-bit time values and a
 * calculation period.
 */
using System;

namespace common.dto
{
	public class interleague_info
	{
		public System.Int32 id { get; set; }
		public System.Int32 state { get; set; }
		public System.Int64 start_time { get; set; }
		public System.Int64 end_time { get; set; }
		public System.Int64 calc_time { get; set; }
		public System.Int32 calc_period { get; set; }
	}
}
