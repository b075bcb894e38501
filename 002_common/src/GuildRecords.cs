/*
 * Holds the guild records that guild screens show, each class filling its own fields from one
 * server JSON node by key name. History entries are turned into localized lines through
 * StringManager, with emblem and skin names looked up in DataManager tables. The two emblem
 * classes loop over DataManager's emblem table, so which keys they read depends on that table
 * being loaded first. Ranking and mercenary classes take only keys and numbers from the JSON, and
 * the mercenary classes get the rest of a user through CopyUserInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using System.Text;
using GodLib;

/// <summary>
/// One entry of the guild log; type decides which of the other fields GetMessage puts into the
/// message.
/// </summary>
public class GuildHistoryInfo
{
	public Define.GUILD_HISTORY_TYPE type;
	public long dateTime;
	public long userKey;
	public string guildname;
	public string nickname;
	public string kickerNickName;
	public string loseguildname;
	public long joy;
	public int stampLevel;
	public int shopLevel;
	public int emblemID;
	public int emblemLevel;
	public int guildLevel;
	public string mercenaryName;
	public int skinID;

	public void ParseJson( JSONNode node )
	{
		// If reading or casting the type throws, the exception is logged with the raw node value
		// and type keeps its previous value; the finally block still reads every other field, so a
		// bad type does not lose the rest of the entry.
		try
		{
			type = (Define.GUILD_HISTORY_TYPE)node["type"].AsLong;
		}
		catch (System.Exception e)
		{
			var exStr = string.Format("ex:{0}, type:{1}", e, node["type"]);
			MLog.LogCritical( exStr );
		}
		finally
		{
			dateTime = node["dateTime"].AsLong;
			userKey = node["userKey"].AsLong;
			guildname = node["guildname"].Value;
			nickname = node["nickname"].Value;
			kickerNickName = node["kickerNickName"].Value;
			// An empty or missing kicker name becomes the localized ADMIN string, so a BANISH
			// message always has a name in its first slot.
			if (string.IsNullOrEmpty(kickerNickName))
				kickerNickName = StringManager.Instance().GetString("ADMIN");
			loseguildname = node["loseguildname"].Value;
			joy = node["joy"].AsLong;
			stampLevel = node["stampLevel"].AsInt;
			shopLevel = node["shopLevel"].AsInt;
			emblemID = node["emblemID"].AsInt;
			emblemLevel = node["emblemLevel"].AsInt;
			guildLevel = node ["guildLevel"].AsInt;
			mercenaryName = node ["mercenaryName"].Value;
			skinID = node ["skinID"].AsInt;
		}
	}

	/// <summary>
	/// Tests type against each history kind in turn and builds the line from a kind-specific format
	/// key and arguments. It returns an empty string for STAMP_LEVEL_UP, for emblem kinds whose
	/// emblemID is not in the emblem table, and for unknown kinds, which are also logged as
	/// critical.
	/// </summary>
	public string GetMessage()
	{
		if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CREATE == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_GUILD_CREATE", nickname, guildname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_JOIN == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MEMBER_JOIN", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_LEAVE == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MEMBER_LEAVE", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_BANISH == type)
		{
            return StringManager.Instance().GetSpecialString2("GUILD_HISTORY_MEMBER_BANISH", kickerNickName, nickname);
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_ADMIN_UP == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MEMBER_GRADE_ADMIN_UP", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_ADMIN_DOWN == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MEMBER_GRADE_ADMIN_DOWN", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MASTER_CHANGE == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MEMBER_MASTER_CHANGE", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_ABOUT == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_CHANGE_ABOUT", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_NOTICE == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_CHANGE_NOTICE", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_FLAG == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_CHANGE_FLAG", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_GUILDNAME == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_CHANGE_GUILDNAME", guildname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_GUILD_BATTLE_WIN == type)
		{
			// joy is formatted as money before it is passed, so the message shows the nickname and
			// the formatted amount rather than the raw number.
			string moneyStr = StringManager.Instance().GetStringFromMoney( joy );
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_GUILD_BATTLE_WIN2", nickname, moneyStr );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_SHOP_LEVEL_UP == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_SHOP_LEVEL_UP", shopLevel );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_EMBLEM_LEVEL_UP == type)
		{
			// When no table row has this emblemID, the branch returns nothing and control reaches
			// the empty-string return at the end.
			var emblemInfo = DataManager.instance._guildEmblemList.Find( x => x.emblemID == emblemID );
			if (null != emblemInfo)
			{
				string emblemName = StringManager.Instance().GetString(emblemInfo.nameStringIndex);
				return StringManager.Instance().GetSpecialString2("GUILD_HISTORY_EMBLEM_LEVEL_UP", emblemName, emblemLevel);
			}
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_EMBLEM_ACTIVE == type)
		{
			var emblemInfo = DataManager.instance._guildEmblemList.Find(x => x.emblemID == emblemID);
			if (null != emblemInfo)
			{
				string emblemName = StringManager.Instance().GetString(emblemInfo.nameStringIndex);
				return StringManager.Instance().GetSpecialString2("GUILD_HISTORY_EMBLEM_ACTIVE", emblemName);
			}
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MASTER_DELEGATION == type)
		{
			return StringManager.Instance().GetSpecialString2( "GUILD_HISTORY_MASTER_DELEGATION", nickname );
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_STAMP_LEVEL_UP == type)
		{
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_GUILD_LEVEL_UP == type)
		{
			// The guild level and mercenary kinds pass their argument to GetString instead of
			// GetSpecialString2.
			return StringManager.Instance().GetString("GUILD_HISTORY_GUILD_LEVEL_UP", guildLevel);
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MERCENARY_IN == type)
		{
			return StringManager.Instance().GetString ("GUILD_HISTORY_MERCENARY_JOIN", mercenaryName);
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_MERCENARY_OUT == type)
		{
			return StringManager.Instance().GetString ("GUILD_HISTORY_MERCENARY_OUT", mercenaryName);
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_CHANGE_GUILD_SKIN == type)
		{
			// A skinID that is not in the skin table still yields a message, with an empty skin
			// name in it.
			var skinInfo = ListEx.Get(DataManager.instance._dicGuildSkinInfo, skinID);
			string skinName = skinInfo == null ? string.Empty : StringManager.Instance().GetString(skinInfo.skinName);

			return StringManager.Instance().GetSpecialString2("GUILD_HISTORY_CHANGE_GUILD_SKIN", nickname, skinName);
		}
		else if (Define.GUILD_HISTORY_TYPE.GUILD_HISTORY_FIXED_GUILD_SKIN == type)
		{
			var skinInfo = ListEx.Get(DataManager.instance._dicGuildSkinInfo, skinID);
			string skinName = skinInfo == null ? string.Empty : StringManager.Instance().GetString(skinInfo.skinName);

			return StringManager.Instance().GetSpecialString2("GUILD_HISTORY_FIXED_GUILD_SKIN", skinName);
		}
		else
		{
			MLog.LogCritical("invalid guild history type: " + type);
		}
		return string.Empty;
	}
}

/// <summary>
/// Stamp count together with the reference time it counts from, both exactly as the server sends
/// them.
/// </summary>
public class GuildStampInfo
{
	public long standard_stamp_time;
	public int count;

	public void ParseJson( JSONNode node )
	{
		standard_stamp_time = node["standard_stamp_time"].AsLong;
		count = node["count"].AsInt;
	}
}

/// <summary>
/// Two ranking lists: the top guilds and the guilds around the player's own guild.
/// </summary>
public class GuildRankInfo
{
	public List<GuildInfo> _lstTopRank = new List<GuildInfo>();
	public List<GuildInfo> _lstMyRankAround = new List<GuildInfo>();

	public void Clear()
	{
		_lstTopRank.Clear();
		_lstMyRankAround.Clear();
	}
	
	/// <summary>
	/// Appends to both lists without clearing them, so a reused instance needs Clear first, or the
	/// previous response's guilds stay and appear twice.
	/// </summary>
	public void ParseJson( JSONNode node )
	{
		JSONArray lstTopRank = node ["lstTopRank"].AsArray;		
		IEnumerator Enum = lstTopRank.GetEnumerator( );
		while( Enum.MoveNext( ) )
		{
			JSONNode data = Enum.Current as JSONNode;
			
			GuildInfo guildInfo = new GuildInfo();
			
			guildInfo.ParseJson( data );
			
			_lstTopRank.Add( guildInfo );
		}
		
		JSONArray lstMyRankAround = node ["lstMyRankAround"].AsArray;			
		Enum = lstMyRankAround.GetEnumerator( );
		while( Enum.MoveNext( ) )
		{
			JSONNode data = Enum.Current as JSONNode;
			
			GuildInfo guildInfo = new GuildInfo();
			
			guildInfo.ParseJson( data );
			
			_lstMyRankAround.Add( guildInfo );
		}
	}
}

/// <summary>
/// Guild-wide emblem state: one EmblemInfo per emblem of DataManager's emblem table, keyed by
/// emblemID, plus the guild's total charge point.
/// </summary>
public class GuildEmblemInfo
{
    /// <summary>
    /// One emblem of the guild: the UTC time its activation ends, its exp (which gives its level)
    /// and its charge.
    /// </summary>
    public class EmblemInfo
    {
        public long limitTime;
        public long exp;
        public long charge;
    }

    public Dictionary<int, EmblemInfo> DicEmblemInfo = new Dictionary<int, EmblemInfo>();
    public long emblemChargePoint;

    /// <summary>
    /// The emblem whose activation ends last, 0 when no emblem was ever activated. Emblem ids
    /// start at 1.
    /// </summary>
    public int emblem_activeIndex
    {
        get
        {
            int activeIndex = 0;
            long activeLimitTime = 0;
            // Only a strictly later limitTime replaces the pick, so among equal end times the
            // first one enumerated wins, and an entry with limitTime 0 or less is never picked.
            // Example: limits {1:100, 2:300, 3:200} give 2.
            foreach (KeyValuePair<int, EmblemInfo> pair in DicEmblemInfo)
            {
                if (pair.Value.limitTime > activeLimitTime)
                {
                    activeIndex = pair.Key;
                    activeLimitTime = pair.Value.limitTime;
                }
            }
            return activeIndex;
        }
    }

    /// <summary>
    /// The end time of emblem_activeIndex's activation, 0 when there is none.
    /// </summary>
    public long emblem_activeLimitTime
    {
        get
        {
            int activeIndex = emblem_activeIndex;
            // The 0 check keeps the indexer from being asked for key 0, which the dictionary does
            // not hold and which would throw KeyNotFoundException.
            return activeIndex == 0 ? 0 : DicEmblemInfo[activeIndex].limitTime;
        }
    }

    /// <summary>
    /// The table must be loaded before this runs. Dictionary.Add throws on a key already present,
    /// so an instance can be parsed only once and the table's emblem ids must be distinct.
    /// </summary>
    public void ParseJson(JSONNode node)
    {
        for (int i = 0; i < DataManager.instance._guildEmblemList.Count; ++i)
        {
            EmblemInfo emblemInfo = new EmblemInfo();
            // The end time key is numbered by table position, counting from 1, not by emblemID:
            // with table ids [3, 5] it reads emblem_activelimittime_1 and _2, while exp is read
            // from emblem_exp_3 and emblem_exp_5.
            emblemInfo.limitTime = node[string.Format("emblem_activelimittime_{0}", i + 1)].AsLong;
            // exp and charge are keyed by the emblemID, as in GuildUserDonateInfo.
            emblemInfo.exp = node[string.Format("emblem_exp_{0}", DataManager.instance._guildEmblemList[i].emblemID)].AsLong;
            emblemInfo.charge = node[string.Format("emblem_charge_{0}", DataManager.instance._guildEmblemList[i].emblemID)].AsLong;
            DicEmblemInfo.Add(DataManager.instance._guildEmblemList[i].emblemID, emblemInfo);
        }

        emblemChargePoint = node["emblem_charge"].AsLong;
    }
}

/// <summary>
/// The player's own donation state: the last donation time, the shop donation count and, per
/// emblem, donation and charge counts.
/// </summary>
public class GuildUserDonateInfo
{
    public long donate_time;

    public int shopCount;

    public class EmblemCountInfo
    {
        public long donateCount;		
		public long chargeCount;
    }
	public Dictionary<int, EmblemCountInfo> DicEmblemInfo = new Dictionary<int, EmblemCountInfo>( );
    public void ParseJson(JSONNode node)
    {
        donate_time = node["donate_time"].AsLong;

        shopCount = node["shop"].AsInt;

        for (int i = 0; i < DataManager.instance._guildEmblemList.Count; ++i)
        {
            EmblemCountInfo emblemInfo = new EmblemCountInfo();

            // donateCount is read from the same emblem_exp_ key that GuildEmblemInfo reads as exp.
            // The same rule holds as there: one parse per instance and distinct table ids.
            emblemInfo.donateCount = node[string.Format("emblem_exp_{0}", DataManager.instance._guildEmblemList[i].emblemID)].AsLong;
			emblemInfo.chargeCount = node[string.Format("emblem_charge_{0}", DataManager.instance._guildEmblemList[i].emblemID)].AsLong;
            DicEmblemInfo.Add(DataManager.instance._guildEmblemList[i].emblemID, emblemInfo);
        }
    }
}

/// <summary>
/// One mercenary entry with the user's comment, last week's guild game points and the guild rank
/// they want.
/// </summary>
public class GuildMercenaryUserInfo
{	
	public UserInfo	userInfo = new UserInfo();
	public string	comment;
	public long 	prevweek_guildgame_point;
	public int		desiredGuildRank;
	public bool		isRequestUser;
	public int		diceID;

    /// <summary>
    /// Of userInfo only userkey is set from JSON. isRequestUser and diceID are not read here and
    /// keep whatever the caller assigns.
    /// </summary>
    public void ParseJson(JSONNode node)
	{
		userInfo.userkey = node["account_seq"].AsLong;
		comment = node["comment"].Value;
		prevweek_guildgame_point = node["prevweek_guildgame_point"].AsLong;
		desiredGuildRank = node["desiredGuildRank"].AsInt;
	}

	/// <summary>
	/// Replaces the whole userInfo object with the source's ShallowCopy, including the userkey that
	/// ParseJson set. The order of the two calls therefore decides which userkey stays.
	/// </summary>
	public void CopyUserInfo(UserInfo srcUserInfo)
	{
		userInfo = srcUserInfo.ShallowCopy ();
	}
}

/// <summary>
/// One row of the mercenary ranking: the user's rank and last week's guild game points.
/// </summary>
public class GuildMercenaryUserRankInfo
{	
	public UserInfo	userInfo = new UserInfo();	
	public int 		rank;
	public long		prevweek_guildgamePoint;


    /// <summary>
    /// As in GuildMercenaryUserInfo, JSON gives only userkey, rank and points. The rest of the user
    /// arrives through CopyUserInfo, which also replaces the parsed userkey.
    /// </summary>
    public void ParseJson(JSONNode node)
	{
		userInfo.userkey = node["account_seq"].AsLong;
		rank = node["rank"].AsInt;
		prevweek_guildgamePoint = node["prevweek_guildgamePoint"].AsLong;
	}

	public void CopyUserInfo(UserInfo srcUserInfo)
	{
		userInfo = srcUserInfo.ShallowCopy ();
	}

}
