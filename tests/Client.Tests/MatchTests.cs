using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// A match against the AI on the server stand-in, opened from the lobby with the start's typed commands and
// played to its end in the client's in-match screens.
[Collection("Engine")]
public class MatchTests : IDisposable
{
	const string Ui = "GUIManagerContainer/UIRoot/";
	const string Settings = Ui + "PivotPopup/Popup1/COMMON_POPUP_SETTING/Anchor/";

	readonly Commands commands = new Commands(TextWriter.Null);
	readonly Account account = new Account { Seq = 7301, Nickname = "Roller" };

	// A returning guest with a deck of nine skill cards but one slot left empty.
	public MatchTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), "match-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		Server.Start(Path.Combine(dir, "state.json"));
		account.Tutorial[0] = account.Tutorial[1] = account.Tutorial[2] = 1;
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		for (int i = 0; i < 9; i++)
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + i, iteminfo_skill_ID = 1 + i % 8, grade = 1 });
		for (int i = 0; i < 8; i++)
			account.EquippedSkills[i] = 10 + i;
		account.Wallet.joy_value = 1000000;
		Server.State.Accounts[account.Seq] = account;
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)account.Seq);
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		Host.Boot();
		Assert.True(Until(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 30));
		Run(1);
	}

	public void Dispose()
	{
		NetworkManager.Instance.Disconnect_All();
		Welmeza.DradevoSessionManager.Logout((state, error) => { });
		Server.Stop();
	}

	// Runs the player loop for that many seconds of the game's time, at most about twice as fast as the clock's:
	// the client's ping watchdog (50 s of its time) then outlasts the server's pings (every 15 s).
	internal static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 30f)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(15);
		}
	}

	internal static bool Until(Func<bool> done, float seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
			Run(0.1f);
		return done();
	}

	internal static string Label(string path) => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.gameObject.activeInHierarchy && util.GetGameObjectFullPath(l.gameObject) == "/" + path)?.text;

	void Click(string path, float wait = 1)
	{
		commands.Run("click " + path);
		Run(wait);
	}

	[Fact]
	public void APracticeMatchAgainstTheAiIsPlayedToItsEndAndRecorded()
	{
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", 3);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02", 2);
		Click(Settings + "step0/step0_map/grid/pivot_left/btn", 2);
		Click(Settings + "step1/step1_free/pivot_left/btn_single", 2);
		Click(Settings + "step2/step2_ai/step2/pivot_right/user_ai/btn_next", 2);
		Assert.Equal("char_name_22", Label(Settings + "step2/step2_ai/step2/pivot_right/user_ai/name_label/Label"));
		// An empty skill card slot: the match request is refused by the client's own check.
		Click(Settings + "step2/step2_ai/step2/btn_start", 2);
		Assert.Equal("r_skill_set_error", Label(Ui + "PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage"));
		Assert.NotEqual(GameGlobal.SCENE.SCENE_GAME, GameGlobal.Instance().GetCurrentScene());
		account.EquippedSkills[8] = 18;
		GameGlobal.Instance().EquipInfo.skillList.skillList[8] = new USER_ITEM_SKILL { seq = 18, iteminfo_skill_ID = 1, grade = 1 };
		Click(Settings + "step2/step2_ai/step2/btn_start", 2);
		Assert.True(Until(() => GameObject.Find("INGAME_UI_ROOT(Clone)") != null, 30));
		// The player rolls on each turn; the stand-in plays the opponent and ends the match.
		Assert.True(Until(() =>
		{
			commands.Run("click INGAME_UI_ROOT(Clone)/AnchorBottom/roll_button_01/double/btn_roll");
			return account.Record.playCount == 1;
		}, 600));
		bool won = account.Record.totalWin == 1;
		Assert.Equal(won ? 30 : 10, account.Exp);
		string result = "INGAME_UI_ROOT(Clone)/Anchor/Panel/popup_panel/INGAME_RESULT_FREE_" + (won ? "WIN" : "LOSE");
		// The result popup that the game's end shows leads back to the lobby.
		Assert.True(Until(() =>
		{
			commands.Run("click " + result);
			return GameGlobal.Instance().currentSceneMsg is LobbySceneMessage;
		}, 90));
		// A second match starts from the lobby as the first did.
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", 3);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02", 2);
		Click(Settings + "step0/step0_map/grid/pivot_left/btn", 2);
		Click(Settings + "step1/step1_free/pivot_left/btn_single", 2);
		Click(Settings + "step2/step2_ai/step2/btn_start", 2);
		Assert.True(Until(() => GameObject.Find("INGAME_UI_ROOT(Clone)") != null, 30));
	}

	[Fact]
	public void ACharacterWithASkillCardLoadsIntoTheMatch()
	{
		// Character 22 carries a character-skill card, which its in-match button sets up as the match loads.
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 2, iteminfo_char_ID = 22, grade = 1, exp = 150 });
		account.EquippedCharacter = 2;
		account.EquippedSkills[8] = 18;
		GameGlobal.Instance().EquipInfo.character = account.Characters[1];
		GameGlobal.Instance().EquipInfo.skillList.skillList[8] = new USER_ITEM_SKILL { seq = 18, iteminfo_skill_ID = 1, grade = 1 };
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", 3);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02", 2);
		Click(Settings + "step0/step0_map/grid/pivot_left/btn", 2);
		Click(Settings + "step1/step1_free/pivot_left/btn_single", 2);
		Click(Settings + "step2/step2_ai/step2/btn_start", 2);
		Assert.True(Until(() => GameObject.Find("MainMessage")?.GetComponent<ingame_main>()?.IsLoadEnd == true, 30));
		Assert.Equal("skill_name_3", Label("INGAME_UI_ROOT(Clone)/AnchorBottom/CharacterSkill_btn_point/INGAME_BTN_CHARACTER_SKILL/ani_main/skillcard_pivot/card/COMMON_SKILLCARD/img_SkillCard/txt_name"));
	}
}
