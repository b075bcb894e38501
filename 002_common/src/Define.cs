using UnityEngine;


//constnat define
public class Define
{
	/// <summary>
	/// -1 marks "no value". AI users count down from -10, so the two negative ranges stay apart.
	/// </summary>
	public const int NULL_VALUE = -1;
	/// <summary>
	/// Starting at -10 leaves -2 to -9 unused between NULL_VALUE and the first AI id.
	/// </summary>
	public const int AI_USER_START_ID = -10;
	// Player counts of a room (GUIPopupSettingStep3 buttons; 5 there is the random marker).
	public const int GAME_USER_2 = 2;
	public const int GAME_USER_3 = 3;
	public const int GAME_USER_4 = 4;
	// Guild names: the shortest name the message names, and the characters a name may not hold
	// (the same set the nickname input refuses).
	public const int GUILD_CREATE_NAMELENGTH_MIN = 2;
	public const string GUILD_NAME_UNPERMITTED_CHARACTERS = "[]\u001f/`~|()#@+-^_\"'\\\n%!*@&= \u3000:<>\t";
	public const int MAX_SNS_UID_LEN = 40;
	public const int MAX_SNS_PICURL_LEN = 512;
	public const int MAX_MCC_LEN = 4;
	/// <summary>
	/// A nickname must be 2 to 20 characters inclusive.
	/// </summary>
	public const int MIN_NICKNAME_LEN = 2;
	public const int MAX_NICKNAME_LEN = 20;
	/// <summary>
	/// 60 = 3 × MAX_NICKNAME_LEN, room for 20 characters of up to three bytes each. The character
	/// limit and the byte limit both apply.
	/// </summary>
	public const int MAX_NICKNAME_BYTE_LEN = 60;
	public const int MAX_MAIL_MESSAGE_LEN = 128;
	/// <summary>
	/// Human seats per room. NPC seats are capped separately below.
	/// </summary>
	public const int MAX_ROOM_USER_COUNT = 4;
    public const int MAX_ROOM_NPC_COUNT = 2;
    public const int MAX_USER_INTER_LEAGUE_DATA_COUNT = 5;
	public const int MAX_INTER_LEAGUE_NATION_RANKING_COUNT = 16;
	public const int MAX_USER_MALL_INFO_LIST_COUNT = 20;
	public const int MAX_USER_MAIL_LIST_COUNT = 20;
	public const int MAX_USER_ITEM_LIST_COUNT = 20;
  public const int MAX_RESOURCE_NAME_LEN = 16;
    public const int MAX_STRING_NAME_LEN = 16;
	public const int MAX_STRING_INDEX_LEN = 32;
	public const int MAX_STRING_IMG_NAME_LEN = 32;
	public const int MAX_STRING_ATLAS_IMG_NAME_LEN = 64;
	public const int MAX_STRING_FILENAME_LEN = 64;
	public const int MAX_STRING_IMG_FULL_PATH_LEN = 128;
	public const int MAX_STRING_URL_LEN = 128;
	public const int MAX_IAP_PRODUCTID_LEN = 64;
	public const int MAX_STRING_EXPLAIN_LEN = 64;
	public const int MAX_SOUND_NAME_LEN = 64;
    public const int MAX_STRING_ACHIEVE_LEN = 32;
    public const int MAX_DETAIL_TICKET_ID_LIST = 512;
    public const int MAX_COLOR_LEN = 8;
	public const int MAX_CHARACTER_ABILITY = 11;
	/// <summary>
	/// The number of ability slots shown, a subset of the 11 defined by MAX_CHARACTER_ABILITY.
	/// </summary>
	public const int MAX_CHARACTER_ABILITY_VIEW = 6;
	public const int MAX_CHARACTER_ENCHANT = 40;
	public const int MAX_DICE_ABILITY = 4;
    public const int MAX_DICE_ENCHANT_VALUE = 10;
    public const int MAX_EQUIP_SKILL = 9;
  public const int MAX_EQUIP_SKILL_DECK = 3;
  public const int MAX_EQUIP_GOODS = 4;
	public const int MAX_TRANSCEND_GOODS_SOURCE = 20;
	public const int MAX_TRANSCEND_GRADE = 6;
	public const int MAX_TRANSCEND_ENCHANT_RATE = 90;
    public const int MAX_ENCHANT_GOODS_SOURCE = 20;
    public const int MAX_ENCHANT_SKILL_SOURCE = 6;
	public const int MAX_CREATE_ITEM_COUNT = 10;
    /// <summary>
    /// A mix takes between 2 and 6 cards inclusive.
    /// </summary>
    public const int MIN_MIX_SKILL_CARD = 2;
	public const int MAX_MIX_SKILL_CARD = 6;
	public const int MAX_MIX_SKILL_CARD_LIST = 512;
	public const int MAX_USER_LEVELUP_REWARD = 3;
    public const int MAX_CONTINUOUS_LOSE_REWARD = 3;
    public const int MAX_UNIVERSE_CHANNEL_OPEN_COUNT = 2;
	public const int MAX_WEEK_RANK_NAME_LEN = 50;
    public const int MAX_GUILD_REWARD_COUNT = 3;
	public const int MAX_LADDER_REWARD_COUNT = 3;
    public const int MAX_LADDER_GROUP_REWARD_COUNT = 5;
    public const int MAX_GROUP_REWARD_COUNT = 5;
    public const int MAX_GUILD_COOP_GRADE = 5;
    public const int MAX_GUILD_COOP_REWARD_COUNT = 3;
	public const int MAX_GUILD_MATCH_PHASE = 4;
	public const int MAX_GUILD_LEVEL_SETTING_ITEM = 10;
	public const int MAX_USER_RECOMMEND_LIST = 100;
	public const int MAX_USER_RECOMMEND_ACHIEVED = 2;
    public const int MAX_RANK = 25;
    public const int MAX_SHARED_STATUS_LEN = 64;
    public const int MAX_CHAEAT_COMMAND_LEN = 128;
    public const int MAX_INGAME_CHAT_LEN = 128;
    public const int MAX_THROWDICE = 3;
    public const int MAX_CHAR_BUFF_COUNT = 3;
    public const int MAX_SKILL_COUNT_IN_BATTLE = 3;
    public const int MAX_START_ITEM_COUNT = 4;
    public const int MAX_MONTH_STAMP_COUNT = 12;
	public const int MAX_SKILL_SCRIPT_LEN = 128;
	public const int MAX_POWDER_MALL_SLOT_COUNT = 8;
    public const int MAX_GOLD_COW_STEP = 4;
	public const int MAX_BETTING_STEP = 2;
    public const int MAX_BLOCK_GRADE = 6;
    /// <summary>
    /// The START_*_IDX_FOR_CAUSE values split one integer space into bands by base. With an offset
    /// of 7, a buff cause is 1007 and an ability cause is 2007. An offset of 1000 or more would
    /// fall into the next band, so each source must keep its offsets below the gap to the next
    /// start.
    /// </summary>
    public const int START_BUFF_IDX_FOR_CAUSE = 1000;
    public const int START_ABILITY_IDX_FOR_CAUSE = 2000;
	public const int START_INSTANCE_IDX_FOR_CAUSE = 3000;
    public const int START_MAP_ABILITY_IDX_FOR_CAUSE = 4000;
    public const int START_GOODS_IDX_FOR_CAUSE = 5000;
    /// <summary>
    /// The bands jump from 5000 to 100000 and then step by 10000, with no 130000 band, so the goods
    /// band is far wider than the ones before it.
    /// </summary>
    public const int START_CHARM_IDX_FOR_CAUSE = 100000;
	public const int START_CHAR_SA_IDX_FOR_CAUSE = 110000;
    public const int START_TAROT_IDX_FOR_CAUSE = 120000;
    public const int START_BUFFSLOT_IDX_FOR_CAUSE = 140000;
	public const int START_QUEST_IDX_FOR_CAUSE = 150000;
    public const int MAX_TUTORIAL_COUNT = 31;
    public const int MAX_CHAT_EVENT_COUNT = 30;
	public const int MAX_ITEM_INSTANCE_COUNT = 4;
	public const int MAX_PACKAGE_REWARD_ITEM_COUNT = 6;
	public const int MAX_JOY_MALL_REWARD_ITEM_COUNT = 3;
	public const int MAX_JOY_MALL_PRICE_COUNT = 12;
	public const int MAX_MILEAGE_OLDMALL_REWARD_COUNT = 3;
	public const int MAX_MILEAGE_OLDMALL_PRICE_COUNT = 12;
	public const int MAX_MILEAGE_MALL_PRICE_COUNT = 12;
	public const int MAX_TOPAZ_MALL_REWARD_ITEM_COUNT = 6;
	public const int MAX_TOPAZ_MALL_PRICE_COUNT = 12;
	public const int MAX_GACHA_MALL_PRICE_COUNT = 12;
	public const int MAX_WALLET_MALL_PRICE_COUNT = 12;
	public const int MAX_RECOMMEND_MALL_REWARD_ITEM_COUNT = 6;
    public const int MAX_RECOMMEND_MALL_PRICE_COUNT = 12;
    public const int MAX_CONTINUE_TICKET_COUNT = 3;
	public const int MAX_COUNT_PROB_OPEN_INDEX = 5;
	/// <summary>
	/// Days in a week, 7.
	/// </summary>
	public const int MAX_WDAY_COUNT = 7;
    public const int MAX_CHAT_SIZE = 1024;
	public const int MAX_SKILLID_LIST_LEN = 128;
	public const int MAX_DATAFILE_PATH_LEN = 256;
    /// <summary>
    /// Minutes, not hours: -9 * 60 = -540. The sign is negative for a zone nine hours ahead of UTC,
    /// so any code converting with this value must treat it as "UTC minus local" and not flip it
    /// again.
    /// </summary>
    public const int TIMEZONE_OFFSET_SEOUL = (-9 * 60);
    public const int MAX_CHAT_BLOCK_LIST_COUNT = 20;
    /// <summary>
    /// 31 * 24 * 3600 = 2,678,400 seconds. It is a fixed span of 31 days, not "one calendar month",
    /// so a mail sent on the 1st of a 30-day month outlives that month by a day.
    /// </summary>
    public const int DEFAULT_MAIL_EXPIRE_SECONDS = 31 * 24 * 3600;			// 31 days
	/// <summary>
	/// Each VALUE_PER_ABILITY_* is the effect added per ability point. For example, 10 points × 0.5
	/// = 5.0, and 10 points × 0.1 = 1.0 for toll discount. These are float values, so totals carry
	/// float rounding.
	/// </summary>
	public const float VALUE_PER_ABILITY_START_MONEY_BONUS = 0.5f;
	public const float VALUE_PER_ABILITY_PRISON_DISCOUNT = 0.5f;
	public const float VALUE_PER_ABILITY_TAX_DISCOUNT = 0.5f;
	public const float VALUE_PER_ABILITY_DEAL_TOLL_INCREASE = 0.2f;
	public const float VALUE_PER_ABILITY_RESORT_TOLL_INCREASE = 0.5f;
	public const float VALUE_PER_ABILITY_TOLL_DISCOUNT = 0.1f;
	public const float VALUE_PER_ABILITY_MINI_BATTLE_REWARD_INCREASE = 0.5f;
    /// <summary>
    /// 0.8 per point. The same rate is used for golden cow toll below.
    /// </summary>
    public const float VALUE_PER_ABILITY_COLOR_MONOPOLY_TOLL_INCREASE = 0.8f;
	public const float VALUE_PER_ABILITY_GOLDENCOW_TOLL_INCREASE = 0.8f;
	public const int MAX_SKILLMIXFEVER_SKILLID_COUNT = 10;
	public const int MAX_USER_MISSION_INFO = 512;
	public const int MAX_USER_MISSION_INFO_LIST_COUNT = 20;
	public const int MAX_USER_MISSION_LOCALLOGIN_INFO = 20;
	public const int MAX_USER_MISSION_GUIDE_EXTRA_REWARD = 20;
	public const int MAX_USER_MALL_INFO_REWARD_ID_COUNT = 20;
	public const int MAX_TITLE_ABILITY_INFO = 3;
	public const int MAX_CHARACTER_TITLE_INFO = 10;
	public const int MAX_SYS_BUFF_EVENT = 2;
    public const int MAX_GAIN_DROP_ITEM_COUNT = 3;
	public const int MAX_BUY_GUILD_SHOP_COUNT = 5;
	public const int MAX_CHARGE_GUILD_EMBLEM_ITEM_TYPE = 2;
    /// <summary>
    /// An item info id, not a count.
    /// </summary>
    public const int GUILD_COIN_ITEMINFO_ID = 11000;
	public const int MAX_GUILD_EMBLEM_CHARGE_PRESET = 3;
    public const int MAX_GUILD_EMBLEM_COUNT = 5;
    public const int MAX_DAYPASS_EXTEND_REWARD_COUNT = 3;
	/// <summary>
	/// 256 = MAX_TOURNAMENT_GROUPS × MAX_TOURNAMENT_PLAYERS_IN_GROUP = 32 × 8. Changing one of the
	/// three without the others breaks that product.
	/// </summary>
	public const int MAX_TOURNAMENT_PLAYERS = 256;	
	public const int MAX_TOURNAMENT_GROUPS = 32;	
	public const int MAX_TOURNAMENT_PLAYERS_IN_GROUP = 8;
    /// <summary>
    /// Matches the highest depth TSD_STAGE8. The depth enum also has a stage 0 and a -1 "none"
    /// value.
    /// </summary>
    public const int MAX_TOURNAMENT_STAGE = 8;
    public const int MAX_TOURNAMENT_REWARD_NUM = 5;
    public const int MAX_TOURNAMENT_DELAY_MOVE_LOBBY = 10;
    public const int MAX_LEAGUE_TOURNAMENT_STAGE = 4;
	public const int MAX_LEAGUE_TOURNAMENT_WINNER_GROUP_COUNT = 512;
	public const int MAX_LEAGUE_TOURNAMENT_ID_LEN = 32;
	public const int MAX_MINIGAME_CHARACTER_COUNT = 3;
	public const int MAX_MINIGAME_REWARD_COUNT = 20;
	public const int MAX_MINIGAME_FINAL_REWARD_MAP_COUNT = 7;
	public const int MAX_SKILL_GRADE_LIMIT = 6;
	/// <summary>
	/// An id, which happens to equal the 10000 base used by the USER_GUIDE_POPUP types.
	/// </summary>
	public const int SKILL_CARD_MIX_TUTORIAL_ID = 10000;
	public const int MAX_RECENT_PLAYTYPE_RESULT = 10;
    /// <summary>
    /// The allowed charm count is 3 to 5 inclusive.
    /// </summary>
    public const int MIN_CHARM_COUNT = 3;
    public const int MAX_CHARM_COUNT = 5;
	public const int MAX_CHARM_PROB_COUNT = 20;
	public const int MAX_CHARM_BLOCK_COUNT = 20;
	public const int MAX_CONCERT_ABILITY_COUNT = 2;
	public const int MAX_EXCLUDE_BLOCK_COUNT = 20;
	public const int MAX_PLAYER_COUNT = 4;
	public const int MAX_STORYMODE_QUEST_COUNT = 3;
	public const int MAX_STORYMODE_INFO_LIST_COUNT = 20;
	public const int MAX_SUBSTORY_SUBPHASE_COUNT = 5;
	public const int MAX_STORY_CHAR_PIVOT = 5;
	public const int MAX_USER_POPUPSTORE_INFO_LIST_COUNT = 20;
	public const int MAX_BANNER_PATH = 128;
	public const int MAX_ITEM_GOOD_TICKET_PROB = 10;
    public const int MY_CARD_PACK_COMPONENT_COUNT = 8;
    /// <summary>
    /// Declared long, so sums and products built from it are done in 64 bits. 100,000,000 itself
    /// also fits in an int.
    /// </summary>
    public const long ONE_HUNDRED_MILLION = 100000000;
    public const int MAX_RANK_LADDER_GROUP_COUNT = 8;
    /// <summary>
    /// Guide popup types sit in the 10000 and 20000 ranges.
    /// </summary>
    public const int USER_GUIDE_POPUP_URL_LINK_TYPE = 10000;
    public const int USER_GUIDE_POPUP_URL_DIRECT_LINK_TYPE = 10001;
    public const int USER_GUIDE_POPUP_TENTEN_TYPE = 20001;
    public const int USER_GUIDE_POPUP_TIME_REWARD_TYPE = 20002;
    public const int MAX_GOODS_TRANSCEND_COUNT = 6;
    public const int MAX_GOODS_TRANSCEND_MATERIAL_COUNT = 5;
    public const int MAX_TODAY_SKILL_CARD_COUNT = 3;
	public const int MAX_SKILL_ENCHANT_COUNT = 2;
    public const int MAX_RANK_REWARD_COUNT = 2;
    public const int MAX_CHARACTER_GACHA_RANGE = 5;
	public const int MATCH_ROOM_WAIT_DURATION = 5;
	public const int MAX_SKILLCARD_MIX_TOOLTIP_LEN = 32;
	public const int MAX_SKILL_GACHA_COUNT = 5;
    public const int MAX_SKILL_CHARGING_TIME = 300;
    public const int MAX_TONE_LENGTH = 3;
    public const int MAX_SKILL_SOUND_TONE_LENGTH = 2;
	/// <summary>
	/// BGM volume is clamped to 0.2–0.6 on Unity's 0–1 volume scale.
	/// </summary>
	public const float MAX_BGM_VOLUME = 0.6f;
    public const float MIN_BGM_VOLUME = 0.2f;
    public const int MAX_DICE_STAR_COUNT = 6;
	public const int MAX_DICE_EFFECT_COUNT = 6;
	/// <summary>
	/// Equal to MAX_DICE_STAR_COUNT (6).
	/// </summary>
	public const int ENABLE_SECOND_DICE_STAR_COUNT = 6;
    /// <summary>
    /// The order of these keys is their index order. Code that indexes this array depends on it.
    /// </summary>
    public static string[] LADDER_GRADE_KEY = { "g", "p", "c" };
	/// <summary>
	/// The characters listed here are the set matched against nicknames. It includes escape
	/// sequences, so edit it with C# string escaping in mind.
	/// </summary>
	public const string NICKNAME_FILTER = "[]\x1f/`~|()#@+-^_\"'\\\n%!*@&= \u3000:<>\t";
	public const int MAX_IAP_VIP_BONUS_COUNT = 12;
	public const int MAX_VIP_PRIVILEGE_COUNT = 3;
	public const int MAX_MAKE_ITEM_PARTS = 10;
	public const int MAX_MAKE_ITEM_INFO = 30;
    public const int MAX_RANDOM_BOX_MAIL_COUNT = 10;
    public const int MAX_RANDOM_BOX_REWARD_COUNT = 5;
    public const int MAX_SELECT_BOX_MAIL_COUNT = 1;
	public const int MAX_SELECT_BOX_INDEX_COUNT = 5;
    public const int MAX_ITEM_GOODS_LEVEL = 10;
    public const int MAX_ITEM_CHARACTER_LEVEL = 20;
    public const int MAX_CUSTOM_EVENT_REWARD = 3;
	public const int MAX_CUSTOM_EVENT_VALUE = 10;
	public const int MAX_WINNING_REWARD_DISPLAY_COUNT = 5;
	public const int MAX_WARTER_MARK_SLOT = 4;
    public const int MAX_TIMEBOX_SLOT_COUNT = 3;
    public const int MAX_TIMEBOX_BONUS_GRADE_COUNT = 3;
	public const int MAX_SUB_DOLLAR_PRICING_INFO_COUNT = 10;

