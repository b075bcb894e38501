// Plain stand-in for the game's servers: the shop and the malls. The listings (which product of which
// mall is on sale, and when) are the rows of the server's own table data/Server/Mall_List; a buy takes
// its price from the client's tables (Shop_List, GachaMall_N ...), from the wallet, and gives what the
// row names. A gacha ticket is drawn by the weights of data/Server/Ticket_Prob, which the probability
// request also answers. Billing is not here: nothing paid with real money goes through.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObveVik.Packet;
using static Tables;

public static class Shop
{
	static readonly Random Random = new Random();

	internal static void Register()
	{
		Web.On("MiscMallInfoAll", MallInfoAll);
		Web.On("MiscGetItemProbabilityInfo", ProbabilityInfo);
		Game.On<P_CG_BUY_ITEM>(OnBuyItem);
		Game.On<P_CG_BUY_ITEM_PACKAGE>(OnBuyItemPackage);
		Game.On<P_CG_BUY_GACHA_MALL>(OnBuyGacha);
		Game.On<P_CG_BUY_JOY_MALL>(OnBuyJoyMall);
		Game.On<P_CG_BUY_MILEAGE_MALL>(OnBuyMileageMall);
		Game.On<P_CG_BUY_GIFT_MALL>(OnBuyGiftMall);
		Game.On<P_CG_REFRESH_POWDER_MALL>(OnRefreshPowderMall);
		Game.On<P_CG_BUY_SLOT_POWDER_MALL>(OnBuyPowderSlot);
		Game.On<P_CG_BUY_ITEM_POWDER_MALL>(OnBuyPowderItem);
	}

	static long Field(WebRequest request, string name) => long.TryParse(request.Form.GetValueOrDefault(name), out long value) ? value : 0;

	static string MallInfoAll(WebRequest request)
	{
		JObject json = Web.Empty(typeof(PacketReceiveMiscAllMallList));
		json["mallList"] = new JArray(Tables.Rows("Server/Mall_List").Select(row => new JObject(row.Select(field => new JProperty(field.Key, field.Value)))));
		return json.ToString();
	}

