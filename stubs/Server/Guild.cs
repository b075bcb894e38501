// Plain stand-in for the game's servers: guilds. The game server creates, joins and leaves a guild
// (the price from the guildinfo table, the wallet charged); the guild web API (port 7000) answers the
// guild, its members, history and schedule from the guilds kept in the state, so every client sees
// the same guilds. The week's schedule comes from the rankinfo_guild table.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GuildMember
{
	public long Seq;
	public int Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_USER;
	public long JoinTime;
	public long StampTime;
	public long DonatePoint;
	public long StampRewardTime;
	public bool Participate = true;
	public List<int> ShownSkins = new List<int>();
}

public class GuildHistory
{
	public int Type;
	public long Time;
	public long UserKey;
	public string Nickname = "";
	public string Kicker = "";
}

public class GuildInvite
{
	public long Seq;
	public long Account;
	public long Time;
}

/// <summary>
/// A player on the mercenary market: the guilds asking for him, and the guild that hired him.
/// </summary>
public class Mercenary
{
	public long Account;
	public string Comment = "";
	public int DesiredRank;
	public List<long> Requests = new List<long>();
	public long Guild;
	public long Expire;
}

public class GuildRecord
{
	public long Seq;
	public string Name = "";
	public int Mcc;
	public int MaxMembers;
	public long Exp;
	public string Notice = "", About = "";
	public bool JoinFlag = true;
	public int Skin;
	public List<GuildMember> Members = new List<GuildMember>();
	public List<GuildHistory> History = new List<GuildHistory>();
	public List<GuildInvite> Invites = new List<GuildInvite>();
	public List<GuildHistory> Board = new List<GuildHistory>();
	public long EmblemCharge;
	public Dictionary<int, long> EmblemLimits = new Dictionary<int, long>();

	[JsonIgnore]
	public GuildMember Master => Members.FirstOrDefault(m => m.Grade == (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER);
	public GuildMember Member(long seq) => Members.FirstOrDefault(m => m.Seq == seq);
}

public static class Guild
{
	const int GuildNameBytes = 60;

