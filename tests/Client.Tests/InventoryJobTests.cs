using System;
using System.Collections.Generic;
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
		// One process runs every test of the class: the client's inventory starts empty for each account, as
		// it does in a process of its own (a card an earlier test drew would otherwise go into this one's mix).
		GameGlobal.Instance().Inventory = (dynamic)Activator.CreateInstance(GameGlobal.Instance().Inventory.GetType());
		Host.Boot();
		Run(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 150);
		Run(() => false, 8);
		return account;
	}

	// Runs the player loop for that many seconds of the game's time, about twice as fast as the clock's:
	// the client's ping watchdog (50 s of its time) then outlasts the server's pings (every 15 s).
	static void Run(Func<bool> done, float seconds)
	{
		for (float time = 0; !done() && time < seconds; time += 1f / 30f)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(15);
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

	// The active rows of the grid at path, and a row's label at a path under it.
	static IEnumerable<GameObject> Rows(string grid)
	{
		Transform t = GameObject.Find(Root + grid).transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(go => go.activeSelf).ToList();
	}

	static string Text(GameObject row, string path) => row.transform.Find(path)?.GetComponent<UILabel>().text;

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
			UICamera.Click(Rows(skill + "pivot_right/SKILL_UI_RIGHT(Clone)/ScrollView/ScrollView/Grid/_grid").First(row => Text(row, "name") == "skill_name_10"));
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

	[Fact]
	public void ASixStarGoodsAtItsLastLevelTranscendsWithTwoMaterials()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			// Item_Goods 5: grade 4 (six stars) with a smelt index; 6: a transcend material; 1: three stars.
			Account account = Boot(dir, a =>
			{
				a.Goods.Add(new USER_ITEM_GOODS { seq = 4, iteminfo_ID = 5, grade = 1, exp = 5200 });
				a.Goods.Add(new USER_ITEM_GOODS { seq = 5, iteminfo_ID = 6, grade = 1, exp = 5200 });
				a.Goods.Add(new USER_ITEM_GOODS { seq = 6, iteminfo_ID = 6, grade = 1, exp = 5200 });
				a.Goods.Add(new USER_ITEM_GOODS { seq = 7, iteminfo_ID = 1, grade = 1, exp = 5200 });
			});
			Open("btn_goods");
			const string goods = "PivotUIRoot/GOODS_UI_ROOT/Anchor/", grid = goods + "pivot_right/GOODS_UI_RIGHT(Clone)/inventory/ScrollView/Grid/_grid";
			// The rows the reuse grid holds (one it let go keeps its last goods, parked aside).
			Func<List<GameObject>> live = () => Rows(grid).Where(row => row.GetComponent<UIGridReuseItem>()?.IsActive() == true).ToList();
			Click(goods + "Left/tab/btn_tab_transcend");
			Assert.Equal(new[] { "goods_name_5" }, live().Select(row => Text(row, "name")));
			UICamera.Click(live()[0]);
			Run(() => false, 2);
			Assert.Equal(new[] { "goods_name_6", "goods_name_6" }, live().Select(row => Text(row, "name")));
			for (int i = 0; i < 2; i++)
			{
				UICamera.Click(live()[0]);
				Run(() => false, 1);
			}
			Click(goods + "Left/pivot_goods_transcend/GOODS_UI_TRANSCEND(Clone)/transcend_processing/btn_transcend", 1);
			Click("PivotPopup/Popup1/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok", 8);
			NetworkManager.Instance.Disconnect_All();

			// transcend_info's grade 1 costs 500 gold and asks 100; transcend_cons_rate gives 50 a material.
			Assert.Equal(4500, account.Wallet.gold_value);
			Assert.Equal(1, account.Goods.Single(g => g.seq == 4).transcend_grade);
			Assert.Equal(new long[] { 4, 7 }, account.Goods.Select(g => g.seq).ToArray());
		}
	}

	[Fact]
	public void AFirstGoodsRatingShowsTheGoodsRatingRewardItMails()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		string sourceDir = Tables.SourceDir;
		Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			Account account = Boot(dir, a => a.Goods.Add(new USER_ITEM_GOODS { seq = 4, iteminfo_ID = 5, grade = 1 }));
			// A skill-card rating's reward of 30 beside the goods rating's 100 (MiscServerData), which the stand-in mails.
			Dictionary<string, string> misc = DataManager.instance._mapMiscServerData;
			string skillCardReward = misc["SkillCardRating_Reward_ItemValue"];
			misc["SkillCardRating_Reward_ItemValue"] = "30";
			try
			{
				Open("btn_goods");
				const string book = "PivotPopup/Popup1/GOODS_POPUP_BOOK/";
				Click("PivotUIRoot/GOODS_UI_ROOT/Anchor/pivot_right/GOODS_UI_RIGHT(Clone)/tab/btn_book", 3);
				Click(book + "item_panel/aniPivot/grid_item/GOODS_POPUP_BOOK_LIST(Clone)");
				Click(book + "popup_detail/rating/btn_rating/Background", 1);
				string shown = Label(book + "popup_rating/background/btn_rating/gem/Label");
				Click(book + "popup_rating/background/5star/4", 0);
				Click(book + "popup_rating/background/btn_rating", 3);
				Click(book + "btn_close");
				NetworkManager.Instance.Disconnect_All();

				Assert.Equal("+" + account.Mails.Single().itemValue, shown);
				Assert.Equal("+100", shown);
			}
			finally
			{
				misc["SkillCardRating_Reward_ItemValue"] = skillCardReward;
				Tables.SourceDir = sourceDir;
			}
		}
	}

	[Fact]
	public void ACharacterSoldFromTheListPaysItsPriceAndLeavesTheCount()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			Account account = Boot(dir, a => a.Characters.Add(new USER_ITEM_CHARACTER { seq = 2, iteminfo_char_ID = 2, grade = 1 }));
			Open("btn_character");
			const string screen = "PivotUIRoot/CHARACTER_UI_ROOT/", count = screen + "AnchorTopLeft/char_count/ico_gold/lblCount";
			Assert.Equal("2 / 50", Label(count));
			Click(screen + "Anchor/tab/btn_tab_sell");
			Click(screen + "Anchor/Left/sell_character/btn_sell");
			UICamera.Click(Rows(screen + "Anchor/Right/ScrollView/ScrollView/Grid/_grid").First(row => Text(row, "pivot/name") == "char_name_2"));
			Run(() => false, 1);
			long price = long.Parse(Label(screen + "Anchor/Left/sell_character/btn_sell/price/label"));
			Click(screen + "Anchor/Left/sell_character/btn_sell");
			NetworkManager.Instance.Disconnect_All();
			// The sold character's row, let go by the list's reuse grid, is not on the display.
			var shown = new StringWriter();
			new Commands(shown).Run("show");

			Assert.DoesNotContain(shown.ToString().Split('\n'), line => line.Contains("/_grid/CHARACTER_SMALL_LIST") && line.EndsWith("= char_name_2"));
			Assert.Equal(50, price);
			Assert.Equal(5050, GameGlobal.Instance().WalletInfo.gold_value);
			Assert.Equal("1 / 50", Label(count));
			Assert.Equal(new long[] { 1 }, account.Characters.Select(c => c.seq).ToArray());
		}
	}

	[Fact]
	public void AnOpenedCardPackAddsOneOfItsEightCards()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			Account account = Boot(dir, a => { });
			Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_shop", 2);
			Click("PivotUIRoot/SHOP_UI_ROOT/Anchor/navigation/Scroll View/table/btn_01", 3);
			const string pack = "PivotUIRoot/SKILL_MYPACK_UI_ROOT/Anchor/", list = pack + "create_pack/pivot_right/SKILL_UI_RIGHT_MYPACK(Clone)/ScrollView/ScrollView/Grid/_grid";
			Click(pack + "select_pack/right/ScrollView/grid/_grid/SKILL_MYPACK_LIST_ITEM", 2);
			// mycard_pack_info_1: cards 1 to 8, each put into the pack from the list; mycard_pack 1 costs 500 gold.
			foreach (GameObject row in Rows(list).Where(row => row.name == "SKILLCARD_LARGE_LIST").Take(8))
			{
				UICamera.Click(row);
				Run(() => false, 0.3f);
			}
			Assert.Equal("8/8", Label(pack + "create_pack/left/mypack/lb_num"));
			Click(pack + "create_pack/left/mypack/btn_open", 1);
			Click("PivotPopup/Popup1/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok", 3);
			NetworkManager.Instance.Disconnect_All();

			Assert.Equal(4500, GameGlobal.Instance().WalletInfo.gold_value);
			USER_ITEM_SKILL drawn = Assert.Single(account.SkillCards);
			Assert.InRange(drawn.iteminfo_skill_ID, 1, 8);
			Assert.NotNull(GameGlobal.Instance().Inventory.GetSkillCard(drawn.seq));
		}
	}
}