	/// <summary>
	/// The wallet field that holds a currency item type, or null for an item that is not money.
	/// </summary>
	internal static string Purse(long itemType)
	{
		switch ((Define.ITEM_TYPE)itemType)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH: return "cash_value";
			case Define.ITEM_TYPE.ITEM_TYPE_CASH_P: return "cash_p_value";
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD: return "gold_value";
			case Define.ITEM_TYPE.ITEM_TYPE_JOY: return "joy_value";
			case Define.ITEM_TYPE.ITEM_TYPE_DUST: return "dust_value";
			case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL: return "social_value";
			case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT: return "mileage_value";
			case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER: return "mystic_powder_value";
			case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ: return "topaz_vlaue";
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT: return "skillmix_mileage_value";
		}
		return null;
	}

	public static bool IsMoney(long itemType) => Purse(itemType) != null;

	public static long Balance(Account account, long itemType) => (long)typeof(WALLET_INFO).GetField(Purse(itemType)).GetValue(account.Wallet);

	static void AddMoney(Account account, long itemType, long value) => typeof(WALLET_INFO).GetField(Purse(itemType)).SetValue(account.Wallet, Balance(account, itemType) + value);

	/// <summary>
	/// Takes the price from the wallet; false, and nothing taken, when the wallet holds less.
	/// </summary>
	public static bool Pay(Account account, long itemType, long price)
	{
		if (Purse(itemType) == null || Balance(account, itemType) < price)
			return false;
		AddMoney(account, itemType, -price);
		return true;
	}

	/// <summary>
	/// Adds money to the wallet or a stack to the account's other items (tickets, dust, boxes,
	/// parts); the stack it changed, or null for money.
	/// </summary>
	public static USER_ITEM_OTHER Give(Account account, long itemType, long itemId, long value)
	{
		if (itemType <= 0)
			return null;
		if (Purse(itemType) != null)
		{
			AddMoney(account, itemType, value);
			return null;
		}
		USER_ITEM_OTHER other = account.Others.FirstOrDefault(o => o.itemtype == itemType && o.iteminfo_ID == itemId);
		if (other == null)
			account.Others.Add(other = new USER_ITEM_OTHER { seq = Server.State.NewSeq(), itemtype = (int)itemType, iteminfo_ID = (int)itemId });
		other.value += value;
		return other;
	}

	static void Refuse(GameSession session, PACKET_ERROR_CODE code)
	{
		session.Send(new P_GC_ERROR { errorCode = (int)code });
	}

	/// <summary>
	/// A Shop_List product bought with game money: its price from the wallet, its reward and bonus
	/// into it.
	/// </summary>
	static void OnBuyItem(GameSession session, P_CG_BUY_ITEM packet)
	{
		Account account = session.Account;
		Dictionary<string, object> row = Tables.Find("Shop_List", "productID", packet.productID);
		if (account == null || row == null || !Pay(account, Int(row, "sell_ItemType"), Int(row, "sell_value")))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_ITEM);
			return;
		}
		Give(account, Int(row, "reward_ItemType"), Int(row, "reward_iteminfoID"), Int(row, "reward_iteminfo_value"));
		Give(account, Int(row, "bonus_ItemType"), Int(row, "bonus_iteminfoID"), Int(row, "bonus_iteminfo_value"));
		Server.State.Save();
		session.Send(new P_GC_BUY_ITEM_WALLET { productID = packet.productID, walletInfo = account.Wallet });
	}

	/// <summary>
	/// A Shop_Package_List package bought with game money (the mission pass): its price from the wallet,
	/// then each reward of the Item_Package row it names: a purchase-mission one opens the pass of that
	/// purchase group, the others are mailed.
	/// </summary>
	static void OnBuyItemPackage(GameSession session, P_CG_BUY_ITEM_PACKAGE packet)
	{
		Account account = session.Account;
		Dictionary<string, object> row = Tables.Find("Shop_Package_List", "productID", packet.productID);
		Dictionary<string, object> package = row == null ? null : Tables.Find("Item_Package", "itemInfoID", Int(row, "reward_iteminfoID"));
		if (account == null || package == null || !Pay(account, Int(row, "sell_ItemType"), Int(row, "sell_value")))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_ITEM_PACKAGE);
			return;
		}
		var reply = new P_GC_BUY_ITEM_PACKAGE { productID = packet.productID };
		for (int i = 0; i < reply.userMailInfo.Length; i++)
		{
			long type = Int(package, "t" + (i + 1)), value = Int(package, "v" + (i + 1));
			reply.userMailInfo[i] = type <= 0 || type == (long)Define.ITEM_TYPE.ITEM_TYPE_PURCHASE_MISSION ? new USER_MAIL_INFO() : TimeBoxes.Mail(account, type, Int(package, "id" + (i + 1)), value, "package");
			if (type != (long)Define.ITEM_TYPE.ITEM_TYPE_PURCHASE_MISSION)
				continue;
			account.PurchaseMission = Math.Max(account.PurchaseMission, (int)value);
			// The pass's main mission (data/Server/missions) begins: the client counts a pass as in progress from its record.
			foreach (Dictionary<string, object> main in Tables.Rows("Server/missions").Where(r => Int(r, "mission_type") == (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN && Int(r, "purchase_group") == value))
			{
				var record = new USER_MISSION_INFO { mission_type = (int)Define.USER_MISSION_TYPE.MT_PURCHASE_MAIN, mission_seq = Int(main, "mission_seq"), begin_time = Server.Now() };
				account.Missions.Add(record);
				session.Send(new P_GC_INSERT_USER_MISSION { userMissionInfo = record });
			}
		}
		reply.walletInfo = account.Wallet;
		reply.privilegeInfo = Rewards.Privilege(account);
		Server.State.Save();
		session.Send(reply);
	}

	/// <summary>
	/// The account's purchase record of a listing, made on its first buy.
	/// </summary>
	static USER_MALL_INFO MallRecord(Account account, long mallSeq)
	{
		USER_MALL_INFO record = account.Malls.FirstOrDefault(m => m.mallSeq == mallSeq);
		if (record == null)
			account.Malls.Add(record = new USER_MALL_INFO { seq = Server.State.NewSeq(), mallSeq = mallSeq });
		return record;
	}

	/// <summary>
	/// The listing of a mall with this seq and product that is on sale now, or null.
	/// </summary>
	public static Dictionary<string, object> Listing(long mallSeq, int productId, Define.MALL_TYPE type)
	{
		long now = Server.Now();
		return Tables.Rows("Server/Mall_List").FirstOrDefault(r => Int(r, "seq") == mallSeq && Int(r, "productID") == productId && Int(r, "mallType") == (int)type
			&& Int(r, "startDate") <= now && (Int(r, "endDate") == -1 || now < Int(r, "endDate")));
	}

	/// <summary>
	/// One draw from a ticket: a row of Ticket_Prob picked by its weight.
	/// </summary>
	static Dictionary<string, object> Draw(long ticketId)
	{
		List<Dictionary<string, object>> rows = Tables.Rows("Server/Ticket_Prob").Where(r => Int(r, "ticketID") == ticketId).ToList();
		long roll = (long)(Random.NextDouble() * rows.Sum(r => Int(r, "weight")));
		foreach (Dictionary<string, object> row in rows)
		{
			roll -= Int(row, "weight");
			if (roll < 0)
				return row;
		}
		return null;
	}

	/// <summary>
	/// A gacha buy: the price of the n-th buy from the wallet and its bonus mileage into it, then as
	/// many draws from the n-th ticket as the row gives; characters, skill cards and goods join the inventory, dice dust
	/// stacks.
	/// </summary>
	static void OnBuyGacha(GameSession session, P_CG_BUY_GACHA_MALL packet)
	{
		Account account = session.Account;
		Dictionary<string, object> listing = Listing(packet.mallSeq, packet.productID, Define.MALL_TYPE.MALL_TYPE_GACHA);
		Dictionary<string, object> row = listing == null ? null : Tables.Find("GachaMall_" + Int(listing, "mallIndex"), "productID", packet.productID);
		if (account == null || row == null)
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_GACHA_MALL);
			return;
		}
		USER_MALL_INFO record = MallRecord(account, packet.mallSeq);
		int nth = Math.Min(record.buyCount, 11);
		if (Int(listing, "buyLimit") > 0 && record.buyCount >= Int(listing, "buyLimit") || !Pay(account, Int(row, "priceItemType"), Int(row, "priceItemValue" + nth)))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_GACHA_MALL);
			return;
		}
		record.buyCount++;
		Give(account, (long)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, 0, Int(row, "bonusMileage" + nth));
		long ticket = Int(row, "rewardItemInfoID" + nth);
		var drawn = new List<Dictionary<string, object>>();
		for (long i = 0; i < Int(row, "rewardItemValue"); i++)
			drawn.Add(Draw(ticket));
		drawn.RemoveAll(d => d == null);
		ServerState state = Server.State;
		switch ((GACHA_MALL_INDEX)Int(listing, "mallIndex"))
		{
			case GACHA_MALL_INDEX.GACHA_MALL_INDEX_CHARACTER:
			{
				var reply = new P_GC_BUY_GACHA_MALL_CHARACTER { mallSeq = packet.mallSeq, productID = packet.productID, walletInfo = account.Wallet, userMallInfo = record };
				for (int i = 0; i < reply.userItemInfo.Length; i++)
					reply.userItemInfo[i] = new USER_ITEM_CHARACTER();
				for (int i = 0; i < drawn.Count && i < reply.userItemInfo.Length; i++)
					account.Characters.Add(reply.userItemInfo[i] = new USER_ITEM_CHARACTER { seq = state.NewSeq(), iteminfo_char_ID = (int)Int(drawn[i], "itemInfoID"), grade = (int)Int(drawn[i], "grade") });
				state.Save();
				session.Send(reply);
				break;
			}
			case GACHA_MALL_INDEX.GACHA_MALL_INDEX_SKILLCARD:
			{
				var reply = new P_GC_BUY_GACHA_MALL_SKILLCARD { mallSeq = packet.mallSeq, productID = packet.productID, walletInfo = account.Wallet, userMallInfo = record };
				for (int i = 0; i < reply.userItemInfo.Length; i++)
					reply.userItemInfo[i] = new USER_ITEM_SKILL();
				for (int i = 0; i < drawn.Count && i < reply.userItemInfo.Length; i++)
					account.SkillCards.Add(reply.userItemInfo[i] = new USER_ITEM_SKILL { seq = state.NewSeq(), iteminfo_skill_ID = (int)Int(drawn[i], "itemInfoID"), grade = (int)Int(drawn[i], "grade") });
				state.Save();
				session.Send(reply);
				break;
			}
			case GACHA_MALL_INDEX.GACHA_MALL_INDEX_GOODS:
			{
				var reply = new P_GC_BUY_GACHA_MALL_GOODS { mallSeq = packet.mallSeq, productID = packet.productID, walletInfo = account.Wallet, userMallInfo = record };
				for (int i = 0; i < reply.userItemInfo.Length; i++)
					reply.userItemInfo[i] = new USER_ITEM_GOODS();
				for (int i = 0; i < drawn.Count && i < reply.userItemInfo.Length; i++)
					account.Goods.Add(reply.userItemInfo[i] = new USER_ITEM_GOODS { seq = state.NewSeq(), iteminfo_ID = (int)Int(drawn[i], "itemInfoID"), grade = (int)Int(drawn[i], "grade") });
				if (drawn.Count > 0)
					reply.lowestGoodsId = reply.minRateGoodsId = reply.userItemInfo[0].iteminfo_ID;
				state.Save();
				session.Send(reply);
				break;
			}
			default:
			{
				USER_ITEM_OTHER stack = null;
				foreach (Dictionary<string, object> d in drawn)
					stack = Give(account, Int(d, "itemType"), Int(d, "itemInfoID"), 1);
				state.Save();
				session.Send(new P_GC_BUY_GACHA_MALL_OTHER { mallSeq = packet.mallSeq, productID = packet.productID, walletInfo = account.Wallet, userMallInfo = record, userItemInfo = stack ?? new USER_ITEM_OTHER() });
				break;
			}
		}
	}

	/// <summary>
	/// The weights of a ticket: the ticket of each of itemCount draws, and per ticket its items with
	/// their weight (characters by grade, 11 grades).
	/// </summary>
	static string ProbabilityInfo(WebRequest request)
	{
		long ticket = Field(request, "itemTypeID"), count = Math.Max(1, Field(request, "itemCount"));
		JObject json = Web.Empty(typeof(PacketReceiveMiscGetItemProbabilityInfo));
		var counts = new JObject();
		for (int i = 0; i < count; i++)
			counts[i.ToString()] = ticket;
		var items = new JArray();
		foreach (var item in Tables.Rows("Server/Ticket_Prob").Where(r => Int(r, "ticketID") == ticket).GroupBy(r => Int(r, "itemInfoID")))
		{
			var grades = new long[11];
			foreach (Dictionary<string, object> r in item)
				grades[Math.Min(10, Int(r, "grade"))] += Int(r, "weight");
			items.Add(new JObject { ["itemInfoID"] = item.Key, ["probArray"] = new JArray(grades), ["probValue"] = grades.Sum() });
		}
		// A dice-dust ticket lists its dust items by weight under its own id, and its stack sizes
		// (one per draw here) beside them.
		bool dice = Field(request, "itemType") == (long)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST_TICKET;
		json["lstCountProbInfo"] = dice ? new JObject { [ticket.ToString()] = items } : counts;
		json["lstItemProbablityInfo"] = new JObject { [ticket.ToString()] = dice ? new JArray(new JObject { ["itemCount"] = 1, ["probValue"] = 1 }) : items };
		return json.ToString();
	}

	/// <summary>
	/// A joy-mall product of the listing's grade: the n-th price from the wallet, the reward mailed.
	/// </summary>
	static void OnBuyJoyMall(GameSession session, P_CG_BUY_JOY_MALL packet)
	{
		Account account = session.Account;
		Dictionary<string, object> listing = Listing(packet.mallSeq, packet.productID, Define.MALL_TYPE.MALL_TYPE_JOYMALL);
		Dictionary<string, object> row = listing == null ? null : Tables.Find("Joy_Mall_" + Int(listing, "mallIndex"), "productID", packet.productID);
		USER_MALL_INFO record = row == null || account == null ? null : MallRecord(account, packet.mallSeq);
		if (record == null || Int(listing, "buyLimit") > 0 && record.buyCount >= Int(listing, "buyLimit") || !Pay(account, Int(row, "sell_ItemType"), Int(row, "sell_value" + Math.Min(record.buyCount, 11))))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_JOY_MALL);
			return;
		}
		record.buyCount++;
		var reply = new P_GC_BUY_JOY_MALL { mallSeq = packet.mallSeq, productID = packet.productID, walletInfo = account.Wallet, userMallInfo = record };
		for (int i = 0; i < reply.userMailInfo.Length; i++)
			reply.userMailInfo[i] = new USER_MAIL_INFO();
		reply.userMailInfo[0] = TimeBoxes.Mail(account, Int(row, "reward_ItemType"), Int(row, "reward_iteminfoID"), Int(row, "reward_iteminfo_value"), "joymall");
		Server.State.Save();
		session.Send(reply);
	}

	/// <summary>
	/// A spin of the luxury (mileage) mall: the n-th mileage price, then one of the product's prizes
	/// (Client/MileageMallList_0) not won before, mailed; the prizes won are kept in the record.
	/// </summary>
	static void OnBuyMileageMall(GameSession session, P_CG_BUY_MILEAGE_MALL packet)
	{
		Account account = session.Account;
		Dictionary<string, object> listing = Listing(packet.mallSeq, packet.productID, Define.MALL_TYPE.MALL_TYPE_MILEAGE);
		Dictionary<string, object> row = listing == null ? null : Tables.Find("MileageMall_" + Int(listing, "mallIndex"), "productID", packet.productID);
		USER_MALL_INFO record = row == null || account == null ? null : MallRecord(account, packet.mallSeq);
		List<Dictionary<string, object>> prizes = record == null ? null : Tables.Rows("Client/MileageMallList_0").Where(r => Int(r, "relatedProductID") == packet.productID && !record.rewardedIDs.Contains((int)Int(r, "rewardID"))).ToList();
		int slot = record == null ? -1 : Array.IndexOf(record.rewardedIDs, 0);
		if (prizes == null || prizes.Count == 0 || slot < 0 || !Pay(account, (long)Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT, Int(row, "mileagePrice" + Math.Min(record.buyCount, 11))))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_MILEAGE_MALL);
			return;
		}
		Dictionary<string, object> prize = prizes[Random.Next(prizes.Count)];
		record.buyCount++;
		record.rewardedIDs[slot] = (int)Int(prize, "rewardID");
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int(prize, "itemType"), Int(prize, "itemInfoID"), Int(prize, "itemValue"), "mileagemall");
		Server.State.Save();
		session.Send(new P_GC_BUY_MILEAGE_MALL { mallSeq = packet.mallSeq, productID = packet.productID, rewardID = record.rewardedIDs[slot], walletInfo = account.Wallet, userMailInfo = mail, userMallInfo = record });
	}

	/// <summary>
	/// A gift-point draw: the price of GiftPointMallinfo in social points, at most its count a day,
	/// one reward of the VIP grade's GiftPointMall table picked by its probability, mailed.
	/// </summary>
	static void OnBuyGiftMall(GameSession session, P_CG_BUY_GIFT_MALL packet)
	{
		Account account = session.Account;
		Dictionary<string, object> info = Tables.Rows("GiftPointMallinfo").FirstOrDefault();
		int grade = account == null ? 1 : Rewards.VipGrade(account);
		List<Dictionary<string, object>> rewards = Tables.Rows("GiftPointMall_" + grade);
		long now = Server.Now();
		if (account != null && account.Charge.limitchargetime_gift <= now)
		{
			account.Charge.limitchargetime_gift = now - now % 86400 + 86400;
			account.Charge.usecount_gift = 0;
		}
		if (account == null || info == null || rewards.Count == 0 || account.Charge.usecount_gift >= Int(info, "limitBuyCount") || !Pay(account, (long)Define.ITEM_TYPE.ITEM_TYPE_SOCIAL, Int(info, "sellValue")))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_GIFT_MALL);
			return;
		}
		long roll = (long)(Random.NextDouble() * rewards.Sum(r => Int(r, "probability")));
		Dictionary<string, object> reward = rewards.First(r => (roll -= Int(r, "probability")) < 0);
		account.Charge.usecount_gift++;
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int(reward, "reward_ItemType"), Int(reward, "reward_iteminfoID"), Int(reward, "reward_iteminfo_value"), "giftmall");
		Server.Log("giftmall: " + account.Seq + " draws product " + Int(reward, "productID") + " of GiftPointMall_" + grade);
		Server.State.Save();
		session.Send(new P_GC_BUY_GIFT_MALL { resetTime = account.Charge.limitchargetime_gift, vipGrade = grade, productID = (int)Int(reward, "productID"), walletInfo = account.Wallet, userChargeInfo = account.Charge, userMailInfo = mail });
	}

	/// <summary>
	/// Fills the powder mall's slots (PowderMallSlotInfo, numbered from 1 as the client sends them) with an item each, drawn by weight from the
	/// slot's PowderMallItemProb table. A new day's refresh is free and resets the count; another
	/// costs what PowderMallRefresh asks at the count reached (the last row beyond it).
	/// </summary>
	static void OnRefreshPowderMall(GameSession session, P_CG_REFRESH_POWDER_MALL packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		USER_POWDER_MALL_INFO mall = account.PowderMall;
		long now = Server.Now();
		bool newDay = mall.limit_time <= now;
		List<Dictionary<string, object>> prices = Tables.Rows("PowderMallRefresh");
		Dictionary<string, object> price = prices.FirstOrDefault(r => Int(r, "refreshCount") == mall.refreshCount) ?? prices.LastOrDefault();
		if (!newDay && (price == null || !Pay(account, Int(price, "itemType"), Int(price, "itemValue"))))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_REFRESH_POWDER_MALL);
			return;
		}
		mall.refreshCount = newDay ? 0 : mall.refreshCount + 1;
		mall.limit_time = now - now % 86400 + 86400;
		List<Dictionary<string, object>> slots = Tables.Rows("PowderMallSlotInfo");
		for (int i = 0; i < mall.powderMallInfo.Length; i++)
		{
			Dictionary<string, object> slot = slots.FirstOrDefault(r => Int(r, "slotIndex") == i + 1);
			List<Dictionary<string, object>> items = slot == null ? new List<Dictionary<string, object>>() : Tables.Rows("PowderMallItemProb_" + Int(slot, "probIndex"));
			long roll = (long)(Random.NextDouble() * items.Sum(r => Int(r, "prob")));
			Dictionary<string, object> item = items.FirstOrDefault(r => (roll -= Int(r, "prob")) < 0);
			mall.powderMallInfo[i] = item == null ? new POWDER_MALL_INFO() : new POWDER_MALL_INFO { isOpen = Int(slot, "freeSlotFlag") == 1 || !newDay && mall.powderMallInfo[i].isOpen, probIndex = (int)Int(slot, "probIndex"), itemIndex = (int)Int(item, "itemIndex") };
		}
		Server.State.Save();
		session.Send(new P_GC_REFRESH_POWDER_MALL { userWalletInfo = account.Wallet, userPowderMallInfo = mall });
	}

	static void OnBuyPowderSlot(GameSession session, P_CG_BUY_SLOT_POWDER_MALL packet)
	{
		Account account = session.Account;
		Dictionary<string, object> slot = Tables.Find("PowderMallSlotInfo", "slotIndex", packet.slotIndex);
		POWDER_MALL_INFO info = account == null || slot == null || packet.slotIndex > account.PowderMall.powderMallInfo.Length ? null : account.PowderMall.powderMallInfo[packet.slotIndex - 1];
		if (info == null || info.isOpen || !Pay(account, Int(slot, "sellItemType"), Int(slot, "sellItemValue")))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_SLOT_POWDER_MALL);
			return;
		}
		info.isOpen = true;
		Server.State.Save();
		session.Send(new P_GC_BUY_SLOT_POWDER_MALL { slotIndex = packet.slotIndex, userWalletInfo = account.Wallet, userPowderMallInfo = account.PowderMall });
	}

	/// <summary>
	/// The item an open slot shows, at its price; its reward is mailed and the slot sold out.
	/// </summary>
	static void OnBuyPowderItem(GameSession session, P_CG_BUY_ITEM_POWDER_MALL packet)
	{
		Account account = session.Account;
		POWDER_MALL_INFO info = account == null || packet.slotIndex < 1 || packet.slotIndex > account.PowderMall.powderMallInfo.Length ? null : account.PowderMall.powderMallInfo[packet.slotIndex - 1];
		Dictionary<string, object> item = info == null || !info.isOpen || info.isSoldOut || info.probIndex != packet.probIndex || info.itemIndex != packet.itemIndex ? null
			: Tables.Find("PowderMallItemProb_" + info.probIndex, "itemIndex", info.itemIndex);
		if (item == null || !Pay(account, Int(item, "sellItemType"), Int(item, "sellItemValue")))
		{
			Refuse(session, PACKET_ERROR_CODE.ERROR_BUY_ITEM_POWDER_MALL);
			return;
		}
		info.isSoldOut = true;
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int(item, "reward_ItemType"), Int(item, "reward_iteminfoID"), Int(item, "reward_iteminfo_value"), "powdermall");
		Server.State.Save();
		session.Send(new P_GC_BUY_ITEM_POWDER_MALL { slotIndex = packet.slotIndex, userWalletInfo = account.Wallet, userPowderMallInfo = account.PowderMall, userMailInfo = mail });
	}
}
