// Plain stand-in for the game's servers: missions, the mailbox, friends and rankings. Mission definitions
// come from the server table data/Server/missions (their windows from today's date), each account's
// progress is counted from the mission log events the client reports, and a taken reward goes to the
// mailbox; taking a mail puts its item into the account. The friend API keeps requests and friends on
// both accounts; rankings order the accounts by what they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObveVik.Packet;

public static class Social
{
	const int PageSize = 20;
	/// <summary>
	/// Last week's rankers that the client is sent: the three that its loading screen shows.
	/// </summary>
	const int Rankers = 3;
	const long Day = 86400, Week = 7 * Day;
	const int MailDays = 31;

	class MissionRow
	{
		public int Type, Category, Group, WeekDay, PurchaseGroup, CompleteType, RewardType, RewardId;
		public long Seq, Parent, CompleteValue, RewardValue;
		public string Title, Desc;
	}

	internal static void Register()
	{
		Web.On("missions", request => Missions(m => m.Type != (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN));
		Web.On("purchase_missions2", request => Missions(m => m.Type == (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN));
		Game.On<P_CG_NOTICE_USER_MISSION>((s, p) => Progress(s, p.mltType, count => count + 1));
		Game.On<P_CG_CHECK_FRIENDS_COUNT>((s, p) => Progress(s, (int)Define.MISSION_LOG_TYPE.MLT_FRIENDS_COUNT, count => s.Account.Friends.Count));
		Game.On<P_CG_REWARD_USER_MISSION>(OnRewardMission);
		Game.On<P_CG_RECEIVE_MAIL>(OnReceiveMail);
		Web.On("GetAllFriendList", request => Users(Server.State.Find(request.Long("userKey"))?.Friends));
		Web.On("GetFriendRequestList", request => Users(Server.State.Find(request.Long("userKey"))?.FriendRequests));
		Web.On("GetFriendRecommendList", request => Users(Server.State.Accounts.Values.OrderByDescending(a => a.CreateTime).Take(PageSize).Select(a => a.Seq)));
		Web.On("GetUsersInfo", request => Users((request.Form.GetValueOrDefault("strListUserKey") ?? "").Split(',').Select(k => long.TryParse(k, out long seq) ? seq : 0)));
		Web.On("GetUsersInfoByNickName", request => Users(new[] { Server.State.FindByNickname(request.Form.GetValueOrDefault("recverUserNickName"))?.Seq ?? 0 }));
		Web.On("RequestFriend", RequestFriend);
		Web.On("AcceptFriend", request => Answer(request, "acceptUserKey", true));
		Web.On("DenyFriend", request => Answer(request, "denyUserKey", false));
		Web.On("DeleteFriend", DeleteFriend);
		Game.On<P_CG_USER_DETAIL_INFO>(OnUserDetail);
		Game.On<P_CG_USER_RECOMMEND_INFO>((s, p) => OnRecommendInfo(s));
		Game.On<P_CG_RECOMMEND_USER>(OnRecommendUser);
		Game.On<P_CG_REWARD_RECOMMEND_ACHIEVE>(OnRecommendAchieve);
		Web.On("GetAssetRankList", request => RankList(AssetRanking(), (int)request.Long("minRank"), (int)request.Long("maxRank")));
		Web.On("GetMyAssetRankInfo", MyAssetRank);
		Web.On("GetLadderGroupRankList", request => RankList(LadderRanking(), 1, PageSize));
		Web.On("GetUserLadderGroupRankInfo", MyLadderRank);
		Game.On<P_CG_HALL_OF_FAME_REWARD_LIST>((s, p) => s.Send(new P_GC_HALL_OF_FAME_REWARD_LIST { listCount = s.Account?.HallOfFame.Count ?? 0, rewardList = s.Account?.HallOfFame ?? new List<int>() }));
		Game.On<P_CG_HALL_OF_FAME_REWARD>(OnHallOfFameReward);
		Game.On<P_CG_TOURNAMENT_TOP_RECORD>(OnTopRecord);
		Web.On("GetLastWeekRanker", request => new JObject { ["result"] = 0, ["lstLastWeekSeasonRanker"] = Ranked(LastWeek(s => s.LastWeekLadder), 1, Rankers),
			["lstLastWeekAssetRanker"] = Ranked(LastWeek(s => s.LastWeekAsset), 1, Rankers) }.ToString());
	}

	#region Missions

	static List<MissionRow> MissionRows() => Tables.Rows("Server/missions").Select(r => new MissionRow
	{
		Type = Int(r, "mission_type"), Seq = (long)r["mission_seq"], Category = Int(r, "mission_category"), Group = Int(r, "mission_group"), Parent = (long)r["parent_seq"],
		WeekDay = Int(r, "week_day"), PurchaseGroup = Int(r, "purchase_group"), CompleteType = Int(r, "complete_type"), CompleteValue = (long)r["complete_arg1"],
		RewardType = Int(r, "reward_ItemType"), RewardId = Int(r, "reward_iteminfoID"), RewardValue = (long)r["reward_iteminfo_value"], Title = (string)r["mission_title"], Desc = (string)r["desc"],
	}).ToList();

	static int Int(Dictionary<string, object> row, string field) => (int)(long)row[field];

	/// <summary>
	/// The window a mission of this type runs in: daily ones today (UTC), period ones this week from
	/// Monday, the others a year from now.
	/// </summary>
	static (long start, long end) Window(int type)
	{
		long now = Server.Now();
		if (type == (int)Define.USER_MISSION_TYPE.MT_DAILY)
			return (now - now % Day, now - now % Day + Day);
		if (type == (int)Define.USER_MISSION_TYPE.MT_PERIOD_MAIN || type == (int)Define.USER_MISSION_TYPE.MT_PERIOD_SUB)
		{
			long monday = now - (now - 4 * Day) % Week;
			return (monday, monday + Week);
		}
		return (0, now + 365 * Day);
	}

	static string Missions(Func<MissionRow, bool> which)
	{
		List<MissionRow> rows = MissionRows();
		var list = new JArray(rows.Where(m => m.Parent == 0 && which(m)).Select(m => MissionJson(m, rows)));
		return new JObject { ["result"] = 0, ["lstItem"] = list, ["guildMissionTimeInfo"] = new JObject() }.ToString();
	}

	static JObject MissionJson(MissionRow m, List<MissionRow> rows)
	{
		(long start, long end) = Window(m.Type);
		var subs = new JArray(rows.Where(s => s.Parent == m.Seq).Select(s => MissionJson(s, rows)));
		return new JObject
		{
			["mission_type"] = m.Type, ["mission_seq"] = m.Seq, ["mission_category"] = m.Category, ["mission_group"] = m.Group, ["display_order"] = m.Seq,
			["mission_title"] = m.Title, ["desc"] = m.Desc, ["complete_type"] = m.CompleteType, ["complete_arg1"] = m.CompleteValue,
			["reward"] = new JObject { ["reward_ItemType"] = m.RewardType, ["reward_iteminfoID"] = m.RewardId, ["reward_iteminfo_value"] = m.RewardValue },
			["start_time"] = start, ["end_time"] = end, ["week_day"] = m.WeekDay, ["purchase_group"] = m.PurchaseGroup,
			[m.Type == (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN ? "lstMissionInfoPurchase" : "lstMissionInfoPeriod"] = subs,
		};
	}

	/// <summary>
	/// The account's record of a mission, begun afresh when its window has moved on since it began;
	/// null (with create false) when there is none.
	/// </summary>
	static USER_MISSION_INFO Record(Account account, MissionRow m, bool create)
	{
		USER_MISSION_INFO record = account.Missions.Find(r => r.mission_type == m.Type && r.mission_seq == m.Seq);
		long start = Window(m.Type).start;
		if (record != null && record.begin_time < start)
		{
			account.Missions.Remove(record);
			record = null;
		}
		if (record == null && create)
			account.Missions.Add(record = new USER_MISSION_INFO { mission_type = m.Type, mission_seq = m.Seq, begin_time = Math.Max(start, 1) });
		return record;
	}

	/// <summary>
	/// A mission log event: every unrewarded mission it completes counts on (up to its target; a mission
	/// pass's only once that pass is bought), and the client hears of each record, new or changed.
	/// </summary>
	static void Progress(GameSession session, int logType, Func<long, long> count)
	{
		if (session.Account == null)
			return;
		foreach (MissionRow m in MissionRows().Where(m => m.CompleteType == logType && m.PurchaseGroup <= session.Account.PurchaseMission))
		{
			bool known = Record(session.Account, m, false) != null;
			USER_MISSION_INFO record = Record(session.Account, m, true);
			if (record.rval || record.cval >= m.CompleteValue)
				continue;
			record.cval = Math.Min(count(record.cval), m.CompleteValue);
			if (known)
				session.Send(new P_GC_UPDATE_USER_MISSION { userMissionInfo = record, optionValue = record.option_value });
			else
				session.Send(new P_GC_INSERT_USER_MISSION { userMissionInfo = record, optionValue = record.option_value });
		}
		Server.State.Save();
	}

	/// <summary>
	/// A completed, unrewarded mission's reward goes to the mailbox; a sub-mission's reward counts
	/// on its main mission.
	/// </summary>
	static void OnRewardMission(GameSession session, P_CG_REWARD_USER_MISSION packet)
	{
		if (session.Account == null)
			return;
		List<MissionRow> rows = MissionRows();
		MissionRow m = rows.Find(r => r.Type == packet.mission_type && r.Seq == packet.mission_seq);
		USER_MISSION_INFO record = m == null ? null : Record(session.Account, m, false);
		if (record == null || record.rval || record.cval < m.CompleteValue)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_RECEIVE_MISSION_REWARD });
			return;
		}
		record.rval = true;
		AddMail(session.Account, "", m.Title, (int)Define.MAIL_STRING_TYPE.STRING_MISSION, m.RewardType, m.RewardId, m.RewardValue);
		MissionRow main = rows.Find(r => r.Seq == m.Parent);
		if (main != null)
		{
			USER_MISSION_INFO mainRecord = Record(session.Account, main, true);
			mainRecord.cval = Math.Min(mainRecord.cval + 1, main.CompleteValue);
			session.Send(new P_GC_UPDATE_USER_MISSION { userMissionInfo = mainRecord, optionValue = mainRecord.option_value });
		}
		Server.State.Save();
		session.Send(new P_GC_REWARD_USER_MISSION { userMissionInfo = record });
	}

