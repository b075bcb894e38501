// Plain stand-in for the game's servers: the out-of-match tutorials, story mode and the minigame. A used or
// skipped tutorial is kept in the account's tutorial states (sent back at the next login), one finished the
// first time mails its tutorial row's reward; a story phase is started against the AI players of its
// Storymode row, its quests counted from the match at each turn and at the end, and, won, is marked clear
// with the row's reward;
// the minigame keeps the account's play charges, character rests and best score, and its rewards come
// from the day's minigame_final_reward table. Rewards go to the account's mailbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Story
{
	const int Seats = 4;
	/// <summary>
	/// The Storymode row of the story match each session started.
	/// </summary>
	static readonly Dictionary<GameSession, int> StoryMatches = new Dictionary<GameSession, int>();

	internal static void Register()
	{
		Game.On<P_CG_USE_TUTORIAL>(OnUseTutorial);
		Game.On<P_CG_SKIP_TUTORIAL>(OnSkipTutorial);
		Game.On<P_CG_STORYMODE_MATCH>(OnStoryMatch);
		Game.On<P_CG_MINIGAME_SCORE>((s, p) => { if (s.Account != null) s.Send(new P_GC_MINIGAME_SCORE { score = s.Account.MinigameBest }); });
		Game.On<P_CG_MINIGAME_START>(OnMinigameStart);
		Game.On<P_CG_MINIGAME_PAUSE>((s, p) => { if (s.Account != null) s.Send(new P_GC_MINIGAME_PAUSE { isPause = p.isPause }); });
		Game.On<P_CG_MINIGAME_REWARD>(OnMinigameReward);
		Game.On<P_CG_MINIGAME_END>(OnMinigameEnd);
		Wire.Tails[typeof(P_GC_STORYMODE_GAME_START)] = packet => AiIds((P_GC_STORYMODE_GAME_START)packet);
	}

	static void OnUseTutorial(GameSession session, P_CG_USE_TUTORIAL packet)
	{
		Account account = session.Account;
		TUTORIAL_INFO row = Row(Tutorials(), packet.tutorialIndex);
		if (account == null || packet.tutorialIndex < 0 || packet.tutorialIndex >= account.Tutorial.Length || row == null)
			return;
		// Finished (state 1) for the first time: the row's reward goes to the mailbox (the reply carries no wallet).
		if (packet.state == 1 && account.Tutorial[packet.tutorialIndex] != 1 && row.rewardItemInfo.reward_ItemType > 0)
			Mail(account, row.rewardItemInfo);
		account.Tutorial[packet.tutorialIndex] = packet.state;
		Server.State.Save();
		session.Send(new P_GC_USE_TUTORIAL { tutorialIndex = packet.tutorialIndex, state = packet.state });
	}

	static void OnSkipTutorial(GameSession session, P_CG_SKIP_TUTORIAL packet)
	{
		Account account = session.Account;
		if (account == null || packet.tutorialIndex < 0 || packet.tutorialIndex >= account.Tutorial.Length || Row(Tutorials(), packet.tutorialIndex) == null)
			return;
		account.Tutorial[packet.tutorialIndex] = 1;
		Server.State.Save();
	}

	static TUTORIAL_INFO Row(List<TUTORIAL_INFO> rows, int index) => rows.FirstOrDefault(r => r.tutorialIndex == index);

	/// <summary>
	/// The highest sub phase of a main phase that the account has cleared, 0 for none.
	/// </summary>
	public static int Cleared(Account account, int mainPhase) => account.Stories.Where(s => s.mainPhase == mainPhase).Select(s => s.subPhase).DefaultIfEmpty(0).Max();

	static void OnStoryMatch(GameSession session, P_CG_STORYMODE_MATCH packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		STORYMODE_INFO row = Stories().FirstOrDefault(r => r.id == packet.storyID);
		// A phase opens once the one before it in its main phase is cleared.
		if (row == null || Cleared(account, row.mainPhase) + 1 < row.subPhase)
		{
			session.Send(new P_GC_STORYMODE_GAME_START { result = (int)P_GC_STORYMODE_GAME_START.Result.RC_ERROR });
			return;
		}
		// The row's AI player (its second equip id) is the match's opponent, under its negative equip row as
		// seq, below -1 (a block owned by -1 is a free one).
		Equips().TryGetValue(row.equipID[1], out STORYMODE_EQUIP_INFO ai);
		ai = ai ?? new STORYMODE_EQUIP_INFO();
		var info = new USER_INFO { accountSeq = -ai.id - 1, nickName = Wire.Text("AI " + ai.id, 61), exp = account.Exp };
		var equip = new USER_EQUIP_INFO();
		equip.character.iteminfo_char_ID = ai.characterID;
		equip.character.grade = ai.characterGrade;
		equip.dice.iteminfo_dice_ID = ai.diceID;
		equip.dice.grade = ai.diceGrade;
		for (int i = 0; i < ai.skillID.Length; i++)
			equip.skillList.skillList[i] = new USER_ITEM_SKILL { iteminfo_skill_ID = ai.skillID[i] };
		StoryMatches[session] = row.id;
		Match.Start(session, (int)Define.PLAY_TYPE.PLAY_TYPE_AI_2 + row.playerCount - 2, row.mapID, Login.Equip(account), 0, (info, equip), game =>
		{
			var story = new P_GC_STORYMODE_GAME_START { result = game.result, startMoney = game.startMoney, gameMoney = game.gameMoney, multiplyValue = game.multiplyValue,
				userInfo = game.userInfo, equipInfo = game.equipInfo, playInfo = game.playInfo, gameRecordInfo = game.gameRecordInfo };
			// An empty seat has no account (a new USER_INFO says -1; the client maps each seated account).
			story.userInfo = game.userInfo.Select((u, slot) => game.playInfo[slot]._slotIndex < 0 ? new USER_INFO { accountSeq = 0 } : u).ToArray();
			story.mapStoryModeAiUserSeq[info.accountSeq] = ai.id;
			return story;
		}, EndMatch, s => s.Send(Quests(s, row, false)));
	}

	static byte[] AiIds(P_GC_STORYMODE_GAME_START packet)
	{
		var ids = new byte[4 * Seats];
		for (int slot = 0; slot < Seats; slot++)
		{
			long seq = packet.userInfo[slot]?.accountSeq ?? 0;
			BitConverter.GetBytes(packet.mapStoryModeAiUserSeq.GetValueOrDefault(seq)).CopyTo(ids, 4 * slot);
		}
		return ids;
	}

	/// <summary>
	/// The end of the story match the session started: a win marks its phase clear and mails the phase's
	/// reward the first time; the client hears the phase's quests (as at each turn) and GC_STORYMODE_END either
	/// way. The match calls it when a story match ends.
	/// </summary>
	public static void EndMatch(GameSession session, bool won)
	{
		Account account = session.Account;
		STORYMODE_INFO row = StoryMatches.TryGetValue(session, out int id) ? Stories().FirstOrDefault(r => r.id == id) : null;
		if (account == null || row == null)
			return;
		StoryMatches.Remove(session);
		if (won && Cleared(account, row.mainPhase) < row.subPhase)
		{
			account.Stories.Add(new USER_STORYMODE_INFO { seq = Server.State.NewSeq(), mainPhase = row.mainPhase, subPhase = row.subPhase });
			Mail(account, row.rewardItemInfo);
			Server.State.Save();
		}
		// The phase's quests as the match left them: the client counts them from GC_STORYMODE_QUEST.
		P_GC_STORYMODE_QUEST quests = Quests(session, row, won);
		session.Send(quests);
		session.Send(new P_GC_STORYMODE_END { success = won ? 1 : 0, storyModeQuestInfo = quests._storyModeQuestInfoList.ToArray() });
	}

	/// <summary>
	/// The progress of the phase's three quests in the story match that the session plays.
	/// </summary>
	static P_GC_STORYMODE_QUEST Quests(GameSession session, STORYMODE_INFO row, bool won)
	{
		var quests = new P_GC_STORYMODE_QUEST();
		foreach (STORYMODE_QUEST_ITEM_INFO quest in row.questItemInfo)
			quests._storyModeQuestInfoList.Add(new STORYMODE_QUEST_ITEM_INFO { id = quest.id, value = QuestValue(session, quest, won) });
		return quests;
	}

	/// <summary>
	/// A phase quest's progress in the story match that the session plays, counted as the client compares it
	/// with the quest's value: what was done, or for a win within the turns the value itself when kept and 0
	/// when not.
	/// </summary>
	static long QuestValue(GameSession session, STORYMODE_QUEST_ITEM_INFO quest, bool won)
	{
		if (Match.Progress(session) is not { } done)
			return 0;
		switch ((STORYMODE_QUEST_TYPE)quest.id)
		{
			case STORYMODE_QUEST_TYPE.BANKRUPT: return done.Bankrupt;
			case STORYMODE_QUEST_TYPE.WIN_LIMIT_TURN: return won && done.Cycles <= quest.value ? quest.value : 0;
			case STORYMODE_QUEST_TYPE.BUILD_BUILDING: return done.Deals;
			case STORYMODE_QUEST_TYPE.HAVE_RESORT: return done.Resorts;
			case STORYMODE_QUEST_TYPE.MAKE_JOY: return Math.Max(0, done.Play._playMoney - done.StartMoney);
			case STORYMODE_QUEST_TYPE.BETTING_N_TIMES: return done.Bets;
			case STORYMODE_QUEST_TYPE.ACQUISITION_N_TIMES: return done.Buyouts - done.Play._buyoutCount;
			case STORYMODE_QUEST_TYPE.PASS_START: return done.Play._countOfPassStartBlock;
			// Skill cards used (the stand-in's matches play none; the client takes "no more than" as below the
			// value) and the gold cow's stamps (no board of the stand-in has one).
			default: return 0;
		}
	}

	static void OnMinigameStart(GameSession session, P_CG_MINIGAME_START packet)
	{
		Account account = session.Account;
		if (account == null)
			return;
		MinigameSetting setting = MinigameSettings();
		long now = Server.Now();
		List<USER_ITEM_CHARACTER> characters = packet.userCharSeq.Select(seq => account.Characters.FirstOrDefault(c => c.seq == seq)).ToList();
		// Three owned characters, none resting, and a play left.
		long pending = Math.Max(0, account.MinigameChargeTime - now);
		if (characters.Any(c => c == null || c.minigame_limittime > now) || characters.Distinct().Count() != characters.Count
			|| (pending + setting.chargePlayCountTime - 1) / setting.chargePlayCountTime >= setting.maxPlayCount)
		{
			Server.Log("game: minigame start refused for " + account.Seq);
			return;
		}
		account.MinigameChargeTime = Math.Max(now, account.MinigameChargeTime) + setting.chargePlayCountTime;
		foreach (USER_ITEM_CHARACTER character in characters)
			character.minigame_limittime = now + setting.refreshTime;
		account.MinigameStep = 0;
		account.MinigameRewardSteps.Clear();
		Server.State.Save();
		session.Send(new P_GC_MINIGAME_START { userItemCharacter = characters.ToArray(), userMiniGameInfo = new USER_MINIGAME_INFO { chargePlayTime = account.MinigameChargeTime } });
	}

	static void OnMinigameReward(GameSession session, P_CG_MINIGAME_REWARD packet)
	{
		Account account = session.Account;
		if (account == null || account.MinigameStep < 0 || account.MinigameRewardSteps.Contains(packet.step))
			return;
		MINIGAME_FINAL_REWARD_INFO reward = FinalReward(packet.step);
		if (reward == null)
			return;
		account.MinigameRewardSteps.Add(packet.step);
		USER_MAIL_INFO mail = Mail(account, reward.rewardItem);
		Server.State.Save();
		session.Send(new P_GC_MINIGAME_REWARD { step = packet.step, userMailInfo = mail });
	}

	static void OnMinigameEnd(GameSession session, P_CG_MINIGAME_END packet)
	{
		Account account = session.Account;
		if (account == null || account.MinigameStep < 0)
			return;
		account.MinigameStep = -1;
		account.MinigameBest = Math.Max(account.MinigameBest, packet.finalStep);
		MINIGAME_FINAL_REWARD_INFO reward = FinalReward(packet.finalStep);
		USER_MAIL_INFO mail = reward != null ? Mail(account, reward.rewardItem) : new USER_MAIL_INFO();
		Server.State.Save();
		session.Send(new P_GC_MINIGAME_END { finalStep = packet.finalStep, userMailInfo_finalReward = mail });
	}

	/// <summary>
	/// The row of today's final-reward table with the highest step limit at or below step.
	/// </summary>
	static MINIGAME_FINAL_REWARD_INFO FinalReward(int step)
	{
		int day = (int)DateTime.UtcNow.DayOfWeek;
		return Read("minigame_final_reward_" + day, r =>
		{
			var row = new MINIGAME_FINAL_REWARD_INFO { limitFinalStep = r.ReadInt32() };
			row.rewardItem.Decoding(r);
			return row;
		}).Where(r => r.limitFinalStep <= step).OrderBy(r => r.limitFinalStep).LastOrDefault();
	}

	static USER_MAIL_INFO Mail(Account account, REWARD_ITEM_INFO reward)
	{
		var mail = new USER_MAIL_INFO
		{
			seq = Server.State.NewSeq(),
			message = Wire.Text(reward.messageIndex, 129),
			sendTime = Server.Now(),
			limitTime = Server.Now() + 30 * 86400,
			itemType = reward.reward_ItemType,
			iteminfo_ID = reward.reward_iteminfoID,
			itemValue = reward.reward_iteminfo_value,
		};
		account.Mails.Add(mail);
		return mail;
	}

	static List<TUTORIAL_INFO> Tutorials() => Read("tutorial", r =>
	{
		var row = new TUTORIAL_INFO { tutorialIndex = r.ReadInt32(), episode = r.ReadInt32(), mission = r.ReadInt32(), tutorialType = r.ReadInt32() };
		row.rewardItemInfo.Decoding(r);
		row.configFileName = Utility.ByteToString(r.ReadBytes(64));
		return row;
	});

	static List<STORYMODE_INFO> Stories() => Read("Storymode", r =>
	{
		var row = new STORYMODE_INFO { id = r.ReadInt32(), mainPhase = r.ReadInt32(), subPhase = r.ReadInt32(), mapID = r.ReadInt32(), startJoy = r.ReadInt64() };
		row.title = Utility.ByteToString(r.ReadBytes(32));
		row.playerCount = r.ReadInt32();
		row.isTeam = r.ReadInt32();
		row.selectFirstPlayer = r.ReadInt32();
		for (int i = 0; i < 4; i++)
			row.equipID[i] = r.ReadInt32();
		for (int i = 0; i < 3; i++)
		{
			row.questItemInfo[i] = new STORYMODE_QUEST_ITEM_INFO();
			row.questItemInfo[i].Decoding(r);
		}
		row.rewardItemInfo.Decoding(r);
		r.ReadBytes(128 + 4 + 128 + 32 + 4);
		return row;
	});

	static Dictionary<int, STORYMODE_EQUIP_INFO> Equips() => Read("Storymode_Equip", r =>
	{
		var row = new STORYMODE_EQUIP_INFO { id = r.ReadInt32(), aiLevel = r.ReadInt32(), characterID = r.ReadInt32(), characterGrade = r.ReadInt32(),
			characterLevel = r.ReadInt32(), diceID = r.ReadInt32(), diceGrade = r.ReadInt32(), isRanromSkill = r.ReadInt32() };
		for (int i = 0; i < 9; i++)
			row.skillID[i] = r.ReadInt32();
		r.ReadBytes(4 * 8);
		return row;
	}).ToDictionary(row => row.id);

	static MinigameSetting MinigameSettings() => Read("minigame_setting", r => new MinigameSetting { refreshTime = r.ReadInt32(), maxPlayCount = r.ReadInt32(), chargePlayCountTime = r.ReadInt32() }).First();

	/// <summary>
	/// The rows of a packed table (Resources/Data), read as its loader reads them.
	/// </summary>
	static List<T> Read<T>(string table, Func<BinaryReader, T> row)
	{
		var rows = new List<T>();
		string path = Path.Combine(Tables.DataDir, table + ".bytes");
		if (!File.Exists(path))
			return rows;
		using var reader = new BinaryReader(File.OpenRead(path));
		while (reader.BaseStream.Position < reader.BaseStream.Length)
			rows.Add(row(reader));
		return rows;
	}
}