	internal static void Register()
	{
		Game.On<P_CG_CREATE_GUILD>(OnCreate);
		Game.On<P_CG_JOIN_GUILD>(OnJoin);
		Game.On<P_CG_LEAVE_GUILD>(OnLeave);
		Game.On<P_CG_DELETE_GUILD>(OnDelete);
		Game.On<P_CG_UPDATE_USER_GUILD_INFO>((s, p) => s.Send(new P_GC_UPDATE_USER_GUILD_INFO()));
		Game.On<P_CG_USER_GUILD_EVENT_LIST>(OnEventList);
		Game.On<P_CG_DELETE_USER_GUILD_EVENT>((s, p) => Server.State.Guilds.Values.ToList().ForEach(g => g.Invites.RemoveAll(i => i.Seq == p.seq && i.Account == s.AccountSeq)));
		Game.On<P_CG_BANISH_GUILD>(OnBanish);
		Game.On<P_CG_BUY_GUILD_SHOP>(OnBuyShop);
		Web.On("GuildInvite", Invite);
		Web.On("GuildUpdateUserGrade", r => Manage(r, "targetUserKey", (g, target) => ChangeGrade(g, target, (int)Number(r, "targetGrade"))));
		Web.On("GuildChangeMaster", r => Manage(r, "targetUserKey", ChangeMaster));
		Web.On("GuildUpdateJoinFlag", r => Manage(r, "userKey", (g, self) => { g.JoinFlag = Number(r, "join_flag") != 0; return true; }));
		Web.On("GuildBoardList", Board);
		Web.On("GuildBoardWrite", r => Find(r, "guildSeq")?.Member(Number(r, "userKey")) == null ? Fail() : WriteBoard(r));
		Web.On("GuildStamp", Stamp);
		Web.On("GuildStampInfo", StampInfo);
		Web.On("GuildStampReward", StampReward);
		Web.On("GuildRankInfo", RankInfo);
		Web.On("GuildLastWeekRanker", r => Reply(new JObject { ["lstGuildInfo"] = new JArray() }));
		Web.On("GuildSchedule", r => Reply(new JObject { ["info"] = Schedule() }));
		Web.On("GuildInfo", r => List(Find(r, "guildSeq")));
		Web.On("GuildRecommendList", r => List(Server.State.Guilds.Values.Where(g => g.JoinFlag && g.Members.Count < g.MaxMembers).ToArray()));
		Web.On("GuildSearchByGuildName", r => List(Server.State.Guilds.Values.FirstOrDefault(g => g.Name == r.Form.GetValueOrDefault("guildName"))));
		Web.On("GuildSearchByMasterName", r => List(Server.State.Guilds.Values.FirstOrDefault(g => Nickname(g.Master?.Seq ?? 0) == r.Form.GetValueOrDefault("masterName"))));
		Web.On("GuildUserInfo", OwnerInfo);
		Web.On("GuildUserInfoList", r => Members(Find(r, "guildSeq")));
		Web.On("GuildUserRankList", r => Members(Find(r, "guildSeq")));
		Web.On("ChangeToParticipateGuildGame", Participate);
		Web.On("GuildMasterDelegation", r => Reply(new JObject()));
		Web.On("GuildHistory", History);
		Web.On("GetSkinDirectList", r => Reply(new JObject { ["lstSkinID"] = new JArray(Find(r, "guildSeq")?.Member(Number(r, "userKey"))?.ShownSkins ?? new List<int>()) }));
		Web.On("InsertSkinDirect", ShowSkin);
		Web.On("GetGuildSkinMissionReward", r => Reply(new JObject { ["lstMissionSeq"] = new JArray() }));
		Game.On<P_CG_USER_GUILD_MISSION_LIST>((s, p) => s.Send(new P_GC_USER_GUILD_MISSION_LIST()));
		Web.On("GuildEmblem", Emblem);
		Game.On<P_CG_CHARGE_GUILD_EMBLEM>(OnChargeEmblem);
		Game.On<P_CG_USE_GUILD_EMBLEM>(OnUseEmblem);
		Web.On("GuildUserDonate", r => Reply(new JObject { ["info"] = new JObject { ["donate_time"] = 0, ["shop"] = 0 } }));
		Web.On("GuildMercenaryInfoList", r => Mercenaries("info", m => m.Guild == Number(r, "guildSeq") && m.Guild != 0));
		Game.On<P_CG_UPDATE_MERCENARY_USER_INFO>((s, p) => Tell(s.AccountSeq));
		Web.On("MercenaryMarket", r => Mercenaries("MercenaryMarket", m => m.Guild == 0));
		Web.On("AddToMercenaryMarket", AddMercenary);
		Web.On("RemoveFromMercenaryMarket", r => Mercenary(r, "userKey", m => m.Guild == 0 && Server.State.Mercenaries.Remove(m)));
		Web.On("SendMercenaryRequest", r => Master(r) == null ? Fail() : Mercenary(r, "mercenaryUserKey", m => m.Guild == 0 && !m.Requests.Contains(Number(r, "guildSeq")) && Add(m.Requests, Number(r, "guildSeq"))));
		Web.On("CancelMercenaryRequest", r => Master(r) == null ? Fail() : Mercenary(r, "mercenaryUserKey", m => m.Requests.Remove(Number(r, "guildSeq"))));
		Web.On("MercenaryRequest", r => Reply(new JObject { ["MercenaryMarket"] = new JArray(Server.State.Mercenaries.Find(m => m.Account == Number(r, "userKey"))?.Requests ?? new List<long>()) }));
		Web.On("MercenaryRequestFromGuild", r => Mercenaries("requestMercenaryList", m => m.Requests.Contains(Number(r, "guildSeq"))));
		Web.On("AcceptMercenaryRequest", r => Mercenary(r, "userKey", m => Hire(m, Server.State.Guilds.GetValueOrDefault(Number(r, "guildSeq")))));
		Web.On("DismissMercenaryContract", r => Master(r) == null ? Fail() : Mercenary(r, "mercenaryUserKey", m => m.Guild == Number(r, "guildSeq") && Dismiss(m)));
		Web.On("GuildNoticeWrite", r => Write(r, (g, text) => g.Notice = text, "notice", Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_NOTICE));
		Web.On("GuildAboutWrite", r => Write(r, (g, text) => g.About = text, "about", Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_ABOUT));
	}

	public static GuildRecord Of(long accountSeq) => Server.State.Guilds.Values.FirstOrDefault(g => g.Member(accountSeq) != null);

	static long Number(WebRequest request, string name) => long.TryParse(request.Form.GetValueOrDefault(name), out long value) ? value : 0;

	static GuildRecord Find(WebRequest request, string name) => Server.State.Guilds.GetValueOrDefault(Number(request, name));

	static string Nickname(long seq) => Server.State.Find(seq)?.Nickname ?? "";

	static string Reply(JObject json)
	{
		json["result"] ??= 0;
		return json.ToString();
	}

	static string Fail() => "{\"result\":-1}";

	static string List(params GuildRecord[] guilds) => Reply(new JObject { ["lstItem"] = new JArray(guilds.Where(g => g != null).Select(Json)) });

	/// <summary>
	/// A guild as the client's GuildInfo.ParseJson reads it.
	/// </summary>
	static JObject Json(GuildRecord guild)
	{
		long master = guild.Master?.Seq ?? 0;
		return new JObject
		{
			["guild_seq"] = guild.Seq, ["guildname"] = guild.Name, ["account_seq"] = master, ["nickname"] = Nickname(master),
			["mcc"] = guild.Mcc, ["level"] = Level(guild), ["guild_exp"] = guild.Exp, ["user_count_cur"] = guild.Members.Count,
			["user_count_max"] = guild.MaxMembers, ["notice"] = guild.Notice, ["about"] = guild.About, ["join_flag"] = guild.JoinFlag,
			["equip_skin_id"] = guild.Skin, ["skin_id_list"] = new JArray(guild.Skin),
		};
	}

