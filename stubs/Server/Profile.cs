// Plain stand-in for the game's servers: the account's own settings. An inventory is extended to the
// next size of its table (CharInventory, GoodsInventory, SkillInventory), paid from the wallet at that
// row's price; a nickname is changed with a change-nickname ticket the account holds; a withdrawn
// account is removed.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Profile
{
	const int InventoryWidth = 20;

	internal static void Register()
	{
		Game.On<P_CG_BUY_CHARACTER_INVENTORY>((s, p) => Extend(s, "CharInventory", p.max_inventory, c => ref c.max_character,
			(max, count, wallet) => new P_GC_BUY_CHARACTER_INVENTORY { max_inventory = max, inventoryCount = count, walletInfo = wallet }));
		Game.On<P_CG_BUY_GOODS_INVENTORY>((s, p) => Extend(s, "GoodsInventory", p.max_inventory, c => ref c.max_goods,
			(max, count, wallet) => new P_GC_BUY_GOODS_INVENTORY { max_inventory = max, inventoryCount = count, walletInfo = wallet }));
		Game.On<P_CG_BUY_SKILLCARD_INVENTORY>((s, p) => Extend(s, "SkillInventory", p.max_inventory, c => ref c.max_skillcard,
			(max, count, wallet) => new P_GC_BUY_SKILLCARD_INVENTORY { max_inventory = max, inventoryCount = count, walletInfo = wallet }));
		Game.On<P_CG_BUY_ITEM_CHANGE_NICKNAME>(OnChangeNickname);
		Game.On<P_CG_ACCOUNT_WITHDRAWAL>(OnWithdrawal);
	}

	delegate ref int Size(USER_INVENTORY_COUNT count);

	/// <summary>
	/// The account's inventory sizes: the first row of each table until it buys more.
	/// </summary>
	public static USER_INVENTORY_COUNT InventoryCount(Account account)
	{
		int First(string table) => Tables.Records(table, InventoryWidth).Select(r => BitConverter.ToInt32(r, 0)).FirstOrDefault();
		return account.InventoryCount ??= new USER_INVENTORY_COUNT
		{
			max_character = First("CharInventory"),
			max_goods = First("GoodsInventory"),
			max_skillcard = First("SkillInventory"),
		};
	}

	/// <summary>
	/// Extends to the table's row after the current size, which must be the size asked for.
	/// </summary>
	static void Extend(GameSession session, string table, int asked, Size size, Func<int, USER_INVENTORY_COUNT, WALLET_INFO, PACKET_BASE> reply)
	{
		Account account = session.Account;
		if (account == null)
			return;
		USER_INVENTORY_COUNT count = InventoryCount(account);
		List<byte[]> rows = Tables.Records(table, InventoryWidth);
		int at = rows.FindIndex(r => BitConverter.ToInt32(r, 0) == size(count)) + 1;
		byte[] next = at > 0 && at < rows.Count ? rows[at] : null;
		if (next == null || BitConverter.ToInt32(next, 0) != asked || !Pay(account, BitConverter.ToInt32(next, 4), BitConverter.ToInt64(next, 12)))
		{
			PACKET_ERROR_CODE error = table == "CharInventory" ? PACKET_ERROR_CODE.ERROR_BUY_CHARACTER_INVENTORY
				: table == "GoodsInventory" ? PACKET_ERROR_CODE.ERROR_BUY_GOODS_INVENTORY : PACKET_ERROR_CODE.ERROR_BUY_SKILLCARD_INVENTORY;
			session.Send(new P_GC_ERROR { errorCode = (int)error });
			return;
		}
		size(count) = asked;
		Server.State.Save();
		session.Send(reply(asked, count, account.Wallet));
	}

	/// <summary>
	/// Takes a price of a wallet item type (cash, gold, joy) from the wallet; false when it holds too little.
	/// </summary>
	public static bool Pay(Account account, int itemType, long price)
	{
		WALLET_INFO wallet = account.Wallet;
		switch ((Define.ITEM_TYPE)itemType)
		{
			case Define.ITEM_TYPE.ITEM_TYPE_CASH:
				if (wallet.cash_value + wallet.cash_p_value < price)
					return false;
				long fromPaid = Math.Max(0, price - wallet.cash_value);
				wallet.cash_value -= price - fromPaid;
				wallet.cash_p_value -= fromPaid;
				return true;
			case Define.ITEM_TYPE.ITEM_TYPE_GOLD:
				if (wallet.gold_value < price)
					return false;
				wallet.gold_value -= price;
				return true;
			case Define.ITEM_TYPE.ITEM_TYPE_JOY:
				if (wallet.joy_value < price)
					return false;
				wallet.joy_value -= price;
				return true;
		}
		return false;
	}

	static void OnChangeNickname(GameSession session, P_CG_BUY_ITEM_CHANGE_NICKNAME packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		string nickname = Wire.Text(packet.nickName);
		Account owner = Server.State.FindByNickname(nickname);
		USER_ITEM_OTHER ticket = account.Others.FirstOrDefault(o => o.seq == packet.userItemSeq && o.itemtype == (int)Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME && o.value > 0);
		if (nickname.Length == 0 || (owner != null && owner != account))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_CHECK_NICKNAME_FILTER });
			return;
		}
		// Only a held ticket pays: the stand-in sells none.
		if (ticket == null)
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_BUY_CHANGE_NICKNAME });
			return;
		}
		ticket.value--;
		account.Nickname = nickname;
		Server.State.Save();
		session.Send(new P_GC_BUY_ITEM_CHANGE_NICKNAME { productID = packet.productID, nickName = Wire.Text(nickname, 61), walletInfo = account.Wallet, otherItemInfo = ticket });
	}

	static void OnWithdrawal(GameSession session, P_CG_ACCOUNT_WITHDRAWAL packet)
	{
		if (session.Account == null)
			return;
		Server.State.Accounts.Remove(session.Account.Seq);
		session.Account = null;
		Server.State.Save();
		session.Send(new P_GC_ACCOUNT_WITHDRAWAL { success = true });
	}
}
