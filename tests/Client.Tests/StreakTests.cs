using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 38 on a phone build: a story match left by clicks for the third loss in a row, and back in the lobby its
// startup shows the losing-streak reward the server stand-in mailed.
[Collection("Engine")]
public class StreakTests : IDisposable
{
	const string Ui = "GUIManagerContainer/UIRoot/";

	readonly Commands commands = new Commands(TextWriter.Null);
	/// <summary>
	/// Two losses already: the test's one loss makes the third, after which the server resets the
	/// streak to 0.
	/// </summary>
	readonly Account account = new Account { Seq = 7401, Nickname = "Loser", LoseStreak = 2 };

	public StreakTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), "streak-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
		Server.Start(Path.Combine(dir, "state.json"));
		Array.Fill(account.Tutorial, 1);
		account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
		account.EquippedCharacter = 1;
		// Nine skill cards, seq 10 to 18, each equipped in slot i; their ids run 1 to 8, then back
		// to 1 for i = 8.
		for (int i = 0; i < 9; i++)
		{
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + i, iteminfo_skill_ID = 1 + i % 8, grade = 1 });
			account.EquippedSkills[i] = 10 + i;
		}
		account.Wallet.joy_value = 1000000;
		Server.State.Accounts[account.Seq] = account;
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)account.Seq);
		// Set before scenes register and the game boots; Dispose restores it because the engine
		// and singletons outlive this class.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Host.RegisterScenes();
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		Host.Boot();
		Assert.True(MatchTests.Until(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 30));
		StartupPopups.Close();
	}

	public void Dispose()
	{
		Application.platform = RuntimePlatform.WindowsPlayer;
		NetworkManager.Instance.Disconnect_All();
		Welmeza.DradevoSessionManager.Logout((state, error) => { });
		Server.Stop();
	}

	void Click(string path, float wait = 1)
	{
		commands.Run("click " + path);
		MatchTests.Run(wait);
	}

	[Fact]
	public void AThirdLossInARowBringsTheLosingStreakRewardToTheLobby()
	{
		// A story match, left by its exit button and the exit popup's ok: a loss.
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", 2);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_01");
		Click(Ui + "PivotPopup/Popup1/COMMON_POPUP_SINGLE_MODE_SELECT/Anchor/select/grid/event_story/btn", 2);
		Click(Ui + "PivotUIRoot/STORY_SUB_UI_ROOT/Anchor/story_contents/PI_CUR/_prefab/list_number/btn_2");
		Click(Ui + "PivotUIRoot/STORY_SUB_UI_ROOT/Anchor/story_contents/PI_CUR/_prefab/story/btn_start", 3);
		Assert.True(MatchTests.Until(() =>
		{
			commands.Run("click " + Ui + "PivotPopup/Popup2/COMMON_POPUP_STORY_SCRIPT/CAM_art_2/Anchor_bottom/bg_panel/btn_next");
			// Clicks through the script's lines until the match board reports its load done.
			return GameObject.Find("MainMessage")?.GetComponent<ingame_main>()?.IsLoadEnd == true;
		}, 60));
		MatchTests.Run(3);
		Click("INGAME_UI_ROOT(Clone)/AnchorTop/btn_story_mode_exit", 2);
		Click("INGAME_UI_ROOT(Clone)/Anchor/Panel/popup_panel/INGAME_POPUP_EXIT(Clone)/btn_ok");
		// The client's count is the two earlier losses plus this one.
		Assert.True(MatchTests.Until(() => GameGlobal.Instance().continuosLoseCountForReward == 3, 20));
		Assert.Equal(1, account.Record.totalLose);
		Assert.Equal(0, account.LoseStreak);
		// The three streak mails, in the order the server added them.
		Assert.Equal(new long[] { 3000, 1000, 10 }, account.Mails.Where(m => Wire.Text(m.message) == "losing streak").Select(m => m.itemValue));
		Assert.True(MatchTests.Until(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 60));
		// The lobby's startup shows the reward from the continuouslose row; taking it clears the count.
		string popup = Ui + "PivotPopup/Popup1/COMMON_POPUP_CONTINUOS_LOSE/";
		// Other entry popups are closed on each try until the streak popup's first item shows.
		Assert.True(MatchTests.Until(() => { StartupPopups.Close(); return MatchTests.Label(popup + "item/item1/text/Label") != null; }, 60));
		// The expected text is the continuouslose row for 3's first reward, formatted by the
		// client's own string manager.
		Assert.Equal(StringManager.Instance().GetItemCountString(DataManager.instance.GetContinuousLoseReward(3).rewardInfo[0], true), MatchTests.Label(popup + "item/item1/text/Label"));
		Click(popup + "btn_reward");
		Assert.Equal(0, GameGlobal.Instance().continuosLoseCountForReward);
	}
}
