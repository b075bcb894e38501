// Plain stand-in for the game's servers: the daily and timed rewards. The month stamp takes one stamp a
// day, its reward (the month's stamp table row) sent as mail; the free joy charge builds one charge per
// period of the freecharge table up to the VIP grade's count (vip_info by the account's VIP exp). The
// platform's image notices are those of the state file.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class ImageNotice
{
	public int idx, isTop;
	public string image_path = "", image_path2 = "", url = "";
}

public static class Rewards
{
	const int MonthStampWidth = 172, FreeChargeWidth = 32, VipWidth = 673, DailyWidth = 176;
	const long MailDays = 30;

	internal static void Register()
	{
		Game.On<P_CG_USE_MONTH_STAMP>(OnMonthStamp);
		Game.On<P_CG_USE_FREE_CHARGE>(OnFreeCharge);
		Game.On<P_CG_USE_DAILY_REWARD>(OnDailyReward);
		Match.Ended += OnMatchEnded;
		Web.On("ImageNotice", request => new JObject { ["status"] = 1, ["notices"] = JArray.FromObject(Server.State.ImageNotices) }.ToString());
	}

	/// <summary>
	/// The account's stamps, the month (0-based) rolled over to this one with its count cleared.
	/// </summary>
	public static USER_MONTH_STAMP_INFO Stamps(Account account)
	{
		USER_MONTH_STAMP_INFO stamps = account.Stamps;
		if (stamps.resetMonthTime <= Server.Now())
		{
			DateTime now = DateTime.UtcNow;
			stamps.month = now.Month - 1;
			stamps.stampCount = 0;
			stamps.resetMonthTime = new DateTimeOffset(now.Year, now.Month, 1, 0, 0, 0, TimeSpan.Zero).AddMonths(1).ToUnixTimeSeconds();
		}
		return stamps;
	}

