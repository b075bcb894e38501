// Plain stand-in for the game's servers: the accounts and what each owns, in memory, saved as JSON to
// the state file after every change and read back at the next start. Items are kept in the client's
// own record types, so a list packet carries them as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

public class Account
{
	public long Seq;
	public string Nickname = "";
	public int Sex;
	public int Mcc;
	public long Exp;
	public bool BoastReject, SpointReject, PictureReject, FriendSearch = true;
	public int DetailInfoType = 1;
	public long CreateTime;
	public WALLET_INFO Wallet = new WALLET_INFO();
	public long EquippedCharacter;
	public long EquippedDice;
	public long[] EquippedSkills = new long[9];
	public long[][] SkillDecks;
	public int DeckIndex;
	public long[] EquippedGoods = new long[4];
	public int TitleId;
	public Dictionary<string, float> SkillCardRatings = new Dictionary<string, float>();
	public Dictionary<string, float> GoodsRatings = new Dictionary<string, float>();
	public List<USER_ITEM_CHARACTER> Characters = new List<USER_ITEM_CHARACTER>();
	public List<USER_HIDDEN_CARD> HiddenCards = new List<USER_HIDDEN_CARD>();
	public List<USER_TITLE> Titles = new List<USER_TITLE>();
	public List<USER_ITEM_DICE> Dice = new List<USER_ITEM_DICE>();
	public List<USER_ITEM_GOODS> Goods = new List<USER_ITEM_GOODS>();
	public List<USER_ITEM_OTHER> Others = new List<USER_ITEM_OTHER>();
	public List<USER_ITEM_SKILL> SkillCards = new List<USER_ITEM_SKILL>();
	public List<USER_STORYMODE_INFO> Stories = new List<USER_STORYMODE_INFO>();
	public List<USER_MALL_INFO> Malls = new List<USER_MALL_INFO>();
	public List<USER_MISSION_INFO> Missions = new List<USER_MISSION_INFO>();
	public List<USER_MAIL_INFO> Mails = new List<USER_MAIL_INFO>();
	/// <summary>
	/// Each tutorial's state by its index (1 done or skipped), as USER_PRIVILEGE_INFO carries it.
	/// </summary>
	public int[] Tutorial = new int[31];
	public int LoseStreak, DropAccrue;
	public int MinigameBest;
	public long MinigameChargeTime;
	/// <summary>
	/// -1 when no minigame is being played; the steps whose item reward was given in the current one.
	/// </summary>
	public int MinigameStep = -1;
	public List<int> MinigameRewardSteps = new List<int>();
	public List<long> Friends = new List<long>();
	public List<long> FriendRequests = new List<long>();
	/// <summary>
	/// The account this one named as its recommender (0 none) and the recommend_reward_achieve rows
	/// whose reward it took, by their place in the table.
	/// </summary>
	public long Recommender;
	public bool[] RecommendAchieved = new bool[2];
	/// <summary>
	/// The grade matches played on today's map, and the day (UTC, in days) they were counted for.
	/// </summary>
	public int DayMapPlays;
	public long DayMapDay;
	public List<int> HallOfFame = new List<int>();
	public USER_GAME_RECORD Record = new USER_GAME_RECORD();
	public List<USER_POPUPSTORE_INFO> PopupStores = new List<USER_POPUPSTORE_INFO>();
	public List<USER_MAKE_ITEM_INFO> MakeItems = new List<USER_MAKE_ITEM_INFO>();
	public List<USER_MISSION_COMPLETE_ITEM_INFO> CompleteItems = new List<USER_MISSION_COMPLETE_ITEM_INFO>();
	public USER_EQUIP_TIMEBOX TimeBoxes = new USER_EQUIP_TIMEBOX();
	public USER_CHARGE_INFO Charge = new USER_CHARGE_INFO();
	public USER_POWDER_MALL_INFO PowderMall = new USER_POWDER_MALL_INFO();
	public USER_MONTH_STAMP_INFO Stamps = new USER_MONTH_STAMP_INFO();
	public long VipExp;
	/// <summary>
	/// The highest purchase group of the mission pass bought (0 none).
	/// </summary>
	public int PurchaseMission;
	public bool AppReview;
	/// <summary>
	/// The inventory sizes bought; null until the first login gives the tables' first sizes.
	/// </summary>
	public USER_INVENTORY_COUNT InventoryCount;
	/// <summary>
	/// The tournament applied to, when, and the last one whose rewards were mailed.
	/// </summary>
	public int TournamentId, TournamentRewarded;
	public long TournamentApplied;
	/// <summary>
	/// The stages whose game the account won in the tournament applied to.
	/// </summary>
	public List<int> TournamentWins = new List<int>();
	/// <summary>
	/// The ladder grade (the league's group) and when the account last applied to the league.
	/// </summary>
	public int LadderGrade;
	public long LeagueApplied, LeagueRewarded;
	public List<int> LeagueWins = new List<int>();
	/// <summary>
	/// The interleague season joined, the nation and its record; null before joining.
	/// </summary>
	public USER_INTER_LEAGUE_DATA Interleague;
	public int InterleagueRewarded;
}

public class ServerState
{
	public long NextSeq = 1;
	public Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
	public Dictionary<long, GuildRecord> Guilds = new Dictionary<long, GuildRecord>();
	public List<Mercenary> Mercenaries = new List<Mercenary>();
	/// <summary>
	/// The platform's image notices, as the operator writes them into the state file.
	/// </summary>
	public List<ImageNotice> ImageNotices = new List<ImageNotice>();
	/// <summary>
	/// The week the rankings run in (its Monday, 0 before they first ran) and the asset and ladder
	/// ranks that last week ended with: each account's seq and point, best first.
	/// </summary>
	public long RankWeek;
	public List<long[]> LastWeekAsset = new List<long[]>(), LastWeekLadder = new List<long[]>();

	[JsonIgnore]
	public string Path;

	static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Formatting = Formatting.Indented };

	public static ServerState Load(string path)
	{
		ServerState state = File.Exists(path) ? JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path), Settings) : new ServerState();
		state.Path = path;
		return state;
	}

	public void Save()
	{
		File.WriteAllText(Path, JsonConvert.SerializeObject(this, Settings));
	}

	public Account Find(long seq) => Accounts.TryGetValue(seq, out Account account) ? account : null;

	public Account FindByNickname(string nickname) => Accounts.Values.FirstOrDefault(a => a.Nickname == nickname);

	/// <summary>
	/// A new item sequence number, unique over all accounts.
	/// </summary>
	public long NewSeq() => NextSeq++;
}
