using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Missions, mail, friends, rankings and chat through the game's own managers, in the lobby that the
// start boots into on the server stand-in: alice plays; bob has asked to be her friend.
public class SocialLobby : IDisposable
{
	/// <summary>
	/// Bob's account key; he is seeded as the sender of alice's friend request and as the richer
	/// player (joy 5000).
	/// </summary>
	public const long Bob = 7102;
	/// <summary>
	/// Alice's account (9, the hall of fame's first winner): the guest key, or the one the platform stand-in still has signed in when an
	/// earlier test ran the game in this process (a restart keeps the signed-in user).
	/// </summary>
	public readonly long Alice = DradevoUser.Instance.LocalUser?.userKey ?? 9;
	readonly Server server;

	public SocialLobby()
	{
		// A Guid in "N" format gives each fixture its own temp folder, so its state.json starts
		// empty rather than holding a previous run's accounts.
		string root = Host.RepositoryRoot(), dir = Path.Combine(Path.GetTempPath(), "social-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// Both table folders are set before Server.Start, which comes next.
		Tables.DataDir = Path.Combine(root, "Resources", "Data");
		Tables.SourceDir = Path.Combine(root, "data");
		// After Start, the static Server.State is the live server data that the seeding below and
		// the tests read and write directly.
		server = Server.Start(Path.Combine(dir, "state.json"));
		// Alice gets joy 1000 and bob 5000; the asset-ranking test relies on bob being first.
		foreach (var (seq, name, joy) in new[] { (Alice, "alice", 1000L), (Bob, "bob", 5000L) })
		{
			var account = new Account { Seq = seq, Nickname = name };
			// The character's seq reuses the account key, and EquippedCharacter points at that
			// same seq.
			account.Characters.Add(new USER_ITEM_CHARACTER { seq = seq, iteminfo_char_ID = 1, grade = 1 });
			account.EquippedCharacter = seq;
			account.Wallet.joy_value = joy;
			// Assigning by key replaces any account already stored under it.
			Server.State.Accounts[seq] = account;
		}
		// The request is stored on alice's account as bob's key; AcceptingARequestMakesBothFriends
		// expects exactly this one entry.
		Server.State.Accounts[Alice].FriendRequests.Add(Bob);
		// A deck of nine skill cards, which a match asks for.
		for (int i = 0; i < 9; i++)
		{
			// Cards get seq 10 to 18 and ids 1 + i % 8, so ids run 1..8 and the ninth (i = 8)
			// repeats id 1; each equipped slot i holds the seq of card i.
			Server.State.Accounts[Alice].SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + i, iteminfo_skill_ID = 1 + i % 8, grade = 1 });
			Server.State.Accounts[Alice].EquippedSkills[i] = 10 + i;
		}

		// The host gets the game's Resources folder, the temp folder and alice's key as an int.
		Host.Configure(Path.Combine(root, "Resources"), dir, (int)Alice);
		Host.RegisterScenes();
		// The prefs are written before the boot or reload below, so the start reads these values.
		PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
		PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
		// A game already run in this process restarts the game's own way (as a language change does).
		if (GameGlobal.Instance().currentSceneMsg == null)
			Host.Boot();
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene("scene_clear");
		// All three parts must hold: the lobby scene, its packets finished, and alice's key as the
		// signed-in account, not a previous user's. The wait is capped at 40 s.
		Tick(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance()._lobbyPacketReceiveFinished
			&& GameGlobal.Instance()._account_Seq == Alice, 40);
		// A condition that never holds makes Tick a plain two-second wait, which lets lobby-entry
		// traffic settle; the false it returns is ignored.
		Tick(() => false, 2);
	}

	/// <summary>
	/// Runs the player loop until the condition holds (or the seconds pass).
	/// </summary>
	public bool Tick(Func<bool> until, double seconds = 20)
	{
		// Measures wall time, not game time, so the limit holds however fast frames run.
		var clock = Stopwatch.StartNew();
		while (!until() && clock.Elapsed.TotalSeconds < seconds)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
		// The condition is checked once more after the loop, so a condition that becomes true
		// right at the deadline still reports success.
		return until();
	}

	public void Dispose()
	{
		// The client's connections are closed before the server they point at is disposed.
		NetworkManager.Instance.Disconnect_All();
		server.Dispose();
	}
}