	/// <summary>
	/// The guild's level: the last guild_level_setting row whose exp it has reached (1 without rows).
	/// </summary>
	static int Level(GuildRecord guild)
	{
		int level = 1;
		foreach (var (rowLevel, exp) in Tables.GuildLevels())
			if (guild.Exp >= exp)
				level = Math.Max(level, rowLevel);
		return level;
	}

	/// <summary>
	/// A member as the client's GuildUserInfo.ParseJson reads it.
	/// </summary>
	static JObject Json(GuildRecord guild, GuildMember member)
	{
		Account account = Server.State.Find(member.Seq) ?? new Account();
		int character = account.Characters.FirstOrDefault(c => c.seq == account.EquippedCharacter)?.iteminfo_char_ID ?? 0;
		bool online = Game.SessionOf(member.Seq) != null;
		return new JObject
		{
			["seq"] = member.Seq, ["guild_seq"] = guild.Seq, ["account_seq"] = member.Seq, ["nickname"] = account.Nickname,
			["grade"] = member.Grade, ["exp"] = account.Exp, ["mcc"] = account.Mcc, ["sex"] = account.Sex, ["iteminfo_char_ID"] = character,
			["login_time"] = online ? Server.Now() : 0, ["logout_time"] = online ? 0 : Server.Now(), ["join_time"] = member.JoinTime, ["stamp_time"] = member.StampTime,
			["donate_point"] = member.DonatePoint, ["participate_guild_game"] = member.Participate,
		};
	}

	static string Members(GuildRecord guild) => guild == null ? Fail() : Reply(new JObject { ["lstItem"] = new JArray(guild.Members.Select(m => Json(guild, m))) });

	static string OwnerInfo(WebRequest request)
	{
		long user = Number(request, "userKey");
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(user);
		return member == null ? Fail() : Reply(new JObject { ["item"] = Json(guild, member) });
	}

	/// <summary>
	/// A member has seen the opening of one of the guild's skins.
	/// </summary>
	static string ShowSkin(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(Number(request, "userKey"));
		int skin = (int)Number(request, "skinID");
		if (member == null || skin != guild.Skin)
			return Fail();
		if (!member.ShownSkins.Contains(skin))
			member.ShownSkins.Add(skin);
		Server.State.Save();
		return Reply(new JObject { ["skinID"] = skin });
	}

	static string Board(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		return guild == null ? Fail() : Reply(new JObject
		{
			["lstItem"] = new JArray(guild.Board.AsEnumerable().Reverse().Select(b => new JObject { ["userKey"] = b.UserKey, ["dateTime"] = b.Time, ["comment"] = b.Nickname })),
		});
	}

	/// <summary>
	/// A member's post on the guild board (kept as a history row whose text is the comment).
	/// </summary>
	static string WriteBoard(WebRequest request)
	{
		Find(request, "guildSeq").Board.Add(new GuildHistory { UserKey = Number(request, "userKey"), Time = Server.Now(), Nickname = request.Form.GetValueOrDefault("comment") ?? "" });
		Server.State.Save();
		return Reply(new JObject());
	}

	static string History(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		if (guild == null)
			return Fail();
		return Reply(new JObject
		{
			["lstItem"] = new JArray(guild.History.AsEnumerable().Reverse().Select(h => new JObject
			{
				["type"] = h.Type, ["dateTime"] = h.Time, ["userKey"] = h.UserKey, ["nickname"] = h.Nickname,
				["kickerNickName"] = h.Kicker, ["guildname"] = guild.Name,
			})),
		});
	}

