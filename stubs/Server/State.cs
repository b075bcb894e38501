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
	public List<USER_POPUPSTORE_INFO> PopupStores = new List<USER_POPUPSTORE_INFO>();
	public List<USER_MAKE_ITEM_INFO> MakeItems = new List<USER_MAKE_ITEM_INFO>();
	public List<USER_MISSION_COMPLETE_ITEM_INFO> CompleteItems = new List<USER_MISSION_COMPLETE_ITEM_INFO>();
	/// <summary>
	/// Each tutorial's state by its index (1 done or skipped), as USER_PRIVILEGE_INFO carries it.
	/// </summary>
	public int[] Tutorial = new int[31];
	/// <summary>
	/// The tournament applied to, when, and the last one whose rewards were mailed.
	/// </summary>
	public int TournamentId, TournamentRewarded;
	public long TournamentApplied;
	/// <summary>
	/// The ladder grade (the league's group) and when the account last applied to the league.
	/// </summary>
	public int LadderGrade;
	public long LeagueApplied;
	/// <summary>
	/// The interleague season joined, the nation and its record; null before joining.
	/// </summary>
	public USER_INTER_LEAGUE_DATA Interleague;
}

public class ServerState
{
	public long NextSeq = 1;
	public Dictionary<long, Account> Accounts = new Dictionary<long, Account>();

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
