/*
 * Maps each Define.PLAY_TYPE value to a PlayTypeCategory record of match traits (team or
 * individual, seat count, free, graded, guild tier, AI, practice, tournament, siege and reward
 * tier) and answers yes/no questions about a play type from that table. The single instance is
 * created lazily and fills its dictionary once, on the first Instance() call. Most queries go
 * through GetPlayTypeCategory, which returns null for unlisted types, and each Is* wrapper turns
 * that null into false. IsPlayType1vs1 is the exception: it tests the enum's integer value and
 * never reads the table. IsPlayTypeFree also checks the global tutorial flag before the table.
 */
using UnityEngine;

public class PlayTypeHelper
{
    /// <summary>
    /// Plain field record for one play type. Fields not set in an Initialize initializer keep their
    /// defaults: bool flags false, maxUserCount 0, guildType and dropType None. Each table entry is
    /// one shared object, so a caller that changes a field of a returned record changes it for
    /// every later lookup of that type.
    /// </summary>
    public class PlayTypeCategory
    {
        /// <summary>
        /// Tier tag stored per play type. Graded, guild, AI practice, tournament and siege entries
        /// set it; free, invite, single test and proxy entries leave it at None.
        /// </summary>
        public enum DropType
        {
            None,
            Rookie,//루키
            Pro,//프로
            Master,//마스터
            Grand,//그랜드 마스터
            Universe,
        }

        /// <summary>
        /// Guild tier of a play type; any value other than None makes IsGuildMatch return true.
        /// </summary>
        public enum GuildType
        {
            None,
            Minor,//마이너리그
            Major,//메이저
        }

        /// <summary>
        /// Set true only on the PLAY_TYPE_PROXY entry, together with maxUserCount -1, while every
        /// other flag of that entry stays false.
        /// </summary>
        public bool     isNone = false;
        public bool     isTeam;
        /// <summary>
        /// Seat count of the match: 2, 3 or 4 in the listed entries, -1 for the proxy entry, and 0
        /// if an entry leaves it unset.
        /// </summary>
        public int      maxUserCount;
        public bool     isFree;
        /// <summary>
        /// True only for the four invite entries, which are also marked free.
        /// </summary>
        public bool     isStandAlone;

        public bool isPractice;
        /// <summary>
        /// No entry in Initialize sets this, so it stays false for every registered type.
        /// </summary>
        public bool isTestMode;

        /// <summary>
        /// Read by IsPlayTypeGrade. Guild entries leave it false even though their enum names
        /// contain GRADE, so those types answer false there and true in IsGuildMatch.
        /// </summary>
        public bool     _isGrade;
        public GuildType guildType = GuildType.None;
        public bool isAI = false;
        public bool isNewbe = false;

        public DropType dropType = DropType.None;

        public bool isTournament = false;
        public bool isLeagueTournament = false;
        public bool isSiege = false;
    }

    /// <summary>
    /// Created on the first Instance() call and kept for the rest of the process.
    /// </summary>
    private static PlayTypeHelper   _instance = null;

    /// <summary>
    /// Filled only by Initialize. Dictionary.Add throws ArgumentException on a repeated key, so
    /// each PLAY_TYPE may be listed only once.
    /// </summary>
    private System.Collections.Generic.Dictionary<Define.PLAY_TYPE, PlayTypeCategory> _mapPlayTypeCategory = new System.Collections.Generic.Dictionary<Define.PLAY_TYPE, PlayTypeCategory>();

    public PlayTypeHelper()
    {
    }

    /// <summary>
    /// Assigns the field first and then calls Initialize once. Later calls return the same object
    /// and leave the table untouched.
    /// </summary>
    public static PlayTypeHelper Instance()
    {
        if (_instance == null)
        {
            _instance = new PlayTypeHelper();
            _instance.Initialize();
        }

        return _instance;
    }

