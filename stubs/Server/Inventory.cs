// Plain stand-in for the game's servers: what the player does with what they own: characters, dice and
// their dust, skill cards and decks, card packs, goods. Each request changes the account's state (what
// is equipped, exp and grades, counts, the wallet) by the costs and values of the data tables, and the
// reply carries the changed items and wallet. A request the state does not allow gets GC_ERROR.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObveVik.Packet;

public static class Inventory
{
	const string ItemCharacterLayout = "i32 i32 i32 i32 i32 i32 i32 i32 s32 s64 s32 s32 s64 s128 s128 s64 s32 s32 i32";
	const string PriceLayout = "i32 i64 i32 i32 i32 i32 i32 i32";
	const string ItemGoodsLayout = "i32 i32 i32 i32 i32 i32 i32 i32 i64 i32 i32 i32 i32 s32 s16 s16 s16 s16 s16 s16 s16 s16 s16 s16 i32 i32 s128 s16 s32 s32 s32 i32 i32 s32 s128 s32 s32 s32 i32 i32";
	const string DiceDustLayout = "i32 i32 i64 s32 s32 s128 i32 i32 s128 s32 s32 s32 s32";
	const string DiceCostLayout = "i32 i32 i64 i64 i64 i64 i64 i64 i64 i64 i64 i64";
	const string ItemSkillCardLayout = "i32 i32 i32 i32 i32 i32 i32 i32 i32 s32 s32 s128 s32 s128 s128 s16 s16 i32 s32 s32 s32 s128 s64 s64 s8 s32 i32 s128 s32 s128 i32 s32 s32 i32 i32 i32 i32 s32";
	const int DiceDustType = 18;

	internal static void Register()
	{
		// The day's buffs, which the enchant prices read: none is on.
		Game.On<P_CG_DAY_BUFF_EVENT>((s, p) => s.Send(new P_GC_DAY_BUFF_EVENT { limitTime = Server.Now() - Server.Now() % 86400 + 86400 }));
		Game.On<P_CG_EQUIP_USER_CHARACTER>(OnEquipCharacter);
		Game.On<P_CG_ENCHANT_CHARACTER>(OnEnchantCharacter);
		Game.On<P_CG_RESELL_CHARACTER>(OnResellCharacter);
		Game.On<P_CG_SMELT_CHARACTER>(OnSmeltCharacter);
		Game.On<P_CG_UNLOCK_CHARACTER_TITLE>(OnUnlockTitle);
		Game.On<P_CG_EQUIP_CHARACTER_TITLE>(OnEquipTitle);
		Game.On<P_CG_UNLOCK_CHARACTER_HIDDEN_CARD>(OnUnlockHiddenCard);
		Game.On<P_CG_LOCK_USER_ITEM_CHARACTER>((s, p) => Lock(s, s.Account?.Characters.Find(c => c.seq == p.userItemSeq), c => c.locked = p.isLock, new P_GC_LOCK_USER_ITEM_CHARACTER { userItemSeq = p.userItemSeq, isLock = p.isLock }));
		Game.On<P_CG_EQUIP_USER_DICE>(OnEquipDice);
		Game.On<P_CG_ENCHANT_DICE>(OnEnchantDice);
		Game.On<P_CG_BUY_ITEM_DICE>(OnBuyDice);
		Game.On<P_CG_RESELL_DICE_DUST>(OnResellDiceDust);
		Game.On<P_CG_EQUIP_USER_SKILLCARD_DECK>(OnEquipDeck);
		Game.On<P_CG_EQUIP_USER_SKILLCARD>(OnEquipSkillCards);
		Game.On<P_CG_USE_MY_CARD_PACK>(OnUseMyCardPack);
		Game.On<P_CG_MIX_SKILLCARD>(OnMixSkillCards);
		Game.On<P_CG_USE_SKILLCARD_EDITION_ITEM>(OnEditionMix);
		Game.On<P_CG_SKILLMIX_MILEAGE_REWARD>(OnMixMileageReward);
		Game.On<P_CG_ENCHANT_SKILL>(OnEnchantSkillCard);
		Game.On<P_CG_LOCK_USER_ITEM_SKILL>((s, p) => Lock(s, s.Account?.SkillCards.Find(c => c.seq == p.userItemSeq), c => c.locked = p.isLock, new P_GC_LOCK_USER_ITEM_SKILL { userItemSeq = p.userItemSeq, isLock = p.isLock }));
		Ratings("MiscSkillCard", "typeSeason", a => a.SkillCardRatings, typeof(PacketReceiveMiscSkillCardRatingUserPointList));
		Ratings("MiscGoods", "goodsType", a => a.GoodsRatings, typeof(PacketReceiveMiscGoodsRatingUserPointList));
		Game.On<P_CG_EQUIP_USER_GOODS>(OnEquipGoods);
		Game.On<P_CG_ENCHANT_GOODS>(OnEnchantGoods);
		Game.On<P_CG_RESELL_GOODS>(OnResellGoods);
		Game.On<P_CG_SMELT_GOODS>(OnSmeltGoods);
		Game.On<P_CG_TRANSCEND_GOODS>(OnTranscendGoods);
		Game.On<P_CG_LOCK_USER_ITEM_GOODS>((s, p) => Lock(s, s.Account?.Goods.Find(g => g.seq == p.userItemSeq), g => g.locked = p.isLock, new P_GC_LOCK_USER_ITEM_GOODS { userItemSeq = p.userItemSeq, isLock = p.isLock }));
	}