    public enum STANDARD_SCREEN
    {
        /// <summary>
        /// 1280 × 720 is a 16:9 reference resolution.
        /// </summary>
        WIDTH = 1280,
        HEIGHT = 720,
    }

  /// <summary>
  /// Values 0–4 are contiguous with no END marker, so a count has to be taken from the last member.
  /// </summary>
  public enum INSTANCE_TYPE
  {
    INSTANCE_TAKE_OVER = 0,
    INSTANCE_DICE_DOUBLE = 1,
    INSTANCE_BONUS_MONEY = 2,
    INSTANCE_CITY_CONQUEST = 3,
    INSTANCE_SECOND_DICE = 4,
  }

	public enum SAVE_LAST_GAME_TYPE
	{
		SAVE_NONE = 0,
		SAVE_SHIELD = 1,
		SAVE_BEGINNER = 2,
	};

  // 플레이 타입 (아웃게임에 있는 테스트로그인 독립적으로)
  public enum PLAY_TYPE
  {
    /// <summary>
    /// The *_BEGIN / *_END members are range markers, not modes. A mode belongs to a group when
    /// BEGIN &lt; value &lt; END, with both bounds excluded, e.g. 2..9 for individual play.
    /// </summary>
    PLAY_TYPE_BEGIN = 0,

    /// <summary>
    /// Groups 1–10, 11–19, 20–25 and 26–31 sit back to back. A new mode in one of them needs a free
    /// value inside its markers, so growing a group means moving the next group's numbers.
    /// </summary>
    PLAY_TYPE_INDIVIDUAL_BEGIN = 1,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE_NEWBE = 2,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE = 3,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO = 4,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_MASTER = 5,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_GRAND = 6,
    PLAY_TYPE_FREE_INDIVIDUAL_2 = 7,
    PLAY_TYPE_FREE_INDIVIDUAL_3 = 8,
    PLAY_TYPE_FREE_INDIVIDUAL_4 = 9,
    PLAY_TYPE_INDIVIDUAL_END = 10,

    PLAY_TYPE_TEAM_BEGIN = 11,
    PLAY_TYPE_GRADE_TEAM_4_ROOKIE = 12,
    PLAY_TYPE_GRADE_TEAM_4_PRO = 13,
    PLAY_TYPE_GRADE_TEAM_4_MASTER = 14,
    PLAY_TYPE_GRADE_TEAM_4_GRAND = 15,
    PLAY_TYPE_GRADE_TEAM_4_GUILD_MINOR = 16,
    PLAY_TYPE_GRADE_TEAM_4_GUILD_MAJOR = 17,
    PLAY_TYPE_FREE_TEAM_4 = 18,
    PLAY_TYPE_TEAM_END = 19,

    PLAY_TYPE_STANDALONE_BEGIN = 20,
    PLAY_TYPE_FREE_INDIVIDUAL_INVITE_2 = 21,
    PLAY_TYPE_FREE_INDIVIDUAL_INVITE_3 = 22,
    PLAY_TYPE_FREE_INDIVIDUAL_INVITE_4 = 23,
    PLAY_TYPE_FREE_TEAM_INVITE_4 = 24,
    PLAY_TYPE_STANDALONE_END = 25,

    PLAY_TYPE_PRACTICE_BEGIN = 26,
    PLAY_TYPE_SINGLE_TEST = 27,
    PLAY_TYPE_AI_2 = 28,
    PLAY_TYPE_AI_3 = 29,
    PLAY_TYPE_AI_4 = 30,
    PLAY_TYPE_PRACTICE_END = 31,

    /// <summary>
    /// 32 lies outside every BEGIN/END pair, so a group range check never classes this mode in any
    /// group.
    /// </summary>
    PLAY_TYPE_PROXY = 32,

    // 확장 플레이타입 (아웃게임에 있는 테스트로그인 독립적으로, 서브 스테이지 테이블 기반)
    PLAY_TYPE_INDIVIDUAL_EXTEND_BEGIN = 201,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_UNIVERSE = 202,            // 유니버스 입회
    PLAY_TYPE_GRADE_INDIVIDUAL_3_GUILD_MINOR = 203,         // 길드 입회
    PLAY_TYPE_GRADE_INDIVIDUAL_3_GUILD_MAJOR = 204,         // 길드 결성
    PLAY_TYPE_WINNING_STREAK_INDIVIDUAL_3 = 205,   // winning streak mode (GUIwinningStreak, POPUP_winning_popup_start)
    PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE_AI = 250,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO_AI = 251,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_MASTER_AI = 252,
    PLAY_TYPE_GRADE_INDIVIDUAL_3_GRAND_AI = 253,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_MASTER_AI = 254,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_GRAND_AI = 255,

    PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE = 260,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_PRO = 261,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_MASTER = 262,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_GRAND = 263,
    PLAY_TYPE_GRADE_INDIVIDUAL_2_UNIVERSE = 264,  // 유니버스
		PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE_AI = 265,
		PLAY_TYPE_GRADE_INDIVIDUAL_2_PRO_AI = 266,
		PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE_NEWBE = 267,
		PLAY_TYPE_GRADE_INDIVIDUAL_2_GUILD_MINOR = 268,         // 길드 입회
    PLAY_TYPE_GRADE_INDIVIDUAL_2_GUILD_MAJOR = 269,         // 길드 창설

    PLAY_TYPE_GRADE_INDIVIDUAL_2 = 270,    // 정액제 5턴승자(스토리모드 등에서 테이블로 설정)
    PLAY_TYPE_GRADE_INDIVIDUAL_3 = 271,    // 정액제 15턴종료(스토리모드 등에서 테이블로 설정)

    PLAY_TYPE_GRADE_TEAM_4 = 272,    // 팀 승리(스토리모드 등에서 테이블로 설정)
    PLAY_TYPE_GRADE_TEAM_4_AI = 273,
    PLAY_TYPE_GRADE_TEAM_4_AI_MASTER = 274,
    PLAY_TYPE_GRADE_TEAM_4_AI_GRAND = 275,

    PLAY_TYPE_INDIVIDUAL_EXTEND_END = 300,

    PLAY_TYPE_TEAM_EXTEND_BEGIN = 301,
    PLAY_TYPE_GRADE_TEAM_4_UNIVERSE = 302,

