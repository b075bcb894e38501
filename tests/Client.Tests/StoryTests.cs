using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The out-of-match tutorial, story mode and the minigame, each opened from the lobby with the start's own
// typed commands, on the server stand-in started in this process.
[Collection("Engine")]
public class StoryTests : IClassFixture<StoryTests.SignOut>
{
	// After the class: the client goes back to a lobby screen, leaves the game server and signs out of the platform
	// before the stand-in stops.
	public class SignOut : IDisposable
	{
		public void Dispose()
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_CHANNEL, false, true);
			Until(() => GameGlobal.Instance().currentSceneMsg is ChannelSceneMessage, 10);
			NetworkManager.Instance.Disconnect_All();
			Welmeza.DradevoSessionManager.Logout((state, error) => { });
			Server.Stop();
		}
	}

	const string Ui = "GUIManagerContainer/UIRoot/";
	const string LobbyUi = Ui + "PivotUIRoot/LOBBY_UI_ROOT/";
	const string Dialogue = Ui + "PivotAlwaysOnTop/AnchorBottom/TUTORIAL_DIALOGUE/main/";
	const string Minigame = Ui + "PivotUIRoot/MINIGAME_UI_ROOT/";

	readonly Commands commands = new Commands(TextWriter.Null);

	static Account account;

	// A returning guest who has played the in-match tutorial, with three characters, in the lobby: booted
	// once for the class (the engine stand-in and the game's singletons live for the process), then brought
	// back to the lobby for each job.
	static Account Lobby()
	{
		if (account == null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "story-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
			Server.Start(Path.Combine(dir, "state.json"));
			account = new Account { Seq = 7201, Nickname = "Teller" };
			account.Tutorial[0] = 1;
			foreach (int id in new[] { 1, 2, 22 })
				account.Characters.Add(new USER_ITEM_CHARACTER { seq = id, iteminfo_char_ID = id, grade = 1 });
			account.EquippedCharacter = 1;
			Server.State.Accounts[account.Seq] = account;
			Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)account.Seq);
			Host.RegisterScenes();
			PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
			PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
			// Booted before in this process (another class): sign out and in again from the login scene.
			if (GameGlobal.Instance().currentSceneMsg != null)
			{
				new SignOut().Dispose();
				Server.Start(Path.Combine(dir, "state.json")).ToString();
				Server.State.Accounts[account.Seq] = account;
				GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOGIN, false, true, true);
			}
			else
				Host.Boot();
		}
		else
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, true);
		Assert.True(Until(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 30));
		Run(1);
		return account;
	}

	// Runs the player loop for that many seconds of the game's time, at most about twice as fast as the clock's:
	// the client's ping watchdog (50 s of its time) then outlasts the server's pings (every 15 s).
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 30f)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(15);
		}
	}

	static bool Until(Func<bool> done, float seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
			Run(0.1f);
		return done();
	}

	static string Label(string path) => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.gameObject.activeInHierarchy && util.GetGameObjectFullPath(l.gameObject) == "/" + path)?.text;

	void Click(string path, float wait = 0.6f)
	{
		commands.Run("click " + path);
		Run(wait);
	}

	[Fact]
	public void TheChannelTutorialStepsThroughItsPhasesAndIsKeptByTheServer()
	{
		Account account = Lobby();
		int mails = account.Mails.Count;
		Click(LobbyUi + "AnchorBottomRight/btn_game_start", 2);
		Assert.Equal("tutorial_channel_talk_1", Label(Dialogue + "img_back/text"));
		// A second tap while the line is fading in is not taken.
		commands.Run("click " + Dialogue + "TouchArea");
		Click(Dialogue + "TouchArea");
		Assert.Equal("tutorial_channel_talk_2", Label(Dialogue + "img_back/text"));
		Click(Dialogue + "TouchArea");
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_01");
		Assert.True(Until(() => account.Tutorial[1] == 1 && account.Tutorial[2] == 1, 5));
		Assert.Equal("tutorial_guide_channel_done", Label(Ui + "PivotAlwaysOnTop/GUIDE_TUTORIAL/toast_pop/pivot/label"));
		Assert.Equal(1, GameGlobal.Instance().privileageInfo.tutorial[1]);
		// The tutorial finished mails its row's 500 gold once (a second finish gives nothing), the one skipped nothing.
		Assert.Equal(500, account.Mails.Skip(mails).Single().itemValue);
		NetworkProcess.Instance().Send_CG_USE_TUTORIAL(1, 1, 0, 0, 0, 0);
		Run(1);
		Assert.Equal(mails + 1, account.Mails.Count);
		Click(Ui + "PivotPopup/Popup1/COMMON_POPUP_SINGLE_MODE_SELECT/Anchor/btn_close");
	}

	[Fact]
	public void AStoryPhaseOpensInOrderAndItsMatchCountsItsQuests()
	{
		Account account = Lobby();
		Click(LobbyUi + "AnchorBottomRight/btn_game_start", 2);
		Click(Ui + "PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_01");
		Click(Ui + "PivotPopup/Popup1/COMMON_POPUP_SINGLE_MODE_SELECT/Anchor/select/grid/event_story/btn", 2);
		string card = Ui + "PivotUIRoot/STORY_SUB_UI_ROOT/Anchor/story_contents/PI_CUR/_prefab/";
		// Phase 2 is locked until phase 1 is cleared: its button leaves phase 1 chosen.
		Click(card + "list_number/btn_2");
		Assert.Equal("story_title_2_1", Label(card + "story/lb_title"));
		Click(card + "story/btn_start", 3);
		string script = Ui + "PivotPopup/Popup2/COMMON_POPUP_STORY_SCRIPT/CAM_art_2/Anchor_bottom/bg_panel/";
		Assert.Equal("story_2_1_line_1", Label(script + "textObj/textArea1"));
		// The first tap finishes the line, the second brings the next one.
		Click(script + "btn_next");
		Click(script + "btn_next");
		Assert.Equal("story_2_1_line_2", Label(script + "textObj/textArea1"));
		Assert.Equal("story_name_rival", Label(script + "name1"));
		Assert.Equal(STORYMODE_PHASE_TYPE.STORY, StorymodeManager.Instance._curPhaseInfo.type);
		// The match follows the script; the player rolls on each turn until the stand-in ends it.
		Assert.True(Until(() =>
		{
			commands.Run("click " + script + "btn_next");
			return GameObject.Find("INGAME_UI_ROOT(Clone)") != null;
		}, 60));
		// The phase's quests count the match, at its turns and in its result: the third, the deal blocks that the
		// client's board shows the player holding.
		ingame_main main = GameObject.Find("MainMessage").GetComponent<ingame_main>();
		string Deals() => "story_quest_3,1 (" + main.GetBlockCount(b => b.BlockType() == ingame_main.Block.Type.BT_DEAL && b.Owner == main.CurrentMyPlayerID) + "/1)";
		int played = account.Record.playCount;
		bool held = false, counted = false;
		Assert.True(Until(() =>
		{
			commands.Run("click INGAME_UI_ROOT(Clone)/AnchorBottom/roll_button_01/double/btn_roll");
			held |= Deals() != "story_quest_3,1 (0/1)";
			counted |= held && Label("INGAME_UI_ROOT(Clone)/AnchorTop/btn_story_mode_quest/quest/main/txt_03/txt") == Deals();
			return account.Record.playCount > played;
		}, 600));
		// By the dice the player may hold no deal block before the match ends: then only its result counts it (0/1).
		Assert.Equal(held, counted);
		string result = "INGAME_UI_ROOT(Clone)/Anchor/Panel/popup_panel/INGAME_RESULT_STORY_" + (account.Record.lastWin == 1 ? "WIN" : "LOSE") + "/sub_03/txt";
		Assert.True(Until(() => Label(result) != null, 30));
		Assert.Equal(Deals(), Label(result));
		StorymodeManager.Instance.Clear();
	}

	[Fact]
	public void AClearedStoryPhaseIsReplayedFromItsOwnCard()
	{
		Lobby();
		// Both phases of chapter 2 cleared: its card shows the last, 2-2, with the replay button.
		var story = GameGlobal.Instance()._storymodeInfo;
		bool had = story._dicCompletedStoryModePhase.TryGetValue(2, out int completed);
		story._dicCompletedStoryModePhase[2] = 2;
		try
		{
			story._selectedMainPhase = DataManager.instance.GetLastStoryMainPhase();
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_STORYMODE_SUB);
			string card = Ui + "PivotUIRoot/STORY_SUB_UI_ROOT/Anchor/story_contents/PI_CUR/_prefab/";
			Assert.True(Until(() => Label(card + "story/lb_title") == "story_title_2_2", 10));
			Click(card + "story/btn_replay", 2);
			Assert.Equal(2, StorymodeManager.Instance._mainPhase);
			Assert.Equal(2, StorymodeManager.Instance._subPhase);
		}
		finally
		{
			if (had)
				story._dicCompletedStoryModePhase[2] = completed;
			else
				story._dicCompletedStoryModePhase.Remove(2);
			StorymodeManager.Instance.Clear();
		}
	}

	[Fact]
	public void TheMinigameIsPlayedToItsEndAndItsScoreAndRewardsAreKept()
	{
		Account account = Lobby();
		int mails = account.Mails.Count;
		Click(LobbyUi + "AnchorBottomRight/btn_minigame/on", 2);
		// No characters chosen: the start is refused.
		Click(Minigame + "Anchor/select/btn_start");
		Assert.Equal(-1, account.MinigameStep);
		Click(Minigame + "Anchor/select/character/all_select");
		Click(Minigame + "Anchor/select/btn_start", 6);
		Click(Dialogue + "TouchArea");
		Click(Dialogue + "TouchArea");
		Assert.True(Until(() => account.MinigameStep == 0, 5));
		Assert.Equal(1, account.Tutorial[3]);
		string[] presses = { "btn_1", "btn_1", "btn_2" };
		for (int i = 0; i < 300 && account.MinigameStep == 0; i++)
			Click(Minigame + "AnchorBottom/ui_bottom/" + presses[i % 3], 0.3f);
		Assert.True(Until(() => account.MinigameStep == -1, 5));
		Assert.True(Until(() => Label(Minigame + "Anchor/game/ui_layer/reward_popup/score/score_num") != null, 5));
		int score = int.Parse(Label(Minigame + "Anchor/game/ui_layer/reward_popup/score/score_num"));
		Assert.Equal(score, account.MinigameBest);
		Assert.Equal(account.Characters.Count, account.Characters.Count(c => c.minigame_limittime > Server.Now()));
		// A mail for the tutorial, for each item taken on the way and one for the day's score reward, if the score reaches one.
		int items = int.Parse(Label(Minigame + "AnchorTop/ui_top/reward_count/num").Substring(2));
		int final = DataManager.instance.GetMinigameFinalReward((int)TimeManager.NowDayOfWeek(), score) != null ? 1 : 0;
		Assert.Equal(mails + 1 + items + final, account.Mails.Count);
	}
}
