// Plain stand-in for the game's servers: the time boxes. A box from the account's other items goes into
// the first free slot with a grade of its TimeBoxGrade rows and opens after that grade's minutes; an
// opened box's reward (data/Server/TimeBox_Reward, by box and grade) is mailed to the account. Gift points
// (TimeBox_GiftPointInfo's price, its daily uses and the VIP row's extra) shorten the longest-running box by
// a TimeBox_GiftPointProb row drawn by its prob.
using System;
using System.Collections.Generic;
using System.Linq;
using static Tables;

public static class TimeBoxes
{
	static readonly Random Random = new Random();

	internal static void Register()
	{
		Game.On<P_CG_USE_TIMEBOX>(OnUse);
		Game.On<P_CG_REWARD_TIMEBOX>(OnReward);
		Game.On<P_CG_USE_GIFTPOINT_TIMEBOX>(OnUseGiftPoint);
		// The slots a returning player equipped come with the login, as the client reads them nowhere else.
		Game.LoggedIn += session => session.Send(new P_GC_USER_TIMEBOX_INFO { userEquipTimeBox = session.Account.TimeBoxes });
	}

	static void OnUse(GameSession session, P_CG_USE_TIMEBOX packet)
	{
		Account account = session.Account;
		USER_ITEM_OTHER box = account?.Others.FirstOrDefault(o => o.seq == packet.userItemOther_seq && o.itemtype == (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX && o.value > 0);
		int slot = account == null ? -1 : Array.FindIndex(account.TimeBoxes.timeBoxOpenSlot, s => s.itemInfoID <= 0);
		List<Dictionary<string, object>> grades = box == null ? null : Tables.Rows("TimeBoxGrade").Where(r => Int(r, "itemInfoID") == box.iteminfo_ID).ToList();
		if (box == null || slot < 0 || grades.Count == 0)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_ITEM });
			return;
		}
		Dictionary<string, object> grade = grades[Random.Next(grades.Count)];
		box.value--;
		account.TimeBoxes.timeBoxOpenSlot[slot] = new TIMEBOX_OPENSLOT_INFO { itemInfoID = box.iteminfo_ID, grade = (int)Int(grade, "gradeProbID"), openTime = Server.Now() + Int(grade, "openMinute") * 60 };
		Server.State.Save();
		session.Send(new P_GC_USE_TIMEBOX { slotNo = slot, userItemOther = box, userEquipTimeBox = account.TimeBoxes });
	}

	static void OnReward(GameSession session, P_CG_REWARD_TIMEBOX packet)
	{
		Account account = session.Account;
		TIMEBOX_OPENSLOT_INFO slot = account != null && packet.slotNo >= 0 && packet.slotNo < account.TimeBoxes.timeBoxOpenSlot.Length ? account.TimeBoxes.timeBoxOpenSlot[packet.slotNo] : null;
		Dictionary<string, object> reward = slot == null || slot.itemInfoID <= 0 || slot.openTime > Server.Now() ? null
			: Tables.Rows("Server/TimeBox_Reward").FirstOrDefault(r => Int(r, "itemInfoID") == slot.itemInfoID && Int(r, "grade") == slot.grade);
		if (reward == null)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_ITEM });
			return;
		}
		USER_MAIL_INFO mail = Mail(account, Int(reward, "reward_ItemType"), Int(reward, "reward_iteminfoID"), Int(reward, "reward_iteminfo_value"), "timebox");
		account.TimeBoxes.timeBoxOpenSlot[packet.slotNo] = new TIMEBOX_OPENSLOT_INFO();
		Server.State.Save();
		var reply = new P_GC_REWARD_TIMEBOX { slotNo = packet.slotNo, userEquipTimeBox = account.TimeBoxes, rewardMailInfo = mail };
		for (int i = 0; i < reply.bonusRewardMailInfo.Length; i++)
			reply.bonusRewardMailInfo[i] = new USER_MAIL_INFO();
		session.Send(reply);
	}

	static void OnUseGiftPoint(GameSession session, P_CG_USE_GIFTPOINT_TIMEBOX packet)
	{
		Account account = session.Account;
		Dictionary<string, object> info = Tables.Rows("TimeBox_GiftPointInfo").LastOrDefault();
		long now = Server.Now();
		USER_EQUIP_TIMEBOX boxes = account?.TimeBoxes;
		if (boxes != null && boxes.useGPLimitTime <= now)
			boxes.useGPCount = 0;
		// The box that the client's popup targets: the latest open time still to come, the first on a tie.
		int slot = -1;
		for (int i = 0; boxes != null && i < boxes.timeBoxOpenSlot.Length; i++)
			if (boxes.timeBoxOpenSlot[i].itemInfoID > 0 && boxes.timeBoxOpenSlot[i].openTime >= now && (slot < 0 || boxes.timeBoxOpenSlot[i].openTime > boxes.timeBoxOpenSlot[slot].openTime))
				slot = i;
		int uses = account == null || info == null ? 0 : (int)Int(info, "dailyUseCount") + (Rewards.VipRow(account) is byte[] vip ? BitConverter.ToInt32(vip, vip.Length - 4) : 0);
		List<Dictionary<string, object>> probs = Tables.Rows("TimeBox_GiftPointProb");
		if (slot < 0 || boxes.useGPCount >= uses || account.Wallet.social_value < Int(info, "giftPoint") || probs.Count == 0)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_GIFTPOINT_TIMEBOX });
			return;
		}
		long draw = Random.NextInt64(probs.Sum(r => Int(r, "prob")));
		Dictionary<string, object> prob = probs.First(r => (draw -= Int(r, "prob")) < 0);
		account.Wallet.social_value -= Int(info, "giftPoint");
		boxes.timeBoxOpenSlot[slot].openTime -= Int(prob, "reduceMin") * 60;
		boxes.useGPCount++;
		// The uses start over at the table's hour (UTC) of the next day that the count is read on.
		DateTimeOffset reset = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime.Date.AddHours(Int(info, "resetUtcHour"));
		boxes.useGPLimitTime = (reset.ToUnixTimeSeconds() > now ? reset : reset.AddDays(1)).ToUnixTimeSeconds();
		Server.State.Save();
		Server.Log("timebox: " + account.Seq + " slot " + slot + " opens " + Int(prob, "reduceMin") + " min sooner, in " + (boxes.timeBoxOpenSlot[slot].openTime - now) + " s; gift points " + account.Wallet.social_value + ", uses " + boxes.useGPCount + " of " + uses);
		session.Send(new P_GC_USE_GIFTPOINT_TIMEBOX { slotNo = slot, reduceMin = (int)Int(prob, "reduceMin"), timeBoxEffectGrade = (int)Int(prob, "effectGrade"), userWalletInfo = account.Wallet, userEquipTimeBox = boxes });
	}

	/// <summary>
	/// Takes a mailed time box: it joins the account's boxes of its kind, which last the minutes of
	/// its Item_TimeBox row from now. False for a mail that holds something else.
	/// </summary>
	public static bool Receive(GameSession session, Account account, USER_MAIL_INFO mail)
	{
		Dictionary<string, object> row = mail.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX ? Tables.Find("Item_TimeBox", "itemInfoID", mail.iteminfo_ID) : null;
		if (row == null)
			return false;
		USER_ITEM_OTHER box = Shop.Give(account, mail.itemType, mail.iteminfo_ID, mail.itemValue);
		box.limittime = Server.Now() + Int(row, "endTime") * 60;
		var reply = new P_GC_RECEIVE_MAIL_TIMEBOX { mailSeq = mail.seq, isInventory = true };
		for (int i = 0; i < reply.userItemInfo.Length; i++)
			reply.userItemInfo[i] = i == 0 ? box : new USER_ITEM_OTHER();
		session.Send(reply);
		return true;
	}

	/// <summary>
	/// A mail that carries an item to the account's mailbox, kept 30 days.
	/// </summary>
	public static USER_MAIL_INFO Mail(Account account, long itemType, long itemId, long value, string message)
	{
		long now = Server.Now();
		var mail = new USER_MAIL_INFO { seq = Server.State.NewSeq(), message = Wire.Text(message, 129), sendTime = now, limitTime = now + 30 * 86400, itemType = (int)itemType, iteminfo_ID = (int)itemId, itemValue = value };
		account.Mails.Add(mail);
		return mail;
	}
}
