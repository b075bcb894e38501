// Plain stand-in for the game's servers: sign-in. The web LoginProcess takes the platform's guest user
// key (dummyTestUserKey) as the account seq and hands out this machine's game server and a checksum;
// the game server then logs the account in, or asks the client to create it, and keeps its snapshot.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sign-in runs in a fixed order: LoginProcess must answer first, because OnLogin accepts only the
/// checksum it stored for that seq, and a later LoginProcess for the same seq replaces the earlier
/// one. Checksums live only in this in-memory dictionary and are not saved with Server.State. The
/// key is cut to its leading digits before parsing, so a key with no leading digits, or one that
/// parses to zero or less, gets result -1. OnCreateUser does nothing until a login has set
/// AccountSeq, and the info and MCC handlers ignore sessions with no account.
/// </summary>
public static class Login
{
	/// <summary>
	/// The modest wallet a new account starts with, and the dice it gets beside its chosen character.
	/// </summary>
	const long StartGold = 10000, StartJoy = 1000000, StartCash = 100;
	const int StartDiceId = 1;

	static readonly Dictionary<long, int> Checksums = new Dictionary<long, int>();
	static readonly Random Random = new Random();

	internal static void Register()
	{
		Web.On("LoginProcess", LoginProcess);
		Game.On<P_CG_LOGIN>(OnLogin);
		Game.On<P_CG_CREATE_USER>(OnCreateUser);
		Game.On<P_CG_UPDATE_USER_MCC>(OnUpdateMcc);
		Game.On<P_CG_UPDATE_USER_INFO>(OnUpdateUserInfo);
		Game.On<P_CG_SERVER_TIME>((session, packet) => session.Send(ServerTime()));
		Game.On<P_CG_PONG>((session, packet) => session.Latency = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - packet.time);
	}

	static string LoginProcess(WebRequest request)
	{
		string key = new string((request.Form.GetValueOrDefault("dummyTestUserKey") ?? "").TakeWhile(char.IsDigit).ToArray());
		if (!long.TryParse(key, out long seq) || seq <= 0)
			return "{\"result\":-1}";
		int checksum = Random.Next(1, int.MaxValue);
		Checksums[seq] = checksum;
		return "{\"result\":0,\"account_seq\":\"" + seq + "\",\"ip\":\"127.0.0.1\",\"port\":" + Game.Port + ",\"checksum\":" + checksum + "}";
	}

