using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Guilds through the start's scenes on the server stand-in: from the lobby a player founds a guild in
// the create scene and lands in its agit; a name the code refuses never reaches the server; the guild
// shop sells for guild coins and refuses a product they do not cover; a master's management change
// reaches the member; a mercenary accepts a guild's request.
[Collection("Engine")]
public class GuildTests
{
	const string Ui = "GUIManagerContainer/UIRoot/";

	// A frame sleeps its own length, so the game's clock (its web time-out, the wait for the server's
	// ping) keeps to the server stand-in's. On a busy machine the first boot alone may take a minute.
	static void Run(Func<bool> until)
	{
		var clock = Stopwatch.StartNew();
		while (!until() && clock.Elapsed.TotalSeconds < 120)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(33);
		}
		for (int i = 0; i < 10; i++) Engine.Tick(1f / 30f);
	}

	static void Wait()
	{
		for (int i = 0; i < 30; i++)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(33);
		}
	}

	static void Pause(double seconds)
	{
		var clock = Stopwatch.StartNew();
		Run(() => clock.Elapsed.TotalSeconds > seconds);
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

	// The list row under the named popup whose label (two levels down) shows the text, once it shows.
	static Transform Row(string popup, string text)
	{
		Transform row = null;
		Run(() => (row = Shown(GameObject.Find(Ui + "PivotPopup").transform, popup)?.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text == text)?.transform.parent.parent) != null);
		return row;
	}

	static string Label(string path) => GameObject.Find(Ui + path).GetComponent<UILabel>().text;

	static string Start(int key)
	{
		string dir = Path.Combine(Path.GetTempPath(), "guild-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, key);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
		// The stand-in's clock mid-week: from Sunday 23:00 UTC the guild week (rankinfo_guild) is over.
		Server.ClockOffset = DateTimeOffset.Parse("2026-12-09T12:00:00Z").ToUnixTimeSeconds() - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		return dir;
	}

	// An account with a character and the tutorial done.
	static Account NewAccount(long seq, string nickname)
	{
		var account = new Account { Seq = seq, Nickname = nickname, Exp = 1100 };
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		Array.Fill(account.Tutorial, 1);
		Server.State.Accounts[account.Seq] = account;
		return account;
	}

	// The start signs the account in, into the lobby; a game already run in this process restarts the
	// game's own way (as a language change does).
	static void Boot(long seq)
	{
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		// A guest signed in by an earlier boot in this process signs out first.
		Welmeza.DradevoSessionManager.Logout((state, error) => { });
		if (GameGlobal.Instance().currentSceneMsg == null)
			Host.Boot();
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene("scene_clear");
		Run(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance()._account_Seq == seq);
	}

	[Fact]
	public void APlayerFoundsAGuildFromTheLobbyAndEntersItsAgit()
	{
		using (Server.Start(Path.Combine(Start(7101), "state.json")))
		{
			Account account = NewAccount(7101, "Founder");
			account.Wallet.gold_value = 8000;
			account.Others.Add(new USER_ITEM_OTHER { seq = 9, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_CRAFT, iteminfo_ID = 11000, value = 30 });
			Boot(7101);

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

	static GuildRecord Guild(long master, params (long seq, Define.GUILD_USER_GRADE grade)[] members)
	{
		var guild = new GuildRecord { Seq = 500, Name = "Dragons", MaxMembers = 30, Skin = 1 };
		guild.Members.Add(new GuildMember { Seq = master, Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER });
		foreach (var (seq, grade) in members)
			guild.Members.Add(new GuildMember { Seq = seq, Grade = (int)grade });
		Server.State.Guilds[guild.Seq] = guild;
		return guild;
	}

	// Job 30: the master makes a member admin in the management popup; the member, asking the guild
	// API for himself, is told his new grade.
	[Fact]
	public void AMasterMakesAMemberAdminAndTheMemberIsToldSo()
	{
		using (Server.Start(Path.Combine(Start(7102), "state.json")))
		{
			NewAccount(7102, "Founder");
			NewAccount(7103, "Member");
			GuildRecord guild = Guild(7102, (7103, Define.GUILD_USER_GRADE.GUILD_USER_USER));
			Boot(7102);
			// The lobby asks for the guild's info on entry; a click before it is in only shows a toast.
			Run(() => GuildManager.instance._ownerGuildInfo != null);
			Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_guild");
			Run(() => GameGlobal.Instance().currentSceneMsg is GuildAgitSceneMessage);
			Run(() => GameObject.Find(Ui + "PivotUIRoot/GUILD_AGIT_UI_ROOT").GetComponentsInChildren<UILabel>().Any(l => l.text == "Founder"));
			Click("PivotUIRoot/GUILD_AGIT_UI_ROOT/AnchorRight/PivotRightAni/tap/guild_donation_notice/guild_info/guild_guild_management");
			Pause(3);
			UICamera.Click(Row("GUILD_POPUP_MANAGE", "Member").Find("btns/btn_admin").gameObject);
			Wait();
			ClickIn("COMMON_POPUP_RESIZE_YES_NO", "Anchor/btn_ok");
			Run(() => guild.Member(7103).Grade == (int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN);
			NetworkManager.Instance.Disconnect_All();
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["userKey"] = "7103", ["guildSeq"] = "500" });
			string reply = new HttpClient().PostAsync("http://127.0.0.1:7000/GuildUserInfo", form).Result.Content.ReadAsStringAsync().Result;
			Assert.Equal((int)Define.GUILD_USER_GRADE.GUILD_USER_ADMIN, JSON.Parse(reply)["item"]["grade"].AsInt);
			Assert.Equal((int)Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_ADMIN_UP, guild.History.Last().Type);
		}
	}

	// The master ends a hired mercenary's contract from the guild match list's mercenary tab.
	[Fact]
	public void AMasterDismissesTheGuildsHiredMercenary()
	{
		using (Server.Start(Path.Combine(Start(7106), "state.json")))
		{
			NewAccount(7106, "Founder");
			NewAccount(7107, "Hired");
			GuildRecord guild = Guild(7106, (7107, Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY));
			Server.State.Mercenaries.Add(new Mercenary { Account = 7107, Guild = 500, Expire = 1900000000 });
			Boot(7106);
			Run(() => GuildManager.instance._ownerGuildInfo != null);
			Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_guild");
			Run(() => GameGlobal.Instance().currentSceneMsg is GuildAgitSceneMessage);
			Pause(3);
			Click("PivotUIRoot/GUILD_AGIT_UI_ROOT/AnchorBottomLeft/menu/widget_menu/menu/menu_grid/btn_guild_guild_wars");
			Wait();
			ClickIn("GUILD_POPUP_WIDGET", "AnchorLeft/Panel/menu_02/menu/btn_guild_settings");
			Pause(3);
			ClickIn("GUILD_POPUP_GUILDMATCH_JOIN", "tab/tab_mercenary");
			GameObject cancel = Row("GUILD_POPUP_GUILDMATCH_JOIN", "Hired").Find("btn_cancel").gameObject;
			Assert.True(cancel.activeInHierarchy);
			UICamera.Click(cancel);
			Wait();
			ClickIn("COMMON_POPUP_RESIZE_YES_NO", "Anchor/btn_ok");
			Run(() => Server.State.Mercenaries.Count == 0);
			NetworkManager.Instance.Disconnect_All();
			Assert.Empty(Server.State.Mercenaries);
			Assert.Null(guild.Member(7107));
		}
	}

	// Job 31: a player on the mercenary market accepts the guild that asked for him and plays for it.
	[Fact]
	public void AMercenaryAcceptsAGuildsRequestAndIsHired()
	{
		using (Server.Start(Path.Combine(Start(7105), "state.json")))
		{
			NewAccount(7104, "Founder");
			NewAccount(7105, "Loner");
			GuildRecord guild = Guild(7104);
			Server.State.Mercenaries.Add(new Mercenary { Account = 7105, Comment = "strong roller", Requests = { 500 } });
			Boot(7105);
			Click("PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_guild");
			Run(() => GameGlobal.Instance().currentSceneMsg is GuildCreateSceneMessage);
			Run(() => GameObject.Find(Ui + "PivotUIRoot/GUILD_CREATE_UI_ROOT").GetComponentsInChildren<UILabel>().Any(l => l.text == "Dragons"));
			Click("PivotUIRoot/GUILD_CREATE_UI_ROOT/Anchor/right/none_select/btn_mercenary");
			Run(() => Shown(GameObject.Find(Ui + "PivotPopup").transform, "MERCENARY_POPUP") != null);
			Pause(3);
			// The guild's skin alert (Popup1) opens first.
			Click("PivotPopup/Popup2/MERCENARY_POPUP/request/tab/tab_guild");
			Pause(3);
			// The guild that asked is listed, so the tab's empty mark is off.
			Assert.False(Shown(GameObject.Find(Ui + "PivotPopup").transform, "MERCENARY_POPUP").Find("request/empty").gameObject.activeSelf);
			Click("PivotPopup/Popup2/MERCENARY_POPUP/request/guild/ScrollView/Grid/_grid/MERCENARY_POPUP_GUILD_LIST/btn_accept");
			Wait();
			ClickIn("COMMON_POPUP_RESIZE_YES_NO", "Anchor/btn_ok");
			// The stand-in tells the game server's state before the web reply, which shows the toast.
			Run(() => GameGlobal.Instance().MercenaryInfo.state == 2 && Label("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage") == "HIRED_MERCENARY,Dragons");
			NetworkManager.Instance.Disconnect_All();
			Assert.Equal(500, GameGlobal.Instance().MercenaryInfo.guildSeq);
			Assert.Equal((int)Define.GUILD_USER_GRADE.GUILD_USER_MERCENARY, guild.Member(7105).Grade);
			Assert.Equal("HIRED_MERCENARY,Dragons", Label("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage"));
		}
	}
}
