/*
 * Turns received byte buffers into packet objects whose public fields hold wallet, charge,
 * privilege, item, guild, ranking, mail and recommendation state. Every class derives from
 * PACKET_BASE and overrides Decoding. Each one first lets the base read the shared header, then
 * reads its own body in a fixed order. A running byte offset is threaded through each nested
 * structure's Decoding, and the method returns the offset just past what it consumed. Scalars come
 * straight from BitConverter, name fields are raw fixed-width byte copies, and repeated records
 * are rebuilt in fixed-count loops. One class also overrides Encoding to write itself back into a
 * MemoryStream.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;



public class P_GC_USE_JOY_SHIELD : PACKET_BASE
{
	/// <summary>
	/// The same instance is reused by every Decoding call rather than replaced, so a caller holding
	/// this reference sees whatever the latest decode left in it.
	/// </summary>
	public USER_CHARGE_INFO			chargeInfo	= new USER_CHARGE_INFO();
	public WALLET_INFO				walletInfo	= new WALLET_INFO();						
	
	public P_GC_USE_JOY_SHIELD()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		// base.Decoding must run first. It consumes the shared header and returns the offset where
		// this packet's body begins; starting the body at startOffset would misalign every later
		// field.
		index = base.Decoding(buffer, index);
		
		// Order matters here. Each nested Decoding begins exactly where the previous one returned,
		// so the charge record must be read before the wallet record, or both are misparsed.
		index = chargeInfo.Decoding(buffer, index);
		index = walletInfo.Decoding(buffer, index);

		// The returned offset is where any following data in the same buffer begins.
		return index;
	}
};


///////////////////////////////////////////////////////////
public class P_GC_USE_JOY_RECOVERY : PACKET_BASE
{
	/// <summary>
	/// Same layout as P_GC_USE_JOY_SHIELD: the header, then a charge record, then a wallet record.
	/// </summary>
	public USER_CHARGE_INFO			chargeInfo	= new USER_CHARGE_INFO();
	public WALLET_INFO				walletInfo	= new WALLET_INFO();						
	
	public P_GC_USE_JOY_RECOVERY()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		// The header is consumed first, and its returned offset is where the charge record starts.
		index = base.Decoding(buffer, index);
		
		index = chargeInfo.Decoding(buffer, index);
		index = walletInfo.Decoding(buffer, index);

		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_USE_DAILY_REWARD : PACKET_BASE
{
	/// <summary>
	/// The body is a charge record followed by a privilege record, with no wallet.
	/// </summary>
	public USER_CHARGE_INFO					chargeInfo	= new USER_CHARGE_INFO();
	public USER_PRIVILEGE_INFO				privilegeInfo = new USER_PRIVILEGE_INFO();				
	
	public P_GC_USE_DAILY_REWARD()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		// The charge record is read first, and the privilege record starts at the offset it
		// returns.
		index = chargeInfo.Decoding(buffer, index);
		index = privilegeInfo.Decoding(buffer, index);

		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_USE_APP_REVIEW : PACKET_BASE
{
	/// <summary>
	/// After the header, the body holds only this privilege record.
	/// </summary>
	public USER_PRIVILEGE_INFO				privilegeInfo = new USER_PRIVILEGE_INFO();				
	
	public P_GC_USE_APP_REVIEW()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		// The privilege record's returned offset is the end of this packet.
		index = privilegeInfo.Decoding(buffer, index);

		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_USE_ADVERTISING : PACKET_BASE
{
	public USER_ADVERTISING_INFO	userAdvertisingInfo = new USER_ADVERTISING_INFO();
	public USER_ITEM_CHARACTER		userItemInfo_character = new USER_ITEM_CHARACTER();
	public USER_ITEM_SKILL			userItemInfo_skill = new USER_ITEM_SKILL();
	public USER_ITEM_GOODS			userItemInfo_goods = new USER_ITEM_GOODS();
	/// <summary>
	/// These three Int32 values are declared after the nested records but come first in the buffer.
	/// Together they fill 12 bytes directly after the header.
	/// </summary>
	public Int32					advertisingType;
	public Int32					minRateGoodsId;	
	public Int32					lowestGoodsId;	
	
	public P_GC_USE_ADVERTISING()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);

		// BitConverter reads in the platform's byte order, and the offset is advanced by hand by
		// the field width after every read. A missed increment would shift all later fields.
		this.advertisingType = BitConverter.ToInt32(buffer, index);
		index += 4;

		this.minRateGoodsId = BitConverter.ToInt32(buffer, index);
		index += 4;
		
		this.lowestGoodsId = BitConverter.ToInt32(buffer, index);
		index += 4;
		
		// If the header ends at offset h, this record starts at h + 12, after the three integers.
		// Character, skill and goods records then follow in that order.
		index = userAdvertisingInfo.Decoding(buffer, index);
		index = userItemInfo_character.Decoding(buffer, index);
		index = userItemInfo_skill.Decoding(buffer, index);
		index = userItemInfo_goods.Decoding(buffer, index);
		
		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_USE_TUTORIAL : PACKET_BASE
{
	public int		tutorialIndex;
	public int		state;

	/// <summary>
	/// Declared next to the tutorial fields, but it is read late: after the goods record and before
	/// the other record. Declaration order does not reflect buffer order.
	/// </summary>
	public int		createResult;

	/// <summary>
	/// The ten slots stay null until Decoding fills them. Each call allocates fresh
	/// USER_ITEM_CHARACTER objects, so references kept from an earlier decode still hold the old
	/// values.
	/// </summary>
	public USER_ITEM_CHARACTER[]	userItemInfo_character	= new USER_ITEM_CHARACTER[10];
	public USER_ITEM_DICE			userItemInfo_dice		= new USER_ITEM_DICE();

	/// <summary>
	/// These two fields have no initializer and stay null until Decoding runs. The dice and other
	/// records, by contrast, exist from construction.
	/// </summary>
	public USER_ITEM_SKILL			userItemInfo_skill;
	public USER_ITEM_GOODS			userItemInfo_goods;

	public USER_ITEM_OTHER			userItemInfo_other		= new USER_ITEM_OTHER();


	public P_GC_USE_TUTORIAL()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;

		index = base.Decoding(buffer, index);

		// Tutorial index and state take 8 bytes right after the header, before any item records.
		this.tutorialIndex = BitConverter.ToInt32(buffer, index);
		index += 4;

		this.state = BitConverter.ToInt32(buffer, index);
		index += 4;

		// Exactly ten character records are always read. The count is fixed in code, not carried
		// in the buffer.
		for (int i = 0; i < 10; i++)
		{
			userItemInfo_character[i] = new USER_ITEM_CHARACTER();
			index = userItemInfo_character[i].Decoding(buffer, index);
		}

		index = userItemInfo_dice.Decoding(buffer, index);

		// New skill and goods objects are created on every call, so earlier references are dropped
		// rather than updated.
		userItemInfo_skill = new USER_ITEM_SKILL();
		index = userItemInfo_skill.Decoding(buffer, index);

		userItemInfo_goods = new USER_ITEM_GOODS();
		index = userItemInfo_goods.Decoding(buffer, index);

		// This 4-byte result sits between the goods record and the other record.
		this.createResult = BitConverter.ToInt32(buffer, index);
		index += 4;

		index = userItemInfo_other.Decoding(buffer, index);
		
		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_USE_MONTH_STAMP : PACKET_BASE
{
	/// <summary>
	/// One month-stamp record is the entire body after the header.
	/// </summary>
	public USER_MONTH_STAMP_INFO	monthStampInfo = new USER_MONTH_STAMP_INFO();

	public P_GC_USE_MONTH_STAMP()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		// The stamp record's returned offset is the end of this packet.
		index = monthStampInfo.Decoding(buffer, index);
		
		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_UPDATE_IAP_INFO : PACKET_BASE
{
	/// <summary>
	/// Read in order: privilege, then in-app, then subscription.
	/// </summary>
	public USER_PRIVILEGE_INFO				privilegeInfo	= new USER_PRIVILEGE_INFO();
	public USER_INAPP_INFO					inAppInfo		= new USER_INAPP_INFO();

	public USER_SUBSCRIPTION_INFO			userSubscriptionInfo = new USER_SUBSCRIPTION_INFO();
	
	public P_GC_UPDATE_IAP_INFO()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		index = privilegeInfo.Decoding(buffer, index);
		index = inAppInfo.Decoding(buffer, index);

		// The subscription record is last, so its returned offset ends the packet.
		index = userSubscriptionInfo.Decoding(buffer, index);
		
		return index;
	}

	/////////////////////////////////////////////////////////////////////////////////////////////////
	// 加码
	public override byte[] Encoding()
	{
		// The outgoing bytes are built in a growing MemoryStream: header bytes first, then each
		// body record's own Encoding output, appended in sequence.
		MemoryStream	tBuffer;
		byte[]			tSrtream;

		tBuffer = new MemoryStream();

		// 包头
		tSrtream = base.Encoding();
		// A new stream is already at position 0. Writing the header first guarantees the body
		// bytes follow it.
		tBuffer.Seek(0, SeekOrigin.Begin);
		tBuffer.Write(tSrtream, 0, tSrtream.Length);

		// 用户特权信息
		tSrtream = privilegeInfo.Encoding();
		// The privilege bytes are appended right after the header.
		tBuffer.Write(tSrtream, 0, tSrtream.Length);
		
		// 用户特权App信息
		tSrtream = inAppInfo.Encoding();
		tBuffer.Write(tSrtream, 0, tSrtream.Length);
		
		tSrtream = inAppInfo.Encoding();
		tBuffer.Write(tSrtream, 0, tSrtream.Length);

		// The total length, header included, is stored in the inherited size field before
		// returning. ToArray copies the stream's contents into a new array.
		size = (int)tBuffer.Length;
		return tBuffer.ToArray();	// 转换数据流到字节数组
	}
};
///////////////////////////////////////////////////////////
public class P_GC_UPDATE_GAME_RECORD_INFO : PACKET_BASE
{
	/// <summary>
	/// Declared first but read after the six 51-byte name blocks.
	/// </summary>
	public Int64	nextWeekRankTime;
	/// <summary>
	/// Each key name is a fixed 51-byte raw block, copied unchanged. No text decoding or terminator
	/// handling happens here.
	/// </summary>
	public byte[]	thisWeekKeyName		= new byte[51];
	public byte[]	lastWeekKeyName		= new byte[51];
	public byte[]	thisWeekKeyName_asset		= new byte[51];
	public byte[]	lastWeekKeyName_asset		= new byte[51];
	public byte[]	thisWeekKeyName_ladder		= new byte[51];
	public byte[]	lastWeekKeyName_ladder		= new byte[51];
	public USER_GAME_RECORD	gameRecord	= new USER_GAME_RECORD();					
	
	public P_GC_UPDATE_GAME_RECORD_INFO()
	{

	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);

		// Buffer.BlockCopy throws if fewer than 51 bytes remain after index, so a short buffer
		// fails here instead of leaving a partly filled name.
		Buffer.BlockCopy(buffer, index, this.thisWeekKeyName, 0, this.thisWeekKeyName.Length);
		index += this.thisWeekKeyName.Length;
		
		Buffer.BlockCopy(buffer, index, this.lastWeekKeyName, 0, this.lastWeekKeyName.Length);
		index += this.lastWeekKeyName.Length;

		Buffer.BlockCopy(buffer, index, this.thisWeekKeyName_asset, 0, this.thisWeekKeyName_asset.Length);
		index += this.thisWeekKeyName_asset.Length;
		
		Buffer.BlockCopy(buffer, index, this.lastWeekKeyName_asset, 0, this.lastWeekKeyName_asset.Length);
		index += this.lastWeekKeyName_asset.Length;

		Buffer.BlockCopy(buffer, index, this.thisWeekKeyName_ladder, 0, this.thisWeekKeyName_ladder.Length);
		index += this.thisWeekKeyName_ladder.Length;
		
		Buffer.BlockCopy(buffer, index, this.lastWeekKeyName_ladder, 0, this.lastWeekKeyName_ladder.Length);
		index += this.lastWeekKeyName_ladder.Length;
		
		// After six blocks, this Int64 sits 6 × 51 = 306 bytes past the end of the header. For
		// example, if the header ends at offset 10, the time is read from 316 and the game record
		// starts at 324.
		this.nextWeekRankTime = BitConverter.ToInt64(buffer, index);
		index += 8;
		
		// The game record comes last, after the 8-byte time.
		index = gameRecord.Decoding(buffer, index);
		
		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_UPDATE_USER_MCC : PACKET_BASE
{
	/// <summary>
	/// Filled from a single 4-byte integer right after the header.
	/// </summary>
	public int mcc;					
	
	public P_GC_UPDATE_USER_MCC()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);

		// The whole body is these 4 bytes, so the return is the header end plus 4.
		this.mcc = BitConverter.ToInt32(buffer, index);
		index += 4;
		
		return index;
	}
};
///////////////////////////////////////////////////////////
/// 推荐好友相关包
public class P_GC_RECEIVE_FRIEND_SPOINT : PACKET_BASE
{
	/// <summary>
	/// An 8-byte account sequence precedes the wallet record.
	/// </summary>
	public Int64				friend_accountSeq;
	public WALLET_INFO			walletInfo	= new WALLET_INFO();

	public P_GC_RECEIVE_FRIEND_SPOINT()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		// The wallet record therefore starts 8 bytes past the header.
		this.friend_accountSeq = BitConverter.ToInt64(buffer, index);
		index += 8;

		index = walletInfo.Decoding(buffer, index);

		return index;
	}
};
///////////////////////////////////////////////////////////
public class P_GC_SEND_FRIEND_SPOINT : PACKET_BASE
{
	/// <summary>
	/// Two Int64 values, account sequence first and send time second, making a 16-byte body.
	/// </summary>
	public Int64				friend_accountSeq;
	public Int64				sendTime;

	public P_GC_SEND_FRIEND_SPOINT()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		this.friend_accountSeq = BitConverter.ToInt64(buffer, index);
		index += 8;

		// Read after the account sequence; swapping the two reads would swap their values.
		this.sendTime = BitConverter.ToInt64(buffer, index);
		index += 8;

		return index;
	}
};
///////////////////////////////////////////////////////////

public class P_GC_USE_SNS_REWARD : PACKET_BASE
{
	/// <summary>
	/// A single charge record is the only body content.
	/// </summary>
	public USER_CHARGE_INFO			chargeInfo	= new USER_CHARGE_INFO();
	
	public P_GC_USE_SNS_REWARD()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		index = chargeInfo.Decoding(buffer, index);

		return index;
	}
};

///////////////////////////////////////////////////////////

public class P_GC_USE_CHAT_EVENT : PACKET_BASE
{
	/// <summary>
	/// A 4-byte event index precedes the mail record.
	/// </summary>
	public int chateventIndex;
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

	public P_GC_USE_CHAT_EVENT()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);

		// The mail record begins 4 bytes after the header.
		this.chateventIndex = BitConverter.ToInt32(buffer, index);
		index += 4;

        index = userMailInfo.Decoding(buffer, index);

		return index;
	}
};
/////////////////////////////////////////////////////////////////////////////////////////////////
//	月印章奖励
public class P_GC_USE_NEWBE_STAMP : PACKET_BASE
{
	/// <summary>
	/// Uses the same record type as the month-stamp packet, so the two share an identical body
	/// layout.
	/// </summary>
	public USER_MONTH_STAMP_INFO	newbeStampInfo = new USER_MONTH_STAMP_INFO();

	public P_GC_USE_NEWBE_STAMP()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
		index = newbeStampInfo.Decoding(buffer, index);
		
		return index;
	}
};
/////////////////////////////////////////////////////////////////////////////////////////////////
//	月印章奖励
public class P_GC_USE_COMEBACK_STAMP : PACKET_BASE
{
    /// <summary>
    /// Same body layout as P_GC_USE_NEWBE_STAMP: one month-stamp record after the header.
    /// </summary>
    public USER_MONTH_STAMP_INFO 	userMonthStampInfo = new USER_MONTH_STAMP_INFO();

	public P_GC_USE_COMEBACK_STAMP()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
		
        index = userMonthStampInfo.Decoding(buffer, index);
		
		return index;
	}
};

public class P_GC_CREATE_GUILD : PACKET_BASE
{
    /// <summary>
    /// Starts at 0 until Decoding overwrites it with the first 8 body bytes.
    /// </summary>
    public Int64                guildSeq = 0;
    /// <summary>
    /// The guild name is a raw 61-byte block with no text conversion here.
    /// </summary>
    public byte[]				guildName = new byte[61];
    public WALLET_INFO          walletInfo = new WALLET_INFO();
    public USER_GUILD_INFO		userGuildInfo = new USER_GUILD_INFO();

    public P_GC_CREATE_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);
        // The 8-byte sequence and the 61-byte name put the wallet record 69 bytes past the end of
        // the header.
        this.guildSeq = BitConverter.ToInt64(buffer, index);
        index += 8;
        Buffer.BlockCopy(buffer, index, this.guildName, 0, this.guildName.Length);
        index += this.guildName.Length;

        // The wallet record is read before the guild record, matching the buffer order.
        index = this.walletInfo.Decoding(buffer, index);
        index = userGuildInfo.Decoding(buffer, index);

        return index;
    }
};

public class P_GC_JOIN_GUILD : PACKET_BASE
{
    /// <summary>
    /// Same prefix as P_GC_CREATE_GUILD but with no wallet record, so the guild record starts 69
    /// bytes past the header.
    /// </summary>
    public Int64                guildSeq = 0;
    public byte[]				guildName = new byte[61];
    public USER_GUILD_INFO      userGuildInfo = new USER_GUILD_INFO();

    public P_GC_JOIN_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        this.guildSeq = BitConverter.ToInt64(buffer, index);
        index += 8;
        // Buffer.BlockCopy throws if fewer than 61 bytes remain after index.
        Buffer.BlockCopy(buffer, index, this.guildName, 0, this.guildName.Length);
        index += this.guildName.Length;
        index = userGuildInfo.Decoding(buffer, index);

        return index;
    }
};

public class P_GC_LEAVE_GUILD : PACKET_BASE
{
    /// <summary>
    /// The body is a single 8-byte sequence.
    /// </summary>
    public Int64                guildSeq = 0;

    public P_GC_LEAVE_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);

        // Returns the header end plus 8.
        this.guildSeq = BitConverter.ToInt64(buffer, index);
        index += 8;

		return index;
	}
};

public class P_GC_DELETE_GUILD : PACKET_BASE
{
    /// <summary>
    /// Same 8-byte body layout as P_GC_LEAVE_GUILD.
    /// </summary>
    public Int64                guildSeq = 0;

    public P_GC_DELETE_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
		int index = startOffset;
		index = base.Decoding(buffer, index);

        this.guildSeq = BitConverter.ToInt64(buffer, index);
        index += 8;

		return index;
	}
};

public class P_GC_BANISH_GUILD : PACKET_BASE
{
    /// <summary>
    /// Two Int64 values, 16 bytes in all.
    /// </summary>
    public Int64                guildSeq = 0;
    public Int64                targetSeq = 0;

    public P_GC_BANISH_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
		int index = startOffset;
		index = base.Decoding(buffer, index);
        
        // The guild sequence is read before the target sequence; swapping the reads would swap
        // their values.
        this.guildSeq = BitConverter.ToInt64(buffer, index);
        index += 8;
       
        this.targetSeq = BitConverter.ToInt64(buffer, index);
        index += 8;

		return index;
	}
};

/////////  VIP                     ///////////
public class P_GC_USE_VIP_PRIVILEGE : PACKET_BASE
{
	/// <summary>
	/// The three arrays each have ten slots, null until Decoding allocates their contents.
	/// </summary>
	public USER_PRIVILEGE_INFO			privilegeInfo	= new USER_PRIVILEGE_INFO();
    public USER_ITEM_CHARACTER[]		userItemInfo_Character = new USER_ITEM_CHARACTER[10];
    public USER_ITEM_SKILL[]			userItemInfo_Skill = new USER_ITEM_SKILL[10];
    public USER_ITEM_GOODS[]			userItemInfo_goods = new USER_ITEM_GOODS[10];
	/// <summary>
	/// These three Int32 values lead the body: 12 bytes before the privilege record.
	/// </summary>
	public Int32					vipPrivilegeType;
	public Int32					minRateGoodsId;	
	public Int32					lowestGoodsId;	
	
	public P_GC_USE_VIP_PRIVILEGE()
	{

	}
	
	public override int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;
		index = base.Decoding(buffer, index);
        
		// Type, min-rate id and lowest id are read in this order, 4 bytes each.
		this.vipPrivilegeType = BitConverter.ToInt32(buffer, index);
		index += 4;
        
		this.minRateGoodsId = BitConverter.ToInt32(buffer, index);
		index += 4;
		
		this.lowestGoodsId = BitConverter.ToInt32(buffer, index);
		index += 4;
		
		// The privilege record starts 12 bytes after the header.
		index = privilegeInfo.Decoding(buffer, index);

        // Thirty records are decoded in three fixed loops of ten, in the order characters, skills,
        // goods. Every slot gets a new object on each call.
        for (int i = 0; i < 10; i++)
        {
            userItemInfo_Character[i] = new USER_ITEM_CHARACTER();
            index = userItemInfo_Character[i].Decoding(buffer, index);
        }
        
        for ( int i  = 0; i < 10; i++ )
        {
            userItemInfo_Skill[i] = new USER_ITEM_SKILL();
            index = userItemInfo_Skill[i].Decoding(buffer, index);
        }
		for (int i = 0; i < 10; i++)
		{
			userItemInfo_goods[i] = new USER_ITEM_GOODS();
			index = userItemInfo_goods[i].Decoding(buffer, index);
		}

		return index;
	}
};
/////制造///////////////////////////////////////////////////////////////////////////////////
public class P_GC_USE_MISSION_COMPLETE_ITEM : PACKET_BASE
{
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_MISSION_COMPLETE_ITEM_INFO userCompleteInfo = new USER_MISSION_COMPLETE_ITEM_INFO();
    /// <summary>
    /// A 10 × 30 grid of 300 part records, all null until Decoding fills them.
    /// </summary>
    public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[10, 30];
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();
   
    public P_GC_USE_MISSION_COMPLETE_ITEM()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // Wallet and completion records come before the part grid.
        index = userWalletInfo.Decoding(buffer, index);
        index = userCompleteInfo.Decoding(buffer, index);
        
        // The grid is filled row by row: all 30 entries of row 0, then row 1. Entry [i, j] is
        // therefore record number i × 30 + j; for example, [2, 5] is the record at position 65.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 30; j++)
            {
                info[i, j] = new USE_MAKE_ITEM_PARTS();
                index = info[i, j].Decoding(buffer, index);
            }
        }

        // The mail record follows the last grid entry, [9, 29].
        index = userMailInfo.Decoding(buffer, index);

        return index;
    }
};

/////技能卡
public class P_GC_USE_SKILLCARD_EDITION_ITEM : PACKET_BASE
{
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_MISSION_COMPLETE_ITEM_INFO userCompleteInfo = new USER_MISSION_COMPLETE_ITEM_INFO();
    /// <summary>
    /// Same 300-entry grid as P_GC_USE_MISSION_COMPLETE_ITEM, but the body ends with a skill record
    /// instead of a mail record.
    /// </summary>
    public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[10, 30];
    public USER_ITEM_SKILL userItemInfo = new USER_ITEM_SKILL();
    
    public P_GC_USE_SKILLCARD_EDITION_ITEM()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        index = userWalletInfo.Decoding(buffer, index);
        index = userCompleteInfo.Decoding(buffer, index);

        // Row-major fill, so buffer position i × 30 + j lands in [i, j].
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 30; j++)
            {
                info[i, j] = new USE_MAKE_ITEM_PARTS();
                index = info[i, j].Decoding(buffer, index);
            }
        }
                
        // The skill record is read last, after all 300 part records.
        index = userItemInfo.Decoding(buffer, index);

        return index;
    }
};

public class P_GC_USE_MAKE_ITEM : PACKET_BASE
{
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_MAKE_ITEM_INFO userMakeItemInfo = new USER_MAKE_ITEM_INFO();
    /// <summary>
    /// Same 300-entry grid, placed between the make-item record and two mail records.
    /// </summary>
    public USE_MAKE_ITEM_PARTS[,] info = new USE_MAKE_ITEM_PARTS[10, 30];
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();
    public USER_MAIL_INFO bonusUserMailInfo = new USER_MAIL_INFO();
    
    public P_GC_USE_MAKE_ITEM()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        index = userWalletInfo.Decoding(buffer, index);
        index = userMakeItemInfo.Decoding(buffer, index);

        // Fresh part objects are allocated on every decode, replacing the previous grid contents.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 30; j++)
            {
                info[i, j] = new USE_MAKE_ITEM_PARTS();
                index = info[i, j].Decoding(buffer, index);
            }
        }

        // The regular mail record is read before the bonus mail, so their order in the buffer
        // decides which field gets which.
        index = userMailInfo.Decoding(buffer, index);
        index = bonusUserMailInfo.Decoding(buffer, index);

        return index;
    }
};
////////// 公会排名奖励////////////////////////////////////////////////////
public class P_GC_USE_RANK_REWARD_GUILD : PACKET_BASE
{
    /// <summary>
    /// Four rank mail slots, null until Decoding allocates them.
    /// </summary>
    public USER_MAIL_INFO[] userMailInfo_rank = new USER_MAIL_INFO[4];
    public USER_MAIL_INFO userMailInfo_mvp = new USER_MAIL_INFO();              // MVP

    public P_GC_USE_RANK_REWARD_GUILD()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // Always exactly four rank records; the count is not read from the buffer.
        for (int i = 0; i < 4; i++)
        {
            userMailInfo_rank[i] = new USER_MAIL_INFO();
            index = userMailInfo_rank[i].Decoding(buffer, index);
        }
        
        // The MVP mail comes after all four rank mails.
        index = userMailInfo_mvp.Decoding(buffer, index);

        return index;
    }
};
////////// 公会改名////////////////////////////////////////////////////
public class P_GC_CHANGE_GUILDNAME : PACKET_BASE
{
    /// <summary>
    /// A raw 61-byte name block, the same width as the guild name fields in the guild packets.
    /// </summary>
    public byte[]               nickName = new byte[61];
    public WALLET_INFO          userWalletInfo = new WALLET_INFO();  

    public P_GC_CHANGE_GUILDNAME()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // Buffer.BlockCopy throws if fewer than 61 bytes remain after index.
        Buffer.BlockCopy(buffer, index, this.nickName, 0, this.nickName.Length);
        index += this.nickName.Length;

        // The wallet record starts 61 bytes after the header.
        index = this.userWalletInfo.Decoding(buffer, index);

        return index;
    }
};
//////////////////////////////////////////////////////////////
public class P_GC_CHANGE_GUILD_SKIN : PACKET_BASE
{
    /// <summary>
    /// An Int32 followed by an Int64 make a 12-byte body.
    /// </summary>
    public int 		skinID;                 
	public Int64	resetTime;    

    public P_GC_CHANGE_GUILD_SKIN()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        this.skinID = BitConverter.ToInt32(buffer, index);
        index += 4;

		// Read 4 bytes after the skin id, so the return is the header end plus 12.
		this.resetTime = BitConverter.ToInt64(buffer, index);
		index += 8;

        return index;
    }
};
public class P_GC_REFRESH_POWDER_MALL : PACKET_BASE
{
    /// <summary>
    /// Wallet first, then powder-mall record.
    /// </summary>
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_POWDER_MALL_INFO userPowderMallInfo = new USER_POWDER_MALL_INFO();

    public P_GC_REFRESH_POWDER_MALL()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        index = userWalletInfo.Decoding(buffer, index);
        index = userPowderMallInfo.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_BUY_SLOT_POWDER_MALL : PACKET_BASE
{
    /// <summary>
    /// A 4-byte slot index precedes the wallet and powder-mall records.
    /// </summary>
    public int slotIndex;
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_POWDER_MALL_INFO userPowderMallInfo = new USER_POWDER_MALL_INFO();

    public P_GC_BUY_SLOT_POWDER_MALL()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // The wallet record therefore starts 4 bytes past the header.
        this.slotIndex = BitConverter.ToInt32(buffer, index);
        index += 4;

        index = userWalletInfo.Decoding(buffer, index);
        index = userPowderMallInfo.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_BUY_ITEM_POWDER_MALL : PACKET_BASE
{
    public int slotIndex;       // 획득한 아이템의 슬롯 번호
    public WALLET_INFO userWalletInfo = new WALLET_INFO();
    public USER_POWDER_MALL_INFO userPowderMallInfo = new USER_POWDER_MALL_INFO();
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_BUY_ITEM_POWDER_MALL()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // Same 4-byte slot prefix as P_GC_BUY_SLOT_POWDER_MALL, with an extra mail record at the
        // end.
        this.slotIndex = BitConverter.ToInt32(buffer, index);
        index += 4;

        index = userWalletInfo.Decoding(buffer, index);
        index = userPowderMallInfo.Decoding(buffer, index);
        // The mail record is read after the powder-mall record and ends the packet.
        index = userMailInfo.Decoding(buffer, index);

        return index;
    }
};
////////// 推荐好友////////////////////////////////////////////////////
public class P_GC_RECOMMEND_USER : PACKET_BASE
{
    /// <summary>
    /// An 8-byte sequence precedes the mail record.
    /// </summary>
    public Int64 recommendee_account_Seq;
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();
    public P_GC_RECOMMEND_USER()
    {

    }

    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        this.recommendee_account_Seq = BitConverter.ToInt64(buffer, index);
        index += 8;

        index = userMailInfo.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_USER_RECOMMEND_INFO : PACKET_BASE
{
    public Int64 recommendee_account_Seq;
    /// <summary>
    /// Two flags, each taking exactly one byte in the buffer.
    /// </summary>
    public bool[] achieved = new bool[2];
    /// <summary>
    /// One hundred slots, always filled on decode whether or not each entry carries meaningful
    /// data.
    /// </summary>
    public USER_RECOMMEND_INFO[] recommendInfo = new USER_RECOMMEND_INFO[100];

    public P_GC_USER_RECOMMEND_INFO()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        this.recommendee_account_Seq = BitConverter.ToInt64(buffer, index);
        index += 8;

        for (int i = 0; i < 2; i++)
        {
            // BitConverter.ToBoolean treats any nonzero byte as true. Index advances by 1 per
            // flag, so both flags take 2 bytes.
            this.achieved[i] = BitConverter.ToBoolean(buffer, index);
            index += 1;				// bool
        }

        // The count is fixed at 100. The body is 8 + 2 bytes followed by 100 recommend records.
        for (int i = 0; i < 100; i++)
        {
            recommendInfo[i] = new USER_RECOMMEND_INFO();
            index = recommendInfo[i].Decoding(buffer, index);
        }

        return index;
    }
};
public class P_GC_REWARD_RECOMMEND_ACHIEVE : PACKET_BASE
{
    public bool[] achieved = new bool[2];
    public USER_MAIL_INFO userMailInfo = new USER_MAIL_INFO();

    public P_GC_REWARD_RECOMMEND_ACHIEVE()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // The two one-byte flags come straight after the header, with no sequence before them
        // here.
        for (int i = 0; i < 2; i++)
        {
            this.achieved[i] = BitConverter.ToBoolean(buffer, index);
            index += 1;				// bool
        }
        index = userMailInfo.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_USE_RANK_REWARD_SCORE : PACKET_BASE
{
    public bool                 success;
    public USER_GAME_RECORD		gameRecord = new USER_GAME_RECORD();
	public USER_MAIL_INFO		userMailInfo = new USER_MAIL_INFO();
    public USER_MAIL_INFO userMailInfo_Bonus = new USER_MAIL_INFO();

    public P_GC_USE_RANK_REWARD_SCORE()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // The success flag is a single byte right after the header; any nonzero value reads as
        // true.
        this.success = BitConverter.ToBoolean(buffer, index);
        index += 1;	

        index = gameRecord.Decoding(buffer, index);
        // Plain mail is read before bonus mail.
        index = userMailInfo.Decoding(buffer, index);
        index = userMailInfo_Bonus.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_USE_RANK_REWARD_ASSET : PACKET_BASE
{
    public bool                 success;
    public USER_GAME_RECORD		gameRecord = new USER_GAME_RECORD();

    public P_GC_USE_RANK_REWARD_ASSET()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // The body is the one-byte flag followed by the game record.
        this.success = BitConverter.ToBoolean(buffer, index);
        index += 1;

        index = gameRecord.Decoding(buffer, index);

        return index;
    }
};
public class P_GC_USE_RANK_REWARD_LADDER : PACKET_BASE
{
    public bool                 success;
    public USER_GAME_RECORD		gameRecord = new USER_GAME_RECORD();
    /// <summary>
    /// Five mail slots, null until Decoding allocates them.
    /// </summary>
    public USER_MAIL_INFO[]		userMailInfo = new USER_MAIL_INFO[5];
    public P_GC_USE_RANK_REWARD_LADDER()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        this.success = BitConverter.ToBoolean(buffer, index);
        index += 1;

        index = gameRecord.Decoding(buffer, index);

        // Always five mail records after the game record; the count is fixed in code.
        for (int i = 0; i < 5; i++)
        {
            this.userMailInfo[i] = new USER_MAIL_INFO();
            index = userMailInfo[i].Decoding(buffer, index);
        }

        return index;
    }
};
public class P_GC_USE_RANK_SHIELD_LADDER : PACKET_BASE
{
    /// <summary>
    /// The body is a game record followed by a wallet record, with no leading flag.
    /// </summary>
    public USER_GAME_RECORD		gameRecord = new USER_GAME_RECORD();
    public WALLET_INFO          userWalletInfo = new WALLET_INFO();  

    public P_GC_USE_RANK_SHIELD_LADDER()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        index = gameRecord.Decoding(buffer, index);
        index = userWalletInfo.Decoding(buffer, index);

        return index;
    }
};

public class P_GC_REWARD_USER_MISSION : PACKET_BASE
{
	public USER_MISSION_INFO	userMissionInfo = new USER_MISSION_INFO();

	public P_GC_REWARD_USER_MISSION()
	{

	}

	public override int Decoding(byte[] buffer, int startOffset)
	{
		// Same effect as copying startOffset into a local first: the body begins at whatever
		// offset the header read returns.
		int index = base.Decoding(buffer, startOffset);
		index = userMissionInfo.Decoding(buffer, index);

		return index;
	}
};
public class P_GC_SKILLMIX_FEVER_INFO : PACKET_BASE
{
    /// <summary>
    /// dataCount is the number of fever entries, and dataSize is the byte length of the blob that
    /// holds them.
    /// </summary>
    public Int32 dataCount;
    public Int32 dataSize;
    /// <summary>
    /// Replaced with a new dictionary on every decode, so entries never carry over between calls.
    /// </summary>
    public Dictionary<Int64, SKILL_CARD_MIX_FEVER_CONFIG_ITEM> dicFeverData;
    public P_GC_SKILLMIX_FEVER_INFO()
    {
    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;

        index = base.Decoding(buffer, index);

        this.dataCount = BitConverter.ToInt32(buffer, index);
        index += 4;			// int

        this.dataSize = BitConverter.ToInt32(buffer, index);
        index += 4;			// int

        // The blob is copied out whole. A negative dataSize makes the allocation throw, and one
        // larger than the bytes left makes BlockCopy throw.
        byte[] data = new byte[this.dataSize];
        Buffer.BlockCopy(buffer, index, data, 0, this.dataSize);
        // The outer offset advances by dataSize, not by dataCount times the entry width, so the
        // returned position depends only on the declared size.
        index += this.dataSize;

        this.dicFeverData = new Dictionary<long, SKILL_CARD_MIX_FEVER_CONFIG_ITEM>();

        // tIndex is a cursor into the copied blob, starting at 0 and independent of the outer
        // index.
        int tIndex = 0;
        // Each entry takes 8 + 8 + 8 + 4 + 10 × 4 = 68 bytes. For example, dataCount 3 needs at
        // least 204 bytes of blob; a shorter blob makes BitConverter throw partway, after earlier
        // entries were already added.
        for (int i = 0; i < this.dataCount; i++)
        {
            SKILL_CARD_MIX_FEVER_CONFIG_ITEM item = new SKILL_CARD_MIX_FEVER_CONFIG_ITEM();

            item.seq = BitConverter.ToInt64(data, tIndex);
            tIndex += 8;			// Int64

            item.start_datetime = BitConverter.ToInt64(data, tIndex);
            tIndex += 8;			// Int64

            item.end_datetime = BitConverter.ToInt64(data, tIndex);
            tIndex += 8;			// Int64

            item.prob_value = BitConverter.ToInt32(data, tIndex);
            tIndex += 4;			// Int32

            // Exactly ten skill ids per entry, each 4 bytes, for 40 of the 68 bytes.
            for (int j = 0; j < 10; j++)
            {
                item.skillid_list[j] = BitConverter.ToInt32(data, tIndex);
                tIndex += 4;		// Int32
            }

            // Dictionary.Add throws on a duplicate seq, so two entries with the same seq abort the
            // decode.
            this.dicFeverData.Add(item.seq, item);
        }

        // Returns the offset after the blob, which is the end of this packet.
        return index;
    }
};

public class P_GC_INIT_START_PACKAGE_POPUP : PACKET_BASE
{
    public USER_PRIVILEGE_INFO privilegeInfo = new USER_PRIVILEGE_INFO();

    public P_GC_INIT_START_PACKAGE_POPUP()
    {

    }
    public override int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        index = base.Decoding(buffer, index);

        // One privilege record is the whole body after the header.
        index = this.privilegeInfo.Decoding(buffer, index);

        return index;
    }
};