/// <summary>
/// Classes in the "Engine" collection run one after another, because they share the static engine,
/// GameGlobal and Server.State.
/// </summary>
[Collection("Engine")]
public class SocialTests : IClassFixture<SocialLobby>
{
	readonly SocialLobby lobby;

	public SocialTests(SocialLobby lobby) { this.lobby = lobby; }

	[Fact]
	public void AnEarnedMissionRewardGoesByMailIntoTheWallet()
	{
		MissionManager missions = GameGlobal.Instance()._missionManager;
		var inventory = GameGlobal.Instance().Inventory;
		// The daily missions arrive after the lobby opens, so the test waits until all three are
		// listed.
		Assert.True(lobby.Tick(() => missions.GetMissionList(Define.MISSION_CATEGORY.MC_DAILY).Count == 3));
		// Picks the daily mission whose completion event is showing the mailbox.
		MissionInfo mailbox = missions.GetMissionList(Define.MISSION_CATEGORY.MC_DAILY).Find(m => m.complete.key == Define.MISSION_LOG_TYPE.MLT_SHOW_MAILBOX);

		// Not earned yet: the server refuses, and no mail comes.
		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(mailbox.key);
		// A refusal produces nothing to poll for, so the test waits a fixed second before checking
		// that no mail came.
		lobby.Tick(() => false, 1);
		Assert.Equal(0, inventory.GetMailCount());

		// Reports the mailbox-shown event, which completes the mission; CanReceive becomes true
		// once the server answers.
		missions.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_SHOW_MAILBOX);
		Assert.True(lobby.Tick(() => mailbox.CanReceive()));
		NetworkProcess.Instance().Send_CG_REWARD_USER_MISSION(mailbox.key);
		// The reward arrives as a mail, not straight into the wallet.
		Assert.True(lobby.Tick(() => inventory.GetMailCount() == 1));
		USER_MAIL_INFO mail = inventory.GetMailAtIndex(0);
		Assert.Equal(mailbox.reward.reward_iteminfo_value, mail.itemValue);

