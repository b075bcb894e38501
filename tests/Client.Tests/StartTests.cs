using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The start's own settings and scene builders boot the game on the server stand-in: a guest who signed
// in before goes from the splash through the update and login scenes into the lobby.
[Collection("Engine")]
public class StartTests
{
	const string Hud = "GUIManagerContainer/UIRoot/PivotUIRoot/";

	// A guest who signed in before, with one character, in a new data folder on a server stand-in started there:
	// the start boots him and the player loop runs until the lobby opens (at most 30 s).
	static IDisposable BootToLobby(int seq, string nickname, Action<Account> own)
	{
		string dir = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		IDisposable server = Server.Start(Path.Combine(dir, "state.json"));
		var account = new Account { Seq = seq, Nickname = nickname, Tutorial = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(1, 31)) };
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		own(account);
		Server.State.Accounts[account.Seq] = account;

		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, seq);
		Host.RegisterScenes();
		// What the first start left: the language picked and the guest sign-in chosen.
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		Host.Boot();

		var clock = Stopwatch.StartNew();
		while (!(GameGlobal.Instance().currentSceneMsg is LobbySceneMessage) && clock.Elapsed.TotalSeconds < 30)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
		return server;
	}

	[Fact]
	public void AReturningGuestBootsIntoTheLobbyWithHisNicknameAndWallet()
	{
		using (BootToLobby(7001, "Tester", account =>
		{
			account.Wallet.gold_value = 2500;
			// Past the in-game tutorial: otherwise the lobby starts it (story mode) at once.
			account.Tutorial[0] = 1;
		}))
		{
			for (int i = 0; i < 10; i++) Engine.Tick(1f / 30f);
			NetworkManager.Instance.Disconnect_All();

			Assert.Equal(GameGlobal.SCENE.SCENE_LOBBY, GameGlobal.Instance().GetCurrentScene());
			Assert.Equal("scene_lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.Equal("Tester", GameObject.Find(Hud + "LOBBY_UI_ROOT/AnchorTopLeft/user_info/user_info/user_name/label").GetComponent<UILabel>().text);
			Assert.Equal("2,500", GameObject.Find(Hud + "COMMON_HUD/AnchorTopRight/Panel/gold/cell/label").GetComponent<UILabel>().text);
		}
	}

	// A critical log whose message holds a path and runs long (an exception's text, as the platform login's
	// failure logs it) is still written to its file in the Exceptions folder.
	[Fact]
	public void ACriticalLogOfAnExceptionIsWrittenToTheExceptionsFolder()
	{
		using (BootToLobby(7002, "Logger", account => { }))
		{
			NetworkManager.Instance.Disconnect_All();
			Assert.IsType<LobbySceneMessage>(GameGlobal.Instance().currentSceneMsg);

			string mark = Guid.NewGuid().ToString("N").Substring(0, 8);
			try
			{
				throw new InvalidOperationException("session " + mark + " was not signed in");
			}
			catch (Exception e)
			{
				GodLib.MLog.LogCritical("DradevoSessionManager.Login Exception:" + e);
			}
			string folder = FileUtilEx.PathForDocumentsFile("Exceptions");
			string file = Assert.Single(Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0], f => f.Contains(mark));
			string text = File.ReadAllText(file);
			File.Delete(file);
			Assert.Contains("session " + mark + " was not signed in", text);
		}
	}
}