	static void OnMonthStamp(GameSession session, P_CG_USE_MONTH_STAMP packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		USER_MONTH_STAMP_INFO stamps = Stamps(account);
		List<byte[]> days = Tables.Records("monthstamp_" + (stamps.month + 1), MonthStampWidth);
		if (SameDay(stamps.stampTime) || stamps.stampCount >= days.Count)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_MONTH_STAMP });
			return;
		}
		byte[] day = days[stamps.stampCount];
		Mail(account, "month stamp " + (stamps.stampCount + 1), BitConverter.ToInt32(day, 4), BitConverter.ToInt32(day, 8), BitConverter.ToInt64(day, 12));
		stamps.stampCount++;
		stamps.stampTime = Server.Now();
		Server.State.Save();
		session.Send(new P_GC_USE_MONTH_STAMP { monthStampInfo = stamps });
	}

	/// <summary>
	/// After each match: a losing streak of the continuouslose row's count mails its three rewards and
	/// tells the player; one drop is counted, and the dropreward_repeat step it reaches in its cycle (the
	/// last row's limit) and the dropreward_accrue total it reaches mail their rewards.
	/// </summary>
	static void OnMatchEnded(GameSession session, bool win, ROOM_INFO room)
	{
		Account account = session.Account;
		Dictionary<string, object> lose = Tables.Rows("continuouslose").LastOrDefault();
		account.LoseStreak = win ? 0 : account.LoseStreak + 1;
		if (lose != null && account.LoseStreak >= Convert.ToInt32(lose["rewardLoseCount"]))
		{
			account.LoseStreak = 0;
			for (int i = 1; i <= 3; i++)
				Mail(account, "losing streak", Convert.ToInt32(lose["reward_ItemType_" + i]), Convert.ToInt32(lose["reward_iteminfoID_" + i]), Convert.ToInt64(lose["reward_iteminfo_value_" + i]));
			session.Send(new P_GC_CONTINUOUS_LOSE_REWARD());
		}
		List<Dictionary<string, object>> repeat = Tables.Rows("dropreward_repeat");
		if (repeat.Count > 0)
		{
			account.DropAccrue++;
			long cycle = Convert.ToInt64(repeat.Last()["limit_value"]), step = (account.DropAccrue - 1) % cycle + 1;
			foreach (var row in repeat.Where(r => Convert.ToInt64(r["limit_value"]) == step)
				.Concat(Tables.Rows("dropreward_accrue").Where(r => Convert.ToInt64(r["limit_value"]) == account.DropAccrue)))
				Mail(account, "drop reward", Convert.ToInt32(row["reward_itemtype"]), Convert.ToInt32(row["reward_iteminfo"]), Convert.ToInt64(row["reward_iteminfo_value"]));
			session.Send(new P_GC_DROP_REWARD { dropreward_repeat_value = DropRepeat(account, repeat), dropreward_accrue_value = account.DropAccrue, gainDropReward = 1 });
		}
		Server.State.Save();
	}

	static void OnFreeCharge(GameSession session, P_CG_USE_FREE_CHARGE packet)
	{
		Account account = session.Account;
		byte[] row = Tables.Records("freecharge", FreeChargeWidth).LastOrDefault();
		if (account == null || row == null)
			return;
		long period = BitConverter.ToInt64(row, 0), now = Server.Now();
		int most = VipRow(account) is byte[] vip ? BitConverter.ToInt32(vip, 76) : 0;
		USER_CHARGE_INFO charge = account.Charge;
		if (period <= 0 || Math.Min((now - charge.limitchargetime_free) / period, most) <= 0)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_FREE_CHARGE });
			return;
		}
		// The charges built up beyond the most a grade holds are lost; one is spent.
		charge.limitchargetime_free = Math.Max(charge.limitchargetime_free, now - most * period) + period;
		Give(account, BitConverter.ToInt32(row, 20), BitConverter.ToInt64(row, 24));
		Server.State.Save();
		session.Send(new P_GC_USE_FREE_CHARGE { chargeInfo = charge, walletInfo = account.Wallet });
	}

	/// <summary>
	/// The daily reward of the VIP grade's dailyreward row (grade 1 and below the first): its two
	/// wallet rewards and VIP exp, once its period has passed since the last.
	/// </summary>
	static void OnDailyReward(GameSession session, P_CG_USE_DAILY_REWARD packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		int grade = VipGrade(account);
		List<byte[]> rows = Tables.Records("dailyreward", DailyWidth);
		byte[] row = rows.Count > 0 ? rows[Math.Max(0, grade - 1)] : null;
		USER_CHARGE_INFO charge = account.Charge;
		if (row == null || charge.limitchargetime_daily > Server.Now())
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_DAILY_REWARD });
			return;
		}
		Give(account, BitConverter.ToInt32(row, 8), BitConverter.ToInt64(row, 16));
		Give(account, BitConverter.ToInt32(row, 88), BitConverter.ToInt64(row, 96));
		account.VipExp += BitConverter.ToInt64(row, 168);
		charge.limitchargetime_daily = Server.Now() + BitConverter.ToInt64(row, 0);
		Server.State.Save();
		Server.Log("daily: " + account.Seq + " takes the grade " + grade + " row, VIP exp now " + account.VipExp);
		session.Send(new P_GC_UPDATE_WALLET_INFO { walletInfo = account.Wallet });
		session.Send(new P_GC_USE_DAILY_REWARD { chargeInfo = charge, privilegeInfo = Privilege(account) });
	}

	/// <summary>
	/// What the account's privilege record carries here: its tutorial states, VIP exp, drop counts and mission pass.
	/// </summary>
	public static USER_PRIVILEGE_INFO Privilege(Account account) => new USER_PRIVILEGE_INFO { tutorial = account.Tutorial, vip_exp = account.VipExp, app_review = account.AppReview, purchase_mission = account.PurchaseMission,
		dropreward_accrue_value = account.DropAccrue, dropreward_repeat_value = DropRepeat(account, Tables.Rows("dropreward_repeat")) };

	/// <summary>
	/// The account's drops within the dropreward_repeat cycle (its last row's limit); 0 without rows.
	/// </summary>
	static int DropRepeat(Account account, List<Dictionary<string, object>> repeat) => repeat.Count == 0 ? 0 : (int)(account.DropAccrue % Convert.ToInt64(repeat.Last()["limit_value"]));

	/// <summary>
	/// The vip_info row of the account's grade: the highest whose VIP exp it has reached.
	/// </summary>
	internal static byte[] VipRow(Account account)
	{
		return Tables.Records("vip_info", VipWidth).Where(r => BitConverter.ToInt64(r, 4) <= account.VipExp).LastOrDefault();
	}

	/// <summary>
	/// The account's VIP grade, its vip_info row's (the highest whose VIP exp it has reached, as the client reads it); 1 below the first.
	/// </summary>
	internal static int VipGrade(Account account) => VipRow(account) is byte[] vip ? BitConverter.ToInt32(vip, 0) : 1;

	internal static bool SameDay(long time) => time > 0 && DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime.Date == DateTime.UtcNow.Date;

	/// <summary>
	/// Adds an amount of a wallet item type (cash, gold, joy) to the wallet.
	/// </summary>
	public static void Give(Account account, int itemType, long value)
	{
		WALLET_INFO wallet = account.Wallet;
		switch ((Define.ITEM_TYPE)itemType)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH: wallet.cash_value += value; break;
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD: wallet.gold_value += value; break;
			case Define.ITEM_TYPE.ITEM_TYPE_JOY: wallet.joy_value += value; break;
			default: Server.Log("reward: item type " + itemType + " is not a wallet item"); break;
		}
	}

	public static void Mail(Account account, string message, int itemType, int itemInfoId, long value)
	{
		long now = Server.Now();
		account.Mails.Add(new USER_MAIL_INFO
		{
			seq = Server.State.NewSeq(),
			message = Wire.Text(message, 129),
			sendTime = now,
			limitTime = now + MailDays * 86400,
			itemType = itemType,
			iteminfo_ID = itemInfoId,
			itemValue = value,
		});
	}
}