    PLAY_TYPE_TEAM_EXTEND_END = 400,

    // 토너먼트 타입 만들면 400번대 번호로 추가하면 됨.
    PLAY_TYPE_TOURNAMENT_BEGIN = 401,
    PLAY_TYPE_TOURNAMENT_INDIVIDUAL = 402,
    PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL = 403,
	PLAY_TYPE_SIEGE_INDIVIDUAL = 404,
	PLAY_TYPE_SIEGE_INDIVIDUAL_2_AI_GRAND = 405,
	/// <summary>
	/// 500 closes the tournament group, so 402–405 and any later additions up to 499 count as
	/// tournament modes.
	/// </summary>
	PLAY_TYPE_TOURNAMENT_END = 500,

	/// <summary>
	/// 501 lies above every group.
	/// </summary>
	PLAY_TYPE_TERMINATE = 501,

	PT_DEATH_NOTE = 901,	// modes the ingame quick-start button is hidden for (ingame_main.LoadPlayData.cs); above every group
	PT_RESTRICTION = 902,
	PT_ONLY_ONE = 903,
  };

  public enum TEAM_TYPE
  {
    TEAM_NONE = 0,
    TEAM_RED = 1,
    TEAM_BLUE = 2,
  }

  /// <summary>
  /// BEGIN = 0 is not an item. END = 35 is one past the last type, so a valid item type satisfies
  /// BEGIN &lt; t &lt; END.
  /// </summary>
  public enum ITEM_TYPE
  {
    ITEM_TYPE_BEGIN = 0,

    ITEM_TYPE_CASH = 1,      // 다이아몬드
    ITEM_TYPE_CASH_P = 2,    // 프리미엄 유료캐쉬
    ITEM_TYPE_GOLD = 3,    // 골드
    ITEM_TYPE_JOY = 4,    // 조이포인트
    ITEM_TYPE_DUST = 5,    // 레벨업 경험치
    ITEM_TYPE_SOCIAL = 6,    // 소셜포인트

    ITEM_TYPE_CHARACTER = 7,    // 캐릭터 아이템
    ITEM_TYPE_DICE = 8,    // 주사위 아이템
    ITEM_TYPE_SKILLCARD = 9,    // 스킬카드 아이템
		ITEM_TYPE_CHARACTER_TICKET = 10,   // 캐릭터 티켓
		ITEM_TYPE_SKILLCARD_TICKET = 11,   // 스킬카드 티켓
    ITEM_TYPE_INSTANCE = 12,    // 이니셜 아이템
    ITEM_TYPE_DICE_DUST_TICKET = 13,    // 주사위 먼지 아이템
    ITEM_TYPE_SKILLCARD_MIX = 14,    // 스킬카드 합성재료 아이템
    ITEM_TYPE_PACKAGE = 15,    // 패키지 아이템(랜덤)
    ITEM_TYPE_DAY_PASS = 16,    // 나들이권
    ITEM_TYPE_CHANGE_NICKNAME = 17,   // 닉네임 변경권
    ITEM_TYPE_DICE_DUST = 18,    // 주사위먼지 (효과없음)
    ITEM_TYPE_CHANNEL_TICKET = 19,   // 채널티켓
    ITEM_TYPE_MILEAGE_POINT = 20,   // 마일리지
    ITEM_TYPE_RANDOM_BOX = 21,		// 랜덤박스(메일에서 열기)
    ITEM_TYPE_GOODS = 22,			// 상점에 팔지 않는 굿즈 조각
    ITEM_TYPE_GOODS_TICKET = 23,		// 굿즈 티켓
    ITEM_TYPE_MYSTIC_POWDER = 24,   // 신비비비
    ITEM_TYPE_TOPAZ = 25,   // 토파즈
    ITEM_TYPE_CRAFT = 26,   // 조각 아이템 타입
    ITEM_TYPE_TIMEBOX = 27,	// 타임 박스
    ITEM_TYPE_DROP_REWARD = 28,   // 드랍보상 타입(드랍보상(개인특혜, 당일전송) 조회시 사용, 수령전송X)
    ITEM_TYPE_SELECT_BOX = 29,		// 셀렉트박스(아이템 지급시 원하는 아이템 선택후, 메일로 지급)
    ITEM_TYPE_SKILLENCHANT_MATERIAL = 30,		// 스킬 강화 재료
    ITEM_TYPE_SKILLENCHANT_TICKET = 31,		// 스킬 강화 개인특혜 우선적용 재료
    ITEM_TYPE_CHARACTER_HIDDEN_CARD = 32,		// 캐릭터 아이템 타입 (숨겨진 카드)
		ITEM_TYPE_SKILLMIX_MILEAGE_POINT = 33,		// 스킬합성 마일리지
		ITEM_TYPE_PURCHASE_MISSION = 34,		// 스피드 미션 티켓

		/// <summary>
		/// Adding a type means giving it 35 and moving END to 36.
		/// </summary>
		ITEM_TYPE_END = 35,
  }

  public enum ITEM_SKLL_GRADE
	{
		/// <summary>
		/// Unlike the grade enums above, this one starts at 2 and uses the grade itself as the
		/// value. The grades after 6 are variants given 7, 8 and 9, so the value is not a star
		/// count past 6.
		/// </summary>
		GRADE_2 = 2, 
		GRADE_3 = 3, 
		GRADE_4 = 4, 
		GRADE_5 = 5, 
		GRADE_6 = 6, 
		GRADE_6_PLUS = 7,
		GRADE_6_BLACK = 8,
		GRADE_6_INFINITY = 9, //무한합성
	}

  public enum DURATION_TYPE
  {
    DURATION_TYPE_COUNT = 1,   // 차감형
    DURATION_TYPE_TIME = 2,   // 시간
    DURATION_TYPE_ONCE = 3,   // 1회성
  }

  public enum DAY_BUFF_EVENT
  {
	/// <summary>
	/// BEGIN = 0 is a reset value. Real buffs run from 1 to 15, and END = 16 bounds that range.
	/// </summary>
	DAY_BUFF_BEGIN = 0,		//초기화

	DAY_BUFF_CONTINUOUS_WIN = 1,	// 승리연속
	DAY_BUFF_MINI_BATTLE = 2,	//삼쌍승
	DAY_BUFF_BETTING = 3,	//배팅
	DAY_BUFF_TOLL = 4,	//통행료
	DAY_BUFF_GOLD_COW = 5,	//황금소
	DAY_BUFF_RESORT = 6,	//리조트
	DAY_BUFF_GUILD_BATTLE = 7,	//길드적
	DAY_BUFF_MONOPOLY = 8,	//색깔
	DAY_BUFF_LOAN = 9,	//대출
	DAY_BUFF_CHARM = 10,	//마스코트
	DAY_BUFF_TAROT = 11,	//타로
	DAY_BUFF_BLACKHOLE = 12,	//태풍
	DAY_BUFF_HONGKONG = 13,	//홍콩
	DAY_BUFF_IDOL = 14,	//아이돌
	DAY_BUFF_SPA = 15,

	DAY_BUFF_END = 16,		//최대
  }

  public enum SYS_BUFF_EVENT
  {
	/// <summary>
	/// The same layout: real events run from 1 to 6, and END = 7 bounds them.
	/// </summary>
	SYS_BUFF_BEGIN = 0,		//초기화
	SYS_BUFF_GUILD_POINT = 1,	// 길드 포인트
	SYS_BUFF_CHARACTER_ENCHANT = 2,	//캐릭터 경험치
	SYS_BUFF_GOODS_ENCHANT = 3,	//굿즈 경험치
	SYS_BUFF_BONUS_EXP = 4,	// 보너스 경험치
	SYS_BUFF_INCREASE_GET_LP_POINT = 5,	// LP 증가
	SYS_BUFF_DECREASE_LOSE_LP_POINT = 6,	// LP 감소

	SYS_BUFF_END = 7,		//최대
  }

  public enum ABILITY_CONDITION_TYPE
  {
    /// <summary>
    /// 2 is not assigned.
    /// </summary>
    ACT_NONE = 0,
    ACT_GUILD_MATCH = 1,
    ACT_TEAM_MATCH = 3,
  }

  public enum ABILITY_TYPE
  {
    /// <summary>
    /// These values run 0–73 with no gap. They jump to 9999 and then to the banded bases after
    /// 10000.
    /// </summary>
    ABILITY_START_MONEY_BONUS = 0,   // 특능0
    ABILITY_PRISON_DISCOUNT = 1,   // 특능1
    ABILITY_TAX_DISCOUNT = 2,   // 특능2
    ABILITY_DEAL_TOLL_INCREASE = 3,   // 특능3
    ABILITY_RESORT_TOLL_INCREASE = 4,   // 특능4
    ABILITY_TOLL_DISCOUNT = 5,   // 특능5
    ABILITY_DICE_CONTROL = 6,   // 특능6
    ABILITY_MINI_BATTLE_REWARD_INCREASE = 7,   // 특능7
    ABILITY_SUPPORT_INVESTMENT = 8,   // 특능8
    ABILITY_SECRET_PATH = 9,   // 특능9
    ABILITY_MINI_BATTLE_FIGHTER = 10,   // 특능10
    ABILITY_LUCKY_LOAD_JUMP = 11,   // 특능11
    ABILITY_SPECIAL_BENEFIT = 12,   // 특능12
    ABILITY_RESCUE = 13,   // 특능13
    ABILITY_RAPID_GROWTH = 14,   // 특능14
    ABILITY_STRENGTHEN_BETTING = 15,   // 특능15
    ABILITY_STRENGTHEN_MONOPOLY = 16,   // 특능16
    ABILITY_GOOD_TAXPLAYER = 17,   // 특능17
    ABILITY_DOUBLE_BUYOUT = 18,   // 특능18
    ABILITY_CRISIS_TO_CHANCE = 19,   // 특능19
    ABILITY_STRENGTHEN_LANDMARK = 20,   // 특능20
    ABILITY_STRENGTHEN_VACATION = 21,   // 특능21
    ABILITY_GOLDENCOW_DOUBLE = 22,   // 특능22
    ABILITY_START_TO_PRISON = 23,   // 특능23
    ABILITY_TOLL_UP_BY_ARRIVE_MY_RESORT = 24,   // 특능24
    ABILITY_TOLL_UP_BY_ARRIVE_GOLDCOW = 25,   // 특능25
    ABILITY_GOOD_CROSS_TO_GO_START = 26,   // 특능26
    ABILITY_DOUBLE_BETTING = 27,   // 특능27
    ABILITY_TAKE_DROP_ITEM = 28,   // 특능28
    ABILITY_QUICK_BUILD = 29,   // 특능29
    ABILITY_STRENGTHEN_STACK_BUFF = 30,   // 특능30
    ABILITY_DICE_CTRL_UP_BY_ARRIVE_BLIZZARD_BLOCK = 31,   // 특능31
    ABILITY_DICE_CTRL_UP_BY_DICE_DOUBLE = 32,   // 특능32
    ABILITY_BUYOUT_BY_BETTING = 33,   // 특능33
    ABILITY_ATTACH_CHARM = 34,   // 특능34
    ABILITY_OWN_CITY_COUNT = 35,   // 특능35
    ABILITY_USE_RUNE = 36,   // 특능36
    ABILITY_SPECIAL_SUPPORT_JOY = 37,   // 특능37
    ABILITY_LP_POINT_INCREASE_MAP = 38,   // 특능38
    ABILITY_LOAN_INCREASE = 39,   // 특능39
    ABILITY_COLOR_MONOPOLY_TOLL_INCREASE = 40,   // 특능40
    ABILITY_GOLDENCOW_TOLL_INCREASE = 41,   // 특능41
    ABILITY_INCREASE_DICE_CONTROL_FIRST_TURN = 42,   // 특능42
    ABILITY_INCREASE_DICE_CONTROL_ARRIVE_BUFF_SLOT = 43,   // 특능43
    ABILITY_INCREASE_DICE_CONTROL_DICE_CONTROL_FAIL = 44,   // 특능44
    ABILITY_LANDMARK_TOLL_INCREASE = 45,  // 특능45
    ABILITY_BETTING_TOLL_INCREASE = 46,   // 특능46    
    ABILITY_IDOL_LANDMARK_TOLL_INCREASE = 47,   // 특능47
    ABILITY_IDOL_DEFENSE_WINNING_MOVE = 48,   // 특능48
    ABILITY_BETTING_CONTROL = 49,   // 특능49
    ABILITY_GOLD_COW_RUN = 50,   // 특능50
    ABILITY_DEFENCE_GROWTH_PANDA = 51,   // 특능51
    ABILITY_DEFENCE_DOLL = 52,   // 특능52
    ABILITY_DEFENCE_WATER_COW = 53,   // 특능53
    ABILITY_REPEAT_CITY_INCREASE_TOLL = 54,   // 특능54
    ABILITY_DEFENCE_BIRTHDAY_PARTY = 55,   // 특능55
    ABILITY_GOODS_CONTROL = 56,   // 특능56
    ABILITY_LOAN_INCREASE_DICE = 57,   // 특능57
    // 길드 스킨 특능
    ABILITY_GUILD_SKIN_DISCOUNT_GUILD_COIN_DONATE = 58,	// 길드 스킨1(길드 코인 기부 가격 할인)
    ABILITY_GUILD_SKIN_INCREASE_ALL_CHAR_STAT = 59,  // 길드 스킨2(전 캐릭터 능력 상승)
    ABILITY_GUILD_SKIN_DISCOUNT_GUILD_SHOP_ITEM = 60, // 길드 스킨3(길드 상점 할인)
    ABILITY_GUILD_SKIN_INCREASE_GUILD_POINT = 61, // 길드 스킨4(길드 포인트 보상량 증가)
    ABILITY_GUILD_SKIN_INCREASE_EMBLEM = 62, // 길드 스킨5(길드 엠블렘 활성화 단계 감소)
    // 스킬 특능
    ABILITY_DEFENCE_TAKEOVER = 63,   // 특능63
    ABILITY_DEFENCE_MIRROR = 64,   // 특능64
    ABILITY_BUILD_UP = 65,   // 특능65
    ABILITY_DISCOUNT_TOLL_BY_DICE = 66,   // 특능66
    ABILITY_REUSE_SCROLL = 67,   // 특능67
    ABILITY_DEFENCE_INTERCEPT = 68,   // 특능68
    ABILITY_SMALL_PERFUME = 69,   // 특능69
    ABILITY_STRENGTHEN_MONOPOLY_2 = 70,   // 특능70
    ABILITY_DEFENCE_WINNING = 71,   // 특능71
    ABILITY_DEFENCE_SLOW = 72,   // 특능72
    ABILITY_INC_DICECONTROL_BY_GET_CITY = 73,
    ABILITY_COIN_GAIN_UP = 74,           // dice ability (POPUP_dice_dust_compose)
    ABILITY_TYPE_DICE_TIME_EVENT = 75,   // dice ability raised by the dice event buff
    MOVE_ALPHABET_VALUE = 76,            // character ability (popup_player_info)