	/// <summary>
	/// The web Misc rating calls of skill cards or goods (keyed by typeSeason or goodsType): a player's
	/// ratings, the average of every player's rating of one, a first rating (which mails the MiscServerData
	/// reward) and a change of one.
	/// </summary>
	static void Ratings(string prefix, string key, Func<Account, Dictionary<string, float>> ratings, Type listType)
	{
		JObject Item(string id, float rating) => new JObject { [key] = key == "goodsType" ? (JToken)int.Parse(id) : id, ["rating"] = rating };
		Web.On(prefix + "RatingUserPointList", request =>
		{
			JObject reply = Web.Empty(listType);
			Account account = Server.State.Find(long.Parse(request.Form.GetValueOrDefault("userKey") ?? "0"));
			reply["lstItem"] = new JArray(account == null ? new JObject[0] : ratings(account).Select(r => Item(r.Key, r.Value)).ToArray());
			return reply.ToString();
		});
		Web.On(prefix + "RatingAveragePoint", request =>
		{
			string id = request.Form.GetValueOrDefault(key) ?? "";
			List<float> all = Server.State.Accounts.Values.Where(a => ratings(a).ContainsKey(id)).Select(a => ratings(a)[id]).ToList();
			return new JObject { ["result"] = 0, ["item"] = Item(id, all.Count == 0 ? 0 : all.Average()) }.ToString();
		});
		long Reward(string field) => Convert.ToInt64(Tables.Rows("WebServerData/MiscServerData").First(r => (string)r["key"] == prefix.Substring(4) + "Rating_Reward_" + field)["value"]);
		Func<WebRequest, bool, string> rate = (request, reward) =>
		{
			Account account = Server.State.Find(long.Parse(request.Form.GetValueOrDefault("userKey") ?? "0"));
			string id = request.Form.GetValueOrDefault(key) ?? "";
			if (account == null || !float.TryParse(request.Form.GetValueOrDefault("userRating"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float rating))
				return "{\"result\":-1}";
			lock (Server.State)
			{
				if (reward && !ratings(account).ContainsKey(id))
					TimeBoxes.Mail(account, Reward("ItemType"), Reward("ItemInfo"), Reward("ItemValue"), "rating");
				ratings(account)[id] = rating;
				Server.State.Save();
			}
			return new JObject { ["result"] = 0, ["item"] = Item(id, rating) }.ToString();
		};
		Web.On(prefix + "RatingAndReward", request => rate(request, true));
		Web.On(prefix + "RatingUpdate", request => rate(request, false));
	}

	static void Error(GameSession session, PACKET_ERROR_CODE code) => session.Send(new P_GC_ERROR { errorCode = (int)code });

	static void Lock<T>(GameSession session, T item, Action<T> set, PACKET_BASE reply) where T : class
	{
		if (item == null)
			return;
		set(item);
		Server.State.Save();
		session.Send(reply);
	}

	/// <summary>
	/// The wallet field that an item type of the tables counts in, or null for an item that is not money.
	/// </summary>
	static Func<WALLET_INFO, long> Purse(int itemType, out Action<WALLET_INFO, long> set)
	{
		switch ((Define.ITEM_TYPE)itemType)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH: set = (w, v) => w.cash_value = v; return w => w.cash_value;
			case Define.ITEM_TYPE.ITEM_TYPE_CASH_P: set = (w, v) => w.cash_p_value = v; return w => w.cash_p_value;
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD: set = (w, v) => w.gold_value = v; return w => w.gold_value;
			case Define.ITEM_TYPE.ITEM_TYPE_JOY: set = (w, v) => w.joy_value = v; return w => w.joy_value;
			case Define.ITEM_TYPE.ITEM_TYPE_DUST: set = (w, v) => w.dust_value = v; return w => w.dust_value;
			case Define.ITEM_TYPE.ITEM_TYPE_SOCIAL: set = (w, v) => w.social_value = v; return w => w.social_value;
			case Define.ITEM_TYPE.ITEM_TYPE_MILEAGE_POINT: set = (w, v) => w.mileage_value = v; return w => w.mileage_value;
			case Define.ITEM_TYPE.ITEM_TYPE_MYSTIC_POWDER: set = (w, v) => w.mystic_powder_value = v; return w => w.mystic_powder_value;
			case Define.ITEM_TYPE.ITEM_TYPE_TOPAZ: set = (w, v) => w.topaz_vlaue = v; return w => w.topaz_vlaue;
			case Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT: set = (w, v) => w.skillmix_mileage_value = v; return w => w.skillmix_mileage_value;
		}
		set = null;
		return null;
	}

	/// <summary>
	/// Adds value (negative to pay) to the wallet field of itemType; false, and nothing taken, when the
	/// wallet holds too little or the type is not money.
	/// </summary>
	public static bool Add(Account account, long itemType, long value)
	{
		Func<WALLET_INFO, long> get = Purse((int)itemType, out Action<WALLET_INFO, long> set);
		if (get == null || get(account.Wallet) + value < 0)
			return value == 0;
		set(account.Wallet, get(account.Wallet) + value);
		return true;
	}

	// ---- characters

	/// <summary>
	/// The level rows of a character (one per level; for each of the 11 grades exp, enchant exp, sell
	/// item type and sell value), from its item row's level index.
	/// </summary>
	static List<long[]> CharacterLevels(int itemId)
	{
		long[] item = Tables.Row("Item_Character", ItemCharacterLayout, itemId);
		string layout = string.Concat(Enumerable.Repeat("i64 i64 i32 i64 ", 11));
		return item == null ? new List<long[]>() : Tables.Rows("Char_Level_Info_" + item[5], layout);
	}

	/// <summary>
	/// The grade rows: active, level limit, evolve price type and value.
	/// </summary>
	static List<long[]> CharacterGrades() => Tables.Rows("Character_EnchantInfo", "i32 i32 i32 i64");