	#endregion

	#region Mail

	public static void AddMail(Account account, string sender, string message, int stringType, int itemType, int itemId, long value)
	{
		long now = Server.Now();
		account.Mails.Add(new USER_MAIL_INFO
		{
			seq = Server.State.NewSeq(), nickName = Wire.Text(sender, 61), message = Wire.Text(message, 129), stringType = stringType,
			sendTime = now, limitTime = now + MailDays * Day, iteminfo_ID = itemId, itemType = itemType, itemValue = value,
		});
	}

	/// <summary>
	/// Takes a mail: its currency goes into the wallet, any other item is added to (or stacked on)
	/// the account's other items.
	/// </summary>
	static void OnReceiveMail(GameSession session, P_CG_RECEIVE_MAIL packet)
	{
		Account account = session.Account;
		USER_MAIL_INFO mail = account?.Mails.Find(m => m.seq == packet.userMailInfo.seq);
		if (mail == null)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_RECEIVE_MAIL });
			return;
		}
		account.Mails.Remove(mail);
		if (TimeBoxes.Receive(session, account, mail) || Inventory.ReceiveCharacter(session, account, mail) || Boxes.Receive(session, account, mail, packet.selectIndex))
		{
			Server.State.Save();
			return;
		}
		string wallet = Shop.Purse(mail.itemType);
		if (wallet != null)
		{
			var field = typeof(WALLET_INFO).GetField(wallet);
			field.SetValue(account.Wallet, (long)field.GetValue(account.Wallet) + mail.itemValue);
			session.Send(new P_GC_RECEIVE_MAIL_WALLET { mailSeq = mail.seq, walletInfo = account.Wallet });
		}
		else
		{
			USER_ITEM_OTHER item = account.Others.Find(o => o.itemtype == mail.itemType && o.iteminfo_ID == mail.iteminfo_ID);
			if (item == null)
				account.Others.Add(item = new USER_ITEM_OTHER { seq = Server.State.NewSeq(), itemtype = mail.itemType, iteminfo_ID = mail.iteminfo_ID, limittime = -1 });
			item.value += mail.itemValue;
			session.Send(new P_GC_RECEIVE_MAIL_OTHER { mailSeq = mail.seq, userItemInfo = item });
		}
		Server.State.Save();
	}

	#endregion

	#region Friends

	/// <summary>
	/// A player as the friend and rank lists show one.
	/// </summary>
	static JObject User(Account account)
	{
		USER_ITEM_CHARACTER character = account.Characters.Find(c => c.seq == account.EquippedCharacter);
		return new JObject
		{
			["userkey"] = account.Seq, ["nickname"] = account.Nickname, ["exp"] = account.Exp, ["iteminfo_char_ID"] = character?.iteminfo_char_ID ?? 0,
			["grade"] = character?.grade ?? 0, ["mcc"] = account.Mcc, ["sex"] = account.Sex, ["login_time"] = account.CreateTime, ["logout_time"] = 0,
			["picture_reject_flag"] = true, ["friend_search_flag"] = true,
		};
	}

	static string Users(IEnumerable<long> seqs)
	{
		var list = new JArray((seqs ?? new long[0]).Select(seq => Server.State.Find(seq)).Where(a => a != null).Select(User));
		return new JObject { ["result"] = 0, ["lstUserInfo"] = list }.ToString();
	}

	/// <summary>
	/// A player's profile: who they are, what they have equipped and their game record.
	/// </summary>
	static void OnUserDetail(GameSession session, P_CG_USER_DETAIL_INFO packet)
	{
		Account account = Server.State.Find(packet.guestAccID);
		if (account == null)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USER_DETAIL_INFO });
			return;
		}
		session.Send(new P_GC_USER_DETAIL_INFO { userInfo = Login.Info(account), equipInfo = Login.Equip(account), gameRecordInfo = account.Record });
	}

	static string Result(int result, string key = null, long value = 0)
	{
		var json = new JObject { ["result"] = result };
		if (key != null)
			json[key] = value;
		return json.ToString();
	}

	/// <summary>
	/// A request waits on the receiver's list; none to oneself, to a friend, or twice.
	/// </summary>
	static string RequestFriend(WebRequest request)
	{
		Account sender = Server.State.Find(request.Long("senderUserKey")), receiver = Server.State.Find(request.Long("recverUserKey"));
		if (sender == null || receiver == null || sender == receiver || sender.Friends.Contains(receiver.Seq) || receiver.FriendRequests.Contains(sender.Seq))
			return Result(-1);
		receiver.FriendRequests.Add(sender.Seq);
		Server.State.Save();
		return Result(0);
	}

	/// <summary>
	/// Accepting or denying a request takes it off the list; accepting makes both friends.
	/// </summary>
	static string Answer(WebRequest request, string key, bool accept)
	{
		Account account = Server.State.Find(request.Long("userKey")), other = Server.State.Find(request.Long(key));
		if (account == null || other == null || !account.FriendRequests.Remove(other.Seq))
			return Result(-1);
		if (accept && !account.Friends.Contains(other.Seq))
		{
			account.Friends.Add(other.Seq);
			other.Friends.Add(account.Seq);
		}
		Server.State.Save();
		return Result(0, key, other.Seq);
	}

	static string DeleteFriend(WebRequest request)
	{
		Account account = Server.State.Find(request.Long("userKey")), other = Server.State.Find(request.Long("deleteUserKey"));
		if (account == null || other == null || !account.Friends.Remove(other.Seq))
			return Result(-1);
		other.Friends.Remove(account.Seq);
		Server.State.Save();
		return Result(0, "deleteUserKey", other.Seq);
	}

	#endregion

	#region Recommender

	/// <summary>
	/// The account's recommender, the rewards it took, and the accounts that named it with their exp
	/// (the client's 100 slots, the rest empty).
	/// </summary>
	static void OnRecommendInfo(GameSession session)
	{
		Account account = session.Account;
		if (account == null)
			return;
		var reply = new P_GC_USER_RECOMMEND_INFO { recommendee_account_Seq = account.Recommender, achieved = account.RecommendAchieved };
		List<Account> named = Recommended(account);
		for (int i = 0; i < reply.recommendInfo.Length; i++)
			reply.recommendInfo[i] = i < named.Count ? new USER_RECOMMEND_INFO { account_Seq = named[i].Seq, exp = named[i].Exp } : new USER_RECOMMEND_INFO();
		session.Send(reply);
	}

	static List<Account> Recommended(Account account) => Server.State.Accounts.Values.Where(a => a.Recommender == account.Seq).OrderBy(a => a.Seq).ToList();

	/// <summary>
	/// A recommender is named once, by the recommend_info row: the player at most its limit_level, the
	/// recommender another account of at least its recommend_limit_level, named by fewer than its
	/// recommendMax; the row's reward is mailed.
	/// </summary>
	static void OnRecommendUser(GameSession session, P_CG_RECOMMEND_USER packet)
	{
		Account account = session.Account, recommender = Server.State.Find(packet.recommend_account_Seq);
		Dictionary<string, object> row = Tables.Rows("recommend_info").FirstOrDefault();
		if (account == null || recommender == null || recommender == account || row == null || account.Recommender != 0
			|| Tables.UserLevel(account.Exp) > Int(row, "limit_level") || Tables.UserLevel(recommender.Exp) < Int(row, "recommend_limit_level"))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_RECOMMEND_USER });
			return;
		}
		if (Recommended(recommender).Count >= Int(row, "recommendMax"))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_RECOMMEND_MAX_USER });
			return;
		}
		account.Recommender = recommender.Seq;
		AddMail(account, "", (string)row["messageIndex"], (int)Define.MAIL_STRING_TYPE.STRING_INDEX, Int(row, "reward_ItemType"), Int(row, "reward_iteminfoID"), (long)row["reward_iteminfo_value"]);
		Server.State.Save();
		session.Send(new P_GC_RECOMMEND_USER { recommendee_account_Seq = recommender.Seq, userMailInfo = account.Mails.Last() });
	}

	/// <summary>
	/// A recommend_reward_achieve row's reward, once, when at least its achieve_limit_value of the
	/// accounts that named this one have reached its achieve_level.
	/// </summary>
	static void OnRecommendAchieve(GameSession session, P_CG_REWARD_RECOMMEND_ACHIEVE packet)
	{
		Account account = session.Account;
		List<Dictionary<string, object>> rows = Tables.Rows("recommend_reward_achieve");
		int place = rows.FindIndex(r => Int(r, "index") == packet.reward_index);
		if (account == null || place < 0 || place >= account.RecommendAchieved.Length || account.RecommendAchieved[place]
			|| Recommended(account).Count(a => Tables.UserLevel(a.Exp) >= Int(rows[place], "achieve_level")) < Int(rows[place], "achieve_limit_value"))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_REWARD_RECOMMEND_ACHIEVE });
			return;
		}
		account.RecommendAchieved[place] = true;
		AddMail(account, "", (string)rows[place]["messageIndex"], (int)Define.MAIL_STRING_TYPE.STRING_INDEX, Int(rows[place], "reward_ItemType"),
			Int(rows[place], "reward_iteminfoID"), (long)rows[place]["reward_iteminfo_value"]);
		Server.State.Save();
		session.Send(new P_GC_REWARD_RECOMMEND_ACHIEVE { achieved = account.RecommendAchieved, userMailInfo = account.Mails.Last() });
	}

	#endregion

	#region Rankings

	/// <summary>
	/// The asset ranking: every account by the joy it holds, most first.
	/// </summary>
	static List<(Account account, long point)> AssetRanking() => Server.State.Accounts.Values
		.Select(a => (a, a.Wallet.joy_value)).OrderByDescending(r => r.Item2).ThenBy(r => r.a.Seq).ToList();

	/// <summary>
	/// The ladder ranking (one group): every account by its week rank point, then its exp.
	/// </summary>
	static List<(Account account, long point)> LadderRanking() => Server.State.Accounts.Values
		.OrderByDescending(a => a.Record.weekRankPoint).ThenByDescending(a => a.Exp).ThenBy(a => a.Seq).Select(a => (a, a.Record.weekRankPoint)).ToList();

	/// <summary>
	/// The week the rankings run in (its Monday): once one has ended, its standings are kept as last
	/// week's (the state file's lists stand until then), each account with its point, best first.
	/// </summary>
	static List<(Account account, long point)> LastWeek(Func<ServerState, List<long[]>> ranks)
	{
		long now = Server.Now(), monday = now - (now - 4 * Day) % Week;
		ServerState state = Server.State;
		if (state.RankWeek < monday)
		{
			if (state.RankWeek != 0)
			{
				state.LastWeekAsset = AssetRanking().Select(r => new[] { r.account.Seq, r.point }).ToList();
				state.LastWeekLadder = LadderRanking().Select(r => new[] { r.account.Seq, r.point }).ToList();
			}
			state.RankWeek = monday;
			state.Save();
		}
		return ranks(state).Select(r => (account: state.Find(r[0]), point: r[1])).Where(r => r.account != null).ToList();
	}

	static JArray Ranked(List<(Account account, long point)> ranking, int first, int last)
	{
		var list = new JArray();
		for (int rank = Math.Max(first, 1); rank <= Math.Min(last, ranking.Count); rank++)
		{
			JObject user = User(ranking[rank - 1].account);
			user["rank"] = rank;
			user["rankpoint"] = ranking[rank - 1].point;
			list.Add(user);
		}
		return list;
	}

	static string RankList(List<(Account account, long point)> ranking, int first, int last) => new JObject { ["result"] = 0, ["lstUserInfo"] = Ranked(ranking, first, last) }.ToString();

	static JObject MyRank(List<(Account account, long point)> ranking, long seq)
	{
		int index = ranking.FindIndex(r => r.account.Seq == seq);
		return new JObject { ["rank"] = index + 1, ["rankpoint"] = index < 0 ? 0 : ranking[index].point };
	}

	static string MyAssetRank(WebRequest request)
	{
		JObject last = MyRank(LastWeek(s => s.LastWeekAsset), request.Long("userKey"));
		long monday = Server.State.RankWeek;
		return new JObject
		{
			["result"] = 0, ["curWeekMyInfo"] = MyRank(AssetRanking(), request.Long("userKey")), ["lastWeekMyInfo"] = last,
			["lastRankName"] = Server.State.LastWeekAsset.Count == 0 ? "" : DateTimeOffset.FromUnixTimeSeconds(monday - Week).ToString("yyyyMMdd"),
			["thisWeekTime"] = monday, ["nextWeekTime"] = monday + Week,
		}.ToString();
	}

	static string MyLadderRank(WebRequest request)
	{
		Account account = Server.State.Find(request.Long("userKey"));
		JObject mine = MyRank(LadderRanking(), request.Long("userKey"));
		var info = new JObject
		{
			["curWeekLadderGrade"] = account?.Record.ladder_grade ?? 0, ["curWeekLadderGroup"] = account?.Record.ladder_group ?? 0,
			["curWeekLadderRank"] = mine["rank"], ["curWeekLadderPoint"] = mine["rankpoint"],
		};
		return new JObject { ["result"] = 0, ["ladderRankInfo"] = info }.ToString();
	}

	/// <summary>
	/// Watching a hall-of-fame final to its end earns the table's reward once per tournament, by mail.
	/// </summary>
	static void OnHallOfFameReward(GameSession session, P_CG_HALL_OF_FAME_REWARD packet)
	{
		Account account = session.Account;
		bool listed = Tables.Find("HallofFame", "id", packet.tournamentID) != null;
		Dictionary<string, object> reward = Tables.Rows("HallofFame_Reward").LastOrDefault();
		if (account == null || !listed || reward == null || account.HallOfFame.Contains(packet.tournamentID))
			return;
		account.HallOfFame.Add(packet.tournamentID);
		AddMail(account, "", (string)reward["messageIndex"], (int)Define.MAIL_STRING_TYPE.STRING_INDEX, Int(reward, "reward_ItemType"), Int(reward, "reward_iteminfoID"), (long)reward["reward_iteminfo_value"]);
		Server.State.Save();
		session.Send(new P_GC_HALL_OF_FAME_REWARD { tournamentID = packet.tournamentID, rewardMailInfo = account.Mails.Last() });
	}

	/// <summary>
	/// A hall-of-fame final's record: its winner and, to watch, the last match played with him (none:
	/// room 0, which the observer socket answers as gone).
	/// </summary>
	static void OnTopRecord(GameSession session, P_CG_TOURNAMENT_TOP_RECORD packet)
	{
		Dictionary<string, object> row = Tables.Find("HallofFame", "id", packet.lastTournamentID);
		if (row == null)
			return;
		long winner = (long)row["winnerSeq"];
		(long room, long start) = Match.LastPlayed(winner);
		session.Send(new P_GC_TOURNAMENT_TOP_RECORD { record = new TOURNAMENT_TOP_RECORD { tournamentID = packet.lastTournamentID,
			name = Wire.Text((string)row["tournamentName"], 32), winnerAccountSeq = winner, replayGameserverID = 1, replayRoomStartTime = start, replayGameroomID = room } });
	}

	#endregion
}
