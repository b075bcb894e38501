// Plain stand-in for the game's servers: the mailed random and selection boxes. Each random box of a mail
// draws, for each prob index of its Item_Random_Box row, one reward of data/Server/Random_Box_Prob by
// weight; a selection box gives the Select_Box_Prob rows that the player chose. Each reward is mailed.
using System;
using System.Collections.Generic;
using System.Linq;
using static Tables;

public static class Boxes
{
	static readonly Random Random = new Random();

	static USER_MAIL_INFO Reward(Account account, Dictionary<string, object> row, string message) => row == null ? new USER_MAIL_INFO()
		: TimeBoxes.Mail(account, Int(row, "reward_ItemType"), Int(row, "reward_iteminfoID"), Int(row, "reward_iteminfo_value"), message);

	static Dictionary<string, object> Draw(List<Dictionary<string, object>> rows)
	{
		long roll = (long)(Random.NextDouble() * rows.Sum(r => Int(r, "weight")));
		return rows.FirstOrDefault(r => (roll -= Int(r, "weight")) < 0);
	}

	/// <summary>
	/// Opens a mailed box (at most ten random boxes a mail). False for a mail that holds something else.
	/// </summary>
	public static bool Receive(GameSession session, Account account, USER_MAIL_INFO mail, int[] chosen)
	{
		if (mail.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX)
		{
			Dictionary<string, object> box = Tables.Find("Item_Random_Box", "itemInfoID", mail.iteminfo_ID);
			var reply = new P_GC_RECEIVE_MAIL_RANDOMBOX { mailSeq = mail.seq };
			for (int i = 0; i < 10; i++)
				for (int j = 0; j < 5; j++)
				{
					long prob = box != null && i < mail.itemValue ? Int(box, "prob" + (j + 1)) : 0;
					reply.userMailInfo[i, j] = Reward(account, Draw(Tables.Rows("Server/Random_Box_Prob").Where(r => Int(r, "prob_index") == prob).ToList()), "random box");
				}
			session.Send(reply);
			return true;
		}
		if (mail.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX)
		{
			Dictionary<string, object> box = Tables.Find("Item_Select_Box", "itemInfoID", mail.iteminfo_ID);
			List<Dictionary<string, object>> rows = box == null ? new List<Dictionary<string, object>>() : Tables.Rows("Select_Box_Prob_" + Int(box, "prob_index"));
			var reply = new P_GC_RECEIVE_MAIL_SELECTBOX { mailSeq = mail.seq };
			for (int i = 0; i < reply.userMailInfo.Length; i++)
				reply.userMailInfo[i] = Reward(account, rows.FirstOrDefault(r => Int(r, "index") == chosen[i]), "selection box");
			session.Send(reply);
			return true;
		}
		return false;
	}
}
