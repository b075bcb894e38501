using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 18 to 23 as the start joins them: a returning guest boots into the lobby on the server
// stand-in and touches the screens; the wallet and inventory are read back from the screens and the
// server's state.
[Collection("Engine")]
public class ShopTests
{
	const string Root = "GUIManagerContainer/UIRoot/";

	static void Run(float seconds)
	{
		var clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// The active object at a path below the UI root, trying each same-named child in turn (the rows
	/// of a list share their names); "Popup?" stands for whichever popup layer holds the popup.
	/// </summary>
	static GameObject Find(string path)
	{
		for (int layer = 1; layer <= 5; layer++)
		{
			GameObject go = Down(GameObject.Find("GUIManagerContainer").transform, ("UIRoot/" + path.Replace("Popup?", "Popup" + layer)).Split('/'), 0);
			if (go != null)
				return go;
		}
		return null;
	}

	static GameObject Down(Transform at, string[] names, int index)
	{
		if (index == names.Length)
			return at.gameObject;
		for (int i = 0; i < at.childCount; i++)
		{
			Transform child = at.GetChild(i);
			GameObject found = child.name == names[index] && child.gameObject.activeInHierarchy ? Down(child, names, index + 1) : null;
			if (found != null)
				return found;
		}
		return null;
	}

	static void Click(string path)
	{
		GameObject go = Find(path);
		Assert.True(go != null && go.activeInHierarchy, path);
		UICamera.Click(go);
		Run(1.5f);
	}

	static string Label(string path) => Find(path).GetComponent<UILabel>().text;

	/// <summary>
	/// Boots a guest whose account the test made into the lobby, and closes the store popup the
	/// lobby opens on entry.
	/// </summary>
	static void Boot(Account account)
	{
		Server.State.Accounts[account.Seq] = account;
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		// A game already run in this process restarts the game's own way (as a language change does).
		if (GameGlobal.Instance().currentSceneMsg == null)
			Host.Boot();
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene("scene_clear");
		var clock = Stopwatch.StartNew();
		while (!(GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance()._account_Seq == account.Seq) && clock.Elapsed.TotalSeconds < 30)
			Run(0.1f);
		Run(2);
		if (Find("PivotAlwaysOnTop/Anchor/btn_close") != null)
			Click("PivotAlwaysOnTop/Anchor/btn_close");
	}

	/// <summary>
	/// Opens the completion screen from the lobby and claims the first row of its list, or of the
	/// continuous craft's list.
	/// </summary>
	static void ClaimFirstRow(bool continuous)
	{
		Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_inventory");
		Click("PivotPopup/Popup1/LOBBY_POPUP_INVENTORY/AnchorRight/ani_pivot/menu_right/btn_complete");
		Run(2);
		if (continuous)
		{
			Click("PivotUIRoot/COMPLETE_UI_ROOT/Anchor/tab/Tap_btn_continue");
			Click("PivotUIRoot/COMPLETE_UI_ROOT/Anchor/complete_item_list_continuous/Grid/_grid/COMPLETE_MAIN_LIST_CONTINUE/name/btn_on");
		}
		else
			Click("PivotUIRoot/COMPLETE_UI_ROOT/Anchor/complete_item_list/Grid/_grid/COMPLETE_MAIN_LIST/name/btn_on");
	}

	static Account Guest(long seq)
	{
		var account = new Account { Seq = seq, Nickname = "Shopper" };
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		account.Wallet.cash_value = 100;
		account.Wallet.gold_value = 10000;
		account.Wallet.joy_value = 1000000;
		return account;
	}

	/// <summary>
	/// Points the client and the server stand-in at the repository's data and a fresh folder; the
	/// state file the server keeps.
	/// </summary>
	static string Setup(out long seq)
	{
		string dir = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The platform stand-in keeps a user signed in by an earlier test in this process.
		seq = DradevoUser.Instance.LocalUser?.userKey ?? 7102;
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)seq);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
		return Path.Combine(dir, "state.json");
	}

	[Fact]
	public void ACharacterDrawShowsItsResultAndADrawTheGoldCannotPayOpensTheShop()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Wallet.gold_value = 1500;
			Boot(account);
			try
			{
				// Job 20: the draw costs 1,000 gold; the second finds 500 and the game sends the player to the shop.
				Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_inventory");
				Click("PivotPopup/Popup1/LOBBY_POPUP_INVENTORY/AnchorLeft/ani_pivot/menu_left/btn_character");
				Run(2);
				Click("PivotUIRoot/CHARACTER_UI_ROOT/Anchor/Left/Default_character/btn_gacha");
				for (int draw = 0; draw < 2; draw++)
				{
					Click("PivotUIRoot/CHARACTER_UI_ROOT/CHARACTER_UI_GACHA(Clone)/Anchor/1_button");
					Click("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
					Run(2);
					if (draw == 0)
					{
						Assert.StartsWith("char_name_", Label("PivotPopup/Popup?/COMMON_GACHA_RESULT/art_cam_2/AnchorTop/name_ui/max_label"));
						Click("PivotPopup/Popup?/COMMON_GACHA_RESULT/art_cam_2/Anchor_Bottom/btn/btn_confirm");
					}
				}
				Assert.Equal(2, account.Characters.Count);
				Assert.Equal(500, account.Wallet.gold_value);
				Assert.NotNull(Find("PivotUIRoot/SHOP_UI_ROOT"));
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ACompletionTakesTheThreePartsItAsksAndMailsItsReward()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Others.Add(new USER_ITEM_OTHER { seq = 50, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT, iteminfo_ID = 1, value = 3, limittime = -1 });
			Boot(account);
			try
			{
				// Job 23: three parts complete the first row; the second asks five and stays shut.
				ClaimFirstRow(false);
				Click("PivotPopup/Popup1/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				Run(2);
				Assert.Equal("complete_1", Wire.Text(account.CompleteItems.Single().mission_index));
				Assert.Equal(0, account.Others.Single(o => o.seq == 50).value);
				Assert.Equal(30, account.Mails.Single().itemValue);
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ACompletionThatTakesAnEnchantedSkillCardBesideTheDeckWarnsOfTheEnchant()
	{
		using (Server.Start(Setup(out long seq)))
		{
			// Three copies of skill card 1: a plain one in the deck, an enchanted and a plain one beside it.
			Account account = Guest(seq);
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 60, iteminfo_skill_ID = 1, grade = 1 });
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 61, iteminfo_skill_ID = 1, grade = 1, enchantAbilityID = 1 });
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 62, iteminfo_skill_ID = 1, grade = 1 });
			account.EquippedSkills[0] = 60;
			Boot(account);
			// The first completion row asks the two copies beside the deck in place of its craft parts.
			COMPLETE_ITEM_INFO row = DataManager.instance._completeItemNoLimitInfoList[0];
			MAKE_ITEM_PARTS_INFO parts = row.partsInfo[0];
			row.partsInfo[0] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, itemInfoID = 1, itemValue = 2, grade = -1 };
			try
			{
				ClaimFirstRow(false);
				Assert.Equal("Craft_Go_Alert_enchant", Label("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/set_nick/label"));
				Click("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_cancel");
			}
			finally
			{
				row.partsInfo[0] = parts;
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ACompletionThatNeedsALockedSkillCardIsRefusedBeforeItsRequest()
	{
		using (Server.Start(Setup(out long seq)))
		{
			// Of two copies of skill card 1 beside the deck one is locked, so one is usable of the two the row asks.
			Account account = Guest(seq);
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 61, iteminfo_skill_ID = 1, grade = 1, locked = true });
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 62, iteminfo_skill_ID = 1, grade = 1 });
			Boot(account);
			COMPLETE_ITEM_INFO row = DataManager.instance._completeItemNoLimitInfoList[0];
			MAKE_ITEM_PARTS_INFO parts = row.partsInfo[0];
			row.partsInfo[0] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, itemInfoID = 1, itemValue = 2, grade = -1 };
			try
			{
				ClaimFirstRow(false);
				Assert.Null(Find("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO"));
				Assert.Equal("Craft_Skill_Mix_Error", Label("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage"));
			}
			finally
			{
				row.partsInfo[0] = parts;
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ACompletionSendsTheUnlockedGoodsAndCharactersBesideALockedOne()
	{
		using (Server.Start(Setup(out long seq)))
		{
			// Three goods 1 and three characters 2, the first of each locked; the first row asks two of each.
			Account account = Guest(seq);
			for (int n = 0; n < 3; n++)
			{
				account.Goods.Add(new USER_ITEM_GOODS { seq = 80 + n, iteminfo_ID = 1, grade = 1, locked = n == 0 });
				account.Characters.Add(new USER_ITEM_CHARACTER { seq = 70 + n, iteminfo_char_ID = 2, grade = 1, locked = n == 0 });
			}
			Boot(account);
			P_CG_USE_MISSION_COMPLETE_ITEM sent = null;
			Game.On<P_CG_USE_MISSION_COMPLETE_ITEM>((session, packet) => sent = packet);
			COMPLETE_ITEM_INFO row = DataManager.instance._completeItemNoLimitInfoList[0];
			MAKE_ITEM_PARTS_INFO[] parts = (MAKE_ITEM_PARTS_INFO[])row.partsInfo.Clone();
			row.partsInfo[0] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS, itemInfoID = 1, itemValue = 2, grade = -1, enchantValue = 1 };
			row.partsInfo[1] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, itemInfoID = 2, itemValue = 2, grade = 1, enchantValue = 1 };
			try
			{
				ClaimFirstRow(false);
				Click("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				Assert.Equal(new long[] { 81, 82, 71, 72 }, new[] { sent.info[0, 0], sent.info[0, 1], sent.info[1, 0], sent.info[1, 1] }.Select(p => p?.seq ?? 0));
			}
			finally
			{
				Array.Copy(parts, row.partsInfo, parts.Length);
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void AContinuousCraftSendsTheUnlockedGoodsAndCharactersBesideALockedOne()
	{
		using (Server.Start(Setup(out long seq)))
		{
			// As above, for the first step of the continuous craft.
			Account account = Guest(seq);
			for (int n = 0; n < 3; n++)
			{
				account.Goods.Add(new USER_ITEM_GOODS { seq = 80 + n, iteminfo_ID = 1, grade = 1, locked = n == 0 });
				account.Characters.Add(new USER_ITEM_CHARACTER { seq = 70 + n, iteminfo_char_ID = 2, grade = 1, locked = n == 0 });
			}
			Boot(account);
			P_CG_USE_MAKE_ITEM sent = null;
			Game.On<P_CG_USE_MAKE_ITEM>((session, packet) => sent = packet);
			MAKE_ITEM_DETAIL_INFO step = DataManager.instance._makeItemDetailInfoMap[1][1];
			MAKE_ITEM_PARTS_INFO[] parts = (MAKE_ITEM_PARTS_INFO[])step.partsInfo.Clone();
			step.partsInfo[0] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_GOODS, itemInfoID = 1, itemValue = 2, grade = -1, enchantValue = 1 };
			step.partsInfo[1] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_CHARACTER, itemInfoID = 2, itemValue = 2, grade = 1, enchantValue = 1 };
			try
			{
				ClaimFirstRow(true);
				Click("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				Assert.Equal(new long[] { 81, 82, 71, 72 }, new[] { sent.info[0, 0], sent.info[0, 1], sent.info[1, 0], sent.info[1, 1] }.Select(p => p?.seq ?? 0));
			}
			finally
			{
				Array.Copy(parts, step.partsInfo, parts.Length);
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void AContinuousCraftThatNeedsALockedSkillCardIsRefusedBeforeItsRequest()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 61, iteminfo_skill_ID = 1, grade = 1, locked = true });
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 62, iteminfo_skill_ID = 1, grade = 1 });
			Boot(account);
			MAKE_ITEM_DETAIL_INFO step = DataManager.instance._makeItemDetailInfoMap[1][1];
			MAKE_ITEM_PARTS_INFO parts = step.partsInfo[0];
			step.partsInfo[0] = new MAKE_ITEM_PARTS_INFO { itemType = (int)Define.ITEM_TYPE.ITEM_TYPE_SKILLCARD, itemInfoID = 1, itemValue = 2, grade = -1 };
			try
			{
				ClaimFirstRow(true);
				Assert.Null(Find("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO"));
				Assert.Equal("Craft_Skill_Mix_Error", Label("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage"));
			}
			finally
			{
				step.partsInfo[0] = parts;
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void AShopBuyIsPaidFromTheWalletAndOneItCannotPayIsRefused()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Wallet.cash_value = 60;
			Boot(account);
			try
			{
				// Job 18: 5,000 gold for 40 cash from the wallet mall's gold tab; the second finds 20 cash.
				Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_shop");
				Click("PivotUIRoot/SHOP_UI_ROOT/Anchor/navigation/Scroll View/table/btn_05");
				Click("PivotPopup/Popup1/SHOP_POPUP_WALLET_MALL/tab_2set/tab02");
				for (int buy = 0; buy < 2; buy++)
				{
					Click("PivotPopup/Popup1/SHOP_POPUP_WALLET_MALL/ScrollView/Grid/_grid/SHOP_LIST/Anchor/ItemInfo/art_cam_3_panel/btn_purchase");
					Click("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				}
				Assert.Equal(20, account.Wallet.cash_value);
				Assert.Equal(15000, account.Wallet.gold_value);
				Assert.StartsWith("r_low_cash", Label("PivotPopup/Popup?/COMMON_POPUP_RESIZE_YES_NO/Anchor/set_nick/label"));
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ALuxurySpinIsPaidInMileageAndMailsItsPrize()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Wallet.mileage_value = 150;
			Boot(account);
			try
			{
				// Job 19: a spin of the luxury mall's listing costs 100 mileage; the client reads the reply's wallet.
				Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_shop");
				Click("PivotUIRoot/SHOP_UI_ROOT/Anchor/navigation/Scroll View/table/btn_04");
				Click("PivotPopup/Popup1/SKILLCARD_POPUP_LUXURY/tabs/tab4");
				Click("PivotPopup/Popup1/SKILLCARD_POPUP_LUXURY/ScrollView/grid_decide/ITEM_SKILLCARD_POPUP_LUXURY(Clone)/Pivot/btn_Price");
				Click("PivotPopup/Popup2/POPUP_LUXURY_GACHA/main/btn_panel/button");
				Click("PivotPopup/Popup3/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				Run(10);
				Assert.Equal("[ec416d]50[-] / 1000000", Label("PivotPopup/Popup2/POPUP_LUXURY_GACHA/main/mileage/lblMileage"));
				Assert.Single(account.Mails);
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void AnInAppPackageGoesToBillingWhichAnswersUnpaid()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			Boot(account);
			try
			{
				// Job 21: a cash package of the wallet mall; the platform's billing answers unpaid and the wallet stays.
				Click("PivotUIRoot/COMMON_HUD/AnchorTopRight/Panel/diamond/btn_diamond");
				Click("PivotPopup/Popup1/SHOP_POPUP_WALLET_MALL/ScrollView/Grid/_grid/SHOP_LIST/Anchor/ItemInfo/art_cam_3_panel/btn_purchase");
				Click("PivotPopup/Popup2/COMMON_POPUP_RESIZE_YES_NO/Anchor/btn_ok");
				Run(2);
				Assert.StartsWith("Billing_CANCELED", Label("PivotPopup/Popup?/COMMON_POPUP_RESIZE_OK/Anchor/set_nick/label"));
				Assert.Equal(100, account.Wallet.cash_value);
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void ATimeBoxWhoseTimeIsUpOpensAndAnotherIsEquipped()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Others.Add(new USER_ITEM_OTHER { seq = 60, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_TIMEBOX, iteminfo_ID = 1, value = 1, limittime = 2000000000 });
			account.TimeBoxes.timeBoxOpenSlot[0] = new TIMEBOX_OPENSLOT_INFO { itemInfoID = 1, grade = 1, openTime = Server.Now() - 1 };
			Boot(account);
			try
			{
				// Job 22: the held box takes the second slot and counts down; the first slot's box is due and opens (3,000 gold mailed).
				Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_inventory");
				Click("PivotPopup/Popup1/LOBBY_POPUP_INVENTORY/AnchorRight/ani_pivot/menu_right/btn_tiemcapsule");
				Run(2);
				Click("PivotUIRoot/TIMEBOX_UI_ROOT/Anchor/right/ScrollView/grid/_grid/ITEM_TIMEBOX_SMALL/bg");
				Click("PivotPopup/Popup?/POPUP_TIMEBOX_EQUIP/btn_ok");
				Assert.True(account.TimeBoxes.timeBoxOpenSlot[1].openTime > Server.Now());
				Click("PivotUIRoot/TIMEBOX_UI_ROOT/Anchor/left/slot/PI_ITEM_SLOT1/_prefab/equip/btn_reward");
				Assert.Equal(3000, account.Mails.Single().itemValue);
				Assert.Equal(0, account.Others.Single(o => o.seq == 60).value);
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}

	[Fact]
	public void GiftPointsShortenTheLongestRunningBoxUpToTheDailyUses()
	{
		using (Server.Start(Setup(out long seq)))
		{
			Account account = Guest(seq);
			account.Wallet.social_value = 150;
			long now = Server.Now();
			account.TimeBoxes.timeBoxOpenSlot[0] = new TIMEBOX_OPENSLOT_INFO { itemInfoID = 1, grade = 1, openTime = now + 600 };
			account.TimeBoxes.timeBoxOpenSlot[1] = new TIMEBOX_OPENSLOT_INFO { itemInfoID = 1, grade = 2, openTime = now + 3600 };
			Boot(account);
			try
			{
				Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_inventory");
				Click("PivotPopup/Popup1/LOBBY_POPUP_INVENTORY/AnchorRight/ani_pivot/menu_right/btn_tiemcapsule");
				Click("PivotUIRoot/TIMEBOX_UI_ROOT/Anchor/left/gp_gauge/btn_get");
				// Under an hour left (59 min): the popup shows the time left after one or two minutes off.
				Assert.EndsWith("59 min,57 min ~ 58 min", Label("PivotPopup/Popup?/POPUP_TIMEBOX_GP/timebox/before_time/label"));
				Click("PivotPopup/Popup?/POPUP_TIMEBOX_GP/btn_ok");
				// The later box is one or two minutes (TimeBox_GiftPointProb) sooner, paid 10 gift points (TimeBox_GiftPointInfo).
				Assert.Contains(now + 3600 - account.TimeBoxes.timeBoxOpenSlot[1].openTime, new long[] { 60, 120 });
				Assert.Equal(now + 600, account.TimeBoxes.timeBoxOpenSlot[0].openTime);
				Assert.Equal(140, GameGlobal.Instance().WalletInfo.social_value);
				Assert.Equal("[ffd235]3[-] / 4", Label("PivotUIRoot/TIMEBOX_UI_ROOT/Anchor/left/gp_gauge/count/Label"));
				// The day's uses spent: the server refuses and takes nothing, and the refusal frees the client's queued requests.
				account.TimeBoxes.useGPCount = 4;
				NetworkProcess.Instance().Send_CG_USE_GIFTPOINT_TIMEBOX();
				Run(1.5f);
				Assert.Equal(140, account.Wallet.social_value);
				Assert.Equal(Packet_CG.PACKET_CG.CG_PACKET_LOCK_TYPE_BEGIN, NetworkManager.Instance._curLockPacket);
			}
			finally
			{
				NetworkManager.Instance.Disconnect_All();
			}
		}
	}
}
