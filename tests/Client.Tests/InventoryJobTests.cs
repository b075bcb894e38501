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

	[Fact]
	public void ACardTakesAnotherCardsSlotAndSixSpareCardsMixIntoOne()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			// Nine cards of nine types in the deck; card 10 and six spares (ids 1 to 6) beside it.
			Account account = Boot(dir, a =>
			{
				for (int i = 0; i < 16; i++)
					a.SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + i, iteminfo_skill_ID = i < 10 ? i + 1 : i - 9, grade = 1 });
				a.EquippedSkills = Enumerable.Range(10, 9).Select(seq => (long)seq).ToArray();
			});
			Open("btn_skillcard");
			const string skill = "PivotUIRoot/SKILL_UI_ROOT/Anchor/", slot4 = skill + "Left/pivot_skill_equip/SKILL_UI_EQUIP(Clone)/Add_deck/grid/SkillSlot_04/SKILLCARD_SMALL_LIST(Clone)";
			Transform grid = GameObject.Find(Root + skill + "pivot_right/SKILL_UI_RIGHT(Clone)/ScrollView/ScrollView/Grid/_grid").transform;
			UICamera.Click(Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject).First(go => go.activeSelf && go.transform.Find("name")?.GetComponent<UILabel>().text == "skill_name_10"));
			Click(slot4, 3);
			Assert.Equal(19, account.EquippedSkills[3]);

			// SkillCard_Mix_Prob 1: six cards of grades 1 to 5 for 300 gold, one of cards 4, 5, 6 back.
			Click(skill + "Left/tab/btn_tab_mix");
			Click(skill + "Left/pivot_skill_mix/SKILL_UI_MIX_LIST(Clone)/ScrollView/grid/SKILL_UI_MIX_LIST_ITEM(Clone)");
			Click(skill + "Left/pivot_skill_mix/SKILL_UI_MIX_MILEAGE(Clone)/btn_auto");
			Click(skill + "Left/pivot_skill_mix/SKILL_UI_MIX_MILEAGE(Clone)/btn_mix");
			Click("PivotPopup/Popup1/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok", 4);
			NetworkManager.Instance.Disconnect_All();

			Assert.Equal(4700, GameGlobal.Instance().WalletInfo.gold_value);
			Assert.Equal(11, account.SkillCards.Count);
			Assert.Contains(account.SkillCards.Last().iteminfo_skill_ID, new[] { 4, 5, 6 });
		}
	}
}
