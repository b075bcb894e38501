using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The inventory jobs from the lobby, on the server stand-in: what the screens send changes the account's
// state by the tables, and the screens show the reply.
[Collection("Engine")]
public class InventoryJobTests
{
	const string Root = "GUIManagerContainer/UIRoot/";

	static Account Boot(string dir, Action<Account> own)
	{
		var account = new Account { Seq = 7001, Nickname = "Keeper", Tutorial = Enumerable.Repeat(1, 31).ToArray() };
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		account.Wallet.gold_value = 5000;
		own(account);
		Server.State.Accounts[account.Seq] = account;
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, 7001);
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		Host.Boot();
		Run(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 30);
		Run(() => false, 8);
		return account;
	}

	static void Run(Func<bool> done, float seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
	}

	static void Click(string path, float seconds = 2)
	{
		UICamera.Click(GameObject.Find(Root + path));
		Run(() => false, seconds);
	}

	static string Label(string path) => GameObject.Find(Root + path).GetComponent<UILabel>().text;

	static void Open(string screen)
	{
		Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_inventory");
		Click("PivotPopup/Popup1/LOBBY_POPUP_INVENTORY/AnchorLeft/ani_pivot/menu_left/" + screen, 4);
	}

	[Fact]
	public void ADiceIsMadeFromItsDustAndEquippedGoodsAreNotSold()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			Account account = Boot(dir, a =>
			{
				a.Dice.Add(new USER_ITEM_DICE { seq = 2, iteminfo_dice_ID = 1, grade = 1 });
				a.EquippedDice = 2;
				a.Others.Add(new USER_ITEM_OTHER { seq = 3, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, iteminfo_ID = 2, value = 12 });
				a.Goods.Add(new USER_ITEM_GOODS { seq = 4, iteminfo_ID = 1, grade = 1 });
				a.Goods.Add(new USER_ITEM_GOODS { seq = 5, iteminfo_ID = 2, grade = 1 });
				a.EquippedGoods = new long[] { 4, 0, 0, 0 };
			});
			Open("btn_dice");
			Click("PivotUIRoot/DICE_UI_ROOT/Anchor/DiceItemPanel/Grid/_grid/DICE_ITEM_2/btn_dice_on");
			Click("PivotPopup/Popup1/DICE_DUST_COMPOSE/RightInfo/DiceDust/btnCompose", 3);

			// Dice_Enchant_Dice_Dust and Dice_Enchant_Gold: grade 0 of dice 2 costs 5 dust and 100 gold.
			Assert.Equal("4,900", Label("PivotUIRoot/COMMON_HUD/AnchorTopRight/Panel/gold/cell/label"));
			Assert.Equal("[FED841]7[-]/10", Label("PivotUIRoot/DICE_UI_ROOT/Anchor/DiceItemPanel/Grid/_grid/DICE_ITEM_2/DiceDustCount/lblDustCount"));
			Assert.Contains(account.Dice, d => d.iteminfo_dice_ID == 2 && d.enchant_value == 0);

			// Selling the equipped goods is refused; the other sells for its GoodsLevel_1 price, 50.
			NetworkProcess.Instance().Send_CG_RESELL_GOODS(new long[] { 4, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
			Run(() => false, 2);
			NetworkProcess.Instance().Send_CG_RESELL_GOODS(new long[] { 5, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
			Run(() => false, 2);
			NetworkManager.Instance.Disconnect_All();

			Assert.Equal(4950, GameGlobal.Instance().WalletInfo.gold_value);
			Assert.Equal(new long[] { 4 }, account.Goods.Select(g => g.seq).ToArray());
			Assert.Equal(new long[] { 4 }, GameGlobal.Instance().Inventory._lstGoods.Select(g => g._seq).ToArray());
		}
	}
}
