// Plain stand-in for the game's servers: what the client asks for on its way to the lobby. The paged
// inventory lists answer what the account owns, 20 to a page after the last seq the client holds, with
// maxCount the whole count; skill-mix fever closes the chain. The web requests that login fires answer
// result 0 with nothing held: no guild-skin missions (the missions are Social's), images, hot times, packages or bonuses.
using System;
using System.Collections.Generic;
using System.Linq;
using ObveVik.Packet;

public static class Lobby
{
	const int PageSize = 20;

	internal static void Register()
	{
		Game.On<P_CG_USER_ITEM_CHARACTER_LIST>((s, p) => Page(s, a => a.Characters, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_CHARACTER_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_ITEM_HIDDEN_CARD_LIST>((s, p) => Page(s, a => a.HiddenCards, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_HIDDEN_CARD_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_TITLE_LIST>((s, p) => Page(s, a => a.Titles, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_TITLE_LIST { maxCount = n, itemList = l }));
		Game.On<P_CG_USER_ITEM_DICE_LIST>((s, p) => Page(s, a => a.Dice, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_DICE_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_ITEM_GOODS_LIST>((s, p) => Page(s, a => a.Goods, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_GOODS_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_ITEM_OTHER_LIST>((s, p) => Page(s, a => a.Others, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_OTHER_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_ITEM_SKILLCARD_LIST>((s, p) => Page(s, a => a.SkillCards, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_ITEM_SKILLCARD_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_STORYMODE_LIST>((s, p) => Page(s, a => a.Stories, i => i.seq, p.lastSeq, (n, l) => new P_GC_STORYMODE_LIST { maxCount = n, substoryList = l }));
		Game.On<P_CG_USER_MALL_INFO_LIST>((s, p) => Page(s, a => a.Malls, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_MALL_INFO_LIST { maxCount = n, mallInfoList = l }));
		Game.On<P_CG_USER_MISSION_LIST>(OnMissionList);
		// Asked for on entering the lobby.
		Game.On<P_CG_USER_MAIL_LIST>((s, p) => Page(s, a => a.Mails, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_MAIL_LIST { maxCount = n, mailList = l }));
		Game.On<P_CG_USER_POPUPSTORE_LIST>((s, p) => Page(s, a => a.PopupStores, i => i.popupstoreID, p.lastID, (n, l) => new P_GC_USER_POPUPSTORE_LIST { count = n, popupstoreInfos = l }));
		Game.On<P_CG_USER_MAKE_ITEM_LIST>((s, p) => Page(s, a => a.MakeItems, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_MAKE_ITEM_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_MISSION_COMPLETE_ITEM_LIST>((s, p) => Page(s, a => a.CompleteItems, i => i.seq, p.lastSeq, (n, l) => new P_GC_USER_MISSION_COMPLETE_ITEM_LIST { maxCount = n, itemlList = l }));
		Game.On<P_CG_USER_MISSION_GUIDE_EXTRA_REWARD>((s, p) => s.Send(new P_GC_USER_MISSION_GUIDE_EXTRA_REWARD()));
		Game.On<P_CG_UPDATE_GAME_RECORD_INFO>(OnGameRecord);
		Game.On<P_CG_SKILLMIX_FEVER_INFO>((s, p) => s.Send(new P_GC_SKILLMIX_FEVER_INFO()));
		Game.On<P_CG_TODAY_MAP_INFO>((s, p) => OnTodayMap(s));
		Match.Ended += OnDayMapPlayed;
		Web.OnEmpty("guild_skin_missions2", typeof(PacketReceiveGuildSkinMissions));
		Web.OnEmpty("MiscDisplayImageInfo", typeof(PacketReceiveMiscDisplayImageList));
		Web.OnEmpty("MiscSkillMixHottime", typeof(PacketReceiveSkillMixHottime));
		Web.OnEmpty("MiscItemGetInfo", typeof(PacketReceiveMiscItemGetInfo));
		Web.OnEmpty("GetWebDataMonthlyLimitedPackage", typeof(PacketReceiveGetWebDataMonthlyLimitedPackage));
		Web.OnEmpty("GetUserBillingInfo", typeof(PacketReceiveGetUserBillingInfo));
		Web.OnEmpty("VerifiedEmail", typeof(PacketReceiveVerifiedEmail));
		Web.OnEmpty("MiscProductBonus", typeof(PacketReceiveGetWebDataProductBonus));
		Web.OnEmpty("MiscGetUserProductBonusList", typeof(PacketReceiveGetUserProductBonusList));
	}

	/// <summary>
	/// Sends the page of the account's list that follows lastSeq (all of it from the start when lastSeq
	/// is not in the list), with the list's whole count.
	/// </summary>
	static void Page<T>(GameSession session, Func<Account, List<T>> list, Func<T, long> seq, long lastSeq, Func<int, T[], PACKET_BASE> packet)
	{
		if (session.Account == null)
			return;
		List<T> items = list(session.Account);
		int start = items.FindIndex(i => seq(i) == lastSeq) + 1;
		session.Send(packet(items.Count, items.Skip(start).Take(PageSize).ToArray()));
	}

	static void OnMissionList(GameSession session, P_CG_USER_MISSION_LIST packet)
	{
		if (session.Account == null)
			return;
		List<USER_MISSION_INFO> missions = session.Account.Missions;
		int start = missions.FindIndex(m => m.mission_seq == packet.lastMissionSeq) + 1;
		USER_MISSION_INFO[] page = missions.Skip(start).Take(PageSize).ToArray();
		bool last = start + page.Length >= missions.Count;
		session.Send(new P_GC_USER_MISSION_LIST
		{
			missionInfo = page,
			nextMissionType = last ? -1 : page[page.Length - 1].mission_type,
			nextMissionSeq = last ? 0 : page[page.Length - 1].mission_seq,
		});
	}

	/// <summary>
	/// Today's map (UTC): the row of data/Server/todaymap for the day's number, in turn.
	/// </summary>
	static Dictionary<string, object> TodayMap(out long day)
	{
		List<Dictionary<string, object>> rows = Tables.Rows("Server/todaymap");
		day = Server.Now() / 86400;
		return rows.Count == 0 ? null : rows[(int)(day % rows.Count)];
	}

	/// <summary>
	/// Today's map until the day's end, its mission (plays that earn its bonus, and the bonus) and the
	/// account's grade plays on it today.
	/// </summary>
	static void OnTodayMap(GameSession session)
	{
		Dictionary<string, object> row = TodayMap(out long day);
		if (row == null || session.Account == null)
			return;
		session.Send(new P_GC_TODAY_MAP_INFO { dayMapIndex = (int)Tables.Int(row, "mapID"), limitDayMapTime = (day + 1) * 86400, dayMapMissionMaxCount = (int)Tables.Int(row, "missionMaxCount"),
			dayMapMissionValue = (int)Tables.Int(row, "missionValue"), userTodayMapInfo = new USER_TODAYMAP_INFO { playcount = session.Account.DayMapDay == day ? session.Account.DayMapPlays : 0, beginTime = day * 86400 } });
	}

	/// <summary>
	/// A grade match played to its end on today's map counts for the player's day.
	/// </summary>
	static void OnDayMapPlayed(GameSession session, bool win, ROOM_INFO room)
	{
		Account account = session?.Account;
		Dictionary<string, object> row = TodayMap(out long day);
		if (account == null || row == null || room.mapID != Tables.Int(row, "mapID") || !PlayTypeHelper.Instance().IsPlayTypeGrade((Define.PLAY_TYPE)room.playType))
			return;
		account.DayMapPlays = account.DayMapDay == day ? account.DayMapPlays + 1 : 1;
		account.DayMapDay = day;
		Server.State.Save();
	}

	static void OnGameRecord(GameSession session, P_CG_UPDATE_GAME_RECORD_INFO packet)
	{
		long now = Server.Now();
		long week = 7 * 86400;
		var reply = new P_GC_UPDATE_GAME_RECORD_INFO { nextWeekRankTime = now - now % week + week, gameRecord = session.Account?.Record ?? new USER_GAME_RECORD() };
		reply.gameRecord.ladder_grade = session.Account?.LadderGrade ?? 0;
		session.Send(reply);
	}
}