	static void OnLogin(GameSession session, P_CG_LOGIN packet)
	{
		if (!Checksums.TryGetValue(packet.accountSeq, out int checksum) || checksum != packet.checkSum)
		{
			Server.Log("game: login of " + packet.accountSeq + " with a checksum that LoginProcess did not give");
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_SERVER_DISCONNECT });
			return;
		}
		session.AccountSeq = packet.accountSeq;
		session.Account = Server.State.Find(packet.accountSeq);
		// An account that has no nickname yet goes back to creation, where the client names it.
		if (session.Account == null || session.Account.Nickname.Length == 0)
			session.Send(new P_GC_LOGIN { result = (int)P_GC_LOGIN.Result.RC_CREATE_USER });
		else
		{
			session.Send(UserInfo(session.Account, false));
			Game.RaiseLoggedIn(session);
		}
	}

	static void OnCreateUser(GameSession session, P_CG_CREATE_USER packet)
	{
		if (session.AccountSeq == 0)
			return;
		string nickname = Wire.Text(packet.nickName);
		Account owner = nickname.Length > 0 ? Server.State.FindByNickname(nickname) : null;
		if (owner != null && owner.Seq != session.AccountSeq)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_CHECK_NICKNAME_FILTER });
			return;
		}
		bool created = session.Account == null;
		if (created)
			session.Account = NewAccount(session.AccountSeq, packet.itemInfoID_Char);
		if (nickname.Length > 0)
			session.Account.Nickname = nickname;
		session.Account.Sex = packet.sex;
		Server.State.Save();
		session.Send(UserInfo(session.Account, created));
	}

	static void OnUpdateMcc(GameSession session, P_CG_UPDATE_USER_MCC packet)
	{
		if (session.Account == null)
			return;
		session.Account.Mcc = packet.mcc;
		Server.State.Save();
		session.Send(new P_GC_UPDATE_USER_MCC { mcc = packet.mcc });
	}

	static void OnUpdateUserInfo(GameSession session, P_CG_UPDATE_USER_INFO packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		account.Sex = packet.sex;
		account.BoastReject = packet.boast_reject_flag;
		account.SpointReject = packet.spoint_reject_flag;
		account.PictureReject = packet.picture_reject_flag;
		account.DetailInfoType = packet.detail_info_type;
		account.FriendSearch = packet.friend_search_flag;
		Server.State.Save();
	}

	/// <summary>
	/// A new account: the chosen character with the dice and skill cards of its create-scene row
	/// (a plain dice when the table has no row for it), all equipped, and the starting wallet.
	/// </summary>
	static Account NewAccount(long seq, int characterId)
	{
		ServerState state = Server.State;
		var account = new Account { Seq = seq, CreateTime = Server.Now() };
		account.Wallet.gold_value = StartGold;
		account.Wallet.joy_value = StartJoy;
		account.Wallet.cash_value = StartCash;
		CREATE_SCENE_CHRACTER_INFO row = Tables.StartCharacters().FirstOrDefault(r => r.itemInfoID_Char == characterId);
		var character = new USER_ITEM_CHARACTER { seq = state.NewSeq(), iteminfo_char_ID = characterId, grade = 1 };
		var dice = new USER_ITEM_DICE { seq = state.NewSeq(), iteminfo_dice_ID = row?.itemInfoID_Dice ?? StartDiceId, grade = 1 };
		account.Characters.Add(character);
		account.Dice.Add(dice);
		account.EquippedCharacter = character.seq;
		account.EquippedDice = dice.seq;
		for (int slot = 0; row != null && slot < row.itemInfoID_skill.Length; slot++)
		{
			if (row.itemInfoID_skill[slot] <= 0)
				continue;
			var card = new USER_ITEM_SKILL { seq = state.NewSeq(), iteminfo_skill_ID = row.itemInfoID_skill[slot], grade = 1 };
			account.SkillCards.Add(card);
			account.EquippedSkills[slot] = card.seq;
		}
		// The nickname changes a new account may make, as one ticket (item info 1, the one the nickname
		// popup looks for) of that many uses.
		if (row != null && row.changeNicknameCount > 0)
			account.Others.Add(new USER_ITEM_OTHER { seq = state.NewSeq(), itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME, iteminfo_ID = 1, value = row.changeNicknameCount });
		state.Accounts[seq] = account;
		return account;
	}

	public static USER_INFO Info(Account account)
	{
		return new USER_INFO
		{
			gameDBNo = 1,
			accountSeq = account.Seq,
			nickName = Wire.Text(account.Nickname, 61),
			serverID = 1,
			logintime = Server.Now(),
			sex = account.Sex,
			boast_reject_flag = account.BoastReject,
			spoint_reject_flag = account.SpointReject,
			picture_reject_flag = account.PictureReject,
			detail_info_type = account.DetailInfoType,
			friend_search_flag = account.FriendSearch,
			exp = account.Exp,
			mcc = account.Mcc,
			guildSeq = Guild.Of(account.Seq)?.Seq ?? 0,
			guildName = Wire.Text(Guild.Of(account.Seq)?.Name, 61),
		};
	}

	public static USER_EQUIP_INFO Equip(Account account)
	{
		var equip = new USER_EQUIP_INFO();
		equip.character = account.Characters.FirstOrDefault(c => c.seq == account.EquippedCharacter) ?? equip.character;
		equip.dice = account.Dice.FirstOrDefault(d => d.seq == account.EquippedDice) ?? equip.dice;
		for (int slot = 0; slot < equip.skillList.skillList.Length; slot++)
			equip.skillList.skillList[slot] = account.SkillCards.FirstOrDefault(c => c.seq == account.EquippedSkills[slot]) ?? new USER_ITEM_SKILL();
		for (int slot = 0; slot < equip.goodsList.goodsList.Length && slot < account.EquippedGoods.Length; slot++)
			equip.goodsList.goodsList[slot] = account.Goods.FirstOrDefault(g => g.seq == account.EquippedGoods[slot]) ?? new USER_ITEM_GOODS();
		equip.titleID = account.TitleId;
		return equip;
	}

	static P_GC_LOGIN_USER_INFO UserInfo(Account account, bool created)
	{
		var packet = new P_GC_LOGIN_USER_INFO
		{
			createChar = created,
			serverTime = Server.Now(),
			userInfo = Info(account),
			walletInfo = account.Wallet,
			equipInfo = Equip(account),
			gameRecordInfo = account.Record,
			userMercenaryInfo = Guild.MercenaryInfo(account.Seq),
			monthStampInfo = Rewards.Stamps(account),
			userChargeInfo = account.Charge,
			inventoryCount = Profile.InventoryCount(account),
		};
		packet.skillDeckInfo = Inventory.Decks(account);
		packet.privilegeInfo = Rewards.Privilege(account);
		packet.userMiniGameInfo.chargePlayTime = account.MinigameChargeTime;
		return packet;
	}

	static P_GC_SERVER_TIME ServerTime()
	{
		long now = Server.Now();
		long nextDay = now - now % 86400 + 86400;
		return new P_GC_SERVER_TIME { serverTime = now, resetTime_Gift = nextDay, resetTime_JoyShield = nextDay };
	}
}