	static long CharacterMaxExp(List<long[]> levels, int grade)
	{
		List<long[]> grades = CharacterGrades();
		if (grade >= grades.Count || levels.Count == 0)
			return 0;
		return levels[Math.Min((int)grades[grade][1], levels.Count) - 1][grade * 4];
	}

	/// <summary>
	/// The level row that a character's exp reaches at its grade.
	/// </summary>
	static long[] CharacterLevel(USER_ITEM_CHARACTER character, out int column)
	{
		List<long[]> levels = CharacterLevels(character.iteminfo_char_ID);
		int at = column = character.grade * 4;
		int limit = (int)(CharacterGrades().ElementAtOrDefault(character.grade)?[1] ?? levels.Count);
		return levels.Take(limit).LastOrDefault(row => row[at] <= character.exp);
	}

	static void OnEquipCharacter(GameSession session, P_CG_EQUIP_USER_CHARACTER packet)
	{
		USER_ITEM_CHARACTER character = session.Account?.Characters.Find(c => c.seq == packet.userItemSeq);
		if (character == null)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_EQUIP_ITEM);
			return;
		}
		session.Account.EquippedCharacter = character.seq;
		Server.State.Save();
		session.Send(new P_GC_EQUIP_USER_ITEM_CHARACTER { userItemInfo = character });
	}

	/// <summary>
	/// The feeds give their enchant exp to the target, up to its grade's last level, for the price per
	/// exp of CharacterData; the feeds are used up.
	/// </summary>
	static void OnEnchantCharacter(GameSession session, P_CG_ENCHANT_CHARACTER packet)
	{
		Account account = session.Account;
		USER_ITEM_CHARACTER target = account?.Characters.Find(c => c.seq == packet.userItemSeq);
		List<USER_ITEM_CHARACTER> feeds = account?.Characters.Where(c => packet.seq_list.Contains(c.seq) && c.seq != packet.userItemSeq).ToList();
		long[] price = Tables.Rows("CharacterData", PriceLayout).FirstOrDefault();
		if (target == null || feeds.Count == 0 || price == null || feeds.Any(f => f.locked || f.seq == account.EquippedCharacter))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_ENCHANT_CHARACTER);
			return;
		}
		long exp = 0;
		foreach (USER_ITEM_CHARACTER feed in feeds)
			exp += CharacterLevel(feed, out int column)?[column + 1] ?? 0;
		if (!Add(account, price[0], -price[1] * exp))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_ENCHANT_CHARACTER);
			return;
		}
		target.exp = Math.Min(target.exp + exp, CharacterMaxExp(CharacterLevels(target.iteminfo_char_ID), target.grade));
		account.Characters.RemoveAll(feeds.Contains);
		Server.State.Save();
		long[] used = feeds.Select(f => f.seq).ToArray();
		session.Send(new P_GC_ENCHANT_CHARACTER { userItemInfo = target, walletInfo = account.Wallet, titleID = account.TitleId, seq_count = used.Length, seq_list = used });
	}

	/// <summary>
	/// Each sold character pays its level's sell value; the equipped or a locked one is not sold.
	/// </summary>
	static void OnResellCharacter(GameSession session, P_CG_RESELL_CHARACTER packet)
	{
		Account account = session.Account;
		List<USER_ITEM_CHARACTER> sold = account?.Characters.Where(c => c.seq > 0 && packet.userItemSeq.Contains(c.seq)).ToList();
		if (sold == null || sold.Count == 0 || sold.Any(c => c.locked || c.seq == account.EquippedCharacter))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_RESELL_CHARACTER);
			return;
		}
		foreach (USER_ITEM_CHARACTER character in sold)
		{
			long[] level = CharacterLevel(character, out int column);
			if (level != null)
				Add(account, level[column + 2], level[column + 3]);
		}
		account.Characters.RemoveAll(sold.Contains);
		Server.State.Save();
		var reply = new P_GC_RESELL_CHARACTER { walletInfo = account.Wallet, titleID = account.TitleId };
		for (int i = 0; i < sold.Count && i < reply.userItemSeq.Length; i++)
			reply.userItemSeq[i] = sold[i].seq;
		session.Send(reply);
	}

	/// <summary>
	/// Evolve: a character at its grade's last level goes up one grade, to exp 0, for its grade's
	/// evolve price; the next grade must be active.
	/// </summary>
	static void OnSmeltCharacter(GameSession session, P_CG_SMELT_CHARACTER packet)
	{
		Account account = session.Account;
		USER_ITEM_CHARACTER character = account?.Characters.Find(c => c.seq == packet.userItemSeq);
		List<long[]> grades = CharacterGrades();
		if (character == null || character.grade + 1 >= grades.Count || grades[character.grade + 1][0] == 0
			|| character.exp < CharacterMaxExp(CharacterLevels(character.iteminfo_char_ID), character.grade)
			|| !Add(account, grades[character.grade][2], -grades[character.grade][3]))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_SMELT_CHARACTER);
			return;
		}
		character.grade++;
		character.exp = 0;
		Server.State.Save();
		session.Send(new P_GC_SMELT_CHARACTER { userItemInfo = character, walletInfo = account.Wallet });
	}

	/// <summary>
	/// A title of char_title that the account does not hold yet is added (the client asks when its
	/// characters meet the title's terms).
	/// </summary>
	static void OnUnlockTitle(GameSession session, P_CG_UNLOCK_CHARACTER_TITLE packet)
	{
		Account account = session.Account;
		if (account == null || Tables.Row("char_title", "i32", packet.titleID) == null || account.Titles.Any(t => t.titleID == packet.titleID))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_UNLOCK_TITLE);
			return;
		}
		var title = new USER_TITLE { seq = Server.State.NewSeq(), accoutnSeq = account.Seq, titleID = packet.titleID };
		account.Titles.Add(title);
		Server.State.Save();
		session.Send(new P_GC_UNLOCK_CHARACTER_TITLE { userTitle = title });
	}

	/// <summary>
	/// A mail holding a character (its id; the value is its grade) adds the character. False for a
	/// mail that holds something else.
	/// </summary>
	public static bool ReceiveCharacter(GameSession session, Account account, USER_MAIL_INFO mail)
	{
		if (mail.itemType != (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER)
			return false;
		var character = new USER_ITEM_CHARACTER { seq = Server.State.NewSeq(), iteminfo_char_ID = mail.iteminfo_ID, grade = (int)Math.Max(1, mail.itemValue) };
		account.Characters.Add(character);
		var reply = new P_GC_RECEIVE_MAIL_CHARACTER { mailSeq = mail.seq, isInventory = true };
		for (int i = 0; i < reply.userItemInfo.Length; i++)
			reply.userItemInfo[i] = i == 0 ? character : new USER_ITEM_CHARACTER();
		session.Send(reply);
		return true;
	}

	/// <summary>
	/// Wears a held title; 0 takes it off.
	/// </summary>
	static void OnEquipTitle(GameSession session, P_CG_EQUIP_CHARACTER_TITLE packet)
	{
		Account account = session.Account;
		if (account == null || (packet.titleID != 0 && !account.Titles.Any(t => t.titleID == packet.titleID)))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_EQUIP_ITEM);
			return;
		}
		account.TitleId = (int)packet.titleID;
		Server.State.Save();
		session.Send(new P_GC_EQUIP_CHARACTER_TITLE { titleID = account.TitleId });
	}

	/// <summary>
	/// The hidden card of a character's skill (char_skill row of its id and grade) is added once.
	/// </summary>
	static void OnUnlockHiddenCard(GameSession session, P_CG_UNLOCK_CHARACTER_HIDDEN_CARD packet)
	{
		Account account = session.Account;
		USER_ITEM_CHARACTER character = account?.Characters.Find(c => c.seq == packet.userCharacterSeq);
		bool skill = character != null && Tables.Rows("char_skill", "i32 i32 i32 i32 i32 s64 s32 s64")
			.Any(r => r[0] == character.iteminfo_char_ID && r[1] <= character.grade && character.grade <= r[2] && r[4] == packet.hiddenCardID);
		if (!skill || account.HiddenCards.Any(h => h.hiddenCardID == packet.hiddenCardID))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_UNLOCK_HIDDEN_CARD);
			return;
		}
		var card = new USER_HIDDEN_CARD { seq = Server.State.NewSeq(), accoutnSeq = account.Seq, hiddenCardID = packet.hiddenCardID };
		account.HiddenCards.Add(card);
		Server.State.Save();
		session.Send(new P_GC_UNLOCK_CHARACTER_HIDDEN_CARD { userhiddenCard = card });
	}

	// ---- dice

	static void OnEquipDice(GameSession session, P_CG_EQUIP_USER_DICE packet)
	{
		USER_ITEM_DICE dice = session.Account?.Dice.Find(d => d.seq == packet.userItemSeq);
		if (dice == null || packet.equipSlot != 0)
		{
			Error(session, PACKET_ERROR_CODE.ERROR_EQUIP_ITEM);
			return;
		}
		session.Account.EquippedDice = dice.seq;
		Server.State.Save();
		session.Send(new P_GC_EQUIP_USER_ITEM_DICE { userItemInfo = dice });
	}

	/// <summary>
	/// The dust and gold that a dice's next grade costs (Dice_Enchant_Dice_Dust, Dice_Enchant_Gold), or
	/// null past its Dice_Enchant range.
	/// </summary>
	static (long dust, long gold)? DiceCost(int diceId, long grade)
	{
		long[] range = Tables.Row("Dice_Enchant", "i32 i32 i32", diceId);
		long[] dust = Tables.Row("Dice_Enchant_Dice_Dust", DiceCostLayout, diceId);
		long[] gold = Tables.Row("Dice_Enchant_Gold", DiceCostLayout.Substring(4), diceId);
		if (range == null || dust == null || grade + 1 < range[1] || grade + 1 > range[2] || grade >= 10)
			return null;
		return (dust[2 + grade], gold?[1 + grade] ?? 0);
	}

	static USER_ITEM_OTHER DiceDust(Account account, long seq, int diceId)
	{
		long[] dust = Tables.Row("Dice_Enchant_Dice_Dust", DiceCostLayout, diceId);
		return account.Others.Find(o => o.seq == seq && o.itemtype == DiceDustType && dust != null && o.iteminfo_ID == dust[1]);
	}

	static void OnEnchantDice(GameSession session, P_CG_ENCHANT_DICE packet)
	{
		Account account = session.Account;
		USER_ITEM_DICE dice = account?.Dice.Find(d => d.seq == packet.userItemSeq_Dice);
		USER_ITEM_OTHER dust = dice == null ? null : DiceDust(account, packet.userItemSeq_DiceDust, dice.iteminfo_dice_ID);
		var cost = dice == null ? null : DiceCost(dice.iteminfo_dice_ID, dice.enchant_value + 1);
		if (dust == null || cost == null || dust.value < cost.Value.dust || !Add(account, (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD, -cost.Value.gold))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_ENCHANT_DICE);
			return;
		}
		dust.value -= cost.Value.dust;
		dice.enchant_value++;
		Server.State.Save();
		session.Send(new P_GC_ENCHANT_DICE { userItemInfo = dice, otherItemInfo = dust, walletInfo = account.Wallet });
	}

	/// <summary>
	/// A dice not yet owned is made from its dust, at its lowest grade (one below Dice_Enchant's
	/// minimum) for that grade's cost.
	/// </summary>
	static void OnBuyDice(GameSession session, P_CG_BUY_ITEM_DICE packet)
	{
		Account account = session.Account;
		long[] range = Tables.Row("Dice_Enchant", "i32 i32 i32", packet.iteminfoID_Dice);
		USER_ITEM_OTHER dust = account == null ? null : DiceDust(account, packet.userItemSeq_DiceDust, packet.iteminfoID_Dice);
		var cost = range == null ? null : DiceCost(packet.iteminfoID_Dice, range[1] - 1);
		if (dust == null || cost == null || account.Dice.Any(d => d.iteminfo_dice_ID == packet.iteminfoID_Dice)
			|| dust.value < cost.Value.dust || !Add(account, (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD, -cost.Value.gold))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_BUY_DICE);
			return;
		}
		dust.value -= cost.Value.dust;
		var dice = new USER_ITEM_DICE { seq = Server.State.NewSeq(), iteminfo_dice_ID = packet.iteminfoID_Dice, grade = 1, enchant_value = range[1] - 1 };
		account.Dice.Add(dice);
		Server.State.Save();
		session.Send(new P_GC_BUY_ITEM_DICE { userItemInfo_Dice = dice, userItemInfo_DiceDust = dust, walletInfo = account.Wallet });
	}

	/// <summary>
	/// Sells some of a dust for its Item_Dice_Dust resell value each.
	/// </summary>
	static void OnResellDiceDust(GameSession session, P_CG_RESELL_DICE_DUST packet)
	{
		Account account = session.Account;
		USER_ITEM_OTHER dust = account?.Others.Find(o => o.seq == packet.userItemSeq && o.itemtype == DiceDustType);
		long[] row = dust == null ? null : Tables.Row("Item_Dice_Dust", DiceDustLayout, dust.iteminfo_ID);
		if (row == null || packet.resellValue <= 0 || packet.resellValue > dust.value || !Add(account, row[1], row[2] * packet.resellValue))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_RESELL_DICE_DUST);
			return;
		}
		dust.value -= packet.resellValue;
		Server.State.Save();
		session.Send(new P_GC_RESELL_DICE_DUST { userItemInfo = dust, walletInfo = account.Wallet });
	}

	// ---- skill cards

	/// <summary>
	/// The account's three decks, the first from the cards equipped when it had no decks.
	/// </summary>
	public static USER_EQUIP_ITEM_SKILL_LIST_DECK Decks(Account account)
	{
		if (account.SkillDecks == null)
			account.SkillDecks = new[] { (long[])account.EquippedSkills.Clone(), new long[9], new long[9] };
		var decks = new USER_EQUIP_ITEM_SKILL_LIST_DECK { index = account.DeckIndex };
		for (int i = 0; i < decks.seq_list.Length; i++)
			decks.seq_list[i] = account.SkillDecks[i];
		return decks;
	}

	static void OnEquipDeck(GameSession session, P_CG_EQUIP_USER_SKILLCARD_DECK packet)
	{
		Account account = session.Account;
		if (account == null || packet.index < 0 || packet.index >= 3 || packet.userItemSeq.Any(seq => seq > 0 && !account.SkillCards.Any(c => c.seq == seq)))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_EQUIP_ITEM);
			return;
		}
		Decks(account);
		account.SkillDecks[packet.index] = packet.userItemSeq;
		Server.State.Save();
		session.Send(new P_GC_EQUIP_USER_ITEM_SKILLCARD_DECK { index = packet.index, userItemSeq = packet.userItemSeq });
	}

	static void OnEquipSkillCards(GameSession session, P_CG_EQUIP_USER_SKILLCARD packet)
	{
		Account account = session.Account;
		if (account == null || packet.index < 0 || packet.index >= 3)
			return;
		Decks(account);
		account.DeckIndex = packet.index;
		account.EquippedSkills = (long[])account.SkillDecks[packet.index].Clone();
		Server.State.Save();
		session.Send(new P_GC_EQUIP_USER_ITEM_SKILLCARD { index = packet.index });
	}

	/// <summary>
	/// An edition mix of a skillcard_edition row (named as the client names it: its start in seconds,
	/// the reward's type and id, "skilledition"): its parts taken as a completion's, the reward card
	/// added, the edition recorded (once, as the row's limit of one).
	/// </summary>
	static void OnEditionMix(GameSession session, P_CG_USE_SKILLCARD_EDITION_ITEM packet)
	{
		Account account = session.Account;
		string index = Wire.Text(packet.index);
		Dictionary<string, object> row = Tables.Rows("skillcard_edition").FirstOrDefault(r => string.Format("{0}{1:D2}{2:D2}skilledition", new DateTimeOffset(DateTime.SpecifyKind(DateTime.Parse((string)r["startTime"]), DateTimeKind.Utc)).ToUnixTimeSeconds(), Convert.ToInt32(r["reward_ItemType"]), Convert.ToInt32(r["reward_iteminfoID"])) == index);
		var taken = new USE_MAKE_ITEM_PARTS[10, 30];
		if (account == null || row == null || account.CompleteItems.Any(c => Wire.Text(c.mission_index) == index) || !Craft.Take(account, row, packet.info, taken, false))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_USE_MISSION_COMPLETE_ITEM);
			return;
		}
		Craft.Take(account, row, packet.info, taken, true);
		var card = new USER_ITEM_SKILL { seq = Server.State.NewSeq(), iteminfo_skill_ID = Convert.ToInt32(row["reward_iteminfoID"]), grade = 1 };
		account.SkillCards.Add(card);
		var done = new USER_MISSION_COMPLETE_ITEM_INFO { seq = Server.State.NewSeq(), mission_index = Wire.Text(index, 33), success_value = 1 };
		account.CompleteItems.Add(done);
		Server.State.Save();
		session.Send(new P_GC_USE_SKILLCARD_EDITION_ITEM { userWalletInfo = account.Wallet, userCompleteInfo = done, info = taken, userItemInfo = card });
	}

	/// <summary>
	/// Mixes six held cards, none locked or in a deck, by a recipe of SkillCard_Mix_Prob: its price is
	/// paid, its mileage added, and one card of its result list (or, without one, of its grade range),
	/// drawn at random, takes the six's place.
	/// </summary>
	static void OnMixSkillCards(GameSession session, P_CG_MIX_SKILLCARD packet)
	{
		Account account = session.Account;
		var texts = new List<string[]>();
		List<long[]> recipes = Tables.Rows("SkillCard_Mix_Prob", "i32 i32 i32 i32 i64 i32 i64 s32 s32 i32 s32 s32 s32 s512 i32 i32 i32" + string.Concat(Enumerable.Repeat(" i32", 12)), texts);
		int at = recipes.FindIndex(r => r[0] == packet.mixID);
		if (account == null)
			return;
		List<USER_ITEM_SKILL> used = account.SkillCards.Where(c => packet.userItemSeq.Contains(c.seq)).ToList();
		Decks(account);
		if (at < 0 || used.Count != 6 || used.Any(c => c.locked || account.SkillDecks.Any(deck => deck.Contains(c.seq))))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_MIX_SKILLCARD);
			return;
		}
		long[] recipe = recipes[at];
		string list = texts[at][5];
		List<long> results = list != "-1" && list.Length > 0 ? list.Split(';').Select(long.Parse).ToList()
			: Tables.Rows("Item_SkillCard", ItemSkillCardLayout).Where(r => r[3] >= recipe[15] && r[3] <= recipe[16]).Select(r => r[0]).ToList();
		if (results.Count == 0 || (recipe[3] > 0 && !Add(account, recipe[3], -recipe[4])))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_MIX_SKILLCARD);
			return;
		}
		Add(account, recipe[5], recipe[6]);
		var card = new USER_ITEM_SKILL { seq = Server.State.NewSeq(), iteminfo_skill_ID = (int)results[Random.Shared.Next(results.Count)], grade = 1 };
		account.SkillCards.RemoveAll(used.Contains);
		account.SkillCards.Add(card);
		Server.State.Save();
		session.Send(new P_GC_MIX_SKILLCARD { mixUserItemSeq = used.Select(c => c.seq).ToArray(), userItemInfo = card, walletInfo = account.Wallet });
	}

	/// <summary>
	/// Enchants a card with up to six enchant materials (one of each used up): each gives its
	/// SkillEnchantMaterial exp, times the card's bonus percentage (sent as it is) when of the card's bonus
	/// group, for its gold. At SkillEnchant's max exp the card gains an enchant (up to its maximum) and,
	/// on the first, an ability drawn from its SkillEnchantAbilityList.
	/// </summary>
	static void OnEnchantSkillCard(GameSession session, P_CG_ENCHANT_SKILL packet)
	{
		Account account = session.Account;
		USER_ITEM_SKILL card = account?.SkillCards.Find(c => c.seq == packet.userItemSeq);
		long[] item = card == null ? null : Tables.Row("Item_SkillCard", ItemSkillCardLayout, card.iteminfo_skill_ID);
		long[] info = Tables.Rows("SkillEnchant", "i32 i32 i32 i32 i32 i64").FirstOrDefault();
		var reply = new P_GC_ENCHANT_SKILL();
		long exp = 0, gold = 0;
		for (int i = 0; item != null && i < packet.seq_list.Length && i < reply.seq_list.Length; i++)
		{
			USER_ITEM_OTHER other = account.Others.Find(o => o.seq == packet.seq_list[i] && o.seq > 0 && o.itemtype == (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLENCHANT_MATERIAL && o.value > 0);
			long[] material = other == null ? null : Tables.Row("SkillEnchantMaterial", "i32 i32 i32 i32 s128 s32 s32 s32", other.iteminfo_ID);
			if (material == null)
				continue;
			reply.enchantMultiply[i] = material[1] == item[6] ? (int)item[7] : 100;
			exp += material[2] * reply.enchantMultiply[i] / 100;
			gold += material[3];
			reply.seq_list[i] = other.seq;
			reply.userItemOther[i] = other;
		}
		if (info == null || exp == 0 || card.locked || card.enchantCount >= item[8] || !Add(account, (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD, -gold))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_USE_ITEM);
			return;
		}
		foreach (USER_ITEM_OTHER other in reply.userItemOther.Where(o => o != null && o.seq > 0))
			other.value--;
		card.enchant_exp += (int)exp;
		if (card.enchant_exp >= info[2])
		{
			card.enchantCount++;
			card.enchant_exp = 0;
			var texts = new List<string[]>();
			int at = Tables.Rows("SkillEnchantAbilityList", "i32 s128", texts).FindIndex(r => r[0] == item[5]);
			string[] abilities = at < 0 ? new string[0] : texts[at][0].Split(';', StringSplitOptions.RemoveEmptyEntries);
			if (card.enchantAbilityID == 0 && abilities.Length > 0)
				card.enchantAbilityID = int.Parse(abilities[Random.Shared.Next(abilities.Length)]);
		}
		Server.State.Save();
		reply.userItemInfo = card;
		reply.walletInfo = account.Wallet;
		session.Send(reply);
	}

	/// <summary>
	/// Trades mix mileage for a SkillCard_Mix_Mileage reward, which comes by mail.
	/// </summary>
	static void OnMixMileageReward(GameSession session, P_CG_SKILLMIX_MILEAGE_REWARD packet)
	{
		Account account = session.Account;
		var texts = new List<string[]>();
		List<long[]> rows = Tables.Rows("SkillCard_Mix_Mileage", "i32 i32 i32 s32 i32 i32 i64 s32 s32", texts);
		int at = rows.FindIndex(r => r[0] == packet.mixMileageID);
		if (account == null || at < 0 || !Add(account, (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLMIX_MILEAGE_POINT, -rows[at][1]))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_USE_ITEM);
			return;
		}
		var mail = new USER_MAIL_INFO { seq = Server.State.NewSeq(), sendTime = Server.Now(), limitTime = Server.Now() + 30 * 86400, itemType = (int)rows[at][4], iteminfo_ID = (int)rows[at][5], itemValue = rows[at][6] };
		mail.message = Wire.Text(texts[at][2], mail.message.Length);
		account.Mails.Add(mail);
		Server.State.Save();
		session.Send(new P_GC_SKILLMIX_MILEAGE_REWARD { rewardMailInfo = mail, walletInfo = account.Wallet });
	}

	/// <summary>
	/// Opens a card pack: the eight cards chosen must be of the pack (mycard_pack_info_N), the pack's
	/// price is paid, and one of the eight, drawn at random, is added.
	/// </summary>
	static void OnUseMyCardPack(GameSession session, P_CG_USE_MY_CARD_PACK packet)
	{
		Account account = session.Account;
		long[] pack = Tables.Row("mycard_pack", "i32 i32 i64 s32 s32", packet.typeID);
		List<long[]> cards = Tables.Rows("mycard_pack_info_" + packet.typeID, "i32");
		if (account == null || pack == null || packet.skillcardIDs.Any(id => !cards.Any(c => c[0] == id)) || !Add(account, pack[1], -pack[2]))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_USE_ITEM);
			return;
		}
		int drawn = packet.skillcardIDs[Random.Shared.Next(packet.skillcardIDs.Length)];
		var card = new USER_ITEM_SKILL { seq = Server.State.NewSeq(), iteminfo_skill_ID = drawn, grade = 1 };
		account.SkillCards.Add(card);
		Server.State.Save();
		session.Send(new P_GC_USE_MY_CARD_PACK { skillcard = card, walletInfo = account.Wallet });
	}

	// ---- goods

	static long[] GoodsItem(int itemId) => Tables.Row("Item_Goods", ItemGoodsLayout, itemId);

	/// <summary>
	/// The level rows of a goods (exp from which the level starts, enchant exp, sell type and value).
	/// </summary>
	static List<long[]> GoodsLevels(int itemId)
	{
		long[] item = GoodsItem(itemId);
		return item == null ? new List<long[]>() : Tables.Rows("GoodsLevel_" + item[5], "i64 i64 i32 i64");
	}

	static long[] GoodsLevel(USER_ITEM_GOODS goods) => GoodsLevels(goods.iteminfo_ID).LastOrDefault(row => row[0] <= goods.exp);

	/// <summary>
	/// Equips up to four goods, one to a slot; a slot of 0 is empty.
	/// </summary>
	static void OnEquipGoods(GameSession session, P_CG_EQUIP_USER_GOODS packet)
	{
		Account account = session.Account;
		long[] slots = packet.userItemSeq.Take(4).Select(seq => seq > 0 ? seq : 0).ToArray();
		if (account == null || slots.Any(seq => seq > 0 && !account.Goods.Any(g => g.seq == seq)) || slots.Where(seq => seq > 0).Distinct().Count() != slots.Count(seq => seq > 0))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_EQUIP_ITEM);
			return;
		}
		account.EquippedGoods = slots;
		Server.State.Save();
		session.Send(new P_GC_EQUIP_USER_ITEM_GOODS { userItemSeq = slots });
	}

	/// <summary>
	/// As a character's enchant: the feeds' level enchant exp goes to the target up to its last level,
	/// at GoodsData's price per exp; equipped or locked goods are not fed.
	/// </summary>
	static void OnEnchantGoods(GameSession session, P_CG_ENCHANT_GOODS packet)
	{
		Account account = session.Account;
		USER_ITEM_GOODS target = account?.Goods.Find(g => g.seq == packet.userItemSeq);
		List<USER_ITEM_GOODS> feeds = account?.Goods.Where(g => g.seq != packet.userItemSeq && packet.seq_list.Contains(g.seq)).ToList();
		long[] price = Tables.Rows("GoodsData", PriceLayout).FirstOrDefault();
		if (target == null || feeds.Count == 0 || price == null || feeds.Any(f => f.locked || account.EquippedGoods.Contains(f.seq)))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_ENCHANT_GOODS);
			return;
		}
		long exp = feeds.Sum(f => GoodsLevel(f)?[1] ?? 0);
		if (!Add(account, price[0], -price[1] * exp))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_ENCHANT_GOODS);
			return;
		}
		target.exp = Math.Min(target.exp + exp, GoodsLevels(target.iteminfo_ID).LastOrDefault()?[0] ?? 0);
		account.Goods.RemoveAll(feeds.Contains);
		Server.State.Save();
		var reply = new P_GC_ENCHANT_GOODS { userItemInfo = target, walletInfo = account.Wallet };
		for (int i = 0; i < feeds.Count && i < reply.seq_list.Length; i++)
			reply.seq_list[i] = feeds[i].seq;
		session.Send(reply);
	}

	static void OnResellGoods(GameSession session, P_CG_RESELL_GOODS packet)
	{
		Account account = session.Account;
		List<USER_ITEM_GOODS> sold = account?.Goods.Where(g => g.seq > 0 && packet.userItemSeq.Contains(g.seq)).ToList();
		if (sold == null || sold.Count == 0 || sold.Any(g => g.locked || account.EquippedGoods.Contains(g.seq)))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_RESELL_GOODS);
			return;
		}
		foreach (USER_ITEM_GOODS goods in sold)
		{
			long[] level = GoodsLevel(goods);
			if (level != null)
				Add(account, level[2], level[3]);
		}
		account.Goods.RemoveAll(sold.Contains);
		Server.State.Save();
		var reply = new P_GC_RESELL_GOODS { walletInfo = account.Wallet };
		for (int i = 0; i < sold.Count && i < reply.userItemSeq.Length; i++)
			reply.userItemSeq[i] = sold[i].seq;
		session.Send(reply);
	}

	/// <summary>
	/// Smelts a goods at its last level into a goods of the next grade: with a kit (the item's fixed
	/// smelt item) into its fixed result, otherwise, for the item's smelt price, into one of the same
	/// group drawn at random. A goods whose smelt index is -1 is at its last grade.
	/// </summary>
	static void OnSmeltGoods(GameSession session, P_CG_SMELT_GOODS packet)
	{
		Account account = session.Account;
		USER_ITEM_GOODS goods = account?.Goods.Find(g => g.seq == packet.userItemSeq);
		long[] item = goods == null ? null : GoodsItem(goods.iteminfo_ID);
		USER_ITEM_GOODS kit = packet.userItemSeq_fixed > 0 ? account?.Goods.Find(g => g.seq == packet.userItemSeq_fixed && item != null && g.iteminfo_ID == item[9]) : null;
		List<long[]> results = Tables.Rows("Item_Goods", ItemGoodsLayout).Where(r => item != null && (kit != null ? r[0] == item[10] : r[1] == item[1] && r[3] == item[3] + 1)).ToList();
		if (item == null || goods.locked || item[6] == -1 || goods.exp < (GoodsLevels(goods.iteminfo_ID).LastOrDefault()?[0] ?? 0)
			|| (packet.userItemSeq_fixed > 0 && kit == null) || results.Count == 0 || (kit == null && !Add(account, item[7], -item[8])))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_SMELT_GOODS);
			return;
		}
		var smelted = new USER_ITEM_GOODS { seq = Server.State.NewSeq(), iteminfo_ID = (int)results[Random.Shared.Next(results.Count)][0], grade = goods.grade };
		account.Goods.Remove(goods);
		account.Goods.Remove(kit);
		account.Goods.Add(smelted);
		int slot = Array.IndexOf(account.EquippedGoods, goods.seq);
		if (slot >= 0)
			account.EquippedGoods[slot] = smelted.seq;
		Server.State.Save();
		session.Send(new P_GC_SMELT_GOODS { smeltGoodsSeq = goods.seq, smeltGoodsSeq_fixed = kit?.seq ?? 0, userItemInfo = smelted, walletInfo = account.Wallet });
	}

	/// <summary>
	/// Transcends a goods one grade (transcend_info of the next grade) with other goods as material:
	/// the materials' rates (transcend_fixed_cons_rate by item, else transcend_cons_rate by grade)
	/// over the grade's request rate are the chance; the advance way pays its dearer price and always
	/// succeeds. The materials are used up either way; a first success draws the goods' ability from
	/// transcend_ability_prob.
	/// </summary>
	static void OnTranscendGoods(GameSession session, P_CG_TRANSCEND_GOODS packet)
	{
		Account account = session.Account;
		USER_ITEM_GOODS goods = account?.Goods.Find(g => g.seq == packet.userItemSeq);
		long[] step = goods == null ? null : Tables.Row("transcend_info", "i32 i64 i32 i32 i32 i64 i32 i32 i64", goods.transcend_grade + 1);
		List<USER_ITEM_GOODS> materials = account?.Goods.Where(g => g.seq > 0 && g.seq != packet.userItemSeq && packet.seq_list.Contains(g.seq)).ToList();
		if (step == null || materials.Count == 0 || materials.Any(m => m.locked || account.EquippedGoods.Contains(m.seq))
			|| !Add(account, packet.advanceEnchant ? step[6] : step[3], -(packet.advanceEnchant ? step[8] : step[5])))
		{
			Error(session, PACKET_ERROR_CODE.ERROR_TRANSCEND_GOODS);
			return;
		}
		long rate = materials.Sum(m => Tables.Row("transcend_fixed_cons_rate", "i32 i32", m.iteminfo_ID)?[1] ?? Tables.Row("transcend_cons_rate", "i32 i32", m.grade)?[1] ?? 0);
		bool success = packet.advanceEnchant || Random.Shared.NextDouble() * step[1] < rate;
		int before = goods.transcend_grade;
		if (success)
		{
			goods.transcend_grade++;
			var texts = new List<string[]>();
			List<long[]> probs = Tables.Rows("transcend_ability_prob", "i32 s128", texts);
			int at = probs.FindIndex(r => r[0] == GoodsItem(goods.iteminfo_ID)[39]);
			string[] abilities = at < 0 ? new string[0] : texts[at][0].Split(',', ';');
			if (goods.transcend_ability == 0 && abilities.Length > 0 && abilities[0].Length > 0)
				goods.transcend_ability = int.Parse(abilities[Random.Shared.Next(abilities.Length)]);
		}
		account.Goods.RemoveAll(materials.Contains);
		Server.State.Save();
		var reply = new P_GC_TRANSCEND_GOODS { success = success, advanceEnchant = packet.advanceEnchant, beforeGrade = before, userItemInfo = goods, walletInfo = account.Wallet };
		for (int i = 0; i < materials.Count && i < reply.seq_list.Length; i++)
			reply.seq_list[i] = materials[i].seq;
		session.Send(reply);
	}
}