    // 캐릭터 기본 능력치 상승
    ABILITY_ALL_CHAR_STAT = 9999,

    // (인게임) 스킬 버프 상승, ~ START가 나오면 해당 다음 숫자를 더하면 인게임 스킬 특성이다.
    ABILITY_SKILL_BUFF_INCREASE = 10000,
    /// <summary>
    /// Same rule with a base of 20000, so 20000 + 5 = 20005. Bands are told apart only by the base,
    /// so offsets have to stay under 10000.
    /// </summary>
    ABILITY_SKILL_PROB_INCREASE = 20000,
	/// <summary>
	/// Same rule with a base of 30000. No upper bound is defined after it, so offsets above this
	/// base are not checked against another band here.
	/// </summary>
	ABILITY_SKILL_INFINITY = 30000,
  };

  public enum CHARACTER_ENCHANT_TYPE
  {
	/// <summary>
	/// BEGIN and GOOD share the value 0. C# allows duplicate enum values, but ToString on 0 may
	/// return either name, and a switch cannot list both as cases.
	/// </summary>
	CHARACTER_ENCHANT_TYPE_BEGIN = 0,

	/// <summary>
	/// Enchant kinds are zero-based, so END = 3 equals the count and can size an array indexed by
	/// this enum.
	/// </summary>
	CHARACTER_ENCHANT_GOOD = 0,
	CHARACTER_ENCHANT_GREAT = 1,
	CHARACTER_ENCHANT_EXCELLENT = 2,
	
	CHARACTER_ENCHANT_TYPE_END = 3,
  }

  public enum GOODS_ENCHANT_TYPE
  {
	/// <summary>
	/// Same layout as CHARACTER_ENCHANT_TYPE: BEGIN aliases the first real member and END is the
	/// count.
	/// </summary>
	GOODS_ENCHANT_TYPE_BEGIN = 0,

	GOODS_ENCHANT_GOOD = 0,
	GOODS_ENCHANT_GREAT = 1,
	GOODS_ENCHANT_EXCELLENT = 2,
	
	GOODS_ENCHANT_TYPE_END = 3,
  }

  public enum CHARACTER_GRADE_TYPE
  {
    /// <summary>
    /// Uses -1 for "no grade", matching NULL_VALUE, so it stays outside the zero-based index range.
    /// </summary>
    CHARACTER_GRADE_TYPE_NONE = -1,

    CHARACTER_GRADE_TYPE_BEGIN = 0,
    /// <summary>
    /// The name's number is the grade; the value is a zero-based index, offset by 2 (grade 2 → 0,
    /// grade 12 → 10). Don't compare the value with a displayed grade number without adding 2.
    /// </summary>
    CHARACTER_GRADE_TYPE_2 = 0,
    CHARACTER_GRADE_TYPE_3 = 1,
    CHARACTER_GRADE_TYPE_4 = 2,
    CHARACTER_GRADE_TYPE_5 = 3,
    CHARACTER_GRADE_TYPE_6 = 4,
    CHARACTER_GRADE_TYPE_7 = 5,
    CHARACTER_GRADE_TYPE_8 = 6,
    CHARACTER_GRADE_TYPE_9 = 7,

		CHARACTER_GRADE_TYPE_10 = 8,
		CHARACTER_GRADE_TYPE_11 = 9,
		CHARACTER_GRADE_TYPE_12 = 10,

		/// <summary>
		/// One past the last index: 11 entries, 0..10.
		/// </summary>
		CHARACTER_GRADE_TYPE_MAX = 11,
  }

  public enum GOODS_GRADE_TYPE
  {
    GOODS_GRADE_TYPE_BEGIN = 0,
    /// <summary>
    /// Same scheme as character grades: the value is the name's grade minus 2. MAX = 5 is the
    /// count.
    /// </summary>
    GOODS_GRADE_TYPE_2 = 0,
    GOODS_GRADE_TYPE_3 = 1,
    GOODS_GRADE_TYPE_4 = 2,
    GOODS_GRADE_TYPE_5 = 3,
    GOODS_GRADE_TYPE_6 = 4,

    GOODS_GRADE_TYPE_MAX = 5,
  }

  public enum DICE_GRADE_TYPE
  {
    DICE_GRADE_TYPE_BEGIN = 0,
    /// <summary>
    /// Here the offset is 1, not 2 (grade 1 → 0, grade 6 → 5). MAX = 6 is the count, the same
    /// number as MAX_DICE_STAR_COUNT.
    /// </summary>
    DICE_GRADE_TYPE_1 = 0,
    DICE_GRADE_TYPE_2 = 1,
    DICE_GRADE_TYPE_3 = 2,
    DICE_GRADE_TYPE_4 = 3,
    DICE_GRADE_TYPE_5 = 4,
    DICE_GRADE_TYPE_6 = 5,

    DICE_GRADE_TYPE_MAX = 6,
  }

  // 티켓 타입
  public enum TICKET_TYPE
  {
    /// <summary>
    /// Members of different ticket families reuse 0 and 1. The enum alone can't tell which family a
    /// value belongs to, and converting 0 or 1 to a name gives any one of the aliases.
    /// </summary>
    CHARACTER_NORMAL = 0,
    CHARACTER_CASH = 1,

    SKILLCARD_NORMAL = 0,
    SKILLCARD_CASH = 1,

    DICEDUST_NORMAL = 0,
    DICEDUST_PRIMIUM = 1,
	DICEDUST_VIP = 2,
	DICEDUST_VIP_EVENT = 3,
  }

  public enum CONTENT_LEVEL_LIMIT
  {
    /// <summary>
    /// The values run 0–7, and END = 8 is the count.
    /// </summary>
    LL_CRAFT = 0,         // 제작 컨텐츠 0, 캐릭터 제작
    LL_GUILD = 1,         // 길드 컨텐츠 1, 길드 제작
    LL_GOODS = 2,         // 굿즈       2, 굿즈 제작
    LL_WINNING_STREAK = 3,   // 연승 채널 3, 연승 채널 오픈
    LL_GRAND_CHANNEL = 4,   // 그랜드 채널 4, 그랜드 채널 오픈
    LL_UNIVERSE_CHANNEL = 5,   // 유니버스 채널 5, 유니버스 채널 오픈
    LL_INGAME_TOOL_TIP = 6,   // 인게임 용어사전6, 인게임 용어사전 정보 노출 및 숨기기
    LL_TIMECAPSULE = 7,				// 타임캡슐7, 타임캡슐 기능

		CONVENT_LEVEL_LIMIT_END = 8,	// 컨텐츠 제한 끝
    //'Convent Level Limit DB 컬럼명에 회색만 SET_NAMES로 사용되기 때문에 추가/변경/삭제 하는 경우 알려주세요.
  }

  public enum UI_LOCK_INFO_TYPE
  {
    /// <summary>
    /// Real lock targets run 1–37, and END = 38 bounds them.
    /// </summary>
    UI_LOCK_INFO_TYPE_BEGIN = 0,

    UI_LOCK_INFO_TYPE_SHOP = 1,   // 상점
    UI_LOCK_INFO_TYPE_GOLD_PLUS = 2,   // 골드충전
    UI_LOCK_INFO_TYPE_GEM_PLUS = 3,   // 캐쉬충전
    UI_LOCK_INFO_TYPE_GEM_CHARGE = 4,   // 캐쉬충전
    UI_LOCK_INFO_TYPE_DAILY_REWARD = 5,   // 데일리 리워드
    UI_LOCK_INFO_TYPE_JOY_MALL = 6,   // 조이몰

    UI_LOCK_INFO_TYPE_MISSION = 7,   // 일일미션
    UI_LOCK_INFO_TYPE_MAIL = 8,   // 메일
    UI_LOCK_INFO_TYPE_CHANNEL_TICKET_ROOKIE = 9,   // 챌린저 티켓
    UI_LOCK_INFO_TYPE_CHANNEL_TICKET_PRO = 10,   // 재벌 티켓
    UI_LOCK_INFO_TYPE_CHANNEL_TICKET_MASTER = 11,   // 명예 티켓
    UI_LOCK_INFO_TYPE_CHANNEL_TICKET_GRAND = 12,   // 시그니처 티켓
    UI_LOCK_INFO_TYPE_CHANNEL_TICKET_UNIVERSE = 13,   // 유니버스 티켓
    UI_LOCK_INFO_TYPE_GUILD_BATTLE = 14,   // 길드대전
    UI_LOCK_INFO_TYPE_WS_BATTLE = 15,   // 연승대전

    UI_LOCK_INFO_TYPE_GACHA_MALL_CHARACTER = 16,   // 캐릭터 가챠
    UI_LOCK_INFO_TYPE_CHARACTER_ENCHANT_SMELT = 17,   // 캐릭터 강화/제련
    UI_LOCK_INFO_TYPE_CHARACTER_TITLE = 18,   // 캐릭터 칭호
    UI_LOCK_INFO_TYPE_CHARACTER_SALE = 19,   // 캐릭터 목록
    UI_LOCK_INFO_TYPE_GACHA_MALL_SKILL = 20,   // 스킬 가챠
    UI_LOCK_INFO_TYPE_SKILL_PRESET = 21,   // 스킬 장착
    UI_LOCK_INFO_TYPE_SKILL_MIX = 22,   // 스킬 합성
    UI_LOCK_INFO_TYPE_GACHA_MALL_DICE_DUST = 23,   // 주사위먼지 가챠
    UI_LOCK_INFO_TYPE_POWDER_MALL = 24,   // 신비비비 합성
    UI_LOCK_INFO_TYPE_CRAFT = 25,   // 조각
    UI_LOCK_INFO_TYPE_COLLECT = 26,   // 도감
    UI_LOCK_INFO_TYPE_GUILD = 27,   // 길드
    // 쇼핑몰
    UI_LOCK_INFO_TYPE_BANNER_MALL = 28,   // 배너몰
    UI_LOCK_INFO_TYPE_PROMOTION_CHARACTER = 29,   // 기간한정 캐릭터 뽑기

    UI_LOCK_INFO_TYPE_RANKING = 30,   // 대전기록에서 순위(매우 중요한 정보가 될 수 있으니 신중한 검토 필요)

    // 캐쉬충전 컨텐츠(실결제 아이템) 탭
    UI_LOCK_INFO_TYPE_SHOP_RECOMMEND = 31,		// 추천
    UI_LOCK_INFO_TYPE_SHOP_DIAMOND = 32,		// 다이아
    UI_LOCK_INFO_TYPE_SHOP_GOLD = 33,		// 골드
    UI_LOCK_INFO_TYPE_SHOP_TOPAZ = 34,		// 토파즈
    UI_LOCK_INFO_TYPE_SHOP_SPECIAL = 35,		// 스페셜

    UI_LOCK_INFO_TYPE_LUXURY_MALL = 36,		// 럭셔리몰