		// Joy is read before the mail is received, so the expected balance is this value plus the
		// mail's itemValue.
		long joy = GameGlobal.Instance().WalletInfo.joy_value;
		NetworkProcess.Instance().Send_CG_RECIVE_MAIL(mail);
		Assert.True(lobby.Tick(() => inventory.GetMailCount() == 0));
		Assert.Equal(joy + mail.itemValue, GameGlobal.Instance().WalletInfo.joy_value);
		// rval is set once the reward has been taken.
		Assert.True(mailbox.rval);
	}

	[Fact]
	public void ReceivingAllMailsAddsEachItemOnceAndShowsWhatCame()
	{
		Account alice = Server.State.Accounts[lobby.Alice];
		// Mails are added directly on the server: five dice dust of id 1, then 300 gold.
		Social.AddMail(alice, "", "", 0, (int)Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, 1, 5);
		Social.AddMail(alice, "", "", 0, (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD, 0, 300);
		var inventory = GameGlobal.Instance().Inventory;
		long gold = GameGlobal.Instance().WalletInfo.gold_value;
		// The client only learns of mails added server-side when it asks for the list again.
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		Assert.True(lobby.Tick(() => inventory.GetMailCount() == 2));

		GameObject mailbox = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MAIL });
		UICamera.Click(mailbox.transform.Find("Anchor/btn_all").gameObject);
		// The all-receive result popup shows each item as a name key followed by its count; the
		// dust row reads "dust_name_1 x5".
		Assert.True(lobby.Tick(() => GameObject.Find("COMMON_POPUP_MAILBOX_ALLCHECKBOX")?.GetComponentsInChildren<UILabel>().Any(l => l.text == "dust_name_1 x5") == true));
		Assert.Equal(5, inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_DICE_DUST, 1));
		Assert.Equal(gold + 300, GameGlobal.Instance().WalletInfo.gold_value);
		Assert.Equal(0, inventory.GetMailCount());
		// The result popup is closed first, then the mailbox it opened over.
		PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MAIL_ALL_RESULT }, GameObject.Find("COMMON_POPUP_MAILBOX_ALLCHECKBOX"));
		PopupManager.ClosePopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MAIL }, mailbox);
	}

	[Fact]
	public void AMissionPassBoughtWithDiamondsStartsItsMissions()
	{
		MissionManager missions = GameGlobal.Instance()._missionManager;
		// The pass can only be bought once the mission data has loaded, so the test waits for
		// that.
		Assert.True(lobby.Tick(() => missions.CanBuyPurchaseMission()));
		// Single() throws unless the shop holds exactly one package, which is taken as the pass.
		int pass = DataManager.instance._shopPackageInfoMap.Values.Single().productID;
		Assert.False(missions.IsProgressingPurchaseMission());

		// Cash is set on the server to 500, so the expected balance after buying is 500 minus the
		// package's sell_value.
		Server.State.Accounts[lobby.Alice].Wallet.cash_value = 500;
		NetworkProcess.Instance().Send_CG_BUY_ITEM_PACKAGE(pass);
		Assert.True(lobby.Tick(() => missions.IsProgressingPurchaseMission()));
		Assert.Equal(500 - DataManager.instance._shopPackageInfoMap[pass].sell_value, GameGlobal.Instance().WalletInfo.cash_value);
		// The bought pass's mission list, keyed by privileageInfo.purchase_mission, holds exactly
		// one mission.
		Assert.Single(missions.GetPurchaseMissionList(GameGlobal.Instance().privileageInfo.purchase_mission));
	}

	[Fact]
	public void APassMissionCountsNothingBeforeThePassIsBought()
	{
		Account alice = Server.State.Accounts[lobby.Alice];
		// The pass value is saved so the finally block can restore it; 0 below means no pass.
		int bought = alice.PurchaseMission;
		alice.PurchaseMission = 0;
		// Removing both missions lets the server create them fresh, so a count of 1 on 201 comes
		// only from this event.
		alice.Missions.RemoveAll(m => m.mission_seq == 201 || m.mission_seq == 1101);
		try
		{
			// A mission list seen counts the daily check (201), not the pass's own check (1101).
			GameGlobal.Instance()._missionManager.Send_CG_NOTICE_USER_MISSION(Define.MISSION_LOG_TYPE.MLT_SHOW_MT_MISSION_LIST);
			Assert.True(lobby.Tick(() => alice.Missions.Any(m => m.mission_seq == 201 && m.cval == 1)));
			Assert.DoesNotContain(alice.Missions, m => m.mission_seq == 1101);
		}
		finally
		{
			// Later tests expect the pass value that was in place before this test.
			alice.PurchaseMission = bought;
		}
	}

	[Fact]
	public void AcceptingARequestMakesBothFriends()
	{
		// Stays null until the callback runs, which tells "no answer yet" apart from a failed
		// answer.
		bool? loaded = null;
		FriendManager.instance.SendGetFriendRequestList(ok => loaded = ok, false);
		Assert.True(lobby.Tick(() => loaded != null) && loaded.Value);
		Assert.Equal("bob", Assert.Single(FriendManager.instance._lstRequestedFriend).nickname);

		bool accepted = false;
		// The callback's argument is ignored; the call only needs to return.
		WebNetworkMgr.instance.SendAcceptFriend(pw => accepted = true, SocialLobby.Bob);
		Assert.True(lobby.Tick(() => accepted));
		Assert.Empty(FriendManager.instance._lstRequestedFriend);
		Assert.Equal(SocialLobby.Bob, Assert.Single(FriendManager.instance._lstFriend).userkey);
		// The server also records alice as bob's friend, so the friendship holds on both sides.
		Assert.Contains(lobby.Alice, Server.State.Accounts[SocialLobby.Bob].Friends);
	}

	[Fact]
	public void AProfileOpenedOverTheCommunityShowsThatPlayer()
	{
		// The profile is opened over a community popup in its ADMIN state.
		GameObject community = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY,
			arg = new POPUP_common_popup_community.ARG { _State = POPUP_common_popup_community.STATE.ADMIN } });
		// The profile popup's arg is the key of the player to show.
		GameObject profile = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.USER_INFO, arg = SocialLobby.Bob });
		UILabel name = profile.transform.Find("title/label_name").GetComponent<UILabel>();
		// The name label fills in only after the profile data comes back.
		Assert.True(lobby.Tick(() => name.text == "bob"));
		UICamera.Click(profile.transform.Find("btn_close").gameObject);
		UICamera.Click(community.transform.Find("btn_close").gameObject);
		// A one-second wait lets both close clicks finish before the next test.
		lobby.Tick(() => false, 1);
	}

	[Fact]
	public void AWinnerOfTwoCupsIsNamedOnBothHallOfFameRows()
	{
		// A third row (id 3) with alice as winner; with her first win, "alice" should appear on
		// exactly two rows.
		HALL_OF_FAME_DATA cup = new HALL_OF_FAME_DATA { id = 3, tournamentName = "hof_cup_autumn", winnerSeq = lobby.Alice };
		DataManager.instance._hallofFameList.Add(cup);
		try
		{
			GameObject fame = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.HALL_OF_FAME });
			Assert.True(lobby.Tick(() => fame.GetComponentsInChildren<UILabel>().Count(l => l.name == "lb_id" && l.text == "alice") == 2));
			UICamera.Click(fame.transform.Find("Panel/btn_close").gameObject);
			// Unity's == null is true once the popup object is destroyed, which ends the wait
			// early; it is capped at 5 s.
			lobby.Tick(() => fame == null, 5);
		}
		finally
		{
			// The row is removed even if an assertion failed, so other hall-of-fame tests see the
			// table as it was.
			DataManager.instance._hallofFameList.Remove(cup);
		}
	}

	[Fact]
	public void WatchingARoomThatPlayedNoMatchEndsWithTheRoomGone()
	{
		ObserverHelper.JoinForObserver(ObserverHelper.TYPE.SIEGE, 1, 1790000000, 999);
		// The toast's label holds the message key that the client shows when the room is gone.
		Assert.True(lobby.Tick(() => GameObject.Find("PivotToast/COMMON_POPUP_RESIZE_TOAST/pivot/common/lblMessage")?.GetComponent<UILabel>().text == "ERROR_OBSERVER_ROOM_IS_BREAK"));
		// Observer mode must be off again after the failed join.
		Assert.False(GameGlobal.Instance().isObserverMode);
	}

	[Fact]
	public void TheAssetRankingPutsTheRicherPlayerFirst()
	{
		bool? listed = null, mine = null;
		FriendManager.instance.SendGetRankAssetList(ok => listed = ok);
		FriendManager.instance.SendGetMyRankAssetInfo(ok => mine = ok);
		// Both requests are sent before the wait, and both answers must arrive.
		Assert.True(lobby.Tick(() => listed != null && mine != null));
		// With joys seeded at 5000 and 1000, bob ranks first and alice second.
		Assert.Equal(new[] { "bob", "alice" }, FriendManager.instance._RankInfoAsset.lstUserInfo.Select(u => u.nickname).ToArray());
		Assert.Equal(2, FriendManager.instance._RankInfoAsset.curWeekMyInfo.rank);
	}

	[Fact]
	public void ASeasonOpenedAfterAPromotionShowsThePromotionText()
	{
		// Last season gold, now diamond: a smaller grade value is a better tier. A new season's
		// name opens the season popup from the lobby's ranking button.
		Account alice = Server.State.Accounts[lobby.Alice];
		// The client's record object is saved so the finally block can put it back.
		USER_GAME_RECORD record = GameGlobal.Instance().gameRecordInfo;
		int grade = alice.LadderGrade, rewardGrade = alice.Record.ladder_reward_grade;
		// The pref that holds the season name already shown is saved, so the test can restore it
		// after the popup updates it.
		string shown = PlayerPrefs.GetString(PlayerPrefsKey.SEASON_OPEN_SHOW_WEEK_RANK_NAME, string.Empty);
		alice.Record.ladder_reward_grade = (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_GOLD;
		alice.LadderGrade = (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_DIAMOND;
		// Writes the UTF-8 bytes at the start of the fixed name buffer and leaves the rest of the
		// buffer unchanged.
		System.Text.Encoding.UTF8.GetBytes("season_2").CopyTo(alice.Record.weekRankName, 0);
		try
		{
			UICamera.Click(GameObject.Find("LOBBY_UI_ROOT/AnchorBottomRight/bottom_menu/btn_ranking"));
			Assert.True(lobby.Tick(() => GameObject.Find("COMMON_POPUP_GENIUS_OPEN") != null));
			GameObject popup = GameObject.Find("COMMON_POPUP_GENIUS_OPEN");
			// The label text is the text key, alice's name and the grade key, joined by commas.
			Assert.Equal("Group_Ranking_Set_2,alice,group_grade_3", popup.transform.Find("desc/lb_desc").GetComponent<UILabel>().text);
			// The popup's own PopupInfo is passed, so the close matches how it was opened.
			PopupManager.ClosePopupEx(popup.GetComponent<POPUP_common_popup_genius_open>()._PopupInfo, popup);
			lobby.Tick(() => false, 1);
		}
		finally
		{
			alice.Record.ladder_reward_grade = rewardGrade;
			// Both the record's grade and the account's grade go back to the saved value.
			alice.Record.ladder_grade = alice.LadderGrade = grade;
			// A new buffer of 51 zero bytes clears the season name.
			alice.Record.weekRankName = new byte[51];
			GameGlobal.Instance().gameRecordInfo = record;
			PlayerPrefs.SetString(PlayerPrefsKey.SEASON_OPEN_SHOW_WEEK_RANK_NAME, shown);
		}
	}

	[Fact]
	public void AChatLineComesBackToTheSenderWithTheFilteredWordMasked()
	{
		// Includes inactive children (true) and picks the list under the "outgame" parent.
		UITextListEx lines = GUIManager.Instance.GetChat().GetComponentsInChildren<UITextListEx>(true).First(l => l.transform.parent.name == "outgame");
		// The line for entering chat shows the chat is joined before anything is sent.
		Assert.True(lobby.Tick(() => lines.GetAllText().Contains("s_entering_chat2")));

		ChatManager.Instance.SendChat("mrcheater says hi");
		// The seven letters of "cheater" become seven '#', and "mr" is kept.
		Assert.True(lobby.Tick(() => lines.GetAllText().Contains("alice[-]: mr####### says hi")));
	}
}

// Watching from the start: alice's practice match, left once begun, replayed from the hall of fame's row of
// the final she won; played to its end at the pace it was recorded, the replay earns the final's reward.
[Collection("Engine")]
public class SpectatingTests : IClassFixture<SocialLobby>
{
	/// <summary>
	/// Path prefix of the match-settings popup steps that the clicks go through.
	/// </summary>
	const string Settings = "GUIManagerContainer/UIRoot/PivotPopup/Popup1/COMMON_POPUP_SETTING/Anchor/";
	readonly SocialLobby lobby;
	/// <summary>
	/// Command output goes to TextWriter.Null and is discarded.
	/// </summary>
	readonly Commands commands = new Commands(TextWriter.Null);

	public SpectatingTests(SocialLobby lobby) { this.lobby = lobby; }

	[Fact]
	public void TheHallOfFameReplaysTheWinnersMatchFromItsStart()
	{
		// Five clicks in order: game start, a channel, a map, single play, and the AI start; each
		// is followed by two seconds of frames.
		foreach (string path in new[] { "GUIManagerContainer/UIRoot/PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", "GUIManagerContainer/UIRoot/PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02",
			Settings + "step0/step0_map/grid/pivot_left/btn", Settings + "step1/step1_free/pivot_left/btn_single", Settings + "step2/step2_ai/step2/btn_start" })
		{
			commands.Run("click " + path);
			lobby.Tick(() => false, 2);
		}
		// The in-game UI root appears once the match scene is up; the wait is capped at 30 s.
		Assert.True(lobby.Tick(() => GameObject.Find("INGAME_UI_ROOT(Clone)") != null, 30));
		lobby.Tick(() => false, 5);
		// Leaves the match after five seconds of play.
		GameObject.Find("MainMessage").GetComponent<ingame_main>().OnExit();
		// ClickResult always returns true, so the wait ends on the lobby scene while it clicks any
		// result popup each frame.
		Assert.True(lobby.Tick(() => ClickResult() && GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 60));

		GameObject fame = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.HALL_OF_FAME });
		UILabel winner = null;
		// The assignment inside the condition keeps the label that matched, for the click below.
		Assert.True(lobby.Tick(() => (winner = fame.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "lb_id" && l.text == "alice")) != null));
		// The replay button is a sibling of the winner's name label on the same row.
		UICamera.Click(winner.transform.parent.Find("btn_replay").gameObject);
		Assert.True(lobby.Tick(() => GameGlobal.Instance().isObserverMode && MatchTests.Label("INGAME_UI_ROOT(Clone)/AnchorBottom/HUD_01/bg_name/txt_name") == "alice", 60));
		// Success is the server account's HallOfFame holding 1; the result popup is clicked along
		// the way. The wait is capped at 90 s.
		Assert.True(lobby.Tick(() => ClickResult() && Server.State.Accounts[lobby.Alice].HallOfFame.Contains(1), 90));
		Assert.True(lobby.Tick(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage, 30));
	}

	// A touch on the match's result popup, when one is up.
	static bool ClickResult()
	{
		// Finds the result popup anywhere in the scene, if one is there.
		popup_result result = UnityEngine.Object.FindObjectOfType<popup_result>();
		if (result != null)
			UICamera.Click(result.gameObject);
		// Always returns true, so it can be joined with && in a Tick condition without affecting
		// the result.
		return true;
	}
}

