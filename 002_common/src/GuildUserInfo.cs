using System;
using System.Collections.Generic;
using SimpleJSON;
using GodLib;

/// <summary>
/// One guild member as the guild server sends it, or as built from a friend-server UserInfo by
/// ParseUserInfo (invite search).
/// </summary>
public class GuildUserInfo
{
	public long seq;
	public long guild_seq;
	public long account_seq;
	public string nickname;
	public Define.GUILD_USER_GRADE grade;
	public long exp;
	public int mcc;
	public int sex;
	public long vip_exp;
	public int iteminfo_char_ID;
	public string picture_url;
	public bool picture_reject_flag;
	public bool friend_search_flag;
	public long login_time;
	public long logout_time;
	public long join_time;
	public long stamp_time;
	public long donate_point;
	public int guildCoin_donate_count;
	public bool participate_guild_game;
	public long week_rankpoint;
	public string week_rankname;
	public string reward_rankname;
	public long op_rankname;
	public long op_rankpoint;

	public void ParseJson( JSONNode node )
	{
		seq = node["seq"].AsLong;
		guild_seq = node["guild_seq"].AsLong;
		account_seq = node["account_seq"].AsLong;
		nickname = node["nickname"].Value;
		grade = (Define.GUILD_USER_GRADE)node["grade"].AsInt;
		exp = node["exp"].AsLong;
		mcc = node["mcc"].AsInt;
		sex = node["sex"].AsInt;
		vip_exp = node["vip_exp"].AsLong;
		iteminfo_char_ID = node["iteminfo_char_ID"].AsInt;
		picture_url = node["picture_url"].Value;
		if (picture_url == "null")
			picture_url = string.Empty;
		picture_reject_flag = node["picture_reject_flag"].AsBool;
		friend_search_flag = node["friend_search_flag"].AsBool;
		login_time = node["login_time"].AsLong;
		logout_time = node["logout_time"].AsLong;
		join_time = node["join_time"].AsLong;
		stamp_time = node["stamp_time"].AsLong;
		donate_point = node["donate_point"].AsLong;
		guildCoin_donate_count = node["guildCoin_donate_count"].AsInt;
		participate_guild_game = node["participate_guild_game"].AsBool;
		week_rankpoint = node["week_rankpoint"].AsLong;
		week_rankname = node["week_rankname"].Value;
		reward_rankname = node["reward_rankname"].Value;
		op_rankname = node["op_rankname"].AsLong;
		op_rankpoint = node["op_rankpoint"].AsLong;
	}

	/// <summary>
	/// Fills the fields a friend-server profile carries; the guild-only fields keep their defaults.
	/// </summary>
	public void ParseUserInfo( UserInfo userInfo )
	{
		account_seq = userInfo.userkey;
		nickname = userInfo.nickname;
		exp = userInfo.exp;
		mcc = userInfo.mcc;
		sex = userInfo.sex;
		vip_exp = userInfo.vip_exp;
		iteminfo_char_ID = userInfo.iteminfo_char_ID;
		picture_url = userInfo.picture_url;
		picture_reject_flag = userInfo.picture_reject_flag;
		friend_search_flag = userInfo.friend_search_flag;
		login_time = userInfo.login_time;
		logout_time = userInfo.logout_time;
		guild_seq = userInfo.guildseq;
	}

	/// <summary>
	/// Online when the last login is later than the last logout.
	/// </summary>
	public bool IsOn()
	{
		return login_time > logout_time;
	}

	/// <summary>
	/// The member's weekly points count only when they were earned in the current rank period.
	/// </summary>
	public bool IsJoinThisWeekRank()
	{
		GuildWeekRankInfo schedule = GuildManager.instance._guildSchedule;
		if (schedule == null || string.IsNullOrEmpty(week_rankname))
			return false;

		return week_rankname == schedule.curRankName;
	}

	/// <summary>
	/// Same test for a member of a guild other than the player's own.
	/// </summary>
	public bool IsJoinThisWeekRankOtherGuild()
	{
		return IsJoinThisWeekRank();
	}
}
