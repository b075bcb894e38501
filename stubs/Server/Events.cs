// Plain stand-in for the game's servers: the newbie and comeback stamps. Each takes one stamp a day while
// the account's period lasts, its reward (the row of the account's newbestamp_N / comebackstamp_N table at
// the stamp count) sent as mail.
using System;
using System.Collections.Generic;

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
}