    UI_LOCK_INFO_TYPE_GACHA_MALL_GOODS = 37,		// 굿즈 가챠

    UI_LOCK_INFO_TYPE_END = 38,
  }

  public enum MALL_TYPE
  {
    /// <summary>
    /// 0 marks an invalid mall, so a zero-initialised field reads as "no mall".
    /// </summary>
    MALL_TYPE_INVALID = 0,
    MALL_TYPE_JOYMALL = 1,
    MALL_TYPE_MILEAGE = 2,
    MALL_TYPE_TOPAZ = 3,
    MALL_TYPE_GACHA = 4,
    MALL_TYPE_WALLET = 5,
    MALL_TYPE_BANNER = 6,
    MALL_TYPE_RECOMMEND = 7,
    MALL_TYPE_MILEAGE_OLD = 8,
    MALL_TYPE_MYCARD_PACK = 9,
  }

  public enum MISSION_TYPES
  {
    DAILY = 0,   //(개인) 일일
    SEASON = 1,   //(길드미션) 시즌
    ACHIEVEMENT = 2,   //업적
    ATTENDANCE = 3,   //출석
	TIME = 4,		//타임보상
  }

  public enum MISSION_CATEGORY
  {
    /// <summary>
    /// The values are not contiguous (3, 4, 6–9, 11 and 13 are unused), so this enum can't be used
    /// as an array index.
    /// </summary>
    MC_NONE = -1,	// no category (MissionManager.AddOrUpdateMissionInfo skips such missions)
    MC_HIDDEN = 0,
    MC_DAILY = 1,   // 일일
    MC_ACHIEVE = 2,   // 업적
    MC_MEGAPHONE = 5,   // 조이몰
    MC_EVENT = 10,		// 이벤트
    MC_LINK = 12,		// 링크
	MC_GUIDE = 14,		// 가이드
	MC_SPECIAL_EVENT = 15,		// 중간정산
	MC_SPECIAL_LINK = 16,		// 링크
    MC_SPECIAL_MEGAPHONE = 17,		// 조이몰
  }

  public enum MISSION_LOG_TYPE
  {
    /// <summary>
    /// 0 means no log type. Values after 80 skip 81–89.
    /// </summary>
    MLT_NONE = 0, //없음0

    MLT_CONNECTED = 1, //접속1
    MLT_BUY_CHARACTER_4 = 2, //캐릭터 4등급 얻기2
    MLT_BUY_CHARACTER_5 = 3, //캐릭터 5등급 얻기3
    MLT_BUY_CHARACTER_COUNT = 4, //캐릭터 몇 명 얻었는 지4
    MLT_CHARACTER_STAR_GRADE = 5, //캐릭터의 몇 스타 등급 얻었는 지5
    MLT_CHARACTER_TYPE_AND_GRADE = 6, //캐릭터 type별 slot_type별 몇 등급 얻었는 지6
    MLT_ENCHANT_CHARACTER_COUNT = 7, //강화 버튼 몇 번 누른 지7
    MLT_ENCHANT_CHARACTER_TYPE_LEVEL = 8, //16전부 상대에서 ‘강화하기’ 버튼 중 몇 번 눌렀는 지 (level별 총합)8
    MLT_ENCHANT_CHARACTER_LEVEL = 9, //17에서 상대에서 level별 총합9
    MLT_SMELT_CHARACTER_COUNT = 10, //제련 버튼 몇 번 누른 지10
    MLT_SMELT_CHARACTER = 11, //첫 제련 실패/성공 시11
    MLT_OWN_CHARACTER = 12, //특정 캐릭터를 특정 개수만큼 보유하는 지12
    MLT_BUY_DICE_DUST = 13, //주사위 먼지 몇 번째 뽑았는지13
    MLT_BUY_DICE_TYPE = 14, //주사위 type별 몇 개 얻었 는 지14
    MLT_DICE_STAR_GRADE = 15, //주사위의 몇 스타 등급 얻었는 지15
    MLT_DICE_TYPE_AND_GRADE = 16, //주사위 type 별 몇 스타 등급 얻었는 지16
    MLT_ENCHANT_DICE_COUNT = 17, //주사위 강화 몇 버튼 누른 지17
    MLT_OWN_DICE = 18, //특정 주사위 n개 보유18
    MLT_BUY_SKILL_CARD = 19, //스킬카드 몇 번째 뽑았는 지19
    MLT_MIX_SKILL_CARD = 20, //스킬카드 합성 실패/성공 시20
    MLT_SKILL_CARD_TYPE = 21, //스킬 카드 type별 몇 개 얻었는 지21
    MLT_SKILL_CARD_STAR_GRADE = 22, //스킬 카드의 몇 스타 등급 얻었는 지22
    MLT_SCORING_SKILL_CARD = 23, //보유 스킬 카드의 스코어 수치가 n 이상 보유하는 지23
    MLT_BUY_GOODS_COUNT = 24, //굿즈 몇 번째 얻었는 지24
    MLT_GET_GOODS_TYPE = 25, //굿즈 type별 몇 개 얻었는 지25
    MLT_ENCHANT_GOODS_COUNT = 26, //굿즈 강화 버튼 몇 번 누른 지26
    MLT_ASSEMBLE_COMPLETE_ITEM = 27, //완성 조각 몇 번 만들었는 지27
    MLT_GET_GOLD = 28, //골드 획득28
    MLT_USE_CASH = 29, //캐쉬 사용29
    MLT_FRIENDS_COUNT = 30, //API→친구수 확인도 추가30
    MLT_USER_LEVEL = 31, //레벨 수치 확인31
    MLT_TREASURE_CUBE_REWARD = 32, //트레져 큐브 보상32
    MLT_SEND_GIFT_POINT = 33, //선물->선물포인트->보낸포인트33
    MLT_RECV_GIFT_POINT = 34, //선물->선물포인트->받은포인트34
    MLT_COMPLETE_DAILY_MISSION = 35, //데일리미션완료35
    MLT_JOIN_GUILD = 36, //가입길드36
    MLT_USE_RANK_REWARD = 37, //[통령선거] 클리어 보상 수령37
    MLT_BUY_INSTANCE_ITEM = 38, //[레어뽑기] 레어 뽑기 아이템 구매수38
    MLT_JOY_MALL_COUNT = 39, //[조이몰 구매] 오님부부 상품 구매수39
    MLT_HOT_DEAL = 40, //[핫딜 미니게임] 보상 수령40
    MLT_PLAY_TYPE_PRACTICE = 41, //[연습] 게임시작(횟수)41
    MLT_PLAY_TYPE_GRADE_AND_GUILD = 42, //[직위전-360m길드] 단체전(횟수)42
    MLT_PLAY_TYPE_GRADE_AND_GUILD_WIN = 43, //[직위전-360m길드] 단체전(승리)43
    MLT_PLAY_TYPE_GRADE_GRANDMASTER = 44, //[직위전-360m일반] 개인전(횟수)44
    MLT_PLAY_TYPE_GRADE_GRANDMASTER_WIN = 45, //[직위전-360m일반] 개인전(승리)45
    MLT_PLAY_TYPE_GRADE_GUILD_MAJOR = 46, //[직위전-180m길드] 단체전(횟수)46
    MLT_PLAY_TYPE_GRADE_GUILD_MAJOR_WIN = 47, //[직위전-180m길드] 단체전(승리)47
    MLT_PLAY_TYPE_GRADE_GUILD_MINOR = 48, //[직위전-90m길드] 단체전(횟수)48
    MLT_PLAY_TYPE_GRADE_GUILD_MINOR_WIN = 49, //[직위전-90m길드] 단체전(승리)49
    MLT_PLAY_TYPE_GRADE_INDIVIDUAL_NOT_GUILD = 50, //[직위전-360m일반, 180m일반, 90m일반] 개인전(횟수)50
    MLT_PLAY_TYPE_GRADE_MASTER = 51, //[직위전-180m일반] 개인전(횟수)51
    MLT_PLAY_TYPE_GRADE_MASTER_WIN = 52, //[직위전-180m일반] 개인전(승리)52
    MLT_PLAY_TYPE_GRADE_PRO = 53, //[직위전-90m일반] 개인전(횟수)53
    MLT_PLAY_TYPE_GRADE_PRO_WIN = 54, //[직위전-90m일반] 개인전(승리)54
    MLT_PLAY_TYPE_GRADE_ROOKIE = 55, //[직위전-신참의 방] 개인전(횟수)55
    MLT_PLAY_TYPE_GRADE_ROOKIE_WIN = 56, //[직위전-신참의 방] 개인전(승리)56
    MLT_PLAY_TYPE_GRADE_TEAM = 57, //[직위전-팀전] 팀전(횟수)57
    MLT_PLAY_TYPE_GRADE_TEAM_AND_GUILD = 58, //[직위전-원샷원킬-360m길드] 단체전(횟수)58
    MLT_PLAY_TYPE_GRADE_TEAM_AND_GUILD_WIN = 59, //[직위전-원샷원킬-360m길드] 단체전(승리)59
    MLT_PLAY_TYPE_GRADE_TEAM_WIN = 60, //[직위전-팀전] 팀전(승리)60
    MLT_PLAY_TYPE_GRADE_WIN = 61, //직위전(승리)61
    MLT_PLAY_TYPE_GUILD = 62, //[길드자유전] 단체전(횟수)62
    MLT_PLAY_TYPE_GUILD_WIN = 63, //[길드자유전] 단체전(승리)63
    MLT_PLAY_TYPE_WINNING_STREAK = 64, //[그레이트 챌린지 채널 참여(직위전-그레이트 챌린지)] 개인전(횟수)64
    MLT_PLAY_MAP = 65, //맵에 존재했던 수(중복제외)65
    MLT_INGAME_SUCCEED_BETTING = 66, //[배팅] 성공66
    MLT_INGAME_SUCCEED_BUYOUT = 67, //[바이 아웃] 성공67
    MLT_INGAME_SUCCEED_COLOR_MONOPOLY = 68, //[컬러독점-성채] 성공(횟수)68
    MLT_INGAME_SUCCEED_MINIGAME = 69, //[미니게임] 성공69
    MLT_INGAME_SUCCEED_PRISON_BREAK = 70, //[감옥 탈출] 성공70
    MLT_INGAME_TAKE_DONATE = 71,
    MLT_INGAME_TAKE_JOY_WIN = 72, //[승리조이포인트] 획득72
    MLT_INGAME_USE_SKILL_CARD = 73, //[인게임-스킬카드] 사용(횟수)73
    MLT_INGAME_DICE_ABILITY_TRIGGERED_COUNT = 74, //[주사위 능력치] 능력치 상승 발동(횟수)74
    MLT_INGAME_GOODS_ABILITY_TRIGGERED_COUNT = 75, //[굿즈 능력치] 능력치 상승 발동(횟수)75
    MLT_INGAME_OWN_GOLD_COW = 76, //[황금소] 사용(횟수)76
    MLT_SMELT_CHARACTER_GRADE_COUNT = 77, //캐릭터 군번별 몇 명 보유했는 지77
    MLT_PLAY_TYPE_GRADE_UNIVERSE = 78,	//[직위전-유니버스채널] 개인전(횟수)78
    MLT_PLAY_TYPE_GRADE_UNIVERSE_WIN = 79,	//[직위전-유니버스채널] 개인전(승리)(횟수)79
    MLT_SKILL_CARD_STAR_GRADE_FOR_MEGAPHONE = 80, //장착한 스킬 카드의 가장 높은 등급 확인(확성기 노출용)80
    /// <summary>
    /// 81–89 are not assigned here.
    /// </summary>
    MLT_CHARACTER_MIN_GRADE_AND_TYPE = 90, //장착한 캐릭터 가장 낮은 군번90
    MLT_DICE_MIN_STAR_GRADE_FOR_MEGAPHONE = 91, //장착한 주사위 가장 낮은 등급(확성기 노출용)91
    MLT_PARTICULAR_MIX_SKILL_CARD = 92, //특정 스킬 카드 합성(아이템)92
    MLT_USE_GOLD = 93, //골드 사용93
    MLT_USE_LUXURY_POINT = 94, //조이 포인트 사용94
    MLT_USE_TOPAZ = 95, //토파즈 사용95
    MLT_MIX_SKILL_CARD_GRADE_6 = 96, //스킬 카드6 합성96
    MLT_PLAY_TYPE_GRADE_INDIVIDUAL = 97, //[직위전-개인전(AI전 포함)] 횟수97
    MLT_GUILD_SHOP_DONATE_COUNT = 98, //[길드 창고 기부] 기부 횟수98
    MLT_GUILD_SHOP_BUY_COUNT = 99, //[길드 상점 구매] 구매 횟수99
    MLT_GUILD_EMBLEM_DONATE_COUNT = 100, //[길드 엠블렘 기부] 기부 횟수100
    MLT_GUILD_EMBLEM_CHARGE_COUNT = 101, //[길드 엠블렘 충전] 버튼 누른 횟수101
    MLT_MINIGAME_PLAY_COUNT = 102, //[미니게임] 횟수102
    MLT_MINIGAME_MOVE_COUNT = 103, //[미니게임] 맵 이동 횟수103
    MLT_SKILL_ENCHANT_COUNT = 104, //[스킬카드 각성] 각인 시도 횟수104
    MLT_SKILL_ENCHANT_ABILITY_CHANGE_COUNT = 105, //[스킬카드 각성] 각인 재적용 횟수105
    MLT_SKILL_ENCHANT_ABILITY_ID = 106, //[스킬카드 각성] 각인 스킬ID확인106
    MLT_BILLING_PROMOTION = 107, //[결제 미션용] 팝업 노출을 위한 로그107
    MLT_TOURNAMENT_OBSERVE_COUNT = 108, //[1일 1회 조이 월드 랭킹전 관전하기] 기존 로그와 별도로 기록108
    MLT_MINIGAME_SCORE = 109, //[미니게임] 최종보상획득제외109
    MLT_BUY_DICE_DUST_TICKET = 110, //주사위 먼지 전용석 몇 번째 뽑았는지110
    MLT_CHANGE_NICKNAME_COUNT = 111, //닉네임 변경 횟수111
    MLT_PLAY_TYPE_GUILD_TEAM_WIN = 112, //[길드팀전] 전체(승리)112
    MLT_LADDER_POINT = 113, //[글로리 레더 포인트]113
    MLT_GENIUS_LEAGUE_REWARD = 114, //[천재소년 랭킹전] 보상 달성114
    MLT_PLAY_TODAY_MAP = 115, //[최근 하루동안 한 번은 플레이한 맵115
    MLT_WIN_TODAY_MAP = 116, //[최근 하루동안 승리한 모든 맵에서 플레이]116
    MLT_EQUIP_HIDDEN_CARD = 117, //[숨겨진 카드 - 장착한 횟수] 최초 1회만116
    MLT_BUY_POWDER_MALL = 118, 		// 117     신비가루 상품 구매
    MLT_SMELT_GOODS = 119,           //118     굿즈 분해 (흡수 재료)
    MLT_GUIDE_MISSION = 120,			//119 가이드 미션
    MLT_EQUIP_DICE = 121,        //120		주사위 장착
    MLT_PLAY_GAME_WITH_EQUIP_DICE = 122,        //121		지정된 주사위로 게임시작
    MLT_ENCHANT_SKILL_CARD = 123,        //122		스킬 각성
    MLT_ENCHANT_SKILL_CARD_ABILITY = 124,        //123		각성 발동 스킬 ID
    MLT_GRADE_CHARACTER_ACHIEVE_LEVEL = 125,        //124		캐릭터 군번의 업적 레벨 수치확인
    MLT_EQUIP_GRADE_CHARACTER = 126,        //125		군번의 캐릭터 장착
    MLT_PLAY_GAME_WITH_GRADE_CHARACTER = 127,				//126		군번이 장착된 플레이어로 게임플레이
    MLT_EQUIP_GOODS = 128,					//127		굿즈 장착
    MLT_ENCHANT_GOODS = 129,					//128		굿즈 강화
    MLT_GET_GOODS_BY_SMELT = 130,							//129		흡수로 얻은 횟수 확인
    MLT_GET_GOODS_BY_FIXED_SMELT = 131,			//130		굿즈 고정 제련
    MLT_PLAY_GAME_WITH_EQUIP_GOODS = 132,     //131		지정된 굿즈로 게임시작
    MLT_EQUIP_GOODS_COUNT = 133,				//132		장착중인 굿즈 수확인
    MLT_EQUIP_GRADE_GOODS_COUNT = 134,				//133		장착중인 등급별 굿즈 수확인
    MLT_CHARACTER_BOOK = 135,					//134		캐릭터도감수집
    MLT_GOODS_BOOK = 136,					//135		굿즈도감수집
    MLT_SKILL_CARD_BOOK = 137,					//136		스킬카드도감수집
    MLT_PLAY_STORY = 138,					//137		스토리모드 플레이
    MLT_COMPLETE_STORY = 139,					//138		스토리모드 챕터 클리어
    MLT_SHOW_MAILBOX = 140,						//139		우편함 조회
    MLT_EQUIP_SKILL_CARD = 141,					//140		스킬카드 장착
    MLT_USE_SKILL_CARD_IN_GAME = 142,					//141		게임플레이중 스킬카드 사용
    MLT_SHOW_BANNER_MALL = 143,						//142		배너몰 조회
    MLT_PLAY_TESTMODE = 144,					//143		테스트모드 게임플레이 (테스트모드 설정값 조건체크)
    MLT_BUY_LUXURY_MALL = 145,						//144		럭셔리몰 상품 구매
    MLT_BUY_GOODS_INVENTORY = 146,					//145		굿즈 상점 구매
    MLT_BUY_RECOMMEND_MALL = 147,				//146		추천 상점 구매
    MLT_INSTALL_TIMEBOX = 148,					//147		타임 박스 설치하기
    MLT_REWARD_TIMEBOX = 149,					//148		타임 박스 설치 완료 후 보상 확인하기
    MLT_SKILLMIX_MILEAGE_REWARD = 150,				//149		스킬 합성 마일리지 수령
    MLT_MAX_JOY_CLEAR = 151,					//150		조이 맥스 클리어
	MLT_RECORD_BUTTON = 152,				  //151   업적 기록하기 버튼
	MLT_DAILY_REWARD  = 153,						//152   일일 보상 창 보기
	MLT_ATTENDANCE_REWARD = 154,				//153   출석 보상 창 보기
	MLT_TIME_REWARD = 155,						//154   타임 보상 창 보기
	MLT_CHAT_NORMAL_INPUT = 156,		  //155		일반 채팅 입력
	MLT_CHAT_GUILD_INPUT = 157,					//156		길드 채팅 입력
	MLT_INGAME_PASS_START_COUNT = 158,			//157	인게임 출발칸 엔트리
	MLT_INGAME_SEASON_MAP_PLAY = 159,			//158	시즌 연습	
	MLT_INGAME_SEASON_MAP_PLAY_WIN = 160,			//159	시즌 연습
	MLT_INGAME_STORY_MODE_WIN = 161,			//160	스토리 영역
	MLT_INGAME_WIN_TURNCOUNT = 162,			//161	승리턴 카운트
	MLT_MOVE_RANKING_MENU = 163,				//162	랭킹 메뉴
	MLT_MOVE_JOYMALL_MENU = 164,				//163	조이몰 메뉴
	MLT_EQUIP_CHARACTER_TITLE = 165,		//164	캐릭터 칭호 장착
	MLT_MOVE_MYCARDPACK_MENU=166,				//165	마이카드팩 메뉴
	MLT_SKILLCARD_EDITION = 167,				//166	스킬 에디션 플레이
	MLT_INGAME_TAKE_TOTAL_JOY_WIN=168,				//인게임 승리시 조이포인트 획득량
	MLT_MOVE_HALL_OF_FRAME = 169,				//프로필 프레임 페이지 이동
	MLT_REWARD_MISSION = 170,				//미션 일괄초기화
	MLT_REQ_FRIEND = 171,				//친구관련
	MLT_SHOW_MT_PURCHASE_LIST=172, 				//구매미션 목록 보기
	MLT_SMELT_CHARACTER_OVER_GRADE = 173, 			//장착하고 있는 캐릭터의 군번보다 높은 군번의 캐릭터를 분해
	MLT_SMELT_GOODS_OVER_GRADE = 174, 			//장착하고 있는 굿즈 군번보다 높은 등급의 굿즈를 분해
	MLT_GUILD_ATTENDANCE_REWARD = 175, // 길드출석보상
	MLT_GUILD_RANKKING = 176, // 보유자원 길드 순위보기 
	MLT_GUIDE_MISSION_RECIEVE_REWARD = 177, // 가이드 미션 완료 보상
	MLT_TRANSCEND = 178, // 굿즈 초월
	MLT_TRANSCEND_GRADE = 179, // 굿즈 초월 레벨 n 이상
	MLT_SHOW_MT_MISSION_LIST = 180, // 속성별 미션 확인
	MLT_MOVE_COMPLETE = 181, 			// 이동도착
	MLT_TRANSCEND_GRADE_MORE = 182, // 굿즈 초월 레벨 n 이상 누적회차
	MLT_USE_BLUE_SCROLL_IN_GAME = 183,			// 게임 플레이 도중 블루 스크롤 획득, 사용 확인
	MLT_USE_RED_SCROLL_IN_GAME  = 184,			// 게임 플레이 도중 레드 스크롤 획득, 사용 확인 
	MLT_MAIN_STORY_VIEW			= 185,			// 메인스토리 조회
	MLT_USE_SECOND_DICE			= 186,			// 게임 플레이 도중 2차 주사위 획득 및 사용 확인
  }

