/*
 * Management request carrying a key and a flag that chooses between normal and turbo ranking
 * resolution.
 */
using common.def;
using common.def.siege;
using common.dto;

namespace common.msg
{
	public static class manage
	{
		public class req_change_interleague_ranking_resolution
		{
			public string key { get; set; }
			public bool normal_or_turbo { get; set; }
		}
	}
}
