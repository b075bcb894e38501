using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Guilds through the start's scenes on the server stand-in: from the lobby a player founds a guild in
// the create scene and lands in its agit; a name the code refuses never reaches the server.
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

	static string Label(string path) => GameObject.Find(Ui + path).GetComponent<UILabel>().text;

	[Fact]
	public void APlayerFoundsAGuildFromTheLobbyAndEntersItsAgit()
	{
		string dir = Path.Combine(Path.GetTempPath(), "guild-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, 7101);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		using (Server.Start(Path.Combine(dir, "state.json")))
		{
			var account = new Account { Seq = 7101, Nickname = "Founder", Exp = 1100 };
			account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
			account.EquippedCharacter = 1;
			account.Wallet.gold_value = 8000;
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
			NetworkManager.Instance.Disconnect_All();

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
