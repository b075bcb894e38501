using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Guilds through the start's scenes on the server stand-in: from the lobby a player founds a guild in
// the create scene and lands in its agit; a name the code refuses never reaches the server; the guild
// shop sells for guild coins and refuses a product they do not cover.
[Collection("Engine")]
public class GuildTests
{
	const string Ui = "GUIManagerContainer/UIRoot/";

	static void Run(Func<bool> until)
	{
		var clock = Stopwatch.StartNew();
		while (!until() && clock.Elapsed.TotalSeconds < 30)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
		for (int i = 0; i < 10; i++) Engine.Tick(1f / 30f);
	}

	static void Wait()
	{
		for (int i = 0; i < 30; i++)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
	}

	static void Click(string path) => UICamera.Click(GameObject.Find(Ui + path));

	static void Type(string path, string text) => GameObject.Find(Ui + path).GetComponent<UIInput>().value = text;

	// The layer of PivotPopup that shows the named popup.
	static string Popup(string name) => Enumerable.Range(1, 5).Select(i => "PivotPopup/Popup" + i + "/" + name).First(p => GameObject.Find(Ui + p) != null);

	// The active object of that name under t, found without growing a placeholder's children.
	static Transform Shown(Transform t, string name)
	{
		if (t.name == name && t.gameObject.activeInHierarchy) return t;
		for (int i = 0; i < t.childCount; i++)
			if (Shown(t.GetChild(i), name) is Transform found) return found;
		return null;
	}

	static void ClickIn(string popup, string path) => UICamera.Click(Shown(GameObject.Find(Ui + "PivotPopup").transform, popup).Find(path).gameObject);

	static string Label(string path) => GameObject.Find(Ui + path).GetComponent<UILabel>().text;

	[Fact]
	public void APlayerFoundsAGuildFromTheLobbyAndEntersItsAgit()
	{
		string dir = Path.Combine(Path.GetTempPath(), "guild-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, 7101);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			var account = new Account { Seq = 7101, Nickname = "Founder", Exp = 1100 };
			account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
			account.EquippedCharacter = 1;
			account.Wallet.gold_value = 8000;
			account.Others.Add(new USER_ITEM_OTHER { seq = 9, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT, iteminfo_ID = 11000, value = 30 });
			Array.Fill(account.Tutorial, 1);
			Server.State.Accounts[account.Seq] = account;

			Host.RegisterScenes();
			PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
			PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
			// A guest signed in by an earlier boot in this process signs out first.
			Welmeza.DradevoSessionManager.Logout((state, error) => { });
			var before = GameGlobal.Instance().currentSceneMsg;
			Host.Boot();
			Run(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance().currentSceneMsg != before);

			Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_guild");
			Run(() => GameGlobal.Instance().currentSceneMsg is GuildCreateSceneMessage);
			string popup = "PivotUIRoot/GUILD_CREATE_UI_ROOT/Anchor/pop_create/moveObj/";
			Click("PivotUIRoot/GUILD_CREATE_UI_ROOT/Anchor/right/btn_create");
			Wait();
			Type(popup + "insert_nick/Input", "X");
			Click(popup + "btn_ok_price");
			Wait();
			Assert.Empty(Server.State.Guilds);
			Click(Popup("COMMON_POPUP_RESIZE_OK") + "/Anchor/btn_ok");
			Wait();
			Type(popup + "insert_nick/Input", "Dragons");
			Click(popup + "btn_ok_price");
			Wait();
			Click(Popup("COMMON_POPUP_RESIZE_YES_NO") + "/Anchor/btn_ok");
			Run(() => GameGlobal.Instance().currentSceneMsg is GuildAgitSceneMessage);
			Wait();
			// The founder, online, stands on a tile of the agit's map with his name tag.
			Assert.Contains(GameObject.Find(Ui + "PivotUIRoot/GUILD_AGIT_UI_ROOT").GetComponentsInChildren<UILabel>(), l => l.text == "[2EFE2E]Founder[-]");

			// The guild shop: the first product (20 guild coins) is bought and mailed, the second (50) is refused.
			Click("PivotUIRoot/GUILD_AGIT_UI_ROOT/AnchorBottomLeft/menu/widget_menu/menu/menu_grid/btn_guild_shop");
			Wait();
			string item = "ScrollView_normal/grid/_grid/ITEM_GUILD_SHOP_LIST/Anchor/ItemInfo/btn_normal_purchase";
			ClickIn("GUILD_POPUP_SHOP", item);
			Wait();
			ClickIn("COMMON_POPUP_RESIZE_YES_NO", "Anchor/btn_ok");
			Run(() => GameGlobal.Instance().Inventory.GetGuildCoinCount() == 10);
			ClickIn("GUILD_POPUP_SHOP", item);
			Wait();
			NetworkManager.Instance.Disconnect_All();
			Assert.Equal(10, account.Others.Single(o => o.iteminfo_ID == 11000).value);
			Assert.Equal(5000, account.Mails.Single().itemValue);
			Assert.Equal("toast_non_guildshopcoin", Label("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage"));

			GuildRecord guild = Server.State.Guilds.Values.Single();
			Assert.Equal("Dragons", guild.Name);
			Assert.Equal(account.Seq, guild.Master.Seq);
			Assert.Equal(8000 - DataManager.instance._guildCreateInfo.iteminfo_value, account.Wallet.gold_value);
			Assert.Equal(guild.Seq, GameGlobal.Instance().OwnerGuildSeq);
			Assert.Equal("Dragons", Label("PivotUIRoot/GUILD_AGIT_UI_ROOT/AnchorRight/PivotRightAni/tap/guild_donation_notice/guild_info_area/guild_name"));
			Assert.Equal("Founder", Label("PivotUIRoot/GUILD_AGIT_UI_ROOT/AnchorRight/PivotRightAni/tap/guild_donation_notice/guild_info/guild_master/lbl"));
		}
	}
}
