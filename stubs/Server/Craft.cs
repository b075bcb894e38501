// Plain stand-in for the game's servers: crafting (make items) and completions. A craft names its makeItem_Info row and
// the step of its makeItem_Detail_N table; each part the client hands in must be the account's own and
// of the kind and count the step asks for. The parts are taken, the step's reward is mailed and the
// step is recorded as made. A completion (completeItem_nolimit) asks its parts the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using static Tables;

public static class Craft
{
	internal static void Register()
	{
		Game.On<P_CG_USE_MAKE_ITEM>(OnMake);
		Game.On<P_CG_USE_MISSION_COMPLETE_ITEM>(OnComplete);
	}

	static void OnMake(GameSession session, P_CG_USE_MAKE_ITEM packet)
	{
		Account account = session.Account;
		string index = Wire.Text(packet.index);
		Dictionary<string, object> make = Tables.Rows("makeItem_Info").FirstOrDefault(r => (string)r["index"] == index);
		long now = Server.Now();
		Dictionary<string, object> step = make == null || Int(make, "startTime") > now || (Int(make, "endTime") > 0 && Int(make, "endTime") <= now) ? null
			: Tables.Find("makeItem_Detail_" + Int(make, "detailIndex"), "index", packet.orderIndex);
		var taken = new USE_MAKE_ITEM_PARTS[10, 30];
		if (account == null || step == null || account.MakeItems.Any(m => Wire.Text(m.mission_index) == index && m.order_index == packet.orderIndex) || !Take(account, step, packet.info, taken, false))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_MAKE_ITEM });
			return;
		}
		Take(account, step, packet.info, taken, true);
		var made = new USER_MAKE_ITEM_INFO { seq = Server.State.NewSeq(), mission_index = Wire.Text(index, 33), endtime = Int(make, "endTime"), success_value = 1, order_index = packet.orderIndex };
		account.MakeItems.Add(made);
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int(step, "reward_ItemType"), Int(step, "reward_iteminfoID"), Int(step, "reward_iteminfo_value"), "craft");
		Server.State.Save();
		session.Send(new P_GC_USE_MAKE_ITEM { userWalletInfo = account.Wallet, userMakeItemInfo = made, info = taken, userMailInfo = mail });
	}

	/// <summary>
	/// A completion of a completeItem_nolimit row: its parts checked and, when the row consumes
	/// them, taken; its reward mailed; the completion recorded.
	/// </summary>
	static void OnComplete(GameSession session, P_CG_USE_MISSION_COMPLETE_ITEM packet)
	{
		Account account = session.Account;
		string index = Wire.Text(packet.index);
		Dictionary<string, object> row = Tables.Rows("completeItem_nolimit").FirstOrDefault(r => (string)r["index"] == index);
		var taken = new USE_MAKE_ITEM_PARTS[10, 30];
		if (account == null || row == null || account.CompleteItems.Any(c => Wire.Text(c.mission_index) == index) || !Take(account, row, packet.info, taken, false))
		{
			session.Send(new P_GC_ERROR { errorCode = (int)PACKET_ERROR_CODE.ERROR_USE_MISSION_COMPLETE_ITEM });
			return;
		}
		if (Int(row, "isConsumed") == 1)
			Take(account, row, packet.info, taken, true);
		var done = new USER_MISSION_COMPLETE_ITEM_INFO { seq = Server.State.NewSeq(), mission_index = Wire.Text(index, 33), endtime = Int(row, "startEnd"), success_value = 1 };
		account.CompleteItems.Add(done);
		USER_MAIL_INFO mail = TimeBoxes.Mail(account, Int(row, "reward_ItemType"), Int(row, "reward_iteminfoID"), Int(row, "reward_iteminfo_value"), "complete");
		Server.State.Save();
		session.Send(new P_GC_USE_MISSION_COMPLETE_ITEM { userWalletInfo = account.Wallet, userCompleteInfo = done, info = taken, userMailInfo = mail });
	}

	/// <summary>
	/// Checks (or, with take, removes) the parts handed in for each of the step's ten requirements:
	/// characters, skill cards and goods one by one by seq, with the required id and the
	/// required grade (any for -1); stacks by their value. What was taken goes into taken as the client reads it
	/// back: the seq, and for a stack the value left.
	/// </summary>
	internal static bool Take(Account account, Dictionary<string, object> step, USE_MAKE_ITEM_PARTS[,] given, USE_MAKE_ITEM_PARTS[,] taken, bool take)
	{
		for (int i = 0; i < 10; i++)
		{
			long type = Int(step, "part" + i + "_itemType"), id = Int(step, "part" + i + "_itemInfoID"), need = Int(step, "part" + i + "_itemValue"), grade = Int(step, "part" + i + "_grade");
			if (type <= 0)
				continue;
			var seqs = Enumerable.Range(0, 30).Select(j => given[i, j]).Where(p => p != null && p.seq > 0).Select(p => p.seq).Distinct().ToList();
			switch ((Define.ITEM_TYPE)type)
			{
				case Define.ITEM_TYPE.ITEM_TYPE_CHARACTER:
					if (!Units(account.Characters, c => c.seq, c => seqs.Contains(c.seq) && c.iteminfo_char_ID == id && (grade < 0 || c.grade == grade) && !c.locked && c.seq != account.EquippedCharacter, need, take, type, taken, i))
						return false;
					break;
				case Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD:
					if (!Units(account.SkillCards, c => c.seq, c => seqs.Contains(c.seq) && c.iteminfo_skill_ID == id && (grade < 0 || c.grade == grade) && !c.locked && !account.EquippedSkills.Contains(c.seq), need, take, type, taken, i))
						return false;
					break;
				case Define.ITEM_TYPE.ITEM_TYPE_GOODS:
					if (!Units(account.Goods, g => g.seq, g => seqs.Contains(g.seq) && g.iteminfo_ID == id && (grade < 0 || g.grade == grade) && !g.locked, need, take, type, taken, i))
						return false;
					break;
				default:
					if (Shop.IsMoney(type))
					{
						if (Shop.Balance(account, type) < need)
							return false;
						if (take)
							Shop.Pay(account, type, need);
						break;
					}
					USER_ITEM_OTHER stack = account.Others.FirstOrDefault(o => o.itemtype == type && o.iteminfo_ID == id && seqs.Contains(o.seq));
					if (stack == null || stack.value < need)
						return false;
					if (take)
					{
						stack.value -= need;
						taken[i, 0] = new USE_MAKE_ITEM_PARTS { seq = stack.seq, itemType = (int)type, itemValue = stack.value };
					}
					break;
			}
		}
		return true;
	}

	static bool Units<T>(List<T> owned, Func<T, long> seq, Func<T, bool> fits, long need, bool take, long type, USE_MAKE_ITEM_PARTS[,] taken, int row)
	{
		List<T> parts = owned.Where(fits).Take((int)need).ToList();
		if (parts.Count < need)
			return false;
		for (int j = 0; take && j < parts.Count; j++)
		{
			owned.Remove(parts[j]);
			taken[row, j] = new USE_MAKE_ITEM_PARTS { seq = seq(parts[j]), itemType = (int)type, itemValue = 1 };
		}
		return true;
	}
}