// The recommender and last week's ranks, for alice in the lobby: her community popup's recommender panel
// counts the accounts that named her, and last week's rankers are the standings kept when the week ended.
[Collection("Engine")]
public class RecommenderTests : IClassFixture<SocialLobby>
{
	readonly SocialLobby lobby;

	public RecommenderTests(SocialLobby lobby) { this.lobby = lobby; }

	/// <summary>
	/// Throws if the path is missing or has no UILabel.
	/// </summary>
	static string Label(GameObject popup, string path) => popup.transform.Find(path).GetComponent<UILabel>().text;

	[Fact]
	public void AnAccountThatNamedAliceCountsTowardHerRecommendRewardWhichIsMailedOnce()
	{
		Account bob = Server.State.Accounts[SocialLobby.Bob];
		// Bob names alice as his recommender, and 1100 exp puts him at the first target.
		bob.Recommender = lobby.Alice;
		bob.Exp = 1100;
		GameObject community = PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY,
			arg = new POPUP_common_popup_community.ARG { _State = POPUP_common_popup_community.STATE.ADMIN } });
		// The recommender panel's counts come from user_recommend_info, which arrives after the
		// popup opens.
		Assert.True(lobby.Tick(() => community.GetComponent<POPUP_common_popup_community>().user_recommend_info != null));
		UICamera.Click(community.transform.Find("btn_recommender").gameObject);
		// recommend_reward_achieve: one account at level 5, three at level 10.
		Assert.Equal("1 / 1", Label(community, "menu/recommender/target_01/label"));
		Assert.Equal("0 / 3", Label(community, "menu/recommender/target_02/label"));

		// Claims the first target's reward through its button; the cover then shows the s2606
		// label.
		UICamera.Click(community.transform.Find("menu/recommender/target_01/btn").gameObject);
		Assert.True(lobby.Tick(() => Label(community, "menu/recommender/target_01/cover/Label") == "s2606"));
		// A second claim is sent directly, and the single 1000 mail below shows it adds no second
		// reward.
		NetworkProcess.Instance().Send_CG_REWARD_RECOMMEND_ACHIEVE(1);
		lobby.Tick(() => false, 1);
		Assert.Single(Server.State.Accounts[lobby.Alice].Mails, m => m.itemValue == 1000);
		UICamera.Click(community.transform.Find("btn_close").gameObject);
		lobby.Tick(() => false, 1);
	}

	[Fact]
	public void ARecommenderUnderTheTablesLevelIsRefusedAndOneAtItIsKeptWithItsReward()
	{
		Account alice = Server.State.Accounts[lobby.Alice], bob = Server.State.Accounts[SocialLobby.Bob];
		// At 0 exp bob is under the level the table requires, so the server refuses and
		// alice.Recommender stays 0.
		bob.Exp = 0;
		NetworkProcess.Instance().Send_CG_RECOMMEND_USER(SocialLobby.Bob);
		lobby.Tick(() => false, 1);
		Assert.Equal(0, alice.Recommender);

		// The mail count is read first, so the reward shows up as exactly one more mail.
		int mails = GameGlobal.Instance().Inventory.GetMailCount();
		bob.Exp = 1100;
		NetworkProcess.Instance().Send_CG_RECOMMEND_USER(SocialLobby.Bob);
		Assert.True(lobby.Tick(() => GameGlobal.Instance().Inventory.GetMailCount() == mails + 1));
		Assert.Equal(SocialLobby.Bob, alice.Recommender);
	}

	[Fact]
	public void InAutoPlayTheStandInPlaysThePlayersTurnsUntilItIsSwitchedOff()
	{
		const string Settings = "GUIManagerContainer/UIRoot/PivotPopup/Popup1/COMMON_POPUP_SETTING/Anchor/";
		var commands = new Commands(TextWriter.Null);
		foreach (string path in new[] { "GUIManagerContainer/UIRoot/PivotUIRoot/LOBBY_UI_ROOT/AnchorBottomRight/btn_game_start", "GUIManagerContainer/UIRoot/PivotUIRoot/CHANNEL_UI_ROOT_new/Anchor/chnnel_list/btn_02",
			Settings + "step0/step0_map/grid/pivot_left/btn", Settings + "step1/step1_free/pivot_left/btn_single", Settings + "step2/step2_ai/step2/btn_start" })
		{
			commands.Run("click " + path);
			lobby.Tick(() => false, 2);
		}
		ingame_main main = null;
		// Null-conditionals keep the condition false until the main object and its status exist;
		// the assignment keeps main for later.
		Assert.True(lobby.Tick(() => (main = GameObject.Find("MainMessage")?.GetComponent<ingame_main>())?.GameStatus?.RemainedCycle > 0, 30));
		int cycle = main.GameStatus.RemainedCycle;

		// No dice thrown here: the turns go on (well within the 20 s turn limit) only as the stand-in rolls.
		// Their pace is the game's clock (its moves, its turn limit) and the stand-in's (the wall's); a frame of 1/30 s
		// runs the game's faster or slower than the wall's as the machine is idle or busy: 18 s of both.
		main.OnAutoPlay(true);
		float on = Time.realtimeSinceStartup;
		var wall = Stopwatch.StartNew();
		// Ends when two cycles have passed, or when both clocks pass 18 s; 120 s is the outer cap.
		lobby.Tick(() => main.GameStatus.RemainedCycle <= cycle - 2 || Time.realtimeSinceStartup - on > 18 && wall.Elapsed.TotalSeconds > 18, 120);
		Assert.True(main.GameStatus.RemainedCycle <= cycle - 2);
		main.OnAutoPlay(false);
		// Switching off is confirmed when IsAutoPlay turns false.
		Assert.True(lobby.Tick(() => !main.IsAutoPlay));
		main.OnExit();
		// Clicks any result popup each frame until the lobby scene returns.
		Assert.True(lobby.Tick(() =>
		{
			popup_result result = UnityEngine.Object.FindObjectOfType<popup_result>();
			if (result != null)
				UICamera.Click(result.gameObject);
			return GameGlobal.Instance().currentSceneMsg is LobbySceneMessage;
		}, 60));
	}

	[Fact]
	public void TodaysMapIsTheTablesWithTheGradePlaysCountedForToday()
	{
		Account alice = Server.State.Accounts[lobby.Alice];
		// The day number is the server clock's seconds divided by 86400.
		alice.DayMapDay = Server.Now() / 86400;
		alice.DayMapPlays = 2;
		NetworkProcess.Instance().Send_CG_TODAY_MAP_INFO();
		// The client shows the two plays counted for today.
		Assert.True(lobby.Tick(() => GameGlobal.Instance()._dayMapPlayCount == 2));
		// Map index 1 and a maximum of 3 come from the tables.
		Assert.Equal(1, GameGlobal.Instance()._dayMapIndex);
		Assert.Equal(3, GameGlobal.Instance()._dayMapMissionMaxCount);

		// Plays counted for another day are none today.
		alice.DayMapDay--;
		// With the day set one back, the stored plays no longer count.
		NetworkProcess.Instance().Send_CG_TODAY_MAP_INFO();
		Assert.True(lobby.Tick(() => GameGlobal.Instance()._dayMapPlayCount == 0));
	}

	[Fact]
	public void LastWeeksRanksAreTheStateFilesUntilTheWeekEndsAndThenItsStandings()
	{
		// Each entry is a key and a value; alice's 9000 above bob's 10 orders the list as alice,
		// then bob.
		Server.State.LastWeekAsset = new System.Collections.Generic.List<long[]> { new[] { lobby.Alice, 9000L }, new[] { SocialLobby.Bob, 10L } };
		bool? done = null;
		FriendManager.instance.SendGetLastWeekRanker(ok => done = ok);
		Assert.True(lobby.Tick(() => done != null));
		Assert.Equal(new[] { "alice", "bob" }, FriendManager.instance._lstLastWeekRankerAsset.Select(u => u.nickname).ToArray());

		// A week on, the standings that the week ended with (bob's joy above alice's) are last week's
		// (a match that another test played moved alice's joy).
		Server.State.Accounts[lobby.Alice].Wallet.joy_value = 1000;
		// Moves the server clock a week ahead, so the current week ends and its standings become
		// last week's.
		Server.ClockOffset += 7 * 86400;
		try
		{
			bool? ranker = null, mine = null;
			FriendManager.instance.SendGetLastWeekRanker(ok => ranker = ok);
			FriendManager.instance.SendGetMyRankAssetInfo(ok => mine = ok);
			Assert.True(lobby.Tick(() => ranker != null && mine != null));
			Assert.Equal(new[] { "bob", "alice" }, FriendManager.instance._lstLastWeekRankerAsset.Select(u => u.nickname).ToArray());
			// Alice ranks second last week, with her rank point equal to the 1000 joy set before
			// the clock moved.
			Assert.Equal(2, FriendManager.instance._RankInfoAsset.lastWeekMyInfo.rank);
			Assert.Equal(1000, FriendManager.instance._RankInfoAsset.lastWeekMyInfo.rankpoint);
		}
		finally
		{
			// The offset is taken back so later tests see the normal clock.
			Server.ClockOffset -= 7 * 86400;
		}
	}
}
