// Plain stand-in for the game's servers: the newbie and comeback stamps. Each takes one stamp a day while
// the account's period lasts, its reward (the row of the account's newbestamp_N / comebackstamp_N table at
// the stamp count) sent as mail. A joy recovery gives back the channel's share (Channel_Grade_Info joyRecovery
// percent) of the last game's recoverable joy, paid in cash at joyRecoveryPerCash joy a cash, once a day; a joy
// shield, after a disconnected game, its joyShield percent of the joy lost, free, the VIP grade's joyShieldCount a day. The
// app review's reward (the appreview row) is mailed once; a share's (the snsreward row of its kind) once a
// row's period. The time stamp takes the next row of normal_timestamp_N once its delaySec has passed since the
// last, the banner guide (data/Server/user_guide_popup) carrying its page.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public static class Events
{
	internal static void Register()
	{
		Game.On<P_CG_USE_NEWBE_STAMP>((session, packet) => Stamp(session, "newbestamp_", PACKET_ERROR_CODE.ERROR_USE_NEWBE_STAMP,
			s => s.isNewbe ? s.newbeStampIndex : 0, s => s.newbeStampLimittime, s => ref s.newbeStampCount, s => ref s.newbeStampTime,
			s => new P_GC_USE_NEWBE_STAMP { newbeStampInfo = s }));
		Game.On<P_CG_USE_COMEBACK_STAMP>((session, packet) => Stamp(session, "comebackstamp_", PACKET_ERROR_CODE.ERROR_USE_COMEBACK_STAMP,
			s => s.comebackuserDate > 0 ? s.comebackuserIndex : 0, s => s.comebackuserStampLimittime, s => ref s.comebackuserStampCount, s => ref s.comebackuserStampTime,
			s => new P_GC_USE_COMEBACK_STAMP { userMonthStampInfo = s }));
		Game.On<P_CG_USE_JOY_RECOVERY>(OnJoyRecovery);
		Game.On<P_CG_USE_JOY_SHIELD>(OnJoyShield);
		Game.On<P_CG_USE_TIME_STAMP_NORMAL>(OnTimeStamp);
		Web.On("MiscUserGuidePopup", request =>
		{
			JObject reply = Web.Empty(typeof(ObveVik.Packet.PacketReceiveMiscUserGuidePopup));
			reply["userGuidePopupList"] = JArray.FromObject(Tables.Rows("Server/user_guide_popup"));
			return reply.ToString();
		});
		Game.On<P_CG_USE_APP_REVIEW>(OnAppReview);
		Game.On<P_CG_USE_SNS_REWARD>(OnShareReward);
	}

	static void OnJoyRecovery(GameSession session, P_CG_USE_JOY_RECOVERY packet)
	{
		Account account = session.Account;
		Dictionary<string, object> channel = account == null ? null : Tables.Find("Channel_Grade_Info", "playtype", account.Record.lastGameType);
		long joy = channel == null ? 0 : account.Record.recovery_able_joy * Convert.ToInt64(channel["joyRecovery"]) / 100;
		long price = joy / Math.Max(1, Convert.ToInt64(channel?["joyRecoveryPerCash"] ?? 1L));
		if (joy <= 0 || account.Wallet.cash_value < price || account.Charge.limitchargetime_recovery > Server.Now())
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_JOY_RECOVERY });
			return;
		}
		account.Wallet.cash_value -= price;
		account.Wallet.joy_value += joy;
		account.Record.recovery_able_joy = 0;
		account.Charge.limitchargetime_recovery = Server.Now() + 86400;
		Server.State.Save();
		session.Send(new P_GC_USE_JOY_RECOVERY { chargeInfo = account.Charge, walletInfo = account.Wallet });
	}

	static void OnTimeStamp(GameSession session, P_CG_USE_TIME_STAMP_NORMAL packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		USER_MONTH_STAMP_INFO stamps = account.Stamps;
		List<Dictionary<string, object>> rows = Tables.Rows("normal_timestamp_" + stamps.normalStampIndex);
		Dictionary<string, object> row = rows.Count == 0 ? null : rows[stamps.normalStampCount % rows.Count];
		if (row == null || Server.Now() < stamps.normalStampTime + Convert.ToInt64(row["delaySec"]))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_TIME_STAMP_NORMAL });
			return;
		}
		Rewards.Mail(account, "time stamp " + row["count"], Convert.ToInt32(row["reward_ItemType"]), Convert.ToInt32(row["reward_iteminfoID"]), Convert.ToInt64(row["reward_iteminfo_value"]));
		stamps.normalStampCount++;
		stamps.normalStampTime = Server.Now();
		Server.State.Save();
		session.Send(new P_GC_USE_TIME_STAMP_NORMAL { userMonthStampInfo = stamps });
	}

	static void OnJoyShield(GameSession session, P_CG_USE_JOY_SHIELD packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		Dictionary<string, object> channel = Tables.Find("Channel_Grade_Info", "playtype", account.Record.lastGameType);
		long joy = channel == null ? 0 : account.Record.lastJoyValue * Convert.ToInt64(channel["joyShield"]) / 100, now = Server.Now();
		USER_CHARGE_INFO charge = account.Charge;
		if (charge.limitchargetime_shield <= now)
			charge.usecount_shield = 0;
		int most = Rewards.VipRow(account) is byte[] vip ? BitConverter.ToInt32(vip, 80) : 0;
		if (joy <= 0 || account.Record.lastType != (int)Define.GAME_END_TYPE.GET_DISCONNECTED || charge.usecount_shield >= most)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_JOY_SHIELD });
			return;
		}
		account.Wallet.joy_value += joy;
		account.Record.lastType = (int)Define.GAME_END_TYPE.GET_NORMAL;
		charge.usecount_shield++;
		charge.limitchargetime_shield = now - now % 86400 + 86400;
		Server.State.Save();
		session.Send(new P_GC_USE_JOY_SHIELD { chargeInfo = charge, walletInfo = account.Wallet });
	}

	delegate ref T Field<T>(USER_MONTH_STAMP_INFO stamps);

	static void Stamp(GameSession session, string table, PACKET_ERROR_CODE refusal, Func<USER_MONTH_STAMP_INFO, int> index, Func<USER_MONTH_STAMP_INFO, long> limit,
		Field<int> count, Field<long> time, Func<USER_MONTH_STAMP_INFO, PACKET_BASE> reply)
	{
		Account account = session.Account;
		if (account == null)
			return;
		USER_MONTH_STAMP_INFO stamps = Rewards.Stamps(account);
		List<Dictionary<string, object>> days = index(stamps) > 0 ? Tables.Rows(table + index(stamps)) : new List<Dictionary<string, object>>();
		if (limit(stamps) <= Server.Now() || count(stamps) >= days.Count || Rewards.SameDay(time(stamps)))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)refusal });
			return;
		}
		Dictionary<string, object> day = days[count(stamps)];
		Rewards.Mail(account, table + index(stamps) + " day " + day["count"], Convert.ToInt32(day["reward_ItemType"]), Convert.ToInt32(day["reward_iteminfoID"]), Convert.ToInt64(day["reward_iteminfo_value"]));
		count(stamps)++;
		time(stamps) = Server.Now();
		Server.State.Save();
		session.Send(reply(stamps));
	}

	static void OnAppReview(GameSession session, P_CG_USE_APP_REVIEW packet)
	{
		Account account = session.Account;
		Dictionary<string, object> reward = Tables.Rows("appreview").LastOrDefault();
		if (account == null || reward == null || account.AppReview)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_APP_REVIEW });
			return;
		}
		Rewards.Mail(account, "app review", Convert.ToInt32(reward["reward_ItemType"]), Convert.ToInt32(reward["reward_iteminfoID"]), Convert.ToInt64(reward["reward_iteminfo_value"]));
		account.AppReview = true;
		Server.State.Save();
		session.Send(new P_GC_USE_APP_REVIEW { privilegeInfo = Rewards.Privilege(account) });
	}

	static readonly string[] ShareTimes = { "skill", "result", "rank", "character", "goods" };

	static void OnShareReward(GameSession session, P_CG_USE_SNS_REWARD packet)
	{
		Account account = session.Account;
		List<Dictionary<string, object>> rows = Tables.Rows("snsreward");
		var time = packet.snsRewardType >= 0 && packet.snsRewardType < Math.Min(rows.Count, ShareTimes.Length) ? typeof(USER_CHARGE_INFO).GetField("limitchargetime_sns_" + ShareTimes[packet.snsRewardType]) : null;
		if (account == null || time == null || (long)time.GetValue(account.Charge) > Server.Now())
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_SNS_REWARD });
			return;
		}
		Dictionary<string, object> row = rows[packet.snsRewardType];
		Rewards.Mail(account, "share", Convert.ToInt32(row["reward_ItemType"]), Convert.ToInt32(row["reward_iteminfoID"]), Convert.ToInt64(row["reward_iteminfo_value"]));
		time.SetValue(account.Charge, Server.Now() + Convert.ToInt64(row["limitChargeTime"]));
		Server.State.Save();
		session.Send(new P_GC_USE_SNS_REWARD { chargeInfo = account.Charge });
	}
}
