using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 38 on a phone build: a practice match left for the third loss in a row, and back in the lobby its
// startup shows the losing-streak reward the server stand-in mailed.
[Collection("Engine")]
public class StreakTests : IDisposable
{
	const string Ui = "GUIManagerContainer/UIRoot/";
	const string Settings = Ui + "PivotPopup/Popup1/COMMON_POPUP_SETTING/Anchor/";

	readonly Commands commands = new Commands(TextWriter.Null);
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
		for (int i = 0; i < 9; i++)
		{
			account.SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + i, iteminfo_skill_ID = 1 + i % 8, grade = 1 });
			account.EquippedSkills[i] = 10 + i;
		}
		account.Wallet.joy_value = 1000000;
		Server.State.Accounts[account.Seq] = account;
		Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)account.Seq);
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
		Click(Ui + "PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", 3);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02", 2);
		Click(Settings + "step0/step0_map/grid/pivot_left/btn", 2);
		Click(Settings + "step1/step1_free/pivot_left/btn_single", 2);
		Click(Settings + "step2/step2_ai/step2/btn_start", 2);
		Assert.True(MatchTests.Until(() => GameObject.Find("INGAME_UI_ROOT(Clone)") != null, 30));
		MatchTests.Run(3);
		// The player leaves the match: a loss.
		GameObject.Find("MainMessage").GetComponent<ingame_main>().OnExit();
		Assert.True(MatchTests.Until(() => GameGlobal.Instance().continuosLoseCountForReward == 3, 20));
		Assert.Equal(1, account.Record.totalLose);
		Assert.Equal(0, account.LoseStreak);
		Assert.Equal(new long[] { 3000, 1000, 10 }, account.Mails.Where(m => Wire.Text(m.message) == "losing streak").Select(m => m.itemValue));
		Assert.True(MatchTests.Until(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 60));
		// The lobby's startup shows the reward from the continuouslose row; taking it clears the count.
		string popup = Ui + "PivotPopup/Popup1/COMMON_POPUP_CONTINUOS_LOSE/";
		Assert.True(MatchTests.Until(() => { StartupPopups.Close(); return MatchTests.Label(popup + "item/item1/text/Label") != null; }, 60));
		Assert.Equal(StringManager.Instance().GetItemCountString(DataManager.instance.GetContinuousLoseReward(3).rewardInfo[0], true), MatchTests.Label(popup + "item/item1/text/Label"));
		Click(popup + "btn_reward");
		Assert.Equal(0, GameGlobal.Instance().continuosLoseCountForReward);
	}
}
