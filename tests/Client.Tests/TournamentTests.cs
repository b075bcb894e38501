using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The tournament and the interleague as the start joins them: a returning player boots into the lobby
// on the server stand-in, where the tournament's schedule and the interleague's season arrive.
[Collection("Engine")]
public class TournamentTests : IClassFixture<TournamentTests.Lobby>
{
	internal static void Tick(Func<bool> until, double seconds = 20)
	{
		var clock = Stopwatch.StartNew();
		while (!until() && clock.Elapsed.TotalSeconds < seconds)
		{
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Boots an account (Tester, master of a guild) into the lobby, once for the class, beside two rivals
	/// who applied to the tournament and play the interleague for Korea and Japan.
	/// </summary>
	public class Lobby : IDisposable
	{
		readonly Server server;

		public Lobby()
		{
			string dir = Path.Combine(Path.GetTempPath(), "tournament-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Tables.DataDir = Path.Combine(Host.RepositoryRoot(), "Resources", "Data");
			Tables.SourceDir = Path.Combine(Host.RepositoryRoot(), "data");
			server = Server.Start(Path.Combine(dir, "state.json"));
			for (int i = 0; i < 3; i++)
			{
				var account = new Account { Seq = 7001 + i, Nickname = i == 0 ? "Tester" : "Rival" + i, Tutorial = Enumerable.Repeat(1, 31).ToArray() };
				account.Characters.Add(new USER_ITEM_CHARACTER { seq = 1, iteminfo_char_ID = 1, grade = 1 });
				account.EquippedCharacter = 1;
				for (int slot = 0; slot < 9; slot++)
				{
					account.SkillCards.Add(new USER_ITEM_SKILL { seq = 10 + slot, iteminfo_skill_ID = 1 });
					account.EquippedSkills[slot] = 10 + slot;
				}
				if (i > 0)
				{
					account.TournamentId = 1;
					account.TournamentApplied = i;
					account.Interleague = new USER_INTER_LEAGUE_DATA { league_id = 1, account_seq = account.Seq, nation = i == 1 ? 450 : 440, game_count = 4, win = 4 - i, lose = i };
				}
				Server.State.Accounts[account.Seq] = account;
			}
			Server.State.Guilds[9001] = new GuildRecord { Seq = 9001, Name = "Testers", MaxMembers = 30, Skin = 1,
				Members = { new GuildMember { Seq = 7001, Grade = (int)Define.GUILD_USER_GRADE.GUILD_USER_MASTER } } };
			Host.Configure(Path.Combine(Host.RepositoryRoot(), "Resources"), dir, 7001);
			Host.RegisterScenes();
			PlayerPrefs.SetString("LOCAL_LANGUAGE", "en");
			PlayerPrefs.SetInt("ORDER_ACCOUNT", 1);
			Host.Boot();
			Tick(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage && GameGlobal.Instance().tournamentInfo?.info != null, 30);
		}

		public void Dispose()
		{
			NetworkManager.Instance.Disconnect_All();
			server.Dispose();
			// The next test class boots or ticks an engine of its own: no scene of this one is left.
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
				UnityEngine.Object.Destroy(go);
			GameGlobal.Instance().currentSceneMsg = null;
			Engine.Tick(0.1f);
		}
	}

	[Fact]
	public void AnEntrantWinsByDefaultMeetsHisStageOpponentInATournamentMatchAndIsMailedTheRewardOfHisWins()
	{
		TOURNAMENT_INFO tournament = GameGlobal.Instance().tournamentInfo;
		Assert.Equal(Define.TOURNAMENT_STATE.TST_DOING_REGISTRATION, tournament.state);

		NetworkProcess.Instance().Send_CG_TOURNAMENT_APPLY();
		NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
		Tick(() => tournament._tournamentPlayInfo?.isApplyed == true);
		Assert.Equal(2, tournament._tournamentPlayInfo.tindex);

		// In the semifinal the tournament match seats the stage's opponent, the first round's earlier
		// entrant; leaving it loses.
		Tournament.Anchor -= Tournament.Current().StageBegin[1] - Server.Now() + 1;
		NetworkProcess.Instance().Send_CG_AUTO_MATCH(Define.PLAY_TYPE.PLAY_TYPE_TOURNAMENT_INDIVIDUAL, tournament.info.mapID);
		Tick(() => GameGlobal.Instance().Users?.Length == 2 && GameGlobal.Instance().Users[1]._userInfo.accountSeq == 7002);
		Assert.Equal("Rival1", Utility.ByteToString(GameGlobal.Instance().Users[1]._userInfo.nickName));
		NetworkProcess.Instance().Send_CG_EXIT_PLAY(false);
		Tick(() => Server.State.Find(7002).TournamentWins.Contains(2));

		// The clock moved on to the results: the third seat had no opponent in the first round and
		// met the earlier entrant in the semifinal.
		Tournament.Anchor -= Tournament.Current().ResultBegin - Server.Now() + 5;
		NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
		NetworkProcess.Instance().Send_CG_TOURNAMENT_WINNER();
		Tick(() => tournament.winner != null);
		Assert.Equal("Rival1", Utility.ByteToString(tournament.winner.nickName));
		Assert.Equal((int)Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE, tournament._tournamentPlayInfo.matchResult);
		Assert.Equal(2, tournament._tournamentPlayInfo.stage);
		Assert.Equal(new long[] { 3000, 500 }, Server.State.Find(7001).Mails.Where(m => Utility.ByteToString(m.nickName) == "Tournament_name_1").Select(m => m.itemValue));
	}

	[Fact]
	public void TheTournamentLobbyOpenedBeforeTheRegistrationOffersTheApplyOnceItOpens()
	{
		// The lobby opened two seconds before the registration: its countdown runs to the registration's
		// begin, and then the apply button is offered (or shows the apply taken).
		TOURNAMENT_INFO tournament = GameGlobal.Instance().tournamentInfo;
		long begin = tournament.info.timestampForRegistrationBegin, end = tournament.info.timestampForRegistrationEnd;
		tournament.info.timestampForRegistrationBegin = TimeManager.GetCurrntUTCTime() + 2;
		tournament.info.timestampForRegistrationEnd = TimeManager.GetCurrntUTCTime() + 60;
		try
		{
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_TOURNAMENT_LOBBY);
			Tick(() => UnityEngine.Object.FindObjectOfType<GUItournamentLobby>() != null);
			Tick(() => false, 4);
			UILabel button = GameObject.Find("GUIManagerContainer/UIRoot/PivotUIRoot/TOURNAMENT_LOBBY_RECEIPT/AnchorBottomRight/Receipt_Button/Label").GetComponent<UILabel>();
			Assert.Equal(tournament._tournamentPlayInfo.isApplyed ? "Tournament_08" : "Tournament_45", button.text);
		}
		finally
		{
			tournament.info.timestampForRegistrationBegin = begin;
			tournament.info.timestampForRegistrationEnd = end;
			GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false, true);
			Tick(() => GameGlobal.Instance().currentSceneMsg is LobbySceneMessage);
		}
	}

	[Fact]
	public void ALeagueEntrantPaysHisGradesFeeOnceAndMeetsTheEarlierEntrantInTheFirstStage()
	{
		// The stand-in's clock half a minute into a registration (league_tnm_time_info: every half hour).
		long now = Server.Now(), slot = now - now % 1800;
		Server.ClockOffset += slot + 30 - now;
		try
		{
			Account tester = Server.State.Find(7001), rival = Server.State.Find(7002);
			tester.LadderGrade = rival.LadderGrade = 3;
			tester.Wallet.gold_value = 70000;
			rival.LeagueApplied = slot + 10;
			NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_APPLY();
			NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_APPLY();
			Tick(() => GameGlobal.Instance().WalletInfo.gold_value == 10000);
			Assert.Equal(10000, Server.State.Find(7001).Wallet.gold_value);

			// The first stage: the league match seats the earlier entrant; leaving it loses.
			Server.ClockOffset += 960 - 30 + 1;
			NetworkProcess.Instance().Send_CG_AUTO_MATCH(Define.PLAY_TYPE.PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL, 1);
			Tick(() => GameGlobal.Instance().RoomInfo?.playType == (int)Define.PLAY_TYPE.PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL
				&& GameGlobal.Instance().Users?.Length == 2 && GameGlobal.Instance().Users[1]._userInfo.accountSeq == 7002);
			Assert.Equal("Rival1", Utility.ByteToString(GameGlobal.Instance().Users[1]._userInfo.nickName));
			NetworkProcess.Instance().Send_CG_EXIT_PLAY(false);
			Tick(() => rival.LeagueWins.Contains(4));
			Assert.Contains(4, rival.LeagueWins);
		}
		finally
		{
			Server.ClockOffset = 0;
		}
	}

	[Fact]
	public void AGuildThatWonTheSiegeAuctionEntersItsMemberWhoseLostSiegeGameIsRecorded()
	{
		SiegeManager siege = SiegeManager.instance;
		bool done = false;
		siege.SendSiegeInfo(() => done = true);
		Tick(() => done);
		Server.State.Find(7001).Wallet.gold_value = 10000;
		done = false;
		siege.SendAuctionBidding(success => done = success, siege._curOfficeID, 5000);
		Tick(() => done);
		Assert.Equal(5000, Server.State.Find(7001).Wallet.gold_value);
		// The HUD's wallet: the charged one comes on the game socket.
		Tick(() => GameGlobal.Instance().WalletInfo.gold_value == 5000);
		Assert.Equal(5000, GameGlobal.Instance().WalletInfo.gold_value);
		// The bid popup's counts: the player's bids and his guild's on the office.
		done = false;
		siege.SendSiegeInfo(() => siege.SendOfficeBidInfo(success => done = success, siege._curOfficeID));
		Tick(() => done);
		Assert.Equal(1, siege._curOfficeData._myBidInfo.bid_count);
		Assert.Equal(5000, siege._curOfficeData._guildBidInfo.guild_point);

		// The siege's main stage (data/Server/siege.txt): the auction's winner enters its members.
		long shift = Middleware.Anchor + 181 - Server.Now();
		Middleware.Anchor -= shift;
		try
		{
			done = false;
			siege.SendSiegeInfo(() => done = true);
			Tick(() => done);
			Assert.Equal(common.def.siege.siege_state.siege_ingress, siege._curState);
			done = false;
			siege.SendMatchEntry(success => done = success, siege._curOfficeID);
			Tick(() => done);
			Assert.Contains(siege._curOfficeData._lstMatchEntry, e => e.user_seq == 7001);

			// A guild buff chosen for the siege (guild_shop_info_buff row 1: 10 guild coins) is paid from the
			// member's coins and is his in the match. A siege match left is a lost game, recorded for the office.
			Server.State.Find(7001).Others.Add(new USER_ITEM_OTHER { seq = 900, itemtype = 26, iteminfo_ID = 11000, value = 25 });
			GameGlobal.Instance()._curGuildShopItemDic[0] = new System.Collections.Generic.KeyValuePair<int, long>((int)Define.PURCHASE_ITEM_TYPE.TYPE_BUY, 1);
			NetworkProcess.Instance().Send_CG_AUTO_MATCH(Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL, 1);
			Tick(() => GameGlobal.Instance().RoomInfo?.playType == (int)Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL && GameGlobal.Instance().Users?[0]._equipInfo?.userGuildShop[0]?.productID == 1);
			Assert.Equal(15, Server.State.Find(7001).Others.Last().value);
			Assert.Equal(1, GameGlobal.Instance().Users[0]._equipInfo.userGuildShop[0].productID);
			NetworkProcess.Instance().Send_CG_EXIT_PLAY(false);
			done = false;
			Tick(() =>
			{
				siege.SendMatchEntry(success => done = success && siege._curOfficeData._lstMatchRecord.Count > 0, siege._curOfficeID);
				Tick(() => false, 0.5);
				return done;
			});
			Assert.Contains(siege._curOfficeData._lstMatchRecord, r => r.user_seq == 7001 && r.win == 0);
		}
		finally
		{
			Middleware.Anchor += shift;
		}
	}

	[Fact]
	public void APlayerWhoChoseANationSeesItRankedByItsPlayersWinsAndTheRanksAreRewardedAtTheSeasonsEnd()
	{
		// A match clears the season the lobby was given (GameGlobal.ClearRoom): it is asked for again.
		bool done = false;
		InterleagueManager.instance.SendInterleagueInfo(success => done = success);
		Tick(() => done);
		NetworkProcess.Instance().Send_CG_INTERLEAGUE_NATION_SELECT((common.def.nation_code)440);
		Tick(() => InterleagueManager.instance.IsPlayerJoinedLeague());
		done = false;
		InterleagueManager.instance.SendLeague(success => done = success, 1);
		Tick(() => done);

		Assert.Equal(new[] { 450, 440 }, InterleagueManager.instance._curNationInfo.nations_ranking.Select(n => n.nation));
		Assert.Equal(2, InterleagueManager.instance.GetNationRank(1, 440));
		Assert.Equal(new[] { "Rival2", "Tester" }, InterleagueManager.instance._curUserInfo.users_ranking.Select(u => u.nickname));
		Assert.Equal(2, InterleagueManager.instance._curUserInfo.my_ranking.rank);

		// The season ends: Rival2, first of the second nation, is mailed its world and personal rewards.
		Middleware.Anchor -= 7200;
		InterleagueManager.instance.SendInterleagueInfo(success => done = !success);
		Tick(() => !done);
		Assert.Equal(new long[] { 50, 50000 }, Server.State.Find(7003).Mails.Where(m => Utility.ByteToString(m.message).StartsWith("interleague")).Select(m => m.itemValue));
	}
}