  // 미션 요구사항 type
  public enum MISSION_REQUIREMENT_TYPE
  {
    MRT_REQUIRE_LIST = 1,
  }

  public enum DETAIL_INFO_TYPE
  {
    DETAIL_INFO_TYPE_PRIVATE = 0,     // (자신+친구) N초
    DETAIL_INFO_TYPE_PUBLIC = 1,      // (친구)       M초
  }

  public enum GUILD_USER_EVENT
  {
    GUILD_USER_INVATE = 0,   // 가입
    GUILD_USER_BANISH = 1,   // 추방
  }

  public enum GUILD_USER_GRADE
  {
    /// <summary>
    /// A lower value means a higher role: master 0, admin 1, user 2, mercenary 3.
    /// </summary>
    GUILD_USER_MASTER = 0,   // 마스터
    GUILD_USER_ADMIN = 1,   // 어드민
    GUILD_USER_USER = 2,   // 일반
	GUILD_USER_MERCENARY = 3,   // 용병
  }

	public enum GUILD_SHOP_TYPE
	{
		GUILD_SHOP_NORMAL = 0,
		GUILD_SHOP_BUFF = 1,
	}

  public enum GUILD_COMMON_REWARD_INFO
  {
    NONE = 0,
    GUILD_COIN_DONATE = 1,
    GUILD_MISSION_CLEAR = 2,
    GUILD_STAMP = 3,
    GAME_PLAY = 4,
	GUILD_EMBLEM_CHARGE=5
  }

  public enum GUILD_HISTORY_TYPE
  {
    GUILD_HISTORY_CREATE = 1,
    GUILD_HISTORY_JOIN = 2,
    GUILD_HISTORY_LEAVE = 3,
    GUILD_HISTORY_BANISH = 4,
    GUILD_HISTORY_ADMIN_UP = 5,
    GUILD_HISTORY_ADMIN_DOWN = 6,
    GUILD_HISTORY_MASTER_CHANGE = 7,
    GUILD_HISTORY_CHANGE_ABOUT = 8,
    GUILD_HISTORY_CHANGE_NOTICE = 9,
    GUILD_HISTORY_CHANGE_FLAG = 10,
    GUILD_HISTORY_GUILD_BATTLE_WIN = 11,
    GUILD_HISTORY_SHOP_LEVEL_UP = 12,
    GUILD_HISTORY_EMBLEM_LEVEL_UP = 13,
    GUILD_HISTORY_EMBLEM_ACTIVE = 14,
    GUILD_HISTORY_MASTER_DELEGATION = 15,
    GUILD_HISTORY_STAMP_LEVEL_UP = 16,
    GUILD_HISTORY_GUILD_LEVEL_UP = 17,
	GUILD_HISTORY_MERCENARY_IN = 18,
	GUILD_HISTORY_MERCENARY_OUT = 19,
	GUILD_HISTORY_CHANGE_GUILDNAME = 20,
	GUILD_HISTORY_CHANGE_GUILD_SKIN = 21,
	GUILD_HISTORY_FIXED_GUILD_SKIN = 22,
  }

  public enum ROOM_STATE
  {
    /// <summary>
    /// The states run in lifecycle order from WAIT to DELETE. END = 5 is the upper bound, not a
    /// state.
    /// </summary>
    ROOM_STATE_NONE = 0,
    ROOM_STATE_WAIT = 1,  //대기실
    ROOM_STATE_PLAY = 2,  //게임
    ROOM_STATE_PLAY_END = 3,  //게임 종료된 상황
    ROOM_STATE_DELETE = 4,  //게임 종료후 삭제
    ROOM_STATE_END = 5,
  }

  public enum PLAY_TYPE_GRADE
  {
    /// <summary>
    /// NONE = 0, then channel tiers 1–5 in ascending order.
    /// </summary>
    NONE = 0,
    ROOKIE = 1,
    PRO = 2,
    MASTER = 3,
    GRAND = 4,
    UNIVERSE = 5,
  }

  public enum GUILD_RANK_GRADE
  {
	/// <summary>
	/// A lower value means a higher rank, with DIAMOND = 1. NONE = 0 sits outside the ranking.
	/// </summary>
	NONE = 0,
	DIAMOND = 1,
	PLATINUM = 2,
	GOLD = 3,
	SILVER  = 4,
	BRONZE = 5,
  }

