/*
 * Declares the client's copies of server records and fills them either from one packed binary
 * buffer or, for a few types, from SimpleJSON nodes. Every Decoding method takes a buffer and a
 * start offset, reads its fields back to back with BitConverter in a fixed order, and returns the
 * offset just past its last byte so the caller can chain the next read. Nested records hand that
 * running offset through: USER_GAME_RECORD to PLAYTYPE_RESULT, USER_PLAY_INFO to USER_BUFF_INFO,
 * and USER_EQUIP_TIMEBOX to TIMEBOX_OPENSLOT_INFO. Arrays of child objects are filled when the
 * parent is built, so decoding writes into objects that already exist. The read order in each
 * method must match the sender's byte layout exactly; two types also write bytes back in that same
 * order.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using SimpleJSON;

#region "Structure USER_GAME_RECORD"

/// <summary>
/// Holds one player's game record as sent in binary. Decoding reads 492 bytes of flat fields, then
/// ten PLAYTYPE_RESULT records whose size is set by their own Decoding.
/// </summary>
public class USER_GAME_RECORD
{
	public long			maxRankPoint			= 0;
	/// <summary>
	/// The fixed 51-byte name fields are kept as raw bytes. Decoding copies them as-is and never
	/// converts them to text.
	/// </summary>
	public byte[]		weekRankName			= new byte[51];
	public long			weekRankPoint			= 0;
	public long			totalWin				= 0;
	public long			totalLose				= 0;
	public long			weekWin					= 0;
	public long			weekLose				= 0;
	public int			lastType				= 0;
	public int			lastWin					= 0;
	public int			lastGameType			= 0;
	public long			lastJoyValue			= 0;
	public long			lastRoomStartTime		= 0;
	public int			lastGainEXP				= 0;
	public long			lastGainGuildPoint		= 0;
	public int			lastGainDropRewardCount	= 0;
	public byte[]		rewardRankName			= new byte[51];
	public int			rewardRankhonor			= 0;
	public long			rewardRank				= 0;
	public long			rewardRankpoint			= 0;

	public int			continuous_gametype		= 0;
	public long			continuous_win			= 0;
	public long			continuous_lose			= 0;
	public bool			reward_continuous_lose	= false;
	public int			playCount				= 0;

	public byte[]		asset_rankname			= new byte[51];
	public byte[]		asset_reward_rankname	= new byte[51];
	public int			asset_reward_rankhonor	= 0;
	public long			asset_reward_rank		= 0;
	public long			asset_reward_point		= 0;

	public long			continuous_master_win	= 0;
	public long			continuous_master_lose	= 0;

	public int			matchScore				= 0;

	public int			ladder_grade 			= 0;
	public int			ladder_group 			= 0;
	public long			ladder_limittime 		= 0;
	public long			ladder_point 			= 0;
	public int			ladder_reward_grade 	= 0;
	public int			ladder_reward_group 	= 0;
	public byte[]		ladder_reward_rankname	= new byte[51];
	public int			ladder_reward_rankhonor	= 0;
	public long			ladder_reward_rank		= 0;
	public long			ladder_reward_point		= 0;

	public long			recovery_able_joy		= 0;

	/// <summary>
	/// Always ten entries, to match the ten records that Decoding reads in a row.
	/// </summary>
	public PLAYTYPE_RESULT[]	recent_playtype_result = new PLAYTYPE_RESULT[10];


	/// <summary>
	/// Creates every entry ahead of time, because Decoding calls Decoding on each entry and would
	/// fail on a null slot.
	/// </summary>
	public USER_GAME_RECORD()
	{
		for (int i = 0; i < 10; i++)
			recent_playtype_result[i] = new PLAYTYPE_RESULT();
	}

	/// <summary>
	/// Moves idx forward by exactly the size of each field, with no padding and one byte per bool.
	/// Inserting, dropping or reordering a line shifts every later field. The return value is
	/// startOffset plus 492 plus the bytes used by the ten play-type records. BitConverter throws
	/// if the buffer ends early, and fields already read stay overwritten.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		// BitConverter reads in the machine's byte order, so the sender must use the same order
		// for these values to come out right.
		maxRankPoint = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );

		// Copies exactly 51 bytes whatever they hold, so the name width is fixed on the wire.
		Buffer.BlockCopy( buffer, idx, weekRankName, 0, weekRankName.Length );	idx += weekRankName.Length;
		weekRankPoint = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		totalWin = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		totalLose = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		weekWin = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		weekLose = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		lastType = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		lastWin = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		lastGameType = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
		lastJoyValue = BitConverter.ToInt64(buffer, idx); idx += ( sizeof(long) );
		lastRoomStartTime = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		lastGainEXP = BitConverter.ToInt32(buffer, idx);		idx += ( sizeof(int) );
		lastGainGuildPoint = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		lastGainDropRewardCount = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );

		Buffer.BlockCopy( buffer, idx, rewardRankName, 0, rewardRankName.Length );	idx += rewardRankName.Length;
		rewardRankhonor = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		rewardRank = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		rewardRankpoint = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );

		continuous_gametype = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		continuous_win = BitConverter.ToInt64(buffer, idx);		idx += ( sizeof(long) );
		continuous_lose = BitConverter.ToInt64(buffer, idx);		idx += ( sizeof(long) );
		// ToBoolean reads a single byte and treats any nonzero value as true, so idx moves by 1
		// and not by sizeof(bool).
		reward_continuous_lose = BitConverter.ToBoolean(buffer, idx);		idx += ( 1 );
		playCount = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );

		Buffer.BlockCopy( buffer, idx, asset_rankname, 0, asset_rankname.Length );	idx += asset_rankname.Length;
		Buffer.BlockCopy( buffer, idx, asset_reward_rankname, 0, asset_reward_rankname.Length );	idx += asset_reward_rankname.Length;
		asset_reward_rankhonor = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		asset_reward_rank = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		asset_reward_point = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );

		continuous_master_win = BitConverter.ToInt64(buffer, idx); idx += ( sizeof(long) );
		continuous_master_lose = BitConverter.ToInt64(buffer, idx); idx += ( sizeof(long) );
		matchScore	=	BitConverter.ToInt32( buffer, idx );	idx += ( sizeof(int) );

		ladder_grade = BitConverter.ToInt32( buffer, idx );	idx += ( sizeof(int) );
		// The value -1 and the NONE grade are both stored as BRONZE, so code that reads
		// ladder_grade never sees either of them. This changes only the stored value; idx has
		// already moved past the four bytes.
		if (ladder_grade == -1 || ladder_grade == (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_NONE) // 예외사항 처리
		{
			ladder_grade = (int)Define.RANK_LADDER_GROUP_GRADE.RANK_LADDER_GROUP_BRONZE;
		}
		ladder_group = BitConverter.ToInt32( buffer, idx );	idx += ( sizeof(int) );
		ladder_limittime = BitConverter.ToInt64( buffer, idx ); idx += ( sizeof(long) );
		ladder_point = BitConverter.ToInt64( buffer, idx ); idx += ( sizeof(long) );
		ladder_reward_grade = BitConverter.ToInt32( buffer, idx ); idx += ( sizeof(int) );
		ladder_reward_group = BitConverter.ToInt32( buffer, idx ); idx += ( sizeof(int) );
		Buffer.BlockCopy( buffer, idx, ladder_reward_rankname, 0, ladder_reward_rankname.Length );	idx += ladder_reward_rankname.Length;
		ladder_reward_rankhonor = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		ladder_reward_rank = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );
		ladder_reward_point = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );

		recovery_able_joy = BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );

		// Each child returns the offset where the next child starts, so the ten records are read
		// one after another in order.
		for (int i = 0; i < 10; i++)
			idx = recent_playtype_result[i].Decoding( buffer, idx );

		// A caller decoding a list of records passes this value as the next startOffset.
		return idx;
    }
}
#endregion

#region "Structure USER_INTER_LEAGUE_DATA"
/// <summary>
/// Reads a 28-byte block: four bytes of league_id, eight of account_seq, then four 4-byte counters.
/// </summary>
public class USER_INTER_LEAGUE_DATA
{
    public int league_id;
    public long account_seq;
    public int nation;
    public int game_count;
    public int win;
    public int lose;

    /// <summary>
    /// The returned index is always startOffset + 28.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int		index = startOffset;
		league_id = BitConverter.ToInt32( buffer, index );			index += sizeof(int);
		account_seq = BitConverter.ToInt64( buffer, index );		index += sizeof(long);
        nation = BitConverter.ToInt32( buffer, index );             index += sizeof(int);
        game_count = BitConverter.ToInt32(buffer, index);           index += sizeof(int);
        win = BitConverter.ToInt32(buffer, index);                  index += sizeof(int);
        lose = BitConverter.ToInt32(buffer, index);                 index += sizeof(int);

        return index;
    }
}
#endregion

#region "Structure USER_INTER_LEAGUE_DATA_RANK"
/// <summary>
/// Uses the same layout as USER_INTER_LEAGUE_DATA with a 4-byte rank in front, for 32 bytes in all.
/// </summary>
public class USER_INTER_LEAGUE_DATA_RANK
{
    public int rank;
    public int league_id;
    public long account_seq;
    public int nation;
    public int game_count;
    public int win;
    public int lose;

    /// <summary>
    /// The returned index is always startOffset + 32.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        rank = BitConverter.ToInt32(buffer, index);                 index += sizeof(int);
        league_id = BitConverter.ToInt32(buffer, index);			index += sizeof(int);
        account_seq = BitConverter.ToInt64(buffer, index);		    index += sizeof(long);
        nation = BitConverter.ToInt32(buffer, index);               index += sizeof(int);
        game_count = BitConverter.ToInt32(buffer, index);           index += sizeof(int);
        win = BitConverter.ToInt32(buffer, index);                  index += sizeof(int);
        lose = BitConverter.ToInt32(buffer, index);                 index += sizeof(int);

        return index;
    }
}
#endregion

#region "Structure GAME_RESULT"
/// <summary>
/// Holds plain values only. It has no Decoding or ParseJson, so whatever code creates it must fill
/// it.
/// </summary>
public class GAME_RESULT
{
	public long	win						= 0;
	public long	lose					= 0;
	public long rankPoint				= 0;
	public long gameMoney				= 0;
}
#endregion

#region "Structure USER_BUFF_INFO"

/// <summary>
/// One buff slot, read as 40 bytes: int, double, long, three ints, then a double.
/// </summary>
public class USER_BUFF_INFO
{
    public int _buffType = 0;
    public double _buffValue = 0.0f;
    public double _additionalData = 0.0f;
    public long _buffTriggerPlayerId = (long)-1;
    public int _remainTurnCount = 0;		// -1이면 영구 지속
    public int _causeType = 0;		// 버프 발동 원인 출처 ENUM_EFFECT_RESULT_TYPE
    public int _causeID = 0;		// 버프 발동 원인 출처ID

    /// <summary>
    /// The read order differs from the field declaration order: _additionalData comes last on the
    /// wire, after _causeID. The wire order is the one that counts when this method is changed.
    /// </summary>
    public int Decoding(byte[] buffer, int startOffset)
    {
        int index = startOffset;
        _buffType = BitConverter.ToInt32(buffer, index); index += sizeof(int);
        // Reads a 64-bit IEEE double, eight bytes.
        _buffValue = BitConverter.ToDouble(buffer, index); index += sizeof(double);
        _buffTriggerPlayerId = BitConverter.ToInt64(buffer, index); index += sizeof(long);
        _remainTurnCount = BitConverter.ToInt32(buffer, index); index += sizeof(int);
        _causeType = BitConverter.ToInt32(buffer, index); index += sizeof(int);
        _causeID = BitConverter.ToInt32(buffer, index); index += sizeof(int);
        _additionalData = BitConverter.ToDouble(buffer, index); index += sizeof(double);
        return index;
    }
}

#endregion

#region "Structure USER_PLAY_INFO"

/// <summary>
/// One player's in-game state, read as a packed block of 295 bytes: 78 bytes of scalars, three
/// 40-byte buffs, then ability fields, goods counters, drop items and two trailing values.
/// </summary>
public class USER_PLAY_INFO
{
	public	int			_slotIndex				= -1;
	public	int			_orderNum				= -1;
	public	int			_state					= 0;
	public	int			_teamType				= 0;
	public	int			_currentBlockId			= 0;
	public	int			_remoteBettingBlockId	= -1;
    public long _walletJoy = 0;   // 가질 수 있는 머니 최대치 제한량, boolean _isBankrup에 상관없이 현재 
    public long _joyMoney = 0;   // 지갑에 있는 금액   , boolean _isBankrup에 상관없이 현재 
    public long _playMoney = 0;   // 배팅하는데 사용할수 있는 머니량   , boolean _isBankrup에 따라 다름

    public int _prisonRemainedCount = 0;

    public int _doubleDiceCount = 0;
    public int _skillCount = 0;
	public	int			_buyoutCount			= 0;
	public	int			_loanCount				= 0;
	public	bool		_isBankrup				= false;		// 머니를 다 잃었을 때
	public	int			_bankruptCauseType		= -1;			// 머니를 다 잃었을 때 원인 타입 ENUM_EFFECT_RESULT_TYPE
	public	int			_bankruptCauseID		= -1;			// 머니를 다 잃었을 때 원인 아이템 ID

	public	bool		_isExit					= false;

	/// <summary>
	/// Fixed at three slots, which must match the three buff records that Decoding reads.
	/// </summary>
	public	USER_BUFF_INFO[]	_buffInfo		= new USER_BUFF_INFO[3];

	public	int			_abilityBuffType		= -1;			// ENUM_ABILITY_TYPE
	public	int			_abilityBuffTurnCount	= 0;			
	public	int			_abilityBuffValue		= 0;
	public	int			_curMapAbilityGrade		= -1;

	public	int[]		_curGoodsActiveCount	= new int[4] {0,0,0,0};	// ENUM_ABILITY_TYPE 별로. 능력치 발동에 사용된 아이템 수량
	public	bool		_usedCharSkill			= false;		// 캐릭 스킬 사용했는지	

	public	int			_gainDropRewardValue	= 0;			// 드랍 아이템을 짐.
	/// <summary>
	/// Three drop-item slots, read as 16 bytes each (int, int, long).
	/// </summary>
	public	ITEM_BASE[]	_gainDropItem			= new ITEM_BASE[3]{ new ITEM_BASE(), new ITEM_BASE(), new ITEM_BASE() };
	


	public	int			_countOfPassStartBlock	= 0;
	public	long		_recentlyLoseMoney		= 0;


	/// <summary>
	/// Resets every field to its starting value and builds a fresh object in each array slot, so
	/// Decoding can write into _buffInfo and _gainDropItem without null checks.
	/// </summary>
	public USER_PLAY_INFO()
	{
		_currentBlockId		= 0;
		_remoteBettingBlockId = -1;

		_slotIndex		= -1;
		_orderNum		= -1;
		_teamType		= 0;
		_playMoney		= 0;
		_prisonRemainedCount = 0;
		_buyoutCount	= 0;
		_loanCount		= 0;
		_isBankrup		= false;
		_bankruptCauseType	= -1;
		_bankruptCauseID	= -1;
		_isExit			= false;

		for (int i = 0; i < 3; i++)
			_buffInfo[i] = new USER_BUFF_INFO();

		_abilityBuffType		= -1;
		_abilityBuffValue		= 0;
		_curMapAbilityGrade		= -1;
		for (int i = 0; i < 4; i++)
			_curGoodsActiveCount[i]	= 0;
		_usedCharSkill			= false;
		_gainDropRewardValue	= 0;
		for (int i = 0; i < 3; i++)
			_gainDropItem[i]	= new ITEM_BASE();
		_countOfPassStartBlock	= 0;
		_recentlyLoseMoney		= 0;
	}

	/// <summary>
	/// Returns startOffset + 295. The three buff records add 3 × 40 = 120 bytes, and the three drop
	/// items add 3 × 16 = 48.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx	= startOffset;

		_slotIndex = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		_orderNum = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		_state = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		_teamType = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		_currentBlockId = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
		_remoteBettingBlockId = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
        _walletJoy = BitConverter.ToInt64(buffer, idx); idx += (sizeof(long));
        _joyMoney = BitConverter.ToInt64(buffer, idx); idx += (sizeof(long));
        _playMoney = BitConverter.ToInt64(buffer, idx); idx += (sizeof(long));
        _prisonRemainedCount = BitConverter.ToInt32(buffer, idx); idx += (sizeof(int));

        _doubleDiceCount = BitConverter.ToInt32(buffer, idx); idx += (sizeof(int));
        _skillCount = BitConverter.ToInt32(buffer, idx); idx += (sizeof(int));
		_buyoutCount = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
		_loanCount = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		// The two bools in this block each take one byte. _bankruptCauseType therefore starts at
		// offset 69 within the record, not at a 4-byte boundary.
		_isBankrup = BitConverter.ToBoolean(buffer, idx);	idx += ( 1 );
		_bankruptCauseType = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
		_bankruptCauseID = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		_isExit = BitConverter.ToBoolean(buffer, idx);	idx += ( 1 );

		// Each buff's Decoding returns the offset where the next buff begins. After the third
		// buff, idx is startOffset + 198.
		for (int i = 0; i < 3; i++)
			idx = _buffInfo[i].Decoding( buffer, idx );

		_abilityBuffType = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );;
		_abilityBuffTurnCount = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );;
		_abilityBuffValue = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );;
		_curMapAbilityGrade = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );;

		// Four 4-byte counters are read into the existing array in place; the array is not
		// replaced.
		for (int i = 0; i < 4; i++) {
			_curGoodsActiveCount[i]	= BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		}

		_usedCharSkill = BitConverter.ToBoolean(buffer, idx);		idx += ( 1 );	// 캐릭 스킬 사용했는지	
		_gainDropRewardValue = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
		// Writes straight into the ITEM_BASE objects that the constructor created, 16 bytes per
		// item.
		for (int i = 0; i < 3; i++)
		{
			_gainDropItem[i].itemType = BitConverter.ToInt32(buffer, idx); idx += ( sizeof(int) );
			_gainDropItem[i].itemInfoID = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
			_gainDropItem[i].itemValue = BitConverter.ToInt64(buffer, idx); idx += ( sizeof(long) );
		}
		_countOfPassStartBlock	= BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );;
		_recentlyLoseMoney		= BitConverter.ToInt64(buffer, idx);	idx += ( sizeof(long) );;

		// The caller continues from here, for example to read the next player's record in a list.
		return idx;
	}

}
#endregion

#region "Structure USER_INGAME_MISSION_INFO"

/// <summary>
/// In-game mission flags and counters, read as 34 bytes: eight 1-byte flags, an 8-byte joyDelta,
/// two more flags, then four 4-byte counters.
/// </summary>
public class USER_INGAME_MISSION_INFO
{
	public	bool								useSkillCard			= false;
	public	bool								succeedBuyout			= false;
	public	bool								succeedBetting			= false;
	public	bool								succeedColorMonopoly	= false;
	public	bool								succeedPrisonBreak		= false;
	public	bool								takeDonate				= false;
	public	bool								ownGoldCow				= false;
	public	bool								succeedMinigame			= false;
	public	long								joyDelta				= 0;
	public	bool										win						= false;
	public	bool														useInstanceCityConquest	= false;
	public	int														diceAbilityTriggeredCount	= 0;
	public	int														goodsAbilityTriggeredCount	= 0;
	public	int									passStart				= 0;
	public	int									turnCount				= 0;

	/// <summary>
	/// Every bool takes exactly one byte. joyDelta therefore starts at offset 8 within the record,
	/// and the returned value is startOffset + 34.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		useSkillCard = BitConverter.ToBoolean(buffer, idx); idx += 1;
		succeedBuyout = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		succeedBetting = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		succeedColorMonopoly = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		succeedPrisonBreak = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		takeDonate = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		ownGoldCow = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		succeedMinigame = BitConverter.ToBoolean(buffer, idx);	idx += 1;
		// Read as signed, so a negative value comes through as negative.
		joyDelta = BitConverter.ToInt64(buffer, idx);  idx += sizeof( long );
		win = BitConverter.ToBoolean(buffer, idx);  idx += 1;
		useInstanceCityConquest = BitConverter.ToBoolean(buffer, idx); idx += 1;
		diceAbilityTriggeredCount = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		goodsAbilityTriggeredCount = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		passStart = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );
		turnCount = BitConverter.ToInt32(buffer, idx);	idx += ( sizeof(int) );

		return idx;
	}

}

#endregion

#region "Structure MINI_BATTLE_RESULT_PLAYER_INFO"
/// <summary>
/// One player's entry in a mini battle result, read as 20 bytes: an 8-byte id, a 4-byte choice and
/// an 8-byte amount.
/// </summary>
public class MINI_BATTLE_RESULT_PLAYER_INFO
{
	public long	_playerId				= 0;
	public int	_select					= 0;	// 1:가위 2:바위 3:보 이외:대전 불참가
	public long	_amount					= 0;	// 배팅금액 (대전참여)					

	/// <summary>
	/// The returned idx is always startOffset + 20. Any _select value outside 1 to 3 is stored
	/// exactly as received.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		_playerId = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		_select = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		_amount = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);

		return idx;
	}
}

#endregion

#region "Structure BATTLE_RESULT_PLAYER_INFO"

/// <summary>
/// One player's battle result, read as 119 bytes, including three 16-byte drop items.
/// </summary>
public class BATTLE_RESULT_PLAYER_INFO
{
	public long		_playerId				= 0;
	public bool		_isWin					= false;
	public long		_originalJoy			= 0;
	public long		_currentJoy				= 0;
	public int		_exp					= 0;
	public long		_guildPoint				= 0;
	public long		_ladderpoint			= 0;
	public long		_bettingJoy				= 0;
	public bool		_isDisconnect			= false;
	public int		_gainDropRewardValue	= 0;
	public ITEM_BASE[]	_gainDropItem	= new ITEM_BASE[3]{ new ITEM_BASE(), new ITEM_BASE(), new ITEM_BASE() };
	public bool		_isDayMapBuff			= false;
	public int		_guildExp_PlayCount		= 0;
	public long		_guildExpValue			= 0;

	/// <summary>
	/// Replaces each drop-item slot with a new ITEM_BASE, so every instance starts with its own
	/// item objects before Decoding writes into them.
	/// </summary>
	public BATTLE_RESULT_PLAYER_INFO()
	{
		for (int i = 0; i < 3; i++)
			_gainDropItem[i]	= new ITEM_BASE();
	}

	/// <summary>
	/// Bools take one byte here too. For example, _originalJoy starts at startOffset + 9, and the
	/// drop items start at startOffset + 58.
	/// </summary>
	public int Decoding(byte[] buffer, int startOffset)
	{
		int index = startOffset;

		_playerId = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_isWin = BitConverter.ToBoolean(buffer, index); index += 1;
		_originalJoy = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_currentJoy = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_exp = BitConverter.ToInt32(buffer, index); index += sizeof(int);
		_guildPoint = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_ladderpoint = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_bettingJoy = BitConverter.ToInt64(buffer, index); index += sizeof(long);
		_isDisconnect = BitConverter.ToBoolean(buffer, index); index += 1;
		_gainDropRewardValue = BitConverter.ToInt32(buffer, index); index += ( sizeof(int) );
		for (int i = 0; i < 3; i++)
		{
			_gainDropItem[i].itemType = BitConverter.ToInt32(buffer, index); index += ( sizeof(int) );
			_gainDropItem[i].itemInfoID = BitConverter.ToInt32(buffer, index);	index += ( sizeof(int) );
			_gainDropItem[i].itemValue = BitConverter.ToInt64(buffer, index); index += ( sizeof(long) );
		}
		_isDayMapBuff = BitConverter.ToBoolean(buffer, index); index += 1;
		_guildExp_PlayCount = BitConverter.ToInt32(buffer, index); index += sizeof(int);
		_guildExpValue = BitConverter.ToInt64(buffer, index); index += sizeof(long);

		return index;
	}
}
#endregion

#region "Structure SKILL_CARD_MIX_FEVER_CONFIG_ITEM"

/// <summary>
/// One fever setting, read as 68 bytes: three longs, one int and a fixed list of ten skill ids.
/// </summary>
public class SKILL_CARD_MIX_FEVER_CONFIG_ITEM
{
	public long			seq				= 0;
	public long			start_datetime	= 0;
	public long			end_datetime	= 0;
	public int			prob_value		= 0;
	public int[]		skillid_list	= new int[10];

	/// <summary>
	/// Always reads all ten ids, however many are actually in use, so each record moves the offset
	/// by 68.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		seq = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		start_datetime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		end_datetime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		prob_value	 =	BitConverter.ToInt32(buffer, idx);	idx += sizeof(int);

		for (int i = 0; i < 10; i++) {
			skillid_list[i]	=	BitConverter.ToInt32(buffer, idx);	idx += sizeof(int);
		}
		return idx;
	}
}

#endregion

#region "Structure JOIN_ROOM"

/// <summary>
/// Holds plain values, with -1 as the starting value. Nothing in this type fills them.
/// </summary>
public class JOIN_ROOM
{
	public	long	hostId			= -1;
	public	int		hostServerId	= -1;
	public	int		pt				= -1;
	public	int		mapId			= -1; 
}
#endregion

#region "Structure MONTHLY_LIMITED_PACKAGE"

/// <summary>
/// Filled from JSON, not from binary. Each field comes from a named key, so key order doesn't
/// matter.
/// </summary>
public class MONTHLY_LIMITED_PACKAGE
{
	public int				month						= 0;
	public int				lowProductID				= 0;
	public int				midProductID				= 0;
	public int				highProductID				= 0;
	public long				startDateTime				= 0;
	public long				endDateTime					= 0;

	/// <summary>
	/// The JSON key names differ from the field names, for example "low_product_id" goes into
	/// lowProductID. A renamed key must be changed here.
	/// </summary>
	public void ParseJson( JSONNode node )
	{
		month				= node["month"].AsInt;
		lowProductID		= node["low_product_id"].AsInt;
		midProductID		= node["mid_product_id"].AsInt;
		highProductID		= node["high_product_id"].AsInt;
		startDateTime		= node["startDateTime"].AsLong;
		endDateTime			= node["endDateTime"].AsLong;
	}
}
#endregion

#region "Structure PRODUCT_BONUS_INFO"

/// <summary>
/// Bonus settings for a product, filled from JSON, with three bonus reward slots.
/// </summary>
public class PRODUCT_BONUS_INFO
{
	public long			seq						= 0;
	public int			productType				= 0;		// 1 : Buy, 2:3:ETC 이 index
	public int			productIndex			= 0;	
	public int			productID				= 0;
	public int			buyCount				= 0;
	public int			limitCount				= 0;
	public long			startDateTime			= 0;
	public long			endDateTime				= 0;
	public REWARD_ITEM_INFO[]	bonusReward		= new REWARD_ITEM_INFO[3];

	/// <summary>
	/// productIndex is read from the "mall_index" key, not from a key with a similar name.
	/// </summary>
	public void ParseJson( JSONNode node )
	{
		seq					= node["seq"].AsLong;
		productType			= node["product_type"].AsInt;
		productIndex		= node["mall_index"].AsInt;
		productID			= node["product_id"].AsInt;
		buyCount			= node["buy_count"].AsInt;
		limitCount			= node["limit_count"].AsInt;
		startDateTime		= node["startDateTime"].AsLong;
		endDateTime			= node["endDateTime"].AsLong;

		// Builds a new REWARD_ITEM_INFO for each slot on every call, replacing the previous
		// objects. The keys are numbered from 1: when i is 0 the keys are "itemType_1",
		// "itemInfoID_1" and so on.
		for ( int i = 0 ; i < 3 ; ++i )
		{
			bonusReward[i] = new REWARD_ITEM_INFO();
			// All five keys for one slot share the same numeric suffix, so slot i reads only the
			// keys ending in i+1.
			bonusReward[i].reward_ItemType				= node[string.Format("itemType_{0}", i+1)].AsInt;
			bonusReward[i].reward_iteminfoID			= node[string.Format("itemInfoID_{0}", i+1)].AsInt;
			bonusReward[i].reward_iteminfo_value		= node[string.Format("itemValue_{0}", i+1)].AsLong;
			bonusReward[i].nameIndex					= node[string.Format("senderName_{0}", i+1)].Value;
			bonusReward[i].messageIndex					= node[string.Format("msgIndex_{0}", i+1)].Value;
		}

	}
}

#endregion

#region "Structure USER_MISSION_INFO"
/// <summary>
/// One mission's progress, read as 29 bytes: int type, long seq, long cval, one-byte rval, long
/// begin_time.
/// </summary>
public class USER_MISSION_INFO
{
	public int	mission_type	= 0;
	public long	mission_seq	= 0;
	public long	cval	= 0;				// 달성치
	public bool	rval	= false;			// 달성 완료여부
	public long begin_time = 0;
	/// <summary>
	/// Decoding does not read this field, so it keeps -1 or whatever value it was last given.
	/// </summary>
	public int option_value = -1;			// 추가 데이터 저장 ( uint값 overflow 체크를 위해 사용 )

	/// <summary>
	/// Returns startOffset + 29. Because rval takes one byte, begin_time starts at offset 21 within
	/// the record.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int	idx = startOffset;

		mission_type = BitConverter.ToInt32( buffer, idx );	idx += ( sizeof(int) );;
		mission_seq = BitConverter.ToInt64( buffer, idx );	idx += ( sizeof(long) );;
		cval	= BitConverter.ToInt64( buffer, idx );	idx += ( sizeof(long) );;
		rval	= BitConverter.ToBoolean( buffer, idx );	idx += ( 1 );;
		begin_time = BitConverter.ToInt64( buffer, idx ); idx += ( sizeof(long) );

		return idx;
	}
}
#endregion

#region "Structure USER_MISSION_GUIDE_EXTRA_REWARD"

/// <summary>
/// Two longs, 16 bytes. The return value is startOffset + 16.
/// </summary>
public class USER_MISSION_GUIDE_EXTRA_REWARD
{
	public	long		mission_seq					= 0;
	public	long		rewarded_time				= 0;

	public int Decoding( byte[] buffer, int startOffset )
	{
		int	idx = startOffset;

		mission_seq = BitConverter.ToInt64( buffer, idx );	idx += ( sizeof(long) );;
		rewarded_time = BitConverter.ToInt64( buffer, idx );	idx += ( sizeof(long) );;
		return idx;
	}
}
#endregion

#region "Structure USER_MALL_INFO"

/// <summary>
/// Purchase state for one mall entry, available from binary (108 bytes) or from JSON.
/// </summary>
public class USER_MALL_INFO
{
	public	long		seq						= 0;
	public	long		mallSeq					= 0;
	public	int			buyCount				= 0;
	public	long		limitTime				= 0;
	public	int[]		rewardedIDs				= new int[20];

	/// <summary>
	/// The binary order puts the twenty reward ids before limitTime, even though limitTime is
	/// declared first. Eight bytes of seq, eight of mallSeq, four of buyCount and eighty of ids put
	/// limitTime at offset 100.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		seq = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		mallSeq = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		buyCount = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		// Always reads all twenty slots, including unused ones.
		for (int i = 0; i < 20; i++) {
			rewardedIDs[i] = BitConverter.ToInt32(buffer, idx);	idx += sizeof(int);
		}
		limitTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		return idx;
	}

	/// <summary>
	/// Fills the same fields from JSON. The reward ids come as a single comma-separated string, not
	/// as an array.
	/// </summary>
	public void ParseJson( JSONNode root )
	{
		seq					= root["seq"].AsLong;
		mallSeq				= root["mallSeq"].AsLong;
		buyCount			= root["buyCount"].AsInt;
		limitTime			= root["limitTime"].AsLong;

		// Clears all slots first, so ids left from a previous parse don't remain when the new list
		// is shorter.
		for ( int i = 0 ; i < rewardedIDs.Length ; ++ i )
		{
			rewardedIDs[i] = 0;
		}

		// For example "3,7" gives rewardedIDs = {3, 7, 0, …}. An empty or missing value leaves
		// every slot at 0.
		string	rewardIDtokens = root["reward_id_list"].Value;

		if ( !string.IsNullOrEmpty( rewardIDtokens ) )
		{
			string[] strSplit	= rewardIDtokens.Split( ',' );

			for( int i = 0 ; i < strSplit.Length ; i++ )
			{
				// If a token is not a number, TryParse writes 0 into that slot and returns false.
				// The result is ignored, so the loop continues.
				int.TryParse( strSplit[i], out rewardedIDs[i] );
			}
		}
	}
}
#endregion

#region "Structure USER_MISSION_LOCALLOGIN_INFO"

/// <summary>
/// Four 4-byte ints, 16 bytes. The return value is startOffset + 16.
/// </summary>
public class USER_MISSION_LOCALLOGIN_INFO
{
	public 	int 			month;
	public 	int 			day;
	public 	int 			start_hour;
	public 	int				end_hour;

	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx	= startOffset;

		month		= BitConverter.ToInt32(buffer, idx);	idx	+= sizeof(int);
		day			= BitConverter.ToInt32(buffer, idx);	idx	+= sizeof(int);
		start_hour	= BitConverter.ToInt32(buffer, idx);	idx	+= sizeof(int);
		end_hour	= BitConverter.ToInt32(buffer, idx);	idx	+= sizeof(int);
	
		return idx;
	}
}
#endregion

/// <summary>
/// Plain settings object. Only isBGM and isFadeOut are set to false at creation; soundName starts
/// empty and fadeDuration at 0.5.
/// </summary>
public class SoundInfo
{
	public	bool	isBGM				= false;
	public	string	soundName			= string.Empty;
	public	bool	isFadeOut			= false;
	public	float	fadeDuration		= 0.5f;
	public	bool	isNext				= false;
	public	float	waitSecond			= 0.0f;
}


#region "Structure USER_CUSTOM_EVENT_INFO"

/// <summary>
/// Read as 57 bytes: a 1-byte flag, two longs and a fixed run of ten ints.
/// </summary>
public class USER_CUSTOM_EVENT_INFO
{
	public	bool								success				= false;
	public	long								eventEndTime		= 0;
	public	long								popupEndTime		= 0;
	public	int[]								value				= new int[10];


	/// <summary>
	/// success takes one byte, so eventEndTime starts at offset 1 within the record. All ten values
	/// are always read.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		success = BitConverter.ToBoolean(buffer, idx); idx += 1;
		eventEndTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		popupEndTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		for( int i = 0 ; i < 10 ; i++ )
		{
			value[i] = BitConverter.ToInt32(buffer, idx);	idx += sizeof(int);
		}

		return idx;
	}
}
#endregion

/// <summary>
/// Client-side error codes. Every code except OK is negative, which keeps them apart from OK = 0.
/// </summary>
public static class CLIENT_DEVELOPER_ERROR_CODE
{
	//아래는 비슷한 상황에서 줄일수 있게 일관성을 지정 ex) OK = 0, Exception_? =  -10000011, Error_? = -10000012, OnErrorDradevo = -10000029 
	// .....Error :	 예외가 발생하지 않은 상태에서의 예외 처리
	// .....Exception : 시스템적인 에러가 발생한 상태에서의 예외 처리
	// .....OnErrorDradevo : 문서상 정의된 코드가아닌 DRADEVO 오류 처리 (HTTPSTATUS가 정상이지만LOGIC_CODE가 비정상)

	public static readonly int OK = 0;//default

	public static readonly int DradevoBillingController_Exception_ResponsePromoCode = -10000001;
	public static readonly int WebNetworkManager_Error_OnErrorDradevo = -10000002;

}

#region "Structure USER_BONUS_INFO"

/// <summary>
/// Filled from JSON by key name. It has no binary form.
/// </summary>
public class USER_BONUS_INFO
{
	public	long		productBonusSeq			= 0;
	public	long		count					= 0;
	public long				endDateTime				= 0;

	public void ParseJson( JSONNode node )
	{
		productBonusSeq		= node["product_bonus_seq"].AsLong;
		// count is read with AsInt, so the stored value stays within the int range even though the
		// field is a long.
		count				= node["cnt"].AsInt;
		endDateTime			= node["endDateTime"].AsLong;
	}
}

#endregion

#region "Structure USER_ITEM_TIMEBOX"

/// <summary>
/// Plain data holder. Nothing in this type fills it.
/// </summary>
public class USER_ITEM_TIMEBOX
{
	public	long				seq							= 0;
	public	int					iteminfoID					= 0;
	public	int					grade						= 0;
	public	long				limittime					= 0;
}
#endregion

#region "Structure TIMEBOX_OPENSLOT_INFO"

/// <summary>
/// One open slot, 16 bytes: two ints and a long. The return value is startOffset + 16.
/// </summary>
public class TIMEBOX_OPENSLOT_INFO
{
	public	int					itemInfoID					= 0;
	public	int					grade						= 0;
	public	long				openTime					= 0;

	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		itemInfoID = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		grade = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		openTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);

		return idx;
	}
}
#endregion

#region "Structure USER_EQUIP_TIMEBOX"

/// <summary>
/// Read as 60 bytes: an int and a long, then three 16-byte open-slot records.
/// </summary>
public class USER_EQUIP_TIMEBOX
{
	public	int				useGPCount				= 0;
	public	long			useGPLimitTime			= 0;
	public	TIMEBOX_OPENSLOT_INFO[]	timeBoxOpenSlot	= new TIMEBOX_OPENSLOT_INFO[3];

	/// <summary>
	/// Creates each slot ahead of time, because Decoding calls Decoding on each slot.
	/// </summary>
	public USER_EQUIP_TIMEBOX()
	{
		for (int i = 0; i < 3; i++)
			timeBoxOpenSlot[i] = new TIMEBOX_OPENSLOT_INFO();
	}

	/// <summary>
	/// Each slot returns where the next slot begins. After the loop, idx is startOffset + 12 + 48.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		useGPCount = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		useGPLimitTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		for (int i = 0; i < 3; i++)
			idx = timeBoxOpenSlot[i].Decoding(buffer, idx);

		return idx;
	}
}
#endregion

#region "Structure USER_SUBSCRIPTION_INFO"
/// <summary>
/// Twelve bytes on the wire: an int id followed by a long expiry. The same layout is used for
/// writing and reading.
/// </summary>
public class USER_SUBSCRIPTION_INFO
{
	public	int			product_id_1				= 0;
	public	long		expiretime_1				= 0;

	/// <summary>
	/// Writes the fields in the same order and with the same sizes that Decoding reads them, so
	/// decoding these bytes at offset 0 returns 12 and gives back the same values. GetBytes uses
	/// the machine's byte order, like the reads.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		stream.Write(BitConverter.GetBytes(product_id_1), 0, sizeof(int));
		stream.Write(BitConverter.GetBytes(expiretime_1), 0, sizeof(long));

		return stream.ToArray();
	}

	/// <summary>
	/// Returns startOffset + 12.
	/// </summary>
	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		product_id_1 = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		expiretime_1 = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);

		return idx;
	}
}
#endregion

#region "Structure USER_BILLING_PROMOTION"
/// <summary>
/// Twenty bytes: long, int, long. Encoding and Decoding use the same order, so a value written by
/// Encoding reads back unchanged.
/// </summary>
public class USER_BILLING_PROMOTION
{
	public	long		seq							= 0;
	public	int			price						= 0;
	public	long		createTime					= 0;

	/// <summary>
	/// ToArray returns only the bytes written, so the result is always 20 bytes long.
	/// </summary>
	public byte[] Encoding()
	{
		MemoryStream stream = new MemoryStream();
		stream.Write(BitConverter.GetBytes(seq), 0, sizeof(long));
		stream.Write(BitConverter.GetBytes(price), 0, sizeof(int));
		stream.Write(BitConverter.GetBytes(createTime), 0, sizeof(long));

		return stream.ToArray();
	}

	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		seq = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		price = BitConverter.ToInt32(buffer, idx); idx += sizeof(int);
		createTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		return idx;
	}
}
#endregion


#region "Structure USER_MINIGAME_INFO"

/// <summary>
/// A single long, 8 bytes. The return value is startOffset + 8.
/// </summary>
public class USER_MINIGAME_INFO
{
	public	long								chargePlayTime				= 0;

	public int Decoding( byte[] buffer, int startOffset )
	{
		int idx = startOffset;

		chargePlayTime = BitConverter.ToInt64(buffer, idx); idx += sizeof(long);
		return idx;
	}
}
#endregion
