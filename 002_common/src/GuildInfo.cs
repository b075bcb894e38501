using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using GodLib;

/// <summary>
/// One guild as the guild server sends it (own guild, recommendations, search results, rankings).
/// </summary>
public class GuildInfo
{
	public long guild_seq;
	public string guildname;
	public long account_seq;
	public string nickname;
	public int mcc;
	public int level;
	public long guild_exp;
	public long shop_exp;
	public int user_count_cur;
	public int user_count_max;
	public string notice;
	public string about;
	public bool join_flag;
	public int rank;
	public long week_rankpoint;
	public string week_rankname;
	public int prevweek_rank;
	public long prevweek_rankpoint;
	public long op_rankname;
	public long op_rankpoint;
	public int equip_skin_id;
	public List<int> skin_id_list = new List<int>();
	public long guild_skin_reset_time;
	public long inviteeventSeq;

	public void ParseJson( JSONNode node )
	{
		guild_seq = node["guild_seq"].AsLong;
		guildname = node["guildname"].Value;
		account_seq = node["account_seq"].AsLong;
		nickname = node["nickname"].Value;
		mcc = node["mcc"].AsInt;
		level = node["level"].AsInt;
		guild_exp = node["guild_exp"].AsLong;
		shop_exp = node["shop_exp"].AsLong;
		user_count_cur = node["user_count_cur"].AsInt;
		user_count_max = node["user_count_max"].AsInt;
		notice = node["notice"].Value;
		about = node["about"].Value;
		join_flag = node["join_flag"].AsBool;
		rank = node["rank"].AsInt;
		week_rankpoint = node["week_rankpoint"].AsLong;
		week_rankname = node["week_rankname"].Value;
		prevweek_rank = node["prevweek_rank"].AsInt;
		prevweek_rankpoint = node["prevweek_rankpoint"].AsLong;
		op_rankname = node["op_rankname"].AsLong;
		op_rankpoint = node["op_rankpoint"].AsLong;
		equip_skin_id = node["equip_skin_id"].AsInt;
		guild_skin_reset_time = node["guild_skin_reset_time"].AsLong;

		skin_id_list.Clear();
		JSONArray arr = node["skin_id_list"].AsArray;
		if (arr != null)
		{
			for (int i = 0; i < arr.Count; i++)
				skin_id_list.Add(arr[i].AsInt);
		}
	}

	/// <summary>
	/// The guild's weekly points count only when they belong to the current rank period.
	/// </summary>
	public bool IsJoinThisWeekRank()
	{
		GuildWeekRankInfo schedule = GuildManager.instance._guildSchedule;
		if (schedule == null || string.IsNullOrEmpty(week_rankname))
			return false;

		return week_rankname == schedule.curRankName;
	}

	/// <summary>
	/// This week's reward tier: a rank row (rank_min..rank_max) first, else a score row
	/// (rank_min -1, scoreMin..scoreMax, scoreMax -1 meaning no upper bound). Null when the guild
	/// is not in this week's ranking or no row matches.
	/// </summary>
	public RANK_REWARD_GUILD_INFO GetRankRewardGuildInfo()
	{
		if (IsJoinThisWeekRank() == false)
			return null;

		return FindRankRewardGuildInfo(rank, week_rankpoint);
	}

	/// <summary>
	/// The grade of last week's reward tier, or 0 when last week gave none.
	/// </summary>
	public int GetPreWeekGuildRankGrade()
	{
		RANK_REWARD_GUILD_INFO info = FindRankRewardGuildInfo(prevweek_rank, prevweek_rankpoint);
		return info == null ? 0 : info.grade;
	}

	private static RANK_REWARD_GUILD_INFO FindRankRewardGuildInfo(int guildRank, long point)
	{
		List<RANK_REWARD_GUILD_INFO> lst = DataManager.instance._rankRewardGuildInfoList;

		if (guildRank > 0)
		{
			RANK_REWARD_GUILD_INFO byRank = lst.Find(x => x.rank_min != -1 && x.rank_min <= guildRank && guildRank <= x.rank_max);
			if (byRank != null)
				return byRank;
		}

		if (point <= 0)
			return null;

		return lst.Find(x => x.rank_min == -1 && x.scoreMin <= point && (x.scoreMax == -1 || point <= x.scoreMax));
	}
}
