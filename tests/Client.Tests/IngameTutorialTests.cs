using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The offline match of the in-match tutorial: a new guest's first start, through the start's own scene
// builders on the server stand-in, into the match that the client's dummy_server plays, touched with the
// start's typed commands; the stand-in records the tutorial after the match.
[Collection("Engine")]
public class IngameTutorialTests
{
	const string Nickname = "GUIManagerContainer/UIRoot/PivotPopup/Popup1/COMMON_BEGINNER_NICKNAMEINPUTPOPUP/Anchor/moveObj/";
	const string Ingame = "INGAME_UI_ROOT(Clone)/";
	const string Popups = Ingame + "Anchor/Panel/popup_panel/";

	// The touches that end each kind of tutorial step, as a player reads them from the screen.
	static readonly Dictionary<TUTORIAL_PHASE_END_TRIGGER_TYPE, string[]> Touches = new Dictionary<TUTORIAL_PHASE_END_TRIGGER_TYPE, string[]>
	{
		[TUTORIAL_PHASE_END_TRIGGER_TYPE.DIALOGUE_CLICK] = new[] { Ingame + "TUTORIAL_INGAME/Anchor/description/btn_touch" },
		[TUTORIAL_PHASE_END_TRIGGER_TYPE.ROLL_BTN_CLICK] = new[] { Ingame + "AnchorBottom/roll_button_01/double/btn_roll" },
		[TUTORIAL_PHASE_END_TRIGGER_TYPE.BETTING_CLICK] = new[] { Popups + "INGAME_POPUP_BETTING(Clone)/betting_button_icon_x2", Popups + "INGAME_POPUP_BETTING(Clone)/betting_button_on" },
		[TUTORIAL_PHASE_END_TRIGGER_TYPE.BUYOUT_USE_CLICK] = new[] { Popups + "INGAME_POPUP_ACQUIRING(Clone)/ingame_button_takeover" },
	};

	readonly Commands commands = new Commands(TextWriter.Null);
	readonly float start = Time.realtimeSinceStartup;

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 30f)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(2);
		}
	}

	// Every wait shares one budget of 120 seconds of the game's time (the test takes about 75), so a step that never
	// comes fails the test however slowly a busy machine runs the frames.
	bool Until(Func<bool> done)
	{
		for (; Time.realtimeSinceStartup - start < 120; Run(0.2f))
			if (done())
				return true;
		return false;
	}

	static string Label(string path) => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.gameObject.activeInHierarchy && util.GetGameObjectFullPath(l.gameObject) == "/" + path)?.text;

	[Fact]
	public void ANewGuestPlaysTheTutorialMatchOnTheClientAndTheServerKeepsItDone()
	{
		string dir = Path.Combine(Path.GetTempPath(), "tutorial-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
		// The test runs the game's clock faster than the stand-in's pings (every 15 real seconds): as in the
		// editor, the client does not wait for them.
		Application.platform = RuntimePlatform.WindowsEditor;
		try
		{
			using (Server.Start(Path.Combine(dir, "state.json")))
			{
				Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, 7301);
				Host.RegisterScenes();
				PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
				PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
				Host.Boot();
				// No nickname typed: the popup refuses it.
				Assert.True(Until(() => Label(Nickname + "nickname/insert_nick/Input/label") != null));
				commands.Run("click " + Nickname + "btn_ok");
				Assert.True(Until(() => Label("GUIManagerContainer/UIRoot/PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage") == "s1947"));
				commands.Run("type " + Nickname + "nickname/insert_nick/Input Learner");
				// The popup asks again before it sends the name.
				Assert.True(Until(() => GameGlobal.Instance().isIngameTutorial || commands.Run("click " + Nickname + "btn_ok") > 0));
				Account account = Server.State.Accounts.Values.Single(a => a.Nickname == "Learner");
				Assert.Equal(0, account.Tutorial[0]);
				// Each step that waits for a touch gets it, until the result.
				Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<popup_result_story>().Length > 0 || Touch()));
				// The enemy went bankrupt; the player holds the two blocks taken and the one bought out.
				Assert.Equal("3", Label(Ingame + "AnchorBottom/HUD_01/own_building/label"));
				Assert.Equal("0", Label(Ingame + "AnchorTop/HUD_03/own_building/label"));
				commands.Run("click " + Popups + "INGAME_RESULT_STORY_WIN");
				Assert.True(Until(() => account.Tutorial[0] == 1 && GameGlobal.Instance().currentSceneMsg is LobbySceneMessage));
				// The reward that the result promised (the tutorial row's 1,000 gold) comes once, by mail, into the client's mailbox.
				REWARD_ITEM_INFO reward = DataManager.instance.GetTutorial("tutorial_ingame").rewardItemInfo;
				USER_MAIL_INFO mail = account.Mails.Single();
				Assert.Equal((reward.reward_ItemType, reward.reward_iteminfo_value), (mail.itemType, mail.itemValue));
				NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
				Assert.True(Until(() => GameGlobal.Instance().Inventory.GetMailCount() == 1));
				NetworkManager.Instance.Disconnect_All();
			}
		}
		finally
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
		}
	}

	// Touches what the tutorial's current step waits for; false, as the step is not the result.
	bool Touch()
	{
		TutorialManager tutorial = UnityEngine.Object.FindObjectsOfType<TutorialManager>().FirstOrDefault();
		TutorialPhase phase = tutorial?.CurTutorialPhase;
		if (phase != null && phase._endTriggerList.Count > 0 && Touches.TryGetValue(phase._endTriggerList[0].type, out string[] paths))
			foreach (string path in paths)
			{
				commands.Run("click " + path);
				Run(0.5f);
			}
		return false;
	}
}