    /// <summary>
    /// Registers one record per supported play type with object initializers. Example:
    /// PLAY_TYPE_GRADE_TEAM_4_PRO becomes isTeam true, maxUserCount 4, _isGrade true and dropType
    /// Pro, with all other fields at their defaults. A type not added here gets null from
    /// GetPlayTypeCategory and false from every Is* query except IsPlayType1vs1.
    /// </summary>
    private void Initialize()
    {
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE_NEWBE, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Rookie, isNewbe = true });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_MASTER, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Master });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GRAND, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Grand });

        // Free individual rooms for 2 to 4 players; they set no grade and no drop tier.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_2, new PlayTypeCategory { isTeam = false, isFree = true, maxUserCount = 2 });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_3, new PlayTypeCategory { isTeam = false, isFree = true, maxUserCount = 3 });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_4, new PlayTypeCategory { isTeam = false, isFree = true, maxUserCount = 4 });
        
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_ROOKIE, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_PRO, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = true, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_MASTER, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = true, dropType = PlayTypeCategory.DropType.Master });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_GRAND, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = true, dropType = PlayTypeCategory.DropType.Grand });
        // Guild team matches keep _isGrade false and take their drop tier from the guild level:
        // Minor pairs with Pro and Major with Master. The individual guild entries below use the
        // same pairing.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_GUILD_MINOR, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = false, guildType = PlayTypeCategory.GuildType.Minor, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_GUILD_MAJOR, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = false, guildType = PlayTypeCategory.GuildType.Major, dropType = PlayTypeCategory.DropType.Master});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_4, new PlayTypeCategory { isTeam = true, maxUserCount = 4, isFree = true });


        // Invite rooms repeat the free types and add isStandAlone.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_2, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isFree = true, isStandAlone = true });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_3, new PlayTypeCategory { isTeam = false, maxUserCount = 3, isFree = true, isStandAlone = true });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_INDIVIDUAL_INVITE_4, new PlayTypeCategory { isTeam = false, maxUserCount = 4, isFree = true, isStandAlone = true });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_FREE_TEAM_INVITE_4, new PlayTypeCategory { isTeam = true, maxUserCount = 4, isFree = true, isStandAlone = true });

        // Practice entries are all free and isPractice, and the AI ones also use the Rookie tier.
        // PLAY_TYPE_AI_4 is the only practice entry marked as a team.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_SINGLE_TEST, new PlayTypeCategory { isTeam = false, maxUserCount = 3, isFree = true, isPractice = true });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_AI_2, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isFree = true, isPractice = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_AI_3, new PlayTypeCategory { isTeam = false, maxUserCount = 3, isFree = true, isPractice = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_AI_4, new PlayTypeCategory { isTeam = true, maxUserCount = 4, isFree = true, isPractice = true, dropType = PlayTypeCategory.DropType.Rookie });

        // The proxy entry is the only one with isNone true and a negative seat count.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_PROXY, new PlayTypeCategory { isNone = true, maxUserCount = -1});

        //---- Universe ----
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_UNIVERSE, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, dropType = PlayTypeCategory.DropType.Universe });

        // Individual guild matches leave _isGrade at its default false, like the guild team
        // entries.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GUILD_MINOR, new PlayTypeCategory { isTeam = false, maxUserCount = 3, guildType = PlayTypeCategory.GuildType.Minor, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GUILD_MAJOR, new PlayTypeCategory { isTeam = false, maxUserCount = 3, guildType = PlayTypeCategory.GuildType.Major, dropType = PlayTypeCategory.DropType.Master });

        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_GUILD_MINOR, new PlayTypeCategory { isTeam = false, maxUserCount = 2, guildType = PlayTypeCategory.GuildType.Minor, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_GUILD_MAJOR, new PlayTypeCategory { isTeam = false, maxUserCount = 2, guildType = PlayTypeCategory.GuildType.Major, dropType = PlayTypeCategory.DropType.Master });

        // Each graded AI variant differs from the plain graded entry of the same tier and seat
        // count only by isAI true.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_ROOKIE_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_PRO_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_MASTER_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Master });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3_GRAND_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 3, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Grand });

        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_PRO, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_MASTER, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, dropType = PlayTypeCategory.DropType.Master });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_GRAND, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, dropType = PlayTypeCategory.DropType.Grand });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_UNIVERSE, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, dropType = PlayTypeCategory.DropType.Universe });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_PRO_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Pro });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_ROOKIE_NEWBE, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, isNewbe = true, dropType = PlayTypeCategory.DropType.Rookie });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_MASTER_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Master });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2_GRAND_AI, new PlayTypeCategory { isTeam = false, maxUserCount = 2, _isGrade = true, isAI = true, dropType = PlayTypeCategory.DropType.Grand });
        //Team
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_UNIVERSE, new PlayTypeCategory { isTeam = true, maxUserCount = 4, _isGrade = true, dropType = PlayTypeCategory.DropType.Universe });

        // Tournament, league tournament and siege entries are 2-player, ungraded and carry the
        // Universe tier. The AI siege entry is the one exception and uses Grand.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_TOURNAMENT_INDIVIDUAL, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isTournament = true, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_LEAGUE_TOURNAMENT_INDIVIDUAL, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isLeagueTournament = true, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isSiege = true, dropType = PlayTypeCategory.DropType.Universe });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_SIEGE_INDIVIDUAL_2_AI_GRAND, new PlayTypeCategory { isTeam = false, maxUserCount = 2, isSiege = true, isAI = true, dropType = PlayTypeCategory.DropType.Grand});

        // Enum names without a tier map to the Universe tier. The three TEAM_4_AI entries have
        // identical field values, so no query can tell them apart.
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2, new PlayTypeCategory{ isTeam = false, _isGrade = true, maxUserCount = 2, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_3, new PlayTypeCategory { isTeam = false, _isGrade = true, maxUserCount = 3, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4, new PlayTypeCategory { isTeam = true, _isGrade = true, maxUserCount = 4, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_AI, new PlayTypeCategory { isTeam = true, _isGrade = true, maxUserCount = 4, isAI = true, dropType = PlayTypeCategory.DropType.Universe});
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_AI_MASTER, new PlayTypeCategory { isTeam = true, _isGrade = true, maxUserCount = 4, isAI = true, dropType = PlayTypeCategory.DropType.Universe });
        _mapPlayTypeCategory.Add(Define.PLAY_TYPE.PLAY_TYPE_GRADE_TEAM_4_AI_GRAND, new PlayTypeCategory { isTeam = true, _isGrade = true, maxUserCount = 4, isAI = true, dropType = PlayTypeCategory.DropType.Universe });
    }

    /// <summary>
    /// Returns the stored record itself, not a copy, or null when the type has no entry. The error
    /// is logged only when showLog is true; the Is* helpers below never pass it, so misses through
    /// them stay silent.
    /// </summary>
    public PlayTypeCategory GetPlayTypeCategory(Define.PLAY_TYPE type, bool showLog=false)
    {
        if (_mapPlayTypeCategory.ContainsKey(type) == true)
        {
            return _mapPlayTypeCategory[type];
        }
        else
        {
            if (showLog)
            {
                GodLib.MLog.LogError(string.Format("Didn't find PLAY_TYPE : {0}", type));
            }
        }
        return null;
    }

    /// <summary>
    /// Like the other Is* queries below, this returns the record's flag, or false when the type is
    /// not in the table, so an unknown type reads as individual.
    /// </summary>
    public bool IsPlayTypeTeam(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isTeam;
        }

        return false;
    }

    public bool IsPlayTypeFree(Define.PLAY_TYPE playType)
    {
        // During the in-game tutorial every type counts as not free. This check runs before the
        // table lookup, so even PLAY_TYPE_FREE_TEAM_4 answers false then.
        if (GameGlobal.Instance().isIngameTutorial)
            return false;

        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isFree;
        }

        return false;
    }

    public bool IsPlayTypePractice(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isPractice;
        }

        return false;
    }


    public bool IsPlayTypeAI(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isAI;
        }

        return false;
    }

    /// <summary>
    /// True for the six guild entries (Minor or Major, team or individual); false for every other
    /// entry and for unknown types.
    /// </summary>
    public bool IsGuildMatch(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return (PlayTypeCategory.GuildType.None != pc.guildType);
        }

        return false;
    }

    /// <summary>
    /// Gives the same result as IsPlayTypePractice, to which it only forwards the call.
    /// </summary>
    public bool IsPracticeMode(Define.PLAY_TYPE playType)
    {
        return IsPlayTypePractice(playType);
    }

    /// <summary>
    /// Decided from the enum's integer value, not from maxUserCount. Any value from 260 to 269
    /// inclusive counts, plus PLAY_TYPE_GRADE_INDIVIDUAL_2 by name. Example: a value of 265 returns
    /// true at the first test, while 270 falls through and returns true only if it equals
    /// PLAY_TYPE_GRADE_INDIVIDUAL_2. A type outside that range returns false even when its table
    /// entry has maxUserCount 2.
    /// </summary>
    public bool IsPlayType1vs1(Define.PLAY_TYPE playType)
    {
        if (260 <= (int)playType && (int)playType <= 269)
        {
            return true;
        }
       
        if (playType == Define.PLAY_TYPE.PLAY_TYPE_GRADE_INDIVIDUAL_2)
        {
            return true;
        }

        return false;
    }

    public bool IsPlayTournamentMode(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isTournament;
        }

        return false;
    }

    public bool IsPlayLeagueTournamentMode(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isLeagueTournament;
        }

        return false;
    }

    public bool IsPlaySiege(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc.isSiege;
        }

        return false;
    }

    /// <summary>
    /// Reads _isGrade. That flag is true for tiered, graded AI and tier-less grade entries, and
    /// false for guild, tournament, siege, free, invite, practice and proxy entries.
    /// </summary>
    public bool IsPlayTypeGrade(Define.PLAY_TYPE playType)
    {
        PlayTypeCategory pc = GetPlayTypeCategory(playType);
        if (pc != null)
        {
            return pc._isGrade;
        }

        return false;
    }
}
