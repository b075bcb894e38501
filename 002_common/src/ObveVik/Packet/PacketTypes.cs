/*
 * Declares the integer codes for packet traffic: ladder grades, request results, request kinds and
 * target server kinds. Each enum holds only values, so any code that stores or sends these as
 * integers depends on the numbers written here, not on the order of the members.
 */
namespace ObveVik.Packet
{
    /// <summary>
    /// Grades rise with the value, so GOLD (0) &lt; PLATINUM (1) &lt; CHAMPION (2) under integer
    /// comparison.
    /// </summary>
    public enum LADDER_GRADE
    {
        GOLD = 0,
        PLATINUM = 1,
        CHAMPION = 2,
    }

    /// <summary>
    /// OK is 0, and failures are spread over bands by magnitude: the -8000s for Redis, the -9000s
    /// for the database, the -4000s for rating, the -2100s for guild and the -2000s for friend
    /// limits.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// This is the most negative value, far below every other band, so it cannot collide with
        /// them.
        /// </summary>
        NEED_TO_CLIENT_TERMINATE = -123456789,
        DO_NOT_COME_HERE = -111111,
        INVALID = -99999,
        REDIS_ERROR = -8000,
        REDIS_ERROR_GET_GAME_SERVER = -8001,
        /// <summary>
        /// ALREADY_GIVEN_INAPP_ITEM (-10000) lies below the database band even though it is listed
        /// above it; the order of declaration says nothing about the values.
        /// </summary>
        ALREADY_GIVEN_INAPP_ITEM = -10000,
        DB_ERROR = -9000,
        DB_ERROR_LOGIN_PROCESS = -9001,
        DB_ROLLBACKED = -9100,
        ERROR_NOT_RATED = -4001,
        ERROR_ALREADY_RATED = -4000,
        ERROR_GIFTPOINT_LIMITTIME = -2200,
        ERROR_GUILD_REWARD_NOT_STAMP_YESTERDAY = 2155,
        ERROR_ALREADY_GUILD_STAMP = -2154,
        ERROR_GUILD_STAMP = -2153,
        ERROR_NOT_GUILD_MEMBER = -2152,
        ERROR_ALREADY_HAS_GUILD = -2151,
        ERROR_INVALID_GUILD_GRADE = -2150,
        ERROR_INVALID_GUILDKEY = -2103,
        ERROR_INVALID_USERKEY = -2101,
        ERROR_INVALID_NICKNAME = -2102,
        ERROR_MAX_FRIEND_COUNT_MINE = -2001,
        ERROR_MAX_FRIEND_COUNT_YOURS = -2002,
        ERROR_MAX_SPOINT_COUNT = -2003,
        DRADEVO_ERROR = -1000,
        /// <summary>
        /// These platform sub-errors extend DRADEVO_ERROR, which is -1000, downward.
        /// </summary>
        DRADEVO_ERROR_NOT_EXIST_ACCESS_TOKEN = -1011,
        DRADEVO_ERROR_CN_BLOCKED_LOGIN_FAILED = -1012,
        /// <summary>
        /// MONTHLY_GEM_ALREADY_BOUGHT (-600) and the pay-info validation codes (-501 to -503) are
        /// the negative results closest to zero.
        /// </summary>
        MONTHLY_GEM_ALREADY_BOUGHT = -600,
        ERROR_DRADEVO_PAYINFO_RESULT_VALIDATE_FAIL = -503,
        ERROR_DRADEVO_PAYINFO_RESULT_jsonDradevoResult_IS_NULL = -502,
        ERROR_DRADEVO_PAYINFO_RESULT_ERROR_IS_NULL = -501,
        /// <summary>
        /// This is the only zero value, so default(ResultType) is OK.
        /// </summary>
        OK = 0,
    }

    /// <summary>
    /// Request kinds are numbered one after another from 0 (GetAllFriendList) to 114
    /// (siege_get_guild_history), with no gaps, which gives 115 requests. None (-1) marks no
    /// request and lies outside that range.
    /// </summary>
    public enum SendType
    {
        /// <summary>
        /// default(SendType) is GetAllFriendList, not None, because None is -1.
        /// </summary>
        GetAllFriendList = 0,
        AcceptFriend = 1,
        DenyFriend = 2,
        DeleteFriend = 3,
        GetMyRankInfo = 4,
        GetRankList = 5,
        GetLadderGroupRankList = 6,
        GetUserLadderGroupRankInfo = 7,
        GetMyAssetRankInfo = 8,
        GetAssetRankList = 9,
        GetLastWeekRanker = 10,
        GetFriendRecommendList = 11,
        GetUsersInfo = 12,
        GetUsersInfoByNickName = 13,
        RequestFriend = 14,
        GetFriendRequestList = 15,
        SendGiftPoint = 16,
        GetChatServerInfo = 17,
        GetGuildChatServerInfo = 18,
        GetObserverServerInfo = 19,
        ObserverRoomJoinCount = 20,
        RedirectPage = 21,
        RollbackWithdraw = 22,
        GetUserInfoForFacebook = 23,
        GetUserLeagueTournamentInfo = 24,
        InsertSkinDirect = 25,
        GetSkinDirectList = 26,
        GetGuildSkinMissionReward = 27,
        GuildInfo = 28,
        GuildRecommendList = 29,
        GuildSearchByMasterName = 30,
        GuildSearchByGuildName = 31,
        GuildUserInfo = 32,
        GuildUserInfoList = 33,
        GuildUserRankList = 34,
        GuildBoardList = 35,
        GuildBoardWrite = 36,
        GuildHistory = 37,
        GuildNoticeWrite = 38,
        GuildAboutWrite = 39,
        GuildUpdateJoinFlag = 40,
        GuildInvite = 41,
        GuildBanish = 42,
        GuildUpdateUserGrade = 43,
        GuildChangeMaster = 44,
        GuildChangeFlag = 45,
        GuildStampInfo = 46,
        GuildStamp = 47,
        GuildStampReward = 48,
        GuildRankInfo = 49,
        GuildLastWeekRanker = 50,
        GuildOpRankPoint = 51,
        GuildSchedule = 52,
        GuildEmblem = 53,
        GuildUserDonate = 54,
        GuildMasterDelegation = 55,
        GuildMercenaryInfoList = 56,
        GuildMercenaryInfo = 57,
        MercenaryMarket = 58,
        AddToMercenaryMarket = 59,
        RemoveFromMercenaryMarket = 60,
        MercenaryRequest = 61,
        MercenaryRequestFromGuild = 62,
        AcceptMercenaryRequest = 63,
        SendMercenaryRequest = 64,
        CancelMercenaryRequest = 65,
        DismissMercenaryContract = 66,
        ChangeToParticipateGuildGame = 67,
        MercenaryPreviousRoundRanking = 68,
        MercenaryReward = 69,
        GiveMeInAppItem = 70,
        GetWebDataPromotionCharacter = 71,
        GetUserBillingInfo = 72,
        CheckAvailableInAppItem = 73,
        /// <summary>
        /// Lower-case names like this one and the siege_ members keep their exact spelling. That
        /// matters wherever the name rather than the number is used, since Enum.ToString returns it
        /// unchanged.
        /// </summary>
        promotionreward = 74,
        promotionupdate = 75,
        ImageNotice = 76,
        Banner = 77,
        MiscSkillCardRatingUserPointList = 78,
        MiscSkillCardRatingAveragePoint = 79,
        MiscSkillCardRatingAndReward = 80,
        MiscSkillCardRatingUpdate = 81,
        MiscGoodsRatingUserPointList = 82,
        MiscGoodsRatingAveragePoint = 83,
        MiscGoodsRatingAndReward = 84,
        MiscGoodsRatingUpdate = 85,
        MiscMallInfoAll = 86,
        MiscProductBonus = 87,
        GetWebDataMonthlyLimitedPackage = 88,
        MiscDisplayImageInfo = 89,
        MiscGetUserProductBonusList = 90,
        MiscCheckTargetAdvertising = 91,
        VerifiedEmail = 92,
        MiscSkillMixHottime = 93,
        SkillcardPopularityInMyCardPack = 94,
        MiscGetItemProbabilityInfo = 95,
        MiscItemGetInfo = 96,
        MiscUserGuidePopup = 97,
        missions = 98,
        purchase_missions2 = 99,
        guild_skin_missions2 = 100,
        middle_interleague_info = 101,
        middle_interleague_user_ranking = 102,
        middle_interleague_nation_ranking = 103,
        siege_time_table = 104,
        siege_info = 105,
        siege_office_bid_info = 106,
        siege_auction_bidding = 107,
        siege_auction_result = 108,
        siege_match_entry = 109,
        siege_result = 110,
        siege_check_daily_reward = 111,
        siege_get_daily_reward = 112,
        siege_get_reward_info = 113,
        siege_get_guild_history = 114,
        None = -1,
    }

    /// <summary>
    /// Server kinds are numbered 0 to 9, with None at -1. As with SendType, default(ServerType) is
    /// LoginServer rather than None.
    /// </summary>
    public enum ServerType
    {
        LoginServer = 0,
        FriendServer = 1,
        GuildServer = 2,
        BillingServer = 3,
        PromotionServer = 4,
        AtomServer = 5,
        MiscServer = 6,
        MissionServer = 7,
        MiddleWareServer = 8,
        SiegeServer = 9,
        None = -1,
    }
}
