using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 36, 37, 39, 40 and 41 through the game's own requests and receivers, from a lobby the start's scene
// builders boot into on the server stand-in (in-process): the platform's image notices, the month stamp, the
// free joy charge, the daily reward, an inventory extension paid from the wallet and a nickname change with
// the account's ticket; the lobby's startup queue's newbie stamp; mailed random and selection boxes; the guide
// mission's completion alert, a gift-point draw and the option popup's voices (jobs 24, 19 and 40).
[Collection("Engine")]
public class RewardsProfileTests : IClassFixture<RewardsProfileTests.Lobby>
{
	readonly Account account;

	public RewardsProfileTests(Lobby lobby) { account = lobby.Account; }

	/// <summary>
	/// One boot into the lobby for the class: each test spends what no other test reads.
	/// </summary>
	public class Lobby : IDisposable
	{
		const long Seq = 7301;
		readonly string dir = Path.Combine(Path.GetTempPath(), "misc-test-" + Guid.NewGuid().ToString("N"));
		readonly Server server;
		public readonly Account Account;

		public Lobby()
		{
			Directory.CreateDirectory(dir);
			Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
			Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
			server = Server.Start(Path.Combine(dir, "state.json"));
			Account account = Account = new Account { Seq = Seq, Nickname = "Rewarded" };
			account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
			account.EquippedCharacter = 1;
			account.Wallet.cash_value = 100;
			account.Wallet.joy_value = 1000;
			account.Wallet.social_value = 100;
			account.Others.Add(new USER_ITEM_OTHER { seq = 2, itemtype = (int)Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME, iteminfo_ID = 1, value = 1 });
			account.Tutorial[0] = 1;
			account.Stamps = new USER_MONTH_STAMP_INFO { isNewbe = true, newbeStampIndex = 1, newbeStampLimittime = Server.Now() + 86400 };
			Server.State.Accounts[Seq] = account;
			Server.State.ImageNotices.Add(new ImageNotice { idx = 7, isTop = 1, url = "http://127.0.0.1:8000/notice/7" });
			Server.State.ImageNotices.Add(new ImageNotice { idx = 8, url = "http://127.0.0.1:8000/notice/8" });
			Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, (int)Seq);
			Host.RegisterScenes();
			PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
			PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
			// A lobby an earlier test booted is left by the game's own logout, which signs in again as this key.
			if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_LOBBY)
				DradevoController.instance.Logout();
			else
				Host.Boot();
			// Logged in as this account (an earlier test's lobby may still be the current scene).
			Assert.True(TickUntil(() => GameGlobal.Instance().OwnerInfo.accountSeq == Seq && GameGlobal.Instance().currentSceneMsg is LobbySceneMessage
				&& GameGlobal.Instance()._lobbyPacketReceiveFinished), "scene " + GameGlobal.Instance().GetCurrentScene() + ", account " + GameGlobal.Instance().OwnerInfo.accountSeq);
		}

		public void Dispose()
		{
			NetworkManager.Instance.Disconnect_All();
			server.Dispose();
		}
	}

	// A frame runs the real time since the last (as the start's loop does): the game counts the server's time on by it.
	static readonly Stopwatch frame = Stopwatch.StartNew();

	static bool TickUntil(Func<bool> done, double seconds = 30)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
		{
			Engine.Tick((float)frame.Elapsed.TotalSeconds);
			frame.Restart();
			Thread.Sleep(5);
		}
		return done();
	}

	// Until the game's clock has reached the server's time now (it counts on from the server's time at login).
	static bool CatchUp()
	{
		long now = Server.Now();
		return TickUntil(() => TimeManager.GetCurrntUTCTime() >= now);
	}

	static void Settle() => TickUntil(() => false, 1);

	[Fact]
	public void ThePlatformsImageNoticesReachTheLobby()
	{
		Assert.True(TickUntil(() => DradevoController.instance.GetImageNoticeCount() == 2));
		Assert.Equal(8, DradevoController.instance.GetImageNoticeIdx(1));
		Assert.Equal("http://127.0.0.1:8000/notice/7", DradevoController.instance.GetImageNoticeTargetURL(0));
	}

	[Fact]
	public void TodaysStampIsTakenOnceWithTheTablesRewardMailed()
	{
		NetworkProcess.Instance().Send_CG_USE_MONTH_STAMP();
		Assert.True(TickUntil(() => GameGlobal.Instance().monthStampInfo.stampCount == 1));
		Assert.False(TimeManager.IsDayPassed(GameGlobal.Instance().monthStampInfo.stampTime));
		USER_MAIL_INFO mail = Assert.Single(account.Mails, m => m.itemValue == 50000);
		Assert.Equal((int)Define.ITEM_TYPE.ITEM_TYPE_JOY, mail.itemType);

		NetworkProcess.Instance().Send_CG_USE_MONTH_STAMP();
		Settle();
		Assert.Equal(1, GameGlobal.Instance().monthStampInfo.stampCount);
		Assert.Single(account.Mails, m => m.itemValue == 50000);
	}

	[Fact]
	public void TheStartupsNewbieStampTakesTodaysRewardOnce()
	{
		// The lobby's startup queue (a phone build starts it after the terms' agreement) opens the newbie stamp first.
		var lobby = (LobbySceneMessage)GameGlobal.Instance().currentSceneMsg;
		lobby.CheckPopups();
		Assert.True(TickUntil(() => PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.NEWBIE_STAMP) is POPUP_lobby_popup_newbie_stamp));
		UICamera.Click(GameObject.Find("GUIManagerContainer/UIRoot/PivotPopup/Popup1/LOBBY_POPUP_NEWBIE_STAMP/Check"));
		Assert.True(TickUntil(() => GameGlobal.Instance().monthStampInfo.newbeStampCount == 1));
		Assert.Contains(account.Mails, m => m.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD && m.itemValue == 1000);
		lobby.StopCoroutine("ShowPopups");

		NetworkProcess.Instance().Send_CG_USE_NEWBE_STAMP();
		Settle();
		Assert.Equal(1, account.Stamps.newbeStampCount);
	}

	[Fact]
	public void AFreeChargeAddsJoyAndWaitsAPeriodForTheNext()
	{
		Assert.Equal(1, GameGlobal.Instance().GetFreeChargeCount());
		NetworkProcess.Instance().Send_CG_FREE_CHARGE();
		Assert.True(TickUntil(() => GameGlobal.Instance().WalletInfo.joy_value == 301000) && CatchUp());
		Assert.Equal(0, GameGlobal.Instance().GetFreeChargeCount());
		Assert.InRange(GameGlobal.Instance().GetFreeChargeRemainTime(), 3500, 3600);

		NetworkProcess.Instance().Send_CG_FREE_CHARGE();
		Settle();
		Assert.Equal(301000, GameGlobal.Instance().WalletInfo.joy_value);
	}

	[Fact]
	public void TheDailyRewardPaysItsRowAndVipExpThenCountsDown()
	{
		long cash = GameGlobal.Instance().WalletInfo.cash_value;
		// Grade 3 (5,000 VIP exp) takes its own dailyreward row; the grade (and its grade-up popup) is put back for the other tests.
		account.VipExp = 5000;
		NetworkProcess.Instance().Send_CG_USE_DAILY_REWARD();
		Assert.True(TickUntil(() => GameGlobal.Instance().privileageInfo.vip_exp == 5300) && CatchUp());
		Assert.Equal(cash + 15, GameGlobal.Instance().WalletInfo.cash_value);
		Assert.InRange(GameGlobal.Instance().userChargeInfo.limitchargetime_daily - TimeManager.GetCurrntUTCTime(), 14300, 14400);

		NetworkProcess.Instance().Send_CG_USE_DAILY_REWARD();
		Settle();
		Assert.Equal(cash + 15, GameGlobal.Instance().WalletInfo.cash_value);
		account.VipExp = 0;
		GameGlobal.Instance().curUserVipInfo = DataManager.instance.ExpToVipInfo(0);
		GUIManager.Instance.ClearAllPopup();
	}

	[Fact]
	public void AnInventoryExtensionIsPaidFromTheWalletAndRefusedWithoutTheCash()
	{
		Assert.Equal(50, GameGlobal.Instance().InventoryCount.max_character);
		long cash = GameGlobal.Instance().WalletInfo.cash_value;
		NetworkProcess.Instance().Send_CG_BUY_CHARACTER_INVENTORY(Character.GetNextLevelInventoryCount());
		Assert.True(TickUntil(() => GameGlobal.Instance().InventoryCount.max_character == 60));
		Assert.Equal(cash - 50, GameGlobal.Instance().WalletInfo.cash_value);

		// The next size costs 100: the popup's own wallet check refuses it, and so does the server.
		Assert.False(util.CheckWallet(Character._buyInvenPriceType, Character._buyInvenPrice));
		NetworkProcess.Instance().Send_CG_BUY_CHARACTER_INVENTORY(Character.GetNextLevelInventoryCount());
		Settle();
		Assert.Equal(60, GameGlobal.Instance().InventoryCount.max_character);
		Assert.Equal(cash - 50, account.Wallet.cash_value);
	}

	[Fact]
	public void ANicknameTicketRenamesTheAccountOnce()
	{
		Assert.NotEqual("", StringManager.Instance().FilterNickName("mrcheater"));
		NetworkProcess.Instance().Send_CG_BUY_ITEM_CHANGE_NICKNAME(-1, 2, "Bobby");
		Assert.True(TickUntil(() => Utility.ByteToString(GameGlobal.Instance().OwnerInfo.nickName) == "Bobby"));
		Assert.Equal(0, GameGlobal.Instance().Inventory.GetOtherItemCount(Define.ITEM_TYPE.ITEM_TYPE_CHANGE_NICKNAME));

		NetworkProcess.Instance().Send_CG_BUY_ITEM_CHANGE_NICKNAME(-1, 2, "Carol");
		Settle();
		Assert.Equal("Bobby", account.Nickname);
	}

	[Fact]
	public void MailedBoxesDrawFromTheirTableOrGiveTheChosenRows()
	{
		Social.AddMail(account, "", "", 0, (int)Define.ITEM_TYPE.ITEM_TYPE_RANDOM_BOX, 1, 2);
		Social.AddMail(account, "", "", 0, (int)Define.ITEM_TYPE.ITEM_TYPE_SELECT_BOX, 1, 1);
		USER_MAIL_INFO random = account.Mails[^2], select = account.Mails[^1];
		NetworkProcess.Instance().Send_CG_USER_MAIL_LIST();
		Assert.True(TickUntil(() => GameGlobal.Instance().Inventory.GetMail(select.seq) != null));
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.MAIL });
		int mails = account.Mails.Count;

		// Two boxes of three prob indexes each: six rewards mailed, the popup counting the boxes.
		NetworkProcess.Instance().Send_CG_RECIVE_MAIL(GameGlobal.Instance().Inventory.GetMail(random.seq));
		Assert.True(TickUntil(() => (PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.RANDOM_BOX) is POPUP_Base box ? util.GetComponent<UILabel>(box.gameObject, "Anchor/btn_ok/count/Label").text : null) == "1 [928977]/ 2[-]"));
		Assert.Equal(mails - 1 + 6, account.Mails.Count);

		NetworkProcess.Instance().Send_CG_RECIVE_MAIL_SELECTION(GameGlobal.Instance().Inventory.GetMail(select.seq), new[] { 1, 2, 0, 0, 0 });
		Assert.True(TickUntil(() => GameGlobal.Instance().Inventory.GetMail(select.seq) == null));
		Assert.Contains(account.Mails, m => m.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_GOLD && m.itemValue == 3000);
		Assert.Contains(account.Mails, m => m.itemType == (int)Define.ITEM_TYPE.ITEM_TYPE_CASH && m.itemValue == 30);
		GUIManager.Instance.ClearAllPopup();
	}

	static GameObject Popup(string path) => GameObject.Find("GUIManagerContainer/UIRoot/PivotPopup/" + path);

	[Fact]
	public void ACompletedGuideMissionShowsItsAlertWhichCloses()
	{
		// Opening the guide missions completes the first (data/Server/missions: 501, on MLT_GUIDE_MISSION).
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.GUIDE_MISSION });
		Assert.True(TickUntil(() => PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUIDE_MISSION_COMPLETE_ALERT) is POPUP_common_popup_guide_mission_complete_alert));
		Assert.Equal("mission_guide_open", Popup("Popup2/COMMON_POPUP_GUIDE_MISSION_COMPLETE_ALERT/mission_title").GetComponent<UILabel>().text);
		UICamera.Click(Popup("Popup2/COMMON_POPUP_GUIDE_MISSION_COMPLETE_ALERT/btn_ok"));
		Assert.True(TickUntil(() => PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUIDE_MISSION_COMPLETE_ALERT) == null));
		Assert.NotNull(PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.GUIDE_MISSION));
		GUIManager.Instance.ClearAllPopup();
	}

	[Fact]
	public void AGiftPointDrawRevealsTheRewardOfThePlayersVipGrade()
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.COMMUNITY_GIFTPOINT_REWARD });
		Settle();
		UICamera.Click(Popup("Popup1/COMMON_POPUP_GIFT_POINT_REWARD/btn_gacha"));
		Settle();
		UICamera.Click(Popup("Popup1/COMMON_POPUP_GIFT_POINT_REWARD/popup_draw/item3/gift2"));
		// The close button shows once the picked box and the other two are revealed from the grade's table.
		Assert.True(TickUntil(() => Popup("Popup1/COMMON_POPUP_GIFT_POINT_REWARD/popup_draw/btn_ok")?.activeInHierarchy == true));
		USER_MAIL_INFO mail = Assert.Single(account.Mails, m => Utility.ByteToString(m.message) == "giftmall");
		// The picked box holds the mailed reward's name (its unboxed picture is shown by the prefab's animation).
		Transform picked = Popup("Popup1/COMMON_POPUP_GIFT_POINT_REWARD/popup_draw/item3/gift2").transform;
		Assert.StartsWith("gift_", picked.Find("textureUnBox/gift_label/lblRewardItem").GetComponent<UILabel>().text);
		Assert.Equal(0, account.Wallet.social_value);
		GUIManager.Instance.ClearAllPopup();
	}

	[Fact]
	public void TheOptionsVoicesAreOneRadioGroup()
	{
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.OPTION });
		Settle();
		UICamera.Click(Popup("Popup1/COMMON_POPUP_OPTION/tab/detailoptionBtn"));
		Settle();
		UIToggle woman = Popup("Popup1/COMMON_POPUP_OPTION/detailoption/option_09/radio/woman").GetComponent<UIToggle>();
		UIToggle man = Popup("Popup1/COMMON_POPUP_OPTION/detailoption/option_09/radio/man").GetComponent<UIToggle>();
		Assert.True(woman.value);
		UICamera.Click(man.gameObject);
		Assert.True(TickUntil(() => account.Sex == 1));
		Assert.True(man.value);
		Assert.False(woman.value);
		GUIManager.Instance.ClearAllPopup();
	}

	[Fact]
	public void TheSkillCardEnchantsReelStopsOnTheAbilityWon()
	{
		var won = new USER_ITEM_SKILL { seq = 99, iteminfo_skill_ID = 10, enchantAbilityID = 2 };
		var info = new POPUP_complete_popup_skillcard_alert.EnchantInfo { user_item_skill = won, skillcard = SkillCard.Create(won), ablility_title = "Won", ablility_desc = "" };
		PopupManager.ShowPopupEx(new PopupInfo { popupType = PopupManager.POPUPTYPE.SKILLCARD_ENCHANT_COMPLETE, arg = info });
		// The reel cycles the card's abilities (SkillEnchantAbilityList 1: abilities 1 and 2) and its fourth label shows the one won.
		UILabel[] reel = null;
		Assert.True(TickUntil(() => (reel = PopupManager.GetPopupRoot(PopupManager.POPUPTYPE.SKILLCARD_ENCHANT_COMPLETE)?.transform.Find("ability_acquire/slotmachien/rill").GetComponentsInChildren<UILabel>(true))?.Length > 3));
		Assert.Equal(new[] { "enchant_ability_1", "enchant_ability_2", "enchant_ability_1", "Won" }, reel.Take(4).Select(l => l.text));
		GUIManager.Instance.ClearAllPopup();
	}
}