  public enum RANK_LADDER_GROUP_GRADE
  {
    /// <summary>
    /// Tiers run from CHALENGER = 1 down to BRONZE = 7. BATCH = 8 comes after them, and END = 9
    /// bounds the range.
    /// </summary>
    RANK_LADDER_GROUP_NONE = 0,
    RANK_LADDER_GROUP_CHALENGER = 1,
    RANK_LADDER_GROUP_MASTER = 2,
    RANK_LADDER_GROUP_DIAMOND = 3,
    RANK_LADDER_GROUP_PLATINUM = 4,
    RANK_LADDER_GROUP_GOLD = 5,
    RANK_LADDER_GROUP_SILVER = 6,
    RANK_LADDER_GROUP_BRONZE = 7,
    RANK_LADDER_GROUP_BATCH = 8,
	RANK_LADDER_GROUP_END = 9,
  }

  public enum USER_READY_STATE
  {
    USER_READY_STATE_NONE = 0,
    USER_READY_STATE_OK = 1,
  }

  public enum PLAYER_STATE
  {
    PLAYER_STATE_NONE = 0,
    PLAYER_STATE_PLAYING = 1,
    PLAYER_STATE_WAIT_LOADING = 2,      // 인게임씬 로딩완료 대기
    PLAYER_STATE_WAIT_CONFIRM_CONTINUE = 3,      // 결과창 혹은 기타 확인 대기
    PLAYER_STATE_RESULT = 4,
  }

  public enum CHANNEL_ENTER_TYPE
  {
    POSSIBLE = 0,  //입장 조건 가능
    USE_TICKET = 1,  //연승권 사용 필요
    IMPOSSIBLE = 2,  //강등 현상으로 인해 입장 불가
  }

  public enum MYCARD_PACK_TYPE
  {
    MYCARD_PACK_TYPE_JOYMALL = 1,
  }

  public enum ENDTIME_TYPE
  {
    NORMAL_USER_STAMP = 1,
    MYCARD_PACK = 2,
  }

  public enum SEX_TYPE
  {
    SEX_TYPE_FEMALE = 0, //여성
    SEX_TYPE_MALE = 1, //남성
    SEX_TYPE_PRIVATE = 2, //비공개
  }

  public enum TOURNAMENT_STAGE_DEPTH
  {
    /// <summary>
    /// -1 means no stage. Stages 0–8 are zero-based depths.
    /// </summary>
    TSD_NONE = -1,
    TSD_STAGE0 = 0,
    TSD_STAGE1 = 1,
    TSD_STAGE2 = 2,
    TSD_STAGE3 = 3,
    TSD_STAGE4 = 4,
    TSD_STAGE5 = 5,
    TSD_STAGE6 = 6,
    TSD_STAGE7 = 7,
    TSD_STAGE8 = 8,
  }

  public enum TOURNAMENT_MATCH_RESULT
  {
    /// <summary>
    /// 0 means no result yet, so a zero-initialised record reads as not played.
    /// </summary>
    TMR_NONE = 0,
    TMR_LOSE = 1,
    TMR_WIN = 2,
  }
  

  public enum TOURNAMENT_LOBBY_STATE
  {
    /// <summary>
    /// The values follow the order the lobby moves through, from announcement (0) to close (7).
    /// </summary>
    TOURNAMENT_NONE = 0,	//	0 : 대회예정(알림처리)
    TOURNAMENT_REGIST = 1,	//	1 : 대회 등록받음
    TOURNAMENT_WAIT_OPEN = 2,	//	2 : 대회시작 대기중
    TOURNAMENT_MATCH_JOIN = 3,	//	3 : 경기 참여중
    TOURNAMENT_MATCH_WATCH = 4,	//	4 : 경기 관전중
    TOURNAMENT_MATCH_MAP = 5,	//	5 : 경기시작 대기중
    TOURNAMENT_REWARD = 6,	//	6 : 경기결과 대기중
    TOURNAMENT_CLOSE = 7,	//	7 : 대회마감(시상)
    TOURNAMENT_MAX = 8,		// count of the states above (GUITournamentLobbyButton's button list)
  }

  public enum TOURNAMENT_STATE
  {
    /// <summary>
    /// The phases run in order from 0 to 5, each preparation state just before the state it leads
    /// into.
    /// </summary>
    TST_NONE = 0,
    TST_DOING_REGISTRATION = 1,
    TST_PREPARE_DOING_TOURNAMENT = 2,
    TST_DOING_TOURNAMENT = 3,
    TST_PREPARE_RESULTING = 4,
    TST_RESULTING = 5,
  }

  public enum USER_MISSION_TYPE
  {
    /// <summary>
    /// 0 is reserved for "none" and is not used as a mission type.
    /// </summary>
    MT_NONE = 0,  //[사용하지 않음]

	MT_CALENDAR = 1,	//	달력식보상 : 접속 연속 달력식 보상
    MT_DAILY = 2,	//	일일미션	 :	1일 단위 주어지는 미션(최대가능횟수를 정해줘서 오버되지 않게 해야한다.)

    MT_LOCALLOGIN = 3,	//	달성식보상 : 특정조건 달성하면 보상주는 방식
    MT_ACHIEVE = 4,	//

    MT_GUIDE = 5,	//	가이드식보상: 게임 가이드미션식 보상

    MT_PERIOD_MAIN = 6,	//	주력미션 : 2주단위의 주력미션 (길드스킨적용이 됨)
    MT_PERIOD_SUB = 7,	//	부차미션	:	2주단위의 부차미션 (보너스스킨, 엠블렘 적용)

    MT_GUILD_DAILY = 8,	//	길드 일일 미션
    MT_GUILD_WEEKLY = 9,	//	길드 주간 미션

	MT_PURCHASE_MAIN = 10,	//	구매연동형 주력 미션 (길드스킨 미적용)
	MT_PURCHASE_SUB = 11,	//	구매연동형 부차 미션(보너스스킨 미적용, 길드엠블렘 미적용)

	MT_GUILD_SKIN = 12, //	길드 스킨 미션 달성

	MT_MAIN_STORY = 13, // 	메인 스토리 미션(보너스스킨, 엠블렘 적용)
  }

  public enum MAIL_STRING_TYPE
  {
    STRING_NORMAL = 0,
    STRING_INDEX = 1,
    STRING_MISSION = 2,
  }

  public enum CREATE_ITEM_RESULT
  {
    /// <summary>
    /// Failure is -1, so 0 ("nothing combined") and the positive values stay distinct from it.
    /// </summary>
    CREATE_ITEM_FAILED = -1,		//조각 미조합 실패
    CREATE_ITEM_NONE = 0,		//조각 미조합
    CREATE_ITEM_SUCCESS = 1,		//조각 조합 성공
    CREATE_ITEM_UPGRADE = 2,		//조각 조합 성공_강화됨
    CREATE_ITEM_REWARD = 3,		//경품 쿠폰(토파즈)
  }

  public enum SNSTYPE
  {
    SNS_BEGIN = 0,
    /// <summary>
    /// SNS_BEGIN and SNS_GUEST are both 0. SNS_END = 3 is one past the last provider, so a valid
    /// type lies in 0 ≤ t &lt; SNS_END.
    /// </summary>
    SNS_GUEST = 0,   // 게스트
    SNS_DRADEVO = 1,   // 조이플(OpenId)
    SNS_KAKAO = 2,   // 카카오톡
    SNS_END = 3,
  }

  public enum VIP_PRIVILEGE_TYPE
  {
    VIP_PRIVILEGE_BEGIN = 0,

    /// <summary>
    /// BEGIN aliases the first privilege and END = 3 is the count, matching
    /// MAX_VIP_PRIVILEGE_COUNT.
    /// </summary>
    VIP_PRIVILEGE_CHARACTER_TICKET = 0,	//상급 캐릭터 드랍
    VIP_PRIVILEGE_SKILLCARD_TICKET = 1,	//상급 스킬 드랍
    VIP_PRIVILEGE_GOODS_TICKET = 2,	//상급 굿즈 드랍

    VIP_PRIVILEGE_END = 3,
  }

  public enum TEST_MODE_SETTING_STATE
  {
	SKILLCARD = 0,			//스킬플래그
	CHARACTER = 1,			//캐릭터플래그
	DICE = 2,			//주사위플래그
	SECOND_DICE= 3,			//2차 주사위플래그
	GOODS = 4,			//굿즈플래그.
  }

  public enum MatchingNoticeCause
  {
    MNC_NONE = 0,
    MNC_HOST_GONE = 1,
    MNC_JOIN_FAILED = 2,
    MNC_MATCHING_BREAKED = 3,    // 자신이 방에 나왔거나, 팅겼음.
    MNC_GUEST_GONE = 4,    // 사용안함
    MNC_USER_UNABLE = 5,    // 현재 방에 설정된 uid 정보 이외의 유저가 입장 시도 할 때.
    MNC_LEAVE_HOST = 6,    // 끝난 게임 방에 레이팅 처리를 위해 기다리다가 나왔을 때
    MNC_START_FAILED = 7,    // 게임 시작이 실패했을 때.
    MNC_LEAVE_MATCH_SCENE = 8,    // 매치씬에서 나갔을 때
    MNC_JOY_UNSUITABLE = 9,    // 조이머니 부족으로 인해 매치씬에서 나갔을 때
    MNC_INSTANCE_UNSUITABLE = 10,   // 인스턴스 아이템 사용 조건(예-레벨 제한)에 부적합하여 매치씬에서 나갔을 때
    MNC_CANNOT_LEAVE_MATCH = 11,   // 게임에 있는 매치씬을 나가지 못하게 막는 경우
    MNC_DUO_TO_MATCH = 12,	//로비에서 매칭으로 이동합니다
    MNC_GUILD_UNSUITABLE = 13,   // 실시간 길드 정보의 문제로(예-길드탈퇴, 포인트) 매치씬에서 나갔을 때
    MNC_GUILD_PLAY_OVER = 14,   // 조건에 맞지 않는 길드 플레이로 매치씬에서 나갔을 때
    MNC_GUEST_IS_TOURNAMENT_PLAYER = 15,   // 토너먼트 플레이어로 인하 멈춤
	MNC_UNIVERSE_CHANNEL_CLOSE = 16,   // 유니버스 채널이 마감되어 사용 불가함
	MNC_GUILD_SHOP_UNSUITABLE = 17,   // 실시간 길드 상정 정보의 문제로(예-길드탈퇴, 보유코인) 매치씬에서 나갔을 때
	MNC_GUILD_JOY_MIN = 18,   // 조이머니 최소금액 조건으로 인해 매치씬에서 나갔을 때
    MNC_GUEST_IS_LEAGUE_TOURNAMENT_PLAYER = 19,   // 천재소년 토너먼트 플레이어로 인하 멈춤
    // Causes that the GC_MATCHING_NOTICE handler (NetworkProcess.MessageReceiver) tests.
    CAUSE_APPLY_AI = 20,
    CAUSE_NEW_DETECT = 21,
    CAUSE_GUEST_INVITE_CANCLE = 22,
    CAUSE_GUEST_INVITE_FAIL_NO_MONEY = 23,
    CAUSE_WRONG_NICK = 24,
    CAUSE_USER_BAN_TIMEOUT = 25,
    CAUSE_NOSKILL_VALID = 26,
    CAUSE_OMMIT_CHARACTER_NUM = 27,
    CAUSE_INGAME_PAUSE = 28,
    CAUSE_INGAME_RESTART = 29,
    CAUSE_LEAVE_USER = 30,
    CAUSE_CANCEL_WAIT = 31,
    CAUSE_CANCEL_GUESR_INVITE = 32,
    CAUSE_GUEST_START = 33,
    CAUSE_GUEST_INVITE = 34,
    CAUSE_NEXT_START = 35,
  }

  // The GC_MATCHING_NOTICE cause for a player an operator removed (ingame_main.Events.cs); a value no other cause uses.
  public enum RESULT_CODE
  {
    EC_USER_EXIT_BY_ADMIN = 36,
  }

  public enum WEB_REFRESH_TYPE
  {
    PRODUCT_BONUS = 0,       // 추가보너스
    ALL_MALL_INFO = 1,       // 모든 상품 정보
    DISPLAY_IMAGE_INFO = 2,      // Display Image 정보
    MISSION = 3,          // 장기 미션 정보
    SKILLMIX_HOTTIME = 4,         // 스킬합성 핫타임
    ITEM_GET_INFO = 5,        // 아이템 획득 비율 정보
    USER_GUIDE_POPUP = 6,     // 게임 가이드 팝업 정보
    JOY_MALL = 7,             // joy mall (POPUP_lobby_popup_joymall)
    WRT_SKILLCARD_POINT = 8,  // luxury shop skill card points (LobbySceneMessage)
    WRT_GOODS_POINT = 9,      // luxury shop goods points
  }