	/// <summary>
	/// A master or admin writes the guild's notice or introduction.
	/// </summary>
	static string Write(WebRequest request, Action<GuildRecord, string> set, string field, Define.GUILD_HISTORY_TYPE type)
	{
		long user = Number(request, "userKey");
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(user);
		if (member == null || member.Grade > (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN)
			return Fail();
		set(guild, request.Form.GetValueOrDefault(field) ?? "");
		AddHistory(guild, type, user);
		return Reply(new JObject());
	}

	static void AddHistory(GuildRecord guild, Define.GUILD_HISTORY_TYPE type, long user, string kicker = "")
	{
		guild.History.Add(new GuildHistory { Type = (int)type, Time = Server.Now(), UserKey = user, Nickname = Nickname(user), Kicker = kicker });
		Server.State.Save();
	}

	/// <summary>
	/// This week's guild schedule from the rankinfo_guild row: the week starts on its day and hour,
	/// matches run for its play hours, the reward follows, the next week starts a cycle later.
	/// </summary>
	static JObject Schedule()
	{
		RANK_INFO_GUILD row = Tables.GuildRankInfo() ?? new RANK_INFO_GUILD { weekCycle = 1, startWeeak = 1, playHour = 160 };
		DateTime now = DateTimeOffset.FromUnixTimeSeconds(Server.Now()).UtcDateTime;
		DateTime start = now.Date.AddDays(-(((int)now.DayOfWeek - row.startWeeak + 7) % 7)).AddHours(row.startHour);
		if (start > now)
			start = start.AddDays(-7);
		long begin = new DateTimeOffset(start).ToUnixTimeSeconds();
		var rounds = new JArray();
		for (int i = 0; i < row.matchableSeconds.GetLength(0) && row.matchableSeconds[i, 0] >= 0 && row.matchableSeconds[i, 1] > 0; i++)
			rounds.Add(new JArray(row.matchableSeconds[i, 0], row.matchableSeconds[i, 1]));
		return new JObject
		{
			["thisWeekStartTime"] = begin, ["thisWeekEndTime"] = begin + row.playHour * 3600L,
			["nextWeekStartTime"] = begin + Math.Max(1, row.weekCycle) * 7 * 86400L, ["rewardHour"] = row.rewardHour,
			["curRankName"] = start.ToString("yyyyMMdd"), ["curOpRankName"] = begin, ["nextOpRankName"] = begin + 7 * 86400L,
			["matchableSeconds"] = rounds,
		};
	}

	/// <summary>
	/// Takes a price from the wallet field of its item type; false when the wallet holds too little.
	/// </summary>
	public static bool Pay(WALLET_INFO wallet, Define.ITEM_TYPE type, long price)
	{
		var field = typeof(WALLET_INFO).GetField(type switch
		{
			Define.ITEM_TYPE.ITEM_TYPE_CASH => "cash_value",
			Define.ITEM_TYPE.ITEM_TYPE_GOLD => "gold_value",
			Define.ITEM_TYPE.ITEM_TYPE_JOY => "joy_value",
			_ => "",
		});
		if (field == null || (long)field.GetValue(wallet) < price)
			return false;
		field.SetValue(wallet, (long)field.GetValue(wallet) - price);
		return true;
	}

	static void Error(GameSession session, PACKET_ERROR_CODE code) => session.Send(new P_GC_ERROR { errorCode = (int)code });

	/// <summary>
	/// A guild of a name nobody holds, by a member of no guild at the guildinfo row's level, paid
	/// with the row's price from the wallet; the founder is its master.
	/// </summary>
	static void OnCreate(GameSession session, P_CG_CREATE_GUILD packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		string name = Wire.Text(packet.guildName).Trim();
		GUILD_CREATE_INFO row = Tables.GuildCreate();
		if (row == null || Of(account.Seq) != null || Tables.UserLevel(account.Exp) < row.limituserlevel)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_CREATE_GUILD);
			return;
		}
		if (name.Length < 2 || System.Text.Encoding.UTF8.GetByteCount(name) > GuildNameBytes || Server.State.Guilds.Values.Any(g => g.Name == name))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_CREATE_GUILD_NAME);
			return;
		}
		if (!Pay(account.Wallet, (Define.ITEM_TYPE)row.itemType, row.iteminfo_value))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_CREATE_GUILD);
			return;
		}
		var guild = new GuildRecord { Seq = Server.State.NewSeq(), Name = name, Mcc = packet.mcc, MaxMembers = row.usercountMax, Skin = Tables.GuildSkins().FirstOrDefault() };
		guild.Members.Add(new GuildMember { Seq = account.Seq, Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER, JoinTime = Server.Now() });
		Server.State.Guilds[guild.Seq] = guild;
		AddHistory(guild, Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CREATE, account.Seq);
		session.Send(new P_GC_CREATE_GUILD { guildSeq = guild.Seq, guildName = Wire.Text(name, 61), walletInfo = account.Wallet });
	}

	/// <summary>
	/// Joins an open guild that has room (an invitation passes a closed one).
	/// </summary>
	static void OnJoin(GameSession session, P_CG_JOIN_GUILD packet)
	{
		Account account = session.Account;
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(packet.guildSeq);
		if (account == null || guild == null || Of(account.Seq) != null || !(guild.JoinFlag || packet.bypass))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_JOIN_GUILD);
			return;
		}
		if (guild.Members.Count >= guild.MaxMembers)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_JOIN_GUILD_MAXUSER);
			return;
		}
		guild.Members.Add(new GuildMember { Seq = account.Seq, JoinTime = Server.Now() });
		guild.Invites.RemoveAll(i => i.Account == account.Seq);
		AddHistory(guild, Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_JOIN, account.Seq);
		session.Send(new P_GC_JOIN_GUILD { guildSeq = guild.Seq, guildName = Wire.Text(guild.Name, 61) });
	}

	/// <summary>
	/// A member other than the master leaves.
	/// </summary>
	static void OnLeave(GameSession session, P_CG_LEAVE_GUILD packet)
	{
		Account account = session.Account;
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(packet.guildSeq);
		GuildMember member = account == null ? null : guild?.Member(account.Seq);
		if (member == null || member == guild.Master)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_LEAVE_GUILD);
			return;
		}
		guild.Members.Remove(member);
		AddHistory(guild, Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_LEAVE, account.Seq);
		session.Send(new P_GC_LEAVE_GUILD { guildSeq = guild.Seq });
	}

	/// <summary>
	/// The master closes the guild when no other member is left.
	/// </summary>
	static void OnDelete(GameSession session, P_CG_DELETE_GUILD packet)
	{
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(packet.guildSeq);
		if (session.Account == null || guild == null || guild.Master?.Seq != session.Account.Seq || guild.Members.Count > 1)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_DELETE_GUILD);
			return;
		}
		Server.State.Guilds.Remove(guild.Seq);
		Server.State.Save();
		session.Send(new P_GC_DELETE_GUILD { guildSeq = guild.Seq });
	}

	/// <summary>
	/// The account's invitations, as guild events.
	/// </summary>
	static void OnEventList(GameSession session, P_CG_USER_GUILD_EVENT_LIST packet)
	{
		var reply = new P_GC_USER_GUILD_EVENT_LIST();
		var events = Server.State.Guilds.Values.SelectMany(g => g.Invites.Where(i => i.Account == session.AccountSeq).Select(i => new USER_GUILD_EVENT_INFO
		{
			seq = i.Seq, createtime = i.Time, type = (int)Define.GUILD_USER_EVENT.GUILD_USER_INVATE, guildSeq = g.Seq, guildName = Wire.Text(g.Name, 61), mcc = g.Mcc,
		})).Where(e => e.seq > packet.lastSeq).OrderBy(e => e.seq).ToList();
		reply.maxCount = events.Count;
		for (int i = 0; i < events.Count && i < reply.itemlList.Length; i++)
			reply.itemlList[i] = events[i];
		session.Send(reply);
	}

	/// <summary>
	/// A master or admin invites an account that has no guild.
	/// </summary>
	static string Invite(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember inviter = guild?.Member(Number(request, "userKey"));
		long invited = Number(request, "invitedUserKey");
		if (inviter == null || inviter.Grade > (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN || Server.State.Find(invited) == null || Of(invited) != null)
			return Fail();
		if (!guild.Invites.Any(i => i.Account == invited))
			guild.Invites.Add(new GuildInvite { Seq = Server.State.NewSeq(), Account = invited, Time = Server.Now() });
		Server.State.Save();
		return Reply(new JObject());
	}

	/// <summary>
	/// A master's change to a member (the target by the named field): applied when the change says so.
	/// </summary>
	static string Manage(WebRequest request, string target, Func<GuildRecord, GuildMember, bool> change)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(Number(request, target));
		if (member == null || guild.Master?.Seq != Number(request, "userKey") || !change(guild, member))
			return Reply(new JObject { ["result"] = (int)ObveVik.Packet.ResultType.ERROR_INVALID_GUILD_GRADE });
		Server.State.Save();
		return Reply(new JObject());
	}

	static bool ChangeGrade(GuildRecord guild, GuildMember member, int grade)
	{
		if (member == guild.Master || (grade != (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN && grade != (int)Define.GUILD_USER_GRADE.GUILD_USER_USER) || grade == member.Grade)
			return false;
		member.Grade = grade;
		AddHistory(guild, grade == (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN ? Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_ADMIN_UP : Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_ADMIN_DOWN, member.Seq);
		return true;
	}

	static bool ChangeMaster(GuildRecord guild, GuildMember member)
	{
		if (member == guild.Master)
			return false;
		guild.Master.Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_USER;
		member.Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER;
		AddHistory(guild, Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MASTER_CHANGE, member.Seq);
		return true;
	}

	/// <summary>
	/// A master or admin expels a member of a lower grade.
	/// </summary>
	static void OnBanish(GameSession session, P_CG_BANISH_GUILD packet)
	{
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(packet.guildSeq);
		GuildMember kicker = guild?.Member(session.AccountSeq), target = guild?.Member(packet.targetSeq);
		if (kicker == null || target == null || kicker.Grade > (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN || target.Grade <= kicker.Grade)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_BANISH_GUILD);
			return;
		}
		guild.Members.Remove(target);
		AddHistory(guild, Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_BANISH, target.Seq, Nickname(kicker.Seq));
		session.Send(new P_GC_BANISH_GUILD { guildSeq = guild.Seq, targetSeq = target.Seq });
	}

	/// <summary>
	/// A member buys a guild_shop_info_normal product: paid with its use item (the guild coin) from
	/// his items, its reward mailed.
	/// </summary>
	static void OnBuyShop(GameSession session, P_CG_BUY_GUILD_SHOP packet)
	{
		Account account = session.Account;
		Dictionary<string, object> row = packet.shopType == (int)Define.GUILD_SHOP_TYPE.GUILD_SHOP_NORMAL ? Tables.Find("guild_shop_info_normal", "id", packet.productID) : null;
		long Int(string field) => Convert.ToInt64(row[field]);
		USER_ITEM_OTHER coin = row == null || account == null || Of(account.Seq) == null ? null : account.Others.FirstOrDefault(o => o.itemtype == Int("useItemType") && o.iteminfo_ID == Int("useItemID"));
		if (coin == null || coin.value < Int("useItemValue"))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_BUY_GUILD_SHOP);
			return;
		}
		coin.value -= Int("useItemValue");
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int("reward_ItemType"), Int("reward_iteminfoID"), Int("reward_iteminfo_value"), (string)row["messageIndex"]);
		Server.State.Save();
		session.Send(new P_GC_BUY_GUILD_SHOP { guildShopType = packet.shopType, guildShopNormalID = packet.productID, userItemInfo = coin, userGuildShop = new USER_GUILD_SHOP { productID = packet.productID }, userMailInfo = mail });
	}

	/// <summary>
	/// The guild-shop buffs chosen at a match's start (guild_shop_info_buff ids, -1 for none), paid
	/// together with their rows' use item (the guild coin) from the member's own, as the instance
	/// popup sums them; each is the member's guild-shop entry of that slot at the guild's level.
	/// Null when he is in no guild or the coins fall short.
	/// </summary>
	internal static USER_GUILD_SHOP[] PayBuffs(GameSession session, int[] buyIds)
	{
		var buffs = new USER_GUILD_SHOP[5];
		var rows = buyIds.Select(id => id <= 0 ? null : Tables.Find("guild_shop_info_buff", "id", id)).ToList();
		for (int i = 0; i < buffs.Length; i++)
			buffs[i] = new USER_GUILD_SHOP();
		if (rows.All(r => r == null))
			return buffs;
		GuildRecord guild = Of(session.Account.Seq);
		Dictionary<string, object> first = rows.First(r => r != null);
		USER_ITEM_OTHER coin = session.Account.Others.FirstOrDefault(o => o.itemtype == Tables.Int(first, "useItemType") && o.iteminfo_ID == Tables.Int(first, "useItemID"));
		long price = rows.Where(r => r != null).Sum(r => Tables.Int(r, "useItemValue"));
		if (guild == null || coin == null || coin.value < price)
			return null;
		coin.value -= price;
		for (int i = 0; i < buffs.Length; i++)
			if (rows[i] != null)
				buffs[i] = new USER_GUILD_SHOP { productID = buyIds[i], level = Level(guild), count = 1 };
		session.Send(new P_GC_UPDATE_OTHER_ITEM { otherItemInfo = coin });
		Server.Log("guild " + guild.Seq + ": " + session.Account.Seq + " pays " + price + " guild coins for buffs " + string.Join(",", buyIds.Where(id => id > 0)) + ", " + coin.value + " left");
		return buffs;
	}

	/// <summary>
	/// The guild's emblem gauge and each guild_emblem row's active time (keyed by the row's place).
	/// </summary>
	static string Emblem(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		if (guild == null)
			return Fail();
		var info = new JObject { ["emblem_charge"] = guild.EmblemCharge };
		var rows = Tables.Rows("guild_emblem");
		for (int i = 0; i < rows.Count; i++)
			info["emblem_activelimittime_" + (i + 1)] = guild.EmblemLimits.GetValueOrDefault((int)(long)rows[i]["emblemID"]);
		return Reply(new JObject { ["info"] = info });
	}

	/// <summary>
	/// A member charges the guild's emblem gauge: guild_common_reward's emblem row names the coins
	/// it costs and the points it adds, up to the gauge's global maximum.
	/// </summary>
	static void OnChargeEmblem(GameSession session, P_CG_CHARGE_GUILD_EMBLEM packet)
	{
		Account account = session.Account;
		GuildRecord guild = account == null ? null : Of(account.Seq);
		var row = Tables.Find("guild_common_reward", "type", (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_EMBLEM_CHARGE);
		USER_ITEM_OTHER coin = row == null ? null : account?.Others.FirstOrDefault(o => o.itemtype == (long)row["donate_ItemType"] && o.iteminfo_ID == (long)row["donate_ItemID"]);
		long max = Tables.Rows("globaldata")[15]["value"] is long value ? value : 0;
		if (guild == null || coin == null || coin.value < (long)row["donate_ItemValue"] || guild.EmblemCharge >= max)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_DONATE_GUILD_EMBLEM);
			return;
		}
		coin.value -= (long)row["donate_ItemValue"];
		guild.EmblemCharge = Math.Min(max, guild.EmblemCharge + (long)row["emblemChargePoint"]);
		Server.State.Save();
		session.Send(new P_GC_CHARGE_GUILD_EMBLEM { charge_point = guild.EmblemCharge, userItemInfo = coin });
	}

	/// <summary>
	/// A master or admin spends the gauge on a guild_emblem row: active for the row's time (in minutes).
	/// </summary>
	static void OnUseEmblem(GameSession session, P_CG_USE_GUILD_EMBLEM packet)
	{
		GuildRecord guild = Of(session.AccountSeq);
		var row = Tables.Find("guild_emblem", "emblemID", packet.emblemID);
		if (row == null || guild == null || guild.Member(session.AccountSeq).Grade > (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN || guild.EmblemCharge < (long)row["activePoint"])
		{
			Error(session, PACKET_ERROR_CODE.ERROR_DONATE_GUILD_EMBLEM);
			return;
		}
		guild.EmblemCharge -= (long)row["activePoint"];
		guild.EmblemLimits[packet.emblemID] = Server.Now() + (long)row["activeTime"] * 60;
		Server.State.Save();
		session.Send(new P_GC_USE_GUILD_EMBLEM { emblemID = packet.emblemID, charge_point = guild.EmblemCharge, limitTime = guild.EmblemLimits[packet.emblemID] });
	}

	/// <summary>
	/// A member's place in the guild matches, set by himself or by a master or admin.
	/// </summary>
	static string Participate(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(Number(request, "userKey")), target = guild?.Member(Number(request, "targetUserKey"));
		if (target == null)
			return Reply(new JObject { ["result"] = (int)ObveVik.Packet.ResultType.ERROR_NOT_GUILD_MEMBER });
		if (member == null || (member != target && member.Grade > (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN))
			return Reply(new JObject { ["result"] = (int)ObveVik.Packet.ResultType.ERROR_INVALID_GUILD_GRADE });
		target.Participate = Number(request, "participation") != 0;
		Server.State.Save();
		return Reply(new JObject());
	}

	static long Today() => Server.Now() - Server.Now() % 86400;

	/// <summary>
	/// A member's attendance, once a day: the guild gains the exp of guild_common_reward's stamp row.
	/// </summary>
	static string Stamp(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(Number(request, "userKey"));
		if (member == null)
			return Fail();
		if (member.StampTime >= Today())
			return Reply(new JObject { ["result"] = (int)ObveVik.Packet.ResultType.ERROR_ALREADY_GUILD_STAMP });
		member.StampTime = Server.Now();
		guild.Exp += (long?)Tables.Find("guild_common_reward", "type", (int)Define.GUILD_COMMON_REWARD_INFO.GUILD_STAMP)?["exp"] ?? 0;
		Server.State.Save();
		return Reply(new JObject());
	}

	/// <summary>
	/// How many members attended, today and yesterday.
	/// </summary>
	static string StampInfo(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		if (guild == null)
			return Fail();
		var days = new JArray();
		foreach (long day in new[] { Today() - 86400, Today() })
			days.Add(new JObject { ["standard_stamp_time"] = day, ["count"] = guild.Members.Count(m => m.StampTime >= day && m.StampTime < day + 86400) });
		return Reply(new JObject { ["lstItem"] = days });
	}

	/// <summary>
	/// Today's reward for yesterday's attendance, for a member who attended yesterday: the guildstamp
	/// row of yesterday's attendance, mailed; taking it is today's attendance.
	/// </summary>
	static string StampReward(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		GuildMember member = guild?.Member(Number(request, "userKey"));
		if (member == null)
			return Fail();
		if (member.StampTime >= Today() || member.StampTime < Today() - 86400 || member.StampRewardTime >= Today())
			return Reply(new JObject { ["result"] = (int)ObveVik.Packet.ResultType.ERROR_GUILD_REWARD_NOT_STAMP_YESTERDAY });
		int attended = guild.Members.Count(m => m.StampTime >= Today() - 86400 && m.StampTime < Today());
		var row = Tables.Rows("guildstamp").LastOrDefault(r => (long)r["memberCount"] <= attended);
		if (row != null)
			TimeBoxes.Mail(Server.State.Find(member.Seq), (long)row["reward_ItemType"], (long)row["reward_iteminfoID"], (long)row["reward_iteminfo_value"], (string)row["messageIndex"]);
		member.StampTime = member.StampRewardTime = Server.Now();
		Server.State.Save();
		return Reply(new JObject());
	}

	/// <summary>
	/// The guilds ranked by exp: the top ten and the asking guild's neighbours.
	/// </summary>
	static string RankInfo(WebRequest request)
	{
		var ranked = Server.State.Guilds.Values.OrderByDescending(g => g.Exp).ThenBy(g => g.Seq).ToList();
		JObject Ranked(GuildRecord g)
		{
			JObject json = Json(g);
			json["rank"] = ranked.IndexOf(g) + 1;
			json["week_rankpoint"] = g.Exp;
			return json;
		}
		int mine = ranked.FindIndex(g => g.Seq == Number(request, "guildSeq"));
		return Reply(new JObject
		{
			["info"] = new JObject
			{
				["lstTopRank"] = new JArray(ranked.Take(10).Select(Ranked)),
				["lstMyRankAround"] = new JArray(mine < 0 ? new JObject[0] : ranked.Skip(Math.Max(0, mine - 2)).Take(5).Select(Ranked).ToArray()),
			},
		});
	}

	static bool Add(List<long> list, long value)
	{
		list.Add(value);
		return true;
	}

	static GuildRecord Master(WebRequest request)
	{
		GuildRecord guild = Find(request, "guildSeq");
		return guild?.Master?.Seq == Number(request, "userKey") ? guild : null;
	}

	/// <summary>
	/// The mercenaries the filter keeps, as GuildMercenaryUserInfo.ParseJson reads them, under the named list.
	/// </summary>
	static string Mercenaries(string list, Func<Mercenary, bool> filter) => Reply(new JObject
	{
		[list] = new JArray(Server.State.Mercenaries.Where(filter).Select(m => new JObject
		{
			["account_seq"] = m.Account, ["comment"] = m.Comment, ["desiredGuildRank"] = m.DesiredRank, ["prevweek_guildgame_point"] = 0,
		})),
	});

	/// <summary>
	/// A change to the mercenary (by the named field): saved and told to him when the change says so.
	/// </summary>
	static string Mercenary(WebRequest request, string field, Func<Mercenary, bool> change)
	{
		Mercenary mercenary = Server.State.Mercenaries.Find(m => m.Account == Number(request, field));
		if (mercenary == null || !change(mercenary))
			return Fail();
		Server.State.Save();
		Tell(mercenary.Account);
		return Reply(new JObject());
	}

	/// <summary>
	/// A player of no guild goes on the market, once.
	/// </summary>
	static string AddMercenary(WebRequest request)
	{
		long user = Number(request, "userKey");
		if (Server.State.Find(user) == null || Of(user) != null || Server.State.Mercenaries.Any(m => m.Account == user))
			return Fail();
		Server.State.Mercenaries.Add(new Mercenary { Account = user, Comment = request.Form.GetValueOrDefault("comment") ?? "", DesiredRank = (int)Number(request, "desiredGuildRank") });
		Server.State.Save();
		Tell(user);
		return Reply(new JObject());
	}

	/// <summary>
	/// The mercenary accepts a guild that asked for him: he plays for it, as a member of mercenary
	/// grade, until this week's matches end.
	/// </summary>
	static bool Hire(Mercenary mercenary, GuildRecord guild)
	{
		if (guild == null || mercenary.Guild != 0 || !mercenary.Requests.Contains(guild.Seq) || guild.Members.Count >= guild.MaxMembers)
			return false;
		mercenary.Guild = guild.Seq;
		mercenary.Expire = (long)Schedule()["thisWeekEndTime"];
		mercenary.Requests.Clear();
		guild.Members.Add(new GuildMember { Seq = mercenary.Account, Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY, JoinTime = Server.Now() });
		guild.History.Add(new GuildHistory { Type = (int)Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MERCENARY_IN, Time = Server.Now(), UserKey = mercenary.Account, Nickname = Nickname(mercenary.Account) });
		return true;
	}

	static bool Dismiss(Mercenary mercenary)
	{
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(mercenary.Guild);
		guild?.Members.RemoveAll(m => m.Seq == mercenary.Account);
		guild?.History.Add(new GuildHistory { Type = (int)Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MERCENARY_OUT, Time = Server.Now(), UserKey = mercenary.Account, Nickname = Nickname(mercenary.Account) });
		return Server.State.Mercenaries.Remove(mercenary);
	}

	/// <summary>
	/// The account's mercenary state: 0 off the market, 1 on it, 2 hired by a guild.
	/// </summary>
	public static USER_MERCENARY_INFO MercenaryInfo(long account)
	{
		Mercenary mercenary = Server.State.Mercenaries.Find(m => m.Account == account);
		GuildRecord guild = Server.State.Guilds.GetValueOrDefault(mercenary?.Guild ?? 0);
		return new USER_MERCENARY_INFO
		{
			state = mercenary == null ? 0 : guild == null ? 1 : 2,
			guildSeq = guild?.Seq ?? 0,
			guildName = Wire.Text(guild?.Name, 60),
			expireTime = guild == null ? 0 : mercenary.Expire,
		};
	}

	/// <summary>
	/// Tells an online player his mercenary state.
	/// </summary>
	static void Tell(long account)
	{
		Account player = Server.State.Find(account);
		if (player != null)
			Game.SessionOf(account)?.Send(new P_GC_UPDATE_MERCENARY_USER_INFO { userInfo = Login.Info(player), userMecenaryInfo = MercenaryInfo(account) });
	}
}
