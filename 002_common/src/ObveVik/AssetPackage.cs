/*
 * Reads fixed-layout binary records from byte buffers with BitConverter, and writes some of them
 * back. Each Decoding reads its fields in wire order from a running offset and returns the offset
 * just past its last byte, so calls can be chained through one buffer. The serializable AI_
 * classes hold an in-game snapshot of the map, the gold cow and the players, filled through
 * AI_INGAME_INFO's setters. In ObveVik, PacketWrapper carries one web request and its response.
 * Util builds the send URL, maps web error text to codes, and in ExtractPacket turns the response
 * JSON into a typed receive packet, setting _Success and showing error popups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using GodLib;
using Newtonsoft.Json;
using System.Linq;
using ObveVik;

/// <summary>
/// Wire record of 688 bytes with no padding: 8+61+513+8+8+61+4+1+4+8+8+4, summed in the order
/// Decoding reads them.
/// </summary>
public class USER_TOURNAMENT_PLAYER_INFO
{
    public long accountSeq;
    /// <summary>
    /// The byte arrays are sized to their fixed field widths on the wire, and Decoding copies
    /// exactly Length bytes into each one. Resizing any of them shifts every later field. The raw
    /// bytes are stored without any text decoding.
    /// </summary>
    public byte[] nickName = new byte[61];
    public byte[] snsPicURL = new byte[513];
    public long exp;
    public long guildSeq;
    public byte[] guildName = new byte[61];
    public Int32 stage;
    public bool playingGame;
    public Int32 gameserverID;
    public long roomStartTime;
    public long gameroomID;
    public Int32 mcc;

    /// <summary>
    /// Returns startOffset + 688, so with startOffset 0 the next record starts at 688. BitConverter
    /// uses the machine byte order, and a buffer shorter than the record makes BitConverter or
    /// Buffer.BlockCopy throw before the offset is returned.
    /// </summary>
    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        accountSeq = BitConverter.ToInt64(buffer, i);
        i += 8;

        Buffer.BlockCopy(buffer, i, nickName, 0, nickName.Length);
        i += nickName.Length;

        Buffer.BlockCopy(buffer, i, snsPicURL, 0, snsPicURL.Length);
        i += snsPicURL.Length;

        exp = BitConverter.ToInt64(buffer, i);
        i += 8;

        guildSeq = BitConverter.ToInt64(buffer, i);
        i += 8;

        Buffer.BlockCopy(buffer, i, guildName, 0, guildName.Length);
        i += guildName.Length;

        stage = BitConverter.ToInt32(buffer, i);
        i += 4;

        // The bool takes one byte on the wire, and ToBoolean reads any nonzero byte as true.
        playingGame = BitConverter.ToBoolean(buffer, i);
        i += 1;

        gameserverID = BitConverter.ToInt32(buffer, i);
        i += 4;

        roomStartTime = BitConverter.ToInt64(buffer, i);
        i += 8;

        gameroomID = BitConverter.ToInt64(buffer, i);
        i += 8;

        mcc = BitConverter.ToInt32(buffer, i);
        i += 4;

        return i;
    }
}

/// <summary>
/// Five-byte record: a 4-byte id followed by a 1-byte flag.
/// </summary>
public class USER_TOURNAMENT_APPLIED
{
    public Int32 tournamentID;
    public bool applied;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        tournamentID = BitConverter.ToInt32(buffer, i);
        i += 4;

        applied = BitConverter.ToBoolean(buffer, i);
        i += 1;

        return i;
    }
}

/// <summary>
/// Five one-byte flags, in the same order for Encoding and Decoding.
/// </summary>
public class USER_AUTOPLAY_OPTION
{
    public bool autoBuyout;
    public bool autoBetting;
    public bool autoLoan;
    public bool autoSkill;
    public bool autoPrison;

    /// <summary>
    /// BitConverter.GetBytes(bool) yields a single byte, 1 or 0, so each Write adds exactly one
    /// byte and the result is always 5 bytes long. Encoding's order must match Decoding's, or the
    /// flags come back swapped.
    /// </summary>
    public Byte[] Encoding()
    {
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(BitConverter.GetBytes(autoBuyout), 0, 1);
        memoryStream.Write(BitConverter.GetBytes(autoBetting), 0, 1);
        memoryStream.Write(BitConverter.GetBytes(autoLoan), 0, 1);
        memoryStream.Write(BitConverter.GetBytes(autoSkill), 0, 1);
        memoryStream.Write(BitConverter.GetBytes(autoPrison), 0, 1);
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Returns startOffset + 5.
    /// </summary>
    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        autoBuyout = BitConverter.ToBoolean(buffer, i);
        i += 1;

        autoBetting = BitConverter.ToBoolean(buffer, i);
        i += 1;

        autoLoan = BitConverter.ToBoolean(buffer, i);
        i += 1;

        autoSkill = BitConverter.ToBoolean(buffer, i);
        i += 1;

        autoPrison = BitConverter.ToBoolean(buffer, i);
        i += 1;

        return i;
    }
}

/// <summary>
/// Twelve-byte record: a 4-byte count followed by an 8-byte time, with Encoding and Decoding
/// mirroring each other.
/// </summary>
public class USER_TODAYMAP_INFO
{
    public Int32 playcount;
    public Int64 beginTime;

    public Byte[] Encoding()
    {
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(BitConverter.GetBytes(playcount), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(beginTime), 0, 8);
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Returns startOffset + 12. Its bytes are the same as those Encoding produces, in the same
    /// order.
    /// </summary>
    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        playcount = BitConverter.ToInt32(buffer, i);
        i += 4;

        beginTime = BitConverter.ToInt64(buffer, i);
        i += 8;

        return i;
    }
}

/// <summary>
/// Record of 188 bytes: 28 for the five leading scalars, 36 for skills, 16 for each of the five int
/// arrays of goods and instance items, 32 for goodsExpList, then 12 for the second dice. The wire
/// order differs from the field order, because secondDiceID and secondDiceEnchantInfo come last on
/// the wire.
/// </summary>
[Serializable]
public class USER_TEST_EQUIP_INFO
{
    /// <summary>
    /// The scalars start at -1. The arrays are allocated at the lengths the Encoding and Decoding
    /// loops index: 9 for skills and 4 for the rest. Replacing an array with a shorter one makes
    /// those loops throw IndexOutOfRangeException.
    /// </summary>
    public USER_TEST_EQUIP_INFO()
    {
        characterID = -1;
        characterGrade = -1;
        characterExp = -1;
        diceID = -1;
        diceEnchantInfo = -1;
        secondDiceID = -1;
        secondDiceEnchantInfo = -1;
        skillList = new int[9];
        goodsList = new int[4];
        goodsGradeList = new int[4];
        goodsExpList = new long[4];
        goodsTranscendGrade = new int[4];
        goodsTranscendAbility = new int[4];
        instanceItemList = new int[4];
    }

    public int characterID;
    public int characterGrade;
    public long characterExp;
    public int diceID;
    public long diceEnchantInfo;
    public int[] skillList;
    public int[] goodsList;
    public int[] goodsGradeList;
    public long[] goodsExpList;
    public int[] goodsTranscendGrade;
    public int[] goodsTranscendAbility;
    public int[] instanceItemList;
    public int secondDiceID;
    public long secondDiceEnchantInfo;

    /// <summary>
    /// Writes every field in a fixed order that Decoding reads back. The loop counts are hard-coded
    /// rather than taken from the arrays' lengths, so array elements past those counts are never
    /// written.
    /// </summary>
    public Byte[] Encoding()
    {
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(BitConverter.GetBytes(characterID), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(characterGrade), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(characterExp), 0, 8);
        memoryStream.Write(BitConverter.GetBytes(diceID), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(diceEnchantInfo), 0, 8);
        for (int i = 0; i < 9; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(skillList[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(goodsList[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(goodsGradeList[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(goodsExpList[i]), 0, 8);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(goodsTranscendGrade[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(goodsTranscendAbility[i]), 0, 4);
        }
        for (int i = 0; i < 4; i++)
        {
            memoryStream.Write(BitConverter.GetBytes(instanceItemList[i]), 0, 4);
        }
        memoryStream.Write(BitConverter.GetBytes(secondDiceID), 0, 4);
        memoryStream.Write(BitConverter.GetBytes(secondDiceEnchantInfo), 0, 8);

        return memoryStream.ToArray();
    }

    /// <summary>
    /// Fills the existing arrays in place rather than allocating new ones, so it relies on the
    /// constructor's allocations. Returns startOffset + 188.
    /// </summary>
    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        characterID = BitConverter.ToInt32(buffer, i);
        i += 4;

        characterGrade = BitConverter.ToInt32(buffer, i);
        i += 4;

        characterExp = BitConverter.ToInt64(buffer, i);
        i += 8;

        diceID = BitConverter.ToInt32(buffer, i);
        i += 4;

        diceEnchantInfo = BitConverter.ToInt64(buffer, i);
        i += 8;

        for (int n = 0; n < 9; n++)
        {
            skillList[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }
        for (int n = 0; n < 4; n++)
        {
            goodsList[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }
        for (int n = 0; n < 4; n++)
        {
            goodsGradeList[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }
        for (int n = 0; n < 4; n++)
        {
            goodsExpList[n] = BitConverter.ToInt64(buffer, i);
            i += 8;
        }
        for (int n = 0; n < 4; n++)
        {
            goodsTranscendGrade[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }
        for (int n = 0; n < 4; n++)
        {
            goodsTranscendAbility[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }
        for (int n = 0; n < 4; n++)
        {
            instanceItemList[n] = BitConverter.ToInt32(buffer, i);
            i += 4;
        }

        secondDiceID = BitConverter.ToInt32(buffer, i);
        i += 4;

        secondDiceEnchantInfo = BitConverter.ToInt64(buffer, i);
        i += 8;

        return i;
    }
}

/// <summary>
/// Seventeen-byte record: two 8-byte values followed by a 1-byte flag.
/// </summary>
public class USER_GUILD_MISSION_INFO
{
    public Int64 mission_seq;
    public Int64 cval;
    public bool rval;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        mission_seq = BitConverter.ToInt64(buffer, i);
        i += 8;

        cval = BitConverter.ToInt64(buffer, i);
        i += 8;

        rval = BitConverter.ToBoolean(buffer, i);
        i += 1;

        return i;
    }
}

/// <summary>
/// Sixteen-byte record: two 4-byte ints followed by an 8-byte value.
/// </summary>
public class USER_POPUPSTORE_INFO
{
    public Int32 popupstoreID;
    public Int32 remainPlaygameCount;
    public Int64 limittime;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        popupstoreID = BitConverter.ToInt32(buffer, i);
        i += 4;

        remainPlaygameCount = BitConverter.ToInt32(buffer, i);
        i += 4;

        limittime = BitConverter.ToInt64(buffer, i);
        i += 8;

        return i;
    }
}

/// <summary>
/// Sixty-eight-byte record: 8 + 32 + 8 + 4 + 8 + 8, with name copied as 32 raw bytes.
/// </summary>
public class TOURNAMENT_TOP_RECORD
{
    public long tournamentID;
    public byte[] name = new byte[32];
    public long winnerAccountSeq;
    public Int32 replayGameserverID;
    public long replayRoomStartTime;
    public long replayGameroomID;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        tournamentID = BitConverter.ToInt64(buffer, i);
        i += 8;

        Buffer.BlockCopy(buffer, i, name, 0, name.Length);
        i += name.Length;

        winnerAccountSeq = BitConverter.ToInt64(buffer, i);
        i += 8;

        replayGameserverID = BitConverter.ToInt32(buffer, i);
        i += 4;

        replayRoomStartTime = BitConverter.ToInt64(buffer, i);
        i += 8;

        replayGameroomID = BitConverter.ToInt64(buffer, i);
        i += 8;

        return i;
    }
}

/// <summary>
/// Eighty-nine-byte record: 4 + 8 + 60 + 8 + 1 + 8. This guildName is 60 bytes wide, unlike the
/// 61-byte guildName in USER_TOURNAMENT_PLAYER_INFO, so the two layouts are not interchangeable.
/// </summary>
public class USER_MERCENARY_INFO
{
    public int state;
    public long guildSeq;
    public byte[] guildName = new byte[60];
    public long expireTime;
    public bool existenceOfReward;
    public long prevweek_guildgamePoint;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        state = BitConverter.ToInt32(buffer, i);
        i += 4;

        guildSeq = BitConverter.ToInt64(buffer, i);
        i += 8;

        Buffer.BlockCopy(buffer, i, guildName, 0, guildName.Length);
        i += guildName.Length;

        expireTime = BitConverter.ToInt64(buffer, i);
        i += 8;

        existenceOfReward = BitConverter.ToBoolean(buffer, i);
        i += 1;

        prevweek_guildgamePoint = BitConverter.ToInt64(buffer, i);
        i += 8;

        return i;
    }
}

/// <summary>
/// Sixteen-byte record: an 8-byte seq followed by two 4-byte phases.
/// </summary>
public class USER_STORYMODE_INFO
{
    public long seq;
    public Int32 mainPhase;
    public Int32 subPhase;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        seq = BitConverter.ToInt64(buffer, i);
        i += 8;

        mainPhase = BitConverter.ToInt32(buffer, i);
        i += 4;

        subPhase = BitConverter.ToInt32(buffer, i);
        i += 4;

        return i;
    }
}

/// <summary>
/// The AI_ classes are plain serializable data holders with no binary encoding of their own.
/// </summary>
[Serializable]
public class AI_INGAME_MAP_BLOCK_BUFF_INFO
{
    public int type;
    public int turn;
    public double value;
}

[Serializable]
public class AI_INGAME_MAP_BLOCK_INFO
{
    public int id;
    public int type;
    public int grade;
    public long toll;
    /// <summary>
    /// Starts at -1 until a caller assigns an owner.
    /// </summary>
    public long owner = -1;
    public List<AI_INGAME_MAP_BLOCK_BUFF_INFO> buffs = new List<AI_INGAME_MAP_BLOCK_BUFF_INFO>();
}

[Serializable]
public class AI_INGAME_GOLDCOW_INFO
{
    public long OwnerIndex;
    public int Step;
}

[Serializable]
public class AI_INGAME_PLAYER_SKILL
{
    public int id;
}

[Serializable]
public class AI_PLAYER_INFO
{
    public bool bankruptcy;
    public int buff;
    public int buyoutCount;
    public int currentBlockId;
    public int loanCount;
    public long playMoney;
    public int teamType;

    public List<AI_INGAME_PLAYER_SKILL> skills = new List<AI_INGAME_PLAYER_SKILL>();
}

/// <summary>
/// Root of the AI snapshot. goldCow, map and players are created with the object, so the setters
/// can run without null checks.
/// </summary>
[Serializable]
public class AI_INGAME_INFO
{
    public int mapID;
    public int remainedTurns;
    public int doubles;
    public long startMoney;
    public AI_INGAME_GOLDCOW_INFO goldCow = new AI_INGAME_GOLDCOW_INFO();
    public List<AI_INGAME_MAP_BLOCK_INFO> map = new List<AI_INGAME_MAP_BLOCK_INFO>();
    public List<AI_PLAYER_INFO> players = new List<AI_PLAYER_INFO>();

    /// <summary>
    /// Copies the four scalars as given, with no validation.
    /// </summary>
    public void SetBaseData(int mapID, int remainTurn, int doubleCount, long startMoney)
    {
        this.mapID = mapID;
        this.remainedTurns = remainTurn;
        this.doubles = doubleCount;
        this.startMoney = startMoney;
    }

    /// <summary>
    /// Writes into the existing goldCow object rather than replacing it.
    /// </summary>
    public void SetGoldCowData(long owner, int step)
    {
        goldCow.OwnerIndex = owner;
        goldCow.Step = step;
    }

    /// <summary>
    /// Adds the block only when no block with the same id exists yet. A later call with a duplicate
    /// id is ignored rather than updating the stored block, so the first one wins. The check is a
    /// linear scan of map.
    /// </summary>
    public void SetMapBlockData(AI_INGAME_MAP_BLOCK_INFO blockInfo)
    {
        if (map.Exists(x => x.id == blockInfo.id) == false)
        {
            map.Add(blockInfo);
        }
    }

    /// <summary>
    /// SetPlayerInfoData only appends, so call this before refilling players. Otherwise each new
    /// snapshot is added after the players already in the list.
    /// </summary>
    public void ClearPlayerInfoData()
    {
        players.Clear();
    }

    /// <summary>
    /// Appends playerInfo to the end of players, so the list keeps the order of the calls.
    /// </summary>
    public void SetPlayerInfoData(int index, AI_PLAYER_INFO playerInfo)
    {
        players.Add(playerInfo);
    }
}

public class USER_TITLE
{
    public long seq;
    public long accoutnSeq;
    public int titleID;

    public Int32 Decoding(Byte[] buffer, Int32 startOffset)
    {
        Int32 i = startOffset;

        seq = BitConverter.ToInt64(buffer, i);
        i += 8;

        accoutnSeq = BitConverter.ToInt64(buffer, i);
        i += 8;

        titleID = BitConverter.ToInt32(buffer, i);
        i += 4;

        return i;
    }
}

namespace ObveVik
{
    using System;
    using System.Collections.Generic;
    using ObveVik.Packet;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// ExtractPacket reads _SendPacket, _JsonRoot, _Text and _wwwErrorCode, and writes _Success and
    /// _ReceivePacket. _JsonRoot is treated as null when there is no response to parse.
    /// </summary>
    public class PacketWrapper
    {
        public WWW_ERROR_CODE _wwwErrorCode;

        public bool _Success;
        public bool _isGetMethod;
        public ObveVik.Packet.BaseSendPacket _SendPacket;
        public ObveVik.Packet.BaseReceivePacket _ReceivePacket;

        public SimpleJSON.JSONNode _JsonRoot;
        public string _Text;

        public Action<PacketWrapper> _ReceiveJsonCb;
        public Action<PacketWrapper> _FinishCb;
    }

    public static class Util
    {
        /// <summary>
        /// Maps empty or null text to OK, the exact text "couldn't connect to host" to
        /// SERVER_DOWNED, and anything else to UNKNOWN. string.Equals compares ordinally, so a
        /// difference in case or wording also gives UNKNOWN.
        /// </summary>
        public static WWW_ERROR_CODE GetWWWErrorCode(string wwwErrorText)
        {
            WWW_ERROR_CODE errorCode = WWW_ERROR_CODE.UNKNOWN;

            if (string.IsNullOrEmpty(wwwErrorText))
            {
                //www.error is null when cancelled
                errorCode = WWW_ERROR_CODE.OK;
            }
            else if (wwwErrorText.Equals("couldn't connect to host"))
            {
                errorCode = WWW_ERROR_CODE.SERVER_DOWNED;
            }

            return errorCode;
        }

        /// <summary>
        /// Picks the base address from the packet's server type and appends a path segment. For
        /// example, LoginServer with a null _ForceUrl and a send type X gives LoginServerURL +
        /// "/X". An unlisted server type returns a diagnostic string instead of throwing, and
        /// callers receive that string in place of a URL.
        /// </summary>
        public static string GetSendURL(ObveVik.Packet.BaseSendPacket packet)
        {

            ServerType serverType = packet._ServerType;
            SendType sendType = packet._SendType;
            string forceUrl = packet._ForceUrl;

            string absoluteAddress = null;

            if (serverType == ServerType.LoginServer)
                absoluteAddress = WebDefineURL.LoginServerURL;
            else if (serverType == ServerType.FriendServer)
                absoluteAddress = WebDefineURL.FriendServerURL;
            else if (serverType == ServerType.GuildServer)
                absoluteAddress = WebDefineURL.GuildServerURL;
            else if (serverType == ServerType.BillingServer)
                absoluteAddress = WebDefineURL.BillingServerURL;
            else if (serverType == ServerType.PromotionServer)
                absoluteAddress = WebDefineURL.PromotionServerURL;
            else if (serverType == ServerType.MiscServer)
                absoluteAddress = WebDefineURL.MiscServerURL;
            else if (serverType == ServerType.MissionServer)
                absoluteAddress = WebDefineURL.MissionAddress;
            else if (serverType == ServerType.MiddleWareServer)
                absoluteAddress = WebDefineURL.URLMiddleWareServerURL;
            else if (serverType == ServerType.SiegeServer)
                absoluteAddress = WebDefineURL.URLSiegeServerURL;
            else if (serverType == ServerType.AtomServer)
                absoluteAddress = "http://203.0.113.10/gsys";
            else return "Invalid ServerType:" + serverType;

            // A non-null _ForceUrl replaces the send type's enum name as the path segment.
            if (forceUrl == null)
            {
                return string.Format("{0}/{1}", absoluteAddress, sendType.ToString());
            }
            else
            {
                return string.Format("{0}/{1}", absoluteAddress, forceUrl);
            }
        }

        /// <summary>
        /// Does something only while the guild agit or guild create scene is current. It shows a
        /// toast whose string key is the error code's enum name, then changes to the lobby. In any
        /// other scene it does nothing.
        /// </summary>
        public static void ShowWWWErrorPopupForGuild(WWW_ERROR_CODE errorCode)
        {
            if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT
                || GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE) //Guild Network Error Occurred inGuildPage
            {
                PopupManager.ShowToastID(StringManager.Instance().GetString(errorCode.ToString()));
                GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false);
            }
        }


        /// <summary>
        /// Casts the raw server code to ResultType and chooses a string key. The listed results get
        /// their own keys, and every other result gets the generic "ERROR_SERVER2" key.
        /// </summary>
        public static void ShowErrorPopup(string packetName, int errorCode)
        {
            ResultType result = (ResultType)errorCode;

            PopupInfo popupInfo = new PopupInfo();

            popupInfo.popupType = PopupManager.POPUPTYPE.OK;
            string errorKey = string.Empty;


            if (result == ResultType.ERROR_MAX_FRIEND_COUNT_MINE)
            {
                errorKey = "r_account_error_3";
            }
            else if (result == ResultType.ERROR_MAX_FRIEND_COUNT_YOURS)
            {
                errorKey = "s1774";
            }
            else if (result == ResultType.ERROR_GUILD_REWARD_NOT_STAMP_YESTERDAY)
            {
                errorKey = "ERROR_GUILD_REWARD_NOT_STAMP_YESTERDAY";
            }
            else if (result == ResultType.ERROR_ALREADY_GUILD_STAMP)
            {
                errorKey = "ERROR_ALREADY_GUILD_STAMP";
            }
            else if (result == ResultType.ERROR_GUILD_STAMP)
            {
                errorKey = "ERROR_GUILD_STAMP";
            }
            else if (result == ResultType.ERROR_NOT_GUILD_MEMBER)
            {
                errorKey = "ERROR_NOT_GUILD_MEMBER";
            }
            else if (result == ResultType.ERROR_ALREADY_HAS_GUILD)
            {
                errorKey = "ERROR_ALREADY_HAS_GUILD";
            }
            else if (result == ResultType.ERROR_INVALID_GUILD_GRADE)
            {
                errorKey = "ERROR_INVALID_GUILD_GRADE";
            }
            else if (result == ResultType.ERROR_INVALID_GUILDKEY)
            {
                errorKey = "ERROR_INVALID_GUILDKEY";
            }
            else if (result == ResultType.ERROR_ALREADY_RATED)
            {
                errorKey = "ERROR_ALREADY_RATED";
            }
            else if (result == ResultType.ERROR_NOT_RATED)
            {
                errorKey = "ERROR_NOT_RATED";
            }
            else if (result == ResultType.MONTHLY_GEM_ALREADY_BOUGHT)
            {
                errorKey = "ERROR_MONTHLY_GEM_ALREADY_BOUGHT";
            }
            else
            {
                errorKey = "ERROR_SERVER2";
            }

            // For the guild results, the OK button returns the player to the lobby. The scene is
            // checked when OK is pressed, not when the popup opens, so nothing happens if the
            // player has already left the guild scenes.
            if (result == ResultType.ERROR_GUILD_REWARD_NOT_STAMP_YESTERDAY
                || result == ResultType.ERROR_ALREADY_GUILD_STAMP || result == ResultType.ERROR_GUILD_STAMP
                || result == ResultType.ERROR_NOT_GUILD_MEMBER || result == ResultType.ERROR_ALREADY_HAS_GUILD
                || result == ResultType.ERROR_INVALID_GUILD_GRADE || result == ResultType.ERROR_INVALID_GUILDKEY) //Guild Network Error Occurred inGuildPage
            {
                popupInfo.okAction = () =>
                {
                    if (GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_AGIT || GameGlobal.Instance().GetCurrentScene() == GameGlobal.SCENE.SCENE_GUILD_CREATE)
                    {
                        GameGlobal.Instance().ChangeScene(GameGlobal.SCENE.SCENE_LOBBY, false);
                    }
                };
            }

            // Only INVALID appends "packetName:code" as extra text to the message, for example
            // "SomePacket:" followed by the raw number. Every other result shows the keyed message
            // alone.
            if (result == ResultType.INVALID)
            {
                string extraInfo = string.Format("{0}:{1}", packetName, errorCode);
                popupInfo.message = StringManager.Instance().GetSpecialString(errorKey, extraInfo);
            }
            else
            {
                popupInfo.message = StringManager.Instance().GetSpecialString(errorKey);
            }

            PopupManager.ShowPopupEx(popupInfo);
        }

        /// <summary>
        /// Fills packetWrapper from its parsed response. With the fake server flag set, it reports
        /// success at once without parsing, and _ReceivePacket is left as it was.
        /// </summary>
        public static void ExtractPacket<T>(PacketWrapper packetWrapper) where T : BaseReceivePacket, new()
        {

            if (packetWrapper._SendPacket._UseFakeServer == true)
            {
                packetWrapper._Success = true;
                return;
            }

            try
            {
                // A null JSON root counts as a failed request. For guild-server packets, the web
                // error code is also surfaced through the guild popup.
                if (packetWrapper._JsonRoot == null)
                {
                    packetWrapper._Success = false;

                    if (packetWrapper._SendPacket._ServerType == ServerType.GuildServer)
                        ShowWWWErrorPopupForGuild(packetWrapper._wwwErrorCode);

                    return;
                }

                // A new T is filled first from the JSON root and then from the raw response text,
                // in that order.
                T result = new T();
                result.JsonToPacket(packetWrapper._JsonRoot);
                result.RawTextToPacket(packetWrapper._Text);
                // For AtomServer packets the result code is not checked, so _Success keeps
                // whatever value it had before this call.
                if (packetWrapper._SendPacket._ServerType == ServerType.AtomServer)
                {
                    //nothing
                }
                else if (result.result != (int)ResultType.OK)
                {
                    packetWrapper._Success = false;

                    MLog.LogWarning(typeof(T).Name + " Error code : " + result.result);

                    // The packet's isNoShowErrorLog suppresses the popup, but the warning is still
                    // logged.
                    if (!result.isNoShowErrorLog)
                        Util.ShowErrorPopup(typeof(T).Name, result.result);
                }
                else
                    packetWrapper._Success = true;

                // The packet is stored even when its result is not OK, so callbacks can read the
                // result code and other fields.
                packetWrapper._ReceivePacket = result;
            }
            catch (Exception e)
            {
                // When parsing throws, only the logs record it, and neither _Success nor
                // _ReceivePacket is assigned in this path.
                MLog.LogError(typeof(T).Name + " Json extract failed.");
                MLog.LogError(e);
            }
        }
    }
}