  public enum eURL_TYPE
  {
    NONE = 0,
    COMMUNITY = 1,  // 커뮤니티
    RULEBOOK = 2,   // 룰북
    CUSTOMER_CENTER = 3,   // 고객센터
    POLICY = 4,   // 운영정책
    MARKET_REVIEW = 5,		// 마켓 리뷰
    TEN_TEN_PROMOTION = 6,   // 텐텐
    NOTICE = 7,   // 일차공지(일차 꾸기 전에 임시로 사용)
    COMMUNITY_ICON = 8,
	VERIFY_EMAIL = 9, // 이메일인증
	PROB_OPEN = 10, //확률공개
  }

  public enum DATATABLE_VERSION
  {
    GLOBAL_VERSION = 1,
    CHINA_VERSION = 2,
  }

  public enum DATATABLE_GROUP
  {
    /// <summary>
    /// The default group is 0, the lettered groups are 1–4, and END = 5 is the count.
    /// </summary>
    DATATABLE_DEFAULT = 0,
    DATATABLE_A = 1,
    DATATABLE_B = 2,
    DATATABLE_C = 3,
    DATATABLE_D = 4,

    DATATABLE_END = 5,
  }

  /// <summary>
  /// Private, so it can only be used inside Define, unlike the public enums here.
  /// </summary>
  private enum TUTORIAL_TYPE
  {
    TUTORIAL_NORMAL = 0, //주사위 튜토리얼
    TUTORIAL_ENCHANT_CHARACTER = 1,
    TUTORIAL_BUY_DICE = 2,
    TUTORIAL_MIX_SKILLCARD = 3,
    TUTORIAL_BUY_GOODS = 4,
    TUTORIAL_ENCHANT_GOODS = 5,
    TUTORIAL_SMELT_GOODS = 6,
	TUTORIAL_SKILL_ENCHANT = 7,
  }

  public enum TUTORIAL_STATE
  {
    TUTORIAL_STATE_NONE = 0,
    TUTORIAL_STATE_SUCCESS = 1,
    TUTORIAL_STATE_EXIT = 2,
  }

  public enum CUSTOM_EVENT_VALUE_STATE
  {
    CUSTOM_EVENT_VALUE_NONE = 0,
    CUSTOM_EVENT_VALUE_SUCCESS = 1,
    CUSTOM_EVENT_VALUE_REWARD = 2,
  }

  public enum STAGE_TYPE
  {
	NONE = 0,
	SINGLE = 1,
	FREE = 2,
	EVENT = 3,
  }

  // 상품 테이블 종류
  public enum PRODUCT_TYPE
  {
	/// <summary>
	/// -1 means no table, so the valid product tables are 0–11.
	/// </summary>
	PRODUCT_TYPE_NONE = -1,
	PRODUCT_TYPE_SHOP_LIST = 0,	// 상점 가격표
	PRODUCT_TYPE_SHOP_PACKAGE_LIST = 1,	// 상점 가격표(패키지)
	PRODUCT_TYPE_IAP_LIST	= 2,	// 상품 가격표(iap아이템)
	PRODUCT_TYPE_IAP_PACKAGE_LIST	= 3,	// 상품 가격표(iap아이템_패키지)
	PRODUCT_TYPE_JOYMALL		= 4, // 조이몰
	PRODUCT_TYPE_MILEAGE_MALL	= 5, // 마일리지
	PRODUCT_TYPE_TOPAZ_MALL 	= 6, // 토파즈
	PRODUCT_TYPE_GACHA_MALL 	= 7, // 가챠
	PRODUCT_TYPE_WALLET_MALL	= 8, // 지갑
	PRODUCT_TYPE_BANNER_MALL	= 9, // 배너상점
	PRODUCT_TYPE_RECOMMEND_MALL	= 10,	//추천 상점
	PRODUCT_TYPE_MILEAGE_OLD_MALL =	11,	//마일리지 상점(구좌표계)
  }

	// 로그인 결과
  public enum LOGIN_SERVER_RESULT
  {
	/// <summary>
	/// Failure is -1 and success is 0. The positive values are account states, not success.
	/// </summary>
	LOGIN_FAILED = -1,
    LOGIN_SUCCESS = 0,
    ACCOUNT_WITHDRAWAL_WAIT = 1,
    ACCOUNT_WITHDRAWAL = 2,
    ACCOUNT_BLOCK = 3,
	}

  public enum MERCENARY_STATE
  {
	MER_NONE = 0,
	MER_APPLY_MARKET = 1,
	MER_HIRED = 2,	
  }

	public enum HOTTIME_EVENT_TYPE
	{
		/// <summary>
		/// 0 means no event. The event kinds run from 1 to 6.
		/// </summary>
		HT_EVENT_NONE = 0,						// 이벤트 없음.
		HT_EVENT_GLEANING = 1,					// 수확량 증가
		HT_EVENT_GOLD = 2,							// 배당금
		HT_EVENT_LP = 3,							// LP효과
		HT_EVENT_EXP = 4,							// 경험치
		HT_EVENT_GUILD_POINT = 5,			// 길드포인트
		HT_EVENT_DROP_SETTING_ID = 6,			// 확률변경표
	}

	// ---------------------------------------------------------------------------------------------
	// Nested types the callers name as Define.X. Values come from the code that reads or writes the
	// same data where it shows them; the others take values that meet no other value of their field.
	// ---------------------------------------------------------------------------------------------

	public enum VIP_LEVEL
	{
		LEVEL_1 = 1,
		LEVEL_2 = 2,
		LEVEL_3 = 3,
		LEVEL_4 = 4,
		LEVEL_5 = 5,
		LEVEL_6 = 6,
		LEVEL_7 = 7,
		LEVEL_8 = 8,
		LEVEL_9 = 9,
	}

	// USER_WINNING_STREAK_INFO.state; any other state is a finished run (GUIwinningStreak).
	public enum USER_WINNING_STREAK_STATE
	{
		USER_WINNING_STREAK_STATE_GOING = 1,
		USER_WINNING_STREAK_STATE_LOST = 2,
	}

	// REWARD_ITEM_INFO.reward_ItemType values (ITEM_TYPE) under the joy mall's names: its character
	// and skill card rewards are the tickets that key the hot-deal tables.
	public static class REWARD_ITEM_TYPE
	{
		public const int CHARACTER = (int)ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET;
		public const int SKILLCARD = (int)ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET;
		public const int SKILLCARD_BASIC = (int)ITEM_TYPE.ITEM_TYPE_SKILLCARD;
		public const int REWARD_INFO_TYPE_ITEM_GOODS = (int)ITEM_TYPE.ITEM_TYPE_GOODS;
	}

	// Mission rval: 1 once the reward is taken (ITEM_mission sets it).
	public enum USER_MISSION_STATE
	{
		MS_COMPLETE = 1,
	}

	public enum CHARACTER_ABILITY
	{
		QUEST_REWARD_BUFF = 78,
	}

	// Index into the promotion character's clip list: good, bad, idle_random, build.
	public enum CHARACTER_ACTION
	{
		BUILD = 3,
	}

	public class Character
	{
		// equip_flag of an owned character: 1 is equipped.
		public enum EQUIP_FLAG
		{
			ON = 1,
		}
	}

	// Goods grade offset of the event stat buff lookup (StringManager uses grade + 2).
	public enum DBCOL
	{
		GRADE_PASSIVE = 2,
	}

	public enum DEFINE
	{
		REWARDITEM_MAX = 5,		// RANK_REWARD_INFO_LADDER_GROUP.rewardItemInfo length
	}

	// Effect slot of DICE_EFFECT for the lobby dice display (POPUP_dice_dust_compose uses 5).
	public enum DICE_ROLL_TYPE
	{
		LOBBY_IDLE = 5,
	}

	public enum GACHA_TYPE
	{
		EGG = 100,
	}

	// USER_GAME_RECORD.lastType: 0 is reset after it is shown, 1 is a disconnect (joy recovery).
	public enum GAME_END_TYPE
	{
		GET_NORMAL = 0,
		GET_DISCONNECTED = 1,
		GET_GIVEUP = 2,
	}

	// Time box effect grade: 3 fantastic, 2 great, others good (ITEM_TimeBoxEquipSlot).
	public enum GIFTPOINT_TIMEBOX_EFFECT_GRADE
	{
		MEDIUM = 2,
	}

	// Rows of DataManager._globalDataList: 5 is the social point cap, 9 the friend cap (the
	// community popup); the gift charge time takes row 8, a row no other code reads.
	public enum GLOBALDATA
	{
		SOCIAL_GIFT_CHARGE_MAX_COUNT = 5,
		SOCIAL_GIFT_CHARGE_TIME = 8,
		SOCIAL_FIREND_MAX_COUNT = 9,
	}

	public enum GUILD_EMBLEM_BUFF_CONDITION
	{
		BASIC = 0,
		RANK_MATCH = 1,
		TEAM_RANK_MATCH = 2,
	}

	public enum TITLE_ABILITY_CONDITION
	{
		TAC_NORMAL = 0,
		TAC_GUILD = 1,
		TAC_MULTI_TEAM = 2,
	}

	// Instance item slot that ignores the free-instance privilege (NetworkProcess.Send_CG_JOIN_HOST).
	public enum INSTANCE_SLOT_INDEX
	{
		IDX_DICE_ITEM = 3,
	}

	// ItemProbabilityData.infoType: ticket rows are 0, item rows carry the ticket's ITEM_TYPE and
	// the dice count rows 18 (POPUP_popup_probability).
	public enum ItemInfoType
	{
		RANDOM = 0,
		PROBABILITY = -2,
		PERIOD = -4,
		JUST_INSTANT = -5,
		ITEM_DICE = (int)ITEM_TYPE.ITEM_TYPE_DICE,
		CHAR = (int)ITEM_TYPE.ITEM_TYPE_CHARACTER_TICKET,
		SKILL = (int)ITEM_TYPE.ITEM_TYPE_SKILLCARD_TICKET,
		DICE_COUNT_REWARD = (int)ITEM_TYPE.ITEM_TYPE_DICE_DUST,
		ITEM_GOODS = (int)ITEM_TYPE.ITEM_TYPE_GOODS_TICKET,
	}

	// Title rows are drawn as ItemInfoType.PROBABILITY; -3 is the empty filler after a title.
	public enum POPUP_PROBABILITY_TYPE
	{
		PPT_TITLE_EMPTY = -3,
		PPT_TITLE_DICE = (int)ItemInfoType.PROBABILITY,
		PPT_TITLE_COUNT = (int)ItemInfoType.PROBABILITY,
	}

	public enum NUMBER
	{
		ZERO = 0,
		THREE = 3,
	}

	// Kind of a guild shop entry for the match: 0 unused, 1 buy (buff id), 2 use owned (seq).
	public enum PURCHASE_ITEM_TYPE
	{
		TYPE_BUY = 1,
		TYPE_ITEM = 2,
	}

	public enum PlayerCount
	{
		TWO = 2,
		THREE = 3,
		FOUR = 4,
	}

	// Number of equipped skill slots (USER_EQUIP_ITEM_SKILL_LIST.skillList).
	public enum SKILL_KEYWORD
	{
		NONE = 9,
	}

	public enum SKILL_SEASON
	{
		SEASON_2014SUMMER = 2014,
	}

	// Skill script types named by the skill descriptions (StringManager).
	public enum SKILL_TYPE
	{
		DONATE_MONEY_BY_PERCENT = 1001,
		DONATE_MONEY_BY_PERCENT_SOME,
		DONATE_RANK_POINT_BY_PERCENT,
		DONATE_POST_BY_PERCENT,
		DONATE_POST_BY_PERCENT_MY_SPACE,
		DONATE_TAX_MONEY_BY_PERCENT,
		RECEIVE_MONEY,
		FREE_SHOPPING_BY_MONEY_AND_BLOCK,
		FREE_SHOPPING_BY_MONEY,
		DONATE_MONEY_BY_INCREASE_INVESTMENT,
		CONSUME_SKILL_POINT_BY_PERCENT,
		CHANGE_NEXT_TURN_GRADE_FROM_BASE_MONEY,
		DONATE_TAX_MONEY_BASE_RECENTLY_AMOUNT_OF_LOSSES,
		DONATE_MONEY_BY_TARGET_TRIP_COST_DISCOUNT,
		DONATE_MONEY_ONCE_TARGET_TRIP_COST_DISCOUNT,
		DONATE_CURRUNT_COST_BECAUSE_CURRUNT_POS,
		CALCULATE_HOOKED_SKILL_USER,
		DONATE_MONEY_BY_ROLLED_INDEX,
		DONATE_MONEY_BY_BATTLE_COUNT,
		DONATE_FROM_TARGET_INFO,
		DOBLE_ATTACK_RAND_ONE,
	}

	// VIP grade 1 is the normal user (ITEM_mileage_oldmall shows VIP above 1).
	public enum VIP_GRADE
	{
		NORMAL_USER = 1,
	}

	// Day of week, only used to compare two casts.
	public enum Week
	{
	}
}
